/*
 * Reads, inserts and updates the RED ALERT email options row for a sensor group, looked up by the
 * group's name. The methods use the same pattern: build a command from a query resource via
 * DbHelper, bind parameters, execute, and close through DbHelper.CloseConnection in finally so the
 * close runs whether the query succeeds or throws. Insert and update turn provider messages about
 * duplicates or missing related records into RepositoryException with the group name, and they
 * rethrow all other OleDbExceptions untouched.
 */
using System;
using System.Data;
using System.Data.OleDb;
using LanleDor.BeltaBex.DAL.Queries;
using LanleDor.BeltaBex.DAL.Model;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public class RedAlertEmailSensorGroupEmailOptionsRepository
    {
        /// <summary>
        /// Maps the first matching row into a new options object, or returns null when the group
        /// has no RED ALERT options.
        /// </summary>
        public EmailSensorGroupEmailOptions GetOptions(string emailSensorGroupName)
        {
            using (var command = DbHelper.CreateCommand(QueryResourcePaths.RedAlertEmailSensorGroupEmailOptions.GetOptions))
            {
                try
                {
                    command.Parameters.Add(command.CreateParameter(
                        "@emailSensorGroupName", emailSensorGroupName));

                    // With SingleResult only the first result set is requested, and the code below
                    // reads at most one row from it.
                    using (var reader = command.ExecuteReader(CommandBehavior.SingleResult))
                    {
                        if (reader.Read())
                        {
                            var options = new EmailSensorGroupEmailOptions();
                            var mapper = new ModelObjectMapper();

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


        /// <summary>
        /// Returns the rows written by the insert, as reported by ExecuteNonQuery.
        /// </summary>
        public int InsertOptions(EmailSensorGroupEmailOptions options)
        {
            using (var command = DbHelper.CreateCommand(QueryResourcePaths.RedAlertEmailSensorGroupEmailOptions.InsertOptions))
            {
                try
                {
                    // OleDb ignores parameter names and binds in the order added, so this sequence
                    // has to follow the InsertOptions query's placeholders.
                    command.Parameters.Add(command.CreateParameter("@emailSensorGroupName", options.EmailSensorGroupName));
                    command.Parameters.Add(command.CreateParameter("@isEnabled", options.IsEnabled));
                    command.Parameters.Add(command.CreateParameter("@onAlertEmailMessageName", options.OnAlertEmailMessageName));
                    command.Parameters.Add(command.CreateParameter("@offAlertEmailMessageName", options.OffAlertEmailMessageName));
                    command.Parameters.Add(command.CreateParameter("@emailAddressGroupName", options.EmailAddressGroupName));

                    return command.ExecuteNonQuery();
                }
                catch (OleDbException e)
                {
                    // The translation depends on the provider's message wording, and unmatched
                    // messages reach the rethrow below.
                    if (e.Message.Contains("duplicate"))
                    {
                        throw new RepositoryException(string.Format(
                            "Unable to insert RED ALERT options for sensor group with name '{0}'. Options already exist.", options.EmailSensorGroupName), e);
                    }

                    if (e.Message.Contains("a related record is required"))
                    {
                        throw new RepositoryException(string.Format(
                            "Unable to insert RED ALERT options for sensor group with name '{0}'. Could not find sensor group, address group, or one of the messages.", options.EmailSensorGroupName), e);                        
                    }

                    // Rethrows with the original stack trace intact.
                    throw;
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }


        public int UpdateOptions(EmailSensorGroupEmailOptions options)
        {
            using (var command = DbHelper.CreateCommand(QueryResourcePaths.RedAlertEmailSensorGroupEmailOptions.UpdateOptions))
            {
                try
                {
                    // The group name comes last because OleDb binds positionally, so it must sit
                    // in the same slot as the last placeholder in the UpdateOptions query.
                    command.Parameters.Add(command.CreateParameter("@isEnabled", options.IsEnabled));
                    command.Parameters.Add(command.CreateParameter("@onAlertEmailMessageName", options.OnAlertEmailMessageName));
                    command.Parameters.Add(command.CreateParameter("@offAlertEmailMessageName", options.OffAlertEmailMessageName));
                    command.Parameters.Add(command.CreateParameter("@emailAddressGroupName", options.EmailAddressGroupName));
                    command.Parameters.Add(command.CreateParameter("@emailSensorGroupName", options.EmailSensorGroupName));

                    var rowsAffected = command.ExecuteNonQuery();

                    // No affected rows means these options were never inserted. The
                    // RepositoryException raised here is not caught by the OleDbException handler.
                    if (rowsAffected == 0)
                    {
                        throw new RepositoryException(string.Format(
                            "Unable to update RED ALERT options in database for sensor group '{0}'. Options do not exist.", options.EmailSensorGroupName));
                    }

                    return rowsAffected;
                }
                catch (OleDbException e)
                {
                    // On update only a missing related record is translated, and anything else is
                    // rethrown.
                    if (e.Message.Contains("a related record is required"))
                    {
                        throw new RepositoryException(string.Format(
                            "Unable to insert RED ALERT options for sensor group with name '{0}'. Could not find sensor group, address group, or one of the messages.", options.EmailSensorGroupName), e);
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
