using System.Collections.Generic;
using LanleDor.BeltaBex.DAL.Model;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    /// <summary>
    /// Finds where a message is referenced by scanning every sensor group's three alert-level
    /// options, matching either the on-alert or off-alert message name.
    /// </summary>
    public class EmailSensorGroupEmailMessageRepository
    {
        #region Public Methods

        /// <summary>
        /// Get all email sensor groups that use the specified message
        /// </summary>
        /// <param name="messageName">message name</param>
        /// <returns>The email sensor groups that use the specified message</returns>
        public List<EmailSensorGroup> GetGroupsUsingMessage( string messageName )
        {
            var sensorGroups = new List<EmailSensorGroup>();
            var sensorGroupRepository = new EmailSensorGroupRepository();

            // Each option getter may query the database per group, so this costs up to three extra
            // queries per sensor group.
            foreach ( var sensorGroup in sensorGroupRepository.GetGroups() )
            {
                // Set once any level matches, so the group is listed only once.
                bool anyMatch = false;

                // does the group have an emergency option that uses the specified email message?
                if ( sensorGroup.EmergencyEmailSensorGroupEmailOptions != null )
                {
                    // An option using the message for both on and off alerts still counts as a
                    // single match.
                    if ( sensorGroup.EmergencyEmailSensorGroupEmailOptions.OnAlertEmailMessageName.Equals( messageName ) ||
                         sensorGroup.EmergencyEmailSensorGroupEmailOptions.OffAlertEmailMessageName.Equals( messageName ) )
                    {
                        anyMatch = true;
                    }
                }

                // does the group have a red alert option that uses the specified email message?
                if ( ( !anyMatch ) && ( sensorGroup.RedAlertEmailSensorGroupEmailOptions != null ) )
                {
                    if ( sensorGroup.RedAlertEmailSensorGroupEmailOptions.OnAlertEmailMessageName.Equals( messageName ) ||
                         sensorGroup.RedAlertEmailSensorGroupEmailOptions.OffAlertEmailMessageName.Equals( messageName ) )
                    {
                        anyMatch = true;
                    }
                }

                // does the group have a warning option that uses the specified email message?
                if ( ( !anyMatch ) && ( sensorGroup.WarningEmailSensorGroupEmailAlertOptions != null ) )
                {
                    if ( sensorGroup.WarningEmailSensorGroupEmailAlertOptions.OnAlertEmailMessageName.Equals( messageName ) ||
                         sensorGroup.WarningEmailSensorGroupEmailAlertOptions.OffAlertEmailMessageName.Equals( messageName ) )
                    {
                        anyMatch = true;
                    }
                }

                if ( anyMatch )
                {
                    sensorGroups.Add( sensorGroup );
                }
            }

            return sensorGroups;
        }

        /// <summary>
        /// Get all options that use the specified message
        /// </summary>
        /// <param name="messageName">message name</param>
        /// <returns>The options that use the specified message</returns>
        public List<EmailSensorGroupEmailOptions> GetOptionsUsingMessage( string messageName )
        {
            // Returns options rather than groups, so one group can contribute up to three entries,
            // one per matching level.
            var optionsList = new List<EmailSensorGroupEmailOptions>();
            var sensorGroupRepository = new EmailSensorGroupRepository();

            // No short-circuit between levels; each matching level option is added.
            foreach ( var sensorGroup in sensorGroupRepository.GetGroups() )
            {
                // does the group have an emergency option that uses the specified email message?
                if ( sensorGroup.EmergencyEmailSensorGroupEmailOptions != null )
                {
                    // Comparison is ordinal and case-sensitive; an option using the message as
                    // both on and off message is added once.
                    if ( sensorGroup.EmergencyEmailSensorGroupEmailOptions.OnAlertEmailMessageName.Equals( messageName ) ||
                         sensorGroup.EmergencyEmailSensorGroupEmailOptions.OffAlertEmailMessageName.Equals( messageName ) )
                    {
                        optionsList.Add( sensorGroup.EmergencyEmailSensorGroupEmailOptions );
                    }
                }

                // does the group have a red alert option that uses the specified email message?
                if ( sensorGroup.RedAlertEmailSensorGroupEmailOptions != null )
                {
                    if ( sensorGroup.RedAlertEmailSensorGroupEmailOptions.OnAlertEmailMessageName.Equals( messageName ) ||
                         sensorGroup.RedAlertEmailSensorGroupEmailOptions.OffAlertEmailMessageName.Equals( messageName ) )
                    {
                        optionsList.Add( sensorGroup.RedAlertEmailSensorGroupEmailOptions );
                    }
                }

                // does the group have a warning option that uses the specified email message?
                if ( sensorGroup.WarningEmailSensorGroupEmailAlertOptions != null )
                {
                    if ( sensorGroup.WarningEmailSensorGroupEmailAlertOptions.OnAlertEmailMessageName.Equals( messageName ) ||
                         sensorGroup.WarningEmailSensorGroupEmailAlertOptions.OffAlertEmailMessageName.Equals( messageName ) )
                    {
                        optionsList.Add( sensorGroup.WarningEmailSensorGroupEmailAlertOptions );
                    }
                }
            }

            return optionsList;
        }

        #endregion // Public Methods
    }
}
