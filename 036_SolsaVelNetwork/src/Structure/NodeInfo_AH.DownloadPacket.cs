/*
 * Builds the download image of an AH-series PLC hardware configuration as one AhSeriesInfo object,
 * built from the main CPU module and every rack that has a BID. For each rack it records the rack
 * and power IDs, then one slot entry per I/O slot; CPU and redundant-power slots are left out.
 * Three accumulators are filled as it goes: a word list for the I/O table checksum, a word list
 * for the module configuration checksum, and an integer I/O table code. After the rack loop the
 * checksums are computed and the CPU parameters are attached. Last, it packs the data exchange
 * tables: Modbus/Ethernet tables padded to their connection count plus DNP3 tables, or a separate
 * list for AH-5x0 CPUs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Communication.Protocol.DNP3;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.Communication;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.Structure
{
    /// <summary>
    /// AH 系列PLC 需要特別存放的資訊
    /// </summary>
    public partial class NodeInfo_AH : NodeInfoBase
    {

        #region ----- Method    -----

        /// <summary>
        /// 將IO Table資訊轉換為可下載的Packet
        /// Packet Size Count = (1~32)*4+6  
        /// <para>HW CONFIG Developement Guide --> 5.1.1.4.2  Configuration Download/Upload</para> 
        /// </summary>
        /// <returns></returns>
        public AhSeriesInfo AhPacketHWCONFIGDownload()
        {
            // The result object; every section below writes into it, and it is returned only if
            // the CPU hardware supports the CPU parameter interface.
            AhSeriesInfo ioTable = new AhSeriesInfo();
            // The main (CPU) module supplies the CPU model, the CPU parameters and all data
            // exchange tables used later.
            ModuleBase moduleBase = GetMainModuleBase();
            List<Guid> rackIdList = GetAllRackId().ToList();

            // packetChecksumList collects the words that feed IOTableChecksum, in rack, power and
            // slot order. moduleConfigDataList collects the per-module parameter blocks for
            // IOConfigChecksum. packetIOTableCode is a running int sum that becomes IOTableCode.
            List<UInt16> packetChecksumList = new List<UInt16>();
            List<UInt16> moduleConfigDataList = new List<UInt16>();
            int packetIOTableCode = 0;
            ioTable.LabelName = GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName();
            //IO Table的數量
            //註: IOConfigQuantity不包含CPU型號
            ioTable.IOConfigQuantity = Convert.ToUInt16(0);

            // The CPU module code is a hex string, e.g. "1A2B" gives 0x1A2B. UInt16.Parse throws
            // FormatException for non-hex text and OverflowException above FFFF. The value is
            // reused later to pick the device type and the AH-5x0 branch.
            UInt16 cpuModelId = UInt16.Parse(moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode, NumberStyles.HexNumber);
            ioTable.AhSystemData.CPUModuleNo = cpuModelId;
            // The CPU version is the numeric form of the current DDF version string, narrowed to
            // 16 bits.
            ioTable.AhSystemData.CPUModuleVer =
            (UInt16)moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion.GetDdfVersionFromString();


            //產生baseTable packet
            foreach (Guid rackId in rackIdList)
            {
                // Racks for which no BID can be resolved are skipped entirely, so they add nothing
                // to the table, the checksums or the code.
                MyResult<int> tempBID = GetBidByRackId(rackId);
                if (tempBID.Result)
                {
                    // The same numeric BID serves as both the rack info key and RackNo.
                    EntityRack rack = GetEntityRackByRackId(rackId);
                    AhSeriesRackInfo rackInfo = new AhSeriesRackInfo(tempBID.ReturnValue)
                    {
                        RackNo = (UInt16)tempBID.ReturnValue
                    };
                    // The checksum stream for each rack starts with the rack number, then the rack
                    // ID, then the power ID word, then ten words per slot. The order of the Add
                    // calls therefore fixes the checksum.
                    packetChecksumList.Add(rackInfo.RackNo);

                    // Rack number 1 is taken as the main rack. It selects MainRackCode over
                    // ExtensionRackCode, and it is also an input to the redundancy test below.
                    bool isMainRack = rackInfo.RackNo == 1;
                    bool isAhEmc = moduleBase.FieldBus.HardwareConfiguration is AhXxEmc;
                    //BID
                    if (isMainRack)
                    {
                        // The rack ID is the rack's machine code parsed from hex, e.g. "0005"
                        // gives 5.
                        rackInfo.RackId = rack.DdfInfo.UserDefine.PLC.MachineCode.MainRackCode.ConvertHexStringToUInt16();
                    }
                    else
                    {
                        rackInfo.RackId = rack.DdfInfo.UserDefine.PLC.MachineCode.ExtensionRackCode.ConvertHexStringToUInt16();
                    }

                    //是否存在冗餘電源
                    bool isExistRedundantPower = !isAhEmc && MapAhSeries.IsRundantRack(isMainRack, rackInfo.RackId);

                    packetChecksumList.Add(rackInfo.RackId);

                    packetIOTableCode += (packetIOTableCode + rackInfo.RackId);
                    // Without redundancy, one power entry is added. The ID comes from the module
                    // whose detail type is Redundant, found anywhere in the rack.
                    if (!isExistRedundantPower)
                    {
                        // Here the power module is looked up by the Redundant module type, and its
                        // machine code gives the ID. If no such module is in the rack, the ID is 0.
                        ModuleBase powerModualBase = rack
                            .GetModuleBaseList()
                            .FirstOrDefault(x =>
                                x.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType ==
                                DetailModuleType.Redundant);
                        // Both candidate IDs are parsed; EMC hardware uses the module's ModuleCode
                        // and other hardware uses its PowerCode. Both fall back to 0 when no such
                        // module is found.
                        UInt16 id = powerModualBase != null
                            ? powerModualBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode
                                .ConvertHexStringToUInt16()
                            : (UInt16)0;
                        UInt16 powerModuleId = powerModualBase != null
                            ? powerModualBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode
                                .PowerCode.ConvertHexStringToUInt16()
                            : (UInt16)0;
                        AhSeriesPowerInfo powerInfo = new AhSeriesPowerInfo()
                        {
                            PowerId = isAhEmc ? id : powerModuleId
                        };

                        rackInfo.PowerInfoList.Add(powerInfo);

                        // Non-redundant racks contribute a single power word to the checksum.
                        packetChecksumList.Add(powerInfo.PowerId);
                    }
                    else
                    {
                        // With redundant power, the two power modules sit in slot indexes 0 and 1.
                        // An empty slot yields power ID 0 for that side.
                        ModuleInfo slotInfoBySlotNo_0 = rack.GetModuleInfoBySlotIndex(0);
                        ModuleInfo slotInfoBySlotNo_1 = rack.GetModuleInfoBySlotIndex(1);

                        UInt16 powerIdByOn0 = 0;
                        if (slotInfoBySlotNo_0 != null)
                        {
                            string powerCode =
                                slotInfoBySlotNo_0.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC
                                    .MachineCode.PowerCode;

                            // Only the last two hex digits of the power code are used, e.g.
                            // "0x0012" gives "12" and then 0x12. The code must be at least two
                            // characters long.
                            powerIdByOn0 = powerCode.Substring(powerCode.Length - 2, 2).ConvertHexStringToUInt16();
                        }

                        AhSeriesPowerInfo powerInfo_0 = new AhSeriesPowerInfo()
                        {
                            PowerId = powerIdByOn0
                        };

                        rackInfo.PowerInfoList.Add(powerInfo_0);

                        UInt16 pwoerIdBySn1 = 0;
                        if (slotInfoBySlotNo_1 != null)
                        {
                            string powerCode =
                                slotInfoBySlotNo_1.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC
                                    .MachineCode.PowerCode;

                            pwoerIdBySn1 = powerCode.Substring(powerCode.Length - 2, 2).ConvertHexStringToUInt16();
                        }

                        AhSeriesPowerInfo powerInfo_1 = new AhSeriesPowerInfo()
                        {
                            PowerId = pwoerIdBySn1
                        };

                        rackInfo.PowerInfoList.Add(powerInfo_1);

                        // The two power IDs are packed into one checksum word, slot 0 in the high
                        // byte. For example, 0x12 and 0x34 give 0x1234. Both IDs are still stored
                        // separately in PowerInfoList.
                        UInt16 redundantPowerId = (UInt16)((powerIdByOn0 << 8) | pwoerIdBySn1);

                        packetChecksumList.Add(redundantPowerId);
                    }

                    // Slot numbers restart at 1 in every rack and only advance for I/O slots, so
                    // the skipped CPU and power slots do not take up a number.
                    UInt16 slotNo = 1;
                    //產生IO Table封包
                    foreach (SlotInfo slotInfo in rack.SlotInfoList)
                    {
                        // A slot is treated as I/O only if it supports neither the Redundant nor
                        // the CPU module type.
                        if (slotInfo.SupportModuleTypeList.Any(x => x == DetailModuleType.Redundant) == false &&
                            slotInfo.SupportModuleTypeList.Any(x => x == DetailModuleType.CPU) == false)
                        {
                            //IO設定資料
                            AhSeriesSlotInfo module = new AhSeriesSlotInfo()
                            {
                                SID = (byte)slotNo,
                            };
                            //SID
                            UInt16 tempPacketChecksum = (UInt16)((rackInfo.BID << 8) | module.SID);
                            packetChecksumList.Add(tempPacketChecksum);

                            // Occupied slots get real configuration data, a parameter block and
                            // code contributions. Empty slots (else branch) only get placeholder
                            // values in the I/O table.
                            if (slotInfo.ModuleInfo != null)
                            {
                                module.AhSlotConfigData.ModuleId = slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration
                                    .DdfInfo
                                    .UserDefine.PLC.MachineCode.ModuleCode.ConvertHexStringToUInt16();
                                module.AhSlotConfigData.Version = (UInt16)slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.CurrentDdfVersion.GetDdfVersionFromString();
                                module.AhSlotConfigData.InDeviceType = (UInt16)slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
                                module.AhSlotConfigData.InStartNo = slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue;
                                // Word counts use the fill size of the input and output device
                                // ranges, narrowed to 16 bits.
                                module.AhSlotConfigData.InWordCount = (UInt16)slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
                                module.AhSlotConfigData.OutDeviceType = (UInt16)slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
                                module.AhSlotConfigData.OutStartNo = slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
                                module.AhSlotConfigData.OutWordCount = (UInt16)slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;

                                // The module's parameter words, fetched once and reused for the
                                // config checksum, the ConfigData payload and the length.
                                List<UInt16> moduleParameterDataList = slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.GetAllParameter(true);

                                // The per-module checksum covers only this module's parameter
                                // words: they are turned into bytes, swapped, then the LRC is
                                // taken. The same pipeline is used for the overall checksums
                                // below.
                                module.ConfigDataChecksum = moduleParameterDataList
                                    .ConvertWordListToByteList().ToArray()
                                    .ByteArraySwap()
                                    .CalculateLRCCheckSum();

                                module.ConfigData = moduleParameterDataList;
                                module.ConfigDataLength = (UInt16)moduleParameterDataList.Count;


                                // Each occupied slot adds a block to the config stream in this
                                // order: slot key word, module checksum, parameter words,
                                // parameter count. IOConfigChecksum depends on this order.
                                moduleConfigDataList.Add(tempPacketChecksum);
                                moduleConfigDataList.Add(module.ConfigDataChecksum);
                                moduleConfigDataList.AddRange(moduleParameterDataList);
                                moduleConfigDataList.Add(module.ConfigDataLength);



                                // The I/O table code first adds every slot identification and
                                // device-range field, with the 32-bit start numbers cast to int.
                                // It then adds a weighted sum over the module's DDF parameters.
                                packetIOTableCode += rackInfo.BID;
                                packetIOTableCode += module.SID;
                                packetIOTableCode += module.AhSlotConfigData.ModuleId;
                                packetIOTableCode += module.AhSlotConfigData.Version;
                                packetIOTableCode += module.AhSlotConfigData.InDeviceType;
                                packetIOTableCode += (int)module.AhSlotConfigData.InStartNo;
                                packetIOTableCode += module.AhSlotConfigData.InWordCount;
                                packetIOTableCode += module.AhSlotConfigData.OutDeviceType;
                                packetIOTableCode += (int)module.AhSlotConfigData.OutStartNo;
                                packetIOTableCode += module.AhSlotConfigData.OutWordCount;

                                // buffsize is a 1-based position weight for the parameter sum. It
                                // goes up by one after each parameter handled, but not after
                                // mapped parameters skipped by the continue.
                                int buffsize = 1;
                                bool isMs2D = false;

                                foreach (IDdfParameterValue parameterValue in slotInfo.ModuleInfo.Modulebase.FieldBus
                                    .HardwareConfiguration
                                    .ParameterBehavior
                                .DdfParameterValueList.ToList())
                                {
                                    //有對應資訊 MsToD 只需放MS index
                                    if (parameterValue.MappingInformation != null)
                                    {
                                        // Mapped parameters whose target type is not D add nothing
                                        // to the code, and they do not advance the weight.
                                        if (parameterValue.MappingInformation.DataType != DataType.D)
                                        {
                                            continue;
                                        }
                                        isMs2D = true;

                                        // The D start value is read as hex and multiplied by the
                                        // 1-based MS number. For example, StartValue 10 gives 0x10
                                        // = 16, and with Param_N 2 this gives 16 × 3 = 48 added to
                                        // the code.
                                        int msToDaddress = (int)parameterValue.MappingInformation.StartValue.ToString().ConvertHexStringToUInt32() * ((int)parameterValue.Param_N + 1);
                                        packetIOTableCode += msToDaddress;
                                        AhMsToDData msToDData = new AhMsToDData()
                                        {
                                            MsNumber = parameterValue.Param_N + 1,
                                            DNumber = parameterValue.MappingInformation.StartValue,
                                            Size = (byte)parameterValue.Size
                                        };

                                        // Each D mapping becomes one MS-to-D record and bumps the
                                        // slot's count; these records later feed CalMStoDChecksum.
                                        module.AhMsToDDataList.Add(msToDData);
                                        module.MsToDAmount++;
                                    }
                                    else if (parameterValue.Size == 2)
                                    {

                                        // For 2-size values, an empty or zero value still adds the
                                        // bare weight, so its position counts toward the code.
                                        if (string.IsNullOrEmpty(parameterValue.Value) || (parameterValue.Value.Replace("0x", string.Empty)).ConvertHexStringToInt32() == 0)
                                        {
                                            packetIOTableCode += buffsize;
                                        }
                                        else
                                        {
                                            // The value is read as one or two 4-digit hex words
                                            // after any "0x" prefix is removed. For example,
                                            // "0x00120034" at weight 3 adds 0x12 × 3 = 54 and then
                                            // 0x34 × 3 = 156. A value shorter than four digits
                                            // cannot be split this way.
                                            int data_1 = (parameterValue.Value.Replace("0x", string.Empty)).Substring(0, 4)
                                                .ConvertHexStringToInt32();
                                            packetIOTableCode += data_1 * buffsize;

                                            if (parameterValue.Value.Replace("0x", string.Empty).Length == 8)
                                            {
                                                int data_2 = (parameterValue.Value.Replace("0x", string.Empty)).Substring(4, 4)
                                                .ConvertHexStringToInt32();
                                                packetIOTableCode += data_2 * buffsize;
                                            }
                                        }

                                    }
                                    else if (parameterValue.Type == "u8")//String型態
                                    {
                                        // String-typed parameters add each character's code times
                                        // the weight, e.g. "AB" at weight 2 adds (65 + 66) × 2 =
                                        // 262.
                                        foreach (char c in parameterValue.Value.ToCharArray())
                                        {
                                            int asciiCode = Convert.ToInt32(c);
                                            packetIOTableCode += asciiCode * buffsize;
                                        }
                                    }
                                    else if (parameterValue.Size == 4)
                                    {
                                        // 4-size values are parsed as 64-bit hex and then cast to
                                        // int before weighting, so values above 0x7FFFFFFF become
                                        // negative.
                                        int data = (int)parameterValue.Value.Replace("0x", string.Empty).ConvertHexStringToInt64();

                                        packetIOTableCode += data * buffsize;
                                    }
                                    else
                                    {
                                        // Any other parameter is read as a 32-bit hex value and
                                        // weighted by its position.
                                        int data = parameterValue.Value.Replace("0x", string.Empty).ConvertHexStringToInt32();

                                        packetIOTableCode += data * buffsize;
                                    }
                                    buffsize += 1;
                                }

                                // IOConfigQuantity counts only occupied I/O slots. IOMStoDQuantity
                                // counts slots with at least one D mapping, not the number of
                                // mappings.
                                ioTable.IOConfigQuantity++;

                                if (isMs2D)
                                {
                                    ioTable.IOMStoDQuantity++;
                                }
                            }
                            else
                            {
                                // Empty slots are written with module ID 0, version 0, zero start
                                // numbers and word counts, and 0xFFFF as both device types.
                                module.AhSlotConfigData.ModuleId = 0;
                                module.AhSlotConfigData.Version = 0x0000;
                                module.AhSlotConfigData.InDeviceType = 0xFFFF;
                                module.AhSlotConfigData.InStartNo = 0;
                                module.AhSlotConfigData.InWordCount = 0;
                                module.AhSlotConfigData.OutDeviceType = 0xFFFF;
                                module.AhSlotConfigData.OutStartNo = 0;
                                module.AhSlotConfigData.OutWordCount = 0;
                            }

                            // Every I/O slot, empty or not, adds its ten configuration words to
                            // the table checksum. Each 32-bit start number is split high word
                            // first, e.g. 0x00012345 gives 0x0001 and then 0x2345.
                            packetChecksumList.Add(module.AhSlotConfigData.ModuleId);
                            packetChecksumList.Add(module.AhSlotConfigData.Version);
                            packetChecksumList.Add(module.AhSlotConfigData.InDeviceType);
                            packetChecksumList.Add((UInt16)((module.AhSlotConfigData.InStartNo & 0xFFFF0000) >> 16));
                            packetChecksumList.Add((UInt16)(module.AhSlotConfigData.InStartNo & 0x0000FFFF));
                            packetChecksumList.Add(module.AhSlotConfigData.InWordCount);
                            packetChecksumList.Add(module.AhSlotConfigData.OutDeviceType);
                            packetChecksumList.Add((UInt16)((module.AhSlotConfigData.OutStartNo & 0xFFFF0000) >> 16));
                            packetChecksumList.Add((UInt16)(module.AhSlotConfigData.OutStartNo & 0x0000FFFF));
                            packetChecksumList.Add(module.AhSlotConfigData.OutWordCount);

                            // Slots are added in rack slot order, each carrying the SID assigned
                            // above.
                            rackInfo.SlotInfoList.Add(module);
                            slotNo++;
                        }
                    }
                    ioTable.RackInfoList.Add(rackInfo);
                }
            }

            // The accumulated int code is reinterpreted as unsigned, so a negative sum wraps to a
            // large value.
            ioTable.IOTableCode = (UInt32)packetIOTableCode;
            // Both overall checksums go through the same word-to-byte, swap and LRC pipeline used
            // for each module, applied to the full streams.
            ioTable.IOTableChecksum = packetChecksumList.ConvertWordListToByteList().ToArray().ByteArraySwap().CalculateLRCCheckSum();
            ioTable.IOConfigChecksum = moduleConfigDataList.ConvertWordListToByteList().ToArray().ByteArraySwap().CalculateLRCCheckSum();
            // The MS-to-D checksum is computed from the finished table, so it has to come after
            // all slots and their mapping lists are built.
            ioTable.IOMStoDChecksum = CalMStoDChecksum(ioTable);

            // CPU hardware that does not implement IAhCpuParameter ends the method with
            // NotImplementedException, even though the rack tables are already built.
            if (moduleBase.FieldBus.HardwareConfiguration is IAhCpuParameter)
            {
                //cpu特別參數
                ioTable.CpuSlotInfo.ParameterInfoList =
                    ((IAhCpuParameter)moduleBase.FieldBus.HardwareConfiguration).GetCpuParameterInfoList();
            }
            else
            {
                throw new NotImplementedException();
            }

            var deviceType = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType;
            // The CPU's device type, resolved from the product device type and the CPU model. It
            // is used below to convert local start addresses.
            DeviceType deviceTypeTemp = DdfMappingTable.GetDeviceType(deviceType, cpuModelId);

            // AH-5x0 CPUs take the else branch and only get Ah5x0DataExchangeList. In that case
            // the Modbus and DNP3 lists on CpuSlotInfo are not assigned here.
            if (!MapAhSeries.IsAh5x0(cpuModelId))//AH-5x0不支援Data Exchange
            {
                List<AhDataExchange> dataExchangeList = new List<AhDataExchange>();
                foreach (IDdfDataExchange dataExchangeTable in moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.ModbusDataExchangeList)
                {
                    AhDataExchange ahDataExchange = new AhDataExchange();

                    // Each table is matched to a menu entry by its Id converted to a byte. Tables
                    // with no matching entry are dropped from the download.
                    IDataExchangeMenu dataExchangeMenu =
                        moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu()
                            .FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id));
                    if (dataExchangeMenu != null)
                    {
                        ahDataExchange.ProtocolType = moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior
                            .GetDataExchangeMenu()
                            .FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id))
                            .DataExchange.ProtocolType;

                        ahDataExchange.Id = Convert.ToByte(dataExchangeTable.Id);
                        ahDataExchange.Name = dataExchangeTable.Name;
                        ahDataExchange.OpMode = (Byte)dataExchangeTable.DataExchangeMode;
                        ahDataExchange.AutoScanEnable = Convert.ToByte(dataExchangeTable.AutoScanFirstTime);
                        // Connections is the menu's MaxConnections; it later fixes how many items
                        // the table is padded to.
                        ahDataExchange.Connections = Convert.ToUInt16(moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id)).DataExchange.MaxConnections);
                        ahDataExchange.AreaCode =
                            (UInt16)dataExchangeMenu.DataExchange.AreaCode.ConvertHexStringToUInt32();

                        foreach (IDdfDataExchangeInfo ddfDataExchangeInfo in dataExchangeTable.DdfDataExchangeInfoList)
                        {

                            // Each configured connection becomes one item, with Enable as 1/0 and
                            // the slave address as station ID.
                            AhDataExchangeItem item = new AhDataExchangeItem()
                            {
                                Enable =
                                    ddfDataExchangeInfo.IsEnabled
                                    ? (UInt16)1
                                    : (UInt16)0,
                                StationId = (UInt16)ddfDataExchangeInfo.SlaveAddress
                            };

                            // A remote IP is set only for Ethernet protocol tables, as big-endian
                            // bytes of the address string.
                            if (ahDataExchange.ProtocolType == ProtocolType.Ethernet)
                            {
                                item.RemoteIp = ddfDataExchangeInfo.IpAddress.IpStringToByteArray(ByteOrder.BigEndian);
                            }

                            //DeviceType設定
                            item.RemoteDeviceType = DdfMappingTable.GetRemoteDeviceTypeByteArrayByEnum(ddfDataExchangeInfo.RemoteDeviceType);
                            //Timeout設定(cycle update)
                            item.RequestPacketInterval = (UInt16)ddfDataExchangeInfo.UpdateCycle;
                            //Timeout設定
                            item.Timeout = (ushort)ddfDataExchangeInfo.ConnectionTimeout;

                            // Each connection is expected to have both a Read row and a Write row,
                            // since both are used below without a null check.
                            IDdfDataExchangeInfoRow inDdfDataExchangeInfoRow = ddfDataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions.Read);
                            IDdfDataExchangeInfoRow outDdfDataExchangeInfoRow = ddfDataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions.Write);


                            RegisterType localInRegisterType = inDdfDataExchangeInfoRow.RemoteStartAddressType;
                            RegisterType localOutRegisterType = outDdfDataExchangeInfoRow.RemoteStartAddressType;
                           

                            RegisterType remoteRegisterType = inDdfDataExchangeInfoRow.RemoteStartAddressType;
                            RegisterType remoteOutRegisterType = outDdfDataExchangeInfoRow.RemoteStartAddressType;
                            //AddressType設定(針對modbus)
                            if(ddfDataExchangeInfo.RemoteDeviceType == DeviceType.Standard_ModbusTCP)
                            {
                                item.AddressType = DdfMappingTable.GetAddressTypeByRemoteDeviceType(localInRegisterType, localOutRegisterType);
                            }
                            //針對EIP其他型態
                            else
                            {
                                item.AddressType = 0;
                            }

                            //LocalAddress設定(Poling區Input Address)
                            uint inValue;
                            // Local in/out addresses are converted with the CPU's own device type.
                            // The remote read/write addresses further down use the remote device
                            // type instead.
                            DdfMappingTable.GetTotalAddress(deviceTypeTemp, inDdfDataExchangeInfoRow.LocalStartAddressType, inDdfDataExchangeInfoRow.LocalStartAddressInteger, inDdfDataExchangeInfoRow.LocalStartAddressDecimalPoint, out inValue);

                            uint outValue;
                            DdfMappingTable.GetTotalAddress(deviceTypeTemp, outDdfDataExchangeInfoRow.LocalStartAddressType, outDdfDataExchangeInfoRow.LocalStartAddressInteger, outDdfDataExchangeInfoRow.LocalStartAddressDecimalPoint, out outValue);

                            item.InAddress = inValue;
                            item.OutAddress = outValue;

                           
                            
                            //ReadAddress設定1
                            uint remoteTotalAddress;
                            // The read side uses the Read row's remote start address, quantity and
                            // function code; the write side uses the Write row the same way.
                            DdfMappingTable.GetTotalAddress(ddfDataExchangeInfo.RemoteDeviceType, remoteRegisterType, inDdfDataExchangeInfoRow.RemoteStartAddressInteger, inDdfDataExchangeInfoRow.RemoteStartAddressDecimalPoint, out remoteTotalAddress);
                            item.ReadAddress = remoteTotalAddress;
                            //ReadQuantity設定1
                            item.ReadQuantity = inDdfDataExchangeInfoRow.Quantity;
                            item.ReadFunctionCode = inDdfDataExchangeInfoRow.FunctionCode;
                            //WriteAddress設定1
                            uint outRemoteTotalAddress;
                            DdfMappingTable.GetTotalAddress(ddfDataExchangeInfo.RemoteDeviceType, remoteOutRegisterType, outDdfDataExchangeInfoRow.RemoteStartAddressInteger, outDdfDataExchangeInfoRow.RemoteStartAddressDecimalPoint, out outRemoteTotalAddress);
                            item.WriteAddress = outRemoteTotalAddress;
                            //WriteQuantity設定1
                            item.WriteQuantity = outDdfDataExchangeInfoRow.Quantity;
                            item.WriteFunctionCode = outDdfDataExchangeInfoRow.FunctionCode;
                            ahDataExchange.DataExchangeItemList.Add(item);
                        }

                        List<AhDataExchangeItem> tempList = new List<AhDataExchangeItem>();
                        // The table is padded with default items up to Connections. For example, 8
                        // connections and 3 configured rows give 5 empty items. If there are more
                        // rows than Connections, the loop does not run.
                        int dataExchangeSubTableCount = ahDataExchange.Connections -
                                                        dataExchangeTable.DdfDataExchangeInfoList.Count;
                        //Padding長度不夠,進行補0
                        for (int i = 0; i < dataExchangeSubTableCount; i++)
                        {
                            AhDataExchangeItem ahDataExchangeItem = new AhDataExchangeItem();
                            tempList.Add(ahDataExchangeItem);
                        }

                        ahDataExchange.DataExchangeItemList.AddRange(tempList);
                        // The checksum is taken over the serialized table after padding, so the
                        // empty items are part of it.
                        ahDataExchange.Checksum = CreateDataExchangeByteArray(ahDataExchange).ByteArraySwap().CalculateLRCCheckSum();
                        dataExchangeList.Add(ahDataExchange);
                    }
                }

                List<Dnp3PackedDataExchange> tempDnp3DataExchangeTableList = new List<Dnp3PackedDataExchange>();
                // Only entries of the other-data-exchange list that implement the DNP3 table
                // interface are packed; they also need a matching menu entry by Id.
                foreach (IDnp3DataExchangeTable dnp3DataExchangeTable in moduleBase.FieldBus.HardwareConfiguration.OtherDataExchangeBehavior.DataExchangeList.OfType<IDnp3DataExchangeTable>())
                {
                    IDataExchangeMenu dataExchangeMenu =
                        moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu()
                            .FirstOrDefault(x => x.Id == Convert.ToByte(dnp3DataExchangeTable.Id));

                    if (dataExchangeMenu != null)
                    {
                        // The packed DNP3 table takes its size from the table's MaxConnections and
                        // its area code from the menu entry, parsed as hex.
                        Dnp3PackedDataExchange dnp3DataExchangeTableItem = new Dnp3PackedDataExchange((UInt16)dnp3DataExchangeTable.MaxConnections, (UInt16)dataExchangeMenu.DataExchange.AreaCode.ConvertHexStringToUInt32(), Convert.ToByte(dnp3DataExchangeTable.Id), dnp3DataExchangeTable.Name)
                        {
                            OpMode = (UInt16)dnp3DataExchangeTable.DataExchangeMode

                        };

                        dnp3DataExchangeTableItem.AreaCode =
                            (UInt16)dataExchangeMenu.DataExchange.AreaCode.ConvertHexStringToUInt32();

                        foreach (IDnp3DataExchangeInfo item in dnp3DataExchangeTable.Rows)
                        {
                            // Each DNP3 row becomes one session record; Enable is stored as 1 or
                            // 0.
                            Dnp3PackedDataExchangeSession itemTemp = new Dnp3PackedDataExchangeSession()
                            {
                                Enable =
                                    item.IsEnabled ? (UInt16)1 : (UInt16)0,
                                RemoteSessionNumber = item.RemoteSessionNumber,
                                RemoteDataType = (UInt16)item.RemoteDataType,
                                RemoteDataFormat = (UInt16)item.RemoteDataFormat,
                                RemoteNodeNumber = item.RemoteNodeNumber,
                                RemoteNodeQuantity = item.RemoteNodeQuantity,
                                LocalDeviceType = item.GetLocalDeviceTypeAsUshort(),
                                LocalStartAddress = item.LocalStartAddress
                            };
                            dnp3DataExchangeTableItem.Dnp3DataExchangeSessions.Add(itemTemp);
                        }
                        dnp3DataExchangeTableItem.AreaCode = (UInt16)dataExchangeMenu.DataExchange.AreaCode.ConvertHexStringToUInt32();
                        // The CRC is computed over the packed bytes after all sessions are added,
                        // so it must remain the last field set.
                        dnp3DataExchangeTableItem.CRC16Modbus = (UInt16)dnp3DataExchangeTableItem.Pack().ToList().CalculateCRCCheckSum();
                        tempDnp3DataExchangeTableList.Add(dnp3DataExchangeTableItem);
                    }
                }
                // Both lists are assigned even when empty, so non-AH-5x0 CPUs always get
                // initialized lists here.
                ioTable.CpuSlotInfo.Dnp3DataExchangeTableList = tempDnp3DataExchangeTableList;
                ioTable.CpuSlotInfo.DataExchangeList = dataExchangeList;
            }
            else
            {
                // AH-5x0 CPUs get their data exchange list from the product device type alone, not
                // from the tables handled above.
                ioTable.CpuSlotInfo.Ah5x0DataExchangeList = GetAh5x0DataExchangeList(deviceType);
            }

            return ioTable;
        }

        #endregion
    }
}
