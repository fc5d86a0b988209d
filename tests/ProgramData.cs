using System;
using System.IO;
using LanleDor.BeltaBex.DAL.Migrations;

namespace LanleDor.Tests
{
    /// <summary>
    /// The program-data folder of the test process: the settings and the database are read from
    /// it, as the program reads them from its own.
    /// </summary>
    public static class ProgramData
    {
        public static readonly string Folder = Directory.CreateTempSubdirectory("programdata").FullName;

        static ProgramData()
        {
            AppDomain.CurrentDomain.SetData("|ProgramDataDirectory|", Folder);
        }

        public static string DatabasePath
        {
            get { return Path.Combine(Folder, "beltabex.mdb"); }
        }

        /// <summary>
        /// Replaces the database with an empty file and, when asked, migrates it.
        /// </summary>
        public static void NewDatabase(bool migrate = true)
        {
            File.WriteAllBytes(DatabasePath, new byte[0]);
            if (migrate)
                MigrationHelper.RunRequiredMigrations();
        }
    }
}
