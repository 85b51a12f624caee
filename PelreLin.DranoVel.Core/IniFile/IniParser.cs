using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PelreLin.DranoVel.Core.IniFile
{
    /// <summary>
    /// Reads and writes keys of one .ini file ("[section]" lines, then "key=value" lines), the way
    /// the Windows profile functions do: a missing file, section or key reads as the default, and a
    /// write creates what is missing.
    /// </summary>
    public class IniParser
    {
        private readonly string filePath;

        /// <summary>The ini file read and written.</summary>
        public string Path => filePath;

        public IniParser(string filePath)
        {
            this.filePath = filePath;
        }

        public string ReadIniFile(string section, string key, string defaultValue)
        {
            if (!File.Exists(filePath))
            {
                return defaultValue;
            }
            bool inSection = false;
            foreach (string line in File.ReadAllLines(filePath).Select(l => l.Trim()))
            {
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                }
                else if (inSection && line.Contains("=") && string.Equals(line.Substring(0, line.IndexOf('=')).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(line.IndexOf('=') + 1).Trim();
                }
            }
            return defaultValue;
        }

        public void WriteIniFile(string section, string key, object value)
        {
            List<string> lines = File.Exists(filePath) ? File.ReadAllLines(filePath).ToList() : new List<string>();
            string entry = key + "=" + value;
            int sectionLine = lines.FindIndex(l => string.Equals(l.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase));
            if (sectionLine < 0)
            {
                lines.Add("[" + section + "]");
                lines.Add(entry);
            }
            else
            {
                int end = lines.FindIndex(sectionLine + 1, l => l.Trim().StartsWith("["));
                end = end < 0 ? lines.Count : end;
                int keyLine = lines.FindIndex(sectionLine + 1, end - sectionLine - 1,
                    l => l.Contains("=") && string.Equals(l.Substring(0, l.IndexOf('=')).Trim(), key, StringComparison.OrdinalIgnoreCase));
                if (keyLine < 0)
                {
                    lines.Insert(end, entry);
                }
                else
                {
                    lines[keyLine] = entry;
                }
            }
            File.WriteAllLines(filePath, lines);
        }
    }
}
