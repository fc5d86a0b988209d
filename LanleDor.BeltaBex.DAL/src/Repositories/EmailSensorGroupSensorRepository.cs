using System.Collections.Generic;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Queries;
using System.Data.OleDb;
using LanleDor.BeltaBex.DAL.Diagnostics;
using System.Diagnostics;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    /// <summary>
    /// Manages the link rows between sensors and email sensor groups.
    /// </summary>
    public class EmailSensorGroupSensorRepository
    {
        #region Public Methods

        /// <summary>
        /// Get all sensors that are associated to the specified sensor group
        /// </summary>
        /// <param name="groupName">Group name</param>
        /// <returns>A collection of sensors</returns>
        public List<Sensor> GetSensorsInGroup( string groupName )
        {
            var sensors = new List<Sensor>();

            using ( var command = DbHelper.CreateCommand( QueryResourcePaths.EmailSensorGroupSensors.GetSensorsInGroup ) )
            {
                try
                {
                    command.Parameters.Add( command.CreateParameter( "@groupName", groupName ) );

                    using ( var reader = command.ExecuteReader() )
                    {
                        while ( reader.Read() )
                        {
                            // Rows are mapped by SensorRepository's explicit mapper rather than
                            // ModelObjectMapper.
                            var sensor = SensorRepository.ExplicitlyMapReaderToSensor( reader );
                            sensors.Add( sensor );
                        }
                    }
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }

            return sensors;
        }

        /// <summary>
        /// Gets a list of groups that are using the specific sensor
        /// </summary>
        /// <param name="uniqueID">The sensors unique ID</param>
        public List<EmailSensorGroup> GetGroupsUsingSensor( string uniqueID )
        {
            var groups = new List<EmailSensorGroup>();

            using ( var command = DbHelper.CreateCommand( QueryResourcePaths.EmailSensorGroupSensors.GetGroupsUsingSensor ) )
            {
                try
                {
                    command.Parameters.Add( command.CreateParameter( "@uniqueID", uniqueID ) );

                    using ( var reader = command.ExecuteReader() )
                    {
                        var modelObjectMapper = new ModelObjectMapper();

                        while ( reader.Read() )
                        {
                            var group = new EmailSensorGroup();
                            // Map returns the filled object, which is added directly; one mapper
                            // serves all rows.
                            groups.Add( modelObjectMapper.Map(reader, group) );
                        }
                    }
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }

            return groups;
        }

        /// <summary>
        /// Adds the sensor with the specified unique ID to the specified group
        /// </summary>
        /// <param name="uniqueID">Sensor unique ID</param>
        /// <param name="groupName">Group name</param>
        public int AddSensorToGroup( string uniqueID, string groupName )
        {
            // A PRIMARY KEY violation exception will be thrown if we try to insert a row into the 
            // database that is already present. So to prevent such an exception, we first check the database 
            // for an existing row with the same key and if found we don't try to insert the row.
            var sensors = GetSensorsInGroup( groupName );
            // The UniqueID comparison is ordinal and case-sensitive, so an ID differing only in
            // case is not caught here.
            var sensor = sensors.Find( s => s.UniqueID.Equals( uniqueID ) );

            // A duplicate is logged as a warning and returns 0 instead of throwing, so callers see
            // it as no rows inserted.
            if ( sensor != null )
            {
                string message = string.Format( "Duplicate insert detected. Unique ID '{0}', email group '{1}'.", uniqueID, groupName );
                LocalTrace.Write( TraceEventType.Warning, message );
                return 0;
            }

            // The check above and this insert are separate database calls, so a concurrent insert
            // between them is not covered by the check.
            using ( var command = DbHelper.CreateCommand( QueryResourcePaths.EmailSensorGroupSensors.AddSensorToGroup ) )
            {
                try
                {
                    // Because of poor design in the ODBC driver being used, the sequence and 
                    // order of the parameters added to the command are critical!
                    command.Parameters.Add( command.CreateParameter( "@uniqueID", uniqueID ) );
                    // OleDb binds parameters by position; this order must match the placeholder
                    // order in the query.
                    command.Parameters.Add( command.CreateParameter( "@groupName", groupName ) );

                    return command.ExecuteNonQuery();
                }
                catch ( OleDbException exception )
                {
                    // Missing-sensor and missing-group cases are told apart only by the ending of
                    // the provider's error text, naming the tables 'SENSORS' and
                    // 'EMAIL_ALERT_GROUPS'.
                    if ( exception.Message.EndsWith( "a related record is required in table 'SENSORS'." ) )
                    {
                        var errorMessage = string.Format( "Unable to add sensor to group. A sensor with unique ID '{0}' was not found in the database.", uniqueID );
                        throw new RepositoryException( errorMessage, exception );
                    }
                    else if ( exception.Message.EndsWith( "a related record is required in table 'EMAIL_ALERT_GROUPS'." ) )
                    {
                        var errorMessage = string.Format( "Unable to add sensor to group. An email group with with name '{0}' was not found in the database.", groupName );
                        throw new RepositoryException( errorMessage, exception );
                    }
                    else
                    {
                        throw;
                    }
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Remove the sensor with the specified unique ID from the specified group
        /// </summary>
        /// <param name="uniqueID">Sensor ID</param>
        /// <param name="groupName">Group name</param>
        public int RemoveSensorFromGroup( string uniqueID, string groupName )
        {
            using ( var command = DbHelper.CreateCommand( QueryResourcePaths.EmailSensorGroupSensors.RemoveSensorFromGroup ) )
            {
                try
                {
                    // Because of poor design in the ODBC driver being used, the sequence and
                    // order of the parameters added to the command are critical!
                    command.Parameters.Add( command.CreateParameter( "@uniqueID", uniqueID ) );
                    // Positional binding again: the unique ID must come before the group name.
                    // Returns 0 if the link did not exist.
                    command.Parameters.Add( command.CreateParameter( "@groupName", groupName ) );

                    return command.ExecuteNonQuery();
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        #endregion // Public Methods
    }
}
