using System;
using System.Configuration;
using System.IO;

namespace LanleDor.BeltaBex.DAL.Configuration
{
    internal static class AppConfiguration
    {
        public static class ConnectionStrings
        {
            /// <summary>
            /// Builds the connection string from config, replacing |DataDirectory| with the app
            /// domain's program data folder or, when that is unset, the common application data
            /// folder.
            /// </summary>
            public static string SitesConnectionString
            {
                get
                {
                    // First, try the program data directory set on the app domain
                    String databaseDirectory = AppDomain.CurrentDomain.GetData("|ProgramDataDirectory|") as String;
                    if (String.IsNullOrEmpty(databaseDirectory))
                    {
                        // Otherwise fall back to the common application data directory
                        databaseDirectory = Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                            @"LanleDor\BeltaBex");
                    }

                    // Replace |DataDirectory| indicator with the accessed directory
                    return ConfigurationManager.ConnectionStrings["SitesConnectionString"].ConnectionString.Replace(@"|DataDirectory|", databaseDirectory);
                }
            }
        }
    }
}
