/*
 * Applies database migrations supplied by a repository, starting from a caller-given current
 * version. IsMigrationRequired compares that version with the repository's final one, and
 * PerformMigration applies the required migrations in the order the repository yields them.
 */
namespace LanleDor.BeltaBex.DAL.Migrations {

    public class DbMigrationController {
        //=============================================================================
        // Constructor
        //=============================================================================
        public DbMigrationController(IDbMigrationRepository repository)
        {
            this.repository = repository;
        }
        //=============================================================================
        // Public Methods
        //=============================================================================
        public void PerformMigration(int currentDbVersion) {
            // Locking the shared repository lets only one caller at a time run migrations through
            // it. If a migration throws, the lock is released and later migrations are not
            // applied.
            lock (repository) {
                foreach(IDbMigration migration in repository.GetRequiredMigrations(currentDbVersion))
                    migration.Apply();
            }
        }

        public bool IsMigrationRequired(int currentDbVersion) {
            // For example, a final version of 5 against current 3 gives true, while 5 against 5
            // gives false.
            return repository.GetFinalMigrationVersion() > currentDbVersion;
        }

        //=============================================================================
        // Private Members
        //=============================================================================
        private IDbMigrationRepository repository;
    }
}
