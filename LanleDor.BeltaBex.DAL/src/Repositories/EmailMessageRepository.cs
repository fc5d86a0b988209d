/*
 * Keeps named email message templates and reads them back through the shared DbHelper connection,
 * closing it after each command. Each template has body text, a custom-subject flag and a subject.
 * Lookups map rows with ModelObjectMapper and return null or an empty list when nothing matches.
 * Inserting a duplicate name and renaming a missing message throw RepositoryException.
 * DeleteMessage first asks EmailSensorGroupEmailMessageRepository for options that refer to the
 * message, and it throws EmailOptionDependencyException instead of deleting while any remain.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Queries;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public class EmailMessageRepository
    {
        public List<EmailMessage> GetMessages()
        {
            var result = new List<EmailMessage>();
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailMessages.GetMessages))
            {
                try
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var message = new EmailMessage();
                            // A new mapper and message are made for each row, and rows are added
                            // in reader order.
                            var mapper = new ModelObjectMapper();
                            result.Add(mapper.Map(reader, message));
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

        public EmailMessage GetMessage(string messageName)
        {
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailMessages.GetMessage))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@messageName", messageName));
                    // Only the first matching row is mapped; later ones are ignored.
                    using (var reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
                    {
                        if (reader.Read())
                        {
                            var message = new EmailMessage();
                            var mapper = new ModelObjectMapper();
                            return mapper.Map(reader, message);
                        }
                        // No row for the name gives null, and the finally below still closes the
                        // connection.
                        return null;
                    }
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        public int InsertMessage(EmailMessage message)
        {
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailMessages.InsertMessage))
            {
                try
                {
                    // Added in the insert query's placeholder order, because OleDb ignores
                    // parameter names and binds by position.
                    cmd.Parameters.Add(cmd.CreateParameter("@messageName", message.MessageName));
                    cmd.Parameters.Add(cmd.CreateParameter("@message", message.Message));
                    cmd.Parameters.Add(cmd.CreateParameter("@useCustomSubject", message.UseCustomSubject));
                    cmd.Parameters.Add(cmd.CreateParameter("@subject", message.Subject));
                    return cmd.ExecuteNonQuery();
                }
                catch (OleDbException e)
                {
                    // A repeated message name is recognised by "duplicate" in the provider text
                    // and reported by its name.
                    if (e.Message.Contains("duplicate"))
                    {
                        throw new RepositoryException($"Unable to add message. A message with the name '{message.MessageName}' already exists in the database.");
                    }
                    throw;
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        public int UpdateMessage(EmailMessage message)
        {
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailMessages.UpdateMessage))
            {
                try
                {
                    // The name comes last because it selects the row, while the three values
                    // before it are what gets written. Positional binding makes this order matter.
                    cmd.Parameters.Add(cmd.CreateParameter("@message", message.Message));
                    cmd.Parameters.Add(cmd.CreateParameter("@useCustomSubject", message.UseCustomSubject));
                    cmd.Parameters.Add(cmd.CreateParameter("@subject", message.Subject));
                    cmd.Parameters.Add(cmd.CreateParameter("@messageName", message.MessageName));
                    // The row count is returned unchecked, so a missing message gives 0 here,
                    // whereas RenameMessage throws in that case.
                    return cmd.ExecuteNonQuery();
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        public int RenameMessage(string messageName, string newMessageName)
        {
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailMessages.RenameMessage))
            {
                try
                {
                    // The new name is bound first and the current name second, following the
                    // placeholder order of the rename query.
                    cmd.Parameters.Add(cmd.CreateParameter("@newMessageName", newMessageName));
                    cmd.Parameters.Add(cmd.CreateParameter("@messageName", messageName));
                    int count = cmd.ExecuteNonQuery();
                    // Zero rows changed means no message had that name.
                    if (count == 0)
                    {
                        throw new RepositoryException($"Unable to rename message. Message with name '{messageName}' does not exist in the database.");
                    }
                    return count;
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        public int DeleteMessage(string messageName)
        {
            EmailSensorGroupEmailMessageRepository repo = new EmailSensorGroupEmailMessageRepository();
            var dependents = repo.GetOptionsUsingMessage(messageName);
            // Checked before the delete command is built, so a message still referenced by any
            // options is not deleted. The exception carries every dependent that was returned.
            if (dependents.Count > 0)
            {
                throw new EmailOptionDependencyException(dependents.ToArray());
            }
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailMessages.DeleteMessage))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@messageName", messageName));
                    // Returns 0 without error when no message has that name.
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
