/*
 * Turns the configured AS-series project data into the hardware and rack structures used
 * downstream, all drawn from each module's `FieldBus.HardwareConfiguration`. GetHwExInfo builds
 * one port entry per data exchange that has a matching menu entry. It fills one block per exchange
 * row and pads the ports up to their connection limit. The rack builders walk each rack's modules
 * to the right (and, in the non-RTU variant, to the left) and turn each module into slot info
 * through CreateAsSeriesSlotInfo. That method in turn pulls parameter and data-exchange lists for
 * CPU-type modules. GetModuleInfoListByDirection follows the Left/Right links between ModuleInfo
 * objects recursively, one step at a time through GetModuleInfoByDirection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Define.Enum;
using SolsaVel.Common.Utility;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.ProjectConverter;

namespace SolsaVel.Network.Structure
{
    public partial class NodeInfo_AS : NodeInfoBase
    {
        private HwExInfo GetHwExInfo(DeviceType localDeviceType, ModuleBase moduleBase)
        {
            // The result starts empty, and its PortList only gains entries for data exchanges
            // whose Id is found in the data-exchange menu.
            HwExInfo hwExInfo = new HwExInfo();

            string prodCode = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;

            // Keeps the last seven characters of ProdCode, reads them as hex and stores the
            // decimal text; for example, a tail of "00000FF" gives "255". A ProdCode shorter than
            // seven characters makes Substring throw ArgumentOutOfRangeException.
            hwExInfo.MasterDeviceType = prodCode.Substring(prodCode.Length - 7, 7).ConvertHexStringToInt32().ToString();
            hwExInfo.DeviceType = NodeInfoBase.RoughProductSeriesToDeviceTypeConverter(moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries);


            // Sorting by Id fixes the order of ports in PortList, so ports come out in ascending
            // Id order regardless of the order in which they were stored.
            foreach (var ddfDataExchange in moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.ModbusDataExchangeList.OrderBy(x => { return x.Id; }))
            {
                // 通訊埠不是 Remote 的設置要存下來，否則上位機RTU第一個通訊埠會誤判為Remote Box模式。
                if (moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => { return x.Id == Convert.ToByte(ddfDataExchange.Id); }) != null)
                {
                    // Index is one-based: exchange Id 0 becomes port Index 1. Convert.ToByte
                    // throws OverflowException for an Id above 255, so the menu lookup only works
                    // for Ids in byte range.
                    HwExPortInfo portInfo = new HwExPortInfo()
                    {
                        Index = (ushort)(ddfDataExchange.Id + 1),
                        ProtocolType = moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => { return x.Id == Convert.ToByte(ddfDataExchange.Id); }).DataExchange.ProtocolType,
                        Mode = ddfDataExchange.DataExchangeMode,
                        IsAutoScan = ddfDataExchange.AutoScanFirstTime,
                    };

                    foreach (var ddfDataExchangeInfo in ddfDataExchange.DdfDataExchangeInfoList)
                    {
                        // One block is built per configured exchange entry, in list order; empty
                        // filler blocks are appended after the loop.
                        HwExBlockInfo info = new HwExBlockInfo()
                        {
                            Enabled = ddfDataExchangeInfo.IsEnabled,
                            StationAddr = ddfDataExchangeInfo.SlaveAddress,
                        };
                        // Only Ethernet ports carry a remote IP. IPAddress.Parse throws on text
                        // that is not a valid address, so every entry on an Ethernet port needs a
                        // well-formed IpAddress.
                        if (portInfo.ProtocolType == ProtocolType.Ethernet)
                        {
                            info.RemoteIp = System.Net.IPAddress.Parse(ddfDataExchangeInfo.IpAddress);
                        }
                        info.DeviceTypeCode = ddfDataExchangeInfo.RemoteDeviceType;  // Local、Peer 和 Processor 設-1，在上位機等於固定值(YS3000)
                        info.IntervalTime = ddfDataExchangeInfo.UpdateCycle;
                        // In C#'s default unchecked context, this cast keeps only the low 16 bits
                        // of the timeout, so values above 65535 wrap around.
                        info.Timeout = (ushort)ddfDataExchangeInfo.ConnectionTimeout;


                        // Each entry must have both a Read row and a Write row: FirstOrDefault
                        // yields null when one is missing, and the next lines dereference both
                        // without a check.
                        var read = ddfDataExchangeInfo.Rows.FirstOrDefault(x => { return x.RowType == SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions.Read; });
                        var write = ddfDataExchangeInfo.Rows.FirstOrDefault(x => { return x.RowType == SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions.Write; });

                        // These register types decide AddrType for remote devices and are passed
                        // to GetTotalAddress below, the Read row's for the read address and the
                        // Write row's for the write address.
                        var remoteDataAddressRegisterType = read.RemoteStartAddressType;
                        var localDataAddressRegisterType = write.RemoteStartAddressType;


                        // An address type is only computed for remote devices; every other device
                        // type gets AddrType 0.
                        if (ddfDataExchangeInfo.RemoteDeviceType == DeviceType.Remote_Device)
                        {
                            info.AddrType = (UInt16)SolsaVel.Define.Protocol.HWCONFIG.Ddf.DdfMappingTable.GetAddressTypeByRemoteDeviceType(remoteDataAddressRegisterType, localDataAddressRegisterType);
                        }
                        else
                        {
                            info.AddrType = (UInt16)0;
                        }

                        // This one variable receives both out results in turn, so ReadAddress must
                        // be copied out before the second GetTotalAddress call overwrites it.
                        UInt32 remoteDataAddress;
                        // The main module uses the local start addresses as they are. Other
                        // modules convert them into offsets within the window of the function card
                        // serving this exchange's port.
                        if (moduleBase.IsMainModule)
                        {
                            info.InAddress = read.LocalStartAddressInteger;
                            info.OutAddress = write.LocalStartAddressInteger;
                        }
                        else
                        {
                            // Finds the physical port that owns this exchange Id, then the card
                            // slot on that port. If no port or card matches, the null is
                            // dereferenced and a NullReferenceException follows.
                            var physicalPort = moduleBase.FieldBus.HardwareConfiguration.GetPhysicalPorts().FirstOrDefault(x => x.DataExchangeList.Any(y => y.Id == ddfDataExchange.Id));
                            var card = (moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == physicalPort.Id);
                            //依照FWDevice裡面的卡位表做轉換
                            if (card.PhysicalPortId == (moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.GetFunctionCardPortId(Define.Enum.FunctionCardBoxSlot.FunctionCardSlot1))
                            {
                                // For the first card slot, InAddress is the offset from the card's
                                // input start, and OutAddress is the offset past the end of the
                                // input range plus 256. Example: with InputStartValue 1000, a read
                                // start of 1004 gives InAddress 4, and a write start of 1000 +
                                // INPUT_LENGTH + 2 gives OutAddress 258.
                                info.InAddress = read.LocalStartAddressInteger - card.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue;
                                info.OutAddress = write.LocalStartAddressInteger - (card.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue + FunctionCardDeviceRange.INPUT_LENGTH) + 256;
                            }
                            else
                            {
                                // Any other slot uses the same offsets shifted up by 512. With the
                                // numbers from the previous example, InAddress becomes 516 and
                                // OutAddress becomes 770.
                                info.InAddress = read.LocalStartAddressInteger - card.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue + 512;
                                info.OutAddress = write.LocalStartAddressInteger - (card.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue + FunctionCardDeviceRange.INPUT_LENGTH) + 768;
                            }
                        }

                        // GetTotalAddress turns the device type, the register type and the integer
                        // and decimal-point parts of the remote start address into a single read
                        // address.
                        SolsaVel.Define.Protocol.HWCONFIG.Ddf.DdfMappingTable.GetTotalAddress(ddfDataExchangeInfo.RemoteDeviceType, remoteDataAddressRegisterType, read.RemoteStartAddressInteger, read.RemoteStartAddressDecimalPoint, out remoteDataAddress);
                        info.ReadAddress = remoteDataAddress;
                        info.ReadAmount = read.Quantity;
                        info.ReadFunctionCode = read.FunctionCode;

                        // The write address is derived the same way from the Write row, using its
                        // own register type.
                        SolsaVel.Define.Protocol.HWCONFIG.Ddf.DdfMappingTable.GetTotalAddress(ddfDataExchangeInfo.RemoteDeviceType, localDataAddressRegisterType, write.RemoteStartAddressInteger, write.RemoteStartAddressDecimalPoint, out remoteDataAddress);
                        info.WriteAddress = remoteDataAddress;
                        info.WriteAmount = write.Quantity;
                        info.WriteFunctionCode = write.FunctionCode;

                        portInfo.BlockList.Add(info);
                    }

                    // The menu entry is looked up again by Id to get MaxConnections, which sets
                    // how many blocks the port should report.
                    UInt16 maxConnection = Convert.ToUInt16(moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => { return x.Id == Convert.ToByte(ddfDataExchange.Id); }).DataExchange.MaxConnections);
                    // Padding only fills a shortfall: with MaxConnections 8 and 3 real blocks, 5
                    // empty blocks are added. When there are more blocks than the limit, the list
                    // is left as it is.
                    if (Convert.ToUInt16(portInfo.BlockList.Count) < maxConnection)
                    {
                        UInt16 emptyBlockCount = (UInt16)(maxConnection - portInfo.BlockList.Count);
                        for (UInt16 i = 0; i < emptyBlockCount; i++)
                        {
                            // Filler blocks are disabled and zeroed so that every port reports a
                            // block count equal to its connection limit.
                            HwExBlockInfo info = new HwExBlockInfo()
                            {
                                Enabled = false,
                                StationAddr = 0,
                            };
                            if (portInfo.ProtocolType == ProtocolType.Ethernet)
                            {
                                info.RemoteIp = System.Net.IPAddress.Parse("0.0.0.0");
                            }
                            info.DeviceTypeCode = DeviceType.Local; // Local、Peer 和 Processor 設-1，在上位機等於固定值(YS3000)
                            info.IntervalTime = 0;
                            info.Timeout = 0;

                            info.AddrType = 0;
                            info.InAddress = 0;
                            info.OutAddress = 0;

                            info.ReadAddress = 0;
                            info.ReadAmount = 0;
                            info.ReadFunctionCode = 0;

                            info.WriteAddress = 0;
                            info.WriteAmount = 0;
                            info.WriteFunctionCode = 0;

                            portInfo.BlockList.Add(info);
                        }
                    }

                    hwExInfo.PortList.Add(portInfo);
                }
            }

            return hwExInfo;
        }
        /// <summary>
        /// Builds one byte per possible remote module, sized by the main module's maximum remote
        /// module count. The first rack in rackList is skipped, and rack i stores its module count
        /// at index i - 1.
        /// </summary>
        private byte[] CreateRemoteModuleAmount(IEnumerable<Guid> rackList)
        {
            byte[] result = new byte[GetMainModuleBase().FieldBus.HardwareConfiguration.RtuBehavior.GetMaxRemoteModuleCount()];
            Array.Clear(result, 0, result.Length);
            // Example: with three racks, racks 1 and 2 fill result[0] and result[1], and the rest
            // of the array stays zero. More racks than the array length plus one throw
            // IndexOutOfRangeException, and a count above 255 makes Convert.ToByte throw.
            for (int i = 1; i < rackList.Count(); i++)
            {
                Guid rackId = rackList.ToArray()[i];
                List<Guid> moduleIdList = GetAllModuleIdByRackId(rackId);
                result[i - 1] = Convert.ToByte(moduleIdList.Count);
            }
            return result;
        }

        /// <summary>
        /// Produces one rack entry per rack that has a BID. Racks for which GetBidByRackId reports
        /// no result are left out, so the returned list can be shorter than rackList.
        /// </summary>
        private List<AsSeriesRackInfo> CreateRackInfoList(IEnumerable<Guid> rackList)
        {
            List<AsSeriesRackInfo> returnValue = new List<AsSeriesRackInfo>();

            foreach (var item in rackList)
            {
                var isMainModuleRack = this.IsMainModuleRack(item);
                var bidInfo = GetBidByRackId(item);
                if (bidInfo.Result)
                {
                    int bid = bidInfo.ReturnValue;
                    // 後插
                    var appendAfterModuleInfoList = GetModuleBaseListByDirection(item, Define.Enum.AppendDirection.Right);
                    // 前插
                    var appendBeforeModuleInfoList = GetModuleBaseListByDirection(item, Define.Enum.AppendDirection.Left);
                    int rackModuleCount = 0;
                    // The main-module rack counts one module fewer, matching the slot loop below,
                    // which leaves the main module out of the slot list.
                    if (isMainModuleRack)
                    {
                        rackModuleCount = appendAfterModuleInfoList.Count() - 1;
                    }
                    else
                    {
                        rackModuleCount = appendAfterModuleInfoList.Count();
                    }
                    AsSeriesRackInfo rackInfo = new AsSeriesRackInfo(bid, rackModuleCount);
                    // 如果這一個 機架內 有 模組
                    if (appendBeforeModuleInfoList.Any(x => { return x.IsMainModule == false && x.IsGroupMaster == false; }))
                    {
                        rackInfo.PowerModuleId = appendBeforeModuleInfoList.FirstOrDefault(x => { return x.IsGroupMaster == false && x.IsMainModule == false; })
                            .FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode.ConvertHexStringToUInt16();
                    }
                    else
                    {
                        rackInfo.PowerModuleId = 0;
                    }
                    List<AsSeriesSlotInfo> slotInfoList = new List<AsSeriesSlotInfo>();
                    // Only non-main modules become slots here, in the order of the right-side
                    // list.
                    foreach (var moduleInfo in appendAfterModuleInfoList)
                    {
                        if (moduleInfo.IsMainModule == false)
                        {
                            slotInfoList.Add(CreateAsSeriesSlotInfo(moduleInfo));
                        }
                    }
                    rackInfo.SlotInfoList = slotInfoList;
                    returnValue.Add(rackInfo);
                }
            }
            return returnValue;
        }
        /// <summary>
        /// RTU variant of CreateRackInfoList: it counts every right-side module including the main
        /// module, ignores the left side, and always sets PowerModuleId to 0.
        /// </summary>
        private List<AsSeriesRackInfo> CreateAsRtuRackInfoList(IEnumerable<Guid> rackList)
        {
            List<AsSeriesRackInfo> returnValue = new List<AsSeriesRackInfo>();

            foreach (var item in rackList)
            {
                var isMainModuleRack = this.IsMainModuleRack(item);
                var bidInfo = GetBidByRackId(item);
                if (bidInfo.Result)
                {
                    int bid = bidInfo.ReturnValue;
                    // 後插
                    var appendAfterModuleInfoList = GetModuleBaseListByDirection(item, Define.Enum.AppendDirection.Right);
                    int rackModuleCount = 0;
                    rackModuleCount = appendAfterModuleInfoList.Count();
                    AsSeriesRackInfo rackInfo = new AsSeriesRackInfo(bid, rackModuleCount);
                    rackInfo.PowerModuleId = 0;
                    List<AsSeriesSlotInfo> slotInfoList = new List<AsSeriesSlotInfo>();
                    foreach (var moduleInfo in appendAfterModuleInfoList)
                    {
                        var as2SlotInfo = CreateAsSeriesSlotInfo(moduleInfo); // WARN: Spec00021(V00.06) 未填該欄位
                        // The slot's Version is filled from the module's current DDF version
                        // string after the slot is built, overriding whatever
                        // CreateAsSeriesSlotInfo left there.
                        as2SlotInfo.AsSlotConfigData.Version = (uint)DataConvert.GetDdfVersionFromString(moduleInfo.FieldBus.HardwareConfiguration.CurrentDdfVersion);
                        slotInfoList.Add(as2SlotInfo);
                    }
                    rackInfo.SlotInfoList = slotInfoList;
                    returnValue.Add(rackInfo);
                }
            }
            return returnValue;
        }



        // 只有，水平連接裡面是適用的
        // 如果，有垂直連接的話，判斷垂直連接之後，呼叫水平連接
        private Boolean GetModuleInfoListByDirection(ModuleInfo mainModuleInfo, Define.Enum.AppendDirection direction, ref List<ModuleInfo> resultList)
        {
            // The walk starts at the given module, adds it only if it is a main module or group
            // master, and then adds every neighbour reached by repeatedly following the same
            // direction. Every path returns true, so callers get no failure signal from the
            // result.
            Boolean returnValue = true;

            // A null start leaves resultList as it was, which can still be null when the caller
            // passed null.
            if (mainModuleInfo == null)
            {
                return returnValue;
            }

            // Because resultList is passed by ref, a list created here reaches the caller and is
            // shared by all the recursive calls, which append to the same list.
            if (resultList == null)
            {
                resultList = new List<ModuleInfo>();
            }
            if (mainModuleInfo.IsMainModule || mainModuleInfo.IsGroupMaster)
            {
                resultList.Add(mainModuleInfo);
            }

            var nextModuleInfo = this.GetModuleInfoByDirection(mainModuleInfo, direction);
            if (nextModuleInfo != null)
            {
                // The neighbour is added before recursing, so neighbours appear in walk order,
                // nearest first.
                resultList.Add(nextModuleInfo);
                returnValue = this.GetModuleInfoListByDirection(nextModuleInfo, direction, ref resultList);
            }

            return returnValue;
        }

        private ModuleInfo GetModuleInfoByDirection(ModuleInfo mainModuleInfo, Define.Enum.AppendDirection direction)
        {
            // Only Left and Right have links; any other direction returns null, which ends the
            // walk in GetModuleInfoListByDirection.
            switch (direction)
            {
                case Define.Enum.AppendDirection.Left:
                    return mainModuleInfo.Left;
                case Define.Enum.AppendDirection.Right:
                    return mainModuleInfo.Right;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Power and CPU modules get fixed labels. Every other module is labelled from its slot id:
        /// sid 3 gives "Dev_2". Because sid 0 is treated as 1, both sid 0 and sid 1 give "Dev_0".
        /// </summary>
        private string GetModuleLabelByAs(ModuleBase moduleBase)
        {
            if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == Define.Enum.DetailModuleType.Power)
            {
                return "PWR__0";
            }
            if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == Define.Enum.DetailModuleType.CPU)
            {
                return "Default_AbbrName";
            }
            int bid;
            int sid;
            this.GetModuleLocation(moduleBase, out bid, out sid);
            if (sid == 0)
            {
                sid = 1;
            }
            return "Dev_" + (sid - 1).ToString();
        }

        private AsSeriesSlotInfo CreateAsSeriesSlotInfo(ModuleBase moduleBase)
        {
            AsSeriesSlotInfo result = new AsSeriesSlotInfo();

            int bid;
            int sid;
            this.GetModuleLocation(moduleBase, out bid, out sid);
            // Convert.ToByte throws OverflowException for a slot id outside 0 to 255.
            result.SID = Convert.ToByte(sid);

            // lengthAccurate is false only when the main module's configuration is an
            // As524cVariantCpuBase; it is passed to GetAllParameter below.
            var lengthAccurate = !(this.GetMainModuleBase().FieldBus.HardwareConfiguration is As524cVariantCpuBase);

            if (moduleBase.IsMainModule && !(moduleBase.FieldBus.HardwareConfiguration is As00ScmFEN02)) // warn: Minie 14x CPU和201s CPU使用相同的 As00ScmFEN02 DdfInfo，device code 會有衝突
            {
                result.ConfigDataChecksum = 0;
                result.ConfigDataLength = 0;
                result.IsSupportFunctionCard = false;
                result.FunctionCard1Type = (UInt16)0;
                result.FunctionCard2Type = (UInt16)0;
                result.FcopmMode = (UInt16)0;
                result.ParameterInfoList = CreateAsParameterInfoList(moduleBase);
                result.DataExchangeList = CreateDataExchangeList(moduleBase);
            }
            else
            {
                // Non-main modules and As00ScmFEN02 main modules take this branch. That is why the
                // As00ScmFEN02 case further down adds the parameter and data-exchange lists on top
                // of the config data built here.
                var confList = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetAllParameter(lengthAccurate);

                // The checksum is a CRC over the parameter words converted to bytes, cast down to
                // 16 bits. ConfigDataLength counts words, not bytes.
                result.ConfigDataChecksum = (UInt16)DataConvert.CalculateCRCCheckSum(DataConvert.ConvertWordListToByteList(confList));
                result.ConfigData = confList;
                result.ConfigDataLength = (UInt16)confList.Count;
                // These casts use `as`, so a configuration that does not implement
                // IFunctionCardBehavior gives null here, and the dereference throws.
                result.IsSupportFunctionCard = (moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.Type != SolsaVel.Define.Enum.FunctionCardBoxType.None;
                result.FunctionCard1Type = (moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).GetFunctionCard(Define.Enum.FunctionCardBoxSlot.Slot0);
                result.FunctionCard2Type = (moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).GetFunctionCard(Define.Enum.FunctionCardBoxSlot.Slot1);
                result.FcopmMode = (moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).GetCanPortWorkingMode();
                result.AsSlotConfigData = moduleBase.GetAsDeviceRange();
                // The data-exchange list is only attached when the hardware reports support for
                // it; otherwise it is left unset.
                if (moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportDataExchange)
                {
                    result.DataExchangeList = CreateDataExchangeList(moduleBase);
                }
            }
            // For As04Sil modules, the buffer start numbers are overwritten with the module's
            // process-data input and output starts. This relies on AsSlotConfigData already being
            // set, which the branch above does for non-main modules.
            if (moduleBase.FieldBus.HardwareConfiguration is As04Sil)
            {
                var info = (moduleBase.FieldBus.HardwareConfiguration as As04Sil);
                result.AsSlotConfigData.Buffer1DStartNo = (UInt16)info.ProcessDataDeviceRange.InputStartValue;
                result.AsSlotConfigData.Buffer2DStartNo = (UInt16)info.ProcessDataDeviceRange.OutputStartValue;
            }
            // As00ScmFEN02 main modules keep the config data from the branch above and also get
            // CPU parameter and data-exchange lists, so they carry both kinds of data.
            if (moduleBase.IsMainModule && moduleBase.FieldBus.HardwareConfiguration is As00ScmFEN02)
            {
                result.ParameterInfoList = CreateAsParameterInfoList(moduleBase);
                result.DataExchangeList = CreateDataExchangeList(moduleBase);
            }

            return result;
        }

        /// <summary>
        /// IAsCpuParameter is checked first; IAhCpuParameter is the fallback. Any other
        /// configuration throws NotSupportedException, so every module passed here must implement
        /// one of the two interfaces.
        /// </summary>
        private List<ParameterInfo> CreateAsParameterInfoList(ModuleBase moduleBase)
        {
            if (moduleBase.FieldBus.HardwareConfiguration is IAsCpuParameter)
            {
                return (moduleBase.FieldBus.HardwareConfiguration as IAsCpuParameter).GetCpuParameterInfoList();
            }
            if (moduleBase.FieldBus.HardwareConfiguration is IAhCpuParameter)
            {
                return (moduleBase.FieldBus.HardwareConfiguration as IAhCpuParameter).GetAsCpuParameterInfoList();
            }
            else
            {
                throw new NotSupportedException();
            }
        }
    }
}
