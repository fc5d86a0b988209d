/*
 * Reads and writes per-group e-mail time allowances: an enabled flag, a day of week, a start and
 * end time, and the e-mail sensor group name the allowance belongs to. Every method takes the same
 * path. DbHelper builds an OleDbCommand from a named query, the method binds parameters and runs
 * it, and a finally block calls DbHelper.CloseConnection whether the command succeeded or threw.
 * Reads copy each row into a new model object through ModelObjectMapper. The class holds no
 * fields, so its methods can be called in any order.
 */
using System.Collections.Generic;
using System.Data;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Queries;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public class EmailSensorGroupEmailTimeAllowancesRepository
    {
        /// <summary>
        /// Returns the number of rows deleted. An ID that matches no row gives 0, not an exception.
        /// </summary>
        public int Delete(int emailSensorGroupEmailTimeAllowanceID)
        {
            using (System.Data.OleDb.OleDbCommand cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailSensorGroupEmailTimeAllowances.Delete))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@emailSensorGroupEmailTimeAllowanceID", emailSensorGroupEmailTimeAllowanceID));
                    return cmd.ExecuteNonQuery();
                }
                finally
                {
                    // Runs after the command finishes or throws, and before the using block
                    // disposes the command.
                    DbHelper.CloseConnection();
                }
            }
        }


        public int Insert(EmailSensorGroupEmailTimeAllowance allowance)
        {
            using (System.Data.OleDb.OleDbCommand cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailSensorGroupEmailTimeAllowances.Insert))
            {
                try
                {
                    // OleDbCommand passes parameters to the provider by position, so this Add
                    // order must match the placeholder order in the Insert query; the names do not
                    // do the binding.
                    cmd.Parameters.Add(cmd.CreateParameter("@isEnabled", allowance.IsEnabled));
                    cmd.Parameters.Add(cmd.CreateParameter("@dayOfWeek", allowance.DayOfWeek));
                    cmd.Parameters.Add(cmd.CreateParameter("@startTime", allowance.StartTime));
                    cmd.Parameters.Add(cmd.CreateParameter("@endTime", allowance.EndTime));
                    cmd.Parameters.Add(cmd.CreateParameter("@emailSensorGroupName", allowance.EmailSensorGroupName));

                    return cmd.ExecuteNonQuery();
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }


        /// <summary>
        /// Maps only the first row the query yields into a new object and ignores any later rows.
        /// Returns null when there is no row.
        /// </summary>
        public EmailSensorGroupEmailTimeAllowance Select(int emailSensorGroupEmailTimeAllowanceID)
        {
            using (System.Data.OleDb.OleDbCommand cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailSensorGroupEmailTimeAllowances.Select))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@emailSensorGroupEmailTimeAllowanceID", emailSensorGroupEmailTimeAllowanceID));
                    using (System.Data.OleDb.OleDbDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            EmailSensorGroupEmailTimeAllowance result = new EmailSensorGroupEmailTimeAllowance();
                            var mapper = new ModelObjectMapper();
                            // The caller receives the instance passed in here, not Map's return
                            // value, so this relies on Map filling that instance.
                            mapper.Map<EmailSensorGroupEmailTimeAllowance>(reader, result);

                            return result;
                        }
                    }
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }

            // Reached only when Read found no row, after the finally block has already closed the
            // connection.
            return null;
        }


        /// <summary>
        /// Collects every row for the group in the order the reader returns them. With no matching
        /// rows the list comes back empty, never null.
        /// </summary>
        public List<EmailSensorGroupEmailTimeAllowance> SelectByGroupName(string groupName)
        {
            var result = new List<EmailSensorGroupEmailTimeAllowance>();

            using (System.Data.OleDb.OleDbCommand cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailSensorGroupEmailTimeAllowances.SelectByGroupName))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@emailSensorGroupName", groupName));
                    using (System.Data.OleDb.OleDbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            EmailSensorGroupEmailTimeAllowance allowance = new EmailSensorGroupEmailTimeAllowance();
                            var mapper = new ModelObjectMapper();
                            mapper.Map<EmailSensorGroupEmailTimeAllowance>(reader, allowance);
                            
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


        public int Update(EmailSensorGroupEmailTimeAllowance allowance)
        {
            using (System.Data.OleDb.OleDbCommand cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailSensorGroupEmailTimeAllowances.Update))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@isEnabled", allowance.IsEnabled));
                    cmd.Parameters.Add(cmd.CreateParameter("@dayOfWeek", allowance.DayOfWeek));
                    cmd.Parameters.Add(cmd.CreateParameter("@startTime", allowance.StartTime));
                    cmd.Parameters.Add(cmd.CreateParameter("@endTime", allowance.EndTime));
                    cmd.Parameters.Add(cmd.CreateParameter("@emailSensorGroupName", allowance.EmailSensorGroupName));
                    // The ID goes last, after the five values, to match the positional order of
                    // the Update query. Update returns the affected row count, which is 0 when no
                    // row has this ID.
                    cmd.Parameters.Add(cmd.CreateParameter("@emailSensorGroupEmailTimeAllowanceID", allowance.EmailSensorGroupEmailTimeAllowanceID));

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
