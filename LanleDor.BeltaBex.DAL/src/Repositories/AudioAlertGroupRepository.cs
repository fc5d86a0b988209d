/*
 * Reads and writes audio alert group rows, which hold a port name and an enabled flag besides the
 * group name. Every method creates its command from a stored query through DbHelper and binds
 * parameters in the order the query expects, since OLE DB binds by position. Each method closes
 * the connection in a finally block even when the command throws. Reads map rows with
 * ModelObjectMapper, writes return ExecuteNonQuery's affected row count, and no provider error is
 * translated here.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Queries;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public class AudioAlertGroupRepository
    {
        /// <summary>
        /// A new group and a new mapper are made for each row. The result is an empty list, not
        /// null, when no rows come back.
        /// </summary>
        public List<AudioAlertGroup> GetGroups()
        {
            List<AudioAlertGroup> groups = new List<AudioAlertGroup>();

            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.AudioAlertGroups.GetGroups))
            {
                try
                {
                    using (OleDbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            AudioAlertGroup group = new AudioAlertGroup();
                            ModelObjectMapper objectMapper = new ModelObjectMapper();
                            groups.Add(objectMapper.Map(reader, group));
                        }
                    }
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }

            return groups;
        }

        public AudioAlertGroup GetGroup(string groupName)
        {
            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.AudioAlertGroups.GetGroup))
            {
                try
                {
                    command.Parameters.Add(command.CreateParameter("@groupName", groupName));

                    // SingleResult and a single Read mean only the first matching row is mapped.
                    using (OleDbDataReader reader = command.ExecuteReader(CommandBehavior.SingleResult))
                    {
                        if (reader.Read())
                        {
                            AudioAlertGroup group = new AudioAlertGroup();
                            ModelObjectMapper objectMapper = new ModelObjectMapper();
                            return objectMapper.Map(reader, group);
                        }
                        else
                        {
                            // Null comes back when nothing matches, and the finally block has
                            // closed the connection by the time the caller sees it.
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

        public int InsertGroup(AudioAlertGroup group)
        {
            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.AudioAlertGroups.InsertGroup))
            {
                try
                {
                    // These three parameters must stay in the insert query's placeholder order,
                    // because names play no part in OLE DB binding.
                    command.Parameters.Add(command.CreateParameter("@groupName", group.GroupName));
                    command.Parameters.Add(command.CreateParameter("@portName", group.PortName));
                    command.Parameters.Add(command.CreateParameter("@isEnabled", group.IsEnabled));
                    return command.ExecuteNonQuery();
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        public int UpdateGroup(AudioAlertGroup group)
        {
            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.AudioAlertGroups.UpdateGroup))
            {
                try
                {
                    // groupName is added last here, unlike in InsertGroup, so this order has to
                    // follow the update query's placeholders. Moving it would bind values to the
                    // wrong slots.
                    command.Parameters.Add(command.CreateParameter("@portName", group.PortName));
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

        public int RenameGroup(string groupName, string newGroupName)
        {
            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.AudioAlertGroups.RenameGroup))
            {
                try
                {
                    // newGroupName is added before groupName to match the rename query's
                    // placeholders. Provider errors reach the caller as an OleDbException, with no
                    // translation here.
                    command.Parameters.Add(command.CreateParameter("@newGroupName", newGroupName));
                    command.Parameters.Add(command.CreateParameter("@groupName", groupName));
                    return command.ExecuteNonQuery();
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        public int DeleteGroup(string groupName)
        {
            using (OleDbCommand command = DbHelper.CreateCommand(QueryResourcePaths.AudioAlertGroups.DeleteGroup))
            {
                try
                {
                    command.Parameters.Add(command.CreateParameter("@groupName", groupName));
                    // Returns 0 when no group has that name.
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
