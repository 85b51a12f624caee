/*
 * Exports the AH node's hardware setup to two files. One is an exchange file built from the Modbus
 * data-exchange settings of the main module. The other is an INI file carrying the UI language,
 * CPU code, connection settings, rack codes, device-range end values and per-module device
 * entries. Both methods first find the main module through GetMainModuleBase and stop unless its
 * product series maps to AH500. They then fill a data object (HwExInfo or IspSoftIniInfo) inside a
 * try block and pass it to HwConfigConverter for writing. Exceptions raised while filling it come
 * back as a Failure result instead of propagating.
 */
using System;
using System.Linq;
using System.Net;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.ProjectConverter.HWCONFIG;
using SolsaVel.ProjectFile.V0008;
using DataType = SolsaVel.Define.Enum.DataType;

namespace SolsaVel.Network.Structure
{
    public partial class NodeInfo_AH : NodeInfoBase
    {
        /// <summary>
        /// Builds one HwExPortInfo per data-exchange port of the main module, each holding a block
        /// per configured exchange entry plus padding up to the port's maximum. The result is
        /// written only when the whole structure is built without an exception.
        /// </summary>
        public override MyResult<bool> SaveExFile(string path)
        {
            // 找到主列的ModuleBase
            ModuleBase mainModuleBase = GetMainModuleBase();

            // CPUs of the AhCpu5x0Base family return success right away, so no file is written to
            // path for them.
            if (mainModuleBase.FieldBus.HardwareConfiguration is AhCpu5x0Base)
                return MyResult<bool>.OK(true);

            //轉換成.hweth.ex的DeviceType
            var deviceType = GetDeviceTypeByRoughProductSeries(mainModuleBase.FieldBus
                .HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries);
            // Any series that does not map to AH500 stops here with WrongCpuValue, before any
            // export object is created.
            if (deviceType != DeviceType.AH500)
                return MyResult<bool>.Failure(Message.WrongCpuValue);

            // The export records DeviceType.AH, while the check above tests for AH500.
            var hwEx = new HwExInfo
            {
                DeviceType = DeviceType.AH,
            };

            // Every step up to the converter call is guarded. A parse error, a bad conversion or a
            // null lookup ends in the catch below, and then nothing is written.
            try
            {
                // DeviceTypeCode 使用DDF檔的檔名
                // 因為有換站名的功能所以改用crc
                ushort crc = ushort.Parse(mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo
                    .UserDefine
                    .PLC.MachineCode.ModuleCode, System.Globalization.NumberStyles.HexNumber);

                // The crc passed here is ModuleCode parsed as hexadecimal into a ushort. Text that
                // is not hex, or that exceeds FFFF, throws into the catch.
                DdfMappingTable.GetDeviceType(deviceType, crc);

                //MasterDeviceType 和 master cpu的deviceIndex有相同
                var prodCode = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.Product
                    .ProductInformation.ProdCode;
                // MasterDeviceType is built from the last seven characters of ProdCode, converted
                // by ConvertHexStringToInt32 and stored as decimal text. A ProdCode shorter than
                // seven characters makes Substring throw, which the catch turns into a Failure.
                hwEx.MasterDeviceType =
                    prodCode.Substring(prodCode.Length - 7, 7)
                        .ConvertHexStringToInt32().ToString();

                // 依照PortIndex大小TM列入sorting
                foreach (var ddfDataExchange in mainModuleBase.FieldBus.HardwareConfiguration
                    .DataExchangeBehavior
                    .ModbusDataExchangeList.OrderBy(x => x.Id))
                {
                    // 拿MenuId
                    var datexInfo =
                        mainModuleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior
                            .GetDataExchangeMenu()
                            .FirstOrDefault(x =>
                                x.Id == Convert.ToByte(ddfDataExchange.Id));
                    // A port whose Id has no matching menu entry is skipped, so it produces no
                    // HwExPortInfo and is missing from PortList. An Id outside 0 to 255 makes
                    // Convert.ToByte throw instead.
                    if (datexInfo == null)
                        continue;

                    // Index is one-based, so Id 0 becomes port 1. ProtocolType comes from the same
                    // menu entry matched just above.
                    var hwExportPortInfo = new HwExPortInfo
                    {
                        Index = (ushort)(ddfDataExchange.Id + 1),
                        ProtocolType = mainModuleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior
                            .GetDataExchangeMenu()
                            .FirstOrDefault(x =>
                                x.Id == Convert.ToByte(ddfDataExchange.Id)).DataExchange.ProtocolType,
                        Mode = ddfDataExchange.DataExchangeMode, // Master or Slave
                        IsAutoScan = ddfDataExchange.AutoScanFirstTime
                    };

                    // Each configured exchange entry becomes one block, in list order, before any
                    // padding is added.
                    foreach (var exInfo in ddfDataExchange.DdfDataExchangeInfoList)
                    {
                        // Enabled and the station address are copied unchanged from the DDF entry.
                        var hwExBlockInfo = new HwExBlockInfo
                        {
                            Enabled = exInfo.IsEnabled,
                            StationAddr = exInfo.SlaveAddress
                        };

                        //匯出.hwex.ex的IP address，如果協定是MODBUS TCP
                        if (hwExportPortInfo.ProtocolType == ProtocolType.ModbusTCP)
                            hwExBlockInfo.RemoteIp = IPAddress.Parse(exInfo.IpAddress);

                        hwExBlockInfo.DeviceTypeCode = exInfo.RemoteDeviceType;
                        hwExBlockInfo.IntervalTime = exInfo.UpdateCycle;
                        // The ushort cast keeps only the low 16 bits of ConnectionTimeout unless
                        // overflow checking is turned on.
                        hwExBlockInfo.Timeout = (ushort)exInfo.ConnectionTimeout;

                        // Only the first Read row and the first Write row are used, for the read
                        // half and the write half of the block. Any further rows of either type
                        // are ignored.
                        var row1 = exInfo.Rows.FirstOrDefault(x => x.RowType == SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions.Read);
                        var row2 = exInfo.Rows.FirstOrDefault(x => x.RowType == SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions.Write);

                        // The remote address types feed both the AddrType lookup and the
                        // total-address conversion below.
                        var readType = row1.RemoteStartAddressType;
                        var writeType = row2.RemoteStartAddressType;
                        hwExBlockInfo.InAddress = row1.LocalStartAddressInteger;
                        hwExBlockInfo.OutAddress = row2.LocalStartAddressInteger;

                        // The address type is only derived for remote devices of the ObledexRTU
                        // type; every other remote type gets 0.
                        if (exInfo.RemoteDeviceType == DeviceType.ObledexRTU)
                        {
                            hwExBlockInfo.AddrType = (ushort)DdfMappingTable
                                .GetAddressTypeByRemoteDeviceType(readType, writeType);
                        }
                        else
                        {
                            hwExBlockInfo.AddrType = 0;
                        }

                        // 要依照不同的Device Type轉換成不同的值
                        DdfMappingTable.GetTotalAddress(exInfo.RemoteDeviceType, readType,
                            row1.RemoteStartAddressInteger, row1.RemoteStartAddressDecimalPoint,
                            out uint readTotalAddress);

                        // Each total address is derived from the row's integer start address and
                        // its decimal point, by rules that depend on the remote device type. The
                        // result comes back through the out parameter.
                        DdfMappingTable.GetTotalAddress(exInfo.RemoteDeviceType, writeType,
                            row2.RemoteStartAddressInteger, row2.RemoteStartAddressDecimalPoint,
                            out uint writeTotalAddress);

                        // Read and write address, quantity and function code all come from their
                        // own row, so the two directions can differ freely.
                        hwExBlockInfo.ReadAddress = readTotalAddress;
                        hwExBlockInfo.ReadAmount = row1.Quantity;
                        hwExBlockInfo.ReadFunctionCode = row1.FunctionCode;
                        hwExBlockInfo.WriteAddress = writeTotalAddress;
                        hwExBlockInfo.WriteAmount = row2.Quantity;
                        hwExBlockInfo.WriteFunctionCode = row2.FunctionCode;

                        // Real blocks are added first, so the padding below always follows them in
                        // BlockList.
                        hwExportPortInfo.BlockList.Add(hwExBlockInfo);
                    }

                    // 若ConnectionCount小於Max Connections則將剩餘格式補上
                    var maxConnection =
                        Convert.ToUInt16(mainModuleBase.FieldBus.HardwareConfiguration
                            .DataExchangeBehavior
                            .GetDataExchangeMenu()
                            .FirstOrDefault(x => x.Id == Convert.ToByte(ddfDataExchange.Id)).DataExchange
                            .MaxConnections);
                    // Ports with fewer blocks than MaxConnections are padded with placeholder
                    // blocks. For example, MaxConnections 8 with 3 configured entries adds 5
                    // placeholders, for 8 in total. A port already at or above the maximum gets
                    // nothing added and nothing removed.
                    if (hwExportPortInfo.BlockList.Count < maxConnection)
                    {
                        var remainConnectionCount =
                            (ushort)(maxConnection - hwExportPortInfo.BlockList.Count);
                        for (ushort i = 0; i < remainConnectionCount; i++)
                        {
                            var hwExBlockInfo = new HwExBlockInfo
                            {
                                Enabled = false,
                                StationAddr = 0,
                            };

                            //匯出.hwex.ex的IP address，如果協定是MODBUS TCP
                            if (hwExportPortInfo.ProtocolType == ProtocolType.ModbusTCP)
                                hwExBlockInfo.RemoteIp = IPAddress.Parse("0.0.0.0");

                            hwExBlockInfo.DeviceTypeCode = DeviceType.Unknown;
                            hwExBlockInfo.IntervalTime = 0;
                            hwExBlockInfo.Timeout = 0;
                            hwExBlockInfo.AddrType = 0;
                            hwExBlockInfo.InAddress = 0;
                            hwExBlockInfo.OutAddress = 0;
                            hwExBlockInfo.ReadAddress = 0;
                            hwExBlockInfo.ReadAmount = 0;
                            hwExBlockInfo.ReadFunctionCode = 0;
                            hwExBlockInfo.WriteAddress = 0;
                            hwExBlockInfo.WriteAmount = 0;
                            hwExBlockInfo.WriteFunctionCode = 0;

                            hwExportPortInfo.BlockList.Add(hwExBlockInfo);
                        }
                    }

                    // Ports are added after their blocks and padding. Because the loop walks the
                    // list sorted by Id, PortList is in ascending Id order.
                    hwEx.PortList.Add(hwExportPortInfo);
                }
            }
            catch (Exception e)
            {
                // e.ToString() places the exception type, message and stack trace in the failure
                // text.
                return MyResult<bool>.Failure(e.ToString());
            }


            // The converter's own result is returned unchanged, so write errors reach the caller
            // through MyResult as well.
            return HwConfigConverter.SaveHwEx(hwEx, path);
        }

