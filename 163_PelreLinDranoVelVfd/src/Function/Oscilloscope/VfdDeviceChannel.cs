/*
 * Models one oscilloscope channel that samples a value from a drive. It holds the kind of source
 * it reads (general, address, parameter, driver or monitor default), plus the hex address texts,
 * parameter indexes, gain, unit and scale shown in the UI. Most setters raise a change
 * notification only when the value actually changes, and several cascade: changing the data type
 * or attaching scope information runs SetupMonitorItem, whose address assignments reset NowValue,
 * Unit and Scale and reparse the numeric addresses. AppendXml and ParserXml keep a channel as flat
 * attributes on one element, while CreateChannelXml and ParserChannelXml use a Channel element
 * with Scope and Parameter children. Both parsers can apply an engineering-mode correction that
 * turns address channels into monitor-default ones and resets their address settings.
 */
using System;
using System.Drawing;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.Function.Oscilloscope;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.SignalIO.Sequence;
using DeviceChannelType = PelreLin.DranoVel.ProjectFile.Latest.DeviceChannelType;

namespace PelreLin.DranoVel.Vfd.Function.Oscilloscope
{
    /// <summary>
    /// 示波器的轨道
    /// </summary>
    public class VfdDeviceChannel : DeviceChannelBase
    {
        /// <summary>
        /// Selects where the channel's value comes from. The XML writers store it with ToString and
        /// the parsers read it with Enum.Parse, so saved files depend on the member names rather
        /// than their numbers.
        /// </summary>
        public enum VfdDeviceDataType
        {
            General = 0, //一般
            Address = 1, //位置
            Parameter = 2, //参数
            Driver = 3, //驱动器
            MNTR_Default = 100 //监测默认项目 
        }

        /// <summary>
        /// Position of the channel, fixed at construction and written as the Index attribute by
        /// every XML writer here.
        /// </summary>
        public int Index { get; private set; }
        public const string XML_NODE_NAME = "DeviceChannel";
        private string driverOperationName = "";
        private string valueType = "U16";
        /// <summary>
        /// Hex text of the high address part. It starts as "0" here, while SetupMonitorItem and the
        /// parsers use "00" as their default.
        /// </summary>
        private string preAddressText = "0";
        /// <summary>
        /// Hex text of the address, lower-cased by its setter and parsed into address. For General
        /// channels it is also the key used to look up unit and scale.
        /// </summary>
        private string addressText = "0";
        private string yDiminish = "0";
        private VfdDeviceDataType vfdDeviceDataType = VfdDeviceDataType.General;
        private int parameterItem = 0;
        private int parameterSubItem = 0;

        /// <summary>
        /// Numeric forms of the two address texts, derived only by the text setters; their own
        /// setters are private for that reason.
        /// </summary>
        private int preAddress = 0;
        private int address = 0;


        private double nowValue = 0;
        /// <summary>
        /// Scale and unit come from the scope information's general item for General channels, and
        /// fall back to 1 and empty otherwise.
        /// </summary>
        private double scale = 1;

        private double gain = 1;
        private object max;
        private string unit = "";

        /// <summary>
        /// Source of general-item unit and scale; it stays null until SetScopeInformation is
        /// called. Until then, lookups are skipped through the null-conditional operator and
        /// defaults are used.
        /// </summary>
        private VfdOscilloscopeInformation scopeInformation = null;


        /// <summary>
        /// Only its Name is persisted, and both XML writers read that Name.
        /// </summary>
        private MNTRDefaultItem selectedMNTRDefaultItem;

        /// <summary>
        /// The data type is assigned through the property. Any type other than General (the field's
        /// default) therefore runs SetupMonitorItem at once, before scope information exists; for
        /// Address this already rewrites the address texts to "00" and "0000".
        /// </summary>
        public VfdDeviceChannel(int index, string name, VfdDeviceDataType vfdDeviceDataType) : base(name)
        {
            Index = index;
            DeviceDataType = vfdDeviceDataType;
        }

        /// <summary>
        /// Stores any new sequence, including null, but raises the notification only when the new
        /// value is non-null, so clearing the sequence is not announced.
        /// </summary>
        public override XySequence<TimeSpan, double> SourceSequence
        {
            get { return sourceSequence; }
            set
            {
                if (sourceSequence != value)
                {
                    sourceSequence = value;
                    if (sourceSequence != null)
                        OnPropertyChanged("SourceSequence");
                }
            }
        }

