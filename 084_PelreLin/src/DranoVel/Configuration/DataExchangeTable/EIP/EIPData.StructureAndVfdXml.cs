/*
 * Converts the current settings of one EIP data-exchange entry into two output forms: a typed
 * project-file object (Project_exSlaveProductClass) and an XML element. GetPlcStructure and
 * GetVfdStructure fill a caller-supplied project object. AppendXmlForVFD and
 * AppendXmlForGeneralorThirdPartyDevice add attributes and children to a caller-supplied XElement.
 * All four read the selected index into MulticastList, TriggerModeList and ElectronicKeyingList,
 * and resolve local register text through ParsingPLCRegisterNameAndAddress against RegisterTables.
 * In the PLC and general variants, IsTagEnable switches the read side from register name and
 * address to tag strings, and it drops most of the write side.
 */
namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    using PelreLin.DranoVel.Configuration.CommonModel;
    using PelreLin.DranoVel.Product.DDF.Parser;
    using PelreLin.DranoVel.ProjectFile.Latest;
    using PelreLin.DranoVel.UIFramework.Helpers;
    using System;
    using System.Collections.ObjectModel;
    using System.Xml.Linq;
    using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;

    public partial class EIPData : CommonData, ICommonData, System.ComponentModel.IEditableObject, ICloneable, INetworkFileInfo
    {
        #region Properties







        #endregion Properties

        #region ConsumeTag, ProduceTag, RPI, Multicast, TimeOut, TriggerMode, ElectronicKeying, InputInstance, OutputInstance





















        #endregion ConsumeTag, ProduceTag, RPI, Multicast, TimeOut, TriggerMode, ElectronicKeying, InputInstance, OutputInstance

        #region ConfigureSize, ConfigureDatal



        #endregion ConfigureSize, ConfigureDatal

        #region Input TransferFormat list



        #endregion Input TransferFormat list

        #region Output TransferFormat list
        #endregion Output TransferFormat list

        #region Get EIP Data
        /// <summary>
        /// Fills subItem1 in place and returns nothing; its ProductClass, Connection,
        /// IO_ParameterSetting, ConnectionPathParameter, Configure, Read and Write are all
        /// overwritten. In tag mode the read registers carry only a Tag, and Write is left as a
        /// freshly created Project_exReadWrite with no length, type or registers.
        /// </summary>
        private void GetPlcStructure(Project_exSlaveProductClass subItem1)
        {
            //Get value of product class type
            subItem1.ProductClass = SlaveProductClass;

            //Get value of connection mode
            subItem1.Connection = SelectedConnectionMode.CurConnectionMode;

            #region Get product class IO_ParameterSetting value
            Project_exIO_ParameterSetting ioParameterSetting = new Project_exIO_ParameterSetting();
            ioParameterSetting.PRI = SelectedRPI;
            // Each selected index must lie inside its list, or the indexer throws; this holds for
            // the multicast, trigger-mode and electronic-keying lookups alike. The list entry's
            // Value is cast to the matching project-file enum.
            ioParameterSetting.Multicast = (PelreLin.DranoVel.ProjectFile.Latest.Multicast)MulticastList[SelectedMulticastIndex].Value;
            ioParameterSetting.TimeOut = SelectedTimeOut;
            ioParameterSetting.TriggerMode = (PelreLin.DranoVel.ProjectFile.Latest.TriggerMode)TriggerModeList[SelectedTriggerModeIndex].Value;
            ioParameterSetting.ElectronicKeying = (PelreLin.DranoVel.ProjectFile.Latest.ElectronicKeying)ElectronicKeyingList[SelectedElectronicKeyingIndex].Value;
            #endregion Get product class IO_ParameterSetting value

            #region Get product class ConnectionPathParameter value
            Project_exConnectionPathParameter connectionPathParameter = new Project_exConnectionPathParameter();
            connectionPathParameter.InputInstance = InputInstance;
            connectionPathParameter.OutputInstance = OutputInstance;
            connectionPathParameter.ConfigureInstance = ConfigureInstance;
            #endregion Get product class ConnectionPathParameter value

            #region Get product class Configure value
            Project_exConfigure configuration = new Project_exConfigure();

            #region Get item of configure value
            // Each Configure entry converts itself, and the items are added in ConfigDataList
            // order. Because of the "as" conversion, a result of another type is added as null
            // rather than raising an exception.
            foreach (Configure item in ConfigDataList)
            {
                configuration.ConfigItemList.Add(item.GetProjectstructure() as Project_exConfigItem);
            }
            #endregion Get item of configure value
            #endregion Get product class Configure value

            #region Get product class Read value
            Project_exReadWrite read = new Project_exReadWrite();
            read.Length = ReadLength;
            // The same Type.Endcode text is used for Write below and by the XML methods.
            read.Type = Type.Endcode.ToString();
            #endregion Get product class Read value

            #region Get product class Write value
            Project_exReadWrite write = new Project_exReadWrite();
            // In tag mode the write block gets no length or type, so it keeps the defaults of a
            // new Project_exReadWrite.
            if (!IsTagEnable)
            {
                write.Length = WriteLength;
                write.Type = Type.Endcode.ToString();
            }
            #endregion Get product class Write value

            // Read registers are resolved with the read data type and write registers with the
            // write data type, so the two sides can match entries of different types in their
            // tables.
            Type readDataType = GetSelectedReadDataType();
            Type writeDataType = GetSelectedWriteDataType();

            #region Get product class SubRegister list value
            // These are assigned again by the out parameters below;
            // ParsingPLCRegisterNameAndAddress returns the matched RegisterUnit and the address
            // text through those parameters.
            RegisterUnit readfoundLocalRegis = null;
            RegisterUnit readFoundRemoteRegis = null;
            RegisterUnit writeFoundLocalRegis = null;
            RegisterUnit writeFoundRemoteRegis = null;
            string readLocalRegAddr;
            string readRemoteRegAddr;
            string writeLocalRegAddr;
            string writeRemoteRegAddr;

            // Get read local register name and address
            ParsingPLCRegisterNameAndAddress(ReadLocalReg,
                readDataType,
                RegisterTables.ReadLocalRegTableList,
                out readfoundLocalRegis,
                out readLocalRegAddr);

            // Get write local register name and address
            ParsingPLCRegisterNameAndAddress(WriteLocalReg,
                writeDataType,
                RegisterTables.WriteLocalRegTableList,
                out writeFoundLocalRegis,
                out writeLocalRegAddr);

            // Get read remote register name and address
            ParsingPLCRegisterNameAndAddress(ReadRemoteReg,
                readDataType,
                RegisterTables.ReadRemoteRegTableList,
                out readFoundRemoteRegis,
                out readRemoteRegAddr);

            // Get write remote register name and address
            ParsingPLCRegisterNameAndAddress(WriteRemoteReg,
                writeDataType,
                RegisterTables.WriteRemoteRegTableList,
                out writeFoundRemoteRegis,
                out writeRemoteRegAddr);

            // Product class local register data
            Project_exRegister readProjectLocalRegister = new Project_exRegister();

            // Get Tag section 
            if (IsTagEnable)
            {
                // Tag mode: the local read side stores the consumed tag, and a null tag becomes an
                // empty string.
                readProjectLocalRegister.Tag = SelectedConsumedTag ?? string.Empty;
            }
            else
            {
                // Both a missing register match and a null DeviceName give an empty Name, so Name
                // and Address are never null here.
                readProjectLocalRegister.Name = (readfoundLocalRegis != null) ? readfoundLocalRegis?.DeviceName ?? string.Empty : string.Empty;
                readProjectLocalRegister.Address = readLocalRegAddr ?? string.Empty;
            }

            // Product class remote register data
            Project_exRegister readProjectRemoteRegister = new Project_exRegister();

            // Get Tag section 
            if (IsTagEnable)
            {
                // The produced tag comes from ProducedTag when
                // EIPTableViewFactory.IsDisplayedWithDDFDevice is true. Otherwise it comes from
                // the user's SelectedProducedTag.
                if (EIPTableViewFactory.IsDisplayedWithDDFDevice)
                {
                    readProjectRemoteRegister.Tag = ProducedTag ?? string.Empty;
                }
                else
                {
                    readProjectRemoteRegister.Tag = SelectedProducedTag ?? string.Empty;
                }
            }
            else
            {
                readProjectRemoteRegister.Name = (readFoundRemoteRegis != null) ? readFoundRemoteRegis?.DeviceName ?? string.Empty : string.Empty;
                readProjectRemoteRegister.Address = readRemoteRegAddr ?? string.Empty;
            }

            // Write registers are built only in register mode; in tag mode Write.LocalRegister and
            // Write.RemoteRegister are never assigned here.
            if (!IsTagEnable)
            {
                // Product class local register data
                Project_exRegister writeProjectLocalRegister = new Project_exRegister();
                writeProjectLocalRegister.Name = (writeFoundLocalRegis != null) ? writeFoundLocalRegis?.DeviceName ?? string.Empty : string.Empty;
                writeProjectLocalRegister.Address = writeLocalRegAddr ?? string.Empty;

                // Product class remote register data
                Project_exRegister writeProjectRemoteRegister = new Project_exRegister();
                writeProjectRemoteRegister.Name = (writeFoundRemoteRegis != null) ? writeFoundRemoteRegis?.DeviceName ?? string.Empty : string.Empty;
                writeProjectRemoteRegister.Address = writeRemoteRegAddr ?? string.Empty;

                write.LocalRegister = writeProjectLocalRegister;
                write.RemoteRegister = writeProjectRemoteRegister;
            }
            #endregion Get product class SubRegister list value

            #region Set every value of product class
            // The parts are built separately and attached only at the end. The read registers are
            // hooked onto read here, just before read is stored in subItem1.
            subItem1.IO_ParameterSetting = ioParameterSetting;
            subItem1.ConnectionPathParameter = connectionPathParameter;
            subItem1.Configure = configuration;
            read.LocalRegister = readProjectLocalRegister;
            read.RemoteRegister = readProjectRemoteRegister;
            subItem1.Read = read;
            subItem1.Write = write;
            #endregion Set every value of product class
        }


        /// <summary>
        /// Writes the VFD form of the entry into subItem1. There is no tag-mode branch and no
        /// Configure element. Local read and write registers come from the register tables, while
        /// each remote register's content is written by the Parameter objects themselves.
        /// </summary>
        private void AppendXmlForVFD(XElement subItem1)
        {
            #region Append XML for Slave attribute

            // The product class is written as its integer value in four uppercase hex digits; for
            // example, a value of 26 becomes "001A".
            subItem1.Add(new XAttribute(DataExchangeTableOpenXMLTag.SlaveProductClass, ((int)SlaveProductClass).ToString("X4")));
            subItem1.Add(new XAttribute(DataExchangeTableOpenXMLTag.Connection, SelectedConnectionMode.CurConnectionMode));

            #region Slave IO_ParameterSetting
            XElement ioParameterSetting = new XElement(DataExchangeTableOpenXMLTag.IO_ParameterSetting);
            ioParameterSetting.Add(new XAttribute(DataExchangeTableOpenXMLTag.PRI, SelectedRPI));
            // Unlike the project-object methods, the list's Value is passed uncast, so XAttribute
            // converts the raw value to text.
            ioParameterSetting.Add(new XAttribute(DataExchangeTableOpenXMLTag.Multicast, MulticastList[SelectedMulticastIndex].Value));
            ioParameterSetting.Add(new XAttribute(DataExchangeTableOpenXMLTag.TimeOut, SelectedTimeOut));
            ioParameterSetting.Add(new XAttribute(DataExchangeTableOpenXMLTag.TriggerMode, TriggerModeList[SelectedTriggerModeIndex].Value));
            ioParameterSetting.Add(new XAttribute(DataExchangeTableOpenXMLTag.ElectronicKeying, ElectronicKeyingList[SelectedElectronicKeyingIndex].Value));
            #endregion Slave IO_ParameterSetting

            #region Slave Connection Path Parameter section
            XElement connectionPathParameter = new XElement(DataExchangeTableOpenXMLTag.ConnectionPathParameter);
            connectionPathParameter.Add(new XAttribute(DataExchangeTableOpenXMLTag.InputInstance, InputInstance));
            connectionPathParameter.Add(new XAttribute(DataExchangeTableOpenXMLTag.OutputInstance, OutputInstance));
            connectionPathParameter.Add(new XAttribute(DataExchangeTableOpenXMLTag.ConfigureInstance, ConfigureInstance));
            #endregion Connection Path Parameter section

            #region Slave Read section
            XElement read = new XElement(DataExchangeTableOpenXMLTag.Read);
            read.Add(new XAttribute(DataExchangeTableOpenXMLTag.Length, ReadLength));
            // XAttribute turns Type.Endcode into text itself, so no ToString call is needed here.
            read.Add(new XAttribute(DataExchangeTableOpenXMLTag.Type, Type.Endcode));

            #region Slave read LocalRegister
            XElement readLocalReg = new XElement(DataExchangeTableOpenXMLTag.LocalRegister);
            Type readDataType = GetSelectedReadDataType();
            RegisterUnit readFoundRegister = null;
            string readRegisterAddr;

            // Get read local register name and address
            ParsingPLCRegisterNameAndAddress(ReadLocalReg,
                readDataType,
                RegisterTables.ReadLocalRegTableList,
                out readFoundRegister,
                out readRegisterAddr);

            // XAttribute rejects a null value, which is why both the name and the address fall
            // back to an empty string when no register matched or it has no DeviceName.
            readLocalReg.Add(new XAttribute(DataExchangeTableOpenXMLTag.Name, (readFoundRegister != null) ? readFoundRegister.DeviceName ?? string.Empty : string.Empty));
            readLocalReg.Add(new XAttribute(DataExchangeTableOpenXMLTag.Address, readRegisterAddr ?? string.Empty));
            #endregion Slave read LocalRegister

            #region Slave read RemoteRegister
            XElement readRemoteReg = new XElement(DataExchangeTableOpenXMLTag.RemoteRegister);

            // Each Parameter appends its own XML into the RemoteRegister element in list order; an
            // empty ReadParaDataList leaves an empty RemoteRegister element.
            foreach (Parameter readParaData in ReadParaDataList)
            {
                readParaData.AppendXml(readRemoteReg);
            }
            #endregion Slave read RemoteRegister
            #endregion Slave Read section

            #region Slave Write section
            XElement write = new XElement(DataExchangeTableOpenXMLTag.Write);
            write.Add(new XAttribute(DataExchangeTableOpenXMLTag.Length, WriteLength));
            write.Add(new XAttribute(DataExchangeTableOpenXMLTag.Type, Type.Endcode));

            #region Slave write LocalRegister
            XElement writeLocalReg = new XElement(DataExchangeTableOpenXMLTag.LocalRegister);
            // The write local register is resolved the same way as the read one, but with the
            // write data type and the write-side table.
            Type writeDataType = GetSelectedWriteDataType();
            RegisterUnit writeFoundRegister = null;
            string writeRegisterAddr;

            // Get write local register name and address
            ParsingPLCRegisterNameAndAddress(WriteLocalReg,
                writeDataType,
                RegisterTables.WriteLocalRegTableList,
                out writeFoundRegister,
                out writeRegisterAddr);

            writeLocalReg.Add(new XAttribute(DataExchangeTableOpenXMLTag.Name, (writeFoundRegister != null) ? writeFoundRegister.DeviceName ?? string.Empty : string.Empty));
            writeLocalReg.Add(new XAttribute(DataExchangeTableOpenXMLTag.Address, writeRegisterAddr ?? string.Empty));
            #endregion Slave write LocalRegister

            #region Slave write RemoteRegister
            XElement writeRemoteReg = new XElement(DataExchangeTableOpenXMLTag.RemoteRegister);

            // The write side is built the same way as the read side: remote content comes from
            // WriteParaDataList, in list order.
            foreach (Parameter writeParaData in WriteParaDataList)
            {
                writeParaData.AppendXml(writeRemoteReg);
            }
            #endregion Slave write RemoteRegister
            #endregion Slave Write section

            #region Append XML for Slave elment
            // Children are attached in a fixed order: IO_ParameterSetting,
            // ConnectionPathParameter, Read, then Write, with LocalRegister before RemoteRegister
            // inside Read and Write. Changing this order changes the XML layout.
            subItem1.Add(ioParameterSetting);
            subItem1.Add(connectionPathParameter);
            read.Add(readLocalReg);
            read.Add(readRemoteReg);
            subItem1.Add(read);
            write.Add(writeLocalReg);
            write.Add(writeRemoteReg);
            subItem1.Add(write);
            #endregion Append XML for Slave elment
            #endregion Append XML for Slave attribute
        }

        /// <summary>
        /// Fills subItem1 for a VFD with the same IO settings and connection path as
        /// GetPlcStructure. It sets no Configure and has no tag-mode branch, so Write always gets a
        /// length, type and both registers. Remote registers hold one item per Parameter rather
        /// than a name and address.
        /// </summary>
        private void GetVfdStructure(Project_exSlaveProductClass subItem1)
        {
            //Get value of product class type
            subItem1.ProductClass = SlaveProductClass;

            //Get value of connection mode
            subItem1.Connection = SelectedConnectionMode.CurConnectionMode;

            #region Get product class IO_ParameterSetting value
            Project_exIO_ParameterSetting ioParameterSetting = new Project_exIO_ParameterSetting();
            ioParameterSetting.PRI = SelectedRPI;
            ioParameterSetting.Multicast = (PelreLin.DranoVel.ProjectFile.Latest.Multicast)MulticastList[SelectedMulticastIndex].Value;
            ioParameterSetting.TimeOut = SelectedTimeOut;
            ioParameterSetting.TriggerMode = (PelreLin.DranoVel.ProjectFile.Latest.TriggerMode)TriggerModeList[SelectedTriggerModeIndex].Value;
            ioParameterSetting.ElectronicKeying = (PelreLin.DranoVel.ProjectFile.Latest.ElectronicKeying)ElectronicKeyingList[SelectedElectronicKeyingIndex].Value;
            #endregion Get product class IO_ParameterSetting value

            #region Get product class ConnectionPathParameter value
            Project_exConnectionPathParameter connectionPathParameter = new Project_exConnectionPathParameter();
            connectionPathParameter.InputInstance = InputInstance;
            connectionPathParameter.OutputInstance = OutputInstance;
            connectionPathParameter.ConfigureInstance = ConfigureInstance;
            #endregion Get product class ConnectionPathParameter value

            #region Get product class Read value
            Project_exReadWrite read = new Project_exReadWrite();
            read.Length = ReadLength;
            read.Type = Type.Endcode.ToString();
            #endregion Get product class Read value

            #region Get product class Write value
            Project_exReadWrite write = new Project_exReadWrite();
            write.Length = WriteLength;
            write.Type = Type.Endcode.ToString();
            #endregion Get product class Write value

            #region Get product class SubRegister list value

            Type readDataType = GetSelectedReadDataType();
            Type writeDataType = GetSelectedWriteDataType();

            // Only the local registers are looked up in the register tables; the remote side is
            // built from the Parameter lists further down.
            RegisterUnit readfoundLocalRegis = null;
            RegisterUnit writeFoundLocalRegis = null;
            string readLocalRegAddr;
            string writeLocalRegAddr;

            // Get read local register name and address
            ParsingPLCRegisterNameAndAddress(ReadLocalReg,
                readDataType,
                RegisterTables.ReadLocalRegTableList,
                out readfoundLocalRegis,
                out readLocalRegAddr);

            // Get write local register name and address
            ParsingPLCRegisterNameAndAddress(WriteLocalReg,
                writeDataType,
                RegisterTables.WriteLocalRegTableList,
                out writeFoundLocalRegis,
                out writeLocalRegAddr);

            // Product class local register data
            Project_exRegister readProjectLocalRegister = new Project_exRegister();
            readProjectLocalRegister.Name = (readfoundLocalRegis != null) ? readfoundLocalRegis?.DeviceName ?? string.Empty : string.Empty;
            readProjectLocalRegister.Address = readLocalRegAddr ?? string.Empty;


            // Product class remote register data
            Project_exRegister readProjectRemoteRegister = new Project_exRegister();

            // Get data for remote register
            foreach (Parameter readParaData in ReadParaDataList)
            {
                // Each Parameter's structure is stored as a Project_exConfigItem in the remote
                // register's ItemList, in list order; a result of another type is added as null
                // through "as".
                readProjectRemoteRegister.ItemList.Add(readParaData.GetProjectstructure() as Project_exConfigItem);
            }


            // Product class local register data
            Project_exRegister writeProjectLocalRegister = new Project_exRegister();
            writeProjectLocalRegister.Name = (writeFoundLocalRegis != null) ? writeFoundLocalRegis?.DeviceName ?? string.Empty : string.Empty;
            writeProjectLocalRegister.Address = writeLocalRegAddr ?? string.Empty;

            // Product class remote register data
            Project_exRegister writeProjectRemoteRegister = new Project_exRegister();

            // Get data for remote register
            foreach (Parameter writeParaData in WriteParaDataList)
            {
                // The write remote register is filled the same way from WriteParaDataList.
                writeProjectRemoteRegister.ItemList.Add(writeParaData.GetProjectstructure() as Project_exConfigItem);
            }

            #endregion Get product class SubRegister list value

            #region Set every value of product class
            subItem1.IO_ParameterSetting = ioParameterSetting;
            subItem1.ConnectionPathParameter = connectionPathParameter;
            read.LocalRegister = readProjectLocalRegister;
            read.RemoteRegister = readProjectRemoteRegister;
            subItem1.Read = read;

            write.LocalRegister = writeProjectLocalRegister;
            write.RemoteRegister = writeProjectRemoteRegister;
            subItem1.Write = write;
            #endregion Set every value of product class
        }

        /// <summary>
        /// Writes the general or third-party form of the entry into subItem1. Several attributes
        /// depend on IsTagEnable, on whether an option list is null, and on DisplayMode. Unlike
        /// AppendXmlForVFD, this method adds a Configure element, and in tag mode its Write element
        /// stays empty.
        /// </summary>
        private void AppendXmlForGeneralorThirdPartyDevice(XElement subItem1)
        {
            #region Append XML for Slave attribute

            subItem1.Add(new XAttribute(DataExchangeTableOpenXMLTag.SlaveProductClass, ((int)SlaveProductClass).ToString("X4")));
            subItem1.Add(new XAttribute(DataExchangeTableOpenXMLTag.Connection, SelectedConnectionMode.CurConnectionMode));

            #region Slave IO_ParameterSetting
            XElement ioParameterSetting = new XElement(DataExchangeTableOpenXMLTag.IO_ParameterSetting);
            ioParameterSetting.Add(new XAttribute(DataExchangeTableOpenXMLTag.PRI, SelectedRPI));
            ioParameterSetting.Add(new XAttribute(DataExchangeTableOpenXMLTag.Multicast, MulticastList[SelectedMulticastIndex].Value));
            ioParameterSetting.Add(new XAttribute(DataExchangeTableOpenXMLTag.TimeOut, SelectedTimeOut));
            ioParameterSetting.Add(new XAttribute(DataExchangeTableOpenXMLTag.TriggerMode, TriggerModeList[SelectedTriggerModeIndex].Value));
            ioParameterSetting.Add(new XAttribute(DataExchangeTableOpenXMLTag.ElectronicKeying, ElectronicKeyingList[SelectedElectronicKeyingIndex].Value));
            // TransportType is written only in register mode and only when TransportTypeList
            // exists; SelectedTransportTypeIndex must then be a valid index.
            if (!IsTagEnable && TransportTypeList != null)
            {
                ioParameterSetting.Add(new XAttribute(DataExchangeTableOpenXMLTag.TransportType, TransportTypeList[SelectedTransportTypeIndex].Value));
            }
            #endregion Slave IO_ParameterSetting

            #region Slave Connection Path Parameter section
            XElement connectionPathParameter = new XElement(DataExchangeTableOpenXMLTag.ConnectionPathParameter);
            // The three instance numbers are written only in register mode, so a tag-mode
            // ConnectionPathParameter may carry no attributes at all.
            if (!IsTagEnable)
            {
                connectionPathParameter.Add(new XAttribute(DataExchangeTableOpenXMLTag.InputInstance, InputInstance));
                connectionPathParameter.Add(new XAttribute(DataExchangeTableOpenXMLTag.OutputInstance, OutputInstance));
                connectionPathParameter.Add(new XAttribute(DataExchangeTableOpenXMLTag.ConfigureInstance, ConfigureInstance));
            }
            // The port segment, port number and link address depend only on DisplayMode, not on
            // tag mode. They are written only in GENERAL_MODE.
            if (DisplayMode == DisplayModeEnum.GENERAL_MODE)
            {
                connectionPathParameter.Add(new XAttribute(DataExchangeTableOpenXMLTag.PortSegementEnable, PortSegementEnableList[SelectedPortSegementEnableIndex].Value));
                connectionPathParameter.Add(new XAttribute(DataExchangeTableOpenXMLTag.PortNumber, PortNumber));
                connectionPathParameter.Add(new XAttribute(DataExchangeTableOpenXMLTag.LinkAddress, LinkAddress));
            }
            #endregion Slave Connection Path Parameter section

            #region Slave Configure section
            // The Configure element is always appended to subItem1. In tag mode it has no size
            // attribute and no items.
            XElement configure = new XElement(DataExchangeTableOpenXMLTag.Configure);
            if (!IsTagEnable)
            {
                configure.Add(new XAttribute(DataExchangeTableOpenXMLTag.ConfigureSize, ConfigureSize));

                // Each Configure entry writes its own XML into the element, in ConfigDataList
                // order.
                foreach (Configure item in ConfigDataList)
                {
                    item.AppendXml(configure);
                }
            }
            #endregion Slave Configure section

            #region Slave Read section
            XElement read = new XElement(DataExchangeTableOpenXMLTag.Read);
            read.Add(new XAttribute(DataExchangeTableOpenXMLTag.Length, ReadLength));
            read.Add(new XAttribute(DataExchangeTableOpenXMLTag.Type, Type.Endcode));
            // TransferFormat follows the same rule as TransportType: register mode only, and only
            // when the input format list is not null.
            if (!IsTagEnable && InputTransferFormatList != null)
            {
                read.Add(new XAttribute(DataExchangeTableOpenXMLTag.TransferFormat, InputTransferFormatList[SelectedInputTransferFormatIndex].Value));
            }

            #region Slave read LocalRegister
            XElement readLocalReg = new XElement(DataExchangeTableOpenXMLTag.LocalRegister);
            Type readDataType = GetSelectedReadDataType();
            // The write data type and write register are resolved here, ahead of the write
            // section, because the write LocalRegister element below uses them.
            Type writeDataType = GetSelectedWriteDataType();
            RegisterUnit readFoundRegister = null;
            RegisterUnit writeFoundRegister = null;
            string readRegisterAddr;
            string writeRegisterAddr;

            // Get read local register name and address
            ParsingPLCRegisterNameAndAddress(ReadLocalReg,
                readDataType,
                RegisterTables.ReadLocalRegTableList,
                out readFoundRegister,
                out readRegisterAddr);

            // Get write local register name and address
            ParsingPLCRegisterNameAndAddress(WriteLocalReg,
                writeDataType,
                RegisterTables.WriteLocalRegTableList,
                out writeFoundRegister,
                out writeRegisterAddr);

            // Get the register information of tag section 
            if (IsTagEnable)
            {
                // Tag mode: the local read register carries only the consumed tag. Register mode:
                // it carries Name and Address, each falling back to an empty string because
                // XAttribute rejects null values.
                readLocalReg.Add(new XAttribute(DataExchangeTableOpenXMLTag.Tag, SelectedConsumedTag ?? string.Empty));
            }
            else
            {
                readLocalReg.Add(new XAttribute(DataExchangeTableOpenXMLTag.Name, (readFoundRegister != null) ? readFoundRegister.DeviceName ?? string.Empty : string.Empty));
                readLocalReg.Add(new XAttribute(DataExchangeTableOpenXMLTag.Address, readRegisterAddr ?? string.Empty));
            }
            #endregion Slave read LocalRegister

            #region Slave read RemoteRegister
            XElement readRemoteReg = new XElement(DataExchangeTableOpenXMLTag.RemoteRegister);
            // Get the register information of tag section 
            if (IsTagEnable)
            {
                // Unlike GetPlcStructure, this always uses ProducedTag, whatever the display
                // setting. In register mode the remote read element is left without attributes or
                // children.
                readRemoteReg.Add(new XAttribute(DataExchangeTableOpenXMLTag.Tag, ProducedTag ?? string.Empty));
            }
            #endregion Slave read RemoteRegister
            #endregion Slave Read section

            #region Slave Write section
            XElement write = new XElement(DataExchangeTableOpenXMLTag.Write);

            // In tag mode Write is still appended to subItem1, but it has no attributes and no
            // children.
            if (!IsTagEnable)
            {
                write.Add(new XAttribute(DataExchangeTableOpenXMLTag.Length, WriteLength));
                write.Add(new XAttribute(DataExchangeTableOpenXMLTag.Type, Type.Endcode));

                if (OutputTransferFormatList != null)
                {
                    write.Add(new XAttribute(DataExchangeTableOpenXMLTag.TransferFormat, OutputTransferFormatList[SelectedOutputTransferFormatIndex].Value));
                }

                #region Slave write LocalRegister
                XElement writeLocalReg = new XElement(DataExchangeTableOpenXMLTag.LocalRegister);
                writeLocalReg.Add(new XAttribute(DataExchangeTableOpenXMLTag.Name, (writeFoundRegister != null) ? writeFoundRegister.DeviceName ?? string.Empty : string.Empty));
                writeLocalReg.Add(new XAttribute(DataExchangeTableOpenXMLTag.Address, writeRegisterAddr ?? string.Empty));
                #endregion Slave write LocalRegister

                #region Slave write RemoteRegister
                // The write RemoteRegister is always an empty element here. It is attached after
                // LocalRegister so the child order matches the read side.
                XElement writeRemoteReg = new XElement(DataExchangeTableOpenXMLTag.RemoteRegister);
                write.Add(writeLocalReg);
                write.Add(writeRemoteReg);
                #endregion Slave write RemoteRegister
            }

            #endregion Slave Write section

            #region Append XML for Slave elment
            // The order is IO_ParameterSetting, ConnectionPathParameter, Configure, Read, Write.
            // The read registers are attached to Read just before Read is added.
            subItem1.Add(ioParameterSetting);
            subItem1.Add(connectionPathParameter);
            subItem1.Add(configure);
            read.Add(readLocalReg);
            read.Add(readRemoteReg);
            subItem1.Add(read);
            subItem1.Add(write);
            #endregion Append XML for Slave elment
            #endregion Append XML for Slave attribute
        }
        #endregion Get EIP Data
    }
}
