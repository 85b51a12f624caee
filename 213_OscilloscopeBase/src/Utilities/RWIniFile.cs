using System;
using System.IO;

namespace OscilloscopeBase.Utilities
{
    /// <summary>
    /// Reads the values of an .ini file: "key=value" lines under "[section]" lines.
    /// </summary>
    public class RWIniFile
    {
        /// <summary>
        /// The value of the key in the section (names ignore case), or "" when the file, section
        /// or key is missing.
        /// </summary>
        public string ReadValue(string section, string key, string filePath)
        {
            if (!File.Exists(filePath))
                return "";
            bool inSection = false;
            foreach (string rawLine in File.ReadAllLines(filePath))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    inSection = line.Substring(1, line.Length - 2).Trim().Equals(section, StringComparison.OrdinalIgnoreCase);
                else if (inSection && line.Contains("="))
                {
                    int pos = line.IndexOf('=');
                    if (line.Substring(0, pos).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                        return line.Substring(pos + 1);
                }
            }
            return "";
        }
    }
}
