using System.Collections.Generic;
using System.Threading;
using LanleDor.BeltaBex.DAL.Model;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    /// <summary>
    /// Finds where an address group is referenced by scanning every sensor group's three
    /// alert-level options in memory, not with a query.
    /// </summary>
    public class EmailSensorGroupEmailAddressGroupRepository
    {
        #region Public Methods

        /// <summary>
        /// Get all email sensor groups that use the specified address group
        /// </summary>
        /// <param name="groupName">Address group name</param>
        /// <returns>The email sensor groups that use the specified address group</returns>
        public List<EmailSensorGroup> GetGroupsUsingAddressGroup( string groupName )
        {
            var sensorGroups = new List<EmailSensorGroup>();
            var sensorGroupRepository = new EmailSensorGroupRepository();

            // Each option getter below may run its own query per group, so cost grows with the
            // number of sensor groups, up to three extra queries each.
            foreach ( var sensorGroup in sensorGroupRepository.GetGroups() )
            {
                // A group is added at most once even if several of its levels use the address
                // group; later checks are skipped once a match is found.
                bool anyMatch = false;

                // does the group have an emergency option that uses the specified email address group?
                if ( sensorGroup.EmergencyEmailSensorGroupEmailOptions != null &&
                     sensorGroup.EmergencyEmailSensorGroupEmailOptions.EmailAddressGroupName.Equals( groupName ) )
                {
                    anyMatch = true;
                }

                // does the group have a red alert option that uses the specified email address group?
                if ( ( !anyMatch ) && ( sensorGroup.RedAlertEmailSensorGroupEmailOptions != null ) && sensorGroup.RedAlertEmailSensorGroupEmailOptions.EmailAddressGroupName.Equals( groupName ) )
                {
                    anyMatch = true;
                }

                // does the group have a warning option that uses the specified email address group?
                if ( ( !anyMatch ) && ( sensorGroup.WarningEmailSensorGroupEmailAlertOptions != null ) && sensorGroup.WarningEmailSensorGroupEmailAlertOptions.EmailAddressGroupName.Equals( groupName ) )
                {
                    anyMatch = true;
                }

                // Name comparison is ordinal and case-sensitive, so "Ops" does not match "ops".
                if ( anyMatch )
                {
                    sensorGroups.Add( sensorGroup );
                }
            }

            return sensorGroups;
        }

        /// <summary>
        /// Get all options that use the specified address group
        /// </summary>
        /// <param name="groupName">Address group name</param>
        /// <returns>The options that use the specified address group</returns>
        public List<EmailSensorGroupEmailOptions> GetOptionsUsingAddressGroup( string groupName )
        {
            // Unlike GetGroupsUsingAddressGroup, this returns every matching option, so one group
            // can contribute up to three entries.
            var optionsList = new List<EmailSensorGroupEmailOptions>();
            var sensorGroupRepository = new EmailSensorGroupRepository();

            // The repository objects close the database connection when they are finished. Since this
            // method uses multiple repositories that close the datbase at the same time, there are
            // occasional issues executing SQL statements. To correct this problem we pause here for
            // a moment.
            Thread.Sleep( 5000 );

            // All three levels are checked independently with no short-circuit, so a group using
            // the address group at warning and emergency adds two options.
            foreach ( var sensorGroup in sensorGroupRepository.GetGroups() )
            {
                // does the group have an emergency option that uses the specified email address group?
                if ( sensorGroup.EmergencyEmailSensorGroupEmailOptions != null &&
                     sensorGroup.EmergencyEmailSensorGroupEmailOptions.EmailAddressGroupName.Equals( groupName ) )
                {
                    optionsList.Add( sensorGroup.EmergencyEmailSensorGroupEmailOptions );
                }

                // does the group have a red alert option that uses the specified email address group?
                if ( ( sensorGroup.RedAlertEmailSensorGroupEmailOptions != null ) && sensorGroup.RedAlertEmailSensorGroupEmailOptions.EmailAddressGroupName.Equals( groupName ) )
                {
                    optionsList.Add( sensorGroup.RedAlertEmailSensorGroupEmailOptions );
                }

                // does the group have a warning option that uses the specified email address group?
                if ( ( sensorGroup.WarningEmailSensorGroupEmailAlertOptions != null ) && sensorGroup.WarningEmailSensorGroupEmailAlertOptions.EmailAddressGroupName.Equals( groupName ) )
                {
                    optionsList.Add( sensorGroup.WarningEmailSensorGroupEmailAlertOptions );
                }
            }

            return optionsList;
        }

        #endregion // Public Methods
    }
}
