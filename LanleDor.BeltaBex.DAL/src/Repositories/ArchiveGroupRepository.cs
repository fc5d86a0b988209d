/*
 * Reads and writes archive group rows through OLE DB, one command per method. Each method builds
 * its command from a stored query with DbHelper.CreateCommand, binds parameters, runs it, and
 * calls DbHelper.CloseConnection in a finally block, so the connection is closed whether the query
 * succeeds or throws. Read methods turn each row into a new ArchiveGroup through
 * ModelObjectMapper. Write methods return ExecuteNonQuery's affected row count, and only
 * RenameGroup turns a provider error into a RepositoryException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Queries;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public class ArchiveGroupRepository
    {
        /// <summary>
        /// Returns an empty list, not null, when the query yields no rows. One mapper serves every
        /// row, and each row is mapped into its own fresh ArchiveGroup.
        /// </summary>
        public List<ArchiveGroup> GetGroups()
        {
            List<ArchiveGroup> groups = new List<ArchiveGroup>();

            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.ArchiveGroups.GetGroups))
            {
                try
                {
                    using (OleDbDataReader reader = command.ExecuteReader())
                    {
                        ModelObjectMapper objectMapper = new ModelObjectMapper();
                        while (reader.Read())
                        {
                            ArchiveGroup group = new ArchiveGroup();
                            groups.Add(objectMapper.Map(reader, group));
                        }
                    }
                }
                finally
                {
                    // Runs after the reader's using block has disposed it and before the outer
                    // using disposes the command.
                    DbHelper.CloseConnection();
                }
            }

            return groups;
        }

        public ArchiveGroup GetGroup(string groupName)
        {
            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.ArchiveGroups.GetGroup))
            {
                try
                {
                    command.Parameters.Add(command.CreateParameter("@groupName", groupName));

                    // SingleResult limits the reader to the first result set, and only one Read is
                    // made, so if several rows match groupName only the first is mapped.
                    using (OleDbDataReader reader = command.ExecuteReader(CommandBehavior.SingleResult))
                    {
                        if (reader.Read())
                        {
                            ArchiveGroup group = new ArchiveGroup();
                            ModelObjectMapper objectMapper = new ModelObjectMapper();
                            // Returning here still runs the finally block, so the connection is
                            // closed before the caller receives the group.
                            return objectMapper.Map(reader, group);
                        }
                    }
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }

            // Reached only when no row matched groupName.
            return null;
        }

        public int InsertGroup(ArchiveGroup group)
        {
            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.ArchiveGroups.InsertGroup))
            {
                try
                {
                    // OLE DB binds parameters by position, not by name, so these must be added in
                    // the order their placeholders appear in the insert query.
                    command.Parameters.Add(command.CreateParameter("@groupName", group.GroupName));
                    command.Parameters.Add(command.CreateParameter("@isEnabled", group.IsEnabled));
                    return command.ExecuteNonQuery();
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        public int UpdateGroup(ArchiveGroup group)
        {
            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.ArchiveGroups.UpdateGroup))
            {
                try
                {
                    // isEnabled is added before groupName here, the reverse of InsertGroup, so
                    // this order must follow the update query's placeholders. Swapping the two
                    // would bind each value to the other's slot.
                    command.Parameters.Add(command.CreateParameter("@isEnabled", group.IsEnabled));
                    command.Parameters.Add(command.CreateParameter("@groupName", group.GroupName));
                    return command.ExecuteNonQuery();
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Renames an archive group.
        /// </summary>
        /// <exception cref="RepositoryException">Archive group could not be renamed</exception>
        public int RenameGroup(string groupName, string newGroupName)
        {
            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.ArchiveGroups.RenameGroup))
            {
                try
                {
                    command.Parameters.Add(command.CreateParameter("@newGroupName", newGroupName));
                    command.Parameters.Add(command.CreateParameter("@groupName", groupName));
                    return command.ExecuteNonQuery();
                }
                catch (OleDbException e)
                {
                    // The match relies on the wording of the provider's message. Any other
                    // OleDbException, or one worded without "duplicate", is rethrown by the bare
                    // throw below with its stack trace intact.
                    if (e.Message.Contains("duplicate"))
                        throw new RepositoryException(
                            string.Format(
                                "Unable to rename archive group '{0}' to '{1}'. A group named '{1}' already exists.",
                                groupName, newGroupName));
                    throw;
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        public int DeleteGroup(string groupName)
        {
            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.ArchiveGroups.DeleteGroup))
            {
                try
                {
                    command.Parameters.Add(command.CreateParameter("@groupName", groupName));
                    // The count is 0 when no group has that name, and no exception is raised for
                    // that case.
                    return command.ExecuteNonQuery();
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }
    }
}
