/*
 * Stores and loads sensors. Each save writes four statements: the sensor itself, then its
 * location, archiving and XML settings. The code also keeps the enabled and primary flags
 * consistent across all sensors. Reads and the delete use DbHelper commands closed through
 * DbHelper.CloseConnection, while InsertSensor and UpdateSensor open their own OleDbConnection
 * from the sites connection string and write all four statements in one transaction. Saving a
 * sensor as primary first runs EnsureOnePrimarySensor, which demotes any other primary, and
 * GetPrimarySensor itself demotes surplus primaries it finds. Display names are quote-escaped on
 * write and unescaped on read, and each coordinate is split into a hemisphere letter and a
 * magnitude.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Queries;
using LanleDor.BeltaBex.DAL.Configuration;

namespace LanleDor.BeltaBex.DAL.Repositories
{
    public class SensorRepository
    {
        /// <summary>
        /// Maps every row through ExplicitlyMapReaderToSensor and returns the sensors in the order
        /// the query yields them. An empty table gives an empty list.
        /// </summary>
        public List<Sensor> GetSensors()
        {
            using (var command = DbHelper.CreateCommand(QueryResourcePaths.Sensors.GetSensors))
            {
                var sensors = new List<Sensor>();

                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            sensors.Add(ExplicitlyMapReaderToSensor(reader));
                        }
                    }

                    return sensors;
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Repairs data as it reads. When several sensors are flagged primary, all but the first
        /// are saved as non-primary and the first is returned. The result is null when none is
        /// primary.
        /// </summary>
        public Sensor GetPrimarySensor()
        {
            // GetSensors runs once here. The Where is deferred, but every time Count, Skip or
            // FirstOrDefault enumerates it, it filters that same in-memory list of the same Sensor
            // objects.
            IEnumerable<Sensor> primarySensors = GetSensors().Where(s => s.IsPrimary);

            if (primarySensors.Count() > 1)
            {
                foreach (var sensor in primarySensors.Skip(1))
                {
                    // Saving with IsPrimary false makes UpdateSensor skip EnsureOnePrimarySensor,
                    // so this loop does not recurse back into GetPrimarySensor.
                    sensor.IsPrimary = false;
                    UpdateSensor(sensor);
                }
            }

            // The first match kept its flag, so the re-run filter still yields it. Example: if A,
            // B and C are all primary, B and C are saved as non-primary and A is returned.
            return primarySensors.FirstOrDefault();
        }

        /// <summary>
        /// Enables the first sensor in query order and disables all the others, and does nothing
        /// when there are no sensors. Each sensor is saved by its own UpdateSensor call and
        /// transaction, so an exception partway leaves the earlier saves in place.
        /// </summary>
        public void DisableAllButFirst()
        {
            var sensors = GetSensors();

            if (sensors.Count() > 0)
            {
                var first = sensors.First();
                first.IsEnabled = true;
                this.UpdateSensor(first);

                foreach (var sensor in sensors.Skip(1))
                {
                    sensor.IsEnabled = false;
                    this.UpdateSensor(sensor);
                }
            }
        }

        /// <summary>
        /// Disables each enabled sensor whose UniqueID differs from the given one, compared
        /// case-sensitively by string.Equals. The matching sensor is not enabled here, and sensors
        /// that are already disabled are not rewritten.
        /// </summary>
        public void DisableAllBut(string uniqueID)
        {
            foreach (var sensor in GetSensors().Where(s => !s.UniqueID.Equals(uniqueID) && s.IsEnabled))
            {
                sensor.IsEnabled = false;
                this.UpdateSensor(sensor);
            }
        }

        /// <summary>
        /// Returns the sensor with this ID, or null. Returning from inside the reader block still
        /// runs the finally, so the connection is closed on both paths.
        /// </summary>
        public Sensor GetSensor(string uniqueID)
        {
            using (var command = DbHelper.CreateCommand(QueryResourcePaths.Sensors.GetSensor))
            {
                try
                {
                    command.Parameters.Add(command.CreateParameter("@uniqueID", uniqueID));

                    using (var reader = command.ExecuteReader(CommandBehavior.SingleResult))
                    {
                        if (reader.Read())
                        {
                            return ExplicitlyMapReaderToSensor(reader);
                        }
                    }
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }

            return null;
        }

        public int InsertSensor(Sensor sensor)
        {
            if (sensor.IsPrimary)
            {
                // EnsureOnePrimarySensor saves through its own UpdateSensor calls before this
                // transaction opens, so a rollback below does not undo those changes.
                EnsureOnePrimarySensor(sensor);
            }

            // A dedicated connection and transaction make the sensor, location, archiving and XML
            // inserts succeed or fail together.
            using (var connection = new OleDbConnection(AppConfiguration.ConnectionStrings.SitesConnectionString))
            {
                connection.Open();

                using (var transaction = connection.BeginTransaction())
                {
                    int rowsAffected = 0;

                    try
                    {
                        using (var command = DbHelper.CreateCommand(QueryResourcePaths.Sensors.InsertSensor, connection, transaction))
                        {
                            // OleDb binds by position, so the order here must follow the
                            // InsertSensor query text.
                            command.Parameters.Add(command.CreateParameter("@uniqueID", sensor.UniqueID));
                            command.Parameters.Add(command.CreateParameter("@displayName", EscapeDisplayName(sensor.DisplayName)));
                            command.Parameters.Add(command.CreateParameter("@notes", sensor.Notes));
                            command.Parameters.Add(command.CreateParameter("@isEnabled", sensor.IsEnabled));
                            command.Parameters.Add(command.CreateParameter("@isPrimary", sensor.IsPrimary));
                            command.Parameters.Add(command.CreateParameter("@useLiveDataFolderForStormLogging", sensor.UseLiveDataFolderForStormLogging));

                            rowsAffected = command.ExecuteNonQuery();
                        }

                        using (var command = DbHelper.CreateCommand(QueryResourcePaths.Sensors.InsertLocation, connection, transaction))
                        {
                            command.Parameters.Add(command.CreateParameter("@uniqueID", sensor.UniqueID));
                            // Each coordinate is stored as a magnitude plus a hemisphere letter.
                            // Example: latitude -33.5 becomes "S" and 33.5, and 0.0 is stored as
                            // "N" (or "E" for longitude).
                            command.Parameters.Add(command.CreateParameter("@latitudeDirection", sensor.Latitude < 0.0 ? "S" : "N"));
                            command.Parameters.Add(command.CreateParameter("@longitudeDirection", sensor.Longitude < 0.0 ? "W" : "E"));
                            command.Parameters.Add(command.CreateParameter("@latitudeCoordinate", Math.Abs(sensor.Latitude)));
                            command.Parameters.Add(command.CreateParameter("@longitudeCoordinate", Math.Abs(sensor.Longitude)));

                            command.ExecuteNonQuery();
                        }

                        using (var command = DbHelper.CreateCommand(QueryResourcePaths.Sensors.InsertArchiving, connection, transaction))
                        {
                            command.Parameters.Add(command.CreateParameter("@uniqueID", sensor.UniqueID));
                            command.Parameters.Add(command.CreateParameter("@archiveFrequency", sensor.ArchiveThreshold.ToString()));
                            command.Parameters.Add(command.CreateParameter("@isEnabled", sensor.IsArchivingEnabled));

                            command.ExecuteNonQuery();
                        }

                        using (var command = DbHelper.CreateCommand(QueryResourcePaths.Sensors.InsertXml, connection, transaction))
                        {
                            command.Parameters.Add(command.CreateParameter("@uniqueID", sensor.UniqueID));
                            command.Parameters.Add(command.CreateParameter("@isEnabled", sensor.IsXmlEnabled));
                            command.Parameters.Add(command.CreateParameter("@filePath", sensor.XmlFolderPath));

                            command.ExecuteNonQuery();
                        }

                        transaction.Commit();

                        // Only the sensor-table insert's row count is returned, and the three
                        // follow-up inserts' counts are discarded.
                        return rowsAffected;
                    }
                    catch
                    {
                        // Any exception from the four statements rolls all of them back before
                        // being rethrown.
                        transaction.Rollback();
                        throw;
                    }
                    finally
                    {
                        connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors InsertSensor with update statements. A primary sensor first demotes any other
        /// primary, then the four rows are rewritten in one transaction on a dedicated connection,
        /// and the sensor-table row count is returned.
        /// </summary>
        public int UpdateSensor(Sensor sensor)
        {
            if (sensor.IsPrimary)
            {
                EnsureOnePrimarySensor(sensor);
            }

            using (var connection = new OleDbConnection(AppConfiguration.ConnectionStrings.SitesConnectionString))
            {
                connection.Open();

                using (var transaction = connection.BeginTransaction())
                {
                    int rowsAffected = 0;

                    try
                    {
                        using (var command = DbHelper.CreateCommand(QueryResourcePaths.Sensors.UpdateSensor, connection, transaction))
                        {
                            command.Parameters.Add(command.CreateParameter("@displayName", EscapeDisplayName(sensor.DisplayName)));
                            command.Parameters.Add(command.CreateParameter("@notes", sensor.Notes));
                            command.Parameters.Add(command.CreateParameter("@isEnabled", sensor.IsEnabled));
                            command.Parameters.Add(command.CreateParameter("@isPrimary", sensor.IsPrimary));
                            command.Parameters.Add(command.CreateParameter("@useLiveDataFolderForStormLogging", sensor.UseLiveDataFolderForStormLogging));
                            // UniqueID is bound last in each update because OleDb matches
                            // parameters by position and the ID fills the last placeholder of each
                            // update query.
                            command.Parameters.Add(command.CreateParameter("@uniqueID", sensor.UniqueID));

                            rowsAffected = command.ExecuteNonQuery();
                        }

                        using (var command = DbHelper.CreateCommand(QueryResourcePaths.Sensors.UpdateLocation, connection, transaction))
                        {
                            command.Parameters.Add(command.CreateParameter("@latitudeDirection", sensor.Latitude < 0.0 ? "S" : "N"));
                            command.Parameters.Add(command.CreateParameter("@longitudeDirection", sensor.Longitude < 0.0 ? "W" : "E"));
                            command.Parameters.Add(command.CreateParameter("@latitudeCoordinate", Math.Abs(sensor.Latitude)));
                            command.Parameters.Add(command.CreateParameter("@longitudeCoordinate", Math.Abs(sensor.Longitude)));
                            command.Parameters.Add(command.CreateParameter("@uniqueID", sensor.UniqueID));

                            command.ExecuteNonQuery();
                        }

                        using (var command = DbHelper.CreateCommand(QueryResourcePaths.Sensors.UpdateArchiving, connection, transaction))
                        {
                            command.Parameters.Add(command.CreateParameter("@archiveFrequency", sensor.ArchiveThreshold.ToString()));
                            command.Parameters.Add(command.CreateParameter("@isEnabled", sensor.IsArchivingEnabled));
                            command.Parameters.Add(command.CreateParameter("@uniqueID", sensor.UniqueID));

                            command.ExecuteNonQuery();
                        }

                        using (var command = DbHelper.CreateCommand(QueryResourcePaths.Sensors.UpdateXml, connection, transaction))
                        {
                            command.Parameters.Add(command.CreateParameter("@isEnabled", sensor.IsXmlEnabled));
                            command.Parameters.Add(command.CreateParameter("@filePath", sensor.XmlFolderPath));
                            command.Parameters.Add(command.CreateParameter("@uniqueID", sensor.UniqueID));

                            command.ExecuteNonQuery();
                        }

                        transaction.Commit();

                        return rowsAffected;
                    }
                    catch
                    {
                        transaction.Rollback();
                        throw;
                    }
                    finally
                    {
                        connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes by ID and returns the affected row count, which is 0 when no sensor has that ID.
        /// </summary>
        public int DeleteSensor(string uniqueID)
        {
            using (var command = DbHelper.CreateCommand(QueryResourcePaths.Sensors.DeleteSensor))
            {
                try
                {
                    command.Parameters.Add(command.CreateParameter("@uniqueID", uniqueID));

                    return command.ExecuteNonQuery();
                }
                finally
                {
                    DbHelper.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Builds a Sensor from the current row. The direct casts expect non-null values of exactly
        /// those types, while ARCHIVE_FREQUENCY goes through Convert.ToString, which yields an
        /// empty string for DBNull.
        /// </summary>
        public static Sensor ExplicitlyMapReaderToSensor(IDataReader reader)
        {
            Sensor sensor = new Sensor();

            sensor.ArchiveThreshold = Convert.ToString(reader["ARCHIVE_FREQUENCY"]);
            sensor.DisplayName = RemoveEscapesFromDisplayName((string)reader["DISPLAY_NAME"]);
            sensor.IsArchivingEnabled = (bool)reader["IsArchivingEnabled"];
            sensor.IsEnabled = (bool)reader["ISENABLED"];
            sensor.IsPrimary = (bool)reader["ISPRIMARY"];
            sensor.IsXmlEnabled = (bool)reader["IsXmlLoggingEnabled"];
            sensor.UseLiveDataFolderForStormLogging = (bool)reader["UseLiveDataFolderForStormLogging"];
            // Reverses the hemisphere encoding: 33.5 with "S" reads back as -33.5, and any letter
            // other than "S" (or "W" for longitude) leaves the value positive.
            sensor.Latitude = (double)reader["LATITUDE_COORD"] * ((string)reader["LATITUDE_DIR"] == "S" ? -1 : 1);
            sensor.Longitude = (double)reader["LONGITUDE_COORD"] * ((string)reader["LONGITUDE_DIR"] == "W" ? -1 : 1);
            sensor.Notes = (string)reader["NOTES"];
            sensor.UniqueID = (string)reader["UNIQUE_ID"];
            sensor.XmlFolderPath = (string)reader["FILEPATH"];

            // When the stored path ends in a readout file name, only its folder is kept. For
            // example, C:\Data\ABC123.xml becomes C:\Data if ABC123 passes the ID check.
            if (XmlFolderPathIncludesFile(sensor.XmlFolderPath))
            {
                sensor.XmlFolderPath = Path.GetDirectoryName(sensor.XmlFolderPath);
            }

            return sensor;
        }      

        /// <summary>
        /// Doubles every single quote so the value round-trips through
        /// RemoveEscapesFromDisplayName: Rock's Edge is written as Rock''s Edge. A null name throws
        /// at Replace.
        /// </summary>
        private static string EscapeDisplayName(string displayName)
        {
            var specialCharacters = new Dictionary<string, string>();
            var name = displayName;

            specialCharacters.Add("'", "''");

            foreach(string s in specialCharacters.Keys)
            {
                name = name.Replace(s, specialCharacters[s]);
            }
    
            return name;
        }

        /// <summary>
        /// Collapses each pair of single quotes back to one, so Rock''s Edge reads back as Rock's
        /// Edge.
        /// </summary>
        private static string RemoveEscapesFromDisplayName(string displayName)
        {
            var specialCharacters = new Dictionary<string, string>();
            var name = displayName;

            specialCharacters.Add("''", "'");

            foreach (string s in specialCharacters.Keys)
            {
                name = name.Replace(s, specialCharacters[s]);
            }

            return name;
        }

        /// <summary>
        /// Demotes the current primary only when it is a different sensor, saving it with IsPrimary
        /// false. Nothing changes when no primary exists or the primary is this same sensor. The
        /// GetPrimarySensor call may itself demote extra primaries first.
        /// </summary>
        private void EnsureOnePrimarySensor(Sensor newPrimarySensor)
        {
            Sensor primarySensor = GetPrimarySensor();

            if (primarySensor == null)
            {
                return;
            }

            if (!primarySensor.UniqueID.Equals(newPrimarySensor.UniqueID))
            {
                primarySensor.IsPrimary = false;
                UpdateSensor(primarySensor);
            }
        }

        /// <summary>
        /// Tests whether a path ends in a six-character readout ID, one more character, and an xml
        /// extension in any letter case. Null paths and paths shorter than ten characters return
        /// false.
        /// </summary>
        public static bool XmlFolderPathIncludesFile(string folderPath)
        {
            //C:\Readouts\DL2\DL22302.xml

            if (folderPath != null)
            {                
                if (folderPath.Length >= 10)
                {
                    // Example: for C:\Data\ABC123.xml the last ten characters are ABC123.xml,
                    // which gives the name ABC123 and the extension xml. The character at index 6,
                    // the dot here, is not checked.
                    var substringStart = folderPath.Length - 10;
                    var fileNameAndExtension = folderPath.Substring(substringStart, 10);

                    var fileName = fileNameAndExtension.Substring(0, 6);
                    var extension = fileNameAndExtension.Substring(7, 3).ToLowerInvariant();

                    return Sensors.Hardware.UnitReadout.IsUniqueIDValid(fileName) && extension == "xml";
                }
            }

            return false;
        }
    }
}
