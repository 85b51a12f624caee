/*
 * Turns monitor-reply byte arrays into BitRegisterEntry values keyed by register name and adds
 * them to a dictionary the caller owns. Unpack4201 and Unpack4301 check two function bytes, skip a
 * five-byte header and then read one three-byte record per name. UnpackQBufBit and
 * UnpackContinueReadRegisterBit instead read a packed bit field, one bit per register. A name
 * already in the dictionary always keeps its existing entry, so new values appear only after the
 * caller removes the old ones.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Class BitRegisterMonitorUnpack.
    /// </summary>
    public class BitRegisterMonitorUnpack
    {
        /// <summary>
        /// The last error MSG
        /// </summary>
        public string LastErrorMsg = "";

        /// <summary>
        /// Unpack class construct
        /// </summary>
        public BitRegisterMonitorUnpack()
        {
        }

        /// <summary>
        /// Unpack modbus function code - 0x42,XC BIT register
        /// </summary>
        /// <param name="DataArray"></param>
        /// <returns></returns>
        public bool Unpack4201(byte[] DataArray, List<string> RegisterList, ref Dictionary<string, BitRegisterEntry> bitDictionary)
        {
            // Byte 1 must be 0x42 and byte 2 must be 0x01, or nothing is added. An array shorter
            // than three bytes throws instead of returning false.
            if (DataArray[1] != 0x42 || DataArray[2] != 0x01)
            {
                LastErrorMsg = "Exception code";
                return false;
            }

            BinaryReader reader = new BinaryReader(new MemoryStream(DataArray));
            reader.ReadBytes(5);

            foreach (string registerItem in RegisterList)
            {
                BitRegisterEntry entry = new BitRegisterEntry();
                // Each record is two skipped bytes followed by one data byte, and the lowest bit
                // of that data byte is the value. With two names, the data bytes sit at offsets 7
                // and 10. Names are matched to records purely by position.
                reader.ReadBytes(2);
                BitArray bitArray = new BitArray(reader.ReadBytes(1));
                entry.Value = bitArray[0];
                // A duplicate name still consumes its three bytes, which keeps later records
                // aligned.
                if (!bitDictionary.ContainsKey(registerItem))
                    bitDictionary.Add(registerItem, entry);
            }
            return true;
        }

        /// <summary>
        /// UnpackD43XX
        /// </summary>
        /// <param name="DataArray"></param>
        /// <param name="RegisterList"></param>
        /// <param name="bitDictionary"></param>
        /// <returns></returns>
        public bool Unpack4301(byte[] DataArray, List<string> RegisterList, ref Dictionary<string, BitRegisterEntry> bitDictionary)
        {
            // Same layout and rules as Unpack4201, but offsets 1 and 2 must hold 0x43 and 0x01.
            if (DataArray[1] != 0x43 || DataArray[2] != 0x01)
            {
                LastErrorMsg = "Exception code";
                return false;
            }

            BinaryReader reader = new BinaryReader(new MemoryStream(DataArray));
            reader.ReadBytes(5);

            foreach (string registerItem in RegisterList)
            {
                BitRegisterEntry entry = new BitRegisterEntry();
                reader.ReadBytes(2);
                BitArray bitArray = new BitArray(reader.ReadBytes(1));
                entry.Value = bitArray[0];
                if (!bitDictionary.ContainsKey(registerItem))
                    bitDictionary.Add(registerItem, entry);
            }
            return true;
        }

        /// <summary>
        /// Unpack QBuf Bit register
        /// </summary>
        /// <param name="DataArray"></param>
        /// <param name="RegisterList"></param>
        /// <param name="StartReadPos"></param>
        /// <param name="ReadBitCount"></param>
        /// <param name="bitDictionary"></param>
        /// <returns></returns>
        public bool UnpackQBufBit(byte[] DataArray, ref string[] RegisterList, int StartReadPos, int ReadBitCount, ref Dictionary<string, BitRegisterEntry> bitDictionary)
        {
            //unpack Bit register data
            if (StartReadPos + ReadBitCount > RegisterList.Length)
                return false;

            if (CommProcessUtilies.SwapByteArray(ref DataArray))
            {
                BitArray regArray = new BitArray(DataArray);

                for (int i = StartReadPos; i < StartReadPos + ReadBitCount; i++)
                {
                    if (i > RegisterList.Length)
                        return false;
                    BitRegisterEntry entry = new BitRegisterEntry();
                    string sRegisterName = RegisterList[i];
                    // Register i takes bit i - StartReadPos, where bit 0 is the lowest bit of the
                    // first byte. For example, StartReadPos 4 with ReadBitCount 3 fills
                    // RegisterList[4] to [6] from bits 0 to 2.
                    entry.Value = regArray[i - StartReadPos];
                    //先判斷是否已有此名稱存在
                    if (!bitDictionary.ContainsKey(sRegisterName))
                        bitDictionary.Add(sRegisterName, entry);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// UnpackContinueReadRegisterBit
        /// </summary>
        /// <param name="DataArray"></param>
        /// <param name="RegisterHeadName"></param>
        /// <param name="RegNo"></param>
        /// <param name="RegQuantity"></param>
        /// <param name="bitDictionary"></param>
        public bool UnpackContinueReadRegisterBit(byte[] DataArray, string RegisterHeadName, ushort RegNo, ushort RegQuantity, ref Dictionary<string, BitRegisterEntry> bitDictionary)
        {
            //Unpackt BIT register Data
            BitArray regArray = new BitArray(DataArray);

            // The BitArray holds eight bits per byte, so a two-byte reply allows at most 16
            // registers.
            if (RegQuantity > regArray.Count)
                return false;

            for (int i = 0; i < RegQuantity; i++)
            {
                BitRegisterEntry entry = new BitRegisterEntry();
                // Head M with RegNo 100 and RegQuantity 3 gives M100, M101 and M102, read from
                // bits 0 to 2. The sum is computed as an int, so 65535 plus 1 names register 65536
                // rather than wrapping.
                string sRegisterName = RegisterHeadName + (RegNo + i).ToString();
                entry.Value = regArray[i];

                //先判斷是否已有此名稱存在
                if (!bitDictionary.ContainsKey(sRegisterName))
                    bitDictionary.Add(sRegisterName, entry);
            }

            return true;
        }
    }
}
