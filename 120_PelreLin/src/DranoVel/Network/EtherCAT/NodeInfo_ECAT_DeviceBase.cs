/*
 * Builds and holds the editable model of EtherCAT nodes: a slave device built from its ESI-backed
 * module and a master bound to a reference module. A slave is created either fresh from a device
 * id or by cloning another node. Either way it wires its object dictionary, PDO mapping, init
 * commands, parameters, IO mapping, distributed clock and options onto the same DeviceInfo and
 * Slots. A weakly held rule manager, when present, then registers the node, sets its op-mode list
 * and may overwrite editability or mark it invalid. Later calls to OnCustomSettingChanged and the
 * After* hooks pass changes back through that same manager.
 */
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.DescriptionFile.Manager;
using PelreLin.DranoVel.Network.EtherCAT.HotConnect;
using PelreLin.DranoVel.Network.EtherCAT.InitCommand;
using PelreLin.DranoVel.Network.EtherCAT.Pdo;
using PelreLin.DranoVel.Network.EtherCAT.SlaveOptions;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Linq;
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using ModifySymbol = PelreLin.DranoVel.Network.EtherCAT.Pdo.ModifySymbol;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    /// <summary>
    /// EtherCAT 設備上的資料模型
    /// </summary>
    public abstract class NodeInfo_ECAT_DeviceBase : NodeInfo_ECAT_Base
    {
        /// <summary>
        /// 固定的 VendorCode
        /// </summary>
        public const uint DELTA_VENDOR_CODE = 0x000001DD;

        /// <summary>
        /// Each of these four is built in both constructors and receives this node or its
        /// DeviceInfo and Slots, so all of them share one device state.
        /// </summary>
        internal readonly ObjectDictionaryImpl OdImpl;
        internal readonly PdoMappingImpl PdoMappingImpl;
        internal readonly IoMappingImpl IoMappingImpl;
        internal readonly SlaveOptionsImpl OptionsImpl;

        /// <summary>
        /// 利用 ESI 檔與滾輪狀態可以 Parse 出 IDevice
        /// </summary>
        protected ModuleInfo _mainModuleInfo;
        /// <summary>
        /// Held weakly so the node does not keep the manager alive; OverwriteManager yields null
        /// once the target is gone or when null was passed in, and every call through it is guarded
        /// with a null check or ?.
        /// </summary>
        private readonly WeakReference<ICustomizedEtherCATRuleManager> _overwriteManager;
        private readonly InitCommandBehavior _initCommandBehavior;
        /// <summary>
        /// These three flags mirror the inverse of the editability flags on PdoMappingImpl and
        /// _initCommandBehavior; change them only through the properties so both sides stay in
        /// step.
        /// </summary>
        private bool isTxPdosReadonly = false;
        private bool isRxPdosReadonly = false;
        private bool isInitCmdsReadonly = false;
        private NodeEditStatus _nodeStatus;
        private IGroup _group;

        /// <summary>
        /// 模組有多種方式可以取得
        /// 不管是從 要初始化的 ModuleInfo，或是從之後要 Add 進去的 JsonData
        /// </summary>
        internal NodeInfo_ECAT_DeviceBase(int diaDeviceId, uint stationAddress, ICustomizedEtherCATRuleManager eCatSettingOverwriteManager) : base(Guid.NewGuid())
        {
            #region Fields
            // Wrapping a null manager is allowed; TryGetTarget then fails, and OverwriteManager
            // returns null.
            _overwriteManager = new WeakReference<ICustomizedEtherCATRuleManager>(eCatSettingOverwriteManager);
            #endregion

            this._mainModuleInfo = new ModuleInfo(diaDeviceId, false, true, false, RoughProductSeries.Unknown);

            // The field bus must be loaded before the next lines read FieldBus.EtherCat, which
            // supplies both DeviceInfo and Information.
            this._mainModuleInfo.Modulebase.LoadFieldBus(ProtocolType.EtherCAT);
            this._mainModuleInfo.Modulebase.Id = Guid.NewGuid();

            // DeviceInfo has to be set before InitPortSetting, which reads DeviceInfo.Physics for
            // the four ports.
            this.DeviceInfo = this._mainModuleInfo.Modulebase.FieldBus.EtherCat.DeviceInfo;

            this.InitPortSetting();

            this.UserDefinedName = this.DeviceInfo.DeviceType?.Value ?? string.Empty;

            this.Information = new Information(this._mainModuleInfo.Modulebase.FieldBus.EtherCat);
            this.Information.StationAddress = stationAddress;

            // The slot list comes from the ESI device, and GetDeltaRestriction may add module
            // limits; it returns null for devices it does not match.
            EsiSlotInformation deltaSlotList = EsiReader.GetEsiDeviceSlotListByEsiDevice(this.DeviceInfo.EsiDevice);

            this.Slots = new Slots(deltaSlotList, this.GetDeltaRestriction());

            this.NodeStatus = NodeEditStatus.New;

            // Slots is created before OdImpl because the object dictionary is built over it;
            // PdoMappingImpl and the later helpers get this node, so the earlier fields are
            // already set when they run.
            this.OdImpl = new ObjectDictionaryImpl(this.DeviceInfo, this.Slots);
            this.PdoMappingImpl = new PdoMappingImpl(this);

            // Fresh nodes start from the default Tx and Rx PDOs and default init commands, unlike
            // the copy constructor, which clones the source's current state.
            this.PdoMappingImpl.ResetToDefault(PdoMappingType.TxOrRxPdo);

            this._initCommandBehavior = new InitCommandBehavior(this);
            this.InitCommandBehavior.SetAllCommandToDefault();

            this.Parameter = new Parameter(this);
            this.IoMappingImpl = new IoMappingImpl(this);
            this.IoMappingImpl.ResetToDefault();

            this.DistributedClock = new DistributedClockImp(this.DeviceInfo);
            this.OptionsImpl = new SlaveOptionsImpl(this);
            // Valid by default; the only path below that clears it is whitelist mode with no group
            // found for the ESI device.
            this.IsValidDevice = true;
            if (eCatSettingOverwriteManager != null)
            {
                eCatSettingOverwriteManager?.AddObservingDevice(this);

                // The group name lookup only picks the branch: with no group the op-mode list is
                // still set, but editability is not overwritten; with a group, both are applied.
                if (!eCatSettingOverwriteManager.TryGetGroupNameByEsiDevice(this.DeviceInfo.EsiDevice, out _))
                {
                    this.OverwriteManager?.SetSupportOpModeList(this);
                    if (eCatSettingOverwriteManager.Restriction.IsWhiteListMode)
                    {
                        this.IsValidDevice = false;
                    }
                }
                else
                {
                    this.OverwriteManager?.SetSupportOpModeList(this);
                    this.OverwriteManager?.OverwriteEditability(this);
                }
            }
        }

        /// <summary>
        /// 利用 ModuleInfo 存在  Modulebase 與 DeviceInfo 存在的屬性內會互相參考著
        /// 目前採用的方式是只 Clone <see cref="_mainModuleInfo"/>，Lazy 來取得 DeviceInfo
        /// </summary>
        protected NodeInfo_ECAT_DeviceBase(NodeInfo_ECAT_DeviceBase nodeInfo_ECAT_Device) : base(nodeInfo_ECAT_Device)
        {
            // The source's manager is read through its weak reference, so if it has already been
            // collected the clone gets an empty reference and the manager block below is skipped.
            this._overwriteManager = new WeakReference<ICustomizedEtherCATRuleManager>(nodeInfo_ECAT_Device.OverwriteManager);
            // Only the module info is cloned; DeviceInfo and Information are then re-read from the
            // clone so they point at the copy and not the source.
            this._mainModuleInfo = nodeInfo_ECAT_Device._mainModuleInfo.Clone();
            this.DeviceInfo = this._mainModuleInfo.Modulebase.FieldBus.EtherCat.DeviceInfo;
            this.InitPortSetting();
            this.UserDefinedName = this.DeviceInfo.DeviceType?.Value ?? string.Empty;
            this.Information = new Information(this._mainModuleInfo.Modulebase.FieldBus.EtherCat);

            this.NodeStatus = NodeEditStatus.New;//真的是新的

            // Slots are cloned before the new OdImpl so the dictionary reads the copy's slot
            // state; PDO mapping, init commands, parameters and IO mapping are cloned against this
            // new node.
            this.Slots = nodeInfo_ECAT_Device.Slots.Clone();

            this.OdImpl = new ObjectDictionaryImpl(this.DeviceInfo, this.Slots);
            this.PdoMappingImpl = nodeInfo_ECAT_Device.PdoMappingImpl.DeepCloneForNewDevice(this);
            this._initCommandBehavior = nodeInfo_ECAT_Device.InitCommandBehavior.Clone(this);
            this.Parameter = nodeInfo_ECAT_Device.Parameter.Clone(this);
            this.IoMappingImpl = nodeInfo_ECAT_Device.IoMappingImpl.Clone(this);
            this.DistributedClock = new DistributedClockImp(nodeInfo_ECAT_Device.DistributedClock, this.DeviceInfo);
            this.OptionsImpl = new SlaveOptionsImpl(nodeInfo_ECAT_Device.OptionsImpl);

            this.IsValidDevice = true;
            if (this._overwriteManager.TryGetTarget(out var overWireManager))
            {
                overWireManager?.AddObservingDevice(this);
                // Unlike the first constructor, the manager's validity check runs first; whitelist
                // mode with no group can still force false afterwards.
                this.IsValidDevice = overWireManager.CheckIsValidDevice(this.DeviceInfo.EsiDevice);
                if (!overWireManager.TryGetGroupNameByEsiDevice(this.DeviceInfo.EsiDevice, out _))
                {
                    this.OverwriteManager?.SetSupportOpModeList(this);
                    if (overWireManager.Restriction.IsWhiteListMode)
                    {
                        this.IsValidDevice = false;
                    }
                }
                else
                {
                    this.OverwriteManager?.SetSupportOpModeList(this);
                    this.OverwriteManager?.OverwriteEditability(this);
                }
            }
        }

        public override string UserDefinedName
        {
            get => this._userDefinedName;
            set
            {
                // Setting the same name raises no PropertyChanged.
                if (this._userDefinedName == value)
                {
                    return;
                }
                this._userDefinedName = value;
                this.OnPropertyChanged(nameof(this.UserDefinedName));
            }
        }

        public NodeEditStatus NodeStatus
        {
            get => this._nodeStatus;
            set
            {
                if (this._nodeStatus != value)
                {
                    this._nodeStatus = value;
                    this.OnPropertyChanged(nameof(this.NodeStatus));
                }
            }
        }

        /// <summary>
        /// 祖傳的 Module
        /// 核心主邏輯部份類似 <see cref="ModuleInfo"/>
        /// </summary>
        public IDevice DeviceInfo { get; }

        /// <summary>
        /// Exposes the live ModuleBase, not a copy.
        /// </summary>
        public ModuleBase GetModuleBase => this._mainModuleInfo.Modulebase;

        public Information Information { get; }
        public Slots Slots { get; protected set; }
        /// <summary>
        /// False both when Slots is null and when it has no slot entries.
        /// </summary>
        public bool HasSlotsInfo
        {
            get
            {
                if (this.Slots == null)
                {
                    return false;
                }

                return this.Slots.SlotInfoList.Any();
            }
        }

        public IObjectDictionary ObjectDictionary => this.OdImpl;

        public IInitCommandBehavior InitCommandBehavior => this._initCommandBehavior;

        public IPdoMapping PdoMapping => this.PdoMappingImpl;

        public IDistributedClock DistributedClock { get; }

        public IIoMapping IoMapping => this.IoMappingImpl;

        public IParameter Parameter { get; protected set; }
        // The nodes hanging behind this one; a hot-connect group rebuilds its chain from empty.
        public List<NodeInfo_ECAT_Base> Children { get; } = new List<NodeInfo_ECAT_Base>();
        public ISlaveOptions Options => this.OptionsImpl;

        public IGroup Group
        {
            get => this._group;
            set
            {
                if (!ReferenceEquals(this._group, value))
                {
                    this._group = value;
                    this.OnPropertyChanged(nameof(this.Group));
                }
            }
        }
        /// <summary>
        /// Joins port physics names in Ports order (A, D, B, C) and skips None; for example MII on
        /// A and B with D and C None gives "MIIMII", and none set gives an empty string.
        /// </summary>
        public string Physics
        {
            get
            {
                string physics = string.Empty;
                foreach (PortEtherCAT port in this.Ports)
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
        /// 這台設備作為 CANopen 與 Builder Motion 溝通的框架裝置，不應該存在 <see cref="Network.ECatProject.SlaveDevices"/>
        /// 而是應該是擁有 <see cref="Network.ECatProject.EmbedMotionDevice"/>
        /// </summary>
        public bool IsCANopenBuilderMotionVisibleDevice { get; internal set; } = false;

        /// <summary>
        /// The setter writes the inverse into PdoMappingImpl before storing and notifying, and does
        /// nothing when the value is unchanged.
        /// </summary>
        public bool IsTxPdosReadonly
        {
            get => this.isTxPdosReadonly;
            internal set
            {
                if (this.isTxPdosReadonly != value)
                {
                    this.PdoMappingImpl.IsTxPdosEditable = !value;
                    this.isTxPdosReadonly = value;
                    this.OnPropertyChanged(nameof(this.IsTxPdosReadonly));
                }
            }
        }

        /// <summary>
        /// Same pattern as IsTxPdosReadonly, for the Rx side.
        /// </summary>
        public bool IsRxPdosReadonly
        {
            get => this.isRxPdosReadonly;
            internal set
            {
                if (this.isRxPdosReadonly != value)
                {
                    this.PdoMappingImpl.IsRxPdosEditable = !value;
                    this.isRxPdosReadonly = value;
                    this.OnPropertyChanged(nameof(this.IsRxPdosReadonly));
                }
            }
        }

        /// <summary>
        /// Same pattern, pushing the inverse onto the init command behavior's IsEditable.
        /// </summary>
        public bool IsInitCmdsReadonly
        {
            get => this.isInitCmdsReadonly;
            internal set
            {
                if (this.isInitCmdsReadonly != value)
                {
                    this._initCommandBehavior.IsEditable = !value;
                    this.isInitCmdsReadonly = value;
                    this.OnPropertyChanged(nameof(this.IsInitCmdsReadonly));
                }
            }
        }

        public bool IsValidDevice { get; private set; }
        protected ICustomizedEtherCATRuleManager OverwriteManager => this._overwriteManager.TryGetTarget(out var result) ? result : null;

        /// <summary>
        /// With no manager, IO mapping is always allowed; otherwise the manager decides for this
        /// node.
        /// </summary>
        public bool CanSlaveAllocateIoMapping()
        {
            if (this.OverwriteManager is null)
            {
                return true;
            }

            return this.OverwriteManager.CanSlaveAllocateIoMapping(this);
        }

        /// <summary>
        /// The After* hooks only forward to the manager and do nothing once it is gone.
        /// </summary>
        public void AfterResetPdo(PdoMappingType pdoMappingType)
        {
            this.OverwriteManager?.AfterResetPdo(this, pdoMappingType);
        }

        public void AfterSlotPdosAdded(uint slotIndex, SlotInfo slotInfo, PdoMappingType pdoMappingType)
        {
            this.OverwriteManager?.AfterSlotPdosAdded(this, slotIndex, slotInfo, pdoMappingType);
        }

        public void AfterInitCmdsReset()
        {
            this.OverwriteManager?.InitCmds_Reset(this);
        }

        public void AfterSlotInitCmdsAdded(uint slotIndex, SlotInfo slotInfo)
        {
            this.OverwriteManager?.ModuleInitCmds_Reset(this, slotInfo);
        }

        public override string ToString()
        {
            return $"{this.Information.StationAddress}: {this.Physics}";
        }

        /// <summary>
        /// Empty in this base class; derived types may override it to react to module changes.
        /// </summary>
        public virtual void ModuleChangeNotify(uint index, Module module) { }

        /// <summary>
        /// Both slot operations go straight to Slots and return its result unchanged.
        /// </summary>
        public MyResult AddModuleToSlot(uint slotIndex, uint moduleIdent, bool isLoadingProject = false)
             => this.Slots.AddModuleToAssignSlot(slotIndex, moduleIdent, isLoadingProject);

        public MyResult RemoveModuleToSlot(uint slotIndex)
            => this.Slots.RemoveModuleToSlot(slotIndex);

        /// <summary>
        /// Re-reads the manager's customized setting for this ESI device and applies its three
        /// readonly flags through the properties above, so the linked editability flags follow.
        /// Nothing changes when the manager is gone.
        /// </summary>
        internal void OnCustomSettingChanged()
        {
            var overwriteManager = this.OverwriteManager;

            if (overwriteManager is null)
            {
                return;
            }

            var result = overwriteManager.GetDeviceCustomizedSettingByEsiDevice(this.DeviceInfo.EsiDevice);

            // When the manager has no customized setting for this ESI device, all three areas
            // are left editable.
            if (result.Result is false)
            {
                this.IsTxPdosReadonly = false;
                this.IsRxPdosReadonly = false;
                this.IsInitCmdsReadonly = false;
                return;
            }

            var setting = result.ReturnValue;
            this.IsTxPdosReadonly = setting.OverwriteTxPdos.IsReadonly;
            this.IsRxPdosReadonly = setting.OverwriteRxPdos.IsReadonly;
            this.IsInitCmdsReadonly = setting.OverwriteInitCmds.IsReadonly;
        }

        /// <summary>
        /// Both consistency checks are handed off to their helper objects.
        /// </summary>
        internal bool CheckOriginPdoConsistensy() => this.PdoMappingImpl.CheckOriginPdoConsistensy();

        internal bool CheckOriginInitCmdConsistensy() => this.InitCommandBehavior.CheckOriginInitCmdConsistensy();

        /// <summary>
        /// Port0 to Port3 of the ESI physics map to ports A to D.
        /// </summary>
        private void InitPortSetting()
        {
            this.PortA = new PortEtherCAT(this.DeviceInfo.Physics.Port0, Port.A);
            this.PortB = new PortEtherCAT(this.DeviceInfo.Physics.Port1, Port.B);
            this.PortC = new PortEtherCAT(this.DeviceInfo.Physics.Port2, Port.C);
            this.PortD = new PortEtherCAT(this.DeviceInfo.Physics.Port3, Port.D);

            // A D B C，有依序做好處理
            this.Ports = new List<PortEtherCAT> { this.PortA, this.PortD, this.PortB, this.PortC };
        }

        /// <summary>
        /// Returns a restriction only when the vendor id equals DELTA_VENDOR_CODE and the display
        /// name exactly matches one of the listed strings; the category lists and counts are passed
        /// to ModuleRestriction as is. Every other device gets null.
        /// </summary>
        private Slots.ModuleRestriction GetDeltaRestriction()
        {
            if (this.DeviceInfo.EsiDevice.VendorId == DELTA_VENDOR_CODE)
            {
                if (this.DeviceInfo.DisplayName.Equals("RTU-ECAT"))
                {
                    var analogCategory = new List<string>
                    {
                        "Analog In"  ,                        
                        "Analog Out" ,
                        "Analog In and Out",
                        "Temperature",
                        "Temperatrue",
                        "Position Control"
                    };

                    var digitalCategory = new List<string>
                    {
                        "Digital in",
                        "Digital Out",
                        "Digital In and Out"
                    };

                    // Category names are compared as stored, so the spelling of each string here
                    // matters.
                    return new Slots.ModuleRestriction(analogCategory, 8, digitalCategory, 8 + 6);
                }
                if (this.DeviceInfo.DisplayName.Equals("ASRTU-EC16AP1TA") || this.DeviceInfo.DisplayName.Equals("ASRTU-EC16AP1PA") || this.DeviceInfo.DisplayName.Equals("ASRTU-EC02SSNA"))
                {
                    var analogCategory = new List<string>
                    {
                        "Analog module"
                    };

                    var digitalCategory = new List<string>
                    {
                        "Digital module",
                    };

                    return new Slots.ModuleRestriction(analogCategory, 16, digitalCategory, 16 + 16);
                }
            }
            return null;
        }

        /// <summary>
        /// Applies the manager's customized PDO overwrite after a reset to defaults, but only to
        /// the side or sides named by pdoMappingType. Nothing happens when there is no manager or
        /// no setting for this ESI device.
        /// </summary>
        private void PdoMappingImpl_AfterResetToDefault(NodeInfo_ECAT_DeviceBase device, PdoMappingImpl arg2, PdoMappingType pdoMappingType)
        {
            if (this.OverwriteManager is null)
            {
                return;
            }

            MyResult<IDeviceCustomizedSetting> result = this.OverwriteManager.GetDeviceCustomizedSettingByEsiDevice(this.DeviceInfo.EsiDevice);
            if (result.Result is false)
            {
                return;
            }
            IDeviceCustomizedSetting setting = result.ReturnValue;
            // The object list is built once from the device dictionary and shared by the Rx and Tx
            // passes for entry lookup.
            List<SlotAwareObjectInformation> objList = this.ObjectDictionary.Device().ToList();

            // TxOrRxPdo matches both conditions, so the Rx pass runs first and the Tx pass
            // follows.
            if (pdoMappingType is PdoMappingType.TxOrRxPdo or PdoMappingType.RxPdo)
            {
                this.PostSetPdos(setting.OverwriteRxPdos, this.PdoMapping, PdoMappingType.RxPdo, this.PdoMapping.RxPdos, objList);
            }

            if (pdoMappingType is PdoMappingType.TxOrRxPdo or PdoMappingType.TxPdo)
            {
                this.PostSetPdos(setting.OverwriteTxPdos, this.PdoMapping, PdoMappingType.TxPdo, this.PdoMapping.TxPdos, objList);
            }
        }

        /// <summary>
        /// Works in three steps. First it unassigns every non-mandatory PDO while keeping the
        /// mandatory ones. Next it assigns each overwritten PDO and rebuilds its entries from the
        /// setting. Last it logs any mandatory PDOs the overwrite left out. For example, with
        /// 0x1600 mandatory and 0x1601 listed in the setting, 0x1602 is unassigned, 0x1601 is
        /// rebuilt, and mandatoryCount drops to zero.
        /// </summary>
        private void PostSetPdos(IOverwritePdos overwriteXxPdos, IPdoMapping pdoMapping, PdoMappingType pdoMappingType, IEnumerable<PdoInfo> pdos, IEnumerable<SlotAwareObjectInformation> objList)
        {
            var mandatoryCount = 0;
            List<ulong> mandatoryObjectList = new List<ulong>();

            foreach (var pdo in pdos)
            {
                // Mandatory PDOs keep their current IsAssigned state; only non-mandatory ones are
                // cleared here.
                if (pdo.Mandatory)
                {
                    mandatoryObjectList.Add(pdo.Index);
                    mandatoryCount++;
                }
                else if (pdo.IsAssigned)
                {
                    pdo.IsAssigned = false;
                }
            }

            foreach (var overwriteXxPdo in overwriteXxPdos.PdoSettings)
            {
                // PDOs are matched by index alone; if duplicate indices exist, the first match
                // wins.
                var pdo = pdos.FirstOrDefault(x => x.Index == overwriteXxPdo.Index);
                if (pdo == null)
                {
                    Log.Error($"not found {pdoMappingType:X4}:index({overwriteXxPdo.Index:X4})");
                    // A missing PDO stops the whole pass: settings already applied stay in place,
                    // later ones are skipped, and the final mandatory log does not run.
                    return;
                }
                pdo.IsAssigned = true;

                if (pdo.Mandatory)
                {
                    mandatoryObjectList.Remove(pdo.Index);
                    mandatoryCount--;
                }

                // The existing entries are copied to a list before removal, so the collection is
                // not changed while being enumerated.
                pdo.RemoveEntries(pdo.PdoEntries.ToList());

                foreach (var overwriteEntry in overwriteXxPdo.EntryList)
                {
                    PdoEntryInfo entry;
                    //宣告 Index 0x0000 代表需要原生的 Processdata 佔 bit
                    if (overwriteEntry.Index == 0x0000)
                    {
                        // Index 0x0000 creates a placeholder entry of type BIT whose length comes
                        // straight from the setting, with no dictionary lookup.
                        entry = new PdoEntryInfo(Guid.NewGuid(), ModifySymbol.Add, "Reserved", overwriteEntry.Comment,
                            false, overwriteEntry.Index, overwriteEntry.SubIndex,
                            overwriteEntry.BitLen, "BIT");
                    }
                    else
                    {
                        // A CoE entry that cannot be resolved is logged and skipped, so the PDO
                        // keeps only the entries that did resolve, in setting order.
                        var obj = objList.FirstOrDefault(x => x.ObjectItem.Index == overwriteEntry.Index);
                        if (obj == null)
                        {
                            Log.Error($"Not found CoE:index({overwriteEntry.Index:X4}).");
                            continue;
                        }

                        // When the object has sub items, the subindex must match one of them, and
                        // name, bit size and type come from that sub item.
                        if (obj.ObjectSubItem is not null && obj.ObjectSubItem.Any())
                        {
                            //OD 結構存在 subIndex
                            var subObj = obj.ObjectSubItem.FirstOrDefault(x => x.SubIndex == overwriteEntry.SubIndex);
                            if (subObj == null)
                            {
                                Log.Error($"CoE:index({overwriteEntry.Index:X4}) Not found SubIndex({overwriteEntry.SubIndex:X2}).");
                                continue;
                            }

                            entry = new PdoEntryInfo(Guid.NewGuid(), ModifySymbol.Add, subObj.Name, overwriteEntry.Comment,
                                                     false, overwriteEntry.Index, overwriteEntry.SubIndex, subObj.BitSize, subObj.Type);
                        }
                        else
                        {
                            // An object without sub items accepts only subindex 0; its name, bit
                            // size and type come from the object itself.
                            if (overwriteEntry.SubIndex > 0)
                            {
                                Log.Error($"CoE:index({overwriteEntry.Index:X4}) doesn't have SubIndex({overwriteEntry.SubIndex:X2}).");
                                continue;
                            }

                            entry = new PdoEntryInfo(
                                        Guid.NewGuid(),
                                        ModifySymbol.Add,
                                        obj.ObjectItem.Name,
                                        overwriteEntry.Comment,
                                        false,
                                        overwriteEntry.Index,
                                        overwriteEntry.SubIndex,
                                        obj.ObjectItem.BitSize,
                                        obj.ObjectItem.Type);
                        }
                    }

                    pdo.AddEntry(entry);
                }
            }

            // This only logs, and only when the overwrite is readonly; mandatory PDOs the setting
            // left out remain as they were.
            if (mandatoryCount > 0 && overwriteXxPdos.IsReadonly)
            {
                Log.Debug($"下列 index: {string.Join(", ", mandatoryObjectList)} 為在 esi 的 {pdoMappingType} 中設定成 madatory " +
                    $"但尚未被 Northwind 自定義的覆寫資料包含的項目，基於 esi 應該要保留這些，但是根據 Northwind 自定義的覆寫資料，應該要保留設定過的 index.");
            }
        }
    }

    /// <summary>
    /// EtherCAT 的 Master 端上的資料模型
    /// </summary>
    public class NodeInfo_ECAT_Master : NodeInfo_ECAT_Base
    {
        /// <summary>
        /// The network is held weakly; NetworkId falls back to an empty Guid once it has been
        /// collected.
        /// </summary>
        private readonly WeakReference<Network> _weakNetwork;
        public event EventHandler OnMasterModuleChanged;
        private string _deviceName;
        private uint _syncCycleTime;
        private bool _isDisableAllSlaves;
        private bool _isMasterModuleExisted;
        private ModuleBase _moduleBase;
        private MasterDcMode _dcMode;

        /// <summary>
        /// Subscribes to the reference module's change event so master existence and name follow
        /// it. The fixed port layout gives only port B a physics type (MII).
        /// </summary>
        public NodeInfo_ECAT_Master(IECATMasterModuleInfo referenceModule, Guid id, MasterDcMode dcMode, Network network) : base(id)
        {
            this._weakNetwork = new WeakReference<Network>(network);
            this.ReferenceModule = referenceModule;
            this.ReferenceModule.OnMasterModuleChanged += this.ReferenceModule_OnReferencedModuleChanged;

            this.PortA = new PortEtherCAT(PhysicsType.None, Port.A);
            this.PortB = new PortEtherCAT(PhysicsType.MII, Port.B);
            this.PortC = new PortEtherCAT(PhysicsType.None, Port.C);
            this.PortD = new PortEtherCAT(PhysicsType.None, Port.D);
            this.Ports = new List<PortEtherCAT> { this.PortA, this.PortD, this.PortB, this.PortC };

            this.UserDefinedName = this.ReferenceModule.UserDefineName;
            // SyncCycleTime and IsDisableAllSlaves raise PropertyChanged on every assignment, even
            // when the value does not change.
            this.SyncCycleTime = 2000; // 一開始的工作週期給定 2000 us
            this.IsDisableAllSlaves = false;
            // The backing field is set directly so the IsMasterModuleExists setter's name logic
            // does not run during construction; the name is taken from the reference module just
            // below.
            this._isMasterModuleExisted = true;
            this._deviceName = this.ReferenceModule.DeviceName;
            this._dcMode = dcMode;
        }

        public Guid NetworkId => this._weakNetwork.TryGetTarget(out var network) ? network.Id : default;

        public MasterDcMode DcMode
        {
            get => this._dcMode;
            set
            {
                if (value == this._dcMode)
                {
                    return;
                }
                this._dcMode = value;
                this.OnPropertyChanged(nameof(this.DcMode));
            }
        }
        public IECATMasterModuleInfo ReferenceModule { get; }

        #region Logic

        public uint SyncCycleTime
        {
            get => this._syncCycleTime;
            set
            {
                this._syncCycleTime = value;
                this.OnPropertyChanged(nameof(this.SyncCycleTime));
            }
        }

        public bool IsDisableAllSlaves
        {
            get => this._isDisableAllSlaves;
            set
            {
                this._isDisableAllSlaves = value;
                this.OnPropertyChanged(nameof(this.IsDisableAllSlaves));
            }
        }

        #endregion Logic

        #region Gui Control

        public string DeviceName
        {
            get => this._deviceName;
            set
            {
                this._deviceName = value;
                this.OnPropertyChanged(nameof(this.DeviceName));
            }
        }

        /// <summary>
        /// On a change, DeviceName becomes "Unknown Device" if either this flag or the reference
        /// module reports the module as missing; otherwise it is copied from the reference module's
        /// DeviceName.
        /// </summary>
        public bool IsMasterModuleExists
        {
            get => this._isMasterModuleExisted;
            set
            {
                if (this._isMasterModuleExisted == value)
                {
                    return;
                }

                this._isMasterModuleExisted = value;
                if (this.ReferenceModule.IsMasterModuleExist is false || this._isMasterModuleExisted is false)
                {
                    this.DeviceName = "Unknown Device";
                }
                else
                {
                    this.DeviceName = this.ReferenceModule.DeviceName;
                }
                this.OnPropertyChanged(nameof(this.IsMasterModuleExists));
            }
        }

        /// <summary>
        /// <inheritdoc/>
        /// 繼承使用者自定義的 Device..
        /// </summary>
        public override string UserDefinedName
        {
            get => this._userDefinedName;
            set
            {
                if (this._userDefinedName == value)
                {
                    return;
                }
                this._userDefinedName = value;
                this.OnPropertyChanged(nameof(this.UserDefinedName));
            }
        }

        #endregion Gui Control

        /// <summary>
        /// First syncs existence from the reference module; this may set DeviceName through the
        /// setter. While the module exists, it then uses the module's UserDefineName as DeviceName,
        /// so that value wins over the one the setter copied. Finally it re-raises the event with
        /// the same args to this master's listeners.
        /// </summary>
        private void ReferenceModule_OnReferencedModuleChanged(object sender, EventArgs e)
        {
            this.IsMasterModuleExists = this.ReferenceModule.IsMasterModuleExist;
            if (this.IsMasterModuleExists && this.DeviceName != this.ReferenceModule.UserDefineName)
            {
                this.DeviceName = this.ReferenceModule.UserDefineName;
            }
            this.OnMasterModuleChanged?.Invoke(this, e);
        }
    }
}
