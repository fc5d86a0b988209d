/*
 * Holds one sensor's settings and loads its related data on demand by UniqueID. Email time
 * allowances, six kinds of per-alert email options and its archive and audio alert group
 * memberships each come from their own repository the first time they are read. Setters let
 * callers supply or clear these values. The email options getters check that cached options still
 * belong to the current UniqueID and reload otherwise, while the list getters reload only when
 * their field is null.
 */
using System.Collections.Generic;

namespace LanleDor.BeltaBex.DAL.Model
{
    public class Sensor
    {
        private IList<SensorEmailTimeAllowance> timeRestrictions;

        #region Sensor Email Options fields

        /// <summary>
        /// Each options cache is used only while its SensorUniqueID equals UniqueID; the getters
        /// test this before returning it.
        /// </summary>
        private SensorEmailOptionsWithMessages warningSensorEmailOptions;
        private SensorEmailOptionsWithMessages redAlertSensorEmailOptions;
        private SensorEmailOptionsWithMessages emergencySensorEmailOptions;
        private SensorEmailOptions dataOldSensorEmailOptions;
        private SensorEmailOptions testFailSensorEmailOptions;
        private SensorEmailOptions testPassSensorEmailOptions;

        #endregion

        private List<ArchiveGroup> archiveSensorGroups;
        private List<AudioAlertGroup> audioAlertSensorGroups;

        /// <summary>
        /// Strings start empty rather than null, so a lazy getter that runs before UniqueID is set
        /// queries its repository with an empty ID.
        /// </summary>
        public Sensor()
        {
            UniqueID = string.Empty;
            DisplayName = string.Empty;
            Notes = string.Empty;
            XmlFolderPath = string.Empty;
        }

        public string UniqueID { get; set; }
        public string DisplayName { get; set; }
        public string Notes { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsPrimary { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public bool IsArchivingEnabled { get; set; }
        public string ArchiveThreshold { get; set; }
        public bool IsXmlEnabled { get; set; }
        public bool UseLiveDataFolderForStormLogging { get; set; }
        public string XmlFolderPath { get; set; }

        public IList<SensorEmailTimeAllowance> TimeRestrictions
        {
            get
            {
                // Reloaded only while the field is null, so after UniqueID changes a loaded list
                // still holds the old sensor's allowances until it is set to null. If the
                // repository returns null, the next read queries again.
                if (this.timeRestrictions == null)
                {
                    var repository = new Repositories.SensorEmailTimeAllowancesRepository();
                    this.timeRestrictions = repository.SelectByUniqueID(this.UniqueID);
                }
                return this.timeRestrictions;
            }
            set { this.timeRestrictions = value; }
        }

        public SensorEmailOptionsWithMessages WarningSensorEmailOptions
        {
            get
            {
                // Example: with UniqueID "A" and a cached or assigned object whose SensorUniqueID
                // is "B", this get discards it and loads options for "A". The comparison is
                // ordinal and case-sensitive.
                if (this.warningSensorEmailOptions == null || !this.warningSensorEmailOptions.SensorUniqueID.Equals(this.UniqueID))
                {
                    var repository = new Repositories.WarningSensorEmailOptionsRepository();
                    this.warningSensorEmailOptions = repository.GetOptions(this.UniqueID);
                }
                return this.warningSensorEmailOptions;
            }
            set { this.warningSensorEmailOptions = value; }
        }

        public SensorEmailOptionsWithMessages RedAlertSensorEmailOptions
        {
            get
            {
                // Same ownership check and reload as the warning options, using the red alert
                // repository.
                if (this.redAlertSensorEmailOptions == null || !this.redAlertSensorEmailOptions.SensorUniqueID.Equals(this.UniqueID))
                {
                    var repository = new Repositories.RedAlertSensorEmailOptionsRepository();
                    this.redAlertSensorEmailOptions = repository.GetOptions(this.UniqueID);
                }
                return this.redAlertSensorEmailOptions;
            }
            set { this.redAlertSensorEmailOptions = value; }
        }

        public SensorEmailOptionsWithMessages EmergencySensorEmailOptions
        {
            get
            {
                // Same ownership check and reload, using the emergency repository.
                if (this.emergencySensorEmailOptions == null || !this.emergencySensorEmailOptions.SensorUniqueID.Equals(this.UniqueID))
                {
                    var repository = new Repositories.EmergencySensorEmailOptionsRepository();
                    this.emergencySensorEmailOptions = repository.GetOptions(this.UniqueID);
                }
                return this.emergencySensorEmailOptions;
            }
            set { this.emergencySensorEmailOptions = value; }
        }

        public SensorEmailOptions DataOldSensorEmailOptions
        {
            get
            {
                // Plain SensorEmailOptions without messages, but with the same ownership check and
                // reload as the three alert levels above.
                if (this.dataOldSensorEmailOptions == null || !this.dataOldSensorEmailOptions.SensorUniqueID.Equals(this.UniqueID))
                {
                    var repository = new Repositories.DataOldSensorEmailOptionsRepository();
                    this.dataOldSensorEmailOptions = repository.GetOptions(this.UniqueID);
                }
                return this.dataOldSensorEmailOptions;
            }
            set { this.dataOldSensorEmailOptions = value; }
        }

        public SensorEmailOptions TestFailSensorEmailOptions
        {
            get
            {
                // Same check and reload, using the test-fail repository.
                if (this.testFailSensorEmailOptions == null || !this.testFailSensorEmailOptions.SensorUniqueID.Equals(this.UniqueID))
                {
                    var repository = new Repositories.TestFailSensorEmailOptionsRepository();
                    this.testFailSensorEmailOptions = repository.GetOptions(this.UniqueID);
                }
                return this.testFailSensorEmailOptions;
            }
            set { this.testFailSensorEmailOptions = value; }
        }

        public SensorEmailOptions TestPassSensorEmailOptions
        {
            get
            {
                // Same check and reload, using the test-pass repository.
                if (this.testPassSensorEmailOptions == null || !this.testPassSensorEmailOptions.SensorUniqueID.Equals(this.UniqueID))
                {
                    var repository = new Repositories.TestPassSensorEmailOptionsRepository();
                    this.testPassSensorEmailOptions = repository.GetOptions(this.UniqueID);
                }
                return this.testPassSensorEmailOptions;
            }
            set { this.testPassSensorEmailOptions = value; }
        }

        public List<ArchiveGroup> ArchiveSensorGroups
        {
            get
            {
                // Groups containing this sensor, loaded once; like TimeRestrictions, this list is
                // not refreshed when UniqueID changes.
                if (this.archiveSensorGroups == null)
                {
                    var repository = new Repositories.ArchiveGroupSensorsRepository();
                    this.archiveSensorGroups = repository.GetGroupsUsingSensor(this.UniqueID);
                }

                return this.archiveSensorGroups;
            }
            set
            {
                this.archiveSensorGroups = value;
            }
        }

        public List<AudioAlertGroup> AudioAlertSensorGroups 
        {
            get
            {
                // Same one-time load, from the audio alert group repository; set the list to null
                // to force a reload.
                if (this.audioAlertSensorGroups == null)
                {
                    var repository = new Repositories.AudioAlertGroupSensorsRepository();
                    this.audioAlertSensorGroups = repository.GetGroupsUsingSensor(this.UniqueID);
                }
                return this.audioAlertSensorGroups;
            }
            set
            {
                this.audioAlertSensorGroups = value;
            }
        }
    }
}
