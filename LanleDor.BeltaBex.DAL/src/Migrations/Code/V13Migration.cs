/*
 * Copies per-day email time windows from the SENSOR_EMAIL_RESTRICTION_HOURS and EMAIL_ALERT_GROUPS
 * tables into SensorEmailTimeAllowances and EmailSensorGroupEmailTimeAllowances, as schema version
 * 13. Each source row holds a DAY_FLAGS string, and every '1' character in it becomes one inserted
 * row whose DayOfWeek is that character's index. Sensors are handled first and groups second, on
 * one open connection. The two private classes only carry a row's values from the read to the
 * inserts.
 */
using System;
using System.Data.OleDb;
using LanleDor.BeltaBex.DAL.Configuration;

namespace LanleDor.BeltaBex.DAL.Migrations.Code
{
    public class V13Migration : IDbMigration
    {
        /// <summary>
        /// Instance lock, so it only serializes concurrent Apply calls on this same object.
        /// </summary>
        private readonly object Synchronizer = new object();

        /// <summary>
        /// The repository looks this object up under key 13 for a code entry, so the two values
        /// need to agree.
        /// </summary>
        public int Version { get; private set; } = 13;

        public void Apply()
        {
            // No transaction is opened, so each insert commits on its own, and a failure part way
            // leaves the rows already inserted.
            using (var conn = new OleDbConnection(AppConfiguration.ConnectionStrings.SitesConnectionString))
            {
                conn.Open();

                lock (Synchronizer)
                {
                    using (var cmdGetSensorRestrictionHours = new OleDbCommand("SELECT * FROM SENSOR_EMAIL_RESTRICTION_HOURS", conn))
                    {
                        using (var reader = cmdGetSensorRestrictionHours.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Convert.ToString maps a DBNull column to an empty string, so a
                                // null DAY_FLAGS gives a zero-length string and no rows for that
                                // sensor.
                                var restrictionHours = new SensorEmailRestrictionHours
                                {
                                    UniqueID = Convert.ToString(reader["UNIQUE_ID"]),
                                    UseRestrictedHours = Convert.ToBoolean(reader["USE_RESTRICTED_HOURS"]),
                                    StartTime = Convert.ToString(reader["START_HOUR"]),
                                    EndTime = Convert.ToString(reader["END_HOUR"]),
                                    DayFlags = Convert.ToString(reader["DAY_FLAGS"])
                                };

                                // Example: DAY_FLAGS "0100010" has '1' at indexes 1 and 5, so two
                                // rows are inserted with DayOfWeek 1 and 5. Both share this row's
                                // start, end and enabled values.
                                for (int i = 0; i < restrictionHours.DayFlags.Length; i++)
                                {
                                    // Only the character '1' counts; any other character adds no
                                    // row for that position.
                                    if (restrictionHours.DayFlags[i] == '1')
                                    {
                                        // OleDb binds '?' placeholders by position and ignores
                                        // parameter names, so the AddWithValue calls must stay in
                                        // the same order as the column list.
                                        using (var cmdInsertTimeAllowance = new OleDbCommand("INSERT INTO SensorEmailTimeAllowances(IsEnabled,DayOfWeek,StartTime,EndTime,SensorUniqueID) VALUES(?,?,?,?,?)", conn))
                                        {
                                            cmdInsertTimeAllowance.Parameters.AddWithValue("@IsEnabled", restrictionHours.UseRestrictedHours);
                                            cmdInsertTimeAllowance.Parameters.AddWithValue("@DayOfWeek", i);
                                            cmdInsertTimeAllowance.Parameters.AddWithValue("@StartTime", restrictionHours.StartTime);
                                            cmdInsertTimeAllowance.Parameters.AddWithValue("@EndTime", restrictionHours.EndTime);
                                            cmdInsertTimeAllowance.Parameters.AddWithValue("@SensorUniqueID", restrictionHours.UniqueID);
                                            cmdInsertTimeAllowance.ExecuteNonQuery();
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Second pass, run after the first reader is disposed: the same DAY_FLAGS
                    // expansion, keyed by GROUP_NAME instead of UNIQUE_ID.
                    using (var cmdGetAlertGroups = new OleDbCommand("SELECT * FROM EMAIL_ALERT_GROUPS", conn))
                    {
                        using (var groupsReader = cmdGetAlertGroups.ExecuteReader())
                        {
                            while (groupsReader.Read())
                            {
                                var group = new EmailAlertGroup
                                {
                                    GroupName = Convert.ToString(groupsReader["GROUP_NAME"]),
                                    UseRestrictedHours = Convert.ToBoolean(groupsReader["USE_RESTRICTED_HOURS"]),
                                    StartTime = Convert.ToString(groupsReader["START_HOUR"]),
                                    EndTime = Convert.ToString(groupsReader["END_HOUR"]),
                                    DayFlags = Convert.ToString(groupsReader["DAY_FLAGS"])
                                };

                                for (int i = 0; i < group.DayFlags.Length; i++)
                                {
                                    if (group.DayFlags[i] == '1')
                                    {
                                        // Same positional binding rule as the sensor insert, with
                                        // the group name as the last value.
                                        using (var cmdInsertTimeAllowance = new OleDbCommand("INSERT INTO EmailSensorGroupEmailTimeAllowances(IsEnabled,DayOfWeek,StartTime,EndTime,EmailSensorGroupName) VALUES(?,?,?,?,?)", conn))
                                        {
                                            cmdInsertTimeAllowance.Parameters.AddWithValue("@IsEnabled", group.UseRestrictedHours);
                                            cmdInsertTimeAllowance.Parameters.AddWithValue("@DayOfWeek", i);
                                            cmdInsertTimeAllowance.Parameters.AddWithValue("@StartTime", group.StartTime);
                                            cmdInsertTimeAllowance.Parameters.AddWithValue("@EndTime", group.EndTime);
                                            cmdInsertTimeAllowance.Parameters.AddWithValue("@EmailSensorGroupName", group.GroupName);
                                            cmdInsertTimeAllowance.ExecuteNonQuery();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Row holder for one SENSOR_EMAIL_RESTRICTION_HOURS record; the times stay as the strings
        /// Convert.ToString produced.
        /// </summary>
        private class SensorEmailRestrictionHours
        {
            public string UniqueID { get; set; }
            public bool UseRestrictedHours { get; set; }
            public string StartTime { get; set; }
            public string EndTime { get; set; }
            public string DayFlags { get; set; }
        }

        private class EmailAlertGroup
        {
            public string GroupName { get; set; }
            public bool UseRestrictedHours { get; set; }
            public string StartTime { get; set; }
            public string EndTime { get; set; }
            public string DayFlags { get; set; }
        }
    }
}
