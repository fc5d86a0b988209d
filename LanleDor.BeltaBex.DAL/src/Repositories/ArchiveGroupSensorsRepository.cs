/*
 * Manages which sensors belong to which archive groups. Each method creates an OLE DB command from
 * a stored query and closes the connection in a finally block. Sensor rows are mapped by
 * SensorRepository.ExplicitlyMapReaderToSensor, and group rows by ModelObjectMapper.
 * AddSensorToGroup first calls GetSensorsInGroup to skip a sensor that is already in the group. It
 * then inserts the pair and turns foreign key failures into RepositoryException messages that name
 * the missing sensor or group.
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
    public class ArchiveGroupSensorsRepository
    {
        /// <summary>
        /// Returns an empty list, not null, when the query yields no rows.
        /// </summary>
        public List<Sensor> GetSensorsInGroup(string groupName)
        {
            List<Sensor> sensors = new List<Sensor>();

            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.ArchiveGroupSensors.GetSensorsInGroup))
            {
                try
                {
                    command.Parameters.Add(command.CreateParameter("@groupName", groupName));

                    using (OleDbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Sensors are mapped by SensorRepository's own explicit mapper rather
                            // than ModelObjectMapper, so sensor rows here must carry the columns
                            // that mapper reads.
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
        /// Lists every archive group that references the sensor, each row mapped into a fresh
        /// ArchiveGroup. The list is empty when there are none.
        /// </summary>
        public List<ArchiveGroup> GetGroupsUsingSensor(string uniqueID)
        {
            List<ArchiveGroup> groups = new List<ArchiveGroup>();

            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.ArchiveGroupSensors.GetGroupsUsingSensor))
            {
                try
                {
                    command.Parameters.Add(command.CreateParameter("@uniqueID", uniqueID));

                    using (OleDbDataReader reader = command.ExecuteReader())
                    {
                        ModelObjectMapper objectMapper = new ModelObjectMapper();
                        while (reader.Read())
                        {
                            ArchiveGroup group = new ArchiveGroup();
                            groups.Add(objectMapper.Map(reader, group));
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
            //Ensure the same sensor does not get inserted into the same archive group.
            if (GetSensorsInGroup(groupName).Find(s => { return s.UniqueID.Equals(uniqueID); }) != null)
            {
                LocalTrace.Write(TraceEventType.Warning, String.Format("Duplicate insert detected. Unique ID '{0}', archive group '{1}'.", uniqueID, groupName));
                // A duplicate gives the caller 0 rather than an exception.
                return 0;
            }

            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.ArchiveGroupSensors.AddSensorToGroup))
            {
                try
                {
                    command.Parameters.Add(command.CreateParameter("@uniqueID", uniqueID));
                    command.Parameters.Add(command.CreateParameter("@groupName", groupName));
                    return command.ExecuteNonQuery();
                }
                catch (OleDbException e)
                {
                    // Each EndsWith check matches the provider's foreign key message for one
                    // parent table, so the caller learns whether the sensor or the group is
                    // missing. The original exception is kept as the inner exception.
                    if (e.Message.EndsWith("a related record is required in table 'SENSORS'."))
                        throw new RepositoryException(
                            String.Format(
                                "Unable to add sensor to group. A sensor with unique ID '{0}' was not found in the database.",
                                uniqueID), e);

                    if (e.Message.EndsWith("a related record is required in table 'ARCHIVE_GROUPS'."))
                        throw new RepositoryException(
                            String.Format(
                                "Unable to add sensor to group. An archive group with with name '{0}' was not found in the database.",
                                groupName), e);
                    // Any other OleDbException reaches the caller unchanged, with its stack trace
                    // intact.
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
            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.ArchiveGroupSensors.RemoveSensorFromGroup))
            {
                try
                {
                    command.Parameters.Add(command.CreateParameter("@uniqueID", uniqueID));
                    command.Parameters.Add(command.CreateParameter("@groupName", groupName));
                    // Returns 0 when the sensor was not in the group.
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
