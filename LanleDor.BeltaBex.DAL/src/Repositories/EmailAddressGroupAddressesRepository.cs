/*
 * Reads and changes which email addresses belong to which named email group, with one
 * parameterised command per method on the shared DbHelper connection. The read methods map each
 * row into a new model object through ModelObjectMapper and collect the results in reader order.
 * Each method closes the connection in a finally block, which DbHelper skips while a batch is
 * open. AddAddressToGroup first calls GetAddressesInGroup to skip duplicates, then turns
 * missing-address and missing-group foreign key errors into RepositoryException.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Data.OleDb;
using LanleDor.BeltaBex.DAL.Diagnostics;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Queries;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public class EmailAddressGroupAddressesRepository
    {
        public List<EmailAddress> GetAddressesInGroup(string groupName)
        {
            var result = new List<EmailAddress>();
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailAddressGroupAddresses.GetAddressesInGroup))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@groupName", groupName));
                    using (var reader = cmd.ExecuteReader())
                    {
                        var mapper = new ModelObjectMapper();
                        while (reader.Read())
                        {
                            var address = new EmailAddress();
                            // Each row gets its own new EmailAddress; an empty result set returns
                            // an empty list, not null.
                            result.Add(mapper.Map(reader, address));
                        }
                    }
                }
                finally
                {
                    // The reader's using block disposes it before this runs, so the connection
                    // closes only after reading ends.
                    DbHelper.CloseConnection();
                }
            }
            return result;
        }

        public List<EmailAddressGroup> GetGroupsUsingAddress(string address)
        {
            var result = new List<EmailAddressGroup>();
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailAddressGroupAddresses.GetGroupsUsingAddress))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@address", address));
                    using (var reader = cmd.ExecuteReader())
                    {
                        var mapper = new ModelObjectMapper();
                        while (reader.Read())
                        {
                            var group = new EmailAddressGroup();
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

        public int AddAddressToGroup(string address, string groupName)
        {
            if (GetAddressesInGroup(groupName).Find(a => a.AddressString.Equals(address)) != null)
            {
                LocalTrace.Write(TraceEventType.Warning, $"Duplicate insert detected. Email address '{address}', email group name '{groupName}'.");
                // A duplicate returns 0 rows affected instead of throwing, so callers cannot tell
                // it apart from an insert that changed nothing.
                return 0;
            }
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailAddressGroupAddresses.AddAddressToGroup))
            {
                try
                {
                    // OleDb binds parameters by position, not by name, so this Add order must
                    // match the order of placeholders in the query text.
                    cmd.Parameters.Add(cmd.CreateParameter("@address", address));
                    cmd.Parameters.Add(cmd.CreateParameter("@groupName", groupName));
                    return cmd.ExecuteNonQuery();
                }
                catch (OleDbException e)
                {
                    // The foreign key failure text names the table whose row is missing, and that
                    // table decides whether the address or the group is reported. Any other OleDb
                    // error is rethrown unchanged.
                    if (e.Message.EndsWith("a related record is required in table 'EMAIL_ADDRESSES'."))
                    {
                        throw new RepositoryException($"Unable to add sensor to group. Address '{address}' was not found in the database.", e);
                    }
                    else if (e.Message.EndsWith("a related record is required in table 'EMAIL_GROUPS'."))
                    {
                        throw new RepositoryException($"Unable to add address to group. An email group with with name '{groupName}' was not found in the database.", e);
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

        public int RemoveAddressFromGroup(string address, string groupName)
        {
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailAddressGroupAddresses.RemoveAddressFromGroup))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@address", address));
                    cmd.Parameters.Add(cmd.CreateParameter("@groupName", groupName));
                    // Returns the count of membership rows removed, which is 0 with no exception
                    // when the address was not in the group.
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
