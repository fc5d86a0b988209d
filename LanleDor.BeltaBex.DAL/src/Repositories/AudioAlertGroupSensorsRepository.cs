/*
 * Tracks which sensors are assigned to which audio alert groups. Each method creates an OLE DB
 * command from a stored query and closes the connection in a finally block. Sensor rows come back
 * through SensorRepository.ExplicitlyMapReaderToSensor, and group rows through ModelObjectMapper.
 * AddSensorToGroup calls GetSensorsInGroup first to skip a pair that already exists. It then
 * inserts the pair and turns foreign key failures into RepositoryException messages naming the
 * missing sensor or group.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;
using LanleDor.BeltaBex.DAL.Diagnostics;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Queries;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public class AudioAlertGroupSensorsRepository
    {
        /// <summary>
        /// Returns an empty list, not null, when the query yields no rows.
        /// </summary>
        public List<Sensor> GetSensorsInGroup(string groupName)
        {
            List<Sensor> sensors = new List<Sensor>();

            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.AudioAlertGroupSensors.GetSensorsInGroup))
            {
                try
                {
                    command.Parameters.Add(command.CreateParameter("@groupName", groupName));

                    using (OleDbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Sensor sensor = SensorRepository.ExplicitlyMapReaderToSensor(reader);
                            sensors.Add(sensor);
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
        /// Lists every audio alert group that references the sensor. The list is empty when there
        /// are none.
        /// </summary>
        public List<AudioAlertGroup> GetGroupsUsingSensor(string uniqueID)
        {
            List<AudioAlertGroup> groups = new List<AudioAlertGroup>();

            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.AudioAlertGroupSensors.GetGroupsUsingSensor))
            {
                try
                {
                    command.Parameters.Add(command.CreateParameter("@uniqueID", uniqueID));

                    using (OleDbDataReader reader = command.ExecuteReader())
                    {
                        ModelObjectMapper objectMapper = new ModelObjectMapper();
                        while (reader.Read())
                        {
                            AudioAlertGroup group = new AudioAlertGroup();
                            // The explicit type argument names the same type the compiler would
                            // infer from group.
                            groups.Add(objectMapper.Map<AudioAlertGroup>(reader, group));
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

        public int AddSensorToGroup(string uniqueID, string groupName)
        {
            //Ensure the same sensor does not get inserted into the same audio alert group.
            if (GetSensorsInGroup(groupName).Find(s => { return s.UniqueID.Equals(uniqueID); }) != null)
            {
                LocalTrace.Write(TraceEventType.Warning, String.Format("Duplicate insert detected. Unique ID '{0}', audio alert group '{1}'.", uniqueID, groupName));
                // The caller gets 0 rather than an exception for a duplicate.
                return 0;
            }

            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.AudioAlertGroupSensors.AddSensorToGroup))
            {
                try
                {
                    command.Parameters.Add(command.CreateParameter("@uniqueID", uniqueID));
                    command.Parameters.Add(command.CreateParameter("@groupName", groupName));
                    return command.ExecuteNonQuery();
                }
                catch (OleDbException e)
                {
                    // The EndsWith checks match the provider's foreign key message for each parent
                    // table, and the original exception is kept as the inner exception. This table
                    // name differs from the archive repository's check.
                    if (e.Message.EndsWith("a related record is required in table 'SENSORS'."))
                        throw new RepositoryException(
                            String.Format(
                                "Unable to add sensor to group. A sensor with unique ID '{0}' was not found in the database.",
                                uniqueID), e);

                    if (e.Message.EndsWith("a related record is required in table 'AUDIO_ALERT_GROUPS'."))
                        throw new RepositoryException(
                            String.Format(
                                "Unable to add sensor to group. An audio alert group with with name '{0}' was not found in the database.",
                                groupName), e);
                    // Other provider errors are rethrown with their stack trace intact.
                    throw;
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        public int RemoveSensorFromGroup(string uniqueID, string groupName)
        {
            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.AudioAlertGroupSensors.RemoveSensorFromGroup))
            {
                try
                {
                    command.Parameters.Add(command.CreateParameter("@uniqueID", uniqueID));
                    command.Parameters.Add(command.CreateParameter("@groupName", groupName));
                    // Returns 0 when the sensor was not assigned to that group.
                    return command.ExecuteNonQuery();
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }
    }
}
