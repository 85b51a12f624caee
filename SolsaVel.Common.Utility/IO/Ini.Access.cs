using System;
using System.IO;
using System.Linq;
using System.Text;

namespace SolsaVel.Common.Utility.IO
{
    public partial class Ini
    {
        /// <summary>
        /// An INI file read in the given encoding (UTF-8 when null); a read-only one is never
        /// written by SaveToFile.
        /// </summary>
        public Ini(string fileName, bool isReadOnly, Encoding encoding = null)
        {
            FileName = fileName;
            IsReadOnly = isReadOnly;
            FileEncoding = encoding;
            if (fileName != null && File.Exists(fileName))
            {
                Parse(File.ReadAllLines(fileName, encoding ?? Encoding.UTF8));
                IsFileLoaded = true;
            }
        }

        /// <summary>
        /// The path of the file, as given when the object was made.
        /// </summary>
        public string IniPath => FileName;

        public bool IsReadOnly { get; }

        public Encoding FileEncoding { get; }

        /// <summary>
        /// The value, or an empty string when the section or key is missing.
        /// </summary>
        public string ReadString(string section, string key) => ReadString(section, key, string.Empty);

        /// <summary>
        /// The value as a number, or 0 when it is missing or no number.
        /// </summary>
        public int ReadInteger(string section, string key) => ReadInteger(section, key, 0);

        /// <summary>
        /// The value as a bool, or false when it is missing or no bool.
        /// </summary>
        public bool ReadBoolean(string section, string key) => ReadBoolean(section, key, false);

        public void WriteBoolean(string section, string key, bool value) => WriteString(section, key, value.ToString());

        public bool HasKeyUnderSection(string section, string key) => GetAllKeys(section).Any(x => string.Equals(x, key, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Removes every section whose name the predicate accepts.
        /// </summary>
        public void RemoveSections(Func<string, bool> predicate)
        {
            foreach (var section in GetAllSectionNames().Where(predicate))
            {
                RemoveSection(section);
            }
        }

        /// <summary>
        /// Writes all sections to the file (the own one when fileName is null) in the encoding
        /// given, else the one the file was read in, else UTF-8; false for a read-only INI.
        /// </summary>
        public bool SaveToFile(string fileName = null, Encoding encoding = null)
        {
            if (IsReadOnly)
            {
                return false;
            }
            var path = fileName ?? FileName;
            var directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.WriteAllText(path, GetFullText(), encoding ?? FileEncoding ?? Encoding.UTF8);
            return true;
        }
    }
}
