/*
 * Loads, inserts and updates the EMERGENCY email options of one sensor: an enabled flag, the names
 * of the on-alert and off-alert messages, and an email address group name, keyed by the sensor's
 * unique ID. Each method creates an OLE DB command from a stored query and binds parameters in the
 * query's positional order. Each closes the connection in a finally block. Rows are mapped into
 * SensorEmailOptionsWithMessages by ModelObjectMapper. Both writes turn missing-related-record
 * errors into RepositoryException, and insert also turns duplicate errors into one.
 */
using System;
using System.Data;
using System.Data.OleDb;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Queries;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public class EmergencySensorEmailOptionsRepository
    {
        public SensorEmailOptionsWithMessages GetOptions(string uniqueID)
        {
            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.EmergencySensorEmailOptions.GetOptions))
            {
                try
                {
                    // This repository uses the parameter name @sensorUniqueID; since OLE DB binds
                    // by position, the name matters less than the order.
                    command.Parameters.Add(command.CreateParameter("@sensorUniqueID", uniqueID));

                    // Only the first result set and first row are read. No row gives null, and the
                    // connection is still closed by the finally block.
                    using (OleDbDataReader reader = command.ExecuteReader(CommandBehavior.SingleResult))
                    {
                        if (reader.Read())
                        {
                            SensorEmailOptionsWithMessages options = new SensorEmailOptionsWithMessages();
                            ModelObjectMapper objectMapper = new ModelObjectMapper();
                            return objectMapper.Map(reader, options);
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        /// <summary>Inserts EMERGENCY email options in the database for a sensor.</summary>
        /// <param name="options">The options to insert.</param>
        /// <returns>The affected row count (should be 1).</returns>
        /// <exception cref="RepositoryException">The options could not be inserted in the database.</exception>
        public int InsertOptions(SensorEmailOptionsWithMessages options)
        {
            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.EmergencySensorEmailOptions.InsertOptions))
            {
                try
                {
                    // The five parameters must follow the insert query's placeholder order.
                    command.Parameters.Add(command.CreateParameter("@sensorUniqueID", options.SensorUniqueID));
                    command.Parameters.Add(command.CreateParameter("@isEnabled", options.IsEnabled));
                    command.Parameters.Add(command.CreateParameter("@onAlertEmailMessageName", options.OnAlertEmailMessageName));
                    command.Parameters.Add(command.CreateParameter("@offAlertEmailMessageName", options.OffAlertEmailMessageName));
                    command.Parameters.Add(command.CreateParameter("@emailAddressGroupName", options.EmailAddressGroupName));

                    return command.ExecuteNonQuery();
                }
                catch (OleDbException e)
                {
                    // The message is searched for "duplicate" and then for the foreign key phrase.
                    // The original exception is kept as the inner exception, and anything else is
                    // rethrown by the bare throw.
                    if (e.Message.Contains("duplicate"))
                        throw new RepositoryException(String.Format("Unable to insert EMERGENCY options for sensor with unique ID '{0}'. Options already exist.", options.SensorUniqueID), e);
                    if (e.Message.Contains("a related record is required"))
                        throw new RepositoryException(
                            String.Format("Unable to insert EMERGENCY options for sensor with unique ID '{0}'. Could not find sensor, address group, or one of the messages.", options.SensorUniqueID), e);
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
            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.EmergencySensorEmailOptions.UpdateOptions))
            {
                try
                {
                    // The sensor's unique ID is bound last, after the four new values, to match
                    // the update query's placeholder order.
                    command.Parameters.Add(command.CreateParameter("@isEnabled", options.IsEnabled));
                    command.Parameters.Add(command.CreateParameter("@onAlertEmailMessageName", options.OnAlertEmailMessageName));
                    command.Parameters.Add(command.CreateParameter("@offAlertEmailMessageName", options.OffAlertEmailMessageName));
                    command.Parameters.Add(command.CreateParameter("@emailAddressGroupName", options.EmailAddressGroupName));
                    command.Parameters.Add(command.CreateParameter("@sensorUniqueID", options.SensorUniqueID));

                    int affectedRowCount =  command.ExecuteNonQuery();
                    // This RepositoryException is not an OleDbException, so the catch below lets
                    // it pass and only the finally block runs. A zero count never reaches the
                    // caller.
                    if (affectedRowCount == 0)
                        throw new RepositoryException(String.Format("Unable to update EMERGENCY options in database for sensor with unique ID '{0}'. Options do not exist.", options.SensorUniqueID));

                    return affectedRowCount;
                }
                catch (OleDbException e)
                {
                    // A message name or address group that does not exist produces the foreign key
                    // failure this branch turns into a RepositoryException, keeping the original
                    // as inner exception.
                    if (e.Message.Contains("a related record is required"))
                        throw new RepositoryException(
                            String.Format("Unable to insert EMERGENCY options for sensor with unique ID '{0}'. Could not find sensor, address group, or one of the messages.", options.SensorUniqueID), e);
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
