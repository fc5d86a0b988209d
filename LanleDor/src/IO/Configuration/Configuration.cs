using System.Collections.Generic;
using System.IO;
using LanleDor.IO.Text.Ini;

namespace LanleDor.IO.Configuration
{
    /// <summary>
    /// Settings kept in an ini file. Subclasses add each key with its default; <see cref="Load"/>
    /// overrides them with what the file holds.
    /// </summary>
    public abstract class Configuration
    {
        protected Configuration(string filePath)
        {
            this.FilePath = filePath;
            this.Settings = new Dictionary<string, string>();
        }

        public string FilePath { get; private set; }

        public Dictionary<string, string> Settings { get; private set; }

        /// <summary>
        /// Reads the file, if there is one; keys it lacks keep their values.
        /// </summary>
        public void Load()
        {
            if (!File.Exists(this.FilePath))
                return;

            using (var reader = new StreamReader(this.FilePath))
            {
                foreach (var setting in IniReader.Read(reader))
                    this.Settings[setting.Key] = setting.Value;
            }
        }
    }
}
