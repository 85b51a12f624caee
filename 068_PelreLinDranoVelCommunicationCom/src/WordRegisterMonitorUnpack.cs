/*
 * Turns monitor-reply byte arrays into WordRegisterEntry values keyed by register name and adds
 * them to a dictionary the caller owns. Unpack4202 and Unpack4302 check two function bytes and
 * skip a five-byte header before walking per-register records. Those records are fixed-size in
 * Unpack4202 and length-prefixed in Unpack4302. UnpackQBufWord and UnpackContinueReadRegisterWord
 * read back-to-back values with no per-register framing. In every method, a name already in the
 * dictionary keeps its existing entry while its bytes are still consumed, which keeps later values
 * aligned.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System.Collections.Generic;
using System.IO;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Class WordRegisterMonitorUnpack.
    /// </summary>
    public class WordRegisterMonitorUnpack
    {
        /// <summary>
        /// The last error MSG
        /// </summary>
        public string LastErrorMsg = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="WordRegisterMonitorUnpack"/> class.
        /// </summary>
        public WordRegisterMonitorUnpack()
        {
        }

        /// <summary>
        /// Unpack modbus function code - 0x42,XC 16 bit register
        /// </summary>
        /// <param name="DataArray"></param>
        /// <returns></returns>
        public bool Unpack4202(byte[] DataArray, List<string> RegisterList, ref Dictionary<string, WordRegisterEntry> WordDictionary)
        {
            // Byte 1 must be 0x42 and byte 2 must be 0x02; otherwise LastErrorMsg is set and
            // nothing is added.
            if (DataArray[1] != 0x42 || DataArray[2] != 0x02)
            {
                LastErrorMsg = "Exception code";
                return false;
            }

            BinaryReader reader = new BinaryReader(new MemoryStream(DataArray));
            reader.ReadBytes(5);

            foreach (string registerItem in RegisterList)
            {
                WordRegisterEntry entry = new WordRegisterEntry();
                // Each record is six bytes: two skipped bytes, then a four-byte value that
                // BinaryReader reads least significant byte first, so 10 00 00 00 gives 16. The
                // first value occupies offsets 7 to 10 and the second starts at offset 13.
                reader.ReadBytes(2);
                uint value = reader.ReadUInt32();
                entry.setRegisterValue(value);

                if (!WordDictionary.ContainsKey(registerItem))
                    WordDictionary.Add(registerItem, entry);
            }

            return true;
        }

        /// <summary>
        /// UnpackD43XX
        /// </summary>
        /// <param name="DataArray"></param>
        /// <param name="RegisterList"></param>
        /// <param name="WordDictionary"></param>
        /// <param name="IsValueLengthFix"></param>
        /// <returns></returns>
        public bool Unpack4302(byte[] DataArray, Dictionary<string, int> RegisterList, ref Dictionary<string, WordRegisterEntry> WordDictionary, bool IsValueLengthFix = true)
        {
            // Same check as Unpack4202, but with 0x43 and 0x02.
            if (DataArray[1] != 0x43 || DataArray[2] != 0x02)
            {
                LastErrorMsg = "Exception code";
                return false;
            }

            BinaryReader reader = new BinaryReader(new MemoryStream(DataArray));
            reader.ReadBytes(5);

            // Records are consumed in the order the dictionary enumerates its keys, and that order
            // has to match the order of records in the reply. Each pair's int is used only when
            // IsValueLengthFix is false.
            foreach (System.Collections.Generic.KeyValuePair<string, int> kvp in RegisterList)
            {
                WordRegisterEntry entry = null;
                if (IsValueLengthFix)
                {
                    entry = new WordRegisterEntry();
                }
                else
                {
                    entry = new WordRegisterEntry(kvp.Value);
                }

                byte[] len = reader.ReadBytes(2);
                // The two-byte length prefix is big-endian, unlike the little-endian reads
                // elsewhere in this class, so 0x00 0x06 gives a six-byte value. If the array ends
                // early, ReadBytes returns fewer bytes than the prefix states.
                int length = (256 * len[0]) + len[1];
                byte[] value = reader.ReadBytes(length);
                entry.setRegisterValue(ref value);

                if (!WordDictionary.ContainsKey(kvp.Key))
                    WordDictionary.Add(kvp.Key, entry);
            }
            return true;
        }

        /// <summary>
        /// Unpack  QBuf Word register
        /// </summary>
        /// <param name="DataArray"></param>
        /// <param name="RegisterList"></param>
        /// <param name="StartReadPos"></param>
        /// <param name="ReadWordCount"></param>
        /// <param name="WordDictionary"></param>
        /// <returns></returns>
        public bool UnpackQBufWord(byte[] DataArray, ref string[] RegisterList, int StartReadPos, int ReadWordCount, ref Dictionary<string, WordRegisterEntry> WordDictionary)
        {
            if (StartReadPos + ReadWordCount > RegisterList.Length)
                return false;

            if (CommProcessUtilies.SwapByteArray(ref DataArray))
            {
                BinaryReader reader = new BinaryReader(new MemoryStream(DataArray));
                for (int i = StartReadPos; i < StartReadPos + ReadWordCount; i++)
                {
                    WordRegisterEntry entry = new WordRegisterEntry();
                    string sRegisterName = RegisterList[i];
                    // Values are packed four bytes per register from the start of the array.
                    // RegisterList[StartReadPos + k] takes bytes 4k to 4k+3 as a little-endian
                    // value.
                    entry.setRegisterValue(reader.ReadUInt32());
                    //先判斷是否已有此名稱存在
                    if (!WordDictionary.ContainsKey(sRegisterName))
                        WordDictionary.Add(sRegisterName, entry);
                }
            }
            return true;
        }

        /// <summary>
        /// UnpackContinueReadRegisterWord
        /// </summary>
        /// <param name="DataArray"></param>
        /// <param name="RegisterHeadName"></param>
        /// <param name="RegNo"></param>
        /// <param name="RegQuantity"></param>
        /// <param name="WordDictionary"></param>
        public bool UnpackContinueReadRegisterWord(byte[] DataArray, string RegisterHeadName, ushort RegNo, ushort RegQuantity, ref Dictionary<string, WordRegisterEntry> WordDictionary)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(DataArray));

            for (int i = 0; i < RegQuantity; i++)
            {
                WordRegisterEntry entry = new WordRegisterEntry();
                // Values are back to back with no framing. Head C with numbers 200 and up reads
                // four bytes; everything else reads two, and the match is case-sensitive. With C,
                // RegNo 199 and RegQuantity 3, C199 takes bytes 0 to 1, C200 bytes 2 to 5 and C201
                // bytes 6 to 9, ten bytes in all. A shorter array throws EndOfStreamException.
                string sRegisterName = RegisterHeadName + (RegNo + i).ToString();

				//Check special continue read registers
				if (RegisterHeadName == "C" && (RegNo + i >= 200))
				{
					entry.setRegisterValue(reader.ReadUInt32());
				}
				else
				{
					entry.setRegisterValue(reader.ReadUInt16());
				}

				//先判斷是否已有此名稱存在
				if (!WordDictionary.ContainsKey(sRegisterName))
                    WordDictionary.Add(sRegisterName, entry);
            }

            reader = null;

            return true;
        }
    }
}
