/*
 * Holds one row of a Modbus TCP data exchange table and converts it among three forms: the bound
 * UI properties, a firmware data block (SWStructToFWStruct and FWStructToSWStruct), and the
 * project file as XML (AppendXml, LoadXml) or as a Project_exItem object (Append, Load). When
 * saving or encoding, the base-class parsing helpers split register text such as ReadLocalReg into
 * a device name and an address. When loading, the text is rebuilt by joining the name and the
 * address. SlaveProductClass and the StandardModbus register types decide whether remote addresses
 * go through the register tables or are handled as plain standard Modbus numbers. Changes to
 * IPAddress and Port are reported through the ModbusTcpSyncChangedEvent callback before they are
 * stored, and UpdateMonitorData turns live status and error code text into display status.
 */
namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    using System;
    using PelreLin.DIAStudio.Configuration.DataExchangeTable.Modbus;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net;
    using System.Windows;
    using System.Xml.Linq;
    using Communication.CommProcessMgr;
    using CommonModel;
    using Product.DDF.Parser;
    using ProjectFile.Latest;
    using UIFramework.Helpers;
    using Parser = Product.DDF.Parser;
    using Var = Communication.CommProcessMgr.DataExTableInfo.ModbusTCPInfo_V2;

    /// <summary>
    /// ModbusData_V2 ModbusTcpData.
    /// </summary>
    public class ModbusTcpData_V2 : ModbusData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModbusTcpData_V2" /> class.
        /// </summary>
        public ModbusTcpData_V2()
        {
            // The start mode choices are built here so that StartMode can be picked from this same
            // list; the entries are PROGRAM_CONTROL at index 0 and PLC_RUN at index 1.
            StartModeList = new ObservableCollection<EnumToMultiLanguage<StartMode>>
            {
                new EnumToMultiLanguage<StartMode>(PelreLin.DranoVel.ProjectFile.Latest.StartMode.PROGRAM_CONTROL),
                new EnumToMultiLanguage<StartMode>(PelreLin.DranoVel.ProjectFile.Latest.StartMode.PLC_RUN)
            };
            // Index 1 makes PLC_RUN the default start mode. Reordering the list above would
            // silently change this default.
            StartMode = StartModeList[1];

            // A new row starts with station address 1 and port "502", the standard Modbus TCP
            // port. The callback field is still null here, so setting Port raises no sync
            // notification.
            StationAddress = 1;
            Port = "502";
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsTcpHeader.
        /// </summary>
        public bool IsTcpHeader
        {
            get
            {
                return GetProperty(() => IsTcpHeader);
            }

            set
            {
                SetProperty(() => IsTcpHeader, value);
            }
        }

        /// <summary>
        /// Gets or sets IPAddress.
        /// </summary>
        public string IPAddress
        {
            // The value is stored as free text. It is only checked as an IP address when it is
            // encoded by SWStructToFWStruct.
            get
            {
                return GetProperty(() => IPAddress);
            }

            set
            {
                // The callback fires only on a real change, and it runs before SetProperty. While
                // it runs, IPAddress still returns the old value, which is passed as the third
                // argument. The bool it returns is ignored.
                if (IPAddress != value)
                {
                    ModbusTcpSyncChangedEvent?.Invoke(this, "IPAddress", IPAddress, value);
                }

                SetProperty(() => IPAddress, value);
            }
        }

        /// <summary>
        /// Gets or sets Port.
        /// </summary>
        public string Port
        {
            get
            {
                return GetProperty(() => Port);
            }

            set
            {
                // On a real change, the callback is invoked with the key "Port", the current
                // IPAddress and the new port text. It runs before the new value is stored, and its
                // result is ignored.
                if (Port != value)
                {
                    ModbusTcpSyncChangedEvent?.Invoke(this, "Port", IPAddress, value);
                }

                SetProperty(() => Port, value);
            }
        }

        /// <summary>
        /// Gets IsShowStartMode.
        /// </summary>
        public override Visibility IsShowStartMode => Visibility.Visible;

        /// <summary>
        /// Gets or sets Start mode combo's checkbox item list.
        /// </summary>
        public ObservableCollection<EnumToMultiLanguage<StartMode>> StartModeList
        {
            // The constructor fills this with the two start modes. StartMode is expected to hold
            // one of its entries so that the combo box can show the selection.
            get
            {
                return GetProperty(() => StartModeList);
            }

            set
            {
                SetProperty(() => StartModeList, value);
            }
        }

        /// <summary>
        /// Gets or sets StartMode.
        /// </summary>
        public EnumToMultiLanguage<StartMode> StartMode
        {
            get
            {
                return GetProperty(() => StartMode);
            }

            set
            {
                SetProperty(() => StartMode, value);
            }
        }

        /// <summary>
        /// Gets or sets Number.
        /// </summary>
        public int Number
        {
            // Plain stored value. None of the conversion or save methods in this class read or
            // write it.
            get
            {
                return GetProperty(() => Number);
            }

            set
            {
                SetProperty(() => Number, value);
            }
        }

        /// <summary>
        /// Gets or sets TcpRowNumber.
        /// </summary>
        public string TcpRowNumber
        {
            get
            {
                // SWStructToFWStruct reads this as the firmware connection id through
                // Convert.ToUInt16. It must therefore hold a decimal number from 0 to 65535, or
                // null, which converts to 0. Other text throws.
                return GetProperty(() => TcpRowNumber);
            }

            set
            {
                SetProperty(() => TcpRowNumber, value);
            }
        }

        /// <summary>
        /// Set default config.
        /// </summary>
        /// <param name="deviceDescription">deviceDescription.</param>
        /// <param name="masterDevInfo">masterDevInfo.</param>
        public void SetDefaultConfig(Product.DDF.IDeviceDescription deviceDescription,
            MasterDevInfo masterDevInfo)
        {
            // Forwards unchanged to the base implementation; nothing specific to TCP is added
            // here.
            base.SetDefaultConfig(deviceDescription, masterDevInfo);
        }

        /// <summary>
        /// Check the validation.
        /// </summary>
        /// <returns>Boolean.</returns>
        public override bool IsValidSWStruct()
        {
            // Validation is entirely the base class's; TCP-only fields such as IPAddress and Port
            // are not checked here.
            return base.IsValidSWStruct();
        }

        /// <summary>
        /// Translate SW value data to FW data blocks.
        /// </summary>
        /// <param name="modBusDataExFwBlk">modBusDataExFwBlk.</param>
        /// <param name="masterProductName">masterProductName.</param>
        public void SWStructToFWStruct(ref Var.Data modBusDataExFwBlk, string masterProductName)
        {
            // Convert.ToUInt16 turns the enable flag into 1 for true and 0 for false, which is the
            // firmware's enable mode word.
            modBusDataExFwBlk.Enable_mode = Convert.ToUInt16(IsDataExEnable);
            modBusDataExFwBlk.Slave_Id = Convert.ToUInt16(StationAddress);
            // An address that parses (IPv4 or IPv6) is copied as its bytes: 4 for IPv4, 16 for
            // IPv6. Any other text falls through to the zero address.
            if (System.Net.IPAddress.TryParse(IPAddress, out var ipAddress))
            {
                modBusDataExFwBlk.IPAddress = ipAddress.GetAddressBytes();
            }
            else
            {
                // new IPAddress(0L) is 0.0.0.0. Empty or bad text is therefore encoded as four
                // zero bytes instead of throwing.
                ipAddress = new System.Net.IPAddress(0L);
                modBusDataExFwBlk.IPAddress = ipAddress.GetAddressBytes();
            }

            // Port is parsed as decimal, so "502" becomes 502. Text that is not a number throws
            // FormatException, and values above 65535 throw OverflowException.
            modBusDataExFwBlk.Port = Convert.ToUInt16(Port);
            modBusDataExFwBlk.Connection_id = Convert.ToUInt16(TcpRowNumber);
            // RowNumber is the sub-connection id and TcpRowNumber is the connection id;
            // FWStructToSWStruct reads the sub-connection id back into RowNumber.
            modBusDataExFwBlk.Sub_connection_id = Convert.ToUInt16(RowNumber);

            // Both selected data types are used twice: to find the matching register tables below,
            // and to pick the function codes further down.
            var readDataType = this.GetSelectedReadDataType();
            var writeDataType = this.GetSelectedWriteDataType();

            // These start as null because the && chains below may stop early, and a call that is
            // skipped never assigns its out value. A unit that stays null is still passed to
            // GetReadFuncCode, GetWriteFuncCode and GetAddressType.
            RegisterUnit localReadRegDev = null;
            RegisterUnit remoteReadRegDev = null;
            RegisterUnit localWriteRegDev = null;
            RegisterUnit remoteWriteRegDev = null;

            // Both local addresses are written only when both register names parse and both
            // convert to memory addresses. If any step fails, ReadLocalAddr and WriteLocalAddr
            // keep the values the block had on entry.
            if (ParsingMasterRegisterNameAndAddress(ReadLocalReg, readDataType,
                RegisterTables.ReadLocalRegTableList, out localReadRegDev, out var parsingLocalReadRegAddress)
                && ParsingMasterRegisterNameAndAddress(WriteLocalReg, writeDataType,
                    RegisterTables.WriteLocalRegTableList,
                    out localWriteRegDev, out var parsingLocalWriteRegAddress) &&
                RegisterUnit.ConvertToHexMemAddress(localReadRegDev, parsingLocalReadRegAddress, out var parsingLocalReadRegHexAddress) &&
                RegisterUnit.ConvertToHexMemAddress(localWriteRegDev, parsingLocalWriteRegAddress, out var parsingLocalWriteRegHexAddress))
            {
                modBusDataExFwBlk.ReadLocalAddr = Convert.ToUInt32(parsingLocalReadRegHexAddress);
                modBusDataExFwBlk.WriteLocalAddr = Convert.ToUInt32(parsingLocalWriteRegHexAddress);
            }

            // Both remote addresses are updated only when both remote register names parse;
            // otherwise the block's remote address fields are left as they came in.
            if (ParsingSlaveRegisterNameAndAddress(ReadRemoteReg, readDataType,
                RegisterTables.ReadRemoteRegTableList, StandardModbusRegReadType, out remoteReadRegDev,
                out var parsingRemoteReadRegAddress) &&
                ParsingSlaveRegisterNameAndAddress(WriteRemoteReg, writeDataType,
                    RegisterTables.WriteRemoteRegTableList, StandardModbusRegWriteType,
                    out remoteWriteRegDev, out var parsingRemoteWriteRegAddress))
            {
                // For a slave that is not CANopen and uses the 6-digit standard Modbus form, the
                // parsed address number goes into the block as is. Every other case goes through
                // the register unit's hex memory address conversion.
                if (SlaveProductClass != ProductClassCode.CANopen &&
                    StandardModbusRegReadType == StandardModbus.MODBUS_6_Digit)
                {
                    modBusDataExFwBlk.ReadRemoteAddr = Convert.ToUInt32(parsingRemoteReadRegAddress);
                }
                else
                {
                    // If the hex conversion fails, ReadRemoteAddr is left unchanged and no error
                    // is raised.
                    if (RegisterUnit.ConvertToHexMemAddress(remoteReadRegDev,
                        parsingRemoteReadRegAddress, out var hexMemAddress))
                    {
                        modBusDataExFwBlk.ReadRemoteAddr = Convert.ToUInt32(hexMemAddress);
                    }
                }

                // Same choice as for the read side, but it is driven by the write register type.
                // Read and write may therefore be encoded differently.
                if (SlaveProductClass != ProductClassCode.CANopen &&
                    StandardModbusRegWriteType == StandardModbus.MODBUS_6_Digit)
                {
                    modBusDataExFwBlk.WriteRemoteAddr = Convert.ToUInt32(parsingRemoteWriteRegAddress);
                }
                else
                {
                    if (RegisterUnit.ConvertToHexMemAddress(remoteWriteRegDev,
                        parsingRemoteWriteRegAddress, out var hexMemAddress))
                    {
                        modBusDataExFwBlk.WriteRemoteAddr = Convert.ToUInt32(hexMemAddress);
                    }
                }
            }

            // The lengths are narrowed to 16 bits, and a length above 65535 throws
            // OverflowException.
            modBusDataExFwBlk.WriteLen = Convert.ToUInt16(WriteLength);
            modBusDataExFwBlk.ReadLen = Convert.ToUInt16(ReadLength);
            // The read function code depends on the sync flag, the read length, the master product
            // name, both read register units and the raw remote register text.
            var ushortdataExReadFuncCode = this.GetReadFuncCode(IsSyncReadWrite, Convert.ToInt32(ReadLength), masterProductName, localReadRegDev, remoteReadRegDev, ReadRemoteReg);
            modBusDataExFwBlk.ReadFuncCode = ushortdataExReadFuncCode;
            // The same local variable is reused, here for the write function code.
            ushortdataExReadFuncCode = this.GetWriteFuncCode(IsSyncReadWrite, Convert.ToInt32(WriteLength), masterProductName, remoteWriteRegDev, WriteRemoteReg);
            modBusDataExFwBlk.WriteFuncCode = ushortdataExReadFuncCode;
            // UpdateCycle and ConnectionTimeout are text properties, and Convert.ToUInt16 parses
            // them as decimal. Null gives 0, and non-numeric text throws.
            modBusDataExFwBlk.Cycle_time = Convert.ToUInt16(UpdateCycle);
            modBusDataExFwBlk.TimeOut = Convert.ToUInt16(ConnectionTimeout);
            // The master index is fixed at 0 and the slave index is PortNumber cast to byte. In
            // the default unchecked context, only the low 8 bits of PortNumber are kept.
            modBusDataExFwBlk.MasterSlavePort = modBusDataExFwBlk.SetMasterAndSlaveIndexToWord(0, (byte)PortNumber);
            // A single register type word is derived from both remote units and written for read
            // and write together. FWStructToSWStruct passes it to both standard Modbus parses.
            var readRegisterAddress =
                this.GetAddressType(remoteReadRegDev, remoteWriteRegDev);

            modBusDataExFwBlk.RegType = Convert.ToUInt16(readRegisterAddress);

            // The device type code is turned into text and parsed back as a ushort. If it is not a
            // number from 0 to 65535, RemoteType keeps its incoming value.
            if (ushort.TryParse(RemoteDeviceTypeConverter.GetRemoteDeviceTypeCode(this,
                SlaveProductClass, SlaveProductCode,
                SlaveDevice).ToString(), out var deviceType))
            {
                modBusDataExFwBlk.RemoteType = deviceType;
            }
        }

        /// <summary>
        /// Translate FW data blocks to SW data.
        /// </summary>
        /// <param name="modBusDataExFwBlk">modBusDataExFwBlk.</param>
        /// <param name="masterProductName">masterProductName.</param>
        public void FWStructToSWStruct(Var.Data modBusDataExFwBlk, string masterProductName)
        {
            // Decoding mirrors SWStructToFWStruct field by field, but it assigns properties.
            // Setting IPAddress and Port here can therefore fire ModbusTcpSyncChangedEvent.
            IsDataExEnable = Convert.ToBoolean(modBusDataExFwBlk.Enable_mode);
            StationAddress = Convert.ToUInt16(modBusDataExFwBlk.Slave_Id);
            // Fill proper values
            System.Net.IPAddress ipAddress = new System.Net.IPAddress(modBusDataExFwBlk.IPAddress);
            IPAddress = ipAddress.ToString();
            // The port is stored back as decimal text, so 502 becomes "502", which is the form
            // SWStructToFWStruct parses.
            Port = Convert.ToUInt16(modBusDataExFwBlk.Port).ToString();
            // The firmware sub-connection id is the row number, as SWStructToFWStruct writes it.
            RowNumber = Convert.ToUInt16(modBusDataExFwBlk.Sub_connection_id);

            // There is no separate sync field in the block; the sync flag is recovered from the
            // read function code alone.
            IsSyncReadWrite =
                ParsingIsSyncReadWrite(modBusDataExFwBlk.ReadFuncCode);

            var readDataType =
                ParsingReadDataTypeByReadFunCode(modBusDataExFwBlk.ReadFuncCode);
            // Enum.GetName returns null when the decoded value is not a defined Parser.Type
            // member. SelectedReadDataType then becomes null.
            SelectedReadDataType = Enum.GetName(typeof(Parser.Type),
                readDataType);
            // This is re-read after the assignment so that the register table filters below use
            // the type just restored, not the previous selection.
            var curReadDataType = GetSelectedReadDataType();

            var writeDataType =
                ParsingWriteDataTypeByWriteFunCode(modBusDataExFwBlk
                    .WriteFuncCode);

            SelectedWriteDataType = Enum.GetName(typeof(Parser.Type),
                writeDataType);

            var curWriteDataType = GetSelectedWriteDataType();


            // Only table entries whose Type matches the current data type are searched, so the
            // same raw address can give different user addresses under different data types. The
            // bool result is ignored, and only the out text is used.
            RegisterUnit.ConvertToUserAddress(
                RegisterTables.ReadLocalRegTableList.FindAll(
                    regTbl => regTbl.Type == curReadDataType),
                Convert.ToUInt64(modBusDataExFwBlk.ReadLocalAddr),
                out var parsingLocalReadRegAddress);
            RegisterUnit.ConvertToUserAddress(
                RegisterTables.WriteLocalRegTableList.FindAll(
                    regTbl => regTbl.Type == curWriteDataType),
                Convert.ToUInt64(modBusDataExFwBlk.WriteLocalAddr),
                out var parsingLocalWriteRegAddress);

            string parsingRemoteReadRegAddress;
            string parsingRemoteWriteRegAddress;
            // CANopen slaves map remote addresses back through the remote register tables. All
            // other slaves are decoded as standard Modbus, which also yields the register type.
            if (SlaveProductClass == ProductClassCode.CANopen)
            {
                RegisterUnit.ConvertToUserAddress(
                    RegisterTables.ReadRemoteRegTableList.FindAll(
                        regTbl => regTbl.Type == curReadDataType),
                    Convert.ToUInt64(modBusDataExFwBlk.ReadRemoteAddr),
                    out parsingRemoteReadRegAddress);
                RegisterUnit.ConvertToUserAddress(
                    RegisterTables.WriteRemoteRegTableList.FindAll(
                        regTbl => regTbl.Type == curWriteDataType),
                    Convert.ToUInt64(modBusDataExFwBlk.WriteRemoteAddr),
                    out parsingRemoteWriteRegAddress);
            }
            else
            {
                // Parsing standard modbus
                ParsingSlaveStandardModbus(RWAttribute.Read,
                    modBusDataExFwBlk.ReadRemoteAddr,
                    (byte)modBusDataExFwBlk.RegType,
                    modBusDataExFwBlk.ReadFuncCode,
                    out parsingRemoteReadRegAddress,
                    out var readRegisterType);
                // Both parses receive the same RegType byte, because SWStructToFWStruct writes one
                // shared register type for read and write.
                ParsingSlaveStandardModbus(RWAttribute.Write,
                    modBusDataExFwBlk.WriteRemoteAddr,
                    (byte)modBusDataExFwBlk.RegType,
                    modBusDataExFwBlk.WriteFuncCode,
                    out parsingRemoteWriteRegAddress,
                    out var writeRegisterType);
                // The register types are restored only in this branch; for CANopen slaves,
                // StandardModbusRegReadType and StandardModbusRegWriteType keep their current
                // values.
                StandardModbusRegReadType = readRegisterType;
                StandardModbusRegWriteType = writeRegisterType;
            }

            // The register text is assigned only after all address decoding is done, because the
            // lookups above depend on the data types and not on these properties.
            ReadLocalReg = parsingLocalReadRegAddress;
            WriteLocalReg = parsingLocalWriteRegAddress;
            ReadRemoteReg = parsingRemoteReadRegAddress;
            WriteRemoteReg = parsingRemoteWriteRegAddress;

            WriteLength = Convert.ToUInt16(modBusDataExFwBlk.WriteLen);
            ReadLength = Convert.ToUInt16(modBusDataExFwBlk.ReadLen);
            // Cycle time and timeout go back to the decimal text form that SWStructToFWStruct
            // parses.
            UpdateCycle = modBusDataExFwBlk.Cycle_time.ToString();
            ConnectionTimeout = modBusDataExFwBlk.TimeOut.ToString();
        }

        /// <summary>
        /// Append xml file.
        /// </summary>
        /// <param name="source">source.</param>
        public void AppendXml(object source)
        {
            // This builds one Item element that holds the row's attributes, with a Read and a
            // Write child. Each child carries a length, a data type, and LocalRegister and
            // RemoteRegister elements that hold a Name and an Address.
            var xmlDataExTable = new XElement(DataExchangeTableOpenXMLTag.Item);
            xmlDataExTable.Add(
                new XAttribute(DataExchangeTableOpenXMLTag.No, RowNumber));
            xmlDataExTable.Add(new XAttribute(DataExchangeTableOpenXMLTag.Enable, IsDataExEnable));
            xmlDataExTable.Add(
                new XAttribute(DataExchangeTableOpenXMLTag.StationAddress, StationAddress));
            xmlDataExTable.Add(new XAttribute(DataExchangeTableOpenXMLTag.IPAddress, IPAddress));
            // SelectedSlaveDeviceName is dereferenced without a check, so a row that has no slave
            // device selected throws here.
            xmlDataExTable.Add(new XAttribute(DataExchangeTableOpenXMLTag.SelectedDeviceName,
                SelectedSlaveDeviceName.DisplayName));
            xmlDataExTable.Add(new XAttribute(DataExchangeTableOpenXMLTag.DeviceId,
                SelectedSlaveDeviceName.DeviceID));
            xmlDataExTable.Add(
                new XAttribute(DataExchangeTableOpenXMLTag.IsSyncReadWrite, IsSyncReadWrite));
            xmlDataExTable.Add(
                new XAttribute(DataExchangeTableOpenXMLTag.UpdateCycle, UpdateCycle));
            xmlDataExTable.Add(new XAttribute(DataExchangeTableOpenXMLTag.ConnectionTimeout,
                ConnectionTimeout));

            // Read
            var xmlRead = new XElement(DataExchangeTableOpenXMLTag.Read);
            xmlRead.Add(new XAttribute(DataExchangeTableOpenXMLTag.Length, ReadLength));
            xmlRead.Add(new XAttribute(DataExchangeTableOpenXMLTag.Type, SelectedReadDataType));

            // Write
            var xmlWrite = new XElement(DataExchangeTableOpenXMLTag.Write);
            xmlWrite.Add(new XAttribute(DataExchangeTableOpenXMLTag.Length, WriteLength));
            xmlWrite.Add(new XAttribute(DataExchangeTableOpenXMLTag.Type, SelectedWriteDataType));

            // The register text is split into device name and address using the current data
            // types. LoadXml joins them back together with Name + Address.
            var readDataType = this.GetSelectedReadDataType();
            var writeDataType = this.GetSelectedWriteDataType();

            ParsingMasterRegisterNameAndAddress(ReadLocalReg, readDataType,
                RegisterTables.ReadLocalRegTableList, out var parsingLocalReadRegDev,
                out var parsingLocalReadRegAddress);
            ParsingMasterRegisterNameAndAddress(WriteLocalReg, writeDataType,
                RegisterTables.WriteLocalRegTableList, out var parsingLocalWriteRegDev,
                out var parsingLocalWriteRegAddress);
            RegisterUnit parsingRemoteReadRegDev;
            string parsingRemoteReadRegAddress;
            // In the 6-digit standard Modbus form, the parser still supplies the register unit for
            // Name, but the whole ReadRemoteReg text replaces the parsed address.
            if (StandardModbusRegReadType == StandardModbus.MODBUS_6_Digit)
            {
                ParsingSlaveRegisterNameAndAddress(ReadRemoteReg, readDataType,
                    RegisterTables.ReadRemoteRegTableList, StandardModbusRegReadType,
                    out parsingRemoteReadRegDev, out parsingRemoteReadRegAddress);
                parsingRemoteReadRegAddress = ReadRemoteReg;
            }
            else
            {
                ParsingSlaveRegisterNameAndAddress(ReadRemoteReg, readDataType,
                    RegisterTables.ReadRemoteRegTableList, StandardModbusRegReadType,
                    out parsingRemoteReadRegDev, out parsingRemoteReadRegAddress);
            }

            RegisterUnit parsingRemoteWriteRegDev;
            string parsingRemoteWriteRegAddress;
            // This repeats the read-side rule for the write register, driven by
            // StandardModbusRegWriteType.
            if (StandardModbusRegWriteType == StandardModbus.MODBUS_6_Digit)
            {
                ParsingSlaveRegisterNameAndAddress(WriteRemoteReg, writeDataType,
                    RegisterTables.WriteRemoteRegTableList, StandardModbusRegWriteType,
                    out parsingRemoteWriteRegDev, out parsingRemoteWriteRegAddress);
                parsingRemoteWriteRegAddress = WriteRemoteReg;
            }
            else
            {
                ParsingSlaveRegisterNameAndAddress(WriteRemoteReg, writeDataType,
                    RegisterTables.WriteRemoteRegTableList, StandardModbusRegWriteType,
                    out parsingRemoteWriteRegDev, out parsingRemoteWriteRegAddress);
            }

            // Missing device names or addresses are written as empty strings, so every register
            // element always has both attributes, which LoadXml reads without null checks.
            var localReg = new XElement(DataExchangeTableOpenXMLTag.LocalRegister ?? string.Empty);
            localReg.Add(new XAttribute(DataExchangeTableOpenXMLTag.Name,
                parsingLocalReadRegDev?.DeviceName ?? string.Empty));
            localReg.Add(new XAttribute(DataExchangeTableOpenXMLTag.Address,
                parsingLocalReadRegAddress ?? string.Empty));
            var remoteReg = new XElement(DataExchangeTableOpenXMLTag.RemoteRegister ?? string.Empty);
            remoteReg.Add(new XAttribute(DataExchangeTableOpenXMLTag.Name,
                parsingRemoteReadRegDev?.DeviceName ?? string.Empty));
            remoteReg.Add(new XAttribute(DataExchangeTableOpenXMLTag.Address,
                parsingRemoteReadRegAddress ?? string.Empty));
            var writeLocalReg = new XElement(DataExchangeTableOpenXMLTag.LocalRegister ?? string.Empty);
            writeLocalReg.Add(new XAttribute(DataExchangeTableOpenXMLTag.Name,
                parsingLocalWriteRegDev?.DeviceName ?? string.Empty));
            writeLocalReg.Add(new XAttribute(DataExchangeTableOpenXMLTag.Address,
                parsingLocalWriteRegAddress ?? string.Empty));
            var writeRemoteReg = new XElement(DataExchangeTableOpenXMLTag.RemoteRegister ?? string.Empty);
            writeRemoteReg.Add(new XAttribute(DataExchangeTableOpenXMLTag.Name,
                parsingRemoteWriteRegDev?.DeviceName ?? string.Empty));
            writeRemoteReg.Add(new XAttribute(DataExchangeTableOpenXMLTag.Address,
                parsingRemoteWriteRegAddress ?? string.Empty));

            xmlRead.Add(localReg);
            xmlRead.Add(remoteReg);
            xmlWrite.Add(writeLocalReg);
            xmlWrite.Add(writeRemoteReg);

            // Read comes before Write inside the item. LoadXml finds each by element name, not by
            // position.
            xmlDataExTable.Add(xmlRead);
            xmlDataExTable.Add(xmlWrite);
            (source as XElement).Add(xmlDataExTable);
        }

        /// <summary>
        /// Append JSON file.
        /// </summary>
        /// <returns><see cref="Project_exItem" />.</returns>
        public object Append()
        {
            // This mirrors AppendXml, but it fills a Project_exItem object graph instead of XML;
            // the field names and the splitting of register text are the same.
            var xmlDataExTable = new Project_exItem();
            xmlDataExTable.No = RowNumber;
            xmlDataExTable.Enable = IsDataExEnable;
            xmlDataExTable.StationAddress = StationAddress;
            xmlDataExTable.IPAddress = IPAddress;
            // SelectedSlaveDeviceName must be set; a null selection throws here, just as in
            // AppendXml.
            xmlDataExTable.SelectedDeviceName = SelectedSlaveDeviceName.DisplayName;
            xmlDataExTable.DeviceId = SelectedSlaveDeviceName.DeviceID;
            xmlDataExTable.IsSyncReadWrite = IsSyncReadWrite;
            xmlDataExTable.UpdateCycle = UpdateCycle;
            xmlDataExTable.ConnectionTimeout = ConnectionTimeout;

            // Read
            var xmlRead = new Project_exReadWrite();
            xmlRead.Length = ReadLength;
            xmlRead.Type = SelectedReadDataType;

            // Write
            var xmlWrite = new Project_exReadWrite();
            xmlWrite.Length = WriteLength;
            xmlWrite.Type = SelectedWriteDataType;

            var readDataType = this.GetSelectedReadDataType();
            var writeDataType = this.GetSelectedWriteDataType();

            ParsingMasterRegisterNameAndAddress(ReadLocalReg, readDataType,
                RegisterTables.ReadLocalRegTableList, out var parsingLocalReadRegDev,
                out var parsingLocalReadRegAddress);
            ParsingMasterRegisterNameAndAddress(WriteLocalReg, writeDataType,
                RegisterTables.WriteLocalRegTableList, out var parsingLocalWriteRegDev,
                out var parsingLocalWriteRegAddress);
            RegisterUnit parsingRemoteReadRegDev;
            string parsingRemoteReadRegAddress;
            // As in AppendXml, the 6-digit form keeps the full ReadRemoteReg text as the address,
            // and the other forms keep the parsed address part.
            if (StandardModbusRegReadType == StandardModbus.MODBUS_6_Digit)
            {
                ParsingSlaveRegisterNameAndAddress(ReadRemoteReg, readDataType,
                    RegisterTables.ReadRemoteRegTableList, StandardModbusRegReadType,
                    out parsingRemoteReadRegDev, out parsingRemoteReadRegAddress);
                parsingRemoteReadRegAddress = ReadRemoteReg;
            }
            else
            {
                ParsingSlaveRegisterNameAndAddress(ReadRemoteReg, readDataType,
                    RegisterTables.ReadRemoteRegTableList, StandardModbusRegReadType,
                    out parsingRemoteReadRegDev, out parsingRemoteReadRegAddress);
            }

            RegisterUnit parsingRemoteWriteRegDev;
            string parsingRemoteWriteRegAddress;
            if (StandardModbusRegWriteType == StandardModbus.MODBUS_6_Digit)
            {
                ParsingSlaveRegisterNameAndAddress(WriteRemoteReg, writeDataType,
                    RegisterTables.WriteRemoteRegTableList, StandardModbusRegWriteType,
                    out parsingRemoteWriteRegDev, out parsingRemoteWriteRegAddress);
                parsingRemoteWriteRegAddress = WriteRemoteReg;
            }
            else
            {
                ParsingSlaveRegisterNameAndAddress(WriteRemoteReg, writeDataType,
                    RegisterTables.WriteRemoteRegTableList, StandardModbusRegWriteType,
                    out parsingRemoteWriteRegDev, out parsingRemoteWriteRegAddress);
            }

            // Null names and addresses become empty strings. Load then joins the pairs back into
            // register text without null checks.
            var localReg = new Project_exRegister();
            localReg.Name = parsingLocalReadRegDev?.DeviceName ?? string.Empty;
            localReg.Address = parsingLocalReadRegAddress ?? string.Empty;
            var remoteReg = new Project_exRegister();
            remoteReg.Name = parsingRemoteReadRegDev?.DeviceName ?? string.Empty;
            remoteReg.Address = parsingRemoteReadRegAddress ?? string.Empty;
            var writeLocalReg = new Project_exRegister();
            writeLocalReg.Name = parsingLocalWriteRegDev?.DeviceName ?? string.Empty;
            writeLocalReg.Address = parsingLocalWriteRegAddress ?? string.Empty;
            var writeRemoteReg = new Project_exRegister();
            writeRemoteReg.Name = parsingRemoteWriteRegDev?.DeviceName ?? string.Empty;
            writeRemoteReg.Address = parsingRemoteWriteRegAddress ?? string.Empty;

            xmlRead.LocalRegister = localReg;
            xmlRead.RemoteRegister = remoteReg;
            xmlWrite.LocalRegister = writeLocalReg;
            xmlWrite.RemoteRegister = writeRemoteReg;

            xmlDataExTable.Read = xmlRead;
            xmlDataExTable.Write = xmlWrite;
            return xmlDataExTable;
        }

        /// <summary>
        /// Load xml file.
        /// </summary>
        /// <param name="source">source.</param>
        public void LoadXml(object source)
        {
            // Missing top-level attributes fall back quietly: Convert.ToInt32, ToUInt32 and
            // ToBoolean return 0 or false for a null string. Text attributes simply become null.
            var xml = source as XElement;
            RowNumber = Convert.ToInt32(xml?.Attribute(DataExchangeTableOpenXMLTag.No)?.Value);
            IsDataExEnable = Convert.ToBoolean(xml?.Attribute(DataExchangeTableOpenXMLTag.Enable)?.Value);
            StationAddress =
                Convert.ToUInt32(xml?.Attribute(DataExchangeTableOpenXMLTag.StationAddress)?.Value);
            // Assigning IPAddress here raises ModbusTcpSyncChangedEvent when the loaded address
            // differs from the current one.
            IPAddress = xml?.Attribute(DataExchangeTableOpenXMLTag.IPAddress)?.Value;
            string deviceID = xml?.Attribute(DataExchangeTableOpenXMLTag.DeviceId)?.Value;
            // The device is matched by DeviceID against SlaveDeviceNameItemList, which must
            // already be filled. With no match, FirstOrDefault returns null and the selection is
            // cleared.
            var deviceSel = this.SlaveDeviceNameItemList.FirstOrDefault(data => data.DeviceID == deviceID);
            this.SelectedSlaveDeviceName = deviceSel;
            IsSyncReadWrite =
                Convert.ToBoolean(xml?.Attribute(
                    DataExchangeTableOpenXMLTag.IsSyncReadWrite)?.Value);
            UpdateCycle = xml?.Attribute(DataExchangeTableOpenXMLTag.UpdateCycle)?.Value;
            ConnectionTimeout =
                xml?.Attribute(DataExchangeTableOpenXMLTag.ConnectionTimeout)?.Value;


            // The Read element is required: a missing one throws at the Length lookup below.
            var xmlRead = xml.Element(DataExchangeTableOpenXMLTag.Read);
            ReadLength =
                Convert.ToUInt32(xmlRead.Attribute(DataExchangeTableOpenXMLTag.Length)?.Value);
            SelectedReadDataType = xmlRead.Attribute(DataExchangeTableOpenXMLTag.Type)?.Value;
            // Register text is rebuilt by joining Name and Address, so Name "X" and Address "10"
            // give "X10". If LocalRegister is missing, both parts are null and the result is an
            // empty string; if the element exists, both attributes must be present.
            ReadLocalReg = xmlRead.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name).Value + xmlRead.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address).Value;

            // The branch uses SlaveProductClass as it stands during this call. For CANopen, the
            // remote Name and Address are joined like a local register.
            if (SlaveProductClass == ProductClassCode.CANopen)
            {
                ReadRemoteReg = xmlRead.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name).Value + xmlRead.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address).Value;
            }
            else
            {
                // For standard Modbus, Address alone is the register text, and Name holds the
                // StandardModbus member name written by AppendXml.
                ReadRemoteReg = xmlRead.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address).Value;
                var standardModbusReadRegType = xmlRead.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name).Value;
                try
                {
                    // A Name that is not a StandardModbus member, or a null Name
                    // (ArgumentNullException derives from ArgumentException), is caught. In that
                    // case the read register type keeps its previous value.
                    StandardModbusRegReadType = (StandardModbus)Enum.Parse(typeof(StandardModbus), standardModbusReadRegType);
                }
                catch (ArgumentException)
                {
                }
            }

            // The Write element is required in the same way as Read, and its registers are rebuilt
            // by the same rules.
            var xmlwrite = xml.Element(DataExchangeTableOpenXMLTag.Write);
            WriteLength =
                Convert.ToUInt32(xmlwrite.Attribute(DataExchangeTableOpenXMLTag.Length)?.Value);
            SelectedWriteDataType = xmlwrite.Attribute(DataExchangeTableOpenXMLTag.Type)?.Value;
            WriteLocalReg = xmlwrite.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name).Value + xmlwrite.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address).Value;

            if (SlaveProductClass == ProductClassCode.CANopen)
            {
                WriteRemoteReg = xmlwrite.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name).Value + xmlwrite.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address).Value;
            }
            else
            {
                WriteRemoteReg = xmlwrite.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address).Value;
                var standardModbusWriteRegType = xmlwrite.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name).Value;
                try
                {
                    // As on the read side, a bad or missing type name leaves
                    // StandardModbusRegWriteType unchanged.
                    StandardModbusRegWriteType = (StandardModbus)Enum.Parse(typeof(StandardModbus), standardModbusWriteRegType);
                }
                catch (ArgumentException)
                {
                }
            }
        }

        /// <summary>
        /// Load JSON file.
        /// </summary>
        /// <param name="source">source.</param>
        public void Load(object source)
        {
            // The source must be a Project_exItem. Anything else becomes null and throws on the
            // next line, as does a null Read, Write or register object below.
            var dataExTable = source as Project_exItem;

            RowNumber = dataExTable.No;
            IsDataExEnable = dataExTable.Enable;
            StationAddress = dataExTable.StationAddress;
            IPAddress = dataExTable.IPAddress;
            string deviceID = dataExTable.DeviceId;
            // As in LoadXml, an unknown DeviceID leaves SelectedSlaveDeviceName null.
            var deviceSel = this.SlaveDeviceNameItemList.FirstOrDefault(data => data.DeviceID == deviceID);
            this.SelectedSlaveDeviceName = deviceSel;
            IsSyncReadWrite = dataExTable.IsSyncReadWrite;
            UpdateCycle = dataExTable.UpdateCycle;
            ConnectionTimeout = dataExTable.ConnectionTimeout;


            var xmlRead = dataExTable.Read;
            ReadLength = xmlRead.Length;
            SelectedReadDataType = xmlRead.Type;
            // Null Name or Address parts count as empty in the join, so a register that was saved
            // with empty strings loads back as empty text.
            ReadLocalReg = xmlRead.LocalRegister.Name + xmlRead.LocalRegister.Address;

            if (SlaveProductClass == ProductClassCode.CANopen)
            {
                ReadRemoteReg = xmlRead.RemoteRegister.Name + xmlRead.RemoteRegister.Address;
            }
            else
            {
                // For standard Modbus slaves, Name is parsed as the StandardModbus type instead of
                // being part of the register text.
                ReadRemoteReg = xmlRead.RemoteRegister.Address;
                var standardModbusReadRegType = xmlRead.RemoteRegister.Name;
                try
                {
                    StandardModbusRegReadType = (StandardModbus)Enum.Parse(typeof(StandardModbus), standardModbusReadRegType);
                }
                catch (ArgumentException)
                {
                }
            }

            var xmlwrite = dataExTable.Write;
            WriteLength = xmlwrite.Length;
            SelectedWriteDataType = xmlwrite.Type;
            WriteLocalReg = xmlwrite.LocalRegister.Name + xmlwrite.LocalRegister.Address;

            if (SlaveProductClass == ProductClassCode.CANopen)
            {
                WriteRemoteReg = xmlwrite.RemoteRegister.Name + xmlwrite.RemoteRegister.Address;
            }
            else
            {
                WriteRemoteReg = xmlwrite.RemoteRegister.Address;
                var standardModbusWriteRegType = xmlwrite.RemoteRegister.Name;
                try
                {
                    // A failed parse is swallowed, and the write register type stays as it was.
                    StandardModbusRegWriteType = (StandardModbus)Enum.Parse(typeof(StandardModbus), standardModbusWriteRegType);
                }
                catch (ArgumentException)
                {
                }
            }
        }

        /// <summary>
        /// Update the ip address.
        /// </summary>
        /// <param name="oldValue">Old ip address.</param>
        /// <param name="newValue">New ip address.</param>
        public void UpdataIPAddress(string oldValue, string newValue)
        {
            // newValue must not be null, since string.Copy throws ArgumentNullException. The
            // assignment goes through the setter, so a change also raises
            // ModbusTcpSyncChangedEvent.
            IPAddress = string.Copy(newValue);
        }

        /// <summary>
        /// Update the monitor data.
        /// </summary>
        /// <param name="status">Monitor status.</param>
        /// <param name="errorCode">Monitor error code.</param>
        public void UpdateMonitorData(string status, string errorCode)
        {
            // A non-empty status that is not "true" or "false" (ignoring case) fails to parse.
            // bStatus then stays false, and that status is shown as OK.
            bool.TryParse(status, out var bStatus);

            // Empty or null status means no monitor data, which is shown as NONE with no error
            // description.
            if (string.IsNullOrEmpty(status))
            {
                OnlineStatusColorConverter.Converter(OnlineStatus.NONE, errorCode, out var statusText,
                    out var statusColor);
                MonitorStatus = statusColor;
                MonitorStatusText = statusText;
                MonitorErrorDescription = string.Empty;
            }
            else
            {
                // A status that parses as false maps to OK with no description, and one that
                // parses as true maps to FAIL.
                if (bStatus == false)
                {
                    OnlineStatusColorConverter.Converter(OnlineStatus.OK, errorCode, out var statusText,
                        out var statusColor);
                    MonitorStatus = statusColor;
                    MonitorStatusText = statusText;
                    MonitorErrorDescription = string.Empty;
                }
                else
                {
                    OnlineStatusColorConverter.Converter(OnlineStatus.FAIL, errorCode, out var statusText,
                        out var statusColor);
                    MonitorStatus = statusColor;
                    MonitorStatusText = statusText;
                    var errDes = string.Empty;
                    try
                    {
                        // The error code is read as hex, so "1A" is passed on as 26.
                        ErrorCode.GetModbusTcpOnlineErrorDescription(
                            int.Parse(errorCode, System.Globalization.NumberStyles.HexNumber), out errDes);
                    }
                    catch (Exception)
                    {
                        // If parsing or the lookup throws, the raw code is shown with a "0x"
                        // prefix; for example, "1A" becomes "0x1A".
                        errDes = "0x" + errorCode;
                    }

                    MonitorErrorDescription = errDes;
                }
            }
        }

        /// <summary>
        /// ModbusTcpSyncChangedEvent.
        /// </summary>
        public Func<ModbusTcpData_V2, string, string, object, bool> ModbusTcpSyncChangedEvent;
    }
}
