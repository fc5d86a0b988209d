/*
 * Reads, inserts and updates the EMERGENCY email options row of a sensor group, keyed by the
 * sensor group name. Each method builds its command from a query resource through DbHelper, binds
 * parameters, runs the command, and calls DbHelper.CloseConnection in a finally block, so the
 * close happens on success and on error alike. Provider errors whose message signals a duplicate
 * or a missing related record become a RepositoryException with a readable message. Any other
 * OleDbException is rethrown unchanged.
 */
using System;
using System.Data;
using System.Data.OleDb;
using LanleDor.BeltaBex.DAL.Queries;
using LanleDor.BeltaBex.DAL.Model;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public class EmergencyEmailSensorGroupEmailOptionsRepository
    {
        /// <summary>
        /// Returns the options mapped from the first row the query yields for the given group name,
        /// or null when no row matches.
        /// </summary>
        public EmailSensorGroupEmailOptions GetOptions(string emailSensorGroupName)
        {
            using (var command = DbHelper.CreateCommand(QueryResourcePaths.EmergencyEmailSensorGroupEmailOptions.GetOptions))
            {
                try
                {
                    command.Parameters.Add(command.CreateParameter(
                        "@emailSensorGroupName", emailSensorGroupName));

                    // SingleResult asks the provider for only the first result set, and only the
                    // first row of that set is read below.
                    using (var reader = command.ExecuteReader(CommandBehavior.SingleResult))
                    {
                        if (reader.Read())
                        {
                            var options = new EmailSensorGroupEmailOptions();
                            var mapper = new ModelObjectMapper();

                            // ModelObjectMapper fills the newly created options object from the
                            // current row, and its result is returned as is.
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
        /// Returns the ExecuteNonQuery count, which is the number of rows the insert query wrote.
        /// </summary>
        public int InsertOptions(EmailSensorGroupEmailOptions options)
        {
            using (var command = DbHelper.CreateCommand(QueryResourcePaths.EmergencyEmailSensorGroupEmailOptions.InsertOptions))
            {
                try
                {
                    // OleDb binds parameters by position, not by name, so this order must match
                    // the placeholders in the InsertOptions query text.
                    command.Parameters.Add(command.CreateParameter("@emailSensorGroupName", options.EmailSensorGroupName));
                    command.Parameters.Add(command.CreateParameter("@isEnabled", options.IsEnabled));
                    command.Parameters.Add(command.CreateParameter("@onAlertEmailMessageName", options.OnAlertEmailMessageName));
                    command.Parameters.Add(command.CreateParameter("@offAlertEmailMessageName", options.OffAlertEmailMessageName));
                    command.Parameters.Add(command.CreateParameter("@emailAddressGroupName", options.EmailAddressGroupName));

                    return command.ExecuteNonQuery();
                }
                catch (OleDbException e)
                {
                    // These checks match the provider's message text, so an error worded
                    // differently falls through to the plain rethrow.
                    if (e.Message.Contains("duplicate"))
                    {
                        throw new RepositoryException(string.Format(
                            "Unable to insert EMERGENCY options for sensor group with name '{0}'. Options already exist.", options.EmailSensorGroupName), e);
                    }

                    if (e.Message.Contains("a related record is required"))
                    {
                        throw new RepositoryException(string.Format(
                            "Unable to insert EMERGENCY options for sensor group with name '{0}'. Could not find sensor group, address group, or one of the messages.", options.EmailSensorGroupName), e);                        
                    }

                    // A bare throw keeps the original stack trace for every other database error.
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
            using (var command = DbHelper.CreateCommand(QueryResourcePaths.EmergencyEmailSensorGroupEmailOptions.UpdateOptions))
            {
                try
                {
                    // The group name is bound last here because OleDb matches by position, so it
                    // must line up with the last placeholder in the UpdateOptions query.
                    command.Parameters.Add(command.CreateParameter("@isEnabled", options.IsEnabled));
                    command.Parameters.Add(command.CreateParameter("@onAlertEmailMessageName", options.OnAlertEmailMessageName));
                    command.Parameters.Add(command.CreateParameter("@offAlertEmailMessageName", options.OffAlertEmailMessageName));
                    command.Parameters.Add(command.CreateParameter("@emailAddressGroupName", options.EmailAddressGroupName));
                    command.Parameters.Add(command.CreateParameter("@emailSensorGroupName", options.EmailSensorGroupName));

                    var rowsAffected = command.ExecuteNonQuery();

                    // Zero rows means no options exist for this group. This RepositoryException is
                    // not an OleDbException, so the catch below lets it pass to the caller.
                    if (rowsAffected == 0)
                    {
                        throw new RepositoryException(string.Format(
                            "Unable to update EMERGENCY options in database for sensor group '{0}'. Options do not exist.", options.EmailSensorGroupName));
                    }

                    return rowsAffected;
                }
                catch (OleDbException e)
                {
                    // Only the missing-related-record message is translated on update, and other
                    // provider errors are rethrown as they are.
                    if (e.Message.Contains("a related record is required"))
                    {
                        throw new RepositoryException(string.Format(
                            "Unable to insert EMERGENCY options for sensor group with name '{0}'. Could not find sensor group, address group, or one of the messages.", options.EmailSensorGroupName), e);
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
