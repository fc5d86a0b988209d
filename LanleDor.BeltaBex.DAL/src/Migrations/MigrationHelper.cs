/*
 * Brings the database up to date by reading the stored version and, when the controller says
 * migrations are required, calling PerformMigration with that version.
 */
using LanleDor.BeltaBex.DAL.Repositories;

namespace LanleDor.BeltaBex.DAL.Migrations
{
    public static class MigrationHelper
    {
        public static void RunRequiredMigrations()
        {
            var versionRepo = new DbVersionRepository();
            var controller = new DbMigrationController(new XmlDbMigrationRepository());

            int currentVersion = versionRepo.GetVersion();

            if (controller.IsMigrationRequired(currentVersion))
                controller.PerformMigration(currentVersion);
        }
    }
}
