using System.Data.OleDb;
using System.Linq;
using LanleDor.BeltaBex.DAL.Migrations;
using LanleDor.BeltaBex.DAL.Repositories;
using LanleDor.Data;
using LanleDor.Data.OleDb;
using Xunit;

namespace LanleDor.Tests
{
    /// <summary>
    /// Every test here uses the one file at ProgramData.DatabasePath, so they must not run in
    /// parallel.
    /// </summary>
    [CollectionDefinition("Database", DisableParallelization = true)]
    public class DatabaseCollection { }

    [Collection("Database")]
    public class MigrationTests
    {
        private static void Execute(string sql, params object[] values)
        {
            using (var connection = new OleDbConnection("Data Source=" + ProgramData.DatabasePath))
            using (var command = new OleDbCommand(sql, connection))
            {
                connection.Open();
                // OleDb binds parameters by position to the ? placeholders and ignores their
                // names. The values must therefore come in column order.
                foreach (var value in values)
                    command.Parameters.AddWithValue("@value", value);
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void AnEmptyDatabaseIsMigratedOnceAndASecondRunDoesNothing()
        {
            ProgramData.NewDatabase(migrate: false);
            Assert.Equal(0, new DbVersionRepository().GetVersion());

            MigrationHelper.RunRequiredMigrations();
            // 14 is the latest version; this and the later 14s must change whenever a migration is
            // added.
            Assert.Equal(14, new DbVersionRepository().GetVersion());
            Assert.Empty(new SensorRepository().GetSensors());

            // A second run must find nothing to apply.
            MigrationHelper.RunRequiredMigrations();
            Assert.Equal(14, new DbVersionRepository().GetVersion());
        }

        [Fact]
        public void Version13TurnsOldRestrictionRowsIntoTimeAllowances()
        {
            ProgramData.NewDatabase(migrate: false);
            // Only the first migration is applied, leaving the old restriction tables in place to
            // fill.
            new XmlDbMigrationRepository().GetAllMigrations().First().Apply();
            Assert.Equal(1, new DbVersionRepository().GetVersion());
            Execute("INSERT INTO SENSORS VALUES (?, ?, ?, ?, ?, ?)", "AB0001", "North", "", true, true, false);
            // The day string marks days by index from 0: "0100010" gives days 1 and 5, and
            // "1000001" below gives 0 and 6.
            Execute("INSERT INTO SENSOR_EMAIL_RESTRICTION_HOURS VALUES (?, ?, ?, ?, ?)", "AB0001", true, "8", "17", "0100010");
            Execute("INSERT INTO EMAIL_ALERT_GROUPS VALUES (?, ?, ?, ?, ?)", "Staff", false, "6", "20", "1000001");

            MigrationHelper.RunRequiredMigrations();

            var sensorDays = new SensorEmailTimeAllowancesRepository().SelectByUniqueID("AB0001");
            Assert.Equal(new[] { 1, 5 }, sensorDays.Select(a => a.DayOfWeek));
            Assert.All(sensorDays, a => Assert.True(a.IsEnabled && a.StartTime == "8" && a.EndTime == "17"));
            var groupDays = new EmailSensorGroupEmailTimeAllowancesRepository().SelectByGroupName("Staff");
            Assert.Equal(new[] { 0, 6 }, groupDays.Select(a => a.DayOfWeek));
            Assert.False(groupDays[0].IsEnabled);
            Assert.Equal(14, new DbVersionRepository().GetVersion());
        }

        [Fact]
        public void TheBatchSplitterMakesOneCommandAStatementOnOneConnectionAndTransaction()
        {
            using (var connection = new OleDbConnection("Data Source=" + ProgramData.DatabasePath))
            {
                connection.Open();
                var transaction = connection.BeginTransaction();

                // Whitespace-only statements are dropped, and each remaining statement is trimmed
                // of surrounding whitespace.
                var commands = new OleDbCommandCollectionFactory().Create("SELECT 1;\r\n \t ;\nSELECT 2;\t", connection, transaction);

                Assert.Equal(new[] { "SELECT 1", "SELECT 2" }, commands.Select(c => c.CommandText));
                Assert.All(commands, c => Assert.Same(connection, c.Connection));
                Assert.All(commands, c => Assert.Same(transaction, c.Transaction));
                transaction.Rollback();
            }
        }
    
        [Fact]
        public void ReaderExtensionsReadColumnsByNameInTheirJetTypes()
        {
            ProgramData.NewDatabase();
            new SensorRepository().InsertSensor(RepositoryTests.NewSensor("AB0001"));
            using (var connection = new OleDbConnection("Data Source=" + ProgramData.DatabasePath))
            using (var command = new OleDbCommand("SELECT VersionNumber, NULL AS Missing, ISENABLED, LATITUDE_COORD, NOTES FROM VERSION, SENSORS, SENSOR_LOCATIONS", connection))
            {
                connection.Open();
                using (var reader = command.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal(14, reader.GetInt32("VersionNumber"));
                    Assert.True(reader.IsDBNull("Missing"));
                    Assert.True(reader.GetBoolean("ISENABLED"));
                    Assert.Equal(33.5, reader.GetDouble("LATITUDE_COORD"));
                    Assert.Equal(string.Empty, reader.GetString("NOTES"));
                    // GetValue<long> does not widen the Int32 column and throws instead.
                    Assert.Throws<System.InvalidCastException>(() => reader.GetValue<long>("VersionNumber"));
                }
            }
        }
    }
}
