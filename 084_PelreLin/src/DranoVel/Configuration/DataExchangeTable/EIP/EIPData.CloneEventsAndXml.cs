/*
 * Copies an EIP data-exchange row, reacts when the row or its related objects change, and writes
 * the row out. Clone walks the writable instance properties by reflection and copies each one
 * according to its type. Strings and collections get new containers, known model types are cloned
 * through their own methods, and other references are shared with the source. The property-change
 * handlers for the row, its controller module and its virtual rack recompute lengths, Modbus
 * addresses and connection settings, then re-raise EIPDataChangedEvent or UpdateRegTableEvent.
 * AppendXml and GetProjectstructure write the same row into an XML element or into a project
 * object, and both pick a mode-specific writer from DisplayMode.
 */
using PelreLin.DIAStudio.Configuration.DataExchangeTable;
using System;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using System.Collections.Generic;
using System.ComponentModel;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Xpf.Grid;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public partial class EIPData : CommonData, ICommonData, System.ComponentModel.IEditableObject, ICloneable, INetworkFileInfo
    {
        /// <summary>
        /// Builds a copy through reflection. A new instance of the runtime type is created with its
        /// parameterless constructor, so a derived type gets a derived copy. Each writable instance
        /// property, public or not, is then read from this object and written to the copy according
        /// to its type. Properties without a setter keep whatever the constructor gave them.
        /// </summary>
        public object Clone()
        {
            object objLocal = this;
            object objResult = null;

            // The whole walk sits in one try with an empty catch. If any getter, setter or nested
            // clone throws, the loop stops there and the copy is returned with only the properties
            // handled so far. If CreateInstance itself throws, null is returned.
            try
            {
                System.Type targetType = objLocal.GetType();
                //建立新的object来承接BD data写入值
                objResult = Activator.CreateInstance(targetType);
                //取得BD的各种属性，公有/私有/实体
                foreach (PropertyInfo propertyInfo in targetType.GetProperties(BindingFlags.Instance |
                    BindingFlags.Public | BindingFlags.NonPublic))
                {
                    //判断是否为可写属性                        
                    if (propertyInfo.CanWrite)
                    {
                        // Value types, enums and strings are copied directly. Every other type
                        // goes through the chain of exact-type checks below. A property whose type
                        // matches none of them reaches the final branch, where the copy shares the
                        // same reference as the source.
                        if (propertyInfo.PropertyType.IsValueType || propertyInfo.PropertyType.IsEnum || propertyInfo.PropertyType.Equals(typeof(System.String)))
                        {
                            //判断是否为字符串类型
                            if (propertyInfo.PropertyType.Equals(typeof(System.String)))
                            {
                                String str = propertyInfo.GetValue(objLocal, null) as String;
                                // A null string is not written, so the copy keeps its constructor
                                // default for that property rather than null.
                                if (str != null)
                                {
                                    String value = string.Copy(str);
                                    propertyInfo.SetValue(objResult, value, null);
                                }
                            }
                            else
                            {
                                //整数,实数,枚举
                                propertyInfo.SetValue(objResult, propertyInfo.GetValue(objLocal, null), null);
                            }
                        }
                        else
                        {
                            object propValue = propertyInfo.GetValue(objLocal, null);
                            // Null references are written as null before any type check, so the
                            // branches below read a value already known to be non-null.
                            if (propValue == null)
                            {
                                propertyInfo.SetValue(objResult, null, null);
                                continue;
                            }

                            else if (propertyInfo.PropertyType.Equals(typeof(System.Collections.ObjectModel.ObservableCollection<System.String>)))
                            {
                                // Builds a new collection with the same strings in the same order,
                                // so adding to or removing from one collection does not affect the
                                // other.
                                ObservableCollection<System.String> oc = propertyInfo.GetValue(objLocal, null) as ObservableCollection<System.String>;
                                ObservableCollection<System.String> data = new ObservableCollection<System.String>();
                                if (oc != null)
                                {
                                    foreach (System.String item in oc)
                                    {
                                        String itemTemp = String.Copy(item);
                                        data.Add(itemTemp);
                                    }
                                }

                                propertyInfo.SetValue(objResult, data, null);

                            }
                            else if (propertyInfo.PropertyType.Equals(typeof(System.Collections.Generic.Dictionary<System.String, PropertyData>)))
                            {
                                // The copy gets a new dictionary holding the source's entries.
                                // The PropertyData values themselves are shared with the source.
                                Dictionary<System.String, PropertyData> oc = propertyInfo.GetValue(objLocal, null) as Dictionary<System.String, PropertyData>;
                                Dictionary<System.String, PropertyData> data = new Dictionary<System.String, PropertyData>(oc);

                                propertyInfo.SetValue(objResult, data, null);
                            }
                            else if (propertyInfo.PropertyType.Equals(typeof(System.Collections.Generic.Dictionary<System.String, String>)))
                            {
                                // Rebuilds the dictionary entry by entry, copying each key and
                                // value string. Keys stay unique because they come from a
                                // dictionary.
                                Dictionary<System.String, String> oc = propertyInfo.GetValue(objLocal, null) as Dictionary<System.String, String>;
                                Dictionary<System.String, String> data = new Dictionary<System.String, String>();
                                foreach (var item in oc)
                                {
                                    System.String keyTemp = String.Copy(item.Key);
                                    System.String dataTemp = String.Copy(item.Value);
                                    data.Add(keyTemp, dataTemp);
                                }
                                propertyInfo.SetValue(objResult, data, null);
                            }
                            else if (propertyInfo.PropertyType.Equals(typeof(System.Collections.Generic.Dictionary<System.String, int>)))
                            {
                                // Keys are copied as strings and the int values by value, so the
                                // new dictionary is independent of the source.
                                Dictionary<System.String, int> oc = propertyInfo.GetValue(objLocal, null) as Dictionary<System.String, int>;
                                Dictionary<System.String, int> data = new Dictionary<System.String, int>();
                                foreach (var item in oc)
                                {
                                    System.String keyTemp = String.Copy(item.Key);
                                    Int32 dataTemp = item.Value;
                                    data.Add(keyTemp, dataTemp);
                                }
                                propertyInfo.SetValue(objResult, data, null);
                            }
                            else if (propertyInfo.PropertyType.Equals(typeof(System.Collections.ObjectModel.ObservableCollection<System.Int32>)))
                            {

                                // Integer collections are rebuilt element by element in source
                                // order. The elements are values, so the new list shares nothing
                                // with the source.
                                ObservableCollection<System.Int32> oc = propertyInfo.GetValue(objLocal, null) as ObservableCollection<System.Int32>;
                                ObservableCollection<System.Int32> data = new ObservableCollection<System.Int32>();
                                foreach (System.Int32 item in oc)
                                {
                                    System.Int32 dataTemp = item;
                                    data.Add(dataTemp);
                                }
                                propertyInfo.SetValue(objResult, data, null);
                            }
                            else if (propertyInfo.PropertyType.Equals(typeof(System.Collections.ObjectModel.ObservableCollection<System.UInt32>)))
                            {

                                // Same rebuild for unsigned integers.
                                ObservableCollection<System.UInt32> oc = propertyInfo.GetValue(objLocal, null) as ObservableCollection<System.UInt32>;
                                ObservableCollection<System.UInt32> data = new ObservableCollection<System.UInt32>();
                                foreach (System.UInt32 item in oc)
                                {
                                    System.UInt32 dataTemp = item;
                                    data.Add(dataTemp);
                                }
                                propertyInfo.SetValue(objResult, data, null);
                            }

                            else if (propertyInfo.PropertyType.Equals(typeof(RegisterTables)))
                            {
                                // RegisterTables supplies its own Clone, and the object it returns
                                // is stored in the copy as is.
                                RegisterTables rt = propertyInfo.GetValue(objLocal, null) as RegisterTables;
                                object copy = rt.Clone();
                                propertyInfo.SetValue(objResult, copy, null);
                            }
                            else if (propertyInfo.PropertyType.Equals(typeof(ObservableCollection<DeviceNameItem>)))
                            {
                                // Each DeviceNameItem is deep-cloned into a new collection,
                                // keeping the source order.
                                ObservableCollection<DeviceNameItem> dl = propertyInfo.GetValue(objLocal, null) as ObservableCollection<DeviceNameItem>;
                                ObservableCollection<DeviceNameItem> data = new ObservableCollection<DeviceNameItem>();
                                foreach (var item in dl)
                                {
                                    data.Add(item.DeepClone());
                                }
                                propertyInfo.SetValue(objResult, data, null);
                            }
                            else if (propertyInfo.PropertyType.Equals(typeof(DeviceNameItem)))
                            {
                                DeviceNameItem dl = propertyInfo.GetValue(objLocal, null) as DeviceNameItem;
                                // A single DeviceNameItem is deep-cloned the same way.
                                DeviceNameItem data = dl.DeepClone();
                                propertyInfo.SetValue(objResult, data, null);
                            }
                            else if (propertyInfo.PropertyType.Equals(typeof(EIPTableViewFactory)))
                            {
                                EIPTableViewFactory factory = propertyInfo.GetValue(objLocal, null) as EIPTableViewFactory;
                                // The view factory is cloned through its own Clone, so the copy
                                // does not hold the source's factory.
                                object copy = factory.Clone();
                                propertyInfo.SetValue(objResult, copy, null);
                            }
                            else if (propertyInfo.PropertyType.Equals(typeof(ObservableCollection<Parameter>)))
                            {
                                ObservableCollection<Parameter> parameterlist = propertyInfo.GetValue(objLocal, null) as ObservableCollection<Parameter>;
                                ObservableCollection<Parameter> data = new ObservableCollection<Parameter>();
                                // Parameters are deep-cloned one by one into a new collection, in
                                // source order.
                                foreach (var item in parameterlist)
                                {
                                    Parameter tempPa = item.DeepClone();
                                    data.Add(tempPa);
                                }
                                propertyInfo.SetValue(objResult, data, null);
                            }
                            else if (propertyInfo.PropertyType.Equals(typeof(Parameter)))
                            {
                                Parameter parameter = propertyInfo.GetValue(objLocal, null) as Parameter;
                                // A single Parameter is deep-cloned.
                                Parameter data = parameter.DeepClone();
                                propertyInfo.SetValue(objResult, data, null);
                            }
                            else if (propertyInfo.PropertyType.Equals(typeof(ObservableCollection<Configure>)))
                            {
                                var configures = propertyInfo.GetValue(objLocal, null) as ObservableCollection<Configure>;
                                var data = new ObservableCollection<Configure>();
                                // Configure items are deep-cloned one by one into a new
                                // collection, in source order.
                                foreach (var item in configures)
                                {
                                    var tempPa = item.DeepClone();
                                    data.Add(tempPa);
                                }
                                propertyInfo.SetValue(objResult, data, null);
                            }
                            else if (propertyInfo.PropertyType.Equals(typeof(ValueRange)))
                            {
                                ValueRange vr = propertyInfo.GetValue(objLocal, null) as ValueRange;
                                // ValueRange is copied through its own Clone.
                                object value = vr.Clone();
                                propertyInfo.SetValue(objResult, value, null);
                            }
                            else if (propertyInfo.PropertyType.Equals(typeof(GeneralDevice)))
                            {
                                GeneralDevice gd = propertyInfo.GetValue(objLocal, null) as GeneralDevice;
                                if (gd is GeneralDevice)
                                {
                                    // The copy gets a new GeneralDevice built with its
                                    // parameterless constructor. Nothing is read from the source's
                                    // instance beyond the fact that it is non-null.
                                    GeneralDevice data = new GeneralDevice();
                                    propertyInfo.SetValue(objResult, data, null);
                                }
                            }
                            else if (propertyInfo.PropertyType.Equals(typeof(ObservableCollection<ConnectionMode>)))
                            {
                                ObservableCollection<ConnectionMode> ocs = propertyInfo.GetValue(objLocal, null) as ObservableCollection<ConnectionMode>;
                                ObservableCollection<ConnectionMode> data = new ObservableCollection<ConnectionMode>();
                                // Connection modes are deep-cloned one by one into a new
                                // collection, in source order.
                                foreach (var item in ocs)
                                {
                                    ConnectionMode cv = item.DeepClone();
                                    data.Add(cv);
                                }

                                propertyInfo.SetValue(objResult, data, null);
                            }
                            else if (propertyInfo.PropertyType.Equals(typeof(ConnectionMode)))
                            {
                                ConnectionMode cm = propertyInfo.GetValue(objLocal, null) as ConnectionMode;
                                if (cm is ConnectionMode)
                                {
                                    // A single ConnectionMode is deep-cloned.
                                    ConnectionMode data = cm.DeepClone();
                                    propertyInfo.SetValue(objResult, data, null);
                                }
                            }
                            else if (propertyInfo.PropertyType.IsGenericType && typeof(ObservableCollection<>).IsAssignableFrom(propertyInfo.PropertyType.GetGenericTypeDefinition()))
                            {

                                // Reached for any other ObservableCollection<T>. Only element
                                // types whose name matches EnumToMultiLanguage<> are rebuilt. For
                                // any other T nothing is written, so the copy keeps the collection
                                // its constructor created.
                                var propValuex = propertyInfo.GetValue(objLocal, null);
                                if (propValuex != null)
                                {
                                    System.Type genericType = propValuex.GetType().GetGenericArguments().FirstOrDefault();
                                    int length = (propValuex as System.Collections.IList).Count;
                                    // The match is on the type name alone, which for a generic
                                    // type includes the arity suffix, as in EnumToMultiLanguage`1.
                                    // Any generic type with that same name therefore matches.
                                    if (genericType.Name == typeof(EnumToMultiLanguage<>).Name)
                                    {
                                        Array arr = Array.CreateInstance(genericType, length);
                                        for (int i = 0; i < length; i++)
                                        {
                                            // Each element is rebuilt from its public property
                                            // named Value, matched ignoring case. The value is
                                            // read from the source element and passed to the
                                            // element type's constructor, so that type needs a
                                            // constructor taking this one argument.
                                            var value = genericType?.GetProperties()?.FirstOrDefault(x => x.Name.Equals("Value", StringComparison.InvariantCultureIgnoreCase)).GetValue((propValuex as System.Collections.IList)[i], null);
                                            var newobj = Activator.CreateInstance(genericType, value);
                                            arr.SetValue(newobj, i);
                                        }

                                        // The filled array goes to the IEnumerable constructor of
                                        // ObservableCollection<T>, which copies the elements in
                                        // array order.
                                        var obc = Activator.CreateInstance((typeof(ObservableCollection<>)).MakeGenericType(genericType), arr);

                                        propertyInfo.SetValue(objResult, obc, null);
                                    }
                                }

                            }
                            else
                            {
                                //other notsupport type
                                propertyInfo.SetValue(objResult, propValue, null);
                            }
                        }
                    }
                }
            }
            catch { }
            // The copy is returned as object, and callers cast it back to the runtime type.
            return objResult;
        }

        /// <summary>
        /// 刷新rpi到全局层面
        /// </summary>
        /// <param name="newRpi"></param>
        public void OnRpiSetToAllEvent(UInt32 newRpi)
        {
            // Raises RpiSetToAllEvent with the new RPI. The null-conditional call does nothing
            // when there are no subscribers.
            RpiSetToAllEvent?.Invoke(newRpi);
        }

        /// <summary>
        /// 刷新Timeout到全局层面
        /// </summary>
        /// <param name="newTimeout"></param>
        public void OnTimeoutSetToAllEvent(String newTimeout)
        {
            // Raises TimeoutSetToAllEvent the same way, passing the timeout as a string.
            TimeoutSetToAllEvent?.Invoke(newTimeout);
        }

        /// <summary>
        /// 监听当前类属性Act，设置相关属性值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EIPData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Dispatches on the changed property's name. Names not listed skip straight to the
            // forwarding at the end.
            switch (e.PropertyName)
            {
                case nameof(this.IsTagEnable):
                    // Turning tag mode on or off re-applies the tag settings through SetTag.
                    SetTag();
                    break;
                case nameof(this.SelectedConsumedTag):
                    // The read length changes only in tag mode and only for a tag present in
                    // ConsumedTagByteLengthList. For example, a tag mapped to 8 sets ReadLength to
                    // 8. Otherwise ReadLength is left unchanged.
                    if (IsTagEnable &&
                        this.SelectedConsumedTag != null && ConsumedTagByteLengthList.ContainsKey(this.SelectedConsumedTag))
                    {
                        this.ReadLength = (UInt32)ConsumedTagByteLengthList[this.SelectedConsumedTag];
                    }
                    break;
                case nameof(this.SelectedConnectionMode):
                    {
                        // A new connection mode reconfigures the row in a fixed order. First come
                        // the display mode and the tag-connection flag, then the I/O and
                        // connection-path parameters and the slave's Modbus address. Next come the
                        // read and write parameter data and the default register configs, then
                        // both lengths are reset to 0 and the connection configure is cleared.
                        // UpdateRegTableEvent is raised last, so listeners see the finished state.
                        SetDisplayMode();
                        CheckedAndSetIsTagConnection();
                        SetIOParameter();
                        SetConnectionPathParameter();
                        SetSlaveDeviceModbusAddress(DeviceDescription);

                        SetParameterData(RWAttribute.Read);
                        SetParameterData(RWAttribute.Write);
                        SetReadRegDefaultConfig();
                        SetWriteRegDefaultConfig();
                        SetReadWriteLength(RWAttribute.Read, 0);
                        SetReadWriteLength(RWAttribute.Write, 0);
                        SetConnectionConfigure(null);
                        UpdateRegTableEvent?.Invoke(this);
                        break;
                    }
                case nameof(this.ConfigureSize):
                    if (GeneralDevice != null)
                    {
                        // SetConfigureSize returns the list to use, and it replaces ConfigDataList
                        // before the total byte count is recomputed. With no GeneralDevice the
                        // size change is ignored.
                        this.ConfigDataList = GeneralDevice.SetConfigureSize(ConfigureSize, ConfigDataList);
                        UpdateConfigDataTotalBytes();
                    }
                    break;
                case nameof(this.ReadLength):
                    // A read or write length change is passed to LengthChanged with its direction.
                    this.LengthChanged(RWAttribute.Read);
                    break;
                case nameof(this.WriteLength):
                    this.LengthChanged(RWAttribute.Write);
                    break;
            }
            // Every change, handled or not, is forwarded to EIPDataChangedEvent after the local
            // updates above. Subscribers therefore see values already adjusted.
            EIPDataChangedEvent?.Invoke(this, e);
        }

        private void ControllerModule_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only controller-module senders are handled. The four register start and range
            // properties trigger a recheck of the master's Modbus address, and all other names are
            // ignored.
            if (sender is IControllerModuleBase)
            {
                switch (e.PropertyName)
                {
                    case "RegInputAddressStart":
                    case "RegOutputAddressStart":
                    case "RegInputAddressRange":
                    case "RegOutputAddressRange":
                        {
                            CheckAndSetMasterDeviceModbusAddress();
                            break;
                        }
                }
            }
        }

        public void VirtualRack_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Senders that are not racks, and property names other than the two below, are
            // ignored.
            IVirtualRack vr = sender as IVirtualRack;
            if (vr != null)
            {
                switch (e.PropertyName)
                {
                    case "RegisterInputLengthOfModuleList_NoRTU_InByte":
                        {
                            // The read length is first reset through SetReadWriteLength, then the
                            // rack's input byte count is added onto ReadLength. If the reset
                            // leaves 0 and the rack reports 12 bytes, ReadLength ends at 12.
                            this.SetReadWriteLength(RWAttribute.Read, 0);
                            this.ReadLength += (uint)(vr.RegisterInputLengthOfModuleList_NoRTU_InByte);
                            break;
                        }

                    case "RegisterOutputLengthOfModuleList_NoRTU_InByte":
                        {
                            // Same reset-then-add for the write side, using the rack's output byte
                            // count.
                            this.SetReadWriteLength(RWAttribute.Write, 0);
                            this.WriteLength += (uint)(vr.RegisterOutputLengthOfModuleList_NoRTU_InByte);
                            break;
                        }
                }
            }
        }

        #region Xml
        public void AppendXml(Object source)
        {
            // Writes one Item element per row, holding the row number, both enable flags, the IP
            // address, the selected slave's name and ID, and the EDS file name.
            XElement subItem = new XElement(DataExchangeTableOpenXMLTag.Item);
            subItem.Add(new XAttribute(DataExchangeTableOpenXMLTag.No, this.RowNumber));
            subItem.Add(new XAttribute(DataExchangeTableOpenXMLTag.Enable, this.IsDataExEnable));
            subItem.Add(new XAttribute(DataExchangeTableOpenXMLTag.IsTagEnable, this.IsTagEnable));
            subItem.Add(new XAttribute(DataExchangeTableOpenXMLTag.IPAddress, this.IPAddress));
            // SelectedSlaveDeviceName is dereferenced directly, so a slave must be selected before
            // writing.
            subItem.Add(new XAttribute(DataExchangeTableOpenXMLTag.SelectedDeviceName, this.SelectedSlaveDeviceName.DisplayName));
            subItem.Add(new XAttribute(DataExchangeTableOpenXMLTag.DeviceId, this.SelectedSlaveDeviceName.DeviceID));
            // Only the bare file name is stored, so a SlaveEdsName of folder/Drive.eds is written
            // as Drive.
            var slaveEdsNamexx = Path.GetFileNameWithoutExtension(this.SlaveEdsName);
            subItem.Add(new XAttribute(DataExchangeTableOpenXMLTag.SlaveEdsFileName, slaveEdsNamexx));
            XElement subItem1 = new XElement(DataExchangeTableOpenXMLTag.SlaveProductClass);

            // DisplayMode picks the writer that fills the SlaveProductClass element. For any other
            // mode the element is added empty.
            if (this.DisplayMode == DisplayModeEnum.REGISTER_MODE)
            {
                AppendXmlForPLC(subItem1);
            }
            else if (this.DisplayMode == DisplayModeEnum.PARAMETER_MODE)
            {
                AppendXmlForVFD(subItem1);
            }
            else if (this.DisplayMode == DisplayModeEnum.GENERAL_MODE || this.DisplayMode == DisplayModeEnum.THIRD_PARTY_MODE)
            {
                AppendXmlForGeneralorThirdPartyDevice(subItem1);
            }
            // The product-class element goes inside the item. The source is cast to XElement, and
            // the item is appended as its last child.
            subItem.Add(subItem1);
            (source as XElement).Add(subItem);
        }

        private void AppendXmlForPLC(XElement subItem1)
        {
            // The product class is written as its integer value in four uppercase hex digits, so
            // 10 becomes 000A.
            subItem1.Add(new XAttribute(DataExchangeTableOpenXMLTag.SlaveProductClass, ((int)SlaveProductClass).ToString("X4")));
            subItem1.Add(new XAttribute(DataExchangeTableOpenXMLTag.Connection, this.SelectedConnectionMode.CurConnectionMode));
            XElement subItem2 = new XElement(DataExchangeTableOpenXMLTag.IO_ParameterSetting);
            subItem2.Add(new XAttribute(DataExchangeTableOpenXMLTag.PRI, this.SelectedRPI));
            // The selected indexes pick entries from MulticastList, TriggerModeList and
            // ElectronicKeyingList, and each entry's Value is written. Each index must lie within
            // its list.
            subItem2.Add(new XAttribute(DataExchangeTableOpenXMLTag.Multicast, this.MulticastList[this.SelectedMulticastIndex].Value));
            subItem2.Add(new XAttribute(DataExchangeTableOpenXMLTag.TimeOut, this.SelectedTimeOut));
            subItem2.Add(new XAttribute(DataExchangeTableOpenXMLTag.TriggerMode, this.TriggerModeList[this.SelectedTriggerModeIndex].Value));
            subItem2.Add(new XAttribute(DataExchangeTableOpenXMLTag.ElectronicKeying, this.ElectronicKeyingList[this.SelectedElectronicKeyingIndex].Value));
            XElement subItem3 = new XElement(DataExchangeTableOpenXMLTag.ConnectionPathParameter);
            subItem3.Add(new XAttribute(DataExchangeTableOpenXMLTag.InputInstance, this.InputInstance));
            subItem3.Add(new XAttribute(DataExchangeTableOpenXMLTag.OutputInstance, this.OutputInstance));
            subItem3.Add(new XAttribute(DataExchangeTableOpenXMLTag.ConfigureInstance, this.ConfigureInstance));
            XElement subItem4 = new XElement(DataExchangeTableOpenXMLTag.Configure);
            // Each configure data item writes its own children into the Configure element.
            foreach (var item in this.ConfigDataList)
            {
                item.AppendXml(subItem4);
            }
            XElement subItem6 = new XElement(DataExchangeTableOpenXMLTag.Read);
            subItem6.Add(new XAttribute(DataExchangeTableOpenXMLTag.Length, this.ReadLength));
            // The read length is always tagged as decimal, and so is the write length when it is
            // written.
            subItem6.Add(new XAttribute(DataExchangeTableOpenXMLTag.Type, PelreLin.DranoVel.Product.DDF.Parser.Type.DEC));
            XElement subItem7 = new XElement(DataExchangeTableOpenXMLTag.Write);
            // In tag mode the Write element gets no length or type, and further down it gets no
            // register children either.
            if (!IsTagEnable)
            {
                subItem7.Add(new XAttribute(DataExchangeTableOpenXMLTag.Length, this.WriteLength));
                subItem7.Add(new XAttribute(DataExchangeTableOpenXMLTag.Type, PelreLin.DranoVel.Product.DDF.Parser.Type.DEC));
            }
            // The remote registers below are parsed with the data type of the same direction.
            // Read-remote uses the read type and write-remote uses the write type.
            PelreLin.DranoVel.Product.DDF.Parser.Type readLocalRegType = this.GetSelectedReadDataType();
            PelreLin.DranoVel.Product.DDF.Parser.Type writeLocalRegType = this.GetSelectedWriteDataType();


            RegisterUnit readLocalRegUnit = null, readRemoteRegUnit = null, writeLocalRegUnit = null, writeRemoteRegUnit = null;
            String readLocalname, writeLocalDDFNoName, readRemoteDDFNoName, writeRemoteDDFNoName;
            // Each call looks up a register string in its own register table and returns the
            // matching unit, whose DeviceName is written, plus an address text. Null results are
            // written as empty strings.
            CommonData.ParsingPLCRegisterNameAndAddress(ReadLocalReg, readLocalRegType, this.RegisterTables.ReadLocalRegTableList, out readLocalRegUnit, out readLocalname);
            CommonData.ParsingPLCRegisterNameAndAddress(WriteLocalReg, writeLocalRegType, this.RegisterTables.WriteLocalRegTableList, out writeLocalRegUnit, out writeLocalDDFNoName);
            CommonData.ParsingPLCRegisterNameAndAddress(ReadRemoteReg, readLocalRegType, this.RegisterTables.ReadRemoteRegTableList, out readRemoteRegUnit, out readRemoteDDFNoName);
            CommonData.ParsingPLCRegisterNameAndAddress(WriteRemoteReg, writeLocalRegType, this.RegisterTables.WriteRemoteRegTableList, out writeRemoteRegUnit, out writeRemoteDDFNoName);
            XElement subItem8 = new XElement(DataExchangeTableOpenXMLTag.LocalRegister ?? String.Empty);
            // In tag mode the local read side is identified by the selected consumed tag instead
            // of a name and address.
            if (IsTagEnable)
            {
                subItem8.Add(new XAttribute(DataExchangeTableOpenXMLTag.Tag, this.SelectedConsumedTag ?? String.Empty));
            }
            else
            {
                subItem8.Add(new XAttribute(DataExchangeTableOpenXMLTag.Name, readLocalRegUnit?.DeviceName ?? String.Empty));
                subItem8.Add(new XAttribute(DataExchangeTableOpenXMLTag.Address, readLocalname ?? String.Empty));
            }
            XElement subItem9 = new XElement(DataExchangeTableOpenXMLTag.RemoteRegister ?? String.Empty);
            if (IsTagEnable)
            {
                // On the remote side, rows shown with a DDF device write ProducedTag, and other
                // rows write SelectedProducedTag.
                if (this.EIPTableViewFactory.IsDisplayedWithDDFDevice)
                    subItem9.Add(new XAttribute(DataExchangeTableOpenXMLTag.Tag, this.ProducedTag ?? String.Empty));
                else
                    subItem9.Add(new XAttribute(DataExchangeTableOpenXMLTag.Tag, this.SelectedProducedTag ?? String.Empty));
            }
            else
            {
                subItem9.Add(new XAttribute(DataExchangeTableOpenXMLTag.Name, readRemoteRegUnit?.DeviceName ?? String.Empty));
                subItem9.Add(new XAttribute(DataExchangeTableOpenXMLTag.Address, readRemoteDDFNoName ?? String.Empty));
            }
            if (!IsTagEnable)
            {
                // Write-direction local and remote registers exist only outside tag mode, and they
                // are nested inside the Write element.
                XElement subItem10 = new XElement(DataExchangeTableOpenXMLTag.LocalRegister ?? String.Empty);
                subItem10.Add(new XAttribute(DataExchangeTableOpenXMLTag.Name, writeLocalRegUnit?.DeviceName ?? String.Empty));
                subItem10.Add(new XAttribute(DataExchangeTableOpenXMLTag.Address, writeLocalDDFNoName ?? String.Empty));
                XElement subItem11 = new XElement(DataExchangeTableOpenXMLTag.RemoteRegister ?? String.Empty);
                subItem11.Add(new XAttribute(DataExchangeTableOpenXMLTag.Name, writeRemoteRegUnit?.DeviceName ?? String.Empty));
                subItem11.Add(new XAttribute(DataExchangeTableOpenXMLTag.Address, writeRemoteDDFNoName ?? String.Empty));
                subItem7.Add(subItem10);
                subItem7.Add(subItem11);
            }

            // The final layout under SlaveProductClass is IO_ParameterSetting,
            // ConnectionPathParameter and Configure, then Read holding the local and remote read
            // registers, then Write.
            subItem1.Add(subItem2);
            subItem1.Add(subItem3);
            subItem1.Add(subItem4);
            subItem6.Add(subItem8);
            subItem6.Add(subItem9);
            subItem1.Add(subItem6);
            subItem1.Add(subItem7);
        }
        #endregion

        #region Project
        public Object GetProjectstructure()
        {
            // Fills Project_exItem objects instead of XML, using the same header fields as
            // AppendXml, so SelectedSlaveDeviceName must likewise be set.
            Project_exItem projItem = new Project_exItem()
            {
                No = this.RowNumber,
                Enable = this.IsDataExEnable,
                IsTagEnable = this.IsTagEnable,
                IPAddress = this.IPAddress,
                SelectedDeviceName = this.SelectedSlaveDeviceName.DisplayName,
                DeviceId = this.SelectedSlaveDeviceName.DeviceID,
            };
            // The EDS name is trimmed to the bare file name, as in the XML writer.
            var slaveEdsNamexx = Path.GetFileNameWithoutExtension(this.SlaveEdsName);
            projItem.SlaveEdsFileName = slaveEdsNamexx;

            Project_exSlaveProductClass projSubItem = new Project_exSlaveProductClass();

            // Uses the same mode dispatch as AppendXml. Other modes leave the product-class object
            // as constructed.
            if (this.DisplayMode == DisplayModeEnum.REGISTER_MODE)
            {
                GetPlcStructure(projSubItem);
            }
            else if (this.DisplayMode == DisplayModeEnum.PARAMETER_MODE)
            {
                GetVfdStructure(projSubItem);
            }
            else if (this.DisplayMode == DisplayModeEnum.GENERAL_MODE || this.DisplayMode == DisplayModeEnum.THIRD_PARTY_MODE)
            {
                GetGeneralDeviceOrThirdStructure(projSubItem);
            }
            projItem.SlaveProductClass = projSubItem;
            // The item is returned as object, and callers cast it to Project_exItem.
            return projItem;
        }
        #endregion
    }
}
