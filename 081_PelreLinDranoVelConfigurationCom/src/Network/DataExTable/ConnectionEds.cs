using System;
using System.Globalization;
using System.Collections.Generic;
using PelreLin.DranoVel.Core.IO;
using System.Text.RegularExpressions;
using System.Linq;
using System.Text;

namespace PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable
{
    /// <summary>
    /// Holds no instance state: each call fetches the parser singleton and names the file it wants,
    /// so any instance gives the same answers (HasTagConn even creates a fresh one for its own
    /// use).
    /// </summary>
    public class ConnectionEds
    {
        /// <summary>
        /// Base added to both bytes of the value given to GetAdapterDefaultValue when it forms a
        /// Params key; for example 0x0203 gives 2 + 1000 + 3 and so the key Param1005.
        /// </summary>
        public const int AdapterDefaultValueStart = 1000;

        /// <summary>
        /// Decides from the first key listed in the Connection Manager section alone: if that key
        /// starts with Proxy, compared ordinally and so case-sensitively, the file counts as RTU.
        /// An empty section leaves connectKey as the empty string and yields false.
        /// </summary>
        public bool IsRTU(string edsName)
        {
            // Every method takes the parser from GetInstance and passes the file path on each
            // read, so the path, not the parser, selects the file.
            EdsParser edsUnit = EdsParser.GetInstance();

            List<String> listKeyName = new List<string>();
            string connectKey = "";
            edsUnit.ReadSection(edsName, "Connection Manager", ref listKeyName);
            // The loop copies only the first key and stops at once; it reads element 0 without an
            // index check, so an empty list simply skips it.
            foreach (string key in listKeyName)
            {
                connectKey = key;
                break;
            }
            if (connectKey.StartsWith("Proxy", StringComparison.Ordinal))
                return true;
            return false;
        }

        /// <summary>
        /// Fills allConnectionKey with the keys of the Connection Manager section through
        /// ReadSection. With isRTUConn true the list is returned as read; otherwise keys lacking
        /// the text Connection are dropped first and then every key IsVaildConnection rejects.
        /// </summary>
        public void GetAllConnectionKey(string edsName, ref List<string> allConnectionKey, bool isRTUConn)
        {
            EdsParser edsUnit = EdsParser.GetInstance();
            edsUnit.ReadSection(edsName, "Connection Manager", ref allConnectionKey);

            if (!isRTUConn)
            {
                // The null-conditional test guards against ReadSection leaving the list null; a
                // null or empty list skips both filtering steps.
                if (allConnectionKey?.Count > 0)
                {
                    // StartsWithConnection returns true for keys that do not contain Connection,
                    // so RemoveAll keeps only keys containing it anywhere, for example
                    // ProxyConnection2 as well as Connection1.
                    allConnectionKey.RemoveAll(StartsWithConnection);
                    // Walks from the end so that removing the current entry never shifts an entry
                    // not yet visited.
                    for (int i = allConnectionKey.Count - 1; i >= 0; i--)
                    {
                        string connectionKey = allConnectionKey[i];
                        // Each check rereads the entry several times through the size, trigger,
                        // transport, parameter and path helpers, so filtering costs one full
                        // IsVaildConnection per key.
                        if (!IsVaildConnection(edsName, connectionKey))
                        {
                            // Remove deletes the first entry equal to the key; with distinct
                            // section keys that is the entry at index i.
                            allConnectionKey.Remove(connectionKey);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rejects a key only when every indicator is empty at once: no size in either direction,
        /// zero trigger bits (16-18 of field 0), zero transport bits (24-27 of field 0), connection
        /// parameters exactly 0x110000 and a path exactly 20 01 24 01. A single non-empty indicator
        /// makes the connection valid; a null or empty file name or key is invalid.
        /// </summary>
        private bool IsVaildConnection(string edsName, string connectionKey)
        {
            if (!String.IsNullOrEmpty(edsName) && !String.IsNullOrEmpty(connectionKey))
            {
                bool hasOutputSize = true;
                ParamInfo outputParamInfo = null;
                // The T2O size reader feeds the output flag and the O2T reader below feeds the
                // input flag; each returns 0 with a null ParamInfo on any failure.
                ushort outputSize = GetT2O_Size(edsName, connectionKey, out outputParamInfo);
                // A size counts as absent when it is 0 and either no parameter stood behind it or
                // that parameter's range is exactly "0" to "0"; a parameter with default 0 but a
                // wider range such as 0 to 500 still counts as a size.
                if ((outputSize == 0 && outputParamInfo == null)
                    || (outputSize == 0 && outputParamInfo != null && outputParamInfo.Min == "0" && outputParamInfo.Max == "0"))
                {
                    hasOutputSize = false;
                }
                bool hasInputSize = true;
                ParamInfo inputParamInfo = null;
                ushort inputSize = GetO2T_Size(edsName, connectionKey, out inputParamInfo);
                if ((inputSize == 0 && inputParamInfo == null)
                    || (inputSize == 0 && inputParamInfo != null && inputParamInfo.Min == "0" && inputParamInfo.Max == "0"))
                {
                    hasInputSize = false;
                }
                // These two helpers return 0 on any exception, so an unreadable field 0 also
                // counts as having neither trigger nor transport bits.
                uint hasTriggerMode = GetSupportTriggerMode(edsName, connectionKey);
                uint hasTransportMode = GetTransport(edsName, connectionKey);
                // GetConnectionParameters returns 0 on failure, which differs from 0x110000, so an
                // unreadable field 1 counts as having parameters.
                bool hasParameters = !(GetConnectionParameters(edsName, connectionKey) == 0x110000);
                // Compared as raw text with its spaces; the read returns an empty string on
                // failure, which differs from the literal and so counts as having a path.
                bool hasConnectionPath = !(GetConnectionPath_Property(edsName, connectionKey) == "20 01 24 01");
                // All six conditions must hold together; the test is a conjunction, not a count,
                // so order of evaluation has no effect on the result.
                if (!hasOutputSize && !hasInputSize && hasTriggerMode == 0 && hasTransportMode == 0 && !hasParameters && !hasConnectionPath)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Collects keys whose connection name (third field from the end) is blank or whose path
        /// holds a value ConnectionPath cannot decode. A key failing both tests is added twice, and
        /// the list passed in is left unchanged.
        /// </summary>
        private List<string> DeleteKey(string edsName, List<string> allConnectionKey)
        {
            List<string> removeList = new List<string>();
            foreach (string connectionKey in allConnectionKey)
            {
                // GetConnectionName returns an empty string both for a blank name and for an entry
                // it cannot read, so unreadable entries are collected as well.
                if (String.IsNullOrWhiteSpace(GetConnectionName(edsName, connectionKey)))
                {
                    removeList.Add(connectionKey);
                }
                // Has32BitConnectionPointer has no catch, so an unreadable entry here throws to
                // the caller instead of being collected.
                if (Has32BitConnectionPointer(edsName, connectionKey))
                {
                    removeList.Add(connectionKey);
                }
            }
            return removeList;
        }

        /// <summary>
        /// Returns true for names beginning with Connection, using the culture-sensitive StartsWith
        /// overload; a null argument throws.
        /// </summary>
        public static bool StartsWithRTUConnection(string s)
        {
            return s.StartsWith("Connection");
        }

        /// <summary>
        /// Despite its name, returns true when the text Connection appears nowhere in s;
        /// GetAllConnectionKey passes it to RemoveAll to discard such keys.
        /// </summary>
        public static bool StartsWithConnection(string s)
        {
            return !s.Contains("Connection");
        }

        /// <summary>
        /// Takes the third field from the end of the entry as the name. An entry with fewer than
        /// three fields, or a missing key that leaves the list empty, makes the index throw, and
        /// the catch turns that into an empty string.
        /// </summary>
        public string GetConnectionName(string edsName, string connectionKey)
        {
            try
            {
                EdsParser segmentFaultUnit = EdsParser.GetInstance();

                List<string> connectionString = new List<string>();
                // ReadStringList fills the list through ref with the fields of one entry, in file
                // order; every positional read in this class depends on that order.
                segmentFaultUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionString);

                int count = connectionString.Count;
                // With count 3 the name is field 0; with fewer fields the index is negative and
                // throws.
                string connectionName = connectionString[count - 3];
                return connectionName;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Reads bits 8 to 10 of field 1, the connection parameters word. Any failure, including a
        /// missing entry or a field shorter than two characters, returns 0.
        /// </summary>
        public ushort GetO2T_RunIdle(string edsName, string connectionKey)
        {
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

                int iCount = strConnectStrings.Count;
                // Field 1 is expected to carry a two-character prefix such as 0x, which
                // Substring(2, Length - 2) removes before hex parsing.
                string strRun_Idle = strConnectStrings[1];
                // Example: field 1 = 0x00000A00 is bits ...1010 0000 0000, so bits 8 to 10 read
                // 010 and the result is 2.
                return (ushort)hex2binary(strRun_Idle.Substring(2, strRun_Idle.Length - 2), 8, 10);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Same bit range as the two-argument form but with no catch, so a missing entry or a bad
        /// field throws to the caller. A key containing ProxiedConnect names a connection that the
        /// owner file defines, so the key is rewritten and looked up there.
        /// </summary>
        public ushort GetO2T_RunIdle(string edsName, string connectionKey, string ownerEDSPath)
        {
            List<string> strConnectStrings = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            // The test uses Contains, so the marker may sit anywhere in the key, but the rewrite
            // below always puts ProxyConnect at the front.
            if (connectionKey.Contains("ProxiedConnect"))
            {
                // Replace removes every occurrence and the prefix is then added, so
                // ProxiedConnect3 becomes 3 and then ProxyConnect3.
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref strConnectStrings);
            }
            else
            {
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);
            }

            int iCount = strConnectStrings.Count;
            // Field 1 must exist in whichever file was read; with fewer than two fields the index
            // throws.
            string strRun_Idle = strConnectStrings[1];
            return (ushort)hex2binary(strRun_Idle.Substring(2, strRun_Idle.Length - 2), 8, 10);
        }
        /// <summary>
        /// Reads bits 12 to 14 of field 1, with the same owner-file redirection and no exception
        /// handling.
        /// </summary>
        public ushort GetT2O_RunIdle(string edsName, string connectionKey, string ownerEDSPath)
        {
            List<string> strConnectStrings = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref strConnectStrings);
            }
            else
            {
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);
            }

            int iCount = strConnectStrings.Count;
            string strRun_Idle = strConnectStrings[1];
            // Example: field 1 = 0x00003000 has bits 12 and 13 set, so bits 12 to 14 read 011 and
            // the result is 3.
            return (ushort)hex2binary(strRun_Idle.Substring(2, strRun_Idle.Length - 2), 12, 14);
        }
        /// <summary>
        /// Two-argument form of the bits 12 to 14 read; any failure returns 0.
        /// </summary>
        public ushort GetT2O_RunIdle(string edsName, string connectionKey)
        {
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

                int iCount = strConnectStrings.Count;
                string strRun_Idle = strConnectStrings[1];
                // The cast to ushort is lossless because a three-bit slice is at most 7.
                return (ushort)hex2binary(strRun_Idle.Substring(2, strRun_Idle.Length - 2), 12, 14);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Decodes the O2T point from the connection path, the last field of the entry. A path
        /// containing SYMBOL_ANSI reports instance 0 and success while leaving max and min as the
        /// caller set them. Otherwise the whole split path, with no port segment removed, goes to
        /// ConnectionPath and its result is passed through.
        /// </summary>
        public bool GetO2TInst(string edsName, string connectionKey, ref ushort o2tInst, ref ushort o2tInstMax, ref ushort o2tInstMin)
        {
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);
                int iCount = strConnectStrings.Count;
                // iCount - 1 selects the last field; an empty list gives index -1, which throws
                // and lands in the catch as false.
                string strConnPath = strConnectStrings[iCount - 1];
                // Uses Contains, so any path mentioning SYMBOL_ANSI is treated as symbolic,
                // whereas IsTagConnect requires the whole field to equal it.
                if (strConnPath.Contains("SYMBOL_ANSI"))
                {
                    o2tInst = 0;
                    return true;
                }
                // Splits on single spaces; consecutive spaces produce empty tokens, which
                // ConnPathDataType classifies as type 0.
                string[] pathArray = strConnPath.Split(' ');
                // Example: 20 04 24 66 2C 64 2C 65 yields O2T instance 0x64, that is 100, with min
                // and max 100 because no Param token is involved.
                if (ConnectionPath(edsName, pathArray, Pointer.O2TPoint, ref o2tInst, ref o2tInstMax, ref o2tInstMin))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Differs from the plain form by the owner-file redirection and by removing a two-token
        /// segment that starts with 01 before decoding. If 01 is neither the first token nor the
        /// second-to-last, the trimmed list stays empty, ConnectionPath fails on its first index,
        /// and the method returns false.
        /// </summary>
        public bool GetO2TInst(string edsName, string connectionKey, ref ushort o2tInst, ref ushort o2tInstMax, ref ushort o2tInstMin, string ownerEDSPath)
        {
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                // Both branches fill the same list, so everything after this point works the same
                // whichever file supplied the entry.
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = "ProxyConnect" + connectionKey;
                    releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref strConnectStrings);
                }
                else
                {
                    releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);
                }
                int iCount = strConnectStrings.Count;
                // The path is the last field of the entry as read from either file.
                string strConnPath = strConnectStrings[iCount - 1];
                if (strConnPath.Contains("SYMBOL_ANSI"))
                {
                    o2tInst = 0;
                    return true;
                }
                string[] pathArray = strConnPath.Split(' ');
                List<string> pathArray1 = new List<string>();
                // Example: 01 00 20 04 24 66 2C 64 2C 65 loses its first two tokens, while 20 04
                // 24 66 2C 64 2C 65 01 00 loses its last two; both then decode to O2T instance
                // 100.
                if (pathArray[0].Equals("01"))
                {
                    for (int i = 2; i < pathArray.Length; i++)
                    {
                        pathArray1.Add(pathArray[i]);
                    }
                }
                else
                {
                    // Checked only when the path does not start with 01; a path of a single token
                    // makes Length - 2 negative and the index throws into the catch.
                    if (pathArray[pathArray.Length - 2].Equals("01"))
                    {
                        for (int i = 0; i < pathArray.Length - 2; i++)
                        {
                            pathArray1.Add(pathArray[i]);
                        }
                    }
                }
                // The trimmed array is passed, so ConnectionPath counts segments from the first
                // non-port segment.
                if (ConnectionPath(edsName, pathArray1.ToArray(), Pointer.O2TPoint, ref o2tInst, ref o2tInstMax, ref o2tInstMin))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Same steps as GetO2TInst but asks ConnectionPath for the T2O point, the fourth segment
        /// value in a plain four-segment path.
        /// </summary>
        public bool GetT2OInst(string edsName, string connectionKey, ref ushort t2oInst, ref ushort t2oInstMax, ref ushort t2oInstMin)
        {
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);
                int iCount = strConnectStrings.Count;
                string strConnPath = strConnectStrings[iCount - 1];
                if (strConnPath.Contains("SYMBOL_ANSI"))
                {
                    t2oInst = 0;
                    return true;
                }
                string[] pathArray = strConnPath.Split(' ');
                // Example: 20 04 24 66 2C 64 2C 65 yields 0x65, that is 101, with min and max both
                // 101.
                if (ConnectionPath(edsName, pathArray, Pointer.T2OPoint, ref t2oInst, ref t2oInstMax, ref t2oInstMin))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Mirror of the owner-aware GetO2TInst for the T2O point, with the same removal of the 01
        /// port pair and the same false result when neither end holds it.
        /// </summary>
        public bool GetT2OInst(string edsName, string connectionKey, ref ushort t2oInst, ref ushort t2oInstMax, ref ushort t2oInstMin, string ownerEDSPath)
        {
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();

                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = "ProxyConnect" + connectionKey;
                    releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref strConnectStrings);
                }
                else
                {
                    releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);
                }
                int iCount = strConnectStrings.Count;
                string strConnPath = strConnectStrings[iCount - 1];
                if (strConnPath.Contains("SYMBOL_ANSI"))
                {
                    t2oInst = 0;
                    return true;
                }
                string[] strConnPathArray = strConnPath.Split(' ');
                List<string> pathArray = new List<string>();
                // A leading 01 and the token after it are skipped; otherwise a trailing pair whose
                // first token is 01 is dropped.
                if (strConnPathArray[0].Equals("01"))
                {
                    for (int i = 2; i < strConnPathArray.Length; i++)
                    {
                        pathArray.Add(strConnPathArray[i]);
                    }
                }
                else
                {
                    // The trailing check looks only at the second-to-last token, so a port pair
                    // elsewhere in the path is kept and left to ConnectionPath.
                    if (strConnPathArray[strConnPathArray.Length - 2].Equals("01"))
                    {
                        for (int i = 0; i < strConnPathArray.Length - 2; i++)
                        {
                            pathArray.Add(strConnPathArray[i]);
                        }
                    }
                }
                // ConnectionPath receives only the trimmed tokens, so its segment count starts
                // after the port pair.
                if (ConnectionPath(edsName, pathArray.ToArray(), Pointer.T2OPoint, ref t2oInst, ref t2oInstMax, ref t2oInstMin))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Takes bits 24 to 27 of field 1 and maps the single-bit values 1, 2, 4 and 8 to 0, 4, 8
        /// and 12. Any other value, including 0 or several bits set, returns false and leaves
        /// correspondVal unchanged. There is no catch, so a missing entry throws.
        /// </summary>
        public bool GetO2T_Priority(string edsName, string connectionKey, ref ushort correspondVal)
        {
            List<string> strConnectStrings = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            // A missing key leaves the list empty and the read of field 1 below throws to the
            // caller.
            releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

            int iCount = strConnectStrings.Count;
            string strRun_idle = strConnectStrings[1];

            // Example: field 1 = 0x24010002 has bits 24 to 27 equal to 4, so correspondVal becomes
            // 8.
            switch (hex2binary(strRun_idle.Substring(2, strRun_idle.Length - 2), 24, 27))
            {
                case 1: //000 010
                    correspondVal = 0;
                    break;
                case 2: //001 010
                    correspondVal = 4;
                    break;
                case 4: //010 010
                    correspondVal = 8;
                    break;
                case 8: //011 010
                    correspondVal = 12;
                    break;
                default:
                    // The default branch returns before the success return, so a false result
                    // never touches correspondVal.
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Same mapping as the plain O2T priority read, with owner-file redirection for
        /// ProxiedConnect keys and no catch.
        /// </summary>
        public bool GetO2T_Priority(string edsName, string connectionKey, ref ushort correspondVal, string ownerEDSPath)
        {
            List<string> strConnectStrings = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref strConnectStrings);
            }
            else
            {
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);
            }

            int iCount = strConnectStrings.Count;
            string strRun_idle = strConnectStrings[1];

            switch (hex2binary(strRun_idle.Substring(2, strRun_idle.Length - 2), 24, 27))
            {
                case 1: //000 010
                    correspondVal = 0;
                    break;
                case 2: //001 010
                    correspondVal = 4;
                    break;
                case 4: //010 010
                    correspondVal = 8;
                    break;
                case 8: //011 010
                    correspondVal = 12;
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Uses bits 28 to 31 of field 1 with the same 1, 2, 4, 8 to 0, 4, 8, 12 mapping. Unlike
        /// the O2T form, any exception sets 8 and reports success, so an unreadable entry looks
        /// like a valid priority.
        /// </summary>
        public bool GetT2O_Priority(string edsName, string connectionKey, ref ushort correspondVal)
        {
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

                int iCount = strConnectStrings.Count;
                string strRun_idle = strConnectStrings[1];

                // Example: 0x24010002 has bits 28 to 31 equal to 2, giving correspondVal 4.
                switch (hex2binary(strRun_idle.Substring(2, strRun_idle.Length - 2), 28, 31))
                {
                    case 1: //000 
                        correspondVal = 0;
                        break;
                    case 2: //001 
                        correspondVal = 4;
                        break;
                    case 4: //010 
                        correspondVal = 8;
                        break;
                    case 8: //011 
                        correspondVal = 12;
                        break;
                    default:
                        // A value outside the four cases returns false without touching
                        // correspondVal; only exceptions reach the fallback below.
                        return false;
                }
            }
            catch
            {
                correspondVal = 8; // normal扫描优先级
                return true;
            }

            return true;
        }

        /// <summary>
        /// No catch here, so unlike the two-argument form a failure throws instead of falling back
        /// to 8.
        /// </summary>
        public bool GetT2O_Priority(string edsName, string connectionKey, ref ushort correspondVal, string ownerEDSPath)
        {
            List<string> strConnectStrings = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref strConnectStrings);
            }
            else
            {
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);
            }

            int iCount = strConnectStrings.Count;
            string strRun_idle = strConnectStrings[1];

