/*
 * Loads, inserts and updates one row of warning e-mail options per sensor unique ID: the enabled
 * flag, the on-alert and off-alert message names, and the address group name. Each method creates
 * a command from a named query through DbHelper, binds parameters in the order its query expects,
 * executes it, and closes the connection in a finally block. The write methods convert recognized
 * OleDbException messages into a RepositoryException that carries the original as its inner
 * exception, and rethrow everything else unchanged. UpdateOptions also throws when no row is
 * affected.
 */
using System.Data;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Queries;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public class WarningSensorEmailOptionsRepository
    {
        public SensorEmailOptionsWithMessages GetOptions(string uniqueID)
        {

            using (System.Data.OleDb.OleDbCommand cmd = DbHelper.CreateCommand(QueryResourcePaths.WarningSensorEmailOptions.GetOptions))
            {
                try
                {

                    cmd.Parameters.Add(cmd.CreateParameter("@sensorUniqueID", uniqueID));

                    // SingleResult limits the reader to the first result set. Only that set's
                    // first row is mapped, and an empty set falls through to the null return.
                    using (System.Data.OleDb.OleDbDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
                    {
                        if (reader.Read())
                        {
                            SensorEmailOptionsWithMessages result = new SensorEmailOptionsWithMessages();
                            var mapper = new ModelObjectMapper();
                            // The reader is disposed and the finally block closes the connection
                            // before this mapped object reaches the caller.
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
            using (System.Data.OleDb.OleDbCommand cmd = DbHelper.CreateCommand(QueryResourcePaths.WarningSensorEmailOptions.InsertOptions))
            {
                try
                {
                    // Parameters are positional under OLE DB. The sensor ID leads in the insert,
                    // but UpdateOptions adds it last, each matching its own query text.
                    cmd.Parameters.Add(cmd.CreateParameter("@sensorUniqueID", options.SensorUniqueID));
                    cmd.Parameters.Add(cmd.CreateParameter("@isEnabled", options.IsEnabled));
                    cmd.Parameters.Add(cmd.CreateParameter("@onAlertEmailMessageName", options.OnAlertEmailMessageName));
                    cmd.Parameters.Add(cmd.CreateParameter("@offAlertEmailMessageName", options.OffAlertEmailMessageName));
                    cmd.Parameters.Add(cmd.CreateParameter("@emailAddressGroupName", options.EmailAddressGroupName));

                    return cmd.ExecuteNonQuery();
                }
                catch (System.Data.OleDb.OleDbException ex)
                {
                    // Contains compares ordinally and case-sensitively, so a provider message with
                    // other wording or casing ends at the bare rethrow below.
                    if (ex.Message.Contains("duplicate"))
                    {
                        throw new RepositoryException(
                            $"Unable to insert WARNING options for sensor with unique ID '{options.SensorUniqueID}'. Options already exist.", ex);
                    }
                    if (ex.Message.Contains("a related record is required"))
                    {
                        throw new RepositoryException(
                            $"Unable to insert WARNING options for sensor with unique ID '{options.SensorUniqueID}'. Could not find sensor, address group, or one of the messages.", ex);
                    }
 
                    // A bare throw keeps the original OleDbException and its stack trace.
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
            using (System.Data.OleDb.OleDbCommand cmd = DbHelper.CreateCommand(QueryResourcePaths.WarningSensorEmailOptions.UpdateOptions))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@isEnabled", options.IsEnabled));
                    cmd.Parameters.Add(cmd.CreateParameter("@onAlertEmailMessageName", options.OnAlertEmailMessageName));
                    cmd.Parameters.Add(cmd.CreateParameter("@offAlertEmailMessageName", options.OffAlertEmailMessageName));
                    cmd.Parameters.Add(cmd.CreateParameter("@emailAddressGroupName", options.EmailAddressGroupName));
                    cmd.Parameters.Add(cmd.CreateParameter("@sensorUniqueID", options.SensorUniqueID));

                    int result = cmd.ExecuteNonQuery();

                    // Zero affected rows means this sensor has no warning options yet. The
                    // RepositoryException raised here cannot be caught by the OleDbException
                    // handler, because OleDbException is sealed.
                    if (result == 0)
                    {
                        throw new RepositoryException(
                            $"Unable to update WARNING options in database for sensor with unique ID '{options.SensorUniqueID}'. Options do not exist.");
                    }
                    return result;
                }
                catch (System.Data.OleDb.OleDbException ex)
                {
                    // Only the missing-related-record text is translated during an update. Every
                    // other provider error is rethrown unchanged.
                    if (ex.Message.Contains("a related record is required"))
                    {
                        throw new RepositoryException(
                            $"Unable to insert WARNING options for sensor with unique ID '{options.SensorUniqueID}'. Could not find sensor, address group, or one of the messages.", ex);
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
