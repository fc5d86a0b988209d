/*
 * Lists, fetches, inserts, renames and deletes named email address groups through the shared
 * DbHelper connection, closing it after each command. Inserting a duplicate name and renaming a
 * missing group both throw RepositoryException. DeleteGroup first asks
 * EmailSensorGroupEmailAddressGroupRepository for options that still use the group. It refuses to
 * delete while any exist, so the delete command runs only after that lookup comes back empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Queries;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public class EmailAddressGroupRepository
    {
        public List<EmailAddressGroup> GetGroups()
        {
            var result = new List<EmailAddressGroup>();
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailAddressGroups.GetGroups))
            {
                try
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var group = new EmailAddressGroup();
                            // A new mapper is created for each row, and each mapped group is added
                            // in reader order.
                            var mapper = new ModelObjectMapper();
                            result.Add(mapper.Map(reader, group));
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

        public EmailAddressGroup GetGroup(string groupName)
        {
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailAddressGroups.GetGroup))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@groupName", groupName));
                    // Only the first row is read, so later matching rows are ignored; no match
                    // returns null.
                    using (var reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
                    {
                        if (reader.Read())
                        {
                            var group = new EmailAddressGroup();
                            var mapper = new ModelObjectMapper();
                            // Returning from inside the using and try blocks still disposes the
                            // reader and then runs the finally, so the connection closes after the
                            // group is built.
                            return mapper.Map(reader, group);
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

        public int InsertGroup(EmailAddressGroup group)
        {
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailAddressGroups.InsertGroup))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@groupName", group.GroupName));
                    return cmd.ExecuteNonQuery();
                }
                catch (OleDbException e)
                {
                    // A duplicate key is recognised only by the word "duplicate" in the provider
                    // message; other errors are rethrown as they are.
                    if (e.Message.Contains("duplicate"))
                    {
                        throw new RepositoryException($"Unable to insert group '{group.GroupName}'. Group already exists.", e);
                    }
                    throw;
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        public int RenameGroup(string groupName, string newGroupName)
        {
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailAddressGroups.RenameGroup))
            {
                try
                {
                    // OleDb binds by position, so this order of new name then old name must match
                    // the placeholder order of the rename query text.
                    cmd.Parameters.Add(cmd.CreateParameter("@newGroupName", newGroupName));
                    cmd.Parameters.Add(cmd.CreateParameter("@groupName", groupName));
                    int count = cmd.ExecuteNonQuery();
                    // Zero rows changed means no group had the old name, and this is reported as
                    // an exception rather than a 0 return.
                    if (count == 0)
                    {
                        throw new RepositoryException($"Unable to rename '{groupName}'. Group does not exist.");
                    }
                    return count;
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        public int DeleteGroup(string groupName)
        {
            EmailSensorGroupEmailAddressGroupRepository repo = new EmailSensorGroupEmailAddressGroupRepository();
            var dependents = repo.GetOptionsUsingAddressGroup(groupName);
            if (dependents.Count > 0)
            {
                // The method throws with the dependent options before any delete is attempted, so
                // a group still in use is not removed.
                throw new EmailOptionDependencyException(dependents.ToArray());
            }

            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailAddressGroups.DeleteGroup))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@groupName", groupName));
                    // A name with no matching group returns 0 without error, unlike RenameGroup.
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
