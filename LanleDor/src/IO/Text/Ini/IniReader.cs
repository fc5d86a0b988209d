using System.Collections.Generic;
using System.IO;

namespace LanleDor.IO.Text.Ini
{
    /// <summary>
    /// Reads the plain ini form: one "key=value" a line, split at the first '='. Blank lines and
    /// lines starting with ';' or '#' are skipped, and so is a line without '='.
    /// </summary>
    public static class IniReader
    {
        public static IEnumerable<KeyValuePair<string, string>> Read(TextReader reader)
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                int separator = line.IndexOf('=');
                if (line.Length == 0 || line[0] == ';' || line[0] == '#' || separator < 1)
                    continue;
                yield return new KeyValuePair<string, string>(line.Substring(0, separator).Trim(), line.Substring(separator + 1).Trim());
            }
        }
    }
}
