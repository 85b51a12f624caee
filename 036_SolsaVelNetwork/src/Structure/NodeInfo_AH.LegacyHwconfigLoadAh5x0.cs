/*
 * Rebuilds an AH5x0 node from a legacy hardware-configuration project. Given a project file path,
 * it reads the sibling .hw and .para files through HwConfigConverter and copies their contents
 * onto the node's main module and its racks. CPU parameter areas are turned into hex strings and
 * handed to the main module as IAhCpuParameter. For the four En CPU types, an Ethernet data
 * exchange table is also parsed from the raw parameter bytes. The .hw data then sets the host
 * comment and node remark, replaces the main backplane, appends extension racks, fills power
 * slots, and places each module with its device range and DDF block. Racks must be in place before
 * the power and module loops, because both look racks up by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.IO;
using System.Windows.Forms;

using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Common.Logger;

using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Communication.Protocol;
using SolsaVel.DeviceRule.OperationInterface;
using SolsaVel.DeviceRule.DeviceRangeInterface;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Network.ProjectConverter.HWCONFIG;

namespace SolsaVel.Network.Structure
{
    public partial class NodeInfo_AH : NodeInfoBase
    {
        /// <summary>
        /// Loads the legacy project without stopping on errors: a failing step writes to Log and
        /// the next step still runs. Exceptions inside the caught blocks do not escape, and the
        /// only return is MyResult.OK(), so partial loads show up only in the log.
        /// </summary>
        private MyResult LoadLegacyHwconfigProjectForAh5x0(string filePath, IspSoftIniInfo ispIniInfo)
        {
            #region [取出 HwConfigProject 資訊]

            ModuleBase mainModuleBase = GetMainModuleBase();
            string fileDirName = Path.GetDirectoryName(filePath);
            string fileNameWithoutExt = Path.GetFileNameWithoutExtension(filePath);
            // The .para and .hw files must sit beside filePath with the same base name, so
            // dir/plant.ext gives dir/plant.para and dir/plant.hw.
            string paraFilePath = Path.Combine(fileDirName, fileNameWithoutExt + ".para");
            string hwFilePath = Path.Combine(fileDirName, fileNameWithoutExt + ".hw");
            // The main module's device type is passed to HwConfigConverter for both the .hw and
            // the .para load.
            DeviceType type = mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType;

            // 讀取硬體設定資訊
            bool isAhxx0En = false;
            HwHwInfo hw859Info = null;
            {
                // A failed .hw load is logged as an error and leaves hw859Info null, which skips
                // the whole rack and module section further down.
                MyResult<HwHwInfo> myResult = HwConfigConverter.LoadHwHw(type, hwFilePath);
                if (!myResult.Result)
                {
                    Log.Write(Level.Error, myResult.ErrorMessage);
                }
                else
                {
                    hw859Info = myResult.ReturnValue;
                }
            }

            // 讀取Cpu參數資訊
            HwParaInfo hw859Para = null;
            // CPU parameters are read only when the main configuration is an AhCpu5x0Base.
            // Otherwise hw859Para stays null and isAhxx0En stays false, so no parameter area and
            // no data exchange table is applied.
            if (mainModuleBase.FieldBus.HardwareConfiguration is AhCpu5x0Base)
            {
                MyResult<HwParaInfo> myResult = HwConfigConverter.LoadHwPara(type, paraFilePath);
                if (!myResult.Result)
                {
                    // A .para file that cannot be loaded is logged twice: the converter's own
                    // message as a warning and a notice that CPU parameters fall back to defaults.
                    Log.Write(Level.Warning, myResult.ErrorMessage);
                    Log.Write(Level.Error, Language.Message.CpuParameterRestoredToDefault_CannotLoadFile);
                }
                else
                {
                    hw859Para = myResult.ReturnValue;
                }

                // 是否為 Ah500En
                if (mainModuleBase.FieldBus.HardwareConfiguration is AhCpu500En
                    || mainModuleBase.FieldBus.HardwareConfiguration is AhCpu510En
                    || mainModuleBase.FieldBus.HardwareConfiguration is AhCpu520En
                    || mainModuleBase.FieldBus.HardwareConfiguration is AhCpu530En)
                {
                    // isAhxx0En picks between serial and Ethernet areas below. When set, COM2 is
                    // skipped and the two Ethernet areas plus the data exchange table are loaded.
                    isAhxx0En = true;
                }
            }
            #endregion

            #region [讀取參數]
            // 設定Cpu參數
            if (hw859Para != null)
            {
                // One try covers every parameter area, so an exception in any of them logs
                // FailedToLoadCpuParameters once and skips the areas after it. Examples are a
                // failed cast or a read past the end of a byte array. Areas already applied stay
                // applied.
                try
                {
                    // 讀取系統參數
                    string para;
                    using (MemoryStream ms = new MemoryStream(hw859Para.PlcSetup))
                    using (BinaryReader br = new BinaryReader(ms))
                    {
                        para = "";
                        // Each pass reads one 16-bit word, runs it through ReverseBytes and
                        // appends it as four uppercase hex digits, since "X4" on a UInt16 always
                        // gives exactly four. A PlcSetupLength of 6 reads three words into a
                        // 12-character string. An odd length such as 5 still reads three words,
                        // that is six bytes.
                        for (int i = 0; i < hw859Para.PlcSetupLength; i += 2)
                        {
                            para += br.ReadUInt16().ReverseBytes().ToString("X4");
                        }
                    }
                    // The hex string is handed over under its area code. A false return is logged
                    // but does not stop the following areas. If the configuration does not
                    // implement IAhCpuParameter, the cast throws and lands in the catch below.
                    if (!((IAhCpuParameter)mainModuleBase.FieldBus.HardwareConfiguration).SetCpuParameterByAreaCode("0x0100", para))
                    {
                        Log.Write(Level.Error, Language.Message.FailedToLoadCpuParameters);
                    }

                    // 讀取COM1參數
                    para = "";
                    // para is cleared before each area because every loop only appends to it; the
                    // COM1 bytes use the same word-to-hex conversion.
                    using (MemoryStream ms = new MemoryStream(hw859Para.ComPort1))
                    using (BinaryReader br = new BinaryReader(ms))
                    {
                        for (int i = 0; i < hw859Para.ComPort1Length; i += 2)
                        {
                            para += br.ReadUInt16().ReverseBytes().ToString("X4");
                        }
                    }
                    if (!((IAhCpuParameter)mainModuleBase.FieldBus.HardwareConfiguration).SetCpuParameterByAreaCode("0x0210", para))
                    {
                        Log.Write(Level.Error, Language.Message.FailedToLoadCpuParameters);
                    }

                    // 讀取COM2參數
                    if (!isAhxx0En)
                    {
                        // COM2 is loaded only for the non-En CPUs, with the same conversion under
                        // its own area code.
                        para = "";
                        using (MemoryStream ms = new MemoryStream(hw859Para.ComPort2))
                        using (BinaryReader br = new BinaryReader(ms))
                        {
                            for (int i = 0; i < hw859Para.ComPort2Length; i += 2)
                            {
                                para += br.ReadUInt16().ReverseBytes().ToString("X4");
                            }
                        }
                        if (!((IAhCpuParameter)mainModuleBase.FieldBus.HardwareConfiguration).SetCpuParameterByAreaCode("0x0211", para))
                        {
                            Log.Write(Level.Error, Language.Message.FailedToLoadCpuParameters);
                        }
                    }


                    // 讀取乙太網路參數
                    if (isAhxx0En)
                    {
                        // The Ethernet basic and advanced areas are loaded only for the En CPUs,
                        // each converted the same way and set under its own area code.
                        para = "";
                        using (MemoryStream ms = new MemoryStream(hw859Para.EthernetBasic))
                        using (BinaryReader br = new BinaryReader(ms))
                        {
                            for (int i = 0; i < hw859Para.EthernetBasicLength; i += 2)
                            {
                                para += br.ReadUInt16().ReverseBytes().ToString("X4");
                            }
                        }
                        if (!((IAhCpuParameter)mainModuleBase.FieldBus.HardwareConfiguration).SetCpuParameterByAreaCode("0x0221", para))
                        {
                            Log.Write(Level.Error, Language.Message.FailedToLoadCpuParameters);
                        }
                    }
                    if (isAhxx0En)
                    {
                        para = "";
                        using (MemoryStream ms = new MemoryStream(hw859Para.EthernetAdvance))
                        using (BinaryReader br = new BinaryReader(ms))
                        {
                            for (int i = 0; i < hw859Para.EthernetAdvanceLength; i += 2)
                            {
                                para += br.ReadUInt16().ReverseBytes().ToString("X4");
                            }
                        }
                        if (!((IAhCpuParameter)mainModuleBase.FieldBus.HardwareConfiguration).SetCpuParameterByAreaCode("0x0220", para))
                        {
                            Log.Write(Level.Error, Language.Message.FailedToLoadCpuParameters);
                        }
                    }
                }
                catch
                {
                    // Reached on the first exception in any area, so this single message can stand
                    // for several areas left unset.
                    Log.Write(Level.Error, Language.Message.FailedToLoadCpuParameters);
                }
            }
            #endregion

            #region [讀取數據交換參數]
            // The data exchange table is loaded only for the En CPUs. It needs both the parameter
            // file and a DDF data exchange entry with area code "0x0223". If either is missing, a
            // warning is logged and this code sets no table.
            if (isAhxx0En)
            {
                #region [讀取 Cpu 數據交換參數]

                if (hw859Para == null)
                {
                    Log.Write(Level.Warning, Language.Message.LoadMasterDataExchangeFailed);
                }
                else
                {
                    IDataExchange dataExchange = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo
                        .UserDefine.PLC.DataExchangeList.FirstOrDefault(x => x.AreaCode.Equals("0x0223"));

                    if (dataExchange == null)
                    {
                        Log.Write(Level.Warning, Language.Message.LoadMasterDataExchangeFailed);
                    }
                    else
                    {
                        try
                        {
                            // Id, name, protocol and connection count come from the DDF entry, not
                            // from the file. Convert.ToUInt16 with base 16 accepts the "0x"
                            // prefix, so "0x0223" becomes 547. A conversion that fails or
                            // overflows throws and is caught below.
                            Ah5x0DataExchange dataExchangeTable = new Ah5x0DataExchange
                            {
                                Id = (byte)dataExchange.Id,
                                Name = dataExchange.Name,
                                ProtocolType = dataExchange.ProtocolType,
                                Connections = Convert.ToUInt16(dataExchange.MaxConnections),
                                AreaCode = Convert.ToUInt16(dataExchange.AreaCode, 16)
                            };

                            // The header is 3 words plus 61 reserved words, which is 128 bytes.
                            // Parsing runs only when bytes follow the header and the array length
                            // matches the recorded length. Otherwise no table is set and nothing
                            // is logged.
                            if (hw859Para.EthernetDataExchange.Length > 128
                                && hw859Para.EthernetDataExchange.Length == hw859Para.EthernetDataExchangeLength)
                            {
                                using (MemoryStream ms = new MemoryStream(hw859Para.EthernetDataExchange))
                                using (BinaryReader br = new BinaryReader(ms))
                                {
                                    // Header words are read in file order, each passed through
                                    // ReverseBytes: a reserved word, OpMode, Count, then 61 more
                                    // reserved words.
                                    dataExchangeTable.Reserved = br.ReadUInt16().ReverseBytes();
                                    dataExchangeTable.OpMode = br.ReadUInt16().ReverseBytes();
                                    dataExchangeTable.Count = br.ReadUInt16().ReverseBytes();

                                    for (int i = 0; i < 61; ++i)
                                    {
                                        dataExchangeTable.Reserved1[i] = br.ReadUInt16().ReverseBytes();
                                    }

                                    // One item is read for each DDF connection, not for the Count
                                    // read from the header. Each item takes 128 bytes, so 4
                                    // connections need 128 + 4 × 128 = 640 bytes. With a shorter
                                    // array a read throws, the outer catch logs
                                    // LoadMasterDataExchangeFailed, and the table is not set.
                                    for (int i = 0; i < dataExchangeTable.Connections; ++i)
                                    {
                                        Ah5x0DataExchangeItem mapPara = new Ah5x0DataExchangeItem();
                                        // Only a failed Flag read is swallowed. The item keeps
                                        // whatever Flag it was constructed with, and parsing goes
                                        // on with the next field.
                                        try
                                        {
                                            mapPara.Flag = br.ReadUInt16().ReverseBytes();
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        mapPara.StationAddress = br.ReadUInt16().ReverseBytes();
                                        // The four IP bytes are copied in stored order without
                                        // ReverseBytes. ReadBytes returns fewer bytes, rather than
                                        // throwing, when the stream runs short.
                                        mapPara.RemoteIp = br.ReadBytes(4);
                                        mapPara.RefreshCycle = br.ReadUInt16().ReverseBytes();
                                        mapPara.Timeout = br.ReadUInt16().ReverseBytes();
                                        mapPara.Enable = br.ReadUInt16().ReverseBytes();
                                        mapPara.Device = br.ReadUInt16().ReverseBytes();
                                        mapPara.MaxDataSize = br.ReadUInt16().ReverseBytes();

                                        for (int j = 0; j < 7; ++j)
                                        {
                                            mapPara.Reserved1[j] = br.ReadUInt16().ReverseBytes();
                                        }

                                        // The read block starts with an input address, a quantity,
                                        // a 32-bit address and a data type. The 32-bit values also
                                        // pass through ReverseBytes.
                                        mapPara.InAddress = br.ReadUInt16().ReverseBytes();
                                        mapPara.ReadQuantity = br.ReadUInt16().ReverseBytes();
                                        mapPara.ReadAddress = br.ReadUInt32().ReverseBytes();
                                        mapPara.ReadDataType = br.ReadUInt16().ReverseBytes();

                                        for (int j = 0; j < 3; ++j)
                                        {
                                            mapPara.Reserved2[j] = br.ReadUInt16().ReverseBytes();
                                        }

                                        // The read block ends with a function code and two further
                                        // quantity/address pairs separated by one reserved word.
                                        mapPara.ReadFunctionCode = br.ReadUInt16().ReverseBytes();
                                        mapPara.ReadQuantity1 = br.ReadUInt16().ReverseBytes();
                                        mapPara.ReadAddress1 = br.ReadUInt32().ReverseBytes();
                                        mapPara.Reserved3 = br.ReadUInt16().ReverseBytes();
                                        mapPara.ReadQuantity2 = br.ReadUInt16().ReverseBytes();
                                        mapPara.ReadAddress2 = br.ReadUInt32().ReverseBytes();

                                        // The write block mirrors the read block field for field:
                                        // output address, quantity, 32-bit address, data type,
                                        // three reserved words, function code and two more
                                        // quantity/address pairs.
                                        mapPara.OutAddress = br.ReadUInt16().ReverseBytes();
                                        mapPara.WriteQuantity = br.ReadUInt16().ReverseBytes();
                                        mapPara.WriteAddress = br.ReadUInt32().ReverseBytes();
                                        mapPara.WriteDataType = br.ReadUInt16().ReverseBytes();

                                        for (int j = 0; j < 3; ++j)
                                        {
                                            mapPara.Reserved4[j] = br.ReadUInt16().ReverseBytes();
                                        }

                                        mapPara.WriteFunctionCode = br.ReadUInt16().ReverseBytes();
                                        mapPara.WriteQuantity1 = br.ReadUInt16().ReverseBytes();
                                        mapPara.WriteAddress1 = br.ReadUInt32().ReverseBytes();
                                        mapPara.Reserved5 = br.ReadUInt16().ReverseBytes();
                                        mapPara.WriteQuantity2 = br.ReadUInt16().ReverseBytes();
                                        mapPara.WriteAddress2 = br.ReadUInt32().ReverseBytes();

                                        // Sixteen reserved words close each 128-byte item, so the
                                        // next item starts right after them.
                                        for (int j = 0; j < 16; ++j)
                                        {
                                            mapPara.Reserved6[j] = br.ReadUInt16().ReverseBytes();
                                        }

                                        dataExchangeTable.DataExchangeItemList.Add(mapPara);
                                    }
                                }


                                // The table is wrapped in a one-element list and set only after
                                // every item has been read, so a read failure stops before this
                                // call.
                                List<Ah5x0DataExchange> listDataExchange = new List<Ah5x0DataExchange>
                                {
                                    dataExchangeTable
                                };
                                mainModuleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior
                                    .SetDataExchangeTable(listDataExchange);
                            }
                        }
                        catch (Exception)
                        {
                            Log.Write(Level.Error, Language.Message.LoadMasterDataExchangeFailed);
                        }
                    }
                }
                #endregion [讀取 Cpu 數據交換參數]
            }
            #endregion

            #region [解析 HwHwInfo]
            if (hw859Info != null)
            {
                // The rack numbered 1 supplies the host comment. Without a rack 1, the comment is
                // left as it was.
                Rack mainBackplane = hw859Info.RackList.FirstOrDefault(x => x.Number == 1); // 主機背板

                #region [主機名稱]
                if (mainBackplane != null)
                {
                    // The rack comment is comma separated, and its second field becomes the main
                    // module comment, so "Rack,Station A" sets "Station A". A comment without a
                    // comma changes nothing.
                    string[] s = mainBackplane.Comment.Split(',');
                    if (s.Length >= 2)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = s[1];
                    }
                }
                #endregion

                #region [讀取註解]
                // Each system comment line is appended with Environment.NewLine, so lines "a" and
                // "b" give "a", newline, "b", newline. Remark changes only when SysCommentCount is
                // positive.
                if (hw859Info.SysCommentCount > 0)
                {
                    string comment = string.Empty;
                    foreach (string line in hw859Info.SysCommentList)
                    {
                        comment += line + Environment.NewLine;
                    }
                    this.Remark = comment;
                }
                #endregion

                #region [讀取機櫃資訊]
                // idx counts positions in RackList, not rack numbers. The first entry is treated
                // as the main backplane whatever its Number, and each later entry as an extension
                // rack. Messages report idx + 1 as a 1-based position.
                int idx = 0;
                foreach (Rack rack in hw859Info.RackList)
                {
                    if (idx == 0)
                    {
                        // 第一台為主機背板
                        ISupportBackplane plate = mainModuleBase.FieldBus.HardwareConfiguration
                                .DdfInfo.UserDefine.PLC.SupportBackplaneList
                                .FirstOrDefault(x => x.IsMainBackplane
                                            && x.CommunicationRackId.Equals(rack.RackId.ToString("X4")));

                        // A backplane is matched by its RackId rendered as four hex digits, for
                        // example 0x1A gives "001A". If no backplane in the list matches, the rack
                        // is logged as failed and skipped.
                        if (plate == null)
                        {
                            Log.Write(Level.Error, string.Format(Language.Message.FailedToLoadAhRack, idx + 1));
                            // continue skips the shared increment at the end of the loop body, so
                            // idx is advanced here to keep the positions of later racks right.
                            ++idx;
                            continue;
                        }
                        // The backplane's ModuleID is prefixed with "0x" to look up its device id.
                        // A failed lookup, or an id of zero or less, is logged and the rack is
                        // left as it was.
                        MyResult<int> myResult = DiaReader.GetDiaDeviceIdByProdCode("0x" + plate.ModuleID);
                        if (!myResult.Result)
                        {
                            string msg = string.Format(Language.Message.FailedToLoadAhRack, idx + 1);
                            Log.Write(Level.Error, msg);
                        }
                        else
                        {
                            int id = myResult.ReturnValue;
                            if (id <= 0)
                            {
                                string msg = string.Format(Language.Message.FailedToLoadAhRack, idx + 1);
                                Log.Write(Level.Error, msg);
                            }
                            else
                            {
                                // The main backplane is not added. It replaces the rack already at
                                // index 0 using the resolved device id.
                                Guid backplaneRackId = GetRackIdByRackIndex(0);
                                ReplaceRackInfo(backplaneRackId, id);
                            }
                        }
                    }
                    else
                    {
                        // 其餘是擴充背板
                        ISupportBackplane plate = mainModuleBase.FieldBus.HardwareConfiguration
                                .DdfInfo.UserDefine.PLC.SupportBackplaneList
                                .FirstOrDefault(x => !x.IsMainBackplane
                                            && x.CommunicationRackId.Equals(rack.RackId.ToString("X4")));
                        // Extension racks are matched only among non-main backplanes, by the same
                        // four-digit hex RackId.
                        if (plate == null)
                        {
                            Log.Write(Level.Error, string.Format(Language.Message.FailedToLoadAhRack, idx + 1));
                            ++idx;
                            continue;
                        }

                        MyResult<int> myResult = DiaReader.GetDiaDeviceIdByProdCode("0x" + plate.ModuleID);
                        if (!myResult.Result)
                        {
                            string msg = string.Format(Language.Message.FailedToLoadAhRack, idx + 1);
                            Log.Write(Level.Error, msg);
                        }
                        else
                        {
                            int id = myResult.ReturnValue;
                            if (id <= 0)
                            {
                                string msg = string.Format(Language.Message.FailedToLoadAhRack, idx + 1);
                                Log.Write(Level.Error, msg);
                            }
                            else if (!CanAddRack())
                            {
                                string msg = string.Format(Language.Message.FailedToLoadAhRack, idx + 1);
                                Log.Write(Level.Error, msg);
                            }
                            else
                            {
                                // Each accepted extension rack is appended after the existing
                                // ones. When CanAddRack refuses, the rack is logged and not added.
                                AddRackInfo(id, default(Guid), true);
                            }
                        }
                    }
                    ++idx;
                }

                // 讀取電源模組
                Guid rackId;
                foreach (Rack rack in hw859Info.RackList)
                {
                    // Rack.Number is 1-based and the rack index is 0-based, so rack number 2 is
                    // looked up at index 1. Guid.Empty from the lookup means no rack there, and
                    // that rack's power module is skipped with an error.
                    rackId = GetRackIdByRackIndex(rack.Number - 1);
                    if (rackId == Guid.Empty)
                    {
                        string msg = string.Format(Language.Message.FailedToLoadPowerModule, rack.Number);
                        Log.Write(Level.Error, msg);
                        continue;
                    }
                    EntityRack entityRack = GetEntityRackByRackId(rackId);
                    if (entityRack == null)
                    {
                        string msg = string.Format(Language.Message.FailedToLoadPowerModule, rack.Number);
                        Log.Write(Level.Error, msg);
                        continue;
                    }

                    // The first slot listing Power among its supported module types is taken as
                    // the power slot. A rack without one is logged and skipped.
                    SlotInfo slotInfo = entityRack.SlotInfoList
                        .FirstOrDefault(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.Power));
                    if (slotInfo == null)
                    {
                        string msg = string.Format(Language.Message.FailedToLoadPowerModule, rack.Number);
                        Log.Write(Level.Error, msg);
                        continue;
                    }
                    // Here the first comma-separated field becomes the power module comment, so
                    // "PS1,Main" gives "PS1". String.Split always returns at least one element.
                    // The power module's SyncId is then set to -1.
                    string[] s = rack.Comment.Split(',');
                    if (s.Length >= 1)
                    {
                        slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Comment = s[0];
                    }
                    slotInfo.ModuleInfo.SyncId.Value = -1;
                }
                #endregion

                #region [讀取模組資訊]
                foreach (Module module in hw859Info.ModuleList)
                {
                    // A module whose product name yields -1 is skipped without a log entry. So is
                    // a module whose BID does not resolve to a rack; BID is 1-based like
                    // Rack.Number.
                    long id = DiaReader.GetDiaDeviceIdByProdName(module.ModuleName);
                    if (id == -1L) continue;

                    rackId = GetRackIdByRackIndex(module.BID - 1);
                    if (rackId == Guid.Empty) continue;

                    EntityRack entityRack = GetEntityRackByRackId(rackId);
                    if (entityRack == null)
                    {
                        string msg = string.Format(Language.Message.FailedToLoadModule, module.BID, module.SID - 1);
                        Log.Write(Level.Error, msg);
                        continue;
                    }
                    // The slot index is the count of slots supporting Power or IO plus SID - 1.
                    // With one such slot and SID 3, the module goes to index 1 + 3 - 1 = 3.
                    int idx2 = entityRack.SlotInfoList
                        .Where(x => x.SupportModuleTypeList.Any(y =>
                                y == DetailModuleType.Power || y == DetailModuleType.IO)).Count() + module.SID - 1;
                    // A failed placement is logged and the rest of that module's settings are
                    // skipped. On success, the returned Guid is used with rackId to fetch the new
                    // module.
                    MyResult<Guid> myResult = AddModuleToSlot(rackId, idx2, (int)id, true, true);
                    if (!myResult.Result)
                    {
                        string msg = string.Format(Language.Message.FailedToLoadModule, module.BID, module.SID - 1);
                        Log.Write(Level.Error, msg);
                        continue;
                    }
                    ModuleBase moduleBase = GetModuleBase(rackId, myResult.ReturnValue);
                    // The module's comment and SyncId are taken straight from the .hw entry.
                    moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = module.Comment;
                    moduleBase.SyncId.Value = (int)module.SyncId;

                    AhSlotConfigData param = GetAhSlotConfigData(module);
                    // The device range is built from the module's id, version and input/output
                    // types, start addresses and lengths. A rejected range is logged, but the DDF
                    // parameters are still loaded.
                    if (!moduleBase.SetDeviceRange(param))
                    {
                        string msg = string.Format(Language.Message.FailedToLoadModule, module.BID, module.SID - 1);
                        Log.Write(Level.Error, msg);
                    }

                    // 讀取ddf參數
                    string blockNumber = GetBlockNumber(moduleBase);
                    // The module's block number selects its ModuleBlock. A module without a
                    // matching block keeps its current DDF values, and nothing is logged.
                    ModuleBlock modBlock = hw859Info.ModuleBlockList.FirstOrDefault(x => x.BlockNumber.Equals(blockNumber));
                    if (modBlock != null && !LoadDdfParameterValue(moduleBase, modBlock))
                    {
                        string msg = string.Format(Language.Message.FailedToLoadModule, module.BID, module.SID - 1);
                        Log.Write(Level.Error, msg);
                    }
                }
                #endregion
            }
            #endregion

            // Reached whenever no exception escapes, including after every logged failure above.
            return MyResult.OK();
        }
        /// <summary>
        /// Maps a Device record onto AhSlotConfigData with the same field layout that
        /// GetAhSlotConfigData uses for a Module. Ids, versions, data types and word counts are
        /// cast to UInt16, and start numbers are copied as they are.
        /// </summary>
        private AhSlotConfigData LoadHwDlhwInfoDeviceAhSlotConfigData(Device device)
        {
            return new AhSlotConfigData
            {
                ModuleId = (UInt16)device.ModuleId,
                Version = (UInt16)device.ModuleVersion,
                InDeviceType = (UInt16)device.InputDataType,
                InStartNo = device.InputAddress,
                InWordCount = (UInt16)device.InputLength,
                OutDeviceType = (UInt16)device.OutputDataType,
                OutStartNo = device.OutputAddress,
                OutWordCount = (UInt16)device.OutputLength
            };
        }
        /// <summary>
        /// Builds the slot configuration passed to SetDeviceRange from one .hw module entry. Id,
        /// version, data types and lengths are cast to UInt16, and the input and output addresses
        /// become the start numbers.
        /// </summary>
        private AhSlotConfigData GetAhSlotConfigData(Module module)
        {
            return new AhSlotConfigData
            {
                ModuleId = (UInt16)module.ModuleId,
                Version = (UInt16)module.ModuleVersion,
                InDeviceType = (UInt16)module.InputDataType,
                InStartNo = module.InputAddress,
                InWordCount = (UInt16)module.InputLength,
                OutDeviceType = (UInt16)module.OutputDataType,
                OutStartNo = module.OutputAddress,
                OutWordCount = (UInt16)module.OutputLength
            };
        }
    }
}
