/*
 * Loads, inserts and updates a sensor's test-failed e-mail options, which are an enabled flag and
 * an address group name keyed by the sensor unique ID. Each method follows the DbHelper command
 * path and closes the connection in a finally block. InsertOptions converts two recognized
 * provider messages into a RepositoryException. UpdateOptions converts none, and throws a
 * RepositoryException of its own when no row changed.
 */
using System.Data;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Queries;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public class TestFailSensorEmailOptionsRepository
    {
        public SensorEmailOptions GetOptions(string uniqueID)
        {

            using (System.Data.OleDb.OleDbCommand cmd = DbHelper.CreateCommand(QueryResourcePaths.TestFailedSensorEmailOptions.GetOptions))
            {
                try
                {

                    cmd.Parameters.Add(cmd.CreateParameter("@uniqueID", uniqueID));

                    // SingleResult restricts the reader to the first result set. Only its first
                    // row is mapped, and when it has none the method returns null below.
                    using (System.Data.OleDb.OleDbDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
                    {
                        if (reader.Read())
                        {
                            SensorEmailOptions result = new SensorEmailOptions();
                            var mapper = new ModelObjectMapper();
                            return mapper.Map<SensorEmailOptions>(reader, result);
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


        public int InsertOptions(SensorEmailOptions options)
        {
            using (System.Data.OleDb.OleDbCommand cmd = DbHelper.CreateCommand(QueryResourcePaths.TestFailedSensorEmailOptions.InsertOptions))
            {
                try
                {
                    // The unique ID comes first in the insert but last in UpdateOptions. OLE DB
                    // binds by position, so each order must follow its own query.
                    cmd.Parameters.Add(cmd.CreateParameter("@uniqueID", options.SensorUniqueID));
                    cmd.Parameters.Add(cmd.CreateParameter("@isEnabled", options.IsEnabled));
                    cmd.Parameters.Add(cmd.CreateParameter("@groupName", options.EmailAddressGroupName));
                    
                    return cmd.ExecuteNonQuery();
                }
                catch (System.Data.OleDb.OleDbException ex)
                {
                    // Both checks are case-sensitive substring tests on the provider's message.
                    // The original exception is kept as the inner exception of the
                    // RepositoryException.
                    if (ex.Message.Contains("duplicate"))
                    {
                        throw new RepositoryException(string.Format(
                            "Unable to insert TEST FAIL options for sensor with unique ID '{0}'. Options already exist.",
                            options.SensorUniqueID), ex);
                    }
                    if (ex.Message.Contains("a related record is required"))
                    {
                        throw new RepositoryException(string.Format(
                            "Unable to insert TEST FAIL options for sensor with unique ID '{0}'. Could not find sensor, address group, or one of the messages.",
                            options.SensorUniqueID), ex);
                    }

                    // Any provider error that matches neither text propagates unchanged with its
                    // original stack trace.
                    throw;
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }


        public int UpdateOptions(SensorEmailOptions options)
        {
            using (System.Data.OleDb.OleDbCommand cmd = DbHelper.CreateCommand(QueryResourcePaths.TestFailedSensorEmailOptions.UpdateOptions))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@isEnabled", options.IsEnabled));
                    cmd.Parameters.Add(cmd.CreateParameter("@groupName", options.EmailAddressGroupName));
                    cmd.Parameters.Add(cmd.CreateParameter("@uniqueID", options.SensorUniqueID));

                    int result = cmd.ExecuteNonQuery();

                    // Zero affected rows means no options row exists for this unique ID. Provider
                    // errors in this method are not caught, so they reach the caller as an
                    // OleDbException.
                    if (result == 0)
                    {
                        throw new RepositoryException(string.Format(
                            "Unable to update TEST FAIL options in database for '{0}'. Options do not exist.", options.SensorUniqueID));
                    }
                    return result;
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

    }
}