        /// <summary>
        /// Reports the enum's default value, so the DeviceChannelType attribute written by
        /// CreateChannelXml is the same for every channel of this class.
        /// </summary>
        public override DeviceChannelType DeviceChannelType
        {
            get { return default(DeviceChannelType); }
        }

        #region 界面属性
        /// <summary>
        /// Notifies first and then runs SetupMonitorItem, so listeners see the new type before the
        /// dependent fields are reset for it.
        /// </summary>
        public VfdDeviceDataType DeviceDataType
        {
            get { return vfdDeviceDataType; }
            set
            {
                if (vfdDeviceDataType != value)
                {
                    vfdDeviceDataType = value;
                    OnPropertyChanged("DeviceDataType");
                    SetupMonitorItem();
                }
            }
        }

        /// <summary>
        /// Parameter indexes, reset to 0 by SetupMonitorItem whenever the type becomes Parameter.
        /// </summary>
        public int ParameterItem
        {
            get { return parameterItem; }
            set
            {
                if (parameterItem != value)
                {
                    parameterItem = value;
                    OnPropertyChanged("ParameterItem");
                }
            }
        }


        public int ParameterSubItem
        {
            get { return parameterSubItem; }
            set
            {
                if (parameterSubItem != value)
                {
                    parameterSubItem = value;
                    OnPropertyChanged("ParameterSubItem");
                }
            }
        }

        public string DriverOperationName
        {
            get { return driverOperationName; }
            set
            {
                if (driverOperationName != value)
                {
                    driverOperationName = value;
                    OnPropertyChanged("DriverOperationName");
                }
            }
        }

        /// <summary>
        /// Free text defaulting to "U16". It is not checked here, and it is forced back to "U16"
        /// for Address channels and by the engineering-mode correction.
        /// </summary>
        public string ValueType
        {
            get { return valueType; }
            set
            {
                if (valueType != value)
                {
                    valueType = value;
                    OnPropertyChanged("ValueType");
                }
            }
        }

        /// <summary>
        /// The change check compares the incoming text before it is lower-cased, so setting "A0"
        /// over a stored "a0" still passes and repeats the reset. Any change clears NowValue, Unit
        /// and Scale whatever the data type is, then parses the text as hex: "1a" gives 26.
        /// </summary>
        public string PreAddressText
        {
            get { return preAddressText; }
            set
            {
                if (preAddressText != value)
                {
                    preAddressText = value.ToLower(); ;
                    NowValue = 0;
                    Unit = String.Empty;
                    Scale = 1;

                    int iPreAddress = 0;
                    // HexNumber takes plain hex digits without a "0x" prefix, so "0x10" fails and
                    // leaves 0, since TryParse writes 0 on failure. "ffffffff" parses to -1
                    // because the hex value fills all 32 bits.
                    Int32.TryParse(preAddressText, System.Globalization.NumberStyles.HexNumber, null, out iPreAddress);
                    PreAddress = iPreAddress;

                    OnPropertyChanged("PreAddressText");
                }
            }
        }

        public int PreAddress
        {
            get { return preAddress; }
            private set
            {
                if (preAddress != value)
                {
                    preAddress = value;
                    OnPropertyChanged("PreAddress");
                }
            }
        }

        /// <summary>
        /// As in PreAddressText, the change check runs against the raw text and the stored value is
        /// lower-cased. The numeric Address is always parsed as hex, e.g. "0100" gives 256; the
        /// branches differ only in how Unit and Scale are refreshed.
        /// </summary>
        public string AddressText
        {
            get { return addressText; }
            set
            {
                if (addressText != value)
                {
                    addressText = value.ToLower();
                    switch (vfdDeviceDataType)
                    {
                        case VfdDeviceDataType.Address:
                            NowValue = 0;
                            Unit = String.Empty;
                            Scale = 1;
                            int iAddress = 0;
                            Int32.TryParse(addressText, System.Globalization.NumberStyles.HexNumber, null, out iAddress);
                            Address = iAddress;
                            break;
                        // General channels look up unit and scale by the new address text. With no
                        // scope information or no matching item, the defaults of empty and 1 are
                        // used, the same rule SetupMonitorItem applies.
                        case VfdDeviceDataType.General:
                            var Item = 
                                scopeInformation?.GetGeneralItemByAddress(addressText);

                            NowValue = 0;
                            Unit = Item == null ? "" : Item.Unit;
                            Scale = Item == null ? 1 : Item.Scale;

                            int iNormal;
                            Int32.TryParse(addressText, System.Globalization.NumberStyles.HexNumber, null, out iNormal);
                            Address = iNormal;

                            break;
                        // Parameter, Driver and MNTR_Default channels get the same plain reset as
                        // Address.
                        default:
                            NowValue = 0;
                            Unit = String.Empty;
                            Scale = 1;
                            int iOther = 0;
                            Int32.TryParse(addressText, System.Globalization.NumberStyles.HexNumber, null, out iOther);
                            Address = iOther;
                            break;

                    }

                    OnPropertyChanged("AddressText");
                }
            }
        }

