/*
 * Loads, inserts and updates the DATA OLD email options of one sensor: an enabled flag and an
 * email address group name, keyed by the sensor's unique ID. Each method creates an OLE DB command
 * from a stored query, binds parameters in the query's positional order, and closes the connection
 * in a finally block. Rows are mapped into SensorEmailOptions by ModelObjectMapper. Insert turns
 * duplicate and missing-related-record errors into RepositoryException. Update throws
 * RepositoryException when no row was changed.
 */
using System;
using System.Data;
using System.Data.OleDb;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Queries;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public class DataOldSensorEmailOptionsRepository
    {
        /// <summary>
        /// Gets the email options for a sensor.
        /// </summary>
        /// <param name="uniqueID">The UniqueID of the sensor.</param>
        /// <returns>The options loaded from the database.</returns>
        public SensorEmailOptions GetOptions(string uniqueID)
        {
            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.DataOldSensorEmailOptions.GetOptions))
            {
                try
                {
                    command.Parameters.Add(command.CreateParameter("@uniqueID", uniqueID));

                    // SingleResult and a single Read mean only the first row for the sensor is
                    // mapped.
                    using (OleDbDataReader reader = command.ExecuteReader(CommandBehavior.SingleResult))
                    {
                        if (reader.Read())
                        {
                            SensorEmailOptions options = new SensorEmailOptions();
                            ModelObjectMapper objectMapper = new ModelObjectMapper();
                            return objectMapper.Map(reader, options);
                        }
                        else
                        {
                            // Null means the sensor has no DATA OLD options stored. The connection
                            // is still closed by the finally block.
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

        /// <summary>
        /// Inserts DATA OLD email options in the database for a sensor.
        /// </summary>
        /// <param name="options">The options to insert.</param>
        /// <returns>The affected row count.</returns>
        /// <exception cref="RepositoryException">The options could not be inserted in the database.</exception>
        public int InsertOptions(SensorEmailOptions options)
        {
            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.DataOldSensorEmailOptions.InsertOptions))
            {
                try
                {
                    // OLE DB binds by position, so these three must match the insert query's
                    // placeholder order.
                    command.Parameters.Add(command.CreateParameter("@uniqueID", options.SensorUniqueID));
                    command.Parameters.Add(command.CreateParameter("@isEnabled", options.IsEnabled));
                    command.Parameters.Add(command.CreateParameter("@groupName", options.EmailAddressGroupName));
                    return command.ExecuteNonQuery();
                }
                catch (OleDbException e)
                {
                    // Both checks search the provider's message text. "duplicate" covers options
                    // that already exist for the sensor, and "related" covers a missing sensor or
                    // address group. Neither new exception wraps the original.
                    if (e.Message.Contains("duplicate"))
                        throw new RepositoryException(String.Format("Unable to insert DATA OLD options into database for '{0}'. Options already exist.", options.SensorUniqueID));
                    if (e.Message.Contains("related"))
                        throw new RepositoryException(String.Format("Unable to insert DATA OLD options into database for '{0}'. Could not find either sensor or email address group.", options.SensorUniqueID));

                    // Any other OleDbException is rethrown unchanged.
                    throw;
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        /// <summary>Updates DATA OLD email options in the database for a sensor.</summary>
        /// <param name="options">The options to update.</param>
        /// <returns>The affected row count.</returns>
        /// <exception cref="RepositoryException">The options could not be updated in the database.</exception>
        public int UpdateOptions(SensorEmailOptions options)
        {
            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.DataOldSensorEmailOptions.UpdateOptions))
            {
                try
                {
                    // The unique ID is bound last here, unlike in InsertOptions, so this order
                    // must follow the update query's placeholders.
                    command.Parameters.Add(command.CreateParameter("@isEnabled", options.IsEnabled));
                    command.Parameters.Add(command.CreateParameter("@groupName", options.EmailAddressGroupName));
                    command.Parameters.Add(command.CreateParameter("@uniqueID", options.SensorUniqueID));

                    int affectedRowCount = command.ExecuteNonQuery();
                    // Zero rows means no options row exists for this sensor. The caller gets a
                    // RepositoryException instead of 0, so a successful return is always at least
                    // 1.
                    if (affectedRowCount == 0)
                        throw new RepositoryException(String.Format("Unable to update DATA OLD options in database for '{0}'. Options do not exist.", options.SensorUniqueID));
                    return affectedRowCount;
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }
    }
}
