/*
 * Converts an EIP connection's settings between the values shown in the editor and the numeric
 * codes used for the data exchange table, in both directions. Each Get method builds a code from
 * the current selections or from the slave's EDS data, and the matching Set method moves a code
 * back into the selections. When DisplayMode is GENERAL_MODE, values come from user-edited fields
 * such as GeneralDevice, PortNumber and LinkAddress; otherwise they come from a fresh
 * ConnectionEds query keyed by SlaveEdsName and the connection key. Codes that cannot be matched
 * are reported to the ErrorListManager or the log, and the selection is reset or left as it was.
 */
namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    #region Using Directives

    using PelreLin.DranoVel.Configuration.CommonModel;
    using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
    using PelreLin.DranoVel.IO;
    using PelreLin.DranoVel.ProjectFile.Latest;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Helpers;
    using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    #endregion

    public partial class EIPData : CommonData, IEditableObject, INetworkFileInfo
    {
        #region 共通

        /// <summary>
        /// Reads the major revision from the slave's EDS into a local that starts at 0, so the
        /// result is 0 if the helper leaves it unset. Outside general mode the electronic keying
        /// code from GetElectronicKey is passed as well.
        /// </summary>
        private ushort GetMajor()
        {
            #region member variable

            ushort major = 0x00;
            ConnectionEds connectionEds = new ConnectionEds();
            // Reverse lookup: finds the dictionary key whose value equals the current connection
            // mode; if nothing matches, FirstOrDefault yields a default pair and the key is null.
            string connectionMode = ConnKeyDictionary.FirstOrDefault(conn => conn.Value == this.SelectedConnectionMode.CurConnectionMode).Key;

            #endregion

            // General mode asks the EDS without a keying argument.
            if (this.DisplayMode == DisplayModeEnum.GENERAL_MODE)
            {
                connectionEds.GetMajor(edsName: this.SlaveEdsName,
                    major: ref major);
            }
            else
            {
                ushort ElectronicKey = this.GetElectronicKey();

                connectionEds.GetMajor(edsName: this.SlaveEdsName,
                major: ref major, elecKey: ElectronicKey);
            }

            return major;
        }

        /// <summary>
        /// Reads the minor revision from the slave's EDS into a local that starts at 0, so 0 is
        /// returned if the helper writes nothing back.
        /// </summary>
        private ushort GetMinor()
        {
            #region member variable

            ushort minor = 0x00;
            ConnectionEds connectionEds = new ConnectionEds();
            string connectionMode = ConnKeyDictionary.FirstOrDefault(conn => conn.Value == this.SelectedConnectionMode.CurConnectionMode).Key;

            #endregion

            if (this.DisplayMode == DisplayModeEnum.GENERAL_MODE)
            {
                connectionEds.GetMinor(edsName: this.SlaveEdsName,
                    minor: ref minor);
            }
            else
            {
                ushort ElectronicKey = this.GetElectronicKey();

                connectionEds.GetMinor(edsName: this.SlaveEdsName,
                    minor: ref minor);
            }

            return minor;
        }

        #region ConfigData

        /// <summary>
        /// Config data size comes from the general device settings in general mode, and otherwise
        /// from the EDS entry for the selected connection key.
        /// </summary>
        private ushort GetConfigSize()
        {
            ushort configSize = 0x00;
            ConnectionEds connectionEds = new ConnectionEds();
            string connectionMode = ConnKeyDictionary.FirstOrDefault(conn => conn.Value == this.SelectedConnectionMode.CurConnectionMode).Key;

            if (this.DisplayMode == DisplayModeEnum.GENERAL_MODE)
            {
                configSize = (ushort)this.GeneralDevice.ConfigDataSize;
            }
            else
            {
                // connectionMode can be null here when the selected mode has no entry in
                // ConnKeyDictionary.
                configSize = connectionEds.GetConfigSize(edsName: this.SlaveEdsName, connectionKey: connectionMode);
            }

            return configSize;
        }

        #endregion

        #region Port

        /// <summary>
        /// Fills the three port values by reference. In general mode they come from the UI fields;
        /// otherwise the EDS decides whether a port segment is used and which port it names.
        /// </summary>
        private void GetPortSetting(ref ushort port_used, ref ushort port_port, ref ushort port_addr)
        {
            #region member variable

            ConnectionEds connectionEds = new ConnectionEds();
            string connectionMode = ConnKeyDictionary.FirstOrDefault(conn => conn.Value == this.SelectedConnectionMode.CurConnectionMode).Key;

            #endregion

            if (this.DisplayMode == DisplayModeEnum.GENERAL_MODE)
            {
                // port_used is set only for the two known statuses; any other value leaves the
                // caller's value in place. An out-of-range SelectedPortSegementEnableIndex throws
                // from the list indexer.
                switch (this.PortSegementEnableList[this.SelectedPortSegementEnableIndex].Value)
                {
                    case PortSegmentStatus.IsPortSegment:
                        port_used = (ushort)1;
                        break;

                    case PortSegmentStatus.IsNotPortSegment:
                        port_used = (ushort)0;
                        break;
                }

                // If the conversion throws, for example for 70000, which is outside the ushort
                // range, the port falls back to 0 rather than failing the whole read.
                try
                {
                    port_port = Convert.ToUInt16(this.PortNumber);
                }
                catch (Exception)
                {
                    port_port = 0x00;
                }

                // Same fallback as the port number: a link address that cannot convert to ushort
                // becomes 0.
                try
                {
                    port_addr = Convert.ToUInt16(this.LinkAddress);
                }
                catch (Exception)
                {
                    port_addr = 0x00;
                }
            }
            else
            {
                // In EDS mode the link address is always 0. Only the port number is taken from the
                // EDS, and only when the connection uses a port segment.
                if (connectionEds.PortUsed(edsName: this.SlaveEdsName, connectionKey: connectionMode))
                {
                    port_used = 0x01;
                    port_port = connectionEds.PortPort(edsName: this.SlaveEdsName);
                    port_addr = 0x00;
                }
                else
                {
                    port_used = 0x00;
                    port_port = 0x00;
                    port_addr = 0x00;
                }
            }
        }

        /// <summary>
        /// Applies port values back to the editor, and only in general mode; in EDS mode the call
        /// changes nothing. port_used 1 or 0 selects the matching enable-list entry. Any other
        /// value, or a missing entry, adds an error-list item and keeps the current selection.
        /// </summary>
        private void SetPortSetting(ushort port_used, ushort port_port, ushort port_addr)
        {
            if (this.DisplayMode == DisplayModeEnum.GENERAL_MODE)
            {
                switch (port_used)
                {
                    case 0x01:
                        // FindIndex returns -1 when no entry carries the wanted status, which
                        // leads to the error report below.
                        int index = this.PortSegementEnableList.FindIndex(item => item.Value == PortSegmentStatus.IsPortSegment);

                        if (index != -1)
                        {
                            this.SelectedPortSegementEnableIndex = index;
                        }
                        else
                        {
                            string msg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_PORT_SEGEMENT_ENABLE_NOT_FOUND");
                            string header = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                            this.ErrorListManager.AddItem(compilerType: ErrorListType.ErrorList,
                                itemType: ErrorListItemType.CUSTOM_DIALOG,
                                description: msg,
                                program: header, position: string.Empty, errorCode: string.Empty);
                        }

                        break;

                    case 0x00:
                        int index2 = this.PortSegementEnableList.FindIndex(item => item.Value == PortSegmentStatus.IsNotPortSegment);

                        if (index2 != -1)
                        {
                            this.SelectedPortSegementEnableIndex = index2;
                        }
                        else
                        {
                            string msg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_PORT_SEGEMENT_ENABLE_NOT_FOUND");
                            string header = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                            this.ErrorListManager.AddItem(compilerType: ErrorListType.ErrorList,
                                itemType: ErrorListItemType.CUSTOM_DIALOG,
                                description: msg,
                                program: header, position: string.Empty, errorCode: string.Empty);
                        }

                        break;

                    // Only 0 and 1 are valid for port_used. For example, 2 lands here and leaves
                    // SelectedPortSegementEnableIndex unchanged.
                    default:
                        {
                            string msg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_PORT_USED_VALUE_NOT_FOUND");
                            string header = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                            this.ErrorListManager.AddItem(compilerType: ErrorListType.ErrorList,
                                itemType: ErrorListItemType.CUSTOM_DIALOG,
                                description: msg,
                                program: header, position: string.Empty, errorCode: string.Empty);
                        }

                        break;
                }

                // The port and link address are written even when port_used was rejected above.
                try
                {
                    this.PortNumber = Convert.ToInt32(port_port);
                }
                catch (Exception)
                {
                    this.PortNumber = 0x00;
                }

                try
                {
                    this.LinkAddress = Convert.ToInt32(port_addr);
                }
                catch (Exception)
                {
                    this.LinkAddress = 0x00;
                }
            }
        }

        #endregion

        #region RPI Time Out

        /// <summary>
        /// Maps the selected timeout text to a code: code n stands for the multiplier 4 × 2^n. For
        /// example, "RPI x 32" gives 3 and "RPI x 512" gives 7. On unknown text it returns false
        /// and leaves timeout as the caller passed it.
        /// </summary>
        private bool GetRPI_TimeOut(ref ushort timeout)
        {
            switch (this.SelectedTimeOut)
            {
                // The match is exact and case-sensitive, so these strings must stay identical to
                // the ones written by SetRPI_TimeOut.
                case "RPI x 4":
                    timeout = (ushort)0x00;
                    break;

                case "RPI x 8":
                    timeout = (ushort)0x01;
                    break;

                case "RPI x 16":
                    timeout = (ushort)0x02;
                    break;

                case "RPI x 32":
                    timeout = (ushort)0x03;
                    break;

                case "RPI x 64":
                    timeout = (ushort)0x04;
                    break;

                case "RPI x 128":
                    timeout = (ushort)0x05;
                    break;

                case "RPI x 256":
                    timeout = (ushort)0x06;
                    break;

                case "RPI x 512":
                    timeout = (ushort)0x07;
                    break;

                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Inverse of GetRPI_TimeOut: codes 0 to 7 select "RPI x 4" up to "RPI x 512", so a Get
        /// followed by a Set round-trips.
        /// </summary>
        private bool SetRPI_TimeOut(ushort timeout)
        {
            switch (timeout)
            {
                case 0x00:
                    this.SelectedTimeOut = "RPI x 4";
                    break;

                case 0x01:
                    this.SelectedTimeOut = "RPI x 8";
                    break;

                case 0x02:
                    this.SelectedTimeOut = "RPI x 16";
                    break;

                case 0x03:
                    this.SelectedTimeOut = "RPI x 32";
                    break;

                case 0x04:
                    this.SelectedTimeOut = "RPI x 64";
                    break;

                case 0x05:
                    this.SelectedTimeOut = "RPI x 128";
                    break;

                case 0x06:
                    this.SelectedTimeOut = "RPI x 256";
                    break;

                case 0x07:
                    this.SelectedTimeOut = "RPI x 512";
                    break;

                // An unknown code, for example 8, still leaves a valid selection by resetting to
                // the smallest multiplier, and the caller sees false.
                default:
                    this.SelectedTimeOut = "RPI x 4";
                    return false;
            }

            return true;
        }

        #endregion

        #region Trigger Mode

        /// <summary>
        /// Encodes the selected trigger mode as 0 for cyclic, 1 for change of state and 2 for
        /// application. value is cleared to 0 first, so every exit path leaves a defined code.
        /// </summary>
        private bool GetTriggerMode(ref ushort value)
        {
            bool retValue = true;
            value = 0x00;

            try
            {
                // With a null TriggerModeList the null-conditional comparison is false, so control
                // goes to the indexer below, which throws and is handled by the catch.
                if (TriggerModeList?.Count == 0)
                {
                    value = 0x00;
                }
                else
                {
                    switch (this.TriggerModeList[this.SelectedTriggerModeIndex].Value)
                    {
                        case TriggerMode.TRIGGER_CYCLIC:
                            value = 0x00;
                            break;

                        case TriggerMode.TRIGGER_CHANGE:
                            value = 0x01;
                            break;

                        case TriggerMode.TRIGGER_APPLICATION:
                            value = 0x02;
                            break;

                        // A list entry with any other mode gives code 0 and a false result.
                        default:
                            retValue = false;
                            break;
                    }
                }
            }
            catch
            {
                value = 0;
            }

            return retValue;
        }

        /// <summary>
        /// Decodes a trigger-mode code into SelectedTriggerModeIndex. On a missing list entry, an
        /// unknown code or an exception, the index is reset to 0 and the result is false. IPAddress
        /// is used only in the log line for unknown codes.
        /// </summary>
        private bool SetTriggerMode(ushort value, string IPAddress)
        {
            bool retValue = true;

            try
            {
                switch (value)
                {
                    case 0x00:
                        int index = this.TriggerModeList.FindIndex(item => item.Value == TriggerMode.TRIGGER_CYCLIC);

                        // A code whose mode is absent from the list is reported in the error list,
                        // in addition to resetting the selection.
                        if (index != -1)
                        {
                            this.SelectedTriggerModeIndex = index;
                        }
                        else
                        {
                            this.SelectedTriggerModeIndex = 0x00;
                            retValue = false;

                            string msg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_CYCLIC_MODE_NOT_FOUND");
                            string header = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                            this.ErrorListManager.AddItem(compilerType: ErrorListType.ErrorList,
                                itemType: ErrorListItemType.CUSTOM_DIALOG,
                                description: msg,
                                program: header, position: string.Empty, errorCode: string.Empty);
                        }

                        break;

                    case 0x01:
                        int index2 = this.TriggerModeList.FindIndex(item => item.Value == TriggerMode.TRIGGER_CHANGE);

                        if (index2 != -1)
                        {
                            this.SelectedTriggerModeIndex = index2;
                        }
                        else
                        {
                            this.SelectedTriggerModeIndex = 0x00;
                            retValue = false;

                            string msg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_CHANGE_OF_STATE_MODE_NOT_FOUND");
                            string header = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                            this.ErrorListManager.AddItem(compilerType: ErrorListType.ErrorList,
                                itemType: ErrorListItemType.CUSTOM_DIALOG,
                                description: msg,
                                program: header, position: string.Empty, errorCode: string.Empty);
                        }

                        break;

                    case 0x02:
                        int index3 = this.TriggerModeList.FindIndex(item => item.Value == TriggerMode.TRIGGER_APPLICATION);

                        if (index3 != -1)
                        {
                            this.SelectedTriggerModeIndex = index3;
                        }
                        else
                        {
                            this.SelectedTriggerModeIndex = 0x00;
                            retValue = false;

                            string msg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_APPLICATION_MODE_NOT_FOUND");
                            string header = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                            this.ErrorListManager.AddItem(compilerType: ErrorListType.ErrorList,
                                itemType: ErrorListItemType.CUSTOM_DIALOG,
                                description: msg,
                                program: header, position: string.Empty, errorCode: string.Empty);
                        }

                        break;

                    // An unknown code, for example 3, is only logged at info level with the
                    // device's IP address; no error-list item is added.
                    default:
                        this.SelectedTriggerModeIndex = 0x00;
                        string message = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_RESET_TRIGGER_MODE");
                        string destination = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                        LogService.Info(destination + " : " + message + " - " + IPAddress);
                        retValue = false;
                        break;
                }
            }
            catch (Exception)
            {
                this.SelectedTriggerModeIndex = 0x00;
                retValue = false;
                return retValue;
            }

            return retValue;
        }
        #endregion

        #region Master Dev & Address
        /// <summary>
        /// Parses device text such as "d100" (upper-cased first) into a device code and an address,
        /// converting the address to the caller's type T. It returns false only when an exception
        /// occurs: a null value, or an address that does not fit T. Unrecognised text leaves dev
        /// and addr as passed and still returns true.
        /// </summary>
        public bool GetMasterDevAndAddress<T>(string value, ref ushort dev, ref T addr)
        {
            bool retVal = true;
            ushort retDev = 0;
            uint retAddr = 0;

            try
            {
                if (this.GetMAddrFwValue(value.ToUpper(), ref retDev, ref retAddr))
                {
                    dev = retDev;
                    // ChangeType throws OverflowException when the parsed address exceeds T's
                    // range, for example 70000 with T = ushort.
                    addr = (T)Convert.ChangeType(retAddr, typeof(T));
                }
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Builds device text as the device prefix followed by the address, so dev 5 with addr 100
        /// gives "D100". An unmapped dev code produces the "N/A" prefix.
        /// </summary>
        private bool SetMasterDevAndAddress<T>(ref string value, ushort dev, T addr)
        {
            T aaddr = (T)Convert.ChangeType(addr, typeof(T));
            value = this.GetMasterDev(dev).ToString() + aaddr.ToString();
            return true;
        }

        /// <summary>
        /// Splits device text into a prefix and a decimal number. Two-letter prefixes are tried
        /// first, so "SM12" gives dev 3 and inst 12 rather than being read as "S" followed by
        /// "M12". Text shorter than two characters, a non-numeric suffix or an unknown prefix
        /// returns false.
        /// </summary>
        private bool GetMAddrFwValue(string str, ref ushort dev, ref uint inst)
        {
            if (str.Length < 2)
            {
                return false;
            }

            string text = str.Substring(0, 2);
            // These three prefixes must be checked before the single-letter ones, because "S" is
            // also a valid one-letter device.
            if (text == "SM" || text == "SR" || text == "HC")
            {
                // uint.TryParse sets inst to 0 on failure. For example, "SM" alone has an empty
                // suffix and is rejected here.
                if (!uint.TryParse(str.Substring(2, str.Length - 2), out inst))
                {
                    return false;
                }
                if (text == "SM")
                {
                    dev = 3;
                }
                else if (text == "SR")
                {
                    dev = 4;
                }
                else if (text == "HC")
                {
                    dev = 13;
                }
            }
            else
            {
                // Single-letter path: "D100" gives dev 5 and inst 100. dev is left untouched if
                // the letter is unknown, but inst has already been parsed by that point.
                text = str.Substring(0, 1);
                if (!uint.TryParse(str.Substring(1, str.Length - 1), out inst))
                {
                    return false;
                }
                if (text == "X")
                {
                    dev = 0;
                }
                else if (text == "Y")
                {
                    dev = 1;
                }
                else if (text == "M")
                {
                    dev = 2;
                }
                else if (text == "D")
                {
                    dev = 5;
                }
                else if (text == "L")
                {
                    dev = 7;
                }
                else if (text == "S")
                {
                    dev = 8;
                }
                else if (text == "T")
                {
                    dev = 9;
                }
                else if (text == "C")
                {
                    dev = 11;
                }
                else if (text == "E")
                {
                    dev = 15;
                }
                else if (text == "W")
                {
                    dev = 17;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Maps a device code to its prefix; this must stay consistent with GetMAddrFwValue and the
        /// string overload. Codes with no case, such as 6, 10, 12, 14 and 16, give "N/A".
        /// </summary>
        public string GetMasterDev(ushort devNum)
        {
            string stringValue = "N/A";

            switch (devNum)
            {
                case 0:
                    stringValue = "X";
                    break;

                case 1:
                    stringValue = "Y";
                    break;

                case 2:
                    stringValue = "M";
                    break;

                case 3:
                    stringValue = "SM";
                    break;

                case 4:
                    stringValue = "SR";
                    break;

                case 5:
                    stringValue = "D";
                    break;

                case 7:
                    stringValue = "L";
                    break;

                case 8:
                    stringValue = "S";
                    break;

                case 9:
                    stringValue = "T";
                    break;

                case 11:
                    stringValue = "C";
                    break;

                case 13:
                    stringValue = "HC";
                    break;

                case 15:
                    stringValue = "E";
                    break;

                case 17:
                    stringValue = "W";
                    break;
            }

            return stringValue;
        }

        /// <summary>
        /// Inverse of the numeric overload, using exact case-sensitive matches. An unknown name
        /// gives 0xFF, which is also the "not found" value of GetSlaveDev(RWAttribute, string).
        /// </summary>
        public ushort GetMasterDev(string dev)
        {
            ushort wordValue = 0xFF;

            switch (dev)
            {
                case "X":
                    wordValue = 0;
                    break;

                case "Y":
                    wordValue = 1;
                    break;

                case "M":
                    wordValue = 2;
                    break;

                case "SM":
                    wordValue = 3;
                    break;

                case "SR":
                    wordValue = 4;
                    break;

                case "D":
                    wordValue = 5;
                    break;

                case "L":
                    wordValue = 7;
                    break;

                case "S":
                    wordValue = 8;
                    break;

                case "T":
                    wordValue = 9;
                    break;

                case "C":
                    wordValue = 11;
                    break;

                case "HC":
                    wordValue = 13;
                    break;

                case "E":
                    wordValue = 15;
                    break;

                case "W":
                    wordValue = 17;
                    break;
            }

            return wordValue;
        }
        #endregion

        /// <summary>
        /// Looks up the slave device name for a code in the table the EDS provides for the selected
        /// connection. The read attribute picks the read or write table, and an absent code gives
        /// "N/A".
        /// </summary>
        public string GetSlaveDev(RWAttribute rw, ushort dev)
        {
            ConnectionEds connectionEds = new ConnectionEds();
            string connectionMode = this.ConnKeyDictionary.FirstOrDefault(conn => conn.Value == this.SelectedConnectionMode.CurConnectionMode).Key;

            Dictionary<ushort, string> dic = null;

            if (rw == RWAttribute.Read)
            {
                connectionEds.GetConfigData_SlaveDevTypeAndValue(this.SlaveEdsName, connectionMode, read: true, devTypeAndValue: ref dic);
            }
            else
            {
                connectionEds.GetConfigData_SlaveDevTypeAndValue(this.SlaveEdsName, connectionMode, read: false, devTypeAndValue: ref dic);
            }

            if (dic.ContainsKey(dev))
            {
                return dic[dev];
            }
            else
            {
                return "N/A";
            }
        }

        /// <summary>
        /// Finds the slave device code by substring, not equality: the first table entry whose name
        /// contains devName wins. A short name can therefore match a longer one, in the
        /// dictionary's enumeration order. 0xFF means no match.
        /// </summary>
        public ushort GetSlaveDev(RWAttribute rw, string devName)
        {
            #region member variable

            ConnectionEds connectionEds = new ConnectionEds();
            string connectionMode = this.ConnKeyDictionary.FirstOrDefault(conn => conn.Value == this.SelectedConnectionMode.CurConnectionMode).Key;
            Dictionary<ushort, string> dic = null;

            #endregion

            if (rw == RWAttribute.Read)
            {
                connectionEds.GetConfigData_SlaveDevTypeAndValue(edsName: this.SlaveEdsName, connectionKey: connectionMode, read: true, devTypeAndValue: ref dic);
            }
            else
            {
                connectionEds.GetConfigData_SlaveDevTypeAndValue(edsName: this.SlaveEdsName, connectionKey: connectionMode, read: false, devTypeAndValue: ref dic);
            }

            if (dic.Any(item => item.Value.Contains(devName)))
            {
                return dic.First(item => item.Value.Contains(devName)).Key;
            }
            else
            {
                return 0xFF;
            }
        }

        /// <summary>
        /// Returns the configured RTU index for RTU connections and 0xFFFF for all other
        /// connections.
        /// </summary>
        private ushort GetRTU_Index()
        {
            ushort index = 0x00;

            if (IsRTUConn)
            {
                index = Convert.ToUInt16(this.RTUIndex);
            }
            else
            {
                index = 0xFFFF;
            }

            return index;
        }

        /// <summary>
        /// Encodes the selected electronic keying as 0 for disabled, 1 for compatible and 2 for
        /// exact match. A value outside these cases also gives 0. An out-of-range selected index
        /// throws from the list indexer.
        /// </summary>
        private ushort GetElectronicKey()
        {
            ushort retValue = 0x00;

            switch (this.ElectronicKeyingList[SelectedElectronicKeyingIndex].Value)
            {
                case ElectronicKeying.DISABLE_KEYING:
                    retValue = 0x00;
                    break;

                case ElectronicKeying.COMPATIABLE_KEYING:
                    retValue = 0x01;
                    break;

                case ElectronicKeying.EXACT_MATCH:
                    retValue = 0x02;
                    break;
            }

            return retValue;
        }
        #endregion
    }
}
