/*
 * Keeps one node's list of VirtualRack backplanes and carries out every rack and module edit on
 * them: adding, removing and swapping racks, and appending, inserting, moving and pasting modules.
 * Most module edits build or clone a ModuleInfo, ask DeviceOperationRule whether the change is
 * allowed, and only then call the VirtualRack that does the work. Move and cut-paste first take
 * the module out of its source rack; if placing it fails, they put it back to the right of its
 * former left neighbour. Copy and cut state lives in the shared CopyCutSource:
 * CopyFunctionCardSlot and SetCopyFunctionCardSlot fill it, the two Paste methods read it, and a
 * pending cut is cleared once a cut-paste ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using SolsaVel.Common.Utility;
using SolsaVel.Network.DeviceBase;
using SolsaVel.DeviceRule.OperationInterface;

namespace SolsaVel.Network.Structure
{
    #region NodeInfo

    /// <summary>
    /// 節點的實體配置資訊。
    /// </summary>
    public partial class NodeInfo_AS : NodeInfoBase
    {
        #region Constructors

        /// <summary>
        /// 初始化 NodeInfo 類別的新執行個體。
        /// </summary>
        /// <param name="selfId"></param>
        /// <param name="deviceId"></param>
        /// <param name="messageBoxService"></param>
        /// <param name="isMasterNode"></param>
        /// <param name="hostDevice"></param>
        /// <param name="masterNodeConnectorSetting"></param>
        public NodeInfo_AS(
            Guid selfId,
            int deviceId,
            IMessageBoxService messageBoxService,
            bool isMasterNode,
            Define.Enum.RoughProductSeries hostDevice,
            Common.Communication.ConnectorSource.ConnectorSetting masterNodeConnectorSetting) : base(selfId, deviceId, messageBoxService, isMasterNode, hostDevice, masterNodeConnectorSetting)
        {
            // The rack list starts empty, and the rule members start as the Empty and NotSupport
            // variants; checks made before anything replaces them go to those objects.
            RackInfoList = new List<VirtualRack>();
            TemporaryFile = new TemporaryFile();
            DeviceOperationRule = new DeviceOperationRuleEmpty();
            DeviceRangeRule = new DeviceRangeRuleNotSupport();
            // Parser is the last step, so by the time it runs with the same deviceId the rack list
            // and the rule objects already exist.
            Parser(deviceId);
        }

        /// <summary>
        /// 初始化 NodeInfo 類別的新執行個體。
        /// </summary>
        protected NodeInfo_AS()
        {
        }

        /// <summary>
        /// 拷貝一份複本。
        /// </summary>
        /// <param name="nodeInfo"></param>
        private NodeInfo_AS(NodeInfo_AS nodeInfo) : base(nodeInfo)
        {
            // The copy gets its own new rack list, temporary file and default rule objects instead
            // of sharing the source's. Only the rack contents are carried over, through
            // CopyRackInfoList, so the copy's DeviceOperationRule is the Empty variant and not the
            // source's rule.
            RackInfoList = new List<VirtualRack>();
            TemporaryFile = new TemporaryFile();
            DeviceOperationRule = new DeviceOperationRuleEmpty();
            DeviceRangeRule = new DeviceRangeRuleNotSupport();
            CopyRackInfoList(nodeInfo.RackInfoList, RackInfoList);         
        }
        #endregion
        #region Properties
        /// <summary>
        /// 設備背板資訊(一個Node可以有多個設備背板)。
        /// </summary>
        public virtual List<VirtualRack> RackInfoList { get; }
        /// <summary>
        /// 暫存檔案
        /// </summary>
        public TemporaryFile TemporaryFile { get; }

        #endregion

        /// <summary>
        /// 將自己拷貝一份。
        /// </summary>
        /// <returns></returns>
        public override NodeInfoBase Clone()
        {
            // Goes through the private copy constructor, so the clone has fresh default rules and
            // copied racks, and it is returned typed as NodeInfoBase.
            var item = new NodeInfo_AS(this);
            return item;
        }

        #region methods

        /// <summary>
        /// 清除該站的所有設備資訊。
        /// </summary>
        /// <param name="isClearCpuParameter"></param>
        public override void ClearAllModule(bool isClearCpuParameter)
        {
            // CopyCutSource is replaced first, so no pending copy or cut is left pointing at
            // modules that are about to be removed.
            CopyCutSource = new CopyCutSource();
            ModuleInfo mainModuleInfo = GetMainModuleInfo();
            // When the main module has no hardware configuration, both the parameter reset and the
            // remote-rack removal are skipped, and only the per-rack clearing below runs.
            if (mainModuleInfo.Modulebase.FieldBus.HardwareConfiguration != null)
            {
                // CPU parameters go back to defaults only when the caller asks; remote racks are
                // removed from the main module's configuration in both cases.
                if (isClearCpuParameter == true)
                    mainModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.SetDefaultParameter();
                mainModuleInfo.Modulebase.FieldBus.HardwareConfiguration.RtuBehavior.RemoveAllRemoteRack();
            }
            ChangeGroupCountEvent(0);
            // Each rack keeps its CPU module and loses every other module; the racks themselves
            // stay in the list.
            RackInfoList.ForEach(x => { x.RemoveAllModuleWithoutCPU(); });
            // The redraw notice is raised only if something has subscribed to it.
            RedrawNodeNotify?.Invoke();
        }
        /// <summary>
        /// 新增一個機箱(背板)。
        /// </summary>
        /// <param name="deviceId"></param>
        public Guid AddRackInfo(int deviceId)
        {

            //建立擴充背板類別
            var rackInfo = new VirtualRack(deviceId, _AutoSyncId);
            // The new rack and its first module are both built from the same deviceId, then the
            // rack-plus-module overload adds them and supplies the Guid that is returned.
            var moduleInfo = CreateModuleInfo(deviceId, false, true, this.IsMaster);
            return AddRackInfo(rackInfo, moduleInfo);
        }

        /// <summary>
        /// 交換兩個機架的編號。
        /// </summary>
        /// <param name="rackId1"></param>
        /// <param name="rackId2"></param>
        /// <returns></returns>
        public bool SwapRack(Guid rackId1, Guid rackId2)
        {
            // Hands this node's own rack list to the shared SwapRack overload, which does the
            // exchange and reports whether it succeeded.
            return SwapRack(RackInfoList, rackId1, rackId2);
        }

        /// <summary>
        /// 移除機架。
        /// </summary>
        /// <param name="rackId"></param>
        public bool RemoveRackInfo(Guid rackId)
        {
            #region Check
            // An unknown rack id returns false with nothing changed.
            var rack = RackInfoList.FirstOrDefault(x => x.Id == rackId);
            if (rack == null) return false;
            // Check 如果 Master 群組內還存在 Module 時，不允許刪除 RTU Rack。
            if (rack.GetModuleInfoList().Any(x => x.IsMainModule == true))
            {
                // A rack that holds the node's main module cannot be removed.
                return false;
            }
            #endregion
            // 移除 Master Module 中的 RTU Rack Id。
            if (!GetMainModuleInfo().Modulebase.FieldBus.HardwareConfiguration.RtuBehavior.RemoveRemoteRack())
                return false;
            // This point is reached only after the main module has dropped its remote-rack entry;
            // if that call returns false, the rack list is left untouched.
            var result = RackInfoList.Remove(rack);
            // The removal notice goes out before the result of Remove is checked, and it carries
            // the requested rack id.
            RemovedRackNotify.Invoke(new RemovedRackEventArgs() { RackId = rackId });
            if (result == true)
            {
                // The node is recompiled only when the rack was actually taken out of the list.
                Compile(Id);
                return true;
            }
            return false;
        }


        /// <summary>
        /// 新增設備到指定機架的最後一個位置。
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="deviceId"></param>
        /// <param name="forceInstall"></param>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        public MyResult<Guid> AddModuleToTail(Guid rackId, int deviceId, bool forceInstall, string deviceName = "")
        {
            // Builds the module from the device id, passing the optional display name, and then
            // follows the same check-and-append path as the ModuleInfo overload.
            var moduleInfo = CreateModuleInfo(deviceId, false, false, this.IsMaster, deviceName);
            return AddModuleToTail(rackId, moduleInfo, forceInstall);
        }

        /// <summary>
        /// 新增設備和指定站台的到指定機架的最後一個位置。
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="moduleInfo"></param>
        /// <param name="forceInstall"></param>
        /// <returns></returns>
        public MyResult<Guid> AddModuleToTail(Guid rackId, ModuleInfo moduleInfo, bool forceInstall)
        {
            // With forceInstall set to true, the rule check below is skipped entirely and the
            // module is appended without any limit check.
            var rackInfo = GetRackInfoByRackId(rackId);

            if (forceInstall == false)
            {
                #region 詢問設備名秤對 RTU 站台數量是否超標
                // The check is given the same Right direction that the append uses, so the rule
                // judges the exact placement that will happen.
                var result = DeviceOperationRule.CheckAppendModuleEvent(this, new CheckAppendModuleEventArgs()
                {
                    DstRackId = rackId,
                    ModuleInfo = moduleInfo,
                    AppendDirection = SolsaVel.Define.Enum.AppendDirection.Right,
                });
                if (result.Result == false)
                {
                    // A refused append returns an empty Guid together with the rule's own error
                    // message.
                    return new MyResult<Guid>() { Result = false, ReturnValue = new Guid(), ErrorMessage = result.ErrorMessage };
                }
                #endregion
            }

            // Appending with Right puts the module after the current last module of the rack.
            var newModuleId = rackInfo.AppendModule(moduleInfo, SolsaVel.Define.Enum.AppendDirection.Right);
            return new MyResult<Guid>() { Result = true, ReturnValue = newModuleId };
        }

        /// <summary>
        /// 新增I/O Modle到指定設備的最前面位置。
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="diaDeviceId"></param>
        /// <returns></returns>
        public MyResult<Guid> AddModuleToFront(Guid rackId, int diaDeviceId, bool forceInstall)
        {
            // Same as the tail variant, except that the module is built without a display name and
            // ends up at the left end.
            var moduleInfo = CreateModuleInfo(diaDeviceId, false, false, this.IsMaster);
            return AddModuleToFront(rackId, moduleInfo, forceInstall);
        }

        /// <summary>
        /// 新增I/O Module到指定設備的最前面位置。
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="moduleInfo"></param>
        /// <param name="forceInstall"></param>
        /// <returns></returns>
        public MyResult<Guid> AddModuleToFront(Guid rackId, ModuleInfo moduleInfo, bool forceInstall)
        {
            // With forceInstall set to true, the rule check is skipped and the module goes
            // straight in at the front.
            var rackInfo = GetRackInfoByRackId(rackId);

            if (forceInstall == false)
            {
                #region 詢問設備名秤對 RTU 站台數量是否超標
                // The check is given Left, matching the AppendModule call below, so the rule sees
                // a front insertion.
                var result = DeviceOperationRule.CheckAppendModuleEvent(this, new CheckAppendModuleEventArgs()
                {
                    DstRackId = rackId,
                    ModuleInfo = moduleInfo,
                    AppendDirection = SolsaVel.Define.Enum.AppendDirection.Left,
                });
                if (result.Result == false)
                {
                    // A refused front insertion returns an empty Guid together with the rule's
                    // error message.
                    return new MyResult<Guid>() { Result = false, ReturnValue = new Guid(), ErrorMessage = result.ErrorMessage };
                }
                #endregion
            }

            var newModuleId = rackInfo.AppendModule(moduleInfo, SolsaVel.Define.Enum.AppendDirection.Left);
            return new MyResult<Guid>() { Result = true, ReturnValue = newModuleId };
        }

        /// <summary>
        /// 插入與目前module相同的模塊
        /// </summary>
        public MyResult<Guid> InsertSameModule(Guid rackId, Guid id, SolsaVel.Define.Enum.AppendDirection direction)
        {
            // The source and the target are both looked up with the same id inside the same rack.
            SolsaVel.Network.DeviceBase.ModuleInfo srcModule = GetModuleInfo(rackId, id);
            VirtualRack rackInfo = GetRackInfoByRackId(rackId);
            // When id is Guid.Empty, the target is the last module in the requested direction. For
            // example, an empty id with Right targets the rightmost module.
            SolsaVel.Network.DeviceBase.ModuleInfo targetModuleInfo = id == Guid.Empty ? rackInfo.GetLastModule(direction) : rackInfo.GetModuleInfoById(id);
            // The clone is what gets checked and inserted, so the module being duplicated stays
            // where it is.
            SolsaVel.Network.DeviceBase.ModuleInfo cloneSrcModule = srcModule.Clone();

            var bResult = DeviceOperationRule.CheckInsertModule(this, new CheckInsertModuleEventArgs()
            {
                DstRackId = rackInfo.Id,
                SrcModule = cloneSrcModule,
                DstModule = targetModuleInfo,
                Direction = direction,
            });
            if (bResult.Result == false)
            {
                // A rule refusal becomes a failure carrying the rule's message, and the rack is
                // not changed.
                return MyResult<Guid>.Failure(bResult.ErrorMessage);
            }

            // On success the rack's own insert result, including the new module id, is passed
            // through unchanged.
            return rackInfo.InsertModule(cloneSrcModule, targetModuleInfo, direction);
        }

        /// <summary>
        /// 插入I/O Module到指定設備的右側。
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="moduleId"></param>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public MyResult<Guid> InsertAfterModule(Guid rackId, Guid moduleId, int deviceId)
        {
            // Builds a fresh module from the device id and then follows the same path as the
            // ModuleInfo overload.
            var insertModule = CreateModuleInfo(deviceId, false, false, this.IsMaster);
            return InsertAfterModule(rackId, moduleId, insertModule);
        }

        /// <summary>
        /// 插入I/O Module到指定設備的右側。
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="moduleId"></param>
        /// <param name="srcModule"></param>
        /// <returns></returns>
        public MyResult<Guid> InsertAfterModule(Guid rackId, Guid moduleId, ModuleInfo srcModule)
        {
            var rackInfo = GetRackInfoByRackId(rackId);
            // The module next to which the new one will be placed on the right.
            var dstModule = rackInfo.GetModuleInfoById(moduleId);

            var result = DeviceOperationRule.CheckInsertModule(this, new CheckInsertModuleEventArgs()
            {
                DstRackId = rackId,
                SrcModule = srcModule,
                DstModule = dstModule,
                Direction = SolsaVel.Define.Enum.AppendDirection.Right,
            });
            if (result.Result == false)
            {
                // The rule's failed result is wrapped as a MyResult<Guid>, so its outcome is
                // passed on to the caller.
                return new MyResult<Guid>(result);
            }

            // Inserts srcModule itself, not a clone, so the object the caller passed in becomes
            // part of the rack.
            return rackInfo.InsertModule(srcModule, dstModule, SolsaVel.Define.Enum.AppendDirection.Right);
        }

        /// <summary>
        /// 插入I/O Module到指定設備的左側。
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="moduleId"></param>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public MyResult<Guid> InsertBeforeModule(Guid rackId, Guid moduleId, int deviceId)
        {
            // Builds a fresh module from the device id and then follows the same path as the
            // ModuleInfo overload.
            var insertModule = CreateModuleInfo(deviceId, false, false, this.IsMaster);
            return InsertBeforeModule(rackId, moduleId, insertModule);
        }

        /// <summary>
        /// 插入I/O Module到指定設備的左側。
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="moduleId"></param>
        /// <param name="srcModule"></param>
        /// <returns></returns>
        public MyResult<Guid> InsertBeforeModule(Guid rackId, Guid moduleId, ModuleInfo srcModule)
        {
            var rackInfo = GetRackInfoByRackId(rackId);
            // The module next to which the new one will be placed on the left.
            var dstModule = rackInfo.GetModuleInfoById(moduleId);
            var result = DeviceOperationRule.CheckInsertModule(this, new CheckInsertModuleEventArgs()
            {
                DstRackId = rackId,
                SrcModule = srcModule,
                DstModule = dstModule,
                Direction = SolsaVel.Define.Enum.AppendDirection.Left,
            });
            if (result.Result == false)
            {
                // This failure carries an empty message; the rule's ErrorMessage is not passed on
                // here.
                return MyResult<Guid>.Failure(string.Empty);
            }
            // Inserts srcModule itself to the left of dstModule.
            return rackInfo.InsertModule(srcModule, dstModule, SolsaVel.Define.Enum.AppendDirection.Left);
        }

        /// <summary>
        /// 移動模塊的位置。
        /// </summary>
        public MyResult MoveModule(Guid srcRackId, Guid srcModuleId, Guid dstRackId, Guid dstModuleId, SolsaVel.Define.Enum.AppendDirection direction, bool forReal)
        {
            //判斷是否允許進行move的動作
            var check = DeviceOperationRule.CheckMoveModule(this, srcRackId, srcModuleId, dstRackId, dstModuleId, direction);
            // The rule check runs before either rack is looked up, so a refusal returns the rule's
            // own result unchanged.
            if (check.Result == false)
            {
                return check;
            }

            VirtualRack srcRackInfo = GetRackInfoByRackId(srcRackId);
            VirtualRack dstRackInfo = GetRackInfoByRackId(dstRackId);

            // If either rack id is unknown, the move fails with an empty message.
            if (srcRackInfo == null || dstRackInfo == null)
            {
                return MyResult.Failure(string.Empty);
            }

            ModuleInfo srcModule = srcRackInfo.GetModuleInfoById(srcModuleId);
            ModuleInfo dstModule = dstRackInfo.GetModuleInfoById(dstModuleId);

            // With forReal set to false, the call is only a trial: the checks have passed, and it
            // returns OK without changing anything.
            if (!forReal)
                return MyResult.OK();

            // The module is taken out of its source rack first and then placed in the destination;
            // if placing fails it is put back beside its former neighbour.
            ModuleInfo srcPrvModule = srcModule.Left;
            // The original Id and SyncId are saved here, because the failure path below writes
            // them back onto the module.
            Guid srcOldId = srcModule.Id;
            int srcOldSyncId = srcModule.SyncId.Value;
            // If the module cannot be taken out of its source rack, nothing has changed yet, and
            // the move reports failure.
            var isSuccess = srcRackInfo.RemoveModuleByModuleId(srcModuleId);
            if (isSuccess == false)
            {
                return MyResult.Failure(Language.Message.MoveModuleFail);
            }

            // On success the module keeps whatever Id and SyncId it has after the destination
            // move; the saved values are not reapplied.
            isSuccess = dstRackInfo.MoveModule(srcModule, dstModule, direction);
            if (isSuccess)
            {
                return new MyResult();
            }
            else
            {
                // The module goes back to the right of its former left neighbour. With no left
                // neighbour, it goes in to the left of the rack's leftmost module instead.
                if (srcPrvModule != null)
                    srcRackInfo.InsertModule(srcModule, srcPrvModule, SolsaVel.Define.Enum.AppendDirection.Right);
                else
                    srcRackInfo.InsertModule(srcModule, srcRackInfo.GetLastModule(SolsaVel.Define.Enum.AppendDirection.Left), SolsaVel.Define.Enum.AppendDirection.Left);
                // After a failed move the module gets back its original identity.
                srcModule.Id = srcOldId;
                srcModule.SyncId.Value = srcOldSyncId;
                return MyResult.Failure(Language.Message.MoveModuleFail);
            }            
        }

        /// <summary>
        /// 複製功能卡
        /// </summary>
        /// <param name="isCut"></param>
        /// <param name="rackId"></param>
        /// <param name="moduleId"></param>
        /// <param name="functionCardPhysicalPortId"></param>
        /// <returns></returns>
        public bool CopyFunctionCardSlot(bool isCut, Guid rackId, Guid moduleId, int? functionCardPhysicalPortId)
        {
            // Returns false, without touching CopyCutSource, when the module or its base cannot be
            // found, when the module has no function-card box, or when it is a group master.
            SolsaVel.Network.DeviceBase.ModuleInfo moduleInfo = GetModuleInfo(rackId, moduleId);
            if (moduleInfo == null) return false;

            SolsaVel.Network.DeviceBase.ModuleBase moduleBase = GetModuleBase(rackId, moduleId);
            if (moduleBase == null) return false;
            // The hardware configuration is cast directly to IFunctionCardBehavior, so this path
            // expects modules whose configuration implements it.
            if (((SolsaVel.Network.DeviceBase.IFunctionCardBehavior)moduleBase.FieldBus.HardwareConfiguration).FunctionCardBox == null) return false;
            if (moduleBase.IsGroupMaster == true) return false;

            // If an earlier cut is still pending, that module is returned to the Origin state and
            // all of its slots lose the cut mark before the new selection is made.
            if (CopyCutSource.IsCut)
            {
                SolsaVel.Network.DeviceBase.ModuleInfo copyCutModuleInfo = GetModuleInfo(CopyCutSource.Element);
                if (copyCutModuleInfo != null)
                {
                    copyCutModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = SolsaVel.Define.Enum.ModuleState.Origin;
                    ((SolsaVel.Network.DeviceBase.IFunctionCardBehavior)copyCutModuleInfo.Modulebase.FieldBus.HardwareConfiguration).FunctionCardBox.FunctionCardSlotList.ForEach(x => x.IsCut = false);
                }
            }

            SolsaVel.Network.DeviceBase.FunctionCardSlot functionCardSlot = ((SolsaVel.Network.DeviceBase.IFunctionCardBehavior)moduleBase.FieldBus.HardwareConfiguration).FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == functionCardPhysicalPortId);
            // The cut flag on the chosen slot is set before the second lookup below, so it may
            // already be set even when the method then returns false.
            if (functionCardSlot != null) functionCardSlot.IsCut = isCut;

            // Records the location of the copied slot, meaning the node, the rack, the module and
            // the port, for the later paste.
            var tmpEle = new ProjectFile.V0008.BuildingBlock()
            {
                NodeId = Id,
                RackId = rackId,
                ModuleId = moduleId,
                FunctionCardPhysicalPortId = functionCardPhysicalPortId,
            };
            var oldFcs = ((SolsaVel.Network.DeviceBase.IFunctionCardBehavior)moduleInfo.Modulebase.FieldBus.HardwareConfiguration).FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == functionCardPhysicalPortId);
            // When no slot matches the port id, CopyCutSource keeps its earlier element and type.
            if (oldFcs == null) return false;
            // Stores the slot's type together with the location and the cut flag.
            SetCopyFunctionCardSlot(isCut, tmpEle, oldFcs.Type);
            return true;
        }

        /// <summary>
        /// 設定Copy的目標
        /// </summary>
        /// <param name="isCut"></param>
        /// <param name="oldElement"></param>
        public void SetCopyFunctionCardSlot(bool isCut, ProjectFile.V0008.BuildingBlock oldElement, Define.Enum.FunctionCardSlotType oldFunctionCardSlot)
        {
            // All three fields are overwritten together; this method does not set
            // CopyCutSource.ModuleInfo.
            CopyCutSource.IsCut = isCut;
            CopyCutSource.Element = oldElement;
            CopyCutSource.FunctionCardSlotType = oldFunctionCardSlot;
        }

        /// <summary>
        /// 貼上搬移的模塊或是功能卡
        /// </summary>
        /// <returns></returns>
        public MyResult<ProjectFile.V0008.BuildingBlock> PasteCutModule(Guid dstRackId, Guid dstModuleId, SolsaVel.Define.Enum.AppendDirection direction)
        {
            // Pasting needs a module in CopyCutSource; otherwise it fails with a fixed message.
            if (CopyCutSource.ModuleInfo == null)
            {
                return MyResult<ProjectFile.V0008.BuildingBlock>.Failure("CopyCutSource is empty");
            }
            // This stays an empty Guid unless a module is actually inserted below.
            Guid newModuleId = new Guid();

            SolsaVel.Network.DeviceBase.ModuleInfo srcModule = CopyCutSource.ModuleInfo;
            // The SyncId and Id of the source module are saved before it is moved, so they can be
            // written back onto it on the success path.
            int syncId = srcModule.SyncId.Value;
            Guid oldGuid = srcModule.Id;
            // The left neighbour is both the position used to roll back and the test for whether
            // this module may be pasted at all.
            SolsaVel.Network.DeviceBase.ModuleInfo prvModule = CopyCutSource.ModuleInfo.Left;

            // Puts the source module back to the Origin state, clears the cut mark on each of its
            // slots and empties CopyCutSource. Every exit below calls it only when a cut is
            // pending.
            void CopyCutClear()
            {
                srcModule.Modulebase.FieldBus.HardwareConfiguration.ModuleState = SolsaVel.Define.Enum.ModuleState.Origin;
                ((SolsaVel.Network.DeviceBase.IFunctionCardBehavior)srcModule.Modulebase.FieldBus.HardwareConfiguration).FunctionCardBox.FunctionCardSlotList.ForEach(x => x.IsCut = false);
                CopyCutSource.Clear();
            }

            // A module with no left neighbour is refused with the power/CPU message.
            if (prvModule == null)
            {
                if (CopyCutSource.IsCut)
                {
                    CopyCutClear();
                }
                return MyResult<ProjectFile.V0008.BuildingBlock>.Failure("Power/CPU Module can not be Pasted.");
            }

            VirtualRack dstRackInfo = GetRackInfoByRackId(dstRackId);
            // With an empty target id, nothing is removed or inserted, and the result carries an
            // empty ModuleId.
            if (dstModuleId != Guid.Empty)
            {
                // The source rack is taken from the rack id recorded in CopyCutSource.Element, not
                // from the module itself.
                VirtualRack rackInfoSrc = GetRackInfoByRackId(CopyCutSource.Element.RackId);
                //定義Rollback
                void Rollback()
                {
                    // Rollback always puts the module back to the right of its saved left
                    // neighbour in the source rack.
                    rackInfoSrc.InsertModule(srcModule, prvModule, Define.Enum.AppendDirection.Right);
                }

                // The module is taken out of its source rack before the destination is checked, so
                // each failure after this point must call Rollback.
                bool b1 = rackInfoSrc.RemoveModuleByModuleId(CopyCutSource.Element.ModuleId);
                if (b1 == false)
                {
                    Rollback();
                    if (CopyCutSource.IsCut)
                    {
                        CopyCutClear();
                    }
                    return MyResult<ProjectFile.V0008.BuildingBlock>.Failure("can not remove");
                }

                //抓取目標的位置
                SolsaVel.Network.DeviceBase.ModuleInfo dstModule = dstRackInfo.GetModuleInfoById(dstModuleId);
                // An unknown destination module id falls back to the last module in the requested
                // direction.
                dstModule = dstModule ?? dstRackInfo.GetLastModule(direction);

                //移動位置
                var result = DeviceOperationRule.CheckInsertModule(this, new CheckInsertModuleEventArgs()
                {
                    DstRackId = dstRackId,
                    SrcModule = srcModule,
                    DstModule = dstModule,
                    Direction = direction,
                });

                // A rule refusal rolls the module back into its source rack and returns the rule's
                // message.
                if (result.Result == false)
                {
                    Rollback();
                    if (CopyCutSource.IsCut)
                    {
                        CopyCutClear();
                    }
                    return MyResult<ProjectFile.V0008.BuildingBlock>.Failure(result.ErrorMessage);
                }

                var r1 = dstRackInfo.InsertModule(srcModule, dstModule, direction);
                // A failed insert also rolls back and passes on the rack's error message.
                if (r1.Result == false)
                {
                    Rollback();
                    if (CopyCutSource.IsCut)
                    {
                        CopyCutClear();
                    }
                    return MyResult<ProjectFile.V0008.BuildingBlock>.Failure(r1.ErrorMessage);
                }
                newModuleId = r1.ReturnValue;
            }
            // On the success path the moved module gets back the Id and SyncId it had before the
            // paste, while the result reports the id returned by InsertModule.
            srcModule.Id = oldGuid;
            srcModule.SyncId.Value = syncId;
            if (CopyCutSource.IsCut)
            {
                CopyCutClear();
            }
            // The returned block names the destination rack and the new module id, which is empty
            // when no target module was given.
            return MyResult<ProjectFile.V0008.BuildingBlock>.OK(new ProjectFile.V0008.BuildingBlock()
            {
                NodeId = Id,
                RackId = dstRackId,
                ModuleId = newModuleId,
            });
        }

        /// <summary>
        /// 貼上複製的模塊
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="moduleId"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public MyResult<ProjectFile.V0008.BuildingBlock> PasteCopyModule(Guid rackId, Guid moduleId, SolsaVel.Define.Enum.AppendDirection direction, bool forReal)
        {
            if (CopyCutSource.ModuleInfo == null)
            {
                return MyResult<ProjectFile.V0008.BuildingBlock>.Failure("CopyCutSource is empty");
            }
            Guid newModuleId = new Guid();

            // A clone is pasted, so the copied module and CopyCutSource stay as they are for
            // further pastes.
            SolsaVel.Network.DeviceBase.ModuleInfo srcModule = CopyCutSource.ModuleInfo.Clone();

            VirtualRack dstRackInfo = GetRackInfoByRackId(rackId);

            // With an empty target id, nothing is inserted, and the result carries an empty
            // ModuleId.
            if (moduleId != Guid.Empty)
            {
                SolsaVel.Network.DeviceBase.ModuleInfo dstModule = dstRackInfo.GetModuleInfoById(moduleId);
                // An unknown target module id falls back to the last module in the requested
                // direction.
                dstModule = dstModule ?? dstRackInfo.GetLastModule(direction);

                #region Check
                MyResult checkResult;                
                // A trial paste is judged by CheckPasteModule, while a real one is judged by
                // CheckInsertModule; each check is given the same arguments.
                if (forReal == false)
                {
                    checkResult = DeviceOperationRule.CheckPasteModule(this, new CheckInsertModuleEventArgs()
                    {
                        DstRackId = rackId,
                        SrcModule = srcModule,
                        DstModule = dstModule,
                        Direction = direction,
                    });
                    if (checkResult.Result == false)
                    {
                        return MyResult<ProjectFile.V0008.BuildingBlock>.Failure(checkResult.ErrorMessage);
                    }
                }
                else
                {
                    checkResult = DeviceOperationRule.CheckInsertModule(this, new CheckInsertModuleEventArgs()
                    {
                        DstRackId = rackId,
                        SrcModule = srcModule,
                        DstModule = dstModule,
                        Direction = direction,
                    });
                    if (checkResult.Result == false)
                    {
                        return MyResult<ProjectFile.V0008.BuildingBlock>.Failure(checkResult.ErrorMessage);
                    }                    
                }
                #endregion

                // forReal is passed on, so the rack receives the trial-or-real flag as well.
                var result = dstRackInfo.InsertModule(srcModule, dstModule, direction, forReal);
                if (result.Result == false)
                    return MyResult<ProjectFile.V0008.BuildingBlock>.Failure(result.ErrorMessage);
                else
                {
                    newModuleId = result.ReturnValue;
                }
            }
            return MyResult<ProjectFile.V0008.BuildingBlock>.OK(new ProjectFile.V0008.BuildingBlock()
            {
                NodeId = Id,
                RackId = rackId,
                ModuleId = newModuleId,
            });
        }

        /// <summary>
        /// 取得指定機架的群組主機的設備Base。
        /// </summary>
        /// <param name="rackId"></param>
        /// <returns></returns>
        public ModuleBase GetGroupMasterModuleBase(Guid rackId)
        {
            // Returns null when the rack id is empty or unknown, or when the rack has no group
            // master.
            var rackInfo = GetRackInfoByRackId(rackId);
            if (rackInfo == null) return null;

            var moduleInfo = rackInfo.GetGroupMasterModuleInfo();
            if (moduleInfo == null) return null;

            return moduleInfo.Modulebase;
        }

        /// <summary>
        /// 取得指定機架的群組主機的設備Base。
        /// </summary>
        public ModuleInfo GetRackMainModuleInfo(Guid rackId)
        {
            // An empty or unknown rack id gives null.
            var rackInfo = GetRackInfoByRackId(rackId);
            if (rackInfo == null) return null;

            var moduleInfos = rackInfo.GetModuleInfoList();
            // The main module wins. Only when there is none is the first group master used, and a
            // rack with neither gives null.
            var moduleInfo = moduleInfos.FirstOrDefault(x => x.IsMainModule);
            if (moduleInfo != null)
                return moduleInfo;

            moduleInfo = moduleInfos.FirstOrDefault(x => x.IsGroupMaster);
            if (moduleInfo != null)
                return moduleInfo;

            return null;
        }

        /// <summary>
        /// 取得指定機架的主設備Base。
        /// </summary>
        /// <param name="rackId"></param>
        /// <returns></returns>
        public ModuleBase GetRackMainModuleBase(Guid rackId)
        {
            // Returns null whenever GetRackMainModuleInfo finds no main module and no group
            // master.
            var moduleInfo = GetRackMainModuleInfo(rackId);

            if (moduleInfo == null) return null;

            return moduleInfo.Modulebase;
        }

        /// <summary>
        /// 取得指定機架的主設備Base。
        /// </summary>
        /// <param name="rackId"></param>
        /// <returns></returns>
        public ModuleBase GetNextGroupMaster(Guid rackId)
        {
            // Racks are taken in the order returned by GetAllRackId; with only one rack, that is
            // the given rack's own main module.
            var rackIds = GetAllRackId().ToList();
            if (rackIds.Count == 1) return GetRackMainModuleBase(rackId);
            int rackIndex = rackIds.IndexOf(rackId);
            // The next rack is used, or the previous one when the given rack is the last. With
            // racks [A, B, C], B gives C and C gives B; an id that is not in the list has index -1
            // and gives A.
            Guid newRackId = rackIds.Count > rackIndex + 1 ? rackIds[rackIndex + 1] : rackIds[rackIndex - 1];
            return GetRackMainModuleBase(newRackId);
        }

        /// <summary>
        /// 取得機架。
        /// </summary>
        public override IEnumerable<RackInfo> GetRackInfoList()
        {
            // Returns the live list, typed as RackInfo, not a copy.
            return RackInfoList;
        }

        /// <summary>
        /// 取得實體設備機架。
        /// </summary>
        /// <param name="rackId"></param>
        public virtual VirtualRack GetRackInfoByRackId(Guid rackId)
        {
            // Guid.Empty gives null without searching; any id that matches no rack also gives
            // null.
            if (rackId == Guid.Empty)
                return null;

            return RackInfoList.FirstOrDefault(x => x.Id == rackId);
        }
        #endregion
    }

    #endregion
}