        public int Address
        {
            get { return address; }
            private set
            {
                if (address != value)
                {
                    address = value;
                    OnPropertyChanged("Address");
                }
            }
        }

        /// <summary>
        /// Starts true, so a new channel counts as runnable until set otherwise.
        /// </summary>
        private bool canRun = true;

        /// <summary>Whether the channel can be captured; the group runs only when all its channels can.</summary>
        public bool CanRun
        {
            get { return canRun; }
            set
            {
                if (canRun != value)
                {
                    canRun = value;
                    OnPropertyChanged("CanRun");
                }
            }
        }

        /// <summary>
        /// Doubles are compared with !=, so assigning NaN counts as a change and notifies every
        /// time.
        /// </summary>
        public double NowValue
        {
            get { return nowValue; }
            set
            {
                if (nowValue != value)
                {
                    nowValue = value;
                    OnPropertyChanged("NowValue");
                }
            }
        }

        /// <summary>
        /// Kept as text. None of the XML writers here include it, so a loaded channel starts again
        /// from "0".
        /// </summary>
        public string YDiminish
        {
            get { return yDiminish; }
            set
            {
                if (yDiminish != value)
                {
                    yDiminish = value;
                    OnPropertyChanged("YDiminish");
                }
            }
        }

        /// <summary>
        /// Only this class and subclasses can set it; the address setters and SetupMonitorItem
        /// derive it rather than callers.
        /// </summary>
        public string Unit
        {
            get { return unit; }
            protected set
            {
                if (unit != value)
                {
                    unit = value;
                    OnPropertyChanged("Unit");
                }
            }
        }

        public double Scale
        {
            get { return scale; }
            protected set
            {
                if (scale != value)
                {
                    scale = value;
                    OnPropertyChanged("Scale");
                }
            }
        }

        /// <summary>
        /// Every writer persists it. CreateChannelXml puts it in the Scope element, so
        /// ParserChannelXml restores it only when that element exists and otherwise leaves it at 1.
        /// </summary>
        public double Gain
        {
            get { return gain; }
            set
            {
                if (gain != value)
                {
                    gain = value;
                    OnPropertyChanged("Gain");
                }
            }
        }

