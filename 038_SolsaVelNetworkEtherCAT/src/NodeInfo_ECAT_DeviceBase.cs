/*
 * Models one EtherCAT slave device in a network configuration. It builds the device description
 * from ESI data and owns the parts built from it: ports, slots, object dictionary, PDO mapping,
 * init commands, parameters, I/O mapping, distributed clock and slave options. A node is either
 * loaded fresh by device id, with each part reset to its ESI defaults, or copied from another
 * node, with each part cloned and bound to the new node. A weakly held customized rule manager
 * runs after construction and after resets to apply per-device overrides and read-only flags.
 * Consistency checks compare the ESI-origin PDOs and init commands held in the node against the
 * ESI defaults, in order.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherCAT.DistributedClock;
using SolsaVel.Network.EtherCAT.HotConnect;
using SolsaVel.Network.EtherCAT.InitCommand;
using SolsaVel.Network.EtherCAT.IoMapping;
using SolsaVel.Network.EtherCAT.ObjectDictionary;
using SolsaVel.Network.EtherCAT.OverwriteSettingFromXml;
using SolsaVel.Network.EtherCAT.Pdo;
using SolsaVel.Network.EtherCAT.SlaveOptions;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Network.EtherCAT
{
    using System.Diagnostics.CodeAnalysis;
    using Common.Interface.DescriptionFile.GarriRa;
    using Common.Utility;
    using Define.Enum;
    using Common.Logger;

    /// <summary>
    /// Adds device-level state to NodeInfo_ECAT_Base. Derived classes can react to module changes
    /// through ModuleChangeNotify.
    /// </summary>
    public abstract class NodeInfo_ECAT_DeviceBase : NodeInfo_ECAT_Base
    {
        /// <summary>
        /// 取得原廠的 Vendor Code
        /// </summary>
        public const uint DELTA_VENDOR_CODE = 0x000001DD;

        #region Implementation

        /// <summary>
        /// Object Dictionary 資訊實作
        /// </summary>
        internal readonly ObjectDictionaryImpl OdImpl;

        /// <summary>
        /// Pdo Mapping 資訊實作
        /// </summary>
        internal readonly PdoMappingImpl PdoMappingImpl;

        /// <summary>
        /// IO Mapping 資訊實作
        /// </summary>
        internal readonly IoMappingImpl IoMappingImpl;

        /// <summary>
        /// Slave Options 資訊實作
        /// </summary>
        internal readonly SlaveOptionsImpl OptionsImpl;

        /// <summary>
        /// 模組基礎
        /// </summary>
        protected ModuleInfo _mainModuleInfo;
        #endregion Implementation

        #region Private Fields

        /// <summary>
        /// Held weakly, so this node does not keep the rule manager alive. Once the manager is
        /// collected, OverwriteManager yields null and every customized step is skipped.
        /// </summary>
        private readonly WeakReference<ICustomizedEtherCATRuleManager> _overwriteManager;

        /// <summary>
        /// Concrete init-command handler, exposed read-only as InitCommandBehavior. Its IsEditable
        /// is driven by IsInitCmdsReadonly.
        /// </summary>
        private readonly InitCommandBehavior _initCommandBehavior;

        /// <summary>
        /// The three read-only flags start false and are changed only through their private
        /// setters.
        /// </summary>
        private bool isTxPdosReadonly;

        private bool isRxPdosReadonly;

        private bool isInitCmdsReadonly;

        /// <summary>
        /// 節點狀態
        /// </summary>
        private NodeEditStatus _nodeStatus;

        /// <summary>
        /// 群組
        /// </summary>
        private IGroup _group;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="NodeInfo_ECAT_DeviceBase"/> class.
        /// </summary>
        /// <param name="diaDeviceId">The IEDeviceIdentification's identifier.</param>
        /// <param name="stationAddress">The station address.</param>
        /// <param name="eCatSettingOverwriteManager">The e cat setting overwrite manager.</param>
        internal NodeInfo_ECAT_DeviceBase(int diaDeviceId, uint stationAddress, ICustomizedEtherCATRuleManager eCatSettingOverwriteManager) : base(Guid.NewGuid())
        {
            // Only a weak reference is stored, so the caller owns the manager's lifetime.
            _overwriteManager = new WeakReference<ICustomizedEtherCATRuleManager>(eCatSettingOverwriteManager);

            // 載入 main module info
            _mainModuleInfo = new ModuleInfo(
                diaDeviceId,
                false,
                true,
                false,
                RoughProductSeries.Unknown);

            // Loads the EtherCAT field-bus data that DeviceInfo and Information are read from
            // below.
            _mainModuleInfo.Modulebase.LoadFieldBus(ProtocolType.EtherCAT);

            // Gives the module a newly generated id, so each freshly built node's module has its
            // own identity.
            _mainModuleInfo.Modulebase.Id = Guid.NewGuid();

            // DeviceInfo must be set before InitPortSetting, which reads its port physics, and
            // before the slot, object dictionary and clock parts below that take it.
            DeviceInfo = _mainModuleInfo.Modulebase.FieldBus.EtherCat.DeviceInfo;

            InitPortSetting();

            // Defaults the user name to the ESI device type text, or to empty when there is none.
            // The setter raises a change notification.
            UserDefinedName = DeviceInfo.DeviceType?.Value ?? string.Empty;

            Information = new Information(_mainModuleInfo.Modulebase.FieldBus.EtherCat);
            Information.StationAddress = stationAddress;

            // The slot layout comes from the ESI device. GetDeltaRestriction adds module limits
            // only for two specific product codes; for any other device Slots gets null.
            var slotsInfo = EsiReader.GetEsiDeviceSlotListByEsiDevice(DeviceInfo.EsiDevice);

            Slots = new Slots(slotsInfo, GetDeltaRestriction());

            // A new node starts detached.
            NodeStatus = NodeEditStatus.DETACH;
            // The object dictionary is built from the device and the slot set just created, so
            // Slots must exist first.
            OdImpl = new ObjectDictionaryImpl(DeviceInfo, Slots);
            PdoMappingImpl = new PdoMappingImpl(this);
            // Fills both Tx and Rx PDOs with their defaults at once, so a new node starts with
            // default mappings.
            PdoMappingImpl.ResetToDefault(PdoMappingType.TxOrRxPdo, false);

            _initCommandBehavior = new InitCommandBehavior(this);
            // Init commands likewise start at their defaults, as does the I/O mapping below.
            _initCommandBehavior.SetAllCommandToDefault();

            Parameter = new Parameter(this);
            IoMappingImpl = new IoMappingImpl(this);
            IoMappingImpl.ResetToDefault();
            this.DistributedClock = new DistributedClockImp(DeviceInfo);
            this.OptionsImpl = new SlaveOptionsImpl(this);

            // Customized Step
            OverwriteManager?.SetSupportOpModeList(this);
            // Customized steps run last, once every part exists, so the manager works on a fully
            // built node. Both steps are skipped when the manager is gone.
            OverwriteManager?.OverwriteEditability(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NodeInfo_ECAT_DeviceBase"/> class.
        /// </summary>
        /// <param name="nodeInfo_ECAT_Device">The node information ECAT device.</param>
        protected NodeInfo_ECAT_DeviceBase(NodeInfo_ECAT_DeviceBase nodeInfo_ECAT_Device) : base(nodeInfo_ECAT_Device)
        {
            // Shares the source node's rule manager, again weakly. If the source's manager was
            // already collected, this node gets none.
            _overwriteManager = new WeakReference<ICustomizedEtherCATRuleManager>(nodeInfo_ECAT_Device.OverwriteManager);
            // The module info is cloned, not shared, so DeviceInfo and Information below refer to
            // the copy.
            _mainModuleInfo = nodeInfo_ECAT_Device._mainModuleInfo.Clone();

            DeviceInfo = _mainModuleInfo.Modulebase.FieldBus.EtherCat.DeviceInfo;

            InitPortSetting();

            Information = new Information(_mainModuleInfo.Modulebase.FieldBus.EtherCat);

            // A copy starts detached whatever the source's status.
            NodeStatus = NodeEditStatus.DETACH;

            Slots = nodeInfo_ECAT_Device.Slots.Clone();
            // A fresh object dictionary is built over the cloned slots rather than copied, so it
            // reflects the copy's slot contents.
            OdImpl = new ObjectDictionaryImpl(DeviceInfo, Slots);
            // Mapping parts are cloned with this node passed in, so the copies belong to the new
            // device instead of the source.
            PdoMappingImpl = nodeInfo_ECAT_Device.PdoMappingImpl.DeepCloneForNewDevice(this);
            _initCommandBehavior = nodeInfo_ECAT_Device.InitCommandBehavior.Clone(this);
            Parameter = nodeInfo_ECAT_Device.Parameter.Clone(this);
            IoMappingImpl = nodeInfo_ECAT_Device.IoMappingImpl.Clone(this);
            // The clock takes the source's settings but is bound to the cloned DeviceInfo.
            DistributedClock = new DistributedClockImp(nodeInfo_ECAT_Device.DistributedClock, DeviceInfo);
            OptionsImpl = new SlaveOptionsImpl(nodeInfo_ECAT_Device.OptionsImpl);

            // Customized Step
            OverwriteManager?.SetSupportOpModeList(this);
            // Same customized steps as the main constructor, run after all parts are cloned.
            OverwriteManager?.OverwriteEditability(this);
        }

        #endregion Constructor

        #region Public Properties

        public override string UserDefinedName
        {
            get => _userDefinedName;
            set
            {
                // Skipping equal values avoids raising PropertyChanged when nothing changed.
                if (_userDefinedName == value)
                {
                    return;
                }

                _userDefinedName = value;
                OnPropertyChanged(nameof(UserDefinedName));
            }
        }
        /// <summary>
        /// Gets or sets the node status.
        /// </summary>
        /// <value>The node status.</value>
        public Define.Enum.NodeEditStatus NodeStatus
        {
            get => _nodeStatus;
            set
            {
                if (_nodeStatus != value)
                {
                    _nodeStatus = value;
                    OnPropertyChanged(nameof(NodeStatus));
                }
            }
        }

        /// <summary>
        /// Gets the Group.
        /// </summary>
        public IGroup Group
        {
            get => _group;
            set
            {
                // Compared by reference, so a different group object that is equal by value still
                // counts as a change and notifies.
                if (!ReferenceEquals(_group, value))
                {
                    _group = value;
                    OnPropertyChanged(nameof(Group));
                }
            }
        }


        /// <summary>
        /// Concatenates, with no separator, the type names of ports whose physics is not None, in
        /// Ports order (A, D, B, C). For example, if only A and B have a type, the result is A's
        /// name followed by B's. If no port has one, the result is empty.
        /// </summary>
        public string Physics
        {
            get
            {
                string physics = string.Empty;

                foreach (var port in Ports)
                {
                    if (port.PhysicsType != PhysicsType.None)
                    {
                        physics += port.PhysicsType.ToString();
                    }
                }

                return physics;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is canopen builder motion visible device.
        /// </summary>
        /// <value><c>true</c> if this instance is canopen builder motion visible device; otherwise, <c>false</c>.</value>
        public bool IsCANopenBuilderMotionVisibleDevice { get; internal set; }

        /// <summary>
        /// 設備資訊
        /// </summary>
        public IDevice DeviceInfo { get; }

        /// <summary>
        /// Exposes the main module's base; in a copied node this is the cloned module.
        /// </summary>
        public ModuleBase GetModuleBase => _mainModuleInfo.Modulebase;

        public Information Information { get; }

        public Slots Slots { get; protected set; }

        /// <summary>
        /// False when Slots is null or holds no slot entries.
        /// </summary>
        public bool HasSlotsInfo => Slots == null ? false : Slots.SlotInfoList.Any();

        /// <summary>
        /// Gets the object dictionary.
        /// </summary>
        public IObjectDictionary ObjectDictionary => OdImpl;

        /// <summary>
        /// Gets the InitCommand Mapping
        /// </summary>
        public IInitCommandBehavior InitCommandBehavior => _initCommandBehavior;

        /// <summary>
        /// Gets the pdo mapping.
        /// </summary>
        public IPdoMapping PdoMapping => PdoMappingImpl;

        /// <summary>
        /// Gets the distributed clock.
        /// </summary>
        public IDistributedClock DistributedClock { get; }

        /// <summary>
        /// Gets the io mapping.
        /// </summary>
        public IIoMapping IoMapping => IoMappingImpl;

        /// <summary>
        /// 取得 device 得 Parameter 資訊
        /// </summary>
        public IParameter Parameter { get; protected set; }

        /// <summary>
        /// Gets the slave options.
        /// </summary>
        public ISlaveOptions Options => OptionsImpl;

        /// <summary>
        /// The setter is private, so only OnCustomSettingChanged changes it. Before notifying, it
        /// pushes the inverse into the PDO mapping's Tx editability, which keeps the two in step on
        /// each change.
        /// </summary>
        public bool IsTxPdosReadonly
        {
            get => isTxPdosReadonly;
            private set
            {
                if (isTxPdosReadonly != value)
                {
                    PdoMappingImpl.IsTxPdosEditable = !value;

                    isTxPdosReadonly = value;
                    OnPropertyChanged(nameof(IsTxPdosReadonly));
                }
            }
        }

        /// <summary>
        /// Same pattern for Rx PDOs, driving the mapping's Rx editability.
        /// </summary>
        public bool IsRxPdosReadonly
        {
            get => isRxPdosReadonly;
            private set
            {
                if (isRxPdosReadonly != value)
                {
                    PdoMappingImpl.IsRxPdosEditable = !value;

                    isRxPdosReadonly = value;
                    OnPropertyChanged(nameof(IsRxPdosReadonly));
                }
            }
        }

        /// <summary>
        /// Same pattern, driving the init-command behavior's IsEditable.
        /// </summary>
        public bool IsInitCmdsReadonly
        {
            get => isInitCmdsReadonly;
            private set
            {
                if (isInitCmdsReadonly != value)
                {
                    _initCommandBehavior.IsEditable = !value;

                    isInitCmdsReadonly = value;
                    OnPropertyChanged(nameof(IsInitCmdsReadonly));
                }
            }
        }

        #endregion Public Properties

        #region Private Properties

        /// <summary>
        /// Resolves the weak reference on each access and returns null once the manager is
        /// collected. This is why every call site checks for null or uses ?.
        /// </summary>
        protected ICustomizedEtherCATRuleManager OverwriteManager => _overwriteManager.TryGetTarget(out var refTarget) ? refTarget : null;

        #endregion Private Properties

        #region Public Methods

        /// <summary>
        /// Afters the pdo reset.
        /// 在 Pdo Reset 和 使用者手動 reset Pdo 之後，重新根據需求覆蓋原本 resetToDefault 的個性化資料
        /// </summary>
        /// <param name="pdoMappingType">Type of the pdo mapping.</param>
        public void AfterResetPdo(PdoMappingType pdoMappingType)
        {
            // Lets the manager re-apply its device-specific PDO data after a reset. Does nothing
            // without a manager.
            OverwriteManager?.AfterResetPdo(this, pdoMappingType);
        }

        public void AfterInitCmdsReset()
        {
            // Same for init commands after they are reset.
            OverwriteManager?.InitCmds_Reset(this);
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // Station address, then the physics string. For example, address 5 with no typed ports
            // gives "5: ".
            return $"{Information.StationAddress}: {Physics}";
        }

        /// <summary>
        /// Empty hook for module changes in a slot; derived classes can override it.
        /// </summary>
        public virtual void ModuleChangeNotify(uint index, Module module)
        {
        }

        /// <summary>
        /// Delegates to Slots, forwarding isLoadingProject unchanged. The result carries success or
        /// failure.
        /// </summary>
        public MyResult AddModuleToSlot(uint slotIndex, uint moduleIdent, bool isLoadingProject = false) => Slots.AddModuleToAssignSlot(slotIndex, moduleIdent, isLoadingProject);

        /// <summary>
        /// Delegates the removal to Slots and returns its result.
        /// </summary>
        public MyResult RemoveModuleToSlot(uint slotIndex) => Slots.RemoveModuleToSlot(slotIndex);
       
        /// <summary>
        /// Called when [custom setting changed].
        /// </summary>
        internal void OnCustomSettingChanged()
        {
            // Reads the weak reference once into a local, so the manager cannot be collected
            // between the null check and its use below.
            var overwriteManager = OverwriteManager;
            if (overwriteManager == null)
            {
                return;
            }
            // When no customized setting exists for this device, PDOs and init commands are all
            // left editable.
            var deviceCustomizedSetting = overwriteManager.GetDeviceCustomizedSettingByEsiDevice(DeviceInfo.EsiDevice);
            if (deviceCustomizedSetting.Result == false)
            {
                IsTxPdosReadonly = false;
                IsRxPdosReadonly = false;
                IsInitCmdsReadonly = false;
                return;
            }
            var devCustomizedSetting = deviceCustomizedSetting.ReturnValue;
            // Otherwise each flag follows the IsReadonly of its overwrite section. Each setter
            // updates its editor only when the value actually changes.
            IsTxPdosReadonly = devCustomizedSetting.OverwriteTxPdos.IsReadonly;
            IsRxPdosReadonly = devCustomizedSetting.OverwriteRxPdos.IsReadonly;
            IsInitCmdsReadonly = devCustomizedSetting.OverwriteInitCmds.IsReadonly;
        }

        /// <summary>
        /// Checks every PDO still of ESI origin (NativeNoChange, Edit or Remove) against the ESI
        /// lists. Rx is checked before Tx, and the first failure returns false. PDOs with any other
        /// symbol are not checked.
        /// </summary>
        internal bool CheckOriginPdoConsistensy()
        {
            if (!CheckOriginPdoConsistensy(PdoMappingImpl.RxPdosInternal.Where(x => x.ModifySymbol == Pdo.ModifySymbol.NativeNoChange || x.ModifySymbol == Pdo.ModifySymbol.Edit || x.ModifySymbol == Pdo.ModifySymbol.Remove), DeviceInfo.RxPdoList)) { return false; }
            if (!CheckOriginPdoConsistensy(PdoMappingImpl.TxPdosInternal.Where(x => x.ModifySymbol == Pdo.ModifySymbol.NativeNoChange || x.ModifySymbol == Pdo.ModifySymbol.Edit || x.ModifySymbol == Pdo.ModifySymbol.Remove), DeviceInfo.TxPdoList)) { return false; }
            return true;
        }

        /// <summary>
        /// Checks that ESI-origin init commands (Original, Edit, Remove, Add) still line up with
        /// the ESI defaults. Device-level commands are checked first, then those of each module in
        /// a slot. Both are consumed from the front of the list in order.
        /// </summary>
        internal bool CheckOriginInitCmdConsistensy()
        {
            bool isSatisfied = true;
            List<InitCommand.InitCommand> originList = InitCommandBehavior.InitCommands.Where(x => x.ModifySymbol == ProjectFile.V0008.ModifySymbol.Original || x.ModifySymbol == ProjectFile.V0008.ModifySymbol.Edit || x.ModifySymbol == ProjectFile.V0008.ModifySymbol.Remove || x.ModifySymbol == ProjectFile.V0008.ModifySymbol.Add).ToList();

            // Each device-level ESI command must match the next remaining command by index,
            // subindex and checked transitions. The match is positional, so a reordered list fails
            // even if every command is present.
            var deviceInitCommands = EsiReader.GetDeviceDefaultInitCmdInfo(DeviceInfo);
            foreach (var (esiDeviceInitCmdInfo, _) in deviceInitCommands)
            {
                var initCommand = originList.FirstOrDefault();
                if (initCommand == null) { return false; }
                if (initCommand.Index != esiDeviceInitCmdInfo.Index || initCommand.SubIndex != esiDeviceInitCmdInfo.SubIndex) { return false; }
                // Transitions are compared as sets, so order and duplicates do not matter. For
                // example, checked transitions {A, B} match ESI transitions {B, A}.
                if (!initCommand.TransitionList.Where(x => x.Checked).Select(x => x.Transition).ToHashSet().SetEquals(esiDeviceInitCmdInfo.TransitionList)) { return false; }
                originList.Remove(initCommand);
            }

            if (isSatisfied)
            {
                // After the device-level commands, every remaining command must depend on a slot.
                // A leftover with no DependingSlot returns false.
                if (originList.Any(x => x.DependingSlot == null)) { return false; }
            }

            if (isSatisfied)
            {
                // 整理此時已經被剔除（根據 deviceInitCommands）的 Orginal List
                originList = originList.Where(x => x.DependingSlot != null).ToList();

                // Slots are walked in SlotInfoList order. Empty slots, and slots whose module
                // ident cannot be resolved from the object dictionary, add no expected commands.
                foreach (var item in Slots.SlotInfoList)
                {
                    if (item.Module != null)
                    {
                        var slotIndex = item.Index;
                        var slots = Slots;
                        var moduleIdent = OdImpl.GetModuleIdentBySlotIndex(item.Index);
                        if (moduleIdent.Result)
                        {
                            var moduleInitCommands = EsiReader.GetModuleDefaultInitCmdInfo(DeviceInfo, moduleIdent.ReturnValue);
                            foreach (var (esiModuleInitCmdInfo, _) in moduleInitCommands)
                            {
                                var eachInfo = esiModuleInitCmdInfo;
                                // Offset added to the ESI index for this slot. It is derived from
                                // the device-wide and per-slot PDO increments and from whether the
                                // ESI index depends on the slot or the slot group.
                                var id = OffsetUtility.GetSlotPdoIndexOffset(
                                    slotIndex: slotIndex,
                                    slots.SlotPdoIncrement,
                                    item.SlotPdoIncrement,
                                    slots.SlotGroupPdoIncrement,
                                    item.SlotGroupPdoIncrement,
                                    eachInfo.Index.DependOnSlot,
                                    eachInfo.Index.DependOnSlotGroup);

                                var initCommand = originList.FirstOrDefault();
                                if (initCommand == null) { return false; }
                                // The expected index is the ESI index plus the slot offset. For
                                // example, an ESI index of 0x8000 with an offset of 0x10 expects
                                // 0x8010.
                                if (initCommand.Index != esiModuleInitCmdInfo.Index.Value + id || initCommand.SubIndex != esiModuleInitCmdInfo.SubIndex) { return false; }
                                if (!initCommand.TransitionList.Where(x => x.Checked).Select(x => x.Transition).ToHashSet().SetEquals(esiModuleInitCmdInfo.TransitionList)) { return false; }
                                originList.Remove(initCommand);
                            }
                        }
                    }
                }

            }
            // Commands still unmatched after all slots do not make the check fail.
            return true;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// For each native PDO, finds the ESI PDO with the same index and returns false if there is
        /// none. Its native entries (NativeNoChange, Remove, Edit) are then matched one by one, in
        /// order, against the ESI entries by index and subindex. For example, ESI entries 0x2000:01
        /// and 0x2000:02 require the first two native entries to be exactly those, in that order.
        /// Native entries beyond the ESI count are not examined.
        /// </summary>
        private static bool CheckOriginPdoConsistensy(IEnumerable<PdoInfo> pdoNatives, IReadOnlyList<IPdoType> esiPdoList)
        {
            foreach (var pdoNative in pdoNatives)
            {
                var matchedEsiPdo = esiPdoList.FirstOrDefault(x => x.Index.Value == pdoNative.Index);
                if (matchedEsiPdo == null) { return false; }

                var pdoEntryNativeList = pdoNative.PdoEntries.Where(x => x.ModifySymbol == Pdo.ModifySymbol.NativeNoChange || x.ModifySymbol == Pdo.ModifySymbol.Remove || x.ModifySymbol == Pdo.ModifySymbol.Edit).ToList();
                foreach (var entry in matchedEsiPdo.EntryList)
                {
                    var sameIndexNative = pdoEntryNativeList.FirstOrDefault();
                    if (sameIndexNative == null) { return false; }
                    if (sameIndexNative.Index != entry.Index.Value || sameIndexNative.Subindex != entry.Subindex) { return false; }
                    pdoEntryNativeList.Remove(sameIndexNative);
                }
            }
            return true;
        }

        private void InitPortSetting()
        {
            // Each port's physics comes from DeviceInfo's Port0 to Port3, cast to PhysicsType, and
            // is tied to connector A to D.
            PortA = new PortEtherCAT((PhysicsType)DeviceInfo.Physics.Port0, connector: Port.A);
            PortB = new PortEtherCAT((PhysicsType)DeviceInfo.Physics.Port1, connector: Port.B);
            PortC = new PortEtherCAT((PhysicsType)DeviceInfo.Physics.Port2, connector: Port.C);
            PortD = new PortEtherCAT((PhysicsType)DeviceInfo.Physics.Port3, connector: Port.D);

            // Ports holds A, D, B, C in that order, and Physics and ToString read them in this
            // order.
            Ports = new List<PortEtherCAT> { PortA, PortD, PortB, PortC };
        }

        /// <summary>
        /// 取得模組插槽的限制資訊。
        /// </summary>
        /// <returns>模組插槽限制資訊</returns>
        private Slots.ModuleRestriction GetDeltaRestriction()
        {
            // Restrictions exist only for vendor DELTA_VENDOR_CODE and two specific product codes.
            // Each passes an "Analog" name with one count and a "Digital" name with another: 8 and
            // 14, or 16 and 32. Any other device gets null.
            if (DeviceInfo.EsiDevice.VendorId == DELTA_VENDOR_CODE)
            {
                if (DeviceInfo.EsiDevice.ProductCode == 0x10506100)
                {
                    return new Slots.ModuleRestriction(new List<string> { "Analog" }, 8, new List<string> { "Digital" }, 14);
                }
                if (DeviceInfo.EsiDevice.ProductCode == 0x10507000)
                {
                    return new Slots.ModuleRestriction(new List<string> { "Analog" }, 16, new List<string> { "Digital" }, 32);
                }
            }
            return null;
        }

        /// <summary>
        /// Re-applies the manager's customized PDO data after a reset to defaults. RxPdo or TxPdo
        /// updates that side; TxOrRxPdo updates both, Rx first. Nothing happens without a manager
        /// or without a customized setting for this ESI device.
        /// </summary>
        private void PdoMappingImpl_AfterResetToDefault(NodeInfo_ECAT_DeviceBase device, PdoMappingImpl arg2, PdoMappingType pdoMappingType)
        {
            if (OverwriteManager != null)
            {
                var deviceCustomizedSetting = OverwriteManager.GetDeviceCustomizedSettingByEsiDevice(DeviceInfo.EsiDevice);
                if (!deviceCustomizedSetting.Result) { return; }
                var devCustomizedSetting = deviceCustomizedSetting.ReturnValue;

                // The device's object dictionary entries are read once and shared by both sides to
                // resolve entry names, sizes and types.
                var objList = ObjectDictionary.Device().ToList();
                if (pdoMappingType == PdoMappingType.TxOrRxPdo || pdoMappingType == PdoMappingType.RxPdo)
                {
                    PostSetPdos(devCustomizedSetting.OverwriteRxPdos, PdoMapping, PdoMappingType.RxPdo, PdoMapping.RxPdos, objList);
                }
                if (pdoMappingType == PdoMappingType.TxOrRxPdo || pdoMappingType == PdoMappingType.TxPdo)
                {
                    PostSetPdos(devCustomizedSetting.OverwriteTxPdos, PdoMapping, PdoMappingType.TxPdo, PdoMapping.TxPdos, objList);
                }
                return;
            }
        }

        /// <summary>
        /// Applies one overwrite section to one PDO list. Every non-mandatory PDO is unassigned,
        /// then each listed PDO is assigned and has its entries rebuilt from the overwrite.
        /// Mandatory PDOs the overwrite leaves out stay as they were and are counted.
        /// </summary>
        private void PostSetPdos(IOverwritePdos overwriteXxPdos, IPdoMapping pdoMapping, PdoMappingType pdoMappingType, IEnumerable<PdoInfo> pdos, IEnumerable<SlotAwareObjectInformation> objList)
        {
            int mandatoryRestOfIndex = 0;
            var mandatorySettingIndex = new List<ulong>();

            foreach (var pdo in pdos)
            {
                // Mandatory PDOs are never unassigned here. They are recorded so the ones the
                // overwrite leaves out can be reported.
                if (pdo.Mandatory) { mandatorySettingIndex.Add(pdo.Index); mandatoryRestOfIndex++; continue; }
                else
                {
                    if (pdo.IsAssigned)
                    {
                        pdo.IsAssigned = false;
                    }
                }
            }

            foreach (var overwriteXxPdo in overwriteXxPdos.PdoSettings)
            {
                var pdo = pdos.FirstOrDefault(x => x.Index == overwriteXxPdo.Index);
                // A listed index with no matching PDO is logged and ends the method, so later
                // settings in the list are not applied.
                if (pdo == null) { Log.Error($"not found {pdoMappingType:X4}:index({overwriteXxPdo.Index:X4})"); return; }
                pdo.IsAssigned = true;

                // A listed mandatory PDO is struck from the pending list and from the count.
                if (pdo.Mandatory) { mandatorySettingIndex.Remove(pdo.Index); mandatoryRestOfIndex--; }

                // All existing entries are removed, so the overwrite's entry list replaces them
                // fully, in its own order.
                pdo.RemoveEntries(pdo.PdoEntries);
                foreach (var overwriteEntry in overwriteXxPdo.EntryList)
                {
                    PdoEntryInfo targetEntry;
                    // Index 0 is a padding entry: named Reserved, typed BIT, with the overwrite's
                    // bit length and no dictionary lookup.
                    if (overwriteEntry.Index == 0)
                    {
                        targetEntry = new PdoEntryInfo(
                        Guid.NewGuid(),
                        Pdo.ModifySymbol.Add,
                        "Reserved",
                        overwriteEntry.Comment,
                        false,
                        overwriteEntry.Index,
                        overwriteEntry.SubIndex,
                        overwriteEntry.BitLen,
                        "BIT");
                    }
                    else
                    {

                        // Other entries must name an object in the dictionary. Unknown ones are
                        // logged and skipped, so the PDO keeps only the entries that resolve.
                        var sameIndex = objList.FirstOrDefault(x => x.ObjectItem.Index == overwriteEntry.Index);
                        if (sameIndex == null) { Log.Error($"Not found CoE:index({overwriteEntry.Index:X4})."); continue; }

                        // Objects with subitems take name, bit size and type from the subitem with
                        // the same subindex. A missing subindex is logged and skipped.
                        if (sameIndex.ObjectSubItem != null && sameIndex.ObjectSubItem.Any())
                        {
                            var objSubItem = sameIndex.ObjectSubItem.FirstOrDefault(x => x.SubIndex == overwriteEntry.SubIndex);
                            if (objSubItem == null) { Log.Error($"CoE:index({overwriteEntry.Index:X4}) Not found SubIndex({overwriteEntry.SubIndex:X2})."); continue; }

                            targetEntry = new PdoEntryInfo(
                                Guid.NewGuid(),
                                Pdo.ModifySymbol.Add,
                                objSubItem.Name,
                                overwriteEntry.Comment,
                                false,
                                overwriteEntry.Index,
                                overwriteEntry.SubIndex,
                                objSubItem.BitSize,
                                objSubItem.Type);
                        }
                        else
                        {
                            // An object without subitems accepts only subindex 0. For example,
                            // index 0x6000 with subindex 1 is logged and skipped, while subindex 0
                            // takes the object's own name, size and type.
                            if (overwriteEntry.SubIndex > 0) { Log.Error($"CoE:index({overwriteEntry.Index:X4}) doesn't have SubIndex({overwriteEntry.SubIndex:X2})."); continue; }
                            targetEntry = new PdoEntryInfo(
                                Guid.NewGuid(),
                                Pdo.ModifySymbol.Add,
                                sameIndex.ObjectItem.Name,
                                overwriteEntry.Comment,
                                false,
                                overwriteEntry.Index,
                                overwriteEntry.SubIndex,
                                sameIndex.ObjectItem.BitSize,
                                sameIndex.ObjectItem.Type);
                        }
                    }
                    // Every rebuilt entry is marked Add, whatever its origin.
                    pdo.AddEntry(targetEntry);
                }
            }

            // Mandatory PDOs the overwrite did not list stay as they were. When the section is
            // read-only, their indexes are written to the debug log.
            if (mandatoryRestOfIndex > 0)
            {
                if (overwriteXxPdos.IsReadonly)
                {
                    Log.Debug($"下列 index: {string.Join(", ", mandatorySettingIndex)} 為在 esi 的 {pdoMappingType} 中設定成 madatory " +
                        $"但尚未被 Contoso 自定義的覆寫資料包含的項目，基於 esi 應該要保留這些，但是根據 Contoso 自定義的覆寫資料，應該要保留設定過的 index.");
                }
            }
        }

        #endregion Private Methods
    }
}
