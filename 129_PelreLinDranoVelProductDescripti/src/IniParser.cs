/*
 * Reads an INI file into memory once, at construction, and answers section/key lookups from it.
 * Section names and keys are matched case-insensitively. A repeated section or key merges into the
 * existing entry, with the later value winning.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PelreLin.DranoVel.Product.DescriptionFile
{
    internal class IniParser
    {
        private readonly Dictionary<string, Dictionary<string, string>> _iniData;
        public IniParser(string filePath)
        {
            _iniData = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            LoadIniFile(filePath);
        }

        /// <summary>
        /// A missing section or key returns string.Empty by default, or null when isAllowNull is
        /// true; only with the flag set can callers tell an absent key from a blank value.
        /// </summary>
        public string GetValue(string section, string key, bool isAllowNull = false)
        {
            if (_iniData.TryGetValue(section, out var sectionData) && sectionData.TryGetValue(key, out var value))
            {
                return value;
            }
            else if (!isAllowNull)
            {
                return string.Empty;
            }
            
            return null;
        }

        private void LoadIniFile(string filePath)
        {
            // A missing file makes the constructor throw, so no instance exists without loaded
            // data.
            if (!File.Exists(filePath))
                throw new FileNotFoundException($"The file '{filePath}' does not exist.");

            string currentSection = null;

            foreach (var line in File.ReadAllLines(filePath))
            {
                var trimmedLine = line.Trim();

                // 忽略空行或註解
                if (string.IsNullOrEmpty(trimmedLine) || trimmedLine.StartsWith(";") || trimmedLine.StartsWith("#"))
                {
                    continue;
                }

                if (trimmedLine.StartsWith("[") && trimmedLine.EndsWith("]"))
                {
                    // Example: "[ Vendor ]" gives section "Vendor". An existing section keeps its
                    // dictionary, so later keys are added to it.
                    currentSection = trimmedLine.Substring(1, trimmedLine.Length - 2).Trim();
                    if (!_iniData.ContainsKey(currentSection))
                    {
                        _iniData[currentSection] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    }
                }
                else if (currentSection != null && trimmedLine.Contains("="))
                {
                    // 處理 key=value
                    var parts = trimmedLine.Split(new[] { '=' }, 2);
                    // Lines before the first section header, or lines without '=', are skipped.
                    // Splitting at the first '=' keeps any further '=' characters in the value.
                    var key = parts[0].Trim();
                    // Every ';' and '"' anywhere in the value is removed, not just trailing ones:
                    // Name = "A;B" stores Name as AB.
                    var value = parts[1].Trim().Replace(";", string.Empty).Replace("\"", string.Empty); // 去除分號與引號
                    _iniData[currentSection][key] = value;
                }
            }
        }
    }
}