        /// <summary>
        /// != on object compares references, so a new boxed number equal in value to the stored one
        /// still counts as a change.
        /// </summary>
        public object Max
        {
            get { return max; }
            set
            {
                if (max != value)
                {
                    max = value;
                    OnPropertyChanged("Max");
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one notifies even when the same item is assigned again.
        /// It must be non-null before saving, because both writers read its Name; the parsers
        /// always set it.
        /// </summary>
        public MNTRDefaultItem SelectedMNTRDefaultItem
        {
            get { return selectedMNTRDefaultItem; }
            set
            {
                this.selectedMNTRDefaultItem = value;
                OnPropertyChanged("SelectedMNTRDefaultItem");
            }
        }
        #endregion

        #region 内部功能

        /// <summary>
        /// Re-running SetupMonitorItem after attaching the information is what gives a General
        /// channel its real unit and scale. Lookups made earlier, for example while parsing, saw no
        /// scope information and fell back to defaults.
        /// </summary>
        public void SetScopeInformation(VfdOscilloscopeInformation scopeInformation)
        {
            this.scopeInformation = scopeInformation;
            SetupMonitorItem();
        }

        /// <summary>
        /// Throws without scope information, even for types it does not clamp. Only Address
        /// channels are clamped to 0..0xFFFF: 0x12345 returns 0xFFFF and -3 returns 0, while other
        /// types return the input unchanged.
        /// </summary>
        private int FixAddress(int address)
        {
            if(scopeInformation == null)
            {
                throw new Exception("scope information == null");
            }

            if (vfdDeviceDataType == VfdDeviceDataType.Address)
            {
                if (address > 0xFFFF)
                {
                    return 0xFFFF;
                }

                if (address < 0)
                {
                    return 0;
                }
            }

            return address;
        }

        /// <summary>
        /// Resets the dependent fields for the current data type. For Address the assignments
        /// cascade: "00" and "0000" each pass through their setters, reset value, unit and scale,
        /// and parse to 0. Driver and MNTR_Default match no case and change nothing.
        /// </summary>
        private void SetupMonitorItem()
        {
            switch (vfdDeviceDataType)
            {
                case VfdDeviceDataType.General:
                    var Item = 
                        scopeInformation?.GetGeneralItemByAddress(addressText);
                    NowValue = 0;
                    Unit = Item == null ? "" : Item.Unit;
                    Scale = Item == null ? 1 : Item.Scale;
                    break;
                case VfdDeviceDataType.Address:
                    ValueType = "U16";
                    PreAddressText = "00";
                    AddressText = "0000";
                    break;
                case VfdDeviceDataType.Parameter:
                    ParameterItem = 0;
                    ParameterSubItem = 0;
                    break;
            }
        }

      
        #endregion

        #region 持久化
        /// <summary>
        /// Lets the base write its part without data, then adds this class's attributes to the same
        /// element, which ParserXml reads back.
        /// </summary>
        public override void AppendXml(XElement source, bool isContainData = true)
        {
            base.AppendXml(source, isContainData: false);
            source.Add(new XAttribute("Index", Index.ToString()));
            source.Add(new XAttribute("VfdDeviceDataType", DeviceDataType.ToString()));
            source.Add(new XAttribute("DriverOperationName", DriverOperationName));
            source.Add(new XAttribute("ParameterItem", ParameterItem.ToString()));
            source.Add(new XAttribute("ParameterSubItem", ParameterSubItem.ToString()));
            source.Add(new XAttribute("Address", AddressText));
            // XAttribute's object constructor formats the double with XmlConvert.
            source.Add(new XAttribute("Gain", Gain));
            source.Add(new XAttribute("MNTR_Name", SelectedMNTRDefaultItem.Name));
            source.Add(new XAttribute("PreAddress", PreAddressText));
            source.Add(new XAttribute("ValueType", ValueType));
        }


        /// <summary>
        /// Builds a standalone Channel element in the layout ParserChannelXml expects. Identity
        /// attributes go on the element, display settings in a Scope child and device settings in a
        /// Parameter child. Color is stored as its signed ARGB integer, e.g. opaque red becomes
        /// -65536.
        /// </summary>
        public static XElement CreateChannelXml(VfdDeviceChannel deviceChannel)
        {
            XElement element = new XElement("Channel");
            element.Add(new XAttribute("Index", deviceChannel.Index.ToString()));
            element.Add(new XAttribute("DeviceChannelType", deviceChannel.DeviceChannelType.ToString()));
            element.Add(new XAttribute("Name", deviceChannel.Name));
            // A channel without a sequence gets an empty SequenceName rather than no attribute, so
            // the parser's unchecked read of it still succeeds.
            if (deviceChannel.sourceSequence != null)
            {
                element.Add(new XAttribute("SequenceName", deviceChannel.sourceSequence.Name));
            }
            else
            {
                element.Add(new XAttribute("SequenceName", string.Empty));
            }

            XElement scope = new XElement("Scope");
            scope.Add(new XAttribute("Description", deviceChannel.Description.ToString()));
            scope.Add(new XAttribute("ChannelType", deviceChannel.ChannelType.ToString()));
            scope.Add(new XAttribute("IsEnable", deviceChannel.IsEnable.ToString()));
            scope.Add(new XAttribute("IsShowYAxis", deviceChannel.IsShowYAxis.ToString()));
            scope.Add(new XAttribute("Color", deviceChannel.Color.ToArgb().ToString()));
            scope.Add(new XAttribute("LineThickness", deviceChannel.LineThickness.ToString()));
            scope.Add(new XAttribute("LineType", deviceChannel.LineType.ToString()));
            scope.Add(new XAttribute("Gain", deviceChannel.Gain));

            XElement parameter = new XElement("Parameter");
            parameter.Add(new XAttribute("VfdDeviceDataType", deviceChannel.DeviceDataType.ToString()));
            parameter.Add(new XAttribute("DriverOperationName", deviceChannel.DriverOperationName));
            parameter.Add(new XAttribute("ParameterItem", deviceChannel.ParameterItem.ToString()));
            parameter.Add(new XAttribute("ParameterSubItem", deviceChannel.ParameterSubItem.ToString()));
            parameter.Add(new XAttribute("Address", deviceChannel.AddressText));
            parameter.Add(new XAttribute("MNTR_Name", deviceChannel.SelectedMNTRDefaultItem.Name));
            parameter.Add(new XAttribute("PreAddress", deviceChannel.PreAddressText));
            parameter.Add(new XAttribute("ValueType", deviceChannel.ValueType));

            element.Add(scope);
            element.Add(parameter);
            return element;
        }

        /// <summary>
        /// Reads the CreateChannelXml layout. These are read without null checks, so a file missing
        /// any of them throws: Index, Name, SequenceName, DeviceChannelType, the Parameter element
        /// and its Address, DriverOperationName, ParameterItem, ParameterSubItem and
        /// VfdDeviceDataType. MNTR_Name, PreAddress and ValueType fall back to defaults, and the
        /// Scope element may be absent.
        /// </summary>
        public static VfdDeviceChannel ParserChannelXml(XElement source, bool isEngineeringModeFix = false)
        {
            XAttribute indexAttr = source.Attribute("Index");
            XAttribute deviceChannelTypeAttr = source.Attribute("DeviceChannelType");
            XAttribute nameAttr = source.Attribute("Name");
            XAttribute sequenceNameAttr = source.Attribute("SequenceName");

            XElement xEParameter = source.Element("Parameter");
            XAttribute addressAttr = xEParameter.Attribute("Address");
            XAttribute driverOperationNameAttr = xEParameter.Attribute("DriverOperationName");
            XAttribute parameterItemAttr = xEParameter.Attribute("ParameterItem");
            XAttribute parameterSubItemAttr = xEParameter.Attribute("ParameterSubItem");
            XAttribute vfdDeviceDataTypeAttr = xEParameter.Attribute("VfdDeviceDataType");
            XAttribute monitorDefaultItemAttr = xEParameter.Attribute("MNTR_Name");
            XAttribute prAddressAttr = xEParameter.Attribute("PreAddress");
            XAttribute valueTypeAttr = xEParameter.Attribute("ValueType");

            int index = Convert.ToInt32(indexAttr.Value);
            var deviceChannelType = (DeviceChannelType)Enum.Parse(typeof(DeviceChannelType), deviceChannelTypeAttr.Value);
            string name = nameAttr.Value;
            string name1 = sequenceNameAttr.Value;

            var deviceData = (VfdDeviceDataType)Enum.Parse(typeof(VfdDeviceDataType), vfdDeviceDataTypeAttr.Value);

            // Engineering-mode correction: an Address channel loads as MNTR_Default. For every
            // channel, the address, monitor item name, pre-address and value type are then
            // replaced by defaults below, whatever the file holds.
            if(isEngineeringModeFix && deviceData == VfdDeviceDataType.Address)
            {
                deviceData = VfdDeviceDataType.MNTR_Default;
            }

            string op = driverOperationNameAttr.Value;
            int itemIndex = Convert.ToInt32(parameterItemAttr.Value);
            int subItemIndex = Convert.ToInt32(parameterSubItemAttr.Value);
            string address = addressAttr.Value;
            if (isEngineeringModeFix)
            {
                address = "0000";
            }

            string monitorDefaultItemName = "No Selection";
            if (monitorDefaultItemAttr != null)
            {
                monitorDefaultItemName = monitorDefaultItemAttr.Value;
            }
            if (isEngineeringModeFix)
            {
                monitorDefaultItemName = "No Selection";
            }

            string preAddress = "00";
            if (prAddressAttr != null)
            {
                preAddress = prAddressAttr.Value;
            }
            if (isEngineeringModeFix)
            {
                preAddress = "00";
            }

            string valueType = "U16";
            if (valueTypeAttr != null)
            {
                valueType = valueTypeAttr.Value;
            }
            if (isEngineeringModeFix)
            {
                valueType = "U16";
            }

            // The constructor runs SetupMonitorItem for the parsed type before the address is
            // applied. For an Address channel its "0000" is then replaced by the saved text
            // whenever that differs.
            VfdDeviceChannel deviceChannel = new VfdDeviceChannel(index, name, deviceData);

            deviceChannel.AddressText = address;
            deviceChannel.DriverOperationName = op;
            deviceChannel.ParameterItem = itemIndex;
            deviceChannel.ParameterSubItem = subItemIndex;

            // Display settings apply only when a Scope element exists, and within it every
            // attribute is required.
            XElement xEChannel = source.Element("Scope");
            if (xEChannel != null)
            {
                XAttribute descriptionAttr = xEChannel.Attribute("Description");
                XAttribute channelDatTypeAttr = xEChannel.Attribute("ChannelType");
                XAttribute isEnableAttr = xEChannel.Attribute("IsEnable");
                XAttribute isShowYAxisAttr = xEChannel.Attribute("IsShowYAxis");
                XAttribute colorAttr = xEChannel.Attribute("Color");
                XAttribute lineThicknessAttr = xEChannel.Attribute("LineThickness");
                XAttribute lineTypeAttr = xEChannel.Attribute("LineType");
                XAttribute gainAttr = xEChannel.Attribute("Gain");

                string description = descriptionAttr.Value;
                var channelDataType = (ChannelDataType)Enum.Parse(typeof(ChannelDataType), channelDatTypeAttr.Value);
                bool isEnable = Convert.ToBoolean(isEnableAttr.Value);
                bool isShowYAxis = Convert.ToBoolean(isShowYAxisAttr.Value);
                // Turns the signed ARGB integer written by CreateChannelXml back into a color.
                System.Drawing.Color color = System.Drawing.Color.FromArgb(Convert.ToInt32(colorAttr.Value));
                var lineThickness = Convert.ToInt32(lineThicknessAttr.Value);
                var lineType = (LineType)Enum.Parse(typeof(LineType), lineTypeAttr.Value);
                double gain = Convert.ToDouble(gainAttr.Value);

                deviceChannel.Description = description;
                // The parsed enums belong to the project-file namespace and are cast to the
                // SignalIO types, which maps them by numeric value, not by name.
                deviceChannel.ChannelType = (PelreLin.DranoVel.SignalIO.ChannelDataType)channelDataType;
                deviceChannel.IsEnable = isEnable;
                deviceChannel.IsShowYAxis = isShowYAxis;
                deviceChannel.Color = color;
                deviceChannel.LineThickness = lineThickness;
                deviceChannel.LineType = (PelreLin.DranoVel.SignalIO.LineType)lineType;
                deviceChannel.Gain = gain;
            }

            // Only the name is restored, into a fresh MNTRDefaultItem, and "No Selection" stands
            // for none. PreAddressText is assigned after the address and resets Unit to empty and
            // Scale to 1 for every type. A General channel therefore gets its unit and scale only
            // when SetScopeInformation runs.
            var md = new MNTRDefaultItem(null);
            md.Name = monitorDefaultItemName;
            deviceChannel.SelectedMNTRDefaultItem = md;
            deviceChannel.PreAddressText = preAddress;
            deviceChannel.ValueType = valueType;
            return deviceChannel;
        }

        /// <summary>
        /// Reads the flat layout that AppendXml extends, with everything on the one element. Every
        /// attribute except MNTR_Name, PreAddress and ValueType is required, and the
        /// engineering-mode correction works as in ParserChannelXml.
        /// </summary>
        public static VfdDeviceChannel ParserXml(XElement source, bool isEngineeringModeFix = false)
        {
            XAttribute indexAttr = source.Attribute("Index");
            XAttribute deviceChannelTypeAttr = source.Attribute("DeviceChannelType");
            XAttribute driverOperationNameAttr = source.Attribute("DriverOperationName");
            XAttribute nameAttr = source.Attribute("Name");

            XAttribute isEnableAttr = source.Attribute("IsEnable");
            XAttribute colorAttr = source.Attribute("Color");
            XAttribute lineThicknessAttr = source.Attribute("LineThickness");
            XAttribute lineTypeAttr = source.Attribute("LineType");
            XAttribute descriptionAttr = source.Attribute("Description");
            XAttribute channelDatTypeAttr = source.Attribute("ChannelType");

            XAttribute vfdDeviceDataTypeAttr = source.Attribute("VfdDeviceDataType");
            XAttribute itemIndexAttr = source.Attribute("ParameterItem");
            XAttribute subItemIndexAttr = source.Attribute("ParameterSubItem");
            XAttribute addressAttr = source.Attribute("Address");
            XAttribute gainAttr = source.Attribute("Gain");


            XAttribute monitorDefaultItemAttr = source.Attribute("MNTR_Name"); //为了兼容以前的PMT，其他新PMT没有这个属性
            XAttribute prAddressAttr = source.Attribute("PreAddress");
            XAttribute valueTypeAttr = source.Attribute("ValueType");

            int index = Convert.ToInt32(indexAttr.Value);
            var deviceChannelType = (DeviceChannelType)Enum.Parse(typeof(DeviceChannelType), deviceChannelTypeAttr.Value);
            string driverOperationName = driverOperationNameAttr.Value;
            string name = nameAttr.Value;

            bool isEnable = Convert.ToBoolean(isEnableAttr.Value);
            System.Drawing.Color color = System.Drawing.Color.FromArgb(Convert.ToInt32(colorAttr.Value));
            int lineThickness = Convert.ToInt32(lineThicknessAttr.Value);
            var lineType = (LineType)Enum.Parse(typeof(LineType), lineTypeAttr.Value);
            string description = descriptionAttr.Value;
            ChannelDataType channelDataType = (ChannelDataType)Enum.Parse(typeof(ChannelDataType), channelDatTypeAttr.Value);

            var deviceDataType = (VfdDeviceDataType)Enum.Parse(typeof(VfdDeviceDataType), vfdDeviceDataTypeAttr.Value);

            if (isEngineeringModeFix && deviceDataType == VfdDeviceDataType.Address)
            {
                deviceDataType = VfdDeviceDataType.MNTR_Default;
            }

            int parameterItem = Convert.ToInt32(itemIndexAttr.Value);
            int parameterSubItem = Convert.ToInt32(subItemIndexAttr.Value);

            string address = addressAttr.Value;
            if (isEngineeringModeFix)
            {
                address = "0000";
            }

            double gain = Convert.ToDouble(gainAttr.Value);

            string monitorDefaultItemName = "No Selection";
            if (monitorDefaultItemAttr != null)
            {
                monitorDefaultItemName = monitorDefaultItemAttr.Value;
            }
            if (isEngineeringModeFix)
            {
                monitorDefaultItemName = "No Selection";
            }


            string preAddress = "00";
            if (prAddressAttr != null)
            {
                preAddress = prAddressAttr.Value;
            }
            if (isEngineeringModeFix)
            {
                preAddress = "00";
            }

            string valueType = "U16";
            if (valueTypeAttr != null)
            {
                valueType = valueTypeAttr.Value;
            }
            if (isEngineeringModeFix)
            {
                valueType = "U16";
            }

            // Assignment order has the same effect as in ParserChannelXml: the pre-address comes
            // after the address, so the final Unit and Scale are the pre-address defaults.
            VfdDeviceChannel deviceChannel = new VfdDeviceChannel(index, name, deviceDataType);
            deviceChannel.IsEnable = isEnable;
            deviceChannel.Color = color;
            deviceChannel.LineThickness = lineThickness;
            deviceChannel.LineType = (PelreLin.DranoVel.SignalIO.LineType)lineType;
            deviceChannel.Description = description;
            deviceChannel.ChannelType = (PelreLin.DranoVel.SignalIO.ChannelDataType)channelDataType;
            deviceChannel.AddressText = address;
            deviceChannel.DriverOperationName = driverOperationName;
            deviceChannel.ParameterItem = parameterItem;
            deviceChannel.ParameterSubItem = parameterSubItem;
            deviceChannel.Gain = gain;
            var md = new MNTRDefaultItem(null);
            md.Name = monitorDefaultItemName;
            deviceChannel.SelectedMNTRDefaultItem = md;
            deviceChannel.PreAddressText = preAddress;
            deviceChannel.ValueType = valueType;

            // Loads the ConditionChecker child into the inherited valueChecker. Only this format
            // reads it; ParserChannelXml does not.
            XElement conditionChecker = source.Element("ConditionChecker");
            deviceChannel.valueChecker.LoadXml(conditionChecker);
            return deviceChannel;
        }
        #endregion
    }
}
