/*
 * Reads and writes two AH500 hardware configuration files: a fixed-layout binary parameter file
 * through HwPara and an INI file through HwHwFile. Each Load checks that the path exists, passes
 * only DeviceType.AH500 to its series-specific parser and stamps the device type on the returned
 * info; any other type yields WrongCpuValue. Each Save first creates the folder and empties the
 * target file, then dispatches the same way, so the file is already truncated before the series
 * check and the write. Results come back as MyResult values that carry either the info object or a
 * message from Message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.ProjectConverter.HWCONFIG
{
    /// <summary>
    /// Converts between HwParaInfo and the binary parameter file. Load and save walk the fields in
    /// the same order, so a change to the field order in one method must be made in the other as
    /// well.
    /// </summary>
    public sealed class HwPara
    {
        /// <summary>
        /// 載入HW_Para.hwh
        /// </summary>
        /// <param name="deviceType"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static MyResult<HwParaInfo> Load(DeviceType deviceType, string filePath)
        {
            // Existence is checked before dispatch, so a missing file reports its path rather than
            // a generic load failure.
            if (!File.Exists(filePath))
            {
                return MyResult<HwParaInfo>.Failure(string.Format(Message.FilePathDoesNotExist, filePath));
            }

            MyResult<HwParaInfo> result = null;

            // AH500 is the only series with a parser. Every other device type returns
            // WrongCpuValue without reading the file.
            if (deviceType == DeviceType.AH500)
            {
                result = LoadPara_Ah(filePath);
            }
            else
            {
                return MyResult<HwParaInfo>.Failure(Message.WrongCpuValue);
            }

            if (!result.Result)
            {
                return result;
            }

            if (result != null)
            {
                // The parser never sets DeviceType, so it is copied here from the caller's
                // argument before the result is returned.
                result.ReturnValue.DeviceType = deviceType;
                return result;
            }

            return MyResult<HwParaInfo>.Failure(Message.WrongFileFormat);
        }

        /// <summary>
        /// 儲存HW_Para.hwh
        /// </summary>
        /// <param name="hwParaInfo"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static MyResult<bool> Save(HwParaInfo hwParaInfo, string path)
        {
            MyResult<bool> result;

            try
            {
                string folderPath = Path.GetDirectoryName(path);
                if (!Directory.Exists(folderPath))
                {
                    folderPath.CreateAndSetEveryone();
                }

                // Writing an empty string creates or truncates the file up front, so a path or
                // permission problem is reported as FailedToCreateFile before any data is built.
                File.WriteAllText(path, string.Empty);
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToCreateFile, path));
            }

            result = null;

            if (hwParaInfo.DeviceType == DeviceType.AH500)
            {
                result = SaveParaInfo_Ah(hwParaInfo, path);
            }
            else
            {
                return MyResult<bool>.Failure(Message.WrongCpuValue);
            }

            return result;
        }

        /// <summary>
        /// 解析HW_Para.hwh檔案(Ah系列)
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static MyResult<HwParaInfo> LoadPara_Ah(string path)
        {
            HwParaInfo hwParaInfo = new HwParaInfo();
            try
            {
                byte[] buffer = File.ReadAllBytes(path);

                // 310 bytes is the smallest file accepted, and anything shorter fails before
                // parsing. Later, BinaryReader.ReadBytes returns a shorter array instead of
                // failing when a declared length runs past the end of the buffer.
                if (buffer.Length < 310)
                {
                    return MyResult<HwParaInfo>.Failure(path + " length is < 310 bytes");
                }

                using (MemoryStream stream = new MemoryStream(buffer))
                using (BinaryReader binaryReader = new BinaryReader(stream))
                {
                    // The reserved block's size comes from ReservedLength on a freshly constructed
                    // HwParaInfo, so that size is set by the type and is not read from the file.
                    hwParaInfo.Reserved = binaryReader.ReadBytes((int)hwParaInfo.ReservedLength);
                    // The data-exchange length and start are stored ahead of the header area,
                    // although their payload is the last block read.
                    hwParaInfo.EthernetDataExchangeLength = binaryReader.ReadUInt32();
                    hwParaInfo.EthernetDataExchangeStartNumber = binaryReader.ReadUInt32();
                    // These 10 bytes are consumed and discarded. They sit at the position where
                    // SaveParaInfo_Ah writes its ASCII header string.
                    binaryReader.ReadBytes(10);
                    hwParaInfo.Version = binaryReader.ReadUInt32();
                    // Five length/start pairs follow: PLC setup, COM port 1, COM port 2, Ethernet
                    // advance and Ethernet basic. Only the lengths are used to slice the payloads
                    // below; the start numbers are kept for saving.
                    hwParaInfo.PlcSetupLength = binaryReader.ReadUInt32();
                    hwParaInfo.PlcSetupStartNumber = binaryReader.ReadUInt32();
                    hwParaInfo.ComPort1Length = binaryReader.ReadUInt32();
                    hwParaInfo.ComPort1StartNumber = binaryReader.ReadUInt32();
                    hwParaInfo.ComPort2Length = binaryReader.ReadUInt32();
                    hwParaInfo.ComPort2StartNumber = binaryReader.ReadUInt32();
                    hwParaInfo.EthernetAdvanceLength = binaryReader.ReadUInt32();
                    hwParaInfo.EthernetAdvanceStartNumber = binaryReader.ReadUInt32();
                    hwParaInfo.EthernetBasicLength = binaryReader.ReadUInt32();
                    hwParaInfo.EthernetBasicStartNumber = binaryReader.ReadUInt32();
                    // Payloads are read back to back in header order, with data exchange last. For
                    // example, lengths 100, 20, 20, 50, 30 and 10 consume 230 bytes after the
                    // header area.
                    hwParaInfo.PlcSetup = binaryReader.ReadBytes((int)hwParaInfo.PlcSetupLength);
                    hwParaInfo.ComPort1 = binaryReader.ReadBytes((int)hwParaInfo.ComPort1Length);
                    hwParaInfo.ComPort2 = binaryReader.ReadBytes((int)hwParaInfo.ComPort2Length);
                    hwParaInfo.EthernetAdvance = binaryReader.ReadBytes((int)hwParaInfo.EthernetAdvanceLength);
                    hwParaInfo.EthernetBasic = binaryReader.ReadBytes((int)hwParaInfo.EthernetBasicLength);
                    hwParaInfo.EthernetDataExchange = binaryReader.ReadBytes((int)hwParaInfo.EthernetDataExchangeLength);
                }
            }
            catch (Exception)
            {
                // Any read error, including a length too large to fit in an int after the cast,
                // becomes FailedToLoadFile with the path, and the exception detail is discarded.
                return MyResult<HwParaInfo>.Failure(string.Format(Message.FailedToLoadFile, path));
            }

            return MyResult<HwParaInfo>.OK(hwParaInfo);
        }

        /// <summary>
        /// 儲存HW_Para.hwh檔案(Ah系列)
        /// </summary>
        /// <param name="hwParaInfo"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private static MyResult<bool> SaveParaInfo_Ah(HwParaInfo hwParaInfo, string path)
        {
            try
            {
                // The whole image is built in memory and written with one WriteAllBytes call. A
                // failure while serializing therefore leaves behind the empty file that Save
                // created.
                byte[] rawData = null;
                using (MemoryStream stream = new MemoryStream())
                using (BinaryWriter binaryWriter = new BinaryWriter(stream))
                {
                    // BinaryWriter writes byte arrays as-is with no length prefix, and writes each
                    // uint as four little-endian bytes, which is the form ReadUInt32 expects on
                    // load.
                    binaryWriter.Write(hwParaInfo.Reserved);

                    binaryWriter.Write(hwParaInfo.EthernetDataExchangeLength);
                    binaryWriter.Write(hwParaInfo.EthernetDataExchangeStartNumber);

                    // The header text is written as one ASCII byte per character, with no
                    // terminator or length.
                    byte[] header = Encoding.ASCII.GetBytes("OBLEDEX-TALMETOR");
                    binaryWriter.Write(header);

                    binaryWriter.Write(hwParaInfo.Version);
                    binaryWriter.Write(hwParaInfo.PlcSetupLength);
                    binaryWriter.Write(hwParaInfo.PlcSetupStartNumber);
                    binaryWriter.Write(hwParaInfo.ComPort1Length);
                    binaryWriter.Write(hwParaInfo.ComPort1StartNumber);
                    binaryWriter.Write(hwParaInfo.ComPort2Length);
                    binaryWriter.Write(hwParaInfo.ComPort2StartNumber);
                    binaryWriter.Write(hwParaInfo.EthernetAdvanceLength);
                    binaryWriter.Write(hwParaInfo.EthernetAdvanceStartNumber);
                    binaryWriter.Write(hwParaInfo.EthernetBasicLength);
                    binaryWriter.Write(hwParaInfo.EthernetBasicStartNumber);
                    // Payload arrays are written at their actual size, while the length fields
                    // above come from the object as stored. They only agree when the caller kept
                    // each length in step with its array.
                    binaryWriter.Write(hwParaInfo.PlcSetup);
                    binaryWriter.Write(hwParaInfo.ComPort1);
                    binaryWriter.Write(hwParaInfo.ComPort2);
                    binaryWriter.Write(hwParaInfo.EthernetAdvance);
                    binaryWriter.Write(hwParaInfo.EthernetBasic);
                    binaryWriter.Write(hwParaInfo.EthernetDataExchange);

                    rawData = stream.ToArray();
                }

                File.WriteAllBytes(path, rawData);
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToSaveFile, path));
            }

            return MyResult<bool>.OK(true);
        }
    }

    /// <summary>
    /// Converts between HwHwInfo and the INI hardware file. Loading fills racks, modules, system
    /// comments, the CPU slot and per-module parameter blocks, and saving writes the same sections
    /// back.
    /// </summary>
    public sealed class HwHwFile
    {
        public static MyResult<HwHwInfo> Load(DeviceType deviceType, string filePath)
        {
            if (!File.Exists(filePath))
            {
                return MyResult<HwHwInfo>.Failure(string.Format(Message.FilePathDoesNotExist, filePath));
            }

            // The INI is parsed once here and handed to the series parser, so an unreadable file
            // fails with FileFail before the device type is checked.
            Ini ini = new Ini(filePath);
            if (!ini.IsFileLoaded)
            {
                return MyResult<HwHwInfo>.Failure(Message.FileFail);
            }

            MyResult<HwHwInfo> result = null;

            if (deviceType == DeviceType.AH500)
            {
                result = LoadHw_Ah(ini);
            }
            else
            {
                return MyResult<HwHwInfo>.Failure(Message.WrongCpuValue);
            }

            if (!result.Result)
            {
                return result;
            }

            if (result != null)
            {
                result.ReturnValue.DeviceType = deviceType;
                return result;
            }

            return MyResult<HwHwInfo>.Failure(Message.WrongFileFormat);
        }

        public static MyResult<bool> Save(HwHwInfo hwHwInfo, string path)
        {
            MyResult<bool> result;

            try
            {
                string directoryPath = Path.GetDirectoryName(path);
                if (!Directory.Exists(directoryPath))
                {
                    directoryPath.CreateAndSetEveryone();
                }

                // As in HwPara.Save, the file is created or emptied first so that path problems
                // surface as FailedToCreateFile.
                File.WriteAllText(path, string.Empty);
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToCreateFile, path));
            }

            result = null;

            if (hwHwInfo.DeviceType == DeviceType.AH500)
            {
                result = SaveHwInfo_Ah(hwHwInfo, path);
            }
            else
            {
                return MyResult<bool>.Failure(Message.WrongCpuValue);
            }

            return result;
        }

        /// <summary>
        /// Reads in a fixed order: ModuleClass scalars, racks, modules, system comments, the CPU
        /// section "00", then one block per module. The order matters because module comments need
        /// the rack list and parameter blocks need the module list.
        /// </summary>
        private static MyResult<HwHwInfo> LoadHw_Ah(Ini ini)
        {
            HwHwInfo hwHwInfo = new HwHwInfo();
            // A comma separates columns in every list value read here: rack ids, rack info, rack
            // comments, module rows and parameter rows.
            char columnSeparator = ',';

            try
            {
                hwHwInfo.RackInst = ini.ReadInteger("ModuleClass", "RackInst", 0);
                hwHwInfo.ModuleInst = ini.ReadInteger("ModuleClass", "ModuleInst", 0);
                hwHwInfo.RackInfo = ini.ReadString("ModuleClass", "RackInfo", string.Empty);
                hwHwInfo.OnlineCode = ini.ReadString("ModuleClass", "OnlineCode", string.Empty);
                hwHwInfo.SysCommentCount = ini.ReadInteger("ModuleClass", "SysCommentCount", 0);
                hwHwInfo.SoftwareVersion = ini.ReadInteger("ModuleClass", "SoftwareVersion", 0);
                hwHwInfo.FileVersion = ini.ReadInteger("ModuleClass", "FileVersion", 0);
                hwHwInfo.HW_Check = ini.ReadString("ModuleClass", "HW_Check", string.Empty);

                hwHwInfo.RackId = ini.ReadString("ModuleClass", "RackId", string.Empty);
                hwHwInfo.SynchId = ini.ReadInteger("ModuleClass", "SynchID", 0);
                hwHwInfo.NIOCount = ini.ReadInteger("ModuleClass", "NIOCount", 0);

                // Racks are numbered 1, 2, 3 in list order, and blank entries are skipped without
                // advancing the number. For example, "0,2,,1" gives racks 1, 2 and 3 with ids 0, 2
                // and 1. A non-numeric id fails the whole load.
                string[] rackIdList = GetRackIdList(hwHwInfo, columnSeparator);
                ushort rackNumber = 1;
                foreach (string rackIdStr in rackIdList)
                {
                    if (!string.IsNullOrEmpty(rackIdStr.Trim()))
                    {
                        Rack rack = new Rack
                        {
                            Number = rackNumber,
                            RackId = ushort.Parse(rackIdStr.Trim()),
                            Comment = ini.ReadString("ModuleClass", "Rack" + rackNumber.ToString(), string.Empty)
                        };
                        hwHwInfo.RackList.Add(rack);
                        rackNumber++;
                    }
                }

                // Module keys run from Module1 to ModuleInst. Missing or empty keys are skipped,
                // and rows with fewer than 13 columns are ignored.
                for (int i = 1; i <= hwHwInfo.ModuleInst; i++)
                {
                    string key = "Module" + i.ToString();
                    string value = ini.ReadString("ModuleClass", key, string.Empty);
                    if (!string.IsNullOrEmpty(value))
                    {
                        string[] divideData = value.Split(columnSeparator);

                        if (divideData.Length >= 13)
                        {
                            // A parse error in any column drops only this module; the empty catch
                            // lets the rest of the file load.
                            try
                            {
                                Module module = new Module();

                                // The module Number comes from its key, so Module7 gives 7 even
                                // when lower keys are missing. Save writes the key back from this
                                // Number.
                                module.Number = Convert.ToUInt32(key.Replace("Module", string.Empty));

                                module.Status = EnumExtension.ChangeToEnum<AhModuleStatus>(divideData[0]);
                                module.BID = Convert.ToUInt16(divideData[1]);
                                module.SID = Convert.ToUInt16(divideData[2]);
                                module.ModuleName = divideData[3];
                                // The module id column is hexadecimal, so "1A" becomes 26. This
                                // matches the "X" format used when saving.
                                module.ModuleId = Convert.ToInt32(divideData[4], 16);
                                module.SyncId = Convert.ToUInt32(divideData[5]);
                                module.ModuleVersion = Convert.ToInt32(divideData[6]);

                                module.InputDataType = EnumExtension.ChangeToEnum<DataType>(divideData[7]);

                                uint ioAddress;
                                // Input address and length are set only when the address column
                                // parses as a uint. Otherwise both keep their defaults and the
                                // length column is not read. The output pair below works the same
                                // way.
                                if (uint.TryParse(divideData[8], out ioAddress))
                                {
                                    module.InputAddress = ioAddress;
                                    module.InputLength = Convert.ToUInt32(divideData[9]);
                                }

                                module.OutputDataType = EnumExtension.ChangeToEnum<DataType>(divideData[10]);

                                if (uint.TryParse(divideData[11], out ioAddress))
                                {
                                    module.OutputAddress = ioAddress;
                                    module.OutputLength = Convert.ToUInt32(divideData[12]);
                                }

                                // The rack is matched on its positional Number, not on its RackId,
                                // using the module's BID.
                                Rack rack = hwHwInfo.RackList.FirstOrDefault(x => x.Number == module.BID);
                                if (rack != null && !string.IsNullOrWhiteSpace(rack.Comment))
                                {
                                    string[] comment = rack.Comment.Split(columnSeparator);

                                    // Rack 1's comment list is shifted by one. For example, BID 1
                                    // SID 0 reads comment[1], while BID 2 SID 3 reads comment[3].
                                    // An index past the end leaves Comment unset.
                                    int commentIndex = module.BID == 1 ? module.SID + 1 : module.SID;
                                    if (commentIndex < comment.Length)
                                        module.Comment = comment[commentIndex];
                                }

                                hwHwInfo.ModuleList.Add(module);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }

                // The count is read again here. Each index from 1 to the count adds one entry, and
                // an empty string is added when the key is absent, so for a positive count the
                // list length equals the count.
                hwHwInfo.SysCommentCount = ini.ReadInteger("ModuleClass", "SysCommentCount", 0);
                for (int i = 1; i <= hwHwInfo.SysCommentCount; i++)
                {
                    string key = "SysComment" + i.ToString();
                    string value = ini.ReadString("ModuleClass", key, string.Empty);
                    hwHwInfo.SysCommentList.Add(value);
                }

                HwSlotInfo cpuSlotInfo = new HwSlotInfo();

                string blockNumber = "00";
                // Section "00" holds the CPU slot, and its MODULE_ID is hex with an optional 0x
                // prefix, so "0x1A" becomes 26. When the key is empty, CpuSlotInfo is not assigned
                // and keeps whatever HwHwInfo starts with.
                string valueStr = ini.ReadString(blockNumber, "MODULE_ID", string.Empty).Replace("0x", string.Empty);
                if (!string.IsNullOrEmpty(valueStr))
                {
                    cpuSlotInfo.ModuleId = Convert.ToInt32(valueStr, 16);
                    cpuSlotInfo.StationAddress1 = ini.ReadString(blockNumber, "STATION_ADDR1", string.Empty);
                    cpuSlotInfo.StationAddress2 = ini.ReadString(blockNumber, "STATION_ADDR2", string.Empty);
                    cpuSlotInfo.Ip1 = ini.ReadString(blockNumber, "IP1", string.Empty);
                    cpuSlotInfo.Ip2 = ini.ReadString(blockNumber, "IP2", string.Empty);
                    cpuSlotInfo.Mask1 = ini.ReadString(blockNumber, "MASK1", string.Empty);
                    cpuSlotInfo.Mask2 = ini.ReadString(blockNumber, "MASK2", string.Empty);
                    cpuSlotInfo.Dhcp1 = ini.ReadString(blockNumber, "DHCP1", string.Empty);
                    cpuSlotInfo.Dhcp2 = ini.ReadString(blockNumber, "DHCP2", string.Empty);
                    cpuSlotInfo.Protocol1 = ini.ReadString(blockNumber, "PROTOCOL1", string.Empty);
                    cpuSlotInfo.Protocol2 = ini.ReadString(blockNumber, "PROTOCOL2", string.Empty);
                    cpuSlotInfo.RetryTimes1 = ini.ReadString(blockNumber, "RETRY_TIMES1", string.Empty);
                    cpuSlotInfo.RetryTimes2 = ini.ReadString(blockNumber, "RETRY_TIMES2", string.Empty);
                    cpuSlotInfo.Timeout1 = ini.ReadString(blockNumber, "TIMEOUT1", string.Empty);
                    cpuSlotInfo.Timeout2 = ini.ReadString(blockNumber, "TIMEOUT2", string.Empty);
                    hwHwInfo.CpuSlotInfo = cpuSlotInfo;
                }

                foreach (Module module in hwHwInfo.ModuleList)
                {
                    // Each module's parameter section is named by BID followed by SID as decimal
                    // text. For example, BID 1 and SID 2 give section "12".
                    blockNumber = module.BID.ToString() + module.SID.ToString();

                    // Version is taken from the module row, not from the section's own Version
                    // key.
                    ModuleBlock moduleBlock = new ModuleBlock
                    {
                        BlockNumber = blockNumber,
                        MaxParmInst = ini.ReadInteger(blockNumber, "MaxParamInst", 0),
                        Version = module.ModuleVersion
                    };

                    // 判斷 Param0 是否存在
                    IList<string> allKeys = ini.GetAllKeys(blockNumber);
                    bool containsParam0 = allKeys.Any(x => x == "Param0");

                    foreach (string key in allKeys)
                    {
                        // Only keys of the exact form ParamN are treated as parameters. Other keys
                        // in the section, such as MaxParamInst, are passed over.
                        Match match = Regex.Match(key.Trim(), @"^Param([0-9]+)$", RegexOptions.None);
                        if (match.Success)
                        {
                            string[] divideData = ini.ReadString(blockNumber, key, string.Empty).Split(columnSeparator);

                            // Param_N is zero-based. When Param0 exists the numbers are kept;
                            // otherwise they are shifted down by one, so Param3 becomes 3 in the
                            // first case and 2 in the second. Save writes keys from Param_N, so a
                            // file that starts at Param1 is saved back starting at Param0.
                            Param param = new Param { Param_N = containsParam0 ? Convert.ToUInt32(match.Groups[1].Value) : Convert.ToUInt32(match.Groups[1].Value) - 1, Value = divideData[0] };

                            // A missing column throws. The exception is logged as a warning with
                            // the block and Param_N, and that parameter is left out of the block.
                            try
                            {
                                param.Type = divideData[1];
                                param.Size = Convert.ToUInt32(divideData[2]);

                                try
                                {
                                    param.MdsFieldType = EnumExtension.ChangeToEnum<MdsFieldType>(divideData[3]);
                                }
                                catch (OverflowException)
                                {
                                    // Param[3] 無法轉換時, 則給予 0 (R 未分類)
                                    param.MdsFieldType = MdsFieldType.R;
                                }

                                // FieldType is derived from MdsFieldType through DdfMappingTable;
                                // it is never read from the file.
                                param.FieldType = DdfMappingTable.GetFieldType(param.MdsFieldType);

                                param.Address = divideData[4];
                                param.DataType = divideData[5];

                                int num;
                                // Column 7 holds the comment count and comments start at column 8,
                                // so "...,2,a,b,dv" yields Comments {"a","b"}. The Monitor column
                                // 6 and any default value after the comments are not read back.
                                if (divideData.Length > 7 && int.TryParse(divideData[7], out num))
                                {
                                    if (divideData.Length >= 7 + num)
                                    {
                                        param.Comments = new string[num];
                                        for (int i = 0; i < num; i++)
                                        {
                                            param.Comments[i] = divideData[8 + i];
                                        }
                                    }
                                }

                                moduleBlock.ParamList.Add(param);
                            }
                            catch (Exception ex)
                            {
                                Log.Write(Level.Warn, string.Format(" Block:{0} ParamN:{1} ", blockNumber, param.Param_N) + ex.ToString());
                                continue;
                            }
                        }
                    }

                    // A block is added for every module, even one whose section has no Param keys.
                    hwHwInfo.ModuleBlockList.Add(moduleBlock);
                }
            }
            catch (Exception)
            {
                // Errors outside the per-module and per-parameter guards, such as a bad rack id or
                // a bad CPU MODULE_ID, fail the whole load with the INI path.
                return MyResult<HwHwInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
            }

            return MyResult<HwHwInfo>.OK(hwHwInfo);
        }

        private static MyResult<bool> SaveHwInfo_Ah(HwHwInfo hwHwInfo, string path)
        {
            try
            {
                Ini ini = new Ini(path, false);

                string blockNumber = "00";
                // The CPU slot is written first, with its id in hex behind a 0x prefix, which is
                // the form the loader strips and parses. A null CpuSlotInfo ends in the catch and
                // returns FailedToSaveFile.
                ini.WriteString(blockNumber, "MODULE_ID", "0x" + hwHwInfo.CpuSlotInfo.ModuleId.ToString("X"));
                ini.WriteString(blockNumber, "STATION_ADDR1", hwHwInfo.CpuSlotInfo.StationAddress1);
                ini.WriteString(blockNumber, "STATION_ADDR2", hwHwInfo.CpuSlotInfo.StationAddress2);
                ini.WriteString(blockNumber, "IP1", hwHwInfo.CpuSlotInfo.Ip1);
                ini.WriteString(blockNumber, "IP2", hwHwInfo.CpuSlotInfo.Ip2);
                ini.WriteString(blockNumber, "MASK1", hwHwInfo.CpuSlotInfo.Mask1);
                ini.WriteString(blockNumber, "MASK2", hwHwInfo.CpuSlotInfo.Mask2);
                ini.WriteString(blockNumber, "DHCP1", hwHwInfo.CpuSlotInfo.Dhcp1);
                ini.WriteString(blockNumber, "DHCP2", hwHwInfo.CpuSlotInfo.Dhcp2);
                ini.WriteString(blockNumber, "PROTOCOL1", hwHwInfo.CpuSlotInfo.Protocol1);
                ini.WriteString(blockNumber, "PROTOCOL2", hwHwInfo.CpuSlotInfo.Protocol2);
                ini.WriteString(blockNumber, "RETRY_TIMES1", hwHwInfo.CpuSlotInfo.RetryTimes1);
                ini.WriteString(blockNumber, "RETRY_TIMES2", hwHwInfo.CpuSlotInfo.RetryTimes2);
                ini.WriteString(blockNumber, "TIMEOUT1", hwHwInfo.CpuSlotInfo.Timeout1);
                ini.WriteString(blockNumber, "TIMEOUT2", hwHwInfo.CpuSlotInfo.Timeout2);

                foreach (Module module in hwHwInfo.ModuleList)
                {
                    blockNumber = module.BID.ToString() + module.SID.ToString();

                    // Param keys are written only for modules whose section name matches a block.
                    // Blocks with no matching module in ModuleList are not written.
                    ModuleBlock block = hwHwInfo.ModuleBlockList.FirstOrDefault(x => x.BlockNumber.Equals(blockNumber));
                    if (block != null)
                    {
                        foreach (Param param in block.ParamList)
                        {
                            string key = "Param" + param.Param_N.ToString();
                            // The access-type column uses MdsFieldType when IsUseMdsFieldType is
                            // set and the mapped FieldType otherwise, both written as integers.
                            int fieldType = param.IsUseMdsFieldType ? (int)param.MdsFieldType : (int)param.FieldType;

                            // Param[0] = 數值 Value, 
                            // Param[1] = 參數類型,  
                            // Param[2] = 參數大小(位元)
                            // Param[3] = 存取型態(fieldType)
                            // Param[4] = 起始位址
                            // Param[5] = 資料型態
                            // Param[6] = Monitor 欄位
                            // Param[7] = 註解輸入框的註解個數, 若無註解，則寫入 1
                            // Param[8] = 註解

                            string valueStr = param.Value + "," + param.Type + "," + param.Size.ToString() + "," + fieldType + "," + param.Address + "," + param.DataType + "," + param.Monitor + "," +
                                              (param.Comments == null ? 1 : param.Comments.Length).ToString() + ",";

                            // With no comments, the count column still says 1 and one empty
                            // comment column is emitted, giving "v,t,8,3,a,d,m,1,,dv". With
                            // comments {"a","b"} the tail becomes "2,a,b,dv", so DefaultValue
                            // always follows the comments.
                            if (param.Comments == null || param.Comments.Length < 1)
                            {
                                valueStr += ",";
                            }
                            else
                            {
                                foreach (string comment in param.Comments)
                                {
                                    valueStr += comment + ",";
                                }
                            }

                            valueStr += param.DefaultValue;

                            ini.WriteString(blockNumber, key, valueStr);
                        }

                        // MaxParamInst comes from the block. Version is written as four hex
                        // digits, so 258 becomes "0102", although the loader takes the version
                        // from the module row instead.
                        ini.WriteInteger(blockNumber, "MaxParamInst", block.MaxParmInst);

                        ini.WriteString(blockNumber, "Version", block.Version.ToString("X4"));
                    }
                }

                foreach (Rack rack in hwHwInfo.RackList)
                {
                    ini.WriteString("ModuleClass", "Rack" + rack.Number, rack.Comment);
                }

                ini.WriteInteger("ModuleClass", "RackInst", hwHwInfo.RackInst);
                // ModuleInst is written as the highest module Number, since keys use each
                // module's own Number and reload reads keys up to ModuleInst.
                ini.WriteInteger("ModuleClass", "ModuleInst", hwHwInfo.ModuleList.Any() ? (int)hwHwInfo.ModuleList.Max(x => x.Number) : 0);

                ini.WriteString("ModuleClass", "RackInfo", hwHwInfo.RackInfo);
                ini.WriteString("ModuleClass", "OnlineCode", hwHwInfo.OnlineCode);
                ini.WriteInteger("ModuleClass", "SysCommentCount", hwHwInfo.SysCommentCount);
                ini.WriteInteger("ModuleClass", "SoftwareVersion", hwHwInfo.SoftwareVersion);
                ini.WriteInteger("ModuleClass", "FileVersion", hwHwInfo.FileVersion);
                ini.WriteString("ModuleClass", "HW_Check", hwHwInfo.HW_Check);

                // Module rows are written as the 13 columns the loader expects, keyed by each
                // module's Number. Status and the data types are written as integers and ModuleId
                // in hex.
                foreach (Module module in hwHwInfo.ModuleList)
                {
                    string key = "Module" + module.Number.ToString();
                    string value = ((ushort)module.Status).
                        ToString() + "," + module.BID.ToString() + "," + module.SID.ToString() + "," + module.ModuleName + "," + module.ModuleId.ToString("X") + "," + module.SyncId.ToString() + "," + module.ModuleVersion.ToString() + "," + ((int)module.InputDataType).ToString() + "," + module.InputAddress.ToString() + "," + module.InputLength.ToString() + "," + ((int)module.OutputDataType).ToString() + "," + module.OutputAddress.ToString() + "," + module.OutputLength.ToString();
                    ini.WriteString("ModuleClass", key, value);
                }

                ini.WriteString("ModuleClass", "RackId", hwHwInfo.RackId);
                ini.WriteInteger("ModuleClass", "SynchID", hwHwInfo.SynchId);
                ini.WriteInteger("ModuleClass", "NIOCount", hwHwInfo.NIOCount);

                // System comments are numbered from 1 in list order. SysCommentCount above is
                // written from its own field, so the two must agree for a reload to see every
                // comment.
                int count = 1;
                foreach (string sysComment in hwHwInfo.SysCommentList)
                {
                    string key = "SysComment" + count.ToString();
                    ini.WriteString("ModuleClass", key, sysComment);
                    count++;
                }

                // Software info from HwDlhw is added to the same Ini before SaveToFile, which runs
                // only after every key has been set.
                HwDlhw.WriteSoftwareInfoToIni(ini);
                ini.SaveToFile();
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToSaveFile, path));
            }

            return MyResult<bool>.OK(true);
        }


        /// <summary>
        /// An explicit RackId list takes priority. Only when it is blank are ids derived from the
        /// RackInfo slot counts, with blank entries skipped; for example, "12,6,,8" gives "0", "2"
        /// and "1".
        /// </summary>
        private static string[] GetRackIdList(HwHwInfo hwHwInfo, char columnSeparator)
        {
            if (!string.IsNullOrWhiteSpace(hwHwInfo.RackId))
            {
                return hwHwInfo.RackId.Split(columnSeparator);
            }

            string[] rackInfoArray = hwHwInfo.RackInfo.Split(columnSeparator);
            List<string> rackIdList = new List<string>();
            foreach (string rackInfo in rackInfoArray)
            {
                if (!string.IsNullOrWhiteSpace(rackInfo))
                {
                    rackIdList.Add(CalRackIDFromRackInfo(rackInfo));
                }
            }

            return rackIdList.ToArray();
        }

        /// <summary>
        /// 根據 slotCount 計算 RackID
        /// </summary>
        /// <param name="slotCount"></param>
        /// <returns></returns>
        private static string CalRackIDFromRackInfo(string slotCount)
        {
            // Maps a slot-count string to a rack id. "8" and any unlisted value, including one
            // with surrounding spaces because entries are not trimmed, fall through to "1".
            switch (slotCount)
            {
                case "12":
                    return "0";
                case "6":
                    return "2";
                case "4":
                    return "3";
                case "3":
                    return "4";
                case "5":
                    return "5";
                case "7":
                    return "6";
                case "8":
                default:
                    return "1";
            }
        }
    }
}
