/*
 * Holds the hardware configuration of one network module and serves the device-facing interfaces
 * it declares: appearance, parameters, data exchange, function cards, remote racks, communication
 * flags, tags and support checks. It does this by returning itself from the base class's accessor
 * properties. A ParameterDataCreator owns the DDF versions and parameter values. The module mode
 * is worked out from the host product series, the module's place in the rack and its runtime
 * subclass, and it selects the DDF mode whose device range, ports, menus and normal-exchange items
 * the rest of the code reads. Constructors must create the parameter creator before the mode, and
 * the mode before data exchange, function cards and normal exchange. Modbus tables and other
 * exchange tables sit in separate lists, and the explicit interface methods route between them by
 * table id.
 */
using DataExchangeInfoRowTypeOptions = SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions;
using SolsaVel.Common.Communication.Protocol.DNP3;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Define.Appearance;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Define.Protocol;
using SolsaVel.Define.Protocol.Communication;
using SolsaVel.Define.Protocol.HWCONFIG;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.Define.Protocol.HWCONFIG.MappingTable;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase.HWCONFIG;
using SolsaVel.Network.DeviceBase.Module;
using SolsaVel.Network.DeviceBase.Properties;
using SolsaVel.Network.DeviceBase.Protocols;
using SolsaVel.Network.DeviceBase.Protocols.HWCONFIG.DataExchange.Dnp3;
using SolsaVel.Network.DeviceBase.Protocols.HWCONFIG.NormalExchange;
using SolsaVel.ProjectFile.V0008;
using static SolsaVel.ProjectFile.V0008.Dnp3;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// Each behaviour accessor of the base class, such as AppearanceImage, Register or
    /// ParameterBehavior, returns this same object, so every view shares one state. Subclasses
    /// change behaviour through the virtual hooks here, such as FunctionCardSlotChangedEvent,
    /// IsRequiredToSubscribePropertyChangedEvent and InitializeDataExchange, without reimplementing
    /// the interfaces.
    /// </summary>
    public class HardwareConfigurationImp : HardwareConfiguration, IAppearanceImage, IEvent, IProductInfo, IRegister, IParameterBehavior, IDataExchangeBehavior, IModbusDataExchangeBehavior, IFunctionCardBehavior, IRtuBehavior, ICommunication, ITagBehavior, ISupportInfo // 若有新介面需實作至這個類別，請將參數區以外的 implementation 複製到更下層的類別，避免發生有些類別有實作，有些類別沒有實作的問題
    {
        #region Backing Fields

        /// <summary>
        /// Starts as a success result. The Compile setter replaces it only with a failure, or with
        /// a success that follows a failure.
        /// </summary>
        private MyResult _compile = MyResult.OK();
        private string _minimumDdfVersion;
        private ModuleState _moduleState;
        /// <summary>
        /// Backing value for Enabled. The getter reports null for module types without an enable
        /// field. The copy constructor reads this value back through that getter, so for those
        /// types a copy stores null.
        /// </summary>
        private bool? _enabled = true;

        /// <summary>
        /// Concrete lists behind NormalExchangeInputList and NormalExchangeOutputList.
        /// InitializeNormalExchangeFromDdf assigns these same instances to the public properties,
        /// so items that UpdateNormalExchangeFromDdf adds or removes through the fields show up
        /// through the properties.
        /// </summary>
        private List<NormalExchangeItem> _normalExchangeInputList;
        private List<NormalExchangeItem> _normalExchangeOutputList;

        /// <summary>
        /// Data exchange tables that are not Modbus tables. The explicit IDataExchangeBehavior
        /// members look here when a table id is absent from the Modbus list, and
        /// SetDnp3DataExchangeTable picks the DNP3 tables out of it by type. Both constructors
        /// start it empty or copied; this class adds nothing to it.
        /// </summary>
        protected readonly List<IDataExchangeTable> _moreDataExchangeList;
        /// <summary>
        /// Modbus and Modbus TCP tables, one DdfDataExchange per DDF exchange entry.
        /// InitializeDataExchange fills it in the normal constructor, the copy constructor fills it
        /// with deep copies, and ReplaceDataExchangeTable swaps entries one by one.
        /// </summary>
        protected readonly List<IDdfDataExchange> _modbusDataExchangeList;

        #endregion Backing Fields

        /// <summary>
        /// Copy constructor used by Clone. Parameter data and both data exchange lists become new
        /// objects. Event handlers, version info and the text-only lists are created fresh, so the
        /// copy shares no subscribers with the source. Normal-exchange items are rebuilt from the
        /// DDF rather than copied, so this constructor does not carry over per-item state such as
        /// tag names.
        /// </summary>
        public HardwareConfigurationImp(HardwareConfigurationImp hardwareConfiguration)
        {
            IsMainModule = hardwareConfiguration.IsMainModule;
            IsGroupMaster = hardwareConfiguration.IsGroupMaster;
            HostDevice = hardwareConfiguration.HostDevice;

            // The creator is copied first because every later step that touches DdfInfo reads
            // through it, including DetailModuleType inside InitializeModuleMode.
            _parameterDataCreator = new ParameterDataCreator(hardwareConfiguration._parameterDataCreator);
            _minimumDdfVersion = hardwareConfiguration._minimumDdfVersion;
            // Version info is not copied; the clone starts with an empty ModuleVersionInfo.
            ModuleVersionInfo = new ModuleVersionInfo();

            // Read through ProductInfo, which is the source object itself, so these values pass
            // through the source's getters.
            Comment = hardwareConfiguration.ProductInfo.Comment;
            Enabled = hardwareConfiguration.ProductInfo.Enabled;

            // Each source entry is handed to the DdfDataExchange copy constructor, so the clone
            // edits its own table objects instead of the source's.
            _modbusDataExchangeList = new List<IDdfDataExchange>();
            foreach (var subDataExchange in hardwareConfiguration.ModbusDataExchangeList)
            {
                _modbusDataExchangeList.Add(new DdfDataExchange(subDataExchange as DdfDataExchange));
            }

            _moreDataExchangeList = new List<IDataExchangeTable>();
            // The other tables are copied through their own Clone, so edits on the copy do not
            // reach the source tables.
            foreach (var exchange in hardwareConfiguration._moreDataExchangeList)
            {
                _moreDataExchangeList.Add(exchange.Clone());
            }

            // New handler objects, not the source's, so subscribers of the original are not
            // notified by the copy.
            ImageModeChangeNotify = new MyEventHandler();
            RelatedToolbarParameterChangedNotify = new MyEventHandler();
            ChangeGroupCountEventNotify = new MyEventHandlerTWithoutGlobalSuspend<int>();
            ChangeRedundancyEventNotify = new MyEventHandlerTWithoutGlobalSuspend<AhRedundantPacket>();
            ChangeSpecificParameterEventNotify = new MyEventHandlerTWithoutGlobalSuspend<SpecificParameterChangedEventArgs>();

            // The module mode is recomputed from the same flags rather than copied. It must be set
            // before InitializeFunctionCard and the DDF mode lookup below, because both filter
            // ModeList by _moduleMode. Unlike the other constructor, this one does not call
            // InitializeDataExchange, since the Modbus list was already copied.
            InitializeModuleMode(hardwareConfiguration.IsMainModule, hardwareConfiguration.IsGroupMaster, hardwareConfiguration.HostDevice);
            InitializeFunctionCard();

            // When the DDF has no mode for this module mode, DeviceRange and the normal-exchange
            // lists stay unset.
            var ddfMode = DdfInfo.UserDefine.PLC.ModeList.FirstOrDefault(x => x.ModuleMode == _moduleMode);

            if (ddfMode != null)
            {
                DeviceRange = new DeviceRange(ddfMode.DeviceRange, UseIecRepresentation);

                InitializeNormalExchangeFromDdf();
            }

            // Both constructors start the text-only lists empty.
            NormalExchangeInputTextOnlyList = new List<NormalExchangeTextOnlyItem>();
            NormalExchangeOutputTextOnlyList = new List<NormalExchangeTextOnlyItem>();

            // Calls the box's own ChangeBoxType, not this class's, so the type is copied without
            // going through FunctionCardSlotChangedEvent. The slots are then re-added one by one
            // from the source box.
            _functionCardBox.ChangeBoxType(hardwareConfiguration._functionCardBox.Type);

            // copy function card slot information
            foreach (var functionCardSlot in hardwareConfiguration.FunctionCardBox.FunctionCardSlotList)
            {
                _functionCardBox.AddFunctionCardSlot(functionCardSlot.PhysicalPortId, functionCardSlot.Type);
            }

            // 為了討好 SE5 的舊架構, 不造成拉不動狀況才放這裡...等我哭死
            SubscribePropertyChangedEvent();
        }

        /// <summary>
        /// Builds a module for a DDF device id. The order matters. Flags and the parameter creator
        /// come first, then the module mode. Next the Modbus list is created before
        /// InitializeDataExchange fills it. Function cards and normal-exchange items come last, and
        /// each of them looks up the DDF mode through _moduleMode.
        /// </summary>
        public HardwareConfigurationImp(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
        {
            IsMainModule = isMainModule;
            IsGroupMaster = isGroupMaster;
            HostDevice = hostDevice;
            ModuleVersionInfo = new ModuleVersionInfo();

            _parameterDataCreator = new ParameterDataCreator(deviceId, isMainModule, isGroupMaster);

            ImageModeChangeNotify = new MyEventHandler();
            RelatedToolbarParameterChangedNotify = new MyEventHandler();
            ChangeGroupCountEventNotify = new MyEventHandlerTWithoutGlobalSuspend<int>();
            ChangeRedundancyEventNotify = new MyEventHandlerTWithoutGlobalSuspend<AhRedundantPacket>();
            ChangeSpecificParameterEventNotify = new MyEventHandlerTWithoutGlobalSuspend<SpecificParameterChangedEventArgs>();

            InitializeModuleMode(isMainModule, isGroupMaster, hostDevice);
            // Both lists must exist before InitializeDataExchange adds to them. Because that
            // method is virtual and called from this constructor, an override runs before any
            // derived constructor body.
            _modbusDataExchangeList = new List<IDdfDataExchange>();
            _moreDataExchangeList = new List<IDataExchangeTable>();

            InitializeDataExchange();
            InitializeFunctionCard();

            var ddfMode = DdfInfo.UserDefine.PLC.ModeList.FirstOrDefault(x => x.ModuleMode == _moduleMode);

            if (ddfMode != null)
            {
                DeviceRange = new DeviceRange(ddfMode.DeviceRange, UseIecRepresentation);

                InitializeNormalExchangeFromDdf();
            }

            NormalExchangeInputTextOnlyList = new List<NormalExchangeTextOnlyItem>();
            NormalExchangeOutputTextOnlyList = new List<NormalExchangeTextOnlyItem>();

            // 為了討好 SE5 的舊架構, 不造成拉不動狀況才放這裡...等我哭死
            SubscribePropertyChangedEvent();
        }

        #region Properties

        /// <summary>
        /// DDF data is read from the parameter creator on each access, so after a version switch
        /// these members report the newly selected version.
        /// </summary>
        public override IEnumerable<IDdfInfo> DdfInfoList => _parameterDataCreator.DdfInfoList;

        public override IDdfInfo DdfInfo => _parameterDataCreator.DdfInfo;

        public override string CurrentDdfVersion => _parameterDataCreator.CurrentDdfVersion;

        /// <summary>
        /// Every accessor from here down returns this object cast to the requested interface.
        /// </summary>
        public override IAppearanceImage AppearanceImage => this;

        public override ITagBehavior TagBehavior => this;

        public override IEvent NotifyEvent => this;

        public override IRegister Register => this;

        public override IRtuBehavior RtuBehavior => this;

        public override IProductInfo ProductInfo => this;

        public override IParameterBehavior ParameterBehavior => this;

        public override IDataExchangeBehavior OtherDataExchangeBehavior => this;

        public override IModbusDataExchangeBehavior DataExchangeBehavior => this;

        public override ICommunication Communication => this;

        public override IFunctionCardBehavior FunctionCardBehavior => this;

        public override ISupportInfo SupportInfo => this;

        /// <summary>
        /// Raises ImageModeChangeNotify only on an actual change, so setting the same state twice
        /// triggers one repaint.
        /// </summary>
        public override ModuleState ModuleState
        {
            get => _moduleState;
            set
            {
                if (_moduleState == value)
                {
                    return;
                }

                _moduleState = value;
                ImageModeChangeNotify.Invoke();
            }
        }

        /// <summary>
        /// Setter rules: the same instance is ignored, and an OK replacing an OK is ignored so the
        /// first OK object is kept. Any failure replaces the current value, and a success after a
        /// failure replaces it too. Each accepted change raises ImageModeChangeNotify.
        /// </summary>
        public override MyResult Compile
        {
            get { return _compile; }
            set
            {
                if (ReferenceEquals(_compile, value))
                {
                    return;
                }

                if (_compile != null && _compile.Result && value.Result)
                {   // Compile 只會經由錯誤轉為沒有錯誤, 不會有從沒錯誤變回有錯誤的情況
                    return;
                }

                _compile = value;
                ImageModeChangeNotify.Invoke();
            }
        }

        #region Protected Properties

        /// <summary>
        /// Set only in the constructors and never replaced, so every DDF version switch changes
        /// this one creator in place.
        /// </summary>
        protected ParameterDataCreator _parameterDataCreator { get; }

        /// <summary>
        /// Chosen by InitializeModuleMode and used as the key into the DDF ModeList by
        /// GetModeInformation, the constructors and GetDdfInfoDeviceRange.
        /// </summary>
        protected ModuleMode _moduleMode { get; set; }

        protected FunctionCardBox _functionCardBox { get; set; }

        protected bool IsMainModule { get; set; }

        protected bool IsGroupMaster { get; set; }

        protected RoughProductSeries HostDevice { get; set; }

        #endregion Protected Properties

        #endregion Properties

        #region Methods

        #region Public

        #region Implement HardwareConfiguration

        /// <summary>
        /// Uses reflection so a subclass is copied as its own type. It first tries a public
        /// constructor taking the runtime type, then one taking HardwareConfigurationImp. Only when
        /// neither exists does it use the base copy constructor, which yields a plain
        /// HardwareConfigurationImp and drops the subclass. For example, Sub(Sub other) is found by
        /// the first lookup and Sub(HardwareConfigurationImp other) by the second.
        /// </summary>
        public override HardwareConfiguration Clone()
        {
            HardwareConfigurationImp copyModuleHardwareConfigurationInformation;
            Type type = GetType();
            var ctor1 = type.GetConstructor(new[] { type });
            if (ctor1 == null)
            {
                var ctor2 = type.GetConstructor(new[] { typeof(HardwareConfigurationImp) });
                if (ctor2 == null)
                {
                    copyModuleHardwareConfigurationInformation = new HardwareConfigurationImp(this);
                }
                else
                {
                    copyModuleHardwareConfigurationInformation = (HardwareConfigurationImp)ctor2.Invoke(new object[] { this });
                }
            }
            else
            {
                copyModuleHardwareConfigurationInformation = (HardwareConfigurationImp)ctor1.Invoke(new object[] { this });
            }

            return copyModuleHardwareConfigurationInformation;
        }

        #endregion Implement HardwareConfiguration

        #region Implement IDdfInfo

        /// <summary>
        /// Each of the four version-switching methods lets the parameter creator select and load a
        /// DDF, then passes the outcome to PostProcessChangeDdfVersion. Device ranges and
        /// normal-exchange items are refreshed only when the switch succeeded, while notification
        /// and resubscription happen either way.
        /// </summary>
        public override bool ChangeDdfVersion(string version)
        {
            bool ok = _parameterDataCreator.ChangeDdfVersion(version);

            PostProcessChangeDdfVersion(ok);

            return ok;
        }

        public override bool ChangeToMostCompatibleDdfVersion(string targetVersion)
        {
            bool ok = _parameterDataCreator.ChangeToMostCompatibleDdfVersion(targetVersion);

            PostProcessChangeDdfVersion(ok);

            return ok;
        }

        public override bool ChangeToClosetDdfVersion(string targetVersion, bool selectLower)
        {
            bool ok = _parameterDataCreator.ChangeToClosetDdfVersion(targetVersion, selectLower);

            PostProcessChangeDdfVersion(ok);

            return ok;
        }

        public override bool ChangeToLatestDdfVersion()
        {
            bool ok = _parameterDataCreator.ChangeToLatestDdfVersion();

            PostProcessChangeDdfVersion(ok);

            return ok;
        }

        /// <summary>
        /// Expects the DDF to define a mode for the current module mode, because the result of
        /// GetModeInformation is used directly.
        /// </summary>
        public override IReadOnlyList<IPhysicalPort> GetPhysicalPorts()
        {
            return GetModeInformation().PhysicalPortList;
        }

        public override int GetMaxSupportModuleCount()
        {
            return int.MaxValue; // 這個方法還沒被使用, 同時考慮到 GetMaximumModuleCount 是靜態的方式目前無法實作在共用模組, 所以就這樣回傳...
        }

        /// <summary>
        /// An unknown port id gives an empty list instead of an exception. A known port yields its
        /// protocol types lazily.
        /// </summary>
        public override IEnumerable<ProtocolType> GetSupportProtocolListByPortId(int portId)
        {
            var physicalPort = GetModeInformation()
                .PhysicalPortList.FirstOrDefault(x => x.Id == portId);

            if (physicalPort == null)
            {
                return new List<ProtocolType>();
            }

            return physicalPort.SupportProtocolList.Select(x => x.ProtocolType);
        }

        /// <summary>
        /// Reloads the DDF under the device id found from the product code of the current DDF
        /// version, keeping the main-module and group-master flags, and returns that id. A blank
        /// Name throws NotSupportedException, and so does a failed id lookup.
        /// </summary>
        public override int Reload()
        {
            if (string.IsNullOrWhiteSpace(Name))
            {
                throw new NotSupportedException(); // 使用這個方法前須確定產品必須是存在的, 不存在就無法定義了
            }

            MyResult<int> result = DiaReader.GetDiaDeviceIdByProdCode(DdfInfoList.FirstOrDefault(x => x.Basic.FWVer == CurrentDdfVersion).Basic.Device.ProdCode);
            if (!result.Result)
            {
                throw new NotSupportedException();
            }

            int id = result.ReturnValue;

            _parameterDataCreator.ReloadDdf(id, IsMainModule, IsGroupMaster);

            OnPropertyChanged(nameof(CurrentDdfVersion));

            return result.ReturnValue;
        }

        /// <summary>
        /// Same mode lookup as GetModeInformation, reported as a result: a failure with an empty
        /// message when the DDF has no mode for this module mode.
        /// </summary>
        public override MyResult<IDeviceRange> GetDdfInfoDeviceRange()
        {
            var ddfMode = DdfInfo.UserDefine.PLC.ModeList.FirstOrDefault(x => x.ModuleMode == _moduleMode);

            return ddfMode != null ? MyResult<IDeviceRange>.OK(ddfMode.DeviceRange) : MyResult<IDeviceRange>.Failure(string.Empty);
        }

        /// <summary>
        /// Drops any existing items and rebuilds both lists from the DDF mode, pairing each DDF
        /// item with the input or output part of DeviceRange. DeviceRange must already be assigned.
        /// Both public properties are then pointed at the new lists.
        /// </summary>
        public override void InitializeNormalExchangeFromDdf()
        {
            _normalExchangeInputList = new List<NormalExchangeItem>();

            var deviceRange = GetModeInformation();

            foreach (var item in deviceRange.NormalExchangeInputList)
            {
                _normalExchangeInputList.Add(new NormalExchangeItem(item, DeviceRange.Input));
            }

            _normalExchangeOutputList = new List<NormalExchangeItem>();
            foreach (var item in deviceRange.NormalExchangeOutputList)
            {
                _normalExchangeOutputList.Add(new NormalExchangeItem(item, DeviceRange.Output));
            }

            NormalExchangeInputList = _normalExchangeInputList;
            NormalExchangeOutputList = _normalExchangeOutputList;
        }

        /// <summary>
        /// Checks the module itself first, then an FFTP01 card in its function card box. Returns
        /// null when neither provides the interface.
        /// </summary>
        public override IIndustrialInternetOfThings GetIndustrialInternetOfThings()
        {
            if (this is IIndustrialInternetOfThings iiot)
            {
                return iiot;
            }

            var card = this.FunctionCardBehavior.FunctionCardBox.AsFFTP01;
            if (card != null)
            {
                return card;
            }

            return null;
        }

        /// <summary>
        /// Merges the DDF items into the existing lists by ItemId and keeps the surviving item
        /// objects, so their tag data stays. For example, with current ids {1,2,3} and DDF ids
        /// {1,2,4}, item 4 is added, items 1, 2 and 4 are reset from their DDF entries, and item 3
        /// is removed. This relies on InitializeNormalExchangeFromDdf having run, because the
        /// public lists are the backing fields.
        /// </summary>
        public override void UpdateNormalExchangeFromDdf()
        {
            var deviceRange = GetModeInformation();

            // update new items or add new item
            foreach (var item in deviceRange.NormalExchangeInputList)
            {
                // Reads through the public list, which is the backing list itself, so an item
                // added here is seen by later checks in this loop.
                if (NormalExchangeInputList.FirstOrDefault(x => x.ItemId == item.ItemId) == null)
                {
                    _normalExchangeInputList.Add(new NormalExchangeItem(item, DeviceRange.Input));
                }
            }

            foreach (var item in deviceRange.NormalExchangeOutputList)
            {
                if (NormalExchangeOutputList.FirstOrDefault(x => x.ItemId == item.ItemId) == null)
                {
                    _normalExchangeOutputList.Add(new NormalExchangeItem(item, DeviceRange.Output));
                }
            }

            // prepare to remove items at first
            var toRemove = new List<NormalExchangeItem>();

            // Removal waits until the loop ends, because removing from a List while enumerating it
            // throws InvalidOperationException.
            foreach (var oldItem in NormalExchangeInputList)
            {
                var item = deviceRange.NormalExchangeInputList.FirstOrDefault(x => x.ItemId == oldItem.ItemId);
                if (item != null)
                {
                    // Items just added above are reset here as well, with the same DDF entry they
                    // were built from.
                    oldItem.ResetItem(item);
                }
                else
                {
                    toRemove.Add(oldItem);
                }
            }

            foreach (var item in toRemove)
            {
                _normalExchangeInputList.Remove(item);
            }

            // The same buffer is reused for the output side, so it is cleared first.
            toRemove.Clear();

            foreach (var oldItem in NormalExchangeOutputList)
            {
                var item = deviceRange.NormalExchangeOutputList.FirstOrDefault(x => x.ItemId == oldItem.ItemId);
                if (item != null)
                {
                    oldItem.ResetItem(item);
                }
                else
                {
                    toRemove.Add(oldItem);
                }
            }

            foreach (var item in toRemove)
            {
                _normalExchangeOutputList.Remove(item);
            }
        }

        #endregion Implement IDdfInfo

        #endregion Public

        #region Protected

        /// <summary>
        /// Returns null when the DDF defines no mode for _moduleMode. Every caller in this class
        /// uses the result directly and so expects the mode to exist.
        /// </summary>
        protected IMode GetModeInformation()
        {
            return DdfInfo.UserDefine.PLC.ModeList.FirstOrDefault(x => x.ModuleMode == _moduleMode);
        }

        /// <summary>
        /// Always starts from a Type0 box for the current mode. Only when at least one physical
        /// port of the mode lists function cards does it switch to Type1. A DDF that cannot supply
        /// Type1 then makes construction fail.
        /// </summary>
        protected void InitializeFunctionCard()
        {
            _functionCardBox = new FunctionCardBox(FunctionCardBoxType.Type0, _moduleMode, DdfInfo);

            // 如果 DDF 定義的模組中, 沒有任何一個有功能卡就不繼續啟始化
            if (!GetModeInformation().PhysicalPortList.Where(x => x.FunctionCardList.Any()).Any())
            {
                return;
            }

            try
            {
                // 預設功能卡盒型態 1, Some DDF has different, so use this
                _functionCardBox.ChangeBoxType(FunctionCardBoxType.Type1);
            }
            catch
            {   // 如果因為 DDF 沒定義導致未設定成功, 就會噴例外喔
                throw new Exception("DDF need a default function card box setting if it supports function card box!");
            }
        }

        /// <summary>
        /// Builds the card id as "0x" plus the slot value in uppercase hex without padding; a slot
        /// value of 26 gives "0x1A". It compares that as an exact string with every card's ModuleID
        /// across all ports, so ModuleID must be written in that same form. A match returns CardNo
        /// in uppercase hex with no prefix, and no match returns "0x0000".
        /// </summary>
        protected string GetFunctionCardNoByFunctionCardSlotType(FunctionCardSlotType slotType)
        {
            string functionCardId = "0x" + ((int)slotType).ToString("X");
            var card = GetModeInformation()
                .PhysicalPortList.SelectMany(x => x.FunctionCardList)
                .FirstOrDefault(y => y.ModuleID == functionCardId);

            return card != null ? card.CardNo.ToString("X") : "0x0000";
        }

        /// <summary>
        /// 有些時候為了配合 DDF 的資訊, PLC 參數的 MIN 與 MAX 會需要根據 DDF 來改變, 此時如果要使用固定的參數會導致與 DDF 資訊不符或是讀參數值讀不到
        /// 但是有的參數沒有範圍, 此時就不用改變, 使用固定的值然後 return false
        /// 這個方法並不是用來判斷 PLC 參數是否存在, PLC 參數是否存在要使用 PlcParameter 的 ContainParameter 方法
        /// </summary>
        /// <param name="paramN">PLC 參數編號</param>
        /// <param name="min">最小值</param>
        /// <param name="max">最大值</param>
        /// <returns>true 代表可以使用此方法計算到正確的參數範圍, false 代表在此方法不使用 DDF 計算參數範圍</returns>
        protected bool GetParameterRangeLimit(int paramN, out int min, out int max)
        {
            // The DDF stores Min and Max as hex strings. A parse error, or any other exception,
            // gives the same outcome as a missing parameter: 0 and 0 with false.
            try
            {
                var param = DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == paramN);

                if (param != null)
                {
                    min = param.Min.ConvertHexStringToInt32();
                    max = param.Max.ConvertHexStringToInt32();
                    return true;
                }

                min = 0;
                max = 0;
                return false;
            }
            catch
            {
                min = 0;
                max = 0;
                return false;
            }
        }

        /// <summary>
        /// Hook behind AddFunctionCardSlot, RemoveFunctionCardSlot and ChangeBoxType. The base does
        /// nothing and returns false, so slot changes take effect only in subclasses that override
        /// it.
        /// </summary>
        protected virtual bool FunctionCardSlotChangedEvent(int? functionCardPortId, FunctionCardSlotType slotType)
        {
            return false;
        }

        /// <summary>
        /// Takes the compared number from a single bit of the parameter when SrcBitNo is set,
        /// otherwise from the whole value, reading either one as hex. For example, a value that
        /// converts to 10, tested with Match against SrcValue1 10, gives true. A condition the
        /// switch does not list throws NotImplementedException.
        /// </summary>
        protected bool IsMatchCondition(IAssocPar assocPar, IDdfParameterValue ddfParameterValue)
        {
            int value = 0;
            if (assocPar.SrcBitNo != null)
            {
                value = ddfParameterValue.GetSetNValue((int)assocPar.SrcBitNo).ConvertHexStringToInt32();
            }
            else
            {
                value = ddfParameterValue.Value.ConvertHexStringToInt32();
            }

            switch (assocPar.Condition)
            {
                case Condition.GreaterOrEqual:
                    return value <= assocPar.SrcValue1 && !(value < assocPar.SrcValue2);
                case Condition.LessOrEqual:
                    return value < assocPar.SrcValue1 || value > assocPar.SrcValue2;
                case Condition.Match:
                    return value == assocPar.SrcValue1;
                case Condition.NoMatch:
                    return value != assocPar.SrcValue1;
                case Condition.GraterThan:
                    return value > assocPar.SrcValue1;
                case Condition.LessThan:
                    return value < assocPar.SrcValue1;
                case Condition.NoLessLimit:
                    return value >= assocPar.SrcValue1;
                case Condition.NoMoreLimit:
                    return value <= assocPar.SrcValue1;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Empty by default. Subclasses override it to react to parameter edits, and they only get
        /// events from values accepted by IsRequiredToSubscribePropertyChangedEvent.
        /// </summary>
        protected virtual void DdfParameterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Attaches the handler to each current parameter value the filter accepts; with the base
        /// filter returning false, nothing is attached. It runs again after every DDF version
        /// switch, so values of the new version also get the handler.
        /// </summary>
        protected void SubscribePropertyChangedEvent()
        {
            foreach (var ddfParameterValue in DdfParameterValueList)
            {
                if (IsRequiredToSubscribePropertyChangedEvent(ddfParameterValue))
                {
                    ((INotifyPropertyChanged)ddfParameterValue).PropertyChanged += this.DdfParameterValue_PropertyChanged;
                }
            }
        }

        protected virtual bool IsRequiredToSubscribePropertyChangedEvent(IDdfParameterValue ddfParameterValue)
        {
            return false;
        }

        /// <summary>
        /// Turns each Modbus or Modbus TCP exchange entry of every physical port into a
        /// DdfDataExchange keyed by the entry's id. Entries of other protocols are not added here.
        /// Ports are read through GetPhysicalPorts, so _moduleMode must already be set.
        /// </summary>
        protected virtual void InitializeDataExchange()
        {
            var ports = GetPhysicalPorts();
            foreach (var port in ports)
            {
                var exchanges = port.DataExchangeList;
                foreach (var exchange in exchanges)
                {
                    switch (exchange.ProtocolType)
                    {
                        case ProtocolType.Modbus:
                        case ProtocolType.ModbusTCP:
                            {
                                var ex = new DdfDataExchange((int)exchange.Id, exchange);

                                _modbusDataExchangeList.Add(ex);
                                break;
                            }
                    }
                }
            }
        }

        #endregion Protected

        #region Private

        /// <summary>
        /// Only a successful switch reloads device ranges. Notification and resubscription run even
        /// after a failure, so listeners see whichever version is current.
        /// </summary>
        private void PostProcessChangeDdfVersion(bool ok)
        {
            if (ok)
            {
                ReloadDeviceRangeInfo();
            }

            OnPropertyChanged(nameof(CurrentDdfVersion));
            SubscribePropertyChangedEvent();
        }

        /// <summary>
        /// Keeps the existing DeviceRange object and sets new range data on its input and output
        /// parts instead of creating a new one. It then merges the normal-exchange items against
        /// the DDF mode.
        /// </summary>
        private void ReloadDeviceRangeInfo()
        {
            var ddfMode = GetModeInformation();

            // Reload DeviceRange Information
            DeviceRange.Input.SetDeviceRangeInformation(ddfMode.DeviceRange.InputDeviceRange, UseIecRepresentation);
            DeviceRange.Output.SetDeviceRangeInformation(ddfMode.DeviceRange.OutputDeviceRange, UseIecRepresentation);

            UpdateNormalExchangeFromDdf();
        }

        /// <summary>
        /// Builds the tag address and data type string of an input item. On X ranges the first
        /// element is word.0 and the last is word.(Length-1); on WORD ranges they are word and
        /// word+Length-1. For example, StartValue 100, WordBegin 2, Length 16 on X gives 102.0 and
        /// 102.15, so the type becomes ARRAY [16] OF the unit and the address X102.0. Length 1 on
        /// WORD gives 102 for both, so the type is the plain unit. Any other data type leaves both
        /// numbers empty, giving the plain unit and just the type name as address.
        /// </summary>
        private void
            GetInputDeviceAddress(NormalExchangeItem item, out string address, out string dataUnit)
        {
            string num1 = string.Empty;
            string num2 = string.Empty;
            switch (DeviceRange.Input.DataType)
            {
                case DataType.X:
                    num1 = (DeviceRange.Input.StartValue + (int)item.WordBegin) + ".0";
                    num2 = (DeviceRange.Input.StartValue + (int)item.WordBegin) + "." + (item.Length - 1L);
                    break;
                case DataType.WORD:
                    num1 = (DeviceRange.Input.StartValue + (int)item.WordBegin).ToString();
                    num2 = (DeviceRange.Input.StartValue + item.WordBegin + item.Length - 1U).ToString();
                    break;
            }
            if (num1 == num2)
                dataUnit = item.DataUnit.GetISPAttribute();
            else
                dataUnit = string.Format("ARRAY [{0}] OF {1}", item.Length, item.DataUnit.GetISPAttribute());
            address = DeviceRange.Input.DataType + num1;
        }

        /// <summary>
        /// Output counterpart of GetInputDeviceAddress, with Y in place of X and DeviceRange.Output
        /// in place of Input; the same rules and example apply.
        /// </summary>
        private void
            GetOutputDeviceAddress(NormalExchangeItem item, out string address, out string dataUnit)
        {
            string num1 = string.Empty;
            string num2 = string.Empty;
            switch (DeviceRange.Output.DataType)
            {
                case DataType.Y:
                    num1 = (DeviceRange.Output.StartValue + (int)item.WordBegin) + ".0";
                    num2 = (DeviceRange.Output.StartValue + (int)item.WordBegin) + "." + (item.Length - 1L);
                    break;
                case DataType.WORD:
                    num1 = (DeviceRange.Output.StartValue + (int)item.WordBegin).ToString();
                    num2 = (DeviceRange.Output.StartValue + item.WordBegin + item.Length - 1U).ToString();
                    break;
            }
            if (num1 == num2)
                dataUnit = item.DataUnit.GetISPAttribute();
            else
                dataUnit = string.Format("ARRAY [{0}] OF {1}", item.Length, item.DataUnit.GetISPAttribute());
            address = DeviceRange.Output.DataType + num1;
        }

        /// <summary>
        /// Picks the DDF mode from the host series, the main-module and group-master flags, the
        /// runtime subclass and DetailModuleType. DetailModuleType reads the DDF, so the parameter
        /// creator must exist first. For example, under AH500 a module that is not As00ScmFEN02 and
        /// whose DDF says MainModule gets NormalModule; otherwise it gets
        /// NormalModuleOnAHBasedBoard. A host series not listed throws NotImplementedException.
        /// </summary>
        private void InitializeModuleMode(bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
        {
            switch (hostDevice)
            {
                case RoughProductSeries.AS200:
                    {
                        if (isMainModule)
                        {
                            if (this is As00ScmFEN02)
                            {
                                _moduleMode = ModuleMode.MainModuleOnAS300Fen02;
                            }
                            else
                            {
                                _moduleMode = ModuleMode.MainModuleOnAH500;
                            }
                        }
                        else if (isGroupMaster)
                        {
                            _moduleMode = ModuleMode.GroupMaster;
                        }
                        else
                        {
                            if (DetailModuleType == DetailModuleType.MainModule)
                            {
                                _moduleMode = ModuleMode.NormalModule;
                            }
                            else
                            {
                                _moduleMode = ModuleMode.NormalModuleOnAHBasedBoard;
                            }
                        }

                        break;
                    }

                case RoughProductSeries.AH500:
                    {
                        if (this is As00ScmFEN02)
                        {
                            _moduleMode = ModuleMode.MasterOn300;
                        } // AS EHTERCAT
                        else
                        {
                            if (DetailModuleType == DetailModuleType.MainModule)
                            {
                                _moduleMode = ModuleMode.NormalModule;
                            }
                            else
                            {
                                _moduleMode = ModuleMode.NormalModuleOnAHBasedBoard;
                            }
                        }

                        break;
                    }

                // A station's master node is made with no host device (default): its rack is its own.
                case RoughProductSeries.NONE:
                case RoughProductSeries.AS300_AH300:
                    {
                        if (this is As00ScmFEN02)
                        {
                            _moduleMode = ModuleMode.MasterOn300;
                        }
                        else if (this is AsFFTP01)
                        {
                            _moduleMode = ModuleMode.MainModuleOnAS200;
                        }
                        else
                        {
                            if (DetailModuleType == DetailModuleType.MainModule)
                            {
                                _moduleMode = ModuleMode.NormalModule;
                            }
                            else
                            {
                                _moduleMode = ModuleMode.NormalModuleOnAHBasedBoard;
                            }
                        }

                        break;
                    }

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Casts each card's hex ModuleID straight to the slot enum, so an id read as 26 becomes
        /// slot value 26. A number the enum does not name still passes through as that number.
        /// </summary>
        private List<FunctionCardSlotType> GetFunctionCardSlotTypeList(IReadOnlyList<IFunctionCard> functionCardList)
        {
            var functionCardSlotTypeList = new List<FunctionCardSlotType>();
            foreach (var functionCard in functionCardList)
            {
                var functionCardSlotType = (FunctionCardSlotType)functionCard.ModuleID.ConvertHexStringToInt32();
                functionCardSlotTypeList.Add(functionCardSlotType);
            }

            return functionCardSlotTypeList;
        }

        #endregion Private

        #endregion Methods

        #region IUiElement

        #region Properties

        /// <summary>
        /// Returns a new Bitmap on every call, so the caller owns it and must dispose it, as
        /// GetModuleDiagramImage does. Without DDF data or a DDF icon, the built-in unknown image
        /// is used. Disabled states get a transparent rendering made from a temporary copy, which
        /// is disposed here.
        /// </summary>
        public Image Image
        {
            get
            {
                if (DdfInfo == null)
                {
                    return Resources.unknown_30x65;
                }

                Image moduleImage;
                if (DdfInfo.Basic.NetworkIcon != null)
                {
                    moduleImage = DdfInfo.Basic.NetworkIcon;
                }
                else
                {
                    moduleImage = Resources.unknown_30x65;
                }

                if (ModuleState == ModuleState.Disable || ModuleState == ModuleState.DisableWithErrorMsg)
                {
                    using (var copy = new Bitmap(moduleImage))
                    {
                        return copy.TransparentImage(AppearanceDefine.TRANSPARENT_IMAGE);
                    }
                }

                return new Bitmap(moduleImage);
            }
        }

        public MyEventHandlerTWithoutGlobalSuspend<int> ChangeGroupCountEventNotify { get; set; }

        /// <summary>
        /// 當 UI 介面需要更換底色或圖片時, 就需要通知 PlcEditor 作出對應的顯示
        /// </summary>
        public MyEventHandler ImageModeChangeNotify { get; set; }

        public MyEventHandler RelatedToolbarParameterChangedNotify { get; set; }

        public MyEventHandlerTWithoutGlobalSuspend<AhRedundantPacket> ChangeRedundancyEventNotify { get; set; }

        public MyEventHandlerTWithoutGlobalSuspend<SpecificParameterChangedEventArgs> ChangeSpecificParameterEventNotify
        { get; set; }

        #endregion Properties

        #region Methods

        #region Public

        /// <summary>
        /// Forwards to the function card box's notifier, so the subscription lives on the box
        /// object.
        /// </summary>
        public bool SubscribeSlotChangedNotify(object observer, Action<SlotChangedEventArgs> notifyFunction)
        {
            return _functionCardBox.SlotChangedNotify.Subscribe(observer, notifyFunction);
        }

        /// <summary>
        /// Removal is keyed by the observer alone; notifyFunction is not passed on, so everything
        /// that observer registered is removed. Unsubscribing from the toolbar notifier below works
        /// the same way.
        /// </summary>
        public void UnsubscribeSlotChangedNotify(object observer, Action<SlotChangedEventArgs> notifyFunction)
        {
            _functionCardBox.SlotChangedNotify.Unsubscribe(observer);
        }

        public bool SubscribeRelatedToolbarParameterChangedNotify(object observer, Action notifyFunction)
        {
            return RelatedToolbarParameterChangedNotify.Subscribe(observer, notifyFunction);
        }

        public void UnsubscribeRelatedToolbarParameterChangedNotify(object observer, Action notifyFunction)
        {
            RelatedToolbarParameterChangedNotify.Unsubscribe(observer);
        }

        #endregion Public

        #endregion Methods

        #endregion IUiElement

        #region IUiElement Implementation

        public virtual RectangleF GetExtensionIOImagePosition()
        {
            return new RectangleF();
        }

        public virtual RectangleF GetFunctionCardSlotImagePosition(int? functionCardPhysicalPortId)
        {
            return new RectangleF();
        }

        /// <summary>
        /// Puts the error light at 60% of the diagram width and 10% of its height, with zero size.
        /// For example, a 30 by 61 diagram gives X 18 and Y 6.1.
        /// </summary>
        public virtual RectangleF GetErrorLight()
        {
            var rec = GetModuleDiagramImage();
            return new RectangleF() { X = 0.6f * rec.Width, Y = 0.1f * rec.Height };
        }

        public virtual RectangleF GetRunStopLight()
        {
            return new RectangleF();
        }

        /// <summary>
        /// Centres a 12-pixel icon horizontally and puts its top 5 pixels above three quarters of
        /// the height. For example, a 30 by 60 diagram gives X 9 and Y 40.
        /// </summary>
        public RectangleF GetErrorIcon()
        {
            var rec = GetModuleDiagramImage();
            return new RectangleF() { X = (float)(0.5 * rec.Width) - 6, Y = (float)(0.75 * rec.Height) - 5 }; // Icon size = 12, 12
        }

        public RectangleF GetModuleLabel()
        {
            return new RectangleF() { X = 0, Y = -30, Width = 50, Height = 1 }; // keep old version behavior
        }

        /// <summary>
        /// Height is MODULE_HEIGHT minus padding on both sides, and width is scaled from the
        /// current Image to keep its aspect ratio. For example, if that height were 65, a 30 by 65
        /// icon would give width 30. Image is built and disposed on every call, so each call
        /// creates a bitmap.
        /// </summary>
        public RectangleF GetModuleDiagramImage()
        {
            using (var image = Image)
            {
                return new RectangleF()
                {
                    Height = AppearanceDefine.MODULE_HEIGHT - 2 * AppearanceDefine.PADDING_SIZE,
                    Width = image.Width * (AppearanceDefine.MODULE_HEIGHT - 2 * AppearanceDefine.PADDING_SIZE) / image.Height,
                };
            }
        }

        /// <summary>
        /// X is half the diagram width minus 5, and Y lies 3 below the diagram. For example, a 30
        /// by 61 diagram gives X 10 and Y 64.
        /// </summary>
        public RectangleF GetModuleDisableIcon()
        {
            var imageSize = GetModuleDiagramImage();
            return new RectangleF() // Icon size = 16, 16
            { X = imageSize.Width / 2 - 5, Y = imageSize.Height + 3 };
        }

        #endregion IUiElement Implementation

        #region IModuleHardwareConfiguration

        #region Properties

        /// <summary>
        /// Read from the DDF of the current version on each access, so it changes after a DDF
        /// switch.
        /// </summary>
        public DetailModuleType DetailModuleType => DdfInfo.Product.ProductInformation.ProdFuncName;

        /// <summary>
        /// Folds the DDF product series into a coarser DeviceType. AH500, AH and Firefly_GIMv3 map
        /// to AH500, AS300_AH300 and AS map to AS300, and EtherCAT_Slave and IFD map to themselves.
        /// Any other series throws NotImplementedException, which reaches AddModbusDataExchangeInfo
        /// and the register lookups in GetDataExchangeRow.
        /// </summary>
        public DeviceType DeviceType
        {
            get
            {
                switch (DdfInfo.Product.ProductInformation.ProdSeries)
                {
                    case RoughProductSeries.AH500:
                    case RoughProductSeries.AH:
                    case RoughProductSeries.Firefly_GIMv3:
                        {
                            return DeviceType.AH500;
                        }

                    case RoughProductSeries.AS300_AH300:
                    case RoughProductSeries.AS:
                        {
                            return DeviceType.AS300;
                        }

                    case RoughProductSeries.EtherCAT_Slave:
                        {
                            return DeviceType.EtherCAT_Slave;
                        }

                    case RoughProductSeries.IFD:
                        {
                            return DeviceType.IFD;
                        }

                    default:
                        throw new NotImplementedException();
                }
            }
        }

        public ModuleVersionInfo ModuleVersionInfo { get; private set; }

        public string Comment { get; set; }

        /// <summary>
        /// Null means the enable field does not apply: either no DDF matches the current version,
        /// or the module is an ExpansionCardIOModule or a MainModule. The setter stores the value
        /// for any type and raises PropertyChanged every time.
        /// </summary>
        public bool? Enabled
        {
            get
            {
                var ddfInfo = DdfInfoList.FirstOrDefault(x => x.Basic.FWVer == CurrentDdfVersion);
                if (ddfInfo == null)
                {
                    return null;
                }

                if (ddfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.ExpansionCardIOModule ||
                    ddfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.MainModule)
                {
                    return null; // these module types don't have enable field, keep it null to avoid access wrong address
                }

                return _enabled;
            }
            set
            {
                _enabled = value;

                OnPropertyChanged(nameof(Enabled));
            }
        }

        /// <summary>
        /// Product type of the DDF entry for the current version. Reload treats a blank value as no
        /// product.
        /// </summary>
        public string Name => DdfInfoList.FirstOrDefault(x => x.Basic.FWVer == CurrentDdfVersion).Product.ProductInformation.ProdType;

        /// <summary>
        /// AS-Series Module Enable Flag 20190620
        /// HF Transfer Module
        /// HC2 Serial Module
        /// PSF Encoder/Counter Module
        /// PSF Simple Positioning Module
        /// Multi-Port Serial Module
        /// Multi-Axis Servo Positioning Flow Control Module
        /// Pulse Output Module
        /// PSF Multi-Axis Motion Control Module
        /// PSF Synchronous Module
        /// Mechanical Cam Flow Control Module
        /// SSCNET Module
        /// SEASHELL Module
        /// STD Communication Module
        /// DeviceNet Master
        /// CANOpen Module (支援參數對應)
        /// EtherCAT Master Module
        /// PROFIBUS DP Master
        /// VN05A PNCL
        /// Communication Module (當 Mode Info 的 46, 47, 48, 49 bit 有一個為 0 時則支援參數對應) (支援參數對應)
        /// </summary>
        public virtual bool SupportModuleParamMapping => false;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Looks up the parameter whose number GetPLCLabelParamN reports and returns its value, or
        /// an empty string when no parameter carries that number.
        /// </summary>
        public string GetModuleLabelName()
        {
            var plcLabel = DdfParameterValueList.FirstOrDefault(x => x.Param_N == GetPLCLabelParamN());

            return plcLabel != null ? plcLabel.GetValue() : string.Empty;
        }

        public virtual string GetModuleTypeName()
        {
            return DetailModuleType.GetDisplayName();
        }

        #endregion Methods

        #endregion IModuleHardwareConfiguration

        #region INormalExchange

        #region Properties

        public DeviceRange DeviceRange { get; set; }

        public IEnumerable<NormalExchangeItem> NormalExchangeInputList { get; set; }

        public IEnumerable<NormalExchangeItem> NormalExchangeOutputList { get; set; }

        public IEnumerable<NormalExchangeTextOnlyItem> NormalExchangeInputTextOnlyList { get; set; }

        public IEnumerable<NormalExchangeTextOnlyItem> NormalExchangeOutputTextOnlyList { get; set; }

        /// <summary>
        /// Passed into every DeviceRange construction and range reload, so a subclass that
        /// overrides it changes how all ranges are represented.
        /// </summary>
        public virtual bool UseIecRepresentation => false;

        #endregion Properties

        #region Methods

        public void UpdateInputNormalExchange()
        {
        }

        public void UpdateOutputNormalExchange()
        {
        }

        #endregion Methods

        #endregion INormalExchange

        #region IParameter

        #region Properties

        /// <summary>
        /// Fetched from the creator on every access, so after a version switch it holds the new
        /// version's values. Code that enumerates it several times, like GetAllParameter, queries
        /// the creator each time.
        /// </summary>
        public IEnumerable<IDdfParameterValue> DdfParameterValueList => _parameterDataCreator.GetDdfParameterValuesList();

        #endregion Properties

        #region Methods

        public bool SetValues(IEnumerable<(uint paramN, string value, bool isRevert)> parameterList)
        {
            return _parameterDataCreator.SetValues(parameterList);
        }

        /// <summary>
        /// Label parameter number from the DDF display settings. Any missing link in the chain, or
        /// a blank label, gives -1. A label that is not a decimal integer makes int.Parse throw
        /// FormatException.
        /// </summary>
        public int GetPLCLabelParamN()
        {
            if (DdfInfo.UserDefine.PLC.ParamComm == null)
            {
                return -1;
            }

            if (DdfInfo.UserDefine.PLC.ParamComm.Display == null)
            {
                return -1;
            }

            if (DdfInfo.UserDefine.PLC.ParamComm.Display.Label == null)
            {
                return -1;
            }

            if (string.IsNullOrWhiteSpace(DdfInfo.UserDefine.PLC.ParamComm.Display.Label))
            {
                return -1;
            }

            return int.Parse(DdfInfo.UserDefine.PLC.ParamComm.Display.Label);
        }

        /// <summary>
        /// Uses only the first COM entry. If that entry has an empty StationNum, the result is -1
        /// even when later entries have one.
        /// </summary>
        public int GetCOM1StationParamN()
        {
            if (DdfInfo.UserDefine.PLC.ParamComm.ComList == null)
            {
                return -1;
            }

            if (DdfInfo.UserDefine.PLC.ParamComm.ComList.Count() > 0)
            {
                var index = 0;
                foreach (var item in DdfInfo.UserDefine.PLC.ParamComm.ComList)
                {
                    if (index == 0 && !string.IsNullOrEmpty(item.StationNum))
                    {
                        return int.Parse(item.StationNum);
                    }
                    index++;
                }
            }
            return -1;
        }

        /// <summary>
        /// Uses only the second COM entry, by the same rules as GetCOM1StationParamN. A list with
        /// one entry gives -1.
        /// </summary>
        public int GetCOM2StationParamN()
        {
            if (DdfInfo.UserDefine.PLC.ParamComm.ComList == null)
            {
                return -1;
            }

            if (DdfInfo.UserDefine.PLC.ParamComm.ComList.Count() > 0)
            {
                var index = 0;
                foreach (var item in DdfInfo.UserDefine.PLC.ParamComm.ComList)
                {
                    if (index == 1 && !string.IsNullOrEmpty(item.StationNum))
                    {
                        return int.Parse(item.StationNum);
                    }
                    index++;
                }
            }
            return -1;
        }

        /// <summary>
        /// Set value to module parameter.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="configData">The data to update. Usually comes from device read results.</param>
        /// <param name="useConditionalSwap"></param>
        /// <returns></returns>
        public MyResult SetModuleParameter(CommunicationAction action, List<ushort> configData, bool useConditionalSwap)
        {
            // Consumes words in ParamRW order, each parameter taking Size words from where the
            // previous one stopped. For example, sizes 1 then 2 with data 0x0001, 0x1234, 0xABCD
            // give "0001" and "1234ABCD". Parameters with no value object are skipped and use no
            // words. Data shorter than needed logs an error and fails before any value is written,
            // since all values are applied together at the end.
            uint startAddress = 0;
            var writeAddressList = GetParamRwList();

            var parameterList = new List<(uint Param_No, string Value, bool UseConditionalSwap)>();
            foreach (var paramN in writeAddressList)
            {
                var param = DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramN);
                if (param == null)
                {
                    continue;
                }

                if (configData.Count < startAddress + param.Size)
                {
                    Log.Write(Level.Error, "size of parameters obtained from upload/scan is less than the size written in DDF");
                    return MyResult.Failure(string.Empty);
                }

                var sub = configData.GetRange((int)startAddress, (int)param.Size);
                string pvString = string.Empty;
                foreach (var word in sub)
                {
                    pvString += word.ToString("X4");
                }

                // can use conditional swap to detect word order based on param value
                bool ccs = useConditionalSwap && IsParameterValueNeedWordSwapOnCommunication(param);

                parameterList.Add((paramN, pvString, ccs));
                startAddress += param.Size;
            }

            _parameterDataCreator.SetValues(parameterList);

            return new MyResult();
        }

        /// <summary>
        /// Get all parameter to download. Important: parameter order matter.
        /// </summary>
        /// <param name="useConditionalSwap"></param>
        /// <returns></returns>
        public List<ushort> GetAllParameter(bool useConditionalSwap)
        {
            // Inverse of SetModuleParameter. Each parameter's communication string, word-swapped
            // when asked and required, is split into words and appended in ParamRW order. A number
            // with no value object adds nothing, so later parameters move forward in the output.
            var data = new List<ushort>();
            foreach (var item in GetParamRwList())
            { // 確保參數的值是依照順序放置的, 順序是按照 ParamRW 的順序, 不要隨意變動!
                if (DdfParameterValueList.Cast<DdfParameterValue>().Any(x => x.Param_N.Equals(item)))
                {
                    var param = DdfParameterValueList.Cast<DdfParameterValue>().FirstOrDefault(x => x.Param_N.Equals(item));

                    // 若為 u32 或 fl32 類型, 則根據是否自動交換判斷是否需自動交換位置 20190418
                    bool ccs = useConditionalSwap && IsParameterValueNeedWordSwapOnCommunication(param);
                    data.AddRange(param.GetCommunicationValue(ccs).ConvertHexStringToWords());
                }
            }

            return data;
        }

        /// <summary>
        /// Asks every parameter value to lock itself and always reports true.
        /// </summary>
        public bool LockParameter()
        {
            foreach (var item in DdfParameterValueList)
            {
                item.LockParameter();
            }

            return true;
        }

        /// <summary>
        /// Makes every value enabled and visible again, then calls AssociationChange so it runs
        /// against the fully reset list. Always returns true.
        /// </summary>
        public bool RestoreParameter()
        {
            foreach (var item in DdfParameterValueList)
            {
                item.Enabled = true;
                item.Visible = true;
            }

            _parameterDataCreator.AssociationChange();

            return true;
        }

        /// <summary>
        /// Resets each parameter's value, user comments and mapping information. Always returns
        /// true.
        /// </summary>
        public bool SetDefaultParameter()
        {
            foreach (var item in DdfParameterValueList)
            {
                item.SetDefaultValue();
                item.ResetUserComments();
                item.MappingInformation = null;
            }

            return true;
        }

        public IReadOnlyList<IParamMenu> GetParamMenu()
        {
            return GetModeInformation().ParamMenuList;
        }

        /// <summary>
        /// 取得模組支援的工作區類型
        /// </summary>
        /// <returns>工作區類型</returns>
        public virtual List<string> GetSupportGroupAttributeList()
        {
            // The base offers the two reserve attributes and subgroup.
            // GetRootSupportGroupAttributeList returns this same list unless a subclass overrides
            // it.
            return new List<string>() {
                GroupAttributeDefine.RESERVE_1,
                GroupAttributeDefine.RESERVE_2,
                GroupAttributeDefine.SUBGROUP
            };
        }

        /// <summary>
        /// 取得模組支援成為根節點的工作區類型
        /// </summary>
        /// <returns>工作區類型</returns>
        public virtual List<string> GetRootSupportGroupAttributeList()
        {
            return GetSupportGroupAttributeList();
        }

        /// <summary>
        /// Each ParamNo entry may name several parameters, which SplitParamNoToList expands. The
        /// order is kept, because upload and download slice words in this order.
        /// </summary>
        public virtual List<uint> GetParamRwList()
        {
            var paramList = new List<uint>();
            foreach (string paramNo in DdfInfo.UserDefine.PLC.ParamRWList.Select(x => x.ParamNo))
            {
                paramList.AddRange(paramNo.SplitParamNoToList());
            }
            return paramList;
        }

        /// <summary>
        /// some module, such as ASDA2 need specified method to determine whether a parameter value need conditional word swap on communication --20190419
        /// </summary>
        public virtual bool IsParameterValueNeedWordSwapOnCommunication(IDdfParameterValue val)
        {
            // The base uses the AH/AS rule; subclasses override this for modules that need their
            // own rule.
            return IsParameterValueNeedWordSwapOnCommunicationForAhOrAsSeriesModule(val);
        }

        /// <summary>
        /// 判斷 AH500/AS300 系列模組的 Parameter 是否需要對換 Word 的順序
        /// 使用於 Download 的方法, 為了配合每種模組類型進行特異化, 所以先定義特別清楚一點的方法
        /// 需要對換的情況為: u32 類型且 UI 是 Decimal/Hex+/Hex 的, 若不是就不需要對換, 所以透過這個方法進行簡化
        /// </summary>
        ///
        /// <param name="val">ParameterDataValue 類別來源</param>
        ///
        /// <returns>true 代表需要進行 Word 的對換, false 代表不需要對換</returns>
        protected bool IsParameterValueNeedWordSwapOnCommunicationForAhOrAsSeriesModule(IDdfParameterValue val)
        {
            // True only for u32, s32 and fl32 values shown in Hex or Decimal fields. Any other
            // type or field type keeps the word order.
            return (val.Type == "u32" || val.Type == "s32" || val.Type == "fl32")
            && (val.FieldType == FieldType.Hex || val.FieldType == FieldType.Decimal);
        }

        #endregion Methods

        #endregion IParameter

        #region IDataExchange

        #region IDataExchangeBehavior

        /// <summary>
        /// Only the non-Modbus tables are exposed through this interface; Modbus tables are reached
        /// through ModbusDataExchangeList.
        /// </summary>
        IReadOnlyList<IDataExchangeTable> IDataExchangeBehavior.DataExchangeList => _moreDataExchangeList;

        public IReadOnlyList<IDataExchangeMenu> GetDataExchangeMenu()
        {
            return GetModeInformation().DataExchangeMenuList;
        }

        string IDataExchangeBehavior.GetDataExchangeTableLocalizedName(int tableId)
        {
            return GetDataExchangeTableLocalizedName(tableId);
        }

        /// <summary>
        /// Routes by id. An id in the Modbus list goes to the public virtual check; otherwise the
        /// matching other table checks itself, and an unknown id gives a failure.
        /// </summary>
        MyResult IDataExchangeBehavior.IsDataExchangeTableSettingValid(int tableId)
        {
            if (_modbusDataExchangeList.Any(x => x.Id == tableId))
            {
                return DataExchangeBehavior.IsDataExchangeTableSettingValid(tableId);
            }

            var table = _moreDataExchangeList.FirstOrDefault(x => x.Id == tableId);
            if (table == null)
            {
                return MyResult.Failure("Table not found");
            }

            return table.IsSettingValid();
        }

        /// <summary>
        /// Same routing as the table check above, with the new setting handed to whichever side
        /// owns the table.
        /// </summary>
        MyResult IDataExchangeBehavior.IsNewSettingValid(int tableId, int connectionId, IDataExchangeItem newSetting)
        {
            if (_modbusDataExchangeList.Any(x => x.Id == tableId))
            {
                return DataExchangeBehavior.IsNewSettingValid(tableId, connectionId, newSetting as DdfDataExchangeInfo);
            }

            var table = _moreDataExchangeList.FirstOrDefault(x => x.Id == tableId);
            if (table == null)
            {
                return MyResult.Failure("Table not found");
            }

            return table.IsNewSettingValid(connectionId, newSetting);
        }

        /// <summary>
        /// Loads packed DNP3 tables onto the DNP3 tables with the same id. Each matched table gets
        /// its mode, falling back to Master with a warning when the stored number does not fit the
        /// enum. Its rows are then rebuilt from the sessions. A remote data type or format that
        /// does not fit is replaced by a default and logged.
        /// </summary>
        void IDataExchangeBehavior.SetDnp3DataExchangeTable(IEnumerable<Dnp3PackedDataExchange> dataExchangeTableList)
        {
            foreach (var dataExchangeTable in dataExchangeTableList)
            {
                var table = _moreDataExchangeList.OfType<IDnp3DataExchangeTable>()
                    .FirstOrDefault(x => x.Id == dataExchangeTable.Id);
                if (table == null)
                {
                    return;
                }

                try
                {
                    table.DataExchangeMode = dataExchangeTable.OpMode.ChangeToEnum<DataExchangeMode>();
                }
                catch (OverflowException)
                {
                    Log.Write(Level.Warning, string.Format(Message.LoadDataExchangeModeFailed, table.Name));
                    table.DataExchangeMode = DataExchangeMode.Master;
                }

                // Clearing first makes the table hold exactly the loaded sessions instead of
                // adding to its previous rows.
                table.ClearAll();
                foreach (var item in dataExchangeTable.Dnp3DataExchangeSessions)
                {
                    const string message = "DNP3 data exchange table got wrong {0} value. Expecting {1}, but got {2}.";
                    RemoteDataType remoteDataType;
                    try
                    {
                        remoteDataType = item.RemoteDataType.ChangeToEnum<RemoteDataType>();
                    }
                    catch (OverflowException)
                    {
                        Log.Write(Level.Warning, string.Format(message, nameof(item.RemoteDataType), "0 - 9", item.RemoteDataType));
                        remoteDataType = RemoteDataType.AnalogInput16bit;
                    }

                    RemoteDataFormat remoteDataFormat;
                    try
                    {
                        remoteDataFormat = item.RemoteDataFormat.ChangeToEnum<RemoteDataFormat>();
                    }
                    catch (OverflowException)
                    {
                        Log.Write(Level.Warning, string.Format(message, nameof(item.RemoteDataFormat), "0 - 3", item.RemoteDataFormat));
                        remoteDataFormat = RemoteDataFormat.None;
                    }

                    // Enable is stored as a number; only 1 enables the row.
                    table.AddNewRowWithDefineRegisterType(
                        item.Enable == 1,
                        item.RemoteSessionNumber,
                        LocalDeviceTypeConvert.MapUshortToLocalDeviceType(item.LocalDeviceType),
                        item.LocalStartAddress,
                        remoteDataType,
                        remoteDataFormat,
                        item.RemoteNodeNumber,
                        item.RemoteNodeQuantity);
                }
            }
        }

        #endregion IDataExchangeBehavior

        #region IModbusDataExchangeBehavior

        public IReadOnlyList<IDdfDataExchange> ModbusDataExchangeList => _modbusDataExchangeList;

        /// <summary>
        /// The base lets one table's connections use different slave ids. When an override returns
        /// a failure, AddModbusDataExchangeInfo copies the last connection's slave address to the
        /// new connection.
        /// </summary>
        public virtual MyResult CanDataExchangeTableSlaveIdDiffer(int tableId)
        {
            return MyResult.OK();
        }

        /// <summary>
        /// Prefers the DDF data exchange menu name, falls back to the Modbus table's name, and
        /// returns an empty string when neither has the id.
        /// </summary>
        public virtual string GetDataExchangeTableLocalizedName(int tableId)
        {
            var dataExchangeMenu = GetDataExchangeMenu().FirstOrDefault(x => x.Id == tableId);
            if (dataExchangeMenu == null)
            {
                var ddfDataExchange = ModbusDataExchangeList.FirstOrDefault(x => x.Id == tableId);
                return ddfDataExchange == null ? string.Empty : ddfDataExchange.Name;
            }

            return dataExchangeMenu.Name;
        }

        /// <summary>
        /// Base validation accepts every setting; subclasses override it to reject settings.
        /// </summary>
        public virtual MyResult IsNewSettingValid(int tableId, int connectionId, IDdfDataExchangeInfo newSetting)
        {
            return MyResult.OK();
        }

        public virtual MyResult IsDataExchangeTableSettingValid(int tableId)
        {
            return MyResult.OK();
        }

        public IDdfDataExchangeInfo DuplicateModbusDataExchange(int tableId, int oldConnectionId, int newConnectionId)
        {
            return DataExchangeBehavior.ModbusDataExchangeList.FirstOrDefault(x => x.Id == tableId).CloneDdfDataExchangeInfo(oldConnectionId, newConnectionId);
        }

        /// <summary>
        /// Creates a disabled default connection and appends it to a Modbus table. It starts with
        /// slave 1 and remote type AS_Series. Those are then adjusted by the slave-id rule, by
        /// module code for AH500 modules, and by protocol. Last, one read row and one write row are
        /// added. Returns null when the id is not a Modbus table. Unsupported device types or
        /// module codes throw NotImplementedException.
        /// </summary>
        public IDdfDataExchangeInfo AddModbusDataExchangeInfo(int tableId, int connectionId, DeviceType slaveDeviceType, DeviceType masterDeviceType)
        {
            var ddfDataExchange = DataExchangeBehavior.ModbusDataExchangeList.FirstOrDefault(x => x.Id == tableId);
            if (ddfDataExchange == null)
            {
                return null;
            }

            var dataExchangeInfo = new DdfDataExchangeInfo(connectionId)
            {
                IsEnabled = false,
                IsSupportReadWriteSynchronization = false,
                SlaveAddress = 1,
                RemoteDeviceType = DeviceType.AS_Series
            };

            // Shared setup for the read and write rows. Both start as D registers with quantity 1
            // and no decimal point, except that the remote type is Unknown when the module code
            // counts as Ah5x0. A main module addresses from 0. Otherwise the local start comes
            // from the function card in the slot of the port owning this table: its input start
            // for the read row and its output start for the write row. The function code is
            // computed last.
            void SetDataExchangeRow(DdfDataExchangeInfoRow row)
            {
                var deviceType = ushort.Parse(DdfInfo.UserDefine.PLC.MachineCode.ModuleCode, NumberStyles.HexNumber);
                DdfMappingTable.GetDeviceType(DeviceType, deviceType);

                row.LocalStartAddressType = RegisterType.D_Register;
                row.LocalStartAddressDecimalPoint = 0;

                // 2015/05/19 將來換成 byte Model, enum RegisterType 去掉, 直接 GetTotalAddress() 反推算回來, 再丟到 GetRegisterType() 才對, 偏移量是小數點的意思
                row.RemoteStartAddressType = deviceType.IsAh5x0() ? RegisterType.Unknown : RegisterType.D_Register;
                row.RemoteStartAddressDecimalPoint = 0;

                row.Quantity = 1;

                if (IsMainModule)
                {
                    row.LocalStartAddressInteger = 0;
                    row.RemoteStartAddressInteger = 0;
                }
                else
                {
                    var physicalPort = GetPhysicalPorts().FirstOrDefault(x => x.DataExchangeList.Any(y => y.Id == tableId));
                    var functionCardSlot = FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == physicalPort.Id);

                    if (row.RowType == DataExchangeInfoRowTypeOptions.Read)
                    {
                        row.LocalStartAddressInteger = functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue;
                    }

                    if (row.RowType == DataExchangeInfoRowTypeOptions.Write)
                    {
                        row.LocalStartAddressInteger = functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.OutputStartValue;
                    }
                }

                // Combines the remote type and address into one Modbus address for
                // GetFunctionCode. That call throws ArgumentException when the remote device type
                // has no such register type.
                DdfMappingTable.GetTotalAddress(dataExchangeInfo.RemoteDeviceType, row.RemoteStartAddressType, row.RemoteStartAddressInteger, row.RemoteStartAddressDecimalPoint, out uint modbusAddress);

                row.FunctionCode = GetFunctionCode(dataExchangeInfo.IsSupportReadWriteSynchronization, masterDeviceType, dataExchangeInfo.RemoteDeviceType, row.RemoteStartAddressType, row.RowType, modbusAddress, row.RemoteStartAddressInteger, row.Quantity);
            }

            // When slave ids may not differ within a table, the new connection takes the last
            // connection's slave address so all connections agree.
            if (!CanDataExchangeTableSlaveIdDiffer(tableId).Result && ddfDataExchange.DdfDataExchangeInfoList.Count > 0)
            {
                var item = ddfDataExchange.DdfDataExchangeInfoList.LastOrDefault();
                if (item != null)
                {
                    dataExchangeInfo.SlaveAddress = item.SlaveAddress;
                }
            }

            // For AH500 modules, the remote device type is chosen from the DDF module code parsed
            // as hex. Each listed group of codes maps to one type, and any other code throws
            // NotImplementedException before the connection is added.
            if (ProductInfo.DeviceType == DeviceType.AH500)
            {
                var moduleCode = ushort.Parse(DdfInfo.UserDefine.PLC.MachineCode.ModuleCode, NumberStyles.HexNumber);

                switch (moduleCode)
                {
                    case 0x60C3:
                    case 0x60C4:
                    case 0x60C5:
                        dataExchangeInfo.RemoteDeviceType = DeviceType.ACS500;
                        break;

                    case 0xE001:
                    case 0xE003:
                    case 0xE005:
                    case 0xE007:
                        dataExchangeInfo.RemoteDeviceType = DeviceType.Standard_ModbusTCP;
                        break;

                    case 0xE008:
                    case 0xE00A:
                        dataExchangeInfo.RemoteDeviceType = DeviceType.AHCPU5x1;
                        break;

                    case 0xE00F:
                        dataExchangeInfo.RemoteDeviceType = DeviceType.AHCPU560;
                        break;

                    case 0xE009:
                    case 0xE00B:
                    case 0xE00C:
                    case 0xE00D:
                    case 0xE00E:
                    case 0xE010:
                    case 0xE011:
                        dataExchangeInfo.RemoteDeviceType = DeviceType.AHCPU5x0;
                        break;

                    default:
                        throw new NotImplementedException();
                }
            }

            // Modbus tables default to update cycle 50 and timeout 100. Tables of other protocols
            // default to 10 and 50 and also get a default IP address. When a table applies one
            // value to all connections and already has one, the first connection's value is reused
            // instead. Device types outside the three listed throw NotImplementedException.
            switch (ProductInfo.DeviceType)
            {
                case DeviceType.AS300:
                case DeviceType.AH500:
                case DeviceType.EtherCAT_Slave:
                    {
                        if (ddfDataExchange.ProtocolType == ProtocolType.Modbus)
                        {
                            if (ddfDataExchange.UpdateCycleApplyToAll && ddfDataExchange.DdfDataExchangeInfoList.Any())
                            {
                                dataExchangeInfo.UpdateCycle = ddfDataExchange.DdfDataExchangeInfoList.First().UpdateCycle;
                            }
                            else
                            {
                                dataExchangeInfo.UpdateCycle = 50;
                            }

                            if (ddfDataExchange.ConnectionTimeoutApplyToAll && ddfDataExchange.DdfDataExchangeInfoList.Any())
                            {
                                dataExchangeInfo.ConnectionTimeout = ddfDataExchange.DdfDataExchangeInfoList.First().ConnectionTimeout;
                            }
                            else
                            {
                                dataExchangeInfo.ConnectionTimeout = 100;
                            }
                        }
                        else
                        {
                            if (ddfDataExchange.UpdateCycleApplyToAll && ddfDataExchange.DdfDataExchangeInfoList.Any())
                            {
                                dataExchangeInfo.UpdateCycle = ddfDataExchange.DdfDataExchangeInfoList.First().UpdateCycle;
                            }
                            else
                            {
                                dataExchangeInfo.UpdateCycle = 10;
                            }

                            if (ddfDataExchange.ConnectionTimeoutApplyToAll && ddfDataExchange.DdfDataExchangeInfoList.Any())
                            {
                                dataExchangeInfo.ConnectionTimeout = ddfDataExchange.DdfDataExchangeInfoList.First().ConnectionTimeout;
                            }
                            else
                            {
                                dataExchangeInfo.ConnectionTimeout = 50;
                            }

                            dataExchangeInfo.IpAddress = "192.168.1.1";
                        }

                        break;
                    }

                default:
                    throw new NotImplementedException();
            }

            // read row setting
            var row = new DdfDataExchangeInfoRow()
            {
                RowType = DataExchangeInfoRowTypeOptions.Read,
            };
            // The read row is added before the write row; ReplaceDataExchangeTable builds its
            // connections in the same order.
            SetDataExchangeRow(row);
            dataExchangeInfo.Rows.Add(row);

            // write row setting
            row = new DdfDataExchangeInfoRow()
            {
                RowType = DataExchangeInfoRowTypeOptions.Write,
            };
            SetDataExchangeRow(row);
            dataExchangeInfo.Rows.Add(row);

            // The new connection is appended to the table before it is returned, so the caller
            // need not add it.
            ddfDataExchange.DdfDataExchangeInfoList.Add(dataExchangeInfo);

            return dataExchangeInfo;
        }

        /// <summary>
        /// This function set data exchange tables.
        /// </summary>
        ///
        /// <param name="dataExchangeTable">Table to set.</param>
        ///
        public virtual void SetDataExchangeTable(IEnumerable<object> dataExchangeTable)
        {
        }

        /// <summary>
        /// Drops any existing Modbus table with this id and rebuilds it from the DDF entry and the
        /// port data in hwExInfo, which is indexed by table id. The rebuilt table is added back
        /// even when no block produced a connection. When the DDF lacks the table, null is returned
        /// and nothing is added back.
        /// </summary>
        public virtual IDdfDataExchange ReplaceDataExchangeTable(int tableId, HwExInfo hwExInfo)
        {
            _modbusDataExchangeList.RemoveAll(x => x.Id == tableId);

            var physicalPort = GetPhysicalPorts().FirstOrDefault(x => x.DataExchangeList.Any(y => y.Id == tableId));

            if (physicalPort == null)
            {
                Log.Write(Level.Error, $"data exchange table ID {tableId} does not exist in DDF (1)");
                return null;
            }

            var exchangeTable = physicalPort.DataExchangeList.FirstOrDefault(x => x.Id == tableId);
            if (exchangeTable == null)
            {
                Log.Write(Level.Error, $"data exchange table ID {tableId} does not exist in DDF (2)");
                return null;
            }

            var ddfDataExchange = new DdfDataExchange(tableId, exchangeTable);

            var port = hwExInfo.PortList[tableId];
            if (port.ProtocolType == ProtocolType.Modbus)
            {
                // Auto-scan is applied only to Modbus ports; the mode is copied for every
                // protocol.
                ddfDataExchange.AutoScanFirstTime = port.IsAutoScan;
            }

            ddfDataExchange.DataExchangeMode = port.Mode;

            // Connection ids count accepted blocks from 1. The counter advances before the rows
            // are checked, so a block dropped for a missing row still uses up an id. For example,
            // blocks A, B and C, where B has read function code 0, give connections 1 and 3.
            int currentTableCount = 1;
            // MaxConnections comes from the DDF menu entry with this table id, so the menu must
            // contain that entry.
            int maxConnections = Convert.ToInt32(GetDataExchangeMenu().FirstOrDefault(x => x.Id == tableId).DataExchange.MaxConnections);

            // 剩餘空白值也算 block 的, 會有 0 的情況, 所以不做大量處理, 也避免誤判
            if (port.BlockList.Where(blockInfo => blockInfo.ReadAmount == 0 && blockInfo.WriteAmount == 0).Count() != maxConnections)
            {
                foreach (var block in port.BlockList)
                {
                    // Device data skips blocks carrying the disabled markers checked below.
                    // Parameter-file data is instead cut off once more than port.Count blocks have
                    // been accepted.
                    if (!hwExInfo.IsFromParaFile)
                    {
                        // MS B0006368、PT E1-19-0033 ，若 Modbus 為使用者設定時，定義 129 表 Station 4，其中 Station 4 & 0. 表 Disable
                        if (port.ProtocolType == ProtocolType.Modbus && block.StationAddr == 0)
                        {
                            continue;
                        }

                        // MS B0006421、PT E1-19-0044 ，定義 410 表 IP 為 0.0.0.0 及 Port 502 時，表 Disabled 此 Entry
                        if (port.ProtocolType == ProtocolType.ModbusTCP && block.RemoteIp.ToString().Equals("0.0.0.0"))
                        {
                            continue;
                        }
                    }
                    else if (currentTableCount > port.Count) // 再檢查名義上的數量, 可以判斷有沒有多帶的 Unavailable block
                    {
                        break;
                    }

                    // Blocks past the DDF connection limit are dropped with one warning, and the
                    // loop stops there.
                    if (currentTableCount > maxConnections)
                    {
                        Log.Warn(string.Format(Message.OverMaxDataExchangeCount, maxConnections, port.ProtocolType));
                        break;
                    }

                    // Read-write synchronisation starts from whether the block's read function
                    // code is a sync code.
                    var dataExchange = new DdfDataExchangeInfo(currentTableCount)
                    {
                        IsEnabled = block.Enabled,
                        UpdateCycle = block.IntervalTime,
                        ConnectionTimeout = block.Timeout,
                        IsSupportReadWriteSynchronization = DdfMappingTable.IsSyncReadWriteFunctionCode(block.ReadFunctionCode),
                        SlaveAddress = block.StationAddr,
                    };
                    currentTableCount++;

                    DdfDataExchangeInfoRow readRow = GetDataExchangeRow(block, isRead: true);
                    DdfDataExchangeInfoRow writeRow = GetDataExchangeRow(block, isRead: false);

                    // A set RwEnabled flag turns synchronisation on even when the read code is not
                    // a sync code; it never turns it off.
                    if (block.RwEnabled)
                    {
                        dataExchange.IsSupportReadWriteSynchronization = block.RwEnabled;
                    }

                    if (readRow == null || writeRow == null)
                    {
                        Log.Write(Level.Warning, Message.LoadDataExchangeFailed);
                        continue;
                    }

                    if (port.ProtocolType == ProtocolType.ModbusTCP)
                    {
                        // Only Modbus TCP connections carry an IP address.
                        dataExchange.IpAddress = block.RemoteIp.ToString();
                    }

                    dataExchange.RemoteDeviceType = block.DeviceTypeCode;

                    dataExchange.Rows.Add(readRow);
                    dataExchange.Rows.Add(writeRow);

                    // For As00Scm modules that are not group masters, local addresses are offset
                    // by the start of the function card slot owning this port. The right slot uses
                    // a different fixed adjustment from the other slot.
                    if (this is As00Scm && !IsGroupMaster)
                    {
                        var connection = FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == physicalPort.Id);
                        if (connection.PhysicalPortId == FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.RightSlot)) // port 2
                        {
                            readRow.LocalStartAddressInteger = block.InAddress + connection.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue;
                            writeRow.LocalStartAddressInteger = block.OutAddress + connection.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue + FunctionCardDeviceRange.INPUT_LENGTH - 256;
                        }
                        else
                        {
                            readRow.LocalStartAddressInteger = block.InAddress + connection.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue - 512; // NO.1 RIGHT CARD , large 2 card input-->512
                            writeRow.LocalStartAddressInteger = block.OutAddress + connection.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue + FunctionCardDeviceRange.INPUT_LENGTH - 768; // NO.2 RIGHT CARD , large 2 card output-->768
                        }
                    }

                    ddfDataExchange.DdfDataExchangeInfoList.Add(dataExchange);
                }
            }
            else // 發現所有數量都為 0 時, 寫錯誤訊息到 Log 當中
            {
                // For an empty table, an error is logged at most once, and only for device data in
                // which some block still has a station address or a non-zero IP. Parameter-file
                // data logs nothing.
                foreach (var block in port.BlockList)
                {
                    var shouldOutputError = false;

                    if (!hwExInfo.IsFromParaFile)
                    {
                        if (port.ProtocolType == ProtocolType.Modbus && block.StationAddr != 0)
                        {
                            shouldOutputError = true;
                        }
                        else if (port.ProtocolType == ProtocolType.ModbusTCP && !block.RemoteIp.ToString().Equals("0.0.0.0"))
                        {
                            shouldOutputError = true;
                        }
                    }

                    if (shouldOutputError)
                    {
                        string errorMessage = $"{ProductInfo.Name}: All amount is 0 in {ddfDataExchange.Name} data exchange table";
                        Log.Write(Level.Error, errorMessage);
                        break;
                    }
                }
            }

            _modbusDataExchangeList.Add(ddfDataExchange);

            return ddfDataExchange;
        }

        /// <summary>
        /// Returns null for a block that cannot form a row: remote type Unknown2, function code 0,
        /// or any ArgumentException while resolving registers. The remote side is resolved with the
        /// remote device's register map. The local side uses the map of this module's own device
        /// type, derived from its DDF module code.
        /// </summary>
        protected virtual DdfDataExchangeInfoRow GetDataExchangeRow(DeviceType remoteDeviceType, ushort functionCode, ushort quantity, uint localAddress, uint remoteAddress, ushort addrType, bool isRead)
        {
            if (remoteDeviceType == DeviceType.Unknown2)
            {
                // AS300 PROXY 會帶的一筆空值資料, 會導致計算錯誤, 這邊額外把他過濾掉
                // 若要修正, 可以從 HwExDataExchange.SetThisRangeChange() 一路看下去到 HwExTempCollection.AdjustPort(), 調整條件判斷式來排除細節.
                return null;
            }

            DataExchangeInfoRowTypeOptions row = isRead ? DataExchangeInfoRowTypeOptions.Read : DataExchangeInfoRowTypeOptions.Write;

            try
            {
                var result = new DdfDataExchangeInfoRow()
                {
                    RowType = row,
                    Quantity = quantity,
                    FunctionCode = functionCode,
                };

                if (functionCode == 0)
                {
                    return null; // 剩餘空白值也算 block 的, 會有 0 的情況, 所以不做大量處理, 也避免誤判
                }

                // 2015/05/19 將來換成 byte Model, 直接 GetTotalAddress() 反推算回來, 再丟到 GetRegisterType() 才對, 偏移量是小數點的意思
                RegisterType remoteRegisterType = DdfMappingTable.DevicesRegisterInfo[remoteDeviceType].GetRegisterType(functionCode, remoteAddress, addrType, isRead);
                result.RemoteStartAddressType = remoteRegisterType;
                DdfMappingTable.GetSeparateAddress(remoteDeviceType, remoteRegisterType, remoteAddress, out uint integer, out uint decimalPoint);

                result.RemoteStartAddressInteger = integer;
                result.RemoteStartAddressDecimalPoint = decimalPoint;

                var moduleCode = ushort.Parse(DdfInfo.UserDefine.PLC.MachineCode.ModuleCode, NumberStyles.HexNumber);
                DeviceType currentDeviceType = DdfMappingTable.GetDeviceType(DeviceType, moduleCode); // 用現在的 ddf machine code 去轉換

                RegisterType localRegisterType = DdfMappingTable.DevicesRegisterInfo[currentDeviceType].GetRegisterType(functionCode, localAddress, addrType, isRead);
                result.LocalStartAddressType = localRegisterType;
                DdfMappingTable.GetSeparateAddress(currentDeviceType, localRegisterType, localAddress, out integer, out decimalPoint);

                result.LocalStartAddressInteger = integer;
                result.LocalStartAddressDecimalPoint = decimalPoint;

                return result;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Picks the read or write fields of the block. The address type comes from the
        /// per-direction read or write type for AhCpu5x0Base modules, and from the shared AddrType
        /// for all others.
        /// </summary>
        private DdfDataExchangeInfoRow GetDataExchangeRow(HwExBlockInfo block, bool isRead)
        {
            DeviceType remoteDeviceType = block.DeviceTypeCode;
            ushort functionCode = isRead ? block.ReadFunctionCode : block.WriteFunctionCode;
            ushort quantity = isRead ? block.ReadAmount : block.WriteAmount;
            uint localAddress = isRead ? (uint)block.InAddress : (uint)block.OutAddress;
            uint remoteAddress = isRead ? block.ReadAddress : block.WriteAddress;

            // OEM (COP:0) 此欄位錯誤
            ushort addrType;

            if (this is AhCpu5x0Base)
            {
                addrType = isRead ? (ushort)block.ReadType : (ushort)block.WriteType;
            }
            else
            {
                addrType = (ushort)block.AddrType;
            }

            return GetDataExchangeRow(remoteDeviceType, functionCode, quantity, localAddress, remoteAddress, addrType, isRead);
        }

        /// <summary>
        /// Checks first that the slave series has the register type, throwing ArgumentException
        /// otherwise, before asking its register map for the code.
        /// </summary>
        private ushort GetFunctionCode(bool supportsSyncReadWrite, DeviceType masterDeviceType, DeviceType slaveDeviceType, RegisterType remoteRegisterType, DataExchangeInfoRowTypeOptions rowType, uint modbusAddress, uint remoteAddressInteger, uint quantity)
        {
            if (!DdfMappingTable.HasRegisterTypeUnderSeries(slaveDeviceType, remoteRegisterType))
            {
                throw new ArgumentException();
            }

            return DdfMappingTable.DevicesRegisterInfo[slaveDeviceType].GetFunctionCodeSendToSlave(masterDeviceType, supportsSyncReadWrite, remoteRegisterType, rowType, modbusAddress, remoteAddressInteger, quantity);
        }

        #endregion IModbusDataExchangeBehavior

        #endregion IDataExchange

        #region IFunctionCard

        public IFunctionCardBox FunctionCardBox => _functionCardBox;

        /// <summary>
        /// Refuses a null port id, or a slot type the port does not list, with false before the
        /// hook runs; NoAssigned always passes the check.
        /// </summary>
        public bool AddFunctionCardSlot(int? functionCardPortId, FunctionCardSlotType slotType)
        {
            // 請勿呼叫 function card box 的 ChangeSlot, 其功能是一樣的但是不會被 HW_Config.UpdateRelationOnCommunicationTree() 執行到
            if (SupportFunctionCardSlot(functionCardPortId, slotType) == false)
            {
                return false;
            }
            return FunctionCardSlotChangedEvent(functionCardPortId, slotType);
        }

        /// <summary>
        /// Removal is a change to NoAssigned through the same hook, so in the base class it returns
        /// false.
        /// </summary>
        public bool RemoveFunctionCardSlot(int? functionCardPortId)
        {
            return FunctionCardSlotChangedEvent(functionCardPortId, FunctionCardSlotType.NoAssigned);
        }

        /// <summary>
        /// Type1 clears the first and last ports that carry function cards. Other box types look up
        /// their dedicated slot type: none means no change, otherwise the first port is cleared and
        /// the last gets that type. With only one such port, both calls hit it and the second call
        /// decides. The mode must list at least one function-card port, since First and Last throw
        /// on an empty sequence.
        /// </summary>
        public void ChangeBoxType(FunctionCardBoxType functionCardBoxType)
        {
            var physicalPorts = GetModeInformation().PhysicalPortList.Where(x => x.FunctionCardList.Any());

            if (functionCardBoxType == FunctionCardBoxType.Type1)
            {
                FunctionCardSlotChangedEvent(physicalPorts.First().Id, FunctionCardSlotType.NoAssigned);
                FunctionCardSlotChangedEvent(physicalPorts.Last().Id, FunctionCardSlotType.NoAssigned);

                return;
            }

            var functionCardSlotType = FunctionCardMap.GetDedicatedSlotByBox(functionCardBoxType);
            if (functionCardSlotType == FunctionCardSlotType.NoAssigned)
            {
                return;
            }

            FunctionCardSlotChangedEvent(physicalPorts.First().Id, FunctionCardSlotType.NoAssigned);
            FunctionCardSlotChangedEvent(physicalPorts.Last().Id, functionCardSlotType);
        }

        /// <summary>
        /// A null port id is never supported and NoAssigned always is; any other type must appear
        /// in the port's DDF card list.
        /// </summary>
        public bool SupportFunctionCardSlot(int? functionCardPhysicalPortId, FunctionCardSlotType functionCardSlotType)
        {
            if (functionCardPhysicalPortId == null)
            {
                return false;
            }

            if (functionCardSlotType == FunctionCardSlotType.NoAssigned)
            {
                return true;
            }

            return GetFunctionCardSlotSupportList(functionCardPhysicalPortId).Any(x => x == functionCardSlotType);
        }

        /// <summary>
        /// Looks the port up by id in the current mode, so the port must exist there.
        /// </summary>
        public IEnumerable<FunctionCardSlotType> GetFunctionCardSlotSupportList(int? functionCardPhysicalPortId)
        {
            var functionCardList = GetModeInformation()
                .PhysicalPortList.FirstOrDefault(x => x.Id == functionCardPhysicalPortId).FunctionCardList;

            // 2015/05/20 將來換成 byte 就不用轉換了
            return GetFunctionCardSlotTypeList(functionCardList);
        }

        /// <summary>
        /// True when at least one slot holds a card.
        /// </summary>
        public bool CanRemoveFunctionCardBox()
        {
            bool removeableCardExist = FunctionCardBox.FunctionCardSlotList.Any(x => x.Type != FunctionCardSlotType.NoAssigned);

            if (!removeableCardExist)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Group masters can never remove a slot; other modules can only when that port holds a
        /// card.
        /// </summary>
        public bool CanRemoveFunctionCardSlot(int? functionCardPhysicalPortId)
        {
            if (IsGroupMaster)
            {
                return false;
            }

            bool thisFunctionCardExist = FunctionCardBox.FunctionCardSlotList
                .Any(x => x.PhysicalPortId == functionCardPhysicalPortId && x.Type != FunctionCardSlotType.NoAssigned);

            if (!thisFunctionCardExist)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 可以知道該 HardwareConfiguration 能否使用該方法
        /// </summary>
        ///
        /// <param name="slot">功能卡 Slot 位置</param>
        ///
        /// <param name="cardNo">功能卡編號</param>
        ///
        public virtual bool SetFunctionCard(FunctionCardBoxSlot slot, int cardNo)
        {
            return false;
        }

        /// <summary>
        /// 回傳各 Slot 對應的功能卡卡號
        /// </summary>
        ///
        /// <param name="functionCardBoxSlot">Slot 的類型</param>
        ///
        /// <returns>功能卡卡號, 若不支援回傳值為 0</returns>
        ///
        public virtual ushort GetFunctionCard(FunctionCardBoxSlot functionCardBoxSlot)
        {
            return 0;
        }

        /// <summary>
        /// 功能卡工作模式, see PsuMappingHelper.ValidateCanPortWorkingMode for detail
        /// </summary>
        public virtual ushort GetCanPortWorkingMode()
        {
            return 0;
        }

        /// <summary>
        /// 功能卡盒子的型態是為了方便使用者快速搭配的預設設定, 功能有時候不太可靠可能功能有變動需要重新審查
        /// </summary>
        ///
        /// <returns>模組支援的功能卡盒型態</returns>
        ///
        public virtual IEnumerable<FunctionCardBoxType> GetSupportFunctionCardBoxType()
        {
            // Base modules offer only the Type0 box.
            return new List<FunctionCardBoxType>()
            {
                FunctionCardBoxType.Type0
            };
        }

        /// <summary>
        /// 設定功能卡偵測模式
        /// </summary>
        /// <param name="functionCardPhysicalPortId">功能卡埠</param>
        /// <param name="cardDetectMode">功能卡偵測模式</param>
        public virtual void SetFunctionCardDetectionMode(int? functionCardPhysicalPortId, CardDetectMode cardDetectMode)
        {
        }

        /// <summary>
        /// 取得功能卡偵測模式
        /// </summary>
        /// <param name="functionCardPhysicalPortId">功能卡埠</param>
        /// <returns>功能卡偵測模式</returns>
        public virtual CardDetectMode GetFunctionCardDetectionMode(int? functionCardPhysicalPortId)
        {
            return CardDetectMode.AutoDetect;
        }

        #endregion IFunctionCard

        #region IRtu

        /// <summary>
        /// Remote racks are off in the base class: every RTU query here reports false, 0 or -1
        /// until a subclass overrides it.
        /// </summary>
        public virtual bool IsRtuMode => false;

        public virtual bool IsRtuCountParameter(int paramN)
        {
            return false;
        }

        public virtual int GetWorkingModeParameterNo()
        {
            return -1;
        }

        public virtual bool GetRemoteModuleCountRangeLimit(int workingMode, out int min, out int max)
        {
            min = 0;
            max = 0;
            return false;
        }

        public virtual bool GetRemoteModuleCount(int workingMode, out int count)
        {
            count = 0;
            return false;
        }

        public virtual bool GetRemoteModuleCount(out int count)
        {
            count = 0;
            return false;
        }

        public virtual uint GetMaxRemoteModuleCount()
        {
            return 0;
        }

        public virtual bool SetRemoteModuleCount(int workingMode, int count)
        {
            return false;
        }

        public virtual bool SetRemoteModuleCount(int count)
        {
            return false;
        }

        public virtual bool SetWorkingModeParameterNo(int workingMode)
        {
            return false;
        }

        /// <summary>
        /// 只移除該 COM 的 Rack
        /// </summary>
        ///
        /// <returns>成功 or 失敗</returns>
        ///
        public virtual bool RemoveRemoteRack()
        {
            return false;
        }

        /// <summary>
        /// 轉回初始值
        /// </summary>
        ///
        /// <returns>成功 or 失敗</returns>
        ///
        public virtual bool RemoveAllRemoteRack()
        {
            return false;
        }

        #endregion IRtu

        #region ICommunication

        /// <summary>
        /// Communication features default to supported; subclasses turn off what they lack.
        /// </summary>
        public virtual bool SupportUpload => true;

        public virtual bool SupportDownload => true;

        public virtual bool SupportScan => true;

        public virtual bool SupportOnline => true;

        public virtual bool SupportForceCoil => true;

        #endregion ICommunication

        #region ITagBehavior

        /// <summary>
        /// Copies name, comment and guid from the first file entry whose address equals the item's.
        /// Normal items are matched on an address computed the same way SetTagInfo computes
        /// TagAddress; text-only items use their stored Address. Items that are not ITag, or that
        /// find no match, keep their values.
        /// </summary>
        public void LoadTagFromFile(List<TagInfo> tagList)
        {
            foreach (var item in Register.NormalExchangeInputList)
            {
                if (item is ITag)
                {
                    GetInputDeviceAddress(item, out var address, out var dataType);
                    var tagInfo = tagList.FirstOrDefault(x => x.TagAddress.Equals(address));
                    if (tagInfo != null)
                    {
                        item.TagName = tagInfo.TagName;
                        item.TagComment = tagInfo.TagComment;
                        item.TagGuid = tagInfo.TagGuid;
                    }
                }
            }

            foreach (var item in Register.NormalExchangeOutputList)
            {
                if (item is ITag)
                {
                    GetOutputDeviceAddress(item, out var address, out var dataType);
                    var tagInfo = tagList.FirstOrDefault(x => x.TagAddress.Equals(address));
                    if (tagInfo != null)
                    {
                        item.TagName = tagInfo.TagName;
                        item.TagComment = tagInfo.TagComment;
                        item.TagGuid = tagInfo.TagGuid;
                    }
                }
            }

            foreach (var item in Register.NormalExchangeInputTextOnlyList)
            {
                if (item is ITag)
                {
                    var tagInfo = tagList.FirstOrDefault(x => x.TagAddress.Equals(item.Address));
                    if (tagInfo != null)
                    {
                        item.TagName = tagInfo.TagName;
                        item.TagComment = tagInfo.TagComment;
                        item.TagGuid = tagInfo.TagGuid;
                    }
                }
            }

            foreach (var item in Register.NormalExchangeOutputTextOnlyList)
            {
                if (item is ITag)
                {
                    var tagInfo = tagList.FirstOrDefault(x => x.TagAddress.Equals(item.Address));
                    if (tagInfo != null)
                    {
                        item.TagName = tagInfo.TagName;
                        item.TagComment = tagInfo.TagComment;
                        item.TagGuid = tagInfo.TagGuid;
                    }
                }
            }
        }

        /// <summary>
        /// Writes length, address and data type onto each tag from the current device range, so it
        /// needs to run again after the range changes for stored addresses to match.
        /// </summary>
        public void SetTagInfo()
        {
            foreach (var item in Register.NormalExchangeInputList)
            {
                if (item is ITag tag)
                {
                    GetInputDeviceAddress(item, out var address, out var dataType);
                    tag.TagLength = item.Length;
                    tag.TagAddress = address;
                    tag.TagDataType = dataType;
                }
            }

            foreach (var item in Register.NormalExchangeOutputList)
            {
                if (item is ITag tag)
                {
                    GetOutputDeviceAddress(item, out var address, out var dataType);
                    tag.TagLength = item.Length;
                    tag.TagAddress = address;
                    tag.TagDataType = dataType;
                }
            }

            foreach (var item in Register.NormalExchangeInputTextOnlyList)
            {
                if (item is ITag tag)
                {
                    tag.TagLength = item.Length;
                    tag.TagAddress = item.Address;
                    tag.TagDataType = item.DataUnit.GetISPAttribute();
                }
            }

            foreach (var item in Register.NormalExchangeOutputTextOnlyList)
            {
                if (item is ITag tag)
                {
                    tag.TagLength = item.Length;
                    tag.TagAddress = item.Address;
                    tag.TagDataType = item.DataUnit.GetISPAttribute();
                }
            }
        }

        /// <summary>
        /// Clears names and comments but keeps each tag's guid, address and data type.
        /// </summary>
        public void ClearAllTag()
        {
            foreach (var item in Register.NormalExchangeInputList)
            {
                if (item is ITag tag)
                {
                    tag.TagName = string.Empty;
                    tag.TagComment = string.Empty;
                }
            }

            foreach (var item in Register.NormalExchangeOutputList)
            {
                if (item is ITag tag)
                {
                    tag.TagName = string.Empty;
                    tag.TagComment = string.Empty;
                }
            }

            foreach (var item in Register.NormalExchangeInputTextOnlyList)
            {
                if (item is ITag tag)
                {
                    tag.TagName = string.Empty;
                    tag.TagComment = string.Empty;
                }
            }

            foreach (var item in Register.NormalExchangeOutputTextOnlyList)
            {
                if (item is ITag tag)
                {
                    tag.TagName = string.Empty;
                    tag.TagComment = string.Empty;
                }
            }
        }

        /// <summary>
        /// Each tag's name becomes name plus "_" plus its description, passed with the tag's guid
        /// to autoCorrectTagName, and its comment is cleared. For example, name "M1" with
        /// description "Input0" passes "M1_Input0". With skipAlreadyExist, tags that already have a
        /// non-blank name are left alone.
        /// </summary>
        public void SetDefaultName(string name, bool skipAlreadyExist, Func<Guid, string, string> autoCorrectTagName)
        {
            void SetDefaultTagName(ITag tag, string oldName)
            {
                oldName = oldName + "_" + tag.TagDescription;
                var tagName = autoCorrectTagName(tag.TagGuid, oldName);
                tag.TagName = tagName;
                tag.TagComment = string.Empty;
            }

            foreach (var item in Register.NormalExchangeInputList)
            {
                if (item is ITag tag)
                {
                    if (skipAlreadyExist)
                    {
                        if (string.IsNullOrWhiteSpace(tag.TagName))
                        {
                            SetDefaultTagName(tag, name);
                        }
                    }
                    else
                    {
                        SetDefaultTagName(tag, name);
                    }
                }
            }

            foreach (var item in Register.NormalExchangeOutputList)
            {
                if (item is ITag tag)
                {
                    if (skipAlreadyExist)
                    {
                        if (string.IsNullOrWhiteSpace(tag.TagName))
                        {
                            SetDefaultTagName(tag, name);
                        }
                    }
                    else
                    {
                        SetDefaultTagName(tag, name);
                    }
                }
            }

            foreach (var item in Register.NormalExchangeInputTextOnlyList)
            {
                if (item is ITag tag)
                {
                    if (skipAlreadyExist)
                    {
                        if (string.IsNullOrWhiteSpace(tag.TagName))
                        {
                            SetDefaultTagName(tag, name);
                        }
                    }
                    else
                    {
                        SetDefaultTagName(tag, name);
                    }
                }
            }

            foreach (var item in Register.NormalExchangeOutputTextOnlyList)
            {
                if (item is ITag tag)
                {
                    if (skipAlreadyExist)
                    {
                        if (string.IsNullOrWhiteSpace(tag.TagName))
                        {
                            SetDefaultTagName(tag, name);
                        }
                    }
                    else
                    {
                        SetDefaultTagName(tag, name);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one INI section per tag that has a name or a comment. Named tags go to a section
        /// numbered by tagCount, and unnamed ones to "NoName_" plus noTagNameCount. Both counters
        /// are shared objects that advance across calls, so several modules can write into one file
        /// without reusing a section. For example, starting from 5 and 0, one named and one unnamed
        /// tag write sections "5" and "NoName_0" and leave the counters at 6 and 1.
        /// </summary>
        public void SaveTagToFile(Ini ini, string location, ReferenceInt tagCount, ReferenceInt noTagNameCount, Guid targetGuid)
        {
            void SaveToFile(string section, ITag tag, string totalLocation)
            {
                ini.WriteString(section, nameof(tag.TagName), tag.TagName);
                ini.WriteString(section, nameof(tag.TagComment), tag.TagComment);
                ini.WriteString(section, nameof(tag.TagType), tag.TagType.ToString());
                ini.WriteString(section, nameof(tag.TagDataType), tag.TagDataType);
                ini.WriteString(section, nameof(tag.TagLength), tag.TagLength.ToString());
                ini.WriteString(section, nameof(tag.TagAddress), tag.TagAddress);
                ini.WriteString(section, nameof(tag.TagDescription), tag.TagDescription);
                ini.WriteString(section, "TagLocation", totalLocation);
                ini.WriteString(section, nameof(tag.TagGuid), tag.TagGuid.ToString());
                ini.WriteString(section, "TargetGuid", targetGuid.ToString());
            }

            foreach (var item in Register.NormalExchangeInputList)
            {
                if (item is ITag tag)
                {
                    if (string.IsNullOrWhiteSpace(tag.TagName) && string.IsNullOrWhiteSpace(tag.TagComment))
                    {
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(tag.TagName))
                    {
                        var totalLocation = location + " Description: " + tag.TagDescription;
                        SaveToFile("NoName_" + noTagNameCount.Value, tag, totalLocation);
                        noTagNameCount.Value++;
                        continue;
                    }

                    var location2 = location + " Description: " + tag.TagDescription;
                    SaveToFile(tagCount.Value.ToString(), tag, location2);
                    tagCount.Value++;
                }
            }

            foreach (var item in Register.NormalExchangeOutputList)
            {
                if (item is ITag tag)
                {
                    if (string.IsNullOrWhiteSpace(tag.TagName) && string.IsNullOrWhiteSpace(tag.TagComment))
                    {
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(tag.TagName))
                    {
                        var totalLocation = location + " Description: " + tag.TagDescription;
                        SaveToFile("NoName_" + noTagNameCount.Value, tag, totalLocation);
                        noTagNameCount.Value++;
                        continue;
                    }

                    var location2 = location + " Description: " + tag.TagDescription;
                    SaveToFile(tagCount.Value.ToString(), tag, location2);
                    tagCount.Value++;
                }
            }

            foreach (var item in Register.NormalExchangeInputTextOnlyList)
            {
                if (item is ITag tag)
                {
                    if (string.IsNullOrWhiteSpace(tag.TagName) && string.IsNullOrWhiteSpace(tag.TagComment))
                    {
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(tag.TagName))
                    {
                        var totalLocation = location + " Description: " + tag.TagDescription;
                        SaveToFile("NoName_" + noTagNameCount.Value, tag, totalLocation);
                        noTagNameCount.Value++;
                        continue;
                    }

                    var location2 = location + " Description: " + tag.TagDescription;
                    SaveToFile(tagCount.Value.ToString(), tag, location2);
                    tagCount.Value++;
                }
            }

            foreach (var item in Register.NormalExchangeOutputTextOnlyList)
            {
                if (item is ITag tag)
                {
                    if (string.IsNullOrWhiteSpace(tag.TagName) && string.IsNullOrWhiteSpace(tag.TagComment))
                    {
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(tag.TagName))
                    {
                        var totalLocation = location + " Description: " + tag.TagDescription;
                        SaveToFile("NoName_" + noTagNameCount.Value, tag, totalLocation);
                        noTagNameCount.Value++;
                        continue;
                    }

                    var location2 = location + " Description: " + tag.TagDescription;
                    SaveToFile(tagCount.Value.ToString(), tag, location2);
                    tagCount.Value++;
                }
            }
        }

        /// <summary>
        /// True when any tag other than the one being renamed already has newName, ignoring case. A
        /// tag is exempt only when its guid equals tagGuid and its name already equals newName, so
        /// renaming a tag to its current name is no duplicate. For example, checking "run" for tag
        /// A named "Run" with A's guid returns false unless another tag is also named "Run".
        /// </summary>
        public bool CheckTagNameDuplicate(Guid tagGuid, string newName)
        {
            foreach (var item in Register.NormalExchangeInputList)
            {
                if (item is ITag tag && !(tag.TagGuid.Equals(tagGuid) && tag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    if (tag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            foreach (var item in Register.NormalExchangeOutputList)
            {
                if (item is ITag tag && !(tag.TagGuid.Equals(tagGuid) && tag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    if (tag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            foreach (var item in Register.NormalExchangeInputTextOnlyList)
            {
                if (item is ITag tag && !(tag.TagGuid.Equals(tagGuid) && tag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    if (tag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            foreach (var item in Register.NormalExchangeOutputTextOnlyList)
            {
                if (item is ITag tag && !(tag.TagGuid.Equals(tagGuid) && tag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    if (tag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Collects tags in the order input, output, input text-only, then output text-only.
        /// </summary>
        public List<ITag> GetAllTagList()
        {
            var collectTags = new List<ITag>();

            foreach (var item in Register.NormalExchangeInputList)
            {
                if (item is ITag tag)
                {
                    collectTags.Add(tag);
                }
            }

            foreach (var item in Register.NormalExchangeOutputList)
            {
                if (item is ITag tag)
                {
                    collectTags.Add(tag);
                }
            }

            foreach (var item in Register.NormalExchangeInputTextOnlyList)
            {
                if (item is ITag tag)
                {
                    collectTags.Add(tag);
                }
            }

            foreach (var item in Register.NormalExchangeOutputTextOnlyList)
            {
                if (item is ITag tag)
                {
                    collectTags.Add(tag);
                }
            }

            return collectTags;
        }

        #endregion ITagBehavior

        #region ISupportSomething

        /// <summary>
        /// True when the module has at least one Modbus table.
        /// </summary>
        public bool IsSupportDataExchange => DataExchangeBehavior.ModbusDataExchangeList.Any();

        public bool IsSupportEds => DiaReader.IsSupportEdsByDdfProdCode(DdfInfo.Basic.Device.ProdCode);

        /// <summary>
        /// Decided by type alone: the module must implement IIoLinkInfo.
        /// </summary>
        public bool IsSupportIOLink => this is IIoLinkInfo;

        /// <summary>
        /// Series other than AH500 and AS300_AH300 always give false. In both of those series, the
        /// five listed types (main, expansion, grouping, base board and power) give false. Any
        /// other AS300_AH300 type gives true.
        /// </summary>
        public bool IsSupportDiagnosis
        {
            get
            {
                /* 當 Module 為 AS300/AH500 且模組功能碼為頭一、可編輯圖標支援 Diagnosis
                 * (以下條件符合一個就可以了)
                 * 也就是有三次回傳不支援的機會
                 * 1. 當 Module 為 AS300/AH500 且模組功能碼為主模組、尾隨主模組或基生板、可編輯圖標不支援
                 * 2. 當 Module 非系統模組且工作模式的 MIL0 bit 為 1
                 * 3. 當 Module 非系統模組且機型為 auxiliary card、另一種 auxiliary card 不支援
                 * 20180809 For EtherCAT grid editor
                */

                bool isSupport = false;
                switch (DdfInfo.Product.ProductInformation.ProdSeries)
                {
                    case RoughProductSeries.AH500:
                        switch (ProductInfo.DetailModuleType)
                        {
                            case DetailModuleType.MainModule:
                            case DetailModuleType.ExpansionModule:
                            case DetailModuleType.Grouping:
                            case DetailModuleType.BaseBoard:
                            case DetailModuleType.PowerModule:
                                break;

                            default:
                                // AH500 main modules never support diagnosis. For a motion module,
                                // bit 10 of the hex module code decides: 0x0400 gives true and
                                // 0x0300 gives false. Any other type is supported when its code
                                // matches neither auxiliary-card keyword.
                                if (IsMainModule == false)
                                {
                                    string moduleCode = DdfInfo.UserDefine.PLC.MachineCode.ModuleCode;

                                    if (ProductInfo.DetailModuleType == DetailModuleType.MotionModule)
                                    {
                                        // bit10 is 1 means system module, 2.
                                        isSupport = ((moduleCode.ConvertHexStringToUInt16() >> 10) & 0x01) == 1;
                                    }
                                    else // 其餘部分進行排除則為支援, 1.
                                    {
                                        isSupport = !moduleCode.Equals(ModuleMachineCode.auxiliary_card.GetPrimaryKeyword()) &&
                                                    !moduleCode.Equals(ModuleMachineCode.another_auxiliary_card.GetPrimaryKeyword());
                                    }
                                }
                                break;
                        }
                        break;

                    case RoughProductSeries.AS300_AH300:
                        switch (ProductInfo.DetailModuleType)
                        {
                            case DetailModuleType.MainModule:
                            case DetailModuleType.ExpansionModule:
                            case DetailModuleType.Grouping:
                            case DetailModuleType.BaseBoard:
                            case DetailModuleType.PowerModule:
                                break;

                            default:
                                isSupport = true;
                                break;
                        }
                        break;
                }

                return isSupport;
            }
        }

        /// <summary>
        /// False for the same five module types excluded in IsSupportDiagnosis, and true for every
        /// other type.
        /// </summary>
        public bool IsSupportEditArea
        {
            get
            {
                switch (ProductInfo.DetailModuleType)
                {
                    case DetailModuleType.MainModule:
                    case DetailModuleType.ExpansionModule:
                    case DetailModuleType.Grouping:
                    case DetailModuleType.BaseBoard:
                    case DetailModuleType.PowerModule:
                        break;

                    default:
                        return true;
                }

                return false;
            }
        }

        #endregion ISupportSomething
    }
}
