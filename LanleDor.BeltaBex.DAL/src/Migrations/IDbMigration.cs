/*
 * Contracts for migration steps, identified by Version and run by Apply, and for sources that list
 * them and give the final version.
 */
namespace LanleDor.BeltaBex.DAL.Migrations
{
    public interface IDbMigration
    {
        void Apply();
        int Version { get; }
    }

    public interface IDbMigrationRepository
    {
        System.Collections.Generic.List<IDbMigration> GetAllMigrations();
        int GetFinalMigrationVersion();
        System.Collections.Generic.List<IDbMigration> GetRequiredMigrations(int currentDbVersion);
    }
}
