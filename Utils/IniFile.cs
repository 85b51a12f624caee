using System.IO;
using SolsaVel.Common.Utility.IO;

namespace Utils
{
    /// <summary>
    /// A settings file of [Section] and Key=Value lines, read by section and key.
    /// </summary>
    public class IniFile
    {
        private readonly Ini _ini;

        public IniFile(string path)
        {
            // The callers join paths with '\'; on other systems that is the folder separator too.
            _ini = new Ini(path.Replace('\\', Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// The value of the key; empty when the file, the section or the key is missing.
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            return _ini.ReadString(section, key, string.Empty);
        }
    }
}
