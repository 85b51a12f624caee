/*
 * Abstract base for one network node that holds an ordered list of racks, each holding modules;
 * subclasses supply that list through GetRackInfoList, and most lookups here are built on it:
 * racks and modules by id, 1-based rack numbers (bid), slot positions (sid) and the main module.
 * Copy and cut of a module record the chosen element in CopyCutSource and mark the module and its
 * function-card slots, and SetOnlineMode clears those marks again. Device range queries and
 * changes go to the IDeviceRangeBehavior given through SetDeviceRangeRule, and a start-value
 * change is followed by CompileHardwareConfiguration. The protected Set* helpers copy saved
 * project data (parameters, function card, certificates, log tables, Modbus and DNP3 data
 * exchange) into live ModuleBase objects.
 */
using MoreLinq;

using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Communication.Protocol;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Define.Enum;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Logger;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DeviceRule.DeviceRangeInterface;
using SolsaVel.DeviceRule.OperationInterface;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Network.Structure
{
    public abstract partial class NodeInfoBase : NodeInfoShell, INodeInfoNotify, INodeInfo
    {
        /// <summary>
        /// Set once by the main constructor and carried over as the same reference by the copy
        /// constructor.
        /// </summary>
        protected readonly IMessageBoxService MessageBoxService;
        /// <summary>
        /// Each node makes its own instance, and clones get a fresh one rather than the source's;
        /// CopyRackInfoList passes it to every rack it clones.
        /// </summary>
        protected readonly ReferenceInt _AutoSyncId;

        #region public member

        #region implement interface INodeInfoNotify

        /// <summary>
        /// Also decides in the main constructor whether MasterNodeConnectorSetting is this node's
        /// own ConnectorSetting or one passed in.
        /// </summary>
        public bool IsMaster { get; internal set; }
        /// <summary>
        /// Starts false on every construction path, including clones; SetOnlineMode changes it, and
        /// GetModuleByLocation reads it to count only enabled modules.
        /// </summary>
        public bool IsOnlineMode { get; protected set; }
        /// <summary>
        /// Computed once from the device id in the main constructor and copied as is by the copy
        /// constructor.
        /// </summary>
        public bool IsNeedRack { get; private set; }
        public RoughProductSeries HostDevice { get; set; }
        /// <summary>
        /// Always a new object on construction; the copy constructor builds it from the source's
        /// setting through ConnectorSetting's copy constructor.
        /// </summary>
        public ConnectorSetting ConnectorSetting { get; private set; }
        /// <summary>
        /// On a master node this is the same object as ConnectorSetting, so a change through either
        /// property shows in both.
        /// </summary>
        public ConnectorSetting MasterNodeConnectorSetting { get; private set; }
        /// <summary>
        /// Holds the most recent copy or cut element; CopyModule reads it to undo the previous
        /// cut's marks before recording the new one.
        /// </summary>
        public CopyCutSource CopyCutSource { get; protected set; }

        /// <summary>
        /// Reads the display name off the main module: the hardware configuration's product name if
        /// present, else the EtherNet/IP module name.
        /// </summary>
        public string Name
        {
            get
            {
                var module = GetMainModuleBase();
                if (module is null)
                {
                    // A node with no main module in any rack reports the text "Empty" instead of
                    // failing.
                    return "Empty";
                }

                if (!(module.FieldBus.HardwareConfiguration is null))
                {
                    return module.FieldBus.HardwareConfiguration.ProductInfo.Name;
                }

                if (!(module.FieldBus.EtherNetIp is null))
                {
                    return module.FieldBus.EtherNetIp.ModuleName;
                }

                // Reached when the main module has neither a hardware configuration nor an
                // EtherNet/IP part, so callers must expect an exception here.
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Scans racks in list order and returns the module type of the first main module found, so
        /// only the first rack holding one counts.
        /// </summary>
        public string Type
        {
            get
            {
                foreach (var rackInfo in GetRackInfoList())
                {
                    var mainModule = rackInfo.GetModuleInfoList().FirstOrDefault(x => x.IsMainModule);
                    if (!(mainModule is null))
                    {
                        return mainModule.ModuleType.ToString();
                    }
                }
                return "Empty";
            }
        }

        public string Remark { get; set; }

        /// <summary>
        /// Each notifier is created anew in both filling constructors, so a cloned node starts with
        /// no subscribers from its source.
        /// </summary>
        public MyEventHandler<AddedRackEventArgs> AddedRackNotify { get; set; }
        public MyEventHandler<SwappedRackEventArgs> SwappedRackNotify { get; set; }
        public MyEventHandler<InsertedRackEventArgs> InsertedRackNotify { get; set; }
        public MyEventHandler<ReplacedRackEventArgs> ReplacedRackNotify { get; set; }
        public MyEventHandler<RemovedRackEventArgs> RemovedRackNotify { get; set; }
        public MyEventHandler<RedrawRackEventArgs> RedrawRackNotify { get; set; }
        public MyEventHandler<RedundantModeEventArgs> RedundantModeNotify { get; set; }
        public MyEventHandler RedrawNodeNotify { get; set; }

        #endregion

        #region implement interface INodeTagInfo

        /// <summary>
        /// Delegate slots that the owner assigns; they start null and are not set by either
        /// constructor.
        /// </summary>
        public Func<Guid, string, MyResult> CheckTagNamelegal { get; set; }

        public Func<string, MyResult> CheckTagCommentLegal { get; set; }

        public Func<byte[]> GetAllNodeRecentTagRawData { get; set; }

        public Func<bool> IsAllNodeTagEmpty { get; set; }

        public Func<TagRawData, MyResult> ImplementAllNodeUploadTagInfo { get; set; }

        /// <summary>
        /// 自動修正TagName
        /// </summary>
        public Func<Guid, string, string> AutoCorrectTagName { get; set; }

        #endregion

        #region DeviceRange

        /// <summary>
        /// Null until SetDeviceRangeRule is called; some range methods below test for null and
        /// others call it directly, so set it before using those.
        /// </summary>
        public IDeviceRangeBehavior DeviceRangeRule { get; protected set; }

        #endregion

        #region DeviceOperation

        /// <summary>
        /// Null until SetDeviceOperationRule is called.
        /// </summary>
        public IDeviceOperationBehavior DeviceOperationRule { get; protected set; }

        #endregion

        #endregion

        #region protected member

        /// <summary>
        /// nameof gives the fixed text "NodeInfoBase", so every subclass returns that same value.
        /// </summary>
        protected string UniqueName => nameof(NodeInfoBase);

        #endregion

        #region abstract method


        public abstract void ClearAllModule(bool isClearCpuParameter);

        public abstract NodeInfoBase Clone();

        /// <summary>
        /// The order of this sequence defines rack numbering: bid is a rack's position in it plus
        /// one, and several lookups enumerate it more than once, so it must give the same order
        /// each time.
        /// </summary>
        public abstract IEnumerable<RackInfo> GetRackInfoList();

        public abstract MyResult LoadLegacyHwProject(string filePath, IspSoftIniInfo ispIniInfo);

        public abstract MyResult LoadLegacyRtu(string filePath);

        public abstract MyResult<bool> SaveHwFile(string path);

        public abstract MyResult<bool> SaveDlhwFile(string path);

        public abstract MyResult<bool> SaveExFile(string path);

        public abstract MyResult<bool> SaveIniFile(string path);

        public abstract MyResult<bool> SaveParaFile(string path);

        public abstract List<string> LoadNodeProjectAndReturnMessage(ProjectNode nodeProject, string originalProjectStructVersion, Func<IDdfParameterValue, bool> confirmLoadModuleParam);

        public abstract string GetRackName(Guid rackId);

        public abstract string GetNodeName(Guid rackId);

        public abstract ProjectNode GetProjectNode();

        #endregion

        #region constructor

        /// <summary>
        /// Builds a fresh node with empty remark, offline state, a new connector setting, an empty
        /// copy/cut source and new event notifiers.
        /// </summary>
        protected NodeInfoBase(Guid selfId, int deviceId, IMessageBoxService messageBoxService, bool isMasterNode, RoughProductSeries hostDevice,
            ConnectorSetting masterNodeConnectorSetting)
        {
            Id = selfId;
            IsMaster = isMasterNode;
            HostDevice = hostDevice;
            MessageBoxService = messageBoxService;
            Remark = string.Empty;
            IsOnlineMode = false;
            // Looked up once from the device id through DiaReader, so later changes to the device
            // data do not update it.
            IsNeedRack = DiaReader.NeedRack(deviceId);
            _AutoSyncId = new ReferenceInt();
            ConnectorSetting = new ConnectorSetting();
            CopyCutSource = new CopyCutSource();

            AddedRackNotify = new MyEventHandler<AddedRackEventArgs>();
            SwappedRackNotify = new MyEventHandler<SwappedRackEventArgs>();
            InsertedRackNotify = new MyEventHandler<InsertedRackEventArgs>();
            ReplacedRackNotify = new MyEventHandler<ReplacedRackEventArgs>();
            RemovedRackNotify = new MyEventHandler<RemovedRackEventArgs>();
            RedrawRackNotify = new MyEventHandler<RedrawRackEventArgs>();
            RedundantModeNotify = new MyEventHandler<RedundantModeEventArgs>();
            RedrawNodeNotify = new MyEventHandler();

            // A master shares its own setting object; a non-master keeps the reference it was
            // given, which may be null.
            if (IsMaster)
            {
                MasterNodeConnectorSetting = ConnectorSetting;
            }
            else
            {
                MasterNodeConnectorSetting = masterNodeConnectorSetting;
            }
        }

        /// <summary>
        /// Leaves every property and the readonly fields at their defaults, including null
        /// notifiers and a null _AutoSyncId.
        /// </summary>
        protected NodeInfoBase() { }

        /// <summary>
        /// Copy constructor used for cloning: it takes flags, host device, message box service and
        /// remark from the source, but makes new state objects.
        /// </summary>
        protected NodeInfoBase(NodeInfoBase nodeInfo)
        {
            // A clone never keeps its source's id, so the two nodes stay distinct wherever nodes
            // are looked up by id.
            Id = Guid.NewGuid();
            IsMaster = nodeInfo.IsMaster;
            HostDevice = nodeInfo.HostDevice;
            MessageBoxService = nodeInfo.MessageBoxService;
            Remark = nodeInfo.Remark;
            IsOnlineMode = false;
            IsNeedRack = nodeInfo.IsNeedRack;
            _AutoSyncId = new ReferenceInt();
            // A deep copy made with ConnectorSetting's own copy constructor, so edits to the
            // clone's setting do not reach the source; MasterNodeConnectorSetting is not assigned
            // on this path.
            ConnectorSetting = new ConnectorSetting(nodeInfo.ConnectorSetting);
            CopyCutSource = new CopyCutSource();

            // New notifiers mean handlers attached to the source node are not attached to the
            // clone.
            AddedRackNotify = new MyEventHandler<AddedRackEventArgs>();
            SwappedRackNotify = new MyEventHandler<SwappedRackEventArgs>();
            InsertedRackNotify = new MyEventHandler<InsertedRackEventArgs>();
            ReplacedRackNotify = new MyEventHandler<ReplacedRackEventArgs>();
            RemovedRackNotify = new MyEventHandler<RemovedRackEventArgs>();
            RedrawRackNotify = new MyEventHandler<RedrawRackEventArgs>();
            RedundantModeNotify = new MyEventHandler<RedundantModeEventArgs>();
            RedrawNodeNotify = new MyEventHandler();
        }

        #endregion

        #region public operation

        #region rack & module operation

        /// <summary>
        /// True only if the rack exists and at least one of its modules is the main module; an
        /// unknown or empty rack id gives false.
        /// </summary>
        public bool IsMainModuleRack(Guid rackId)
        {
            var rackInfo = GetRackInfoByRackId(rackId);

            if (rackInfo is null)
            {
                return false;
            }

            return rackInfo.GetModuleBaseList().Any(x => x.IsMainModule);
        }

        /// <summary>
        /// The empty Guid is rejected before the search, so callers can pass an unset id and get
        /// null back.
        /// </summary>
        public virtual RackInfo GetRackInfoByRackId(Guid rackId)
        {
            if (rackId == default)
            {
                return null;
            }

            return GetRackInfoList().FirstOrDefault(x => x.Id == rackId);
        }

        /// <summary>
        /// Turns a rack id into its 1-based rack number; both failure results carry -1 as their
        /// value.
        /// </summary>
        public MyResult<int> GetBidByRackId(Guid rackId)
        {
            if (rackId == default)
            {
                return MyResult<int>.Failure("rackId doesn't have a value", -1);
            }

            if (!GetAllRackId().Contains(rackId))
            {
                return MyResult<int>.Failure("rackId not found", -1);
            }

            // Example: with racks [A, B, C], asking for B finds index 1 and returns 2.
            return MyResult<int>.OK(GetAllRackId().ToList().IndexOf(rackId) + 1);
        }

        public IEnumerable<Guid> GetAllRackId()
        {
            return GetRackInfoList().Select(x => x.Id);
        }

        public List<Guid> GetAllModuleIdByRackId(Guid rackId)
        {
            // The rack id must name an existing rack: for an unknown or empty id
            // GetRackInfoByRackId returns null and this call throws.
            return GetRackInfoByRackId(rackId).GetModuleInfoList().Select(x => x.Id).ToList();
        }

        public IEnumerable<ModuleBase> GetAllModulebaseByRackId(Guid rackId)
        {
            // Same precondition as GetAllModuleIdByRackId; the result is lazy, so it reads the
            // rack's current module list when enumerated.
            return GetRackInfoByRackId(rackId).GetModuleInfoList().Select(x => x.Modulebase);
        }

        /// <summary>
        /// Records a module as the copy or cut source and returns false, changing nothing, for a
        /// missing module, the main module or a group master.
        /// </summary>
        public bool CopyModule(bool isCut, Guid rackId, Guid moduleId, int? slotIndex = null)
        {
            var module = GetModuleInfo(rackId, moduleId);
            if (module is null)
            {
                return false;
            }

            if (module.Modulebase.IsMainModule)
            {
                return false;
            }

            if (module.Modulebase.IsGroupMaster)
            {
                return false;
            }

            var moduleBase = GetModuleBase(rackId, moduleId);
            if (moduleBase is null)
            {
                return false;
            }

            // Before marking the new source, the previous cut is undone so at most one element
            // carries a cut mark at a time.
            if (CopyCutSource.DataSourceFrom == CopyCutSource.SourceFrom.Module)
            {
                //back程式前次剪下的Module
                if (CopyCutSource.IsCut)
                {
                    if (!(CopyCutSource.ModuleInfo is null))
                    {
                        var oldModule = GetModuleInfo(CopyCutSource.Element);
                        if (!(oldModule is null))
                        {
                            // The earlier cut module goes back to ONLINE and its function-card
                            // slots lose their cut flag.
                            oldModule.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.ONLINE;

                            //將sub slot顏色設為可粘貼
                            ((IFunctionCardBehavior)oldModule.Modulebase.FieldBus.HardwareConfiguration)
                                .FunctionCardBox.FunctionCardSlotList.ForEach(x => x.IsCut = false);
                        }
                    }
                }
            }
            else
            {
                //back程式前次剪下的Rack
                if (CopyCutSource.IsCut)
                {
                    // When the previous source was a rack, its rack is looked up as EntityRack and
                    // put back to the Normal state.
                    var rackInfo = GetRackInfoByRackId(CopyCutSource.Element.RackId) as EntityRack;
                    rackInfo.RackState = RackState.Normal;
                }
            }

            // A cut shows as DeleteMark on the module; a plain copy sets ONLINE, which also clears
            // a mark left by an earlier cut of this same module.
            if (isCut)
            {
                moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.DeleteMark;
            }
            else
            {
                moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.ONLINE;
            }

            //isCut == true 則在此module的subslot標記
            ((IFunctionCardBehavior)moduleBase.FieldBus.HardwareConfiguration).FunctionCardBox.FunctionCardSlotList.ForEach(x => x.IsCut = isCut);

            //儲存新的RackId, Module ID進系統,之後會用來判斷是否被剪下
            BuildingBlock newBuildingBlock = new BuildingBlock()
            {
                NodeId = Id,
                RackId = rackId,
                ModuleId = moduleId,
                SlotIndex = slotIndex
            };

            //保存剪下的Module
            SetCopyModule(isCut, newBuildingBlock, module);

            // True means the module was marked and stored in CopyCutSource with its node, rack,
            // module ids and optional slot index.
            return true;
        }

        /// <summary>
        /// Goes through every module id of every rack in rack order and returns the first main
        /// module, or null when there is none.
        /// </summary>
        public ModuleInfo GetMainModuleInfo()
        {
            var moduleList = GetAllModuleId();
            foreach (var id in moduleList)
            {
                var module = GetModuleInfo(id);
                if (!(module is null))
                {
                    if (module.IsMainModule)
                    {
                        return module;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Ids are collected rack by rack in rack order, so a module's place in the list follows
        /// its rack's bid.
        /// </summary>
        public List<Guid> GetAllModuleId()
        {
            var result = new List<Guid>();

            foreach (var rackId in GetAllRackId())
            {
                result.AddRange(GetAllModuleIdByRackId(rackId));
            }

            return result;
        }

        /// <summary>
        /// Same rack-ordered gathering as GetAllModuleId, but returns the ModuleInfo objects
        /// themselves.
        /// </summary>
        public List<ModuleInfo> GetAllModuleInfoList()
        {
            var result = new List<ModuleInfo>();

            foreach (var rackInfo in GetRackInfoList())
            {
                result.AddRange(rackInfo.GetModuleInfoList());
            }

            return result;
        }

        /// <summary>
        /// Searches racks in order for a module id; the empty Guid gives null at once, and an id
        /// not in any rack gives null.
        /// </summary>
        public ModuleInfo GetModuleInfo(Guid moduleId)
        {
            if (moduleId == default)
            {
                return null;
            }

            foreach (var rackId in GetAllRackId())
            {
                var module = GetModuleInfo(rackId, moduleId);
                if (!(module is null))
                {
                    return module;
                }
            }

            return null;
        }

        /// <summary>
        /// Null is returned both for an unknown rack and for a module not in that rack.
        /// </summary>
        public virtual ModuleInfo GetModuleInfo(Guid rackId, Guid moduleId)
        {
            var rack = GetRackInfoByRackId(rackId);
            if (rack is null)
            {
                return null;
            }

            var module = rack.GetModuleInfoById(moduleId);
            if (module is null)
            {
                return null;
            }

            return module;
        }

        /// <summary>
        /// Null when no rack holds a main module, which Name relies on for its "Empty" result.
        /// </summary>
        public ModuleBase GetMainModuleBase()
        {
            var moduleInfo = GetMainModuleInfo();
            if (moduleInfo is null)
            {
                return null;
            }

            return moduleInfo.Modulebase;
        }

        public ModuleBase GetModuleBase(Guid rackId, Guid moduleId)
        {
            var moduleInfo = GetModuleInfo(rackId, moduleId);
            if (moduleInfo is null)
            {
                return null;
            }

            return moduleInfo.Modulebase;
        }

        /// <summary>
        /// Reports a module's position as a 1-based rack number (bid) and 0-based slot (sid); both
        /// stay -1 and the result is false when the module is not found.
        /// </summary>
        public virtual bool GetModuleLocation(ModuleBase moduleBase, out int bid, out int sid)
        {
            bid = -1;
            sid = -1;

            var selectProject = GetBuildingBlockByModuleBase(moduleBase);
            if (selectProject is null)
            {
                return false;
            }

            var rackInfo = GetRackInfoByRackId(selectProject.RackId);
            if (rackInfo is null)
            {
                return false;
            }

            // The bid is the rack's position plus one, matching GetBidByRackId.
            bid = GetAllRackId().ToList().IndexOf(selectProject.RackId) + 1;

            // Grouped modules are left out of the count, so they take no slot number and later
            // modules move up.
            var moduleBaseListExcludeGrouped = rackInfo.GetModuleBaseList().Where(x => x.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.Grouped).ToList();
            // A module not in the filtered list, such as a Grouped one, gets sid -1 while the
            // method still returns true.
            sid = moduleBaseListExcludeGrouped.IndexOf(moduleBase);
            return true;
        }

        /// <summary>
        /// Inverse of GetModuleLocation: bid is 1-based and sid is a 0-based slot among non-Grouped
        /// modules; out-of-range values give null.
        /// </summary>
        public ModuleBase GetModuleByLocation(int bid, int sid)
        {
            // A bid of 0 or beyond the rack count maps to the empty Guid, and GetRackInfoByRackId
            // returns null for that.
            var rackId = GetRackIdByBid(bid);
            var rack = GetRackInfoByRackId(rackId);

            if (rack is null)
            {
                return null;
            }

            var moduleBaseListExcludeGrouped = rack.GetModuleBaseList().Where(x => x.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.Grouped).ToList();

            // Example: a rack with three non-Grouped modules accepts sid 0 to 2; -1 or 3 gives
            // null.
            if ((sid < 0) || (sid >= moduleBaseListExcludeGrouped.Count))
            {
                return null;
            }

            var mainModule = GetMainModuleBase();
            // Only when the main module's configuration supports module enable, is set to one of
            // the two power-on access modes, and the node is online does sid count enabled modules
            // alone.
            if (mainModule?.FieldBus.HardwareConfiguration is IModuleEnable mainEnableConfiguration)
            {
                if (mainEnableConfiguration.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.AceessEnableModuleWhenPowerOn ||
                    mainEnableConfiguration.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.AceessDisableModuleWhenPowerOn)
                {
                    if (IsOnlineMode)
                    {
                        // Example: online, with [main, disabled M1, enabled M2], sid 1 gives M2;
                        // offline the same sid gives M1. A module with no Enabled value counts as
                        // disabled.
                        var enableModuleList = moduleBaseListExcludeGrouped.Where(x => x.IsMainModule || (x.FieldBus.HardwareConfiguration.ProductInfo.Enabled.HasValue && x.FieldBus.HardwareConfiguration.ProductInfo.Enabled.Value)).ToList();
                        if ((sid >= enableModuleList.Count))
                        {
                            return null;
                        }

                        return enableModuleList[sid];
                    }
                }
            }

            // Offline, or with no matching enable setting, sid indexes every non-Grouped module.
            return moduleBaseListExcludeGrouped[sid];
        }

        /// <summary>
        /// 依指定 tag 查詢<see cref="ModuleBase"/>
        /// </summary>
        /// <param name="syncId">模組同步ID</param>
        /// <returns></returns>
        public ModuleBase GetModuleBySyncId(int syncId)
        {
            // Returns the first module, across racks in order, whose sync id matches, or null when
            // none does.
            return GetAllModuleInfoList().FirstOrDefault(x => x.SyncId.Value == syncId)?.Modulebase;
        }

        #endregion

        #region project

        /// <summary>
        /// Finds a module by object identity, not by value, and builds its node, rack and module
        /// ids; SlotIndex is left unset.
        /// </summary>
        public override BuildingBlock GetBuildingBlockByModuleBase(ModuleBase moduleBase)
        {
            BuildingBlock resultBuildingBlock = null;
            foreach (var rackId in GetAllRackId())
            {
                var rackInfo = GetRackInfoByRackId(rackId);
                foreach (var moduleInfo in rackInfo.GetModuleInfoList())
                {
                    // ReferenceEquals means a copy or clone of the module does not match, only the
                    // same instance does.
                    if (ReferenceEquals(moduleInfo.Modulebase, moduleBase))
                    {
                        resultBuildingBlock = new BuildingBlock()
                        {
                            NodeId = Id,
                            RackId = rackId,
                            ModuleId = moduleInfo.Id,
                        };
                        return resultBuildingBlock;
                    }
                }
            }

            return resultBuildingBlock;
        }

        #endregion

        #region CompileDataExchangeTable

        /// <summary>
        /// The base version does nothing and reports success; subclasses may override it, and the
        /// device range and Compile methods here call it after changes.
        /// </summary>
        public virtual MyResult CompileHardwareConfiguration()
        {
            return MyResult.OK();
        }

        /// <summary>
        /// Likewise a do-nothing success in the base class.
        /// </summary>
        public virtual MyResult CompileDataExchangeTable()
        {
            return MyResult.OK();
        }

        #endregion

        #region device operation

        /// <summary>
        /// 強制 IO
        /// </summary>
        /// <returns>存在強制點返回 True，反之則返回 False</returns>
        public virtual bool ExistedForceDevice()
        {
            // The base node never reports forced devices; a subclass must override this for a real
            // check.
            return false;
        }

        /// <summary>
        /// Replaces the rule object; passing null clears it.
        /// </summary>
        public void SetDeviceOperationRule(IDeviceOperationBehavior deviceOperationRule)
        {
            DeviceOperationRule = deviceOperationRule;
        }

        #endregion

        #region DeviceRange

        public void SetDeviceRangeRule(IDeviceRangeBehavior deviceRangeRule)
        {
            DeviceRangeRule = deviceRangeRule;
        }

        public void UpdateDeviceRange()
        {
            // Does nothing while no range rule is set.
            DeviceRangeRule?.Update();
        }

        public MyResult RearrangeDeviceRange()
        {
            // Unlike UpdateDeviceRange, this calls the rule directly, so a range rule must be set
            // first.
            return DeviceRangeRule.Rearrange();
        }

        /// <summary>
        /// Gives a failure result instead of an exception when no range rule has been set.
        /// </summary>
        public virtual MyResult IsSpaceAvailable(DataType dataType, uint startAddress, uint length, Action<Guid, List<IDeviceRangeInformation>> allDeviceRangeListPostProcessing)
        {
            if (DeviceRangeRule is null)
            {
                return MyResult.Failure("no device available");
            }

            return DeviceRangeRule.IsSpaceAvailable(dataType, startAddress, length,
                allDeviceRangeListPostProcessing);
        }

        public MyResult ResetDeviceRangeStartValue(ModuleBase moduleBase, DeviceRangeInOut deviceRangeInOut, UInt32 value)
        {
            // The module must belong to this node: for a module not found in any rack
            // GetBuildingBlockByModuleBase returns null and reading RackId throws.
            var rackId = GetBuildingBlockByModuleBase(moduleBase).RackId;

            if (!CanSetModuleDeviceRangeStartValue(rackId, moduleBase, deviceRangeInOut))
            {
                return MyResult.Failure("Can not change the device range of this module.");
            }

            // An EtherNet/IP remote module keeps its own range, so it is addressed by its module
            // id; any other module is addressed through its rack id.
            var targetId = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType ==
                DeviceType.EtherNetIpRemoteModule
                ? moduleBase.Id
                : rackId;

            // Only the chosen side is changed; a side whose data type is NONE has no device range
            // to move, so that request fails.
            if (deviceRangeInOut == DeviceRangeInOut.Input)
            {
                var inputType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
                if (inputType == DataType.NONE)
                {
                    return MyResult.Failure("Can not change the device range of this module.");
                }

                return ResetDeviceRangeStartValue(targetId,
                    inputType,
                    value,
                    deviceRangeInOut);
            }

            var outputType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
            if (outputType == DataType.NONE)
            {
                return MyResult.Failure("Can not change the device range of this module.");
            }

            return ResetDeviceRangeStartValue(targetId,
                outputType,
                value,
                deviceRangeInOut);
        }

        public MyResult ResetDeviceRangeStartValue(Guid targetId, DataType type, UInt32 value, DeviceRangeInOut deviceRangeInOut)
        {
            // With no range rule the result is null, yet the hardware configuration is still
            // compiled before returning.
            var result = DeviceRangeRule?.ResetStartValue(targetId, type, value, deviceRangeInOut);
            CompileHardwareConfiguration();
            return result;
        }

        public MyResult ResetDeviceRange(ModuleBase moduleBase)
        {
            // Returns null, not a failure result, when no range rule is set.
            return DeviceRangeRule?.ResetDeviceRange(moduleBase);
        }

        public UInt32 GetDeviceRangeEndValueOfRackIndex(int rackIndex, DataType type)
        {
            // Throws when no range rule is set or the rule gives no end value for that rack index.
            var result = DeviceRangeRule?.GetEndValueOfRackIndex(rackIndex, type);
            if (!result.HasValue)
            {
                throw new InvalidOperationException();
            }

            return result.Value;
        }

        public void ResetFunctionCardDeviceRangeDataExchange()
        {
            DeviceRangeRule?.UpdateFunctionCard();
        }

        /// <summary>
        /// Grouped modules and UserControllers-series products never allow a start-value change;
        /// every other module is up to the range rule.
        /// </summary>
        public bool CanSetModuleDeviceRangeStartValue(Guid rackId, ModuleBase moduleBase, DeviceRangeInOut deviceRangeInOut)
        {
            if (moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdFuncName ==
                DetailModuleType.Grouped)
            {
                return false;
            }

            if (moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries ==
                RoughProductSeries.UserControllers)
            {
                return false;
            }

            // The range rule must be set when this line is reached, as it is called directly.
            return DeviceRangeRule.CanSetModuleStartValue(rackId, moduleBase, deviceRangeInOut);
        }

        public bool CanSetFunctionCardDeviceRangeStartValue(DeviceRangeInOut deviceRangeInOut)
        {
            // Calls the range rule directly, so it must be set first.
            return DeviceRangeRule.CanSetFunctionCardStartValue(deviceRangeInOut);
        }

        public string GetDeviceRange(DataType dataType)
        {
            // Calls the range rule directly, so it must be set first.
            return DeviceRangeRule.GetDeviceRangeDescription(dataType);
        }

        #endregion

        #region LockParameter

        /// <summary>
        /// Locks parameters on every module rack by rack and stops at the first module that
        /// refuses, returning false; modules locked before it stay locked.
        /// </summary>
        public bool LockParameter()
        {
            try
            {
                // Property notifications are switched off for the whole loop so many changes do
                // not each raise a notification.
                PropertyObservable.IsEnableNotify = false;
                foreach (var rackId in GetAllRackId())
                {
                    foreach (var moduleBase in GetRackInfoByRackId(rackId).GetModuleBaseList())
                    {
                        if (!moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.LockParameter())
                        {
                            // The early return still passes through finally, so notifications are
                            // switched back on.
                            return false;
                        }
                    }
                }
            }
            finally
            {
                // This runs on every exit path, including exceptions, so notifications are not
                // left switched off.
                PropertyObservable.IsEnableNotify = true;
            }

            return true;
        }

        /// <summary>
        /// Stores the new mode and, on any switch, clears all cut marks so no module stays in
        /// DeleteMark.
        /// </summary>
        public void SetOnlineMode(bool isOnlineMode)
        {
            IsOnlineMode = isOnlineMode;

            foreach (var rackId in GetAllRackId())
            {
                foreach (var module in GetRackInfoByRackId(rackId).GetModuleBaseList())
                {
                    //如果狀態是DeleteMark，則設為正常模式
                    if (module.FieldBus.HardwareConfiguration.ModuleState == ModuleState.DeleteMark)
                    {
                        // A cut module goes back to ONLINE and its function-card slots lose their
                        // cut flag, the same undo that CopyModule does.
                        module.FieldBus.HardwareConfiguration.ModuleState = ModuleState.ONLINE;

                        ((IFunctionCardBehavior)module.FieldBus.HardwareConfiguration).FunctionCardBox
                                            .FunctionCardSlotList.ForEach(x => x.IsCut = false);

                        // The copy/cut source is cleared only if some module carried DeleteMark; a
                        // plain copy source survives the mode change.
                        CopyCutSource.Clear();
                    }
                }
            }
        }

        #endregion

        #region restore parameter

        /// <summary>
        /// 解鎖參數,還原出廠值
        /// </summary>
        /// <returns>成功回傳ture，失敗回傳false</returns>
        public bool UnlockParameter()
        {
            // Same pattern as LockParameter, but restores each module's parameters; it stops at
            // the first failure and leaves earlier modules restored.
            try
            {
                PropertyObservable.IsEnableNotify = false;
                foreach (var rackId in GetAllRackId())
                {
                    foreach (var moduleBase in GetRackInfoByRackId(rackId).GetModuleBaseList())
                    {
                        if (!moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.RestoreParameter())
                        {
                            // Returning here still runs the finally block, so notifications are
                            // switched back on.
                            return false;
                        }
                    }
                }
            }
            finally
            {
                PropertyObservable.IsEnableNotify = true;
            }


            return true;
        }

        #endregion

        #endregion

        #region protected operation

        #region rack operation

        /// <summary>
        /// Gives the 0-based position of a rack, or -1 when no rack has that id, since IndexOf of a
        /// null lookup result finds nothing.
        /// </summary>
        protected int GetRackIndexByRackId(Guid rackId)
        {
            return GetRackInfoList().ToList().IndexOf(GetRackInfoList().FirstOrDefault(x => x.Id == rackId));
        }

        /// <summary>
        /// Out-of-range indexes give the empty Guid rather than throwing, and rack lookups here
        /// treat that value as "no rack".
        /// </summary>
        protected Guid GetRackIdByRackIndex(int rackIndex)
        {
            if (rackIndex < 0
                || rackIndex >= GetAllRackId().Count())
            {
                return default(Guid);
            }

            return GetAllRackId().ToList()[rackIndex];
        }

        /// <summary>
        /// Turns a 1-based rack number into a 0-based index; bid 1 becomes index 0 and bid 0
        /// becomes -1, which gives the empty Guid.
        /// </summary>
        protected Guid GetRackIdByBid(int bid)
        {
            var rackIndex = bid - 1;
            return GetRackIdByRackIndex(rackIndex);
        }

        #endregion

        #region copy

        #region copy rack & module

        /// <summary>
        /// Appends clones to dstList without clearing it first, keeping the source order.
        /// </summary>
        protected virtual void CopyRackInfoList<T>(List<T> srcList, List<T> dstList) where T : RackInfo
        {
            foreach (var item in srcList)
            {
                // Each rack clone receives this node's _AutoSyncId, so clones made for this node
                // share the same instance.
                dstList.Add(item.Clone<T>(_AutoSyncId));
            }
        }

        /// <summary>
        /// Ignores its argument and only recompiles the hardware configuration, so it can serve
        /// wherever a one-argument callback is expected.
        /// </summary>
        protected void Compile<T1>(T1 t)
        {
            CompileHardwareConfiguration();
        }

        /// <summary>
        /// Exchanges two racks in place; false, with no change and no notification, if either id is
        /// absent.
        /// </summary>
        protected bool SwapRack<T>(IList<T> rackList, Guid srcRackId, Guid dstRackId) where T : RackInfo
        {
            if (!(rackList.Any(x => x.Id == srcRackId)))
            {
                return false;
            }

            if (!(rackList.Any(x => x.Id == dstRackId)))
            {
                return false;
            }

            // When both ids are the same rack, both indexes match and the swap leaves the list as
            // it was, though the notification still fires.
            int srcIndex = rackList.IndexOf(rackList.FirstOrDefault(x => x.Id == srcRackId));
            int dstIndex = rackList.IndexOf(rackList.FirstOrDefault(x => x.Id == dstRackId));
            T mTemp = rackList[srcIndex];
            rackList[srcIndex] = rackList[dstIndex];
            rackList[dstIndex] = mTemp;

            // The indexes given are the new positions: the source rack now sits at dstIndex.
            // Example: racks [A, B, C], swapping A and C sends SrcRackIndex 2 and DstRackIndex 0.
            SwappedRackNotify.Invoke(new SwappedRackEventArgs()
            {
                SrcRackId = srcRackId,
                SrcRackIndex = dstIndex,
                DstRackId = dstRackId,
                DstRackIndex = srcIndex
            });
            return true;
        }

        /// <summary>
        /// Removes a rack by id; a missing rack or a rack holding the main module is refused with
        /// false and no notification.
        /// </summary>
        protected bool RemoveRackInfo<T>(IList<T> rackList, Guid rackId) where T : RackInfo
        {
            var info = rackList.FirstOrDefault(x => x.Id == rackId);
            if (info is null)
            {
                return false;
            }

            // The rack with the main module can never be removed through this method.
            if (info.GetModuleInfoList().Any(x => x.IsMainModule))
            {
                return false;
            }

            var result = rackList.Remove(info);
            // The notification is raised after the removal, and the method's result follows what
            // List.Remove returned.
            RemovedRackNotify.Invoke(new RemovedRackEventArgs() { RackId = rackId });

            if (result)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// from NodeInfo->ModuleInfo
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected ModuleInfo GetModuleInfo(BuildingBlock element)
        {
            // A null element gives null, so CopyModule can pass a copy/cut source that has no
            // element yet.
            if (element is null)
            {
                return null;
            }

            return GetModuleInfo(element.RackId, element.ModuleId);
        }


        /// <summary>
        /// Overwrites all four fields of the copy/cut source, so only one copied or cut element is
        /// remembered at a time.
        /// </summary>
        protected void SetCopyModule(bool isCut, BuildingBlock oldElement, ModuleInfo oldModuleInfo)
        {
            CopyCutSource.IsCut = isCut;
            CopyCutSource.Element = oldElement;
            CopyCutSource.ModuleInfo = oldModuleInfo;
            CopyCutSource.DataSourceFrom = CopyCutSource.SourceFrom.Module;
        }

        /// <summary>
        /// Sets the source kind to Rack but leaves ModuleInfo as it was from any earlier module
        /// copy.
        /// </summary>
        protected void SetCopyRack(bool isCut, BuildingBlock oldElement)
        {
            CopyCutSource.IsCut = isCut;
            CopyCutSource.Element = oldElement;
            CopyCutSource.DataSourceFrom = CopyCutSource.SourceFrom.Rack;
        }

        #endregion

        #region Set Project Value

        /// <summary> Set the device range start values of ProjectModule into ModuleBase </summary>
        protected void SetDeviceRange(ProjectModule moduleProject, ModuleBase moduleBase)
        {
            // Only the input and output start values are copied; data types and lengths of the
            // range stay as the module defines them.
            moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue =
                moduleProject.ProjectHardwareConfiguration.DeviceRange.Input.StartValue;

            moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue =
                moduleProject.ProjectHardwareConfiguration.DeviceRange.Output.StartValue;
        }

        /// <summary>
        /// Copies saved parameter values, user comments and device mappings onto the module's
        /// matching parameters, then applies all values at once.
        /// </summary>
        protected void SetParameter(ProjectModule moduleProject, ModuleBase moduleBase, Func<IDdfParameterValue, bool> confirmLoadParam)
        {
            //紀錄要存取的Parameter
            var parameterValueTupleList = new List<(uint, string, bool)>();
            // Project parameters are matched to the module's parameters by Param_N; one with no
            // match is logged as a warning and skipped.
            foreach (var parameterProject in moduleProject.ProjectHardwareConfiguration.DdfParameterValues)
            {
                var param_N = parameterProject.Param_N;
                var parameter = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList
                    .FirstOrDefault(x => x.Param_N == param_N);
                if (parameter is null)
                {
                    Log.Write(Level.Warning,
                        string.Format(Message.CannotFindDdfParam, moduleProject.ProjectHardwareConfiguration.Name,
                            parameterProject.Param_N));
                    continue;
                }

                // A null confirmation callback loads every matched parameter; otherwise a
                // parameter is loaded only when the callback returns true.
                if (confirmLoadParam is null || confirmLoadParam(parameter))
                {
                    parameterValueTupleList.Add((parameter.Param_N, parameterProject.Value, false));

                    //儲存使用者定義資訊
                    parameter.ResetUserComments();

                    // Comments are always reset first, so with no saved comments the parameter
                    // ends up with reset comments.
                    if (!(parameterProject.UserComments is null))
                    {
                        // The loop runs over the module's comment slots; example: three slots and
                        // one saved comment copy slot 0 and blank slots 1 and 2, and saved
                        // comments beyond three are ignored.
                        for (int id = 0; id < parameter.UserComments.Length; id++)
                        {
                            if (id >= parameterProject.UserComments.Length)
                            {
                                parameter.SetUserComment(id, string.Empty);
                                continue;
                            }

                            parameter.SetUserComment(id, parameterProject.UserComments[id]);
                        }
                    }

                    // A missing or non-numeric mapping address skips only the mapping step; the
                    // value and comments were already taken.
                    if (string.IsNullOrWhiteSpace(parameterProject.DMappingStartAddress)
                        || !uint.TryParse(parameterProject.DMappingStartAddress, out var startAddress))
                    {
                        continue;
                    }

                    // Example: a saved address "100" creates a D-type mapping starting at 100 with
                    // the parameter's own size.
                    var parameterDeviceMappingInformation = new ParameterDeviceMappingInformation(
                        DdfParameterDeviceRange.GetDescription(parameter),
                        parameterProject.Param_N,
                        DataType.D,
                        startAddress,
                        parameter.Size);
                    parameter.MappingInformation = parameterDeviceMappingInformation;
                }
            }

            // Values are applied in one call after the loop, with false as the third part of every
            // tuple.
            moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.SetValues(parameterValueTupleList);
        }

        /// <summary>
        /// Static, so a single dictionary is shared by all node instances of every subclass.
        /// </summary>
        protected static readonly Dictionary<int, IEnumerable<IInstallRestrictions>> _InstallRestrictionsCache = new Dictionary<int, IEnumerable<IInstallRestrictions>>();

        /// <summary>
        /// Loads a saved function card into the module; it returns quietly when the project has no
        /// configuration or card, or the module has no AsFFTP01 card.
        /// </summary>
        protected void SetFunctionCardBox(ProjectHardwareConfguration projectHardwareConfguration, string hwName,
            ModuleBase moduleBase)
        {
            if (projectHardwareConfguration is null)
            {
                return;
            }

            var projectFunctionCardBox = projectHardwareConfguration.FunctionCardBox;
            if (projectFunctionCardBox is null)
            {
                return;
            }

            var asFFTP01 = moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.AsFFTP01;
            if (!(asFFTP01 is null))
            {
                // Only an AsFFTP01 card in the project is loaded; any other card type leaves the
                // module's card unchanged.
                if (projectFunctionCardBox is ProjectAsFFTP01 projectAsFFTP01)
                {
                    var parameterValueTupleList = new List<(uint, string, bool)>();
                    var ddfParameterValueList = asFFTP01.ParameterBehavior.DdfParameterValueList;
                    foreach (var parameterProject in projectAsFFTP01.DdfParameterValues)
                    {
                        // Parameters are matched by Param_N; a missing one is logged with the
                        // hardware name and skipped.
                        var parameter = ddfParameterValueList.FirstOrDefault(x => x.Param_N == parameterProject.Param_N);
                        if (parameter is null)
                        {
                            Log.Write(Level.Warning,
                                string.Format(Message.CannotFindDdfParam, hwName,
                                    parameterProject.Param_N));
                            continue;
                        }

                        // A certification parameter needs a saved certificate with the same
                        // Param_N; without one the parameter is logged and its value is not
                        // loaded.
                        if (parameter.FieldType == FieldType.Certification)
                        {
                            var certificate = projectAsFFTP01.DdfCertificates.FirstOrDefault(x => x.Param_N == parameterProject.Param_N);
                            if (certificate == null)
                            {
                                Log.Write(Level.Warning,
                                    string.Format(Message.CannotFindCertificate, asFFTP01.ToString(),
                                        parameterProject.Param_N));
                                continue;
                            }
                            // The bytes go into a new array, so the module does not hold the
                            // project's own buffer.
                            var newByteArray = new byte[certificate.FileDataByteArray.Length];
                            certificate.FileDataByteArray.CopyTo(newByteArray, 0);
                            try
                            {
                                // A KeyNotFoundException from adding the certificate is logged and
                                // that parameter's value is skipped; other exceptions pass on to
                                // the caller.
                                asFFTP01.CertificationInformation.MqttCertification.AddCertificate(certificate.Param_N, certificate.FileName, certificate.Extension, newByteArray);
                            }
                            catch (KeyNotFoundException)
                            {
                                Log.Write(Level.Warning,
                                string.Format(Message.CannotFindDdfParam, hwName, certificate.Param_N));
                                continue;
                            }
                        }


                        // Plain parameters, and certification parameters whose certificate was
                        // added, join the list that is applied after the loop.
                        parameterValueTupleList.Add((parameterProject.Param_N, parameterProject.Value, false));
                    }


                    // The card's DDF version changes before the collected values are applied.
                    asFFTP01.ChangeDdfVersion(projectAsFFTP01.DdfVersion);

                    asFFTP01.ParameterBehavior.SetValues(parameterValueTupleList);

                    // Server certificate lists and log tables are loaded after the parameter
                    // values.
                    SetServerCertification(projectAsFFTP01.ProjectServerCertification,
                        asFFTP01.CertificationInformation.OpcuaCertification);

                    SetLogSettingInformation(projectAsFFTP01.ProjectLogInformations, asFFTP01);
                }
            }
        }

        /// <summary>
        /// Copies saved log tables onto the card's tables by position; the project must have a log
        /// information object with a table list.
        /// </summary>
        protected void SetLogSettingInformation(ProjectLogInformation projectLogInformations, AsFFTP01 asFFTP01)
        {
            int maxTableCount = projectLogInformations.ProjectLogTables.Count();
            int tableCount = asFFTP01.LogSettingInformation.LogTableList.Count();
            // Example: five saved tables and four card tables log a warning, and only the first
            // four saved tables are loaded.
            if (maxTableCount > tableCount)
            {
                Log.Write(Level.Warning,
                        string.Format(Message.OverMaxLogTableCount, maxTableCount));
            }

            // When fewer tables are saved than the card has, the loop stops early and the card's
            // later tables keep their current rows.
            byte index = 0;

            foreach (var logTable in asFFTP01.LogSettingInformation.LogTableList)
            {
                if (index >= maxTableCount)
                {
                    break;
                }

                ProjectLogTable projectLogTable = projectLogInformations.ProjectLogTables[index++];

                logTable.ID = projectLogTable.ID;
                // A loaded table's rows are cleared before the saved rows are added, so rows are
                // replaced, not merged.
                logTable.LogRowDataList.Clear();

                foreach (var projectLogRowData in projectLogTable.ProjectLogRowDatas)
                {
                    LogRowData logRowData = new LogRowData(projectLogRowData.ID);
                    logRowData.Name = projectLogRowData.Name;
                    logRowData.RegisterType = projectLogRowData.RegisterType;
                    logRowData.RegisterAddress.Value = projectLogRowData.RegisterAddress;
                    logRowData.DataType = projectLogRowData.DataType;
                    logRowData.DecimalPlaces.Value = projectLogRowData.DecimalPlaces;

                    logTable.AddLogRowData(logRowData);
                }
            }
        }

        /// <summary>
        /// Rebuilds both certificate lists from the project, clearing each first so no earlier
        /// entries remain; each item copies the same seven fields.
        /// </summary>
        protected void SetServerCertification(ProjectServerCertification projectCertificationManager, ServerCertification certificationManager)
        {
            certificationManager.OptionalList.Clear();
            foreach (ProjectCertificationItem projectCI in projectCertificationManager.ProjectOptionalList)
            {
                CertificateItem certificateItem = new CertificateItem();
                certificateItem.CommonName = projectCI.CommonName;
                certificateItem.Organization = projectCI.Organization;
                certificateItem.CertificateFileName = projectCI.CertificateFileName;
                certificateItem.OU = projectCI.OU;
                certificateItem.ST = projectCI.ST;
                certificateItem.L = projectCI.L;
                certificateItem.IsKnown = projectCI.IsKnown;
                certificationManager.OptionalList.Add(certificateItem);
            }

            // The trust list is rebuilt the same way as the optional list.
            certificationManager.TrustList.Clear();
            foreach (ProjectCertificationItem projectCI in projectCertificationManager.ProjectTrustList)
            {
                CertificateItem certificateItem = new CertificateItem();
                certificateItem.CommonName = projectCI.CommonName;
                certificateItem.Organization = projectCI.Organization;
                certificateItem.CertificateFileName = projectCI.CertificateFileName;
                certificateItem.OU = projectCI.OU;
                certificateItem.ST = projectCI.ST;
                certificateItem.L = projectCI.L;
                certificateItem.IsKnown = projectCI.IsKnown;
                certificationManager.TrustList.Add(certificateItem);
            }
        }

        /// <summary>
        /// Loads saved DNP3 data exchange tables, matched to the module's tables by Id; unknown ids
        /// and non-DNP3 tables are skipped.
        /// </summary>
        protected void SetDnp3DataExchange(ProjectModule moduleProject, ModuleBase moduleBase)
        {
            foreach (var projectDnp3DataExchangeTable in moduleProject.ProjectHardwareConfiguration.Dnp3DataExchangeTableList)
            {
                var dataExchangeTable = moduleBase.FieldBus.HardwareConfiguration.OtherDataExchangeBehavior.DataExchangeList.FirstOrDefault(x => x.Id == projectDnp3DataExchangeTable.Id);
                if (dataExchangeTable is null)
                {
                    continue;
                }

                if (!(dataExchangeTable is IDnp3DataExchangeTable dnp3DataExchangeTable))
                {
                    continue;
                }

                var maxConnectionCount = dnp3DataExchangeTable.MaxConnections;
                // Once one table exceeds its connection limit, the whole method returns, so later
                // tables are not loaded. For example, with a limit of 4, four rows are allowed.
                if (projectDnp3DataExchangeTable.Rows.Count > maxConnectionCount)
                {
                    Log.Warn(string.Format(Message.OverMaxDataExchangeCount, maxConnectionCount, dataExchangeTable.ProtocolType));
                    return;
                }

                dnp3DataExchangeTable.DataExchangeMode = projectDnp3DataExchangeTable.DataExchangeMode;
                // Saved rows are added after any rows the table already holds; the table is not
                // cleared first.
                foreach (var projectDnp3DataExchangeInfo in projectDnp3DataExchangeTable.Rows)
                {
                    dnp3DataExchangeTable.AddNewRowWithDnp3RegisterType(
                    projectDnp3DataExchangeInfo.IsEnabled,
                    projectDnp3DataExchangeInfo.RemoteSessionNumber,
                    projectDnp3DataExchangeInfo.LocalDeviceType,
                    projectDnp3DataExchangeInfo.LocalStartAddress,
                    projectDnp3DataExchangeInfo.RemoteDataType,
                    projectDnp3DataExchangeInfo.RemoteDataFormat,
                    projectDnp3DataExchangeInfo.RemoteNodeNumber,
                    projectDnp3DataExchangeInfo.RemoteNodeQuantity);
                }
            }
        }

        /// <summary>
        /// Loads saved Modbus data exchange tables, matched by Id, then loads the DNP3 tables in
        /// the same pass.
        /// </summary>
        protected void SetDataExchange(ProjectModule moduleProject, ModuleBase moduleBase)
        {
            foreach (var dataExchangeProject in moduleProject.ProjectHardwareConfiguration.DdfDataExchangeList)
            {
                // A saved table with no matching module table is skipped along with all its
                // entries.
                var ddfDataExchange = moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.ModbusDataExchangeList.FirstOrDefault(x => x.Id == dataExchangeProject.Id);
                if (ddfDataExchange is null)
                {
                    continue;
                }

                // Table-wide settings are copied even when every entry turns out to be empty and
                // none are added.
                ddfDataExchange.DataExchangeMode = dataExchangeProject.DataExchangeMode;
                ddfDataExchange.AutoScanFirstTime = dataExchangeProject.AutonScanFirstTime;
                ddfDataExchange.UpdateCycleApplyToAll = dataExchangeProject.UpdateCycleApplyToAll;
                ddfDataExchange.ConnectionTimeoutApplyToAll = dataExchangeProject.ConnectionTimeoutApplyToAll;

                // The connection limit comes from the data exchange menu entry with the same Id;
                // that entry must exist or reading its DataExchange throws.
                var maxConnectionCount = Convert.ToInt32(moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu()
                    .FirstOrDefault(x => x.Id == dataExchangeProject.Id).DataExchange.MaxConnections);

                // Entries are added unless every saved entry has zero quantity in both its first
                // and second rows; each entry therefore needs at least two rows.
                if (dataExchangeProject.DdfDataExchangeInfoList.Where(data =>
                {
                    return data.Rows[0].Quantity == 0 && data.Rows[1].Quantity == 0;
                }).Count() != dataExchangeProject.DdfDataExchangeInfoList.Count
                )
                {
                    foreach (var ddfDataExchangeInfo in dataExchangeProject.DdfDataExchangeInfoList)
                    {
                        // The limit counts entries already in the module's table as well; example:
                        // a limit of 3 with one existing entry lets two saved entries in, then
                        // logs a warning.
                        if (ddfDataExchange.DdfDataExchangeInfoList.Count >= maxConnectionCount)
                        {
                            Log.Warn(string.Format(Message.OverMaxDataExchangeCount, maxConnectionCount, ddfDataExchange.ProtocolType));
                            break;
                        }

                        var dataExchangeInfo = ddfDataExchange.AddNewDdfDataExchangeInfoList();
                        dataExchangeInfo.ConnectionTimeout = ddfDataExchangeInfo.ConnectionTimeout;
                        dataExchangeInfo.IdCellMerge = ddfDataExchangeInfo.IdCellMerge;
                        dataExchangeInfo.IpAddress = ddfDataExchangeInfo.IpAddress;
                        dataExchangeInfo.IsEnabled = ddfDataExchangeInfo.IsEnabled;
                        dataExchangeInfo.IsSupportReadWriteSynchronization = ddfDataExchangeInfo.IsSupportReadWriteSynchronization;
                        dataExchangeInfo.RemoteDeviceType = ddfDataExchangeInfo.RemoteDeviceType;
                        dataExchangeInfo.SlaveAddress = ddfDataExchangeInfo.SlaveAddress;
                        dataExchangeInfo.UpdateCycle = ddfDataExchangeInfo.UpdateCycle;

                        foreach (var ddfDataExchangeInfoRow in ddfDataExchangeInfo.Rows)
                        {
                            var dataExchangeInfoRow = dataExchangeInfo.AddNewRow();
                            dataExchangeInfoRow.FunctionCode = ddfDataExchangeInfoRow.FunctionCode;
                            dataExchangeInfoRow.LocalStartAddressDecimalPoint =
                            ddfDataExchangeInfoRow.LocalStartAddressDecimalPoint;
                            dataExchangeInfoRow.LocalStartAddressInteger = ddfDataExchangeInfoRow.LocalStartAddressInteger;
                            dataExchangeInfoRow.LocalStartAddressType =
                                ddfDataExchangeInfoRow.LocalStartAddressType.GetEnumValueFromPrimaryKeyword<RegisterType>();
                            dataExchangeInfoRow.Quantity = ddfDataExchangeInfoRow.Quantity;
                            dataExchangeInfoRow.RemoteStartAddressDecimalPoint =
                            ddfDataExchangeInfoRow.RemoteStartAddressDecimalPoint;
                            dataExchangeInfoRow.RemoteStartAddressInteger = ddfDataExchangeInfoRow.RemoteStartAddressInteger;
                            dataExchangeInfoRow.RemoteStartAddressType =
                                ddfDataExchangeInfoRow.RemoteStartAddressType.GetEnumValueFromPrimaryKeyword<RegisterType>();
                            dataExchangeInfoRow.RowType = ddfDataExchangeInfoRow.RowType;
                        }
                    }
                }
                else
                {
                    // An empty saved list also lands here, but only a non-empty list whose
                    // quantities are all zero is logged.
                    if (dataExchangeProject.DdfDataExchangeInfoList.Count > 0)
                    {
                        string strMassage = $"{moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name}: All amount is 0 in {dataExchangeProject.Name} data exchange table";
                        Log.Write(Level.Info, strMassage);
                    }
                }
            }

            // The DNP3 tables are loaded after all Modbus tables, whatever happened above.
            SetDnp3DataExchange(moduleProject, moduleBase);
        }

        #endregion

        #region Set Module Value

        /// <summary>
        /// Replaces the module's data exchange tables port by port in ascending port order; the
        /// result is always true.
        /// </summary>
        protected bool LoadDataExchange(ModuleBase moduleBase, HwExInfo hwExInfo)
        {
            bool result = true;
            foreach (var hwExPortInfo in hwExInfo.PortList.OrderBy(x => x.Index))
            {
                // Port indexes are 1-based in the file and 0-based here; example: port 1 replaces
                // table 0.
                ushort index = (ushort)(hwExPortInfo.Index - 1);
                moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior
                    .ReplaceDataExchangeTable(index, hwExInfo);
            }
            // No replacement step can set this to false, so callers cannot detect a failure from
            // it.
            return result;
        }
        #endregion

        #endregion

        #endregion
    }
}
