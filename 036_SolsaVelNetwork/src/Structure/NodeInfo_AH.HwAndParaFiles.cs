/*
 * Builds the two AH500 hardware export files and routes legacy project imports for an AH node.
 * SaveHwFile walks every rack of the node several times, each pass in the same rack order. It
 * collects module blocks, then per-module records, then per-rack ids, slot counts and comma-joined
 * comment rows, and hands the assembled HwHwInfo to HwConfigConverter.SaveHwHw. SaveParaFile reads
 * the CPU parameter areas and the Ethernet data-exchange table, serializes each into a byte block,
 * chains the block start offsets, and passes the result to HwConfigConverter.SaveHwPara. Failures
 * come back as MyResult values rather than thrown exceptions once the try blocks are reached.
 */
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DeviceRule.DeviceRangeInterface;
using SolsaVel.DeviceRule.OperationInterface;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.ProjectConverter.HWCONFIG;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SolsaVel.Network.Structure
{
    public partial class NodeInfo_AH : NodeInfoBase
    {
        /// <summary>
        /// Writes the hardware file for the node. The CPU must resolve to AH500 from its product
        /// series, or the call fails with WrongCpuValue before anything is built. Any exception
        /// inside the try, such as a short product code or a missing SyncId, becomes a failure
        /// result carrying the exception text.
        /// </summary>
        public override MyResult<bool> SaveHwFile(string path)
        {
            ModuleBase mainModuleBase = GetMainModuleBase();
            // The device type comes from the main module's product series, not from
            // ProductInfo.DeviceType, which LoadLegacyHwProject checks instead.
            DeviceType deviceType = GetDeviceTypeByRoughProductSeries(mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries);
            if (deviceType != DeviceType.AH500)
            {
                return MyResult<bool>.Failure(Message.WrongCpuValue);
            }

            // Called before the try block, so an exception thrown here leaves this method instead
            // of becoming a failure result.
            AhSeriesInfo ahSeriesInfo = AhPacketHWCONFIGDownload();
            HwHwInfo hwHwInfo = new HwHwInfo
            {
                DeviceType = deviceType,
            };

            try
            {
                // The CPU slot record is required. A null here stops the export with a message
                // naming the helper that returned it.
                HwSlotInfo cpuSlotInfo = GetHwSlotInfo(mainModuleBase);
                if (cpuSlotInfo == null)
                {
                    return MyResult<bool>.Failure($"cpuSlotInfo is null in {nameof(GetHwSlotInfo)}(cpuModuleBase).");
                }

                hwHwInfo.CpuSlotInfo = cpuSlotInfo;

                IEnumerable<Guid> idList = GetAllRackId();
                // First pass: collects module blocks for every module that is neither the CPU nor
                // the rack's slave communication module. Modules for which GetModuleBlockForHw
                // returns null are dropped silently.
                foreach (Guid rackId in idList)
                {
                    EntityRack rack = GetEntityRackByRackId(rackId);
                    IEnumerable<ModuleBase> moduleBaseList = GetAllModulebaseByRackId(rackId);
                    foreach (ModuleBase module in moduleBaseList)
                    {
                        // The CPU and the rack coupler are not listed as modules. The CPU travels
                        // in CpuSlotInfo, and the coupler's comment goes into the rack comment row
                        // instead.
                        if (module.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.CPU || module.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.SlaveCommunicationModule)
                        {
                            continue;
                        }

                        ModuleBlock moduleBlock = GetModuleBlockForHw(module);
                        if (moduleBlock != null)
                        {
                            hwHwInfo.ModuleBlockList.Add(moduleBlock);
                        }
                    }
                }

                uint moduleNumber = 0;
                int rackIndex = 0;
                // Second pass, with the same filter as the first: builds one Module record per
                // listed module. moduleNumber counts them across all racks.
                foreach (Guid rackId in idList)
                {
                    EntityRack rack = GetEntityRackByRackId(rackId);
                    IEnumerable<ModuleBase> moduleBaseList = GetAllModulebaseByRackId(rackId);
                    foreach (ModuleBase module in moduleBaseList)
                    {
                        if (module.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.CPU || module.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.SlaveCommunicationModule)
                        {
                            continue;
                        }

                        Module module2 = new Module();
                        GetModuleLocation(module, out int slotIndex, out int backplaneIndex);
                        // Modules that are offline, online but not matching, or online out of
                        // range are marked Mismatch. Every other state is written as Normal.
                        if (module.FieldBus.HardwareConfiguration.ModuleState == ModuleState.OFFLINE ||
                            module.FieldBus.HardwareConfiguration.ModuleState == ModuleState.ONLINE_NOMATCH ||
                            module.FieldBus.HardwareConfiguration.ModuleState == ModuleState.OutOfRangeOnline)
                        {
                            module2.Status = AhModuleStatus.Mismatch;
                        }
                        else
                        {
                            module2.Status = AhModuleStatus.Normal;
                        }

                        // BID takes the slot index and SID the backplane index reported by
                        // GetModuleLocation, each narrowed to ushort.
                        module2.BID = (ushort)slotIndex;
                        module2.SID = (ushort)backplaneIndex;
                        module2.ModuleName = module.FieldBus.HardwareConfiguration.ProductInfo.Name;
                        string productNumberStr = module.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;
                        // The module id comes from the last seven characters of the product code.
                        // A code shorter than seven characters makes Substring throw, and the
                        // catch turns that into a failure.
                        string productNumberSuffixStr = productNumberStr.Substring(productNumberStr.Length - 7, 7);
                        if (!string.IsNullOrWhiteSpace(productNumberSuffixStr))
                        {
                            // The suffix is read as hexadecimal. Convert.ToInt32 with base 16
                            // accepts the 0x prefix, so "0000ABC" becomes 2748. An all-whitespace
                            // suffix leaves ModuleId at its default.
                            module2.ModuleId = Convert.ToInt32("0x" + productNumberSuffixStr, 16);
                        }

                        module2.ModuleVersion = (int)DataConvert.GetDdfVersionFromString(module.FieldBus.HardwareConfiguration.CurrentDdfVersion);
                        // SyncId is nullable. A module without one throws here and the whole
                        // export fails through the catch.
                        module2.SyncId = (uint)module.SyncId.Value;

                        // Module numbers are 1-based. The third module across all racks gets
                        // Number 3, while moduleNumber becomes 3 after the increment.
                        module2.Number = moduleNumber + 1;
                        module2.InputDataType = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
                        module2.InputAddress = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue;
                        // Input and output lengths are the word counts with fill applied, narrowed
                        // to ushort.
                        module2.InputLength = (ushort)module.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
                        module2.OutputDataType = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
                        module2.OutputAddress = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
                        module2.OutputLength = (ushort)module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;
                        string remark = module.FieldBus.HardwareConfiguration.ProductInfo.Comment;
                        // Commas in the comment are replaced by periods because the rack comment
                        // row below joins fields with commas. A null comment becomes empty.
                        module2.Comment = remark == null ? string.Empty : remark.Replace(",", ".");

                        hwHwInfo.ModuleList.Add(module2);

                        moduleNumber++;
                    }

                    rackIndex++;
                }

                // Both strings end up as comma-terminated lists with one entry per rack. Two racks
                // with ids 1 and 2 give HGCId "1,2,".
                string HGCId = string.Empty;
                string deviceNumberString = string.Empty;

                rackIndex = 0;
                // Third pass: builds one Rack record per rack, numbered from 1 in enumeration
                // order.
                foreach (Guid rackId in idList)
                {
                    EntityRack rack = GetEntityRackByRackId(rackId);
                    Rack hwRack = new Rack() { Number = (ushort)(rackIndex + 1) };
                    // Only the first rack enumerated uses the main rack code. Every later rack
                    // uses the extension rack code, and both are parsed from hex strings.
                    if (rackIndex == 0)
                    {
                        hwRack.RackId = rack.DdfInfo.UserDefine.PLC.MachineCode.MainRackCode.ConvertHexStringToUInt16();
                    }
                    else
                    {
                        hwRack.RackId = rack.DdfInfo.UserDefine.PLC.MachineCode.ExtensionRackCode.ConvertHexStringToUInt16();
                    }

                    HGCId += hwRack.RackId.ToString() + ",";

                    // The comment row starts with the coupler's comment field. A rack without a
                    // coupler still gets an empty field, so the column positions stay the same.
                    hwRack.Comment = string.Empty;
                    ModuleBase coupler = GetAllModulebaseByRackId(rackId).FirstOrDefault(x => x.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.SlaveCommunicationModule);
                    if (coupler == null)
                    {
                        hwRack.Comment += ",";
                    }
                    else
                    {
                        string remark2 = string.Empty;
                        if (!string.IsNullOrEmpty(coupler.FieldBus.HardwareConfiguration.ProductInfo.Comment))
                        {
                            remark2 = coupler.FieldBus.HardwareConfiguration.ProductInfo.Comment.Replace(",", ".");
                        }
                        
                        hwRack.Comment += remark2 + ",";

                    }

                    // CPU remark
                    if (rackIndex == 0)
                    {
                        string remark3 = string.Empty;
                        if (!string.IsNullOrEmpty(mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment))
                        {
                            remark3 = mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment.Replace(",", ".");
                        }

                        hwRack.Comment += remark3 + ",";
                    }

                    // slotIndex and moduleCount advance only for slots that can take an ordinary
                    // module. Slots that accept a coupler or a CPU are skipped entirely.
                    ushort slotIndex = 1;
                    ushort moduleCount = 0;
                    foreach (SlotInfo slot in rack.SlotInfoList)
                    {
                        if (slot.SupportModuleTypeList.Any(x => x == DetailModuleType.SlaveCommunicationModule))
                        {
                            continue;
                        }

                        if (slot.SupportModuleTypeList.Any(x => x == DetailModuleType.CPU))
                        {
                            continue;
                        }

                        // An empty slot, or an occupied slot with no matching Module record, still
                        // adds an empty field, so each rack's row has one field per counted slot.
                        if (slot.ModuleInfo == null)
                        {
                            hwRack.Comment += ",";
                        }
                        else
                        {
                            Module tempModule = hwHwInfo.ModuleList.FirstOrDefault(x => x.BID == rackIndex + 1 && x.SID == slotIndex);
                            if (tempModule == null)
                            {
                                hwRack.Comment += ",";
                            }
                            else
                            {
                                hwRack.Comment += tempModule.Comment + ",";
                            }
                        }

                        moduleCount++;
                        slotIndex++;
                    }

                    // The per-rack slot count is appended to the rack info list. A rack with eight
                    // module slots followed by one with six gives "8,6,".
                    deviceNumberString += moduleCount.ToString() + ",";
                    hwHwInfo.RackList.Add(hwRack);

                    rackIndex++;
                }

                hwHwInfo.RackId = HGCId;
                hwHwInfo.RackInfo = deviceNumberString;
                hwHwInfo.RackInst = (int)hwHwInfo.RackList.Count();

                // Counts communication modules across all racks, excluding any whose hardware
                // configuration is AhXxScm.
                int niocount = 0;
                foreach (Guid rackId in idList)
                {
                    EntityRack rack = GetEntityRackByRackId(rackId);
                    niocount += rack.GetModuleBaseList().Where(x => x.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.CommunicationModule && !(x.FieldBus.HardwareConfiguration is AhXxScm)).Count();
                }

                hwHwInfo.NIOCount = niocount;

                // Fixed header values. ModuleInst equals the number of Module records, because
                // moduleNumber was incremented once per record added.
                hwHwInfo.FileVersion = 3;
                hwHwInfo.ModuleInst = (int)moduleNumber;
                hwHwInfo.HW_Check = "OBLEDEX-TALMETOR";

                // The IO table code from the download packet is written as uppercase hex without a
                // prefix, so 255 becomes "FF".
                string ahOnlineCode = ahSeriesInfo.IOTableCode.ToString("X");
                hwHwInfo.OnlineCode = ahOnlineCode;

                hwHwInfo.SoftwareVersion = 0;

                // Uses the largest module SyncId. An empty module list yields 0, because Max would
                // throw on an empty sequence.
                hwHwInfo.SynchId = hwHwInfo.ModuleList.Count > 0 ? (int)hwHwInfo.ModuleList.Max(x => x.SyncId) : 0;
                // A blank Remark writes a comment count of zero and leaves SysCommentList
                // unassigned.
                if (string.IsNullOrWhiteSpace(Remark))
                {
                    hwHwInfo.SysCommentCount = 0;
                }
                else
                {
                    // Remark is split on line feeds and any carriage returns are removed. Only a
                    // blank final line is dropped, so "a\r\n\r\nb\r\n" gives "a", "", "b".
                    List<string> RmakList = Remark.Split('\n').ToList();
                    hwHwInfo.SysCommentList = new List<string>();
                    for (int i = 0; i < RmakList.Count; i++)
                    {
                        string temp = RmakList[i].Replace("\r", string.Empty);

                        if (i == RmakList.Count - 1 && string.IsNullOrWhiteSpace(temp))
                        {
                            break;
                        }

                        hwHwInfo.SysCommentList.Add(temp);
                    }

                    hwHwInfo.SysCommentCount = (int)hwHwInfo.SysCommentList.Count();

                }
            }
            catch (Exception ex)
            {
                return MyResult<bool>.Failure(ex.ToString());
            }

            // Writing the file and reporting its result are left to the converter.
            return HwConfigConverter.SaveHwHw(hwHwInfo, path);
        }

        /// <summary>
        /// Writes the parameter file for the node. A main module that is not an AhCpu5x0Base
        /// returns success without writing anything. After that, the device type must be AH500.
        /// Each CPU parameter area is fetched by area code and serialized into its own block, and
        /// the blocks' start offsets are then chained.
        /// </summary>
        public override MyResult<bool> SaveParaFile(string path)
        {
            ModuleBase mainModuleBase = GetMainModuleBase();

            if (!(mainModuleBase.FieldBus.HardwareConfiguration is AhCpu5x0Base))
            {
                return MyResult<bool>.OK(true);
            }

            DeviceType deviceType = GetDeviceTypeByRoughProductSeries(mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries);
            if (deviceType != DeviceType.AH500)
            {
                return MyResult<bool>.Failure(Message.WrongCpuValue);
            }

            HwParaInfo hwParaInfo = new HwParaInfo
            {
                DeviceType = deviceType
            };

            try
            {
                // The reserved block is zero-filled at whatever length HwParaInfo already
                // declares.
                hwParaInfo.Reserved = new byte[hwParaInfo.ReservedLength];
                hwParaInfo.Version = 0x00;

                // The hardware configuration is cast to IAhCpuParameter with as. The AhCpu5x0Base
                // check above is what is relied on for the cast to succeed.
                Common.Communication.Protocol.AH.ParameterInfo p = (mainModuleBase.FieldBus.HardwareConfiguration as IAhCpuParameter).GetCpuParameterInfo("0x0100");
                // When the area is missing, the block is zero-filled at the length HwParaInfo
                // already holds. Otherwise each data word passes through ReverseBytes before
                // BinaryWriter writes it, and the length is then reset from the bytes actually
                // produced.
                if (p == null)
                {
                    hwParaInfo.PlcSetup = new byte[hwParaInfo.PlcSetupLength];
                }
                else
                {
                    using (MemoryStream stream = new MemoryStream())
                    using (BinaryWriter writer = new BinaryWriter(stream))
                    {
                        for (int i = 0; i < p.DataList.Count; i++)
                        {
                            writer.Write(p.DataList[i].ReverseBytes());
                        }

                        hwParaInfo.PlcSetup = stream.ToArray();
                        hwParaInfo.PlcSetupLength = (uint)hwParaInfo.PlcSetup.Length;
                    }
                }

                // The two COM port areas follow the same pattern, each falling back to a
                // zero-filled 12-byte block when absent.
                p = (mainModuleBase.FieldBus.HardwareConfiguration as IAhCpuParameter).GetCpuParameterInfo("0x0210");
                if (p == null)
                {
                    hwParaInfo.ComPort1Length = 12;
                    hwParaInfo.ComPort1 = new byte[hwParaInfo.ComPort1Length];
                }
                else
                {
                    using (MemoryStream stream = new MemoryStream())
                    using (BinaryWriter writer = new BinaryWriter(stream))
                    {
                        for (int i = 0; i < p.DataList.Count; i++)
                        {
                            writer.Write(p.DataList[i].ReverseBytes());
                        }

                        hwParaInfo.ComPort1 = stream.ToArray();
                        hwParaInfo.ComPort1Length = (uint)hwParaInfo.ComPort1.Length;
                    }
                }

                p = (mainModuleBase.FieldBus.HardwareConfiguration as IAhCpuParameter).GetCpuParameterInfo("0x0211");
                if (p == null)
                {
                    hwParaInfo.ComPort2Length = 12;
                    hwParaInfo.ComPort2 = new byte[hwParaInfo.ComPort2Length];
                }
                else
                {
                    using (MemoryStream stream = new MemoryStream())
                    using (BinaryWriter writer = new BinaryWriter(stream))
                    {
                        for (int i = 0; i < p.DataList.Count; i++)
                        {
                            writer.Write(p.DataList[i].ReverseBytes());
                        }

                        hwParaInfo.ComPort2 = stream.ToArray();
                        hwParaInfo.ComPort2Length = (uint)hwParaInfo.ComPort2.Length;
                    }
                }

                // The basic Ethernet area falls back to a zero-filled 16-byte block when absent.
                p = (mainModuleBase.FieldBus.HardwareConfiguration as IAhCpuParameter).GetCpuParameterInfo("0x0221");
                if (p == null)
                {
                    hwParaInfo.EthernetBasicLength = 16;
                    hwParaInfo.EthernetBasic = new byte[hwParaInfo.EthernetBasicLength];
                }
                else
                {
                    using (MemoryStream stream = new MemoryStream())
                    using (BinaryWriter writer = new BinaryWriter(stream))
                    {
                        for (int i = 0; i < p.DataList.Count; i++)
                        {
                            writer.Write(p.DataList[i].ReverseBytes());
                        }

                        hwParaInfo.EthernetBasic = stream.ToArray();
                        hwParaInfo.EthernetBasicLength = (uint)hwParaInfo.EthernetBasic.Length;
                    }
                }

                // The advanced Ethernet area falls back to a zero-filled 2396-byte block. Although
                // it is read after the basic area, it is laid out before it in the offsets below.
                p = (mainModuleBase.FieldBus.HardwareConfiguration as IAhCpuParameter).GetCpuParameterInfo("0x0220");
                if (p == null)
                {
                    hwParaInfo.EthernetAdvanceLength = 2396;
                    hwParaInfo.EthernetAdvance = new byte[hwParaInfo.EthernetAdvanceLength];
                }
                else
                {
                    using (MemoryStream stream = new MemoryStream())
                    using (BinaryWriter writer = new BinaryWriter(stream))
                    {
                        for (int i = 0; i < p.DataList.Count; i++)
                        {
                            writer.Write(p.DataList[i].ReverseBytes());
                        }

                        hwParaInfo.EthernetAdvance = stream.ToArray();
                        hwParaInfo.EthernetAdvanceLength = (uint)hwParaInfo.EthernetAdvance.Length;
                    }
                }

                // isTcpV1 is true only for CPUs outside the four En models. It later decides
                // whether the data-exchange block gets a start offset.
                bool isTcpV1 = false;

                if (mainModuleBase.FieldBus.HardwareConfiguration is AhCpu500En ||
                    mainModuleBase.FieldBus.HardwareConfiguration is AhCpu510En ||
                    mainModuleBase.FieldBus.HardwareConfiguration is AhCpu520En ||
                    mainModuleBase.FieldBus.HardwareConfiguration is AhCpu530En)
                {
                    ushort ethernetAreaCode = (ushort)"0x0223".ConvertHexStringToUInt32();
                    // Finds the data-exchange table whose area code equals 0x0223 parsed from hex,
                    // which is 547.
                    Ah5x0DataExchange de = GetAh5x0DataExchangeList(deviceType).FirstOrDefault(x => x.AreaCode == ethernetAreaCode);
                    // With no table, a zero-filled block is written, and its length grows with the
                    // CPU model: 2176, 4224, 8320, or 16512 bytes for the remaining En model.
                    if (de == null)
                    {
                        if (mainModuleBase.FieldBus.HardwareConfiguration is AhCpu500En)
                        {
                            hwParaInfo.EthernetDataExchangeLength = 2176;
                        }
                        else if (mainModuleBase.FieldBus.HardwareConfiguration is AhCpu510En)
                        {
                            hwParaInfo.EthernetDataExchangeLength = 4224;
                        }
                        else if (mainModuleBase.FieldBus.HardwareConfiguration is AhCpu520En)
                        {
                            hwParaInfo.EthernetDataExchangeLength = 8320;
                        }
                        else
                        {
                            hwParaInfo.EthernetDataExchangeLength = 16512;
                        }

                        hwParaInfo.EthernetDataExchange = new byte[hwParaInfo.EthernetDataExchangeLength];
                    }
                    else
                    {
                        // Serializes the table header, then each item, in a fixed field order. The
                        // reserved loops index exactly 61, 7, 3, 3 and 16 entries, so shorter
                        // arrays throw and surface as a failure. RemoteIp is written as is,
                        // without ReverseBytes.
                        using (MemoryStream stream = new MemoryStream())
                        using (BinaryWriter writer = new BinaryWriter(stream))
                        {
                            writer.Write(de.Reserved.ReverseBytes());
                            writer.Write(de.OpMode.ReverseBytes());
                            writer.Write(de.Count.ReverseBytes());
                            for (int i = 0; i < 61; i++)
                            {
                                writer.Write(de.Reserved1[i].ReverseBytes());
                            }

                            for (int i = 0; i < de.DataExchangeItemList.Count(); i++)
                            {
                                Ah5x0DataExchangeItem item = de.DataExchangeItemList[i];
                                writer.Write(item.Flag.ReverseBytes());
                                writer.Write(item.StationAddress.ReverseBytes());
                                writer.Write(item.RemoteIp);
                                writer.Write(item.RefreshCycle.ReverseBytes());
                                writer.Write(item.Timeout.ReverseBytes());
                                writer.Write(item.Enable.ReverseBytes());
                                writer.Write(item.Device.ReverseBytes());
                                writer.Write(item.MaxDataSize.ReverseBytes());
                                for (int j = 0; j < 7; j++)
                                {
                                    writer.Write(item.Reserved1[j].ReverseBytes());
                                }

                                writer.Write(item.InAddress.ReverseBytes());
                                writer.Write(item.ReadQuantity.ReverseBytes());
                                writer.Write(item.ReadAddress.ReverseBytes());
                                writer.Write(item.ReadDataType.ReverseBytes());
                                for (int j = 0; j < 3; j++)
                                {
                                    writer.Write(item.Reserved2[j].ReverseBytes());
                                }

                                writer.Write(item.ReadFunctionCode.ReverseBytes());
                                writer.Write(item.ReadQuantity1.ReverseBytes());
                                writer.Write(item.ReadAddress1.ReverseBytes());
                                writer.Write(item.Reserved3.ReverseBytes());
                                writer.Write(item.ReadQuantity2.ReverseBytes());
                                writer.Write(item.ReadAddress2.ReverseBytes());
                                writer.Write(item.OutAddress.ReverseBytes());
                                writer.Write(item.WriteQuantity.ReverseBytes());
                                writer.Write(item.WriteAddress.ReverseBytes());
                                writer.Write(item.WriteDataType.ReverseBytes());
                                for (int j = 0; j < 3; j++)
                                {
                                    writer.Write(item.Reserved4[j].ReverseBytes());
                                }

                                writer.Write(item.WriteFunctionCode.ReverseBytes());
                                writer.Write(item.WriteQuantity1.ReverseBytes());
                                writer.Write(item.WriteAddress1.ReverseBytes());
                                writer.Write(item.Reserved5.ReverseBytes());
                                writer.Write(item.WriteQuantity2.ReverseBytes());
                                writer.Write(item.WriteAddress2.ReverseBytes());
                                for (int j = 0; j < 16; j++)
                                {
                                    writer.Write(item.Reserved6[j].ReverseBytes());
                                }
                            }

                            hwParaInfo.EthernetDataExchange = stream.ToArray();
                            hwParaInfo.EthernetDataExchangeLength = (uint)hwParaInfo.EthernetDataExchange.Length;
                        }
                    }
                }
                else
                {
                    // For other CPUs, the block is a 16512-byte zero buffer while its declared
                    // length stays 0, and its start offset is set to 0 below.
                    isTcpV1 = true;

                    hwParaInfo.EthernetDataExchangeLength = 0;
                    hwParaInfo.EthernetDataExchange = new byte[16512];
                }

                // Blocks are placed back to back from offset 310 in the order PlcSetup, COM1,
                // COM2, advanced Ethernet, basic Ethernet, data exchange. With the default lengths
                // and a PlcSetup length L, COM1 starts at 310+L, COM2 at 322+L, advanced at 334+L,
                // basic at 2730+L, and data exchange at 2746+L.
                hwParaInfo.PlcSetupStartNumber = 310;
                hwParaInfo.ComPort1StartNumber = hwParaInfo.PlcSetupStartNumber + hwParaInfo.PlcSetupLength;
                hwParaInfo.ComPort2StartNumber = hwParaInfo.ComPort1StartNumber + hwParaInfo.ComPort1Length;
                hwParaInfo.EthernetAdvanceStartNumber = hwParaInfo.ComPort2StartNumber + hwParaInfo.ComPort2Length;
                hwParaInfo.EthernetBasicStartNumber = hwParaInfo.EthernetAdvanceStartNumber + hwParaInfo.EthernetAdvanceLength;
                if (isTcpV1 == false)
                {
                    hwParaInfo.EthernetDataExchangeStartNumber = hwParaInfo.EthernetBasicStartNumber + hwParaInfo.EthernetBasicLength;
                }
                else
                {
                    hwParaInfo.EthernetDataExchangeStartNumber = 0;
                }
            }
            catch (Exception ex)
            {
                // Any exception during serialization becomes a failure result carrying the full
                // exception text.
                return MyResult<bool>.Failure(ex.ToString());
            }

            return HwConfigConverter.SaveHwPara(hwParaInfo, path);
        }

        /// <summary>
        /// Imports a legacy project only for AH500 nodes, judged here by ProductInfo.DeviceType.
        /// AhCpu5x0Base CPUs use the 5x0 loader and other AH500 CPUs use the general one. Anything
        /// else fails with "Unsupported device".
        /// </summary>
        public override MyResult LoadLegacyHwProject(string filePath, IspSoftIniInfo ispIniInfo)
        {
            ModuleBase mainModuleBase = GetMainModuleBase();
            if (mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType == DeviceType.AH500)
            {
                if (mainModuleBase.FieldBus.HardwareConfiguration is AhCpu5x0Base)
                {
                    return LoadLegacyHwconfigProjectForAh5x0(filePath, ispIniInfo);
                }

                return LoadLegacyHwconfigProjectForAh(filePath, ispIniInfo);
            }

            return MyResult.Failure("Unsupported device");
        }

        /// <summary>
        /// Reports success without reading the file.
        /// </summary>
        public override MyResult LoadLegacyRtu(string filePath)
        {
            return MyResult.OK();
        }
    }
}
