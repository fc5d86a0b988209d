/*
 * Reads, inserts and updates the WARNING email options for a sensor group. These options hold an
 * enabled flag, the message names for alert on and alert off, and the receiving address group
 * name. Each method runs one parameterised command on the shared DbHelper connection and closes it
 * in a finally. Provider errors for duplicates, and for missing related rows such as the sensor
 * group, the address group or either message, become RepositoryException naming the sensor group.
 */
using System;
using System.Data;
using System.Data.OleDb;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Queries;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public class WarningEmailSensorGroupEmailOptionsRepository
    {
        public EmailSensorGroupEmailOptions GetOptions(string emailSensorGroupName)
        {
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.WarningEmailSensorGroupEmailOptions.GetOptions))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@emailSensorGroupName", emailSensorGroupName));
                    // At most one options row is read for the sensor group; no row gives null.
                    using (var reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
                    {
                        if (reader.Read())
                        {
                            var options = new EmailSensorGroupEmailOptions();
                            var mapper = new ModelObjectMapper();
                            // The using and finally blocks close the reader and then the
                            // connection after the mapped options are returned.
                            return mapper.Map(reader, options);
                        }
                        return null;
                    }
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        public int InsertOptions(EmailSensorGroupEmailOptions options)
        {
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.WarningEmailSensorGroupEmailOptions.InsertOptions))
            {
                try
                {
                    // The five values are bound by position, so the Add order must follow the
                    // insert query's placeholders. The sensor group name is first here but last in
                    // UpdateOptions.
                    cmd.Parameters.Add(cmd.CreateParameter("@emailSensorGroupName", options.EmailSensorGroupName));
                    cmd.Parameters.Add(cmd.CreateParameter("@isEnabled", options.IsEnabled));
                    cmd.Parameters.Add(cmd.CreateParameter("@onAlertEmailMessageName", options.OnAlertEmailMessageName));
                    cmd.Parameters.Add(cmd.CreateParameter("@offAlertEmailMessageName", options.OffAlertEmailMessageName));
                    cmd.Parameters.Add(cmd.CreateParameter("@emailAddressGroupName", options.EmailAddressGroupName));
                    return cmd.ExecuteNonQuery();
                }
                catch (OleDbException exc)
                {
                    if (exc.Message.Contains("duplicate"))
                    {
                        throw new RepositoryException($"Unable to insert WARNING options for sensor group with name '{options.EmailSensorGroupName}'. Options already exist.", exc);
                    }
                    else if (exc.Message.Contains("a related record is required"))
                    {
                        // The provider text does not say which reference failed, so all candidates
                        // are named.
                        throw new RepositoryException($"Unable to insert WARNING options for sensor group with name '{options.EmailSensorGroupName}'. Could not find sensor group, address group, or one of the messages.", exc);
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

        public int UpdateOptions(EmailSensorGroupEmailOptions options)
        {
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.WarningEmailSensorGroupEmailOptions.UpdateOptions))
            {
                try
                {
                    // The sensor group name is added last because it picks the row to update,
                    // while the four values before it are written.
                    cmd.Parameters.Add(cmd.CreateParameter("@isEnabled", options.IsEnabled));
                    cmd.Parameters.Add(cmd.CreateParameter("@onAlertEmailMessageName", options.OnAlertEmailMessageName));
                    cmd.Parameters.Add(cmd.CreateParameter("@offAlertEmailMessageName", options.OffAlertEmailMessageName));
                    cmd.Parameters.Add(cmd.CreateParameter("@emailAddressGroupName", options.EmailAddressGroupName));
                    cmd.Parameters.Add(cmd.CreateParameter("@emailSensorGroupName", options.EmailSensorGroupName));
                    int count = cmd.ExecuteNonQuery();
                    // A sensor group with no options row changes zero rows. The
                    // RepositoryException thrown then is not an OleDbException, so the catch below
                    // lets it pass.
                    if (count == 0)
                    {
                        throw new RepositoryException($"Unable to update WARNING options in database for sensor group '{options.EmailSensorGroupName}'. Options do not exist.");
                    }
                    return count;
                }
                catch (OleDbException exc)
                {
                    // An option that points at a message or address group that does not exist
                    // fails here as a missing related record.
                    if (exc.Message.Contains("a related record is required"))
                    {
                        throw new RepositoryException($"Unable to insert WARNING options for sensor group with name '{options.EmailSensorGroupName}'. Could not find sensor group, address group, or one of the messages.", exc);
                    }
                    else
                    {
                        // Other provider errors propagate unchanged, and the finally still closes
                        // the connection.
                        throw;
                    }
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }
    }
}
