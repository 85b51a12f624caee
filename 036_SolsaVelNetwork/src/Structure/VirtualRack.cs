/*
 * VirtualRack holds the modules of one rack in two linked forms: a flat list used for lookups and
 * slot counting, and a doubly linked chain through each module's Left and Right references that
 * fixes their physical order. A rack starts empty, so AddFirstModule must seed it before
 * AppendModule can extend either end of the chain. InsertModule validates side, group and slot
 * limits and then hands off to MoveModule, which splices a module next to a target. The add,
 * append, move and remove-by-id operations raise their matching notify event, and new modules draw
 * their sync id from the AutoSyncId counter passed in by the creator. Cloning copies the modules
 * in chain order and relinks the copies.
 */
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Network.Structure
{
    public class VirtualRack : RackInfo, IVirtualRackNotify
    {
        /// <summary>
        /// Entries are kept in insertion order, not physical order; the Left/Right links give the
        /// order, and GetLastModule walks those links starting from whichever module is first in
        /// this list.
        /// </summary>
        private List<ModuleInfo> _moduleInfoList;

        /// <summary>
        /// The rack starts with an empty list, so AppendModule returns Guid.Empty until a main or
        /// group-master module has been added through AddFirstModule.
        /// </summary>
        public VirtualRack(int deviceId, ReferenceInt autoSyncId) : base()
        {
            AutoSyncId = autoSyncId;
            AddedFirstModuleNotify = new MyEventHandler<AddedFirstModuleEventArgs>();
            AppendedModuleNotify = new MyEventHandler<AppendedModuleEventArgs>();
            InsertedModuleNotify = new MyEventHandler<InsertedModuleEventArgs>();
            RemoveModuleNotify = new MyEventHandler<RemoveModuleEventArgs>();
            Parser(deviceId);
        }

        /// <summary>
        /// Modules are read in chain order from GetModuleInfoList, cloned one by one, and then
        /// relinked. For example, A-B-C becomes A'-B'-C' with A'.Right = B', B'.Left = A', B'.Right
        /// = C' and C'.Left = B'.
        /// </summary>
        private VirtualRack(ReferenceInt autoSyncId, VirtualRack virtualRack)
        {
            AutoSyncId = autoSyncId;
            AddedFirstModuleNotify = new MyEventHandler<AddedFirstModuleEventArgs>();
            AppendedModuleNotify = new MyEventHandler<AppendedModuleEventArgs>();
            InsertedModuleNotify = new MyEventHandler<InsertedModuleEventArgs>();
            RemoveModuleNotify = new MyEventHandler<RemoveModuleEventArgs>();
            _moduleInfoList = new List<ModuleInfo>();
            foreach (var item in virtualRack.GetModuleInfoList())
            {
                _moduleInfoList.Add(item.Clone());
            }
            for (var i = 0; i < _moduleInfoList.Count; i++)
            {
                // The bounds check skips the last element, which has no successor to link to.
                if (i + 1 < _moduleInfoList.Count)
                {
                    _moduleInfoList[i].Right = _moduleInfoList[i + 1];
                    _moduleInfoList[i + 1].Left = _moduleInfoList[i];
                }
            }
        }

        public MyEventHandler<AddedFirstModuleEventArgs> AddedFirstModuleNotify { get; set; }
        public MyEventHandler<AppendedModuleEventArgs> AppendedModuleNotify { get; set; }
        public MyEventHandler<InsertedModuleEventArgs> InsertedModuleNotify { get; set; }
        public MyEventHandler<RemoveModuleEventArgs> RemoveModuleNotify { get; set; }
        public override string ShowName
        {
            get
            {
                // A rack counts as the CPU group as soon as any module in its list is a main
                // module.
                if (IsMainModuleGroup())
                {
                    return Message.CpuGroup;
                }
                else
                {
                    return Message.GroupName;
                }
            }
        }

        public Guid AddFirstModule(ModuleInfo module)
        {
            // This step performs no limit check and no neighbour linking; the module simply joins
            // the list with the next counter value as its sync id.
            module.SyncId.Value = AutoSyncId.SafeIncrement();
            _moduleInfoList.Add(module);
            AddedFirstModuleNotify.Invoke(new AddedFirstModuleEventArgs()
            {
                RackId = this.Id,
                ModuleId = module.Id
            });
            return module.Id;
        }

        public Guid AppendModule(ModuleInfo module, AppendDirection direction)
        {
            // Only the slot limit for that side is checked here; the install-restriction catalogue
            // is not consulted on append.
            if (!CanAppendModuleByRackLimit(direction).Result)
            {
                return Guid.Empty;
            }

            // The limit check passes only when the list holds a main or group-master module, so
            // the list is not empty and lastModule is not null at this point.
            var lastModule = GetLastModule(direction);
            switch (direction)
            {
                case AppendDirection.Left:
                    // The new module becomes the outer end of the chain. Its other link stays as
                    // it was given, so the walk in GetLastModule stops at it only if that link is
                    // null.
                    lastModule.Left = module;
                    module.Right = lastModule;
                    module.SyncId.Value = AutoSyncId.SafeIncrement();
                    _moduleInfoList.Add(module);
                    break;
                case AppendDirection.Right:
                    lastModule.Right = module;
                    module.Left = lastModule;
                    module.SyncId.Value = AutoSyncId.SafeIncrement();
                    _moduleInfoList.Add(module);
                    // Only right-side appends move the hardware configuration to the latest DDF
                    // version and then reset its default parameters. The version change runs
                    // first.
                    module.Modulebase.FieldBus.HardwareConfiguration.ChangeToLatestDdfVersion();
                    module.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.SetDefaultParameter();
                    break;
                default:
                    return Guid.Empty;
            }
            AppendedModuleNotify.Invoke(new AppendedModuleEventArgs()
            {
                RackId = this.Id,
                ModuleId = module.Id,
                Direction = direction
            });
            return module.Id;
        }

        /// <summary>
        ///  移動模組
        /// </summary>
        /// <param name="sourceModule">要移動的Module</param>
        /// <param name="targetModule">移動到旁邊的Module</param>
        /// <param name="direction">方向</param>
        /// <returns>是否成功</returns>
        public bool MoveModule(ModuleInfo sourceModule, ModuleInfo targetModule, AppendDirection direction)
        {
            // Null arguments make this return false, whereas InsertModule throws for the same
            // input.
            if (sourceModule == null) return false;
            if (targetModule == null) return false;
            // A module that is already in this rack skips the slot count in this check, so a move
            // within the rack is not rejected for a side that is already full.
            if (!CanInsertModuleByRackLimitAndInstallRestriction(sourceModule, targetModule, direction).Result) return false;

            // 先把自己斷開
            if (sourceModule.Right != null)
            {
                // Detaching closes the gap between the old neighbours. The source keeps its stale
                // Left and Right until the branch below overwrites both of them.
                sourceModule.Right.Left = sourceModule.Left;
            }

            if (sourceModule.Left != null)
            {
                sourceModule.Left.Right = sourceModule.Right;
            }

            switch (direction)
            {
                // Example: with A-S-B-T, moving S to the left of T first detaches S, giving A-B-T.
                // T.Left is then B, so B.Right = S, S.Left = B, T.Left = S and S.Right = T, giving
                // A-B-S-T.
                case AppendDirection.Left:
                    if (targetModule.Left != null)
                    {
                        targetModule.Left.Right = sourceModule;
                        sourceModule.Left = targetModule.Left;
                    }
                    else
                    {
                        // This reset is needed because the source still points at its old left
                        // neighbour from before the detach.
                        sourceModule.Left = null;
                    }

                    targetModule.Left = sourceModule;
                    sourceModule.Right = targetModule;
                    // The source is added to the flat list only when it is not already in it, so
                    // moving a module already in this rack keeps a single entry for Count-based
                    // slot limits.
                    if (!_moduleInfoList.Contains(sourceModule)) _moduleInfoList.Add(sourceModule);
                    break;
                case AppendDirection.Right:
                    // This mirrors the left case. With A-T-B, inserting S to the right gives
                    // A-T-S-B.
                    if (targetModule.Right != null)
                    {
                        targetModule.Right.Left = sourceModule;
                        sourceModule.Right = targetModule.Right;
                    }
                    else
                    {
                        sourceModule.Right = null;
                    }

                    targetModule.Right = sourceModule;
                    sourceModule.Left = targetModule;
                    if (!_moduleInfoList.Contains(sourceModule)) _moduleInfoList.Add(sourceModule);
                    break;
                default:
                    return false;
            }

            // The insert event fires for moves as well, and it carries both the moved module's id
            // and the target's id.
            InsertedModuleNotify.Invoke(new InsertedModuleEventArgs()
            { RackId = Id, SrcModuleId = sourceModule.Id, DstModuleId = targetModule.Id, Direction = direction });

            return true;
        }

        public MyResult<Guid> InsertModule(ModuleInfo sourceModule, ModuleInfo targetModule, AppendDirection direction, bool forReal = true)
        {
            // Both arguments must be non-null; the parameterless ArgumentNullException carries no
            // parameter name.
            if (sourceModule == null) throw new ArgumentNullException();
            if (targetModule == null) throw new ArgumentNullException();

            var result = CanInsertModuleByRackLimitAndInstallRestriction(sourceModule, targetModule, direction);
            if (!result.Result)
            {
                return MyResult<Guid>.Failure(result.ErrorMessage, Guid.Empty);
            }
            // With forReal false the call is a dry run: it validates and returns success with
            // Guid.Empty, without changing the rack or the sync id.
            if (!forReal)
            {
                return MyResult<Guid>.OK(Guid.Empty);
            }

            // A sync id of -1 marks a module that has never received one. A module moved within
            // the rack keeps its existing id.
            if (sourceModule.SyncId.Value == -1)
            {
                sourceModule.SyncId.Value = AutoSyncId.SafeIncrement();
            }

            // MoveModule runs the same validation again before splicing the module in.
            if (!MoveModule(sourceModule, targetModule, direction))
            {
                return MyResult<Guid>.Failure(result.ErrorMessage, Guid.Empty);
            }

            return MyResult<Guid>.OK(sourceModule.Id);
        }

        public override bool RemoveModuleByModuleId(Guid moduleId)
        {
            // An empty id is rejected before the list is searched.
            if (moduleId == Guid.Empty) return false;
            var removeModule = _moduleInfoList.FirstOrDefault(x => x.Id == moduleId);
            if (removeModule == null) return false;

            // The neighbours are captured first, so the chain can be rejoined around the removed
            // module. The removed module's own Left and Right are left pointing at its old
            // neighbours.
            var removeModuleLeft = removeModule.Left;
            var removeModuleRight = removeModule.Right;
            if (removeModuleLeft != null)
            {
                removeModuleLeft.Right = removeModuleRight;
            }

            if (removeModuleRight != null)
            {
                removeModuleRight.Left = removeModuleLeft;
            }

            // The event arguments are built before the removal and carry the removed module's sync
            // id.
            var removeNotifyArgs = new RemoveModuleEventArgs(Id, moduleId, null, removeModule.SyncId.Value, false);
            var result = _moduleInfoList.Remove(removeModule);
            RemoveModuleNotify.Invoke(removeNotifyArgs);

            return result;
        }

        public bool RemoveAllModule()
        {
            // The list is emptied without touching any links and without raising
            // RemoveModuleNotify.
            _moduleInfoList.Clear();
            return true;
        }

        public bool RemoveAllModuleWithoutCPU()
        {
            // Only the first main module found is asked to drop its connected modules. Afterwards,
            // every non-main module is removed from the list, and no events are raised.
            var cpuModule = _moduleInfoList.FirstOrDefault(x => x.IsMainModule);
            if (cpuModule != null)
            {
                cpuModule.RemoveAllConnectedModule();
            }

            _moduleInfoList.RemoveAll(x => !x.IsMainModule);
            return true;
        }

        public override List<ModuleInfo> GetModuleInfoList()
        {
            // A new list is built on each call, so changing the returned list does not change the
            // rack. An empty rack yields an empty list, because GetLastModule returns null.
            List<ModuleInfo> moduleInfos = new List<ModuleInfo>();
            ModuleInfo moduleInfo = GetLastModule(AppendDirection.Left);
            while (moduleInfo != null)
            {
                // The walk runs from the leftmost module along Right links. A module that is in
                // the flat list but not linked into this chain would not appear.
                moduleInfos.Add(moduleInfo);
                moduleInfo = moduleInfo.Right;
            }
            return moduleInfos;
        }

        public override ModuleInfo GetModuleInfoById(Guid moduleId)
        {
            if (moduleId == Guid.Empty)
            {
                return null;
            }
            return _moduleInfoList.FirstOrDefault(x => x.Id == moduleId);
        }

        public ModuleInfo GetGroupMasterModuleInfo()
        {
            // This returns the first group master in insertion order, or null when there is none.
            return _moduleInfoList.FirstOrDefault(x => x.IsGroupMaster);
        }
        
        /// <summary>
        /// 依照機架限制來判斷是否能夠Append擴充模組
        /// </summary>
        public MyResult CanAppendModuleByRackLimit(AppendDirection direction)
        {
            // The reference module whose configuration supplies the slot counts is the main module
            // if there is one, otherwise the module whose Modulebase is a group master. When
            // neither exists, the result is a failure with an empty message.
            ModuleInfo moduleInfo = this._moduleInfoList.FirstOrDefault(x => x.IsMainModule);
            if (moduleInfo == null)
            {
                moduleInfo = this._moduleInfoList.FirstOrDefault(x => x.Modulebase.IsGroupMaster);
            }
            if (moduleInfo == null) return MyResult.Failure(string.Empty);
            return CanAppendModuleByRackLimit(moduleInfo, direction);
        }

        /// <summary>
        /// 依照安裝限制來判斷是否能夠Append模組
        /// </summary>
        public MyResult CanAppendModuleByInstallRestriction(AppendDirection direction, ModuleBase moduleBase)
        {
            // A candidate whose detail type is Unknown passes without any catalogue lookup.
            if (moduleBase.FieldBus.HardwareConfiguration
                .ProductInfo.DetailModuleType == DetailModuleType.Unknown)
            {
                return MyResult.OK();
            }

            ModuleInfo moduleInfo = this._moduleInfoList.FirstOrDefault(x => x.IsMainModule);
            if (moduleInfo == null)
            {
                moduleInfo = this._moduleInfoList.FirstOrDefault(x => x.Modulebase.IsGroupMaster);
            }
            if (moduleInfo == null) return MyResult.Failure(string.Empty);
            // Approval requires a reference configuration that implements IProductCatalog, and the
            // candidate must match both the product type and the name in the list for that side.
            // Any direction other than Right is looked up as Left.
            if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration is IProductCatalog hardwareConfiguration)
            {
                ModulePosition position = direction == AppendDirection.Right ? ModulePosition.Right : ModulePosition.Left;
                return new MyResult()
                {
                    Result = hardwareConfiguration
                    .GetProductListByInstallRestriction(position)
                    .Any(x =>
                            x.ProductType == moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType
                            && x.ProductName == moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name)
                };
            }

            return MyResult.Failure(string.Empty);
        }

        /// <summary>
        /// 依照安裝限制來判斷是否能夠Append模組
        /// </summary>
        public MyResult CanAppendModuleByInstallRestriction(AppendDirection direction, long deviceId)
        {
            ModuleInfo moduleInfo = this._moduleInfoList.FirstOrDefault(x => x.IsMainModule);
            if (moduleInfo == null)
            {
                moduleInfo = this._moduleInfoList.FirstOrDefault(x => x.Modulebase.IsGroupMaster);
            }
            if (moduleInfo == null) return MyResult.Failure(string.Empty);

            // This overload matches catalogue entries by DeviceId instead of by type and name.
            if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration is IProductCatalog hardwareConfiguration)
            {
                if (direction == AppendDirection.Right)
                {
                    if (!hardwareConfiguration.GetProductListByInstallRestriction(ModulePosition.Right).Any(x => x.DeviceId == deviceId))
                    {
                        // The message depends on the reference module's role. If the reference has
                        // neither flag set, control falls through to the empty-message failure at
                        // the end.
                        if (moduleInfo.IsMainModule)
                        {
                            return MyResult.Failure(Message.ModuleCanOnlyBePlacedInTheRemoteGroup);
                        }
                        else if (moduleInfo.IsGroupMaster)
                        {
                            return MyResult.Failure(Message.ModuleCanOnlyBePlacedInTheMainGroup);
                        }
                    }
                    else
                    {
                        return MyResult.OK();
                    }
                }
                else
                {
                    if (!hardwareConfiguration.GetProductListByInstallRestriction(ModulePosition.Left).Any(x => x.DeviceId == deviceId))
                    {
                        if (moduleInfo.IsMainModule)
                        {
                            return MyResult.Failure(Message.ModuleCanOnlyBePlacedInTheRemoteGroup);
                        }
                        else if (moduleInfo.IsGroupMaster)
                        {
                            return MyResult.Failure(Message.ModuleCanOnlyBePlacedInTheMainGroup);
                        }
                    }
                    else
                    {
                        return MyResult.OK();
                    }
                }
            }
            return MyResult.Failure(string.Empty);
        }

        /// <summary>
        /// 依照機架限制和安裝限制來判斷是否能夠Append擴充模組
        /// </summary>
        /// <remarks>
        /// 根據左右兩方向來計算可以擴充的數目
        /// </remarks>
        public MyResult CanAppendModuleByRackLimitAndInstallRestriction(AppendDirection direction, long deviceId)
        {
            // The slot limit is tested first, so its specific message is returned before the
            // install restriction is checked.
            var result = CanAppendModuleByRackLimit(direction);
            if (!result.Result) return result;
            return CanAppendModuleByInstallRestriction(direction, deviceId);
        }

        /// <summary>
        /// 依照機架限制和安裝限制來判斷是否能夠Append擴充模組
        /// </summary>
        /// <remarks>
        /// 根據左右兩方向來計算可以擴充的數目
        /// </remarks>
        public MyResult CanAppendModuleByRackLimitAndInstallRestriction(AppendDirection direction, ModuleBase moduleBase)
        {
            var result = CanAppendModuleByRackLimit(direction);
            if (!result.Result) return result;
            return CanAppendModuleByInstallRestriction(direction, moduleBase);
        }

        /// <summary>
        /// 依照機架限制和安裝限制來判斷是否能夠Insert模組
        /// </summary>
        public MyResult CanInsertModuleByRackLimitAndInstallRestriction(ModuleInfo sourceModule, ModuleInfo targetModule, AppendDirection direction)
        {
            // The side the module would occupy depends on the target. Next to a main module it is
            // the requested direction; otherwise it is the target's own install position. For
            // example, inserting to the left of a right-side module still gives Right, so the
            // source must itself be a Right-position module.
            ModulePosition modulePosition = GetModulePosition(targetModule, direction);
            if (modulePosition != sourceModule.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.InstallRestrictions.Position)
            {
                return new MyResult() { Result = false };
            }
            // A rack without a main module rejects modules limited to the Main group, and a rack
            // with one rejects modules limited to Extend. These failures carry no message.
            if (IsMainModuleGroup() == false)
            {
                if (sourceModule.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.InstallRestrictions.SupportGroup == ModuleSupportGroup.Main)
                {
                    return new MyResult() { Result = false };
                }
            }
            else
            {
                if (sourceModule.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.InstallRestrictions.SupportGroup == ModuleSupportGroup.Extend)
                {
                    return new MyResult() { Result = false };
                }
            }

            var tempDirection = modulePosition == ModulePosition.Left ? AppendDirection.Left : AppendDirection.Right;
            // Only the slot limit for the resulting side is checked, and only for a module not
            // already in this rack; the install-restriction catalogue is not consulted for inserts.
            var result = _moduleInfoList.Contains(sourceModule) ? MyResult.OK() : CanAppendModuleByRackLimit(tempDirection);
            if (!result.Result) return result;
            return MyResult.OK();
        }

        public virtual bool IsMainModuleGroup()
        {
            // The method is virtual, so derived racks can redefine what counts as the main group,
            // which changes both ShowName and the group check used on insert.
            return _moduleInfoList.Any(x => x.IsMainModule);
        }

        /// <summary>
        /// 依照傳進來的方向取得Rack中_moduleInfoList最左邊或最右邊元素
        /// </summary>
        public ModuleInfo GetLastModule(AppendDirection direction)
        {
            // The walk begins at whichever module is first in the list. An empty list, or an
            // unrecognised direction, returns null.
            ModuleInfo moduleInfo = _moduleInfoList.FirstOrDefault();
            if (moduleInfo == null) return null;
            switch (direction)
            {
                case AppendDirection.Left:
                    while (moduleInfo.Left != null)
                    {
                        moduleInfo = moduleInfo.Left;
                    }
                    break;
                case AppendDirection.Right:
                    while (moduleInfo.Right != null)
                    {
                        moduleInfo = moduleInfo.Right;
                    }
                    break;
                default:
                    return null;
            }
            return moduleInfo;
        }

        public override T Clone<T>(ReferenceInt autoSyncId)
        {
            // The "as" cast yields null when T is not a type that VirtualRack converts to. The new
            // rack shares the given counter.
            return new VirtualRack(autoSyncId, this) as T;
        }

        private MyResult CanAppendModuleByRackLimit(ModuleInfo moduleInfo, AppendDirection direction)
        {
            // Without a hardware configuration on the reference module, no slot count is
            // available, so the result is a failure.
            if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration == null) return MyResult.Failure(string.Empty);

            switch (direction)
            {
                case AppendDirection.Left:
                    var numLRack = moduleInfo.Modulebase.FieldBus.HardwareConfiguration.
                        DdfInfo.UserDefine.PLC.InstallRestrictionsForCPU.LSlotCount;
                    // Only ordinary modules are counted: those that are neither main nor group
                    // master and whose own install position is this side. For example, with
                    // RSlotCount 4 and three right-side modules, 3 >= 4 is false, so the append
                    // passes; with a fourth module, 4 >= 4 fails.
                    if (_moduleInfoList.Count(x => { return (!x.Modulebase.IsMainModule) && (!x.Modulebase.IsGroupMaster)
                                                     && x.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.
                                                     InstallRestrictions.Position == ModulePosition.Left; }) >= numLRack)
                    {
                        return MyResult.Failure(string.Format(Message.TheLeftSideNumberOfModulesIsOutOfLimit, numLRack));
                    }
                    break;
                case AppendDirection.Right:
                    var numRRack = moduleInfo.Modulebase.FieldBus.HardwareConfiguration.
                        DdfInfo.UserDefine.PLC.InstallRestrictionsForCPU.RSlotCount;
                    if (_moduleInfoList.Count(x => { return (!x.Modulebase.IsMainModule) && (!x.Modulebase.IsGroupMaster)
                                                     && x.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.
                                                     InstallRestrictions.Position == ModulePosition.Right; }) >= numRRack)
                    {
                        return MyResult.Failure(string.Format(Message.TheRightSideNumberOfModulesIsOutOfLimit, numRRack));
                    }
                    break;
                default:
                    // Unlike the public checks, an unrecognised direction here throws instead of
                    // returning a failure.
                    throw new ArgumentOutOfRangeException(nameof(direction));
            }

            return new MyResult();
        }

        private void Parser(int deviceId)
        {
            // The list is created here, so every later method can assume it is not null.
            _moduleInfoList = new List<ModuleInfo>();
        }

        private ModulePosition GetModulePosition(ModuleInfo targetModule, AppendDirection direction)
        {
            // A main module sits between the two sides, so only the caller's direction can decide
            // the side next to it.
            if (targetModule.IsMainModule)
            {
                if (direction == AppendDirection.Left)
                {
                    return ModulePosition.Left;
                }
                else
                {
                    return ModulePosition.Right;
                }
            }
            else
            {
                return targetModule.Modulebase.FieldBus.HardwareConfiguration
                    .DdfInfo.UserDefine.PLC.InstallRestrictions.Position;
            }
        }
    }
}
