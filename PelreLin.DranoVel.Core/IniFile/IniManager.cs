using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PelreLin.DranoVel.Core.IniFile;

namespace PelreLin.DranoVel.Core
{
    /// <summary>
    /// An .ini file read by section (the PLC data logger's settings import, 123): a section's
    /// "key=value" entries, as the Windows profile functions give them, and single keys.
    /// </summary>
    public class IniManager : IniParser
    {
        public IniManager(string filePath) : base(filePath)
        {
        }

        /// <summary>The "key=value" entries of the section; null when the file or the section is missing.</summary>
        public string[] GetSection(string section)
        {
            if (!File.Exists(Path))
            {
                return null;
            }
            List<string> entries = null;
            foreach (string line in File.ReadAllLines(Path).Select(l => l.Trim()))
            {
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    if (entries != null)
                    {
                        break;
                    }
                    if (string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase))
                    {
                        entries = new List<string>();
                    }
                }
                else if (entries != null && line.Contains("="))
                {
                    entries.Add(line);
                }
            }
            return entries?.ToArray();
        }
    }
}
