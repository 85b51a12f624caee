/*
 * Moves one EtherNet/IP data-exchange row between this object's editable state and two stored
 * forms: a Project_exSlaveProductClass built from the state, and an XML element or Project_exItem
 * read back into it. GetGeneralDeviceOrThirdStructure reads the current selections and register
 * strings and builds the IO, connection-path, configure, read and write sections. LoadXml and Load
 * first set the row-level fields: row number, enable flags, IP address, slave device and EDS path.
 * They then dispatch on DisplayMode to a per-mode loader. IsTagEnable is set before that dispatch
 * because the loaders and the builder branch on it to store either tags or register name/address
 * pairs.
 */
using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;
using PelreLin.DranoVel.UIFramework.Helpers;
using RegisterUnit = PelreLin.DranoVel.Product.DDF.Parser.RegisterUnit;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.DevExpressExtension;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public partial class EIPData : CommonData
    {
        /// <summary>
        /// Fills subItem1 from the current selections. Every list lookup indexes with its
        /// Selected…Index, so an index outside its list throws here. The five sections are
        /// assembled locally and attached only at the end.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void GetGeneralDeviceOrThirdStructure(Project_exSlaveProductClass subItem1)
        {
            subItem1.ProductClass = SlaveProductClass;
            subItem1.Connection = SelectedConnectionMode.CurConnectionMode;

            Project_exIO_ParameterSetting io = new Project_exIO_ParameterSetting();
            io.PRI = SelectedRPI;
            // Each list entry's Value is cast to the matching ProjectFile.Latest enum, so both
            // enums are expected to share numeric values.
            io.Multicast = (PelreLin.DranoVel.ProjectFile.Latest.Multicast)MulticastList[SelectedMulticastIndex].Value;
            io.TimeOut = SelectedTimeOut;
            io.TriggerMode = (PelreLin.DranoVel.ProjectFile.Latest.TriggerMode)TriggerModeList[SelectedTriggerModeIndex].Value;
            io.ElectronicKeying = (PelreLin.DranoVel.ProjectFile.Latest.ElectronicKeying)ElectronicKeyingList[SelectedElectronicKeyingIndex].Value;
            // TransportType is written only for register-based rows whose transport list exists;
            // otherwise it keeps the default of a new object.
            if (!IsTagEnable && TransportTypeList != null)
            {
                io.TransportType = (PelreLin.DranoVel.ProjectFile.Latest.TransportType)TransportTypeList[SelectedTransportTypeIndex].Value;
            }

            Project_exConnectionPathParameter con = new Project_exConnectionPathParameter();
            // Tag-based rows store no assembly instance numbers.
            if (!IsTagEnable)
            {
                con.InputInstance = InputInstance;
                con.OutputInstance = OutputInstance;
                con.ConfigureInstance = ConfigureInstance;
            }
           
            // Only GENERAL_MODE rows carry the port segment, port number and link address;
            // THIRD_PARTY_MODE rows leave them at defaults.
            if (DisplayMode == DisplayModeEnum.GENERAL_MODE)
            {
                con.PortSegment = PortSegementEnableList[SelectedPortSegementEnableIndex].Value;
                con.PortNumber = PortNumber;
                con.LinkAddress = LinkAddress;
            }

            Project_exConfigure configure = new Project_exConfigure();
            if (!IsTagEnable)
            {
                configure.ConfigureSize = (int)ConfigureSize;
                // Each Configure entry converts itself. Because of the as cast, a result that is
                // not a Project_exConfigItem is added as null rather than skipped.
                foreach (Configure item in ConfigDataList)
                {
                    configure.ConfigItemList.Add(item.GetProjectstructure() as Project_exConfigItem);
                }
            }

            Project_exReadWrite read = new Project_exReadWrite();
            read.Length = ReadLength;
            // The read length and the WORD type are stored even for tag-based rows. The write
            // section gets them only for register-based rows.
            read.Type = Type.WORD.ToString();
            if (!IsTagEnable && InputTransferFormatList != null)
            {
                read.TransferFormat = (PelreLin.DranoVel.ProjectFile.Latest.TransferFormat)InputTransferFormatList[SelectedInputTransferFormatIndex].Value;
            }

            Project_exReadWrite write = new Project_exReadWrite();
            if (!IsTagEnable)
            {
                write.Length = WriteLength;
                write.Type = Type.WORD.ToString();
                if (OutputTransferFormatList != null)
                {
                    write.TransferFormat = (PelreLin.DranoVel.ProjectFile.Latest.TransferFormat)OutputTransferFormatList[SelectedOutputTransferFormatIndex].Value;
                }
            }           
 
            // The read-side type is passed with the read local register and the write-side type
            // with the write local register, whatever these local names suggest.
            var outputType = GetSelectedReadDataType();
            var inputType = GetSelectedWriteDataType();
            RegisterUnit localRegister = null;
            RegisterUnit remoteRegister = null;
            // Each parse yields a RegisterUnit, whose DeviceName becomes the stored Name, and a
            // separate address string. A null from either becomes an empty string below.
            ParsingPLCRegisterNameAndAddress(ReadLocalReg, outputType, RegisterTables.ReadLocalRegTableList, out localRegister, out var readSlaveRegister);
            // remoteRegister here holds the write side's local register, which is stored as
            // write.LocalRegister.
            ParsingPLCRegisterNameAndAddress(WriteLocalReg, inputType, RegisterTables.WriteLocalRegTableList, out remoteRegister, out var writeSlaveRegister);
            Project_exRegister Local = new Project_exRegister();
            // Tag mode stores only the consumed tag, with null written as empty, and leaves Name
            // and Address unset.
            if (IsTagEnable)
                Local.Tag = SelectedConsumedTag ?? string.Empty;
            else
            {
                Local.Name = localRegister?.DeviceName ?? string.Empty;
                Local.Address = readSlaveRegister ?? string.Empty;
            }

            // For register-based rows the read remote register stays a blank object. Only tag mode
            // puts a value (ProducedTag) in it.
            Project_exRegister Remote = new Project_exRegister();
            if (IsTagEnable)
                Remote.Tag = ProducedTag ?? string.Empty;
            // The write side gets registers only without tags: the local one from the parse above
            // and an always-empty remote one. In tag mode write keeps no registers at all.
            if (!IsTagEnable)
            {
                Project_exRegister Local_input = new Project_exRegister();
                Local_input.Name = remoteRegister?.DeviceName ?? string.Empty;
                Local_input.Address = writeSlaveRegister ?? string.Empty;
                Project_exRegister Remote_input = new Project_exRegister();
                write.LocalRegister = Local_input;
                write.RemoteRegister = Remote_input;
            }

            subItem1.IO_ParameterSetting = io;
            subItem1.ConnectionPathParameter = con;
            subItem1.Configure = configure;
            read.LocalRegister = Local;
            read.RemoteRegister = Remote;
            subItem1.Read = read;
            subItem1.Write = write;
        }

        /// <summary>
        /// load from xml
        /// </summary>
        /// <param name="source">source</param>
        [ExcludeFromCodeCoverage]
        public void LoadXml(object source)
        {
            // Attribute reads tolerate missing attributes. Convert.ToInt32(null) is 0, so a
            // missing No gives RowNumber -1, and No="3" gives 2. A missing flag converts to false.
            XElement projestructureItem = source as XElement;
            this.RowNumber = Convert.ToInt32(projestructureItem?.Attribute(DataExchangeTableOpenXMLTag.No)?.Value) - 1;
            this.IsDataExEnable = Convert.ToBoolean(projestructureItem?.Attribute(DataExchangeTableOpenXMLTag.Enable)?.Value);
            this.IsTagEnable = Convert.ToBoolean(projestructureItem?.Attribute(DataExchangeTableOpenXMLTag.IsTagEnable)?.Value);
            this.IPAddress = projestructureItem?.Attribute(DataExchangeTableOpenXMLTag.IPAddress)?.Value;

            string slaveId = projestructureItem?.Attribute(DataExchangeTableOpenXMLTag.DeviceId)?.Value;
            // When no device has the stored ID, SelectedSlaveDeviceName becomes null. Later error
            // messages handle that with ?.
            DeviceNameItem slaveDevice = SlaveDeviceNameItemList.FirstOrDefault(data => data.DeviceID == slaveId); // 尋找對應的裝置
            this.SelectedSlaveDeviceName = slaveDevice;

            string slaveEdsFileName = projestructureItem?.Attribute(DataExchangeTableOpenXMLTag.SlaveEdsFileName)?.Value;
            // A blank EDS file name is only logged, and SlaveEdsName keeps whatever value it had.
            if (string.IsNullOrWhiteSpace(slaveEdsFileName))
            {
                LogService.Info("IpAddress: " + IPAddress + " " + DataExchangeTableOpenXMLTag.SlaveEdsFileName + " is null.");
            }
            else
            {
                string tmp = EDSManager.GetEdsPathByName(slaveEdsFileName, FieldbusType.EtherNetIP);
                SlaveEdsName = tmp;
            }

            XElement subItem1 = projestructureItem.Element(DataExchangeTableOpenXMLTag.SlaveProductClass);
            ProductClassCode productClassCode;
            // The attribute is parsed to int and back to string, so "07" becomes "7" and
            // Enum.TryParse matches by number. A missing attribute makes int.Parse throw. A failed
            // TryParse leaves productClassCode at its default, and a number with no named member
            // still parses.
            Enum.TryParse(int.Parse(subItem1.Attribute(DataExchangeTableOpenXMLTag.SlaveProductClass)?.Value).ToString(), true, out productClassCode);
            this.SlaveProductClass = productClassCode;
            // GENERAL_MODE and THIRD_PARTY_MODE share one loader. Any other DisplayMode loads only
            // the row-level fields above.
            switch (DisplayMode)
            {
                case DisplayModeEnum.REGISTER_MODE:
                    LoadXmlForPLC(subItem1);
                    break;
                case DisplayModeEnum.PARAMETER_MODE:
                    LoadXmlForVFD(subItem1);
                    break;
                case DisplayModeEnum.GENERAL_MODE:
                case DisplayModeEnum.THIRD_PARTY_MODE:
                    LoadXmlForGeneralorThirdPartyDevice(subItem1);
                    break;
            }
        }

        /// <summary>
        /// load
        /// </summary>
        /// <param name="source">source</param>
        [ExcludeFromCodeCoverage]
        public void Load(object source)
        {
            // Mirrors LoadXml for an in-memory project item. Values are already typed, so nothing
            // is converted, but a source that is not a Project_exItem throws at the first property
            // read.
            Project_exItem projestructureItem = source as Project_exItem; 
            this.RowNumber = projestructureItem.No - 1;
            this.IsDataExEnable = projestructureItem.Enable;
            this.IsTagEnable = projestructureItem.IsTagEnable;
            this.IPAddress = projestructureItem.IPAddress;
            string slaveId = projestructureItem.DeviceId;
            DeviceNameItem slaveDevice = SlaveDeviceNameItemList.FirstOrDefault(data => data.DeviceID == slaveId); // 尋找對應的裝置
            this.SelectedSlaveDeviceName = slaveDevice;

            string slaveEdsFileName = projestructureItem.SlaveEdsFileName;
            // Unlike LoadXml, SlaveEdsName changes only when the looked-up path is non-blank. The
            // lookup runs twice, once to test and once to assign.
            if (!string.IsNullOrWhiteSpace(EDSManager.GetEdsPathByName(slaveEdsFileName, FieldbusType.EtherNetIP)))
                SlaveEdsName = EDSManager.GetEdsPathByName(slaveEdsFileName, FieldbusType.EtherNetIP);

            Project_exSlaveProductClass subItem1 = projestructureItem.SlaveProductClass;
            // The product class is copied as stored, without the numeric round-trip LoadXml uses.
            SlaveProductClass = subItem1.ProductClass;
            switch (DisplayMode)
            {
                case DisplayModeEnum.REGISTER_MODE:
                    LoadPlcStructure(subItem1);
                    break;
                case DisplayModeEnum.PARAMETER_MODE:
                    LoadVfdStructure(subItem1);
                    break;
                case DisplayModeEnum.GENERAL_MODE:
                case DisplayModeEnum.THIRD_PARTY_MODE:
                    LoadGeneralDeviceOrThirdStructure(subItem1);
                    break;
            }
        }

        /// <summary>
        /// Restores a register-mode row in a fixed order: connection mode, IO parameters,
        /// instances, configure items, lengths, then read and write registers. An unsupported
        /// master register adds an error-list entry and returns early, which leaves
        /// IsDataFormatSupport false and skips every register field after it.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void LoadXmlForPLC(XElement xElement)
        {
            string conn = xElement.Attribute(DataExchangeTableOpenXMLTag.Connection)?.Value;
            // A missing Connection attribute keeps the current mode. A value that matches no entry
            // sets it to null.
            if (conn != null)
            {
                this.SelectedConnectionMode = ConnectionModeList.FirstOrDefault(e => e.CurConnectionMode == conn);
            }

            XElement iop = xElement.Element(DataExchangeTableOpenXMLTag.IO_ParameterSetting);
            // A missing PRI converts to 0.
            SelectedRPI = Convert.ToUInt32(iop.Attribute(DataExchangeTableOpenXMLTag.PRI)?.Value);

            string multicast = iop.Attribute(DataExchangeTableOpenXMLTag.Multicast)?.Value;
            // Enum.Parse throws on a null or unknown name, and the catch falls back to index 0. A
            // name that parses but is absent from the list is not caught, and FindIndex returns -1
            // for it.
            try
            {
                Multicast multicast_enum = (Multicast)Enum.Parse(typeof(Multicast), multicast);
                SelectedMulticastIndex = MulticastList.FindIndex((EnumToMultiLanguage<Multicast> item) =>
                 {
                     return item.Value == multicast_enum;
                 });
            }
            catch (Exception)
            {
                this.SelectedMulticastIndex = 0;
            }
            // The timeout is kept as the raw attribute string and is null when missing.
            SelectedTimeOut = iop.Attribute(DataExchangeTableOpenXMLTag.TimeOut)?.Value;

            string triggerMode = iop.Attribute(DataExchangeTableOpenXMLTag.TriggerMode)?.Value;
            try
            {
                TriggerMode triggerMode_enum = (TriggerMode)Enum.Parse(typeof(TriggerMode), triggerMode);
                this.SelectedTriggerModeIndex = TriggerModeList.FindIndex((EnumToMultiLanguage<TriggerMode> item) =>
                {
                    return item.Value == triggerMode_enum;
                });
            }
            catch (Exception)
            {
                this.SelectedTriggerModeIndex = 0;
            }

            string electronicKeying = iop.Attribute(DataExchangeTableOpenXMLTag.ElectronicKeying)?.Value;
            try
            {
                ElectronicKeying electronicKeying_enum = (ElectronicKeying)Enum.Parse(typeof(ElectronicKeying), electronicKeying);
                this.SelectedElectronicKeyingIndex = ElectronicKeyingList.FindIndex((EnumToMultiLanguage<ElectronicKeying> item) =>
                {
                    return item.Value == electronicKeying_enum;
                });
            }
            catch (Exception)
            {
                this.SelectedElectronicKeyingIndex = 0;
            }

            XElement subItem2 = xElement.Element(DataExchangeTableOpenXMLTag.ConnectionPathParameter);
            InputInstance = Convert.ToInt32(subItem2.Attribute(DataExchangeTableOpenXMLTag.InputInstance)?.Value);
            OutputInstance = Convert.ToInt32(subItem2.Attribute(DataExchangeTableOpenXMLTag.OutputInstance)?.Value);
            ConfigureInstance = Convert.ToInt32(subItem2.Attribute(DataExchangeTableOpenXMLTag.ConfigureInstance)?.Value);

            // Descendants collects Item elements at any depth. The loop is bounded by the existing
            // ConfigDataList, so with 4 entries and 2 XML items only the first 2 are reloaded, and
            // extra XML items are ignored.
            List<XElement> ConfigDataList_XML = xElement.Element(DataExchangeTableOpenXMLTag.Configure).Descendants(DataExchangeTableOpenXMLTag.Item).ToList();
            for (int i = 0; i < ConfigDataList.Count; i++)
            {
                if (i < ConfigDataList_XML.Count)
                {
                    ConfigDataList[i].LoadXml(ConfigDataList_XML[i]);

                }
            }

            XElement read = xElement.Element(DataExchangeTableOpenXMLTag.Read);
            ReadLength = Convert.ToUInt32(read.Attribute(DataExchangeTableOpenXMLTag.Length)?.Value);

            XElement write = xElement.Element(DataExchangeTableOpenXMLTag.Write);
            // The write length is restored only for register-based rows, matching what the builder
            // writes.
            if (!IsTagEnable)
            {
                WriteLength = Convert.ToUInt32(write.Attribute(DataExchangeTableOpenXMLTag.Length)?.Value);
            }


            if (IsTagEnable)
                SelectedConsumedTag = read.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Tag)?.Value;
            else
            {
                // Name and Address are concatenated, and C# treats a null operand as empty. Name
                // "X" with Address "10" gives "X10", and a missing LocalRegister element gives "".
                ReadLocalReg = read.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name)?.Value +
                               read.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address)?.Value;
                // This check must precede the remote read register and all write registers,
                // because the early return leaves those fields as they were.
                IsDataFormatSupport = IsCurrentMasterRegisterSupport(ReadLocalReg);
                if (!IsDataFormatSupport)
                {
                    // SelectedSlaveDeviceName may be null here when no device matched the stored
                    // DeviceId, in which case the name is left empty.
                    string content = string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_CONNECTION_NOT_SUPPORT_MASTER_REGISTER_TYPE"), SelectedSlaveDeviceName?.DisplayName);
                    string sourceModuleName = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                    string targetTopologyName = GetMasterDeviceInformation()?.DeviceName ?? string.Empty;
                    ErrorListManager.AddItem(ErrorListType.ErrorList, ErrorListItemType.Level0, content, sourceModuleName, targetTopologyName, string.Empty);
                    return;
                }
            }

            if (IsTagEnable)
            {
                // Which property receives the produced tag depends on whether the table is shown
                // with a DDF device.
                if (EIPTableViewFactory.IsDisplayedWithDDFDevice)
                    ProducedTag = read.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Tag)?.Value;
                else
                    SelectedProducedTag = read.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Tag)?.Value;
            }
            else
            {
                string tempRdRemoteReg = read.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name)
                                                        ?.Value +
                                              read.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address)?.Value;
                // Short-circuiting calls SetSlaveDeviceModbusAddress only when the text is
                // non-empty and the mode is REGISTER_MODE. A false result from it, or empty text,
                // stores the ShowInput placeholder instead of the saved register.
                if (string.IsNullOrEmpty(tempRdRemoteReg) ||
                    (DisplayMode == DisplayModeEnum.REGISTER_MODE && 
                     !SetSlaveDeviceModbusAddress(this.DeviceDescription)))
                {
                    ReadRemoteReg = ShowInput;
                }
                else
                {
                    string errstr = "";
                    // The text is passed by ref, checked against the read remote register table,
                    // and whatever the method leaves in it is stored. errstr is not consulted
                    // afterwards.
                    CheckSlaveTextFormat(RegisterTables.ReadRemoteRegTableList, RWAttribute.Read, ref tempRdRemoteReg, ref errstr);
                    ReadRemoteReg = tempRdRemoteReg;
                }
            }

            if (!IsTagEnable)
            {
                WriteLocalReg = write.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name)?.Value +
                                write.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address)?.Value;
                // The write local register gets the same master-support check, with the same error
                // entry and early return.
                IsDataFormatSupport = IsCurrentMasterRegisterSupport(WriteLocalReg);
                if (!IsDataFormatSupport)
                {
                    string content = string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_CONNECTION_NOT_SUPPORT_MASTER_REGISTER_TYPE"), SelectedSlaveDeviceName?.DisplayName);
                    string sourceModuleName = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                    string targetTopologyName = GetMasterDeviceInformation()?.DeviceName ?? string.Empty;
                    ErrorListManager.AddItem(ErrorListType.ErrorList, ErrorListItemType.Level0, content, sourceModuleName, targetTopologyName, string.Empty);
                    return;
                }
                WriteRemoteReg = write.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name)?.Value +
                                 write.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address)?.Value;
                // Same fallback as the read side, using the ShowOutput placeholder.
                if (string.IsNullOrEmpty(WriteRemoteReg) ||
                    (DisplayMode == DisplayModeEnum.REGISTER_MODE &&
                    !SetSlaveDeviceModbusAddress(this.DeviceDescription)))
                {
                    WriteRemoteReg = ShowOutput;
                }
            }

            // Reached only in tag mode or after both master-register checks pass. This marks the
            // row as supported.
            IsDataFormatSupport = true;
        }
    }
}
