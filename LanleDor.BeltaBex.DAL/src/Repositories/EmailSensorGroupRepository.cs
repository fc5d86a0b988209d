using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Queries;
using System.Collections.Generic;
using System.Data.OleDb;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    /// <summary>
    /// Every method closes the shared connection in finally, so each call opens and ends its own
    /// database use.
    /// </summary>
    public class EmailSensorGroupRepository
    {
        #region Public Methods

        /// <summary>
        /// Get all email sensor groups
        /// </summary>
        /// <returns>A collection of all email sensor groups</returns>
        public List<EmailSensorGroup> GetGroups()
        {
            var sensorGroups = new List<EmailSensorGroup>();

            // Returns an empty list when no groups exist; never null.
            using ( var command = DbHelper.CreateCommand( QueryResourcePaths.EmailSensorGroups.GetGroups ) )
            {
                try
                {
                    using ( var reader = command.ExecuteReader() )
                    {
                        while ( reader.Read() )
                        {
                            var sensorGroup = new EmailSensorGroup();
                            // A new mapper is made for each row; hoisting it out of the loop, as
                            // GetGroupsUsingSensor does, would not change the results.
                            var modelObjectMapper = new ModelObjectMapper();
                            modelObjectMapper.Map<EmailSensorGroup>( reader, sensorGroup );
                            sensorGroups.Add( sensorGroup );
                        }
                    }
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }

            return sensorGroups;
        }

        /// <summary>
        /// Gets the email sensor group with the specified name
        /// </summary>
        /// <param name="groupName">Group name</param>
        /// <returns>The email sensor group with the specified name or null if group is not found</returns>
        public EmailSensorGroup GetGroup( string groupName )
        {
            // Returns only the first row read; null when no group has this name.
            using ( var command = DbHelper.CreateCommand( QueryResourcePaths.EmailSensorGroups.GetGroup ) )
            {
                try
                {
                    command.Parameters.Add( command.CreateParameter( "@groupName", groupName ) );

                    using ( var reader = command.ExecuteReader() )
                    {
                        if ( reader.Read() )
                        {
                            var sensorGroup = new EmailSensorGroup();
                            var modelObjectMapper = new ModelObjectMapper();
                            modelObjectMapper.Map<EmailSensorGroup>( reader, sensorGroup );
                            return sensorGroup;
                        }
                        else
                        {
                            // Returning inside the using still runs the finally, so the connection
                            // is closed on both paths.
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
        /// Inserts a sensor group into the database
        /// </summary>
        public int InsertGroup( EmailSensorGroup group )
        {
            using ( var command = DbHelper.CreateCommand( QueryResourcePaths.EmailSensorGroups.InsertGroup ) )
            {
                try
                {
                    command.Parameters.Add( command.CreateParameter( "@groupName", group.GroupName ) );

                    return command.ExecuteNonQuery();
                }
                catch ( OleDbException exception )
                {
                    // The duplicate check relies on the provider's error text containing the
                    // lowercase word "duplicate"; a differently worded or localized message falls
                    // through to the rethrow.
                    if ( exception.Message.Contains( "duplicate" ) )
                    {
                        // Unique index violation
                        var errorMessage = string.Format( "Unable to create group '{0}'. Group already exists.", group.GroupName );
                        throw new RepositoryException( errorMessage );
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

        /// <summary>
        /// Rename the email sensor grouop with the specified name to the new grouo name
        /// </summary>
        /// <param name="groupName">Group name</param>
        /// <param name="newGroupName">New group name</param>
        public int RenameGroup( string groupName, string newGroupName )
        {
            using ( var command = DbHelper.CreateCommand( QueryResourcePaths.EmailSensorGroups.RenameGroup ) )
            {
                try
                {
                    // Because of poor design in the ODBC driver being used, the sequence and 
                    // order of the parameters added to the command are critical!
                    command.Parameters.Add( command.CreateParameter( "@newGroupName", newGroupName ) );
                    // OleDb binds parameters by position, not name, so they must be added in the
                    // order the query text uses them.
                    command.Parameters.Add( command.CreateParameter( "@groupName", groupName ) );

                    var rowsChanged = command.ExecuteNonQuery();

                    // Zero rows means no group had the old name; this is raised as an error rather
                    // than returned.
                    if ( rowsChanged == 0 )
                    {
                        var errorMessage = string.Format( "Unable to rename '{0}'. Group does not exist.", groupName );
                        throw new RepositoryException( errorMessage );
                    }

                    return rowsChanged;
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Delete the email sensor group with the specified name
        /// </summary>
        /// <param name="groupName">Group name</param>
        public int DeleteGroup( string groupName )
        {
            // Returns 0 rather than throwing when the group does not exist.
            using ( var command = DbHelper.CreateCommand( QueryResourcePaths.EmailSensorGroups.DeleteGroup ) )
            {
                try
                {
                    command.Parameters.Add( command.CreateParameter( "@groupName", groupName ) );

                    return command.ExecuteNonQuery();
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        #endregion // Public Methods
    }
}
