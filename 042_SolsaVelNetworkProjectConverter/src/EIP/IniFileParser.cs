/*
 * Keeps one INI document in memory through the ini-parser library and maps typed reads and writes
 * onto it. Both constructors start from an empty document, LoadFile replaces it with the contents
 * of IniPath, and SaveToFile writes it back to that same path, so edits exist only in memory until
 * saved. Every new document gets the same settings from SetIniDataProperties. WriteMultiKey and
 * ReadMultiKey store a byte array as numbered hex-string keys in one section, converting with
 * BinarytoHexString and HexStringtoBinary.
 */
using IniParser;
using IniParser.Model;
using IniParser.Parser;
using IniParser.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace SolsaVel.Network.ProjectConverter.EIP
{
    internal sealed class IniFileParser
    {
        /// <summary>
        /// Chunk size in bytes for the multi-key methods; each full chunk becomes a 2000-character
        /// hex value, and chunk i maps to byte offset i * 1000 of the caller's buffer.
        /// </summary>
        private const int INI_MULTI_RW_BLOCK = 1000;
        private const int VALUE_LEN = 2048; //for GetPrivateProfileString 
        private readonly FileIniDataParser _iniDataParser;
        /// <summary>
        /// Never null after construction, since both constructors call CreateEmptyData; every read
        /// and write below works on it.
        /// </summary>
        private IniData _iniData;

        #region Win32 API 使用WinFS檔案系統的INI多次讀取時會極慢(10ms左右),因此另外用Win32 API 讀取

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section,
                                                      string key,
                                                      string def,
                                                      StringBuilder retVal,
                                                      int size,
                                                      string filePath);
        #endregion

        #region Constructors
        public IniFileParser()
        {
            // IniPath stays null here, so LoadFile returns false because File.Exists is false for
            // a null path.
            _iniDataParser = new FileIniDataParser();
            CreateEmptyData();
        }

        public IniFileParser(string iniPath)
        {
            IniPath = iniPath;

            _iniDataParser = new FileIniDataParser();

            CreateEmptyData();
        }
        #endregion

        #region Properties

        public string IniPath { get; }

        public bool SkipInvalidLines
        {
            // Write-only; it changes the parser's configuration, so it only affects LoadFile calls
            // made after it is set.
            set { _iniDataParser.Parser.Configuration.SkipInvalidLines = value; }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// 讀取ini檔案路徑(IniPath)載入成物件
        /// </summary>
        /// <param name="encoding">檔案編碼，無指定時預設為Encoding.Default</param>
        /// <returns></returns>
        public bool LoadFile(Encoding encoding = null)
        {
            // A null encoding falls back to Encoding.Default, the same default SaveToFile uses, so
            // a file loaded and saved without an encoding keeps one encoding.
            if (encoding == null)
            {
                encoding = Encoding.Default;
            }

            try
            {
                // A missing file returns false and keeps the current document; only
                // ParsingException is caught, so I/O errors from ReadFile still propagate.
                if (!System.IO.File.Exists(IniPath))
                {
                    return false;
                }
                // _iniData is replaced only after ReadFile succeeds, so a failed parse leaves the
                // previous document in place.
                _iniData = _iniDataParser.ReadFile(IniPath, encoding);
                SetIniDataProperties();
            }
            catch (ParsingException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 取得所有鍵值
        /// </summary>
        /// <param name="section">指定的節名</param>
        public IList<string> GetAllKeys(string section)
        {
            List<string> list = new List<string>();
            SectionData sectionKeys = _iniData.Sections.GetSectionData(section);
            // An absent section yields an empty list rather than null.
            if (sectionKeys == null)
            {
                return list;
            }
            foreach (KeyData key in sectionKeys.Keys)
            {
                list.Add(key.KeyName);
            }
            return list;
        }

        /// <summary>
        /// 取得所有節名
        /// </summary>
        public IList<string> GetAllSectionNames()
        {
            List<string> list = new List<string>();
            foreach (SectionData sectionKey in _iniData.Sections)
            {
                list.Add(sectionKey.SectionName);
            }
            return list;
        }

        /// <summary>
        /// 判斷是否有此section與key
        /// </summary>
        /// <param name="section">指定的節名</param>
        /// <param name="key">指定的鍵名</param>
        public bool HasKeyUnderSection(string section, string key)
        {
            SectionData sectionKeys = _iniData.Sections.GetSectionData(section);
            // False when the section is missing as well as when only the key is missing.
            return sectionKeys != null && sectionKeys.Keys.ContainsKey(key);
        }

        /// <summary>
        /// 讀取字串設定值 (回傳型別)
        /// </summary>
        /// <param name="section">指定的節名</param>
        /// <param name="key">指定的鍵名</param>
        public string ReadString(string section, string key)
        {
            return ReadString(section, key, string.Empty);
        }
        /// <summary>
        /// 讀取字串設定值
        /// </summary>
        /// <param name="section">指定的節名</param>
        /// <param name="key">指定的鍵名</param>
        /// <param name="defaultValue">若無指定的鍵時則回傳此預設值</param>
        public string ReadString(string section, string key, string defaultValue = "")
        {
            SectionData sectionKeys = _iniData.Sections.GetSectionData(section);
            // The default is returned only when the key is absent; a key present with an empty
            // value returns an empty string.
            if (sectionKeys == null || !sectionKeys.Keys.ContainsKey(key))
            {
                return defaultValue;
            }
            return sectionKeys.Keys[key];
        }

        /// <summary>
        /// 讀取整數型別設定值
        /// </summary>
        /// <param name="section">指定的節名</param>
        /// <param name="key">指定的鍵名</param>
        /// <param name="defaultValue">若無指定的鍵名或無法轉換其值則回傳此預設值</param>
        public int ReadInteger(string section, string key, int defaultValue)
        {
            SectionData sectionKeys = _iniData.Sections.GetSectionData(section);
            if (sectionKeys == null || !sectionKeys.Keys.ContainsKey(key))
            {
                return defaultValue;
            }
            // Parsed with int.TryParse in the current culture; a value such as "12abc" or one
            // outside the int range returns defaultValue.
            if (!int.TryParse(sectionKeys.Keys[key], out int result))
            {
                return defaultValue;
            }
            return result;
        }

        /// <summary>
        /// 讀取布林型別設定值
        /// </summary>
        /// <param name="section">指定的節名</param>
        /// <param name="key">指定的鍵名</param>
        /// <param name="defaultValue">若無指定的鍵名或無法轉換其值則回傳此預設值</param>
        public bool ReadBoolean(string section, string key, bool defaultValue)
        {
            SectionData sectionKeys = _iniData.Sections.GetSectionData(section);
            if (sectionKeys == null || !sectionKeys.Keys.ContainsKey(key))
            {
                return defaultValue;
            }
            // bool.TryParse accepts "True" or "false" in any letter case but not "1" or "0", which
            // return defaultValue; the "True"/"False" written by WriteBoolean reads back.
            if (!bool.TryParse(sectionKeys.Keys[key], out bool result))
            {
                return defaultValue;
            }
            return result;
        }

        /// <summary>
        /// 讀取字串設定值
        /// </summary>
        /// <param name="section">指定的節名</param>
        /// <param name="key">指定的鍵名</param>
        /// <param name="defaultValue">若無指定的鍵名或無法轉換其值則回傳此預設值</param>
        /// <param name="size">讀取的字串最大長度</param>
        public string ReadString(string section, string key, string defaultValue, int size)
        {
            string value = ReadString(section, key, defaultValue);
            // A value equal to the default, whether the key is missing or stored that way, comes
            // back untruncated even if longer than size.
            if (value.Equals(defaultValue))
            {
                return value;
            }

            // Example: "ABCDEF" with size 4 returns "ABCD"; size must not be negative, or
            // Substring throws.
            if (value.Length > size)
            {
                return value.Substring(0, size);
            }

            return value;
        }

        /// <summary>
        /// 寫入整數型別設定值(會自動替換舊設定值)
        /// </summary>
        /// <param name="section">指定的節名</param>
        /// <param name="key">指定的鍵名</param>
        /// <param name="value">寫入的值</param>
        public void WriteInteger(string section, string key, int value)
        {
            // Indexing the section creates it on demand because SetIniDataProperties enabled
            // AllowCreateSectionsOnFly; an existing key is overwritten.
            _iniData[section][key] = value.ToString();
        }

        /// <summary>
        /// 寫入單精度浮點型別設定值(會自動替換舊設定值)
        /// </summary>
        /// <param name="section">指定的節名</param>
        /// <param name="key">指定的鍵名</param>
        /// <param name="value">寫入的值</param>
        public void WriteFloat(string section, string key, float value)
        {
            // float.ToString uses the current culture, so the decimal separator written depends on
            // the machine's settings; WriteDouble behaves the same.
            _iniData[section][key] = value.ToString();
        }

        /// <summary>
        /// 寫入雙精度浮點型別設定值(會自動替換舊設定值)
        /// </summary>
        /// <param name="section">指定的節名</param>
        /// <param name="key">指定的鍵名</param>
        /// <param name="value">寫入的值</param>
        public void WriteDouble(string section, string key, double value)
        {
            _iniData[section][key] = value.ToString();
        }

        /// <summary>
        /// 寫入布林型別設定值(會自動替換舊設定值)
        /// </summary>
        /// <param name="section">指定的節名</param>
        /// <param name="key">指定的鍵名</param>
        /// <param name="value">寫入的值</param>
        public void WriteBoolean(string section, string key, bool value)
        {
            // Writes "True" or "False", the forms ReadBoolean parses.
            _iniData[section][key] = value.ToString();
        }

        /// <summary>
        /// 串字串型別設定值(會自動替換舊設定值)
        /// </summary>
        /// <param name="section">指定的節名</param>
        /// <param name="key">指定的鍵名</param>
        /// <param name="value">寫入的值</param>
        public void WriteString(string section, string key, string value)
        {
            _iniData[section][key] = value;
        }

        /// <summary>
        /// 根據節名移除整個節(會自動替換舊設定值)
        /// </summary>
        /// <param name="section">指定的節名</param>
        public bool RemoveSection(string section)
        {
            // Returns the library's result, false when no such section existed.
            return _iniData.Sections.RemoveSection(section);
        }

        /// <summary>
        /// 根據指定的條件移除節(會自動替換舊設定值)
        /// </summary>
        /// <param name="predicate">指定的條件</param>
        public void RemoveSections(Func<string, bool> predicate)
        {
            // GetAllSectionNames builds a separate list first, so sections can be removed inside
            // the loop without altering the collection being enumerated.
            foreach (string item in GetAllSectionNames().Where(predicate))
            {
                RemoveSection(item);
            }
        }

        /// <summary>
        /// 根據節名與鍵名刪除鍵
        /// </summary>
        /// <param name="section">指定的節名</param>
        /// <param name="key">指定的鍵名</param>
        public void DeleteKey(string section, string key)
        {
            SectionData sectionKeys = _iniData.Sections.GetSectionData(section);
            // A missing section or key is ignored without error.
            if (sectionKeys == null || !sectionKeys.Keys.ContainsKey(key))
            {
                return;
            }
            sectionKeys.Keys.RemoveKey(key);
        }

        /// <summary>
        /// 根據指定的節名來刪除節
        /// </summary>
        /// <param name="section">指定的節名</param>
        public void DeleteSection(string section)
        {
            SectionData sectionKeys = _iniData.Sections.GetSectionData(section);
            // Unlike RemoveSection, nothing is returned and an absent section is simply skipped.
            if (sectionKeys == null)
            {
                return;
            }
            _iniData.Sections.RemoveSection(section);
        }
        /// <summary>
        /// 儲存檔案，會寫回LoadFile時的檔名
        /// </summary>
        /// <param name="fileEncoding">檔案編碼，無指定時預設為Encoding.Default</param>
        public void SaveToFile(Encoding fileEncoding = null)
        {
            if (fileEncoding == null)
            {
                fileEncoding = Encoding.Default;
            }
            // Output uses CRLF line breaks and no spacer around the equals sign, as set in
            // SetIniDataProperties, so entries are saved as key=value.
            _iniDataParser.WriteFile(IniPath, _iniData, fileEncoding);
        }
        #endregion

        #region Multi Key Read/Write
        /// <summary>
        /// Deletes the whole section first, so any other keys in it are lost, then writes dataBuf
        /// in 1000-byte chunks as hex under key_0, key_1 and so on, plus keyCnt holding the chunk
        /// count. Example: len 2500 gives key_0 and key_1 with 2000 hex characters each, key_2 with
        /// 1000, and keyCnt=3; len 0 writes only keyCnt=0. dataBuf must hold at least len bytes.
        /// </summary>
        public void WriteMultiKey(string section, string key, byte[] dataBuf, int len)
        {
            DeleteSection(section);
            int i = 0;
            int rlen = 0;
            int curLen = len;
            string strId = string.Empty;
            string strHex = string.Empty;
            byte[] buffer = new byte[INI_MULTI_RW_BLOCK];

            // curLen drops by a full block each pass, even after the shorter last chunk, so 2500
            // goes 1500, 500, -500 and the loop ends.
            while (curLen > 0)
            {
                if (curLen > INI_MULTI_RW_BLOCK)
                    rlen = INI_MULTI_RW_BLOCK;
                else
                    rlen = curLen;

                Array.Clear(buffer, 0, buffer.Length);
                Buffer.BlockCopy(dataBuf, i * INI_MULTI_RW_BLOCK, buffer, 0, rlen);

                strHex = BinarytoHexString(buffer, rlen);
                // {1:D} prints the index without padding, so the tenth chunk is key_9 and the
                // eleventh key_10.
                strId = string.Format("{0}_{1:D}", key, i);

                WriteString(section, strId, strHex);
                curLen -= INI_MULTI_RW_BLOCK;
                i++;
            }
            strId = string.Format("{0}Cnt", key);

            WriteString(section, strId, i.ToString());
        }

        /// <summary>
        /// Each byte becomes two uppercase hex digits; {0x0A, 0xFF} with len 2 gives "0AFF". len
        /// must not exceed binBuf.Length.
        /// </summary>
        public string BinarytoHexString(byte[] binBuf, int len)
        {
            string tmpStr = string.Empty;
            for (int i = 0; i < len; i++)
            {
                tmpStr += string.Format("{0:X2}", binBuf[i]);
            }
            return tmpStr;
        }
        /// <summary>
        /// Fills dataBuf from chunks in WriteMultiKey's layout, placing chunk i at offset i * 1000,
        /// and returns the total number of bytes decoded. dataBuf must already be large enough; it
        /// is written into, not replaced.
        /// </summary>
        public int ReadMultiKey(string section, string key, ref byte[] dataBuf, bool ignoreCnt = true)
        {
            int cnt = 0;
            int total = 0;
            int len = 0;
            string setKey = string.Empty;
            string rStr = string.Empty;
            string cntStr = string.Empty;
            byte[] buffer = new byte[INI_MULTI_RW_BLOCK];

            // With ignoreCnt the stored keyCnt is not used; the highest chunk number is found from
            // the key names instead.
            if (ignoreCnt)
            {
                int maxId = -1;

                foreach (string str in this.GetAllKeys(section))
                {
                    // Every occurrence of key + "_" is stripped and only names that then parse as
                    // an integer count, so keyCnt and unrelated keys are skipped. Example: with
                    // key "K", "K_7" gives 7 while "KCnt" stays non-numeric.
                    string s = str.Replace(key + "_", string.Empty);

                    int i = -1;
                    if (int.TryParse(s, out i))
                    {
                        maxId = Math.Max(maxId, i);
                    }
                }
                // Reading stops at the first missing number: with K_0, K_1 and K_3 present, maxId
                // is 3 but only chunks 0 and 1 are read.
                for (int i = 0; i <= maxId; i++)
                {
                    Array.Clear(buffer, 0, buffer.Length);
                    setKey = string.Format("{0}_{1:D}", key, i);
                    if (!HasKeyUnderSection(section, setKey))
                    {
                        break;
                    }
                    rStr = this.ReadString(section, setKey);

                    len = rStr.Length;
                    // An odd-length value decodes to 0 bytes, so nothing is copied and total is
                    // unchanged; each value must be at most 2000 hex characters to fit the
                    // 1000-byte buffer.
                    len = HexStringtoBinary(rStr, ref buffer);
                    Buffer.BlockCopy(buffer, 0, dataBuf, i * INI_MULTI_RW_BLOCK, len);
                    total += len;
                }
            }
            else
            {
                setKey = string.Format("{0}Cnt", key);
                cntStr = this.ReadString(section, setKey);
                // A missing or empty keyCnt returns 0 without touching dataBuf; a non-numeric one
                // makes Convert.ToInt32 throw FormatException.
                if (cntStr != string.Empty)
                {
                    cnt = Convert.ToInt32(cntStr);
                    for (int i = 0; i < cnt; i++)
                    {
                        Array.Clear(buffer, 0, buffer.Length);
                        setKey = string.Format("{0}_{1:D}", key, i);
                        // A missing chunk reads as an empty string and decodes to 0 bytes, so it
                        // is skipped while later chunks still land at their own offsets.
                        rStr = this.ReadString(section, setKey);
                        len = rStr.Length;
                        len = HexStringtoBinary(rStr, ref buffer);
                        Buffer.BlockCopy(buffer, 0, dataBuf, i * INI_MULTI_RW_BLOCK, len);
                        total += len;
                    }
                }
            }
            return total;
        }

        /// <summary>
        /// Decodes two characters per byte into the start of binBuf and returns the byte count;
        /// "0AFF" fills {0x0A, 0xFF} and returns 2. An odd-length string returns 0 and leaves
        /// binBuf untouched, and a non-hex pair makes Convert.ToByte throw FormatException. binBuf
        /// needs at least half the string length in bytes.
        /// </summary>
        public int HexStringtoBinary(string hexStr, ref byte[] binBuf)
        {
            int retVal = 0;
            int hexStrLen = 0;

            hexStrLen = hexStr.Length;
            if (hexStrLen % 2 == 0)
            {
                retVal = hexStrLen / 2;
                Array.Clear(binBuf, 0, retVal);

                for (int i = 0; i < hexStrLen / 2; i++)
                {
                    string str = hexStr.Substring(i * 2, 2);
                    binBuf[i] = Convert.ToByte(str, 16);
                }
            }
            return retVal;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// 建立空的IniData
        /// </summary>
        private bool CreateEmptyData()
        {
            // Parsing an empty string yields a document with no sections, the same starting point
            // as loading an empty file.
            _iniData = _iniDataParser.Parser.Parse(string.Empty);
            SetIniDataProperties();
            return true;
        }

        private void SetIniDataProperties()
        {
            // These settings live on the document, not on the parser, so they are reapplied each
            // time _iniData is replaced. AllowCreateSectionsOnFly lets the Write methods add
            // sections by indexing, NewLineStr fixes CRLF output, and the empty AssigmentSpacer
            // writes key=value without spaces.
            _iniData.Configuration.AllowCreateSectionsOnFly = true;
            _iniData.Configuration.NewLineStr = "\r\n";
            _iniData.Configuration.AssigmentSpacer = string.Empty;
        }
        #endregion
    }
}
