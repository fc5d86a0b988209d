/*
 * Describes a named email sensor group and lazily loads its warning, red alert and emergency email
 * options, its sensors and its time restrictions from their repositories. The three option
 * properties check the cached object against GroupName on each read, so they follow a rename.
 * Sensors and TimeRestrictions are fetched once per instance and kept. GroupName has no default
 * and must be set before any lazy property is read, since it is the key passed to every
 * repository.
 */
using System.Collections.Generic;
using LanleDor.BeltaBex.DAL.Repositories;

namespace LanleDor.BeltaBex.DAL.Model
{
    public class EmailSensorGroup
    {
        /// <summary>
        /// One cached options object per alert level, each paired with a check of its
        /// EmailSensorGroupName against GroupName.
        /// </summary>
        private EmailSensorGroupEmailOptions warningEmailSensorGroupEmailOptions = null;
        private EmailSensorGroupEmailOptions redAlertEmailSensorGroupEmailOptions = null;
        private EmailSensorGroupEmailOptions emergencyEmailSensorGroupEmailOptions = null;
        private List<Sensor> sensors = null;
        private List<EmailSensorGroupEmailTimeAllowance> timeRestrictions = null;

        #region Public Properties

        /// <summary>
        /// Gets the sensor group name
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Gets the options for sending email notifications when a sensor goes into warning condition
        /// </summary>
        public EmailSensorGroupEmailOptions WarningEmailSensorGroupEmailAlertOptions
        {
            get
            {
                // Refetches when nothing is cached or the cached options belong to another group.
                // For example, options cached for "A" followed by setting GroupName to "B" cause
                // the next read to load the options for "B".
                if ( this.warningEmailSensorGroupEmailOptions == null || !this.warningEmailSensorGroupEmailOptions.EmailSensorGroupName.Equals( this.GroupName ) )
                {
                    var warningEmailAlertGroupsRepository = new WarningEmailSensorGroupEmailOptionsRepository();
                    // If GetOptions returns null, the field stays null, so every later read
                    // queries again.
                    this.warningEmailSensorGroupEmailOptions = warningEmailAlertGroupsRepository.GetOptions( this.GroupName );
                }

                return this.warningEmailSensorGroupEmailOptions;
            }
            set
            {
                this.warningEmailSensorGroupEmailOptions = value;
            }
        }

        /// <summary>
        /// Gets the options for sending email notifications when a sensor goes into red alert condition
        /// </summary>
        public EmailSensorGroupEmailOptions RedAlertEmailSensorGroupEmailOptions
        {
            get
            {
                // Same refresh rule as the warning options, using the red alert repository.
                if ( this.redAlertEmailSensorGroupEmailOptions == null || !this.redAlertEmailSensorGroupEmailOptions.EmailSensorGroupName.Equals( this.GroupName ) )
                {
                    var redAlertEmailAlertGroupsRepository = new RedAlertEmailSensorGroupEmailOptionsRepository();
                    this.redAlertEmailSensorGroupEmailOptions = redAlertEmailAlertGroupsRepository.GetOptions( this.GroupName );
                }

                return this.redAlertEmailSensorGroupEmailOptions;
            }
            set
            {
                this.redAlertEmailSensorGroupEmailOptions = value;
            }
        }

        /// <summary>
        /// Gets the options for sending email notifications when a sensor goes into emergency condition
        /// </summary>
        public EmailSensorGroupEmailOptions EmergencyEmailSensorGroupEmailOptions
        {
            get
            {
                // Same refresh rule as the warning options, using the emergency repository.
                if ( this.emergencyEmailSensorGroupEmailOptions == null || !this.emergencyEmailSensorGroupEmailOptions.EmailSensorGroupName.Equals( this.GroupName ) )
                {
                    var emergencyEmailAlertGroupsRepository = new EmergencyEmailSensorGroupEmailOptionsRepository();
                    this.emergencyEmailSensorGroupEmailOptions = emergencyEmailAlertGroupsRepository.GetOptions( this.GroupName );
                }

                return this.emergencyEmailSensorGroupEmailOptions;
            }
            set
            {
                this.emergencyEmailSensorGroupEmailOptions = value;
            }
        }

        /// <summary>
        /// Gets a collection of sensors in the email sensor group
        /// </summary>
        public List<Sensor> Sensors
        {
            get
            {
                // There is no name check here, so a list loaded for one GroupName is still
                // returned after a rename unless the setter replaces it.
                if ( this.sensors == null )
                {
                    var sensorEmailAlertGroupsRepository = new EmailSensorGroupSensorRepository();
                    this.sensors = sensorEmailAlertGroupsRepository.GetSensorsInGroup( this.GroupName );
                }

                return this.sensors;
            }
            set
            {
                this.sensors = value;
            }
        }

        /// <summary>
        /// Gets a collection of time restrictions
        /// </summary>
        public List<EmailSensorGroupEmailTimeAllowance> TimeRestrictions
        {
            // This property has no setter, so the list loaded on the first read stays for the life
            // of this instance.
            get
            {
                if ( this.timeRestrictions == null )
                {
                    var emailAlertGroupEmailTimeAllowancesRepository = new EmailSensorGroupEmailTimeAllowancesRepository();
                    this.timeRestrictions = emailAlertGroupEmailTimeAllowancesRepository.SelectByGroupName( this.GroupName );
                }

                return this.timeRestrictions;
            }
        }

        #endregion // Public Properties
    }
}
