/*
 * Holds the editable settings of one EtherNet/IP data exchange connection: connection mode, RPI,
 * timeout, multicast, trigger, keying, transport, instance and port values, tag lists and
 * configuration data. Most values go through the base class's GetProperty/SetProperty helpers, so
 * bound views see them as observable properties; a few plain auto-properties and fields sit beside
 * them. OperationMode is worked out from IsTagEnable and the EIPTableViewFactory display flags,
 * and the Read*Content properties use it to choose whether register strings or tag names are read
 * and written. Helper methods read vendor, device type and product code from an EDS through
 * ConnectionEds and compare them with fixed values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.CommonModel.Network;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Helpers;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public partial class EIPData : CommonData, ICommonData, IEditableObject, ICloneable, PelreLin.DranoVel.Configuration.CommonModel.INetworkFileInfo
    {
        /// <summary>
        /// Plain backing field with no change notification, unlike the GetProperty-backed
        /// properties; replacing the collection through ReadParaDataList tells no listener.
        /// </summary>
        private ObservableCollection<Parameter> readParaDataList;

        /// <summary>
        /// Same as readParaDataList but for the write parameters; a new collection assigned through
        /// WriteParaDataList is not announced.
        /// </summary>
        private ObservableCollection<Parameter> writeParaDataList;

        /// <summary>
        /// Starts as BYTESARRAY for every new instance and can be overwritten freely.
        /// </summary>
        public Product.DDF.Parser.Type ByteType { get; set; } = Product.DDF.Parser.Type.BYTESARRAY;

        /// <summary>
        /// Creates a factory at once, so OperationMode can read its display flags without a null
        /// check failing on a new object; the getter still guards with ?. in case the factory is
        /// later set to null.
        /// </summary>
        public EIPData()
        {
            this.EIPTableViewFactory = new EIPTableViewFactory();
        }

        /// <summary>
        /// Attaches this instance's handlers to the given object's PropertyChanged and to the
        /// current ControllerModule and VirtualRack of this instance. Call it after
        /// ControllerModule and VirtualRack are set, or their changes are missed.
        /// </summary>
        public void SubscribePropertyChangedEvent(EIPData eipData)
        {
            eipData.PropertyChanged += EIPData_PropertyChanged;
            // Each of the two hardware references is skipped when null; a non-null value that does
            // not implement INotifyPropertyChanged makes the explicit cast throw
            // InvalidCastException.
            if (ControllerModule != null)
            {
                ((INotifyPropertyChanged)ControllerModule).PropertyChanged += ControllerModule_PropertyChanged;
            }

            if (VirtualRack != null)
            {
                ((INotifyPropertyChanged)VirtualRack).PropertyChanged += VirtualRack_PropertyChanged;
            }
        }

        /// <summary>
        /// Must mirror SubscribePropertyChangedEvent with the same ControllerModule and VirtualRack
        /// still assigned; if either was replaced in between, the handler stays on the old object
        /// and is removed from nothing on the new one.
        /// </summary>
        public void UnsubscribePropertyChangedEvent(EIPData eipData)
        {
            // Removing a handler that was never added is a no-op for events, so an unpaired call
            // does not throw here.
            eipData.PropertyChanged -= EIPData_PropertyChanged;
            if (ControllerModule != null)
            {
                ((INotifyPropertyChanged)ControllerModule).PropertyChanged -= ControllerModule_PropertyChanged;
            }

            if (VirtualRack != null)
            {
                ((INotifyPropertyChanged)VirtualRack).PropertyChanged -= VirtualRack_PropertyChanged;
            }
        }

        internal EIPData Backup { get; set; }

        internal string SlaveEdsName { get; set; }

        internal Dictionary<string, string> ConnKeyDictionary { get; set; }

        internal Dictionary<string, PropertyData> ConnKeyHasEditedDictionary { get; set; }

        public string ShowInput => "Input";

        public string ShowOutput => "Output";

        /// <summary>
        /// Has a private setter, so only code inside this class can mark the connection as RTU.
        /// </summary>
        internal bool IsRTUConn { get; private set; }

        /// <summary>
        /// Fixed to false; no code path here can make it true.
        /// </summary>
        internal bool IsAIODIOConn => false;
        
        public int RTUIndex { get; set; }

        /// <summary>
        /// Each read fetches the shared manager from UIFrameworkManager, so every EIPData sees the
        /// same error list, and nothing is cached on the instance.
        /// </summary>
        public PelreLin.DranoVel.UIFramework.Modules.ErrorList.IErrorListManager ErrorListManager
        {
            get
            {
                return PelreLin.DranoVel.UIFramework.UIFrameworkManager.ErrorListManager;
            }
        }

        public PelreLin.DranoVel.Configuration.CommonModel.Hardware.IControllerModuleBase ControllerModule { get;
            set; }

        public PelreLin.DranoVel.Configuration.CommonModel.Hardware.IVirtualRack VirtualRack { get; set; }

        /// <summary>
        /// Stored through the base helper like the other observable settings; this class only holds
        /// the flag and never reads it here.
        /// </summary>
        public bool IsRpiSetToAll
        {
            get
            {
                return GetProperty(() => IsRpiSetToAll);
            }

            set
            {
                SetProperty(() => IsRpiSetToAll, value);
            }
        }

        public bool IsTimeoutSetToAll
        {
            get
            {
                return GetProperty(() => IsTimeoutSetToAll);
            }

            set
            {
                SetProperty(() => IsTimeoutSetToAll, value);
            }
        }
       
        /// <summary>
        /// The getter and setter only pass the field through, so a list's content changes are seen
        /// through the ObservableCollection itself, not through this property.
        /// </summary>
        public ObservableCollection<Parameter> ReadParaDataList
        {
            get
            {
                return readParaDataList;
            }

            set
            {
                readParaDataList = value;
            }
        }

        public ObservableCollection<Parameter> WriteParaDataList
        {
            get
            {
                return writeParaDataList;
            }

            set
            {
                writeParaDataList = value;
            }
        }

        public Parameter ReadSelectParameter { get; set; }

        public Parameter WriteSelectParameter { get; set; }

        public ConnectionMode TmpSelectedConnectionMode { get; set; }

        public GeneralDevice GeneralDevice { get; set; }

        public ValueRange InputInstanceValueRange { get; set; }

        public ValueRange OutputInstanceValueRange { get; set; }

        public ValueRange ConfigureInstanceValueRange { get; set; }

        public ValueRange PortNumberValueRange { get; set; }

        public ValueRange ConfigureSizeValueRange { get; set; }

        public ValueRange LinkAddressValueRange { get; set; }

        public DisplayModeEnum DisplayMode { get; set; }

        public bool IsDataFormatSupport { get; private set; }

        public bool IsDeltaParameterModeConfigFormatCorrect { get; set; }

        /// <summary>
        /// Worked out on each read rather than stored. Trace: IsTagEnable false gives REGISTER_MODE
        /// whatever the factory says; IsTagEnable true with IsDisplayedWithTag true and
        /// IsDisplayedWithDDFDevice true gives ARBITRARY_INPUT_TAGMODE; the same with
        /// IsDisplayedWithDDFDevice false gives TAG_MODE; IsTagEnable true with IsDisplayedWithTag
        /// false or null stays REGISTER_MODE.
        /// </summary>
        public OperationModeEnum OperationMode
        {
            get
            {
                OperationModeEnum operationMode = OperationModeEnum.REGISTER_MODE;
                if (this.IsTagEnable)
                {
                    // The ?. with == true turns a null factory into false, so a missing factory
                    // falls back to register mode instead of throwing.
                    if (this.EIPTableViewFactory?.IsDisplayedWithTag == true)
                    {
                        if (this.EIPTableViewFactory?.IsDisplayedWithDDFDevice == true)
                        {
                            operationMode = OperationModeEnum.ARBITRARY_INPUT_TAGMODE;
                        }
                        else
                        {
                            operationMode = OperationModeEnum.TAG_MODE;
                        }
                    }
                }

                return operationMode;
            }
        }

        /// <summary>
        /// Gets or sets local read content, registration or tag content.
        /// </summary>
        public object ReadLocalContent
        {
            // Register mode returns the ReadLocalReg string; both tag modes return the chosen
            // consumed tag. Any other enum value leaves the result null.
            get
            {
                object retValue = null;
                switch (this.OperationMode)
                {
                    case OperationModeEnum.REGISTER_MODE:
                        retValue = this.ReadLocalReg;
                        break;
                    case OperationModeEnum.TAG_MODE:
                    case OperationModeEnum.ARBITRARY_INPUT_TAGMODE:
                        retValue = this.SelectedConsumedTag;
                        break;
                }

                return retValue;
            }

            // The value is cast with as string, so a non-string input becomes null. In register
            // mode that null is written to ReadLocalReg; in the tag modes SelectedConsumedTag
            // ignores null, so the old tag stays selected.
            set
            {
                switch (this.OperationMode)
                {
                    case OperationModeEnum.REGISTER_MODE:
                        this.ReadLocalReg = value as string;
                        break;
                    case OperationModeEnum.TAG_MODE:
                    case OperationModeEnum.ARBITRARY_INPUT_TAGMODE:
                        this.SelectedConsumedTag = value as string;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets remote read content, registration or tag content.
        /// </summary>
        public object ReadRemoteContent
        {
            // Unlike the local side, the two tag modes read different members here: TAG_MODE gives
            // the chosen produced tag from the list, while ARBITRARY_INPUT_TAGMODE gives the
            // free-text ProducedTag.
            get
            {
                object retValue = null;
                switch (this.OperationMode)
                {
                    case OperationModeEnum.REGISTER_MODE:
                        retValue = ReadRemoteReg;
                        break;
                    case OperationModeEnum.TAG_MODE:
                        retValue = this.SelectedProducedTag;
                        break;
                    case OperationModeEnum.ARBITRARY_INPUT_TAGMODE:
                        retValue = this.ProducedTag;
                        break;
                }

                return retValue;
            }

            // Because OperationMode is read at the moment of the call, change IsTagEnable or the
            // factory flags before writing here; otherwise the value lands in the member for the
            // old mode.
            set
            {
                switch (this.OperationMode)
                {
                    case OperationModeEnum.REGISTER_MODE:
                        this.ReadRemoteReg = value as string;
                        break;
                    case OperationModeEnum.TAG_MODE:
                        this.SelectedProducedTag = value as string;
                        break;
                    // ProducedTag has no null guard, so a null or non-string value clears it in
                    // this mode, while in TAG_MODE SelectedProducedTag would keep its old value.
                    case OperationModeEnum.ARBITRARY_INPUT_TAGMODE:
                        this.ProducedTag = value as string;
                        break;
                }
            }
        }

        public string IPAddress
        {
            get
            {
                return GetProperty(() => IPAddress);
            }

            set
            {
                SetProperty(() => IPAddress, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tag has been enabled.
        /// </summary>
        public bool IsTagEnable
        {
            get
            {
                return GetProperty(() => IsTagEnable);
            }

            set
            {
                // Writes only when the value differs, so setting the same value again raises no
                // change through SetProperty and leaves OperationMode-dependent bindings
                // untouched.
                if (value != this.IsTagEnable)
                {
                    this.SetProperty(() => this.IsTagEnable, value);
                }
            }
        }

        public string ProducedTag
        {
            get
            {
                return GetProperty(() => ProducedTag);
            }

            set
            {
                SetProperty(() => ProducedTag, value);
            }
        }

        public EIPTableViewFactory EIPTableViewFactory
        {
            get
            {
                return GetProperty(() => this.EIPTableViewFactory);
            }

            set
            {
                SetProperty(() => this.EIPTableViewFactory, value);
            }
        }

        public ObservableCollection<string> ConsumedTagList
        {
            get
            {
                return GetProperty(() => ConsumedTagList);
            }

            set
            {
                SetProperty(() => ConsumedTagList, value);
            }
        }

        /// <summary>
        /// Maps a consumed tag name to its length in bytes; a name missing from the dictionary has
        /// no entry.
        /// </summary>
        public Dictionary<string, int> ConsumedTagByteLengthList
        {
            get
            {
                return GetProperty(() => ConsumedTagByteLengthList);
            }

            set
            {
                SetProperty(() => ConsumedTagByteLengthList, value);
            }
        }

        public string SelectedConsumedTag
        {
            get
            {
                return GetProperty(() => SelectedConsumedTag);
            }

            set
            {
                // A null selection is dropped, so once a consumed tag is chosen it cannot be
                // cleared through this setter, only replaced.
                if (value == null)
                {
                    return;
                }

                SetProperty(() => SelectedConsumedTag, value);
            }
        }

        public ObservableCollection<string> ProducedTagList
        {
            get
            {
                return GetProperty(() => ProducedTagList);
            }

            set
            {
                SetProperty(() => ProducedTagList, value);
            }
        }

        public string SelectedProducedTag
        {
            get
            {
                return GetProperty(() => SelectedProducedTag);
            }

            set
            {
                // Same rule as SelectedConsumedTag: null is ignored and the previous produced tag
                // stays selected.
                if (value == null)
                {
                    return;
                }

                SetProperty(() => SelectedProducedTag, value);
            }
        }

        public ObservableCollection<ConnectionMode> ConnectionModeList
        {
            get
            {
                return GetProperty(() => ConnectionModeList);
            }

            set
            {
                SetProperty(() => ConnectionModeList, value);
            }
        }

        public ConnectionMode SelectedConnectionMode
        {
            get
            {
                return GetProperty(() => SelectedConnectionMode);
            }

            set
            {
                // Returns early on null and on the very same object, compared by reference through
                // the object casts so any overloaded equality on ConnectionMode is bypassed; an
                // equal but different instance still goes on to be set.
                if (value == null || (object)value == (object)this.SelectedConnectionMode)
                {
                    return;
                }

                // A tag-mode connection is refused while IsTagEditable(true) is false: the setter
                // returns without storing, so the property keeps the current mode and a bound
                // control reads that mode back.
                if (value.IsTagMode() && !this.IsTagEditable(true))
                {
                    value = this.SelectedConnectionMode;
                    return;
                }

                SetProperty(() => SelectedConnectionMode, value);
            }
        }

        /// <summary>
        /// RpiMax and RpiMin hold limits for SelectedRPI, but no setter in this class checks
        /// SelectedRPI against them.
        /// </summary>
        public uint RpiMax
        {
            get
            {
                return GetProperty(() => RpiMax);
            }

            set
            {
                SetProperty(() => RpiMax, value);
            }
        }

        public uint RpiMin
        {
            get
            {
                return GetProperty(() => RpiMin);
            }

            set
            {
                SetProperty(() => RpiMin, value);
            }
        }

        public uint SelectedRPI
        {
            get
            {
                return GetProperty(() => SelectedRPI);
            }

            set
            {
                SetProperty(() => SelectedRPI, value);
            }
        }

        public ObservableCollection<EnumToMultiLanguage<Multicast>> MulticastList
        {
            get
            {
                return GetProperty(() => MulticastList);
            }

            set
            {
                SetProperty(() => MulticastList, value);
            }
        }

        /// <summary>
        /// The Selected*Index properties here are plain ints stored beside their lists; nothing in
        /// these setters checks that the index lies within its list.
        /// </summary>
        public int SelectedMulticastIndex
        {
            get
            {
                return GetProperty(() => SelectedMulticastIndex);
            }

            set
            {
                SetProperty(() => SelectedMulticastIndex, value);
            }
        }

        public ObservableCollection<string> TimeOutList
        {
            get
            {
                return GetProperty(() => TimeOutList);
            }

            set
            {
                SetProperty(() => TimeOutList, value);
            }
        }

        public string SelectedTimeOut
        {
            get
            {
                return GetProperty(() => SelectedTimeOut);
            }

            set
            {
                SetProperty(() => SelectedTimeOut, value);
            }
        }

        public ObservableCollection<EnumToMultiLanguage<TriggerMode>> TriggerModeList
        {
            get
            {
                return GetProperty(() => TriggerModeList);
            }

            set
            {
                SetProperty(() => TriggerModeList, value);
            }
        }

        public int SelectedTriggerModeIndex
        {
            get
            {
                return GetProperty(() => SelectedTriggerModeIndex);
            }

            set
            {
                SetProperty(() => SelectedTriggerModeIndex, value);
            }
        }

        public ObservableCollection<EnumToMultiLanguage<ElectronicKeying>> ElectronicKeyingList
        {
            get
            {
                return GetProperty(() => ElectronicKeyingList);
            }

            set
            {
                SetProperty(() => ElectronicKeyingList, value);
            }
        }

        public int SelectedElectronicKeyingIndex
        {
            get
            {
                return GetProperty(() => SelectedElectronicKeyingIndex);
            }

            set
            {
                SetProperty(() => SelectedElectronicKeyingIndex, value);
            }
        }

        public ObservableCollection<EnumToMultiLanguage<TransportType>> TransportTypeList
        {
            get
            {
                return GetProperty(() => TransportTypeList);
            }

            set
            {
                SetProperty(() => TransportTypeList, value);
            }
        }

        public int SelectedTransportTypeIndex
        {
            get
            {
                return GetProperty(() => SelectedTransportTypeIndex);
            }

            set
            {
                SetProperty(() => SelectedTransportTypeIndex, value);
            }
        }

        public int InputInstance
        {
            get
            {
                return GetProperty(() => InputInstance);
            }

            set
            {
                SetProperty(() => InputInstance, value);
            }
        }

        public int OutputInstance
        {
            get
            {
                return GetProperty(() => OutputInstance);
            }

            set
            {
                SetProperty(() => OutputInstance, value);
            }
        }

        public int ConfigureInstance
        {
            get
            {
                return GetProperty(() => ConfigureInstance);
            }

            set
            {
                SetProperty(() => ConfigureInstance, value);
            }
        }

        public string RPITitle
        {
            get
            {
                return GetProperty(() => RPITitle);
            }

            set
            {
                SetProperty(() => RPITitle, value);
            }
        }

        public string InputInstanceTitle
        {
            get
            {
                return GetProperty(() => InputInstanceTitle);
            }

            set
            {
                SetProperty(() => InputInstanceTitle, value);
            }
        }

        public string OutputInstanceTitle
        {
            get
            {
                return GetProperty(() => OutputInstanceTitle);
            }

            set
            {
                SetProperty(() => OutputInstanceTitle, value);
            }
        }

        public string ConfigureInstanceTitle
        {
            get
            {
                return GetProperty(() => ConfigureInstanceTitle);
            }

            set
            {
                SetProperty(() => ConfigureInstanceTitle, value);
            }
        }

        public ObservableCollection<EnumToMultiLanguage<PortSegmentStatus>> PortSegementEnableList
        {
            get
            {
                return GetProperty(() => PortSegementEnableList);
            }

            set
            {
                SetProperty(() => PortSegementEnableList, value);
            }
        }

        public int SelectedPortSegementEnableIndex
        {
            get
            {
                return GetProperty(() => SelectedPortSegementEnableIndex);
            }

            set
            {
                SetProperty(() => SelectedPortSegementEnableIndex, value);
            }
        }

        public int PortNumber
        {
            get
            {
                return GetProperty(() => PortNumber);
            }

            set
            {
                SetProperty(() => PortNumber, value);
            }
        }

        public string PortNumberTitle
        {
            get
            {
                return GetProperty(() => PortNumberTitle);
            }

            set
            {
                SetProperty(() => PortNumberTitle, value);
            }
        }

        public int LinkAddress
        {
            get
            {
                return GetProperty(() => LinkAddress);
            }

            set
            {
                SetProperty(() => LinkAddress, value);
            }
        }

        public string LinkAddressTitle
        {
            get
            {
                return GetProperty(() => LinkAddressTitle);
            }

            set
            {
                SetProperty(() => LinkAddressTitle, value);
            }
        }

        /// <summary>
        /// Only GENERAL_MODE can report an overflow. The comparison lifts to a nullable one, so a
        /// null ConfigureSizeValueRange gives false rather than throwing. Example: items of 4, 2
        /// and 8 bytes total 14; with an upper bound of 10 the result is true, and with 16 it is
        /// false.
        /// </summary>
        public bool IsOverConfigDataMaximumSize
        {
            get
            {
                bool retValue = false;
                if (this.DisplayMode == DisplayModeEnum.GENERAL_MODE)
                {
                    if (this.ConfigDataTotalBytes > this.ConfigureSizeValueRange?.UpperBound)
                    {
                        retValue = true;
                    }
                }

                return retValue;
            }
        }

        /// <summary>
        /// Sums ByteNumber over ConfigDataList in GENERAL_MODE only; any other mode, a null list or
        /// an empty list gives 0. The sum is an unchecked int, so the total wraps if it passes
        /// int.MaxValue.
        /// </summary>
        public int ConfigDataTotalBytes
        {
            get
            {
                int bytes = 0;
                if (this.DisplayMode == DisplayModeEnum.GENERAL_MODE &&
                     this.ConfigDataList != null)
                {
                    foreach (Configure configFile in ConfigDataList)
                    {
                        bytes += configFile.ByteNumber;
                    }
                }

                return bytes;
            }
        }

        /// <summary>
        /// Gives the configuration size upper bound in GENERAL_MODE and 0 in other modes. Unlike
        /// IsOverConfigDataMaximumSize, there is no ?. here, so ConfigureSizeValueRange must be set
        /// before this is read in GENERAL_MODE or a NullReferenceException follows.
        /// </summary>
        public decimal ConfigDataMaximumTotalBytes
        {
            get
            {
                decimal retValue = default(decimal);
                if (this.DisplayMode == DisplayModeEnum.GENERAL_MODE)
                {
                    retValue = this.ConfigureSizeValueRange.UpperBound;
                }

                return retValue;
            }
        }

        public decimal ConfigureSize
        {
            get
            {
                return GetProperty(() => ConfigureSize);
            }

            set
            {
                SetProperty(() => ConfigureSize, value);
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification, kept apart from the observable
        /// ConfigureSize.
        /// </summary>
        public decimal TmpConfigureSize { get; set; }

        public ObservableCollection<Configure> ConfigDataList
        {
            get
            {
                return GetProperty(() => ConfigDataList);
            }

            set
            {
                SetProperty(() => ConfigDataList, value);
            }
        }

        public Configure SelectConfigItem
        {
            get
            {
                return GetProperty(() => SelectConfigItem);
            }

            set
            {
                SetProperty(() => SelectConfigItem, value);
            }
        }

        /// <summary>
        /// Reads and writes the same stored value as SelectConfigItem, so a change through either
        /// name is seen through both.
        /// </summary>
        public Configure SelectConfigItems
        {
            get
            {
                return GetProperty(() => SelectConfigItem);
            }

            set
            {
                SetProperty(() => SelectConfigItem, value);
            }
        }

        /// <summary>
        /// Reads only the vendor id from the EDS named by SlaveEdsName and compares it with a fixed
        /// id; the device type and product code are not checked. vendorID starts at 0, so if
        /// GetVendor leaves it unchanged the result is false. No exception is caught here.
        /// </summary>
        public bool IsPrideTor()
        {
            bool ret = false;
            ushort vendorID = 0;
            ConnectionEds eds = new ConnectionEds();
            eds.GetVendor(this.SlaveEdsName, ref vendorID);
            if (vendorID == 799)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Needs the fixed vendor id, device type 12 and one of the two product codes 16641 or
        /// 16640; vendor and device type alone are not enough.
        /// </summary>
        public bool IsAS00SCM_RTU_Module()
        {
            bool ret = false;
            // Any exception from the EDS lookups is swallowed and the method returns false, so a
            // missing or unreadable EDS looks the same as a non-matching one.
            try
            {
                ushort vendorID = 0;
                ushort deviceType = 0;
                ushort productCode = 0;
                ConnectionEds eds = new ConnectionEds();
                eds.GetVendor(this.SlaveEdsName, ref vendorID);
                eds.GetDevType(this.SlaveEdsName, ref deviceType);
                eds.GetCode(this.SlaveEdsName, ref productCode);
                if (vendorID == 799 &&
                    deviceType == 12)
                {
                    if (productCode == 16641 ||
                        productCode == 16640)
                    {
                        ret = true;
                    }
                }
            }
            catch
            {
            }

            return ret;
        }

        /// <summary>
        /// Static, so it can be called without an instance and with any EDS name. All three values
        /// must match: the fixed vendor id, device type 12 and product code 16384. It has no try
        /// block, so lookup exceptions reach the caller.
        /// </summary>
        public static bool IsAH10EN_Module(string edsName)
        {
            bool ret = false;
            ushort vendorID = 0;
            ushort deviceType = 0;
            ushort productCode = 0;
            ConnectionEds eds = new ConnectionEds();
            eds.GetVendor(edsName, ref vendorID);
            eds.GetDevType(edsName, ref deviceType);
            eds.GetCode(edsName, ref productCode);
            if (vendorID == 799 &&
                deviceType == 12 &&
                productCode == 16384)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Returns a fixed EDS name string each time, with no lookup.
        /// </summary>
        public static string GetASCPU_FEN02EdsName()
        {
            return "031F000E023000010001";
        }

        /// <summary>
        /// Always returns false; no EDS is read.
        /// </summary>
        public bool IsAH10EMC_Motion()
        {
            return false;
        }

        /// <summary>
        /// Does not use SlaveEdsName; the caller passes the EDS name. As in IsAH10EN_Module, any
        /// exception from the lookups reaches the caller.
        /// </summary>
        public bool IsAH500Series_Device(string edsName) 
        {
            ushort vendorID = 0;
            ushort deviceType = 0;
            ushort productCode = 0;
            ConnectionEds eds = new ConnectionEds();
            eds.GetVendor(edsName, ref vendorID);
            eds.GetDevType(edsName, ref deviceType);
            eds.GetCode(edsName, ref productCode);
            // The five clauses share the fixed vendor id and device type 14 and differ only in
            // product code, so this amounts to a product code from 256 through 260 inclusive; for
            // example 258 passes and 261 does not.
            if ((vendorID == 799 && deviceType == 14
                    && productCode == 256)
                || (vendorID == 799 && deviceType == 14
                    && productCode == 257)
                || (vendorID == 799 && deviceType == 14
                    && productCode == 258)
                || (vendorID == 799 && deviceType == 14
                    && productCode == 259)
                || (vendorID == 799 && deviceType == 14
                    && productCode == 260))
            {
                return true;
            }

            return false;
        }
    }
}
