/*
 * Holds one row of a Modbus TCP data-exchange table and moves its settings between four forms: the
 * editable properties inherited from ModbusData plus the IP address, the firmware block
 * DataExTableInfo.ModbusTCPInfo.Data, an XML Item element, and a Project_exItem object graph. The
 * firmware and save paths share one pattern: take the selected read and write data types, resolve
 * the local and remote register strings against the matching RegisterTables lists, then emit the
 * numeric or textual form. Slaves of class SA100 store remote registers as name plus address, like
 * the local side. Other slaves store only an address and carry the StandardModbus format
 * separately. IsValidSWStruct is the gate for the text fields, and UpdateMonitorData maps online
 * status reports onto the monitor display properties.
 */
using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;
using PelreLin.DIAStudio.Configuration.DataExchangeTable.Modbus;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Xml.Linq;
using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    public class ModbusTcpData : ModbusData
    {
        /// <summary>
        /// Called from the IPAddress setter with this row, the property name and the new value,
        /// before the value is stored, so a handler that reads IPAddress still sees the old
        /// address; the bool it returns is ignored.
        /// </summary>
        public Func<ModbusTcpData, string, object, bool> ModbusTcpSyncChangedEvent;
        public ModbusTcpData()
            : base()
        {
        }

        public string IPAddress
        {
            // Storage is handled by the base class's GetProperty/SetProperty pair keyed by this
            // property expression.
            get { return GetProperty(() => IPAddress); }
            set
            {
                // The sync callback fires only on a real change, but SetProperty below runs on
                // every assignment, including same-value ones.
                if (IPAddress != value)
                {
                    ModbusTcpSyncChangedEvent?.Invoke(this, nameof(IPAddress), value);
                }

                SetProperty(() => IPAddress, value);
            }
        }

        /// <summary>
        /// Modbus TCP rows never show the start-mode column.
        /// </summary>
        public override Visibility IsShowStartMode => Visibility.Hidden;

        /// <summary>
        /// Adds nothing for TCP and only forwards to the base defaults, so the IP address is left
        /// unchanged here.
        /// </summary>
        public void SetDefaultConfig(IDeviceDescription deviceDescription, MasterDevInfo masterDevInfo)
        {
            base.SetDefaultConfig(deviceDescription, masterDevInfo);
        }

        /// <summary>
        /// Runs the checks strictly in sequence and stops at the first failure: station and IP,
        /// then read and write length, then the local register text, then the remote register text,
        /// then the remote address-plus-length ranges. The message filled into errMsg is not
        /// returned, so callers only get true or false.
        /// </summary>
        public override bool IsValidSWStruct()
        {
            bool isValid = false;
            string errMsg = null;

            // The register strings are copied into locals because the format checkers take them by
            // ref; any rewriting the checkers do stays in these copies and never reaches the
            // properties.
            string readLocalReg = ReadLocalReg;
            string writeLocalReg = WriteLocalReg;
            string readRemoteReg = ReadRemoteReg;
            string writeRemoteReg = WriteRemoteReg;

            // Station address and IP text must both pass before any length or register check runs.
            if (
                CheckStationAddressTextFormat(StationAddress.ToString(), ref errMsg) &&
                CheckIPAddressTextFormat(IPAddress, ref errMsg)
                )
            {
                if (CheckReadLengthTextFormat(ReadLength.ToString(), ref errMsg))
                {
                    if (CheckWriteLengthTextFormat(WriteLength.ToString(), ref errMsg))
                    {
                        if (CheckMasterTextFormat(RegisterTables.ReadLocalRegTableList, RWAttribute.Read, ref readLocalReg, ref errMsg))
                        {
                            if (CheckMasterTextFormat(RegisterTables.WriteLocalRegTableList, RWAttribute.Write, ref writeLocalReg, ref errMsg))
                            {
                                if (CheckSlaveTextFormat(RegisterTables.ReadRemoteRegTableList, RWAttribute.Read, ref readRemoteReg, ref errMsg))
                                {
                                    if (CheckSlaveTextFormat(RegisterTables.WriteRemoteRegTableList, RWAttribute.Write, ref writeRemoteReg, ref errMsg))
                                    {

                                        // The range checks use the remote register properties
                                        // together with the lengths and the per-direction
                                        // StandardModbus format. The final true argument is passed
                                        // to both the read and the write check.
                                        if (CheckSlaveAddressAndLengthOutOfRange(RWAttribute.Read, ReadRemoteReg, ReadLength.ToString(), StandardModbusRegReadType, ref errMsg, true))
                                        {
                                            if (CheckSlaveAddressAndLengthOutOfRange(RWAttribute.Write, WriteRemoteReg, WriteLength.ToString(), StandardModbusRegWriteType, ref errMsg, true))
                                            {
                                                isValid = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }   
                }
            }
            return isValid;
        }

        /// <summary>
        /// Fills the firmware block in place from the current properties. Numeric text fields go
        /// through Convert.ToUInt16, so a non-numeric UpdateCycle or ConnectionTimeout throws
        /// FormatException, a value above 65535 throws OverflowException, and null becomes 0.
        /// Register addresses are written only when their parsing and conversion succeed; otherwise
        /// the block keeps whatever values it already held.
        /// </summary>
        public void SWStructToFWStruct(ref DataExTableInfo.ModbusTCPInfo.Data modBusDataExFwBlk, string masterProductName)
        {
            modBusDataExFwBlk.Enable = Convert.ToUInt16(IsDataExEnable);
            modBusDataExFwBlk.StationId = Convert.ToUInt16(StationAddress);

            IPAddress ipAddress = null;
            // Text that does not parse as an address falls back to IPAddress(0), whose
            // GetAddressBytes gives four zero bytes.
            if (System.Net.IPAddress.TryParse(IPAddress, out ipAddress))
            {
                modBusDataExFwBlk.IPAddress = ipAddress.GetAddressBytes();
            }
            else
            {
                ipAddress = new IPAddress(0);
                modBusDataExFwBlk.IPAddress = ipAddress.GetAddressBytes();
            }            
            // The master index is always passed as 0, and the slave index is PortNumber cast to a
            // byte.
            modBusDataExFwBlk.MasterSlavePortIndex = modBusDataExFwBlk.SetMasterAndSlaveIndex(0, (byte)PortNumber);
            modBusDataExFwBlk.IntervalTime = Convert.ToUInt16(UpdateCycle);
            modBusDataExFwBlk.TimeOut = Convert.ToUInt16(ConnectionTimeout);
            // Encodes the slave product class, product code and device as one ulong type code for
            // the firmware.
            ulong lhLhRemoteDeviceType = RemoteDeviceTypeConverter.GetRemoteDeviceTypeCode(this, this.SlaveProductClass, SlaveProductCode, SlaveDevice);
            modBusDataExFwBlk.RemoteDeviceType = lhLhRemoteDeviceType;


            // The read and write data types pick which register tables the names below are
            // resolved in, so they must be read before any register parsing.
            PelreLin.DranoVel.Product.DDF.Parser.Type readDataType = GetSelectedReadDataType();
            PelreLin.DranoVel.Product.DDF.Parser.Type writeDataType = GetSelectedWriteDataType();
            RegisterUnit masterReadRegUnit = null;
            RegisterUnit slaveReadRegUnit = null;
            RegisterUnit masterWriteRegUnit = null;
            RegisterUnit slaveWriteRegUnit = null;
            string slaveReadAddr = null, slaveWriteAddr = null, masterReadAddr = null, masterWriteAddr = null;

            // Both local registers must parse and both must convert before either address is
            // written; if one fails, neither ReadLocalAddr nor WriteLocalAddr changes.
            if (ParsingMasterRegisterNameAndAddress(ReadLocalReg, readDataType, RegisterTables.ReadLocalRegTableList, out masterReadRegUnit, out masterReadAddr) && ParsingMasterRegisterNameAndAddress(WriteLocalReg, writeDataType, RegisterTables.WriteLocalRegTableList, out masterWriteRegUnit, out masterWriteAddr))
            {
                ulong masterReadAddrVarue;
                ulong masterWriteAddrValue;
                if (RegisterUnit.ConvertToHexMemAddress(masterReadRegUnit, masterReadAddr, out masterReadAddrVarue) && RegisterUnit.ConvertToHexMemAddress(masterWriteRegUnit, masterWriteAddr, out masterWriteAddrValue))
                {
                    modBusDataExFwBlk.ReadLocalAddr = Convert.ToUInt32(masterReadAddrVarue);
                    modBusDataExFwBlk.WriteLocalAddr = Convert.ToUInt32(masterWriteAddrValue);
                }
            }

            // As with the local side, both remote registers must parse before either remote
            // address is written.
            if (ParsingSlaveRegisterNameAndAddress(ReadRemoteReg, readDataType, RegisterTables.ReadRemoteRegTableList, StandardModbusRegReadType, out slaveReadRegUnit, out slaveReadAddr)
                && ParsingSlaveRegisterNameAndAddress(WriteRemoteReg, writeDataType, RegisterTables.WriteRemoteRegTableList, StandardModbusRegWriteType, out slaveWriteRegUnit, out slaveWriteAddr))
            {
                // For a non-SA100 slave in 6-digit format, the parsed address text is converted
                // straight to a decimal number, so "123" is written as 123. Every other case goes
                // through the register unit's hex memory mapping.
                if (SlaveProductClass != ProductClassCode.SA100 && StandardModbusRegReadType == StandardModbus.MODBUS_6_Digit)
                {

                    modBusDataExFwBlk.ReadRemoteAddr = Convert.ToUInt32(slaveReadAddr);
                }
                else
                {
                    ulong slaveReadAddrValue;
                    if (RegisterUnit.ConvertToHexMemAddress(slaveReadRegUnit, slaveReadAddr, out slaveReadAddrValue))
                    {
                        modBusDataExFwBlk.ReadRemoteAddr = Convert.ToUInt32(slaveReadAddrValue);
                    }
                }

                // The write side checks its own StandardModbusRegWriteType, so read and write can
                // take different branches.
                if (SlaveProductClass != ProductClassCode.SA100 && StandardModbusRegWriteType == StandardModbus.MODBUS_6_Digit)
                {
                    modBusDataExFwBlk.WriteRemoteAddr = Convert.ToUInt32(slaveWriteAddr);
                }
                else
                {
                    ulong slaveWriteAddrValue;
                    if(RegisterUnit.ConvertToHexMemAddress(slaveWriteRegUnit, slaveWriteAddr, out slaveWriteAddrValue))
                    {
                        modBusDataExFwBlk.WriteRemoteAddr = Convert.ToUInt32(slaveWriteAddrValue);
                    }
                }
            }

            // Lengths are written whether or not the register parsing above succeeded.
            modBusDataExFwBlk.WriteLen = Convert.ToUInt16(WriteLength);
            modBusDataExFwBlk.ReadLen = Convert.ToUInt16(ReadLength);

            // The remote register units passed here can still be null if parsing failed.
            int addrType = GetAddressType(slaveReadRegUnit, slaveWriteRegUnit);
            modBusDataExFwBlk.AddrType = Convert.ToByte(addrType);

            ushort readFuncCode = 0;
            // The function codes depend on the sync flag, the length, the master product and the
            // register units. FWStructToSWStruct reads the sync flag and the data types back from
            // these codes.
            readFuncCode = GetReadFuncCode(IsSyncReadWrite, Convert.ToInt32(ReadLength), masterProductName, masterReadRegUnit, slaveReadRegUnit, ReadRemoteReg);
            modBusDataExFwBlk.ReadFuncCode = readFuncCode;

            ushort writeFuncCode = 0;
            writeFuncCode = GetWriteFuncCode(IsSyncReadWrite, Convert.ToInt32(WriteLength), masterProductName, slaveWriteRegUnit, WriteRemoteReg);
            modBusDataExFwBlk.WriteFuncCode = writeFuncCode;
        }



        /// <summary>
        /// Rebuilds the properties from a firmware block, undoing SWStructToFWStruct. The data
        /// types are recovered from the function codes and stored first, because the register
        /// tables are filtered by them before any address can be turned back into text. Assigning
        /// IPAddress here can fire ModbusTcpSyncChangedEvent.
        /// </summary>
        public void FWStructToSWStruct(DataExTableInfo.ModbusTCPInfo.Data modBusDataExFwBlk, string masterProductName)
        {
            IsDataExEnable = Convert.ToBoolean(modBusDataExFwBlk.Enable);
            StationAddress = Convert.ToUInt16(modBusDataExFwBlk.StationId);

            // The IPAddress constructor takes the stored byte array as is, so a four-byte block
            // gives dotted IPv4 text.
            IPAddress curIPAddress = new IPAddress(modBusDataExFwBlk.IPAddress);
            IPAddress = curIPAddress.ToString();

            // These two settings are kept as strings, so the numbers are turned into their decimal
            // text.
            UpdateCycle = modBusDataExFwBlk.IntervalTime.ToString();
            ConnectionTimeout = modBusDataExFwBlk.TimeOut.ToString();

            WriteLength = Convert.ToUInt16(modBusDataExFwBlk.WriteLen);
            ReadLength = Convert.ToUInt16(modBusDataExFwBlk.ReadLen);

            // The sync flag comes from the read function code only, not the write code.
            IsSyncReadWrite = ParsingIsSyncReadWrite(modBusDataExFwBlk.ReadFuncCode);

            Type readDataType = ParsingReadDataTypeByReadFunCode(modBusDataExFwBlk.ReadFuncCode);
            // Enum.GetName returns null for a value that is not a defined Type member. Reading the
            // type back through GetSelectedReadDataType keeps the filter below on the same value
            // the property now holds.
            SelectedReadDataType = Enum.GetName(typeof(PelreLin.DranoVel.Product.DDF.Parser.Type), readDataType);
            PelreLin.DranoVel.Product.DDF.Parser.Type curReadDataType = GetSelectedReadDataType();

            Type writeDataType = ParsingWriteDataTypeByWriteFunCode(modBusDataExFwBlk.WriteFuncCode);
            SelectedWriteDataType = Enum.GetName(typeof(PelreLin.DranoVel.Product.DDF.Parser.Type), writeDataType);
            PelreLin.DranoVel.Product.DDF.Parser.Type curWriteDataType = GetSelectedWriteDataType();

            string masterReadAddr;
            // Only tables whose Type matches the recovered data type are searched. The bool result
            // of ConvertToUserAddress is ignored, so masterReadAddr is whatever the method leaves
            // in its out parameter.
            RegisterUnit.ConvertToUserAddress(RegisterTables.ReadLocalRegTableList.FindAll(regTbl => regTbl.Type == curReadDataType), modBusDataExFwBlk.ReadLocalAddr, out masterReadAddr);

            string masterWriteAddr;
            RegisterUnit.ConvertToUserAddress(RegisterTables.WriteLocalRegTableList.FindAll(regTbl => regTbl.Type == curWriteDataType), modBusDataExFwBlk.WriteLocalAddr, out masterWriteAddr);

            string slaveReadAddr, slaveWriteAddr;
            // SA100 slaves map remote addresses through register tables, like the local side.
            // Other slaves decode the address through ParsingSlaveStandardModbus using AddrType
            // and the function code, which also returns the StandardModbus format for each
            // direction.
            if (SlaveProductClass == ProductClassCode.SA100)
            {
                RegisterUnit.ConvertToUserAddress(RegisterTables.ReadRemoteRegTableList.FindAll(regTbl => regTbl.Type == curReadDataType), modBusDataExFwBlk.ReadRemoteAddr, out slaveReadAddr);
                RegisterUnit.ConvertToUserAddress(RegisterTables.WriteRemoteRegTableList.FindAll(regTbl => regTbl.Type == curWriteDataType), modBusDataExFwBlk.WriteRemoteAddr, out slaveWriteAddr);
            }
            else
            {
                StandardModbus curStandardModbusRegReadType;
                ParsingSlaveStandardModbus(RWAttribute.Read, modBusDataExFwBlk.ReadRemoteAddr, modBusDataExFwBlk.AddrType, modBusDataExFwBlk.ReadFuncCode, out slaveReadAddr, out curStandardModbusRegReadType);

                StandardModbus curStandardModbusRegWriteType;
                ParsingSlaveStandardModbus(RWAttribute.Write, modBusDataExFwBlk.WriteRemoteAddr, modBusDataExFwBlk.AddrType, modBusDataExFwBlk.WriteFuncCode, out slaveWriteAddr, out curStandardModbusRegWriteType);

                StandardModbusRegReadType = curStandardModbusRegReadType;
                StandardModbusRegWriteType = curStandardModbusRegWriteType;
            }

            // The register strings are assigned last, after the data types and Modbus formats they
            // depend on have been set.
            ReadLocalReg = masterReadAddr;
            WriteLocalReg = masterWriteAddr;
            ReadRemoteReg = slaveReadAddr;
            WriteRemoteReg = slaveWriteAddr;
        }

        /// <summary>
        /// Appends one Item element to source, which must be an XElement; any other object makes
        /// the final Add throw NullReferenceException. XAttribute rejects null values, so the plain
        /// attribute properties and SelectedSlaveDeviceName must be set, while register names and
        /// addresses fall back to empty strings. The result is Item with Read and Write children,
        /// each holding a LocalRegister and a RemoteRegister element with Name and Address.
        /// </summary>
        public void AppendXml(object source)
        {
            XElement item = new XElement(DataExchangeTableOpenXMLTag.Item);
            item.Add(new XAttribute(DataExchangeTableOpenXMLTag.No, RowNumber));
            item.Add(new XAttribute(DataExchangeTableOpenXMLTag.Enable, IsDataExEnable));
            item.Add(new XAttribute(DataExchangeTableOpenXMLTag.StationAddress, StationAddress));
            item.Add(new XAttribute(DataExchangeTableOpenXMLTag.IPAddress, IPAddress));
            item.Add(new XAttribute(DataExchangeTableOpenXMLTag.SelectedDeviceName, SelectedSlaveDeviceName.DisplayName));
            item.Add(new XAttribute(DataExchangeTableOpenXMLTag.DeviceId, SelectedSlaveDeviceName.DeviceID));
            item.Add(new XAttribute(DataExchangeTableOpenXMLTag.IsSyncReadWrite, IsSyncReadWrite));
            item.Add(new XAttribute(DataExchangeTableOpenXMLTag.UpdateCycle, UpdateCycle));
            item.Add(new XAttribute(DataExchangeTableOpenXMLTag.ConnectionTimeout, ConnectionTimeout));

            XElement masterToSlaveReadElement = new XElement(DataExchangeTableOpenXMLTag.Read);
            masterToSlaveReadElement.Add(new XAttribute(DataExchangeTableOpenXMLTag.Length, ReadLength));
            masterToSlaveReadElement.Add(new XAttribute(DataExchangeTableOpenXMLTag.Type, SelectedReadDataType));

            XElement masterToSlaveWriteElement = new XElement(DataExchangeTableOpenXMLTag.Write);
            masterToSlaveWriteElement.Add(new XAttribute(DataExchangeTableOpenXMLTag.Length, WriteLength));
            masterToSlaveWriteElement.Add(new XAttribute(DataExchangeTableOpenXMLTag.Type, SelectedWriteDataType));

            Type readDataType = GetSelectedReadDataType();
            Type writeDataType = GetSelectedWriteDataType();
            RegisterUnit masterReadRegUnit = null;
            RegisterUnit masterWriteRegUnit = null;
            RegisterUnit slaveReadRegUnit = null;
            RegisterUnit slaveWriteRegUnit = null;

            string masterReadAddr = null, masterWriteAddr = null, slaveReadAddr = null, slaveWriteAddr = null;

            ParsingMasterRegisterNameAndAddress(ReadLocalReg, readDataType, RegisterTables.ReadLocalRegTableList, out masterReadRegUnit, out masterReadAddr);
            ParsingMasterRegisterNameAndAddress(WriteLocalReg, writeDataType, RegisterTables.WriteLocalRegTableList, out masterWriteRegUnit, out masterWriteAddr);

            // In 6-digit format the parse still runs so the remote register unit, and with it the
            // Name attribute, is filled, but the saved address is the raw ReadRemoteReg text
            // rather than the parsed part. For non-SA100 slaves, LoadXml reads this Name back as a
            // StandardModbus name.
            if (StandardModbusRegReadType == StandardModbus.MODBUS_6_Digit)
            {
                ParsingSlaveRegisterNameAndAddress(ReadRemoteReg, readDataType, RegisterTables.ReadRemoteRegTableList, StandardModbusRegReadType, out slaveReadRegUnit, out slaveReadAddr);
                slaveReadAddr = ReadRemoteReg;
            }
            else
            {
                ParsingSlaveRegisterNameAndAddress(ReadRemoteReg, readDataType, RegisterTables.ReadRemoteRegTableList, StandardModbusRegReadType, out slaveReadRegUnit, out slaveReadAddr);
            }

            // Same treatment for the write side, chosen by its own format.
            if (StandardModbusRegWriteType == StandardModbus.MODBUS_6_Digit)
            {
                ParsingSlaveRegisterNameAndAddress(WriteRemoteReg, writeDataType, RegisterTables.WriteRemoteRegTableList, StandardModbusRegWriteType, out slaveWriteRegUnit, out slaveWriteAddr);
                slaveWriteAddr = WriteRemoteReg;
            }
            else
            {
                ParsingSlaveRegisterNameAndAddress(WriteRemoteReg, writeDataType, RegisterTables.WriteRemoteRegTableList, StandardModbusRegWriteType, out slaveWriteRegUnit, out slaveWriteAddr);
            }

            // A missing register unit or address is written as an empty attribute, not left out,
            // so the loaders always find both attributes.
            XElement masterReadRegElement = new XElement(DataExchangeTableOpenXMLTag.LocalRegister);
            masterReadRegElement.Add(new XAttribute(DataExchangeTableOpenXMLTag.Name, masterReadRegUnit?.DeviceName ?? string.Empty));
            masterReadRegElement.Add(new XAttribute(DataExchangeTableOpenXMLTag.Address, masterReadAddr ?? string.Empty));

            XElement slaveReadRegElement = new XElement(DataExchangeTableOpenXMLTag.RemoteRegister);
            slaveReadRegElement.Add(new XAttribute(DataExchangeTableOpenXMLTag.Name, slaveReadRegUnit?.DeviceName ?? string.Empty));
            slaveReadRegElement.Add(new XAttribute(DataExchangeTableOpenXMLTag.Address, slaveReadAddr ?? string.Empty));

            XElement masterWriteRegElement = new XElement(DataExchangeTableOpenXMLTag.LocalRegister);
            masterWriteRegElement.Add(new XAttribute(DataExchangeTableOpenXMLTag.Name, masterWriteRegUnit?.DeviceName ?? string.Empty));
            masterWriteRegElement.Add(new XAttribute(DataExchangeTableOpenXMLTag.Address, masterWriteAddr ?? string.Empty));

            XElement slaveWriteRegElement = new XElement(DataExchangeTableOpenXMLTag.RemoteRegister);
            slaveWriteRegElement.Add(new XAttribute(DataExchangeTableOpenXMLTag.Name, slaveWriteRegUnit?.DeviceName ?? string.Empty));
            slaveWriteRegElement.Add(new XAttribute(DataExchangeTableOpenXMLTag.Address, slaveWriteAddr ?? string.Empty));

            masterToSlaveReadElement.Add(masterReadRegElement);
            masterToSlaveReadElement.Add(slaveReadRegElement);

            masterToSlaveWriteElement.Add(masterWriteRegElement);
            masterToSlaveWriteElement.Add(slaveWriteRegElement);

            item.Add(masterToSlaveReadElement);
            item.Add(masterToSlaveWriteElement);
            (source as XElement).Add(item);
        }

        /// <summary>
        /// Builds the same structure as AppendXml, but as a Project_exItem object graph instead of
        /// XML, using the same register parsing and empty-string fallbacks. SelectedSlaveDeviceName
        /// must be non-null.
        /// </summary>
        public object Append()
        {
            Project_exItem item = new Project_exItem();
            item.No = RowNumber;
            item.Enable = IsDataExEnable;
            item.StationAddress = StationAddress;
            item.IPAddress = IPAddress;
            item.SelectedDeviceName = SelectedSlaveDeviceName.DisplayName;
            item.DeviceId = SelectedSlaveDeviceName.DeviceID;
            item.IsSyncReadWrite = IsSyncReadWrite;
            item.UpdateCycle = UpdateCycle;
            item.ConnectionTimeout = ConnectionTimeout;

            Project_exReadWrite readDataSetting = new Project_exReadWrite();
            readDataSetting.Length = ReadLength;
            readDataSetting.Type = SelectedReadDataType;

            Project_exReadWrite writeDataSetting = new Project_exReadWrite();
            writeDataSetting.Length = WriteLength;
            writeDataSetting.Type = SelectedWriteDataType;

            Type readDataType = GetSelectedReadDataType();
            Type writeDataType = GetSelectedWriteDataType();
            RegisterUnit masterReadRegUnit = null;
            RegisterUnit slaveReadRegUnit = null;
            RegisterUnit masterWriteRegUnit = null;
            RegisterUnit slaveWriteRegUnit = null;
            string masterReadAddr = null, slaveReadAddr = null, masterWriteAddr = null, slaveWriteAddr = null;

            ParsingMasterRegisterNameAndAddress(ReadLocalReg, readDataType, RegisterTables.ReadLocalRegTableList,
                out masterReadRegUnit, out masterReadAddr);
            ParsingMasterRegisterNameAndAddress(WriteLocalReg, writeDataType, RegisterTables.WriteLocalRegTableList,
                out masterWriteRegUnit, out masterWriteAddr);
            // The raw text replaces the parsed address only in 6-digit format, as in AppendXml.
            if (StandardModbusRegReadType == StandardModbus.MODBUS_6_Digit)
            {
                ParsingSlaveRegisterNameAndAddress(ReadRemoteReg, readDataType, RegisterTables.ReadRemoteRegTableList,
                StandardModbusRegReadType, out slaveReadRegUnit, out slaveReadAddr);
                slaveReadAddr = ReadRemoteReg;
            }
            else
            {
                ParsingSlaveRegisterNameAndAddress(ReadRemoteReg, readDataType, RegisterTables.ReadRemoteRegTableList,
                   StandardModbusRegReadType, out slaveReadRegUnit, out slaveReadAddr);
            }

            if (StandardModbusRegWriteType == StandardModbus.MODBUS_6_Digit)
            {
                ParsingSlaveRegisterNameAndAddress(WriteRemoteReg, writeDataType, RegisterTables.WriteRemoteRegTableList,
                    StandardModbusRegWriteType, out slaveWriteRegUnit, out slaveWriteAddr);
                slaveWriteAddr = WriteRemoteReg;
            }
            else
            {
                ParsingSlaveRegisterNameAndAddress(WriteRemoteReg, writeDataType, RegisterTables.WriteRemoteRegTableList,
                    StandardModbusRegWriteType, out slaveWriteRegUnit, out slaveWriteAddr);
            }

            Project_exRegister masterReadReg = new Project_exRegister();
            masterReadReg.Name = masterReadRegUnit?.DeviceName ?? string.Empty;
            masterReadReg.Address = masterReadAddr ?? string.Empty;

            Project_exRegister slaveReadReg = new Project_exRegister();
            slaveReadReg.Name = slaveReadRegUnit?.DeviceName ?? string.Empty;
            slaveReadReg.Address = slaveReadAddr ?? string.Empty;

            Project_exRegister masterWriteReg = new Project_exRegister();
            masterWriteReg.Name = masterWriteRegUnit?.DeviceName ?? string.Empty;
            masterWriteReg.Address = masterWriteAddr ?? string.Empty;

            Project_exRegister slaveWriteReg = new Project_exRegister();
            slaveWriteReg.Name = slaveWriteRegUnit?.DeviceName ?? string.Empty;
            slaveWriteReg.Address = slaveWriteAddr ?? string.Empty;

            readDataSetting.LocalRegister = masterReadReg;
            readDataSetting.RemoteRegister = slaveReadReg;

            writeDataSetting.LocalRegister = masterWriteReg;
            writeDataSetting.RemoteRegister = slaveWriteReg;

            item.Read = readDataSetting;
            item.Write = writeDataSetting;

            return item;
        }

        /// <summary>
        /// Reads an Item element written by AppendXml. A missing attribute makes Convert return 0
        /// or false, and a missing string attribute gives null. The Read and Write children are
        /// required: readItem and writeItem are dereferenced without null checks. A LocalRegister
        /// or RemoteRegister element that exists must have both Name and Address attributes,
        /// otherwise .Value throws.
        /// </summary>
        public void LoadXml(Object source)
        {
            XElement item = source as XElement;
            RowNumber = Convert.ToInt32(item?.Attribute(DataExchangeTableOpenXMLTag.No)?.Value);
            IsDataExEnable = Convert.ToBoolean(item?.Attribute(DataExchangeTableOpenXMLTag.Enable)?.Value);
            StationAddress = Convert.ToUInt32(item?.Attribute(DataExchangeTableOpenXMLTag.StationAddress)?.Value);
            IPAddress = item?.Attribute(DataExchangeTableOpenXMLTag.IPAddress)?.Value;
            string deviceID = item?.Attribute(DataExchangeTableOpenXMLTag.DeviceId)?.Value;
            // The device is matched by ID. An unknown ID leaves SelectedSlaveDeviceName null, and
            // a later save would then fail on DisplayName.
            DeviceNameItem deviceNameItem = SlaveDeviceNameItemList.FirstOrDefault(data => data.DeviceID == deviceID);
            this.SelectedSlaveDeviceName = deviceNameItem;

            IsSyncReadWrite = Convert.ToBoolean(item?.Attribute(DataExchangeTableOpenXMLTag.IsSyncReadWrite)?.Value);
            UpdateCycle = item?.Attribute(DataExchangeTableOpenXMLTag.UpdateCycle)?.Value;
            ConnectionTimeout = item?.Attribute(DataExchangeTableOpenXMLTag.ConnectionTimeout)?.Value;

            XElement readItem = item.Element(DataExchangeTableOpenXMLTag.Read);
            ReadLength = Convert.ToUInt32(readItem.Attribute(DataExchangeTableOpenXMLTag.Length)?.Value);
            SelectedReadDataType = readItem.Attribute(DataExchangeTableOpenXMLTag.Type)?.Value;
            // The local register text is rebuilt by joining Name and Address, so Name "R" and
            // Address "10" give "R10". A missing LocalRegister element makes both parts null, and
            // the result is an empty string.
            ReadLocalReg = readItem.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name).Value + readItem.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address).Value;

            // The SA100 test reads SlaveProductClass as it stands after the device selection
            // above, so a remote register saved under one format is rebuilt in the other if the
            // class differs.
            if (SlaveProductClass == ProductClassCode.SA100)
            {
                ReadRemoteReg = readItem.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name).Value + readItem.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address).Value;
            }
            else
            {
                // For other slaves the Address attribute alone is the register text, and the Name
                // attribute holds the StandardModbus format name.
                ReadRemoteReg = readItem.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address).Value;
                string strStandardModbusRegReadType = readItem.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name).Value;
                try
                {
                    // Enum.Parse throws ArgumentException for an unknown name and
                    // ArgumentNullException (a subclass) for null. Both are caught, leaving the
                    // previous StandardModbusRegReadType in place.
                    StandardModbusRegReadType = (StandardModbus)Enum.Parse(typeof(StandardModbus), strStandardModbusRegReadType);
                }
                catch (ArgumentException)
                {
                }
            }

            // The write side repeats the read-side rules using its own StandardModbusRegWriteType.
            XElement writeItem = item.Element(DataExchangeTableOpenXMLTag.Write);
            WriteLength = Convert.ToUInt32(writeItem.Attribute(DataExchangeTableOpenXMLTag.Length)?.Value);
            SelectedWriteDataType = writeItem.Attribute(DataExchangeTableOpenXMLTag.Type)?.Value;
            WriteLocalReg = writeItem.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name).Value + writeItem.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address).Value;

            if (SlaveProductClass == ProductClassCode.SA100)
            {
                WriteRemoteReg = writeItem.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name).Value + writeItem.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address).Value;
            }
            else
            {
                WriteRemoteReg = writeItem.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address).Value;
                string strStandardModbusRegWriteType = writeItem.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name).Value;
                try
                {
                    StandardModbusRegWriteType = (StandardModbus)Enum.Parse(typeof(StandardModbus), strStandardModbusRegWriteType);
                }
                catch (ArgumentException)
                {
                }
            }
        }

        /// <summary>
        /// Counterpart of LoadXml for a Project_exItem made by Append. There are no null guards:
        /// source must be a Project_exItem whose Read, Write and their LocalRegister and
        /// RemoteRegister are all set. Concatenating two null strings still gives an empty string.
        /// </summary>
        public void Load(Object source)
        {
            Project_exItem item = source as Project_exItem;
            RowNumber = item.No;
            IsDataExEnable = item.Enable;
            StationAddress = item.StationAddress;
            IPAddress = item.IPAddress;
            string deviceID = item.DeviceId;
            DeviceNameItem deviceNameItem = SlaveDeviceNameItemList.FirstOrDefault(data => data.DeviceID == deviceID);
            this.SelectedSlaveDeviceName = deviceNameItem;

            IsSyncReadWrite = item.IsSyncReadWrite;
            UpdateCycle = item.UpdateCycle;
            ConnectionTimeout = item.ConnectionTimeout;

            Project_exReadWrite readItem = item.Read;
            ReadLength = readItem.Length;
            SelectedReadDataType = readItem.Type;
            ReadLocalReg = readItem.LocalRegister.Name + readItem.LocalRegister.Address;

            // The same SA100 split as LoadXml: name plus address for SA100, otherwise address
            // only, with Name parsed as the Modbus format.
            if (SlaveProductClass == ProductClassCode.SA100)
            {
                ReadRemoteReg = readItem.RemoteRegister.Name + readItem.RemoteRegister.Address;
            }
            else
            {
                ReadRemoteReg = readItem.RemoteRegister.Address;
                string strStandardModbusRegReadType = readItem.RemoteRegister.Name;
                try
                {
                    StandardModbusRegReadType = (StandardModbus)Enum.Parse(typeof(StandardModbus), strStandardModbusRegReadType);
                }
                catch (ArgumentException)
                {
                }
            }

            Project_exReadWrite writeItem = item.Write;
            WriteLength = writeItem.Length;
            SelectedWriteDataType = writeItem.Type;
            WriteLocalReg = writeItem.LocalRegister.Name + writeItem.LocalRegister.Address;

            if (SlaveProductClass == ProductClassCode.SA100)
            {
                WriteRemoteReg = writeItem.RemoteRegister.Name + writeItem.RemoteRegister.Address;
            }
            else
            {
                WriteRemoteReg = writeItem.RemoteRegister.Address;
                string strStandardModbusRegWriteType = writeItem.RemoteRegister.Name;
                try
                {
                    StandardModbusRegWriteType = (StandardModbus)Enum.Parse(typeof(StandardModbus), strStandardModbusRegWriteType);
                }
                catch (ArgumentException)
                {
                }
            }
        }

        /// <summary>
        /// oldValue is not used. string.Copy throws on a null newValue, and the assignment fires
        /// ModbusTcpSyncChangedEvent when the address actually changes.
        /// </summary>
        public void UpdataIPAddress(string oldValue, string newValue)
        {
            IPAddress = string.Copy(newValue);
        }

        /// <summary>
        /// Chooses one of three display states from status. Null or empty gives NONE. Text that
        /// parses as true takes the FAIL branch. Any other non-empty text, including "false" or
        /// text that does not parse as a bool, takes the OK branch. Only the FAIL branch fills
        /// MonitorErrorDescription; the others clear it.
        /// </summary>
        public void UpdateMonitorData(string status, string errorCode)
        {
            bool isOnline;
            bool.TryParse(status, out isOnline);
            string statusText;
            if (string.IsNullOrEmpty(status))
            {
                OnlineStatusColorConverter.Converter(OnlineStatus.NONE, errorCode, out statusText, out string colorCode);
                MonitorStatus = colorCode;
                MonitorStatusText = statusText;
                MonitorErrorDescription = string.Empty;
            }
            else if (!isOnline)
            {
                OnlineStatusColorConverter.Converter(OnlineStatus.OK, errorCode, out statusText, out string colorCode);
                MonitorStatus = colorCode;
                MonitorStatusText = statusText;
                MonitorErrorDescription = string.Empty;
            }
            else
            {
                OnlineStatusColorConverter.Converter(OnlineStatus.FAIL, errorCode, out statusText, out string colorCode);
                MonitorStatus = colorCode;
                MonitorStatusText = statusText;

                string errorDescription = string.Empty;
                try
                {
                    // errorCode is read as hex, so "1A" is looked up as 26. If parsing or the
                    // lookup throws, including on a null code, the description becomes "0x"
                    // followed by the raw text, so "ZZ" is shown as "0xZZ".
                    ErrorCode.GetModbusTcpOnlineErrorDescription(int.Parse(errorCode, System.Globalization.NumberStyles.HexNumber), out errorDescription);
                }
                catch (Exception)
                {
                    errorDescription = "0x" + errorCode;
                }
                MonitorErrorDescription = errorDescription;
            }
        }
    }
}
