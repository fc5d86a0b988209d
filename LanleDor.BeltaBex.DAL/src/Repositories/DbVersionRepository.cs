/*
 * Reads and writes the database version number through the shared DbHelper connection, closing it
 * after each call; a database without the version table reads as version 0.
 */
using System;
using System.Data.OleDb;
using LanleDor.BeltaBex.DAL.Queries;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public class DbVersionRepository : IDbVersionRepository
    {
        public int GetVersion()
        {
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.DbVersion.GetVersion))
            {
                try
                {
                    // A query that returns no row gives null, which Convert.ToInt32 turns into 0.
                    return Convert.ToInt32(cmd.ExecuteScalar());
                }
                catch (OleDbException e)
                {
                    // known 'error' case
                    if (e.Message.StartsWith("The Microsoft Jet database engine cannot find the input table or query 'VERSION'."))
                    {
                        return 0;
                    }
                    // Any other OleDb failure is rethrown unchanged, after the finally has closed
                    // the connection.
                    throw;
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        public int UpdateVersion(int version)
        {
            using (var cmd = DbHelper.CreateCommand(QueryResourcePaths.DbVersion.UpdateVersion))
            {
                try
                {
                    cmd.Parameters.Add(cmd.CreateParameter("@version", version));
                    // Returns the number of rows the update changed.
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
