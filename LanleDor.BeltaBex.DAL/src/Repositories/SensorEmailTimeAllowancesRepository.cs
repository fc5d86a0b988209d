/*
 * Reads and writes the e-mail time allowances attached to a single sensor. Each allowance holds an
 * enabled flag, a day of week, a start and end time, and the sensor unique ID. Every method asks
 * DbHelper for a command built from a named query, binds its values, executes it, and calls
 * DbHelper.CloseConnection in a finally block, so the connection is closed even when execution
 * throws. Read methods turn each row into a new model object with ModelObjectMapper. Nothing is
 * cached between calls.
 */
using System.Collections.Generic;
using System.Data;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Queries;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public class SensorEmailTimeAllowancesRepository
    {
        /// <summary>
        /// Yields the provider's affected-row count: 1 when the allowance existed, 0 when the ID
        /// was unknown. A missing row raises no error.
        /// </summary>
        public int Delete(int sensorEmailTimeAllowanceID)
        {
            using (System.Data.OleDb.OleDbCommand cmd = DbHelper.CreateCommand(QueryResourcePaths.SensorEmailTimeAllowances.Delete))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@sensorEmailTimeAllowanceID", sensorEmailTimeAllowanceID));
                    return cmd.ExecuteNonQuery();
                }
                finally
                {
                    // Runs on both the success and the exception path, and before the command
                    // itself is disposed.
                    DbHelper.CloseConnection();
                }
            }
        }


        public int Insert(SensorEmailTimeAllowance allowance)
        {
            using (System.Data.OleDb.OleDbCommand cmd = DbHelper.CreateCommand(QueryResourcePaths.SensorEmailTimeAllowances.Insert))
            {
                try
                {
                    // These five Add calls must stay in the order of the Insert query's
                    // placeholders, because OleDbCommand matches parameters by position rather
                    // than by name.
                    cmd.Parameters.Add(cmd.CreateParameter("@isEnabled", allowance.IsEnabled));
                    cmd.Parameters.Add(cmd.CreateParameter("@dayOfWeek", allowance.DayOfWeek));
                    cmd.Parameters.Add(cmd.CreateParameter("@startTime", allowance.StartTime));
                    cmd.Parameters.Add(cmd.CreateParameter("@endTime", allowance.EndTime));
                    cmd.Parameters.Add(cmd.CreateParameter("@sensorUniqueID", allowance.SensorUniqueID));

                    return cmd.ExecuteNonQuery();
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }


        /// <summary>
        /// Builds an object from the first row only. Returns null when the ID matches nothing;
        /// extra rows, if any, are never read.
        /// </summary>
        public SensorEmailTimeAllowance Select(int sensorEmailTimeAllowanceID)
        {
            using (System.Data.OleDb.OleDbCommand cmd = DbHelper.CreateCommand(QueryResourcePaths.SensorEmailTimeAllowances.Select))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@sensorEmailTimeAllowanceID", sensorEmailTimeAllowanceID));
                    using (System.Data.OleDb.OleDbDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            SensorEmailTimeAllowance result = new SensorEmailTimeAllowance();
                            var mapper = new ModelObjectMapper();
                            // The return value of Map is discarded, so the populated object is the
                            // instance passed in here.
                            mapper.Map<SensorEmailTimeAllowance>(reader, result);

                            return result;
                        }
                    }
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }

            // Only the no-row path gets here. The connection has already been closed by the
            // finally block above.
            return null;
        }


        /// <summary>
        /// The list is created before the query runs, so a sensor with no allowances yields an
        /// empty list. Rows are appended in reader order, and each row gets its own mapper and
        /// model object.
        /// </summary>
        public List<SensorEmailTimeAllowance> SelectByUniqueID(string uniqueID)
        {
            var result = new List<SensorEmailTimeAllowance>();

            using (System.Data.OleDb.OleDbCommand cmd = DbHelper.CreateCommand(QueryResourcePaths.SensorEmailTimeAllowances.SelectByUniqueID))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@sensorUniqueID", uniqueID));
                    using (System.Data.OleDb.OleDbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            SensorEmailTimeAllowance allowance = new SensorEmailTimeAllowance();
                            var mapper = new ModelObjectMapper();
                            mapper.Map<SensorEmailTimeAllowance>(reader, allowance);
                            
                            result.Add(allowance);
                        }
                    }
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
            
            return result;
        }


        public int Update(SensorEmailTimeAllowance allowance)
        {
            using (System.Data.OleDb.OleDbCommand cmd = DbHelper.CreateCommand(QueryResourcePaths.SensorEmailTimeAllowances.Update))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@isEnabled", allowance.IsEnabled));
                    cmd.Parameters.Add(cmd.CreateParameter("@dayOfWeek", allowance.DayOfWeek));
                    cmd.Parameters.Add(cmd.CreateParameter("@startTime", allowance.StartTime));
                    cmd.Parameters.Add(cmd.CreateParameter("@endTime", allowance.EndTime));
                    cmd.Parameters.Add(cmd.CreateParameter("@sensorUniqueID", allowance.SensorUniqueID));
                    // The allowance ID is added last so that it lines up with the final positional
                    // placeholder of the Update query. The method returns the affected count,
                    // which is 0 for an unknown ID.
                    cmd.Parameters.Add(cmd.CreateParameter("@sensorEmailTimeAllowanceID", allowance.SensorEmailTimeAllowanceID));

                    return cmd.ExecuteNonQuery();
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

    }
}
