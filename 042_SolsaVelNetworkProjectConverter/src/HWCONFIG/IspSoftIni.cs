/*
 * Reads and writes a project's hardware-configuration INI file, moving the PRJ_DATA, COM_MAN,
 * HW_CFG, SLOTnn and HW_USED_DEVICE sections to and from an IspSoftIniInfo object. Load and Save
 * are the public entry points. Each picks an AS or AH variant from the CPU value: Load uses the
 * display-name prefix of the matching ModuleMachineCode, and Save uses the device type that
 * DiaReader reports. Both variants share the same slot-section naming scheme, in which rack 1
 * sections are shifted by one against SID, and they share the GetHwUsedDevice and
 * WriteStringIfValueIsNotNull helpers. The savers remove HW_CFG, the slot sections and
 * HW_USED_DEVICE before writing them again, so only what the object currently holds ends up in
 * those sections. The loaders and savers catch their own exceptions and return them as MyResult
 * failures.
 */
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace SolsaVel.Network.ProjectConverter.HWCONFIG
{
    /// <summary>
    /// Has only static members, and each works on an Ini instance passed in or created per call, so
    /// no state carries over between calls.
    /// </summary>
    public sealed class IspSoftIni
    {
        #region AH IspSoft INI files loader and Saver
        /// <summary>
        /// Builds an IspSoftIniInfo from an already loaded AH-family INI. Missing keys fall back to
        /// the defaults given in each read. Every SLOTnn section becomes one HwSlotInfo. Any
        /// exception thrown while reading produces a failure result, and the partly filled object
        /// is discarded.
        /// </summary>
        private static MyResult<IspSoftIniInfo> LoadIni_Ah(Ini ini)
        {
            var hwInfo = new IspSoftIniInfo();

            try
            {
                // When PRJ_DATA lacks a key, the third argument is used: LANG becomes "ENG",
                // DEVICE_TYPE becomes 1, and the COM_MAN target reads give port 502 and station 1.
                hwInfo.Language = ini.ReadString("PRJ_DATA", "LANG", "ENG");
                hwInfo.CPU = ini.ReadString("PRJ_DATA", "CPU", string.Empty);
                hwInfo.DeviceLabel = ini.ReadString("PRJ_DATA", "DEVICE_LABEL", string.Empty);
                hwInfo.DeviceType = ini.ReadInteger("PRJ_DATA", "DEVICE_TYPE", 1);
                hwInfo.SyncId = ini.ReadString("PRJ_DATA", "SYNCH_ID", "0");
                // Only the bare file name is kept, so a PRI_PATH of "dir\main.ext" is stored as
                // "main". A missing key yields an empty string.
                hwInfo.PriPath = Path.GetFileNameWithoutExtension(ini.ReadString("PRJ_DATA", "PRI_PATH", string.Empty));
                hwInfo.MonitorRadix = ini.ReadInteger("PRJ_DATA", "MONITOR_RADIX", 0);
                hwInfo.DriverId = ini.ReadInteger("COM_MAN", "DRIVER_ID", 0);
                hwInfo.DriverName = ini.ReadString("COM_MAN", "DRIVER_NAME", string.Empty);
                hwInfo.LocalIp = ini.ReadString("COM_MAN", "LOCAL_IP", string.Empty);
                hwInfo.TargetIp = ini.ReadString("COM_MAN", "TARGET_IP", "192.168.1.1");
                hwInfo.TargetPort = ini.ReadInteger("COM_MAN", "TARGET_PORT", 502);
                hwInfo.TargetStation = ini.ReadInteger("COM_MAN", "TARGET_STATION", 1);
                hwInfo.IsNnu = ini.ReadInteger("COM_MAN", "IS_NNU", 0);
                hwInfo.ComNumber = ini.ReadInteger("COM_MAN", "COM_NUM", 1);
                hwInfo.ConnectInterface = ini.ReadInteger("COM_MAN", "CON_INTERFACE", 0);
                hwInfo.FirstStationSyncId = ini.ReadString("COM_MAN", "FIRST_STATION", "0");
                hwInfo.EthCardName = ini.ReadString("COM_MAN", "ETH_CARD_NAME", string.Empty);
                hwInfo.EthCardMacAddress = ini.ReadString("COM_MAN", "ETH_CARD_MAC_ADDR", "0");

                // The order of the returned names sets the order of SlotInfoList, because entries
                // are appended as the matching sections are met.
                var sectionNames = ini.GetAllSectionNames();

                foreach (var item in sectionNames)
                {
                    // The anchored pattern accepts exactly two digits after SLOT. SLOT05 and
                    // SLOT23 are read; SLOT5 and SLOT123 are silently skipped.
                    if(Regex.Match(item, @"^SLOT[0-9]{2}$").Success)
                    {
                        // The raw text is kept for the exact, case-sensitive string checks below.
                        // A value written as "0X2000401" or with leading zeros would not match
                        // those literals.
                        var moduleId = ini.ReadString(item, "MODULE_ID", string.Empty);
                        var hwSlotinfo = new HwSlotInfo();

                        // The regex guarantees that characters 4 and 5 are digits, so both parses
                        // succeed. The first digit is the rack and the second is the slot.
                        var rackId = ushort.Parse(item.Substring(4, 1));
                        var slotId = ushort.Parse(item.Substring(5, 1));

                        // Rack 1 slots move up by one so that SID 0 stays reserved for the SLOT00
                        // entry. SLOT00 gives BID 1 SID 0, SLOT10 gives BID 1 SID 1, and SLOT13
                        // gives BID 1 SID 4. Any other section keeps its digits, so SLOT23 gives
                        // BID 2 SID 3 and SLOT05 gives BID 0 SID 5.
                        if (rackId == 0 && slotId == 0)
                        {
                            hwSlotinfo.BID = 1;
                            hwSlotinfo.SID = 0;
                        }
                        else if(rackId == 1)
                        {
                            hwSlotinfo.BID = 1;
                            hwSlotinfo.SID = (ushort)(slotId + 1);
                        }
                        else
                        {
                            hwSlotinfo.BID = rackId;
                            hwSlotinfo.SID = slotId;
                        }

                        // Besides the text copy above, MODULE_ID is also read through ReadInteger
                        // into the numeric field that the savers later format back into a hex
                        // string.
                        hwSlotinfo.ModuleId = ini.ReadInteger(item, "MODULE_ID", 0);
                        hwSlotinfo.SynchId = ini.ReadInteger(item, "SYNCH_ID", 0);

                        // The BID 1 SID 0 entry, which comes only from SLOT00, receives the
                        // station, network, protocol, retry, timeout and AS_FCOPM settings. The
                        // module-specific branches below are then skipped for it.
                        if (hwSlotinfo.BID == 1 && hwSlotinfo.SID == 0)
                        {
                            hwSlotinfo.StationAddress1 = ini.ReadString(item, "STATION_ADDR1", "0");
                            hwSlotinfo.StationAddress2 = ini.ReadString(item, "STATION_ADDR2", "0");
                            hwSlotinfo.Ip1 = ini.ReadString(item, "IP1", string.Empty);
                            hwSlotinfo.Ip2 = ini.ReadString(item, "IP2", string.Empty);
                            hwSlotinfo.Mask1 = ini.ReadString(item, "MASK1", string.Empty);
                            hwSlotinfo.Mask2 = ini.ReadString(item, "MASK2", string.Empty);
                            hwSlotinfo.Dhcp1 = ini.ReadString(item, "DHCP1", "0");
                            hwSlotinfo.Dhcp2 = ini.ReadString(item, "DHCP2", "0");
                            hwSlotinfo.Protocol1 = ini.ReadString(item, "PROTOCOL1", "0");
                            hwSlotinfo.Protocol2 = ini.ReadString(item, "PROTOCOL2", "0");
                            hwSlotinfo.DelayTimeToReplay1 = ini.ReadString(item, "DelayTimeToReply1", "0");
                            hwSlotinfo.DelayTimeToReplay2 = ini.ReadString(item, "DelayTimeToReply2", "0");
                            hwSlotinfo.RetryTimes1 = ini.ReadString(item, "RETRY_TIMES1", "0");
                            hwSlotinfo.RetryTimes2 = ini.ReadString(item, "RETRY_TIMES2", "0");
                            hwSlotinfo.Timeout1 = ini.ReadString(item, "TIMEOUT1", "0");
                            hwSlotinfo.Timeout2 = ini.ReadString(item, "TIMEOUT2", "0");
                            hwSlotinfo.AsFCopmStation = ini.ReadString(item, "AS_FCOPM_STATION", "0");
                            hwSlotinfo.AsFCopmRate = ini.ReadString(item, "AS_FCOPM_RATE", "0");
                        }
                        else if(hwSlotinfo.BID == 1 && moduleId.Equals("0x2000401"))
                        {
                            // This branch is reached only for rack-1 sections other than SLOT00,
                            // because the SID 0 case is handled first. Sections on other racks get
                            // only MODULE_ID and SYNCH_ID, whatever their module.
                            hwSlotinfo.CardType1 = ini.ReadInteger(item, "CARD_TYPE1", 0);
                            hwSlotinfo.CardType2 = ini.ReadInteger(item, "CARD_TYPE2", 0);
                            hwSlotinfo.Protocol1 = ini.ReadString(item, "PROTOCOL1", "0");
                            hwSlotinfo.Protocol2 = ini.ReadString(item, "PROTOCOL2", "0");
                            hwSlotinfo.StationAddress1 = ini.ReadString(item, "STATION_ADDR1", "0");
                            hwSlotinfo.StationAddress2 = ini.ReadString(item, "STATION_ADDR2", "0");
                            hwSlotinfo.BaudRate1 = ini.ReadInteger(item, "BAUD_RATE1", 0);
                            hwSlotinfo.BaudRate2 = ini.ReadInteger(item, "BAUD_RATE2", 0);
                            hwSlotinfo.Format1 = ini.ReadInteger(item, "FORMAT1", 0);
                            hwSlotinfo.Format2 = ini.ReadInteger(item, "FORMAT2", 0);
                            hwSlotinfo.Ip1 = ini.ReadString(item, "IP1", string.Empty);
                            hwSlotinfo.Ip2 = ini.ReadString(item, "IP2", string.Empty);
                            hwSlotinfo.Mask1 = ini.ReadString(item, "MASK1", string.Empty);
                            hwSlotinfo.Mask2 = ini.ReadString(item, "MASK2", string.Empty);
                            hwSlotinfo.Dhcp1 = ini.ReadString(item, "DHCP1", "0");
                            hwSlotinfo.Dhcp2 = ini.ReadString(item, "DHCP2", "0");
                            hwSlotinfo.CurrentFwVersion = ini.ReadInteger(item, "CURRENT_FW_VERSION", 0);
                            hwSlotinfo.LatestFwVersion = ini.ReadInteger(item, "LASTEST_FW_VERSION", 0);
                            hwSlotinfo.ExtInputAddress1 = ini.ReadInteger(item, "EXT1_INPUT_ADDR", 0);
                            hwSlotinfo.ExtOutputAddress1 = ini.ReadInteger(item, "EXT1_OUTPUT_ADDR", 0);
                            hwSlotinfo.ExtInputAddress2 = ini.ReadInteger(item, "EXT2_INPUT_ADDR", 0);
                            hwSlotinfo.ExtOutputAddress2 = ini.ReadInteger(item, "EXT2_OUTPUT_ADDR", 0);
                        }
                        else if (hwSlotinfo.BID == 1 && moduleId.Equals("0x2000402"))
                        {
                            // Reads the four input/output address and count values. They are
                            // written back under the same key names by SaveIni_As.
                            hwSlotinfo.InputAddr = ini.ReadInteger(item, "InputAddr", 0);
                            hwSlotinfo.InputCount = ini.ReadInteger(item, "InputCount", 0);
                            hwSlotinfo.OutputAddr = ini.ReadInteger(item, "OutputAddr", 0);
                            hwSlotinfo.OutputCount = ini.ReadInteger(item, "OutputCount", 0);
                        }

                        // An entry is added for every matching section, including those whose
                        // module matched no branch. Those entries carry only BID, SID, ModuleId
                        // and SynchId.
                        hwInfo.SlotInfoList.Add(hwSlotinfo);
                    }
                }

                // This is an exact, case-sensitive match on the section name. When HW_USED_DEVICE
                // is absent, HardwareDevice keeps whatever IspSoftIniInfo's constructor gave it.
                if(sectionNames.Contains("HW_USED_DEVICE"))
                {
                    var usedDevices = GetHwUsedDevice(ini);

                    if(usedDevices != null)
                    {
                        hwInfo.HardwareDevice = usedDevices;
                    }
                }

            }
            catch (Exception)
            {
                // The message includes the INI path so the caller can report which file failed.
                return MyResult<IspSoftIniInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
            }

            return MyResult<IspSoftIniInfo>.OK(hwInfo);
        }

        /// <summary>
        /// Writes an IspSoftIniInfo into the Ini for an AH-family CPU and saves it to disk. Each
        /// rewritten section is removed first, so stale slots or devices from an earlier save do
        /// not survive. Any exception, including one thrown by SaveToFile, becomes a failure result
        /// naming the file.
        /// </summary>
        private static MyResult<bool> SaveIni_Ah(IspSoftIniInfo hwIniInfo, Ini ini)
        {
            try
            {
                // Only when PRJ_DATA has no CPU key yet are CPU and then LANG written here. The
                // unconditional writes just below then set the same two values again.
                if (!ini.HasKeyUnderSection("PRJ_DATA", "CPU")) 
                {
                    ini.WriteString("PRJ_DATA", "CPU", hwIniInfo.CPU);
                    ini.WriteString("PRJ_DATA", "LANG", hwIniInfo.Language);
                }

                ini.WriteString("PRJ_DATA", "LANG", hwIniInfo.Language);
                ini.WriteString("PRJ_DATA", "CPU", hwIniInfo.CPU);
                ini.WriteString("PRJ_DATA", "DEVICE_LABEL", hwIniInfo.DeviceLabel);
                ini.WriteInteger("PRJ_DATA", "MONITOR_RADIX", hwIniInfo.MonitorRadix);
                ini.WriteInteger("PRJ_DATA", "DEVICE_TYPE", hwIniInfo.DeviceType);

                ini.WriteInteger("COM_MAN", "DRIVER_ID", hwIniInfo.DriverId);
                ini.WriteString("COM_MAN", "DRIVER_NAME", hwIniInfo.DriverName);
                ini.WriteString("COM_MAN", "LOCAL_IP", hwIniInfo.LocalIp);
                ini.WriteString("COM_MAN", "TARGET_IP", hwIniInfo.TargetIp);
                ini.WriteInteger("COM_MAN", "TARGET_PORT", hwIniInfo.TargetPort);
                ini.WriteInteger("COM_MAN", "TARGET_STATION", hwIniInfo.TargetStation);
                // Stored through WriteString as the decimal text of the integer, whereas the
                // neighbouring integer keys use WriteInteger.
                ini.WriteString("COM_MAN", "IS_NNU", hwIniInfo.IsNnu.ToString());
                ini.WriteInteger("COM_MAN", "COM_NUM", hwIniInfo.ComNumber);
                ini.WriteInteger("COM_MAN", "CON_INTERFACE", hwIniInfo.ConnectInterface);
                ini.WriteString("COM_MAN", "FIRST_STATION", hwIniInfo.FirstStationSyncId);
                ini.WriteString("COM_MAN", "ETH_CARD_NAME", hwIniInfo.EthCardName);
                ini.WriteString("COM_MAN", "ETH_CARD_MAC_ADDR", hwIniInfo.EthCardMacAddress);

                // HW_CFG is cleared and rebuilt from RackIdList, numbered from 1. A list of two
                // racks produces RACK_ID1 and RACK_ID2, and an empty list leaves only
                // IS_REDUNDANT_MODE.
                ini.RemoveSection("HW_CFG");

                int index = 1;

                foreach (var item in hwIniInfo.RackIdList)
                {
                    ini.WriteString("HW_CFG", "RACK_ID" + index.ToString(), item);
                    index++;
                }

                ini.WriteString("HW_CFG", "IS_REDUNDANT_MODE", hwIniInfo.IsRedundantMode);

                // This pattern is not anchored, so it removes every section whose name contains
                // SLOT followed by digits. That includes names such as SLOT123, which the loader
                // ignores.
                ini.RemoveSections(s => Regex.IsMatch(s, @"SLOT\d+"));

                foreach (var item in hwIniInfo.SlotInfoList)
                {
                    // This is the reverse of the loader's mapping. BID 1 SID 0 becomes SLOT00, and
                    // BID 1 SID 4 becomes "1" + 3, giving SLOT13, which loads back as SID 4.
                    var slotStr = "SLOT";

                    if (item.BID == 1)
                    {
                        if (item.SID == 0)
                        {
                            slotStr += "00";
                        }
                        else if(item.SID > 0)
                        {
                            slotStr += ("1" + (item.SID - 1));
                        }
                    }
                    else
                    {
                        // For the other racks, the section name is the BID digits followed by the
                        // SID digits. BID 2, SID 3 gives SLOT23, which the loader reads back as
                        // BID 2, SID 3.
                        slotStr += item.BID.ToString() + item.SID.ToString();
                    }

                    // Formats the number as uppercase hex with a lowercase "0x", so 255 becomes
                    // "0xFF". The branch tests below compare against this exact casing.
                    var moduleId = "0x" + item.ModuleId.ToString("X");

                    ini.WriteString(slotStr, "MODULE_ID", moduleId);
                    ini.WriteInteger(slotStr, "SYNCH_ID", item.SynchId);

                    // The same key set as the loader's SLOT00 branch, minus the delay and AS_FCOPM
                    // keys. A null property leaves its key out of the freshly created section.
                    if (item.BID == 1 && item.SID == 0)
                    {
                        WriteStringIfValueIsNotNull(ini, slotStr, "STATION_ADDR1", item.StationAddress1);
                        WriteStringIfValueIsNotNull(ini, slotStr, "STATION_ADDR2", item.StationAddress2);
                        WriteStringIfValueIsNotNull(ini, slotStr, "IP1", item.Ip1);
                        WriteStringIfValueIsNotNull(ini, slotStr, "IP2", item.Ip2);
                        WriteStringIfValueIsNotNull(ini, slotStr, "MASK1", item.Mask1);
                        WriteStringIfValueIsNotNull(ini, slotStr, "MASK2", item.Mask2);
                        WriteStringIfValueIsNotNull(ini, slotStr, "DHCP1", item.Dhcp1);
                        WriteStringIfValueIsNotNull(ini, slotStr, "DHCP2", item.Dhcp2);
                        WriteStringIfValueIsNotNull(ini, slotStr, "RETRY_TIMES1", item.RetryTimes1);
                        WriteStringIfValueIsNotNull(ini, slotStr, "RETRY_TIMES2", item.RetryTimes2);
                        WriteStringIfValueIsNotNull(ini, slotStr, "TIMEOUT1", item.Timeout1);
                        WriteStringIfValueIsNotNull(ini, slotStr, "TIMEOUT2", item.Timeout2);
                        WriteStringIfValueIsNotNull(ini, slotStr, "PROTOCOL1", item.Protocol1);
                        WriteStringIfValueIsNotNull(ini, slotStr, "PROTOCOL2", item.Protocol2);
                    }
                    else
                    {
                        // Applies to every slot except BID 1 SID 0, whatever its rack. The label
                        // key is omitted when DeviceLabelModule is null.
                        WriteStringIfValueIsNotNull(ini, slotStr, "DEVICE_LABEL", item.DeviceLabelModule);

                        // Because moduleId is built from the integer above, these literals match
                        // only the uppercase-hex form of each ID.
                        if (moduleId.Equals("0x5881"))
                        {
                            WriteStringIfValueIsNotNull(ini, slotStr, "MODE", item.MODE);
                            WriteStringIfValueIsNotNull(ini, slotStr, "DHCP1", item.Dhcp1);
                            WriteStringIfValueIsNotNull(ini, slotStr, "IP1", item.Ip1);
                            WriteStringIfValueIsNotNull(ini, slotStr, "MASK1", item.Mask1);
                            WriteStringIfValueIsNotNull(ini, slotStr, "DHCP2", item.Dhcp2);
                            WriteStringIfValueIsNotNull(ini, slotStr, "IP2", item.Ip2);
                            WriteStringIfValueIsNotNull(ini, slotStr, "MASK2", item.Mask2);
                            WriteStringIfValueIsNotNull(ini, slotStr, "STATION_ADDR1", item.StationAddress1);
                            WriteStringIfValueIsNotNull(ini, slotStr, "STATION_ADDR2", item.StationAddress2);
                            // ToString on these numeric fields never returns null, so these three
                            // keys are written every time this branch runs.
                            WriteStringIfValueIsNotNull(ini, slotStr, "FWVER", item.FwVersion.ToString());
                            WriteStringIfValueIsNotNull(ini, slotStr, "CURRENT_FW_VERSION", item.CurrentFwVersion.ToString());
                            WriteStringIfValueIsNotNull(ini, slotStr, "LASTEST_FW_VERSION", item.LatestFwVersion.ToString());
                        }
                        else if (moduleId.Equals("0x5841"))
                        {
                            WriteStringIfValueIsNotNull(ini, slotStr, "STATION_ADDR1", item.StationAddress1);
                            WriteStringIfValueIsNotNull(ini, slotStr, "STATION_ADDR2", item.StationAddress2);
                            WriteStringIfValueIsNotNull(ini, slotStr, "PROTOCOL1", item.Protocol1);
                            WriteStringIfValueIsNotNull(ini, slotStr, "PROTOCOL2", item.Protocol2);
                            WriteStringIfValueIsNotNull(ini, slotStr, "IP1", item.Ip1);
                            WriteStringIfValueIsNotNull(ini, slotStr, "IP2", item.Ip2);
                            WriteStringIfValueIsNotNull(ini, slotStr, "MASK1", item.Mask1);
                            WriteStringIfValueIsNotNull(ini, slotStr, "MASK2", item.Mask2);
                            WriteStringIfValueIsNotNull(ini, slotStr, "DHCP1", item.Dhcp1);
                            WriteStringIfValueIsNotNull(ini, slotStr, "DHCP2", item.Dhcp2);
                            WriteStringIfValueIsNotNull(ini, slotStr, "CURRENT_FW_VERSION", item.CurrentFwVersion.ToString());
                            WriteStringIfValueIsNotNull(ini, slotStr, "LASTEST_FW_VERSION", item.LatestFwVersion.ToString());
                        }
                        else if(moduleId.Equals("0x58C1") || moduleId.Equals("0x5901"))
                        {
                            // These four counters are always written for the two listed modules,
                            // using the decimal text of each integer.
                            WriteStringIfValueIsNotNull(ini, slotStr, "InputAddr", item.InputAddr.ToString());
                            WriteStringIfValueIsNotNull(ini, slotStr, "InputCount", item.InputCount.ToString());
                            WriteStringIfValueIsNotNull(ini, slotStr, "OutputAddr", item.OutputAddr.ToString());
                            WriteStringIfValueIsNotNull(ini, slotStr, "OutputCount", item.OutputCount.ToString());
                        }
                        else if (!moduleId.Equals("0x60C5")
                              && !moduleId.Equals("0x60C4")
                              && !moduleId.Equals("0x60C3"))
                        {
                            // This is the fallback for modules not named above. The three excluded
                            // IDs end up with only MODULE_ID, SYNCH_ID and, if set, DEVICE_LABEL.
                            WriteStringIfValueIsNotNull(ini, slotStr, "PROTOCOL1", item.Protocol1);
                            WriteStringIfValueIsNotNull(ini, slotStr, "PROTOCOL2", item.Protocol2);
                            WriteStringIfValueIsNotNull(ini, slotStr, "CURRENT_FW_VERSION", item.CurrentFwVersion.ToString());
                            WriteStringIfValueIsNotNull(ini, slotStr, "LASTEST_FW_VERSION", item.LatestFwVersion.ToString());
                        }
                    }
                }

                // Removing the section first means an object without HardwareDevice leaves no
                // HW_USED_DEVICE section in the saved file.
                ini.RemoveSection("HW_USED_DEVICE");

                if(hwIniInfo.HardwareDevice != null)
                {
                    // Items at rack 1 slot 0 are dropped, and the rest are numbered again without
                    // gaps. Three items, one of them at rack 1 slot 0, give Count=2 with Item1 and
                    // Item2.
                    var realDevices = hwIniInfo.HardwareDevice.ItemList.Where(x => x.RackNo != 1 || x.SlotNo != 0).ToList();
                    ini.WriteInteger("HW_USED_DEVICE", "Count", realDevices.Count());

                    int num = 1;

                    foreach (var item in realDevices)
                    {
                        var key = "Item" + num.ToString();
                        ini.WriteString("HW_USED_DEVICE", key, item.Value);
                        num++;
                    }
                }

                // Writes the Ini contents to disk. An exception here lands in the catch and is
                // reported as a save failure.
                ini.SaveToFile();
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToSaveFile, ini.IniPath));
            }

            return MyResult<bool>.OK(true);
        }
        #endregion  // AH IspSoft INI files loader and Saver

        /// <summary>
        /// Opens the INI at path and passes it to the AS or AH loader according to the CPU family.
        /// A missing file or a failed parse returns a failure without throwing. A CPU whose display
        /// name starts with neither prefix throws NotImplementedException.
        /// </summary>
        public static MyResult<IspSoftIniInfo> Load(string path)
        {
            if (!File.Exists(path))
            {
                return MyResult<IspSoftIniInfo>.Failure(string.Format(Message.FilePathDoesNotExist, path));
            }

            var ini = new Ini(path);

            // The Ini constructor does not reject unreadable content itself, so this flag is
            // checked before any keys are read.
            if (!ini.IsFileLoaded)
            {
                return MyResult<IspSoftIniInfo>.Failure(Message.FileFail);
            }

            // The family is decided by the display name of the enum value found from the CPU
            // keyword, not by the raw CPU text.
            var deviceName = EnumExtension.GetEnumValueFromPrimaryKeyword<ModuleMachineCode>(ini.ReadString("PRJ_DATA", "CPU", string.Empty)).GetDisplayName();

            // The test uppercases the name first, so "as..." and "AS..." both count as the AS
            // family.
            if (deviceName.ToUpperInvariant().StartsWith("AS"))
            {
                return LoadIni_As(ini);
            }
            else if (deviceName.ToUpperInvariant().StartsWith("AH"))
            {
                return LoadIni_Ah(ini);
            }
            else throw new NotImplementedException("ISP ini 讀到 deviceName 開頭不是 AS 也不是 AH，deviceName = " + deviceName);
        }

        /// <summary>
        /// Makes sure the target directory exists, then calls the AS or AH saver on a new Ini for
        /// path. Only directory creation is wrapped in a try here. The savers catch their own
        /// errors.
        /// </summary>
        public static MyResult<bool> Save(IspSoftIniInfo ispIniInfo, string path)
        {
            try
            {
                // A missing directory is created through CreateAndSetEveryone. Any exception from
                // the path handling or the creation becomes a FailedToCreateFile failure.
                var dirPath = Path.GetDirectoryName(path);

                if (!Directory.Exists(dirPath))
                {
                    dirPath.CreateAndSetEveryone();
                }
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToCreateFile, path));
            }

            var ini = new Ini(path);
            // The family for saving comes from DiaReader's device type. Load, by contrast, uses
            // the enum display-name prefix.
            var onOrOff = DiaReader.GetDeviceType(ispIniInfo.CPU.ToString());
            MyResult<bool> result = null;

            switch (onOrOff)
            {
                case DeviceType.AS:
                    result = SaveIni_As(ispIniInfo, ini);
                    break;
                case DeviceType.AH:
                    result = SaveIni_Ah(ispIniInfo, ini);
                    break;
                default:
                    // Any device type other than AS or AH returns before the file is touched.
                    return MyResult<bool>.Failure(Message.WrongCpuValue);
            }

            // The file is written again after the variant returns, whatever result that variant
            // produced.
            ini.SaveToFile();

            return result;
        }

        /// <summary>
        /// Rebuilds the HW_USED_DEVICE list from its Count key and the Item1..ItemN keys. It
        /// returns a new object whether or not the keys are present.
        /// </summary>
        private static HardwareDevice GetHwUsedDevice(Ini ini)
        {
            var hardwareDevice = new HardwareDevice
            {
                Count = ini.ReadInteger("HW_USED_DEVICE", "Count", 0),
            };

            // Iteration runs from 1 up to Count inclusive. A Count of 0, a negative Count or a
            // missing Count yields an empty ItemList. A missing ItemK key adds an entry whose
            // value is an empty string, so the list length still equals Count.
            for (int i = 1; i <= hardwareDevice.Count; i++)
            {
                var key = "Item" + i.ToString();

                var itemValue = ini.ReadString("HW_USED_DEVICE", key, string.Empty);

                var hardwareDeviceItemObject = new HardwareDeviceItem
                {
                    Value = itemValue,
                };

                hardwareDevice.ItemList.Add(hardwareDeviceItemObject);
            }

            return hardwareDevice;
        }

        #region AS IspSoft INI files loader and Saver
        /// <summary>
        /// Reads the same PRJ_DATA and COM_MAN keys with the same defaults as the AH loader, and
        /// maps SLOTnn sections to BID/SID by the same rules. Any exception returns a failure
        /// naming the file.
        /// </summary>
        private static MyResult<IspSoftIniInfo> LoadIni_As(Ini ini)
        {
            var hwInfo = new IspSoftIniInfo();

            try
            {
                hwInfo.Language = ini.ReadString("PRJ_DATA", "LANG", "ENG");
                hwInfo.CPU = ini.ReadString("PRJ_DATA", "CPU", string.Empty);
                hwInfo.DeviceLabel = ini.ReadString("PRJ_DATA", "DEVICE_LABEL", string.Empty);
                hwInfo.DeviceType = ini.ReadInteger("PRJ_DATA", "DEVICE_TYPE", 1);
                hwInfo.SyncId = ini.ReadString("PRJ_DATA", "SYNCH_ID", "0");
                hwInfo.PriPath = Path.GetFileNameWithoutExtension(ini.ReadString("PRJ_DATA", "PRI_PATH", string.Empty));
                hwInfo.MonitorRadix = ini.ReadInteger("PRJ_DATA", "MONITOR_RADIX", 0);
                hwInfo.DriverId = ini.ReadInteger("COM_MAN", "DRIVER_ID", 0);
                hwInfo.DriverName = ini.ReadString("COM_MAN", "DRIVER_NAME", string.Empty);
                hwInfo.LocalIp = ini.ReadString("COM_MAN", "LOCAL_IP", string.Empty);
                hwInfo.TargetIp = ini.ReadString("COM_MAN", "TARGET_IP", "192.168.1.1");
                hwInfo.TargetPort = ini.ReadInteger("COM_MAN", "TARGET_PORT", 502);
                hwInfo.TargetStation = ini.ReadInteger("COM_MAN", "TARGET_STATION", 1);
                hwInfo.IsNnu = ini.ReadInteger("COM_MAN", "IS_NNU", 0);
                hwInfo.ComNumber = ini.ReadInteger("COM_MAN", "COM_NUM", 1);
                hwInfo.ConnectInterface = ini.ReadInteger("COM_MAN", "CON_INTERFACE", 0);
                hwInfo.FirstStationSyncId = ini.ReadString("COM_MAN", "FIRST_STATION", "0");
                hwInfo.EthCardName = ini.ReadString("COM_MAN", "ETH_CARD_NAME", string.Empty);
                hwInfo.EthCardMacAddress = ini.ReadString("COM_MAN", "ETH_CARD_MAC_ADDR", "0");

                var sectionNames = ini.GetAllSectionNames();

                foreach (var item in sectionNames)
                {
                    // The same anchored two-digit filter is used, so SLOT5 or SLOT123 are ignored
                    // here as well.
                    if (Regex.Match(item, @"^SLOT[0-9]{2}$").Success)
                    {
                        var moduleId = ini.ReadString(item, "MODULE_ID", string.Empty);
                        var hwSlotinfo = new HwSlotInfo();

                        var rackId = ushort.Parse(item.Substring(4, 1));
                        var slotId = ushort.Parse(item.Substring(5, 1));

                        // Uses the same mapping as the AH loader: SLOT00 gives BID 1 SID 0, SLOT1n
                        // gives BID 1 SID n+1, and any other section keeps its rack and slot
                        // digits.
                        if (rackId == 0 && slotId == 0)
                        {
                            hwSlotinfo.BID = 1;
                            hwSlotinfo.SID = 0;
                        }
                        else if (rackId == 1)
                        {
                            hwSlotinfo.BID = 1;
                            hwSlotinfo.SID = (ushort)(slotId + 1);
                        }
                        else
                        {
                            hwSlotinfo.BID = rackId;
                            hwSlotinfo.SID = slotId;
                        }

                        hwSlotinfo.ModuleId = ini.ReadInteger(item, "MODULE_ID", 0);
                        hwSlotinfo.SynchId = ini.ReadInteger(item, "SYNCH_ID", 0);

                        // The AS savers write these same keys back for the SID 0 entry, along with
                        // three extra keys this loader never reads.
                        if (hwSlotinfo.BID == 1 && hwSlotinfo.SID == 0)
                        {
                            hwSlotinfo.StationAddress1 = ini.ReadString(item, "STATION_ADDR1", "0");
                            hwSlotinfo.StationAddress2 = ini.ReadString(item, "STATION_ADDR2", "0");
                            hwSlotinfo.Ip1 = ini.ReadString(item, "IP1", string.Empty);
                            hwSlotinfo.Ip2 = ini.ReadString(item, "IP2", string.Empty);
                            hwSlotinfo.Mask1 = ini.ReadString(item, "MASK1", string.Empty);
                            hwSlotinfo.Mask2 = ini.ReadString(item, "MASK2", string.Empty);
                            hwSlotinfo.Dhcp1 = ini.ReadString(item, "DHCP1", "0");
                            hwSlotinfo.Dhcp2 = ini.ReadString(item, "DHCP2", "0");
                            hwSlotinfo.Protocol1 = ini.ReadString(item, "PROTOCOL1", "0");
                            hwSlotinfo.Protocol2 = ini.ReadString(item, "PROTOCOL2", "0");
                            hwSlotinfo.DelayTimeToReplay1 = ini.ReadString(item, "DelayTimeToReply1", "0");
                            hwSlotinfo.DelayTimeToReplay2 = ini.ReadString(item, "DelayTimeToReply2", "0");
                            hwSlotinfo.RetryTimes1 = ini.ReadString(item, "RETRY_TIMES1", "0");
                            hwSlotinfo.RetryTimes2 = ini.ReadString(item, "RETRY_TIMES2", "0");
                            hwSlotinfo.Timeout1 = ini.ReadString(item, "TIMEOUT1", "0");
                            hwSlotinfo.Timeout2 = ini.ReadString(item, "TIMEOUT2", "0");
                            hwSlotinfo.AsFCopmStation = ini.ReadString(item, "AS_FCOPM_STATION", "0");
                            hwSlotinfo.AsFCopmRate = ini.ReadString(item, "AS_FCOPM_RATE", "0");
                        }
                        else if (hwSlotinfo.BID == 1 && moduleId.Equals("0x2000401"))
                        {
                            hwSlotinfo.CardType1 = ini.ReadInteger(item, "CARD_TYPE1", 0);
                            hwSlotinfo.CardType2 = ini.ReadInteger(item, "CARD_TYPE2", 0);
                            hwSlotinfo.Protocol1 = ini.ReadString(item, "PROTOCOL1", "0");
                            hwSlotinfo.Protocol2 = ini.ReadString(item, "PROTOCOL2", "0");
                            hwSlotinfo.StationAddress1 = ini.ReadString(item, "STATION_ADDR1", "0");
                            hwSlotinfo.StationAddress2 = ini.ReadString(item, "STATION_ADDR2", "0");
                            hwSlotinfo.BaudRate1 = ini.ReadInteger(item, "BAUD_RATE1", 0);
                            hwSlotinfo.BaudRate2 = ini.ReadInteger(item, "BAUD_RATE2", 0);
                            hwSlotinfo.Format1 = ini.ReadInteger(item, "FORMAT1", 0);
                            hwSlotinfo.Format2 = ini.ReadInteger(item, "FORMAT2", 0);
                            hwSlotinfo.Ip1 = ini.ReadString(item, "IP1", string.Empty);
                            hwSlotinfo.Ip2 = ini.ReadString(item, "IP2", string.Empty);
                            hwSlotinfo.Mask1 = ini.ReadString(item, "MASK1", string.Empty);
                            hwSlotinfo.Mask2 = ini.ReadString(item, "MASK2", string.Empty);
                            hwSlotinfo.Dhcp1 = ini.ReadString(item, "DHCP1", "0");
                            hwSlotinfo.Dhcp2 = ini.ReadString(item, "DHCP2", "0");
                            hwSlotinfo.CurrentFwVersion = ini.ReadInteger(item, "CURRENT_FW_VERSION", 0);
                            hwSlotinfo.LatestFwVersion = ini.ReadInteger(item, "LASTEST_FW_VERSION", 0);
                            hwSlotinfo.ExtInputAddress1 = ini.ReadInteger(item, "EXT1_INPUT_ADDR", 0);
                            hwSlotinfo.ExtOutputAddress1 = ini.ReadInteger(item, "EXT1_OUTPUT_ADDR", 0);
                            hwSlotinfo.ExtInputAddress2 = ini.ReadInteger(item, "EXT2_INPUT_ADDR", 0);
                            hwSlotinfo.ExtOutputAddress2 = ini.ReadInteger(item, "EXT2_OUTPUT_ADDR", 0);
                        }
                        else if (hwSlotinfo.BID == 1 && moduleId.Equals("0x2000402"))
                        {
                            hwSlotinfo.InputAddr = ini.ReadInteger(item, "InputAddr", 0);
                            hwSlotinfo.InputCount = ini.ReadInteger(item, "InputCount", 0);
                            hwSlotinfo.OutputAddr = ini.ReadInteger(item, "OutputAddr", 0);
                            hwSlotinfo.OutputCount = ini.ReadInteger(item, "OutputCount", 0);
                        }

                        // Slots on racks other than 1, and rack-1 modules that match no branch,
                        // keep only their IDs.
                        hwInfo.SlotInfoList.Add(hwSlotinfo);
                    }
                }

                if (sectionNames.Contains("HW_USED_DEVICE"))
                {
                    var usedDevices = GetHwUsedDevice(ini);

                    if (usedDevices != null)
                    {
                        hwInfo.HardwareDevice = usedDevices;
                    }
                }

            }
            catch (Exception)
            {
                return MyResult<IspSoftIniInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
            }

            return MyResult<IspSoftIniInfo>.OK(hwInfo);
        }

        /// <summary>
        /// Writes an IspSoftIniInfo for an AS-family CPU and saves it to disk. Unlike the AH path,
        /// it writes neither IS_NNU nor FIRST_STATION, and it has no conditional first write of
        /// CPU. It does add the EIP RTU start addresses and further SLOT00 keys. Any exception
        /// becomes a failure result.
        /// </summary>
        private static MyResult<bool> SaveIni_As(IspSoftIniInfo hwIniInfo, Ini ini)
        {
            try
            {
                ini.WriteString("PRJ_DATA", "LANG", hwIniInfo.Language);
                ini.WriteString("PRJ_DATA", "CPU", hwIniInfo.CPU);
                ini.WriteString("PRJ_DATA", "DEVICE_LABEL", hwIniInfo.DeviceLabel);
                ini.WriteInteger("PRJ_DATA", "MONITOR_RADIX", hwIniInfo.MonitorRadix);
                ini.WriteInteger("PRJ_DATA", "DEVICE_TYPE", hwIniInfo.DeviceType);

                ini.WriteInteger("COM_MAN", "DRIVER_ID", hwIniInfo.DriverId);
                ini.WriteString("COM_MAN", "DRIVER_NAME", hwIniInfo.DriverName);
                ini.WriteString("COM_MAN", "LOCAL_IP", hwIniInfo.LocalIp);
                ini.WriteString("COM_MAN", "TARGET_IP", hwIniInfo.TargetIp);
                ini.WriteInteger("COM_MAN", "TARGET_PORT", hwIniInfo.TargetPort);
                ini.WriteInteger("COM_MAN", "TARGET_STATION", hwIniInfo.TargetStation);
                ini.WriteInteger("COM_MAN", "COM_NUM", hwIniInfo.ComNumber);
                ini.WriteInteger("COM_MAN", "CON_INTERFACE", hwIniInfo.ConnectInterface);
                ini.WriteString("COM_MAN", "ETH_CARD_NAME", hwIniInfo.EthCardName);
                ini.WriteString("COM_MAN", "ETH_CARD_MAC_ADDR", hwIniInfo.EthCardMacAddress);

                // HW_CFG is rebuilt from RackIdList, with keys numbered from 1, before the
                // optional EIP entries are added to it.
                ini.RemoveSection("HW_CFG");

                int index = 1;

                foreach (var item in hwIniInfo.RackIdList)
                {
                    ini.WriteString("HW_CFG", "RACK_ID" + index.ToString(), item);
                    index++;
                }

                // All three start-address keys are written together, and only when the X address
                // is non-blank. Y and D are never written without X.
                if(!string.IsNullOrWhiteSpace(hwIniInfo.EipRtuStartAddressX))
                {
                    ini.WriteString("HW_CFG", "AS_EIP_RTU_START_ADDRESS_X", hwIniInfo.EipRtuStartAddressX);
                    ini.WriteString("HW_CFG", "AS_EIP_RTU_START_ADDRESS_Y", hwIniInfo.EipRtuStartAddressY);
                    ini.WriteString("HW_CFG", "AS_EIP_RTU_START_ADDRESS_D", hwIniInfo.EipRtuStartAddressD);
                }

                // The pattern is unanchored, as in the AH saver, so any section whose name
                // contains SLOT and digits is cleared.
                ini.RemoveSections(s => Regex.IsMatch(s, @"SLOT\d+"));

                foreach (var item in hwIniInfo.SlotInfoList)
                {
                    var slotStr = "SLOT";

                    if (item.BID == 1)
                    {
                        if (item.SID == 0)
                        {
                            slotStr += "00";
                        }
                        else if (item.SID > 0)
                        {
                            // BID 1 SID 1 becomes SLOT10 and BID 1 SID 4 becomes SLOT13, matching
                            // the loader's rack-1 offset.
                            slotStr += ("1" + (item.SID - 1));
                        }
                    }
                    else
                    {
                        slotStr += item.BID.ToString() + item.SID.ToString();
                    }

                    // Uppercase hex with a "0x" prefix, so the rack-1 module checks below compare
                    // against "0x2000401" and "0x2000402" exactly.
                    var moduleId = "0x" + item.ModuleId.ToString("X");

                    ini.WriteString(slotStr, "MODULE_ID", moduleId);
                    ini.WriteInteger(slotStr, "SYNCH_ID", item.SynchId);

                    // On top of the AH SLOT00 keys, this also writes the delay, AS_FCOPM and
                    // CANopen/motion settings. Null values are skipped by the helper.
                    if (item.BID == 1 && item.SID == 0)
                    {
                        WriteStringIfValueIsNotNull(ini, slotStr, "STATION_ADDR1", item.StationAddress1);
                        WriteStringIfValueIsNotNull(ini, slotStr, "STATION_ADDR2", item.StationAddress2);
                        WriteStringIfValueIsNotNull(ini, slotStr, "IP1", item.Ip1);
                        WriteStringIfValueIsNotNull(ini, slotStr, "IP2", item.Ip2);
                        WriteStringIfValueIsNotNull(ini, slotStr, "MASK1", item.Mask1);
                        WriteStringIfValueIsNotNull(ini, slotStr, "MASK2", item.Mask2);
                        WriteStringIfValueIsNotNull(ini, slotStr, "DHCP1", item.Dhcp1);
                        WriteStringIfValueIsNotNull(ini, slotStr, "DHCP2", item.Dhcp2);
                        WriteStringIfValueIsNotNull(ini, slotStr, "PROTOCOL1", item.Protocol1);
                        WriteStringIfValueIsNotNull(ini, slotStr, "PROTOCOL2", item.Protocol2);
                        WriteStringIfValueIsNotNull(ini, slotStr, "RETRY_TIMES1", item.RetryTimes1);
                        WriteStringIfValueIsNotNull(ini, slotStr, "RETRY_TIMES2", item.RetryTimes2);
                        WriteStringIfValueIsNotNull(ini, slotStr, "DelayTimeToReply1", item.DelayTimeToReplay1);
                        WriteStringIfValueIsNotNull(ini, slotStr, "DelayTimeToReply2", item.DelayTimeToReplay2);
                        WriteStringIfValueIsNotNull(ini, slotStr, "TIMEOUT1", item.Timeout1);
                        WriteStringIfValueIsNotNull(ini, slotStr, "TIMEOUT2", item.Timeout2);
                        WriteStringIfValueIsNotNull(ini, slotStr, "AS_FCOPM_STATION", item.AsFCopmStation);
                        WriteStringIfValueIsNotNull(ini, slotStr, "AS_FCOPM_RATE", item.AsFCopmRate);
                        WriteStringIfValueIsNotNull(ini, slotStr, "CANopen_Baud_Rate", item.CanopenBaudRate);
                        WriteStringIfValueIsNotNull(ini, slotStr, "Motion_Baud_Rate", item.MotionBaudRate);
                        WriteStringIfValueIsNotNull(ini, slotStr, "CANOpen_Station", item.CanopenStation);
                    }
                    else if (item.BID == 1 && moduleId.Equals("0x2000401"))
                    {
                        // These writes bypass the null-skipping helper, so every key in this block
                        // is written for a matching module.
                        ini.WriteInteger(slotStr, "CARD_TYPE1", item.CardType1);
                        ini.WriteString(slotStr, "PROTOCOL1", item.Protocol1);
                        ini.WriteString(slotStr, "STATION_ADDR1", item.StationAddress1);
                        ini.WriteInteger(slotStr, "BAUD_RATE1", item.BaudRate1);
                        ini.WriteInteger(slotStr, "FORMAT1", item.Format1);
                        ini.WriteInteger(slotStr, "CARD_TYPE2", item.CardType2);
                        ini.WriteString(slotStr, "PROTOCOL2", item.Protocol2);
                        ini.WriteString(slotStr, "STATION_ADDR2", item.StationAddress2);
                        ini.WriteInteger(slotStr, "BAUD_RATE2", item.BaudRate2);
                        ini.WriteInteger(slotStr, "FORMAT2", item.Format2);
                        ini.WriteString(slotStr, "DHCP1", item.Dhcp1);
                        ini.WriteString(slotStr, "IP1", item.Ip1);
                        ini.WriteString(slotStr, "MASK1", item.Mask1);
                        ini.WriteString(slotStr, "DHCP2", item.Dhcp2);
                        ini.WriteString(slotStr, "IP2", item.Ip2);
                        ini.WriteString(slotStr, "MASK2", item.Mask2);
                        ini.WriteInteger(slotStr, "CURRENT_FW_VERSION", item.CurrentFwVersion);
                        ini.WriteInteger(slotStr, "LASTEST_FW_VERSION", item.LatestFwVersion);

                        // The four extension addresses are written only for modules marked as
                        // supporting a function card. The loader reads them with a default of 0
                        // when they are absent.
                        if(item.IsSupportFunctionCard)
                        {
                            ini.WriteInteger(slotStr, "EXT1_INPUT_ADDR", item.ExtInputAddress1);
                            ini.WriteInteger(slotStr, "EXT1_OUTPUT_ADDR", item.ExtOutputAddress1);
                            ini.WriteInteger(slotStr, "EXT2_INPUT_ADDR", item.ExtInputAddress2);
                            ini.WriteInteger(slotStr, "EXT2_OUTPUT_ADDR", item.ExtOutputAddress2);
                        }
                    }
                    else if (item.BID == 1 && moduleId.Equals("0x2000402"))
                    {
                        // These counters are stored as integers under the same keys the loader
                        // reads.
                        ini.WriteInteger(slotStr, "InputAddr", item.InputAddr);
                        ini.WriteInteger(slotStr, "InputCount", item.InputCount);
                        ini.WriteInteger(slotStr, "OutputAddr", item.OutputAddr);
                        ini.WriteInteger(slotStr, "OutputCount", item.OutputCount);
                    }
                }

                // Removing the section first means that with no HardwareDevice the saved file has
                // no HW_USED_DEVICE section.
                ini.RemoveSection("HW_USED_DEVICE");

                if (hwIniInfo.HardwareDevice != null)
                {
                    // Count is written as stored, and ItemList is indexed from 0 for keys
                    // Item1..ItemCount. ItemList must hold at least Count entries, or the indexer
                    // throws and the catch turns that into a save failure. Unlike the AH saver, no
                    // items are filtered out.
                    ini.WriteInteger("HW_USED_DEVICE", "Count", hwIniInfo.HardwareDevice.Count);

                    for (int i = 1; i <= hwIniInfo.HardwareDevice.Count; i++)
                    {
                        var key = "Item" + i.ToString();
                        ini.WriteString("HW_USED_DEVICE", key, hwIniInfo.HardwareDevice.ItemList[i - 1].Value);
                    }
                }

                ini.SaveToFile();
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToSaveFile, ini.IniPath));
            }

            return MyResult<bool>.OK(true);
        }
        #endregion  // AS IspSoft INI files loader and Saver

        /// <summary>
        /// Writes the key only when value is non-null. Because the savers remove sections before
        /// writing, a null leaves the key absent rather than keeping an old value. An empty string
        /// is still written as an empty value.
        /// </summary>
        private static void WriteStringIfValueIsNotNull(Ini ini, string section, string key, string value)
        {
            if(value == null)
            {
                return;
            }

            ini.WriteString(section, key, value);
        }
    }
}
