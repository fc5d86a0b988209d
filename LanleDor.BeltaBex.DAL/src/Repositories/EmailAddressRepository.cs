/*
 * Stores email address records, each with an address string, first name and last name, and reads
 * them back. Each method runs one parameterised command over the shared DbHelper connection and
 * closes it in a finally. Reads map rows with ModelObjectMapper, and GetAddress returns null when
 * nothing matches. An insert that hits a duplicate address, or an update or rename that changes no
 * row, throws RepositoryException. DeleteAddress returns its row count without checking it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Queries;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public class EmailAddressRepository
    {
        public List<EmailAddress> GetAddresses()
        {
            var result = new List<EmailAddress>();
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailAddresses.GetAddresses))
            {
                try
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        var mapper = new ModelObjectMapper();
                        while (reader.Read())
                        {
                            var address = new EmailAddress();
                            // One new EmailAddress is made per row, in the order the reader
                            // returns them; no rows gives an empty list.
                            result.Add(mapper.Map(reader, address));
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

        public EmailAddress GetAddress(string addressString)
        {
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailAddresses.GetAddress))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@address", addressString));
                    // Reads at most the first matching row.
                    using (var reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
                    {
                        if (reader.Read())
                        {
                            var address = new EmailAddress();
                            var mapper = new ModelObjectMapper();
                            return mapper.Map(reader, address);
                        }
                    }
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
            // Reached when no row matched, after the finally has already closed the connection.
            return null;
        }

        public int InsertAddress(EmailAddress address)
        {
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailAddresses.InsertAddress))
            {
                try
                {
                    // The three values are bound by position, so this order must match the
                    // placeholders in the insert query text.
                    cmd.Parameters.Add(cmd.CreateParameter("@address", address.AddressString));
                    cmd.Parameters.Add(cmd.CreateParameter("@firstName", address.FirstName));
                    cmd.Parameters.Add(cmd.CreateParameter("@lastName", address.LastName));
                    return cmd.ExecuteNonQuery();
                }
                catch (OleDbException e)
                {
                    // Only the word "duplicate" in the provider message marks a repeated address;
                    // any other OleDb error propagates unchanged.
                    if (e.Message.Contains("duplicate"))
                    {
                        throw new RepositoryException($"Unable to insert address. Address '{address.AddressString}' already exists.");
                    }
                    throw;
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        public int UpdateAddress(EmailAddress address)
        {
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailAddresses.UpdateAddress))
            {
                try
                {
                    // The address comes last because it picks the row, while the names are the
                    // values set. OleDb binds in Add order, so moving the address would shift
                    // every value.
                    cmd.Parameters.Add(cmd.CreateParameter("@firstName", address.FirstName));
                    cmd.Parameters.Add(cmd.CreateParameter("@lastName", address.LastName));
                    cmd.Parameters.Add(cmd.CreateParameter("@address", address.AddressString));
                    int count = cmd.ExecuteNonQuery();
                    // No matching address means zero rows changed, which is turned into an
                    // exception.
                    if (count == 0)
                    {
                        throw new RepositoryException($"Unable to update address. Address '{address.AddressString}' does not exist.");
                    }
                    return count;
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        public int RenameAddress(string addressString, string newAddressString)
        {
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailAddresses.RenameAddress))
            {
                try
                {
                    // The new value comes first and the existing value second, and this must match
                    // the rename query's placeholder order.
                    cmd.Parameters.Add(cmd.CreateParameter("@newAddressString", newAddressString));
                    cmd.Parameters.Add(cmd.CreateParameter("@addressString", addressString));
                    int count = cmd.ExecuteNonQuery();
                    if (count == 0)
                    {
                        throw new RepositoryException($"Unable to rename address. Address '{addressString}' does not exist in the database.");
                    }
                    return count;
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        public int DeleteAddress(string addressString)
        {
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.EmailAddresses.DeleteAddress))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@address", addressString));
                    // Returns 0 without any exception when no address matched.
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
