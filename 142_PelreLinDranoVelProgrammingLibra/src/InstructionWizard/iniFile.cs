/*
 * Reads and writes Windows INI files by calling the kernel32 profile-string functions on a path
 * fixed at construction. Every method with an optional section falls back to the executing
 * assembly's name, so callers that omit it share one default section. Value reads use a
 * 255-character buffer. The section and key listings instead grow a byte buffer until the whole
 * null-separated list fits.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Text;

namespace PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard
{
    /// <summary>
    /// Create a New INI file to store or load data
    /// </summary>
    
    public class IniFile
    {
        protected const int MaxLineLength = 255;
        protected const int MaxByteBufferSize = 255;
        protected string filePath;
        /// <summary>
        /// The Unicode imports handle single values. The two int-parameter overloads bind the same
        /// function with default ANSI marshalling, where passing 0 sends a null pointer, so the
        /// call returns a list of all sections or all keys instead of one value.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        protected static extern long WritePrivateProfileString(string Section, string Key, string Value, string FilePath);
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        protected static extern int GetPrivateProfileString(string Section, string Key, string Default, StringBuilder Result, int Size, string FilePath);
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        protected static extern int GetPrivateProfileString(int Section, string Key, string Value, [MarshalAs(UnmanagedType.LPArray)] byte[] Result, int Size, string FilePath);
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        protected static extern int GetPrivateProfileString(string Section, int Key, string Value, [MarshalAs(UnmanagedType.LPArray)] byte[] Result, int Size, string FilePath);

        protected string appName = Assembly.GetExecutingAssembly().GetName().Name;

        /// <summary>
        /// INIFile Constructor.
        /// </summary>
        public IniFile(string filePathl)
        {
            // A relative path is resolved against the current working directory at this moment, so
            // later directory changes do not move the file.
            filePath = new FileInfo(filePathl).FullName.ToString();
        }

        /// <summary>
        /// Read Data Value From the Ini File
        /// </summary>

        public string Read(string Key, string Section = null)
        {
            var RetVal = new StringBuilder(255);
            // A missing key yields the empty default, and a value longer than 254 characters comes
            // back truncated to fit the buffer.
            GetPrivateProfileString(Section ?? appName, Key, "", RetVal, 255, filePath);
            return RetVal.ToString();
        }

        public string ReadSimpleChinese(string Key, string Section = null)
        {
            var RetVal = new StringBuilder(255);
            GetPrivateProfileString(Section ?? appName, Key, "", RetVal, 255, filePath);
            return Utf16ToGB2312(RetVal.ToString());
        }

        private string Utf16ToGB2312(string utf16String)
        {
            // The text is turned into bytes of the system default code page, and those bytes are
            // then decoded as GB2312.
            byte[] buffer = Encoding.Default.GetBytes(utf16String);
            string szoutput = Encoding.GetEncoding("GB2312").GetString(buffer);
            return szoutput;
        }

        public void Write(string Key, string Value, string Section = null)
        {
            WritePrivateProfileString(Section ?? appName, Key, Value, filePath);
        }

        /// <summary>
        /// Delete Key
        /// </summary>
        public void DeleteKey(string Key, string Section = null)
        {
            // A null value makes the profile API remove the key.
            Write(Key, null, Section ?? appName);
        }
        /// <summary>
        /// Delete Section
        /// </summary>
        public void DeleteSection(string Section = null)
        {
            // A null key makes the profile API remove the whole section.
            Write(null, null, Section ?? appName);
        }
        /// <summary>
        /// Determine whether a Key is exists
        /// </summary>
        /// <returns>true or  false</returns>
        public bool KeyExists(string Key, string Section = null)
        {
            // A key present with an empty value reads the same as a missing key, so it reports
            // false.
            return Read(Key, Section).Length > 0;
        }

        public string[] GetSectionNames()
        {
            for (var maxsize = 500; ; maxsize *= 2)
            {
                var bytes = new byte[maxsize];
                var size = GetPrivateProfileString(0, "", "", bytes, maxsize, filePath);
                // The API returns maxsize - 2 when the list is truncated, so a smaller count means
                // it fit; otherwise the buffer doubles to 1000, then 2000, and so on.
                if (size < maxsize - 2)
                {
                    // Dropping the last null before splitting avoids a trailing empty entry.
                    // Sections A and B fill the buffer with A\0B\0\0 and a size of 4, so the first
                    // 3 bytes split into A and B. An empty file gives size 0 and one empty string,
                    // and bytes outside ASCII decode as '?'.
                    var Str = Encoding.ASCII.GetString(bytes, 0, size - (size > 0 ? 1 : 0));
                    return Str.Split(new char[] { '\0' });
                }
            }
        }

        public string[] GetEntryNames(string section)
        {
            for (var maxsize = 500; ; maxsize *= 2)
            {
                var bytes = new byte[maxsize];
                var size = GetPrivateProfileString(section, 0, "", bytes, maxsize, filePath);
                if (size < maxsize - 2)
                {
                    // Same scheme as GetSectionNames, but the null key asks for every key name in
                    // the given section.
                    var entries = Encoding.ASCII.GetString(bytes, 0, size - (size > 0 ? 1 : 0));
                    return entries.Split(new char[] { '\0' });
                }
            }
        }

        public override string ToString()
        {
            return filePath;
        }
    }
}
