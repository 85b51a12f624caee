using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SolsaVel.Common.Utility.IO
{
    /// <summary>
    /// An INI file held in memory: [Section] lines and Key=Value lines, kept in file order. The
    /// file is read when the object is made (if it exists) and written by SaveToFile.
    /// </summary>
    public partial class Ini
    {
        private readonly List<KeyValuePair<string, List<KeyValuePair<string, string>>>> _sections =
            new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();

        public Ini(string fileName)
        {
            FileName = fileName;
            LoadFile(null);
        }

        public string FileName { get; }

        /// <summary>
        /// An INI held only in memory, read from the text given.
        /// </summary>
        public static MyResult<Ini> LoadText(string text)
        {
            var ini = new Ini(null);
            ini.Parse(text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None));
            return MyResult<Ini>.OK(ini);
        }

        /// <summary>
        /// Reads the file (the own one when fileName is null); false when it does not exist.
        /// </summary>
        public bool LoadFile(string fileName = null)
        {
            var path = fileName ?? FileName;
            if (path == null || !File.Exists(path))
            {
                return false;
            }
            Parse(File.ReadAllLines(path, Encoding.UTF8));
            IsFileLoaded = true;
            return true;
        }

        /// <summary>
        /// True once a file has been read.
        /// </summary>
        public bool IsFileLoaded { get; private set; }

        private void Parse(IEnumerable<string> lines)
        {
            _sections.Clear();
            List<KeyValuePair<string, string>> keys = null;
            foreach (var rawLine in lines)
            {
                var line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    keys = GetSection(line.Substring(1, line.Length - 2).Trim(), true);
                    continue;
                }
                var separator = line.IndexOf('=');
                if (keys == null || separator < 0)
                {
                    continue;
                }
                keys.Add(new KeyValuePair<string, string>(line.Substring(0, separator).Trim(), line.Substring(separator + 1).Trim()));
            }
        }

        /// <summary>
        /// Writes all sections to the file (the own one when fileName is null).
        /// </summary>
        public bool SaveToFile(string fileName)
        {
            var path = fileName ?? FileName;
            var directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.WriteAllText(path, GetFullText(), Encoding.UTF8);
            return true;
        }

        /// <summary>
        /// All sections as the text of an INI file.
        /// </summary>
        public string GetFullText()
        {
            var text = new StringBuilder();
            foreach (var section in _sections)
            {
                text.Append('[').Append(section.Key).Append(']').AppendLine();
                foreach (var key in section.Value)
                {
                    text.Append(key.Key).Append('=').Append(key.Value).AppendLine();
                }
                text.AppendLine();
            }
            return text.ToString();
        }

        public string[] GetAllSectionNames() => _sections.Select(x => x.Key).ToArray();

        public string[] GetAllKeys(string section) => GetSection(section, false)?.Select(x => x.Key).ToArray() ?? new string[0];

        public void RemoveSection(string section)
        {
            _sections.RemoveAll(x => string.Equals(x.Key, section, StringComparison.OrdinalIgnoreCase));
        }

        public string ReadString(string section, string key, string defaultValue)
        {
            var keys = GetSection(section, false);
            var index = keys?.FindIndex(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase)) ?? -1;
            return index < 0 ? defaultValue : keys[index].Value;
        }

        /// <summary>
        /// As ReadString, but at most size - 1 characters, as a buffer of that size holds.
        /// </summary>
        public string ReadString(string section, string key, string defaultValue, int size)
        {
            var value = ReadString(section, key, defaultValue);
            return value != null && value.Length > size - 1 ? value.Substring(0, Math.Max(0, size - 1)) : value;
        }

        /// <summary>
        /// A decimal number, or a hex one written with 0x (as GetPrivateProfileInt reads it).
        /// </summary>
        public int ReadInteger(string section, string key, int defaultValue)
        {
            var text = ReadString(section, key, null)?.Trim();
            if (text != null && text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return int.TryParse(text.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out var hex) ? hex : defaultValue;
            }
            return int.TryParse(text, out var value) ? value : defaultValue;
        }

        public long ReadInteger64(string section, string key, long defaultValue)
        {
            var text = ReadString(section, key, null)?.Trim();
            if (text != null && text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return long.TryParse(text.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out var hex) ? hex : defaultValue;
            }
            return long.TryParse(text, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// The value read as the type of defaultValue (a number, bool or string); defaultValue
        /// when the key is missing or does not parse as that type.
        /// </summary>
        public object ReadAnyBasicType(string section, string key, object defaultValue)
        {
            var value = ReadString(section, key, null);
            try
            {
                return value == null ? defaultValue : Convert.ChangeType(value.Trim(), defaultValue.GetType(), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public bool ReadBoolean(string section, string key, bool defaultValue)
        {
            var value = ReadString(section, key, null);
            if (value == null)
            {
                return defaultValue;
            }
            if (bool.TryParse(value, out var result))
            {
                return result;
            }
            return int.TryParse(value, out var number) ? number != 0 : defaultValue;
        }

        public void WriteString(string section, string key, string value)
        {
            var keys = GetSection(section, true);
            var index = keys.FindIndex(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase));
            var entry = new KeyValuePair<string, string>(key, value);
            if (index < 0)
            {
                keys.Add(entry);
            }
            else
            {
                keys[index] = entry;
            }
        }

        public void WriteInteger(string section, string key, int value) => WriteString(section, key, value.ToString());

        private List<KeyValuePair<string, string>> GetSection(string section, bool create)
        {
            var found = _sections.FirstOrDefault(x => string.Equals(x.Key, section, StringComparison.OrdinalIgnoreCase));
            if (found.Value == null && create)
            {
                found = new KeyValuePair<string, List<KeyValuePair<string, string>>>(section, new List<KeyValuePair<string, string>>());
                _sections.Add(found);
            }
            return found.Value;
        }
    }
}
