/*
 * Wraps a NodeInfoBase node model in one operator object that callers use to inspect and edit the
 * node's racks, modules and function cards, load and save project files, and manage system and
 * IO-Link tags. Most members pass the call on to NodeInfo, or to a module's hardware configuration
 * cast to IFunctionCardBehavior. All node state lives in NodeInfo, including the copy/cut source
 * that several methods share, and this class keeps no copy of it. The tag methods walk every
 * module and, for As04Sil modules, every device under its IO-Link master. Protected virtual
 * members let subclasses replace the copy, cut and delete steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using MoreLinq.Extensions;
using ModuleBase = SolsaVel.Network.DeviceBase.ModuleBase;
using FunctionCardSlot = SolsaVel.Network.DeviceBase.FunctionCardSlot;
using ModuleInfo = SolsaVel.Network.DeviceBase.ModuleInfo;
using IFunctionCardBehavior = SolsaVel.Network.DeviceBase.IFunctionCardBehavior;
using IIoLinkDeviceProcessData = SolsaVel.Network.DeviceBase.IIOLinkDeviceProcessData;
using As04Sil = SolsaVel.Network.DeviceBase.As04Sil;
using IFunctionCardBox = SolsaVel.Network.DeviceBase.IFunctionCardBox;
using ISource = SolsaVel.Common.Communication.ConnectorSource.ConnectorSource;
using DeviceType = SolsaVel.Define.Enum.DeviceType;
using TagType = SolsaVel.ProjectFile.V0008.TagType;

namespace SolsaVel.Network.Operator
{
    public class NodeOperator
    {
        #region protected

        /// <summary>
        /// Message box service supplied by either constructor and made available to subclasses.
        /// </summary>
        protected readonly IMessageBoxService MessageBoxService;

        #endregion

        #region Private

        /// <summary>
        /// The node model that every member reads and changes, so all operators and wrappers built
        /// over the same NodeInfoBase see the same state.
        /// </summary>
        private readonly NodeInfoBase NodeInfo;

        #endregion
        #region constructor

        /// <summary>
        /// The shell is converted with 'as', so a NodeInfoShell that is not a NodeInfoBase leaves
        /// NodeInfo null, and every later member that touches it throws NullReferenceException.
        /// </summary>
        public NodeOperator(NodeInfoShell nodeInfo,IMessageBoxService messageBoxService )
        {
            NodeInfo = nodeInfo as NodeInfoBase;
            MessageBoxService = messageBoxService;
        }

        /// <summary>
        /// For callers in this assembly that already hold a NodeInfoBase, so no conversion is
        /// needed.
        /// </summary>
        internal NodeOperator(NodeInfoBase nodeInfo, IMessageBoxService messageBoxService )
        {
            NodeInfo = nodeInfo;
            MessageBoxService = messageBoxService;
        }

        #endregion

        # region Public

        /// <summary>
        /// Each read builds a new wrapper over the same NodeInfo instead of caching one. Node and
        /// ProductStatistics below work the same way.
        /// </summary>
        public NodeOperatorDeviceRange DeviceRange => new NodeOperatorDeviceRange(NodeInfo);

        public NodeOperatorNode Node => new NodeOperatorNode(NodeInfo);

        /// <summary>
        /// Virtual so subclasses can return their own statistics object.
        /// </summary>
        public virtual NodeOperatorStatistics ProductStatistics => new NodeOperatorStatistics(NodeInfo);

        /// <summary>
        /// 取得連線設定
        /// </summary>
        /// <returns>回傳通用的連線設定，子專案可以再透過程式碼轉換成符合自己的連線設定類型</returns>
        public ConnectorSetting ConnectorSetting => NodeInfo.ConnectorSetting;

        /// <summary>
        /// Returns the same NodeInfo object typed as the shell, so it can be passed to the public
        /// constructor to build another operator over the same node.
        /// </summary>
        public NodeInfoShell NodeInfoShell => NodeInfo;

        /// <summary>
        /// 取得積木設定
        /// </summary>
        public BuildingBlock GetBuildingBlockByModuleBase(ModuleBase moduleBase)
        {
            return NodeInfo.GetBuildingBlockByModuleBase(moduleBase);
        }

        /// <summary>
        /// 設定通訊來源
        /// </summary>
        public void SetConnectorSource(ISource setting)
        {
            // Writes into NodeInfo.ConnectorSetting, the same member that the ConnectorSetting
            // property reads.
            NodeInfo.ConnectorSetting.DataSource = setting;
        }

        /// <summary>
        /// 主視窗切換線上 或線下模式供給物件判斷。
        /// </summary>
        public void SetOnlineMode(bool isOnlineMode)
        {
            // The mode is only recorded in NodeInfo, and IsOnlineMode reads it back from there.
            NodeInfo.SetOnlineMode(isOnlineMode);
        }

        /// <summary>
        /// Project鎖上與解鎖遮罩，用於ParameterPage
        /// </summary>
        public bool LockParameter()
        {
            // Returns NodeInfo's bool result unchanged. UnlockParameter below is its counterpart.
            return NodeInfo.LockParameter();
        }

        /// <summary>
        /// Project鎖上與解鎖遮罩，用於ParameterPage
        /// </summary>
        public bool UnlockParameter()
        {
            return NodeInfo.UnlockParameter();
        }

        /// <summary>
        /// 目前狀態為MainWindow開啟時的狀態；1）選新建專案（線下） 2）載入新專案（線下） 3）斷開等於(線下) 4）Tag Manager > connect （線上）
        /// </summary>
        public virtual bool IsOnlineMode()
        {
            // Virtual so subclasses can decide online state differently. The base reads the flag
            // that SetOnlineMode sets.
            return NodeInfo.IsOnlineMode;
        }

        /// <summary>
        /// 是否允許貼上，UI用的狀態
        /// </summary>
        public bool ClipboardEnabled()
        {
            // Reads the paste flag on the shared copy/cut source, the same object that
            // GetCopyCutSource returns.
            return NodeInfo.CopyCutSource.PasteButtonEnabled;
        }

        /// <summary>
        /// 判斷是否可以進行複製或剪下動作
        /// </summary>
        public bool CopyCutEnabled(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId, bool isFunctionCardBox, bool isEntityRack = false)
        {
            // This check runs before any module lookup. When isEntityRack is set and the rack is
            // not the main module rack, copy/cut is allowed whatever moduleId holds. The
            // non-short-circuit & means IsMainModuleRack is evaluated even when isEntityRack is
            // false.
            if (!NodeInfo.IsMainModuleRack(rackId) & isEntityRack)
            {
                return true;
            }
            ModuleInfo targetModuleInfo = NodeInfo.GetModuleInfo(rackId, moduleId);
            // When the lookup gives null there is nothing to copy, so the answer is false and no
            // exception is thrown.
            if (targetModuleInfo == null)
            {
                return false;
            }

            //If function card box click paste 時沒有選擇任何function card port位置會光條該位置為紅色 進入該分支是不可貼上
            //這些分支像是CPU的單元，會跟選擇的rackId, moduleId一致，代表無法貼上
            if (functionCardPhysicalPortId == null && isFunctionCardBox)
            {
                return false;
            }

            //模組種類 不GroupMater.compact 可
            if (targetModuleInfo.IsGroupMaster && isFunctionCardBox)
            {
                // A group master's function card box cannot be copied or cut as a whole.
                return false;
            }

            //當click 到Function Card 
            if (functionCardPhysicalPortId != null)
            {
                // When a port id is given, only the slot at that physical port decides the answer,
                // and the series checks further down are skipped.
                FunctionCardSlot targetFunctionCardSlot = (((IFunctionCardBehavior)targetModuleInfo.Modulebase.FieldBus
                        .HardwareConfiguration)
                    .FunctionCardBox.FunctionCardSlotList).FirstOrDefault(x => (x.PhysicalPortId == functionCardPhysicalPortId));

                //若按中CPU的Compact 不允許複製與剪下
                if (targetFunctionCardSlot.Type == FunctionCardSlotType.DVPISOC2_A && targetModuleInfo.IsMainModule)
                {
                    // A DVPISOC2_A card on the main module stays in place, but the same card type
                    // on any other module may be copied or cut.
                    return false;
                }

                if (targetFunctionCardSlot.Type == FunctionCardSlotType.None)
                {
                    // An empty slot (type None) has nothing to copy.
                    return false;
                }
                return true;
            }

            //因為需要考量機種的卡槽分布 要透過functionCardPhysicalPortId跟FunctionCardBoxType判斷
            DeviceType functionCardBoxType = DeviceType.None;
            // The product series picks the function card box type. AH (the series the parser gives
            // AH products), A1 and AHRng share the A1 box,
            // A2 uses the A2 box and AS uses the X2 box. Any other series throws
            // NotImplementedException, so adding a series means adding a case here and in
            // DeleteEnabled.
            switch (targetModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries)
            {
                case RoughProductSeries.AH:
                case RoughProductSeries.A1:
                case RoughProductSeries.AHRng:
                    functionCardBoxType = DeviceType.A1FunctionCardBox;
                    break;
                case RoughProductSeries.A2:
                    functionCardBoxType = DeviceType.A2FunctionCardBox;
                    break;
                case RoughProductSeries.AS:
                    functionCardBoxType = DeviceType.X2FunctionCardBox;
                    break;
                default:
                    throw new NotImplementedException();
            }

            // Only modules in the A1 box series reach this check. It excludes a module whose
            // function name is AS300_MD_Compact. Modules in the A2 and X2 box series skip it.
            if (functionCardBoxType == DeviceType.AhFunctionCardBox || functionCardBoxType == DeviceType.A1FunctionCardBox)
            {
                if (targetModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdFuncName ==
                    DetailModuleType.AS300_MD_Compact)
                {
                    return false;
                }
            }

            //若是click到Compact選單，永遠有解。
            if (targetModuleInfo.IsGroupMaster || targetModuleInfo.IsMainModule)
            {
                // Main modules and group masters are never copied or cut themselves. For example,
                // a plain A2-series module with no port and isFunctionCardBox false passes the
                // switch, skips the compact check and returns true.
                return false;
            }
            return true;
        }


        /// <summary>
        /// 刪除鍵上啟用禁用狀態
        /// </summary>
        public bool DeleteEnabled(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId, bool isFunctionCardBox)
        {
            // Unlike CopyCutEnabled there is no entity-rack shortcut, so the module must be found
            // or the answer is false.
            ModuleInfo targetModuleInfo = NodeInfo.GetModuleInfo(rackId, moduleId);
            if (targetModuleInfo == null)
            {
                return false;
            }

            //滑箱情境
            if (isFunctionCardBox)
            {
                // Deleting the whole box is enabled as soon as one slot holds a card, and a box
                // whose slots are all None gives false. This branch runs before the port check, so
                // a port id passed together with isFunctionCardBox is ignored.
                if ((((IFunctionCardBehavior)targetModuleInfo.Modulebase.FieldBus.HardwareConfiguration)
                    .FunctionCardBox.FunctionCardSlotList).Any(x => x.Type != FunctionCardSlotType.None))
                {
                    return true;
                }

                return false;
            }

            //單一指定卡情境
            if (functionCardPhysicalPortId != null)
            {
                // For a single card, delete is enabled only if the slot at that port holds a card.
                FunctionCardSlot targetFunctionCardSlot = (((IFunctionCardBehavior)targetModuleInfo.Modulebase.FieldBus.HardwareConfiguration)
                        .FunctionCardBox.FunctionCardSlotList).FirstOrDefault(x => (x.PhysicalPortId == functionCardPhysicalPortId));
                if (targetFunctionCardSlot.Type != FunctionCardSlotType.None)
                {
                    return true;
                }

                return false;
            }

            //因為需要考量機種的卡槽分布 要透過functionCardPhysicalPortId跟FunctionCardBoxType判斷
            DeviceType functionCardBoxType = DeviceType.None;
            // Same series-to-box mapping as CopyCutEnabled, including the NotImplementedException
            // for any series the switch does not list.
            switch (targetModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries)
            {
                case RoughProductSeries.AH:
                case RoughProductSeries.A1:
                case RoughProductSeries.AHRng:
                    functionCardBoxType = DeviceType.A1FunctionCardBox;
                    break;
                case RoughProductSeries.A2:
                    functionCardBoxType = DeviceType.A2FunctionCardBox;
                    break;
                case RoughProductSeries.AS:
                    functionCardBoxType = DeviceType.X2FunctionCardBox;
                    break;
                default:
                    throw new NotImplementedException();
            }


            if (functionCardBoxType == DeviceType.AhFunctionCardBox || functionCardBoxType == DeviceType.A1FunctionCardBox)
            {
                if (targetModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdFuncName ==
                    DetailModuleType.AS300_MD_Compact)
                {
                    return false;
                }
            }

            //若按中CPU的cmpact 光條為灰色
            if (targetModuleInfo.IsMainModule)
            {
                // Only the main module is refused here. Unlike CopyCutEnabled, a group master can
                // be deleted.
                return false;
            }
            return true;
        }
        
        public List<Guid> GetAllModuleId(Guid rackId)
        {
            return NodeInfo.GetAllModuleIdByRackId(rackId);
        }

        public List<Network.DeviceBase.ModuleBase> GetAllModuleBaseList()
        {
            // Projects each ModuleInfo to its module base in NodeInfo's order. The tag methods
            // below iterate this list, so they cover every module in every rack.
            return NodeInfo.GetAllModuleInfoList().Select(x => x.Modulebase).ToList();
        }

        /// <summary>
        /// 取得Rack裡面所有的ModuleBase
        /// </summary>
        public List<Network.DeviceBase.ModuleBase> GetAllModuleBasesInRack(Guid rackId)
        {
            // The rack must exist, because the result of GetRackInfoByRackId is dereferenced
            // without a null check. The list is returned exactly as GetModuleBaseList yields it.
            return NodeInfo.GetRackInfoByRackId(rackId).GetModuleBaseList();
        }

        public List<Guid> GetAllModuleId()
        {
            return NodeInfo.GetAllModuleId();
        }
        
        public ModuleBase GetMainModuleBase()
        {
            return NodeInfo.GetMainModuleBase();
        }

        public Network.DeviceBase.ModuleBase GetModuleBase(Guid rackId, Guid moduleId)
        {
            return NodeInfo.GetModuleBase(rackId, moduleId);
        }

        public bool GetModuleLocation(ModuleBase moduleBase, out int bid, out int sid)
        {
            return NodeInfo.GetModuleLocation(moduleBase, out bid, out sid);
        }

        public ModuleBase GetModuleByLocation(int bid, int sid)
        {
            return NodeInfo.GetModuleByLocation(bid, sid);
        }

        public ModuleBase GetModuleBySyncId(int syncId)
        {
            return NodeInfo.GetModuleBySyncId(syncId);
        }

        public List<ModuleBase> GetModuleBaseListByRack(Guid rackId)
        {
            // ToList gives the caller a separate list object, whereas GetAllModuleBasesInRack
            // returns whatever list GetModuleBaseList yields.
            return NodeInfo.GetRackInfoByRackId(rackId).GetModuleBaseList().ToList();
        }

        public ModuleType GetModuleType(Guid rackId, Guid moduleId)
        {
            // The rack and the module must both exist, because neither lookup is null-checked
            // here.
            return NodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).ModuleType;
        }

        public Guid GetRackIdByRackIndex(int rackIndex)
        {
            // An index out of range maps to Guid.Empty instead of throwing. For example, with
            // three racks, index 3 or -1 gives Guid.Empty, while index 2 gives the last id in
            // GetAllRackId order.
            if (rackIndex >= NodeInfo.GetAllRackId().Count() || rackIndex < 0)
            {
                return default(Guid);
            }

            return NodeInfo.GetAllRackId().ElementAt(rackIndex);
        }

        public Guid GetRackIdByBid(int bid)
        {
            // Bids are one-based and rack indexes are zero-based. Bid 1 looks up index 0, and bid
            // 0 becomes -1, which returns Guid.Empty.
            int rackIndex = bid - 1;
            return GetRackIdByRackIndex(rackIndex);
        }

        public MyResult<int> GetBidByRackId(Guid rackId)
        {
            return NodeInfo.GetBidByRackId(rackId);
        }

        public bool UpdateRackPosition(Guid rackId, float x, float y)
        {
            RackInfo rackInfo = NodeInfo.GetRackInfoByRackId(rackId);
            if (rackInfo == null)
            {
                return false;
            }

            // The int casts truncate the float coordinates toward zero, so (12.9, -3.7) is stored
            // as (12, -3).
            rackInfo.Position = new System.Drawing.Point((int)x, (int)y);
            return true;
        }

        public IEnumerable<Guid> GetAllRackId()
        {
            //由於在GetRackIndexByRackId有做比較及IndesOf，使用IEumerable有可能會得到不同實體的Guid，逐考量統一使用List
            return NodeInfo.GetAllRackId().ToList();
        }

        public virtual IRackInfo GetRackInfo(Guid rackId)
        {
            // Gives null for an unknown rack; otherwise the concrete RackInfo is returned through
            // the IRackInfo interface. The method is virtual so subclasses can supply their own
            // rack view.
            RackInfo rackInfo = NodeInfo.GetRackInfoByRackId(rackId);
            if (rackInfo == null)
            {
                return null;
            }

            return rackInfo;
        }

        public bool IsMainModuleRack(Guid rackId)
        {
            return NodeInfo.IsMainModuleRack(rackId);
        }

        public int GetRackIndexByRackId(Guid rackId)
        {
            // Returns -1 for an unknown rack. Otherwise the result is the rack's position in
            // GetAllRackId order, the same order GetRackIdByRackIndex uses, so passing this index
            // to that method gives back the same id.
            if (NodeInfo.GetRackInfoByRackId(rackId) == null)
            {
                return -1;
            }
            return NodeInfo.GetAllRackId().ToList().IndexOf(rackId);
        }



        public bool CanRemoveFunctionCardSlot(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId)
        {
            // The function-card members from here down share one precondition: the rack and module
            // must exist, and the module's hardware configuration must implement
            // IFunctionCardBehavior. Otherwise the unchecked lookup or the explicit cast throws.
            return ((IFunctionCardBehavior)NodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase.FieldBus.HardwareConfiguration)
                
                .CanRemoveFunctionCardSlot(functionCardPhysicalPortId);
        }

        public bool CanRemoveFunctionCardBox(Guid rackId, Guid moduleId)
        {
            return ((IFunctionCardBehavior)NodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase.FieldBus.HardwareConfiguration)
                
                .CanRemoveFunctionCardBox();
        }

        public int? GetFunctionCardPortId(Guid rackId, Guid moduleId, FunctionCardBoxSlot slot)
        {
            return ((IFunctionCardBehavior)NodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase.FieldBus.HardwareConfiguration)
                .FunctionCardBox.GetFunctionCardPortId(slot);
        }

        public int? GetFunctionCardSlotCount(Guid rackId, Guid moduleId)
        {
            // Counts the slots in the current box, so the nullable return value is never null from
            // this expression.
            return ((IFunctionCardBehavior)NodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase.FieldBus.HardwareConfiguration)
                .FunctionCardBox.FunctionCardSlotList.Count();
        }

        public IEnumerable<FunctionCardBoxType> GetSupportFunctionCardBoxTypes(Guid rackId, Guid moduleId)
        {
            return ((IFunctionCardBehavior)NodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase.FieldBus.HardwareConfiguration)
                .GetSupportFunctionCardBoxType();
        }

        public IEnumerable<FunctionCardSlotType> GetFunctionCardSlotSupportList(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId)
        {
            return ((IFunctionCardBehavior)NodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase.FieldBus.HardwareConfiguration)
                .GetFunctionCardSlotSupportList(functionCardPhysicalPortId);
        }

        public bool SupportFunctionCardSlot(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId, FunctionCardSlotType functionCardSlotType)
        {
            return ((IFunctionCardBehavior)NodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase.FieldBus.HardwareConfiguration)
                .SupportFunctionCardSlot(functionCardPhysicalPortId, functionCardSlotType);
        }

        public bool AddFunctionCardSlot(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId, FunctionCardSlotType slotType)
        {
            ModuleInfo moduleInfo = NodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId);
            // The slot is added first, and the module state is read afterwards, so the state
            // reflects the configuration that includes the new card.
            bool isResult = ((IFunctionCardBehavior)moduleInfo.Modulebase.FieldBus.HardwareConfiguration).AddFunctionCardSlot(functionCardPhysicalPortId, slotType);
            // When the module ends up in the ImcompatibleM state, every slot in the box gets IsCut
            // set, not only the new one. DeleteFunctionCardSlot repeats this marking after a
            // removal.
            if (isResult && moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.ImcompatibleM)
            {
                //功能卡型態不相容，則所有功能卡項目之字型將自動變更成斜字顯示
                (((IFunctionCardBehavior)moduleInfo.Modulebase.FieldBus.HardwareConfiguration).FunctionCardBox.FunctionCardSlotList)
                    .ForEach(x => x.IsCut = true);
            }
            return isResult;
        }

        public bool SetFunctionCard(Guid rackId, Guid moduleId, FunctionCardBoxSlot slot, int cardNo)
        {
            return ((IFunctionCardBehavior)NodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase.FieldBus.HardwareConfiguration).SetFunctionCard(slot, cardNo);
        }

        public void SetFunctionCardDetectionMode(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId, CardDetectMode cardDetectMode)
        {
            ((IFunctionCardBehavior)NodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase.FieldBus.HardwareConfiguration)
                .SetFunctionCardDetectionMode(functionCardPhysicalPortId, cardDetectMode);
        }

        public IFunctionCardBox GetFunctionCardBox(Guid rackId, Guid moduleId)
        {
            return ((IFunctionCardBehavior)NodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase.FieldBus.HardwareConfiguration)
                .FunctionCardBox;
        }

        public void ChangeFunctionCardBoxType(Guid rackId, Guid moduleId, FunctionCardBoxType functionCardBoxType)
        {
            ((IFunctionCardBehavior)NodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase.FieldBus.HardwareConfiguration)
                .ChangeBoxType(functionCardBoxType);
        }


        public MyResult LoadLegacyHwProject(string filePath, IspSoftIniInfo ispIniInfo)
        {
            // The file loads and saves from here down are delegated to NodeInfo, and each returns
            // NodeInfo's MyResult unchanged.
            return NodeInfo.LoadLegacyHwProject(filePath, ispIniInfo);
        }
        public MyResult LoadLegacyRtu(string filePath)
        {
            return NodeInfo.LoadLegacyRtu(filePath);
        }

        public MyResult<bool> SaveDlhwFile(string path)
        {
            return NodeInfo.SaveDlhwFile(path);
        }
        public MyResult<bool> SaveHwFile(string path)
        {
            return NodeInfo.SaveHwFile(path);
        }
        public MyResult<bool> SaveExFile(string path)
        {
            return NodeInfo.SaveExFile(path);
        }

        public MyResult<bool> SaveIniFile(string path)
        {
            return NodeInfo.SaveIniFile(path);
        }

        /// <summary>
        /// 儲存b04.para，用於CLI
        /// </summary>
        public MyResult<bool> SaveParaFile(string path)
        {
            return NodeInfo.SaveParaFile(path);
        }


        public List<string> LoadNodeProjectAndReturnMessage(ProjectNode nodeProject, string originalProjectStructVersion, Func<IDdfParameterValue,bool> confirmLoadModuleParam)
        {
            // confirmLoadModuleParam is passed on unchanged for NodeInfo to call. The returned
            // list holds whatever messages NodeInfo collects during the load.
            return NodeInfo.LoadNodeProjectAndReturnMessage(nodeProject, originalProjectStructVersion, confirmLoadModuleParam);
        }

        public string GetRackName(Guid rackId)
        {
            return NodeInfo.GetRackName(rackId);
        }

        public string GetNodeName(Guid rackId)
        {
            return NodeInfo.GetNodeName(rackId);
        }

        /// <summary>
        /// 將ProjectNode取出
        /// </summary>
        public ProjectNode GetProjectNode()
        {
            return NodeInfo.GetProjectNode();
        }


        public void ClearAllModule(bool isClearCpuParameter)
        {
            NodeInfo.ClearAllModule(isClearCpuParameter);
        }

        public MyResult CheckTagNameLegal(Guid tagGuid, string newName)
        {
            return NodeInfo.CheckTagNamelegal(tagGuid, newName);
        }

        public MyResult CheckTagCommentLegal(string newComment)
        {
            return NodeInfo.CheckTagCommentLegal(newComment);
        }

        public void ClearAllTag(ProjectFile.V0008.TagType tagType)
        {
            switch (tagType)
            {
                case ProjectFile.V0008.TagType.SystemTag:
                    // System tags are cleared on the hardware configuration of every module.
                    foreach (var moduleBase in GetAllModuleBaseList())
                    {
                        moduleBase.FieldBus.HardwareConfiguration.TagBehavior.ClearAllTag();
                    }
                    break;
                case ProjectFile.V0008.TagType.IoLinkTag:
                    foreach (var moduleBase in GetAllModuleBaseList())
                    {
                        // IO-Link tags live only on devices under an As04Sil module's IO-Link
                        // master, so other modules are skipped. Only devices that are
                        // IIoLinkDeviceProcessData are cast to ITagBehavior and cleared.
                        if (moduleBase.FieldBus.HardwareConfiguration is Network.DeviceBase.As04Sil)
                        {
                            foreach (var ioLinkDeviceBase in
                                ((As04Sil)moduleBase.FieldBus.HardwareConfiguration).IoLinkMaster.DeviceList)
                            {
                                if (ioLinkDeviceBase is IIoLinkDeviceProcessData)
                                {
                                    ((Define.Project.ITagBehavior)ioLinkDeviceBase).ClearAllTag();
                                }
                            }
                        }
                    }
                    break;
                default:
                    // Any other tag type throws NotImplementedException, so a new TagType needs a
                    // case here and in SetDefaultTagName.
                    throw new NotImplementedException();
            }
        }

        public virtual bool SetDefaultTagName(TagType tagType, bool skipAlreadyExist)
        {
            switch (tagType)
            {
                case TagType.SystemTag:
                    //格式：CPU名稱 + underline + 專案名稱 + underline + bid + underline + sid
                    foreach (var moduleBase in GetAllModuleBaseList())
                    {
                        GetModuleLocation(moduleBase, out var bid, out var sid);
                        // For example, a module whose DetailModuleType is AS300_MD_Compact, at bid
                        // 1 and sid 0 in a node named Line1, gets the prefix
                        // AS300_MD_Compact_Line1_1_0. skipAlreadyExist and the node's
                        // AutoCorrectTagName setting are passed on to the tag behaviour.
                        var prefix = $"{moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType}_{this.NodeInfo.Name}_{bid}_{sid}";
                        moduleBase.FieldBus.HardwareConfiguration.TagBehavior.SetDefaultName(prefix, skipAlreadyExist, this.NodeInfo.AutoCorrectTagName);
                    }
                    break;
                case TagType.IoLinkTag:
                    //格式：CPU名稱 + underline + 專案名稱 + underline + bid + underline + sid +underline + IOLink Master port索引
                    foreach (var moduleBase in GetAllModuleBaseList())
                    {
                        var hardWareConfiguration = moduleBase.FieldBus.HardwareConfiguration;
                        GetModuleLocation(moduleBase, out var bid, out var sid);
                        if (hardWareConfiguration is As04Sil)
                        {
                            foreach (var ioLinkDeviceBase in
                                ((As04Sil)hardWareConfiguration).IoLinkMaster.DeviceList)
                            {
                                if (ioLinkDeviceBase is IIoLinkDeviceProcessData)
                                {
                                    // Same prefix with the device's port id appended, so a device
                                    // on port 3 of a module at bid 2, sid 1 gets a prefix ending
                                    // in _2_1_3.
                                    var prefix = $"{hardWareConfiguration.ProductInfo.DetailModuleType}_{this.NodeInfo.Name}_{bid}_{sid}_{ioLinkDeviceBase.PortId}";
                                    ((Define.Project.ITagBehavior)ioLinkDeviceBase).SetDefaultName(prefix, skipAlreadyExist, this.NodeInfo.AutoCorrectTagName);
                                }
                            }
                        }
                    }
                    break;
                default:
                    throw new NotImplementedException();
            }
            // Always true once the switch completes. An unsupported type throws instead of
            // returning false.
            return true;
        }

        public void LoadTagInfo(List<TagInfo> tagInfoList)
        {
            foreach (var moduleBase in GetAllModuleBaseList())
            {
                // Each module takes only the system tags whose TargetGuid is its own Id. A module
                // with no matching entries is not touched, so any tags it already holds stay as
                // they are.
                var tags =  tagInfoList.Where(x => x.TargetGuid.Equals(moduleBase.Id) && x.TagType == ProjectFile.V0008.TagType.SystemTag).ToList();
                if (tags.Any())
                {
                    moduleBase.FieldBus.HardwareConfiguration.TagBehavior.LoadTagFromFile(tags);
                }
                if (moduleBase.FieldBus.HardwareConfiguration is As04Sil)
                {
                    foreach (var ioLinkDeviceBase in
                        ((As04Sil) moduleBase.FieldBus.HardwareConfiguration).IoLinkMaster.DeviceList)
                    {
                        if (ioLinkDeviceBase is IIoLinkDeviceProcessData)
                        {

                            // IO-Link tags are matched on the device's Guid, not the module's Id.
                            // This is the same id that SaveTag passes for each device.
                            var ioLinkTags = tagInfoList.Where(x => x.TargetGuid.Equals(ioLinkDeviceBase.Guid) && x.TagType == ProjectFile.V0008.TagType.IoLinkTag).ToList();

                            if (ioLinkTags.Any())
                            {
                                ((Define.Project.ITagBehavior)ioLinkDeviceBase).LoadTagFromFile(ioLinkTags);
                            }
                        }
                    }
                }
            }
        }

        public void SaveTag(Ini ini, ReferenceInt tagCount, ReferenceInt noTagNameCount, ProtocolType protocolType)
        {
            //取得Rack拓樸順序，表格讀取下來區域為
            //[[CPU Group, Module:1]]
            //DI-00=$CPU-DI-001
            //[[Group_1, Module:01]]
            //[[Group_2, Module:01]]
            //TAG名稱
            foreach (Guid rackId in GetAllRackId())
            {
                // Racks are visited in GetAllRackId order and modules in rack order, which fixes
                // the order of the sections written to the ini.
                foreach (var moduleBase in GetAllModuleBasesInRack(rackId))
                {
                    GetModuleLocation(moduleBase, out var bid, out var sid);
                    var rackIndex = GetRackIndexByRackId(rackId);
                    string roleString = string.Empty;
                    // Bid 1 is treated as the CPU rack, and its label depends on the protocol. Any
                    // other protocol type throws, but only when a bid-1 module is reached.
                    if (bid == 1)
                    {
                        if (protocolType == ProtocolType.CoreSeries)
                        {
                            // sid is shown one-based, so sid 0 is written as Module: 1.
                            roleString = $"CPU Group, Module: {sid + 1}";
                        }
                        else if (protocolType == ProtocolType.ManagementInformationSeries)
                        {
                            // The label uses the main module's EtherNet/IP user-defined name,
                            // which is read again for every module on bid 1.
                            roleString = $@"{ProtocolType.ManagementInformationSeries.GetDisplayName()} Device: {this.GetMainModuleBase().FieldBus.EtherNetIp.UserDefineName} Module: {sid + 1}";
                        }
                        else
                        {
                            throw new NotImplementedException();
                        }
                    }
                    else
                    {
                        // Other racks are labelled by their zero-based rack index, so the rack at
                        // list index 2 with sid 0 gives Group_2, Module: 1.
                        roleString = $"Group_{rackIndex}, Module: {sid + 1}";
                    }

                    var hardWareConfiguration = moduleBase.FieldBus.HardwareConfiguration;

                    hardWareConfiguration.TagBehavior.SetTagInfo();         //Export前需要更新資料 
                    // Wraps the label, giving for example Device: <product name> (CPU Group,
                    // Module: 1). The module Id passed with the tags is the same key that
                    // LoadTagInfo matches on.
                    roleString = $"Device: {hardWareConfiguration.ProductInfo.Name}" + " " + $"({roleString})";
                    // tagCount and noTagNameCount are shared ReferenceInt objects passed to every
                    // SaveTagToFile call, so their values accumulate across the whole node.
                    hardWareConfiguration.TagBehavior.SaveTagToFile(ini, roleString, tagCount, noTagNameCount, moduleBase.Id);

                    if (hardWareConfiguration is As04Sil)
                    {
                        foreach (var ioLinkDeviceBase in
                            ((As04Sil)hardWareConfiguration).IoLinkMaster.DeviceList)
                        {
                            // Here every device that implements ITagBehavior is saved, while
                            // ClearAllTag, SetDefaultTagName, LoadTagInfo and IsAllTagEmpty select
                            // devices by IIoLinkDeviceProcessData.
                            var ioLinkDataBaseTagBehavior = ioLinkDeviceBase as Define.Project.ITagBehavior;
                            if (ioLinkDataBaseTagBehavior != null)
                            {
                                // roleString already carries the Device: prefix from the module
                                // line, so the device label nests it and adds the IO-Link display
                                // name and port inside the outer parentheses.
                                var roleString2 = $"Device: {hardWareConfiguration.ProductInfo.Name} ({roleString} {TagType.IoLinkTag.GetDisplayName()} Port: {ioLinkDeviceBase.PortId})";
                                ioLinkDataBaseTagBehavior.SetTagInfo();         //Export前需要更新資料 
                                ioLinkDataBaseTagBehavior.SaveTagToFile(ini, roleString2, tagCount, noTagNameCount, ioLinkDeviceBase.Guid);
                            }
                        }
                    }
                }
            }
        }

        public bool IsAllTagEmpty()
        {
            foreach (var moduleBase in GetAllModuleBaseList())
            {
                // A tag counts as filled when its name or its comment has any non-whitespace text.
                // The first filled tag ends the scan with false.
                if (moduleBase.FieldBus.HardwareConfiguration.TagBehavior.GetAllTagList().Any(x =>
                    !(string.IsNullOrWhiteSpace(x.TagName) && string.IsNullOrWhiteSpace(x.TagComment))))
                {
                    return false;
                }

                if (moduleBase.FieldBus.HardwareConfiguration is As04Sil)
                {
                    foreach (var ioLinkDeviceBase in
                        ((As04Sil)moduleBase.FieldBus.HardwareConfiguration).IoLinkMaster.DeviceList)
                    {
                        if (ioLinkDeviceBase is IIoLinkDeviceProcessData)
                        {
                            var ioLinkDataBaseTagBehavior = (Define.Project.ITagBehavior)ioLinkDeviceBase;
                            // IO-Link devices are tested with the same filled-tag rule as modules.
                            if (ioLinkDataBaseTagBehavior.GetAllTagList().Any(x =>
                                !(string.IsNullOrWhiteSpace(x.TagName) && string.IsNullOrWhiteSpace(x.TagComment))))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            // Reached only when no module and no IO-Link device holds a filled tag, which includes
            // a node with no modules at all.
            return true;
        }


        public bool ExistedForceDevice()
        {
            return NodeInfo.ExistedForceDevice();
        }

        public IReadOnlyList<IDevice> GetUniqueListWhenModuleIsInUsed()
        {
            List<IDevice> deviceList = new List<IDevice>();

             // ForEach on the rack id sequence comes from the MoreLinq extensions. Racks whose
             // info is not a RackInfo are skipped.
             GetAllRackId().ForEach(rackId =>
            {
                var rackInfo = GetRackInfo(rackId) as RackInfo;
                if (rackInfo != null)
                {
                    deviceList.AddRange(rackInfo.GetUniqueListWhenModuleIsInUsed());
                }
            });
            // The per-rack lists are appended in rack order with no de-duplication across racks,
            // and the List is returned through the read-only interface.
            return deviceList;
        }

        #endregion
        #region Protected

        protected virtual MyResult CopyCutModule(bool isCut, Guid rackId, Guid moduleId, int? slotIndex = null)
        {
            // Virtual hook: the base copies or cuts through NodeInfo and passes slotIndex on as
            // given.
            bool result = NodeInfo.CopyModule(isCut, rackId, moduleId, slotIndex);
            // Wraps the bool in a MyResult with no error message.
            return new MyResult() { Result = result };
        }

        protected virtual MyResult DeleteModule(Guid rackId, Guid moduleId)
        {
            // The rack must exist, because this lookup is not null-checked. A failed removal is
            // reported through MyResult with Message.RemoveModuleFail.
            if (!NodeInfo.GetRackInfoByRackId(rackId).RemoveModuleByModuleId(moduleId))
            {
                return new MyResult() { Result = false, ErrorMessage = Message.RemoveModuleFail };
            }

            // On success, a MyResult with no fields set is returned.
            return new MyResult();
        }

        //刪除功能卡
        protected virtual MyResult DeleteFunctionCardSlot(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId)
        {
            ModuleInfo moduleInfo = NodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId);
            // The card is removed first, and the copy/cut and state bookkeeping below runs only if
            // the removal succeeded.
            bool result = ((IFunctionCardBehavior)moduleInfo.Modulebase.FieldBus.HardwareConfiguration).RemoveFunctionCardSlot(functionCardPhysicalPortId);

            if (result)
            {
                CopyCutSource source = GetCopyCutSource();
                // If the shared copy/cut source points at exactly this rack, module and port, it
                // is cleared so that it no longer refers to a removed card. A source on another
                // port of the same module is kept.
                if (source.Element.ModuleId == moduleId && source.Element.RackId == rackId)
                {
                    if (source.Element.FunctionCardPhysicalPortId == functionCardPhysicalPortId)
                    {
                        source.Clear();
                    }
                }

                // Reapplies the IsCut marking across the whole box when the module is in the
                // ImcompatibleM state after the removal, as AddFunctionCardSlot does after an add.
                if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.ImcompatibleM)
                {
                    (((IFunctionCardBehavior)moduleInfo.Modulebase.FieldBus.HardwareConfiguration).FunctionCardBox.FunctionCardSlotList)
                        .ForEach(x => x.IsCut = true);
                }
            }

            return new MyResult() { Result = result };
        }

        protected CopyCutSource GetCopyCutSource()
        {
            // Returns the same object whose PasteButtonEnabled flag ClipboardEnabled reads.
            return NodeInfo.CopyCutSource;
        }


        #endregion
    }
}
