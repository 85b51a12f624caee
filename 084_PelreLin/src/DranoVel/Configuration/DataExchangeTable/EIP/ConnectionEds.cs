/*
 * Reads EtherNet/IP device description files through the shared EdsParser instance and turns
 * entries of sections such as Connection Manager, Assembly, Params and Device into numbers, flags,
 * address strings and ParamInfo or ParamSet objects. A connection entry is read as a list of
 * strings, and fields are picked by position. Items 0 and 1 hold hex words whose bit ranges
 * hex2binary cuts out. Items 3, 6 and 10 hold sizes, 4, 7 and 11 hold formats, and the last item
 * holds the path that ConnectionPath walks. Overloads taking ownerEDSPath read a ProxiedConnect
 * key as the matching ProxyConnect key from the owner file.
 */
using PelreLin.DranoVel.Core.IO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    /// <summary>
    /// Holds no instance fields. Every method fetches EdsParser.GetInstance() itself, so a fresh
    /// instance, like the one HasTagConn creates, gives the same results as any other.
    /// </summary>
    class ConnectionEds
    {
        /// <summary>
        /// Base added to the port address and the offset in GetAdapterDefaultValue to form a Params
        /// key number: port 2 with offset 3 gives Param1005.
        /// </summary>
        public const int AdapterDefaultValueStart = 1000;

        /// <summary>
        /// Decides from the first key of the Connection Manager section alone. A first key
        /// beginning with Proxy, such as ProxyConnect1, gives true; any other first key gives
        /// false.
        /// </summary>
        public bool IsRTU(string edsName)
        {
            EdsParser edsParser = EdsParser.GetInstance();
            List<string> allConnectionList = new List<string>();

            // ReadSection fills the list with the section's key names. Only their order matters
            // here, because just one key is tested.
            edsParser.ReadSection(edsName, @"Connection Manager", ref allConnectionList);

            string key = "";
            // The loop keeps the first key and leaves at once. With no keys in the section, key
            // stays an empty string.
            foreach (string item in allConnectionList)
            {
                key = item;
                break;
            }

            // Compares the first five characters with Proxy. ProxyConnect1 passes, while
            // ProxiedConnect1 does not, because its first five characters are Proxi.
            if (key.Substring(0, 5) == "Proxy")
                return true;
            else
                return false;
        }

        /// <summary>
        /// 取得許用連線
        /// </summary>
        /// <param name="allConnectionKey">許用連線Key集合</param>
        /// <param name="isRTUConn">是否RTU連線</param>
        public void GetAllConnectionKey(string edsName, ref List<string> allConnectionKey, bool isRTUConn)
        {
            EdsParser ep = EdsParser.GetInstance();
            // Fills the caller's list with every key of the Connection Manager section. For RTU
            // connections nothing more happens and the list is returned exactly as read.
            ep.ReadSection(edsName, @"Connection Manager", ref allConnectionKey);
            if (isRTUConn)
            {
            }
            else
            {
                // StartsWithConnection is true for keys that lack the word Connection anywhere, so
                // RemoveAll keeps Connection1 and drops ProxyConnect1, whose text holds Connect
                // but not Connection.
                allConnectionKey.RemoveAll(StartsWithConnection);
                // DeleteKey only collects keys, and the removal happens afterwards. Removing from
                // allConnectionKey while DeleteKey enumerates it would make that foreach throw
                // InvalidOperationException.
                List<string> removeConnList = DeleteKey(edsName, allConnectionKey);
                foreach (string key in removeConnList)
                {
                    // List.Remove deletes one occurrence per call. A key collected twice by
                    // DeleteKey is removed by the first call, and the second call returns false
                    // unless the key appeared twice in the list.
                    allConnectionKey.Remove(key);
                }
            }
        }
        /// <summary>
        /// (P2P連線)刪除未連線名稱的Key and 不支援EtherNet/IP Modual/Profile連線方式
        /// </summary>
        private List<string> DeleteKey(string edsName, List<string> allConnectionKey)
        {
            // Collects, without changing the input list, the keys whose entry has a blank name or
            // whose connection path fails one of the ConnectionPath walks.
            List<string> removedConnList = new List<string>();
            foreach (var key in allConnectionKey)
            {
                // GetConnectionName returns an empty string when the entry cannot be read or has
                // fewer than three items, so such keys are dropped as well.
                string connName = GetConnectionName(edsName, key);
                if (string.IsNullOrWhiteSpace(connName))
                    removedConnList.Add(key);
                // Both tests run for every key, so a key failing both lands in the result twice.
                // The caller's removal loop tolerates the duplicate.
                if (Has32BitConnectionPointer(edsName, key))
                    removedConnList.Add(key);
            }
            return removedConnList;
        }
        /// <summary>
        /// Prefix test on Connection, not negated. StartsWithConnection instead looks for the word
        /// anywhere and inverts the answer.
        /// </summary>
        public static bool StartsWithRTUConnection(string s)
        {
            return s.StartsWith("Connection");
        }
        /// <summary>
        /// True when the word Connection appears nowhere in s. Passed to RemoveAll, it discards
        /// exactly those keys.
        /// </summary>
        public static bool StartsWithConnection(string s)
        {
            return !s.Contains(@"Connection");
        }

        /// <summary>
        /// 取得連接名稱
        /// </summary>
        /// <param name="connectionKey">Connection Manager下的Key</param>
        public string GetConnectionName(string edsName, string connectionKey)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                // The entry's comma-separated values arrive as a list. The name sits third from
                // the end, two places before the connection path that the other readers take from
                // the last item.
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                int iCnt = valueList.Count;
                // With 16 items the name is item 13. With fewer than three, the index is negative,
                // the indexer throws, and the catch returns an empty string.
                string strConnName = valueList[iCnt - 3];
                return strConnName;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 取得O=>T的RunIdle值
        /// </summary>
        /// <param name="connectionKey">Connection Manager下的Key</param>
        public ushort GetO2T_RunIdle(string edsName, string connectionKey)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            // Item 1 is a hex word with a two-character prefix such as 0x. Substring(2) strips
            // those two characters without checking what they are.
            ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            int iCnt = valueList.Count;
            string strO2T_RunIdle = valueList[1];
            // Bits 8 to 10 of that word: 0x00000300 gives binary 011, so 3. A three-bit value
            // always fits the ushort cast.
            ushort resultVal = (ushort)(hex2binary(strO2T_RunIdle.Substring(2, strO2T_RunIdle.Length - 2), 8, 10));
            return resultVal;
        }

        /// <summary>
        /// Same bits as the two-argument overload, but a ProxiedConnect key is read from the owner
        /// file under its ProxyConnect name. A module's proxied connection therefore takes its
        /// flags from the owner's entry.
        /// </summary>
        public ushort GetO2T_RunIdle(string edsName, string connectionKey, string ownerEDSPath)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();

            if (connectionKey.Contains("ProxiedConnect"))
            {
                // Replace strips every occurrence of ProxiedConnect and the prefix is then put in
                // front: ProxiedConnect3 becomes 3, then ProxyConnect3. Other keys are read from
                // edsName unchanged.
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = @"ProxyConnect" + connectionKey;
                ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
            }
            else
            {
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            }

            int iCnt = valueList.Count;
            string strO2T_RunIdle = valueList[1];
            ushort resultVal = (ushort)(hex2binary(strO2T_RunIdle.Substring(2, strO2T_RunIdle.Length - 2), 8, 10));
            return resultVal;
        }
        /// <summary>
        /// Like the owner-aware GetO2T_RunIdle, but reads bits 12 to 14 of item 1: 0x00003000 gives
        /// binary 011, so 3.
        /// </summary>
        public ushort GetT2O_RunIdle(string edsName, string connectionKey, string ownerEDSPath)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();

            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = @"ProxyConnect" + connectionKey;
                ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
            }
            else
            {
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            }

            int iCnt = valueList.Count;
            string strT2O_RunIdle = valueList[1];
            ushort resultVal = (ushort)(hex2binary(strT2O_RunIdle.Substring(2, strT2O_RunIdle.Length - 2), 12, 14));
            return resultVal;
        }
        /// <summary>
        /// 取得T=>O的RunIdle值
        /// </summary>
        /// <param name="connectionKey">Connection Manager下的Key</param>
        public ushort GetT2O_RunIdle(string edsName, string connectionKey)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            int iCnt = valueList.Count;
            string strT2O_RunIdle = valueList[1];
            // Bits 12 to 14 of item 1, the same word the O=>T variant reads at bits 8 to 10. There
            // is no try block, so a short entry or bad hex reaches the caller.
            ushort resultVal = (ushort)(hex2binary(strT2O_RunIdle.Substring(2, strT2O_RunIdle.Length - 2), 12, 14));
            return resultVal;
        }


        /// <summary>
        /// 取得O=>T的Inst值
        /// </summary>
        public bool GetO2TInst(string edsName, string connectionKey, ref ushort o2tInst, ref ushort o2tInstMax, ref ushort o2tInstMin)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                // The last item of the connection entry is the path: space-separated hex tokens,
                // possibly with [ParamN] references in place of values.
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                int iCnt = valueList.Count;
                string strO2T_Connection_Path = valueList[iCnt - 1];
                // For a tag path, only o2tInst is written. Max and min keep what the caller passed
                // in, which is 0 in GetConnectionKeyFromInst, so there only an instance of 0 fits.
                if (strO2T_Connection_Path.Contains("SYMBOL_ANSI")) // Tag connection no instance
                {
                    o2tInst = 0;
                    return true;
                }
                // The whole path, including any 01 tokens, goes to ConnectionPath unchanged. The
                // owner-aware overload trims around 01 first.
                string[] O2T_Connection_PathArray = strO2T_Connection_Path.Split(new char[] { ' ' }); //20 04 24 00 2C 61 2B

                // ConnectionPath fills all three outputs on success. After an early rejection it
                // returns false and leaves them untouched; it zeros them only after a caught
                // exception.
                if (ConnectionPath(edsName, O2T_Connection_PathArray, Pointer.O2TPoint, ref o2tInst, ref o2tInstMax, ref o2tInstMin))
                    return true;

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Owner-aware version. Besides the ProxiedConnect mapping, it removes a pair of tokens
        /// around an 01 marker before walking the path.
        /// </summary>
        public bool GetO2TInst(string edsName, string connectionKey, ref ushort o2tInst, ref ushort o2tInstMax, ref ushort o2tInstMin, string ownerEDSPath)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = @"ProxyConnect" + connectionKey;
                    ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
                }
                else
                {
                    ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                }

                int iCnt = valueList.Count;
                string strO2T_Connection_Path = valueList[iCnt - 1];
                if (strO2T_Connection_Path.Contains("SYMBOL_ANSI")) // Tag connection no instance
                {
                    o2tInst = 0;
                    return true;
                }
                string[] O2T_Connection_PathArray = strO2T_Connection_Path.Split(new char[] { ' ' }); //20 04 24 00 2C 61 2B

                List<string> curO2T_Connection_PathArray = new List<string>();
                // A path starting with 01 loses that token and the one after it: 01 SLOT_MINUS_ONE
                // 20 04 24 07 2C 64 is walked from 20.
                if (O2T_Connection_PathArray[0].Equals("01"))
                {
                    for (int i = 2; i < O2T_Connection_PathArray.Length; i++)
                        curO2T_Connection_PathArray.Add(O2T_Connection_PathArray[i]);
                }
                else if (O2T_Connection_PathArray[O2T_Connection_PathArray.Length - 2].Equals("01"))
                {
                    // Otherwise, if the second-to-last token is 01, the last two tokens are left
                    // out. When neither case applies, the list stays empty, ConnectionPath fails
                    // on its first index, and the method returns false.
                    for (int i = 0; i < O2T_Connection_PathArray.Length - 2; i++)
                        curO2T_Connection_PathArray.Add(O2T_Connection_PathArray[i]);
                }

                // O2TPoint reads the value after the third header of the trimmed path. For 20 04
                // 24 07 2C 64 that value is 64, so o2tInst is 100.
                if (ConnectionPath(edsName, curO2T_Connection_PathArray.ToArray(), Pointer.O2TPoint, ref o2tInst, ref o2tInstMax, ref o2tInstMin))
                    return true;

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// 取得T=>O的Inst值
        /// </summary>
        public bool GetT2OInst(string edsName, string connectionKey, ref ushort t2oInst, ref ushort t2oInstMax, ref ushort t2oInstMin)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                int iCnt = valueList.Count;
                // The T=>O instance lives in the same last item as the O=>T one, in the segment
                // that follows it.
                string strT2O_Connection_Path = valueList[iCnt - 1];
                if (strT2O_Connection_Path.Contains("SYMBOL_ANSI")) // Tag connection no instance
                {
                    t2oInst = 0;
                    return true;
                }
                string[] T2O_Connection_PathArray = strT2O_Connection_Path.Split(new char[] { ' ' }); //20 04 24 00 2C 64 2B

                // Pointer.T2OPoint makes ConnectionPath step past the O=>T header and its value,
                // then read the next header's value. 20 04 24 07 2C 64 2C 65 gives 101.
                if (ConnectionPath(edsName, T2O_Connection_PathArray, Pointer.T2OPoint, ref t2oInst, ref t2oInstMax, ref t2oInstMin))
                    return true;

                return false;
            }
            catch (Exception)
            {
                return false;
            }


        }

        /// <summary>
        /// Owner-aware T=&gt;O reader. It uses the same ProxiedConnect mapping and the same 01
        /// trimming as the owner-aware GetO2TInst.
        /// </summary>
        public bool GetT2OInst(string edsName, string connectionKey, ref ushort t2oInst, ref ushort t2oInstMax, ref ushort t2oInstMin, string ownerEDSPath)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = @"ProxyConnect" + connectionKey;
                    ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
                }
                else
                {
                    ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                }

                int iCnt = valueList.Count;
                string strT2O_Connection_Path = valueList[iCnt - 1];
                if (strT2O_Connection_Path.Contains("SYMBOL_ANSI")) // Tag connection no instance
                {
                    t2oInst = 0;
                    return true;
                }
                string[] T2O_Connection_PathArray = strT2O_Connection_Path.Split(new char[] { ' ' }); //20 04 24 00 2C 64 2B

                List<string> curT2O_Connection_PathArray = new List<string>();
                // Same trimming rule as the O=>T reader: drop a leading 01 and its neighbour, or
                // the last two tokens when 01 is second to last.
                if (T2O_Connection_PathArray[0].Equals("01"))
                {
                    for (int i = 2; i < T2O_Connection_PathArray.Length; i++)
                        curT2O_Connection_PathArray.Add(T2O_Connection_PathArray[i]);
                }
                else if (T2O_Connection_PathArray[T2O_Connection_PathArray.Length - 2].Equals("01"))
                {
                    for (int i = 0; i < T2O_Connection_PathArray.Length - 2; i++)
                        curT2O_Connection_PathArray.Add(T2O_Connection_PathArray[i]);
                }

                if (ConnectionPath(edsName, curT2O_Connection_PathArray.ToArray(), Pointer.T2OPoint, ref t2oInst, ref t2oInstMax, ref t2oInstMin))
                    return true;

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 取得O=>T的Connection Priority
        /// </summary>
        public bool GetO2T_Priority(string edsName, string connectionKey, ref ushort correspondVal)
        {
            // There is no try block, so a missing item or bad hex reaches the caller as an
            // exception rather than as false.
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            int iCnt = valueList.Count;
            string strO2T_RunIdle = valueList[1];

            // Bits 24 to 27 of item 1 must hold a single set bit, mapped 1, 2, 4, 8 to 0, 4, 8,
            // 12. 0x04000000 gives 8; any other pattern returns false and leaves correspondVal as
            // passed.
            switch (hex2binary(strO2T_RunIdle.Substring(2, strO2T_RunIdle.Length - 2), 24, 27))
            {
                case 0x01:
                    { correspondVal = 0; } break;
                case 0x02:
                    { correspondVal = 4; } break;
                case 0x04:
                    { correspondVal = 8; } break;
                case 0x08:
                    { correspondVal = 12; } break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Owner-aware priority lookup with the same bit range and mapping as the two-key overload.
        /// </summary>
        public bool GetO2T_Priority(string edsName, string connectionKey, ref ushort correspondVal, string ownerEDSPath)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = @"ProxyConnect" + connectionKey;
                ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
            }
            else
            {
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            }

            int iCnt = valueList.Count;
            string strO2T_RunIdle = valueList[1];

            switch (hex2binary(strO2T_RunIdle.Substring(2, strO2T_RunIdle.Length - 2), 24, 27))
            {
                case 0x01:
                    { correspondVal = 0; } break;
                case 0x02:
                    { correspondVal = 4; } break;
                case 0x04:
                    { correspondVal = 8; } break;
                case 0x08:
                    { correspondVal = 12; } break;
                default:
                    return false;
            }

            return true;
        }
        /// <summary>
        /// 取得T=>O的Connection Priority
        /// </summary>
        public bool GetT2O_Priority(string edsName, string connectionKey, ref ushort correspondVal)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            int iCnt = valueList.Count;
            string strT2O_RunIdle = valueList[1];
            // Bits 28 to 31 of item 1 with the same one-hot mapping: 0x20000000 gives 2, mapped to
            // 4.
            switch (hex2binary(strT2O_RunIdle.Substring(2, strT2O_RunIdle.Length - 2), 28, 31))
            {
                case 0x01:
                    { correspondVal = 0; } break;
                case 0x02:
                    { correspondVal = 4; } break;
                case 0x04:
                    { correspondVal = 8; } break;
                case 0x08:
                    { correspondVal = 12; } break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Owner-aware T=&gt;O priority. A ProxiedConnect key is read as ProxyConnect from
        /// ownerEDSPath; other keys come from edsName.
        /// </summary>
        public bool GetT2O_Priority(string edsName, string connectionKey, ref ushort correspondVal, string ownerEDSPath)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = @"ProxyConnect" + connectionKey;
                ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
            }
            else
            {
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            }

            int iCnt = valueList.Count;
            string strT2O_RunIdle = valueList[1];
            switch (hex2binary(strT2O_RunIdle.Substring(2, strT2O_RunIdle.Length - 2), 28, 31))
            {
                case 0x01:
                    { correspondVal = 0; } break;
                case 0x02:
                    { correspondVal = 4; } break;
                case 0x04:
                    { correspondVal = 8; } break;
                case 0x08:
                    { correspondVal = 12; } break;
                default:
                    return false;
            }

            return true;
        }
        /// <summary>
        /// 取得Owner
        /// Exclusive Owner = 0,
        /// Input Only = 1,
        /// Listen Only = 2
        /// </summary>
        public bool GetOwner(string edsName, string connectionKey, ref ushort correspondVal)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                int iCnt = valueList.Count;
                // Item 0 carries these bits, not item 1 as in the priority methods.
                string strO2T_RunIdle = valueList[0];

                // One-hot bits 24 to 27 map 1, 2, 4, 8 to 2, 1, 0, 128, so 0x04000000 gives 0.
                // Other patterns return false with correspondVal unchanged.
                switch (hex2binary(strO2T_RunIdle.Substring(2, strO2T_RunIdle.Length - 2), 24, 27))
                {
                    case 0x01:
                        { correspondVal = 2; } break;
                    case 0x02:
                        { correspondVal = 1; } break;
                    case 0x04:
                        { correspondVal = 0; } break;
                    case 0x08:
                        { correspondVal = 128; } break;
                    default:
                        return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Owner-aware variant without the try block, so read or parse failures propagate instead
        /// of returning false.
        /// </summary>
        public bool GetOwner(string edsName, string connectionKey, ref ushort correspondVal, string ownerEDSPath)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = @"ProxyConnect" + connectionKey;
                ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
            }
            else
            {
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            }

            int iCnt = valueList.Count;
            string strO2T_RunIdle = valueList[0];

            switch (hex2binary(strO2T_RunIdle.Substring(2, strO2T_RunIdle.Length - 2), 24, 27))
            {
                case 0x01:
                    { correspondVal = 2; } break;
                case 0x02:
                    { correspondVal = 1; } break;
                case 0x04:
                    { correspondVal = 0; } break;
                case 0x08:
                    { correspondVal = 128; } break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns bits fromBit through toBit of a 32-bit hex value, bit 0 being the least
        /// significant. fromBit must not exceed toBit, and toBit must be at most 31, or Substring
        /// throws.
        /// </summary>
        public uint hex2binary(string hexvalue, short fromBit, short toBit)
        {
            string binaryval = "";
            // Convert.ToUInt32 with base 16 rejects more than eight hex digits with
            // OverflowException. The base-2 string has no leading zeros.
            binaryval = Convert.ToString((long)Convert.ToUInt32(hexvalue, 16), 2);
            // Padding to 32 characters puts bit n at index 31 - n.
            string curBinaryval = binaryval.PadLeft(32, '0');

            // Example: 00000A00 with bits 8 to 10. The slice starts at index 21 and is 3 long,
            // giving 010, so 2.
            string cutBit = curBinaryval.Substring(31 - toBit, toBit - fromBit + 1);
            uint cutBitret = Convert.ToUInt32(cutBit, 2);
            return cutBitret;
        }

        /// <summary>
        /// 透過O2T及T2O及config的Inst找到對應的Key值
        /// </summary>
        public bool GetConnectionKeyFromInst(string edsName, ushort o2tInst, ushort t2oInst, ushort cfgInst, ref string connectionKey)
        {
            // Only keys that survive the non-RTU filtering are searched: they contain Connection,
            // have a name, and have a path that every ConnectionPath walk accepts.
            List<string> allConnectionKey = new List<string>();
            bool isRTUConn = false;
            GetAllConnectionKey(edsName, ref allConnectionKey, isRTUConn);

            // The ref value passed in is ignored. An empty string marks that no match has been
            // found yet.
            connectionKey = "";
            foreach (var key in allConnectionKey)
            {
                ushort tmpO2Inst = 0;
                ushort tmpT2Inst = 0;
                ushort tmpCfgInst = 0;
                ushort tmpO2InstMax = 0;
                ushort tmpO2InstMin = 0;
                ushort tmpT2InstMax = 0;
                ushort tmpT2InstMin = 0;
                ushort tmpCfgInstMax = 0;
                ushort tmpCfgInstMin = 0;

                // A key whose O=>T or T=>O path cannot be resolved aborts the whole search with
                // false, even if a later key would match.
                if (!GetO2TInst(edsName, key, ref tmpO2Inst, ref tmpO2InstMax, ref tmpO2InstMin))
                    return false;

                if (!GetT2OInst(edsName, key, ref tmpT2Inst, ref tmpT2InstMax, ref tmpT2InstMin))
                    return false;

                // For a tag path the config range stays 0 to 0, because GetConfigInst leaves max
                // and min as passed, so only cfgInst 0 fits.
                tmpCfgInst = GetConfigInst(edsName, key, ref tmpCfgInstMax, ref tmpCfgInstMin);

                // Each input must lie within its key's min..max. A [ParamN] token gives a range; a
                // fixed hex token gives one value. A key with path 20 04 24 07 2C 64 2C 65 accepts
                // only cfgInst 7, o2tInst 100 and t2oInst 101.
                if (connectionKey == ""
                    && o2tInst <= tmpO2InstMax && o2tInst >= tmpO2InstMin
                    && t2oInst <= tmpT2InstMax && t2oInst >= tmpT2InstMin
                    && cfgInst <= tmpCfgInstMax && cfgInst >= tmpCfgInstMin)
                {
                    // The first match is kept. A later key whose three ranges also fit makes the
                    // search return false as an ambiguous definition.
                    connectionKey = key;
                }
                else if (connectionKey != ""
                        && o2tInst <= tmpO2InstMax && o2tInst >= tmpO2InstMin
                        && t2oInst <= tmpT2InstMax && t2oInst >= tmpT2InstMin
                        && cfgInst <= tmpCfgInstMax && cfgInst >= tmpCfgInstMin)
                {
                    //連線定義錯誤
                    return false;
                }
            }


            if (connectionKey != "")
                return true;
            else
                return false;
        }

        /// <summary>
        /// RTU variant. The key list is not filtered, config instances are not compared, and the
        /// owner-aware instance readers with their 01 trimming are used.
        /// </summary>
        public bool GetConnectionKeyFromInst(string edsName, ushort o2tInst, ushort t2oInst, ref string connectionKey, string ownerEDSPath)
        {
            List<string> allConnectionKey = new List<string>();
            bool isRTUConn = true;
            GetAllConnectionKey(edsName, ref allConnectionKey, isRTUConn);

            connectionKey = "";
            foreach (var key in allConnectionKey)
            {
                ushort tmpO2Inst = 0;
                ushort tmpT2Inst = 0;
                ushort tmpO2InstMax = 0;
                ushort tmpO2InstMin = 0;
                ushort tmpT2InstMax = 0;
                ushort tmpT2InstMin = 0;

                if (!GetO2TInst(edsName, key, ref tmpO2Inst, ref tmpO2InstMax, ref tmpO2InstMin, ownerEDSPath))
                    return false;

                if (!GetT2OInst(edsName, key, ref tmpT2Inst, ref tmpT2InstMax, ref tmpT2InstMin, ownerEDSPath))
                    return false;

                // Only the O=>T and T=>O ranges are compared here.
                if (connectionKey == ""
                    && o2tInst <= tmpO2InstMax && o2tInst >= tmpO2InstMin
                    && t2oInst <= tmpT2InstMax && t2oInst >= tmpT2InstMin)
                {
                    connectionKey = key;
                }
                else if (connectionKey != ""
                        && o2tInst <= tmpO2InstMax && o2tInst >= tmpO2InstMin
                        && t2oInst <= tmpT2InstMax && t2oInst >= tmpT2InstMin)
                {
                    // Unlike the P2P overload, a second match is not an error: the first key found
                    // is kept and returned.
                    return true;
                }
            }


            if (connectionKey != "")
                return true;
            else
                return false;
        }


        /// <summary>
        /// 取得Vendor
        /// </summary>
        public bool GetVendor(string edsName, ref ushort vendor)
        {
            string tmpVendor;

            EdsParser ep = EdsParser.GetInstance();
            // The empty default marks a missing VendCode. 0X anywhere after upper-casing selects
            // base 16, otherwise base 10, so 0x01F4 and 500 both give 500. Text neither base
            // accepts throws to the caller.
            ep.ReadString(edsName, @"Device", @"VendCode", "", out tmpVendor);

            if (tmpVendor == "")
                return false;
            else
            {
                if (tmpVendor.ToUpper().Contains(@"0X"))
                    vendor = Convert.ToUInt16(tmpVendor, 16);
                else
                    vendor = Convert.ToUInt16(tmpVendor, 10);
                return true;
            }
        }

        /// <summary>
        /// 取得Device
        /// </summary>
        public bool GetDevType(string edsName, ref ushort devType)
        {
            string tmpDevType;

            EdsParser ep = EdsParser.GetInstance();
            // Same parsing as GetVendor, applied to ProdType: an empty value gives false, a 0x
            // form is read as hex, and anything else as decimal.
            ep.ReadString(edsName, @"Device", @"ProdType", "", out tmpDevType);
            if (tmpDevType == "")
                return false;
            else
            {
                if (tmpDevType.ToUpper().Contains(@"0X"))
                    devType = Convert.ToUInt16(tmpDevType, 16);
                else
                    devType = Convert.ToUInt16(tmpDevType, 10);
                return true;
            }
        }

        /// <summary>
        /// 取得MaxConn
        /// </summary>
        public static bool GetMaxConnCount(string edsName, ref ushort max)
        {
            string tmpMaxConnCount = "";

            EdsParser ep = EdsParser.GetInstance();
            // MaxCIPConnections is preferred.
            ep.ReadString(edsName, @"Capacity", @"MaxCIPConnections", "", out tmpMaxConnCount);

            if (tmpMaxConnCount == "")
            {
                // MaxIOConnections is read only when MaxCIPConnections is missing or empty; if
                // both are empty the method returns false and max is left as passed.
                ep.ReadString(edsName, @"Capacity", @"MaxIOConnections", "", out tmpMaxConnCount);
                if (tmpMaxConnCount == "")
                {
                    return false;
                }
                else
                {
                    // Only the first two characters are tested for the hex prefix: 0x10 gives 16
                    // and 16 gives 16.
                    if (tmpMaxConnCount.Substring(0, 2).ToUpper().Contains(@"0X"))
                        max = Convert.ToUInt16(tmpMaxConnCount, 16);
                    else
                        max = Convert.ToUInt16(tmpMaxConnCount, 10);
                    return true;
                }
            }
            else
            {
                if (tmpMaxConnCount.Substring(0, 2).ToUpper().Contains(@"0X"))
                    max = Convert.ToUInt16(tmpMaxConnCount, 16);
                else
                    max = Convert.ToUInt16(tmpMaxConnCount, 10);
                return true;
            }
        }

        /// <summary>
        /// Same lookup as GetMaxConnCount, key for key, including the MaxIOConnections fallback and
        /// the prefix test.
        /// </summary>
        public static bool GetTcpMaxConnCount(string edsName, ref ushort max)
        {
            string tmpMaxConnCount = "";

            EdsParser ep = EdsParser.GetInstance();
            ep.ReadString(edsName, @"Capacity", @"MaxCIPConnections", "", out tmpMaxConnCount);

            if (tmpMaxConnCount == "")
            {
                ep.ReadString(edsName, @"Capacity", @"MaxIOConnections", "", out tmpMaxConnCount);
                if (tmpMaxConnCount == "")
                {
                    return false;
                }
                else
                {
                    if (tmpMaxConnCount.Substring(0, 2).ToUpper().Contains(@"0X"))
                        max = Convert.ToUInt16(tmpMaxConnCount, 16);
                    else
                        max = Convert.ToUInt16(tmpMaxConnCount, 10);
                    return true;
                }
            }
            else
            {
                if (tmpMaxConnCount.Substring(0, 2).ToUpper().Contains(@"0X"))
                    max = Convert.ToUInt16(tmpMaxConnCount, 16);
                else
                    max = Convert.ToUInt16(tmpMaxConnCount, 10);
                return true;
            }
        }


        /// <summary>
        /// 取得Code
        /// </summary>
        public bool GetCode(string edsName, ref ushort code)
        {
            string tmpCode = "";

            EdsParser ep = EdsParser.GetInstance();
            // ProdCode, with an empty default marking a missing key.
            ep.ReadString(edsName, @"Device", @"ProdCode", "", out tmpCode);

            if (tmpCode == "")
                return false;
            else
            {
                ushort codeByHex = 0;
                //修正從DCF存檔過來的ProdCode會是0x041或者0x003的問題，是0x開頭則使用hex值轉換
                bool isHex = tmpCode.Length > 2 && tmpCode.Substring(0, 2).ToLowerInvariant() == "0x" &&
                         ushort.TryParse(tmpCode.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out codeByHex);
                // Hex is used only when the text is longer than two characters, starts with 0x in
                // any case, and the rest parses as a ushort: 0x041 gives 65. Anything else goes to
                // the decimal conversion.
                if (isHex)
                    code = codeByHex;
                else
                    code = Convert.ToUInt16(tmpCode, 10);
                return true;
            }
        }

        /// <summary>
        /// 取得Minor
        /// </summary>
        public bool GetMinor(string edsName, ref ushort minor)
        {
            string tmpMinor = "";

            EdsParser ep = EdsParser.GetInstance();
            ep.ReadString(edsName, @"Device", @"MinRev", "", out tmpMinor);

            if (tmpMinor == "")
                return false;
            else
            {
                // MinRev is read as decimal only, so a hex form throws FormatException to the
                // caller.
                minor = Convert.ToUInt16(tmpMinor, 10);
                return true;
            }
        }

        /// <summary>
        /// 取得Major和電器類別
        /// </summary>
        /// <param name="edsName">設備EDS檔路徑</param>
        /// <param name="major">設備Major</param>
        /// <param name="elecKey">1:Polarity</param>
        /// <returns></returns>
        public bool GetMajor(string edsName, ref ushort major, ushort elecKey)
        {
            ushort afterElecKey;

            ushort tmpMajorVal = 0;
            string tmpMajor = "";

            EdsParser ep = EdsParser.GetInstance();

            // An elecKey of 0 is treated as 2, so a caller passing 0 gets the plain revision.
            if (elecKey == 0)
                elecKey = 2;

            ep.ReadString(edsName, @"Device", @"MajRev", "", out tmpMajor);

            if (tmpMajor == "")
                return false;
            else
            {
                // MajRev is parsed before elecKey is checked, so a bad revision throws even when
                // elecKey would have been rejected.
                tmpMajorVal = Convert.ToUInt16(tmpMajor, 10);

                // elecKey 1 sets bit 7, so MajRev 3 becomes 0x83, 131; elecKey 2 keeps 3. Any
                // other value returns false without writing major.
                if (elecKey == 1)
                    afterElecKey = 0x80;
                else if (elecKey == 2)
                    afterElecKey = 0;
                else
                    return false;

                major = (ushort)(afterElecKey | tmpMajorVal);
                return true;
            }
        }

        /// <summary>
        /// 取得Major
        /// </summary>
        /// <param name="edsName">設備EDS檔路徑</param>
        /// <param name="major">設備Major</param>
        /// <returns></returns>
        public bool GetMajor(string edsName, ref ushort major)
        {

            string tmpMajor = "";

            EdsParser ep = EdsParser.GetInstance();

            ep.ReadString(edsName, @"Device", @"MajRev", "", out tmpMajor);

            if (tmpMajor == "")
                return false;
            else
            {
                // Decimal MajRev with no flag bit, unlike the overload that can OR in 0x80.
                major = Convert.ToUInt16(tmpMajor, 10);

                return true;
            }
        }

        /// <summary>
        /// 取得是否支援Multicast(bitNo21-22為 01(Able to use multicast) 10(Never using multicast))
        /// </summary>
        public uint GetSupportMulticast(string edsName, string connectionKey)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                int iCnt = valueList.Count;
                string strO2T_RunIdle = valueList[1];
                // Bits 21 and 22 of item 1, a value from 0 to 3.
                uint resultVal = hex2binary(strO2T_RunIdle.Substring(2, strO2T_RunIdle.Length - 2), 21, 22);
                return resultVal;
            }
            catch (Exception)
            {
                // A failure also returns 3, so callers cannot tell it apart from an entry with
                // both bits set.
                return 3;
            }
        }

        /// <summary>
        /// Owner-aware multicast bits. A ProxiedConnect key is read from ownerEDSPath as
        /// ProxyConnect, with the same 3 on failure.
        /// </summary>
        public uint GetSupportMulticast(string edsName, string connectionKey, string ownerEDSPath)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = @"ProxyConnect" + connectionKey;

                    ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
                }
                else
                    ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);

                int iCnt = valueList.Count;
                string strO2T_RunIdle = valueList[1];
                uint resultVal = hex2binary(strO2T_RunIdle.Substring(2, strO2T_RunIdle.Length - 2), 21, 22);
                return resultVal;
            }
            catch (Exception)
            {
                return 3;
            }
        }

        /// <summary>
        /// 取得連線是否為Listen only(bitNo24)
        /// </summary>
        public bool GetConnIsListenOnly(string edsName, string connectionKey)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            int iCnt = valueList.Count;
            string strO2T_RunIdle = valueList[0];
            // Single bit 24 of item 0. This is the same bit that GetOwner maps to 2 when it is the
            // only one set among bits 24 to 27.
            uint resultVal = hex2binary(strO2T_RunIdle.Substring(2, strO2T_RunIdle.Length - 2), 24, 24);

            if (resultVal == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        ///  (VECO讀寫連線定義 08，Input only連線定義)取得Trigger Mode(bitNo16-18)
        /// </summary>
        public uint GetSupportTriggerMode(string edsName, string connectionKey)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            int iCnt = valueList.Count;
            string strO2T_RunIdle = valueList[0];
            // Bits 16 to 18 of item 0, a value from 0 to 7. There is no try block, so failures
            // reach the caller.
            uint resultVal = hex2binary(strO2T_RunIdle.Substring(2, strO2T_RunIdle.Length - 2), 16, 18);
            return resultVal;
        }

        /// <summary>
        /// Owner-aware trigger bits, read from ownerEDSPath for ProxiedConnect keys.
        /// </summary>
        public uint GetSupportTriggerMode(string edsName, string connectionKey, string ownerEDSPath)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = @"ProxyConnect" + connectionKey;
                ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
            }
            else
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            int iCnt = valueList.Count;
            string strO2T_RunIdle = valueList[0];
            uint resultVal = hex2binary(strO2T_RunIdle.Substring(2, strO2T_RunIdle.Length - 2), 16, 18);
            return resultVal;
        }
        /// <summary>
        ///  (VECO讀寫連線定義 08，Input only連線定義) 設定Trigger Mode (1=Transport class 23=>Input only, 3=Transport class 3)
        /// </summary>
        public ushort GetTriggerModeValue(string edsName, string connectionKey, ushort userTrigger)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            int iCnt = valueList.Count;
            string strO2T_RunIdle = valueList[0];
            uint bit31 = hex2binary(strO2T_RunIdle.Substring(2, strO2T_RunIdle.Length - 2), 31, 31);
            uint bit0_3 = hex2binary(strO2T_RunIdle.Substring(2, strO2T_RunIdle.Length - 2), 0, 3);
            // Bits 0 to 3 of item 0 stay in place, userTrigger moves to bit 4 and up, and bit 31
            // becomes bit 7. With 0x80000002 and userTrigger 3: 2 + 48 + 128 = 178, 0xB2. A
            // userTrigger up to 7 stays within bits 4 to 6.
            ushort resultVal = (ushort)(bit0_3 + userTrigger * 16 + bit31 * 128);

            return resultVal;
        }

        /// <summary>
        /// Owner-aware form of the same packing; only the entry lookup differs.
        /// </summary>
        public ushort GetTriggerModeValue(string edsName, string connectionKey, ushort userTrigger, string ownerEDSPath)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = @"ProxyConnect" + connectionKey;
                ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
            }
            else
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            int iCnt = valueList.Count;
            string strO2T_RunIdle = valueList[0];
            uint bit31 = hex2binary(strO2T_RunIdle.Substring(2, strO2T_RunIdle.Length - 2), 31, 31);
            uint bit0_3 = hex2binary(strO2T_RunIdle.Substring(2, strO2T_RunIdle.Length - 2), 0, 3);
            ushort resultVal = (ushort)(bit0_3 + userTrigger * 16 + bit31 * 128);

            return resultVal;
        }
        /// <summary>
        /// 取得O=>T的Restrictions方向 (bitNo31，O有一個Input only 連線定義，如資料交換表中 U182 之方向必須為 T=>O，故需建置此功能)
        /// </summary>
        public byte GetDirection(string edsName, string connectionKey)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                int iCnt = valueList.Count;
                string strO2T_RunIdle = valueList[0];
                // Bit 31 of item 0, returned as 0 or 1.
                uint resultVal = hex2binary(strO2T_RunIdle.Substring(2, strO2T_RunIdle.Length - 2), 31, 31);
                return Convert.ToByte(resultVal);
            }
            catch
            {
                // 128 is outside the 0 or 1 the bit can produce, so it marks a read or parse
                // failure.
                return 128;
            }
        }

        /// <summary>
        /// Owner-aware form returning the bit as uint, without the catch.
        /// </summary>
        public uint GetDirection(string edsName, string connectionKey, string ownerEDSPath)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = @"ProxyConnect" + connectionKey;
                ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
            }
            else
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            int iCnt = valueList.Count;
            string strO2T_RunIdle = valueList[0];
            uint resultVal = hex2binary(strO2T_RunIdle.Substring(2, strO2T_RunIdle.Length - 2), 31, 31);
            return resultVal;
        }
        /// <summary>
        /// 取得Restrictions的Class (bitNo0-4)
        /// </summary>
        public byte GetClasses(string edsName, string connectionKey)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                int iCnt = valueList.Count;
                string strO2T_RunIdle = valueList[0];
                // Bits 0 to 15 of item 0 are compared as a whole. Only a lone bit 0, 1, 2 or 3
                // maps to 0, 1, 2, 3: 0x0004 gives 2. 0x0102 or 0 fall to the default 1, which is
                // also the result on failure.
                uint resultVal = hex2binary(strO2T_RunIdle.Substring(2, strO2T_RunIdle.Length - 2), 0, 15);


                if (resultVal == 0x1)
                    return 0;
                else if (resultVal == 0x2)
                    return 1;
                else if (resultVal == 0x4)
                    return 2;
                else if (resultVal == 0x8)
                    return 3;
                else
                    return 1;
            }
            catch (Exception)
            {
                return 1;
            }
        }


        /// <summary>
        /// Owner-aware class lookup with the same mapping but no catch, so a short entry or bad hex
        /// throws.
        /// </summary>
        public uint GetClasses(string edsName, string connectionKey, string ownerEDSPath)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = @"ProxyConnect" + connectionKey;
                ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
            }
            else
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            int iCnt = valueList.Count;
            string strO2T_RunIdle = valueList[0];
            uint resultVal = hex2binary(strO2T_RunIdle.Substring(2, strO2T_RunIdle.Length - 2), 0, 15);

            if (resultVal == 0x1)
                return 0;
            else if (resultVal == 0x2)
                return 1;
            else if (resultVal == 0x4)
                return 2;
            else if (resultVal == 0x8)
                return 3;
            else
                return 1;
        }

        /// <summary>
        /// 取得組態輸出的Inst對應值
        /// </summary>
        public ushort GetConfigInst(string edsName, string connectionKey, string ownerEDSPath)
        {
            // The config instance comes from the same last item as the O=>T and T=>O instances,
            // read with Pointer.Instance.
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = @"ProxyConnect" + connectionKey;
                ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
            }
            else
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            ushort resultVal = 0;
            int iCnt = valueList.Count;

            // Split happens before the tag test, but the tokens are used only for a non-tag path.
            string strConfig_Connection_Path = valueList[iCnt - 1];
            string[] Config_Connection_PathArray = strConfig_Connection_Path.Split(new char[] { ' ' });

            // A tag path leaves resultVal at 0.
            if (!strConfig_Connection_Path.Contains("SYMBOL_ANSI"))
            {
                List<string> curConfig_Connection_PathArray = new List<string>();
                // Same 01 trimming as the owner-aware instance readers. With neither case, the
                // empty token list makes ConnectionPath fail.
                if (Config_Connection_PathArray[0].Equals("01"))
                {
                    for (int i = 2; i < Config_Connection_PathArray.Length; i++)
                        curConfig_Connection_PathArray.Add(Config_Connection_PathArray[i]);
                }
                else if (Config_Connection_PathArray[Config_Connection_PathArray.Length - 2].Equals("01"))
                {
                    for (int i = 0; i < Config_Connection_PathArray.Length - 2; i++)
                        curConfig_Connection_PathArray.Add(Config_Connection_PathArray[i]);
                }

                ushort tmpConfigMax = 0;
                ushort tmpConfigMin = 0;

                // A failed walk leaves resultVal at 0 either way: ConnectionPath zeros it after a
                // caught exception and leaves the initial 0 on an early rejection.
                ConnectionPath(edsName, curConfig_Connection_PathArray.ToArray(), Pointer.Instance, ref resultVal, ref tmpConfigMax, ref tmpConfigMin);
            }

            return resultVal;
        }

        /// <summary>
        /// 取得組態的Inst對應值
        /// </summary>
        public ushort GetConfigInst(string edsName, string connectionKey, ref ushort max, ref ushort min)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            // No ProxiedConnect mapping and no 01 trimming here; the path is walked exactly as
            // written.
            ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            int iCnt = valueList.Count;
            string strConfig_Connection_Path = valueList[iCnt - 1];
            string[] Config_Connection_PathArray = strConfig_Connection_Path.Split(new char[] { ' ' });

            ushort resultVal = 0;
            // For a tag path, max and min keep the caller's values.
            if (!strConfig_Connection_Path.Contains("SYMBOL_ANSI"))
                ConnectionPath(edsName, Config_Connection_PathArray, Pointer.Instance, ref resultVal, ref max, ref min);

            return resultVal;
        }


        /// <summary>
        /// 取得Assembly的Key值
        /// </summary>
        public ushort GetAssemValue(string edsName, string assemKey)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            // Assembly entries hold the total size at item 2 and, from item 6 on, member pairs of
            // a size followed by a reference.
            ep.ReadStringList(edsName, @"Assembly", assemKey, ref valueList);
            int iCnt = valueList.Count;
            ushort resultVal = 0;
            string strFormatVal = valueList[2];

            // A declared size is returned as written, in decimal, with no unit conversion.
            if (strFormatVal != "")
            {
                resultVal = (ushort)Convert.ToUInt32(strFormatVal, 10);
            }
            else
            {
                // Number of member pairs. A trailing odd item is ignored, and entries of fewer
                // than eight items give no pairs and a result of 0.
                int totalBit = (iCnt - 6) / 2;
                uint BitCount = 0;
                bool isFound = false;

                for (int i = 0; i < totalBit; i++)
                {
                    // A member with a blank size takes its size from item 5 of the referenced
                    // Params entry. Any blank-size member, Param or not, also stops the later
                    // division by 8.
                    if (string.IsNullOrWhiteSpace(valueList[6 + (i * 2)]))
                    {
                        if (!string.IsNullOrWhiteSpace(valueList[6 + (i * 2) + 1]) &&
                            valueList[6 + (i * 2) + 1].Contains("Param"))
                        {
                            string nextAssemParam = valueList[6 + (i * 2) + 1];
                            List<string> nextAssemValueList = new List<string>();
                            ep.ReadStringList(edsName, @"Params", nextAssemParam, ref nextAssemValueList);
                            BitCount += Convert.ToUInt32(nextAssemValueList[5], 10);
                        }
                        isFound = true;
                    }
                    else
                    {
                        BitCount += Convert.ToUInt32(valueList[6 + (i * 2)], 10);
                    }
                }

                // Without blank-size members, the sum is divided by 8: members of 16 and 16 give
                // 4, and 12 gives 1. With one, the sum is returned as is: a lone member whose
                // Param data size is 4 gives 4.
                if (isFound)
                    resultVal = (ushort)(BitCount);
                else
                    resultVal = (ushort)(BitCount / 8);
            }
            return resultVal;
        }

        /// <summary>
        /// Reads the assembly from the owner file and resolves members that point into a module's
        /// member list.
        /// </summary>
        public ushort GetAssemValue(string edsName, string assemKey, string ownerEDSPath)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(ownerEDSPath, @"Assembly", assemKey, ref valueList);
            int iCnt = valueList.Count;
            ushort resultVal = 0;
            string strFormatVal = valueList[2];
            if (strFormatVal != "")
                resultVal = (ushort)Convert.ToUInt32(strFormatVal, 10);
            else
            {
                int totalBit = (iCnt - 6) / 2;
                uint BitCount = 0;
                for (int i = 0; i < totalBit; i++)
                {
                    // A reference containing Proxy is followed through the owner file, each hop
                    // reading item 6 of the next assembly, until item 6 no longer contains Proxy.
                    if (valueList[7 + (i * 2)].Contains("Proxy"))
                    {
                        string nextAssem = valueList[7 + (i * 2)];
                        string find = "";
                        while (true)
                        {
                            List<string> nextAssemValueList = new List<string>();
                            ep.ReadStringList(ownerEDSPath, @"Assembly", nextAssem, ref nextAssemValueList);
                            if (nextAssemValueList[6].Contains("Proxy"))
                            {
                                nextAssem = nextAssemValueList[6];
                            }
                            else
                            {
                                find = nextAssemValueList[6];
                                break;
                            }
                        }

                        // When the chain ends at a ModuleMemberList, the last Proxy name is sized
                        // in the module file by FindProxtAssem. Otherwise the member's own size
                        // counts.
                        if (find.Contains("ModuleMemberList"))
                        {
                            uint count = FindProxtAssem(edsName, nextAssem, 7 + (i * 2));
                            BitCount += count;

                        }
                        else
                            BitCount += Convert.ToUInt32(valueList[6 + (i * 2)], 10);
                    }
                    else if (valueList[7 + (i * 2)].Contains("ModuleMemberList"))
                    {
                        // A direct ModuleMemberList reference holds no Proxy text, so
                        // FindProxtAssem reads it under that same name.
                        uint count = FindProxtAssem(edsName, valueList[7 + (i * 2)], 7 + (i * 2));
                        BitCount += count;
                    }
                    else
                        BitCount += Convert.ToUInt32(valueList[6 + (i * 2)], 10);
                }
                // The sum is not divided by 8. Parts from FindProxtAssem are already divided when
                // they come from member sizes.
                resultVal = (ushort)(BitCount);
            }
            return resultVal;
        }

        /// <summary>
        /// Maps an owner-side Proxy assembly name to the module-side Proxied name and returns its
        /// size: ProxyAssem5 becomes Assem5, then ProxiedAssem5, read from edsName.
        /// </summary>
        private uint FindProxtAssem(string edsName, string proxyAssem, int posotion)
        {
            EdsParser ep = EdsParser.GetInstance();
            List<string> valueList = new List<string>();

            if (proxyAssem.Contains("Proxy"))
            {
                proxyAssem = proxyAssem.Replace("Proxy", "");
                proxyAssem = "Proxied" + proxyAssem;
            }
            ep.ReadStringList(edsName, "Assembly", proxyAssem, ref valueList);
            int iCnt = valueList.Count;
            ushort resultVal = 0;
            string strFormatVal = valueList[2];
            // Declared size as written, else the sum of member sizes divided by 8. Blank sizes get
            // no Param lookup here.
            if (strFormatVal != "")
                resultVal = (ushort)Convert.ToUInt32(strFormatVal, 10);
            else
            {
                int totalBit = (iCnt - 6) / 2;
                uint BitCount = 0;
                for (int i = 0; i < totalBit; i++)
                {
                    BitCount += Convert.ToUInt32(valueList[6 + (i * 2)], 10);
                }
                resultVal = (ushort)(BitCount / 8);
            }
            return resultVal;
        }
        /// <summary>
        /// 依據輸入的Param取得Min, Max及default值
        /// </summary>
        public void GetParamValue(string edsName, string paramKey, ref string minVal, ref string maxVal, ref int defaultVal, ref string paraName, string ownerEDSPath)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            // The Params entry is read from the owner file. Item 4 is the data type, 6 the name,
            // and 9, 10 and 11 the minimum, maximum and default, so an entry needs at least twelve
            // items.
            ep.ReadStringList(ownerEDSPath, "Params", paramKey, ref valueList);
            int iCnt = valueList.Count;

            bool isHex = false;
            string strTmpVal = "";
            string dataType = "";
            int tmpInt32Val = 0;
            // A blank data type stays empty, so CreateMinMaxValue matches no case and the caller's
            // min or max string is left as passed.
            if (!string.IsNullOrWhiteSpace(valueList[4]))
                dataType = valueList[4];

            if (valueList[9] != "")//UNIT_MIN
            {
                strTmpVal = valueList[9];
                // Hex needs a 0x prefix in any case and at least one digit. int.TryParse with
                // HexNumber reads eight digits as two's complement, so 0xFFFFFFFF gives -1. Digits
                // that do not parse fall to the decimal branch.
                isHex = strTmpVal.Length > 2 && strTmpVal.Substring(0, 2).ToLowerInvariant() == "0x" &&
                    int.TryParse(strTmpVal.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tmpInt32Val);
                if (isHex)
                    minVal = tmpInt32Val.ToString();
                else
                {
                    // A value naming a Module is resolved in the module file by FindProxyParam,
                    // which reads the same item of the matching Proxied Params entry.
                    if (valueList[9].Contains("Module")) //enum for Module
                        minVal = FindProxyParam(9, edsName, paramKey).ToString();
                    else
                        minVal = Convert.ToInt32(valueList[9], 10).ToString();
                }
            }
            else
                CreateMinMaxValue(dataType, true, ref minVal);

            // Maximum, with the same hex, Module and decimal rules as the minimum.
            if (valueList[10] != "")//UNIT_MAX
            {
                strTmpVal = valueList[10];
                isHex = strTmpVal.Length > 2 && strTmpVal.Substring(0, 2).ToLowerInvariant() == "0x" &&
                    int.TryParse(strTmpVal.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tmpInt32Val);
                if (isHex)
                    maxVal = tmpInt32Val.ToString();
                else
                {
                    if (valueList[10].Contains("Module")) //enum for Module
                        maxVal = FindProxyParam(10, edsName, paramKey).ToString();
                    else
                        maxVal = Convert.ToInt32(valueList[10], 10).ToString();
                }
            }
            else
                CreateMinMaxValue(dataType, false, ref maxVal);

            // A blank default gives 0. defaultVal is written on every path that returns, which
            // lets callers reuse one variable across calls.
            if (valueList[11] != "")//DEFAULT_VALUE
            {
                strTmpVal = valueList[11];
                isHex = strTmpVal.Length > 2 && strTmpVal.Substring(0, 2).ToLowerInvariant() == "0x" &&
                    int.TryParse(strTmpVal.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tmpInt32Val);
                if (isHex)
                    defaultVal = tmpInt32Val;
                else
                {
                    if (valueList[11].Contains("Module")) //enum for Module
                        defaultVal = FindProxyParam(11, edsName, paramKey);
                    else
                        defaultVal = Convert.ToInt32(valueList[11], 10);
                }
            }
            else
                defaultVal = 0;

            // Item 6 is the parameter name as written in the file.
            paraName = valueList[6];
        }
        /// <summary>
        /// Turns ProxyParam7 into ProxiedParam7 and reads item position of that entry from the
        /// module file as decimal. A hex or blank item throws.
        /// </summary>
        private int FindProxyParam(int position, string moduleEDSPath, string paramKey)
        {
            paramKey = paramKey.Replace("Proxy", "");
            paramKey = "Proxied" + paramKey;
            EdsParser ep = EdsParser.GetInstance();
            List<string> valueList = new List<string>();
            ep.ReadStringList(moduleEDSPath, "Params", paramKey, ref valueList);
            return Convert.ToInt32(valueList[position], 10);

        }

        /// <summary>
        /// Rebuilds the Proxied name of a key the caller already turned into ProxyConnect form, so
        /// ProxyConnect3 is read as ProxiedConnect3 from the module file.
        /// </summary>
        private string FindConnectParam(int position, string moduleEDSPath, string paramKey)
        {
            paramKey = paramKey.Replace("Proxy", "");
            paramKey = "Proxied" + paramKey;
            EdsParser ep = EdsParser.GetInstance();
            List<string> valueList = new List<string>();
            ep.ReadStringList(moduleEDSPath, "Connection Manager", paramKey, ref valueList);
            // When the size item is blank, the format item right after it is returned instead, so
            // the size callers can handle Param, Assem or numeric answers.
            if (string.IsNullOrWhiteSpace(valueList[position]))
                return valueList[position + 1];
            else
                return valueList[position];
        }

        /// <summary>
        /// 依據輸入的Param取得Min, Max及default值
        /// </summary>
        public void GetParamValue(string edsName, string paramKey, ref string minVal, ref string maxVal, ref int defaultVal, ref string paraName)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            // Same item layout as the owner overload, read from edsName, but with no Module
            // branch: a Module value goes to the decimal conversion and throws.
            ep.ReadStringList(edsName, "Params", paramKey, ref valueList);
            int iCnt = valueList.Count;

            bool isHex = false;
            string strTmpVal = "";
            string dataType = "";
            int tmpInt32Val = 0;
            if (!string.IsNullOrWhiteSpace(valueList[4]))
                dataType = valueList[4];

            if (valueList[9] != string.Empty)//UNIT_MIN
            {
                strTmpVal = valueList[9];
                // 0x7F gives 127 and 0x80000000 gives int.MinValue; text without the prefix is
                // read as decimal.
                isHex = strTmpVal.Length > 2 && strTmpVal.Substring(0, 2).ToLowerInvariant() == "0x" &&
                    int.TryParse(strTmpVal.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tmpInt32Val);
                if (isHex)
                    minVal = tmpInt32Val.ToString();
                else
                    minVal = Convert.ToInt32(valueList[9], 10).ToString();
            }
            else
                CreateMinMaxValue(dataType, true, ref minVal);

            if (valueList[10] != string.Empty)//UNIT_MAX
            {
                strTmpVal = valueList[10];
                isHex = strTmpVal.Length > 2 && strTmpVal.Substring(0, 2).ToLowerInvariant() == "0x" &&
                    int.TryParse(strTmpVal.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tmpInt32Val);
                if (isHex)
                    maxVal = tmpInt32Val.ToString();
                else
                    maxVal = Convert.ToInt32(valueList[10], 10).ToString();
            }
            else
                CreateMinMaxValue(dataType, false, ref maxVal);

            if (valueList[11] != string.Empty)//DEFAULT_VALUE
            {
                strTmpVal = valueList[11];
                isHex = strTmpVal.Length > 2 && strTmpVal.Substring(0, 2).ToLowerInvariant() == "0x" &&
                    int.TryParse(strTmpVal.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tmpInt32Val);
                if (isHex)
                    defaultVal = tmpInt32Val;
                else
                    defaultVal = Convert.ToInt32(valueList[11], 10);
            }
            else
                defaultVal = 0;

            paraName = valueList[6];
        }
        /// <summary>
        /// 依據輸入的Param取得該Param的DataSize
        /// </summary>
        private uint GetParamDataSize(string edsName, string paramKey)
        {
            uint paramDataSize = 0;

            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Params", paramKey, ref valueList);
            int iCnt = valueList.Count;

            // Item 5 in decimal. Callers multiply it by 8 for BitSize, so 2 becomes 16; a blank
            // item gives 0.
            if (valueList[5] != "")//DATA_SIZE
                paramDataSize = Convert.ToUInt32(valueList[5], 10);
            else
                paramDataSize = 0;

            return paramDataSize;
        }

        /// <summary>
        /// 從Enum中取得對應值
        /// </summary>
        public bool GetEnumValue(string edsName, string enumKey, ref Dictionary<ushort, string> enumMapping)
        {
            // Clearing first means a failed read leaves the map empty rather than holding an
            // earlier result, which matters because callers reuse one dictionary across calls.
            enumMapping.Clear();
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            // Enum entries are read from the Params section under keys such as Enum12.
            ep.ReadStringList(edsName, @"Params", enumKey, ref valueList);

            if (valueList.Count == 0)
                return false;
            else
            {
                int cnt = valueList.Count;
                // Items alternate value and text: 0,Off,1,On gives {0: Off, 1: On}. A trailing
                // unpaired item is skipped, values must be decimal, and a repeated value makes Add
                // throw ArgumentException.
                for (int i = 0; i < (cnt - 1); i += 2)
                {
                    ushort key = Convert.ToUInt16(valueList[i], 10);
                    string val = valueList[i + 1];
                    enumMapping.Add(key, val);
                }
                return true;
            }
        }

        /// <summary>
        /// 依據O2T的Format取得可修改的欄位值
        /// </summary>
        public bool GetO2T_Format(string edsName, string connectionKey, ref List<ParamInfo> formatInfo)
        {
            try
            {
                // The list is cleared up front. If a later step throws, it keeps the entries added
                // before the failure while the method returns false.
                formatInfo.Clear();
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                int iCnt = valueList.Count;
                // Items 3 and 4 are the O=>T size and format. Only the format is used, and it must
                // name an Assem entry.
                string configDataSize = valueList[3];
                string configFormat = valueList[4];

                if (configFormat == "")
                {
                    string O2T_Connection_Path = valueList[valueList.Count - 1];
                    string[] O2T_Connection_PathArray = O2T_Connection_Path.Split(new char[] { ' ' });
                    return false;
                }
                else
                {
                    // A format shorter than five characters makes Substring throw, which the catch
                    // turns into false.
                    if (configFormat.Substring(0, 5) != @"Assem")
                    {
                        return false;
                    }
                }

                valueList.Clear();
                ep.ReadStringList(edsName, @"Assembly", configFormat, ref valueList);
                iCnt = valueList.Count;
                // Member references sit at odd items from 7 on: 7, 9, 11 and so on.
                int totalParam = (iCnt - 6) / 2;
                string paramKey = "";
                for (int i = 0; i < totalParam; i++)
                {
                    paramKey = valueList[7 + (i * 2)];
                    int tmpDft = 0;
                    string tmpMin = "0";
                    string tmpMax = "0";
                    string tmpName = "";
                    GetParamValue(edsName, paramKey, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                    ParamInfo tmpParamInfo = new ParamInfo();
                    tmpParamInfo.Name = tmpName;
                    // BitSize comes from the Param's byte size times 8, not from the member size
                    // written in the assembly; CurrValue starts at the default.
                    tmpParamInfo.BitSize = GetParamDataSize(edsName, paramKey) * 8;
                    tmpParamInfo.DValue = tmpDft;
                    tmpParamInfo.Max = tmpMax;
                    tmpParamInfo.Min = tmpMin;
                    tmpParamInfo.CurrValue = tmpDft;
                    formatInfo.Add(tmpParamInfo);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 依據T2O的Format取得可修改的欄位值
        /// </summary>
        public bool GetT2O_Format(string edsName, string connectionKey, ref List<ParamInfo> formatInfo)
        {
            try
            {
                formatInfo.Clear();
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                int iCnt = valueList.Count;
                // Items 6 and 7 hold the T=>O size and format, three places after the O=>T pair.
                string configDataSize = valueList[6];
                string configFormat = valueList[7];

                if (configFormat == "")
                {
                    return false;
                }
                else
                {
                    if (configFormat.Substring(0, 5) != @"Assem")
                    {
                        return false;
                    }
                }

                valueList.Clear();
                ep.ReadStringList(edsName, @"Assembly", configFormat, ref valueList);
                iCnt = valueList.Count;
                int totalParam = (iCnt - 6) / 2;
                string paramKey = "";
                for (int i = 0; i < totalParam; i++)
                {
                    paramKey = valueList[7 + (i * 2)];
                    int tmpDft = 0;
                    string tmpMin = "0";
                    string tmpMax = "0";
                    string tmpName = "";
                    GetParamValue(edsName, paramKey, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                    ParamInfo tmpParamInfo = new ParamInfo();
                    tmpParamInfo.Name = tmpName;
                    tmpParamInfo.BitSize = GetParamDataSize(edsName, paramKey) * 8;
                    tmpParamInfo.DValue = tmpDft;
                    tmpParamInfo.Max = tmpMax;
                    tmpParamInfo.Min = tmpMin;
                    tmpParamInfo.CurrValue = tmpDft;
                    formatInfo.Add(tmpParamInfo);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public ushort GetO2T_Size(string edsName, string connectionKey, out ParamInfo paramInfo)
        {
            // paramInfo stays null unless the size comes from a Param, which lets callers tell
            // whether the length can be edited.
            paramInfo = null;
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                string strO2T_Connection_Path = valueList[valueList.Count - 1];
                int iCnt = valueList.Count;
                // Item 3 holds the size as a number or a Param key. Item 4, the format, is used
                // only when the size is blank.
                string configDataSize = valueList[3];
                string configFormat = valueList[4];
                if (configDataSize != "")
                {
                    // IsNumeric parses as double in the current culture, so 70000 passes.
                    // Convert.ToUInt16 then overflows, and the catch returns 0.
                    bool isNumeric = IsNumeric(configDataSize, NumberStyles.Integer);

                    if (isNumeric)
                    {
                        return Convert.ToUInt16(configDataSize, 10);
                    }
                    else if (configDataSize.Substring(0, 5) == "Param")
                    {
                        int tmpDft = 0;
                        string tmpMin = "0";
                        string tmpMax = "0";
                        string tmpName = "";
                        GetParamValue(edsName, configDataSize, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                        // For a Param size, the default value is the size, and the Param's name
                        // and range go into paramInfo.
                        paramInfo = new ParamInfo { Name = tmpName, Min = tmpMin, Max = tmpMax, DValue = tmpDft };//EIP Slave定義資料長度可更改
                        return (ushort)tmpDft;
                    }
                    else
                        return 0;

                }
                else if (configFormat != "")
                {
                    // A blank size with an Assem format is computed from the assembly by
                    // GetAssemValue; any other format gives 0.
                    if (configFormat.Substring(0, 5) == @"Assem")
                        return GetAssemValue(edsName, configFormat);
                    return 0;
                }
                else
                    return 0;
            }
            catch (Exception)
            {
                // Every failure, including a missing item, gives size 0.
                return 0;
            }
        }

        /// <summary>
        /// Owner-aware size with two extra cases: ProxyParam sizes read from the owner's Params,
        /// and Module sizes resolved from the module's ProxiedConnect entry.
        /// </summary>
        public ushort GetO2T_Size(string edsName, string connectionKey, string ownerEDSPath)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = @"ProxyConnect" + connectionKey;
                    ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
                }
                else
                {
                    ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                }
                string strO2T_Connection_Path = valueList[valueList.Count - 1];
                int iCnt = valueList.Count;
                string configDataSize = valueList[3];
                string configFormat = valueList[4];
                if (configDataSize != "")
                {
                    bool isNumeric = IsNumeric(configDataSize, NumberStyles.Integer);

                    if (isNumeric)
                    {
                        return Convert.ToUInt16(configDataSize, 10);
                    }
                    else if (configDataSize.Substring(0, 5) == "Param")
                    {
                        int tmpDft = 0;
                        string tmpMin = "0";
                        string tmpMax = "0";
                        string tmpName = "";
                        GetParamValue(edsName, configDataSize, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                        return (ushort)tmpDft;
                    }
                    else if (configDataSize.Contains("ProxyParam"))
                    {
                        // A ProxyParam key does not start with Param, so the prefix test above
                        // misses it and this branch reads it through the owner-aware
                        // GetParamValue.
                        int tmpDft = 0;
                        string tmpMin = "0";
                        string tmpMax = "0";
                        string tmpName = "";
                        GetParamValue(edsName, configDataSize, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName, ownerEDSPath);
                        return (ushort)tmpDft;
                    }
                    else if (configDataSize.Contains("Module"))
                    {
                        int tmpDft = 0;
                        string tmpMin = "0";
                        string tmpMax = "0";
                        string tmpName = "";

                        // FindConnectParam returns the module's size, or its format when the size
                        // is blank. The result may be a Param, an Assem or a plain number, each
                        // handled below.
                        configDataSize = FindConnectParam(3, edsName, connectionKey);
                        if (configDataSize.Contains("Param"))
                        {
                            GetParamValue(edsName, configDataSize, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                            return (ushort)tmpDft;
                        }
                        else if (configDataSize.Contains("Assem"))
                            return GetAssemValue(edsName, configDataSize);
                        else
                            return Convert.ToUInt16(configDataSize, 10);

                    }
                    else
                        return 0;

                }
                else if (configFormat != "")
                {
                    if (configFormat.Substring(0, 5) == @"Assem")
                        return GetAssemValue(edsName, configFormat);
                    return 0;
                }
                else
                    return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// T=&gt;O counterpart of the owner-aware GetO2T_Size, using items 6 and 7 and position 6
        /// for the module lookup.
        /// </summary>
        public ushort GetT2O_Size(string edsName, string connectionKey, string ownerEDSPath)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = @"ProxyConnect" + connectionKey;
                    ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
                }
                else
                {
                    ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                }
                string strO2T_Connection_Path = valueList[valueList.Count - 1];
                int iCnt = valueList.Count;
                string configDataSize = valueList[6];
                string configFormat = valueList[7];

                if (configDataSize != "")
                {
                    bool isNumeric = IsNumeric(configDataSize, NumberStyles.Integer);

                    if (isNumeric)
                    {
                        return Convert.ToUInt16(configDataSize, 10);
                    }
                    else if (configDataSize.Substring(0, 5) == "Param")
                    {
                        int tmpDft = 0;
                        string tmpMin = "0";
                        string tmpMax = "0";
                        string tmpName = "";
                        GetParamValue(edsName, configDataSize, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                        return (ushort)tmpDft;
                    }
                    else if (configDataSize.Contains("ProxyParam"))
                    {
                        int tmpDft = 0;
                        string tmpMin = "0";
                        string tmpMax = "0";
                        string tmpName = "";
                        GetParamValue(edsName, configDataSize, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName, ownerEDSPath);
                        return (ushort)tmpDft;
                    }
                    else if (configDataSize.Contains("Module"))
                    {
                        int tmpDft = 0;
                        string tmpMin = "0";
                        string tmpMax = "0";
                        string tmpName = "";

                        configDataSize = FindConnectParam(6, edsName, connectionKey);
                        if (configDataSize.Contains("Param"))
                        {
                            GetParamValue(edsName, configDataSize, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                            return (ushort)tmpDft;
                        }
                        else if (configDataSize.Contains("Assem"))
                            return GetAssemValue(edsName, configDataSize);
                        else
                            return Convert.ToUInt16(configDataSize, 10);
                    }
                    else
                        return 0;

                }
                else if (configFormat != "")
                {
                    if (configFormat.Substring(0, 5) == @"Assem")
                        return GetAssemValue(edsName, configFormat);
                    return 0;
                }
                else
                    return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// T=&gt;O counterpart of GetO2T_Size with paramInfo, reading items 6 and 7 under the same
        /// rules.
        /// </summary>
        public ushort GetT2O_Size(string edsName, string connectionKey, out ParamInfo paramInfo)
        {
            paramInfo = null;
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                string strO2T_Connection_Path = valueList[valueList.Count - 1];
                int iCnt = valueList.Count;
                string configDataSize = valueList[6];
                string configFormat = valueList[7];
                if (configDataSize != "")
                {
                    bool isNumeric = IsNumeric(configDataSize, NumberStyles.Integer);

                    if (isNumeric)
                    {
                        return Convert.ToUInt16(configDataSize, 10);
                    }
                    else if (configDataSize.Substring(0, 5) == "Param")
                    {
                        int tmpDft = 0;
                        string tmpMin = "0";
                        string tmpMax = "0";
                        string tmpName = "";
                        GetParamValue(edsName, configDataSize, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                        paramInfo = new ParamInfo { Name = tmpName, Min = tmpMin, Max = tmpMax, DValue = tmpDft };//EIP Slave定義資料長度可更改
                        return (ushort)tmpDft;
                    }
                    else
                        return 0;

                }
                else if (configFormat != "")
                {
                    if (configFormat.Substring(0, 5) == @"Assem")
                        return GetAssemValue(edsName, configFormat);
                    return 0;
                }
                else
                    return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 取得PLC及配合PLC站串的預設位址
        /// </summary>
        public bool GetPLCAdapterDefaultAddress(string edsName, string connectionKey, ref string t2oAddr, ref string o2tAddr)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            int iCnt = valueList.Count;

            // Despite their names, these locals hold items 10 and 11, the config size and config
            // format read by GetConfigSize. Only the format is used.
            string T2O_Format = valueList[10];
            string O2T_Format = valueList[11];

            if (O2T_Format != "")
            {
                // The config format must name an Assem entry; its members supply the address and
                // type parameters.
                if (O2T_Format.Substring(0, 5) == @"Assem")
                    return GetAdapterDefaultAddress(edsName, O2T_Format, connectionKey, ref t2oAddr, ref o2tAddr);
                return false;
            }
            else
                return false;
        }

        /// <summary>
        /// 取得PLC及配合PLC站串的預設位址
        /// </summary>
        private bool GetAdapterDefaultAddress(string edsName, string configFormat, string connectionKey,
                                              ref string resT2oAddr, ref string resO2tAddr)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Assembly", configFormat, ref valueList);
                int iCnt = valueList.Count;
                // Two fixed layouts are recognized by member count. Member k's reference is at
                // item 7 + 2k.
                int totalParam = (iCnt - 6) / 2;
                string inStsAddrTag = "";
                string outStsAddrTag = "";
                string t2oParamTag = "";
                string t2oTypeTag = "";
                string o2tParamTag = "";
                string o2tTypeTag = "";
                string tmpMin = "0";
                string tmpMax = "0";
                int tmpDft = 0;
                string tmpName = "";
                string t2oTypeAddr = "";
                string t2oParamAddr = "";
                string o2tTypeAddr = "";
                string o2tParamAddr = "";

                // Six members: members 0, 2, 3 and 5 feed o2tTypeTag, t2oParamTag, t2oTypeTag and
                // o2tParamTag.
                if (totalParam == 6)
                {
                    o2tTypeTag = valueList[7];
                    t2oParamTag = valueList[11];
                    t2oTypeTag = valueList[13];
                    o2tParamTag = valueList[17];
                }
                else if (totalParam == 8)
                {
                    // Eight members: 0, 2, 3, 4, 6 and 7 feed o2tTypeTag, inStsAddrTag,
                    // t2oParamTag, t2oTypeTag, outStsAddrTag and o2tParamTag. The two status tags
                    // are replaced by their defaults as text.
                    o2tTypeTag = valueList[7];
                    inStsAddrTag = valueList[11];
                    t2oParamTag = valueList[13];
                    t2oTypeTag = valueList[15];
                    outStsAddrTag = valueList[19];
                    o2tParamTag = valueList[21];
                    GetParamValue(edsName, inStsAddrTag, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                    inStsAddrTag = tmpDft.ToString();
                    GetParamValue(edsName, outStsAddrTag, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                    outStsAddrTag = tmpDft.ToString();
                }
                // tmpDft is shared by all these calls. GetParamValue writes it on every return, so
                // the value read right after a call belongs to that call.
                GetParamValue(edsName, t2oParamTag, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName); t2oParamAddr = tmpDft.ToString();
                GetParamValue(edsName, o2tParamTag, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName); o2tParamAddr = tmpDft.ToString();
                GetParamValue(edsName, o2tTypeTag, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName); ushort selectO2T_DataType = (ushort)tmpDft;
                GetParamValue(edsName, t2oTypeTag, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName); ushort selectT2O_DataType = (ushort)tmpDft;

                // The member 0 value is passed as the input-type value, so it is looked up in
                // member 0's enum and its text lands in t2oTypeAddr. The member 3 or 4 value gives
                // o2tTypeAddr the same way.
                if (!GetConfigData_ValueToMasterDevType(edsName, connectionKey, ref t2oTypeAddr, ref o2tTypeAddr, selectO2T_DataType, selectT2O_DataType))
                {
                    return false;
                }

                //算出T2O_STSRT_ADDR, O2T_STSRT_ADDR
                if (totalParam == 6)
                {
                    // The address is the type text followed by the decimal default: type D with
                    // default 100 gives D100.
                    resT2oAddr = t2oTypeAddr + t2oParamAddr;
                    resO2tAddr = o2tTypeAddr + o2tParamAddr;
                }
                else if (totalParam == 8)
                {
                    // With status offsets, the offset is added first: D with 100 and an offset of
                    // 20 gives D120. A non-decimal offset throws and the catch returns false.
                    resT2oAddr = t2oTypeAddr + Convert.ToString(Convert.ToInt32(t2oParamAddr) + Convert.ToInt32(inStsAddrTag));
                    resO2tAddr = o2tTypeAddr + Convert.ToString(Convert.ToInt32(o2tParamAddr) + Convert.ToInt32(outStsAddrTag));
                }
                else
                {
                    resT2oAddr = t2oTypeAddr + @"0";
                    resO2tAddr = o2tTypeAddr + @"0";
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private ushort GetO2AdapterDefaultAddress(string edsName, string configFormat)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Assembly", configFormat, ref valueList);
            int iCnt = valueList.Count;
            // Item 15 is the reference of member 4. Its Param default is returned, cut to the low
            // 16 bits by the cast.
            string NodeAddress = valueList[15];
            string tmpMin = "0";
            string tmpMax = "0";
            int tmpDft = 0;
            string tmpName = "";
            GetParamValue(edsName, NodeAddress, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
            return (ushort)tmpDft;
        }

        /// <summary>
        /// 取得設備建議RPI
        /// </summary>
        public bool GetRPI(string edsName, string connectionKey, ref uint defRpi, ref string min, ref string max)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                int iCnt = valueList.Count;
                // Item 2 holds the RPI as a plain number or a Param key.
                string configData = valueList[2];

                if (!string.IsNullOrWhiteSpace(configData))
                {
                    bool isNumeric = IsNumeric(configData, NumberStyles.Integer);

                    if (isNumeric)
                    {
                        // A plain number keeps the fixed range 1000 to 10000000.
                        defRpi = (uint)Convert.ToInt32(configData);
                        min = "1000"; max = "10000000";
                        return true;
                    }
                    else if (configData.Substring(0, 5) == @"Param")
                    {
                        string tmpMin = "0";
                        int tmpDft = 0;
                        string tmpMax = "0";
                        string tmpName = "";
                        // A Param supplies its own default, minimum and maximum.
                        GetParamValue(edsName, configData, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                        min = tmpMin; max = tmpMax;
                        defRpi = (uint)tmpDft;
                        return true;
                    }

                    // Any other text is rejected with zeros and false.
                    defRpi = 0;
                    min = "0"; max = "0";
                    return false;
                }

                // A blank item falls back to 20000 with the fixed range and still returns true.
                defRpi = 20000;
                min = "1000"; max = "10000000";
                return true;
            }
            catch (Exception)
            {
                // An exception gives the same defaults and true, so a missing entry cannot be told
                // from a blank one.
                defRpi = 20000;
                min = "1000"; max = "10000000";
                return true;
            }
        }

        public bool GetRPI(string edsName, string connectionKey, ref uint defRpi, ref string min, ref string max, string ownerEDSPath)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = @"ProxyConnect" + connectionKey;
                    ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
                }
                else
                    ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                int iCnt = valueList.Count;
                string configData = valueList[2];

                if (!string.IsNullOrWhiteSpace(configData))
                {
                    // A Module value means the RPI is defined in the module file. The key is
                    // turned back into ProxiedConnect form and that entry is read from edsName
                    // before item 2 is taken.
                    if (configData.Contains("Module"))
                    {
                        // ProxyConnect3 becomes 3, then ProxiedConnect3.
                        connectionKey = connectionKey.Replace("ProxyConnect", "");
                        connectionKey = @"ProxiedConnect" + connectionKey;

                        ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                        configData = valueList[2];

                        // A blank module value gives the 20000 defaults.
                        if (string.IsNullOrWhiteSpace(configData))
                        {
                            defRpi = 20000;
                            min = "1000"; max = "10000000";
                            return true;
                        }

                        // A Param from the module entry is looked up in the module file; values
                        // from the owner entry are looked up in the owner file.
                        return GetRPIValue(edsName, configData, ref defRpi, ref min, ref max);
                    }
                    else
                        return GetRPIValue(ownerEDSPath, configData, ref defRpi, ref min, ref max);


                }
                else
                {
                    defRpi = 20000;
                    min = "1000"; max = "10000000";
                    return true;
                }
            }
            catch (Exception)
            {
                defRpi = 20000;
                min = "1000"; max = "10000000";
                return true;
            }
        }

        /// <summary>
        /// Shared tail of the owner-aware GetRPI: a number, a Param key, or rejection, with the
        /// same results as the plain GetRPI.
        /// </summary>
        private bool GetRPIValue(string edsName, string strRpi, ref uint defRpi, ref string min, ref string max)
        {
            bool isNumeric = IsNumeric(strRpi, NumberStyles.Integer);

            if (isNumeric)
            {
                defRpi = (uint)Convert.ToInt32(strRpi);
                min = "1000"; max = "10000000";
                return true;
            }
            else
            {
                // A non-numeric value shorter than five characters makes Substring throw, and
                // GetRPI's catch then returns the 20000 defaults.
                if (strRpi.Substring(0, 5) == @"Param")
                {
                    string tmpMin = "0";
                    int tmpDft = 0;
                    string tmpMax = "0";
                    string tmpName = "";
                    GetParamValue(edsName, strRpi, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                    min = tmpMin; max = tmpMax;
                    defRpi = (uint)tmpDft;
                    return true;
                }
                else
                {
                    defRpi = 0;
                    min = "0"; max = "0";
                    return false;
                }
            }
        }
        /// <summary>
        /// 取得設備建議Quantity
        /// </summary>
        public ushort GetConfigQuan(string edsName, string connectionKey, bool isT2O)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                int iCnt = valueList.Count;
                string configData = valueList[10];
                string configFormat = valueList[11];

                // Only an Assem config format gives a quantity; a blank or other format gives 0.
                if (configFormat != "")
                {
                    if (configFormat.Substring(0, 5) == @"Assem")
                    {
                        // The T=>O quantity comes from member 1 of the config assembly, the O=>T
                        // quantity from member 4.
                        if (isT2O)
                            return GetT2OQuan(edsName, configFormat);
                        else
                            return GetO2TQuan(edsName, configFormat);
                    }
                    else
                        return 0;
                }
                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        private ushort GetT2OQuan(string edsName, string configFormat)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Assembly", configFormat, ref valueList);
            int iCnt = valueList.Count;
            // Item 9 is the reference of member 1; its Param default is the quantity.
            string NodeAddress = valueList[9];
            string tmpMin = "0";
            string tmpMax = "0";
            int tmpDft = 0;
            string tmpName = "";
            GetParamValue(edsName, NodeAddress, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
            return (ushort)tmpDft;
        }
        private ushort GetO2TQuan(string edsName, string configFormat)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Assembly", configFormat, ref valueList);
            int iCnt = valueList.Count;
            // Item 15 is the reference of member 4, the same member GetO2AdapterDefaultAddress
            // reads.
            string NodeAddress = valueList[15];
            string tmpMin = "0";
            string tmpMax = "0";
            int tmpDft = 0;
            string tmpName = "";
            GetParamValue(edsName, NodeAddress, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
            return (ushort)tmpDft;
        }

        /// <summary>
        /// 取得設備建議Size
        /// </summary>
        public ushort GetConfigSize(string edsName, string connectionKey)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                int iCnt = valueList.Count;
                // Items 10 and 11, config size and format, follow the same rules as the O=>T size
                // in GetO2T_Size.
                string configDataSize = valueList[10];
                string configFormat = valueList[11];

                if (configDataSize != "")
                {
                    bool isNumeric = IsNumeric(configDataSize, NumberStyles.Integer);

                    if (isNumeric)
                    {
                        return Convert.ToUInt16(configDataSize, 10);
                    }
                    else if (configDataSize.Substring(0, 5) == "Param")
                    {
                        int tmpDft = 0;
                        string tmpMin = "0";
                        string tmpMax = "0";
                        string tmpName = "";
                        GetParamValue(edsName, configDataSize, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                        return (ushort)tmpDft;
                    }
                    else
                        return 0;
                }
                else if (configFormat != "")
                {
                    if (configFormat.Substring(0, 5) == @"Assem")
                        return GetAssemValue(edsName, configFormat);
                    return 0;
                }
                else
                    return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Owner-aware config size. The size item is handled as in the plain overload; only the
        /// format branch gains proxy cases.
        /// </summary>
        public ushort GetConfigSize(string edsName, string connectionKey, string ownerEDSPath)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = @"ProxyConnect" + connectionKey;
                    ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
                }
                else
                {
                    ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                }

                int iCnt = valueList.Count;
                string configDataSize = valueList[10];
                string configFormat = valueList[11];

                if (configDataSize != "")
                {
                    bool isNumeric = IsNumeric(configDataSize, NumberStyles.Integer);

                    if (isNumeric)
                    {
                        return Convert.ToUInt16(configDataSize, 10);
                    }
                    else if (configDataSize.Substring(0, 5) == "Param")
                    {
                        int tmpDft = 0;
                        string tmpMin = "0";
                        string tmpMax = "0";
                        string tmpName = "";
                        GetParamValue(edsName, configDataSize, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                        return (ushort)tmpDft;
                    }
                    else
                        return 0;
                }
                else if (configFormat != "")
                {
                    // Format branches are tried in order: an Assem prefix in edsName, a Proxy
                    // assembly through the owner-aware GetAssemValue, then a Module reference
                    // resolved from the module's ProxiedConnect entry.
                    if (configFormat.Substring(0, 5) == @"Assem")
                    {
                        return GetAssemValue(edsName, configFormat);
                    }
                    else if (configFormat.Contains("Proxy"))
                    {
                        return GetAssemValue(edsName, configFormat, ownerEDSPath);
                    }
                    else if (configFormat.Contains("Module"))
                    {
                        // ProxyConnect3 becomes ProxiedConnect3. Item 11 of that entry names the
                        // assembly in the module file.
                        connectionKey = connectionKey.Replace("ProxyConnect", "");
                        connectionKey = @"ProxiedConnect" + connectionKey;

                        ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                        configFormat = valueList[11];

                        return GetAssemValue(edsName, configFormat);
                    }

                    else
                        return 0;
                }
                else
                    return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// NumberStyles.Integer allows surrounding spaces and a sign, so -5 counts as numeric while
        /// 0x10 and 1.5 do not. The current culture decides the sign symbols.
        /// </summary>
        public bool IsNumeric(string val, System.Globalization.NumberStyles NumberStyle)
        {
            double result;
            return double.TryParse(val, NumberStyle, System.Globalization.CultureInfo.CurrentCulture, out result);
        }

        /// <summary>
        /// 取得設備所有InParams
        /// </summary>
        public bool GetAllInParams(string edsName, ref Dictionary<string, ParamInfo> allInParams)
        {
            EdsParser ep = EdsParser.GetInstance();
            List<string> allParamsKeyList = new List<string>();
            allParamsKeyList.Clear();
            // All keys of the Params section are read, then reduced to those beginning with Param.
            // Enum entries share the section and are dropped here.
            ep.ReadSection(edsName, @"Params", ref allParamsKeyList);
            allParamsKeyList.RemoveAll(StartsWithNonParam);

            foreach (var item in allParamsKeyList)
            {
                ushort strDescriptor = 0;
                // A parameter with no descriptor aborts the walk with false. Entries already added
                // stay in the dictionary.
                if (GetParamDescriptor(edsName, item, ref strDescriptor))
                {
                    // Only parameters whose descriptor is 0 are listed.
                    if (strDescriptor == 0)
                    {
                        string tmpMin = "0";
                        string tmpMax = "0";
                        int tmpDft = 0;
                        string tmpName = "";
                        GetParamValue(edsName, item, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                        // Param12 pairs with Enum12: the text after the five-letter prefix is
                        // kept.
                        string enumKey = "Enum" + item.Substring(5, item.Length - 5);
                        Dictionary<ushort, string> enumeMap = new Dictionary<ushort, string>();
                        // An existing Enum entry makes the parameter a combo holding its
                        // value-to-text pairs; otherwise it gets an empty map.
                        bool isCombo = GetEnumValue(edsName, enumKey, ref enumeMap);
                        ParamInfo tmpParamInfo = new ParamInfo();
                        tmpParamInfo.Name = tmpName;
                        tmpParamInfo.BitSize = GetParamDataSize(edsName, item) * 8;
                        tmpParamInfo.DValue = tmpDft;
                        tmpParamInfo.Max = tmpMax;
                        tmpParamInfo.Min = tmpMin;
                        tmpParamInfo.CurrValue = tmpDft;

                        if (!isCombo)
                        {
                            tmpParamInfo.IsCombo = false;
                            tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                            tmpParamInfo.ValueArray.Clear();
                        }
                        else
                        {
                            tmpParamInfo.IsCombo = true;
                            tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                            tmpParamInfo.ValueArray.Clear();
                            foreach (var enumKVPair in enumeMap)
                            {
                                tmpParamInfo.ValueArray.Add(enumKVPair.Key, enumKVPair.Value);
                            }
                        }
                        // Add throws when the key is already present, for example if the same
                        // dictionary is filled twice.
                        allInParams.Add(item, tmpParamInfo);
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 取得設備所有OutParams
        /// </summary>
        public bool GetAllOutParams(string edsName, ref Dictionary<string, ParamInfo> allOutParams)
        {
            EdsParser ep = EdsParser.GetInstance();
            List<string> allParamsKeyList = new List<string>();
            allParamsKeyList.Clear();
            // Same selection and construction as GetAllInParams, so both methods produce the same
            // entries for a given file.
            ep.ReadSection(edsName, @"Params", ref allParamsKeyList);
            allParamsKeyList.RemoveAll(StartsWithNonParam);

            foreach (var item in allParamsKeyList)
            {
                ushort strDescriptor = 0;
                if (GetParamDescriptor(edsName, item, ref strDescriptor))
                {
                    if (strDescriptor == 0)
                    {
                        string tmpMin = "0";
                        string tmpMax = "0";
                        int tmpDft = 0;
                        string tmpName = "";
                        GetParamValue(edsName, item, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                        string enumKey = "Enum" + item.Substring(5, item.Length - 5);
                        Dictionary<ushort, string> enumeMap = new Dictionary<ushort, string>();
                        bool isCombo = GetEnumValue(edsName, enumKey, ref enumeMap);
                        ParamInfo tmpParamInfo = new ParamInfo();
                        tmpParamInfo.Name = tmpName;
                        tmpParamInfo.BitSize = GetParamDataSize(edsName, item) * 8;
                        tmpParamInfo.DValue = tmpDft;
                        tmpParamInfo.Max = tmpMax;
                        tmpParamInfo.Min = tmpMin;
                        tmpParamInfo.CurrValue = tmpDft;

                        if (!isCombo)
                        {
                            tmpParamInfo.IsCombo = false;
                            tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                            tmpParamInfo.ValueArray.Clear();
                        }
                        else
                        {
                            tmpParamInfo.IsCombo = true;
                            tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                            tmpParamInfo.ValueArray.Clear();
                            foreach (var enumKVPair in enumeMap)
                            {
                                tmpParamInfo.ValueArray.Add(enumKVPair.Key, enumKVPair.Value);
                            }
                        }
                        allOutParams.Add(item, tmpParamInfo);
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True for keys that do not begin with Param, such as Enum12, so RemoveAll discards them.
        /// </summary>
        public static bool StartsWithNonParam(string s)
        {
            return !s.StartsWith("Param");
        }

        /// <summary>
        /// 取得Parameter Descriptor
        /// </summary>
        public bool GetParamDescriptor(string edsName, string paramKey, ref ushort descriptor)
        {
            // Reset first, so a false result comes with 0.
            descriptor = 0;
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Params", paramKey, ref valueList);
            int iCnt = valueList.Count;
            string configData = valueList[3];//Descriptor

            if (configData != "")
            {
                // The first two characters are dropped as a 0x prefix and the rest is read as hex.
                // 0x0010 gives 16, the bit GetConnectionDefaultParams treats as read-only.
                descriptor = Convert.ToUInt16(configData.Substring(2, configData.Length - 2), 16);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 取得輸入輸出的ParamName
        /// </summary>
        /// <returns></returns>
        public string GetParaName(string edsName, string paramKey)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Params", paramKey, ref valueList);
            int iCnt = valueList.Count;
            // Item 6 of the Params entry, the same item GetParamValue returns as paraName.
            string parName = valueList[6];
            return parName;
        }

        /// <summary>
        /// 取得Connection參數定義
        /// </summary>
        public bool GetConnectionDefaultParams(string edsName, ref List<ParamSet> paramSets, string connectionKey)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                string o2tConfigData = "";
                string o2tConfigFormat = "";

                // The caller's list is replaced before parsing, so on false it holds the sets
                // built up to the failure.
                paramSets = new List<ParamSet>();
                // Items 10 and 11 are the config size and config format. The format must name an
                // Assem entry.
                o2tConfigData = valueList[10];
                o2tConfigFormat = valueList[11];

                if (o2tConfigFormat == "")
                {

                    return false;
                }
                else
                {
                    if (o2tConfigFormat.Substring(0, 5) == @"Assem")
                    {
                        string o2tAssem = o2tConfigFormat;
                        List<string> o2tValueList = new List<string>();
                        ep.ReadStringList(edsName, @"Assembly", o2tAssem, ref o2tValueList);
                        int o2tICnt = o2tValueList.Count;
                        // Each member pair has its size at item 6 + 2i and its reference at 7 +
                        // 2i.
                        int o2tTotalParam = (o2tICnt - 6) / 2;
                        string o2tParamKey = "";
                        for (int i = 0; i < o2tTotalParam; i++)
                        {
                            o2tParamKey = o2tValueList[7 + (i * 2)];
                            string o2tAssemInst = o2tValueList[6 + (i * 2)];
                            // A Param member becomes a set of its own holding one ParamInfo.
                            if (o2tParamKey.Substring(0, 5) == @"Param")
                            {
                                string tmpMin = "0";
                                string tmpMax = "0";
                                int tmpDft = 0;
                                string tmpName = "";
                                GetParamValue(edsName, o2tParamKey, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                                string enumKey = "Enum" + o2tParamKey.Substring(5, o2tParamKey.Length - 5);
                                Dictionary<ushort, string> enumeMap = new Dictionary<ushort, string>();
                                bool isCombo = GetEnumValue(edsName, enumKey, ref enumeMap);
                                ParamInfo tmpParamInfo = new ParamInfo();
                                tmpParamInfo.Name = tmpName;
                                // BitSize is the member size written in the assembly, not the
                                // Param byte size times 8 as in GetAllInParams.
                                tmpParamInfo.BitSize = Convert.ToUInt32(o2tAssemInst);
                                tmpParamInfo.DValue = tmpDft;
                                tmpParamInfo.Max = tmpMax;
                                tmpParamInfo.Min = tmpMin;
                                tmpParamInfo.CurrValue = tmpDft;
                                ushort descriptor = 0;
                                if (GetParamDescriptor(edsName, o2tParamKey, ref descriptor))
                                {
                                    // Descriptor bit 0x0010 marks the value as not user editable:
                                    // 0x0011 gives ReadOnly, 0x0001 does not.
                                    ushort Not_User_Editable = (ushort)(descriptor & 0x0010);
                                    if (Not_User_Editable == 0x0010)
                                        tmpParamInfo.ReadOnly = true;
                                    else
                                        tmpParamInfo.ReadOnly = false;
                                }
                                else
                                    return false;

                                if (!isCombo)
                                {
                                    tmpParamInfo.IsCombo = false;
                                    tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                    tmpParamInfo.ValueArray.Clear();
                                }
                                else
                                {
                                    tmpParamInfo.IsCombo = true;
                                    tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                    tmpParamInfo.ValueArray.Clear();
                                    foreach (var enumKVPair in enumeMap)
                                    {
                                        tmpParamInfo.ValueArray.Add(enumKVPair.Key, enumKVPair.Value);
                                    }
                                }

                                ParamSet curParamSet = new ParamSet();
                                curParamSet.Params = new List<ParamInfo>();
                                curParamSet.Params.Add(tmpParamInfo);
                                curParamSet.AssembName = "";
                                paramSets.Add(curParamSet);
                            }
                            else if (o2tParamKey.Substring(0, 5) == @"Assem")
                            {
                                // A nested Assem member becomes one set grouping all its Param
                                // members. A non-Param entry inside it fails the whole call.
                                List<string> o2tValueList_assem = new List<string>();
                                ep.ReadStringList(edsName, @"Assembly", o2tParamKey, ref o2tValueList_assem);
                                int iCnt_assem = o2tValueList_assem.Count;
                                int TotalParam_assem = (iCnt_assem - 6) / 2;

                                ParamSet curParamSet = new ParamSet();
                                curParamSet.Params = new List<ParamInfo>();
                                curParamSet.AssembName = "";

                                for (int j = 0; j < TotalParam_assem; j++)
                                {
                                    string o2tParamKey_assem = o2tValueList_assem[7 + (j * 2)];
                                    string o2tAssemInst_assem = o2tValueList_assem[6 + (j * 2)];

                                    if (o2tParamKey_assem.Substring(0, 5) == @"Param")
                                    {
                                        string tmpMin = "0";
                                        string tmpMax = "0";
                                        int tmpDft = 0;
                                        string tmpName = "";
                                        GetParamValue(edsName, o2tParamKey_assem, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                                        string enumKey = "Enum" + o2tParamKey_assem.Substring(5, o2tParamKey_assem.Length - 5);
                                        Dictionary<ushort, string> enumeMap = new Dictionary<ushort, string>();
                                        bool isCombo = GetEnumValue(edsName, enumKey, ref enumeMap);
                                        ParamInfo tmpParamInfo = new ParamInfo();
                                        tmpParamInfo.Name = tmpName;
                                        tmpParamInfo.BitSize = Convert.ToUInt32(o2tAssemInst_assem);
                                        tmpParamInfo.DValue = tmpDft;
                                        tmpParamInfo.Max = tmpMax;
                                        tmpParamInfo.Min = tmpMin;
                                        tmpParamInfo.CurrValue = tmpDft;
                                        ushort descriptor = 0;
                                        if (GetParamDescriptor(edsName, o2tParamKey_assem, ref descriptor))
                                        {
                                            ushort Not_User_Editable = (ushort)(descriptor & 0x0010);
                                            if (Not_User_Editable == 0x0010)
                                                tmpParamInfo.ReadOnly = true;
                                            else
                                                tmpParamInfo.ReadOnly = false;
                                        }
                                        else
                                            return false;

                                        if (!isCombo)
                                        {
                                            tmpParamInfo.IsCombo = false;
                                            tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                            tmpParamInfo.ValueArray.Clear();
                                        }
                                        else
                                        {
                                            tmpParamInfo.IsCombo = true;
                                            tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                            tmpParamInfo.ValueArray.Clear();
                                            foreach (var enumKVPair in enumeMap)
                                            {
                                                tmpParamInfo.ValueArray.Add(enumKVPair.Key, enumKVPair.Value);
                                            }
                                        }
                                        curParamSet.Params.Add(tmpParamInfo);
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                paramSets.Add(curParamSet);
                            }
                            else
                            {
                                // Any other reference ends with false, and a reference shorter
                                // than five characters throws into the catch with the same result.
                                return false;
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }

                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Owner-aware build of config parameter sets. A ProxiedConnect entry is read from the
        /// owner file, and a Proxy config format is resolved through the owner's assembly chain
        /// into the module's member list.
        /// </summary>
        public bool GetConnectionDefaultParams(string edsName, ref List<ParamSet> paramSets, string connectionKey, string ownerEDSPath)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = @"ProxyConnect" + connectionKey;
                    ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
                }
                else
                {
                    ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                }

                string o2tConfigData = "";
                string o2tConfigFormat = "";

                paramSets = new List<ParamSet>();
                o2tConfigData = valueList[10];
                o2tConfigFormat = valueList[11];

                if (o2tConfigFormat == "")
                {
                    return false;
                }
                else
                {
                    if (o2tConfigFormat.Substring(0, 5) == @"Assem")
                    {
                        string o2tAssem = o2tConfigFormat;
                        List<string> o2tValueList = new List<string>();
                        ep.ReadStringList(edsName, @"Assembly", o2tAssem, ref o2tValueList);
                        int o2tICnt = o2tValueList.Count;
                        int o2tTotalParam = (o2tICnt - 6) / 2;
                        string o2tParamKey = "";
                        for (int i = 0; i < o2tTotalParam; i++)
                        {
                            o2tParamKey = o2tValueList[7 + (i * 2)];
                            string o2tAssemInst = o2tValueList[6 + (i * 2)];
                            // Contains replaces the prefix test here, and members matching neither
                            // Param nor Assem are skipped instead of failing the call.
                            if (o2tParamKey.Contains("Param"))
                            {
                                string tmpMin = "0";
                                string tmpMax = "0";
                                int tmpDft = 0;
                                string tmpName = "";
                                GetParamValue(edsName, o2tParamKey, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                                string enumKey = "Enum" + o2tParamKey.Substring(5, o2tParamKey.Length - 5);
                                Dictionary<ushort, string> enumeMap = new Dictionary<ushort, string>();
                                bool isCombo = GetEnumValue(edsName, enumKey, ref enumeMap);
                                ParamInfo tmpParamInfo = new ParamInfo();
                                tmpParamInfo.Name = tmpName;
                                tmpParamInfo.BitSize = Convert.ToUInt32(o2tAssemInst);
                                tmpParamInfo.DValue = tmpDft;
                                tmpParamInfo.Max = tmpMax;
                                tmpParamInfo.Min = tmpMin;
                                tmpParamInfo.CurrValue = tmpDft;
                                ushort descriptor = 0;
                                if (GetParamDescriptor(edsName, o2tParamKey, ref descriptor))
                                {
                                    ushort Not_User_Editable = (ushort)(descriptor & 0x0010);
                                    if (Not_User_Editable == 0x0010)
                                        tmpParamInfo.ReadOnly = true;
                                    else
                                        tmpParamInfo.ReadOnly = false;
                                }
                                else
                                    return false;

                                if (!isCombo)
                                {
                                    tmpParamInfo.IsCombo = false;
                                    tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                    tmpParamInfo.ValueArray.Clear();
                                }
                                else
                                {
                                    tmpParamInfo.IsCombo = true;
                                    tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                    tmpParamInfo.ValueArray.Clear();
                                    foreach (var enumKVPair in enumeMap)
                                    {
                                        tmpParamInfo.ValueArray.Add(enumKVPair.Key, enumKVPair.Value);
                                    }
                                }

                                ParamSet curParamSet = new ParamSet();
                                curParamSet.Params = new List<ParamInfo>();
                                curParamSet.Params.Add(tmpParamInfo);
                                curParamSet.AssembName = "";
                                paramSets.Add(curParamSet);
                            }
                            else if (o2tParamKey.Substring(0, 5) == @"Assem")
                            {
                                List<string> o2tValueList_assem = new List<string>();
                                ep.ReadStringList(edsName, @"Assembly", o2tParamKey, ref o2tValueList_assem);
                                int iCnt_assem = o2tValueList_assem.Count;
                                int TotalParam_assem = (iCnt_assem - 6) / 2;

                                ParamSet curParamSet = new ParamSet();
                                curParamSet.Params = new List<ParamInfo>();
                                curParamSet.AssembName = "";

                                for (int j = 0; j < TotalParam_assem; j++)
                                {
                                    string o2tParamKey_assem = o2tValueList_assem[7 + (j * 2)];
                                    string o2tAssemInst_assem = o2tValueList_assem[6 + (j * 2)];

                                    if (o2tParamKey_assem.Contains("Param"))
                                    {
                                        string tmpMin = "0";
                                        string tmpMax = "0";
                                        int tmpDft = 0;
                                        string tmpName = "";
                                        GetParamValue(edsName, o2tParamKey_assem, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                                        string enumKey = "Enum" + o2tParamKey_assem.Substring(5, o2tParamKey_assem.Length - 5);
                                        Dictionary<ushort, string> enumeMap = new Dictionary<ushort, string>();
                                        bool isCombo = GetEnumValue(edsName, enumKey, ref enumeMap);
                                        ParamInfo tmpParamInfo = new ParamInfo();
                                        tmpParamInfo.Name = tmpName;
                                        tmpParamInfo.BitSize = Convert.ToUInt32(o2tAssemInst_assem);
                                        tmpParamInfo.DValue = tmpDft;
                                        tmpParamInfo.Max = tmpMax;
                                        tmpParamInfo.Min = tmpMin;
                                        tmpParamInfo.CurrValue = tmpDft;
                                        ushort descriptor = 0;
                                        if (GetParamDescriptor(edsName, o2tParamKey_assem, ref descriptor))
                                        {
                                            ushort Not_User_Editable = (ushort)(descriptor & 0x0010);
                                            if (Not_User_Editable == 0x0010)
                                                tmpParamInfo.ReadOnly = true;
                                            else
                                                tmpParamInfo.ReadOnly = false;
                                        }
                                        else
                                            return false;

                                        if (!isCombo)
                                        {
                                            tmpParamInfo.IsCombo = false;
                                            tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                            tmpParamInfo.ValueArray.Clear();
                                        }
                                        else
                                        {
                                            tmpParamInfo.IsCombo = true;
                                            tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                            tmpParamInfo.ValueArray.Clear();
                                            foreach (var enumKVPair in enumeMap)
                                            {
                                                tmpParamInfo.ValueArray.Add(enumKVPair.Key, enumKVPair.Value);
                                            }
                                        }
                                        curParamSet.Params.Add(tmpParamInfo);
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                paramSets.Add(curParamSet);
                            }
                        }
                    }
                    else if (o2tConfigFormat.Contains("Proxy"))
                    {
                        // A Proxy config format is an assembly in the owner file; its members are
                        // walked there.
                        string o2tAssem = o2tConfigFormat;
                        List<string> o2tValueList = new List<string>();
                        ep.ReadStringList(ownerEDSPath, @"Assembly", o2tAssem, ref o2tValueList);
                        int o2tICnt = o2tValueList.Count;
                        int o2tTotalParam = (o2tICnt - 6) / 2;
                        for (int i = 0; i < o2tTotalParam; i++)
                        {
                            // Proxy members are followed through the owner file by item 6 until
                            // that item no longer names a Proxy assembly.
                            if (o2tValueList[7 + (i * 2)].Contains("Proxy"))
                            {
                                string nextAssem = o2tValueList[7 + (i * 2)];
                                string find = "";
                                while (true)
                                {
                                    List<string> nextAssemValueList = new List<string>();
                                    ep.ReadStringList(ownerEDSPath, @"Assembly", nextAssem, ref nextAssemValueList);
                                    if (nextAssemValueList[6].Contains("Proxy"))
                                    {
                                        nextAssem = nextAssemValueList[6];
                                    }
                                    else
                                    {
                                        find = nextAssemValueList[6];
                                        break;
                                    }
                                }

                                // A chain ending at ModuleMemberList switches to the module file.
                                // The last Proxy name is mapped to its Proxied name, ProxyAssem5
                                // to ProxiedAssem5, and that assembly's members are read from
                                // edsName.
                                if (find.Contains("ModuleMemberList"))
                                {
                                    ep = EdsParser.GetInstance();
                                    List<string> memberValueList = new List<string>();
                                    if (nextAssem.Contains("Proxy"))
                                    {
                                        nextAssem = nextAssem.Replace("Proxy", "");
                                        nextAssem = "Proxied" + nextAssem;
                                    }
                                    ep.ReadStringList(edsName, "Assembly", nextAssem, ref memberValueList);
                                    int iCnt = memberValueList.Count;
                                    int totalParam = (iCnt - 6) / 2;
                                    string paramKey = "";
                                    for (int k = 0; k < totalParam; k++)
                                    {
                                        paramKey = memberValueList[7 + (k * 2)];
                                        string assemInst = memberValueList[6 + (k * 2)];
                                        if (paramKey.Contains("Param"))
                                        {
                                            string tmpMin = "0";
                                            string tmpMax = "0";
                                            int tmpDft = 0;
                                            string tmpName = "";
                                            GetParamValue(edsName, paramKey, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                                            string enumKey = "Enum" + paramKey.Substring(5, paramKey.Length - 5);
                                            Dictionary<ushort, string> enumeMap = new Dictionary<ushort, string>();
                                            bool isCombo = GetEnumValue(edsName, enumKey, ref enumeMap);
                                            ParamInfo tmpParamInfo = new ParamInfo();
                                            tmpParamInfo.Name = tmpName;
                                            tmpParamInfo.BitSize = Convert.ToUInt32(assemInst);
                                            tmpParamInfo.DValue = tmpDft;
                                            tmpParamInfo.Max = tmpMax;
                                            tmpParamInfo.Min = tmpMin;
                                            tmpParamInfo.CurrValue = tmpDft;
                                            ushort descriptor = 0;
                                            if (GetParamDescriptor(edsName, paramKey, ref descriptor))
                                            {
                                                ushort Not_User_Editable = (ushort)(descriptor & 0x0010);
                                                if (Not_User_Editable == 0x0010)
                                                    tmpParamInfo.ReadOnly = true;
                                                else
                                                    tmpParamInfo.ReadOnly = false;
                                            }
                                            else
                                                return false;

                                            if (!isCombo)
                                            {
                                                tmpParamInfo.IsCombo = false;
                                                tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                                tmpParamInfo.ValueArray.Clear();
                                            }
                                            else
                                            {
                                                tmpParamInfo.IsCombo = true;
                                                tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                                tmpParamInfo.ValueArray.Clear();
                                                foreach (var enumKVPair in enumeMap)
                                                {
                                                    tmpParamInfo.ValueArray.Add(enumKVPair.Key, enumKVPair.Value);
                                                }
                                            }

                                            ParamSet curParamSet = new ParamSet();
                                            curParamSet.Params = new List<ParamInfo>();
                                            curParamSet.Params.Add(tmpParamInfo);
                                            curParamSet.AssembName = "";
                                            paramSets.Add(curParamSet);
                                        }
                                        else if (paramKey.Contains("Assem"))
                                        {
                                            List<string> o2tValueList_assem = new List<string>();
                                            ep.ReadStringList(edsName, @"Assembly", paramKey, ref o2tValueList_assem);
                                            int iCnt_assem = o2tValueList_assem.Count;
                                            int TotalParam_assem = (iCnt_assem - 6) / 2;

                                            ParamSet curParamSet = new ParamSet();
                                            curParamSet.Params = new List<ParamInfo>();
                                            curParamSet.AssembName = "";

                                            for (int j = 0; j < TotalParam_assem; j++)
                                            {
                                                string o2tParamKey_assem = o2tValueList_assem[7 + (j * 2)];
                                                string o2tAssemInst_assem = o2tValueList_assem[6 + (j * 2)];

                                                if (o2tParamKey_assem.Substring(0, 5) == @"Param")
                                                {
                                                    string tmpMin = "0";
                                                    string tmpMax = "0";
                                                    int tmpDft = 0;
                                                    string tmpName = "";
                                                    GetParamValue(edsName, o2tParamKey_assem, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                                                    string enumKey = "Enum" + o2tParamKey_assem.Substring(5, o2tParamKey_assem.Length - 5);
                                                    Dictionary<ushort, string> enumeMap = new Dictionary<ushort, string>();
                                                    bool isCombo = GetEnumValue(edsName, enumKey, ref enumeMap);
                                                    ParamInfo tmpParamInfo = new ParamInfo();
                                                    tmpParamInfo.Name = tmpName;
                                                    tmpParamInfo.BitSize = Convert.ToUInt32(o2tAssemInst_assem);
                                                    tmpParamInfo.DValue = tmpDft;
                                                    tmpParamInfo.Max = tmpMax;
                                                    tmpParamInfo.Min = tmpMin;
                                                    tmpParamInfo.CurrValue = tmpDft;
                                                    ushort descriptor = 0;
                                                    if (GetParamDescriptor(edsName, o2tParamKey_assem, ref descriptor))
                                                    {
                                                        ushort Not_User_Editable = (ushort)(descriptor & 0x0010);
                                                        if (Not_User_Editable == 0x0010)
                                                            tmpParamInfo.ReadOnly = true;
                                                        else
                                                            tmpParamInfo.ReadOnly = false;
                                                    }
                                                    else
                                                        return false;

                                                    if (!isCombo)
                                                    {
                                                        tmpParamInfo.IsCombo = false;
                                                        tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                                        tmpParamInfo.ValueArray.Clear();
                                                    }
                                                    else
                                                    {
                                                        tmpParamInfo.IsCombo = true;
                                                        tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                                        tmpParamInfo.ValueArray.Clear();
                                                        foreach (var enumKVPair in enumeMap)
                                                        {
                                                            tmpParamInfo.ValueArray.Add(enumKVPair.Key, enumKVPair.Value);
                                                        }
                                                    }
                                                    curParamSet.Params.Add(tmpParamInfo);
                                                }
                                                else
                                                {
                                                    return false;
                                                }
                                            }
                                            paramSets.Add(curParamSet);
                                        }
                                        else
                                        {
                                            // A member that is neither Param nor Assem still gets
                                            // a placeholder set with an empty name, zero values
                                            // and the member size as BitSize, so it appears in the
                                            // list.
                                            ParamInfo tmpParamInfo = new ParamInfo();
                                            tmpParamInfo.Name = "";
                                            tmpParamInfo.BitSize = Convert.ToUInt32(assemInst);
                                            tmpParamInfo.DValue = 0;
                                            tmpParamInfo.Max = "0";
                                            tmpParamInfo.Min = "0";
                                            tmpParamInfo.CurrValue = 0;
                                            ParamSet curParamSet = new ParamSet();
                                            curParamSet.Params = new List<ParamInfo>();
                                            curParamSet.Params.Add(tmpParamInfo);
                                            curParamSet.AssembName = "";
                                            paramSets.Add(curParamSet);

                                        }
                                    }
                                }
                                else
                                {
                                    // When the chain does not end at ModuleMemberList, the owner
                                    // member's own reference is examined by its first five
                                    // characters.
                                    string o2tParamKey_assem = o2tValueList[7 + (i * 2)];
                                    string o2tAssemInst_assem = o2tValueList[6 + (i * 2)];

                                    if (o2tParamKey_assem.Substring(0, 5) == @"Param")
                                    {
                                        string tmpMin = "0";
                                        string tmpMax = "0";
                                        int tmpDft = 0;
                                        string tmpName = "";
                                        GetParamValue(edsName, o2tParamKey_assem, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                                        string enumKey = "Enum" + o2tParamKey_assem.Substring(5, o2tParamKey_assem.Length - 5);
                                        Dictionary<ushort, string> enumeMap = new Dictionary<ushort, string>();
                                        bool isCombo = GetEnumValue(edsName, enumKey, ref enumeMap);
                                        ParamInfo tmpParamInfo = new ParamInfo();
                                        tmpParamInfo.Name = tmpName;
                                        tmpParamInfo.BitSize = Convert.ToUInt32(o2tAssemInst_assem);
                                        tmpParamInfo.DValue = tmpDft;
                                        tmpParamInfo.Max = tmpMax;
                                        tmpParamInfo.Min = tmpMin;
                                        tmpParamInfo.CurrValue = tmpDft;
                                        ushort descriptor = 0;
                                        if (GetParamDescriptor(edsName, o2tParamKey_assem, ref descriptor))
                                        {
                                            ushort Not_User_Editable = (ushort)(descriptor & 0x0010);
                                            if (Not_User_Editable == 0x0010)
                                                tmpParamInfo.ReadOnly = true;
                                            else
                                                tmpParamInfo.ReadOnly = false;
                                        }
                                        else
                                            return false;

                                        if (!isCombo)
                                        {
                                            tmpParamInfo.IsCombo = false;
                                            tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                            tmpParamInfo.ValueArray.Clear();
                                        }
                                        else
                                        {
                                            tmpParamInfo.IsCombo = true;
                                            tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                            tmpParamInfo.ValueArray.Clear();
                                            foreach (var enumKVPair in enumeMap)
                                            {
                                                tmpParamInfo.ValueArray.Add(enumKVPair.Key, enumKVPair.Value);
                                            }
                                        }

                                        ParamSet curParamSet = new ParamSet();
                                        curParamSet.Params = new List<ParamInfo>();
                                        curParamSet.Params.Add(tmpParamInfo);
                                        curParamSet.AssembName = "";
                                        paramSets.Add(curParamSet);
                                    }
                                    else if (o2tParamKey_assem.Substring(0, 5) == @"Assem")
                                    {
                                        List<string> o2tValueList_assem = new List<string>();
                                        ep.ReadStringList(edsName, @"Assembly", o2tParamKey_assem, ref o2tValueList_assem);
                                        int iCnt_assem = o2tValueList_assem.Count;
                                        int TotalParam_assem = (iCnt_assem - 6) / 2;

                                        ParamSet curParamSet = new ParamSet();
                                        curParamSet.Params = new List<ParamInfo>();
                                        curParamSet.AssembName = "";

                                        for (int j = 0; j < TotalParam_assem; j++)
                                        {
                                            string o2tParamKey_assem2 = o2tValueList_assem[7 + (j * 2)];
                                            string o2tAssemInst_assem2 = o2tValueList_assem[6 + (j * 2)];

                                            if (o2tParamKey_assem2.Substring(0, 5) == @"Param")
                                            {
                                                string tmpMin = "0";
                                                string tmpMax = "0";
                                                int tmpDft = 0;
                                                string tmpName = "";
                                                GetParamValue(edsName, o2tParamKey_assem2, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                                                string enumKey = "Enum" + o2tParamKey_assem2.Substring(5, o2tParamKey_assem2.Length - 5);
                                                Dictionary<ushort, string> enumeMap = new Dictionary<ushort, string>();
                                                bool isCombo = GetEnumValue(edsName, enumKey, ref enumeMap);
                                                ParamInfo tmpParamInfo = new ParamInfo();
                                                tmpParamInfo.Name = tmpName;
                                                tmpParamInfo.BitSize = Convert.ToUInt32(o2tAssemInst_assem2);
                                                tmpParamInfo.DValue = tmpDft;
                                                tmpParamInfo.Max = tmpMax;
                                                tmpParamInfo.Min = tmpMin;
                                                tmpParamInfo.CurrValue = tmpDft;
                                                ushort descriptor = 0;
                                                if (GetParamDescriptor(edsName, o2tParamKey_assem2, ref descriptor))
                                                {
                                                    ushort Not_User_Editable = (ushort)(descriptor & 0x0010);
                                                    if (Not_User_Editable == 0x0010)
                                                        tmpParamInfo.ReadOnly = true;
                                                    else
                                                        tmpParamInfo.ReadOnly = false;
                                                }
                                                else
                                                    return false;

                                                if (!isCombo)
                                                {
                                                    tmpParamInfo.IsCombo = false;
                                                    tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                                    tmpParamInfo.ValueArray.Clear();
                                                }
                                                else
                                                {
                                                    tmpParamInfo.IsCombo = true;
                                                    tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                                    tmpParamInfo.ValueArray.Clear();
                                                    foreach (var enumKVPair in enumeMap)
                                                    {
                                                        tmpParamInfo.ValueArray.Add(enumKVPair.Key, enumKVPair.Value);
                                                    }
                                                }
                                                curParamSet.Params.Add(tmpParamInfo);
                                            }
                                            else
                                            {
                                                return false;
                                            }
                                        }
                                        paramSets.Add(curParamSet);
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                // Members without Proxy are handled by prefix: Param gives a
                                // single set, Assem a grouped set, anything else false. Their
                                // lookups read edsName even though this assembly came from the
                                // owner file.
                                string o2tParamKey_assem = o2tValueList[7 + (i * 2)];
                                string o2tAssemInst_assem = o2tValueList[6 + (i * 2)];

                                if (o2tParamKey_assem.Substring(0, 5) == @"Param")
                                {
                                    string tmpMin = "0";
                                    string tmpMax = "0";
                                    int tmpDft = 0;
                                    string tmpName = "";
                                    GetParamValue(edsName, o2tParamKey_assem, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                                    string enumKey = "Enum" + o2tParamKey_assem.Substring(5, o2tParamKey_assem.Length - 5);
                                    Dictionary<ushort, string> enumeMap = new Dictionary<ushort, string>();
                                    bool isCombo = GetEnumValue(edsName, enumKey, ref enumeMap);
                                    ParamInfo tmpParamInfo = new ParamInfo();
                                    tmpParamInfo.Name = tmpName;
                                    tmpParamInfo.BitSize = Convert.ToUInt32(o2tAssemInst_assem);
                                    tmpParamInfo.DValue = tmpDft;
                                    tmpParamInfo.Max = tmpMax;
                                    tmpParamInfo.Min = tmpMin;
                                    tmpParamInfo.CurrValue = tmpDft;
                                    ushort descriptor = 0;
                                    if (GetParamDescriptor(edsName, o2tParamKey_assem, ref descriptor))
                                    {
                                        ushort Not_User_Editable = (ushort)(descriptor & 0x0010);
                                        if (Not_User_Editable == 0x0010)
                                            tmpParamInfo.ReadOnly = true;
                                        else
                                            tmpParamInfo.ReadOnly = false;
                                    }
                                    else
                                        return false;

                                    if (!isCombo)
                                    {
                                        tmpParamInfo.IsCombo = false;
                                        tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                        tmpParamInfo.ValueArray.Clear();
                                    }
                                    else
                                    {
                                        tmpParamInfo.IsCombo = true;
                                        tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                        tmpParamInfo.ValueArray.Clear();
                                        foreach (var enumKVPair in enumeMap)
                                        {
                                            tmpParamInfo.ValueArray.Add(enumKVPair.Key, enumKVPair.Value);
                                        }
                                    }

                                    ParamSet curParamSet = new ParamSet();
                                    curParamSet.Params = new List<ParamInfo>();
                                    curParamSet.Params.Add(tmpParamInfo);
                                    curParamSet.AssembName = "";
                                    paramSets.Add(curParamSet);
                                }
                                else if (o2tParamKey_assem.Substring(0, 5) == @"Assem")
                                {
                                    List<string> o2tValueList_assem = new List<string>();
                                    ep.ReadStringList(edsName, @"Assembly", o2tParamKey_assem, ref o2tValueList_assem);
                                    int iCnt_assem = o2tValueList_assem.Count;
                                    int TotalParam_assem = (iCnt_assem - 6) / 2;

                                    ParamSet curParamSet = new ParamSet();
                                    curParamSet.Params = new List<ParamInfo>();
                                    curParamSet.AssembName = "";

                                    for (int j = 0; j < TotalParam_assem; j++)
                                    {
                                        string o2tParamKey_assem2 = o2tValueList_assem[7 + (j * 2)];
                                        string o2tAssemInst_assem2 = o2tValueList_assem[6 + (j * 2)];

                                        if (o2tParamKey_assem2.Substring(0, 5) == @"Param")
                                        {
                                            string tmpMin = "0";
                                            string tmpMax = "0";
                                            int tmpDft = 0;
                                            string tmpName = "";
                                            GetParamValue(edsName, o2tParamKey_assem2, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                                            string enumKey = "Enum" + o2tParamKey_assem2.Substring(5, o2tParamKey_assem2.Length - 5);
                                            Dictionary<ushort, string> enumeMap = new Dictionary<ushort, string>();
                                            bool isCombo = GetEnumValue(edsName, enumKey, ref enumeMap);
                                            ParamInfo tmpParamInfo = new ParamInfo();
                                            tmpParamInfo.Name = tmpName;
                                            tmpParamInfo.BitSize = Convert.ToUInt32(o2tAssemInst_assem2);
                                            tmpParamInfo.DValue = tmpDft;
                                            tmpParamInfo.Max = tmpMax;
                                            tmpParamInfo.Min = tmpMin;
                                            tmpParamInfo.CurrValue = tmpDft;
                                            ushort descriptor = 0;
                                            if (GetParamDescriptor(edsName, o2tParamKey_assem2, ref descriptor))
                                            {
                                                ushort Not_User_Editable = (ushort)(descriptor & 0x0010);
                                                if (Not_User_Editable == 0x0010)
                                                    tmpParamInfo.ReadOnly = true;
                                                else
                                                    tmpParamInfo.ReadOnly = false;
                                            }
                                            else
                                                return false;

                                            if (!isCombo)
                                            {
                                                tmpParamInfo.IsCombo = false;
                                                tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                                tmpParamInfo.ValueArray.Clear();
                                            }
                                            else
                                            {
                                                tmpParamInfo.IsCombo = true;
                                                tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                                                tmpParamInfo.ValueArray.Clear();
                                                foreach (var enumKVPair in enumeMap)
                                                {
                                                    tmpParamInfo.ValueArray.Add(enumKVPair.Key, enumKVPair.Value);
                                                }
                                            }
                                            curParamSet.Params.Add(tmpParamInfo);
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                    paramSets.Add(curParamSet);
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }

                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 取得Master及配合Slave站串的InputType(type1)及OutType(type2) ValueAndText
        /// </summary>
        public bool GetConfigData_SlaveDevTypeToValue(string edsName, string connectionKey, string inDevType, string outDevType,
                                                     ref ushort inDevTypeValue, ref ushort outDevTypeValue)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            int iCnt = valueList.Count;
            string T2O_Format = valueList[10];
            string O2T_Format = valueList[11];

            // Both outputs start at 0, so a type text passed as null leaves its value at 0.
            inDevTypeValue = 0;
            outDevTypeValue = 0;
            if (O2T_Format != "")
            {
                // Item 11, the config format, must name an Assem entry that holds the type
                // members.
                if (O2T_Format.Substring(0, 5) == @"Assem")
                    return GetAssem_InOutDevValue(edsName, O2T_Format, inDevType, outDevType, ref inDevTypeValue, ref outDevTypeValue);
                return false;
            }
            else
                return false;
        }
        /// <summary>
        /// 檢查輸入及輸出的Data Type定義是否正確(type1為input data type, type2為output data type)
        /// </summary>
        public bool GetAssem_InOutDevValue(string edsName, string assemKey, string inDevType, string outDevType,
                                           ref ushort inDevTypeValue, ref ushort outDevTypeValue)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Assembly", assemKey, ref valueList);
                int iCnt = valueList.Count;
                int totalParam = (iCnt - 6) / 2;

                string inDevTypeKey = "";
                string outDevTypeKey = "";
                // Six members: member 0 holds the input type and member 3 the output type. Eight
                // members: member 0 and member 4. Any other count fails.
                if (totalParam == 6)
                {
                    inDevTypeKey = valueList[7];
                    outDevTypeKey = valueList[13];
                }
                else if (totalParam == 8)
                {
                    inDevTypeKey = valueList[7];
                    outDevTypeKey = valueList[15];
                }
                else
                    return false;


                // Param7 gives Enum7, whose pairs list the accepted type texts.
                string tmpEnumInType = "Enum" + inDevTypeKey.Substring(5, inDevTypeKey.Length - 5);
                string tmpEnumOutType = "Enum" + outDevTypeKey.Substring(5, outDevTypeKey.Length - 5);

                bool isFound = false;
                Dictionary<ushort, string> tmpMapping = new Dictionary<ushort, string>();
                //Check if input device type matches.
                if (inDevType != null)
                {
                    // This lookup runs only for a non-null inDevType.
                    isFound = false;
                    bool readSuccess = GetEnumValue(edsName, tmpEnumInType, ref tmpMapping);
                    if (!readSuccess)
                        return false;
                    foreach (var item in tmpMapping)
                    {
                        // Text must match exactly, case included. GetConfigData upper-cases its
                        // letters first, so only enum texts written in upper case can match.
                        if (item.Value == inDevType)
                        {
                            isFound = true;
                            inDevTypeValue = item.Key;
                            break;
                        }
                    }
                    if (!isFound)
                        return false;
                }
                //Check if ouput device type matches.
                if (outDevType != null)
                {
                    isFound = false;
                    // GetEnumValue clears tmpMapping before refilling it, so input-type pairs do
                    // not carry into the output search.
                    bool readSuccess = GetEnumValue(edsName, tmpEnumOutType, ref tmpMapping);
                    if (!readSuccess)
                        return false;
                    foreach (var item in tmpMapping)
                    {
                        if (item.Value == outDevType)
                        {
                            isFound = true;
                            outDevTypeValue = item.Key;
                            break;
                        }
                    }
                    if (!isFound)
                        return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 取得Master及配合Slave站串的InputType(type1)及OutType(type2) ValueAndText
        /// </summary>
        public bool GetConfigData_ValueToMasterDevType(string edsName, string connectionKey,
                                                       ref string inDevType, ref string outDevType,
                                                       ushort inDevTypeValue, ushort outDevTypeValue)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            int iCnt = valueList.Count;
            string T2O_Format = valueList[10];
            string O2T_Format = valueList[11];
            // Reverse of GetConfigData_SlaveDevTypeToValue: item 11 must name an Assem entry, and
            // numbers are turned back into type texts.
            if (O2T_Format != "")
            {
                if (O2T_Format.Substring(0, 5) == @"Assem")
                    return GetAssem_InOutDevType(edsName, O2T_Format, ref inDevType, ref outDevType, inDevTypeValue, outDevTypeValue);
                return false;
            }
            else
                return false;
        }
        /// <summary>
        /// 檢查輸入及輸出的Data Type定義是否正確(type1為input data type, type2為output data type)
        /// </summary>
        public bool GetAssem_InOutDevType(string edsName, string assemKey, ref string inDevType, ref string outDevType,
                                          ushort inDevTypeValue, ushort outDevTypeValue)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Assembly", assemKey, ref valueList);
                int iCnt = valueList.Count;
                int totalParam = (iCnt - 6) / 2;
                string inDevTypeKey = "";
                string outDevTypeKey = "";
                // Any count other than six uses member 4 for the output type. An entry too short
                // for item 15 ends in the catch with false.
                if (totalParam == 6)
                {
                    inDevTypeKey = valueList[7];
                    outDevTypeKey = valueList[13];
                }
                else
                {
                    inDevTypeKey = valueList[7];
                    outDevTypeKey = valueList[15];
                }

                string tmpEnumInType = "Enum" + inDevTypeKey.Substring(5, inDevTypeKey.Length - 5);
                string tmpEnumOutType = "Enum" + outDevTypeKey.Substring(5, outDevTypeKey.Length - 5);

                bool isFound = false;
                Dictionary<ushort, string> tmpMapping = new Dictionary<ushort, string>();
                // Both lookups are required, unlike GetAssem_InOutDevValue, where a null text
                // skips a side. The first pair whose value matches supplies the text.
                bool readSuccess = GetEnumValue(edsName, tmpEnumInType, ref tmpMapping);
                if (!readSuccess)
                    return false;
                foreach (var item in tmpMapping)
                {
                    if (item.Key == inDevTypeValue)
                    {
                        isFound = true;
                        inDevType = item.Value;
                        break;
                    }
                }
                if (!isFound)
                    return false;

                isFound = false;
                readSuccess = GetEnumValue(edsName, tmpEnumOutType, ref tmpMapping);
                if (!readSuccess)
                    return false;
                foreach (var item in tmpMapping)
                {
                    if (item.Key == outDevTypeValue)
                    {
                        isFound = true;
                        outDevType = item.Value;
                        break;
                    }
                }
                if (!isFound)
                    return false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 檢查EDS檔裡的Port定義
        /// </summary>
        public bool PortUsed(string edsName, string connectionKey)
        {
            // Thin wrapper over CheckConnPort; the result is passed through unchanged.
            if (CheckConnPort(edsName, connectionKey))
                return true;
            else
                return false;
        }

        public bool PortUsed(string edsName, string connectionKey, string ownerEDSPath)
        {
            if (CheckConnPort(edsName, connectionKey, ownerEDSPath))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 檢查EDS檔裡的Port定義
        /// </summary>
        public bool CheckConnPort(string edsName, string connectionKey)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            // The path comes from item 14, not from the last item as in the instance readers.
            // There is no try block, so a short entry throws.
            string[] O2T_Connection_PathArray = valueList[14].Split(new char[] { ' ' }); //20 04 24 00 2C 61 2B
            if (CheckPortUsed(O2T_Connection_PathArray))
                return true;
            else
                return false;
        }

        public bool CheckConnPort(string edsName, string connectionKey, string ownerEDSPath)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();

            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = @"ProxyConnect" + connectionKey;
                ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
            }
            else
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);

            string[] O2T_Connection_PathArray = valueList[14].Split(new char[] { ' ' }); //20 04 24 00 2C 61 2B
            if (CheckPortUsed(O2T_Connection_PathArray))
                return true;
            else
                return false;
        }

        private bool CheckPortUsed(string[] path)
        {
            int offset;
            // Walks header by header, using each token's type from ConnPathDataType as the count
            // of value tokens to jump. 20 04 24 07 01 02 visits tokens 0, 2 and 4 and finds 01 at
            // 4. In 20 01, the 01 is a value token and is jumped over.
            for (int i = 0; i < path.Length; i += offset)
            {
                int dataType = ConnPathDataType(path[i]);
                if (dataType == 0x04)
                    return true;
                // An unrecognized token has type 0 and advances by one, so the loop moves forward
                // on every pass.
                offset = dataType + 1;
            }
            return false;
        }
        /// <summary>
        /// 取得該設備Port Number
        /// </summary>
        public ushort PortPort(string edsName)
        {
            ushort portNum = 0;
            List<string> allPortKeyList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadSection(edsName, @"Port", ref allPortKeyList);
            foreach (string key in allPortKeyList)
            {
                EdsParser ep1 = EdsParser.GetInstance();
                List<string> allPortValue = new List<string>();
                ep1.ReadStringList(edsName, @"Port", key, ref allPortValue);
                // A Port key counts when its values include an item exactly equal to Backplane.
                // The last such key wins, its final item read as decimal. With no match the result
                // is 0.
                if (allPortValue.Contains(@"Backplane"))
                {
                    //0x01
                    portNum = Convert.ToUInt16(allPortValue.ToArray()[allPortValue.Count - 1]);
                }
            }
            return portNum;
        }
        /// <summary>
        /// 是否為RTU連導裝置之模板
        /// </summary>
        public bool isRTUModular(string edsName)
        {
            //Modular為獨有則判斷為此裝置為RTU模板
            List<string> modularValue = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadSection(edsName, @"Modular", ref modularValue);
            if (modularValue.Count != 0)
            {
                // A Width key and a Rack key must both exist in the Modular section. Every key
                // containing either word needs a non-blank value, or the answer is false.
                if (modularValue.Exists(x => x.Contains("Width")) && modularValue.Exists(x => x.Contains("Rack")))
                {
                    foreach (string key in modularValue)
                    {
                        if (key.Contains("Width") || key.Contains("Rack"))
                        {
                            //Rack, Width列入判斷
                            string getValue = "";
                            ep.ReadString(edsName, "Modular", key, "", out getValue);
                            if (string.IsNullOrWhiteSpace(getValue))
                                return false;
                        }
                        else
                            continue;//非關鍵判斷內容
                    }
                }
                else
                    return false;//非RTU模板

                //IO List名稱為EtherNetIP
                List<string> allDevClassificationKey = new List<string>();
                EdsParser ep1 = EdsParser.GetInstance();
                ep1.ReadSection(edsName, @"Device Classification", ref allDevClassificationKey);
                if (allDevClassificationKey.Count != 0)
                {
                    foreach (string key in allDevClassificationKey)
                    {
                        List<string> allDevClassificationValue = new List<string>();
                        ep1.ReadStringList(edsName, @"Device Classification", key, ref allDevClassificationValue);
                        // Then some Device Classification key must list an item exactly equal to
                        // EtherNetIP. The first such key returns true.
                        if (allDevClassificationValue.Contains(@"EtherNetIP"))
                            return true;
                    }
                    return false;//IO List名稱非EtherNetIP
                }
                else
                    return false;//IO List未定義

            }
            else
                return false;//Modular未定義
        }

        /// <summary>
        /// 檢查config data size 及 config format是否為空值
        /// </summary>
        public bool GetConfigData(string edsName, ref byte[] configDataArray, string connectionKey, string ownerEDSPath)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = @"ProxyConnect" + connectionKey;
                ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
            }
            else
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);

            string configDataSize = "";
            string configFormat = "";

            configDataSize = valueList[10];
            configFormat = valueList[11];
            // Only the config format, item 11, decides: blank gives false, anything else true.
            if (string.IsNullOrWhiteSpace(configFormat))
                return false;
            else
                return true;
        }

        /// <summary>
        /// 檢查Port Address是否需要減1
        /// </summary>
        public bool PortAddrMinusOne(string edsName, string connectionKey, string ownerEDSPath)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = @"ProxyConnect" + connectionKey;
                    ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref valueList);
                }
                else
                {
                    ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                }
                // Token 1 of the last item is compared with SLOT_MINUS_ONE. The owner-aware
                // instance readers skip that token together with a leading 01.
                string[] O2T_Connection_PathArray = valueList[valueList.Count - 1].Split(new char[] { ' ' }); //20 04 24 00 2C 61 2B

                // A path with fewer than two tokens throws, and the catch returns false.
                if (O2T_Connection_PathArray[1] == @"SLOT_MINUS_ONE")
                    return true;
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 檢查Port Address是否需要減1
        /// </summary>
        public bool PortAddrMinusOne(string edsName, string connectionKey)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            // The plain overload reads item 14 instead of the last item and has no try block, so a
            // short entry throws.
            string[] O2T_Connection_PathArray = valueList[14].Split(new char[] { ' ' }); //20 04 24 00 2C 61 2B

            if (O2T_Connection_PathArray[1] == @"SLOT_MINUS_ONE")
                return true;
            return false;
        }

        /// <summary>
        /// 依據EtherNet/IP規範建置Max及Min值
        /// </summary>
        private void CreateMinMaxValue(string dataType, bool isMin, ref string value)
        {
            // Upper-casing then restoring the lower-case x lets 0xc3, 0XC3 and 0xC3 all match the
            // 0xC3 case. Codes without a case leave value unchanged.
            switch (dataType.ToUpper().Replace("0X", "0x"))
            {
                case @"0xC1": if (isMin) value = @"0"; else value = @"1"; break;//BOOL
                case @"0xC2": if (isMin) value = @"-128"; else value = @"127"; break;//SINT
                case @"0xC3": if (isMin) value = @"-32768"; else value = @"32767"; break;//INT
                case @"0xC4": if (isMin) value = @"-2147483648"; else value = @"2147483647"; break;//DINT
                case @"0xC5": if (isMin) value = @"-9223372036854775808"; else value = @"9223372036854775807"; break;//LINT
                case @"0xC6": if (isMin) value = @"0"; else value = @"255"; break;//USINT
                case @"0xC7": if (isMin) value = @"0"; else value = @"65535"; break;//UINT
                case @"0xC8": if (isMin) value = @"0"; else value = @"4294967295"; break;//UDINT
                case @"0xC9": if (isMin) value = @"0"; else value = @"18446744073709551615"; break;//ULINT
                // The REAL and LREAL bounds equal 2^24 and 2^53.
                case @"0xCA": if (isMin) value = @"-16777216"; else value = @"16777216"; break;//REAL
                case @"0xCB": if (isMin) value = @"-9007199254740992"; else value = @"9007199254740992"; break;//LREAL
                case @"0xCC": if (isMin) value = @"0"; else value = @"0"; break;//STIME
                case @"0xCD": if (isMin) value = @"0"; else value = @"65535"; break;//DATE
                case @"0xCE": if (isMin) value = @"0"; else value = @"86399999"; break;//TIME_OF_DAY
                case @"0xCF": if (isMin) value = @"0"; else value = @"65535"; break;//DATE_AND_TIME
                // String-like types give empty bounds. The Convert.ToInt32 calls in isAdjustLength
                // and ConnectionPath cannot parse these, so those callers end in their catch
                // blocks.
                case @"0xD0": if (isMin) value = @""; else value = @""; break;//STRING
                case @"0xD1": if (isMin) value = @"0"; else value = @"255"; break;//BYTE
                case @"0xD2": if (isMin) value = @"0"; else value = @"65535"; break;//WORD
                case @"0xD3": if (isMin) value = @"0"; else value = @"4294967295"; break;//DWORD
                case @"0xD4": if (isMin) value = @"0"; else value = @"18446744073709551615"; break;//LWORD
                case @"0xD5": if (isMin) value = @""; else value = @""; break;//STRING2
                case @"0xD6": if (isMin) value = @"-2147483648"; else value = @"2147483647"; break;//FTIME
                case @"0xD7": if (isMin) value = @"-9223372036854775808"; else value = @"9223372036854775807"; break;//LTIME
                case @"0xD8": if (isMin) value = @"-32768"; else value = @"32767"; break;//ITIME
                case @"0xD9": if (isMin) value = @""; else value = @""; break;//STRINGN
                case @"0xDA": if (isMin) value = @""; else value = @""; break;//SHORT_STRING
                case @"0xDB": if (isMin) value = @"-2147483648"; else value = @"2147483647"; break;//TIME
                case @"0xDC": if (isMin) value = @""; else value = @""; break;//EPATH
                case @"0xDD": if (isMin) value = @"0"; else value = @"65535"; break;//ENGUNIT
                case @"0xDE": if (isMin) value = @""; else value = @""; break;//STRINGI
                default: break;
            }
        }

        /// <summary>
        /// 檢查O2T Data Size是否可調整
        /// </summary>
        public bool isAdjustLength(bool iso2t, string edsPath, string connectionKey, ref int LengthMin, ref int LengthMax, string ownerEDSPath)
        {
            try
            {
                // Both outputs are zeroed first, so the non-Param paths return false with 0 and 0.
                LengthMin = 0; LengthMax = 0;
                bool blAdj = true;
                List<string> allConnectionValue = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = @"ProxyConnect" + connectionKey;
                    ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref allConnectionValue);
                }
                else
                {
                    ep.ReadStringList(edsPath, @"Connection Manager", connectionKey, ref allConnectionValue);
                }
                string connSize;
                // iso2t picks item 3, the O=>T size; otherwise item 6, the T=>O size.
                if (iso2t)
                    connSize = allConnectionValue[3];
                else
                    connSize = allConnectionValue[6];

                // Only a size that refers to a Param is adjustable. Its minimum and maximum become
                // the allowed range.
                if (connSize.Contains("Param"))
                {
                    blAdj = true;
                    int tmpDft = 0;
                    string tmpMin = "0";
                    string tmpMax = "0";
                    string tmpName = "";

                    // The owner-aware GetParamValue reads the Params entry from ownerEDSPath, even
                    // when the key was not proxied.
                    GetParamValue(edsPath, connSize, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName, ownerEDSPath);

                    LengthMin = Convert.ToInt32(tmpMin);
                    LengthMax = Convert.ToInt32(tmpMax);
                    return blAdj;
                }
                else if (string.IsNullOrWhiteSpace(connSize))
                    return false;
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 檢查O2T Data Size是否可調整
        /// </summary>
        public bool isAdjustLength(bool iso2t, string edsPath, string connectionKey, ref int LengthMin, ref int LengthMax)
        {
            try
            {
                LengthMin = 0; LengthMax = 0;
                bool blAdj = true;
                List<string> allConnectionValue = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsPath, @"Connection Manager", connectionKey, ref allConnectionValue);
                string connSize;
                if (iso2t)
                    connSize = allConnectionValue[3];
                else
                    connSize = allConnectionValue[6];

                if (connSize.Contains("Param"))
                {
                    blAdj = true;
                    int tmpDft = 0;
                    string tmpMin = "0";
                    string tmpMax = "0";
                    string tmpName = "";

                    // Reads the Param from edsPath. A Param whose bounds exceed int, such as the
                    // UDINT range filled in by CreateMinMaxValue, ends in the catch with false.
                    GetParamValue(edsPath, connSize, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);

                    LengthMin = Convert.ToInt32(tmpMin);
                    LengthMax = Convert.ToInt32(tmpMax);
                    return blAdj;
                }
                else if (string.IsNullOrWhiteSpace(connSize))
                    return false;
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 依據O2T_Size的內容判斷是否為Enum
        /// </summary>
        public bool isEnumParam(bool iso2t, string edsPath, string connectionKey, ref List<string> enumStringList)
        {
            List<string> allConnectionValue = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsPath, @"Connection Manager", connectionKey, ref allConnectionValue);
            string connSize;
            if (iso2t)
                connSize = allConnectionValue[3];
            else
                connSize = allConnectionValue[6];

            if (connSize.Contains("Param"))
            {
                List<string> enumStringValue = new List<string>();
                // Param5 becomes Enum5, read from the Params section of edsPath.
                connSize = connSize.Replace("Param", "Enum");
                ep.ReadStringList(edsPath, @"Params", connSize, ref enumStringValue);
                if (enumStringValue.Count == 0)
                    return false;
                else
                {
                    // Only even items are kept, the values rather than their texts:
                    // 0,Small,1,Large gives 0 and 1. enumStringList is replaced only on success.
                    enumStringList = new List<string>();
                    for (int i = 0; i < enumStringValue.Count; i++)
                    {
                        //取得該Enum的選項值(0x00, ~~~)
                        if (i % 2 == 0)
                            enumStringList.Add(enumStringValue[i]);
                    }
                    return true;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// 依據O2T_Size的內容判斷是否為Enum
        /// </summary>
        public bool isEnumParam(bool iso2t, string edsPath, string connectionKey, ref List<string> enumStringList, string ownerEDSPath)
        {
            List<string> allConnectionValue = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = @"ProxyConnect" + connectionKey;
                ep.ReadStringList(ownerEDSPath, @"Connection Manager", connectionKey, ref allConnectionValue);
            }
            else
            {
                ep.ReadStringList(edsPath, @"Connection Manager", connectionKey, ref allConnectionValue);
            }

            string connSize;
            if (iso2t)
                connSize = allConnectionValue[3];
            else
                connSize = allConnectionValue[6];

            if (connSize.Contains("Param"))
            {
                List<string> enumStringValue = new List<string>();
                connSize = connSize.Replace("Param", "Enum");
                // The enum is read from ownerEDSPath for every key, proxied or not. ProxyParam5 is
                // looked up as ProxyEnum5.
                ep.ReadStringList(ownerEDSPath, @"Params", connSize, ref enumStringValue);
                if (enumStringValue.Count == 0)
                    return false;
                else
                {
                    enumStringList = new List<string>();
                    for (int i = 0; i < enumStringValue.Count; i++)
                    {
                        //取得該Enum的選項值(0x00, ~~~)
                        if (i % 2 == 0)
                            enumStringList.Add(enumStringValue[i]);
                    }
                    return true;
                }
            }
            else
                return false;

        }

        public string GetDeviceProName(string edsPath)
        {
            List<string> deProName = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            // First item of the Catalog value list. An empty list makes the indexer throw, and
            // there is no catch.
            ep.ReadStringList(edsPath, @"Device", @"Catalog", ref deProName);
            return deProName[0];
        }

        public bool IsTagConnect(string edsFilePath, string connectionKey)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsFilePath, @"Connection Manager", connectionKey, ref valueList);
                string strO2T_Connection_Path = valueList[valueList.Count - 1];
                // Exact comparison, unlike the instance readers, which treat any path containing
                // SYMBOL_ANSI as a tag path.
                if (strO2T_Connection_Path == "SYMBOL_ANSI") // Tag connection no instance
                    return true;

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool HasTagConn(string edsPath)
        {
            // A fresh instance behaves like this one, since the class keeps no state.
            ConnectionEds connEds = new ConnectionEds();
            List<string> allConnectionKey = new List<string>();
            bool isRTUConn = false;
            // Keys come from the non-RTU filter. A path exactly equal to SYMBOL_ANSI passes it,
            // because Has32BitConnectionPointer returns false for such a path.
            connEds.GetAllConnectionKey(edsPath, ref allConnectionKey, isRTUConn);

            foreach (var key in allConnectionKey)
            {
                //判斷該連線是否為tag connect(tag connect沒有O2T inst, T2O inst及config inst)
                if (connEds.IsTagConnect(edsPath, key))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 組態定義
        /// </summary>
        /// <param name="config">組態陣列資料，格式為：
        /// [0] = T2O_Device_type
        /// [1] = Data Exchange Block enable/disable
        /// [2~3] = T2O_Length
        /// [4~7] = T2O_Start_address
        /// [8] = O2T_Device_type
        /// [9] = Backup Map data option
        /// [10~11] = O2T_Length
        /// [12~15] = O2T_Start_address</param>
        /// <param name="ReadAddress">List上的T2O Address</param>
        /// <param name="WriteAddress">List上的O2T Address</param>
        /// <param name="t2o_size">T2O Size</param>
        /// <param name="o2t_size">O2T Size</param>
        /// <param name="edsName">設備EDS檔路徑</param>
        /// <param name="connKey">連線KEY</param>
        /// <param name="NoUseTag">是否為Tag傳輸</param>
        public bool GetConfigData(ref byte[] config, string ReadAddress, string WriteAddress, ushort t2o_size, ushort o2t_size, string edsName, string connKey, bool NoUseTag)
        {
            // Byte 1 is fixed at 0 before any check can fail, so it is set even when the method
            // returns false.
            config[1] = 0;//Data Exchange  不啟用
            // The regex accepts only letters. Testing the first two characters tells a two-letter
            // prefix such as HR from a one-letter one such as D in D100; ReadAddress needs at
            // least two characters.
            Regex regex = new Regex("^[A-Za-z]+$");
            bool IsAlphabet = regex.IsMatch(ReadAddress.Substring(0, 2));//判斷List上的T2O Address是否為字母
            int TypeCount = 2;//T2O Address的英文字母
            int TypeCount1 = 2;//O2T Address的英文字母
            string T2O_Type = "";
            string O2T_Type = "";
            // An address containing Input uses type text 0 instead of a prefix letter, unless the
            // one-letter rule below replaces it.
            if (ReadAddress.Contains("Input"))
            {
                T2O_Type = "0";
            }
            else
            {
                T2O_Type = ReadAddress.Substring(0, 2);
            }

            if (WriteAddress.Contains("Output"))
            {
                O2T_Type = "0";
            }
            else
            {
                O2T_Type = WriteAddress.Substring(0, 2);
            }

            // A first pair that is not all letters switches to a one-character prefix: D100 gives
            // type D and number 100.
            if (!IsAlphabet)
            {
                T2O_Type = ReadAddress.Substring(0, 1); //如果非字母，依照GUI上的文字來解析
                TypeCount = 1;
            }
            // Same one-letter rule for the write address, tracked by TypeCount1.
            if (!regex.IsMatch(WriteAddress.Substring(0, 2)))
            {
                O2T_Type = WriteAddress.Substring(0, 1); //如果非字母，依照GUI上的文字來解析
                TypeCount1 = 1;
            }
            ushort i2tType = 0;
            ushort t2oType = 0;
            // Types are upper-cased before the exact enum match. i2tType receives the read-side
            // value and goes to byte 0; t2oType receives the write-side value and goes to byte 8.
            if (!GetConfigData_SlaveDevTypeToValue(edsName, connKey, T2O_Type.ToUpper(), O2T_Type.ToUpper(), ref i2tType, ref t2oType))
                return false;
            config[0] = (byte)(i2tType);
            config[8] = (byte)(t2oType);

            // The read quantity comes from member 1 of the config assembly through GetConfigQuan,
            // with 0 on any failure there.
            ushort readSize = GetConfigQuan(edsName, connKey, true);
            // BitConverter uses the host byte order. On a little-endian host, 300 (0x012C) puts
            // 0x2C in byte 2 and 0x01 in byte 3.
            byte[] readSizeArray = BitConverter.GetBytes(readSize);
            config[2] = readSizeArray[0];
            config[3] = readSizeArray[1];

            //寫回List StartAddr[4~7]
            string ReadAddr16 = ReadAddress.Substring(TypeCount, ReadAddress.Length - TypeCount);
            // When NoUseTag is true, the decimal number after the prefix becomes a 32-bit start
            // address in bytes 4 to 7: D100 gives 64 00 00 00. Otherwise the four bytes are 0.
            if (NoUseTag) //假如為Tag傳輸，此值為STRING的大小，需判斷後在做賦予，先行指定為0，之後再判斷
            {
                byte[] T2O_StartAddr = BitConverter.GetBytes(Convert.ToUInt32(ReadAddr16, 10)); // Get T2O_StartAddr value
                config[4] = T2O_StartAddr[0];//Write T2O_StartAddr value into config[4]~[7]
                config[5] = T2O_StartAddr[1];
                config[6] = T2O_StartAddr[2];
                config[7] = T2O_StartAddr[3];
                // Byte 9 is 0 on both paths.
                config[9] = (byte)(0);

            }
            else
            {
                config[4] = (byte)(0);//Write T2O_StartAddr value into config[4]~[7]
                config[5] = (byte)(0);
                config[6] = (byte)(0);
                config[7] = (byte)(0);
                config[9] = (byte)(0);
            }

            //寫回List StartAddr[12~15]
            ushort writeSize = GetConfigQuan(edsName, connKey, false);
            byte[] writeSizeArray = BitConverter.GetBytes(writeSize);
            config[10] = writeSizeArray[0];
            config[11] = writeSizeArray[1];

            string WriteAddr16 = WriteAddress.Substring(TypeCount1, WriteAddress.Length - TypeCount1);
            // The write address is parsed whether NoUseTag is set or not: D200 gives C8 00 00 00
            // in bytes 12 to 15 on a little-endian host. config needs at least 16 bytes, and a
            // non-decimal number throws.
            byte[] O2T_StartAddr = BitConverter.GetBytes(Convert.ToUInt32(WriteAddr16, 10)); // Write O2T_StartAddr value into config[12]~[15]
            config[12] = O2T_StartAddr[0];
            config[13] = O2T_StartAddr[1];
            config[14] = O2T_StartAddr[2];
            config[15] = O2T_StartAddr[3];
            return true;
        }

        /// <summary>
        /// 定義ADAPTATION_ADDRESS搭配時的連接運算法
        /// </summary>
        public int GetAdapterDefaultValue(string edsName, int data)
        {
            int paramDFT = 0;
            try
            {
                // data is formatted as four hex digits. The high byte is the port address and the
                // low byte the offset: 515 gives 0203, so port 2 and offset 3.
                string dataStr = data.ToString("X4");

                int portAddress = Convert.ToInt32(dataStr.Substring(0, 2), 16);
                int specifiedOffset = Convert.ToInt32(dataStr.Substring(2, 2), 16);

                // Key number = port + 1000 + offset, here Param1005.
                string connKey = @"Param" + (portAddress + AdapterDefaultValueStart + specifiedOffset).ToString();
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Params", connKey, ref valueList);

                // Item 11, the default, is read as decimal. A blank item leaves 0, and any
                // failure, such as a hex default, is swallowed with 0.
                if (!string.IsNullOrWhiteSpace(valueList[11]))
                    paramDFT = Convert.ToInt32(valueList[11], 10);
            }
            catch (Exception)
            { }
            return paramDFT;
        }

        /// <summary>
        /// Extracts one number from a tokenized path, chosen by pointer, with its allowed range.
        /// For 20 04 24 07 2C 64 2C 65 it gives Class 4, Instance 7, O2TPoint 100 and T2OPoint 101,
        /// each with max and min equal to the value.
        /// </summary>
        public bool ConnectionPath(string edsName, string[] pathArray,
                                    Pointer pointer, ref ushort conf, ref ushort max, ref ushort min)
        {
            try
            {

                #region "O2T Instance Section"

                // A value token written as [ParamN] gives a range instead: the Param's default,
                // maximum and minimum.
                int iConfInst = 0;
                int iMax = 0;
                int iMin = 0;

                // 20 04 24 00 2C 61 2B ==> T2Oinst=00 ; O2T inst=61,2B
                // 20class 24class 2Ccfg item 61O2T 2BT2O

                if (pointer == Pointer.Class)
                {
                    // Class: the value follows the first header. A header of type 0, 4 or 5
                    // (unknown token, 01, or 32-bit header) rejects the path without touching the
                    // outputs.
                    string strLetter = pathArray[0];
                    int iDataType = ConnPathDataType(strLetter);
                    if (iDataType == 0x00 || iDataType == 0x05 || iDataType == 0x04)
                        return false;
                    if (iDataType == 0x01)
                    {
                        string strLetter1 = pathArray[1];
                        if (strLetter1.Contains("Param"))
                        {
                            strLetter1 = strLetter1.TrimEnd(']');
                            strLetter1 = strLetter1.TrimStart('[');

                            string tmpMin = "0";
                            string tmpMax = "0";
                            int tmpDft = 0;
                            string tmpName = "";
                            GetParamValue(edsName, strLetter1, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                            iConfInst = Convert.ToInt32(tmpDft);
                            iMax = Convert.ToInt32(tmpMax);
                            iMin = Convert.ToInt32(tmpMin);
                        }
                        else
                        {
                            iConfInst = Convert.ToInt32(strLetter1, 16);
                            iMax = Convert.ToInt32(strLetter1, 16);
                            iMin = Convert.ToInt32(strLetter1, 16);
                        }
                    }
                    else
                    {
                        string strLetter1 = pathArray[1];
                        if (strLetter1.Contains("Param"))
                        {
                            strLetter1 = strLetter1.TrimEnd(']');
                            strLetter1 = strLetter1.TrimStart('[');
                            string tmpMin = "0";
                            string tmpMax = "0";
                            int tmpDft = 0;
                            string tmpName = "";
                            GetParamValue(edsName, strLetter1, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                            iConfInst = Convert.ToInt32(tmpDft);
                            iMax = Convert.ToInt32(tmpMax);
                            iMin = Convert.ToInt32(tmpMin);
                        }
                        else
                        {
                            iConfInst = Convert.ToInt32(strLetter1, 16);
                            iMax = Convert.ToInt32(strLetter1, 16);
                            iMin = Convert.ToInt32(strLetter1, 16);
                        }

                        // Two-token values put the first token in the high byte: 01 2C gives
                        // 0x012C, 300. With Params, default, maximum and minimum are each combined
                        // the same way.
                        strLetter1 = pathArray[2];
                        if (strLetter1.Contains("Param"))
                        {
                            strLetter1 = strLetter1.TrimEnd(']');
                            strLetter1 = strLetter1.TrimStart('[');
                            string tmpMin = "0";
                            string tmpMax = "0";
                            int tmpDft = 0;
                            string tmpName = "";
                            GetParamValue(edsName, strLetter1, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                            iConfInst = iConfInst * 256 + Convert.ToInt32(tmpDft);
                            iMax = iMax * 256 + Convert.ToInt32(tmpMax);
                            iMin = iMin * 256 + Convert.ToInt32(tmpMin);
                        }
                        else
                        {
                            iConfInst = iConfInst * 256 + Convert.ToInt32(strLetter1, 16);
                            iMax = iMax * 256 + Convert.ToInt32(strLetter1, 16);
                            iMin = iMin * 256 + Convert.ToInt32(strLetter1, 16);
                        }
                    }
                }

                else if (pointer == Pointer.Instance)
                {
                    // Instance: the first header's type is used as the count of tokens to skip,
                    // which reaches the second header. In 20 04 24 07 it lands on 24 and reads 07;
                    // in 21 00 01 02 24 07 the skip of 3 lands on 24 at token 4.
                    string strLetter = pathArray[0];
                    int iSkipNum = ConnPathDataType(strLetter);
                    string strLetter1 = pathArray[iSkipNum + 1];	//第2個元素
                    int iDataType = ConnPathDataType(strLetter1);
                    if (iDataType == 0x00 || iDataType == 0x05 || iDataType == 0x04)
                        return false;
                    if (iDataType == 0x01)
                    {
                        string strLetter2 = pathArray[iSkipNum + 2];
                        if (strLetter2.Contains("Param"))
                        {
                            strLetter2 = strLetter2.TrimEnd(']');
                            strLetter2 = strLetter2.TrimStart('[');
                            string tmpMin = "0";
                            string tmpMax = "0";
                            int tmpDft = 0;
                            string tmpName = "";
                            GetParamValue(edsName, strLetter2, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                            iConfInst = Convert.ToInt32(tmpDft);
                            iMax = Convert.ToInt32(tmpMax);
                            iMin = Convert.ToInt32(tmpMin);
                        }
                        else
                        {
                            iConfInst = Convert.ToInt32(strLetter2, 16);
                            iMax = Convert.ToInt32(strLetter2, 16);
                            iMin = Convert.ToInt32(strLetter2, 16);
                        }
                    }
                    else if (iDataType == 0x03)
                    {
                        // With a two-token header, the two tokens right after it are combined,
                        // high byte first.
                        string strLetter2 = pathArray[iSkipNum + 2];	//第3個元素
                        if (strLetter2.Contains("Param"))
                        {
                            strLetter2 = strLetter2.TrimEnd(']');
                            strLetter2 = strLetter2.TrimStart('[');
                            string tmpMin = "0";
                            string tmpMax = "0";
                            int tmpDft = 0;
                            string tmpName = "";
                            GetParamValue(edsName, strLetter2, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                            iConfInst = Convert.ToInt32(tmpDft);
                            iMax = Convert.ToInt32(tmpMax);
                            iMin = Convert.ToInt32(tmpMin);
                        }
                        else
                        {
                            iConfInst = Convert.ToInt32(strLetter2, 16);
                            iMax = Convert.ToInt32(strLetter2, 16);
                            iMin = Convert.ToInt32(strLetter2, 16);
                        }

                        strLetter2 = pathArray[iSkipNum + 2 + 1];	//第4個元素
                        if (strLetter2.Contains("Param"))
                        {
                            strLetter2 = strLetter2.TrimEnd(']');
                            strLetter2 = strLetter2.TrimStart('[');
                            string tmpMin = "0";
                            string tmpMax = "0";
                            int tmpDft = 0;
                            string tmpName = "";
                            GetParamValue(edsName, strLetter2, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                            iConfInst = iConfInst * 256 + Convert.ToInt32(tmpDft);
                            iMax = iMax * 256 + Convert.ToInt32(tmpMax);
                            iMin = iMin * 256 + Convert.ToInt32(tmpMin);
                        }
                        else
                        {
                            iConfInst = iConfInst * 256 + Convert.ToInt32(strLetter2, 16);
                            iMax = iMax * 256 + Convert.ToInt32(strLetter2, 16);
                            iMin = iMin * 256 + Convert.ToInt32(strLetter2, 16);
                        }
                    }
                }

                else if (pointer == Pointer.O2TPoint)
                {
                    // O2TPoint: the skip counts of the first two headers are summed to reach the
                    // third header position.
                    int iSkipNum = 0;
                    string strLetter = pathArray[0];	//第1個元素
                    //0xC,0x30,0x21,0x24,0x2D

                    iSkipNum += ConnPathDataType(strLetter);
                    strLetter = pathArray[iSkipNum + 1];	//第2個元素
                    iSkipNum += ConnPathDataType(strLetter);
                    strLetter = pathArray[iSkipNum + 2];	//第3個元素
                    // A class header there (20, 21 or 22) is stepped over by 2, 4 or 6 tokens: 20
                    // 04 24 07 20 04 2C 64 still reads 64.
                    int iClassSubClassSkipNumber = GetSkipNumFromClassesDataType(strLetter);
                    strLetter = pathArray[iSkipNum + 2 + iClassSubClassSkipNumber];	//第4個元素
                    int iDataType = ConnPathDataType(strLetter);
                    if (iDataType == 0x00 || iDataType == 0x05 || iDataType == 0x04)
                        return false;
                    if (iDataType == 0x01)
                    {
                        string strLetter4 = pathArray[iSkipNum + 2 + iClassSubClassSkipNumber + 1]; //第5個元素
                        if (strLetter4.Contains("Param"))
                        {
                            strLetter4 = strLetter4.TrimEnd(']');
                            strLetter4 = strLetter4.TrimStart('[');
                            string tmpMin = "0";
                            string tmpMax = "0";
                            int tmpDft = 0;
                            string tmpName = "";
                            GetParamValue(edsName, strLetter4, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                            iConfInst = Convert.ToInt32(tmpDft);
                            iMax = Convert.ToInt32(tmpMax);
                            iMin = Convert.ToInt32(tmpMin);
                        }
                        else
                        {
                            iConfInst = Convert.ToInt32(strLetter4, 16);
                            iMax = Convert.ToInt32(strLetter4, 16);
                            iMin = Convert.ToInt32(strLetter4, 16);
                        }
                    }
                    else if (iDataType == 0x03)
                    {
                        string strLetter4 = pathArray[iSkipNum + 2 + iClassSubClassSkipNumber + 1];	//第5個元素
                        if (strLetter4.Contains("Param"))
                        {
                            strLetter4 = strLetter4.TrimEnd(']');
                            strLetter4 = strLetter4.TrimStart('[');
                            string tmpMin = "0";
                            string tmpMax = "0";
                            int tmpDft = 0;
                            string tmpName = "";
                            GetParamValue(edsName, strLetter4, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                            iConfInst = Convert.ToInt32(tmpDft);
                            iMax = Convert.ToInt32(tmpMax);
                            iMin = Convert.ToInt32(tmpMin);
                        }
                        else
                        {
                            iConfInst = Convert.ToInt32(strLetter4, 16);
                            iMax = Convert.ToInt32(strLetter4, 16);
                            iMin = Convert.ToInt32(strLetter4, 16);
                        }

                        strLetter4 = pathArray[iSkipNum + 2 + iClassSubClassSkipNumber + 1 + 1];	//第6個元素
                        if (strLetter4.Contains("Param"))
                        {
                            strLetter4 = strLetter4.TrimEnd(']');
                            strLetter4 = strLetter4.TrimStart('[');
                            string tmpMin = "0";
                            string tmpMax = "0";
                            int tmpDft = 0;
                            string tmpName = "";
                            GetParamValue(edsName, strLetter4, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                            iConfInst = iConfInst * 256 + Convert.ToInt32(tmpDft);
                            iMax = iMax * 256 + Convert.ToInt32(tmpMax);
                            iMin = iMin * 256 + Convert.ToInt32(tmpMin);
                        }
                        else
                        {
                            iConfInst = iConfInst * 256 + Convert.ToInt32(strLetter4, 16);
                            iMax = iMax * 256 + Convert.ToInt32(strLetter4, 16);
                            iMin = iMin * 256 + Convert.ToInt32(strLetter4, 16);
                        }
                    }
                }
                #endregion
                #region "T2O Instance Section"
                else if (pointer == Pointer.T2OPoint)
                {
                    // T2OPoint repeats the O=>T walk to find the O=>T header, then continues past
                    // it.
                    int iSkipNum = 0;
                    //20 04 24 00 2C 64 20 04 24 00 2C 61 2B
                    string strLetter = pathArray[0];	//第1個元素
                    iSkipNum += ConnPathDataType(strLetter);
                    strLetter = pathArray[iSkipNum + 1];	//第2個元素
                    iSkipNum += ConnPathDataType(strLetter);
                    strLetter = pathArray[iSkipNum + 2];	//第3個元素
                    int iClassSubClassSkipNumber1 = GetSkipNumFromClassesDataType(strLetter);
                    strLetter = pathArray[iSkipNum + 2 + iClassSubClassSkipNumber1];	//第4個元素
                    // iSkipNum gains the O=>T header's type plus its class skip, so the T=>O
                    // header is sought three tokens further, after one more optional class header.
                    iSkipNum += ConnPathDataType(strLetter) + iClassSubClassSkipNumber1;
                    strLetter = pathArray[iSkipNum + 3];	//第1個元素
                    int iClassSubClassSkipNumber2 = GetSkipNumFromClassesDataType(strLetter);
                    strLetter = pathArray[iSkipNum + 3 + iClassSubClassSkipNumber2];	//第2個元素
                    int iDataType = ConnPathDataType(strLetter);
                    if (iDataType == 0x00 || iDataType == 0x05 || iDataType == 0x04)
                        return false;
                    if (iDataType == 0x01)
                    {
                        string strLetter4 = pathArray[iSkipNum + 3 + iClassSubClassSkipNumber2 + 1];	//第3個元素
                        if (strLetter4.Contains("Param"))
                        {
                            strLetter4 = strLetter4.TrimEnd(']');
                            strLetter4 = strLetter4.TrimStart('[');
                            string tmpMin = "0";
                            string tmpMax = "0";
                            int tmpDft = 0;
                            string tmpName = "";
                            GetParamValue(edsName, strLetter4, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                            iConfInst = Convert.ToInt32(tmpDft);
                            iMax = Convert.ToInt32(tmpMax);
                            iMin = Convert.ToInt32(tmpMin);
                        }
                        else
                        {
                            iConfInst = Convert.ToInt32(strLetter4, 16);
                            iMax = Convert.ToInt32(strLetter4, 16);
                            iMin = Convert.ToInt32(strLetter4, 16);
                        }
                    }
                    else if (iDataType == 0x03)
                    {
                        string strLetter4 = pathArray[iSkipNum + 3 + iClassSubClassSkipNumber2 + 1];	//第3個元素
                        if (strLetter4.Contains("Param"))
                        {
                            strLetter4 = strLetter4.TrimEnd(']');
                            strLetter4 = strLetter4.TrimStart('[');
                            string tmpMin = "0";
                            string tmpMax = "0";
                            int tmpDft = 0;
                            string tmpName = "";
                            GetParamValue(edsName, strLetter4, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                            iConfInst = Convert.ToInt32(tmpDft);
                            iMax = Convert.ToInt32(tmpMax);
                            iMin = Convert.ToInt32(tmpMin);
                        }
                        else
                        {
                            iConfInst = Convert.ToInt32(strLetter4, 16);
                            iMax = Convert.ToInt32(strLetter4, 16);
                            iMin = Convert.ToInt32(strLetter4, 16);
                        }

                        strLetter4 = pathArray[iSkipNum + 3 + iClassSubClassSkipNumber2 + 1 + 1];	//第4個元素
                        if (strLetter4.Contains("Param"))
                        {
                            strLetter4 = strLetter4.TrimEnd(']');
                            strLetter4 = strLetter4.TrimStart('[');
                            string tmpMin = "0";
                            string tmpMax = "0";
                            int tmpDft = 0;
                            string tmpName = "";
                            GetParamValue(edsName, strLetter4, ref tmpMin, ref tmpMax, ref tmpDft, ref tmpName);
                            iConfInst = iConfInst * 256 + Convert.ToInt32(tmpDft);
                            iMax = iMax * 256 + Convert.ToInt32(tmpMax);
                            iMin = iMin * 256 + Convert.ToInt32(tmpMin);
                        }
                        else
                        {
                            iConfInst = iConfInst * 256 + Convert.ToInt32(strLetter4, 16);
                            iMax = iMax * 256 + Convert.ToInt32(strLetter4, 16);
                            iMin = iMin * 256 + Convert.ToInt32(strLetter4, 16);
                        }
                    }
                }
                #endregion
                // Convert.ToUInt16 throws for values outside 0 to 65535, such as a negative Param
                // minimum. The catch then zeros all three outputs and returns false.
                conf = Convert.ToUInt16(iConfInst);
                max = Convert.ToUInt16(iMax);
                min = Convert.ToUInt16(iMin);

                return true;
            }
            catch (Exception)
            {
                // Only exceptions zero the outputs; the early false returns leave them as they
                // were.
                conf = 0; max = 0; min = 0;
                return false;
            }
        }

        /// <summary>
        /// 路徑位址消耗數
        /// </summary>
        private int ConnPathDataType(string dataType)
        {
            // Count of value tokens after a header: 1 after 20, 24, 2C, 30; 3 after 21, 25, 2D,
            // 31; 5 after 22, 26, 2E, 32; 4 after 01; 0 otherwise. These are the 8-, 16- and
            // 32-bit CIP logical segment headers. ConnectionPath rejects 0, 4 and 5 at a header
            // position.
            dataType = dataType.ToUpper();
            if (dataType == @"20" || dataType == @"24" || dataType == @"2C" || dataType == @"30")
                return 1;
            else if (dataType == @"21" || dataType == @"25" || dataType == @"2D" || dataType == @"31")
                return 3;
            else if (dataType == @"22" || dataType == @"26" || dataType == @"2E" || dataType == @"32")
                return 5;
            else if (dataType == @"01")
                return 4;
            else
                return 0;
        }
        /// <summary>
        /// O2T及T2O之後的數字是Class --2個;Instance/ConnPoint -- 4個;ConnPoint -- 6個;Port 1個
        /// </summary>
        private int GetSkipNumFromClassesDataType(string dataType)
        {
            // Tokens occupied by a class segment found where the next header is expected: 2 for
            // 20, 4 for 21, 6 for 22. Any other token gives 0, so an absent class segment costs
            // nothing.
            dataType = dataType.ToUpper();
            if (dataType == @"20")
                return 2;
            else if (dataType == @"21")
                return 4;
            else if (dataType == @"22")
                return 6;
            else
                return 0;
        }

        private bool Has32BitConnectionPointer(string edsName, string connectionKey)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            int iCnt = valueList.Count;
            // A path exactly equal to SYMBOL_ANSI is a tag path, which has no instances and is
            // kept.
            string strO2T_Connection_Path = valueList[iCnt - 1];
            bool ret = false;
            if (strO2T_Connection_Path.Equals(@"SYMBOL_ANSI")) // Tag connection no instance
                return ret;
            ushort conf = 0;
            string[] pathArray = strO2T_Connection_Path.Split(new char[] { ' ' });

            // The path is walked once per Pointer value; the first failing walk marks the key for
            // removal. With no 01 trimming, a path starting with 01 fails the Class walk at once.
            foreach (Pointer p in Enum.GetValues(typeof(Pointer)))
            {
                ushort max = 0, min = 0;
                if (!ConnectionPath(edsName, pathArray, p, ref conf, ref max, ref min))
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }
        public string GetConnectionPath(DataExBlock blk)
        {
            try
            {
                // A block without a connection key has no path.
                if (!string.IsNullOrWhiteSpace(blk.ConnectionKey))
                {
                    List<string> valueList = new List<string>();
                    EdsParser ep = EdsParser.GetInstance();
                    ep.ReadStringList(blk.AdapterEdsName, @"Connection Manager", blk.ConnectionKey, ref valueList);
                    int iCnt = valueList.Count;
                    string strO2T_Connection_Path = valueList[iCnt - 1];
                    // A path with Param tokens gets the block's own instance numbers written in. A
                    // fixed path is returned with its spaces removed, 20 04 24 07 becoming
                    // 20042407. A path holding both Param and SYMBOL_ANSI gives an empty string.
                    if (strO2T_Connection_Path.Contains("Param"))
                    {
                        if (!strO2T_Connection_Path.Contains("SYMBOL_ANSI"))
                        {
                            string path = CreateNewConnectionPath(blk);
                            return path;
                        }
                        else
                            return "";
                    }
                    else
                        return strO2T_Connection_Path.Replace(" ", "");
                }
                else
                    return "";
            }
            catch (Exception)
            {
                // Any read failure gives an empty string.
                return "";
            }
        }
        private string CreateNewConnectionPath(DataExBlock blk)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(blk.AdapterEdsName, @"Connection Manager", blk.ConnectionKey, ref valueList);
            int iCnt = valueList.Count;
            string strO2T_Connection_Path = valueList[iCnt - 1];
            string[] pathArray = strO2T_Connection_Path.Split(new char[] { ' ' });
            int offset = 0;
            // count numbers the headers from 0. Header 1 gets Config_Inst, 2 gets O2T_Inst and 3
            // gets T2O_Inst; header 0 and later ones keep their tokens.
            for (int i = 0, count = 0; i < pathArray.Length; i += offset)
            {
                string path = pathArray[i];
                if (ConnPathDataType(path) == 0x01)
                {
                    if (pathArray[i + 1].Contains("Param"))
                    {
                        // One-token values are written as two hex digits: O2T_Inst 100 becomes 64.
                        if (count == 1)
                            pathArray[i + 1] = blk.Config_Inst.ToString("X2");
                        else if (count == 2)
                            pathArray[i + 1] = blk.O2T_Inst.ToString("X2");
                        else if (count == 3)
                            pathArray[i + 1] = blk.T2O_Inst.ToString("X2");
                    }
                }
                else if (ConnPathDataType(path) == 0x03)
                {
                    if (pathArray[i + 1].Contains("Param"))
                    {
                        // Two-token values use the four-digit form. If the first token is a Param,
                        // it takes the high two digits, 300 giving 01; only when it is not does a
                        // Param in the second token take the low two, 2C.
                        if (count == 1)
                            pathArray[i + 1] = blk.Config_Inst.ToString("X4").Substring(0, 2);
                        else if (count == 2)
                            pathArray[i + 1] = blk.O2T_Inst.ToString("X4").Substring(0, 2);
                        else if (count == 3)
                            pathArray[i + 1] = blk.T2O_Inst.ToString("X4").Substring(0, 2);
                    }
                    else if (pathArray[i + 2].Contains("Param"))
                    {
                        if (count == 1)
                            pathArray[i + 2] = blk.Config_Inst.ToString("X4").Substring(2);
                        else if (count == 2)
                            pathArray[i + 2] = blk.O2T_Inst.ToString("X4").Substring(2);
                        else if (count == 3)
                            pathArray[i + 2] = blk.T2O_Inst.ToString("X4").Substring(2);
                    }
                }
                // Step to the next header; an unknown token steps by one.
                offset = ConnPathDataType(path) + 1;
                count++;
            }
            // Tokens are joined with no separator. 20 04 24 [Param1] 2C [Param2] 2C [Param3] with
            // instances 7, 100 and 101 gives 200424072C642C65.
            strO2T_Connection_Path = string.Join("", pathArray);
            return strO2T_Connection_Path;
        }
        public string GetConnectionPath_Property(string edsName, string connectionKey)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                int iCnt = valueList.Count;
                // Raw last item with spaces and Param tokens kept; an empty string on failure.
                string strO2T_Connection_Path = valueList[iCnt - 1];
                return strO2T_Connection_Path;
            }
            catch (Exception)
            {
                return "";
            }
        }

        public double GetNewScaling(int digit, int oldValue, int offset, int multi, int bas, int div)
        {
            double newValue = 0;
            // oldValue 100, offset -10, multi 2, bas 1, div 4, digit 1 gives 90 × 2 × 1 / 4 =
            // 45.0. Math.Round uses banker's rounding by default, so 2.25 at one digit gives 2.2.
            // A zero div yields Infinity or NaN, not an exception.
            newValue = ((double)(oldValue + offset) * (double)multi * (double)bas / (double)div);
            newValue = Math.Round(newValue, digit);
            return newValue;
        }

        public double GetOldScaling(int digit, double newValue, int offset, int multi, int bas, int div)
        {
            double oldValue = 0;
            // Inverse of GetNewScaling: 45.0 with the same factors gives 45 × 4 / 1 / 2 − (−10) =
            // 100. Rounding is applied to the input, not to the result.
            newValue = Math.Round(newValue, digit);
            oldValue = ((double)newValue * (double)div / (double)bas / (double)multi) - (double)offset;
            return oldValue;
        }

        /// <summary>
        /// 取得ConfigData中的設備建議Quantity
        /// </summary>
        public void GetConfigDeviceQuantity(string edsName, string connectionKey, bool isT2O, out ParamInfo paramInfo)
        {
            // paramInfo stays null when the format is blank, not an Assem, or when any step
            // throws.
            paramInfo = null;

            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                int iCnt = valueList.Count;
                string configData = valueList[10];
                string configFormat = valueList[11];

                if (configFormat != "")
                {
                    if (configFormat.Substring(0, 5) == @"Assem")
                    {
                        // T=>O looks for a parameter whose name has Input and Quantity; O=>T looks
                        // for Output and Quantity.
                        if (isT2O)
                            paramInfo = GetT2ODeviceQuantity(edsName, configFormat);
                        else
                            paramInfo = GetO2TDeviceQuantity(edsName, configFormat);
                    }
                }
            }
            catch (Exception)
            { }
        }

        private ParamInfo GetT2ODeviceQuantity(string edsName, string configFormat)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Assembly", configFormat, ref valueList);

            ParamInfo resParamInfo = null;

            // Every item of the assembly entry containing Param is tried as a key, in item order.
            var paramList = valueList.FindAll(item => item.Contains(@"Param"));
            for (int i = 0; i < paramList?.Count; i++)
            {
                GetParaData(edsName, paramList[i], out resParamInfo);
                //要找Param Name為 Input Quantity
                if (resParamInfo?.Name != null)
                {
                    // Regex.IsMatch with plain words works as a case-sensitive substring test. The
                    // first name holding both words ends the search.
                    if (Regex.IsMatch(resParamInfo.Name, "Input") && Regex.IsMatch(resParamInfo.Name, "Quantity"))
                    {
                        break;
                    }
                }
            }

            // With no match, the ParamInfo of the last Param tried is returned. It is null only
            // when the entry holds no Param item.
            return resParamInfo;
        }

        /// <summary>
        /// Same search as GetT2ODeviceQuantity, with Output in place of Input.
        /// </summary>
        private ParamInfo GetO2TDeviceQuantity(string edsName, string configFormat)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Assembly", configFormat, ref valueList);

            ParamInfo resParamInfo = null;

            var paramList = valueList.FindAll(item => item.Contains(@"Param"));
            for (int i = 0; i < paramList?.Count; i++)
            {
                GetParaData(edsName, paramList[i], out resParamInfo);
                //要找Param Name為 Output Quantity
                if (resParamInfo?.Name != null)
                {
                    if (Regex.IsMatch(resParamInfo.Name, "Output") && Regex.IsMatch(resParamInfo.Name, "Quantity"))
                    {
                        break;
                    }
                }
            }

            return resParamInfo;
        }

        /// <summary>
        /// 取得ConfigData中的設備參數清單
        /// </summary>
        public void GetConnectionConfigureData(string edsName, string connectionKey, out List<ParamInfo> paramInfoList)
        {
            // The list is created before anything can fail, so callers get a list, possibly
            // partial after an exception.
            paramInfoList = new List<ParamInfo>();
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                int iCnt = valueList.Count;
                string configData = valueList[10];
                string configFormat = valueList[11];

                if (configFormat != "")
                {
                    if (configFormat.Substring(0, 5) == @"Assem")
                    {
                        List<string> valueList_assem = new List<string>();
                        ep.ReadStringList(edsName, @"Assembly", configFormat, ref valueList_assem);

                        // One ParamInfo per item containing Param, in item order, built by
                        // GetParaData.
                        var paramList = valueList_assem.FindAll(item => item.Contains(@"Param"));
                        for (int i = 0; i < paramList?.Count; i++)
                        {
                            ParamInfo resParamInfo;
                            GetParaData(edsName, paramList[i], out resParamInfo);
                            if (resParamInfo != null)
                            {
                                paramInfoList.Add(resParamInfo);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 取得ConfigData中的設備參數資訊
        /// </summary>
        public void GetParaData(string edsName, string paraKey, out ParamInfo paramInfo)
        {
            List<string> valueList = new List<string>();
            string valMin = "0"; string valMax = "0"; int valDft = 0; string valName = "";
            // Only name, range and default are filled; BitSize, ReadOnly and combo data keep their
            // defaults. A Params entry with fewer than twelve items makes GetParamValue throw to
            // the caller.
            GetParamValue(edsName, paraKey, ref valMin, ref valMax, ref valDft, ref valName);
            paramInfo = new ParamInfo { Name = valName, Min = valMin, Max = valMax, DValue = valDft };
        }

        /// <summary>
        /// 取得ConfigData中的設備Index
        /// </summary>
        public void GetConfigDeviceIndex(string edsName, string connectionKey, bool isT2O, out ParamInfo paramInfo)
        {
            // Same flow as GetConfigDeviceQuantity. paramInfo stays null when the format is blank,
            // not an Assem, or a step throws.
            paramInfo = null;

            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
                int iCnt = valueList.Count;
                string configData = valueList[10];
                string configFormat = valueList[11];

                if (configFormat != "")
                {
                    if (configFormat.Substring(0, 5) == @"Assem")
                    {
                        if (isT2O)
                            paramInfo = GetT2ODeviceIndex(edsName, configFormat);
                        else
                            paramInfo = GetO2TDeviceIndex(edsName, configFormat);
                    }
                }
            }
            catch (Exception)
            { }
        }

        private ParamInfo GetT2ODeviceIndex(string edsName, string configFormat)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Assembly", configFormat, ref valueList);

            ParamInfo resParamInfo = null;

            var paramList = valueList.FindAll(item => item.Contains(@"Param"));
            for (int i = 0; i < paramList?.Count; i++)
            {
                GetParaData(edsName, paramList[i], out resParamInfo);
                //要找Param Name為 Input DeviceIndex
                if (resParamInfo?.Name != null)
                {
                    // Same search pattern as the quantity finders, for a name containing Input and
                    // DeviceIndex.
                    if (Regex.IsMatch(resParamInfo.Name, "Input") && Regex.IsMatch(resParamInfo.Name, "DeviceIndex"))
                    {
                        break;
                    }
                }
            }

            return resParamInfo;
        }

        private ParamInfo GetO2TDeviceIndex(string edsName, string configFormat)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Assembly", configFormat, ref valueList);

            ParamInfo resParamInfo = null;

            var paramList = valueList.FindAll(item => item.Contains(@"Param"));
            for (int i = 0; i < paramList?.Count; i++)
            {
                GetParaData(edsName, paramList[i], out resParamInfo);
                //要找Param Name為 Output DeviceIndex
                if (resParamInfo?.Name != null)
                {
                    // Output counterpart: the first name containing Output and DeviceIndex ends
                    // the search.
                    if (Regex.IsMatch(resParamInfo.Name, "Output") && Regex.IsMatch(resParamInfo.Name, "DeviceIndex"))
                    {
                        break;
                    }
                }
            }

            return resParamInfo;
        }

        public bool GetConfigData_SlaveDevTypeAndValue(string edsName, string connectionKey, bool read, ref Dictionary<ushort, string> devTypeAndValue)
        {
            List<string> valueList = new List<string>();
            EdsParser ep = EdsParser.GetInstance();
            ep.ReadStringList(edsName, @"Connection Manager", connectionKey, ref valueList);
            int iCnt = valueList.Count;
            string T2O_Format = valueList[10];
            string O2T_Format = valueList[11];
            // Item 11 must name an Assem entry; its DeviceType members supply the choices.
            if (O2T_Format != "")
            {
                if (O2T_Format.Substring(0, 5) == @"Assem")
                    return GetAssem_InOutDevTypeAndValue(edsName, O2T_Format, read, ref devTypeAndValue);
                return false;
            }
            else
                return false;
        }

        private bool GetAssem_InOutDevTypeAndValue(string edsName, string assemKey, bool read, ref Dictionary<ushort, string> enumMapping)
        {
            try
            {
                List<string> valueList = new List<string>();
                EdsParser ep = EdsParser.GetInstance();
                ep.ReadStringList(edsName, @"Assembly", assemKey, ref valueList);

                var commonKey = string.Empty; //assem key for transfer device type.
                var specKey = string.Empty; //assem key for transfer spec. device type.

                // read selects the first member whose name has Input and DeviceType; otherwise the
                // first with Output and DeviceType. Only the matching key is stored, and the other
                // stays empty.
                var paramList = valueList.FindAll(item => item.Contains(@"Param"));
                for (int i = 0; i < paramList?.Count; i++)
                {
                    ParamInfo resParamInfo;
                    GetParaData(edsName, paramList[i], out resParamInfo);
                    if (resParamInfo?.Name != null)
                    {
                        if (read)
                        {
                            if (Regex.IsMatch(resParamInfo.Name, "Input") && Regex.IsMatch(resParamInfo.Name, "DeviceType"))
                            {
                                commonKey = paramList[i];
                                break;
                            }
                        }
                        else
                        {
                            if (Regex.IsMatch(resParamInfo.Name, "Output") && Regex.IsMatch(resParamInfo.Name, "DeviceType"))
                            {
                                specKey = paramList[i];
                                break;
                            }
                        }
                    }
                }

                // The caller's dictionary is replaced by a new one here, so a false result from
                // the key checks below hands back an empty map rather than old content.
                enumMapping = new Dictionary<ushort, string>();
                if (read)
                {
                    //check if key for common device type is found.
                    if (string.IsNullOrEmpty(commonKey))
                        return false;

                    // Param9 gives Enum9, whose value-to-text pairs become the result.
                    string tmpEnumInType = "Enum" + commonKey.Substring(5, commonKey.Length - 5);
                    bool readSuccess = GetEnumValue(edsName, tmpEnumInType, ref enumMapping);
                    if (!readSuccess)
                        return false;
                }
                else
                {
                    //check if key for spec. device type is found.
                    if (string.IsNullOrEmpty(specKey))
                        return false;

                    string tmpEnumOutType = "Enum" + specKey.Substring(5, specKey.Length - 5);
                    bool readSuccess = GetEnumValue(edsName, tmpEnumOutType, ref enumMapping);
                    if (!readSuccess)
                        return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }




}
