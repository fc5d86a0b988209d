/*
 * Exception for a failed migration step that keeps the failing migration in Migration.
 */
using System;

namespace LanleDor.BeltaBex.DAL.Migrations
{
    public sealed class DbMigrationException : Exception
    {
        public DbMigrationException(IDbMigration migration)
            : base("An error occurred during a database migration operation.")
        {
            this.Migration = migration;
        }

        /// <summary>
        /// Appends the version: message "Failed" with version 13 gives "Failed - Migration Version:
        /// 13". A null migration throws NullReferenceException here before the base constructor
        /// runs.
        /// </summary>
        public DbMigrationException(IDbMigration migration, string message)
            : base(string.Format("{0} - Migration Version: {1}", message, migration.Version))
        {
            this.Migration = migration;
        }

        public DbMigrationException(IDbMigration migration, string message, Exception innerException)
            : base(string.Format("{0} - Migration Version: {1}", message, migration.Version), innerException)
        {
            this.Migration = migration;
        }

        public IDbMigration Migration { get; private set; }
    }
}
