/*
 * Builds the migration list from the XML text in Resources.migrations. Each migration element's
 * type picks its object: "sql" creates a SqlMigration for the named embedded script, and "code"
 * takes a prebuilt instance from the table filled in the constructor. The target version comes
 * from the finalversion attribute of the migrations element. GetRequiredMigrations filters the
 * full list to versions above the database's.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using LanleDor.BeltaBex.DAL.Migrations.Code;
using LanleDor.BeltaBex.DAL.Migrations.Sql;
using LanleDor.BeltaBex.DAL.Properties;

namespace LanleDor.BeltaBex.DAL.Migrations
{
    public class XmlDbMigrationRepository : IDbMigrationRepository
    {
        /// <summary>
        /// Code migrations keyed by the version an XML entry must give; the same instance is
        /// returned on every GetAllMigrations call.
        /// </summary>
        private readonly Dictionary<int, IDbMigration> codeMigrations = new Dictionary<int, IDbMigration>();

        public XmlDbMigrationRepository()
        {
            this.codeMigrations.Add(13, new V13Migration());
        }

        public int GetFinalMigrationVersion()
        {
            using (XmlReader xmlReader = XmlReader.Create(new StringReader(Resources.migrations)))
            {
                if (xmlReader.ReadToFollowing("migrations"))
                {
                    string value = xmlReader.GetAttribute("finalversion");

                    int version = 0;

                    // A missing attribute comes back as null and also fails to parse, giving the
                    // message with an empty quoted value.
                    if (!int.TryParse(value, out version))
                        throw new FormatException(string.Format("Invalid DB migration final version. Value was '{0}'", value));

                    return version;
                }

                throw new XmlException("Unable to locate element 'migrations' in supplied migrations XML.");
            }
        }

        public List<IDbMigration> GetAllMigrations()
        {
            var migrationsList = new List<IDbMigration>();

            using (XmlReader xmlReader = XmlReader.Create(new StringReader(Resources.migrations)))
            {
                // ReadToFollowing finds the first migration element anywhere, then
                // ReadToNextSibling visits only its siblings, so the entries must share one
                // parent. The list keeps document order and is not sorted by version.
                if (xmlReader.ReadToFollowing("migration"))
                {
                    do
                    {
                        // Convert.ToInt32 turns a missing (null) version attribute into 0 and
                        // throws FormatException on non-numeric text.
                        int version = Convert.ToInt32(xmlReader.GetAttribute("version"));
                        string type = xmlReader.GetAttribute("type");

                        if (string.IsNullOrEmpty(type))
                            throw new InvalidOperationException("Migration must specify a type.");

                        // Type names match case-sensitively, and anything other than "sql" or
                        // "code" throws.
                        switch (type)
                        {
                            case "sql":
                                {
                                    string fileName = xmlReader.GetAttribute("filePath");

                                    if (string.IsNullOrEmpty(fileName))
                                        throw new InvalidOperationException(string.Format("No file name was specified for SQL migration version '{0}'.", version));

                                    migrationsList.Add(new SqlMigration(version, fileName));
                                }
                                break;
                            case "code":
                                {
                                    if (!this.codeMigrations.ContainsKey(version))
                                        throw new InvalidOperationException(string.Format("Unable to find code migration version '{0}'.", version));

                                    migrationsList.Add(this.codeMigrations[version]);
                                }
                                break;
                            default:
                                throw new InvalidOperationException(string.Format("Unknown migration type '{0}'.", type));
                        }
                    } while (xmlReader.ReadToNextSibling("migration"));
                }
            }

            return migrationsList;
        }

        public List<IDbMigration> GetRequiredMigrations(int dbVersion)
        {
            // Keeps strictly newer versions in list order: with dbVersion 12 and entries 11, 12,
            // 13, 14, the result is 13 then 14.
            return GetAllMigrations().Where(m => m.Version > dbVersion).ToList();
        }
    }
}
