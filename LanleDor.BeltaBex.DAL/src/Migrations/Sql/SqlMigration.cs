/*
 * Runs one embedded SQL script as a migration step. The script is read from the assembly's
 * manifest resources, built into commands and executed in a single transaction that commits only
 * if all of them succeed. Any failure along the way is rethrown as a DbMigrationException carrying
 * this migration and its version.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using System.Reflection;
using LanleDor.BeltaBex.DAL.Configuration;
using LanleDor.Data.OleDb;

namespace LanleDor.BeltaBex.DAL.Migrations.Sql
{
    public sealed class SqlMigration : IDbMigration
    {
        /// <summary>
        /// Manifest resource name, which must match the embedded resource's full name. An unknown
        /// name makes GetManifestResourceStream return null, and the StreamReader constructor then
        /// throws, which the catch wraps.
        /// </summary>
        private readonly string fileName;
        private readonly object Synchronizer = new object();

        public SqlMigration(int version, string fileName)
        {
            this.Version = version;
            this.fileName = fileName;
        }

        public void Apply()
        {
            try
            {
                // 1. Read down the SQL migration script.
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(this.fileName))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        string script = reader.ReadToEnd();

                        // 2. Execute the script.
                        using (OleDbConnection conn = new OleDbConnection(AppConfiguration.ConnectionStrings.SitesConnectionString))
                        {
                            conn.Open();

                            using (OleDbTransaction tran = conn.BeginTransaction())
                            {
                                // Per-instance lock, so it only stops concurrent Apply calls on
                                // this same object from running the script at once.
                                lock (Synchronizer)
                                {
                                    var builder = new OleDbCommandCollectionFactory();
                                    // The commands are given the connection and the open
                                    // transaction, so every statement runs inside it.
                                    Collection<DbCommand> commands = builder.Create(script, conn, tran);

                                    foreach (DbCommand command in commands)
                                    {
                                        command.ExecuteNonQuery();
                                    }

                                    // Reached only after every command ran. If one throws, the
                                    // transaction is disposed uncommitted and its changes roll
                                    // back.
                                    tran.Commit();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Convert any exceptions to a migration exception.
                throw new DbMigrationException(this, "An error occurred during a migration operation. Check the inner exception property for more details.", ex);
            }
        }

        public int Version { get; private set; }
    }
}