        /// <summary>
        /// Fills IspSoftIniInfo with language, CPU, connection, rack and device-range data, then
        /// adds one device entry per I/O range, exchange parameter and mapped parameter of each
        /// eligible module. Unlike SaveExFile, it has no early return for AhCpu5x0Base.
        /// </summary>
        public override MyResult<bool> SaveIniFile(string path)
        {
            // 找到主列的ModuleBase
            ModuleBase mainModuleBase = GetMainModuleBase();

            //轉換成.hweth.ini的DeviceType
            var deviceType = GetDeviceTypeByRoughProductSeries(mainModuleBase.FieldBus
                .HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries);
            // Same series check as in SaveExFile: only AH500 goes on, and anything else returns
            // WrongCpuValue.
            if (deviceType != DeviceType.AH500)
                return MyResult<bool>.Failure(Message.WrongCpuValue);

            var ispSoftIniInfo = new IspSoftIniInfo();

            try
            {
                // ISPSOFT的語系設定
                var language =
                    LanguageNameConverter.CultureNameToWindowsThreeLetter(
                        System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
                // The language is taken from the current thread's UI culture name, converted to a
                // Windows three-letter name. The output therefore depends on the thread that calls
                // this method.
                ispSoftIniInfo.Language = language;
                ispSoftIniInfo.CPU = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine
                    .PLC.MachineCode.CpuCode;

                // DDF的EEP頻道
                // HWConfigProductInfo.cs - AbstractHWConfigProductInfo public override string GetModuleLabelName()
                ispSoftIniInfo.DeviceLabel =
                    mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName();
                // SyncId, PriPath and MonitorRadix are always written with these fixed empty or
                // zero values.
                ispSoftIniInfo.SyncId = string.Empty;
                ispSoftIniInfo.PriPath = string.Empty;
                ispSoftIniInfo.MonitorRadix = 0;

                // DeviceType is always the constant 1 here, whatever the node's actual type.
                ispSoftIniInfo.DeviceType = 1;

                // Connection fields are filled only when the node's data source is a
                // CommgrConnectorSource. Otherwise a warning is logged and those fields keep
                // whatever IspSoftIniInfo sets by default.
                if (ConnectorSetting.DataSource is CommgrConnectorSource commgrConnectorSource)
                {
                    // Driver id, COM number and interface are clamped at 0, so a stored value of
                    // -1 is written as 0.
                    ispSoftIniInfo.DriverId = commgrConnectorSource.DriverId > 0 ? commgrConnectorSource.DriverId : 0;
                    ispSoftIniInfo.DriverName = commgrConnectorSource.DriverName;
                    ispSoftIniInfo.TargetIp = string.IsNullOrWhiteSpace(commgrConnectorSource.TargetIpAddressInfo.IpAddress) ? "0.0.0.0" : commgrConnectorSource.TargetIpAddressInfo.IpAddress;
                    ispSoftIniInfo.TargetPort = commgrConnectorSource.TargetIpAddressInfo.Port;
                    ispSoftIniInfo.TargetStation = commgrConnectorSource.SlaveID;
                    // The boolean is stored as 1 or 0.
                    ispSoftIniInfo.IsNnu = commgrConnectorSource.IsNnu ? 1 : 0;
                    ispSoftIniInfo.ComNumber = commgrConnectorSource.ComNumber > 0 ? commgrConnectorSource.ComNumber : 0;
                    ispSoftIniInfo.ConnectInterface = commgrConnectorSource.ConInterface > 0 ? commgrConnectorSource.ConInterface : 0;
                    // FirstStation is written as its ToString() text.
                    ispSoftIniInfo.FirstStationSyncId = commgrConnectorSource.FirstStation.ToString();
                    ispSoftIniInfo.EthCardName = commgrConnectorSource.EthCardName;
                    ispSoftIniInfo.EthCardMacAddress = commgrConnectorSource.EthCardMacAddress;
                }
                else
                {
                    Log.Write(Level.Warn,
                        "One of the nodes does not communicate via COMMGR, some features or external softwares may be unavailable");
                }

                // The end values of the X, Y and D ranges on rack index 0 become the three
                // EipRtuStartAddress fields further down.
                var xAddress = GetDeviceRangeEndValueOfRackIndex(0, SolsaVel.Define.Enum.DataType.X);
                var y = GetDeviceRangeEndValueOfRackIndex(0, SolsaVel.Define.Enum.DataType.Y);
                var d = GetDeviceRangeEndValueOfRackIndex(0, SolsaVel.Define.Enum.DataType.D);
                // ispSoftIniInfo的RackIdList要抓出有連接到CPU的上機架ID
                var rackIdList = GetAllRackId();
                // i counts the racks visited. The first rack returned by GetAllRackId uses
                // MainRackCode and every later rack uses ExtensionRackCode. Each code is converted
                // with ConvertHexStringToUInt16 and stored as decimal text.
                ushort i = 0;
                foreach (var rackId in rackIdList)
                {
                    var rackEntity = GetEntityRackByRackId(rackId);
                    ushort rackCode = (i == 0 ? rackEntity.DdfInfo.UserDefine.PLC.MachineCode.MainRackCode : rackEntity.DdfInfo.UserDefine.PLC.MachineCode.ExtensionRackCode).ConvertHexStringToUInt16();
                    ispSoftIniInfo.RackIdList.Add(rackCode.ToString());
                    i++;
                }

                ispSoftIniInfo.EipRtuStartAddressX = xAddress.ToString();
                ispSoftIniInfo.EipRtuStartAddressY = y.ToString();
                ispSoftIniInfo.EipRtuStartAddressD = d.ToString();
                // Redundant mode is "1" only for an AhCpu560 whose IsRedundant flag is set. Any
                // other CPU type, or a non-redundant AhCpu560, gives "0".
                var cpu = (mainModuleBase.FieldBus.HardwareConfiguration as AhCpu560);
                if (cpu != null && cpu.IsRedundant)
                {
                    ispSoftIniInfo.IsRedundantMode = "1";
                }
                else
                {
                    ispSoftIniInfo.IsRedundantMode = "0";
                }

                // This second pass over all racks and modules adds slot info and device entries.
                // Only AH500 modules that are not BUS_MODULE take part.
                foreach (var rackId in GetAllRackId())
                {
                    foreach (var module in GetAllModulebaseByRackId(rackId))
                    {
                        if (module.FieldBus.HardwareConfiguration.ProductInfo.DeviceType == DeviceType.AH500 && module.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.BUS_MODULE)
                        {
                            var slotInfo = GetHwSlotInfo(module);
                            // A module without slot info is skipped completely and contributes no
                            // device entries.
                            if (slotInfo == null)
                            {
                                continue;
                            }
                            ispSoftIniInfo.SlotInfoList.Add(slotInfo);
                            var index = string.Empty;

                            // The L[...] index is built from BID and SID. BID 1 with SID 0 gives
                            // "0,0", BID 1 with SID 3 gives "1,2", and BID 2 with SID 1 gives
                            // "2,0".
                            if (slotInfo.BID == 1 && slotInfo.SID == 0)
                            {
                                index += "0,0";
                            }
                            else if (slotInfo.BID == 1 && slotInfo.SID > 0)
                            {
                                index += "1," + (slotInfo.SID - 1);
                            }
                            else
                            {
                                index += slotInfo.BID + "," + (slotInfo.SID - 1);
                            }

                            // An input entry reads: display name, start value, "#", word-count
                            // fill size, " ,[HWCONFIG], L[", index, "], ", module name, ", I/O".
                            // With a display name X, start 0, size 2, index "1,0" and a module
                            // name Mod, it gives "X0#2 ,[HWCONFIG], L[1,0], Mod, I/O". A range
                            // whose DataType is NONE is left out.
                            if (module.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType != DataType.NONE)
                            {
                                var inputDevItem = new HardwareDeviceItem
                                {
                                    Value = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType.GetDisplayName(),
                                    RackNo = slotInfo.BID,
                                    SlotNo = slotInfo.SID
                                };
                                var inputSize = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
                                inputDevItem.Value += module.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue;
                                inputDevItem.Value += "#";
                                inputDevItem.Value += inputSize;
                                inputDevItem.Value += " ,[HWCONFIG], L[";
                                inputDevItem.Value += index;
                                inputDevItem.Value += "], ";
                                inputDevItem.Value += module.FieldBus.HardwareConfiguration.ProductInfo.Name;
                                inputDevItem.Value += ", I/O";
                                ispSoftIniInfo.HardwareDevice.ItemList.Add(inputDevItem);
                                // Every Add to ItemList in this method is followed by Count++,
                                // which keeps Count in step with the entries added here.
                                ispSoftIniInfo.HardwareDevice.Count++;
                            }

                            // Output entries use the same layout as input entries, built from the
                            // output range's type, start value and fill size.
                            if (module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType != DataType.NONE)
                            {
                                var outputSize = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;
                                var outputDevItem = new HardwareDeviceItem
                                {
                                    Value = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType.GetDisplayName(),
                                    RackNo = slotInfo.BID,
                                    SlotNo = slotInfo.SID
                                };
                                outputDevItem.Value += module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
                                outputDevItem.Value += "#";
                                outputDevItem.Value += outputSize;
                                outputDevItem.Value += " ,[HWCONFIG], L[";
                                outputDevItem.Value += index;
                                outputDevItem.Value += "], ";
                                outputDevItem.Value += module.FieldBus.HardwareConfiguration.ProductInfo.Name;
                                outputDevItem.Value += ", I/O";
                                ispSoftIniInfo.HardwareDevice.ItemList.Add(outputDevItem);
                                ispSoftIniInfo.HardwareDevice.Count++;
                            }

                            // E series 類
                            if (module.FieldBus.HardwareConfiguration is AhXxEmc)
                            {
                                // For AhXxEmc modules, only four parameter numbers are considered.
                                // Each is kept only when its value, converted by
                                // ConvertHexStringToInt32 and printed, differs from its Default
                                // string, so parameters left at their default add no entry.
                                var itemList = module.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(x => (x.Param_N == 0x2728 && x.Value.ConvertHexStringToInt32().ToString() != x.Default) || (x.Param_N == 0x272B && x.Value.ConvertHexStringToInt32().ToString() != x.Default) || (x.Param_N == 0x272E && x.Value.ConvertHexStringToInt32().ToString() != x.Default) || (x.Param_N == 0x2731 && x.Value.ConvertHexStringToInt32().ToString() != x.Default));
                                if (itemList.Any())
                                {
                                    foreach (var item in itemList)
                                    {
                                        var hardwareDeviceItem = new HardwareDeviceItem
                                        {
                                            Value = "D",
                                            RackNo = slotInfo.BID,
                                            SlotNo = slotInfo.SID
                                        };

                                        // The first two parameter numbers give a "D" prefix and
                                        // the other two give "M", replacing the initial "D".
                                        if (item.Param_N == 0x2728 || item.Param_N == 0x272B)
                                        {
                                            hardwareDeviceItem.Value = "D";
                                        }
                                        else if (item.Param_N == 0x272E || item.Param_N == 0x2731)
                                        {
                                            hardwareDeviceItem.Value = "M";
                                        }

                                        hardwareDeviceItem.Value += item.Value.ConvertHexStringToInt32();
                                        hardwareDeviceItem.Value += "#";
                                        // The size comes from the parameter numbered two above the
                                        // matched one, so 0x2728 reads its size from 0x272A.
                                        var sizeItem = module.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == (item.Param_N + 2));
                                        hardwareDeviceItem.Value += sizeItem.Value.ConvertHexStringToInt32();
                                        hardwareDeviceItem.Value += " ,[HWCONFIG], L[";
                                        hardwareDeviceItem.Value += index;
                                        hardwareDeviceItem.Value += "], ";
                                        hardwareDeviceItem.Value += module.FieldBus.HardwareConfiguration.ProductInfo.Name;
                                        // Exchange entries use the same bracketed index layout as
                                        // I/O entries but end in ", Exchange".
                                        hardwareDeviceItem.Value += ", Exchange";
                                        ispSoftIniInfo.HardwareDevice.ItemList.Add(hardwareDeviceItem);
                                        ispSoftIniInfo.HardwareDevice.Count++;
                                    }
                                }
                            }
                            else if (module.FieldBus.HardwareConfiguration is AhXxEn)
                            {
                                // For AhXxEn modules, both parameter numbers are always listed
                                // without any Default check, and the prefix stays "D".
                                var itemList = module.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(x => x.Param_N == 0x0034 || x.Param_N == 0x0036);
                                if (itemList.Any())
                                {
                                    foreach (var item in itemList)
                                    {
                                        var hardwareDeviceItem = new HardwareDeviceItem
                                        {
                                            Value = "D",
                                            RackNo = slotInfo.BID,
                                            SlotNo = slotInfo.SID
                                        };
                                        hardwareDeviceItem.Value += item.Value.ConvertHexStringToInt32();
                                        hardwareDeviceItem.Value += "#";
                                        // Here the size parameter is the next number, so 0x0034
                                        // reads its size from 0x0035.
                                        var sizeItem = module.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == (item.Param_N + 1));
                                        hardwareDeviceItem.Value += sizeItem.Value.ConvertHexStringToInt32();
                                        hardwareDeviceItem.Value += " ,[HWCONFIG], L[";
                                        hardwareDeviceItem.Value += index;
                                        hardwareDeviceItem.Value += "], ";
                                        hardwareDeviceItem.Value += module.FieldBus.HardwareConfiguration.ProductInfo.Name;
                                        hardwareDeviceItem.Value += ", Exchange";
                                        ispSoftIniInfo.HardwareDevice.ItemList.Add(hardwareDeviceItem);
                                        ispSoftIniInfo.HardwareDevice.Count++;
                                    }
                                }
                            }

                            // Every parameter with MappingInformation adds a CR entry, whatever
                            // the module subtype. Its prefix is the output range's display name,
                            // followed by the mapping's DataType, "#" and the mapping Size.
                            foreach (var item in module.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(x => x.MappingInformation != null))
                            {
                                var mappingInformation = item.MappingInformation;
                                var crSize = mappingInformation.Size;
                                var hardwareDeviceItem = new HardwareDeviceItem
                                {
                                    Value = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType.GetDisplayName(),
                                    RackNo = slotInfo.BID,
                                    SlotNo = slotInfo.SID
                                };
                                hardwareDeviceItem.Value += mappingInformation.DataType;
                                hardwareDeviceItem.Value += "#";
                                hardwareDeviceItem.Value += crSize;
                                hardwareDeviceItem.Value += " ,[HWCONFIG], L[";
                                hardwareDeviceItem.Value += index;
                                hardwareDeviceItem.Value += "], ";
                                hardwareDeviceItem.Value += module.FieldBus.HardwareConfiguration.ProductInfo.Name;
                                hardwareDeviceItem.Value += ", CR";
                                ispSoftIniInfo.HardwareDevice.ItemList.Add(hardwareDeviceItem);
                                ispSoftIniInfo.HardwareDevice.Count++;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // As in SaveExFile, the whole exception text becomes the failure message, and
                // nothing is written.
                return MyResult<bool>.Failure(e.ToString());
            }

            // The INI is written only after every rack and module has been processed, and the
            // converter's result is returned as-is.
            return HwConfigConverter.SaveIspSoftIni(ispSoftIniInfo, path);
        }
    }
}
