/*
 * Loads, inserts and updates one row of red-alert e-mail options per sensor unique ID: the enabled
 * flag, the on-alert and off-alert message names, and the address group name. Each method builds a
 * command from a named query through DbHelper, binds parameters, runs it and closes the connection
 * in a finally block. The write methods turn two recognized OleDbException messages into a
 * RepositoryException with readable text and keep the original as the inner exception. Other
 * provider errors are rethrown unchanged. UpdateOptions also throws a RepositoryException when no
 * row matched.
 */
using System.Data;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Queries;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public class RedAlertSensorEmailOptionsRepository
    {
        public SensorEmailOptionsWithMessages GetOptions(string uniqueID)
        {

            using (System.Data.OleDb.OleDbCommand cmd = DbHelper.CreateCommand(QueryResourcePaths.RedAlertSensorEmailOptions.GetOptions))
            {
                try
                {

                    cmd.Parameters.Add(cmd.CreateParameter("@sensorUniqueID", uniqueID));

                    // SingleResult limits the reader to the first result set. Only the first row
                    // of that set is read, and an empty set leads to the null return below.
                    using (System.Data.OleDb.OleDbDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
                    {
                        if (reader.Read())
                        {
                            SensorEmailOptionsWithMessages result = new SensorEmailOptionsWithMessages();
                            var mapper = new ModelObjectMapper();
                            // Returns Map's result directly. The reader is disposed and the
                            // connection closed before the caller receives it.
                            return mapper.Map<SensorEmailOptionsWithMessages>(reader, result);
                        }
                    }
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }

            return null;
        }


        public int InsertOptions(SensorEmailOptionsWithMessages options)
        {
            using (System.Data.OleDb.OleDbCommand cmd = DbHelper.CreateCommand(QueryResourcePaths.RedAlertSensorEmailOptions.InsertOptions))
            {
                try
                {
                    // OLE DB binds parameters by position, so the sensor ID comes first here while
                    // UpdateOptions puts it last. Each order has to follow its own query text.
                    cmd.Parameters.Add(cmd.CreateParameter("@sensorUniqueID", options.SensorUniqueID));
                    cmd.Parameters.Add(cmd.CreateParameter("@isEnabled", options.IsEnabled));
                    cmd.Parameters.Add(cmd.CreateParameter("@onAlertEmailMessageName", options.OnAlertEmailMessageName));
                    cmd.Parameters.Add(cmd.CreateParameter("@offAlertEmailMessageName", options.OffAlertEmailMessageName));
                    cmd.Parameters.Add(cmd.CreateParameter("@emailAddressGroupName", options.EmailAddressGroupName));

                    return cmd.ExecuteNonQuery();
                }
                catch (System.Data.OleDb.OleDbException ex)
                {
                    // Contains is an ordinal, case-sensitive match on the provider's message text.
                    // A message worded differently skips both checks and reaches the bare rethrow.
                    if (ex.Message.Contains("duplicate"))
                    {
                        throw new RepositoryException(
                            $"Unable to insert RED ALERT options for sensor with unique ID '{options.SensorUniqueID}'. Options already exist.", ex);
                    }
                    if (ex.Message.Contains("a related record is required"))
                    {
                        throw new RepositoryException(
                            $"Unable to insert RED ALERT options for sensor with unique ID '{options.SensorUniqueID}'. Could not find sensor, address group, or one of the messages.", ex);
                    }
 
                    // A bare throw rethrows the same OleDbException and keeps its original stack
                    // trace.
                    throw;
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }


        public int UpdateOptions(SensorEmailOptionsWithMessages options)
        {
            using (System.Data.OleDb.OleDbCommand cmd = DbHelper.CreateCommand(QueryResourcePaths.RedAlertSensorEmailOptions.UpdateOptions))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@isEnabled", options.IsEnabled));
                    cmd.Parameters.Add(cmd.CreateParameter("@onAlertEmailMessageName", options.OnAlertEmailMessageName));
                    cmd.Parameters.Add(cmd.CreateParameter("@offAlertEmailMessageName", options.OffAlertEmailMessageName));
                    cmd.Parameters.Add(cmd.CreateParameter("@emailAddressGroupName", options.EmailAddressGroupName));
                    cmd.Parameters.Add(cmd.CreateParameter("@sensorUniqueID", options.SensorUniqueID));

                    int result = cmd.ExecuteNonQuery();

                    // A count of 0 means no options row exists for this sensor. The
                    // RepositoryException thrown here is not an OleDbException, which is a sealed
                    // type, so the catch below does not intercept it.
                    if (result == 0)
                    {
                        throw new RepositoryException(
                            $"Unable to update RED ALERT options in database for sensor with unique ID '{options.SensorUniqueID}'. Options do not exist.");
                    }
                    return result;
                }
                catch (System.Data.OleDb.OleDbException ex)
                {
                    // Only the missing-related-record message is translated here. Any other
                    // provider error, including one that mentions duplicates, is rethrown as is.
                    if (ex.Message.Contains("a related record is required"))
                    {
                        throw new RepositoryException(
                            $"Unable to insert RED ALERT options for sensor with unique ID '{options.SensorUniqueID}'. Could not find sensor, address group, or one of the messages.", ex);
                    }
 
                    throw;
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

    }
}
