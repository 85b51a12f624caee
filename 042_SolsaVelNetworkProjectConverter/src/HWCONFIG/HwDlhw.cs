/*
 * Reads and writes the INI-style hardware configuration files of several controller families,
 * converting them to and from an HwDlhwInfo object. Load checks that the file exists and has been
 * parsed, then hands the Ini to one format-specific reader chosen by DeviceType, and stamps that
 * type on the result. Save empties the target file and then dispatches on the object's stored
 * DeviceType to the matching writer, so a loaded object is saved back through its own family's
 * layout. The readers build lists of racks, devices, module-block parameters and system comments
 * from comma-separated key values. The AS reader can instead decode hex-encoded binary IO and PLC
 * parameter blocks. Each format-specific reader and writer catches every exception and returns a
 * failed MyResult that carries the file path.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SolsaVel.Network.ProjectConverter.HWCONFIG
{
    /// <summary>
    /// Has only static members and keeps no state between calls. Load and each writer create their
    /// own Ini instance, so calls share nothing but the file on disk.
    /// </summary>
    public sealed class HwDlhw
    {
        /// <summary>
        /// Load DLHW file (AH, AHemc, AHCPU)
        /// </summary>
        private static MyResult<HwDlhwInfo> LoadDlhw_Ah5x1(Ini ini)
        {
            // The object is filled in place while sections are read. If any step fails, the
            // partial object is dropped and only a failure result naming the file is returned.
            var hwDlhwInfo = new HwDlhwInfo();

            try
            {
                hwDlhwInfo.HW_Check = ini.ReadString("ModuleClass", "HW_Check");
                hwDlhwInfo.OnlineCode = ini.ReadString("ModuleClass", "OnlineCode", "0");
                hwDlhwInfo.NIOCount = ini.ReadInteger("ModuleClass", "NIOCount", 0);
                hwDlhwInfo.FileVersion = ini.ReadInteger("ModuleClass", "FileVersion", 0);
                hwDlhwInfo.SynchId = ini.ReadInteger("ModuleClass", "SynchID", 0);

                var Splitter = ',';
                // Device2 serves as a format probe. It must exist, must split into at least 12
                // comma fields, and its third field must be a module name that starts with "AH"
                // (or contains "AHCPU"). Otherwise the file is rejected as not being in this
                // layout before anything else is parsed.
                var strTemp = ini.ReadString("ModuleClass", "Device2");
                if (string.IsNullOrEmpty(strTemp))
                {
                    return MyResult<HwDlhwInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
                }
                string[] SV = strTemp.Split(Splitter);
                if (SV.Length < 12)
                {
                    return MyResult<HwDlhwInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
                }
                if (!SV[2].StartsWith("AH") && !SV[2].Contains("AHCPU"))
                {
                    return MyResult<HwDlhwInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
                }

                #region Rack Id

                // RackId holds a comma list of rack IDs. Racks are numbered 1, 2, … in list order,
                // and blank entries are skipped without using up a number. Example: "3,,5," gives
                // rack 1 with RackId 3 and rack 2 with RackId 5, and the trailing comma that the
                // AH500 writer appends adds no rack. A non-numeric entry makes ushort.Parse throw,
                // which fails the whole load.
                string[] rackIds = ini.ReadString("ModuleClass", "RackId").Split(Splitter);
                ushort rackNo = 1;
                foreach (string rackId in rackIds)
                {
                    if (string.IsNullOrEmpty(rackId.Trim()))
                    {
                        continue;
                    }

                    // AbbrName_Rack<n> and Comment_Rack<n> are keyed by the sequential number, not
                    // by the rack ID. The AH500 writer uses the same numbering, so the pairs
                    // survive a round trip.
                    var rack = new Rack
                    {
                        Number = rackNo,
                        RackId = ushort.Parse(rackId.Trim()),
                        AbbrName = ini.ReadString("ModuleClass", "AbbrName_Rack" + rackNo.ToString()),
                        Comment = ini.ReadString("ModuleClass", "Comment_Rack" + rackNo.ToString()),
                    };
                    hwDlhwInfo.RackList.Add(rack);

                    rackNo = (ushort)(rackNo + 1);
                }

                #endregion

                #region Device List

                // Devices are read from keys Device1..DeviceN, where N is DeviceInst. A missing
                // line, or a line with fewer than 12 fields, is skipped rather than failing the
                // load. Device numbers can therefore have gaps, and DeviceList follows key order.
                int deviceInst = ini.ReadInteger("ModuleClass", "DeviceInst");

                for (int i = 1; i <= deviceInst; i++)
                {
                    string devName = "Device" + i;

                    if (string.IsNullOrEmpty(ini.ReadString("ModuleClass", devName)))
                    {
                        continue;
                    }
                    SV = ini.ReadString("ModuleClass", devName).Split(Splitter);
                    if (SV.Length < 12)
                    {
                        continue;
                    }

                    //device
                    var device = new Device
                    {
                        Number = Convert.ToUInt32(devName.Replace("Device", string.Empty)),
                        RackNo = Convert.ToUInt16(SV[0]),
                    };

                    // Number comes from the key suffix (Device7 → 7), not from the position in the
                    // list, which is why the writers name keys by Number. Position comes from rack
                    // and slot: slot 0 is Right, rack 0 slot 1 is Left, and everything else is
                    // Bottom. The module-block pass below relies on exactly these three cases.
                    device.SlotIndex = Convert.ToUInt16(SV[1]);
                    device.ModuleName = SV[2];
                    if (device.SlotIndex == 0)
                    {
                        device.PositionSide = ModulePosition.Right;
                    }
                    else if (device.RackNo == 0 && device.SlotIndex == 1)
                    {
                        device.PositionSide = ModulePosition.Left;
                    }
                    else
                    {
                        device.PositionSide = ModulePosition.Bottom;
                    }

                    // ModuleId is stored as hex text ("1A" → 26), while version and sync ID are
                    // decimal. In this layout field 4 holds the version and field 5 the sync ID,
                    // which is the reverse of the AHemc layout.
                    device.ModuleId = Convert.ToInt32(SV[3], 16);
                    device.SyncId = Convert.ToUInt32(SV[5]);
                    device.ModuleVersion = Convert.ToInt32(SV[4]); //save in decimal

                    // Only an OverflowException from ChangeToEnum falls back to NONE. Any other
                    // conversion error reaches the outer catch and fails the load.
                    try
                    {
                        device.InputDataType = SV[6].ChangeToEnum<DataType>();
                    }
                    catch (OverflowException)
                    {
                        device.InputDataType = DataType.NONE;
                    }

                    device.InputAddress = Convert.ToUInt32(SV[7]);
                    device.InputLength = Convert.ToUInt32(SV[8]);
                    try
                    {
                        device.OutputDataType = SV[9].ChangeToEnum<DataType>();
                    }
                    catch (OverflowException)
                    {
                        device.OutputDataType = DataType.NONE;
                    }

                    device.OutputAddress = Convert.ToUInt32(SV[10]);
                    device.OutputLength = Convert.ToUInt32(SV[11]);

                    //add comment
                    var rack = hwDlhwInfo.RackList.FirstOrDefault(x => x.Number == device.RackNo + 1);
                    // The rack is looked up as RackNo + 1 because racks are numbered from 1 while
                    // RackNo starts at 0. The rack comment is a comma list indexed by slot.
                    // Whenever the slot index is in range, its entry overwrites the value first
                    // taken by device number. Example: Comment_Rack1 "cpu,ps,io1", RackNo 0,
                    // SlotIndex 2 gives the device comment "io1".
                    if (!string.IsNullOrWhiteSpace(rack.Comment))
                    {
                        var arrComments = rack.Comment.Split(',');
                        if (arrComments.Any() && arrComments.Count() > i && arrComments[i] != string.Empty)
                        {
                            device.Comment = arrComments[i];
                        }
                        if (device.SlotIndex == 0)
                        {
                            // Split always returns at least one element, so a slot-0 device always
                            // takes the first entry, even when that entry is empty.
                            if (arrComments.Count() > 0)
                            {
                                device.Comment = arrComments[device.SlotIndex];
                            }
                        }
                        else if (device.RackNo == 0 && device.SlotIndex == 1)
                        {
                            if (arrComments.Count() > 1)
                            {
                                device.Comment = arrComments[device.SlotIndex];
                            }
                        }
                        else if (arrComments.Count() > device.SlotIndex)
                        {
                            device.Comment = arrComments[device.SlotIndex];
                        }
                    }
                    hwDlhwInfo.DeviceList.Add(device);
                }

                #endregion

                #region Module Block

                // Each device that has parameters maps to one INI section whose name is built from
                // rack and slot. The resulting blocks are appended in DeviceList order.
                foreach (var device in hwDlhwInfo.DeviceList)
                {
                    string blockNumber = string.Empty;

                    // Right devices (slot 0) own no section and are skipped. A Left device counts
                    // only in rack 0, where it becomes the main block "00".
                    if (device.PositionSide == ModulePosition.Right)
                    {
                        continue;
                    }
                    else if (device.PositionSide == ModulePosition.Left)
                    {
                        if (device.RackNo != 0)
                        {
                            continue;
                        }
                        blockNumber = "00";
                    }
                    else if (device.RackNo == 0)
                    {
                        // The section name is rack + 1 followed by the slot, concatenated as text.
                        // In rack 0 the slot is shifted down by one because slot 1 there is the
                        // main module. Examples: rack 0 slot 3 → "1" + "2" = "12"; rack 1 slot 4 →
                        // "2" + "4" = "24"; rack 0 slot 11 → "110".
                        blockNumber = (device.RackNo + 1) + (device.SlotIndex - 1).ToString();
                    }
                    else
                    {
                        blockNumber = (device.RackNo + 1) + device.SlotIndex.ToString();
                    }

                    // For the main block "00", a Version key in its own section takes precedence
                    // over the device's version. Every bus block takes the device's version.
                    var moduleBlock = new ModuleBlock
                    {
                        BlockNumber = blockNumber,
                        MaxParmInst = ini.ReadInteger(blockNumber, "MaxParamInst"),
                        Version = (blockNumber == "00") ?
                            ini.HasKeyUnderSection(blockNumber, "Version") ? ini.ReadInteger(blockNumber, "Version") : device.ModuleVersion :
                            device.ModuleVersion, //save version value in decimal
                    };
                    // Only keys of the form Param<digits> are used, and the digits become Param_N
                    // (Param12 → 12). Keys such as MaxParamInst and Version are ignored here. List
                    // order follows GetAllKeys, not Param_N.
                    var keys = ini.GetAllKeys(blockNumber);
                    foreach (var key in keys)
                    {
                        Match paramCountMatch = Regex.Match(key.Trim(), @"^Param([0-9]+)$");
                        if (!paramCountMatch.Success)
                        {
                            continue;
                        }
                        // Parameter fields are Value, Type, Size, field type code, Address and
                        // DataType. A value with fewer than six fields throws on indexing, which
                        // fails the load.
                        SV = ini.ReadString(blockNumber, key).Split(Splitter);
                        var param = new Param
                        {
                            Param_N = Convert.ToUInt32(paramCountMatch.Groups[1].Value),
                            Value = SV[0],
                        };
                        param.Type = SV[1];
                        param.Size = Convert.ToUInt32(SV[2]);

                        // The main block "00" stores its code as FieldType, and bus blocks store
                        // it as MdsFieldType. The AH500 writer writes back the same enum for each
                        // kind. An OverflowException falls back to OTHER.
                        if (blockNumber.Equals("00"))
                        {
                            try
                            {
                                param.FieldType = SV[3].ChangeToEnum<FieldType>();
                            }
                            catch (OverflowException)
                            {
                                param.FieldType = FieldType.OTHER;
                            }
                        }
                        else
                        {
                            try
                            {
                                param.MdsFieldType = SV[3].ChangeToEnum<MdsFieldType>();
                            }
                            catch (OverflowException)
                            {
                                param.MdsFieldType = MdsFieldType.OTHER;
                            }
                        }

                        param.Address = SV[4];
                        param.DataType = SV[5];

                        //comments
                        int nComments;
                        // Parameters of bus modules can carry comments. Field 7 holds the count n,
                        // and fields 8 to 7 + n hold the texts. In the AH500 writer's layout,
                        // field 6 is Monitor and the last field is the default value; neither is
                        // read back here. Example: "v,t,2,1,a,d,m,2,x,y,def" gives comments x and
                        // y. If the count is not numeric, or fewer than 7 + n fields exist,
                        // Comments stays unset.
                        if (device.PositionSide == ModulePosition.Bottom && SV.Length > 7 && int.TryParse(SV[7], out nComments) && SV.Length >= 7 + nComments)
                        {
                            param.Comments = new string[nComments];
                            for (int i = 0; i < nComments; i++)
                            {
                                param.Comments[i] = SV[8 + i];
                            }
                        }

                        moduleBlock.ParamList.Add(param);
                    }
                    hwDlhwInfo.ModuleBlockList.Add(moduleBlock);
                }

                #endregion

                #region Comments

                // System comments come from SysComment1..SysCommentN, where N is SysCommentCount.
                // List index k therefore holds SysComment(k+1).
                int numSys = ini.ReadInteger("ModuleClass", "SysCommentCount");

                for (int i = 1; i <= numSys; i++)
                {
                    string commentNameTemp = "SysComment" + i;
                    string commentValueTemp = ini.ReadString("ModuleClass", commentNameTemp);

                    hwDlhwInfo.SysCommentList.Add(commentValueTemp);
                }
                #endregion

            }
            catch (Exception)
            {
                return MyResult<HwDlhwInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
            }

            return MyResult<HwDlhwInfo>.OK(hwDlhwInfo);
        }

        /// <summary>
        /// Load DLHW file (AHemc)
        /// </summary>
        private static MyResult<HwDlhwInfo> LoadDlhw_Ahemc(Ini ini)
        {
            // Uses the same pass structure as the AH500 reader, but the probe, the device field
            // order and the comment handling differ. Rack names and rack comments are not read,
            // each device line carries its own comment, and every parameter uses FieldType.
            var hwDlhwInfo = new HwDlhwInfo();

            try
            {
                hwDlhwInfo.HW_Check = ini.ReadString("ModuleClass", "HW_Check");
                hwDlhwInfo.FileVersion = ini.ReadInteger("ModuleClass", "FileVersion", 0);
                hwDlhwInfo.OnlineCode = ini.ReadString("ModuleClass", "OnlineCode", "0");
                hwDlhwInfo.SynchId = ini.ReadInteger("ModuleClass", "SynchID", 0);
                hwDlhwInfo.NIOCount = ini.ReadInteger("ModuleClass", "NIOCount", 0);

                char Splitter = ',';
                var strTemp = ini.ReadString("ModuleClass", "Device2");
                if (string.IsNullOrEmpty(strTemp))
                {
                    return MyResult<HwDlhwInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
                }
                string[] SV = strTemp.Split(Splitter);
                if (SV.Length < 12)
                {
                    return MyResult<HwDlhwInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
                }
                // A Device2 module name that does not start with "AH" is still accepted when the
                // fourth field, trimmed, equals one of the three listed ID strings. The earlier
                // 12-field check already guarantees that this field exists.
                if (!SV[2].StartsWith("AH"))
                {
                    var str = SV.Length > 3 ? SV[3].Trim() : string.Empty;
                    if (str != "60C3" && str != "60C4" && str != "60C5")
                    {
                        return MyResult<HwDlhwInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
                    }
                }

                #region Rack Id

                string[] arrRackId = ini.ReadString("ModuleClass", "RackId").Split(Splitter);
                ushort rackNo = 1;
                foreach (string rackId in arrRackId)
                {
                    if (string.IsNullOrEmpty(rackId.Trim()))
                    {
                        continue;
                    }

                    // Names and comments are left empty because this layout stores comments per
                    // device line instead of per rack.
                    var rack = new Rack
                    {
                        Number = rackNo,
                        RackId = ushort.Parse(rackId.Trim()),
                        AbbrName = string.Empty,
                        Comment = string.Empty,
                    };
                    hwDlhwInfo.RackList.Add(rack);
                    rackNo = (ushort)(rackNo + 1);
                }

                #endregion

                #region Device List

                int deviceInst = ini.ReadInteger("ModuleClass", "DeviceInst");

                for (int i = 1; i <= deviceInst; i++)
                {
                    string devName = "Device" + i;

                    if (string.IsNullOrEmpty(ini.ReadString("ModuleClass", devName)))
                    {
                        continue;
                    }
                    SV = ini.ReadString("ModuleClass", devName).Split(Splitter);
                    // AHemc device lines need at least 14 fields: 13 values plus the empty field
                    // that follows the trailing comma the AHemc writer appends. Shorter lines are
                    // skipped, not treated as errors.
                    if (SV.Length < 14)
                    {
                        continue;
                    }

                    //device
                    var device = new Device
                    {
                        Number = Convert.ToUInt32(devName.Replace("Device", string.Empty)),
                        RackNo = Convert.ToUInt16(SV[0]),
                    };

                    device.SlotIndex = Convert.ToUInt16(SV[1]);
                    device.ModuleName = SV[2];
                    if (device.SlotIndex == 0)
                    {
                        device.PositionSide = ModulePosition.Right;
                    }
                    else if (device.RackNo == 0 && device.SlotIndex == 1)
                    {
                        device.PositionSide = ModulePosition.Left;
                    }
                    else
                    {
                        device.PositionSide = ModulePosition.Bottom;
                    }

                    // Here field 4 is the sync ID and field 5 the version, the reverse of the
                    // AH500 order. SaveDlhw_AhEmc writes the same order, so values keep their
                    // meaning across a round trip.
                    device.ModuleId = Convert.ToInt32(SV[3], 16);
                    device.SyncId = Convert.ToUInt32(SV[4]);
                    device.ModuleVersion = Convert.ToInt32(SV[5]); //save in decimal
                    try
                    {
                        device.InputDataType = SV[6].ChangeToEnum<DataType>();
                    }
                    catch (OverflowException)
                    {
                        device.InputDataType = DataType.NONE;
                    }
                    device.InputAddress = Convert.ToUInt32(SV[7]);
                    device.InputLength = Convert.ToUInt32(SV[8]);
                    try
                    {
                        device.OutputDataType = SV[9].ChangeToEnum<DataType>();
                    }
                    catch (OverflowException)
                    {
                        device.OutputDataType = DataType.NONE;
                    }
                    device.OutputAddress = Convert.ToUInt32(SV[10]);
                    device.OutputLength = Convert.ToUInt32(SV[11]);
                    // The device comment is taken directly from field 12, with no lookup in a rack
                    // comment list.
                    device.Comment = SV[12];

                    hwDlhwInfo.DeviceList.Add(device);
                }

                #endregion

                #region Module Block

                foreach (var device in hwDlhwInfo.DeviceList)
                {
                    string blockNumber = string.Empty;

                    if (device.PositionSide == ModulePosition.Right)
                    {
                        continue;
                    }
                    else if (device.PositionSide == ModulePosition.Left)
                    {
                        if (device.RackNo != 0)
                        {
                            continue;
                        }
                        blockNumber = "00";
                    }
                    else if (device.RackNo == 0)
                    {
                        blockNumber = (device.RackNo + 1) + (device.SlotIndex - 1).ToString();
                    }
                    else
                    {
                        blockNumber = (device.RackNo + 1) + device.SlotIndex.ToString();
                    }

                    // The block version always comes from the device; unlike the AH500 reader, no
                    // Version key is looked up for "00".
                    var moduleBlock = new ModuleBlock
                    {
                        BlockNumber = blockNumber,
                        MaxParmInst = ini.ReadInteger(blockNumber, "MaxParamInst"),
                        Version = device.ModuleVersion, //save version value in decimal
                    };
                    var keys = ini.GetAllKeys(blockNumber);
                    foreach (var key in keys)
                    {
                        Match paramCountMatch = Regex.Match(key.Trim(), @"^Param([0-9]+)$");
                        if (!paramCountMatch.Success)
                        {
                            continue;
                        }
                        SV = ini.ReadString(blockNumber, key).Split(Splitter);
                        var param = new Param
                        {
                            Param_N = Convert.ToUInt32(paramCountMatch.Groups[1].Value),
                            Value = SV[0],
                        };
                        param.Type = SV[1];
                        param.Size = Convert.ToUInt32(SV[2]);
                        // Bus blocks here also use FieldType, not MdsFieldType. This matches
                        // SaveDlhw_AhEmc, which writes (int)FieldType for every block.
                        try
                        {
                            param.FieldType = SV[3].ChangeToEnum<FieldType>();
                        }
                        catch (OverflowException)
                        {
                            param.FieldType = FieldType.OTHER;
                        }
                        param.Address = SV[4];
                        param.DataType = SV[5];

                        //comments
                        int nComments;
                        // The comment rule is the same as in the AH500 reader. SaveDlhw_AhEmc
                        // writes only six parameter fields, so for files it produced this
                        // condition fails and Comments stays unset.
                        if (device.PositionSide == ModulePosition.Bottom && SV.Length > 7 && int.TryParse(SV[7], out nComments) && SV.Length >= 7 + nComments)
                        {
                            param.Comments = new string[nComments];
                            for (int i = 0; i < nComments; i++)
                            {
                                param.Comments[i] = SV[8 + i];
                            }
                        }

                        moduleBlock.ParamList.Add(param);
                    }
                    hwDlhwInfo.ModuleBlockList.Add(moduleBlock);
                }

                #endregion

                #region Comments

                int numSys = ini.ReadInteger("ModuleClass", "SysCommentCount");

                for (int i = 1; i <= numSys; i++)
                {
                    string commentNameTemp = "SysComment" + i;
                    string commentValueTemp = ini.ReadString("ModuleClass", commentNameTemp);

                    hwDlhwInfo.SysCommentList.Add(commentValueTemp);
                }
                #endregion

            }
            catch (Exception)
            {
                return MyResult<HwDlhwInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
            }

            return MyResult<HwDlhwInfo>.OK(hwDlhwInfo);
        }

        /// <summary>
        /// Writes into the file that Save has just emptied, so only the keys written here end up in
        /// it. A main block "00" is required. Without it the method returns a failure, and the file
        /// remains as Save left it.
        /// </summary>
        private static MyResult<bool> SaveDlhw_Ah500(HwDlhwInfo hwDlhwInfo, string path)
        {
            try
            {
                var ini = new Ini(path, isReadOnly: false, encoding: null);
                string blockNumber = "00";
                var moduleBlock = hwDlhwInfo.ModuleBlockList.FirstOrDefault(x => x.BlockNumber == blockNumber);
                if (moduleBlock == null)
                {
                    return MyResult<bool>.Failure("ModuleBlock has not main module.");
                }

                // Main-block parameters are written in the six-field layout with (int)FieldType.
                // Version is written as a decimal integer, and MaxParamInst is not written for
                // this block.
                foreach (var param in moduleBlock.ParamList)
                {
                    string keyName = "Param" + param.Param_N;
                    string keyValue = param.Value + "," + param.Type + "," + param.Size + "," + (int)param.FieldType + "," + param.Address + "," + param.DataType;
                    ini.WriteString(blockNumber, keyName, keyValue);
                }
                ini.WriteInteger(blockNumber, "Version", moduleBlock.Version);

                // DeviceInst is written as the highest device Number, since lines use
                // device.Number and the loader's 1..DeviceInst scan reads keys up to it.
                ini.WriteString("ModuleClass", "DeviceInst", (hwDlhwInfo.DeviceList.Any() ? hwDlhwInfo.DeviceList.Max(x => x.Number) : 0).ToString());
                // Field order matches what LoadDlhw_Ah5x1 expects: version before sync ID, with
                // data types written as their enum integers. The 12 fields have no trailing comma,
                // which is exactly the reader's minimum.
                foreach (var device in hwDlhwInfo.DeviceList)
                {
                    string deviceNumberString = "Device" + device.Number;
                    string deviceNumberValue = device.RackNo + ",";
                    // The module ID is written in hex because the reader parses it in base 16.
                    // Right devices are padded to two digits: 5 becomes "05" for slot 0 and "5"
                    // elsewhere, and 0x1A becomes "1A".
                    string moduleId = (device.PositionSide == ModulePosition.Right) ? device.ModuleId.ToString("X2") : device.ModuleId.ToString("X");

                    deviceNumberValue = deviceNumberValue + device.SlotIndex + "," + device.ModuleName + "," + (moduleId) + "," + device.ModuleVersion + ","
                        + device.SyncId + "," + (int)device.InputDataType + "," + device.InputAddress + "," + device.InputLength + ","
                        + (int)device.OutputDataType + "," + device.OutputAddress + "," + device.OutputLength;
                    ini.WriteString("ModuleClass", deviceNumberString, deviceNumberValue);
                }

                // Rack IDs are joined with commas and a final comma is added. IDs 3 and 5 give
                // "3,5,", and an empty list gives ",". The reader skips blank entries, so neither
                // case creates an extra rack.
                string arrRackId = string.Empty;
                foreach (var rack in hwDlhwInfo.RackList)
                {
                    if (!string.IsNullOrEmpty(arrRackId))
                    {
                        arrRackId = arrRackId + ",";
                    }
                    arrRackId = arrRackId + rack.RackId;
                }
                arrRackId = arrRackId + ",";
                ini.WriteString("ModuleClass", "RackId", arrRackId);

                // Keys use rack.Number, which the reader assigned 1.. in RackId order. Names and
                // comments therefore stay paired with their IDs as long as Number is not changed.
                foreach (var rack in hwDlhwInfo.RackList)
                {
                    ini.WriteString("ModuleClass", "AbbrName_Rack" + rack.Number, rack.AbbrName);
                }

                ini.WriteInteger("ModuleClass", "RackInst", hwDlhwInfo.RackList.Count);

                foreach (var rack in hwDlhwInfo.RackList)
                {
                    ini.WriteString("ModuleClass", "Comment_Rack" + rack.Number, rack.Comment);
                }

                // Comments are written as SysComment1.. in list order, and SysCommentCount below
                // is the list count. Together these let the reader's 1..N loop recover the same
                // list.
                int numSys = 1;
                foreach (string item in hwDlhwInfo.SysCommentList)
                {
                    string commentNameTemp = "SysComment" + numSys;
                    ini.WriteString("ModuleClass", commentNameTemp, item);
                    numSys = numSys + 1;
                }

                ini.WriteString("ModuleClass", "HW_Check", hwDlhwInfo.HW_Check);
                ini.WriteInteger("ModuleClass", "SysCommentCount", hwDlhwInfo.SysCommentList.Count);
                ini.WriteString("ModuleClass", "OnlineCode", hwDlhwInfo.OnlineCode);
                ini.WriteInteger("ModuleClass", "NIOCount", hwDlhwInfo.NIOCount);
                ini.WriteInteger("ModuleClass", "FileVersion", hwDlhwInfo.FileVersion);
                ini.WriteInteger("ModuleClass", "SynchID", hwDlhwInfo.SynchId);
                // FirmwareVersion is always written as the fixed text "1.00", whatever was loaded.
                ini.WriteString("ModuleClass", "FirmwareVersion", "1.00");


                // A bus block's section is found by rebuilding its name with the same rack and
                // slot rule the reader uses. A Bottom device with no matching block is skipped.
                // Blocks that match no Bottom device are not written.
                var moduleBusList = hwDlhwInfo.DeviceList.Where(x => x.PositionSide == ModulePosition.Bottom);
                foreach (var device in moduleBusList)
                {
                    // Example: rack 0 slot 3 gives "2", so blockNumber becomes "1" + "2" = "12";
                    // rack 1 slot 4 gives "24".
                    string blockNum = (device.RackNo == 0 ? device.SlotIndex - 1 : device.SlotIndex).ToString();
                    blockNumber = (device.RackNo + 1) + blockNum;
                    var busModuleBlock = hwDlhwInfo.ModuleBlockList.FirstOrDefault(x => x.BlockNumber.Equals(blockNumber));
                    if (busModuleBlock == null)
                    {
                        continue;
                    }
                    foreach (var param in busModuleBlock.ParamList)
                    {
                        string keyName = "Param" + param.Param_N;
                        // Bus parameters extend the six fields with Monitor, a comment count, the
                        // comments and DefaultValue. When Comments is null, the count is written
                        // as 1 and followed by one empty field. "v,t,2,1,a,d,m,1,,def" therefore
                        // reads back as one empty comment. An empty array writes count 0 plus an
                        // empty field.
                        string keyValue = param.Value + "," + param.Type + "," + param.Size + "," + (int)param.MdsFieldType + "," + param.Address
                            + "," + param.DataType + "," + param.Monitor + "," + (param.Comments == null ? 1 : param.Comments.Length) + ",";
                        if (param.Comments == null || param.Comments.Length < 1)
                        {
                            keyValue = keyValue + ",";
                        }
                        else
                        {
                            foreach (string comment in param.Comments)
                            {
                                keyValue = keyValue + comment + ",";
                            }
                        }
                        keyValue = keyValue + param.DefaultValue;
                        ini.WriteString(blockNumber, keyName, keyValue);
                    }
                    ini.WriteInteger(blockNumber, "MaxParamInst", busModuleBlock.MaxParmInst);
                    // Bus-block versions are written as four hex digits (258 → "0102"). The main
                    // block's version is written as a plain integer.
                    ini.WriteString(blockNumber, "Version", busModuleBlock.Version.ToString("X4"));
                }

                WriteSoftwareInfoToIni(ini);
                ini.SaveToFile(encoding: null);
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToSaveFile, path));
            }
            return MyResult<bool>.OK(true);
        }

        /// <summary>
        /// Writes the layout read by LoadDlhw_Ahemc. Every block uses six-field parameters with
        /// FieldType, and device lines end with a comment and a trailing comma. Rack data comes
        /// from the RackInst, RackInfo and RackId properties, not from RackList.
        /// </summary>
        private static MyResult<bool> SaveDlhw_AhEmc(HwDlhwInfo hwDlhwInfo, string path)
        {
            try
            {
                var ini = new Ini(path, isReadOnly: false, encoding: null);

                string blockNumber = "00";
                var moduleBlock = hwDlhwInfo.ModuleBlockList.FirstOrDefault(x => x.BlockNumber == blockNumber);
                if (moduleBlock == null)
                {
                    return MyResult<bool>.Failure("ModuleBlock has not main module.");
                }
                                
                foreach (var param in moduleBlock.ParamList)
                {
                    string keyName = "Param" + param.Param_N;
                    string keyValue = param.Value + "," + param.Type + "," + param.Size + "," + (int)param.FieldType + "," + param.Address + "," + param.DataType;
                    ini.WriteString(blockNumber, keyName, keyValue);
                }
                // Unlike the AH500 writer, this layout also writes MaxParamInst for the main
                // block. It writes Version as a decimal integer for every block.
                ini.WriteInteger(blockNumber, "MaxParamInst", moduleBlock.MaxParmInst);
                ini.WriteInteger(blockNumber, "Version", moduleBlock.Version);

                // Bus sections are located with the same rack and slot rule as the readers.
                // Devices without a matching block are skipped.
                var moduleBusList = hwDlhwInfo.DeviceList.Where(x => x.PositionSide == ModulePosition.Bottom);
                foreach (var device in moduleBusList)
                {
                    string blockNum = device.RackNo == 0 ? (device.SlotIndex - 1).ToString() : device.SlotIndex.ToString();
                    blockNumber = (device.RackNo + 1) + blockNum;
                    var busModuleBlock = hwDlhwInfo.ModuleBlockList.FirstOrDefault(x => x.BlockNumber.Equals(blockNumber));
                    if (busModuleBlock == null)
                    {
                        continue;
                    }
                    foreach (var param in busModuleBlock.ParamList)
                    {
                        string keyName = "Param" + param.Param_N;
                        string keyValue = param.Value + "," + param.Type + "," + param.Size + "," + (int)param.FieldType + "," + param.Address + "," + param.DataType;
                        ini.WriteString(blockNumber, keyName, keyValue);
                    }
                    ini.WriteInteger(blockNumber, "MaxParamInst", busModuleBlock.MaxParmInst);
                    ini.WriteInteger(blockNumber, "Version", busModuleBlock.Version);
                }

                ini.WriteString("ModuleClass", "HW_Check", hwDlhwInfo.HW_Check);

                // Rack1 is always written, and always as an empty value.
                ini.WriteString("ModuleClass", "Rack1", string.Empty);

                foreach (var device in hwDlhwInfo.DeviceList)
                {
                    string deviceNumberString = "Device" + device.Number;
                    string deviceNumberValue = device.RackNo + ",";
                    string moduleId = (device.PositionSide == ModulePosition.Right) ? device.ModuleId.ToString("X2") : device.ModuleId.ToString("X");

                    // The sync ID comes before the version, matching fields 4 and 5 in
                    // LoadDlhw_Ahemc. The final comma yields the empty 14th field that the
                    // reader's length check counts on.
                    deviceNumberValue = deviceNumberValue + device.SlotIndex + "," + device.ModuleName + "," + (moduleId) + "," + device.SyncId + "," + device.ModuleVersion + ","
                        + (int)device.InputDataType + "," + device.InputAddress + "," + device.InputLength + "," + (int)device.OutputDataType + "," + device.OutputAddress + "," + device.OutputLength +
                        "," + device.Comment + ",";
                    ini.WriteString("ModuleClass", deviceNumberString, deviceNumberValue);
                }

                ini.WriteInteger("ModuleClass", "FileVersion", hwDlhwInfo.FileVersion);
                ini.WriteString("ModuleClass", "DeviceInst", (hwDlhwInfo.DeviceList.Any() ? hwDlhwInfo.DeviceList.Max(x => x.Number) : 0).ToString());
                ini.WriteInteger("ModuleClass", "RackInst", hwDlhwInfo.RackInst);
                ini.WriteString("ModuleClass", "RackInfo", hwDlhwInfo.RackInfo);
                ini.WriteString("ModuleClass", "RackId", hwDlhwInfo.RackId);
                ini.WriteString("ModuleClass", "OnlineCode", hwDlhwInfo.OnlineCode);
                ini.WriteInteger("ModuleClass", "SysCommentCount", hwDlhwInfo.SysCommentList.Count);
                ini.WriteInteger("ModuleClass", "SynchID", hwDlhwInfo.SynchId);
                ini.WriteInteger("ModuleClass", "NIOCount", hwDlhwInfo.NIOCount);
                ini.WriteString("ModuleClass", "FirmwareVersion", "1.00");

                int numSys = 1;
                foreach (string item in hwDlhwInfo.SysCommentList)
                {
                    string commentNameTemp = "SysComment" + numSys;
                    ini.WriteString("ModuleClass", commentNameTemp, item);
                    numSys = numSys + 1;
                }

                WriteSoftwareInfoToIni(ini);
                ini.SaveToFile(encoding: null);
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToSaveFile, path));
            }
            return MyResult<bool>.OK(true);
        }

        #region LoadAHCPU

        /// <summary>
        /// Existence and parse state are checked before dispatch, so every format reader receives a
        /// loaded Ini. Device types not listed return WrongCpuValue. This includes AH503, AH504 and
        /// AH505, which Save does accept.
        /// </summary>
        public static MyResult<HwDlhwInfo> Load(DeviceType deviceType, string filePath)
        {
            if (!File.Exists(filePath))
            {
                return Common.Utility.MyResult<HwDlhwInfo>.Failure(string.Format(Message.FilePathDoesNotExist, filePath));
            }
            var ini = new Ini(filePath);
            if (!ini.IsFileLoaded)
            {
                return Common.Utility.MyResult<HwDlhwInfo>.Failure(Message.FileFail);
            }
            MyResult<HwDlhwInfo> result = null;
            switch (deviceType)
            {
                case DeviceType.AS300:
                    result = LoadDlhw_As(ini);
                    break;
                case DeviceType.AS300RTU_RS:
                    result = LoadDlhw_AsRtu(ini);
                    break;
                case DeviceType.AHCPU5x0: // the AH5x0 CPUs (DdfMappingTable.GetDeviceType) are of the AH500 family
                case DeviceType.AH500:
                case DeviceType.AH500PDMC:
                case DeviceType.AH500EthernetIP:
                case DeviceType.AH510:
                case DeviceType.AH510ModbusTCP:
                case DeviceType.AH03SP:
                    result = LoadDlhw_Ah5x1(ini);
                    break;
                case DeviceType.AHemc:
                    result = LoadDlhw_Ahemc(ini);
                    break;
                default:
                    return MyResult<HwDlhwInfo>.Failure(Message.WrongCpuValue);
            }

            // A reader's failure is returned unchanged, with the reader's own message.
            if (!result.Result)
            {
                return result;
            }
            if (result != null)
            {
                // DeviceType is stamped on the result here because none of the readers set it, and
                // Save dispatches on it.
                result.ReturnValue.DeviceType = deviceType;
                return result;
            }

            return MyResult<HwDlhwInfo>.Failure(Message.WrongFileFormat);
        }

        public static MyResult<bool> Save(HwDlhwInfo hwDlhwInfo, string path)
        {
            try
            {
                var directory = Path.GetDirectoryName(path);
                if (!Directory.Exists(directory))
                {
                    directory.CreateAndSetEveryone();
                }
                // Writing empty text creates or truncates the file, so each writer starts with no
                // keys. Sections left from an earlier save, such as a bus block no longer in
                // ModuleBlockList, do not survive. Any failure while preparing the directory or
                // the file returns FailedToCreateFile before a writer runs.
                File.WriteAllText(path, string.Empty);
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToCreateFile, path));
            }
            MyResult<bool> result = null;
            // The file has already been emptied at this point, so a device type without a writer,
            // such as AS300RTU_RS, leaves an empty file and returns WrongCpuValue.
            switch (hwDlhwInfo.DeviceType)
            {
                case DeviceType.AS300:
                    result = SaveDlhw_As(hwDlhwInfo, path);
                    break;
                case DeviceType.AHCPU5x0:
                case DeviceType.AH500:
                case DeviceType.AH503:
                case DeviceType.AH504:
                case DeviceType.AH505:
                case DeviceType.AH500PDMC:
                case DeviceType.AH500EthernetIP:
                case DeviceType.AH510:
                case DeviceType.AH510ModbusTCP:
                case DeviceType.AH03SP:
                    result = SaveDlhw_Ah500(hwDlhwInfo, path);
                    break;
                case DeviceType.AHemc:
                    result = SaveDlhw_AhEmc(hwDlhwInfo, path);
                    break;
                default:
                    return MyResult<bool>.Failure(Message.WrongCpuValue);
            }
            return result;
        }

        /// <summary>
        /// Writes the HWCONFIG section: a fixed IsFromHW4 flag, plus the running build's test flag
        /// and file version. Every writer calls it just before SaveToFile. None of the readers load
        /// this section; the AS readers also pass over it because its name is not numeric.
        /// </summary>
        internal static void WriteSoftwareInfoToIni(Ini ini)
        {
            //Software information
            ini.WriteBoolean("HWCONFIG", "IsFromHW4", true);
            ini.WriteBoolean("HWCONFIG", "IsTestVersion", ProjectInfo.IsTestVersion);
            ini.WriteString("HWCONFIG", "SwVer", ProjectInfo.FullFileVersion);
        }

        /// <summary>
        /// Reads the AS300 layout, which has two forms chosen by the DUP section's IsFromDUP flag.
        /// The binary form keeps hex strings that are decoded into AsSeriesInfo. The text form has
        /// numbered module-block sections and Device lines. The DUP header values are read in both
        /// cases, so SaveDlhw_As can write them back.
        /// </summary>
        private static MyResult<HwDlhwInfo> LoadDlhw_As(Ini ini)
        {
            var hwDlhwInfo = new HwDlhwInfo();

            try
            {
                hwDlhwInfo.HW_Check = ini.ReadString("ModuleClass", "HW_Check");
                hwDlhwInfo.FileVersion = ini.ReadInteger("ModuleClass", "FileVersion");
                hwDlhwInfo.RowCount = ini.ReadInteger("ModuleClass", "RowCount", 1);
                hwDlhwInfo.OnlineCode = ini.ReadString("ModuleClass", "OnlineCode", "00");
                hwDlhwInfo.SynchId = ini.ReadInteger("ModuleClass", "SynchID", 0);

                hwDlhwInfo.PLCParameterSize = ini.ReadInteger("DUP", "PLCParameterSize");
                hwDlhwInfo.PLCParameterData = ini.ReadString("DUP", "PLCParameterData", string.Empty, hwDlhwInfo.PLCParameterSize + 1);
                hwDlhwInfo.IOModuleSize = ini.ReadInteger("DUP", "IOModuleSize");
                hwDlhwInfo.IOModuleData = ini.ReadString("DUP", "IOModuleData", string.Empty, hwDlhwInfo.IOModuleSize + 1);
                hwDlhwInfo.IsFromDUP = ini.ReadBoolean("DUP", "IsFromDUP", false);
                hwDlhwInfo.CPUVersion = ini.ReadInteger("DUP", "CPUVersion");
                hwDlhwInfo.OnlineCodeForDup = ini.ReadInteger("DUP", "OnlineCode");
                hwDlhwInfo.DDFVersion = ini.ReadInteger("DUP", "DDFVersion");
                hwDlhwInfo.CPUSerial = ini.ReadInteger("DUP", "CPUSerial");

                if (hwDlhwInfo.IsFromDUP)
                {
                    // AsSeriesInfo is created only for the binary form. For text-form files it is
                    // left unset.
                    hwDlhwInfo.AsSeriesInfo = new AsSeriesInfo();

                    //Parse IOModuleData
                    var iolist = hwDlhwInfo.IOModuleData.ConvertHexStringToBytes();
                    // The IO data is decoded only when IOModuleSize is positive and half of it
                    // equals the decoded byte count. For example, a size of 40 needs 20 bytes.
                    // Otherwise parsing is skipped, and RackInfoList stays unset.
                    if (hwDlhwInfo.IOModuleSize > 0 && hwDlhwInfo.IOModuleSize / 2 == iolist.Length)
                    {
                        using (var ms = new MemoryStream(iolist))
                        {
                            using (var br = new BinaryReader(ms))
                            {
                                int start = 0;
                                // Each package is a 16-bit size, a 16-bit type, a body and a
                                // 16-bit trailer that is discarded. start advances by size + 4, so
                                // the size covers the body plus two bytes. Example: a type 0
                                // package of size 7 has a 1-byte count and 4 remote bytes, 11
                                // bytes in all.
                                while (start < iolist.Length)
                                {
                                    // Multi-byte values are passed through ReverseBytes after
                                    // BinaryReader's little-endian read. The two checksums in
                                    // types 2 and 3 are stored as read.
                                    ushort packageSize = br.ReadUInt16().ReverseBytes();
                                    ushort typeId = br.ReadUInt16().ReverseBytes();
                                    switch (typeId)
                                    {
                                        case 0x00:
                                            // Type 0 creates the CPU rack, numbered 1, with the
                                            // given module count, followed by one count byte per
                                            // remote rack. Each nonzero entry i becomes rack i +
                                            // 2, so entry 0 becomes rack 2. Zero entries add no
                                            // rack, which leaves gaps in the numbering, but they
                                            // stay in RemoteModuleAmount.
                                            hwDlhwInfo.AsSeriesInfo.MpuModuleAmount = br.ReadByte();
                                            if (hwDlhwInfo.AsSeriesInfo.RackInfoList == null)
                                            {
                                                hwDlhwInfo.AsSeriesInfo.RackInfoList = new List<AsSeriesRackInfo>();
                                            }
                                            var rackInfo = new AsSeriesRackInfo(1, hwDlhwInfo.AsSeriesInfo.MpuModuleAmount);
                                            hwDlhwInfo.AsSeriesInfo.RackInfoList.Add(rackInfo);
                                            ushort length = (ushort)(packageSize - 3);
                                            hwDlhwInfo.AsSeriesInfo.RemoteModuleAmount = new byte[length];
                                            for (int i = 0; i < length; i++)
                                            {
                                                hwDlhwInfo.AsSeriesInfo.RemoteModuleAmount[i] = br.ReadByte();
                                                if (hwDlhwInfo.AsSeriesInfo.RemoteModuleAmount[i] > 0)
                                                {
                                                    var item = new AsSeriesRackInfo(i + 2, hwDlhwInfo.AsSeriesInfo.RemoteModuleAmount[i]);
                                                    hwDlhwInfo.AsSeriesInfo.RackInfoList.Add(item);
                                                }
                                            }
                                            break;
                                        case 0x01:
                                            // Type 1 carries a rack, a starting slot ID, the power
                                            // module ID, a slot count, and 20 bytes per slot. Slot
                                            // IDs count up from the start (sid 3, count 2 → 3 and
                                            // 4). The lookup relies on an earlier type 0 package
                                            // having created the rack list and this rack.
                                            byte bid = br.ReadByte();
                                            byte sid = br.ReadByte();
                                            var rack = hwDlhwInfo.AsSeriesInfo.RackInfoList.Where(x => x.BID == bid).FirstOrDefault();
                                            rack.PowerModuleId = br.ReadUInt16().ReverseBytes();
                                            byte slotCount = br.ReadByte();
                                            for (int i = 0; i < slotCount; i++)
                                            {
                                                var item = new AsSeriesSlotInfo
                                                {
                                                    SID = (byte)(sid + i),
                                                };
                                                if (item.AsSlotConfigData == null)
                                                {
                                                    item.AsSlotConfigData = new AsSlotConfigData();
                                                }
                                                item.AsSlotConfigData.ModuleId = br.ReadUInt16().ReverseBytes();
                                                item.AsSlotConfigData.Version = br.ReadUInt32().ReverseBytes();
                                                item.AsSlotConfigData.XStartNo = br.ReadByte();
                                                item.AsSlotConfigData.XLength = br.ReadByte();
                                                item.AsSlotConfigData.YStartNo = br.ReadByte();
                                                item.AsSlotConfigData.YLength = br.ReadByte();
                                                item.AsSlotConfigData.DInStartNo = br.ReadUInt16().ReverseBytes();
                                                item.AsSlotConfigData.DInLength = br.ReadByte();
                                                item.AsSlotConfigData.DOutStartNo = br.ReadUInt16().ReverseBytes();
                                                item.AsSlotConfigData.DOutLength = br.ReadByte();
                                                item.AsSlotConfigData.Buffer1DStartNo = br.ReadUInt16().ReverseBytes();
                                                item.AsSlotConfigData.Buffer2DStartNo = br.ReadUInt16().ReverseBytes();
                                                rack.SlotInfoList.Add(item);
                                            }
                                            break;
                                        case 0x02:
                                            // Type 2 stores the IO configuration checksum as read
                                            // and the quantity byte-swapped.
                                            hwDlhwInfo.AsSeriesInfo.IOConfigChecksum = br.ReadUInt16();
                                            hwDlhwInfo.AsSeriesInfo.IOConfigQuantity = br.ReadUInt16().ReverseBytes();
                                            break;
                                        case 0x03:
                                            // Type 3 fills in the configuration words of a slot
                                            // that an earlier type 1 package created for the same
                                            // rack. The word count comes first, then the words,
                                            // then a checksum.
                                            bid = br.ReadByte();
                                            sid = br.ReadByte();
                                            rack = hwDlhwInfo.AsSeriesInfo.RackInfoList.Where(x => x.BID == bid).FirstOrDefault();
                                            var slotInfo = rack.SlotInfoList.Where(x => x.SID == sid).FirstOrDefault();
                                            slotInfo.ConfigDataLength = br.ReadUInt16().ReverseBytes();
                                            if (slotInfo.ConfigDataLength != 0)
                                            {
                                                slotInfo.ConfigData = new List<ushort>();
                                                for (int i = 0; i < slotInfo.ConfigDataLength; i++)
                                                {
                                                    slotInfo.ConfigData.Add(br.ReadUInt16().ReverseBytes());
                                                }
                                            }
                                            slotInfo.ConfigDataChecksum = br.ReadUInt16();
                                            break;
                                    }

                                    // The trailer is read whatever the type. An unknown type ID
                                    // reads no body before this point.
                                    br.ReadUInt16();
                                    //next item
                                    start = start + packageSize + 4;
                                }
                            }
                        }
                    }

                    // In the binary form, CpuSlotInfo and ParameterInfoList always exist after
                    // this, even when there is no PLC data.
                    if (hwDlhwInfo.AsSeriesInfo.CpuSlotInfo == null)
                    {
                        hwDlhwInfo.AsSeriesInfo.CpuSlotInfo = new AsSeriesSlotInfo();
                    }
                    if (hwDlhwInfo.AsSeriesInfo.CpuSlotInfo.ParameterInfoList == null)
                    {
                        hwDlhwInfo.AsSeriesInfo.CpuSlotInfo.ParameterInfoList = new List<ParameterInfo>();
                    }

                    //Parse PLCParameterData
                    var plclist = hwDlhwInfo.PLCParameterData.ConvertHexStringToBytes();
                    // The same half-size check applies to the PLC data. The CPU serial selects a
                    // module whose DeviceNet master DDF lists the data exchange addresses used to
                    // classify each record.
                    if (hwDlhwInfo.PLCParameterSize > 0 && hwDlhwInfo.PLCParameterSize / 2 == plclist.Length)
                    {
                        ModuleBase pCpu = ModuleBaseFactory.CreateModuleBase((ushort)hwDlhwInfo.CPUSerial);
                        pCpu.LoadFieldBus(ProtocolType.DeviceNetMaster);
                        var ddfInfo = pCpu.FieldBus.HardwareConfiguration.DdfInfo;
                        using (var ms = new MemoryStream(plclist))
                        {
                            using (var br = new BinaryReader(ms))
                            {
                                int start = 0;
                                while (start < plclist.Length)
                                {
                                    // Each record is a 32-bit start address, a 16-bit word count,
                                    // the words and a 16-bit trailer, 8 + 2 × wordCount bytes in
                                    // all. For example, 3 words take 14 bytes.
                                    uint beginAddr = br.ReadUInt32().ReverseBytes();
                                    ushort wordCount = br.ReadUInt16().ReverseBytes();
                                    //check data exchange
                                    bool isDataExchange = false;
                                    foreach (IDataExchange de in ddfInfo.UserDefine.PLC.DataExchangeList)
                                    {
                                        // The DDF address is parsed as hex, so "0100" matches a
                                        // record address of 256. The first matching entry is used,
                                        // and the break ends the search.
                                        if (beginAddr == Convert.ToUInt16(de.Address, 16))
                                        {
                                            isDataExchange = true;
                                            //match the data exchange
                                            var dataExchange = new AsDataExchange()
                                            {
                                                Id = (byte)de.Id,
                                                Name = de.Name,
                                            };
                                            //protocol type
                                            if (de.ProtocolType == ProtocolType.DeviceNetSlave)
                                            {
                                                // Only DeviceNetSlave is kept as it is; any other
                                                // protocol is treated as Modbus TCP slave. That
                                                // choice decides whether each item contains a 4-byte
                                                // remote IP.
                                                dataExchange.ProtocolType = ProtocolType.DeviceNetSlave;
                                            }
                                            else
                                            {
                                                dataExchange.ProtocolType = ProtocolType.ModbusTcpSlave;
                                            }
                                            //connections
                                            dataExchange.Connections = Convert.ToUInt16(de.MaxConnections);
                                            dataExchange.BeginAddress = Convert.ToUInt16(de.Address, 16);

                                            bool isModbus = dataExchange.ProtocolType == ProtocolType.ModbusTcpSlave ? true : false;

                                            if (dataExchange.DataExchangeItemList == null)
                                            {
                                                dataExchange.DataExchangeItemList = new List<AsDataExchangeItem>();
                                            }
                                            if (wordCount > 0)
                                            {
                                                // The number of items read comes from the DDF's
                                                // MaxConnections, not from the record. Each Modbus
                                                // item is 52 bytes and each DeviceNet item 48.
                                                // Example: 2 Modbus connections take 104 bytes plus
                                                // OpMode, reserved byte and checksum (108), which
                                                // matches a word count of 54. start only advances
                                                // correctly when the two agree.
                                                for (ushort i = 0; i < dataExchange.Connections; i++)
                                                {
                                                    var item = new AsDataExchangeItem
                                                    {
                                                        Enabled = br.ReadUInt16().ReverseBytes(),
                                                        StationId = br.ReadUInt16().ReverseBytes(),
                                                    };
                                                    if (isModbus)
                                                    {
                                                        item.RemoteIp = br.ReadBytes(4);
                                                    }
                                                    item.RemoteDeviceType = br.ReadBytes(8);
                                                    item.RemoteDeviceFirmwareVersion = br.ReadBytes(4);
                                                    item.Reserved1 = br.ReadUInt16().ReverseBytes();
                                                    item.Reserved2 = br.ReadByte();
                                                    item.AddressType = br.ReadByte();
                                                    item.OutAddress = br.ReadUInt32().ReverseBytes();
                                                    item.WriteAddress = br.ReadUInt32().ReverseBytes();
                                                    item.InAddress = br.ReadUInt32().ReverseBytes();
                                                    item.ReadAddress = br.ReadUInt32().ReverseBytes();
                                                    item.WriteQuantity = br.ReadUInt16().ReverseBytes();
                                                    item.ReadQuantity = br.ReadUInt16().ReverseBytes();
                                                    item.WriteFunctionCode = br.ReadUInt16().ReverseBytes();
                                                    item.ReadFunctionCode = br.ReadUInt16().ReverseBytes();
                                                    item.RequestPacketInterval = br.ReadUInt16().ReverseBytes();
                                                    item.Timeout = br.ReadUInt16().ReverseBytes();
                                                    dataExchange.DataExchangeItemList.Add(item);
                                                }
                                                // After the items come one OpMode byte, then either
                                                // a reserved byte (Modbus) or an auto-scan flag,
                                                // then a checksum and a discarded trailer.
                                                dataExchange.OpMode = br.ReadByte();
                                                if (isModbus)
                                                {
                                                    dataExchange.Reserved = br.ReadByte();
                                                }
                                                else
                                                {
                                                    dataExchange.AutoScanEnable = br.ReadByte();
                                                }
                                                dataExchange.Checksum = br.ReadUInt16().ReverseBytes();
                                                br.ReadUInt16();
                                            }

                                            hwDlhwInfo.AsSeriesInfo.CpuSlotInfo.DataExchangeList.Add(dataExchange);
                                            // start advances by the record's declared size,
                                            // whatever number of bytes the items above consumed.
                                            start = start + (wordCount * 2) + 8;

                                            break;
                                        }
                                    }
                                    if (!isDataExchange)
                                    {
                                        // A record whose address matches no data exchange is kept
                                        // as raw words under its address and count, and its
                                        // trailer is discarded.
                                        var paramInfo = new ParameterInfo
                                        {
                                            BeginAddr = beginAddr,
                                            WordCount = wordCount,
                                            DataList = new List<ushort>()
                                        };
                                        if (paramInfo.WordCount > 0)
                                        {
                                            for (int i = 0; i < paramInfo.WordCount; i++)
                                            {
                                                paramInfo.DataList.Add(br.ReadUInt16().ReverseBytes());
                                            }
                                        }
                                        br.ReadUInt16();

                                        hwDlhwInfo.AsSeriesInfo.CpuSlotInfo.ParameterInfoList.Add(paramInfo);
                                        start = start + (wordCount * 2) + 8;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // In the text form, FileVersion 1 splits on character 11 and marks empty
                    // values with "_". Every other version splits on commas.
                    bool isNoUseDot = hwDlhwInfo.FileVersion == 1;
                    char splitter = isNoUseDot ? (char)11 : ',';

                    string[] SV;
                    var strTemp = ini.ReadString("ModuleClass", "Device2");
                    if (string.IsNullOrEmpty(strTemp))
                    {
                        return MyResult<HwDlhwInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
                    }
                    SV = strTemp.Split(splitter);
                    // The probe needs at least 14 fields and a module name that starts with "AS".
                    // The name is field 3 here because field 1 holds the position code.
                    if (SV.Length < 14)
                    {
                        return MyResult<HwDlhwInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
                    }
                    if (!SV[3].StartsWith("AS"))
                    {
                        return MyResult<HwDlhwInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
                    }

                    #region ModuleBlock

                    // Each section whose name parses as an integer is treated as a module block,
                    // for example "12" or "00". Sections such as ModuleClass, DUP and HWCONFIG are
                    // skipped. Blocks are added in section order.
                    foreach (var blockNumber in ini.GetAllSectionNames())
                    {
                        //only ModuleBlock(not ModuleClass)
                        if (!int.TryParse(blockNumber, out int number))
                        {
                            continue;
                        }

                        var moduleBlock = new ModuleBlock
                        {
                            BlockNumber = blockNumber,
                            MaxParmInst = ini.ReadInteger(blockNumber, "MaxParamInst"),
                            Version = ini.ReadInteger(blockNumber, "Version"),
                        };

                        var keys = ini.GetAllKeys(blockNumber);
                        foreach (var key in keys)
                        {
                            //only Param
                            Regex ParamCount = new Regex(@"^Param([0-9]+)$");
                            Match ParamCountMatch = ParamCount.Match(key.Trim());
                            if (!ParamCountMatch.Success)
                            {
                                continue;
                            }

                            SV = ini.ReadString(blockNumber, key).Split(splitter);
                            // A "_" placeholder in a version 1 file means an empty value.
                            if (isNoUseDot && SV[0] == "_")
                            {
                                SV[0] = string.Empty;
                            }
                            uint param_n = Convert.ToUInt32(ParamCountMatch.Groups[1].Value);
                            var param = new Param
                            {
                                Param_N = param_n,
                                Value = SV[0],
                            };
                            param.Type = SV[1];
                            param.Size = Convert.ToUInt32(SV[2]);
                            try
                            {
                                param.FieldType = SV[3].ChangeToEnum<FieldType>();
                            }
                            catch (OverflowException)
                            {
                                param.FieldType = FieldType.OTHER;
                            }
                            param.Address = SV[4];
                            param.DataType = SV[5];
                            // IP, station name and card name values are stored as Base64 and
                            // decoded here. SaveDlhw_As encodes them again when writing.
                            switch (param.FieldType)
                            {
                                case FieldType.IP:
                                case FieldType.STATION_NAME:
                                case FieldType.CARD_NAME:
                                    param.Value = AnsiStrDecoder(param.Value);
                                    break;
                            }

                            moduleBlock.ParamList.Add(param);
                        }
                        hwDlhwInfo.ModuleBlockList.Add(moduleBlock);
                    }

                    #endregion

                    #region Device

                    // This layout counts devices with ModuleInst, not DeviceInst. Keys are still
                    // Device1..N, and missing or short lines are skipped.
                    int moduleInst = ini.ReadInteger("ModuleClass", "ModuleInst");

                    for (int i = 1; i <= moduleInst; i++)
                    {
                        string devName = "Device" + i;
                        if (string.IsNullOrEmpty(ini.ReadString("ModuleClass", devName)))
                        {
                            continue;
                        }
                        SV = ini.ReadString("ModuleClass", devName).Split(splitter);
                        if (SV.Length < 14)
                        {
                            continue;
                        }

                        //device
                        var device = new Device
                        {
                            Number = Convert.ToUInt32(devName.Replace("Device", string.Empty)),
                            RackNo = Convert.ToUInt16(SV[0]),
                        };

                        // Position is stored as an explicit code: 0 is Right, 1 is Left and 2 is
                        // Bottom. Any other code leaves PositionSide at its default value.
                        switch (SV[1].Trim())
                        {
                            case "0":
                                device.PositionSide = ModulePosition.Right;
                                break;
                            case "1":
                                device.PositionSide = ModulePosition.Left;
                                break;
                            case "2":
                                device.PositionSide = ModulePosition.Bottom;
                                break;
                        }
                        // Remaining fields: slot, name, decimal module ID, version, sync ID, input
                        // type, address and length, output type, address and length, label,
                        // comment. ChangeToEnum has no fallback here, so any conversion error
                        // fails the load.
                        device.SlotIndex = Convert.ToUInt16(SV[2]);
                        device.ModuleName = SV[3];
                        device.ModuleId = Convert.ToInt32(SV[4]);
                        device.ModuleVersion = Convert.ToInt32(SV[5]);
                        device.SyncId = Convert.ToUInt16(SV[6]);
                        device.InputDataType = SV[7].ChangeToEnum<DataType>();
                        device.InputAddress = Convert.ToUInt16(SV[8]);
                        device.InputLength = Convert.ToUInt32(SV[9]);
                        device.OutputDataType = SV[10].ChangeToEnum<DataType>();
                        device.OutputAddress = Convert.ToUInt32(SV[11]);
                        device.OutputLength = Convert.ToUInt32(SV[12]);
                        device.ModuleLabel = SV[13];
                        // Label and comment use the same "_" placeholder as parameter values in
                        // version 1 files.
                        if (isNoUseDot && device.ModuleLabel == "_")
                        {
                            device.ModuleLabel = string.Empty;
                        }
                        device.Comment = SV[14];
                        if (isNoUseDot && device.Comment == "_")
                        {
                            device.Comment = string.Empty;
                        }
                        hwDlhwInfo.DeviceList.Add(device);
                    }

                    #endregion

                    #region Comments

                    // System comments are read exactly as in the AH readers.
                    int numSys = ini.ReadInteger("ModuleClass", "SysCommentCount");

                    for (int i = 1; i <= numSys; i++)
                    {
                        string commentNameTemp = "SysComment" + i;
                        string commentValueTemp = ini.ReadString("ModuleClass", commentNameTemp);

                        hwDlhwInfo.SysCommentList.Add(commentValueTemp);
                    }
                    #endregion
                }
            }
            catch (Exception)
            {
                return MyResult<HwDlhwInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
            }

            return MyResult<HwDlhwInfo>.OK(hwDlhwInfo);
        }

        /// <summary>
        /// Parses the text form exactly as LoadDlhw_As does, without the DUP branch. It also reads
        /// IO counts and addresses from ModuleClass and the RTUpkt section, whose values are kept
        /// as raw strings or integers without further decoding.
        /// </summary>
        private static MyResult<HwDlhwInfo> LoadDlhw_AsRtu(Ini ini)
        {
            var hwDlhwInfo = new HwDlhwInfo();

            try
            {
                hwDlhwInfo.HW_Check = ini.ReadString("ModuleClass", "HW_Check");
                hwDlhwInfo.FileVersion = ini.ReadInteger("ModuleClass", "FileVersion");
                hwDlhwInfo.RowCount = ini.ReadInteger("ModuleClass", "RowCount", 1);
                hwDlhwInfo.OnlineCode = ini.ReadString("ModuleClass", "OnlineCode", "00");
                hwDlhwInfo.SynchId = ini.ReadInteger("ModuleClass", "SynchID", 0);

                // X and Y counts, addresses and final addresses are read with defaults of 0 or an
                // empty string.
                hwDlhwInfo.XCount = ini.ReadInteger("ModuleClass", "X_Cnt", 0);
                hwDlhwInfo.YCount = ini.ReadInteger("ModuleClass", "Y_Cnt", 0);
                hwDlhwInfo.XAddress = ini.ReadString("ModuleClass", "X_Addr", string.Empty);
                hwDlhwInfo.YAddress = ini.ReadString("ModuleClass", "Y_Addr", string.Empty);
                hwDlhwInfo.DStartAddress = ini.ReadInteger("ModuleClass", "StartAddr", 0);
                hwDlhwInfo.DFinalAddress = ini.ReadInteger("ModuleClass", "FinalAddr", 0);
                hwDlhwInfo.XFinalAddress = ini.ReadInteger("ModuleClass", "X_Final", 0);
                hwDlhwInfo.YFinalAddress = ini.ReadInteger("ModuleClass", "Y_Final", 0);

                bool isNoUseDot = hwDlhwInfo.FileVersion == 1;
                char splitter = isNoUseDot ? (char)11 : ',';

                string[] SV;
                var strTemp = ini.ReadString("ModuleClass", "Device2");
                if (string.IsNullOrEmpty(strTemp))
                {
                    return MyResult<HwDlhwInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
                }
                SV = strTemp.Split(splitter);
                if (SV.Length < 14)
                {
                    return MyResult<HwDlhwInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
                }
                if (!SV[3].StartsWith("AS"))
                {
                    return MyResult<HwDlhwInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
                }

                #region ModuleBlock

                foreach (var blockNumber in ini.GetAllSectionNames())
                {
                    //only ModuleBlock(not ModuleClass)
                    if (!int.TryParse(blockNumber, out int number))
                    {
                        continue;
                    }

                    var moduleBlock = new ModuleBlock
                    {
                        BlockNumber = blockNumber,
                        MaxParmInst = ini.ReadInteger(blockNumber, "MaxParamInst"),
                        Version = ini.ReadInteger(blockNumber, "Version"),
                    };

                    var keys = ini.GetAllKeys(blockNumber);
                    foreach (var key in keys)
                    {
                        //only Param
                        Regex ParamCount = new Regex(@"^Param([0-9]+)$");
                        Match ParamCountMatch = ParamCount.Match(key.Trim());
                        if (!ParamCountMatch.Success)
                        {
                            continue;
                        }

                        SV = ini.ReadString(blockNumber, key).Split(splitter);
                        if (isNoUseDot && SV[0] == "_")
                        {
                            SV[0] = string.Empty;
                        }
                        uint param_n = Convert.ToUInt32(ParamCountMatch.Groups[1].Value);
                        var param = new Param
                        {
                            Param_N = param_n,
                            Value = SV[0],
                        };
                        param.Type = SV[1];
                        param.Size = Convert.ToUInt32(SV[2]);
                        try
                        {
                            param.FieldType = SV[3].ChangeToEnum<FieldType>();
                        }
                        catch (OverflowException)
                        {
                            param.FieldType = FieldType.OTHER;
                        }
                        param.Address = SV[4];
                        param.DataType = SV[5];
                        switch (param.FieldType)
                        {
                            case FieldType.IP:
                            case FieldType.STATION_NAME:
                            case FieldType.CARD_NAME:
                                param.Value = AnsiStrDecoder(param.Value);
                                break;
                        }

                        moduleBlock.ParamList.Add(param);
                    }
                    hwDlhwInfo.ModuleBlockList.Add(moduleBlock);
                }

                #endregion

                #region Device

                int moduleInst = ini.ReadInteger("ModuleClass", "ModuleInst");

                for (int i = 1; i <= moduleInst; i++)
                {
                    string devName = "Device" + i;
                    if (string.IsNullOrEmpty(ini.ReadString("ModuleClass", devName)))
                    {
                        continue;
                    }
                    SV = ini.ReadString("ModuleClass", devName).Split(splitter);
                    if (SV.Length < 14)
                    {
                        continue;
                    }

                    //device
                    var device = new Device
                    {
                        Number = Convert.ToUInt32(devName.Replace("Device", string.Empty)),
                        RackNo = Convert.ToUInt16(SV[0]),
                    };

                    switch (SV[1].Trim())
                    {
                        case "0":
                            device.PositionSide = ModulePosition.Right;
                            break;
                        case "1":
                            device.PositionSide = ModulePosition.Left;
                            break;
                        case "2":
                            device.PositionSide = ModulePosition.Bottom;
                            break;
                    }
                    device.SlotIndex = Convert.ToUInt16(SV[2]);
                    device.ModuleName = SV[3];
                    device.ModuleId = Convert.ToInt32(SV[4]);
                    device.ModuleVersion = Convert.ToInt32(SV[5]);
                    device.SyncId = Convert.ToUInt16(SV[6]);
                    device.InputDataType = SV[7].ChangeToEnum<DataType>();
                    device.InputAddress = Convert.ToUInt16(SV[8]);
                    device.InputLength = Convert.ToUInt32(SV[9]);
                    device.OutputDataType = SV[10].ChangeToEnum<DataType>();
                    device.OutputAddress = Convert.ToUInt32(SV[11]);
                    device.OutputLength = Convert.ToUInt32(SV[12]);
                    device.ModuleLabel = SV[13];
                    if (isNoUseDot && device.ModuleLabel == "_")
                    {
                        device.ModuleLabel = string.Empty;
                    }
                    device.Comment = SV[14];
                    if (isNoUseDot && device.Comment == "_")
                    {
                        device.Comment = string.Empty;
                    }
                    hwDlhwInfo.DeviceList.Add(device);
                }

                #endregion

                #region Comments

                int numSys = ini.ReadInteger("ModuleClass", "SysCommentCount");

                for (int i = 1; i <= numSys; i++)
                {
                    string commentNameTemp = "SysComment" + i;
                    string commentValueTemp = ini.ReadString("ModuleClass", commentNameTemp);

                    hwDlhwInfo.SysCommentList.Add(commentValueTemp);
                }
                #endregion

                #region RTUpkt

                // RTUpkt values are copied without interpretation, so callers must parse them
                // themselves.
                hwDlhwInfo.RTU = ini.ReadString("RTUpkt", "RTU");
                hwDlhwInfo.Default = ini.ReadBoolean("RTUpkt", "Default");
                hwDlhwInfo.IOLength = ini.ReadString("RTUpkt", "IOLength");
                hwDlhwInfo.RTUSetting = ini.ReadString("RTUpkt", "RTU_Setting");
                hwDlhwInfo.RTUEthernetBasic = ini.ReadString("RTUpkt", "RTU_Ethernet_Basic");
                hwDlhwInfo.RTUEthernetAdvance = ini.ReadString("RTUpkt", "RTU_Ethernet_Advance");
                hwDlhwInfo.RTUSettingStartAddress = ini.ReadInteger("RTUpkt", "RTU_Setting_Begin");
                hwDlhwInfo.RTUEthernetBasicStartAddress = ini.ReadInteger("RTUpkt", "Eth_Basic_Begin");
                hwDlhwInfo.RTUEthernetAdvanceStartAddress = ini.ReadInteger("RTUpkt", "Eth_Advanced_Begin");

                hwDlhwInfo.DIOLength = ini.ReadString("RTUpkt", "DIO_IOLength");
                hwDlhwInfo.DIOConfigData = ini.ReadString("RTUpkt", "DIO_ConfigData");
                hwDlhwInfo.NewDIOConfigData = ini.ReadString("RTUpkt", "NewDIO_ConfigData");
                hwDlhwInfo.DIOHasConfigData = ini.ReadString("RTUpkt", "DIOHasConfigData");

                hwDlhwInfo.AIOCount = ini.ReadInteger("RTUpkt", "AIO_cnt");
                hwDlhwInfo.DIOCount = ini.ReadInteger("RTUpkt", "DIO_cnt");
                hwDlhwInfo.CPUSetting = ini.ReadInteger("RTUpkt", "CPUSetting");
                hwDlhwInfo.IO01_IOTableData = ini.ReadString("RTUpkt", "IO1");
                #region IO3
                // IO3_ keys are numbered from 0 and there are ModuleInst - 1 of them. ModuleInst 4
                // reads IO3_0 to IO3_2, and ModuleInst 0 or 1 reads none.
                for (int i = 0; i < moduleInst - 1; i++)
                {
                    string noName = "IO3_" + i;
                    string noVaule = ini.ReadString("RTUpkt", noName);
                    hwDlhwInfo.IO03_IOConfigurationList.Add(noVaule);
                }
                #endregion
                hwDlhwInfo.IO16_RTUModuleCount = ini.ReadString("RTUpkt", "IO16");
                hwDlhwInfo.IO18_ModuleChecksumAndCount = ini.ReadString("RTUpkt", "IO18");
                hwDlhwInfo.IO22_IOTableCode = ini.ReadString("RTUpkt", "IO22");
                hwDlhwInfo.IOTableChecksum = ini.ReadString("RTUpkt", "IOTableChecksum");

                #region AIO
                // AIO_ keys are numbered from 1 up to AIO_cnt, so an AIO count of 0 leaves AIOList
                // empty.
                for (int i = 1; i <= hwDlhwInfo.AIOCount; i++)
                {
                    string noName = "AIO_" + i;
                    string noVaule = ini.ReadString("RTUpkt", noName);
                    hwDlhwInfo.AIOList.Add(noVaule);
                }
                #endregion

                #endregion

            }
            catch (Exception)
            {
                return MyResult<HwDlhwInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
            }

            return MyResult<HwDlhwInfo>.OK(hwDlhwInfo);
        }

        /// <summary>
        /// Save .dlhw for AS.
        /// </summary>
        private static MyResult<bool> SaveDlhw_As(HwDlhwInfo hwDlhwInfo, string path)
        {
            try
            {
                // Always writes the text form, whatever IsFromDUP says. The DUP hex strings are
                // written back as stored, and AsSeriesInfo is never encoded again.
                var ini = new Ini(path, isReadOnly: false, encoding: null);
                #region ModuleBlock

                // Every entry in ModuleBlockList is written under its own BlockNumber section. The
                // AH writers instead select blocks through devices.
                foreach (var moduleBlock in hwDlhwInfo.ModuleBlockList)
                {
                    string blockNumber = moduleBlock.BlockNumber;

                    foreach (var param in moduleBlock.ParamList)
                    {
                        string keyName = "Param" + param.Param_N;
                        string keyValue = param.Value;
                        // This mirrors the reader's decoding: IP, station name and card name
                        // values are converted to Base64 before the common fields are appended.
                        switch (param.FieldType)
                        {
                            case FieldType.IP:
                            case FieldType.STATION_NAME:
                            case FieldType.CARD_NAME:
                                keyValue = AnsiStrEncoder(keyValue);
                                break;
                            default:
                                break;
                        }
                        keyValue = keyValue + "," + param.Type + "," + param.Size + "," + (int)param.FieldType + "," + param.Address + "," + param.DataType;
                        ini.WriteString(blockNumber, keyName, keyValue);
                    }
                    ini.WriteInteger(blockNumber, "MaxParamInst", moduleBlock.MaxParmInst);
                    ini.WriteInteger(blockNumber, "Version", moduleBlock.Version);
                }

                ini.WriteString("ModuleClass", "HW_Check", hwDlhwInfo.HW_Check);

                foreach (var device in hwDlhwInfo.DeviceList)
                {
                    string deviceNumberString = "Device" + device.Number;
                    string deviceNumberValue = device.RackNo + ",";
                    // Writes the position code that LoadDlhw_As maps back: 0 for Right, 1 for
                    // Left, 2 for Bottom.
                    if (device.PositionSide == ModulePosition.Right)
                    {
                        deviceNumberValue = deviceNumberValue + "0,";
                    }
                    else if (device.PositionSide == ModulePosition.Left)
                    {
                        deviceNumberValue = deviceNumberValue + "1,";
                    }
                    else
                    {
                        deviceNumberValue = deviceNumberValue + "2,";
                    }

                    // The module ID is padded to seven decimal digits (42 → "0000042"), which the
                    // reader parses as decimal. The 15 values and a trailing comma give 16 fields,
                    // enough for the reader's 14-field check and its read of field 14.
                    deviceNumberValue = deviceNumberValue + device.SlotIndex + "," + device.ModuleName + "," + (device.ModuleId.ToString("D7")) + "," + device.ModuleVersion + ","
                        + device.SyncId + "," + (int)device.InputDataType + "," + device.InputAddress + "," + device.InputLength + ","
                        + (int)device.OutputDataType + "," + device.OutputAddress + "," + device.OutputLength + "," + device.ModuleLabel + "," + device.Comment + ",";
                    ini.WriteString("ModuleClass", deviceNumberString, deviceNumberValue);
                }
                // These lines use commas, so a version 1 file, which the loader splits on control
                // character 11, is written back as version 2.
                ini.WriteInteger("ModuleClass", "FileVersion", hwDlhwInfo.FileVersion == 1 ? 2 : hwDlhwInfo.FileVersion);
                // ModuleInst is the number of devices, while keys use device.Number. The reader's
                // Device1..ModuleInst scan reaches every line only when the numbers run 1 to Count
                // without gaps.
                ini.WriteInteger("ModuleClass", "ModuleInst", hwDlhwInfo.DeviceList.Count);
                ini.WriteInteger("ModuleClass", "RowCount", hwDlhwInfo.RowCount);
                ini.WriteString("ModuleClass", "OnlineCode", hwDlhwInfo.OnlineCode);
                ini.WriteInteger("ModuleClass", "SynchID", hwDlhwInfo.SynchId);
                ini.WriteInteger("ModuleClass", "SysCommentCount", hwDlhwInfo.SysCommentList.Count);

                int numSys = 1;
                foreach (string item in hwDlhwInfo.SysCommentList)
                {
                    string commentNameTemp = "SysComment" + numSys;
                    ini.WriteString("ModuleClass", commentNameTemp, item);
                    numSys = numSys + 1;
                }
                #endregion

                // DUP header values are written back as loaded. IsFromDUP is written as 1 or 0.
                ini.WriteInteger("DUP", "PLCParameterSize", hwDlhwInfo.PLCParameterSize);
                ini.WriteString("DUP", "PLCParameterData", hwDlhwInfo.PLCParameterData);
                ini.WriteInteger("DUP", "IOModuleSize", hwDlhwInfo.IOModuleSize);
                ini.WriteString("DUP", "IOModuleData", hwDlhwInfo.IOModuleData);
                ini.WriteInteger("DUP", "IsFromDUP", Convert.ToInt32(hwDlhwInfo.IsFromDUP));
                ini.WriteInteger("DUP", "CPUVersion", hwDlhwInfo.CPUVersion);
                ini.WriteInteger("DUP", "OnlineCode", hwDlhwInfo.OnlineCodeForDup);
                ini.WriteInteger("DUP", "DDFVersion", hwDlhwInfo.DDFVersion);

                WriteSoftwareInfoToIni(ini);
                ini.SaveToFile(encoding: null);
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToSaveFile, path));
            }
            return MyResult<bool>.OK(true);
        }
        #endregion

        #region Help Functions
        //ANSI Character decoder
        private static string AnsiStrDecoder(string str)
        {
            // Null or whitespace input returns an empty string. Base64 decoding happens outside
            // the try, so invalid Base64 throws to the caller, whose catch fails the load. The
            // bytes are decoded with Encoding.Default, whose code page depends on the runtime and
            // system.
            if (string.IsNullOrWhiteSpace(str))
            {
                return string.Empty;
            }
            byte[] bytes = Convert.FromBase64String(str);
            try
            {
                string decStr = Encoding.Default.GetString(bytes);
                return decStr;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        //ANSI Character encoder
        private static string AnsiStrEncoder(string str)
        {
            // The counterpart of AnsiStrDecoder: text is turned into bytes with Encoding.Default,
            // then into Base64, so ASCII "abc" becomes "YWJj". A null argument makes GetBytes
            // throw, which is caught and returns an empty string.
            try
            {
                string encStr = Convert.ToBase64String(Encoding.Default.GetBytes(str));
                return encStr;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        #endregion
    }
}