            switch (hex2binary(strRun_idle.Substring(2, strRun_idle.Length - 2), 28, 31))
            {
                case 1: //000 
                    correspondVal = 0;
                    break;
                case 2: //001 
                    correspondVal = 4;
                    break;
                case 4: //010 
                    correspondVal = 8;
                    break;
                case 8: //011 
                    correspondVal = 12;
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Originator：1; Target：0; Multicast: 2
        /// </summary>
        /// <returns></returns>
        public bool GetOwner(string edsName, string connectionKey, ref ushort correspondVal)
        {
            // Reads bits 24 to 27 of field 0: 1 gives 2, 2 gives 1, 0 or 4 give 0 and 8 gives
            // 0x80. Other values return false with correspondVal unchanged, and any exception also
            // returns false.
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

                int iCount = strConnectStrings.Count;
                // Field 0 is the word that GetTransport, GetConnIsListenOnly,
                // GetSupportTriggerMode, GetTriggerModeValue, GetDirection and GetClasses also
                // slice.
                string strTriggerMode = strConnectStrings[0];

                // Example: field 0 = 0x02030001 has bits 24 to 27 equal to 2, so correspondVal
                // becomes 1.
                switch (hex2binary(strTriggerMode.Substring(2, strTriggerMode.Length - 2), 24, 27))
                {
                    case 1://0001
                        correspondVal = 2;
                        break;
                    case 2://0010
                        correspondVal = 1;
                        break;
                    // A zero nibble shares the result of value 4 in this overload only; the
                    // owner-aware overload returns false for it.
                    case 0://0000
                    case 4://0100
                        correspondVal = 0;
                        break;
                    // Value 8 maps to 0x80, outside the 0 to 2 range the other cases use.
                    case 8://1000
                        correspondVal = 0x80;
                        break;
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
        /// Originator：1; Target：0; Multicast: 2
        /// </summary>
        /// <returns></returns>
        public bool GetOwner(string edsName, string connectionKey, ref ushort correspondVal, string ownerEDSPath)
        {
            // Unlike the two-argument form, value 0 has no case and returns false, and exceptions
            // are not caught.
            List<string> strConnectStrings = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref strConnectStrings);
            }
            else
            {
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);
            }

            int iCount = strConnectStrings.Count;
            string strTriggerMode = strConnectStrings[0];

            // Same nibble and the same mapping for 1, 2, 4 and 8 as the two-argument form.
            switch (hex2binary(strTriggerMode.Substring(2, strTriggerMode.Length - 2), 24, 27))
            {
                case 1://0001
                    correspondVal = 2;
                    break;
                case 2://0010
                    correspondVal = 1;
                    break;
                case 4://0100
                    correspondVal = 0;
                    break;
                case 8://1000
                    correspondVal = 0x80;
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Extracts the inclusive bit range fromBit..toBit, bit 0 being least significant, from hex
        /// text without a prefix. The text is parsed as UInt32, written as 32 binary characters
        /// with bit 31 first, and the slice is parsed back. Empty text, non-hex characters or more
        /// than eight digits make Convert throw; toBit above 31 or below fromBit makes the slice
        /// invalid and also throws.
        /// </summary>
        public uint hex2binary(string hexvalue, short fromBit, short toBit)
        {
            string binaryval;
            Int64 retint;
            // PadLeft fills to 32 characters so that string positions line up with bit numbers for
            // any value.
            binaryval = Convert.ToString(Convert.ToUInt32(hexvalue, 16), 2).PadLeft(32, '0');
            // Example: hexvalue 24010002 with bits 24 to 27 starts at index 31 - 27 = 4, takes 4
            // characters, 0100, and returns 4.
            retint = Convert.ToUInt32(binaryval.Substring(31 - toBit, toBit - fromBit + 1), 2);
            return (uint)retint;
        }

        /// <summary>
        /// Finds the single connection, among keys left by the non-RTU filtering, whose O2T, T2O
        /// and configuration ranges all contain the given numbers. It returns false as soon as any
        /// key's O2T or T2O decoding fails, and also when a second key matches, so success means
        /// exactly one match.
        /// </summary>
        public bool GetConnectionKeyFromInst(string edsName, ushort o2tInst, ushort t2oInst, ushort cfgInst, ref string connectionKey)
        {
            List<string> connKeyList = new List<string>();
            bool isRTUConn = false;
            // isRTUConn false applies the Connection name filter and IsVaildConnection, so only
            // keys passing both are candidates.
            GetAllConnectionKey(edsName, ref connKeyList, isRTUConn);

            // connectionKey doubles as the found-flag: empty means no match yet.
            connectionKey = "";
            foreach (string connKey in connKeyList)
            {
                ushort tmpO2tInst = 0;
                ushort tmpT2oInst = 0;
                ushort tmpO2tInstMax = 0;
                ushort tmpO2tInstMin = 0;
                ushort tmpT2oInstMax = 0;
                ushort tmpT2oInstMin = 0;
                ushort tmpconfigInstMax = 0;
                ushort tmpconfigInstMin = 0;

                // One undecodable key aborts the whole search, even if a later key would match.
                if (!GetO2TInst(edsName, connKey, ref tmpO2tInst, ref tmpO2tInstMax, ref tmpO2tInstMin))
                    return false;
                if (!GetT2OInst(edsName, connKey, ref tmpT2oInst, ref tmpT2oInstMax, ref tmpT2oInstMin))
                    return false;
                // The configuration result is ignored; only its max and min matter, and both stay
                // 0 when the path is symbolic or fails to decode, so cfgInst must then be 0 to
                // match.
                GetConfigInst(edsName, connKey, ref tmpconfigInstMax, ref tmpconfigInstMin);

                if (connectionKey == "")
                {
                    // The range test is inclusive at both ends; for a literal instance min equals
                    // max, so the given number must equal it exactly.
                    if (o2tInst <= tmpO2tInstMax && o2tInst >= tmpO2tInstMin &&
                        t2oInst <= tmpT2oInstMax && t2oInst >= tmpT2oInstMin &&
                        cfgInst <= tmpconfigInstMax && cfgInst >= tmpconfigInstMin)
                        connectionKey = connKey;
                }
                else
                {
                    // A second matching key makes the choice ambiguous and the method reports
                    // failure, leaving connectionKey set to the first match.
                    if (o2tInst <= tmpO2tInstMax && o2tInst >= tmpO2tInstMin &&
                        t2oInst <= tmpT2oInstMax && t2oInst >= tmpT2oInstMin &&
                        cfgInst <= tmpconfigInstMax && cfgInst >= tmpconfigInstMin)
                        return false;
                }
            }
            // Reached with an empty key when no candidate matched, or when the filtered list was
            // empty.
            if (connectionKey != "")
                return true;
            else
                return false;
        }

        /// <summary>
        /// RTU form: passes isRTUConn true so the key list is not filtered, resolves instances
        /// through the owner-aware decoders and ignores the configuration instance. A second match
        /// returns true at once, keeping the first matching key.
        /// </summary>
        public bool GetConnectionKeyFromInst(string edsName, ushort o2tInst, ushort t2oInst, ref string connectionKey, string ownerEDSPath)
        {
            List<string> connKeyList = new List<string>();
            // True here skips the Connection filter and IsVaildConnection, so proxy keys and
            // invalid entries are all tried.
            bool isRTUConn = true;
            GetAllConnectionKey(edsName, ref connKeyList, isRTUConn);

            connectionKey = "";
            foreach (string connKey in connKeyList)
            {
                ushort tmpO2tInst = 0;
                ushort tmpO2tInstMax = 0;
                ushort tmpO2tInstMin = 0;
                ushort tmpT2oInst = 0;
                ushort tmpT2oInstMax = 0;
                ushort tmpT2oInstMin = 0;

                // The owner-aware decoders strip the 01 port pair, so a path without one fails and
                // ends the search with false.
                if (!GetO2TInst(edsName, connKey, ref tmpO2tInst, ref tmpO2tInstMax, ref tmpO2tInstMin, ownerEDSPath))
                    return false;
                if (!GetT2OInst(edsName, connKey, ref tmpT2oInst, ref tmpT2oInstMax, ref tmpT2oInstMin, ownerEDSPath))
                    return false;

                if (connectionKey == "")
                {
                    if (o2tInst <= tmpO2tInstMax && o2tInst >= tmpO2tInstMin &&
                        t2oInst <= tmpT2oInstMax && t2oInst >= tmpT2oInstMin)
                        connectionKey = connKey;
                }
                else
                {
                    // Returns true on the second match without changing connectionKey, so the
                    // first match is reported.
                    if (o2tInst <= tmpO2tInstMax && o2tInst >= tmpO2tInstMin &&
                        t2oInst <= tmpT2oInstMax && t2oInst >= tmpT2oInstMin)
                        return true;
                }
            }
            if (connectionKey != "")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reads VendCode from the Device section. A value containing 0X in any case is parsed as
        /// hex, which Convert.ToUInt16 accepts with its 0x prefix; anything else is decimal. An
        /// empty value returns false with vendor unchanged; malformed or out-of-range text throws
        /// to the caller.
        /// </summary>
        public bool GetVendor(string edsName, ref ushort vendor)
        {
            string strVendor;
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadString(edsName, "Device", "VendCode", "", out strVendor);
            // The empty default passed to ReadString marks a key that is absent or blank.
            if (strVendor == "")
                return false;
            // The test looks for 0X anywhere in the upper-cased text, not only at the start.
            if (strVendor.ToUpper().Contains("0X"))
            {
                vendor = Convert.ToUInt16(strVendor, 16);
            }
            else
            {
                vendor = Convert.ToUInt16(strVendor, 10);
            }
            return true;
        }

        /// <summary>
        /// Same parsing as GetVendor applied to ProdType, with the same exceptions for malformed
        /// text.
        /// </summary>
        public bool GetDevType(string edsName, ref ushort devType)
        {
            string strDev;
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadString(edsName, "Device", "ProdType", "", out strDev);
            if (strDev == "")
                return false;
            if (strDev.ToUpper().Contains("0X"))
            {
                devType = Convert.ToUInt16(strDev, 16);
            }
            else
            {
                devType = Convert.ToUInt16(strDev, 10);
            }
            return true;
        }

        /// <summary>
        /// Prefers MaxCIPConnections and falls back to MaxIOConnections; only when both are empty
        /// does it return false. The first two characters decide hex or decimal, so a value needs
        /// at least two characters: a one-character count such as 8 makes Substring throw to the
        /// caller.
        /// </summary>
        public static bool GetMaxConnCount(string edsName, ref ushort max)
        {
            string strMaxConnCount = "";
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadString(edsName, "Capacity", "MaxCIPConnections", "", out strMaxConnCount);
            // The fallback key is read only when the first one is empty; a non-empty but malformed
            // first value is never replaced by the second.
            if (strMaxConnCount == "")
            {
                releaseUnit.ReadString(edsName, "Capacity", "MaxIOConnections", "", out strMaxConnCount);
                if (strMaxConnCount == "")
                    return false;
                // Example: 0x20 parses as hex to 32, and 32 parses as decimal to 32.
                if (strMaxConnCount.Substring(0, 2).ToUpper().Contains("0X"))
                {
                    max = Convert.ToUInt16(strMaxConnCount, 16);
                }
                else
                {
                    max = Convert.ToUInt16(strMaxConnCount, 10);
                }
                return true;
            }
            else
            {
                if (strMaxConnCount.Substring(0, 2).ToUpper().Contains("0X"))
                {
                    max = Convert.ToUInt16(strMaxConnCount, 16);
                }
                else
                {
                    max = Convert.ToUInt16(strMaxConnCount, 10);
                }
                return true;
            }
        }

        /// <summary>
        /// Reads the same two keys in the same order and with the same parsing as GetMaxConnCount,
        /// so both return the same result for a file.
        /// </summary>
        public static bool GetTcpMaxConnCount(string edsName, ref ushort max)
        {
            string strMaxConnCount = "";
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadString(edsName, "Capacity", "MaxCIPConnections", "", out strMaxConnCount);
            if (strMaxConnCount == "")
            {
                releaseUnit.ReadString(edsName, "Capacity", "MaxIOConnections", "", out strMaxConnCount);
                if (strMaxConnCount == "")
                    return false;
                if (strMaxConnCount.Substring(0, 2).ToUpper().Contains("0X"))
                {
                    max = Convert.ToUInt16(strMaxConnCount, 16);
                }
                else
                {
                    max = Convert.ToUInt16(strMaxConnCount, 10);
                }
                return true;
            }
            else
            {
                if (strMaxConnCount.Substring(0, 2).ToUpper().Contains("0X"))
                {
                    max = Convert.ToUInt16(strMaxConnCount, 16);
                }
                else
                {
                    max = Convert.ToUInt16(strMaxConnCount, 10);
                }
                return true;
            }
        }

        /// <summary>
        /// ProdCode with a 0x prefix in any case and a valid hex tail is taken as hex; everything
        /// else, including 0x followed by invalid digits, goes to the decimal Convert, which throws
        /// on non-digits.
        /// </summary>
        public bool GetCode(string edsName, ref ushort code)
        {
            string strCode = "";
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadString(edsName, "Device", "ProdCode", "", out strCode);
            if (strCode == "")
                return false;
            ushort hexValue = 0;
            // Example: 0x1A gives 26 through TryParse, while 26 gives 26 through the decimal
            // branch.
            if ((strCode.Length > 2) && (strCode.Substring(0, 2).ToLowerInvariant() == "0x") && (ushort.TryParse(strCode.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hexValue)))
            {
                code = hexValue;
            }
            else
            {
                // A value above 65535 or with a sign that makes it negative throws
                // OverflowException here, with no catch.
                code = Convert.ToUInt16(strCode, 10);
            }
            return true;
        }

        /// <summary>
        /// MinRev is parsed as decimal only, so a hex-style value such as 0x02 throws to the
        /// caller.
        /// </summary>
        public bool GetMinor(string edsName, ref ushort minor)
        {
            string strMinor = "";
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadString(edsName, "Device", "MinRev", "", out strMinor);
            if (strMinor == "")
                return false;
            // Empty text has already returned false, so this conversion sees only non-empty
            // values.
            minor = Convert.ToUInt16(strMinor, 10);
            return true;
        }

        /// <summary>
        /// Combines MajRev with a flag in bit 7: elecKey 1 sets 0x80, elecKey 2 adds nothing and 0
        /// is treated as 2, while any other key returns false after MajRev was read. Example:
        /// MajRev 3 with elecKey 1 gives 0x83, that is 131.
        /// </summary>
        public bool GetMajor(string edsName, ref ushort major, ushort elecKey)
        {
            ushort max;
            ushort tmpMajor = 0;
            string strMajor = "";
            EdsParser releaseUnit = EdsParser.GetInstance();
            // The substitution happens before the file read, so 0 and 2 always give the same
            // result.
            if (elecKey == 0)
                elecKey = 2; //电压输出
            releaseUnit.ReadString(edsName, "Device", "MajRev", "", out strMajor);
            if (strMajor == "")
                return false;
            tmpMajor = Convert.ToUInt16(strMajor, 10);
            // max here is the flag to OR in, not a limit.
            if (elecKey == 1)
                max = 0x80; //电流输出
            else if (elecKey == 2)
                max = 0x0; //电压输出
            else
                return false;

            // OR rather than addition, so a MajRev already above 127 keeps bit 7 set whatever
            // elecKey says.
            major = (ushort)(max | tmpMajor);
            return true;
        }

        /// <summary>
        /// Plain MajRev read, decimal only, without the bit 7 flag.
        /// </summary>
        public bool GetMajor(string edsName, ref ushort major)
        {
            string strMajor = "";
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadString(edsName, "Device", "MajRev", "", out strMajor);
            if (strMajor == "")
                return false;
            major = Convert.ToUInt16(strMajor, 10);
            return true;
        }

        /// <summary>
        /// Returns field 1 as a whole 32-bit value after dropping its two-character prefix;
        /// IsVaildConnection compares it with 0x110000. Any failure returns 0.
        /// </summary>
        public uint GetConnectionParameters(string edsName, string connectionKey)
        {
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

                int iCount = strConnectStrings.Count;
                string strConnectParam = strConnectStrings[1];
                // Example: 0x00110000 gives 0x110000, the value IsVaildConnection treats as no
                // parameters.
                return Convert.ToUInt32(strConnectParam.Substring(2, strConnectParam.Length - 2), 16);
            }
            catch (Exception)
            {
                return 0x0;
            }
        }

        /// <summary>
        /// Bits 21 and 22 of field 1, so the result is 0 to 3; a failure returns 3.
        /// </summary>
        public uint GetSupportMulticast(string edsName, string connectionKey)
        {
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

                int iCount = strConnectStrings.Count;
                string strConnectParam = strConnectStrings[1];
                // Example: 0x00200000 has only bit 21 set, so the slice reads 01 and the result is
                // 1.
                return hex2binary(strConnectParam.Substring(2, strConnectParam.Length - 2), 21, 22);
            }
            catch (Exception)
            {
                // The failure value 3 equals the result for both bits set, so callers cannot tell
                // a read error from that case.
                return 0x3;//Multicast not selected
            }
        }

        /// <summary>
        /// Owner-aware form with the same bits and the same failure value 3; here the key rewrite
        /// also sits inside the try.
        /// </summary>
        public uint GetSupportMulticast(string edsName, string connectionKey, string ownerEDSPath)
        {
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = "ProxyConnect" + connectionKey;
                    releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref strConnectStrings);
                }
                else
                {
                    releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);
                }

                int iCount = strConnectStrings.Count;
                string strConnectParam = strConnectStrings[1];
                return hex2binary(strConnectParam.Substring(2, strConnectParam.Length - 2), 21, 22);
            }
            catch (Exception)
            {
                return 0x3;//Multicast not selected
            }
        }

        /// <summary>
        /// True only when bit 24 of field 0 is set; any failure returns false. Example: 0x01000000
        /// gives true.
        /// </summary>
        public bool GetConnIsListenOnly(string edsName, string connectionKey)
        {
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

                int iCount = strConnectStrings.Count;
                string strTriggerMode = strConnectStrings[0];
                // Bit 24 is the lowest bit of the nibble GetOwner maps, where value 1 gives 2.
                if (hex2binary(strTriggerMode.Substring(2, strTriggerMode.Length - 2), 24, 24) == 1)
                    return true;
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Raw bits 24 to 27 of field 0, the same nibble GetOwner maps; IsVaildConnection treats 0
        /// as missing and failures also return 0.
        /// </summary>
        public uint GetTransport(string edsName, string connectionKey)
        {
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

                int iCount = strConnectStrings.Count;
                string strTriggerMode = strConnectStrings[0];
                // Example: field 0 = 0x04030001 gives 4.
                return hex2binary(strTriggerMode.Substring(2, strTriggerMode.Length - 2), 24, 27);
            }
            catch
            {
                return 0x0; //nouse
            }
        }

        /// <summary>
        /// Raw bits 16 to 18 of field 0, a value from 0 to 7; a failure returns 0.
        /// </summary>
        public uint GetSupportTriggerMode(string edsName, string connectionKey)
        {
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

                int iCount = strConnectStrings.Count;
                string strTriggerMode = strConnectStrings[0];
                // Example: field 0 = 0x00030000 has bits 16 and 17 set, giving 3.
                return hex2binary(strTriggerMode.Substring(2, strTriggerMode.Length - 2), 16, 18);
            }
            catch
            {
                return 0x0; //nouse
            }
        }

        /// <summary>
        /// Owner-aware read of the same three bits with no catch.
        /// </summary>
        public uint GetSupportTriggerMode(string edsName, string connectionKey, string ownerEDSPath)
        {
            List<string> strConnectStrings = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref strConnectStrings);
            }
            else
            {
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);
            }

            int iCount = strConnectStrings.Count;
            string strTriggerMode = strConnectStrings[0];
            return hex2binary(strTriggerMode.Substring(2, strTriggerMode.Length - 2), 16, 18);
        }

        /// <summary>
        /// Builds a byte from field 0: the low nibble (bits 0 to 3) is kept, userTrigger is moved
        /// into the upper nibble by multiplying by 16, and 0x80 is added when bit 31 is set. Any
        /// failure returns 1.
        /// </summary>
        public ushort GetTriggerModeValue(string edsName, string connectionKey, ushort userTrigger)
        {
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

                int iCount = strConnectStrings.Count;
                string strTriggerMode = strConnectStrings[0];
                // A slice of a single bit, so connectType is 0 or 1.
                uint connectType = hex2binary(strTriggerMode.Substring(2, strTriggerMode.Length - 2), 31, 31);
                // Only the lowest four bits of field 0 are kept here.
                ushort low = (ushort)hex2binary(strTriggerMode.Substring(2, strTriggerMode.Length - 2), 0x0, 3);

                ushort high;
                if (connectType == 1)
                {
                    // Example: bit 31 set, low nibble 1 and userTrigger 2 give 1 + 32 + 128 = 161,
                    // that is 0xA1. userTrigger is not masked, so a value of 8 alone already
                    // contributes 0x80.
                    high = (ushort)(userTrigger * 16 + 0x80);
                }
                else
                {
                    high = (ushort)(userTrigger * 16);
                }
                // The sum is cast to ushort, so values above 65535 wrap; the nibble and the
                // multiple of 16 never overlap for userTrigger values 0 to 7.
                return (ushort)(low + high);
            }
            catch
            {
                // The failure value 1 is also a normal result, for example low nibble 1 with
                // userTrigger 0 and bit 31 clear.
                return 1;
            }
        }

        /// <summary>
        /// Same composition with owner-file redirection; exceptions reach the caller.
        /// </summary>
        public ushort GetTriggerModeValue(string edsName, string connectionKey, ushort userTrigger, string ownerEDSPath)
        {
            List<string> strConnectStrings = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref strConnectStrings);
            }
            else
            {
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);
            }

            int iCount = strConnectStrings.Count;
            string strTriggerMode = strConnectStrings[0];
            uint connectType = hex2binary(strTriggerMode.Substring(2, strTriggerMode.Length - 2), 31, 31);
            ushort low = (ushort)hex2binary(strTriggerMode.Substring(2, strTriggerMode.Length - 2), 0x0, 3);

            ushort high;
            if (connectType == 1)
            {
                high = (ushort)(userTrigger * 16 + 0x80);
            }
            else
            {
                high = (ushort)(userTrigger * 16);
            }
            return (ushort)(low + high);
        }

        /// <summary>
        /// Returns bit 31 of field 0 as 0 or 1; on failure it returns 0x80, that is 128, a value
        /// outside the normal 0 or 1 result.
        /// </summary>
        public byte GetDirection(string edsName, string connectionKey)
        {
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

                int iCount = strConnectStrings.Count;
                string strTriggerMode = strConnectStrings[0];
                // Example: 0x84010002 gives 1, 0x04010002 gives 0.
                return Convert.ToByte(hex2binary(strTriggerMode.Substring(2, strTriggerMode.Length - 2), 31, 31));
            }
            catch
            {
                return Convert.ToByte(0x80);
            }
        }

        /// <summary>
        /// Returns the same bit as uint and lets exceptions propagate.
        /// </summary>
        public uint GetDirection(string edsName, string connectionKey, string ownerEDSPath)
        {
            List<string> strConnectStrings = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref strConnectStrings);
            }
            else
            {
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);
            }

            int iCount = strConnectStrings.Count;
            string strTriggerMode = strConnectStrings[0];
            return hex2binary(strTriggerMode.Substring(2, strTriggerMode.Length - 2), 31, 31);
        }

        /// <summary>
        /// Looks at all low 16 bits of field 0 and maps exactly 1, 2, 4 or 8 to 0, 1, 2 or 3; any
        /// other pattern, several bits included, and any failure give 1.
        /// </summary>
        public byte GetClasses(string edsName, string connectionKey)
        {
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

                int iCount = strConnectStrings.Count;
                string strTriggerMode = strConnectStrings[0];
                // Example: field 0 = 0x02030004 has low half 0x0004, so the result is 2;
                // 0x02030006 matches no case and gives 1.
                uint classType = hex2binary(strTriggerMode.Substring(2, strTriggerMode.Length - 2), 0, 15);
                if (classType == 1)
                    return 0x0;
                if (classType == 2)
                    return 0x1;
                if (classType == 4)
                    return 0x2;
                if (classType == 8)
                    return 0x3;
                // The fallback 1 equals the result for pattern 2, so an unrecognised pattern reads
                // the same as that case.
                return 0x1;
            }
            catch (Exception)
            {
                return 0x1;
            }
        }

        /// <summary>
        /// Same mapping with owner-file redirection, returned as uint, with no catch.
        /// </summary>
        public uint GetClasses(string edsName, string connectionKey, string ownerEDSPath)
        {
            List<string> strConnectStrings = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref strConnectStrings);
            }
            else
            {
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);
            }

            int iCount = strConnectStrings.Count;
            string strTriggerMode = strConnectStrings[0];
            uint classType = hex2binary(strTriggerMode.Substring(2, strTriggerMode.Length - 2), 0, 15);
            if (classType == 1)
                return 0x0;
            if (classType == 2)
                return 0x1;
            if (classType == 4)
                return 0x2;
            if (classType == 8)
                return 0x3;
            return 0x1;
        }

        /// <summary>
        /// Returns the configuration instance, the second segment value, from the path after
        /// removing the 01 port pair like the owner-aware instance reads. The ConnectionPath result
        /// and its range are ignored, so a failed decode and a symbolic path both give 0; reading
        /// the entry itself is not guarded.
        /// </summary>
        public ushort GetConfigInst(string edsName, string connectionKey, string ownerEDSPath)
        {
            List<string> strConnectStrings = new List<string>();
            EdsParser edsUnit = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                edsUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref strConnectStrings);
            }
            else
            {
                edsUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);
            }
            ushort configReleur = 0;
            int iCount = strConnectStrings.Count;
            // The path is the last field; an empty entry gives index -1 and throws to the caller.
            string strConnPath = strConnectStrings[iCount - 1];
            // Splitting happens before the SYMBOL_ANSI test; for a symbolic path the tokens are
            // simply not used.
            string[] pathArray = strConnPath.Split(' ');
            if (!strConnPath.Contains("SYMBOL_ANSI"))
            {
                List<string> pathArray1 = new List<string>();
                // Same port-pair trimming as the owner-aware O2T and T2O readers, so all three
                // count segments from the same start.
                if (pathArray[0].Equals("01"))
                {
                    for (int i = 2; i < pathArray.Length; i++)
                    {
                        pathArray1.Add(pathArray[i]);
                    }
                }
                else
                {
                    if (pathArray[pathArray.Length - 2].Equals("01"))
                    {
                        for (int i = 0; i < pathArray.Length - 2; i++)
                        {
                            pathArray1.Add(pathArray[i]);
                        }
                    }
                }
                ushort tmpMin = 0;
                ushort tmpMax = 0;
                // The first ref receives the instance; both range outputs are scratch values
                // discarded here.
                ConnectionPath(edsName, pathArray1.ToArray(), Pointer.Instance, ref configReleur, ref tmpMin, ref tmpMax);
            }
            // Stays 0 when ConnectionPath fails in its catch, returns false for an unknown segment
            // type, or is skipped for a symbolic path.
            return configReleur;
        }

        /// <summary>
        /// Non-owner form that decodes the full path without port removal and passes the caller's
        /// max and min straight to ConnectionPath. On failure ConnectionPath zeroes them in its
        /// catch but leaves them unchanged when the segment type is unknown; a symbolic path leaves
        /// them unchanged as well.
        /// </summary>
        public ushort GetConfigInst(string edsName, string connectionKey, ref ushort max, ref ushort min)
        {
            List<string> strConnectStrings = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

            int iCount = strConnectStrings.Count;
            string strConnPath = strConnectStrings[iCount - 1];
            string[] pathArray = strConnPath.Split(' ');
            ushort configReleur = 0;
            if (!strConnPath.Contains("SYMBOL_ANSI"))
            {
                // The Instance pointer reads the second segment of the path.
                ConnectionPath(edsName, pathArray, Pointer.Instance, ref configReleur, ref max, ref min);
            }
            return configReleur;
        }

        /// <summary>
        /// Computes a byte size for an Assembly entry. Field 2, when not empty, is the size itself.
        /// Otherwise members start at index 6 as pairs of size and reference; their sizes are
        /// summed as bits and divided by 8, but if any member has an empty size the Params size
        /// (field 5, in bytes) is added for it and the total is not divided. There is no catch.
        /// </summary>
        public ushort GetAssemValue(string edsName, string assemKey)
        {
            List<string> assemString = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsName, "Assembly", assemKey, ref assemString);

            int iCount = assemString.Count;
            ushort uiResult = 0;
            // An entry with fewer than three fields throws on this index.
            string strResultData = assemString[2];
            if (strResultData != "")
            {
                // Example: field 2 = 12 gives 12 without looking at any member.
                uiResult = (ushort)Convert.ToUInt32(strResultData, 10);
            }
            else
            {
                //bit位
                int paramCount = (iCount - 6) / 2;

                // The pair count ignores six leading fields and any odd trailing field: eleven
                // fields give (11 - 6) / 2 = 2 members.
                uint byteCount = 0;
                bool accurate = false;
                for (int i = 0; i < paramCount; i++)
                {
                    // An empty size field means the member's size has to come from its referenced
                    // parameter.
                    if (String.IsNullOrWhiteSpace(assemString[6 + (i * 2)]))
                    {
                        // A blank reference adds nothing but still marks the total as bytes.
                        if (!String.IsNullOrWhiteSpace(assemString[6 + (i * 2 + 1)]))
                        {
                            if (assemString[6 + (i * 2 + 1)].Contains("Param"))
                            {
                                string paramKey = assemString[6 + (i * 2 + 1)];
                                List<string> paramString = new List<string>();
                                releaseUnit.ReadStringList(edsName, "Params", paramKey, ref paramString);
                                // Field 5 of the Params entry is a byte count, so a 2-byte
                                // parameter adds 2.
                                byteCount += Convert.ToUInt32(paramString[5], 10);
                            }
                        }
                        // accurate is set for every empty-size member, even one without a Param
                        // reference, so from then on the whole sum is treated as bytes.
                        accurate = true;
                    }
                    else
                        byteCount += Convert.ToUInt32(assemString[6 + (i * 2)], 10);
                }
                // Example: two members of 16 bits give 32 / 8 = 4; one empty-size member referring
                // to a 2-byte parameter plus one 8-bit member give 2 + 8 = 10, not divided.
                if (accurate)
                    uiResult = (ushort)(byteCount);
                else
                    uiResult = (ushort)(byteCount / 8);
            }

            return uiResult;
        }

        /// <summary>
        /// Owner-file form: the Assembly entry and any proxy chain come from ownerEDSPath, and each
        /// member's reference (index 7 + 2i) is examined rather than its size. Proxy references are
        /// followed through field 6 of each proxy assembly; a chain ending in ModuleMemberList is
        /// sized by FindProxtAssem in the module file, module lists referenced directly are sized
        /// the same way, and any other reference is parsed as a decimal count. The sum is not
        /// divided by 8.
        /// </summary>
        public ushort GetAssemValue(string edsName, string assemKey, string ownerEDSPath)
        {
            List<string> assemString = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            // Unlike the plain form, the outer assembly itself is read from the owner file.
            releaseUnit.ReadStringList(ownerEDSPath, "Assembly", assemKey, ref assemString);

            int iCount = assemString.Count;
            ushort uiResult = 0;
            string strResultData = assemString[2];
            if (strResultData != "")
            {
                uiResult = (ushort)Convert.ToUInt32(strResultData, 10);
            }
            else
            {
                // Same pair count as the plain form; only the reference half of each pair is used
                // below.
                int paramCount = (iCount - 6) / 2;

                uint byteCount = 0;
                for (int i = 0; i < paramCount; i++)
                {

                    //先判断是否是Proxy，如果Proxy的内部还有Proxy，则需要进行递归的寻找，直到找到Module或者外部直接为param
                    if (assemString[7 + (i * 2)].Contains("Proxy"))
                    {
                        // proxyKey starts at the member's reference and moves along the chain.
                        string proxyKey = assemString[7 + (i * 2)];
                        string dataType = "";

                        List<string> proxyString;
                        // Field 6 of each proxy assembly holds the next link; the loop ends at the
                        // first assembly whose field 6 lacks Proxy, leaving proxyKey naming that
                        // assembly.
                        while (true)
                        {
                            proxyString = new List<string>();
                            releaseUnit.ReadStringList(ownerEDSPath, "Assembly", proxyKey, ref proxyString);

                            // A proxy assembly with fewer than seven fields throws here, and the
                            // exception reaches the caller.
                            if (!proxyString[6].Contains("Proxy"))
                            {
                                break;
                            }
                            // The next link is read from the owner file again, so the whole chain
                            // lives in that file.
                            proxyKey = proxyString[6];
                        }
                        // dataType is the field 6 of the last assembly in the chain.
                        dataType = proxyString[6];

                        // Only a chain ending in a module member list is sized through the module
                        // file.
                        if (dataType.Contains("ModuleMemberList"))
                        {
                            // Example: a chain ending at ProxyAssem5 whose field 6 names a
                            // ModuleMemberList is sized from ProxiedAssem5 in the module file
                            // named by edsName.
                            uint proxyInsideDate = FindProxtAssem(edsName, proxyKey, 7 + (i * 2));
                            byteCount += proxyInsideDate;
                        }
                        else
                        {
                            // Parses the reference text itself as decimal; a non-numeric reference
                            // throws to the caller, since this method has no catch.
                            byteCount += Convert.ToUInt32(assemString[7 + (i * 2)], 10);
                        }
                    }

                    else if (assemString[7 + (i * 2)].Contains("ModuleMemberList"))
                    {
                        // A module member list referenced without any proxy goes straight to the
                        // module file under its Proxied name.
                        uint proxyModule = FindProxtAssem(edsName, assemString[7 + (i * 2)], 7 + (i * 2));
                        byteCount += proxyModule;
                    }
                    else
                        byteCount += Convert.ToUInt32(assemString[7 + (i * 2)], 10);
                }
                // The cast to ushort keeps only the low 16 bits of the sum.
                uiResult = (ushort)byteCount;
            }
            return uiResult;
        }

        /// <summary>
        /// 用proxy中的数据，找到相应的模块进行对比，获得位数
        /// </summary>
        /// <param name="edsName"></param>
        /// <param name="proxyAssem"></param>
        /// <param name="posotion"></param>
        /// <returns></returns>
        private uint FindProxtAssem(string edsName, string proxyAssem, int posotion)
        {
            // Renames a proxy key to its Proxied form and sizes that assembly in the module file
            // named by edsName: field 2 when present, otherwise the sizes at even indices from 6
            // summed and divided by 8. Example: ProxyAssem5 becomes ProxiedAssem5, and members of
            // 8 and 24 bits give 4.
            EdsParser releaseUnit = EdsParser.GetInstance();
            List<string> assemString = new List<string>();

            if (proxyAssem.Contains("Proxy"))
            {
                // Replace removes every Proxy occurrence before Proxied is prepended, so
                // ProxyAssem5 becomes Assem5 and then ProxiedAssem5; a key without Proxy is looked
                // up unchanged.
                proxyAssem = proxyAssem.Replace("Proxy", "");
                proxyAssem = "Proxied" + proxyAssem;
            }

            // Reads from edsName, the module file, not from the owner file that held the proxy
            // chain.
            releaseUnit.ReadStringList(edsName, "Assembly", proxyAssem, ref assemString);

            int iCount = assemString.Count;

            ushort uiResult = 0;
            // An entry with fewer than three fields, for instance a key missing from the module
            // file, throws here.
            string strResultData = assemString[2];
            if (strResultData != "")
            {
                uiResult = (ushort)Convert.ToUInt32(strResultData, 10);
            }
            else
            {
                // Same pair count as GetAssemValue, but every member size must be filled in.
                int paramCount = (iCount - 6) / 2;
                uint byteCount = 0;

                for (int i = 0; i < paramCount; i++)
                {
                    // Even indices are taken as bit sizes and never resolved as references, so an
                    // empty size throws.
                    byteCount += Convert.ToUInt32(assemString[6 + (i * 2)], 10);
                }
                // The division truncates: 12 bits give 1 byte.
                uiResult = (ushort)(byteCount / 8);
            }
            return uiResult;
        }

        /// <summary>
        /// Owner-file form: reads the Params entry from ownerEDSPath and fills min (field 9), max
        /// (10), default (11) and name (6). Each of the three values is taken as 0x hex, as a
        /// Module marker resolved from the module file's Proxied entry, or as a decimal integer.
        /// Empty min or max fall back to CreateMinMaxValue for the data type in field 4, an empty
        /// default becomes 0, and a short or missing entry throws to the caller.
        /// </summary>
        public void GetParamValue(string edsName, string paramKey, ref string minVal, ref string maxVal,
            ref int defaultVal, ref string paraName, string ownerEDSPath)
        {
            List<string> listParamString = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            // The whole entry comes from the owner file; only Module markers send the lookup into
            // edsName.
            releaseUnit.ReadStringList(ownerEDSPath, "Params", paramKey, ref listParamString);
            int iCount = listParamString.Count;
            string tmpVal = "";
            int tmpValue = 0;

            string dataType = "";
            // A blank data type leaves dataType empty, which matches no case in CreateMinMaxValue
            // and so leaves min and max as the caller set them.
            if (!String.IsNullOrWhiteSpace(listParamString[4]))
            {
                dataType = listParamString[4];
            }

            // Field 9 is the minimum; an entry with ten fields or fewer throws here.
            if (listParamString[9] != "")
            {
                tmpVal = listParamString[9];
                // Example: 0x10 passes TryParse and becomes "16"; 0xZZ fails it, is not a Module
                // marker and reaches the decimal Convert, which throws.
                if ((tmpVal.Length > 2) && (tmpVal.Substring(0, 2).ToLowerInvariant() == "0x") && (Int32.TryParse(tmpVal.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tmpValue)))
                {
                    minVal = tmpValue.ToString();
                }
                else if (listParamString[9].Contains("Module"))
                {
                    // FindProxyParam reads the same field position from the module file's Proxied
                    // entry, so the owner entry's marker is replaced by the module's own number.
                    minVal = FindProxyParam(9, edsName, paramKey).ToString();
                }
                else
                {
                    // Decimal integer only here, unlike the plain overload, which also accepts
                    // fractional text.
                    minVal = Convert.ToInt32(listParamString[9], 10).ToString();
                }
            }
            else
            {
                // Only an empty field uses the type range; a field of spaces is not empty and
                // reaches Convert, which throws.
                CreateMinMaxValue(dataType, true, ref minVal);
            }

            if (listParamString[10] != "")
            {
                tmpVal = listParamString[10];
                if ((tmpVal.Length > 2) && (tmpVal.Substring(0, 2).ToLowerInvariant() == "0x") && (Int32.TryParse(tmpVal.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tmpValue)))
                {
                    maxVal = tmpValue.ToString();
                }
                else if (listParamString[10].Contains("Module"))
                {
                    maxVal = FindProxyParam(10, edsName, paramKey).ToString();
                }
                else
                {
                    maxVal = Convert.ToInt32(listParamString[10], 10).ToString();
                }
            }
            else
            {
                CreateMinMaxValue(dataType, false, ref maxVal);
            }

            // Field 11 is the default; the same three-way parsing applies, but an empty default
            // becomes 0 rather than a type bound.
            if (listParamString[11] != "")
            {
                tmpVal = listParamString[11];
                if ((tmpVal.Length > 2) && (tmpVal.Substring(0, 2).ToLowerInvariant() == "0x") && (Int32.TryParse(tmpVal.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tmpValue)))
                {
                    defaultVal = tmpValue;
                }
                else if (listParamString[11].Contains("Module"))
                {
                    defaultVal = FindProxyParam(11, edsName, paramKey);
                }
                else
                {
                    defaultVal = Convert.ToInt32(listParamString[11], 10);
                }
            }
            else
            {
                // Zero is used even when it lies outside the min and max just computed.
                defaultVal = 0;
            }
            // The name is written last, so when an earlier conversion throws, the caller's name is
            // left untouched.
            paraName = listParamString[6];
        }

        /// <summary>
        /// 通过Proxy类的数据，对Module进行寻找
        /// </summary>
        /// <param name="position"></param>
        /// <param name="moduleEDSPath"></param>
        /// <param name="paramKey"></param>
        /// <returns></returns>
        private int FindProxyParam(int position, string moduleEDSPath, string paramKey)
        {
            // Maps a Proxy key to its Proxied counterpart and returns the chosen field of that
            // Params entry in the module file as a decimal integer. Example: ProxyParam4 becomes
            // Param4 and then ProxiedParam4. A missing entry, a short list or a non-decimal field
            // throws.
            paramKey = paramKey.Replace("Proxy", "");
            paramKey = "Proxied" + paramKey;

            EdsParser releaseUnit = EdsParser.GetInstance();

            List<string> strings = new List<string>();
            releaseUnit.ReadStringList(moduleEDSPath, "Params", paramKey, ref strings);
            // Hex text is not accepted here; 0x10 in the module entry would throw.
            return Convert.ToInt32(strings[position], 10);
        }

        /// <summary>
        /// Looks up the Proxied form of a connection key in the module file and returns the field
        /// at position, or the following field when that one is blank. Example: ProxyConnect2
        /// becomes ProxiedConnect2; with field 3 blank, field 4 is returned, so a size request can
        /// yield an Assem reference.
        /// </summary>
        private string FindConnectParam(int position, string moduleEDSPath, string paramKey)
        {
            paramKey = paramKey.Replace("Proxy", "");
            paramKey = "Proxied" + paramKey;

            EdsParser releaseUnit = EdsParser.GetInstance();

            List<string> strings = new List<string>();
            releaseUnit.ReadStringList(moduleEDSPath, "Connection Manager", paramKey, ref strings);
            // Whitespace counts as blank; the next field is returned without any check of its own,
            // and a short entry throws.
            if (string.IsNullOrWhiteSpace(strings[position]))
            {
                return strings[position + 1];
            }
            return strings[position];
        }

        /// <summary>
        /// Plain form used by most callers: reads the entry from edsName, returns at once with
        /// every output unchanged when it has fewer than 12 fields, and has no Module handling.
        /// Callers in this class initialise the outputs, usually to "0", "0", 0 and an empty name,
        /// which is what they see for a short entry.
        /// </summary>
        public void GetParamValue(string edsName, string paramKey, ref string minVal, ref string maxVal,
            ref int defaultVal, ref string paraName)
        {
            List<string> listParamString = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsName, "Params", paramKey, ref listParamString);
            
            // Twelve fields cover indices 0 to 11, the highest this method reads, so no index
            // below can throw.
            if (listParamString.Count < 12)
            {
                return;
            }

            int iCount = listParamString.Count;
            string tmpVal = "";
            int tmpValue = 0;

            string dataType = "";
            if (!string.IsNullOrWhiteSpace(listParamString[4]))
            {
                dataType = listParamString[4];
            }

            if (listParamString[9] != string.Empty)
            {
                tmpVal = listParamString[9];
                // A value starting with 0x and a valid hex tail is converted to decimal text: 0xFF
                // gives "255".
                if ((tmpVal.Length > 2) && (tmpVal.Substring(0, 2).ToLowerInvariant() == "0x") && (Int32.TryParse(tmpVal.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tmpValue)))
                {
                    minVal = tmpValue.ToString();
                }
                else
                {
                    minVal = Convert.ToDouble(listParamString[9]).ToString();
                }
            }
            else
            {
                // An empty minimum takes the lower bound for the data type, for example "-32768"
                // for code 0xC3.
                CreateMinMaxValue(dataType, true, ref minVal);
            }

            if (listParamString[10] != string.Empty)
            {
                tmpVal = listParamString[10];
                if ((tmpVal.Length > 2) && (tmpVal.Substring(0, 2).ToLowerInvariant() == "0x") && (Int32.TryParse(tmpVal.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tmpValue)))
                {
                    maxVal = tmpValue.ToString();
                }
                else
                {
                    maxVal = Convert.ToDouble(listParamString[10]).ToString();
                }
            }
            else
            {
                CreateMinMaxValue(dataType, false, ref maxVal);
            }

            if (listParamString[11] != string.Empty)
            {
                tmpVal = listParamString[11];
                if ((tmpVal.Length > 2) && (tmpVal.Substring(0, 2).ToLowerInvariant() == "0x") && (Int32.TryParse(tmpVal.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tmpValue)))
                {
                    defaultVal = tmpValue;
                }
                else
                {
                    // The default must be a decimal integer; fractional text throws, unlike the
                    // minimum and maximum above.
                    defaultVal = Convert.ToInt32(listParamString[11], 10);
                }
            }
            else
            {
                defaultVal = 0;
            }
            paraName = listParamString[6];
        }

        /// <summary>
        /// Returns field 5 of the Params entry as a decimal count, or 0 when the entry has fewer
        /// than six fields or field 5 is empty. Callers multiply it by 8 for BitSize, so it is a
        /// byte count.
        /// </summary>
        private uint GetParamDataSize(string edsName, string paramKey)
        {
            uint dataSize = 0;
            List<string> listParamString = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsName, "Params", paramKey, ref listParamString);

            int iCount = listParamString.Count;
            // The length check avoids an index exception for short entries, but a non-numeric
            // field 5 still throws.
            if (listParamString.Count > 5 && listParamString[5] != "")
            {
                dataSize = Convert.ToUInt32(listParamString[5], 10);
            }
            else
            {
                dataSize = 0;
            }
            return dataSize;
        }

        /// <summary>
        /// Fills enumMapping from the Params entry named by enumKey, read as alternating value and
        /// label fields. Values containing 0X in any case are hex once that marker is removed,
        /// others decimal. An odd trailing field is ignored, a repeated value makes Dictionary.Add
        /// throw, and an empty entry returns false. Example: 0x01, Low, 2, High maps 1 to Low and 2
        /// to High.
        /// </summary>
        public bool GetEnumValue(string edsName, string enumKey, ref Dictionary<ushort, string> enumMapping)
        {
            // Cleared before reading, so a false result always leaves the dictionary empty, and
            // callers can reuse one dictionary across calls.
            enumMapping.Clear();
            List<string> listEnumString = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsName, "Params", enumKey, ref listEnumString);

            // A missing enum entry is the normal way for callers to learn that a parameter is not
            // a combo.
            if (listEnumString.Count == 0)
                return false;
            int iCount = listEnumString.Count;
            // Stops at iCount - 1 so that i + 1 is always a valid index.
            for (int i = 0; i < iCount - 1; i += 2)
            {
                ushort key = 0;
                if (listEnumString[i].ToUpper().Contains("0X"))
                {
                    // Example: 0x0A becomes 0A after removing 0X and parses to 10.
                    key = Convert.ToUInt16(listEnumString[i].ToUpper().Replace("0X", ""), 16);
                }
                else
                {
                    key = Convert.ToUInt16(listEnumString[i], 10);
                }
                string value = listEnumString[i + 1];
                // Labels are kept exactly as read, spaces included.
                enumMapping.Add(key, value);
            }
            return true;
        }

        /// <summary>
        /// Builds a ParamInfo for each named parameter of the assembly named in field 4. Field 4
        /// must be non-empty and start with Assem, otherwise the result is false with formatInfo
        /// cleared. Members are read from the references at 7 + 2i, and a reference whose Params
        /// entry is short or nameless is skipped. Any exception returns false, possibly with part
        /// of the list already filled.
        /// </summary>
        public bool GetO2T_Format(string edsName, string connectionKey, ref List<ParamInfo> formatInfo)
        {
            try
            {
                // Cleared first, so every false result leaves the caller's list empty or partly
                // filled, never with stale entries.
                formatInfo.Clear();
                List<string> listConnectString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);

                int iCount = listConnectString.Count;
                string strMaxBuff = listConnectString[3];
                // Field 4 names the assembly describing the O2T data.
                string assmCfgFormat = listConnectString[4];
                if (assmCfgFormat == "")
                {
                    string strConnPath = listConnectString[listConnectString.Count - 1];
                    string[] pathArray = strConnPath.Split(' ');
                    return false;
                }
                else
                {
                    // Substring(0, 5) throws for a key shorter than five characters; the catch
                    // turns that into false.
                    if (assmCfgFormat.Substring(0, 5) != "Assem")
                        return false;
                }
                listConnectString.Clear();
                // The connection field list is reused to hold the assembly's fields.
                releaseUnit.ReadStringList(edsName, "Assembly", assmCfgFormat, ref listConnectString);

                // Same pair count as GetAssemValue: six header fields, then size and reference
                // pairs.
                int assemCount = (listConnectString.Count - 6) / 2;
                string paramKey = "";
                for (int i = 0; i < assemCount; i++)
                {
                    // Odd indices from 7 are member references; the size halves are not read,
                    // because BitSize comes from the Params entry instead.
                    paramKey = listConnectString[7 + i * 2] /*param[i]*/;
                    int paraValue = 0;
                    string minVal = "0";
                    string maxVal = "0";
                    string paraName = "";
                    // GetParamValue leaves paraName empty for a short entry, which is how
                    // references that are not parameters get skipped below.
                    GetParamValue(edsName, paramKey, ref minVal, ref maxVal, ref paraValue, ref paraName);
                    if (!String.IsNullOrEmpty(paraName))
                    {
                        ParamInfo tmpParamInfo = new ParamInfo();
                        tmpParamInfo.Name = paraName;
                        // Field 5 of the Params entry is a byte count, hence the factor 8: a
                        // 2-byte parameter has BitSize 16.
                        tmpParamInfo.BitSize = GetParamDataSize(edsName, paramKey) * 8;
                        tmpParamInfo.DValue = paraValue;
                        tmpParamInfo.Max = maxVal;
                        tmpParamInfo.Min = minVal;
                        tmpParamInfo.CurrValue = paraValue;
                        ushort descriptor = 0;
                        // When the descriptor cannot be read, ReadOnly keeps whatever ParamInfo
                        // initialises it to; otherwise bit 0x10 decides, so 0x0010 is read-only
                        // and 0x0004 is not.
                        if (GetParamDescriptor(edsName, paramKey, ref descriptor))
                        {
                            if ((descriptor & 0x10) == 0x10)
                            {
                                tmpParamInfo.ReadOnly = true;
                            }
                            else
                            {
                                tmpParamInfo.ReadOnly = false;
                            }
                        }
                        // The enum key replaces the first five characters with Enum, so Param12
                        // becomes Enum12; a reference shorter than five characters throws into the
                        // catch.
                        string enumKey = "Enum" + paramKey.Substring(5, paramKey.Length - 5);
                        Dictionary<ushort, string> enumMapping = new Dictionary<ushort, string>();
                        // A parameter without an enum entry still gets an empty ValueArray, never
                        // null.
                        if (GetEnumValue(edsName, enumKey, ref enumMapping) == false)
                        {
                            tmpParamInfo.IsCombo = false;
                            tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                        }
                        else
                        {
                            tmpParamInfo.IsCombo = true;
                            tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                            foreach (KeyValuePair<ushort, string> key in enumMapping)
                            {
                                tmpParamInfo.ValueArray.Add(key.Key, key.Value);
                            }

                            // The default is added with an empty label when the enum lacks it, so
                            // the combo list still holds the current value. The cast wraps
                            // negative defaults, for example -1 becomes 65535.
                            if (!tmpParamInfo.ValueArray.ContainsKey((ushort)tmpParamInfo.DValue))
                            {
                                tmpParamInfo.ValueArray.Add((ushort)tmpParamInfo.DValue, "");
                            }
                        }

                        // Only named parameters reach the list, so its order follows the assembly
                        // but may have gaps.
                        formatInfo.Add(tmpParamInfo);
                    }
                }


                return true;
            }
            catch (Exception)
            {
                // Entries added before the exception stay in formatInfo.
                return false;
            }
        }

        /// <summary>
        /// T2O counterpart of GetO2T_Format, using field 7 for the assembly while field 6 holds the
        /// size. The rules for skipping, ReadOnly, enums and failures are the same.
        /// </summary>
        public bool GetT2O_Format(string edsName, string connectionKey, ref List<ParamInfo> formatInfo)
        {
            try
            {
                formatInfo.Clear();
                List<string> listConnectString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);

                int iCount = listConnectString.Count;
                string strMaxBuff = listConnectString[6];
                // Field 7 must start with Assem; anything shorter than five characters throws and
                // ends in false.
                string assmCfgFormat = listConnectString[7];
                if (assmCfgFormat == "")
                {
                    return false;
                }
                else
                {
                    if (assmCfgFormat.Substring(0, 5) != "Assem")
                        return false;
                }
                listConnectString.Clear();
                releaseUnit.ReadStringList(edsName, "Assembly", assmCfgFormat, ref listConnectString);

                int assemCount = (listConnectString.Count - 6) / 2;
                string paramKey = "";
                for (int i = 0; i < assemCount; i++)
                {
                    paramKey = listConnectString[7 + i * 2] /*param[i]*/;
                    int paraValue = 0;
                    string minVal = "0";
                    string maxVal = "0";
                    string paraName = "";
                    GetParamValue(edsName, paramKey, ref minVal, ref maxVal, ref paraValue, ref paraName);
                    if (!String.IsNullOrEmpty(paraName))
                    {
                        ParamInfo tmpParamInfo = new ParamInfo();
                        tmpParamInfo.Name = paraName;
                        tmpParamInfo.BitSize = GetParamDataSize(edsName, paramKey) * 8;
                        tmpParamInfo.DValue = paraValue;
                        tmpParamInfo.Max = maxVal;
                        tmpParamInfo.Min = minVal;
                        tmpParamInfo.CurrValue = paraValue;
                        ushort descriptor = 0;
                        if (GetParamDescriptor(edsName, paramKey, ref descriptor))
                        {
                            // One expression here, with the same effect as the if/else form in the
                            // O2T reader.
                            tmpParamInfo.ReadOnly = (descriptor & 0x10) == 0x10;
                        }
                        string enumKey = "Enum" + paramKey.Substring(5, paramKey.Length - 5);
                        Dictionary<ushort, string> enumMapping = new Dictionary<ushort, string>();
                        if (GetEnumValue(edsName, enumKey, ref enumMapping) == false)
                        {
                            tmpParamInfo.IsCombo = false;
                            tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                        }
                        else
                        {
                            tmpParamInfo.IsCombo = true;
                            tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                            foreach (KeyValuePair<ushort, string> key in enumMapping)
                            {
                                tmpParamInfo.ValueArray.Add(key.Key, key.Value);
                            }
                            if (!tmpParamInfo.ValueArray.ContainsKey((ushort)tmpParamInfo.DValue))
                            {
                                tmpParamInfo.ValueArray.Add((ushort)tmpParamInfo.DValue, "");
                            }
                        }
                        formatInfo.Add(tmpParamInfo);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //获取O2T连接大小，可能是从params（大小不可配）也可能是从Param（可配）中读取
        public ushort GetO2T_Size(string edsName, string connectionKey, out ParamInfo paramInfo)
        {
            // Resolves the O2T size. Field 3 is a decimal literal, a Param reference whose default
            // becomes the size and whose range is returned in paramInfo, or empty, in which case
            // an Assem reference in field 4 is sized by GetAssemValue. Any other text and any
            // exception give 0 with paramInfo null.
            paramInfo = null;

            //为对应大小为param的连接，参数最大值的设置
            try
            {
                List<string> listConnectString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);
                string paramMaxSize = listConnectString[listConnectString.Count - 1];


                int iCount = listConnectString.Count;
                string strMaxBuff = listConnectString[3];
                string assmCfgFormat = listConnectString[4];

                // Field 3 wins whenever it is non-empty; field 4 is consulted only when field 3 is
                // empty.
                if (strMaxBuff != "")
                {
                    // IsNumeric runs before the prefix test, so short numeric text never reaches
                    // Substring(0, 5). A numeric value above 65535 or negative makes Convert throw
                    // and the catch returns 0.
                    if (IsNumeric(strMaxBuff, NumberStyles.Integer))
                    {
                        return Convert.ToUInt16(strMaxBuff, 10);
                    }
                    else if (strMaxBuff.Substring(0, 5) == "Param")
                    {
                        int iResult = 0;
                        string minValue = "0";
                        string maxValue = "0";
                        string paraName = "";
                        // The plain GetParamValue reads from edsName and leaves the "0" defaults
                        // in place for a short entry.
                        GetParamValue(edsName, strMaxBuff, ref minValue, ref maxValue, ref iResult, ref paraName);
                        // paramInfo carries only name, range and default; IsVaildConnection uses
                        // the range to tell a real parameter from one fixed at 0 to 0.
                        paramInfo = new ParamInfo()
                        {
                            Name = paraName,
                            Min = minValue,
                            Max = maxValue,
                            DValue = iResult
                        };
                        // The cast keeps the low 16 bits of the default, so -1 reads as 65535.
                        return (ushort)iResult;
                    }
                    else
                        return 0;

                }
                else
                {
                    // A field 4 shorter than five characters throws here and becomes 0 through the
                    // catch; an empty field 4 does the same.
                    if (assmCfgFormat.Substring(0, 5) == "Assem")
                    {
                        return GetAssemValue(edsName, assmCfgFormat);
                    }
                    else
                        return 0;
                }
            }
            catch (Exception)
            {
                // Exceptions from GetAssemValue, which has no catch, also end here as 0.
                return 0;
            }
        }
        /// <summary>
        /// Owner-aware O2T size without a ParamInfo. Besides the literal, Param and Assem cases it
        /// resolves ProxyParam references against the owner file and Module markers by fetching
        /// field 3 of the module file's own connection entry.
        /// </summary>
        public ushort GetO2T_Size(string edsName, string connectionKey, string ownerEDSPath)
        {
            try
            {
                List<string> listConnectString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                // For a ProxiedConnect key the whole entry, sizes and formats included, comes from
                // the owner file.
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = "ProxyConnect" + connectionKey;
                    releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref listConnectString);
                }
                else
                {
                    releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);
                }

                string paramMaxSize = listConnectString[listConnectString.Count - 1];

                int iCount = listConnectString.Count;
                // Field 3 is the O2T size, field 4 the O2T format, as in the plain reader.
                string strMaxBuff = listConnectString[3];
                string assmCfgFormat = listConnectString[4];

                if (strMaxBuff != "")
                {
                    //数值
                    if (IsNumeric(strMaxBuff, NumberStyles.Integer))
                    {
                        return Convert.ToUInt16(strMaxBuff, 10);
                    }

                    //单个Param
                    else if (strMaxBuff.Substring(0, 5) == "Param")
                    {
                        int iResult = 0;
                        string minValue = "0";
                        string maxValue = "0";
                        string paraName = "";
                        // A reference starting with Param is resolved in edsName; ProxyParam
                        // references start with Proxy and so fall through to the next test.
                        GetParamValue(edsName, strMaxBuff, ref minValue, ref maxValue, ref iResult, ref paraName);
                        return (ushort)iResult;
                    }
                    else if (strMaxBuff.Contains("ProxyParam"))
                    {
                        int iResult = 0;
                        string minValue = "0";
                        string maxValue = "0";
                        string paraName = "";
                        // The owner-aware GetParamValue reads the entry from the owner file and
                        // resolves any Module fields inside it from edsName.
                        GetParamValue(edsName, strMaxBuff, ref minValue, ref maxValue, ref iResult, ref paraName, ownerEDSPath);
                        return (ushort)iResult;
                    }
                    else if (strMaxBuff.Contains("Module"))
                    {
                        int iResult = 0;
                        string minValue = "0";
                        string maxValue = "0";
                        string paraName = "";

                        #region 处理最大数据为module的连接设备。

                        // FindConnectParam turns the ProxyConnect key back into ProxiedConnect,
                        // reads the module file and returns field 4 when field 3 there is blank,
                        // which is why the result may be a Param, an Assem or a number.
                        strMaxBuff = FindConnectParam(3, edsName, connectionKey);
                        // Contains rather than a prefix test, so ProxyParam text would also be
                        // resolved here, in edsName.
                        if (strMaxBuff.Contains("Param"))
                        {
                            GetParamValue(edsName, strMaxBuff, ref minValue, ref maxValue, ref iResult, ref paraName);
                            return (ushort)iResult;
                        }
                        else if (strMaxBuff.Contains("Assem"))
                        {
                            // Sized with the plain GetAssemValue in the module file.
                            return GetAssemValue(edsName, strMaxBuff);
                        }
                        else
                        {
                            // A value that is neither Param nor Assem must be a decimal size;
                            // other text throws into the catch and gives 0.
                            return Convert.ToUInt16(strMaxBuff, 10);
                        }
                        #endregion
                    }

                    //大小为0的情况
                    else
                        return 0;

                }
                else
                {
                    // Same fallback to the format field as the plain reader when field 3 is empty.
                    if (assmCfgFormat.Substring(0, 5) == "Assem")
                    {
                        return GetAssemValue(edsName, assmCfgFormat);
                    }
                    else
                        return 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// T2O counterpart of the owner-aware O2T size, reading field 6 for the size, field 7 for
        /// the format and field 6 of the module entry for Module markers.
        /// </summary>
        public ushort GetT2O_Size(string edsName, string connectionKey, string ownerEDSPath)
        {
            try
            {
                List<string> listConnectString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = "ProxyConnect" + connectionKey;
                    releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref listConnectString);
                }
                else
                {
                    releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);
                }

                string paramMaxSize = listConnectString[listConnectString.Count - 1];

                int iCount = listConnectString.Count;
                // Field 6 is the T2O size and field 7 the T2O format.
                string strMaxBuff = listConnectString[6];
                string assmCfgFormat = listConnectString[7];

                if (strMaxBuff != "")
                {
                    //数值
                    if (IsNumeric(strMaxBuff, NumberStyles.Integer))
                    {
                        return Convert.ToUInt16(strMaxBuff, 10);
                    }

                    //单个Param
                    else if (strMaxBuff.Substring(0, 5) == "Param")
                    {
                        int iResult = 0;
                        string minValue = "0";
                        string maxValue = "0";
                        string paraName = "";
                        GetParamValue(edsName, strMaxBuff, ref minValue, ref maxValue, ref iResult, ref paraName);
                        return (ushort)iResult;
                    }
                    else if (strMaxBuff.Contains("ProxyParam"))
                    {
                        int iResult = 0;
                        string minValue = "0";
                        string maxValue = "0";
                        string paraName = "";
                        GetParamValue(edsName, strMaxBuff, ref minValue, ref maxValue, ref iResult, ref paraName, ownerEDSPath);
                        return (ushort)iResult;
                    }
                    else if (strMaxBuff.Contains("Module"))
                    {
                        int iResult = 0;
                        string minValue = "0";
                        string maxValue = "0";
                        string paraName = "";

                        #region 处理最大数据为module的连接设备。

                        // Position 6 in the module entry, with field 7 returned when field 6 there
                        // is blank.
                        strMaxBuff = FindConnectParam(6, edsName, connectionKey);
                        if (strMaxBuff.Contains("Param"))
                        {
                            GetParamValue(edsName, strMaxBuff, ref minValue, ref maxValue, ref iResult, ref paraName);
                            return (ushort)iResult;
                        }
                        else if (strMaxBuff.Contains("Assem"))
                        {
                            return GetAssemValue(edsName, strMaxBuff);
                        }
                        else
                        {
                            return Convert.ToUInt16(strMaxBuff, 10);
                        }
                        #endregion
                    }


                    else
                        return 0;

                }
                else
                {
                    if (assmCfgFormat.Substring(0, 5) == "Assem")
                    {
                        return GetAssemValue(edsName, assmCfgFormat);
                    }
                    else
                        return 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// T2O counterpart of the out-parameter O2T size, using fields 6 and 7; IsVaildConnection
        /// treats its result as the output size.
        /// </summary>
        public ushort GetT2O_Size(string edsName, string connectionKey, out ParamInfo paramInfo)
        {
            paramInfo = null;

            //为对应大小为param的连接，参数最大值的设置
            try
            {
                List<string> listConnectString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);
                string paramMaxSize = listConnectString[listConnectString.Count - 1];

                int iCount = listConnectString.Count;
                // A short entry throws on these indices and the catch returns 0 with paramInfo
                // null.
                string strMaxBuff = listConnectString[6];
                string assmCfgFormat = listConnectString[7];

                if (strMaxBuff != "")
                {
                    if (IsNumeric(strMaxBuff, NumberStyles.Integer))
                    {
                        return Convert.ToUInt16(strMaxBuff, 10);
                    }
                    else if (strMaxBuff.Substring(0, 5) == "Param")
                    {
                        int iResult = 0;
                        string minValue = "0";
                        string maxValue = "0";
                        string paraName = "";
                        GetParamValue(edsName, strMaxBuff, ref minValue, ref maxValue, ref iResult, ref paraName);
                        paramInfo = new ParamInfo()
                        {
                            Name = paraName,
                            Min = minValue,
                            Max = maxValue,
                            DValue = iResult
                        };
                        return (ushort)iResult;
                    }
                    else
                        return 0;

                }
                else
                {
                    if (assmCfgFormat.Substring(0, 5) == "Assem")
                    {
                        return GetAssemValue(edsName, assmCfgFormat);
                    }
                    else
                        return 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //获取PLCAdapter默认值的方法
        public bool GetPLCAdapterDefaultAddress(string edsName, string connectionKey, ref string t2oAddr, ref string o2tAddr)
        {
            // Checks that field 11 holds an Assem reference and hands it to
            // GetAdapterDefaultAddress. A missing entry or a field 11 shorter than five characters
            // throws here, since only the helper has a catch.
            List<string> listConnectString = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);

            int iCount = listConnectString.Count;
            string strMaxT2o = listConnectString[10];
            // Field 11 is the configuration format; field 10 is read but not used.
            string configDataFormat = listConnectString[11];
            if (configDataFormat == "")
                return false;
            // Only Assem formats carry the device type and address members read by the helper.
            if (configDataFormat.Substring(0, 5) != "Assem")
                return false;
            // The address strings are written only by the helper and only on its success paths.
            if (!GetAdapterDefaultAddress(edsName, configDataFormat, connectionKey, ref t2oAddr, ref o2tAddr))
                return false;
            return true;
        }

        /// <summary>
        /// Builds default address strings from a configuration assembly with six or eight members.
        /// For each direction it reads the device type default, turns that value into its enum
        /// label with GetConfigData_ValueToMasterDevType, and appends the start address default,
        /// plus an offset default in the eight-member layout. Any exception returns false.
        /// </summary>
        private bool GetAdapterDefaultAddress(string edsName, string configFormat, string connectionKey, ref string resT2oAddr, ref string resO2tAddr)
        {
            try
            {
                List<string> listConnectString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Assembly", configFormat, ref listConnectString);
                // Six or eight members choose the layout below; any other count reads empty keys
                // and ends in the address 0 branch.
                int assemCount = (listConnectString.Count - 6) / 2;
                string t2oDevType = "";
                string t2oStartAddrParam = "";
                string o2tDevType = "";
                string o2tStartAddrParam = "";

                string t2oInputAddrParam = "";
                string o2tOutputAddrParam = "";
                string t2oStartAddr = "";
                string o2tStartAddr = "";
                string t2oInputAddr = "";
                string o2tOutputAddr = "";

                string minAddr = "0";
                string maxAddr = "0";
                int defAddr = 0;
                string paraName = "";

                // Six-member layout: references at 7, 11, 13 and 17 as marked; fields 9 and 15 are
                // not used here, and GetT2OQuan and GetO2TQuan read them.
                if (assemCount == 6)
                {
                    t2oDevType = listConnectString[7 + 0 * 2];//inputDevType
                    t2oStartAddrParam = listConnectString[11 + 0 * 2];//intputStartAddr
                    o2tDevType = listConnectString[13 + 0 * 2];//outputDevType
                    o2tStartAddrParam = listConnectString[17 + 0 * 2];//outputStartAddr
                }
                else if (assemCount == 8)
                {
                    // Eight-member layout inserts an address offset after each start address, at
                    // 13 and 21, and reads those defaults first.
                    t2oDevType = listConnectString[7 + 0 * 2];//inputDevType
                    t2oStartAddrParam = listConnectString[11 + 0 * 2];//intputStartAddr
                    t2oInputAddrParam = listConnectString[13 + 0 * 2];//intputAddr
                    o2tDevType = listConnectString[15 + 0 * 2];//outputDevType
                    o2tStartAddrParam = listConnectString[19 + 0 * 2];//outputStartAddr
                    o2tOutputAddrParam = listConnectString[21 + 0 * 2];//outputAddr
                    // The same defAddr variable receives every default; GetParamValue leaves it
                    // unchanged for an entry with fewer than 12 fields, so the previous default
                    // carries into the next value.
                    GetParamValue(edsName, t2oInputAddrParam, ref minAddr, ref maxAddr, ref defAddr, ref paraName);
                    t2oInputAddrParam = defAddr.ToString();
                    GetParamValue(edsName, o2tOutputAddrParam, ref minAddr, ref maxAddr, ref defAddr, ref paraName);
                    o2tOutputAddrParam = defAddr.ToString();
                }
                // Start addresses are stored as decimal text of their defaults.
                GetParamValue(edsName, t2oStartAddrParam, ref minAddr, ref maxAddr, ref defAddr, ref paraName);
                t2oStartAddr = defAddr.ToString();
                GetParamValue(edsName, o2tStartAddrParam, ref minAddr, ref maxAddr, ref defAddr, ref paraName);
                o2tStartAddr = defAddr.ToString();

                // Device type defaults are cast to ushort before the label lookup; a negative
                // default wraps.
                GetParamValue(edsName, t2oDevType, ref minAddr, ref maxAddr, ref defAddr, ref paraName);
                ushort t2oDevValue = (ushort)defAddr;
                GetParamValue(edsName, o2tDevType, ref minAddr, ref maxAddr, ref defAddr, ref paraName);
                ushort o2tDevValue = (ushort)defAddr;

                // Both values must map to enum labels, or the method returns false with the
                // outputs unchanged.
                if (!GetConfigData_ValueToMasterDevType(edsName, connectionKey, ref t2oInputAddr, ref o2tOutputAddr, t2oDevValue, o2tDevValue))
                {
                    return false;
                }
                // The label becomes the prefix and the number follows with no separator.
                if (assemCount == 6)
                {
                    resT2oAddr = t2oInputAddr + t2oStartAddr;
                    resO2tAddr = o2tOutputAddr + o2tStartAddr;
                }
                else if (assemCount == 8)
                {
                    // Example: label D, start 100 and offset 20 give D120; in the six-member
                    // layout label D and start 100 give D100. Non-numeric start or offset text
                    // throws into the catch.
                    resT2oAddr = t2oInputAddr + Convert.ToString(Convert.ToInt32(t2oStartAddr) + Convert.ToInt32(t2oInputAddrParam));
                    resO2tAddr = o2tOutputAddr + Convert.ToString(Convert.ToInt32(o2tStartAddr) + Convert.ToInt32(o2tOutputAddrParam));
                }
                else
                {
                    // Other member counts still report success, with address 0 after each label.
                    resT2oAddr = t2oInputAddr + "0";
                    resO2tAddr = o2tOutputAddr + "0";
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception, including a missing field, reports false with the outputs
                // unchanged.
                return false;
            }
        }

        //获取PLC偏移量
        private ushort GetO2AdapterDefaultAddress(string edsName, string configFormat)
        {
            // Returns the default of the parameter referenced at field 15 of the configuration
            // assembly, cast to ushort. An entry with fewer than 16 fields throws to the caller.
            List<string> listConnectString = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsName, "Assembly", configFormat, ref listConnectString);

            int iCount = listConnectString.Count;
            // Field 15 is the reference half of the fifth member pair.
            string paramKeyOffset = listConnectString[15];
            string minOffsetAddr = "0";
            string maxOffsetAddr = "0";
            int defOffsetAddr = 0;
            string offsetName = "";
            GetParamValue(edsName, paramKeyOffset, ref minOffsetAddr, ref maxOffsetAddr, ref defOffsetAddr, ref offsetName);
            // A default outside 0 to 65535 wraps in the cast.
            return (ushort)defOffsetAddr;
        }

        /// <summary>
        ///		获取RPI参数
        /// </summary>
        /// <param name="edsName"></param>
        /// <param name="connectionKey"></param>
        /// <returns></returns>
        public bool GetRPI(string edsName, string connectionKey, ref uint defRpi, ref string min, ref string max)
        {
            // Returns the default RPI and its allowed range from field 2, or from field 5 when
            // field 2 is blank. A number gives itself with the fixed range 1000 to 10000000, a
            // Param reference gives its default and range, and other text gives zeros and false. A
            // blank value or any exception gives 20000 with the fixed range and still reports
            // success.
            try
            {
                List<string> listConnectString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);

                int iCount = listConnectString.Count;
                // Field 2 holds the RPI; a missing entry throws and ends in the 20000 fallback.
                string strRpi = listConnectString[2];
                if (String.IsNullOrWhiteSpace(strRpi))
                {
                    // Field 5 is used as a fallback only in this plain overload.
                    strRpi = listConnectString[5];
                }
                if (!String.IsNullOrWhiteSpace(strRpi))
                {
                    if (IsNumeric(strRpi, NumberStyles.Integer))
                    {
                        // Converted through int: a number above int.MaxValue throws and lands in
                        // the catch, which reports 20000; a negative number wraps in the cast to
                        // uint.
                        defRpi = (uint)Convert.ToInt32(strRpi);

                        min = "1000"; //只严格要求最大值最小值，默认值不一定非得在之间
                        max = "10000000";
                        return true;
                    }
                    else if (strRpi.Substring(0, 5) == "Param")
                    {
                        string paraName = "";
                        int iResult = 0;
                        string minValue = "0";
                        string maxValue = "0";
                        // Reads from edsName with the plain GetParamValue, so a short entry
                        // returns "0" to "0" and a default of 0.
                        GetParamValue(edsName, strRpi, ref minValue, ref maxValue, ref iResult, ref paraName);
                        min = minValue;
                        max = maxValue;
                        defRpi = (uint)iResult;
                        return true;
                    }
                    else
                    {
                        // A non-numeric value that starts neither with a digit nor with Param is
                        // the only case reporting failure; shorter text throws in Substring and
                        // falls back to 20000 instead.
                        defRpi = 0;
                        min = "0";
                        max = "0";
                        return false;
                    }
                }
                else
                {
                    defRpi = 20000; //获取不到时，给一个默认值20
                    min = "1000";
                    max = "10000000";
                    return true;
                }
            }
            catch (Exception)
            {
                defRpi = 20000; //获取不到时，给一个默认值20
                min = "1000";
                max = "10000000";
                return true;
            }
        }

        /// <summary>
        /// Owner-aware RPI without the field 5 fallback. When field 2 carries a Module marker, the
        /// key is turned back into its ProxiedConnect form and field 2 of the module file's entry
        /// is used; other values are evaluated against the owner file. Blank values and exceptions
        /// give 20000 with the fixed range.
        /// </summary>
        public bool GetRPI(string edsName, string connectionKey, ref uint defRpi, ref string min, ref string max, string ownerEDSPath)
        {
            try
            {
                List<string> listConnectString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = "ProxyConnect" + connectionKey;
                    releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref listConnectString);
                }
                else
                {
                    releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);
                }

                int iCount = listConnectString.Count;
                // Field 2 comes from whichever file supplied the entry.
                string strRpi = listConnectString[2];

                if (!String.IsNullOrWhiteSpace(strRpi))
                {
                    // Contains, so Module anywhere in the value sends the lookup to the module
                    // file.
                    if (strRpi.Contains("Module"))
                    {
                        // Replace then prefix: ProxyConnect3 becomes 3 and then ProxiedConnect3,
                        // undoing the earlier rewrite.
                        connectionKey = connectionKey.Replace("ProxyConnect", "");
                        connectionKey = "ProxiedConnect" + connectionKey;
                        // The list is cleared first so field 2 comes from the module file's entry.
                        listConnectString.Clear();
                        // The module's own entry is read from edsName.
                        releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);

                        // The module entry must have at least three fields, or the catch gives the
                        // 20000 fallback.
                        strRpi = listConnectString[2];
                        if (String.IsNullOrWhiteSpace(strRpi))
                        {
                            defRpi = 20000; //获取不到时，给一个默认值20
                            min = "1000";
                            max = "10000000";
                            return true;
                        }
                        else
                        {
                            // The module file's value is evaluated against the module file, so a
                            // Param there refers to the module's own Params section.
                            return GetRPIValue(edsName, strRpi, ref defRpi, ref min, ref max);
                        }
                    }
                    else
                    {
                        // A Param here refers to the owner file's Params, the file the entry was
                        // read from; for a non-proxied key that is still ownerEDSPath.
                        return GetRPIValue(ownerEDSPath, strRpi, ref defRpi, ref min, ref max);
                    }
                }
                else
                {
                    defRpi = 20000; //获取不到时，给一个默认值20
                    min = "1000";
                    max = "10000000";
                    return true;
                }
            }
            catch (Exception)
            {
                defRpi = 20000; //获取不到时，给一个默认值20
                min = "1000";
                max = "10000000";
                return true;
            }
        }

        /// <summary>
        /// Shared tail of the owner-aware GetRPI: numeric text gives the fixed range, a Param
        /// reference its own range, anything else zeros and false. It has no catch, so errors reach
        /// GetRPI's handler and become the 20000 fallback.
        /// </summary>
        private bool GetRPIValue(string edsName, string strRpi, ref uint defRpi, ref string min, ref string max)
        {
            // IsNumeric accepts a leading sign and whitespace, so -5 is numeric and then wraps in
            // the cast to uint.
            if (IsNumeric(strRpi, NumberStyles.Integer))
            {
                defRpi = (uint)Convert.ToInt32(strRpi);

                min = "1000"; //只严格要求最大值最小值，默认值不一定非得在之间
                max = "10000000";
                return true;
            }
            else if (strRpi.Substring(0, 5) == "Param")
            {
                string paraName = "";
                int iResult = 0;
                string minValue = "0";
                string maxValue = "0";
                GetParamValue(edsName, strRpi, ref minValue, ref maxValue, ref iResult, ref paraName);
                min = minValue;
                max = maxValue;
                defRpi = (uint)iResult;
                return true;
            }
            else
            {
                // Reached for text of at least five characters that is neither numeric nor
                // Param-prefixed.
                defRpi = 0;
                min = "0";
                max = "0";
                return false;
            }
        }

        /// <summary>
        /// Returns a quantity default from the configuration assembly named in field 11: the
        /// parameter at field 9 for T2O and at field 15 for O2T. A missing or non-Assem format and
        /// any exception give 0.
        /// </summary>
        public ushort GetConfigQuan(string edsName, string connectionKey, bool isT2O)
        {
            try
            {
                List<string> listConnectString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);

                int iCount = listConnectString.Count;
                string strMaxConfigSize = listConnectString[10];
                // Field 10 is read but not used; only the format in field 11 matters.
                string assmCfgFormat = listConnectString[11];

                if (assmCfgFormat != "")
                {
                    // The prefix test throws for a format shorter than five characters, which the
                    // catch turns into 0.
                    if (assmCfgFormat.Substring(0, 5) == "Assem")
                    {
                        // isT2O picks the assembly field: true reads field 9, false field 15.
                        if (isT2O)
                            return GetT2OQuan(edsName, assmCfgFormat);
                        else
                            return GetO2TQuan(edsName, assmCfgFormat);
                    }
                    else
                        return 0; //不是Assem的话，最大大小为0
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
        /// Reads the parameter referenced at field 9, the second member's reference (7 + 2 * 1),
        /// and returns its default cast to ushort. No catch; GetConfigQuan handles failures.
        /// </summary>
        private ushort GetT2OQuan(string edsName, string configFormat)
        {
            List<string> listConnectString = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsName, "Assembly", configFormat, ref listConnectString);

            int iCount = listConnectString.Count;
            // An assembly with fewer than ten fields throws here.
            string quantityParamKey = listConnectString[9];
            string minValue = "0";
            string maxValue = "0";
            int iResult = 0;
            string paraName = "";
            GetParamValue(edsName, quantityParamKey, ref minValue, ref maxValue, ref iResult, ref paraName);
            return (ushort)iResult;
        }

        /// <summary>
        /// Reads the parameter referenced at field 15, the fifth member's reference (7 + 2 * 4),
        /// and returns its default cast to ushort.
        /// </summary>
        private ushort GetO2TQuan(string edsName, string configFormat)
        {
            List<string> listConnectString = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsName, "Assembly", configFormat, ref listConnectString);

            int iCount = listConnectString.Count;
            // The same index GetO2AdapterDefaultAddress reads.
            string quantityParamKey = listConnectString[15];
            string minValue = "0";
            string maxValue = "0";
            int iResult = 0;
            string paraName = "";
            GetParamValue(edsName, quantityParamKey, ref minValue, ref maxValue, ref iResult, ref paraName);
            return (ushort)iResult;
        }

        /// <summary>
        /// 获取配置本设备大小
        /// </summary>

        public ushort GetConfigSize(string edsName, string connectionKey)
        {
            // Sizes the configuration data: field 10 as a decimal literal or a Param default,
            // otherwise an Assem reference in field 11 sized by GetAssemValue. Non-numeric field
            // 10 without the Param prefix, a non-Assem format and any exception give 0.
            try
            {
                List<string> listConnectString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);

                int iCount = listConnectString.Count;
                // Field 10 is the configuration size and field 11 its format.
                string strConfigData = listConnectString[10];
                string configDataFormat = listConnectString[11];

                if (strConfigData != "")
                {
                    // A numeric value above 65535 throws and the catch returns 0.
                    if (IsNumeric(strConfigData, NumberStyles.Integer))
                    {
                        return Convert.ToUInt16(strConfigData, 10);
                    }
                    else if (strConfigData.Substring(0, 5) == "Param")
                    {
                        string minConfigDataStr = "0";
                        string maxConfigDataStr = "0";

                        int iResult = 0;
                        string paraName = "";
                        // The size is the parameter's default; its range is discarded.
                        GetParamValue(edsName, strConfigData, ref minConfigDataStr, ref maxConfigDataStr, ref iResult, ref paraName);
                        return (ushort)iResult;
                    }
                    else
                        return 0;
                }
                else if (configDataFormat != "")
                {
                    // Consulted only when field 10 is empty, the same precedence as the O2T and
                    // T2O size readers.
                    if (configDataFormat.Substring(0, 5) == "Assem")
                    {
                        // GetAssemValue has no catch; its exceptions end here as 0.
                        return GetAssemValue(edsName, configDataFormat);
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
        /// Owner-aware configuration size. Beyond the plain cases, a format containing Proxy is
        /// sized through the owner file's assemblies and a Module marker is replaced by field 11 of
        /// the module file's ProxiedConnect entry.
        /// </summary>
        public ushort GetConfigSize(string edsName, string connectionKey, string ownerEDSPath)
        {
            try
            {
                List<string> listConnectString = new List<string>();

                EdsParser releaseUnit = EdsParser.GetInstance();
                // For a ProxiedConnect key, fields 10 and 11 come from the owner file.
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = "ProxyConnect" + connectionKey;
                    releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref listConnectString);
                }
                else
                {
                    releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);
                }

                int iCount = listConnectString.Count;
                string strConfigData = listConnectString[10];
                string configDataFormat = listConnectString[11];

                if (strConfigData != "")
                {
                    if (IsNumeric(strConfigData, NumberStyles.Integer))
                    {
                        return Convert.ToUInt16(strConfigData, 10);
                    }
                    else if (strConfigData.Substring(0, 5) == "Param")
                    {
                        string minConfigDataStr = "0";
                        string maxConfigDataStr = "0";

                        int iResult = 0;
                        string paraName = "";
                        GetParamValue(edsName, strConfigData, ref minConfigDataStr, ref maxConfigDataStr, ref iResult, ref paraName);
                        return (ushort)iResult;
                    }
                    else
                        return 0;
                }
                else if (configDataFormat != "")
                {
                    // A format such as ProxyAssem2 fails the Assem prefix test, so it reaches the
                    // Proxy branch below.
                    if (configDataFormat.Substring(0, 5) == "Assem")
                    {
                        return GetAssemValue(edsName, configDataFormat);
                    }
                    else
                    {
                        // Proxy is tested before Module, so a format containing both takes this
                        // branch.
                        if (configDataFormat.Contains("Proxy"))
                        {
                            // The owner-aware GetAssemValue reads this format and its proxy chain
                            // from the owner file.
                            return GetAssemValue(edsName, configDataFormat, ownerEDSPath);
                        }
                        // A Module marker means the size is defined by the module file's own
                        // connection entry.
                        if (configDataFormat.Contains("Module"))
                        {
                            // Replace then prefix restores the module-side key: ProxyConnect3
                            // becomes ProxiedConnect3.
                            connectionKey = connectionKey.Replace("ProxyConnect", "");
                            connectionKey = "ProxiedConnect" + connectionKey;
                            // As in GetRPI, the list is cleared first so field 11 comes from the
                            // module file's entry.
                            listConnectString.Clear();
                            // The module entry is read from edsName into the cleared list.
                            releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);

                            // The module's field 11 is sized without a prefix check; a non-Assem
                            // value there is passed on as it is.
                            configDataFormat = listConnectString[11];
                            return GetAssemValue(edsName, configDataFormat);
                        }

                        return 0;
                    }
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
        /// Tests the text with Double.TryParse under the given style and the current culture. With
        /// NumberStyles.Integer, surrounding whitespace and a leading sign pass, so -5 counts as
        /// numeric and a later ToUInt16 conversion then throws; null or empty text returns false.
        /// </summary>
        public bool IsNumeric(string val, System.Globalization.NumberStyles NumberStyle)
        {
            Double result;
            // The parsed value is discarded; only the success flag is returned.
            return Double.TryParse(val, NumberStyle, System.Globalization.CultureInfo.CurrentCulture, out result);
        }

        /// <summary>
        /// Adds to allInParams every Params key starting with Param whose descriptor reads as
        /// exactly 0, with range, default, size and any enum list. A key whose descriptor cannot be
        /// read stops the scan with false, keeping entries already added; a key already present in
        /// the dictionary makes Add throw, as there is no catch.
        /// </summary>
        public bool GetAllInParams(string edsName, ref Dictionary<string, ParamInfo> allInParams)
        {
            EdsParser releaseUnit = EdsParser.GetInstance();
            List<string> allInParamsKey = new List<string>();
            allInParamsKey.Clear();
            // ReadSection lists all keys of Params, Enum entries included.
            releaseUnit.ReadSection(edsName, "Params", ref allInParamsKey);
            // StartsWithNonParam flags keys not starting with Param, so Enum and other keys are
            // removed before the loop.
            allInParamsKey.RemoveAll(StartsWithNonParam);
            ParamInfo tmpParamInfo;
            foreach (string inParamKey in allInParamsKey)
            {
                ushort descriptor = 0;
                // A descriptor failure ends the whole scan rather than skipping the key.
                if (GetParamDescriptor(edsName, inParamKey, ref descriptor))
                {
                    // Only descriptor 0 passes; any set bit, such as 0x10, excludes the parameter.
                    if (descriptor == 0)
                    {
                        string minVal = "0";
                        string maxVal = "0";
                        int defaultVal = 0;
                        string name = "";
                        GetParamValue(edsName, inParamKey, ref minVal, ref maxVal, ref defaultVal, ref name);
                        // The enum key replaces the five-letter prefix: Param3 looks up Enum3.
                        string enumKey = "Enum" + inParamKey.Substring(5, inParamKey.Length - 5);
                        Dictionary<ushort, string> enumMapping = new Dictionary<ushort, string>();
                        bool isCommobox = GetEnumValue(edsName, enumKey, ref enumMapping);

                        tmpParamInfo = new ParamInfo();
                        tmpParamInfo.Name = name;
                        // Field 5 is a byte count, so BitSize is bytes times 8.
                        tmpParamInfo.BitSize = GetParamDataSize(edsName, inParamKey) * 8;
                        tmpParamInfo.DValue = defaultVal;
                        tmpParamInfo.Max = maxVal;
                        tmpParamInfo.Min = minVal;
                        tmpParamInfo.CurrValue = defaultVal;

                        if (!isCommobox)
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
                            foreach (KeyValuePair<ushort, string> key in enumMapping)
                            {
                                tmpParamInfo.ValueArray.Add(key.Key, key.Value);
                            }
                        }
                        // Keyed by the Params key, for example Param3.
                        allInParams.Add(inParamKey, tmpParamInfo);
                    }
                }
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Same selection as GetAllInParams, descriptor exactly 0, with the same failure rules, so
        /// both methods yield the same keys and values for a file.
        /// </summary>
        public bool GetAllOutParams(string edsName, ref Dictionary<string, ParamInfo> allOutParams)
        {
            EdsParser releaseUnit = EdsParser.GetInstance();
            List<string> allOutParamsKey = new List<string>();
            allOutParamsKey.Clear();
            releaseUnit.ReadSection(edsName, "Params", ref allOutParamsKey);
            allOutParamsKey.RemoveAll(StartsWithNonParam);
            ParamInfo tmpParamInfo;
            foreach (string outParamKey in allOutParamsKey)
            {
                ushort descriptor = 0;
                if (GetParamDescriptor(edsName, outParamKey, ref descriptor))
                {
                    if (descriptor == 0)
                    {
                        string minVal = "0";
                        string maxVal = "0";
                        int defaultVal = 0;
                        string name = "";
                        GetParamValue(edsName, outParamKey, ref minVal, ref maxVal, ref defaultVal, ref name);
                        string enumKey = "Enum" + outParamKey.Substring(5, outParamKey.Length - 5);
                        Dictionary<ushort, string> enumMapping = new Dictionary<ushort, string>();
                        bool isCommobox = GetEnumValue(edsName, enumKey, ref enumMapping);

                        tmpParamInfo = new ParamInfo();
                        tmpParamInfo.Name = name;
                        // Set before ValueArray here, with the same final state as the
                        // in-parameter version.
                        tmpParamInfo.IsCombo = isCommobox;
                        tmpParamInfo.BitSize = GetParamDataSize(edsName, outParamKey) * 8;
                        tmpParamInfo.DValue = defaultVal;
                        tmpParamInfo.Max = maxVal;
                        tmpParamInfo.Min = minVal;
                        tmpParamInfo.CurrValue = defaultVal;

                        if (!isCommobox)
                        {
                            tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                            tmpParamInfo.ValueArray.Clear();
                        }
                        else
                        {
                            tmpParamInfo.ValueArray = new Dictionary<ushort, string>();
                            tmpParamInfo.ValueArray.Clear();
                            foreach (KeyValuePair<ushort, string> key in enumMapping)
                            {
                                tmpParamInfo.ValueArray.Add(key.Key, key.Value);
                            }
                        }
                        // A duplicate key throws ArgumentException to the caller.
                        allOutParams.Add(outParamKey, tmpParamInfo);
                    }
                }
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// RemoveAll predicate: true for keys that do not start with Param, using the
        /// culture-sensitive StartsWith overload.
        /// </summary>
        public static bool StartsWithNonParam(string s)
        {
            return !s.StartsWith("Param");
        }

        /// <summary>
        /// Reads field 3 of the Params entry, drops its first two characters and parses the rest as
        /// hex. Example: 0x0010 gives 0x10. A false result leaves descriptor 0; a short entry or an
        /// empty field return false directly, and a field of under three characters or bad hex
        /// throws into the catch.
        /// </summary>
        public bool GetParamDescriptor(string edsName, string paramKey, ref ushort descriptor)
        {
            try
            {
                // Reset first, so every false result reports descriptor 0.
                descriptor = 0;
                List<string> inParamString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Params", paramKey, ref inParamString);

                int iCount = inParamString.Count;

                // Four fields cover index 3, the descriptor.
                if (inParamString.Count < 4)
                {
                    return false;
                }

                string strParam = inParamString[3];
                if (strParam != "")
                {
                    // The first two characters are dropped whatever they are, so the field must
                    // carry a prefix such as 0x.
                    descriptor = Convert.ToUInt16(strParam.Substring(2, strParam.Length - 2), 16);
                    return true;
                }
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns field 6 of the Params entry, the field GetParamValue reports as the name; a
        /// missing key or an entry with fewer than seven fields throws.
        /// </summary>
        public string GetParaName(string edsName, string paramKey)
        {
            List<string> strings = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsName, "Params", paramKey, ref strings);

            int iCount = strings.Count;
            // No length check, unlike GetParamValue.
            return strings[6];
        }

        /// <summary>
        /// Builds ParamSets from the configuration assembly named in field 11. Each Param member
        /// becomes its own single-entry set, each nested Assem member becomes one set holding all
        /// its Param members, and any other reference makes the call fail. Bit sizes come straight
        /// from the member size fields. A missing or non-Assem format, an unreadable descriptor and
        /// any exception return false.
        /// </summary>
        public bool GetConnectionDefaultParams(string edsName, ref List<ParamSet> paramSets, string connectionKey)
        {
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

                string connectParamsKey = "";
                // paramSets is replaced with a new list before any check, so even a false result
                // leaves the caller with a fresh, possibly partly filled list.
                paramSets = new List<ParamSet>();
                string strMaxT2o = strConnectStrings[10];
                // Field 11 is the configuration format; field 10 is read but unused.
                connectParamsKey = strConnectStrings[11];
                if (connectParamsKey == "")
                {
                    return false;
                }
                // Only an Assem format is expanded; any other non-empty format returns false.
                if (connectParamsKey.Substring(0, 5) == "Assem")
                {
                    string firstLayerAssemblyKey = connectParamsKey;
                    List<string> afterAssemblyStrings = new List<string>();
                    // The first-layer assembly is read from edsName.
                    releaseUnit.ReadStringList(edsName, "Assembly", firstLayerAssemblyKey, ref afterAssemblyStrings);

                    // Member count follows the six-field header rule used throughout.
                    int iCountAfterAssembly = (afterAssemblyStrings.Count - 6) / 2;
                    for (int i = 0; i < iCountAfterAssembly; i++)
                    {
                    string afterParamKey = afterAssemblyStrings[7 + i * 2];
                    string afterParamDataType = afterAssemblyStrings[6 + i * 2];
                    // Only the exact Param and Assem prefixes are accepted in this overload; a
                    // member reference of any other form returns false for the whole call.
                    if (afterParamKey.Substring(0, 5) == "Param")
                        {
                            string afterParamMinValue = "0";
                            string afterParamMaxValue = "0";
                            int afterParamDefaultValue = 0;
                            string afterParamName = "";
                            GetParamValue(edsName, afterParamKey, ref afterParamMinValue, ref afterParamMaxValue, ref afterParamDefaultValue, ref afterParamName);
                            string afterEnumKey = "Enum" + afterParamKey.Substring(5, afterParamKey.Length - 5);
                            Dictionary<ushort, string> afterEnumMapping = new Dictionary<ushort, string>();

                            bool isCommobox = GetEnumValue(edsName, afterEnumKey, ref afterEnumMapping);

                            ParamInfo tmpParamInfo = new ParamInfo();
                            tmpParamInfo.Name = afterParamName;
                            // Member size fields are bit counts, so BitSize is taken as written;
                            // an empty or non-numeric size throws and the catch returns false.
                            tmpParamInfo.BitSize = Convert.ToUInt32(afterParamDataType);
                            tmpParamInfo.DValue = afterParamDefaultValue;
                            tmpParamInfo.Max = afterParamMaxValue;
                            tmpParamInfo.Min = afterParamMinValue;
                            tmpParamInfo.CurrValue = afterParamDefaultValue;
                            ushort descriptor = 0;
                            // A parameter without a readable descriptor aborts the whole call
                            // rather than being skipped.
                            if (GetParamDescriptor(edsName, afterParamKey, ref descriptor))
                            {
                                if ((descriptor & 0x10) == 0x10)
                                {
                                    tmpParamInfo.ReadOnly = true;
                                }
                                else
                                {
                                    tmpParamInfo.ReadOnly = false;
                                }
                            }
                            else
                                return false;
                            if (!isCommobox)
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
                                foreach (KeyValuePair<ushort, string> key in afterEnumMapping)
                                {
                                    tmpParamInfo.ValueArray.Add(key.Key, key.Value);
                                }
                            }
                            // ParamSet is a struct: its fields are assigned on an unassigned
                            // local, and the complete value is copied into the list.
                            ParamSet tmpParamSet;
                            tmpParamSet.Params = new List<ParamInfo>();
                            tmpParamSet.Params.Add(tmpParamInfo);
                            tmpParamSet.AssembName = "";
                            paramSets.Add(tmpParamSet);
                        }
                    else if (afterParamKey.Substring(0, 5) == "Assem")
                        {
                            List<string> assemStrings = new List<string>();
                            releaseUnit.ReadStringList(edsName, "Assembly", afterParamKey, ref assemStrings);
                            // Nested assemblies use the same six-field header and pairs.
                            int iAssemCount = (assemStrings.Count - 6) / 2;
                            ParamSet tmpParamSet;

                            tmpParamSet.Params = new List<ParamInfo>();
                            tmpParamSet.AssembName = "";

                            for (int j = 0; j < iAssemCount; j++)
                            {
                                string assemParamKey = assemStrings[7 + j * 2];
                                string assemParamDataType = assemStrings[6 + j * 2];
                                // Inside a nested assembly every member must be a Param reference.
                                if (assemParamKey.Substring(0, 5) == "Param")
                                {
                                    string paramMinValue = "0";
                                    string paramMaxValue = "0";
                                    int paramDefaultValue = 0;
                                    string paramName = "";
                                    GetParamValue(edsName, assemParamKey, ref paramMinValue, ref paramMaxValue, ref paramDefaultValue, ref paramName);
                                    string enumKey = "Enum" + assemParamKey.Substring(5, assemParamKey.Length - 5);
                                    Dictionary<ushort, string> enumMapping = new Dictionary<ushort, string>();

                                    bool isCommobox = GetEnumValue(edsName, enumKey, ref enumMapping);

                                    ParamInfo tmpParamInfo = new ParamInfo();
                                    tmpParamInfo.Name = paramName;
                                    tmpParamInfo.BitSize = Convert.ToUInt32(assemParamDataType);
                                    tmpParamInfo.DValue = paramDefaultValue;
                                    tmpParamInfo.Max = paramMaxValue;
                                    tmpParamInfo.Min = paramMinValue;
                                    tmpParamInfo.CurrValue = paramDefaultValue;
                                    ushort descriptor = 0;
                                    if (GetParamDescriptor(edsName, assemParamKey, ref descriptor))
                                    {
                                        if ((descriptor & 0x10) == 0x10)
                                        {
                                            tmpParamInfo.ReadOnly = true;
                                        }
                                        else
                                        {
                                            tmpParamInfo.ReadOnly = false;
                                        }
                                    }
                                    else
                                        return false;
                                    if (!isCommobox)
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
                                        foreach (KeyValuePair<ushort, string> key in enumMapping)
                                        {
                                            tmpParamInfo.ValueArray.Add(key.Key, key.Value);
                                        }
                                    }
                                    tmpParamSet.Params.Add(tmpParamInfo);
                                }
                                else
                                    return false;
                            }
                            // Added after its loop, so the set holds every member of the nested
                            // assembly in order.
                            paramSets.Add(tmpParamSet);
                        }
                        else
                            return false;
                    }
                }
                else
                    return false;
                // Reached only when every member resolved, so a true result means the list is
                // complete.
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// 多播时，读取默认配置参数值的函数
        /// </summary>
        /// <param name="edsName"></param>
        /// <param name="paramSets"></param>
        /// <param name="connectionKey"></param>
        /// <param name="ownerEDSPath"></param>
        /// <returns></returns>
        public bool GetConnectionDefaultParams(string edsName, ref List<ParamSet> paramSets, string connectionKey, string ownerEDSPath)
        {
            // Owner-aware default parameter reader. An Assem format is read from edsName as in the
            // plain overload, but members are matched with Contains and unknown ones skipped. A
            // format containing Proxy is read from the owner file, and its members may themselves
            // be proxy chains leading to module member lists in edsName. Any other format returns
            // true with an empty list.
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                // For ProxiedConnect keys the connection entry, and so field 11, come from the
                // owner file.
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = "ProxyConnect" + connectionKey;
                    releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref strConnectStrings);
                }
                else
                {
                    releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);
                }

                string connectParamsKey = "";
                // Replaced before any check, as in the plain overload.
                paramSets = new List<ParamSet>();
                string strMaxT2o = strConnectStrings[10];
                connectParamsKey = strConnectStrings[11];
                if (connectParamsKey == "")
                {
                    return false;
                }
                // An Assem format takes the same path as the plain overload except for the looser
                // member tests below.
                if (connectParamsKey.Substring(0, 5) == "Assem")
                {
                    string firstLayerAssemblyKey = connectParamsKey;
                    List<string> afterAssemblyStrings = new List<string>();
                    // The assembly is read from edsName even when the connection entry came from
                    // the owner file.
                    releaseUnit.ReadStringList(edsName, "Assembly", firstLayerAssemblyKey, ref afterAssemblyStrings);

                    int iCountAfterAssembly = (afterAssemblyStrings.Count - 6) / 2;
                    for (int i = 0; i < iCountAfterAssembly; i++)
                    {
                        string afterParamKey = afterAssemblyStrings[7 + i * 2];
                        string afterParamDataType = afterAssemblyStrings[6 + i * 2];
                        // Contains matches Param anywhere, so a reference such as ProxyParam1 also
                        // lands here; its enum key is then built from the text after the first
                        // five characters, giving EnumParam1.
                        if (afterParamKey.Contains("Param"))
                        {
                            string afterParamMinValue = "0";
                            string afterParamMaxValue = "0";
                            int afterParamDefaultValue = 0;
                            string afterParamName = "";
                            GetParamValue(edsName, afterParamKey, ref afterParamMinValue, ref afterParamMaxValue, ref afterParamDefaultValue, ref afterParamName);
                            // A key shorter than five characters throws and the catch returns
                            // false.
                            string afterEnumKey = "Enum" + afterParamKey.Substring(5, afterParamKey.Length - 5);
                            Dictionary<ushort, string> afterEnumMapping = new Dictionary<ushort, string>();

                            bool isCommobox = GetEnumValue(edsName, afterEnumKey, ref afterEnumMapping);

                            ParamInfo tmpParamInfo = new ParamInfo();
                            tmpParamInfo.Name = afterParamName;
                            tmpParamInfo.BitSize = Convert.ToUInt32(afterParamDataType);
                            tmpParamInfo.DValue = afterParamDefaultValue;
                            tmpParamInfo.Max = afterParamMaxValue;
                            tmpParamInfo.Min = afterParamMinValue;
                            tmpParamInfo.CurrValue = afterParamDefaultValue;
                            ushort descriptor = 0;
                            if (GetParamDescriptor(edsName, afterParamKey, ref descriptor))
                            {
                                if ((descriptor & 0x10) == 0x10)
                                {
                                    tmpParamInfo.ReadOnly = true;
                                }
                                else
                                {
                                    tmpParamInfo.ReadOnly = false;
                                }
                            }
                            else
                                return false;
                            if (!isCommobox)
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
                                foreach (KeyValuePair<ushort, string> key in afterEnumMapping)
                                {
                                    tmpParamInfo.ValueArray.Add(key.Key, key.Value);
                                }
                            }
                            ParamSet tmpParamSet;
                            tmpParamSet.Params = new List<ParamInfo>();
                            tmpParamSet.Params.Add(tmpParamInfo);
                            tmpParamSet.AssembName = "";
                            paramSets.Add(tmpParamSet);
                        }
                        else if (afterParamKey.Substring(0, 5) == "Assem")
                        {
                            // References matching neither test are skipped without failing, unlike
                            // the plain overload.
                            List<string> assemStrings = new List<string>();
                            releaseUnit.ReadStringList(edsName, "Assembly", afterParamKey, ref assemStrings);
                            int iAssemCount = (assemStrings.Count - 6) / 2;
                            ParamSet tmpParamSet;

                            tmpParamSet.Params = new List<ParamInfo>();
                            tmpParamSet.AssembName = "";

                            for (int j = 0; j < iAssemCount; j++)
                            {
                                string assemParamKey = assemStrings[7 + j * 2];
                                string assemParamDataType = assemStrings[6 + j * 2];
                                // Contains again, so nested members with Param anywhere in the
                                // name are accepted.
                                if (assemParamKey.Contains("Param"))
                                {
                                    string paramMinValue = "0";
                                    string paramMaxValue = "0";
                                    int paramDefaultValue = 0;
                                    string paramName = "";
                                    GetParamValue(edsName, assemParamKey, ref paramMinValue, ref paramMaxValue, ref paramDefaultValue, ref paramName);
                                    string enumKey = "Enum" + assemParamKey.Substring(5, assemParamKey.Length - 5);
                                    Dictionary<ushort, string> enumMapping = new Dictionary<ushort, string>();

                                    bool isCommobox = GetEnumValue(edsName, enumKey, ref enumMapping);

                                    ParamInfo tmpParamInfo = new ParamInfo();
                                    tmpParamInfo.Name = paramName;
                                    tmpParamInfo.BitSize = Convert.ToUInt32(assemParamDataType);
                                    tmpParamInfo.DValue = paramDefaultValue;
                                    tmpParamInfo.Max = paramMaxValue;
                                    tmpParamInfo.Min = paramMinValue;
                                    tmpParamInfo.CurrValue = paramDefaultValue;
                                    ushort descriptor = 0;
                                    if (GetParamDescriptor(edsName, assemParamKey, ref descriptor))
                                    {
                                        if ((descriptor & 0x10) == 0x10)
                                        {
                                            tmpParamInfo.ReadOnly = true;
                                        }
                                        else
                                        {
                                            tmpParamInfo.ReadOnly = false;
                                        }
                                    }
                                    else
                                        return false;
                                    if (!isCommobox)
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
                                        foreach (KeyValuePair<ushort, string> key in enumMapping)
                                        {
                                            tmpParamInfo.ValueArray.Add(key.Key, key.Value);
                                        }
                                    }
                                    tmpParamSet.Params.Add(tmpParamInfo);
                                }
                                else
                                    return false;
                            }
                            paramSets.Add(tmpParamSet);
                        }
                    }
                }
                else
                {
                    // Proxy formats name an assembly in the owner file; each of its members is
                    // resolved in turn.
                    if (connectParamsKey.Contains("Proxy"))
                    {
                        string firstLayerAssemblyKey = connectParamsKey;
                        List<string> afterAssemblyStrings = new List<string>();
                        // The first-layer proxy assembly comes from the owner file.
                        releaseUnit.ReadStringList(ownerEDSPath, "Assembly", firstLayerAssemblyKey, ref afterAssemblyStrings);

                        // Same six-field header rule.
                        int iCountAfterAssembly = (afterAssemblyStrings.Count - 6) / 2;

                        for (int i = 0; i < iCountAfterAssembly; i++)
                        {
                            // Proxy members are resolved by following field 6 through owner-file
                            // assemblies until it no longer mentions Proxy, as in the owner-aware
                            // GetAssemValue.
                            if (afterAssemblyStrings[7 + i * 2].Contains("Proxy"))
                            {
                                string proxyKey = afterAssemblyStrings[7 + i * 2];
                                string dataType = "";

                                List<string> proxyString;
                                while (true)
                                {
                                    proxyString = new List<string>();
                                    // Each link is read from the owner file; a link with fewer
                                    // than seven fields throws into the catch.
                                    releaseUnit.ReadStringList(ownerEDSPath, "Assembly", proxyKey, ref proxyString);

                                    if (!proxyString[6].Contains("Proxy"))
                                    {
                                        break;
                                    }
                                    // proxyKey ends as the key of the last proxy assembly in the
                                    // chain.
                                    proxyKey = proxyString[6];
                                }
                                dataType = proxyString[6];
                                // A chain ending in ModuleMemberList reads the Proxied twin of the
                                // last proxy key from the module file and turns each of its
                                // members into sets: Param members singly, nested Assem members
                                // grouped, anything else as a placeholder.
                                if (dataType.Contains("ModuleMemberList"))
                                {
                                    releaseUnit = EdsParser.GetInstance();
                                    List<string> assemStrings = new List<string>();

                                    // Example: ProxyAssem7 becomes ProxiedAssem7 before the module
                                    // lookup.
                                    if (proxyKey.Contains("Proxy"))
                                    {
                                        proxyKey = proxyKey.Replace("Proxy", "");
                                        proxyKey = "Proxied" + proxyKey;
                                    }
                                    // The module assembly is read from edsName.
                                    releaseUnit.ReadStringList(edsName, "Assembly", proxyKey, ref assemStrings);
                                    int iAssemCount = (assemStrings.Count - 6) / 2;

                                    for (int j = 0; j < iAssemCount; j++)
                                    {
                                        string assemParamKey = assemStrings[7 + j * 2];
                                        string assemParamDataType = assemStrings[6 + j * 2];
                                        // Contains, so any member mentioning Param becomes a
                                        // single-entry set.
                                        if (assemParamKey.Contains("Param"))
                                        {
                                            string paramMinValue = "0";
                                            string paramMaxValue = "0";
                                            int paramDefaultValue = 0;
                                            string paramName = "";
                                            GetParamValue(edsName, assemParamKey, ref paramMinValue, ref paramMaxValue, ref paramDefaultValue, ref paramName);
                                            string enumKey = "Enum" + assemParamKey.Substring(5, assemParamKey.Length - 5);
                                            Dictionary<ushort, string> enumMapping = new Dictionary<ushort, string>();

                                            bool isCommobox = GetEnumValue(edsName, enumKey, ref enumMapping);

                                            ParamInfo tmpParamInfo = new ParamInfo();
                                            tmpParamInfo.Name = paramName;
                                            tmpParamInfo.BitSize = Convert.ToUInt32(assemParamDataType);
                                            tmpParamInfo.DValue = paramDefaultValue;
                                            tmpParamInfo.Max = paramMaxValue;
                                            tmpParamInfo.Min = paramMinValue;
                                            tmpParamInfo.CurrValue = paramDefaultValue;
                                            ushort descriptor = 0;
                                            if (GetParamDescriptor(edsName, assemParamKey, ref descriptor))
                                            {
                                                if ((descriptor & 0x10) == 0x10)
                                                {
                                                    tmpParamInfo.ReadOnly = true;
                                                }
                                                else
                                                {
                                                    tmpParamInfo.ReadOnly = false;
                                                }
                                            }
                                            else
                                                return false;
                                            if (!isCommobox)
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
                                                foreach (KeyValuePair<ushort, string> key in enumMapping)
                                                {
                                                    tmpParamInfo.ValueArray.Add(key.Key, key.Value);
                                                }
                                            }
                                            ParamSet tmpParamSet;
                                            tmpParamSet.Params = new List<ParamInfo>();
                                            tmpParamSet.Params.Add(tmpParamInfo);
                                            tmpParamSet.AssembName = "";
                                            paramSets.Add(tmpParamSet);
                                        }
                                        else if (assemParamKey.Contains("Assem"))
                                        {
                                            // Nested module assemblies are read from edsName and
                                            // must contain only Param-prefixed members.
                                            List<string> assemerStrings = new List<string>();
                                            releaseUnit.ReadStringList(edsName, "Assembly", assemParamKey, ref assemerStrings);
                                            int iAssemCount2 = (assemerStrings.Count - 6) / 2;
                                            ParamSet tmpParamSet;

                                            tmpParamSet.Params = new List<ParamInfo>();
                                            tmpParamSet.AssembName = "";

                                            for (int k = 0; k < iAssemCount2; k++)
                                            {
                                                string assemerkey = assemerStrings[7 + k * 2];
                                                string assemerDataType = assemerStrings[6 + k * 2];

                                                // A prefix test here, stricter than the Contains
                                                // used one level up.
                                                if (assemerkey.Substring(0, 5) == "Param")
                                                {

                                                    string paramMinValue = "0";
                                                    string paramMaxValue = "0";
                                                    int paramDefaultValue = 0;
                                                    string paramName = "";
                                                    GetParamValue(edsName, assemerkey, ref paramMinValue, ref paramMaxValue, ref paramDefaultValue, ref paramName);
                                                    string enumKey = "Enum" + assemerkey.Substring(5, assemerkey.Length - 5);
                                                    Dictionary<ushort, string> enumMapping = new Dictionary<ushort, string>();

                                                    bool isCommobox = GetEnumValue(edsName, enumKey, ref enumMapping);

                                                    ParamInfo tmpParamInfo = new ParamInfo();
                                                    tmpParamInfo.Name = paramName;
                                                    tmpParamInfo.BitSize = Convert.ToUInt32(assemerDataType);
                                                    tmpParamInfo.DValue = paramDefaultValue;
                                                    tmpParamInfo.Max = paramMaxValue;
                                                    tmpParamInfo.Min = paramMinValue;
                                                    tmpParamInfo.CurrValue = paramDefaultValue;
                                                    ushort descriptor = 0;
                                                    if (GetParamDescriptor(edsName, assemerkey, ref descriptor))
                                                    {
                                                        if ((descriptor & 0x10) == 0x10)
                                                        {
                                                            tmpParamInfo.ReadOnly = true;
                                                        }
                                                        else
                                                        {
                                                            tmpParamInfo.ReadOnly = false;
                                                        }
                                                    }
                                                    else
                                                        return false;
                                                    if (!isCommobox)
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
                                                        foreach (KeyValuePair<ushort, string> key in enumMapping)
                                                        {
                                                            tmpParamInfo.ValueArray.Add(key.Key, key.Value);
                                                        }
                                                    }
                                                    tmpParamSet.Params.Add(tmpParamInfo);
                                                }
                                                else
                                                    return false;
                                            }
                                            paramSets.Add(tmpParamSet);
                                        }
                                        else
                                        {
                                            // Placeholder members keep the bit layout: BitSize
                                            // comes from the size field while name and values stay
                                            // empty or zero, and ValueArray is not set.
                                            ParamInfo tmpParamInfo = new ParamInfo();
                                            tmpParamInfo.Name = "";
                                            tmpParamInfo.BitSize = Convert.ToUInt32(assemParamDataType);
                                            tmpParamInfo.DValue = 0;
                                            tmpParamInfo.Max = "0";
                                            tmpParamInfo.Min = "0";
                                            tmpParamInfo.CurrValue = 0;
                                            ParamSet tmpParamSet;
                                            tmpParamSet.Params = new List<ParamInfo>();
                                            tmpParamSet.Params.Add(tmpParamInfo);
                                            tmpParamSet.AssembName = "";
                                            paramSets.Add(tmpParamSet);

                                        }
                                    }
                                    // continue skips the prefix checks below, which would
                                    // otherwise test the original Proxy reference.
                                    continue;
                                }
                                // Reached when the chain ends in something other than
                                // ModuleMemberList; the original reference is then checked for a
                                // Param or Assem prefix, and anything else returns false.
                                string assemParamKey1 = afterAssemblyStrings[7 + i * 2];
                                string assemParamDataType1 = afterAssemblyStrings[6 + i * 2];
                                // The prefix tests use the member's original reference, not the
                                // last key of the chain.
                                if (assemParamKey1.Substring(0, 5) == "Param")
                                {
                                    string afterParamMinValue = "0";
                                    string afterParamMaxValue = "0";
                                    int afterParamDefaultValue = 0;
                                    string afterParamName = "";
                                    GetParamValue(edsName, assemParamKey1, ref afterParamMinValue, ref afterParamMaxValue, ref afterParamDefaultValue, ref afterParamName);
                                    string afterEnumKey = "Enum" + assemParamKey1.Substring(5, assemParamKey1.Length - 5);
                                    Dictionary<ushort, string> afterEnumMapping = new Dictionary<ushort, string>();

                                    bool isCommobox = GetEnumValue(edsName, afterEnumKey, ref afterEnumMapping);

                                    ParamInfo tmpParamInfo = new ParamInfo();
                                    tmpParamInfo.Name = afterParamName;
                                    tmpParamInfo.BitSize = Convert.ToUInt32(assemParamDataType1);
                                    tmpParamInfo.DValue = afterParamDefaultValue;
                                    tmpParamInfo.Max = afterParamMaxValue;
                                    tmpParamInfo.Min = afterParamMinValue;
                                    tmpParamInfo.CurrValue = afterParamDefaultValue;
                                    ushort descriptor = 0;
                                    if (GetParamDescriptor(edsName, assemParamKey1, ref descriptor))
                                    {
                                        if ((descriptor & 0x10) == 0x10)
                                        {
                                            tmpParamInfo.ReadOnly = true;
                                        }
                                        else
                                        {
                                            tmpParamInfo.ReadOnly = false;
                                        }
                                    }
                                    else
                                        return false;
                                    if (!isCommobox)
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
                                        foreach (KeyValuePair<ushort, string> key in afterEnumMapping)
                                        {
                                            tmpParamInfo.ValueArray.Add(key.Key, key.Value);
                                        }
                                    }
                                    ParamSet tmpParamSet;
                                    tmpParamSet.Params = new List<ParamInfo>();
                                    tmpParamSet.Params.Add(tmpParamInfo);
                                    tmpParamSet.AssembName = "";
                                    paramSets.Add(tmpParamSet);
                                }
                                else if (assemParamKey1.Substring(0, 5) == "Assem")
                                {
                                    List<string> assemStrings = new List<string>();
                                    releaseUnit.ReadStringList(edsName, "Assembly", assemParamKey1, ref assemStrings);
                                    int iAssemCount = (assemStrings.Count - 6) / 2;
                                    ParamSet tmpParamSet;

                                    tmpParamSet.Params = new List<ParamInfo>();
                                    tmpParamSet.AssembName = "";

                                    for (int j = 0; j < iAssemCount; j++)
                                    {
                                        string assemParamKey = assemStrings[7 + j * 2];
                                        string assemParamDataType = assemStrings[6 + j * 2];
                                        if (assemParamKey.Substring(0, 5) == "Param")
                                        {
                                            string paramMinValue = "0";
                                            string paramMaxValue = "0";
                                            int paramDefaultValue = 0;
                                            string paramName = "";
                                            GetParamValue(edsName, assemParamKey, ref paramMinValue, ref paramMaxValue, ref paramDefaultValue, ref paramName);
                                            string enumKey = "Enum" + assemParamKey.Substring(5, assemParamKey.Length - 5);
                                            Dictionary<ushort, string> enumMapping = new Dictionary<ushort, string>();

                                            bool isCommobox = GetEnumValue(edsName, enumKey, ref enumMapping);

                                            ParamInfo tmpParamInfo = new ParamInfo();
                                            tmpParamInfo.Name = paramName;
                                            tmpParamInfo.BitSize = Convert.ToUInt32(assemParamDataType);
                                            tmpParamInfo.DValue = paramDefaultValue;
                                            tmpParamInfo.Max = paramMaxValue;
                                            tmpParamInfo.Min = paramMinValue;
                                            tmpParamInfo.CurrValue = paramDefaultValue;
                                            ushort descriptor = 0;
                                            if (GetParamDescriptor(edsName, assemParamKey, ref descriptor))
                                            {
                                                if ((descriptor & 0x10) == 0x10)
                                                {
                                                    tmpParamInfo.ReadOnly = true;
                                                }
                                                else
                                                {
                                                    tmpParamInfo.ReadOnly = false;
                                                }
                                            }
                                            else
                                                return false;
                                            if (!isCommobox)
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
                                                foreach (KeyValuePair<ushort, string> key in enumMapping)
                                                {
                                                    tmpParamInfo.ValueArray.Add(key.Key, key.Value);
                                                }
                                            }
                                            tmpParamSet.Params.Add(tmpParamInfo);
                                        }
                                        else
                                            return false;
                                    }
                                    paramSets.Add(tmpParamSet);
                                }
                                else
                                {
                                    // A proxy member that leads neither to a module list nor to a
                                    // Param or Assem reference ends the call with false.
                                    return false;
                                }
                            }
                            else
                            {
                                // Non-proxy members of a proxy assembly are handled like the plain
                                // overload: Param singly, Assem grouped, anything else fails the
                                // call.
                                string assemParamKey = afterAssemblyStrings[7 + i * 2];
                                string assemParamDataType = afterAssemblyStrings[6 + i * 2];
                                if (assemParamKey.Substring(0, 5) == "Param")
                                {
                                    string afterParamMinValue = "0";
                                    string afterParamMaxValue = "0";
                                    int afterParamDefaultValue = 0;
                                    string afterParamName = "";
                                    GetParamValue(edsName, assemParamKey, ref afterParamMinValue, ref afterParamMaxValue, ref afterParamDefaultValue, ref afterParamName);
                                    string afterEnumKey = "Enum" + assemParamKey.Substring(5, assemParamKey.Length - 5);
                                    Dictionary<ushort, string> afterEnumMapping = new Dictionary<ushort, string>();

                                    bool isCommobox = GetEnumValue(edsName, afterEnumKey, ref afterEnumMapping);

                                    ParamInfo tmpParamInfo = new ParamInfo();
                                    tmpParamInfo.Name = afterParamName;
                                    tmpParamInfo.BitSize = Convert.ToUInt32(assemParamDataType);
                                    tmpParamInfo.DValue = afterParamDefaultValue;
                                    tmpParamInfo.Max = afterParamMaxValue;
                                    tmpParamInfo.Min = afterParamMinValue;
                                    tmpParamInfo.CurrValue = afterParamDefaultValue;
                                    ushort descriptor = 0;
                                    if (GetParamDescriptor(edsName, assemParamKey, ref descriptor))
                                    {
                                        if ((descriptor & 0x10) == 0x10)
                                        {
                                            tmpParamInfo.ReadOnly = true;
                                        }
                                        else
                                        {
                                            tmpParamInfo.ReadOnly = false;
                                        }
                                    }
                                    else
                                        return false;
                                    if (!isCommobox)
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
                                        foreach (KeyValuePair<ushort, string> key in afterEnumMapping)
                                        {
                                            tmpParamInfo.ValueArray.Add(key.Key, key.Value);
                                        }
                                    }
                                    ParamSet tmpParamSet;
                                    tmpParamSet.Params = new List<ParamInfo>();
                                    tmpParamSet.Params.Add(tmpParamInfo);
                                    tmpParamSet.AssembName = "";
                                    paramSets.Add(tmpParamSet);
                                }
                                else if (assemParamKey.Substring(0, 5) == "Assem")
                                {
                                    List<string> assemStrings = new List<string>();
                                    releaseUnit.ReadStringList(edsName, "Assembly", assemParamKey, ref assemStrings);
                                    int iAssemCount = (assemStrings.Count - 6) / 2;
                                    ParamSet tmpParamSet;

                                    tmpParamSet.Params = new List<ParamInfo>();
                                    tmpParamSet.AssembName = "";

                                    for (int j = 0; j < iAssemCount; j++)
                                    {
                                        string innerParamKey = assemStrings[7 + j * 2];
                                        string innerParamDataType = assemStrings[6 + j * 2];
                                        if (innerParamKey.Substring(0, 5) == "Param")
                                        {
                                            string paramMinValue = "0";
                                            string paramMaxValue = "0";
                                            int paramDefaultValue = 0;
                                            string paramName = "";
                                            GetParamValue(edsName, innerParamKey, ref paramMinValue, ref paramMaxValue, ref paramDefaultValue, ref paramName);
                                            string enumKey = "Enum" + innerParamKey.Substring(5, innerParamKey.Length - 5);
                                            Dictionary<ushort, string> enumMapping = new Dictionary<ushort, string>();

                                            bool isCommobox = GetEnumValue(edsName, enumKey, ref enumMapping);

                                            ParamInfo tmpParamInfo = new ParamInfo();
                                            tmpParamInfo.Name = paramName;
                                            tmpParamInfo.BitSize = Convert.ToUInt32(innerParamDataType);
                                            tmpParamInfo.DValue = paramDefaultValue;
                                            tmpParamInfo.Max = paramMaxValue;
                                            tmpParamInfo.Min = paramMinValue;
                                            tmpParamInfo.CurrValue = paramDefaultValue;
                                            ushort descriptor = 0;
                                            if (GetParamDescriptor(edsName, innerParamKey, ref descriptor))
                                            {
                                                if ((descriptor & 0x10) == 0x10)
                                                {
                                                    tmpParamInfo.ReadOnly = true;
                                                }
                                                else
                                                {
                                                    tmpParamInfo.ReadOnly = false;
                                                }
                                            }
                                            else
                                                return false;
                                            if (!isCommobox)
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
                                                foreach (KeyValuePair<ushort, string> key in enumMapping)
                                                {
                                                    tmpParamInfo.ValueArray.Add(key.Key, key.Value);
                                                }
                                            }
                                            tmpParamSet.Params.Add(tmpParamInfo);
                                        }
                                        else
                                            return false;
                                    }
                                    paramSets.Add(tmpParamSet);
                                }
                                else
                                    return false;
                            }
                        }
                    }
                }
                // Reached also when the format is neither Assem nor Proxy, leaving paramSets empty
                // while reporting success.
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Maps device type labels to enum values through the configuration assembly in field 11.
        /// Both values are reset to 0 first, so a false result or a null label leaves 0; exceptions
        /// from the entry read and the prefix test reach the caller.
        /// </summary>
        public bool GetConfigData_SlaveDevTypeToValue(string edsName, string connectionKey, string inDevType, string outDevType, ref ushort inDevTypeValue, ref ushort outDevTypeValue)
        {
            List<string> strConnectStrings = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

            int iCount = strConnectStrings.Count;
            string strMaxT2o = strConnectStrings[10];
            string configDataFormat = strConnectStrings[11];
            // Reset before any check, so no stale value survives a false result.
            inDevTypeValue = 0;
            outDevTypeValue = 0;
            if (configDataFormat == "")
                return false;
            // A non-empty format shorter than five characters throws here.
            if (configDataFormat.Substring(0, 5) != "Assem")
                return false;
            // The helper catches its own exceptions and reports them as false.
            if (!GetAssem_InOutDevValue(edsName, configDataFormat, inDevType, outDevType, ref inDevTypeValue, ref outDevTypeValue))
                return false;
            return true;
        }

        /// <summary>
        /// Chooses the device type references by member count, at 7 and 13 for six members or 7 and
        /// 15 for eight, derives their Enum keys and finds each label's value by exact,
        /// case-sensitive comparison. A null label skips that direction; an unknown label, a
        /// missing enum or another member count returns false. Example: label B in an enum 0, A, 1,
        /// B gives 1.
        /// </summary>
        public bool GetAssem_InOutDevValue(string edsName, string assemKey, string inDevType, string outDevType, ref ushort inDevTypeValue, ref ushort outDevTypeValue)
        {
            try
            {
                List<string> assemStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Assembly", assemKey, ref assemStrings);
                // The member count alone picks the layout; names are not checked.
                int assemCount = (assemStrings.Count - 6) / 2;
                string inDevTypeEnumKey = "";
                string outDevTypeEnumKey = "";
                // These positions match the device type references read by
                // GetAdapterDefaultAddress for each layout.
                if (assemCount == 6)
                {
                    inDevTypeEnumKey = assemStrings[7 + 0 * 2];
                    outDevTypeEnumKey = assemStrings[13 + 0 * 2];
                }
                else if (assemCount == 8)
                {
                    inDevTypeEnumKey = assemStrings[7 + 0 * 2];
                    outDevTypeEnumKey = assemStrings[15 + 0 * 2];
                }
                else
                {
                    return false;
                }

                // Param20 becomes Enum20; a reference shorter than five characters throws into the
                // catch.
                string inEnumKey = "Enum" + inDevTypeEnumKey.Substring(5, inDevTypeEnumKey.Length - 5);
                string outEnumKey = "Enum" + outDevTypeEnumKey.Substring(5, outDevTypeEnumKey.Length - 5);

                // result is reset before each direction so that only that direction's search
                // counts.
                bool result = false;
                // One dictionary serves both lookups; GetEnumValue clears it before refilling.
                Dictionary<ushort, string> enumMapping = new Dictionary<ushort, string>();
                // The output value keeps whatever the caller passed when its label is null.
                if (inDevType != null)
                {
                    result = false;
                    if (!GetEnumValue(edsName, inEnumKey, ref enumMapping))
                        return false;
                    foreach (KeyValuePair<ushort, string> keyPair in enumMapping)
                    {
                        // Exact, case-sensitive label match; the first matching entry wins.
                        if (keyPair.Value == inDevType)
                        {
                            result = true;
                            inDevTypeValue = keyPair.Key;
                            break;
                        }
                    }
                    if (!result)
                    {
                        return false;
                    }
                }


                // The output side is searched only after the input side succeeded or was skipped.
                if (outDevType != null)
                {
                    result = false;
                    if (!GetEnumValue(edsName, outEnumKey, ref enumMapping))
                        return false;
                    foreach (KeyValuePair<ushort, string> keyPair in enumMapping)
                    {
                        if (keyPair.Value == outDevType)
                        {
                            result = true;
                            outDevTypeValue = keyPair.Key;
                            break;
                        }
                    }
                    if (!result)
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
        /// Reverse of the slave mapping: turns two device type values into their labels via the
        /// assembly in field 11. Outputs are written only when a value is found, so on a false
        /// result they may hold the caller's text or, for the input side, a label already found.
        /// </summary>
        public bool GetConfigData_ValueToMasterDevType(string edsName, string connectionKey, ref string inDevType, ref string outDevType, ushort inDevTypeValue, ushort outDevTypeValue)
        {
            List<string> strConnectStrings = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

            int iCount = strConnectStrings.Count;
            string strMaxT2o = strConnectStrings[10];
            string configDataFormat = strConnectStrings[11];
            if (configDataFormat == "")
                return false;
            if (configDataFormat.Substring(0, 5) != "Assem")
                return false;
            // The helper must resolve both directions for a true result.
            if (!GetAssem_InOutDevType(edsName, configDataFormat, ref inDevType, ref outDevType, inDevTypeValue, outDevTypeValue))
                return false;
            return true;
        }

        /// <summary>
        /// Any member count other than six is read with the eight-member positions 7 and 15; both
        /// directions must resolve, the input first, or the call returns false.
        /// </summary>
        public bool GetAssem_InOutDevType(string edsName, string assemKey, ref string inDevType, ref string outDevType, ushort inDevTypeValue, ushort outDevTypeValue)
        {
            try
            {
                List<string> assemStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Assembly", assemKey, ref assemStrings);
                int assemCount = (assemStrings.Count - 6) / 2;
                string inDevTypeEnumKey = "";
                string outDevTypeEnumKey = "";
                // Only six members uses 13 for the output side; every other count uses 15.
                if (assemCount == 6)
                {
                    inDevTypeEnumKey = assemStrings[7 + 0 * 2];
                    outDevTypeEnumKey = assemStrings[13 + 0 * 2];
                }
                else
                {
                    // For an assembly with fewer than 16 fields this index throws into the catch.
                    inDevTypeEnumKey = assemStrings[7 + 0 * 2];
                    outDevTypeEnumKey = assemStrings[15 + 0 * 2];
                }

                string inEnumKey = "Enum" + inDevTypeEnumKey.Substring(5, inDevTypeEnumKey.Length - 5);
                string outEnumKey = "Enum" + outDevTypeEnumKey.Substring(5, outDevTypeEnumKey.Length - 5);

                bool result = false;
                Dictionary<ushort, string> enumMapping = new Dictionary<ushort, string>();
                // A missing input enum fails before the output side is looked at.
                if (!GetEnumValue(edsName, inEnumKey, ref enumMapping))
                    return false;
                foreach (KeyValuePair<ushort, string> keyPair in enumMapping)
                {
                    if (keyPair.Key == inDevTypeValue)
                    {
                        result = true;
                        inDevType = keyPair.Value;
                        break;
                    }
                }
                if (!result)
                {
                    return false;
                }

                // Reset so that the output search reports only its own match.
                result = false;
                if (!GetEnumValue(edsName, outEnumKey, ref enumMapping))
                    return false;
                foreach (KeyValuePair<ushort, string> keyPair in enumMapping)
                {
                    if (keyPair.Key == outDevTypeValue)
                    {
                        result = true;
                        outDevType = keyPair.Value;
                        break;
                    }
                }
                if (!result)
                {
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
        /// Thin wrapper returning CheckConnPort's answer unchanged.
        /// </summary>
        public bool PortUsed(string edsName, string connectionKey)
        {
            if (CheckConnPort(edsName, connectionKey))
                return true;
            return false;
        }

        /// <summary>
        /// Owner-aware wrapper returning the owner-aware CheckConnPort's answer unchanged.
        /// </summary>
        public bool PortUsed(string edsName, string connectionKey, string ownerEDSPath)
        {
            if (CheckConnPort(edsName, connectionKey, ownerEDSPath))
                return true;
            return false;
        }

        /// <summary>
        /// Reads field 14 of the entry, not the last field, splits it on spaces and asks
        /// CheckPortUsed whether a 01 token starts a segment. An entry with fewer than 15 fields
        /// throws to the caller.
        /// </summary>
        public bool CheckConnPort(string edsName, string connectionKey)
        {
            List<string> strConnectStrings = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

            // Field 14 is read by position, so entries whose path sits elsewhere are checked on a
            // different field.
            string[] pathArray = strConnectStrings[14].Split(' ');
            if (CheckPortUsed(pathArray))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Owner-aware form of the field 14 check, with the same exception behaviour.
        /// </summary>
        public bool CheckConnPort(string edsName, string connectionKey, string ownerEDSPath)
        {
            List<string> strConnectStrings = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref strConnectStrings);
            }
            else
            {
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);
            }

            string[] pathArray = strConnectStrings[14].Split(' ');
            if (CheckPortUsed(pathArray))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks the path segment by segment: each token's ConnPathDataType plus one gives how many
        /// tokens the segment spans, and a 01 token, type 4, at a segment start means true.
        /// Example: 20 04 24 66 01 00 visits 0, 2 and 4 and finds 01. Unknown tokens count as type
        /// 0 and advance by one; an empty path returns false.
        /// </summary>
        private bool CheckPortUsed(string[] path)
        {
            int i = 0;
            int skipSize = 0;
            while (i < path.Length)
            {
                // Only segment-start tokens are classified, so a 01 that is a value byte inside a
                // segment is not counted.
                int dataType = ConnPathDataType(path[i]);
                if (dataType == 4)
                {
                    return true;
                }
                // The step is always at least one, so the loop always ends.
                skipSize = dataType + 1;
                i += skipSize;
            }
            return false;
        }

        /// <summary>
        /// 获取设备的Port
        /// </summary>
        public ushort PortPort(string edsName)
        {
            // Scans every key of the Port section and, for each whose field list holds an element
            // exactly equal to Backplane, takes the last field as a decimal number; a later
            // matching key overwrites an earlier one. No match gives 0, and any exception, such as
            // a non-numeric last field, also gives 0.
            try
            {
                ushort portPort = 0;
                List<string> listPort = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                // ReadSection supplies the key names; their fields are read one key at a time
                // below.
                releaseUnit.ReadSection(edsName, "Port", ref listPort);

                foreach (String keyName in listPort)
                {
                    EdsParser releaseUnit1 = EdsParser.GetInstance();
                    List<string> strEnerKeys = new List<string>();
                    releaseUnit1.ReadStringList(edsName, "Port", keyName, ref strEnerKeys);

                    // List.Contains compares whole elements, so a field such as Backplane1 does
                    // not match.
                    if (strEnerKeys.Contains("Backplane"))
                    {
                        // The last field of the matching entry is parsed with Convert.ToUInt16 in
                        // decimal.
                        portPort = Convert.ToUInt16(strEnerKeys.ToArray()[strEnerKeys.Count - 1]);
                    }
                }
                return portPort;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// True only when the Modular section has at least one key containing Width and one
        /// containing Rack, every such key has a non-blank value, and some key of the Device
        /// Classification section lists a field exactly equal to EtherNetIP. Any missing part
        /// returns false.
        /// </summary>
        public bool isRTUModular(string edsName)
        {
            List<string> listModular = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadSection(edsName, "Modular", ref listModular);

            if (listModular.Count != 0)
            {
                // Exists tests key names with Contains, so names such as RackWidth satisfy both
                // tests at once.
                if (listModular.Exists(x => x.Contains("Width")))
                {
                    if (listModular.Exists(x => x.Contains("Rack")))
                    {
                        foreach (string analyse in listModular)
                        {
                            // Every key mentioning Width or Rack must have a value; one blank
                            // value ends the check with false.
                            if (analyse.Contains("Width") || analyse.Contains("Rack"))
                            {
                                string strTmp = "";
                                releaseUnit.ReadString(edsName, "Modular", analyse, "", out strTmp);
                                if (String.IsNullOrWhiteSpace(strTmp))
                                    return false;
                            }
                        }
                    }
                    else
                        return false;
                }
                else
                    return false;

                List<string> deviceClassification = new List<string>();
                EdsParser releaseUnit2 = EdsParser.GetInstance();
                // The classification check runs only after the Modular conditions passed.
                releaseUnit2.ReadSection(edsName, "Device Classification", ref deviceClassification);
                if (deviceClassification.Count != 0)
                {
                    foreach (string analyse in deviceClassification)
                    {
                        List<string> listClassification = new List<string>();
                        releaseUnit2.ReadStringList(edsName, "Device Classification", analyse, ref listClassification);
                        // Exact element match, case-sensitive; the first key listing it returns
                        // true.
                        if (listClassification.Contains("EtherNetIP"))
                            return true;
                    }
                    return false;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Reports only whether field 11 of the connection entry is non-blank; configDataArray is
        /// not written. An entry with fewer than twelve fields throws, since there is no catch.
        /// </summary>
        public bool GetConfigData(string edsName, ref Byte[] configDataArray, string connectionKey, string ownerEDSPath)
        {
            List<string> listConnectString = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref listConnectString);
            }
            else
            {
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);
            }

            int iCount = listConnectString.Count;
            string strMaxT2o = listConnectString[10];
            // Field 10 is read but not used; only field 11 decides the answer.
            string configDataFormat = listConnectString[11];

            // 只要不为空就可以进行配置
            if (String.IsNullOrWhiteSpace(configDataFormat))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// True when the second token of the last field is exactly SLOT_MINUS_ONE. A path with a
        /// single token throws on the index and, like any other failure, returns false.
        /// </summary>
        public bool PortAddrMinusOne(string edsName, string connectionKey, string ownerEDSPath)
        {
            try
            {
                List<string> listConnectString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = "ProxyConnect" + connectionKey;
                    releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref listConnectString);
                }
                else
                {
                    releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);
                }

                // Split on single spaces, so the marker must be the second token exactly.
                if (listConnectString[listConnectString.Count - 1].Split(' ')[1] == "SLOT_MINUS_ONE")
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks the second token of field 14 instead of the last field and has no catch, so a
        /// short entry or a one-token field throws to the caller.
        /// </summary>
        public bool PortAddrMinusOne(string edsName, string connectionKey)
        {
            List<string> listConnectString = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);


            // Field 14 is the same field CheckConnPort reads.
            if (listConnectString[14].Split(' ')[1] == "SLOT_MINUS_ONE")
                return true;
            else
                return false;

        }

        /// <summary>
        /// Sets value to a bound for the data type code in field 4 of a Params entry, used when min
        /// or max are empty. The code is upper-cased and its prefix normalised to 0x, so 0xc3 and
        /// 0XC3 both match 0xC3, which gives -32768 and 32767. Codes listed with empty strings set
        /// empty text, and codes not listed leave value unchanged, normally the caller's "0".
        /// </summary>
        private void CreateMinMaxValue(string dataType, bool isMin, ref string value)
        {
            // A code without any prefix, such as C3, matches no case and leaves value unchanged.
            switch (dataType.ToUpper().Replace("0X", "0x"))
            {
                case "0xC1":
                    if (isMin)
                    {
                        value = "0";
                    }
                    else
                    {
                        value = "1";
                    }
                    break;
                case "0xC2":
                    if (isMin)
                    {
                        value = "-128";
                    }
                    else
                    {
                        value = "127";
                    }
                    break;
                case "0xC3":
                    if (isMin)
                    {
                        value = "-32768";
                    }
                    else
                    {
                        value = "32767";
                    }
                    break;
                case "0xC4":
                    if (isMin)
                    {
                        value = "-2147483648";
                    }
                    else
                    {
                        value = "2147483647";
                    }
                    break;
                case "0xC5":
                    if (isMin)
                    {
                        value = "-9223372036854775808";
                    }
                    else
                    {
                        value = "9223372036854775807";
                    }
                    break;
                case "0xC6":
                    if (isMin)
                    {
                        value = "0";
                    }
                    else
                    {
                        value = "255";
                    }
                    break;
                case "0xC7":
                    if (isMin)
                    {
                        value = "0";
                    }
                    else
                    {
                        value = "65535";
                    }
                    break;
                case "0xC8":
                    if (isMin)
                    {
                        value = "0";
                    }
                    else
                    {
                        value = "4294967295";
                    }
                    break;
                case "0xC9":
                    if (isMin)
                    {
                        value = "0";
                    }
                    else
                    {
                        value = "18446744073709551615";
                    }
                    break;
                // Unlike the signed integer cases above, these bounds are symmetric: -16777216 to
                // 16777216.
                case "0xCA":
                    if (isMin)
                    {
                        value = "-16777216";
                    }
                    else
                    {
                        value = "16777216";
                    }
                    break;
                case "0xCB":
                    if (isMin)
                    {
                        value = "-9007199254740992";
                    }
                    else
                    {
                        value = "9007199254740992";
                    }
                    break;
                // 0xCC yields 0 for both bounds, so such a parameter gets a 0 to 0 range when the
                // file gives none; IsVaildConnection treats a 0 to 0 size parameter as no size.
                case "0xCC":
                    if (isMin)
                    {
                        value = "0";
                    }
                    else
                    {
                        value = "0";
                    }
                    break;
                case "0xCD":
                    if (isMin)
                    {
                        value = "0";
                    }
                    else
                    {
                        value = "65535";
                    }
                    break;
                case "0xCE":
                    if (isMin)
                    {
                        value = "0";
                    }
                    else
                    {
                        value = "86399999";
                    }
                    break;
                case "0xCF":
                    if (isMin)
                    {
                        value = "0";
                    }
                    else
                    {
                        value = "65535";
                    }
                    break;
                // Empty strings here reach callers such as isAdjustLength, where Convert.ToInt32
                // of empty text throws and the catch returns false.
                case "0xD0":
                    if (isMin)
                    {
                        value = "";
                    }
                    else
                    {
                        value = "";
                    }
                    break;
                case "0xD1":
                    if (isMin)
                    {
                        value = "0";
                    }
                    else
                    {
                        value = "255";
                    }
                    break;
                case "0xD2":
                    if (isMin)
                    {
                        value = "0";
                    }
                    else
                    {
                        value = "65535";
                    }
                    break;
                case "0xD3":
                    if (isMin)
                    {
                        value = "0";
                    }
                    else
                    {
                        value = "4294967295";
                    }
                    break;
                case "0xD4":
                    if (isMin)
                    {
                        value = "0";
                    }
                    else
                    {
                        value = "18446744073709551615";
                    }
                    break;
                case "0xD5":
                    if (isMin)
                    {
                        value = "";
                    }
                    else
                    {
                        value = "";
                    }
                    break;
                case "0xD6":
                    if (isMin)
                    {
                        value = "-2147483648";
                    }
                    else
                    {
                        value = "2147483647";
                    }
                    break;
                case "0xD7":
                    if (isMin)
                    {
                        value = "-9223372036854775808";
                    }
                    else
                    {
                        value = "9223372036854775807";
                    }
                    break;
                case "0xD8":
                    if (isMin)
                    {
                        value = "-32768";
                    }
                    else
                    {
                        value = "32767";
                    }
                    break;
                case "0xD9":
                    if (isMin)
                    {
                        value = "";
                    }
                    else
                    {
                        value = "";
                    }
                    break;
                case "0xDA":
                    if (isMin)
                    {
                        value = "";
                    }
                    else
                    {
                        value = "";
                    }
                    break;
                case "0xDB":
                    if (isMin)
                    {
                        value = "-2147483648";
                    }
                    else
                    {
                        value = "2147483647";
                    }
                    break;
                case "0xDC":
                    if (isMin)
                    {
                        value = "";
                    }
                    else
                    {
                        value = "";
                    }
                    break;
                case "0xDD":
                    if (isMin)
                    {
                        value = "0";
                    }
                    else
                    {
                        value = "65535";
                    }
                    break;
                case "0xDE":
                    if (isMin)
                    {
                        value = "";
                    }
                    else
                    {
                        value = "";
                    }
                    break;
                // Unlisted codes, and an empty dataType from a blank field 4, leave value as the
                // caller passed it.
                default:
                    break;
            }
        }

        /// <summary>
        /// 判断连接是否可调整大小
        /// </summary>
        /// <param name="iso2t"></param>
        /// <param name="edsPath"></param>
        /// <param name="connectionKey"></param>
        /// <param name="LengthMin"></param>
        /// <param name="LengthMax"></param>
        /// <param name="ownerEDSPath"></param>
        /// <returns></returns>
        public bool isAdjustLength(bool iso2t, string edsPath, string connectionKey, ref int LengthMin, ref int LengthMax, string ownerEDSPath)
        {
            // Reports whether the O2T or T2O size is a Param reference and, if so, its min and max
            // as integers. The entry and parameter may come from the owner file for ProxiedConnect
            // keys. Literal sizes, empty sizes and any failure return false.
            try
            {
                // Reset first, so a fixed or missing size reports a 0 to 0 range.
                LengthMin = 0;
                LengthMax = 0;

                List<string> listConnectString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();

                // Same key rewrite as the other owner-aware readers; the owner entry then supplies
                // fields 3 and 6.
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = "ProxyConnect" + connectionKey;
                    releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref listConnectString);
                }
                else
                {
                    releaseUnit.ReadStringList(edsPath, "Connection Manager", connectionKey, ref listConnectString);
                }

                string tmpParamKey;
                // Field 3 holds the O2T size and field 6 the T2O size, matching the size readers.
                if (iso2t)
                {
                    tmpParamKey = listConnectString[3];
                }
                else
                {
                    tmpParamKey = listConnectString[6];
                }

                // Any size reference containing Param counts as adjustable, ProxyParam forms
                // included, which the owner-aware GetParamValue resolves from the owner file and,
                // for Module markers, from the module file.
                if (tmpParamKey.Contains("Param"))
                {
                    bool result = true;
                    int val = 0;
                    string tmpMin = "0";
                    string tmpMax = "0";
                    string name = "";
                    // The owner-aware GetParamValue has no length check, so a short Params entry
                    // throws into the catch.
                    GetParamValue(edsPath, tmpParamKey, ref tmpMin, ref tmpMax, ref val, ref name, ownerEDSPath);
                    // Convert.ToInt32 rejects fractional or empty text, which sends the call to
                    // the catch and false; a CreateMinMaxValue bound beyond int, such as
                    // 4294967295, also throws.
                    LengthMin = Convert.ToInt32(tmpMin);
                    LengthMax = Convert.ToInt32(tmpMax);

                    return result;
                }
                else
                {
                    if (String.IsNullOrWhiteSpace(tmpParamKey))
                    {
                        return false;
                    }
                    else
                    {
                        //固定长度修改成不可调整的
                        return false;
                    }
                }

            }
            catch (Exception)
            {
                return false;
            }
        }
        public bool isAdjustLength(bool iso2t, string edsPath, string connectionKey, ref int LengthMin, ref int LengthMax)
        {
            try
            {
                LengthMin = 0;
                LengthMax = 0;

                List<string> listConnectString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsPath, "Connection Manager", connectionKey, ref listConnectString);
                string tmpParamKey;
                if (iso2t)
                {
                    tmpParamKey = listConnectString[3];
                }
                else
                {
                    tmpParamKey = listConnectString[6];
                }

                // A Param entry with fewer than twelve fields leaves tmpMin and tmpMax at "0", so
                // the call reports success with a 0 to 0 range.
                if (tmpParamKey.Contains("Param"))
                {
                    bool result = true;
                    int val = 0;
                    string tmpMin = "0";
                    string tmpMax = "0";
                    string name = "";
                    // Contains matched, but the plain GetParamValue looks the key up in edsPath
                    // only, so a ProxyParam key there usually finds a short or empty entry.
                    GetParamValue(edsPath, tmpParamKey, ref tmpMin, ref tmpMax, ref val, ref name);
                    LengthMin = Convert.ToInt32(tmpMin);
                    LengthMax = Convert.ToInt32(tmpMax);

                    return result;
                }
                else
                {
                    if (String.IsNullOrWhiteSpace(tmpParamKey))
                    {
                        return false;
                    }
                    else
                    {
                        //固定长度修改成不可调整的
                        return false;
                    }
                }

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 判断是否是阶梯参数
        /// </summary>
        /// <param name="iso2t"></param>
        /// <param name="edsPath"></param>
        /// <param name="connectionKey"></param>
        /// <param name="enumStringList"></param>
        /// <returns></returns>
        public bool isEnumParam(bool iso2t, string edsPath, string connectionKey, ref List<string> enumStringList)
        {
            // Looks for an enum behind the size reference, field 3 for O2T and 6 for T2O, by
            // replacing Param with Enum, and returns only the value fields at even positions.
            // Example: Param7 becomes Enum7, and fields 8, Small, 16, Large give the list 8 and
            // 16. No Param reference or an empty enum returns false with enumStringList untouched;
            // missing fields throw to the caller.
            List<string> listConnectString = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsPath, "Connection Manager", connectionKey, ref listConnectString);
            string tmpParamKey;
            if (iso2t)
            {
                tmpParamKey = listConnectString[3];
            }
            else
            {
                tmpParamKey = listConnectString[6];
            }

            // Contains, so Param anywhere in the size field counts.
            if (tmpParamKey.Contains("Param"))
            {
                List<string> enumString = new List<string>();
                // Replace changes every occurrence, so ProxyParam7 becomes ProxyEnum7.
                tmpParamKey = tmpParamKey.Replace("Param", "Enum");
                releaseUnit.ReadStringList(edsPath, "Params", tmpParamKey, ref enumString);

                // An absent enum is the normal false case; the caller's list is left as it was.
                if (enumString.Count == 0) return false;
                enumStringList = new List<string>();
                // Even positions hold the values, odd ones the labels, as GetEnumValue reads them.
                for (int i = 0; i < enumString.Count; i++)
                {
                    if (i % 2 == 0)
                    {
                        enumStringList.Add(enumString[i]);
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// 判断是否是阶梯参数
        /// </summary>
        /// <param name="iso2t"></param>
        /// <param name="edsPath"></param>
        /// <param name="connectionKey"></param>
        /// <param name="enumStringList"></param>
        /// <param name="ownerEDSPath"></param>
        /// <returns></returns>
        public bool isEnumParam(bool iso2t, string edsPath, string connectionKey, ref List<string> enumStringList, string ownerEDSPath)
        {
            // Owner-aware form; the enum is always read from ownerEDSPath, even for connections
            // whose entry came from edsPath.
            List<string> listConnectString = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();

            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                releaseUnit.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref listConnectString);
            }
            else
            {
                releaseUnit.ReadStringList(edsPath, "Connection Manager", connectionKey, ref listConnectString);
            }

            string tmpParamKey;
            if (iso2t)
            {
                tmpParamKey = listConnectString[3];
            }
            else
            {
                tmpParamKey = listConnectString[6];
            }

            if (tmpParamKey.Contains("Param"))
            {
                List<string> enumString = new List<string>();
                tmpParamKey = tmpParamKey.Replace("Param", "Enum");
                // ownerEDSPath is used whichever branch supplied the connection entry.
                releaseUnit.ReadStringList(ownerEDSPath, "Params", tmpParamKey, ref enumString);

                if (enumString.Count == 0) return false;
                enumStringList = new List<string>();
                for (int i = 0; i < enumString.Count; i++)
                {
                    if (i % 2 == 0)
                    {
                        enumStringList.Add(enumString[i]);
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取产品型号
        /// </summary>
        /// <param name="edsPath"></param>
        /// <returns></returns>
        public string GetCatalog(string edsPath)
        {
            // Returns the first field of Device/Catalog; an absent key leaves the list empty and
            // the index throws to the caller.
            List<string> listDevice = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsPath, "Device", "Catalog", ref listDevice);
            // Only the first field is returned; further fields are dropped.
            return listDevice[0];
        }

        /// <summary>
        /// 获取产品名称
        /// </summary>
        /// <param name="edsPath"></param>
        /// <returns></returns>
        public string GetProdName(string edsPath)
        {
            // Returns the first field of Device/ProdName, with the same exception for an absent
            // key.
            List<string> listDevice = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsPath, "Device", "ProdName", ref listDevice);
            return listDevice[0];
        }

        /// <summary>
        /// 判断是否是Tag连接，通过连接路径最后一位是否是SYMBOL_ANSI判断
        /// </summary>
        /// <param name="edsFilePath"></param>
        /// <param name="connectionKey"></param>
        /// <returns></returns>
        public bool IsTagConnect(string edsFilePath, string connectionKey)
        {
            // Requires the last field to equal SYMBOL_ANSI exactly, while the instance readers
            // accept the text anywhere in the path. An empty entry throws on the index, which the
            // catch turns into false.
            try
            {
                List<string> listConnectString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsFilePath, "Connection Manager", connectionKey, ref listConnectString);

                // The last field is the connection path, as in the instance readers.
                string strConnPath = listConnectString[listConnectString.Count - 1];
                // Exact, case-sensitive equality with the whole field.
                if (strConnPath == "SYMBOL_ANSI")
                    return true;
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Uses a fresh instance and the non-RTU key filtering, so keys removed by
        /// IsVaildConnection are never examined; returns true at the first symbolic connection.
        /// </summary>
        public bool HasTagConn(string edsPath)
        {
            ConnectionEds connectionConfig = new ConnectionEds();
            List<string> allKeys = new List<string>();
            bool isRTUConn = false;
            // isRTUConn false applies both filters to the key list.
            connectionConfig.GetAllConnectionKey(edsPath, ref allKeys, isRTUConn);

            foreach (string key in allKeys)
            {
                if (connectionConfig.IsTagConnect(edsPath, key))
                {
                    return true;
                }
            }
            return false;
        }



        /// <summary>
        /// 根据地址参数生成config数组
        /// </summary>   
        public bool GetConfigData(ref byte[] config, string ReadAddress, string WriteAddress, ushort t2o_size, ushort o2t_size, string edsName, string connKey, bool NoUseTag)
        {
            // Fills a 16-byte layout: byte 0 input device type value, 1 reserved zero, 2 and 3
            // input quantity, 4 to 7 input address, 8 output device type value, 9 zero, 10 and 11
            // output quantity, 12 to 15 output address. config must already hold at least 16
            // bytes, and multi-byte values come from BitConverter in the machine's byte order.
            config[1] = 0;//保留
            // Matches text made only of ASCII letters; it tells a two-letter type prefix such as
            // DM from a one-letter prefix followed by a digit.
            Regex regString = new Regex(@"^[A-Za-z]+$");

            // Prefix lengths default to two characters and drop to one below when the first two
            // are not both letters.
            int preReadAddressType = 2;
            int preWriteAddressType = 2;
            string readAddrType = "";
            string writeAddrType = "";


            // An address containing Input uses type 0; otherwise the first two characters are the
            // type. Addresses need at least two characters, or Substring throws to the caller.
            if (ReadAddress.Contains("Input"))
                readAddrType = "0";
            else
                readAddrType = ReadAddress.Substring(0, 2);

            // The write address follows the same rule with Output marking type 0.
            if (WriteAddress.Contains("Output"))
                writeAddrType = "0";
            else
                writeAddrType = WriteAddress.Substring(0, 2);

            // Example: DM100 keeps type DM and address 100, while D100 has D1 as its first two
            // characters, so the type becomes D and the address starts after one character, giving
            // 100. This test runs after the Input check and can replace its type 0.
            if (!regString.IsMatch(ReadAddress.Substring(0, 2)))
            {
                readAddrType = ReadAddress.Substring(0, 1);
                preReadAddressType = 1;
            }

            if (!regString.IsMatch(WriteAddress.Substring(0, 2)))
            {
                writeAddrType = WriteAddress.Substring(0, 1);
                preWriteAddressType = 1;
            }

            ushort t2o = 0, o2t = 0;

            // Types are upper-cased and must equal enum labels of the device type parameters; an
            // unknown type returns false before any byte except byte 1 is written.
            if (!GetConfigData_SlaveDevTypeToValue(edsName, connKey, readAddrType.ToUpper(), writeAddrType.ToUpper(), ref t2o, ref o2t))
                return false;

            // The values are cast to byte, keeping their low eight bits.
            config[0] = (byte)t2o; //slavedev type
            config[8] = (byte)o2t; //master dev type

            #region No use tags method
            // Input count
            byte[] ConfigInput = BitConverter.GetBytes(GetConfigQuan(edsName, connKey, true));
            // GetConfigQuan returns 0 on any failure, so a missing quantity parameter writes 0
            // without failing the call.
            config[2] = ConfigInput[0];
            config[3] = ConfigInput[1];

            // Input Address
            string temp = ReadAddress.Substring(preReadAddressType, ReadAddress.Length - preReadAddressType);

            // The input address is parsed as decimal only when NoUseTag is true; otherwise bytes 4
            // to 7 are zero and the address text is not checked.
            if (NoUseTag)
            {
                // Example: address 100 gives bytes 64 00 00 00 on a little-endian machine;
                // non-decimal text throws to the caller.
                byte[] addr = BitConverter.GetBytes(Convert.ToUInt32(temp, 10));
                config[4] = addr[0];
                config[5] = addr[1];
                config[6] = addr[2];
                config[7] = addr[3];

                // Byte 9 is zero in both branches.
                config[9] = 0;
            }
            else
            {
                config[4] = 0;
                config[5] = 0;
                config[6] = 0;
                config[7] = 0;

                config[9] = 0;
            }

            #endregion

            // Output count
            byte[] ConfigOutput = BitConverter.GetBytes(GetConfigQuan(edsName, connKey, false));
            // Output quantity from field 15 of the configuration assembly, low byte first on a
            // little-endian machine.
            config[10] = ConfigOutput[0];
            config[11] = ConfigOutput[1];

            // Output Address
            byte[] ArryaddrO = BitConverter.GetBytes(Convert.ToUInt32(WriteAddress.Substring(preWriteAddressType, WriteAddress.Length - preWriteAddressType), 10));
            // The output address is always parsed, whatever NoUseTag says. Example: D200 gives
            // 200, bytes C8 00 00 00 on a little-endian machine.
            config[12] = ArryaddrO[0];
            config[13] = ArryaddrO[1];
            config[14] = ArryaddrO[2];
            config[15] = ArryaddrO[3];

            // True only after every byte from 0 to 15 has been written.
            return true;
        }

        /// <summary>
        /// 获取Adapter默认值
        /// </summary>
        /// <param name="edsName"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public int GetAdapterDefaultValue(string edsName, int data)
        {
            // Builds a Params key from the high and low bytes of data and returns that parameter's
            // default (field 11) as decimal. data is formatted as four hex digits and both bytes
            // are added to AdapterDefaultValueStart: 0x0203 gives 2 + 1000 + 3, key Param1005.
            // Empty defaults, missing entries and any parse error return 0.
            int value = 0;

            try
            {
                // Values above 0xFFFF format with more than four digits and only the first four
                // are used.
                string dataString = data.ToString("X4");
                int firstValue = Convert.ToInt32(dataString.Substring(0, 2), 16);
                int secondValue = Convert.ToInt32(dataString.Substring(2, 2), 16);
                // The bytes are added, not combined, so 0x0104 and 0x0203 both lead to Param1005.
                string Key = "Param" + (firstValue + AdapterDefaultValueStart + secondValue).ToString();

                List<string> dataStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Params", Key, ref dataStrings);
                // Field 11 is the default; an entry with fewer than twelve fields throws into the
                // empty catch and returns 0.
                if (!String.IsNullOrWhiteSpace(dataStrings[11]))
                {
                    value = Convert.ToInt32(dataStrings[11], 10);
                }
            }
            catch (Exception)
            {

            }
            return value;
        }



        /// <summary>
        /// 底层调用的方法。数据结构
        /// </summary>
        /// <param name="edsName"></param>
        /// <param name="pathArray"></param>
        /// <param name="pointer"></param>
        /// <returns></returns>
        public bool ConnectionPath(string edsName, string[] pathArray, Pointer pointer, ref ushort conf, ref ushort max, ref ushort min)
        {
            // Decodes one value and its range from a tokenised path. The pointer selects the
            // segment: Class reads the first, Instance the second, O2TPoint the third and T2OPoint
            // the fourth, stepping over earlier segments by their ConnPathDataType values. A type
            // 1 segment supplies one token, a type 3 segment two tokens combined as first * 256 +
            // second. Tokens written as [ParamN] take that parameter's default and range; other
            // tokens are hex.
            try
            {
                // A path starting with SYMBOL_ANSI has no numeric segments and reports zeros and
                // false. An empty array skips this test and fails on the first index instead.
                if ((pathArray != null) && (pathArray.Length != 0) && ((pathArray.First().Equals("SYMBOL_ANSI"))))
                {
                    conf = 0;
                    max = 0;
                    min = 0;
                    return false;
                }
                // Working values are int, so the * 256 combinations cannot overflow before the
                // final ushort conversion checks them.
                int releurFinally = 0;
                int max1 = 0;
                int min1 = 0;

                // Example for Class with 20 04 24 66 2C 64 2C 65: token 20 is type 1, so the value
                // is 0x04 = 4 with min and max 4.
                if (pointer == Pointer.Class)
                {
                    string classbyteString;

                    // Class always reads the first token as the segment type.
                    string strClassDataType = pathArray[0];
                    int dataType = ConnPathDataType(strClassDataType);

                    switch (dataType)
                    {
                        case 1:
                            {
                                classbyteString = pathArray[1];

                                // A placeholder must contain Param; other non-hex text throws in
                                // Convert and ends in the catch.
                                if (classbyteString.Contains("Param"))
                                {
                                    // [Param5] loses its brackets and becomes the key Param5; its
                                    // default becomes the value and its max and min the range.
                                    classbyteString = classbyteString.TrimEnd(']');
                                    classbyteString = classbyteString.TrimStart('[');
                                    string paraName = "";
                                    string tmiesMin = "0";
                                    string tmiesMax = "0";
                                    int iResult = 0;
                                    GetParamValue(edsName, classbyteString, ref tmiesMin, ref tmiesMax, ref iResult, ref paraName);
                                    releurFinally = Convert.ToInt32(iResult);
                                    max1 = Convert.ToInt32(tmiesMax);
                                    min1 = Convert.ToInt32(tmiesMin);
                                }
                                else
                                {
                                    // Literal tokens are hex: 64 gives 100, and min and max equal
                                    // the value, so the range is a single number.
                                    releurFinally = Convert.ToInt32(classbyteString, 16);
                                    max1 = Convert.ToInt32(classbyteString, 16);
                                    min1 = Convert.ToInt32(classbyteString, 16);
                                }
                                break;
                            }
                        // Type 3 reads the two tokens after the type token, the first as high
                        // byte: tokens 01 and 23 give 0x01 * 256 + 0x23 = 291.
                        case 3:
                            {
                                classbyteString = pathArray[1];

                                if (classbyteString.Contains("Param"))
                                {
                                    classbyteString = classbyteString.TrimEnd(']');
                                    classbyteString = classbyteString.TrimStart('[');
                                    string paraName = "";
                                    string tmiesMin = "0";
                                    string tmiesMax = "0";
                                    int iResult = 0;
                                    GetParamValue(edsName, classbyteString, ref tmiesMin, ref tmiesMax, ref iResult, ref paraName);
                                    releurFinally = Convert.ToInt32(iResult);
                                    max1 = Convert.ToInt32(tmiesMax);
                                    min1 = Convert.ToInt32(tmiesMin);
                                }
                                else
                                {
                                    releurFinally = Convert.ToInt32(classbyteString, 16);
                                    max1 = Convert.ToInt32(classbyteString, 16);
                                    min1 = Convert.ToInt32(classbyteString, 16);
                                }

                                // The second token follows directly after the first, whatever its
                                // kind.
                                classbyteString = pathArray[2];
                                if (classbyteString.Contains("Param"))
                                {
                                    classbyteString = classbyteString.TrimEnd(']');
                                    classbyteString = classbyteString.TrimStart('[');
                                    string paraName = "";
                                    string tmiesMin = "0";
                                    string tmiesMax = "0";
                                    int iResult = 0;
                                    GetParamValue(edsName, classbyteString, ref tmiesMin, ref tmiesMax, ref iResult, ref paraName);
                                    // Min and max combine with the same * 256 rule, so a Param low
                                    // token with range 0 to 255 and high token 01 give 256 to 511.
                                    releurFinally = releurFinally * 256 + Convert.ToInt32(iResult);
                                    max1 = max1 * 256 + Convert.ToInt32(tmiesMax);
                                    min1 = min1 * 256 + Convert.ToInt32(tmiesMin);
                                }
                                else
                                {
                                    releurFinally = releurFinally * 256 + Convert.ToInt32(classbyteString, 16);
                                    max1 = max1 * 256 + Convert.ToInt32(classbyteString, 16);
                                    min1 = min1 * 256 + Convert.ToInt32(classbyteString, 16);
                                }
                                break;
                            }
                        // Any other segment type returns false without touching conf, max or min.
                        default:
                            return false;
                    }
                }
                else if (pointer == Pointer.Instance)
                {
                    string classbyteString;

                    // Instance skips the first segment by its type value: with 20 04 24 66 the
                    // first type is 1, so the second type token is pathArray[2] and its value
                    // pathArray[3] = 0x66 = 102.
                    string inputBuffer = pathArray[0];
                    int classClasDataType = ConnPathDataType(inputBuffer);
                    // The second type token sits at first type value + 1.
                    string inputInst = pathArray[classClasDataType + 1];
                    int classSegDataType = ConnPathDataType(inputInst);

                    // Only the second segment's own type decides between one and two value tokens.
                    switch (classSegDataType)
                    {
                        case 1:
                            {
                                classbyteString = pathArray[classClasDataType + 2];

                                if (classbyteString.Contains("Param"))
                                {
                                    classbyteString = classbyteString.TrimEnd(']');
                                    classbyteString = classbyteString.TrimStart('[');
                                    string paraName = "";
                                    string tmiesMin = "0";
                                    string tmiesMax = "0";
                                    int iResult = 0;
                                    GetParamValue(edsName, classbyteString, ref tmiesMin, ref tmiesMax, ref iResult, ref paraName);
                                    releurFinally = Convert.ToInt32(iResult);
                                    max1 = Convert.ToInt32(tmiesMax);
                                    min1 = Convert.ToInt32(tmiesMin);
                                }
                                else
                                {
                                    releurFinally = Convert.ToInt32(classbyteString, 16);
                                    max1 = Convert.ToInt32(classbyteString, 16);
                                    min1 = Convert.ToInt32(classbyteString, 16);
                                }

                                break;
                            }
                        case 3:
                            {
                                classbyteString = pathArray[classClasDataType + 2];

                                if (classbyteString.Contains("Param"))
                                {
                                    classbyteString = classbyteString.TrimEnd(']');
                                    classbyteString = classbyteString.TrimStart('[');
                                    string paraName = "";
                                    string tmiesMin1 = "0";
                                    string tmiesMax1 = "0";
                                    int iResult = 0;
                                    GetParamValue(edsName, classbyteString, ref tmiesMin1, ref tmiesMax1, ref iResult, ref paraName);
                                    releurFinally = Convert.ToInt32(iResult);
                                    max1 = Convert.ToInt32(tmiesMax1);
                                    min1 = Convert.ToInt32(tmiesMin1);
                                }
                                else
                                {
                                    releurFinally = Convert.ToInt32(classbyteString, 16);
                                    max1 = Convert.ToInt32(classbyteString, 16);
                                    min1 = Convert.ToInt32(classbyteString, 16);
                                }

                                // The low token follows the high one directly.
                                classbyteString = pathArray[classClasDataType + 2 + 1];
                                if (classbyteString.Contains("Param"))
                                {
                                    classbyteString = classbyteString.TrimEnd(']');
                                    classbyteString = classbyteString.TrimStart('[');
                                    string paraName = "";
                                    string tmiesMin = "0";
                                    string tmiesMax = "0";
                                    int iResult = 0;
                                    GetParamValue(edsName, classbyteString, ref tmiesMin, ref tmiesMax, ref iResult, ref paraName);
                                    releurFinally = releurFinally * 256 + Convert.ToInt32(iResult);
                                    max1 = max1 * 256 + Convert.ToInt32(tmiesMax);
                                    min1 = min1 * 256 + Convert.ToInt32(tmiesMin);
                                }
                                else
                                {
                                    releurFinally = releurFinally * 256 + Convert.ToInt32(classbyteString, 16);
                                    max1 = max1 * 256 + Convert.ToInt32(classbyteString, 16);
                                    min1 = min1 * 256 + Convert.ToInt32(classbyteString, 16);
                                }
                                break;
                            }
                        default:
                            return false;
                    }
                }
                else if (pointer == Pointer.O2TPoint)
                {
                    // O2TPoint steps over two segments using their type values, then lets
                    // GetSkipNumFromClassesDataType step over one more segment whose type token is
                    // 20, 21 or 22. With 20 04 24 66 2C 64 2C 65, index reaches 2, pathArray[4] is
                    // 2C, no skip applies and the value is 0x64 = 100.
                    string classbyteString;
                    int index = 0;
                    string inputBuffer = pathArray[0];
                    index += ConnPathDataType(inputBuffer);
                    string inputInst = pathArray[index + 1];
                    index += ConnPathDataType(inputInst);
                    string classId = pathArray[index + 2];
                    // A skip of 0 means the token at this position is already the segment to read.
                    int skipNum = GetSkipNumFromClassesDataType(classId);
                    // With a 20 here the skip of 2 moves past that whole two-token segment to the
                    // next type token.
                    classId = pathArray[index + 2 + skipNum];
                    int classSegDataType = ConnPathDataType(classId);

                    switch (classSegDataType)
                    {
                        case 1:
                            {
                                classbyteString = pathArray[index + 2 + skipNum + 1];

                                if (classbyteString.Contains("Param"))
                                {
                                    classbyteString = classbyteString.TrimEnd(']');
                                    classbyteString = classbyteString.TrimStart('[');
                                    string paraName = "";
                                    string tmiesMin = "0";
                                    string tmiesMax = "0";
                                    int iResult = 0;
                                    GetParamValue(edsName, classbyteString, ref tmiesMin, ref tmiesMax, ref iResult, ref paraName);
                                    releurFinally = Convert.ToInt32(iResult);
                                    max1 = Convert.ToInt32(tmiesMax);
                                    min1 = Convert.ToInt32(tmiesMin);
                                }
                                else
                                {
                                    releurFinally = Convert.ToInt32(classbyteString, 16);
                                    max1 = Convert.ToInt32(classbyteString, 16);
                                    min1 = Convert.ToInt32(classbyteString, 16);
                                }

                                break;
                            }
                        case 3:
                            {
                                classbyteString = pathArray[index + 2 + skipNum + 1];

                                if (classbyteString.Contains("Param"))
                                {
                                    classbyteString = classbyteString.TrimEnd(']');
                                    classbyteString = classbyteString.TrimStart('[');
                                    string paraName = "";
                                    string tmiesMin = "0";
                                    string tmiesMax = "0";
                                    int iResult = 0;
                                    GetParamValue(edsName, classbyteString, ref tmiesMin, ref tmiesMax, ref iResult, ref paraName);
                                    releurFinally = Convert.ToInt32(iResult);
                                    max1 = Convert.ToInt32(tmiesMax);
                                    min1 = Convert.ToInt32(tmiesMin);
                                }
                                else
                                {
                                    releurFinally = Convert.ToInt32(classbyteString, 16);
                                    max1 = Convert.ToInt32(classbyteString, 16);
                                    min1 = Convert.ToInt32(classbyteString, 16);
                                }

                                classbyteString = pathArray[index + 2 + skipNum + 1 + 1];
                                if (classbyteString.Contains("Param"))
                                {
                                    classbyteString = classbyteString.TrimEnd(']');
                                    classbyteString = classbyteString.TrimStart('[');
                                    string paraName = "";
                                    string tmiesMin = "0";
                                    string tmiesMax = "0";
                                    int iResult = 0;
                                    GetParamValue(edsName, classbyteString, ref tmiesMin, ref tmiesMax, ref iResult, ref paraName);
                                    releurFinally = releurFinally * 256 + Convert.ToInt32(iResult);
                                    max1 = max1 * 256 + Convert.ToInt32(tmiesMax);
                                    min1 = min1 * 256 + Convert.ToInt32(tmiesMin);
                                }
                                else
                                {
                                    releurFinally = releurFinally * 256 + Convert.ToInt32(classbyteString, 16);
                                    max1 = max1 * 256 + Convert.ToInt32(classbyteString, 16);
                                    min1 = min1 * 256 + Convert.ToInt32(classbyteString, 16);
                                }
                                break;
                            }
                        default:
                            return false;
                    }
                }
                else if (pointer == Pointer.T2OPoint)
                {
                    // T2OPoint repeats the O2T walk and then steps over the third segment too, so
                    // with 20 04 24 66 2C 64 2C 65 it ends at pathArray[6] = 2C and returns 0x65 =
                    // 101.
                    string classbyteString;
                    int index = 0;
                    int skip = 0;

                    string inputBuffer = pathArray[0];
                    index += ConnPathDataType(inputBuffer);
                    string inputInst = pathArray[index + 1];
                    index += ConnPathDataType(inputInst);

                    string inputId = pathArray[index + 2];
                    skip = GetSkipNumFromClassesDataType(inputId);
                    // Same optional skip as in the O2T branch, applied before the third segment is
                    // measured.
                    inputId = pathArray[index + 2 + skip];
                    // index now accounts for the third segment's type value and any skipped
                    // segment.
                    index = index + ConnPathDataType(inputId) + skip;

                    // index + 3 lands on the fourth segment's type token once the three earlier
                    // segments are counted.
                    string classId = pathArray[index + 3];
                    skip = GetSkipNumFromClassesDataType(classId);
                    classId = pathArray[index + 3 + skip];
                    int classSegDataType = ConnPathDataType(classId);

                    switch (classSegDataType)
                    {
                        case 1:
                            {
                                classbyteString = pathArray[index + 3 + skip + 1];

                                if (classbyteString.Contains("Param"))
                                {
                                    classbyteString = classbyteString.TrimEnd(']');
                                    classbyteString = classbyteString.TrimStart('[');
                                    string paraName = "";
                                    string tmiesMin = "0";
                                    string tmiesMax = "0";
                                    int iResult = 0;
                                    GetParamValue(edsName, classbyteString, ref tmiesMin, ref tmiesMax, ref iResult, ref paraName);
                                    releurFinally = Convert.ToInt32(iResult);
                                    max1 = Convert.ToInt32(tmiesMax);
                                    min1 = Convert.ToInt32(tmiesMin);
                                }
                                else
                                {
                                    releurFinally = Convert.ToInt32(classbyteString, 16);
                                    max1 = Convert.ToInt32(classbyteString, 16);
                                    min1 = Convert.ToInt32(classbyteString, 16);
                                }

                                break;
                            }
                        case 3:
                            {
                                classbyteString = pathArray[index + 3 + skip + 1];

                                if (classbyteString.Contains("Param"))
                                {
                                    classbyteString = classbyteString.TrimEnd(']');
                                    classbyteString = classbyteString.TrimStart('[');
                                    string paraName = "";
                                    string tmiesMin = "0";
                                    string tmiesMax = "0";
                                    int iResult = 0;
                                    GetParamValue(edsName, classbyteString, ref tmiesMin, ref tmiesMax, ref iResult, ref paraName);
                                    releurFinally = Convert.ToInt32(iResult);
                                    max1 = Convert.ToInt32(tmiesMax);
                                    min1 = Convert.ToInt32(tmiesMin);
                                }
                                else
                                {
                                    releurFinally = Convert.ToInt32(classbyteString, 16);
                                    max1 = Convert.ToInt32(classbyteString, 16);
                                    min1 = Convert.ToInt32(classbyteString, 16);
                                }

                                classbyteString = pathArray[index + 3 + skip + 1 + 1];
                                if (classbyteString.Contains("Param"))
                                {
                                    classbyteString = classbyteString.TrimEnd(']');
                                    classbyteString = classbyteString.TrimStart('[');
                                    string paraName = "";
                                    string tmiesMin = "0";
                                    string tmiesMax = "0";
                                    int iResult = 0;
                                    GetParamValue(edsName, classbyteString, ref tmiesMin, ref tmiesMax, ref iResult, ref paraName);
                                    releurFinally = releurFinally * 256 + Convert.ToInt32(iResult);
                                    max1 = max1 * 256 + Convert.ToInt32(tmiesMax);
                                    min1 = min1 * 256 + Convert.ToInt32(tmiesMin);
                                }
                                else
                                {
                                    releurFinally = releurFinally * 256 + Convert.ToInt32(classbyteString, 16);
                                    max1 = max1 * 256 + Convert.ToInt32(classbyteString, 16);
                                    min1 = min1 * 256 + Convert.ToInt32(classbyteString, 16);
                                }
                                break;
                            }
                        default:
                            return false;
                    }
                }
                // Convert.ToUInt16 throws for values outside 0 to 65535, for example token 100 as
                // high byte gives 256 * 256; the catch then reports zeros and false, which
                // Has32BitConnectionPointer relies on.
                conf = Convert.ToUInt16(releurFinally);
                max = Convert.ToUInt16(max1);
                min = Convert.ToUInt16(min1);

                return true;
            }
            catch (Exception)
            {
                // Every exception, an index past the path end included, zeroes all three outputs.
                conf = 0;
                max = 0;
                min = 0;
                return false;
            }
        }

        /// <summary>
        /// 获取数据类型
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private int ConnPathDataType(string dataType)
        {
            // Classifies a path token: 20, 24, 2C and 30 give 1; 21, 25, 2D and 31 give 3; 22, 26,
            // 2E and 32 give 5; 01 gives 4; anything else, Param placeholders and empty tokens
            // included, gives 0. CheckPortUsed and CreateNewConnectionPath advance by the result
            // plus one tokens.
            dataType = dataType.ToUpper();
            if (dataType == "20" || dataType == "24" || dataType == "2C" || dataType == "30")
                return 1;

            if (dataType == "21" || dataType == "25" || dataType == "2D" || dataType == "31")
                return 3;

            if (dataType == "22" || dataType == "26" || dataType == "2E" || dataType == "32")
                return 5;

            // 01 is the only token mapped to 4; CheckPortUsed looks for exactly this value.
            if (dataType == "01")
                return 4;

            // Lower-case input is upper-cased first, so 2c and 2C both give 1, but unknown text
            // always gives 0.
            return 0;
        }

        private int GetSkipNumFromClassesDataType(string dataType)
        {
            // Returns 2, 4 or 6 tokens to skip when the token is 20, 21 or 22, else 0. These equal
            // the segment widths ConnPathDataType implies for those tokens, so ConnectionPath can
            // step over one whole extra segment.
            dataType = dataType.ToUpper();
            if (dataType == "20")
                return 2;
            if (dataType == "21")
                return 4;
            if (dataType == "22")
                return 6;

            return 0;
        }

        /// <summary>
        /// O2T_INST，T2O_INST，CONFIG_INST，范围只能为0-65535.如果超出这个范围，则认定为是不可用的连接。
        /// </summary>
        /// <returns></returns>
        private bool Has32BitConnectionPointer(string edsName, string connectionKey)
        {
            // Tries every Pointer value with ConnectionPath on the whole last field and reports
            // true at the first decode that fails. A path exactly equal to SYMBOL_ANSI and paths
            // shorter than eight tokens report false without decoding. Any failure counts, so a
            // missing token or an unknown segment type yields true as well as a value above 65535.
            List<string> strConnectStrings = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

            int iCount = strConnectStrings.Count;
            string strConnectPath = strConnectStrings[iCount - 1];

            bool isContains32BitPointer = false;
            // Exact equality here, unlike the Contains tests of the instance readers.
            if (strConnectPath.Equals("SYMBOL_ANSI"))
            {
                return isContains32BitPointer;
            }

            ushort max = 0;

            string[] pathArray = strConnectPath.Split(' ');
            // Eight tokens is the shortest path decoded; shorter ones are accepted as they are.
            if (pathArray.Length < 8)
            {
                return false;
            }
            // Enum.GetValues lists each defined Pointer value, so a value added to the enum is
            // tested here too.
            foreach (Pointer convert in Enum.GetValues(typeof(Pointer)))
            {
                ushort max1 = 0;
                ushort max2 = 0;
                // All three outputs are scratch; only the success flag matters.
                if (!ConnectionPath(edsName, pathArray, convert, ref max, ref max1, ref max2))
                {
                    isContains32BitPointer = true;
                    break;
                }
            }

            return isContains32BitPointer;
        }

        /// <summary>
        /// Returns the connection path as one string without spaces. A path containing a Param
        /// placeholder is rebuilt by CreateNewConnectionPath with the given instances; a symbolic
        /// path containing Param, a blank key and any exception give an empty string. Example: 20
        /// 04 24 66 2C 64 2C 65 becomes 200424662C642C65.
        /// </summary>
        public string GetConnectionPath(string edsName, string connectionKey, ushort inputInst, ushort outputInst, ushort confInst)
        {
            try
            {
                // Whitespace-only keys skip the read and return an empty string.
                if (!String.IsNullOrWhiteSpace(connectionKey))
                {
                    List<string> strConnectStrings = new List<string>();

                    EdsParser edsUnit = EdsParser.GetInstance();
                    edsUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

                    int iCount = strConnectStrings.Count;
                    string connectionPath = strConnectStrings[iCount - 1];

                    // Only paths with a placeholder are rebuilt; literal paths are returned after
                    // removing spaces.
                    if (connectionPath.Contains("Param"))
                    {
                        if (!connectionPath.Contains("SYMBOL_ANSI"))
                        {
                            // Argument order matters: inputInst goes to the t2O slot, outputInst
                            // to o2t and confInst to config.
                            return CreateNewConnectionPath(edsName, connectionKey, inputInst, outputInst, confInst);

                        }
                        else
                            return "";
                    }
                    else
                    {
                        // Replace removes every space, so the hex tokens run together.
                        return connectionPath.Replace(" ", "");
                    }
                }
                return "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Rebuilds the path token by token, counting segments in id from 0: a Param placeholder in
        /// segment 1 takes config_Inst, segment 2 o2t_Inst and segment 3 t2O_Inst, while segment 0
        /// and later ones keep their text. Values are written in hex, and the tokens are joined
        /// with no separator.
        /// </summary>
        private string CreateNewConnectionPath(string edsName, string connectionKey, ushort t2O_Inst, ushort o2t_Inst, ushort config_Inst)
        {
            List<string> strConnectStrings = new List<string>();

            EdsParser edsUnit = EdsParser.GetInstance();
            edsUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

            int iCount = strConnectStrings.Count;
            string connectionPath = strConnectStrings[iCount - 1];

            string[] path = connectionPath.Split(' ');

            int skip = 0;
            int id = 0;

            // index advances by the segment's type value plus one, so an unknown token is treated
            // as a one-token segment.
            for (int index = 0; index < path.Length; )
            {
                string classType = path[index];
                if (ConnPathDataType(classType) == 1)
                {
                    // A type 1 segment has a single value token right after its type token.
                    if (path[index + 1].Contains("Param"))
                    {
                        if (id == 1)
                        {
                            // Single-byte segments use ToString("X"), so 100 becomes 64 and 300
                            // becomes 12C, three characters.
                            path[index + 1] = config_Inst.ToString("X");
                        }
                        else if (id == 2)
                        {
                            path[index + 1] = o2t_Inst.ToString("X");
                        }
                        else if (id == 3)
                        {
                            path[index + 1] = t2O_Inst.ToString("X");
                        }
                    }
                }
                else if (ConnPathDataType(classType) == 3)
                {
                    if (path[index + 1].Contains("Param"))
                    {
                        if (id == 1)
                        {
                            // Example: o2t_Inst 0x0164 formats as 0164, giving 01 for the first
                            // token; only one token is replaced per segment, so a second
                            // placeholder after it stays as written.
                            path[index + 1] = config_Inst.ToString("X4").Substring(0, 2);
                        }
                        else if (id == 2)
                        {
                            path[index + 1] = o2t_Inst.ToString("X4").Substring(0, 2);
                        }
                        else if (id == 3)
                        {
                            path[index + 1] = t2O_Inst.ToString("X4").Substring(0, 2);
                        }
                    }
                    else if (path[index + 2].Contains("Param"))
                    {
                        if (id == 1)
                        {
                            // Reached only when the first token is literal: the low byte replaces
                            // the second token, 64 for 0x0164.
                            path[index + 2] = config_Inst.ToString("X4").Substring(2);
                        }
                        else if (id == 2)
                        {
                            path[index + 2] = o2t_Inst.ToString("X4").Substring(2);
                        }
                        else if (id == 3)
                        {
                            path[index + 2] = t2O_Inst.ToString("X4").Substring(2);
                        }
                    }
                }

                // The segment counter id advances for every segment, placeholder or not, so
                // positions in the path decide which instance is used.
                skip = ConnPathDataType(classType) + 1;
                id++;
                index += skip;
            }

            // Joining with an empty separator gives the same space-free form GetConnectionPath
            // returns for literal paths.
            return string.Join("", path);
        }

        /// <summary>
        /// Returns the last field unchanged, spaces included, or an empty string when the entry
        /// cannot be read; IsVaildConnection compares it with the text 20 01 24 01.
        /// </summary>
        public string GetConnectionPath_Property(string edsName, string connectionKey)
        {
            try
            {
                List<string> strConnectStrings = new List<string>();

                EdsParser edsUnit = EdsParser.GetInstance();
                edsUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

                int iCount = strConnectStrings.Count;
                return strConnectStrings[iCount - 1];
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Applies (old + offset) * multi * bas / div in int arithmetic before rounding, so the
        /// division truncates: old 5, offset 0, multi 1, bas 1 and div 2 give 2, not 2.5. div 0
        /// throws DivideByZeroException, and large products wrap in the default unchecked context.
        /// </summary>
        public double GetNewScaling(int digit, int oldValue, int offset, int multi, int bas, int div)
        {
            return Math.Round((double)((oldValue + offset) * multi * bas / div), digit);
        }

        /// <summary>
        /// Inverse of GetNewScaling in double arithmetic after rounding newValue to digit places: 2
        /// with div 2, bas 1, multi 1 and offset 0 gives 4. A zero bas or multi divides by zero and
        /// yields infinity or NaN instead of throwing.
        /// </summary>
        public double GetOldScaling(int digit, double newValue, int offset, int multi, int bas, int div)
        {
            newValue = Math.Round(newValue, digit);
            return (newValue * div / bas / multi - offset);
        }

        #region 多播修改接口
        /// <summary>
        /// Finds the quantity parameter of the configuration assembly in field 11 by name rather
        /// than position: the T2O side by a name containing Input and Quantity, the O2T side by
        /// Output and Quantity. paramInfo stays null when the format is missing or not Assem, and
        /// when an exception occurs.
        /// </summary>
        public void GetConfigDeviceQuantity(string edsName, string connectionKey, bool isT2O, out ParamInfo paramInfo)
        {
            paramInfo = null;

            try
            {
                List<string> listConnectString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);

                int iCount = listConnectString.Count;
                string strMaxConfigSize = listConnectString[10];
                string assmCfgFormat = listConnectString[11];

                if (assmCfgFormat != "")
                {
                    // A format shorter than five characters throws here into the empty catch.
                    if (assmCfgFormat.Substring(0, 5) == "Assem")
                    {
                        if (isT2O)
                            paramInfo = GetT2ODeviceQuantity(edsName, assmCfgFormat);
                        else
                            paramInfo = GetO2TDeviceQuantity(edsName, assmCfgFormat);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs GetParaData on every assembly field containing Param and stops at the first name
        /// containing both Input and Quantity, case-sensitive. When none matches, res holds the
        /// last examined parameter rather than null; it is null only when no field contains Param.
        /// </summary>
        private ParamInfo GetT2ODeviceQuantity(string edsName, string configFormat)
        {
            List<string> listConnectString = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsName, "Assembly", configFormat, ref listConnectString);
            ParamInfo res = null;
            // FindAll scans every field, headers and sizes included, so any field mentioning Param
            // is tried.
            List<string> paramStrList = listConnectString.FindAll(item => item.Contains("Param"));

            for (int i = 0; i < paramStrList?.Count; i++)
            {
                GetParaData(edsName, paramStrList[i], out res);
                // Regex.IsMatch with plain words works as a case-sensitive substring test; the two
                // words may appear in either order.
                if (res != null && res.Name != null &&
                    Regex.IsMatch(res.Name, "Input") && Regex.IsMatch(res.Name, "Quantity"))
                {
                    break;
                }
            }
            return res;
        }

        private ParamInfo GetO2TDeviceQuantity(string edsName, string configFormat)
        {
            List<string> listConnectString = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsName, "Assembly", configFormat, ref listConnectString);

            ParamInfo res = null;
            List<string> paramStrList = listConnectString.FindAll(item => item.Contains("Param"));

            for (int i = 0; i < paramStrList?.Count; i++)
            {
                GetParaData(edsName, paramStrList[i], out res);
                if (res != null && res.Name != null &&
                    Regex.IsMatch(res.Name, "Output") && Regex.IsMatch(res.Name, "Quantity"))
                {
                    break;
                }
            }
            return res;
        }

        public void GetConnectionConfigureData(string edsName, string connectionKey, out List<ParamInfo> paramInfoList)
        {
            paramInfoList = new List<ParamInfo>();
            try
            {
                List<string> listConnectString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);

                int iCount = listConnectString.Count;
                string strMaxConfigSize = listConnectString[10];
                string assmCfgFormat = listConnectString[11];

                if (assmCfgFormat != "")
                {
                    if (assmCfgFormat.Substring(0, 5) == "Assem")
                    {
                        List<string> listAssemString = new List<string>();
                        releaseUnit.ReadStringList(edsName, "Assembly", assmCfgFormat, ref listAssemString);

                        List<string> paramStrList = listAssemString.FindAll(item => item.Contains("Param"));
                        for (int i = 0; i < paramStrList?.Count; i++)
                        {
                            ParamInfo res;
                            GetParaData(edsName, paramStrList[i], out res);
                            if (res != null)
                            {
                                paramInfoList.Add(res);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void GetParaData(string edsName, string paraKey, out ParamInfo paramInfo)
        {
            List<string> paramString = new List<string>();
            string minValue = "0";
            string maxValue = "0";
            int iResult = 0;
            string paraName = "";

            GetParamValue(edsName, paraKey, ref minValue, ref maxValue, ref iResult, ref paraName);
            int paramId = 0;
            if (paraKey.Contains("Param"))
            {
                int.TryParse(paraKey.Replace("Param", ""), out paramId);
            }
            paramInfo = new ParamInfo()
            {
                Name = paraName,
                Min = minValue,
                Max = maxValue,
                DValue = iResult,
                Id = paramId
            };


            ushort descriptor = 0;
            if (GetParamDescriptor(edsName, paraKey, ref descriptor))
            {
                if (((descriptor & 0x10) == 0x10))
                {
                    paramInfo.ReadOnly = true;
                }
                else
                {
                    paramInfo.ReadOnly = false;
                }
            }

            string enumKey = "Enum" + paraKey.Substring(5, paraKey.Length - 5);
            Dictionary<ushort, string> enumMapping = new Dictionary<ushort, string>();
            bool isCommobox = GetEnumValue(edsName, enumKey, ref enumMapping);

            paramInfo.BitSize = GetParamDataSize(edsName, paraKey) * 8;
            paramInfo.CurrValue = iResult;
            if (!isCommobox)
            {
                paramInfo.IsCombo = false;
                paramInfo.ValueArray = new Dictionary<ushort, string>();
            }
            else
            {
                paramInfo.IsCombo = true;
                paramInfo.ValueArray = new Dictionary<ushort, string>();
                foreach (var key in enumMapping)
                {
                    paramInfo.ValueArray.Add(key.Key, key.Value);
                }

                if (!paramInfo.ValueArray.ContainsKey((ushort)paramInfo.DValue))
                {
                    paramInfo.ValueArray.Add((ushort)paramInfo.DValue, "");
                }
            }
        }

        /// <summary>
        /// 获取设备在模块中的位置
        /// </summary>
        /// <param name="edsName"></param>
        /// <param name="connectionKey"></param>
        /// <param name="isT2O"></param>
        /// <param name="paramInfo"></param>
        public void GetConfigDeviceIndex(string edsName, string connectionKey, bool isT2O, out ParamInfo paramInfo)
        {
            paramInfo = null;

            try
            {
                List<string> listConnectString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref listConnectString);

                int iCount = listConnectString.Count;
                string strMaxConfigSize = listConnectString[10];
                string assmCfgFormat = listConnectString[11];

                if (assmCfgFormat != "")
                {
                    if (assmCfgFormat.Substring(0, 5) == "Assem")
                    {
                        if (isT2O)
                            paramInfo = GetT2ODeviceIndex(edsName, assmCfgFormat);
                        else
                            paramInfo = GetO2TDeviceIndex(edsName, assmCfgFormat);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private ParamInfo GetT2ODeviceIndex(string edsName, string configFormat)
        {
            List<string> listConnectString = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsName, "Assembly", configFormat, ref listConnectString);
            ParamInfo res = null;
            List<string> paramStrList = listConnectString.FindAll(item => item.Contains("Param"));

            for (int i = 0; i < paramStrList?.Count; i++)
            {
                GetParaData(edsName, paramStrList[i], out res);
                if (res != null && res.Name != null &&
                    Regex.IsMatch(res.Name, "Input") && Regex.IsMatch(res.Name, "DeviceIndex"))
                {
                    break;
                }
            }
            return res;
        }

        private ParamInfo GetO2TDeviceIndex(string edsName, string configFormat)
        {
            List<string> listConnectString = new List<string>();
            EdsParser releaseUnit = EdsParser.GetInstance();
            releaseUnit.ReadStringList(edsName, "Assembly", configFormat, ref listConnectString);

            ParamInfo res = null;
            List<string> paramStrList = listConnectString.FindAll(item => item.Contains("Param"));

            for (int i = 0; i < paramStrList?.Count; i++)
            {
                GetParaData(edsName, paramStrList[i], out res);
                if (res != null && res.Name != null &&
                    Regex.IsMatch(res.Name, "Output") && Regex.IsMatch(res.Name, "DeviceIndex"))
                {
                    break;
                }
            }
            return res;
        }

        public bool GetConfigData_SlaveDevTypeAndValue(string edsName, string connectionKey, bool read, ref Dictionary<ushort, string> devTypeAndValue)
        {
            try
            {
                List<string> strConnectStrings = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Connection Manager", connectionKey, ref strConnectStrings);

                int iCount = strConnectStrings.Count;
                string strMaxT2o = strConnectStrings[10];
                string configDataFormat = strConnectStrings[11];
                if (configDataFormat != "")
                {
                    if (configDataFormat.Substring(0, 5) == "Assem")
                    {
                        return GetAssem_InOutDevTypeAndValue(edsName, configDataFormat, read, ref devTypeAndValue);
                    }
                    return false;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        private bool GetAssem_InOutDevTypeAndValue(string edsName, string assemKey, bool read, ref Dictionary<ushort, string> enumMapping)
        {
            try
            {
                List<string> listConnectString = new List<string>();
                EdsParser releaseUnit = EdsParser.GetInstance();
                releaseUnit.ReadStringList(edsName, "Assembly", assemKey, ref listConnectString);

                string inDevTypeEnumKey = String.Empty;
                string outDevTypeEnumKey = String.Empty;

                List<string> paramStrList = listConnectString.FindAll(item => item.Contains("Param"));

                for (int i = 0; i < paramStrList?.Count; i++)
                {
                    ParamInfo res;
                    GetParaData(edsName, paramStrList[i], out res);
                    if (res != null && res.Name != null)
                    {
                        if (read)
                        {
                            if (Regex.IsMatch(res.Name, "Input") && Regex.IsMatch(res.Name, "DeviceType"))
                            {
                                inDevTypeEnumKey = paramStrList[i];
                                break;
                            }
                        }
                        else
                        {
                            if (Regex.IsMatch(res.Name, "Output") && Regex.IsMatch(res.Name, "DeviceType"))
                            {
                                outDevTypeEnumKey = paramStrList[i];
                                break;
                            }
                        }
                    }
                }

                enumMapping = new Dictionary<ushort, string>();
                if (read)
                {
                    if (String.IsNullOrEmpty(inDevTypeEnumKey))
                        return false;
                    string inEnumKey = "Enum" + inDevTypeEnumKey.Substring(5, inDevTypeEnumKey.Length - 5);
                    if (!GetEnumValue(edsName, inEnumKey, ref enumMapping))
                        return false;
                }
                else
                {
                    if (String.IsNullOrEmpty(outDevTypeEnumKey))
                        return false;
                    string outEnumKey = "Enum" + outDevTypeEnumKey.Substring(5, outDevTypeEnumKey.Length - 5);

                    if (!GetEnumValue(edsName, outEnumKey, ref enumMapping))
                        return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
    }
}
