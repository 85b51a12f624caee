/*
 * Builds the AS-series data-exchange tables from a module's Modbus exchange settings and stamps
 * each table with an LRC over its serialized bytes. It also computes a CRC over the slot
 * checksums, the module-enable flags and an IO table code. CreateDataExchangeList fills one item
 * per DDF info entry and pads the item list to the connection count with CreateDefaultConnection.
 * Only then does it call CreateDataExchangeByteArray, which reads exactly Connections items.
 * CalculateIOTableCode reads the ModuleEnable result, so GetModuleConfigurationEnable has to be
 * filled in on the AsSeriesInfo before the code is computed.
 */
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SolsaVel.Network.Structure
{
    public partial class NodeInfo_AS : Structure.NodeInfoBase
    {
        #region 資料交換表
        /// <summary>
        /// Walks ModbusDataExchangeList and keeps only entries whose Id matches a menu entry, so
        /// the result can be shorter than the source list.
        /// </summary>
        private List<AsDataExchange> CreateDataExchangeList(ModuleBase moduleBase)
        {
            List<AsDataExchange> asDataExchanges = new List<AsDataExchange>();
            foreach (var dataExchangeTable in moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.ModbusDataExchangeList)
            {
                AsDataExchange asDataExchange = new AsDataExchange();
                // The Id is converted to a byte for the match, and a value that does not fit a
                // byte makes Convert.ToByte throw instead of being skipped.
                var dataExchange = moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id));
                if (dataExchange != null)
                {
                    asDataExchange.ProtocolType = moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id)).DataExchange.ProtocolType;
                    asDataExchange.Id = Convert.ToByte(dataExchangeTable.Id);
                    asDataExchange.Name = dataExchangeTable.Name;
                    asDataExchange.OpMode = (byte)dataExchangeTable.DataExchangeMode;
                    asDataExchange.AutoScanEnable = Convert.ToByte(dataExchangeTable.AutoScanFirstTime);
                    // Connections comes from the menu's MaxConnections and fixes how many item
                    // records the serialized table holds, whatever the number of configured
                    // entries.
                    asDataExchange.Connections = Convert.ToUInt16(moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id)).DataExchange.MaxConnections);
                    // The menu address is a hex string turned into a 16-bit begin address.
                    asDataExchange.BeginAddress = dataExchange.DataExchange.Address.ConvertHexStringToUInt16();

                    foreach (var ddfInfoTable in dataExchangeTable.DdfDataExchangeInfoList)
                    {
                        AsDataExchangeItem asDataExchangeItem = new AsDataExchangeItem();
                        asDataExchangeItem.Enabled = ddfInfoTable.IsEnabled ? (ushort)1 : (ushort)0;
                        asDataExchangeItem.StationId = (ushort)ddfInfoTable.SlaveAddress;
                        if (asDataExchange.ProtocolType == ProtocolType.ModbusTCP)
                        {
                            // Only ModbusTCP items get a remote IP, in big-endian byte order,
                            // which matches the serializer writing the IP field only for
                            // ModbusTCP.
                            asDataExchangeItem.RemoteIp = ddfInfoTable.IpAddress.IpStringToByteArray(ByteOrder.BigEndian);
                        }
                        asDataExchangeItem.RemoteDeviceType = Define.Protocol.HWCONFIG.Ddf.DdfMappingTable.GetRemoteDeviceTypeByteArrayByEnum(ddfInfoTable.RemoteDeviceType);
                        asDataExchangeItem.RequestPacketInterval = (ushort)ddfInfoTable.UpdateCycle;
                        asDataExchangeItem.Timeout = (ushort)ddfInfoTable.ConnectionTimeout;
                        // The Read row supplies the read/input side and the Write row the
                        // write/output side. Each DDF info entry needs both rows, because
                        // FirstOrDefault yields null and the next lines dereference it.
                        var request = ddfInfoTable.Rows.FirstOrDefault(x => x.RowType == SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions.Read);
                        var response = ddfInfoTable.Rows.FirstOrDefault(x => x.RowType == SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions.Write);
                        var remoteReadAddressType = request.RemoteStartAddressType;
                        var remoteWriteAddressType = response.RemoteStartAddressType;
                        // Only PRODUCT remote devices get an address type derived from both remote
                        // start address types; every other device type sends 0.
                        if (ddfInfoTable.RemoteDeviceType == DeviceType.PRODUCT)
                        {
                            asDataExchangeItem.AddressType = Define.Protocol.HWCONFIG.Ddf.DdfMappingTable.GetAddressTypeByRemoteDeviceType(remoteReadAddressType, remoteWriteAddressType);
                        }
                        else
                        {
                            asDataExchangeItem.AddressType = (byte)0;
                        }
                        // The main module uses the local start addresses unchanged, while other
                        // modules have them rebased onto the function card that carries this
                        // exchange.
                        if (moduleBase.IsMainModule)
                        {
                            asDataExchangeItem.InAddress = request.LocalStartAddressInteger;
                            asDataExchangeItem.OutAddress = response.LocalStartAddressInteger;
                        }
                        else
                        {
                            // Finds the physical port whose exchange list holds this table's Id,
                            // then the function-card slot on that port. Both lookups must succeed,
                            // or the slot access below throws.
                            var physicalPort = ((HardwareConfiguration)moduleBase.FieldBus.HardwareConfiguration).GetPhysicalPorts().FirstOrDefault(x => x.DataExchangeList.Any(y => y.Id == dataExchangeTable.Id));
                            var functionCardSlot = ((IFunctionCardBehavior)moduleBase.FieldBus.HardwareConfiguration).FunctionCardBox.
                                FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == physicalPort.Id);
                            // Slot 1 maps inputs from offset 0 and outputs from 256, and any other
                            // slot maps inputs from 512 and outputs from 768. The output range
                            // starts INPUT_LENGTH past InputStartValue. For example, with
                            // InputStartValue 1000 and a read start of 1010, InAddress is 10 in
                            // slot 1 and 522 otherwise. A write start of 1000+INPUT_LENGTH+5 gives
                            // OutAddress 261 or 773.
                            if (functionCardSlot.PhysicalPortId == ((IFunctionCardBehavior)moduleBase.FieldBus.HardwareConfiguration).FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.FunctionCardSlot1))
                            {
                                asDataExchangeItem.InAddress = request.LocalStartAddressInteger - functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue;
                                asDataExchangeItem.OutAddress = response.LocalStartAddressInteger - (functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue + FunctionCardDeviceRange.INPUT_LENGTH) + 256;
                            }
                            else
                            {
                                asDataExchangeItem.InAddress = request.LocalStartAddressInteger - functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue + 512;
                                asDataExchangeItem.OutAddress = response.LocalStartAddressInteger - (functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue + FunctionCardDeviceRange.INPUT_LENGTH) + 768;
                            }
                        }
                        // Combines the integer and decimal-point parts of the remote start address
                        // into one total address, according to the device type and address type.
                        DdfMappingTable.GetTotalAddress(ddfInfoTable.RemoteDeviceType, remoteReadAddressType, request.RemoteStartAddressInteger, request.RemoteStartAddressDecimalPoint, out uint readAddress);
                        asDataExchangeItem.ReadAddress = readAddress;
                        asDataExchangeItem.ReadQuantity = request.Quantity;
                        asDataExchangeItem.ReadFunctionCode = request.FunctionCode;

                        DdfMappingTable.GetTotalAddress(ddfInfoTable.RemoteDeviceType, remoteWriteAddressType, response.RemoteStartAddressInteger, response.RemoteStartAddressDecimalPoint, out uint writeAddress);
                        asDataExchangeItem.WriteAddress = writeAddress;
                        asDataExchangeItem.WriteQuantity = response.Quantity;
                        asDataExchangeItem.WriteFunctionCode = response.FunctionCode;
                        asDataExchange.DataExchangeItemList.Add(asDataExchangeItem);
                    }
                    // The name match ignores case. Both branches pad with Connections minus the
                    // configured count, for example 8 connections with 3 entries gives 5 empty
                    // items.
                    if (asDataExchange.Name.Contains("FEN02", StringComparison.InvariantCultureIgnoreCase))
                    {
                        asDataExchange.DataExchangeItemList.AddRange(CreateDefaultConnection(asDataExchange.ProtocolType, asDataExchange.Connections - dataExchangeTable.DdfDataExchangeInfoList.Count, true));
                    }
                    else
                    {
                        asDataExchange.DataExchangeItemList.AddRange(CreateDefaultConnection(asDataExchange.ProtocolType, asDataExchange.Connections - dataExchangeTable.DdfDataExchangeInfoList.Count, false));
                    }
                    // The LRC is taken over the serialized table after ByteArraySwap. It has to
                    // come after the padding, because serialization indexes items 0 to
                    // Connections-1 and a shorter list throws ArgumentOutOfRangeException.
                    asDataExchange.Checksum = DataConvert.CalculateLRCCheckSum(CreateDataExchangeByteArray(asDataExchange).ByteArraySwap());
                    asDataExchanges.Add(asDataExchange);
                }
            }
            return asDataExchanges;
        }

        /// <summary>
        /// Returns defaultConnection default-constructed items as placeholder connections. A zero
        /// or negative count gives an empty list.
        /// </summary>
        private List<AsDataExchangeItem> CreateDefaultConnection(ProtocolType protocolType, int defaultConnection, bool isFEN02)
        {
            List<AsDataExchangeItem> asDataExchangeItems = new List<AsDataExchangeItem>();
            for (int i = 0; i < defaultConnection; i++)
            {
                AsDataExchangeItem asDataExchangeItem = new AsDataExchangeItem();
                asDataExchangeItems.Add(asDataExchangeItem);
            }
            return asDataExchangeItems;
        }

        /// <summary>
        /// Writes Connections fixed-layout item records, then a one- or two-byte trailer.
        /// Multi-byte integers pass through ReverseBytes before BinaryWriter writes them. The size
        /// notes add up to 42 bytes per item, or 46 with the ModbusTCP IP. Items beyond Connections
        /// are not written.
        /// </summary>
        private byte[] CreateDataExchangeByteArray(AsDataExchange asDataExchange)
        {
            bool isMoudbusTCP = asDataExchange.ProtocolType == ProtocolType.ModbusTCP;

            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(ms))
                {
                    for (int i = 0; i < asDataExchange.Connections; i++)
                    {
                        var item = asDataExchange.DataExchangeItemList[i];
                        writer.Write(item.Enabled.ReverseBytes());//2
                        writer.Write(item.StationId.ReverseBytes());//2
                        if(isMoudbusTCP)
                        {
                            writer.Write(item.RemoteIp);//4
                        }
                        writer.Write(item.RemoteDeviceType);//2
                        writer.Write(item.RemoteDeviceFirmwareVersion);//3
                        writer.Write(item.Reserved1.ReverseBytes());//2
                        writer.Write(item.Reserved2);//2
                        writer.Write(item.AddressType);//1
                        writer.Write(item.OutAddress.ReverseBytes());//4
                        writer.Write(item.WriteAddress.ReverseBytes());//4
                        writer.Write(item.InAddress.ReverseBytes());//4
                        writer.Write(item.ReadAddress.ReverseBytes());//4
                        writer.Write(item.WriteQuantity.ReverseBytes());//2
                        writer.Write(item.ReadQuantity.ReverseBytes());//2
                        writer.Write(item.WriteFunctionCode.ReverseBytes());//2
                        writer.Write(item.ReadFunctionCode.ReverseBytes());//2
                        writer.Write(item.RequestPacketInterval.ReverseBytes());//2
                        writer.Write(item.Timeout.ReverseBytes());//2
                    }
                    // The trailer is OpMode followed by one byte, which is Reserved for ModbusTCP
                    // and the auto-scan flag otherwise.
                    writer.Write(asDataExchange.OpMode);//1
                    if (isMoudbusTCP)
                    {
                        writer.Write(asDataExchange.Reserved);//1
                    }
                    else
                    {
                        writer.Write(asDataExchange.AutoScanEnable);//1
                    }

                    return ms.ToArray();
                }
            }
        }
        #endregion

        #region CRC

        /// <summary>
        /// 計算機架模組CheckSum
        /// </summary>
        /// <returns></returns>
        private ushort CalculateAllModuleCheckSum(List<AsSeriesRackInfo> asSeriesRackInfos)
        {
            // Collects every slot's config checksum in rack order and then slot order,
            // byte-reversed, and takes a CRC over them as bytes. Reordering racks or slots changes
            // the result.
            List<ushort> checkSumList = new List<ushort>();
            foreach (AsSeriesRackInfo asSeriesRackInfo in asSeriesRackInfos)
            {
                foreach (AsSeriesSlotInfo asSeriesSlotInfo in asSeriesRackInfo.SlotInfoList)
                {
                    checkSumList.Add(asSeriesSlotInfo.ConfigDataChecksum.ReverseBytes());
                }
            }
            // The cast keeps only the low 16 bits of the CRC value.
            return (ushort)DataConvert.CalculateCRCCheckSum(DataConvert.ConvertWordListToByteList(checkSumList));
        }
        #endregion

        #region 模組啟用

        /// <summary>
        /// 模組啟用
        /// </summary>
        /// <param name="mainModuleBase"></param>
        /// <param name="rackList"></param>
        /// <returns></returns>
        private AsSeriesModuleEnable GetModuleConfigurationEnable(ModuleBase mainModuleBase, IEnumerable<Guid> rackList)
        {
            // Reports no module-enable data when the configuration is not IModuleEnable, or when
            // the power-on mode is REMAIN_LAST_STATUS or KEEP_INPUT_MODULE_ALLOCATION.
            AsSeriesModuleEnable asSeriesModuleEnable = new AsSeriesModuleEnable();
            if (!(mainModuleBase.FieldBus.HardwareConfiguration is IModuleEnable))
            {
                asSeriesModuleEnable.HasModuleConfigurationEnable = false;
                return asSeriesModuleEnable;
            }
            IModuleEnable iModuleEnable = null;
            if (mainModuleBase.FieldBus.HardwareConfiguration is IModuleEnable)
            {
                iModuleEnable = mainModuleBase.FieldBus.HardwareConfiguration as IModuleEnable;
                if (iModuleEnable.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.REMAIN_LAST_STATUS || 
                    iModuleEnable.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.KEEP_INPUT_MODULE_ALLOCATION)
                {
                    asSeriesModuleEnable.HasModuleConfigurationEnable = false;
                    return asSeriesModuleEnable;
                }
            }
            if (iModuleEnable is null)
            {
                asSeriesModuleEnable.HasModuleConfigurationEnable = false;
                return asSeriesModuleEnable;
            }
            List<bool> moduleEnableList = new List<bool>();
            // With REMAIN_ALL_SETING_INFO, only the main module's rack contributes flags. With
            // KEEP_OUTPUT_MODULE_ALLOCATION, every rack contributes and group masters are skipped.
            // Modules whose Enabled is null add no entry, so later flags move up one position.
            foreach (Guid rackId in rackList)
            {
                if (iModuleEnable.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.REMAIN_ALL_SETING_INFO)
                {
                    if (IsMainModuleRack(rackId))
                    {
                        foreach(ModuleBase moduleBase in GetModuleBaseListByDirection(rackId, AppendDirection.Left))
                        {
                            if(moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Enabled is not null)
                            {
                                moduleEnableList.Add(moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Enabled.Value);
                            }
                        }
                    }
                }
                else if (iModuleEnable.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.KEEP_OUTPUT_MODULE_ALLOCATION)
                {
                    foreach (ModuleBase moduleBase in GetModuleBaseListByDirection(rackId, AppendDirection.Left))
                    {
                        if (!moduleBase.IsGroupMaster)
                        {
                            if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Enabled is not null)
                            {
                                moduleEnableList.Add(moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Enabled.Value);
                            }
                        }
                    }
                }
            }
            // Any other power-on mode also lands here, reporting enable data with an empty flag
            // array.
            asSeriesModuleEnable.HasModuleConfigurationEnable = true;
            asSeriesModuleEnable.ModuleConfigurationEnable = moduleEnableList.ToArray();
            return asSeriesModuleEnable;
        }
        #endregion

        #region IOCheckSum
        /// <summary>
        /// Adds up a weighted code over the main unit and every occupied slot. The weight is the
        /// 1-based position of each module that is actually found.
        /// </summary>
        private int CalculateIOTableCode(AsSeriesInfo asSeriesInfo)
        {
            int checksum = 0;
            int moduleCount = 1;
            void CalculateIOTableCode(int bID, int sID)
            {
                // A location with no module returns before moduleCount advances, so it uses up no
                // weight.
                ModuleBase moduleBase = GetModuleByLocation(bID, sID);
                if (moduleBase is null)
                {
                    return;
                }
                DataType inDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
                DataType outDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
                // The DataType enum value itself is used as the byte count of the data type.
                int inDataTypeByteCount = (int)inDataType;
                int outDataTypeByteCount = (int)outDataType;
                ushort inWordCountFillSize = (ushort)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
                ushort outWordCountFillSize = (ushort)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;
                //主機+基地+槽位計算
                checksum += moduleCount * (bID - 1);
                // The location term is weight*(bID-1), plus weight for slot 0, or weight*(sID+1)
                // for other slots. For example, the second module at bID 1, sID 3 adds 2*0 + 4 + 4
                // = 8.
                if (sID == 0)
                {
                    checksum += moduleCount;
                }
                else
                {
                    checksum += moduleCount * 2;
                    checksum += moduleCount * (sID - 1);
                }
                //模組ProdCode取出後7碼轉成DWord計算
                string prodCode = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;
                // The last seven hex characters of ProdCode are parsed as an integer. A ProdCode
                // shorter than seven characters makes Substring throw.
                checksum += moduleCount * prodCode.Substring(prodCode.Length - 7, 7).ConvertHexStringToInt32();
                //當下模組ddfVers
                checksum += moduleCount * (int)DataConvert.GetDdfVersionFromString(moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion);
                //輸入資料類型
                checksum += moduleCount * inDataTypeByteCount;
                //輸入起始值
                checksum += moduleCount * (int)(moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue);
                //輸入資料長度
                checksum += moduleCount * inWordCountFillSize;
                //輸出資料類型
                checksum += moduleCount * outDataTypeByteCount;
                //輸出起始值
                checksum += moduleCount * (int)(moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue);
                //輸出資料長度
                checksum += moduleCount * outWordCountFillSize;
                // Parameters are taken in Param_N order, and each value is multiplied by the
                // module weight and its 1-based position. For example, the third parameter with
                // value 5 on module 2 adds 2*3*5 = 30.
                int paramIndex = 1;
                foreach (IDdfParameterValue ddfParameterValue in moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.OrderBy(x => x.Param_N))
                {
                    int checksumInt = 0;
                    if(ddfParameterValue.Type == "u8")
                    {
                        // For u8 parameters the value is the sum of the bytes decoded from the hex
                        // string.
                        checksumInt = ddfParameterValue.Value.ConvertHexStringToBytes().Sum(x => x);
                    }
                    else if(ddfParameterValue.Type == "fl64")
                    {
                        // For fl64 parameters only the first eight hex characters are parsed, for
                        // example 40590000 from a longer string. Eight digits at 80000000 or above
                        // parse to a negative int.
                        checksumInt = int.Parse(string.Concat(ddfParameterValue.Value.Take(Math.Min(ddfParameterValue.Value.Count(), 8))), System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        // Any other type parses the whole value as a hex int, so more than eight
                        // significant digits throws OverflowException.
                        checksumInt = int.Parse(ddfParameterValue.Value, System.Globalization.NumberStyles.HexNumber);
                    }
                    checksum += moduleCount * paramIndex * checksumInt;
                    paramIndex++;
                }
                // For IO-Link modules the configuration must also implement IIoLinkInfo, since the
                // cast below throws otherwise. Their device checksum total is added with the
                // module weight.
                if (moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportIOLink)
                {
                    //額外IO-Link模組CheckSum加總
                    IOLinkMaster ioLinkMaster = ((Network.DeviceBase.IIoLinkInfo)moduleBase.FieldBus.HardwareConfiguration).IoLinkMaster;
                    checksum += moduleCount * ioLinkMaster.TotalDeviceChecksum;
                }
                moduleCount++;
            }

            // The main unit at base 1, slot 0 is visited first and so takes weight 1. Slots whose
            // module id is 0 are skipped.
            CalculateIOTableCode(1, 0);
            foreach (AsSeriesRackInfo asSeriesRackInfo in asSeriesInfo.RackInfoList)
            {
                foreach (AsSeriesSlotInfo asSeriesSlotInfo in asSeriesRackInfo.SlotInfoList)
                {
                    if(asSeriesSlotInfo.AsSlotConfigData.ModuleId != 0)
                    {
                        CalculateIOTableCode(asSeriesRackInfo.BID, asSeriesSlotInfo.SID);
                    }
                }
            }
            // The enable flags are padded to 32 and packed into one int with flag i as bit i, then
            // added without a weight. For example, true, false, true adds 5. More than 32 flags
            // make Array.Copy throw.
            if (asSeriesInfo.ModuleEnable.HasModuleConfigurationEnable)
            {
                bool[] moduleConfigurationEnable = new bool[32];
                Array.Copy(asSeriesInfo.ModuleEnable.ModuleConfigurationEnable, 0, moduleConfigurationEnable, 0, asSeriesInfo.ModuleEnable.ModuleConfigurationEnable.Length);
                BitArray bitArray = new BitArray(moduleConfigurationEnable);
                int[] checksumarr = new int[1];
                bitArray.CopyTo(checksumarr, 0);
                checksum += checksumarr[0];
            }

            return checksum;
        }
        #endregion
    }
}
