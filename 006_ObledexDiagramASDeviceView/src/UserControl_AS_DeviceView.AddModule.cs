/*
 * Adds, replaces and bulk-adds modules, function-card boxes and function-card slots in the rack
 * diagram, then selects the changed item where it can. Most add paths first call
 * ShowAvailableSlots to get the diagram items where the device can go, pick one with a
 * position-based ordering, and pass the actual change to _nodeOperatorAS. Function-card devices
 * are split by name: names that map to a two-slot card fill a whole box, other card names fill one
 * slot at a physical port. Failures come back as MyResult values; most are written with Log.Write
 * and end the operation without undoing earlier steps.
 */
#region Namespace

using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using DevExpress.XtraEditors;
using Obledex.Diagram.AS.DeviceView.Forms;
using Obledex.Diagram.Base.DeviceView;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Network;
using SolsaVel.Network.DeviceBase;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TEConcept.IOLink;
using Obledex.Diagram.Shared;
using SolsaVel.Network.Operator;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using DevExpress.Skins;
using SolsaVel.Language;
using MoreLinq;
using DevDiagram = DevExpress.Diagram.Core;
using EnumLevel = SolsaVel.Define.Enum.Level;
using XtraControl = DevExpress.XtraEditors;
using System.Collections.Concurrent;
using DefBaseEn = SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;

#endregion Namespace

namespace Obledex.Diagram.AS.DeviceView
{
    public sealed partial class UserControl_AS_DeviceView : DeviceViewBase, ISkinChangeable
    {
        #region Private Method

        /// <summary>
        /// 替換模組
        /// </summary>
        /// <param name="block">基本設定功能需要帶入的資訊。</param>
        /// <param name="deviceId"></param>
        /// <param name="deviceName"></param>
        /// <param name="isFunctionCard">是否為擴充卡專用的CURD模式</param>
        private void ReplaceModule(BuildingBlock block, int deviceId, string deviceName, bool isReplaceAll, bool isFunctionCard = false)
        {
            // The finally pairs with the BeginUpdate below, so the diagram update is ended even
            // when a failed replacement or a cancelled dialog returns early.
            try
            {
                // A null block or a blank device name returns before anything in the diagram or
                // the node changes.
                if (block == null)
                {
                    return;
                }
                if (string.IsNullOrWhiteSpace(deviceName))
                {
                    return;
                }
                diagramControl.BeginUpdate();
                // Regular modules are replaced whole through ReplaceModule on the node operator;
                // the else branch handles function cards, which change only a box or slot of an
                // existing module.
                if (isFunctionCard == false)
                {
                    // Replace-all uses the module at block's rack and module id as the reference,
                    // then walks every rack and replaces each module whose Basic.Device
                    // description equals that reference's, group masters excepted.
                    if (isReplaceAll)
                    {
                        ModuleBase currentReplaceModule = _nodeOperatorAS.GetModuleBase(block.RackId, block.ModuleId);

                        var rackIdCollection = _nodeOperatorAS.GetAllRackId();
                        foreach (var eachRackId in rackIdCollection)
                        {
                            foreach (var eachModule in _nodeOperatorAS.GetAllModuleBasesInRack(eachRackId))
                            {
                                if (eachModule.IsGroupMaster == true)
                                {
                                    continue;
                                }
                                // Modules are matched by Equals on the description-file Device
                                // value, not by module id, so the reference module itself is also
                                // replaced by this loop.
                                if (eachModule.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.Equals(currentReplaceModule.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device) == false)
                                {
                                    continue;
                                }
                                var newBlock = new BuildingBlock() { RackId = eachRackId, ModuleId = eachModule.Id };
                                MyResult<Guid> replaceModuleResult = _nodeOperatorAS.ReplaceModule(newBlock, deviceId, true);
                                if (replaceModuleResult.Result == false)
                                {
                                    Log.Write(DefBaseEn.Level.Error, replaceModuleResult.ErrorMessage);
                                    // The first failed replacement is logged and ends the loop;
                                    // this method does not undo modules already replaced in
                                    // earlier iterations.
                                    return;
                                }
                                if (eachModule.Id == block.ModuleId)
                                {
                                    var _ = replaceModuleResult.ReturnValue;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without replace-all, only the module addressed by block is replaced.
                        MyResult<Guid> replaceModuleResult = _nodeOperatorAS.ReplaceModule(block, deviceId, true);
                        if (replaceModuleResult.Result == false)
                        {
                            Log.Write(DefBaseEn.Level.Error, replaceModuleResult.ErrorMessage);
                            return;
                        }
                        var _ = replaceModuleResult.ReturnValue;
                    }
                }
                else
                {
                    // Both the slot type and the box type are derived from the same device name;
                    // IsTwoSlotFunctionCard on the box type decides which of the two is used.
                    var functionCardSlotType = GetFunctionCardSlotType(deviceName);
                    var functionCardBoxType = FunctionCardMap.GetBoxTypeFromDeviceName(deviceName);
                    if (FunctionCardMap.IsTwoSlotFunctionCard(functionCardBoxType))
                    {
                        // A two-slot card replaces the module's whole function-card box, and the
                        // box inside the matching virtual rack container is then selected.
                        _nodeOperatorAS.ReplaceFunctionCardBox(block.RackId, block.ModuleId, functionCardBoxType);
                        var targetRack = diagramControl.Items.OfType<DiagramContainer_VirtualRack>().FirstOrDefault(x => x.RackId == block.RackId);
                        var targetModule = targetRack.GetModule(block.ModuleId);
                        diagramControl.SelectItem(targetModule.FunctionCardBox);
                    }
                    else
                    {
                        // The splash screen is closed while the CAN-port dialog may be shown and
                        // reopened before the slot is written; on cancel it stays closed.
                        MySplashScreenManager.CloseForm();
                        var targetModule = _nodeOperatorAS.GetModuleBase(block.RackId, block.ModuleId);
                        // The CPU CAN port dialog appears only for a CanBusAndSynchronous slot on
                        // the main module; every other slot type or module goes straight to the
                        // slot replacement.
                        if ((functionCardSlotType == DefBaseEn.FunctionCardSlotType.CanBusAndSynchronous) && targetModule.IsMainModule == true)
                        {
                            using (Form_SetAsCpuCanPort form = new Forms.Form_SetAsCpuCanPort(_nodeInfoShell, block.NodeId, targetModule, block.FunctionCardPhysicalPortId))
                            {
                                if (form.ShowDialog() == DialogResult.Cancel)
                                {
                                    return; // 設定為CPU內建CAN之寫回值為取消則不做以下動作
                                }
                            }
                        }
                        MySplashScreenManager.ShowForm("", "");
                        // Writes the slot type at the block's physical port id of the module.
                        _nodeOperatorAS.ReplaceFunctionCardSlot(block.RackId, block.ModuleId, block.FunctionCardPhysicalPortId, functionCardSlotType, true);

                        var targetRack = diagramControl.Items.OfType<DiagramContainer_VirtualRack>().FirstOrDefault(x => x.RackId == block.RackId);
                        // The slot to select is found by matching its physical port id with the
                        // one in block.
                        var targetSlot = targetRack.GetModule(block.ModuleId).FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.FunctionCardPhysicalPortId == block.FunctionCardPhysicalPortId);
                        diagramControl.SelectItem(targetSlot);
                    }
                }
            }
            finally
            {
                diagramControl.EndUpdate();
            }
        }

        /// <summary>
        /// 判斷是否允許重複新增
        /// </summary>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        private bool AllowMultipleAdd(string deviceName)
        {
            // A null or empty name is never allowed for multiple add; a whitespace-only name
            // passes this check and goes on to the keyword and "-PS" tests.
            if (string.IsNullOrEmpty(deviceName))
            {
                return false;
            }
            // 不能為擴充卡插槽
            if (EnumExtension.IsEnumPrimaryKeyword<DefBaseEn.FunctionCardSlotType>(deviceName) == true)
            {
                return false;
            }
            // 不能為電源供應器
            if (deviceName.Contains("-PS"))
            {
                return false;
            }
            return true;
        }

        #region 重複新增

        /// <summary>
        /// 開啟重複新增視窗
        /// </summary>
        private void AddMultipleModule(int deviceId, string deviceName)
        {
            // The dialog is shown modally and hands back the chosen rack and amount through the
            // callback, which runs AddByMultiple; the bool that AddByMultiple returns is not used
            // by the callback.
            using (Form_AddMultiple form_AddMultiple = new Form_AddMultiple(DefBaseEn.DiagramView.AS, deviceId, _nodeInfoShell, CurrentFocus, true, (targetRack, amount) =>
            {
                AddByMultiple(targetRack, deviceId, deviceName, amount);
            }))
            {
                form_AddMultiple.ShowDialog(this);
            }
        }

        /// <summary>
        /// 實際執行重複新增的動作
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="deviceId"></param>
        /// <param name="deviceName"></param>
        /// <param name="quantity"></param>
        /// <returns></returns>
        private bool AddByMultiple(Guid rackId, int deviceId, string deviceName, uint quantity)
        {
            // Returns false when no diagram item can take the device at all.
            List<DiagramItem> _ls_diagramItemsWithSpecifiedItem = ShowAvailableSlots(deviceId, deviceName, false);
            if (!_ls_diagramItemsWithSpecifiedItem.Any())
            {
                return false;
            }
            Guid _ = CurrentFocus.NodeId;
            List<IDiagramItem> _ls_availableItems = new List<IDiagramItem>();
            // Slot names are checked before box names; a name that is neither is treated as a
            // regular module.
            IsFunctionCard(deviceName, out bool isCardBox, out bool isCardSlot);
            if (isCardSlot)
            {
                // Only slots whose type is still None count as free.
                _ls_availableItems.AddRange(_ls_diagramItemsWithSpecifiedItem.OfType<DiagramContainer_FunctionCardSlot>().Where(x => x.FunctionCardSlotType == DefBaseEn.FunctionCardSlotType.None).ToList());
                if (!_ls_availableItems.Any())
                {
                    return false;
                }
                //依照最上面一個Slot的位置排序
                List<IDiagramItem> _ls_orderedAvailableItems = _ls_availableItems.OrderBy(x => x.DiagramPosition().X).ThenBy(x => x.DiagramPosition().Y).ToList();
                // At most quantity slots are filled; with quantity 5 and 3 free slots, all 3 are
                // filled and the method still returns true.
                for (int i = 0; i < _ls_orderedAvailableItems.Count && i < quantity; i++)
                {
                    if (_ls_orderedAvailableItems[i] is DiagramContainer_FunctionCardSlot target && target != null)
                    {
                        ModuleBase baseAS = target.GetModuleBase();
                        // The slot type to write is read from the device name's primary keyword.
                        DefBaseEn.FunctionCardSlotType currentAddDevice = deviceName.GetEnumValueFromPrimaryKeyword<DefBaseEn.FunctionCardSlotType>();
                        // The slot's rack id is found by scanning every rack for the one that
                        // contains the slot's module.
                        var slotRackId = _nodeOperatorAS.GetAllRackId().First(r => _nodeOperatorAS.GetAllModuleBasesInRack(r).Any(m => m.Id == baseAS.Id));
                        _nodeOperatorAS.ReplaceFunctionCardSlot(slotRackId, baseAS.Id, target.FunctionCardPhysicalPortId, currentAddDevice, true);
                    }
                }
            }
            else
            {
                if (isCardBox)
                {
                    // Boxes are filtered on box type None only; the types of their slots are not
                    // checked here.
                    _ls_availableItems.AddRange(_ls_diagramItemsWithSpecifiedItem.OfType<DiagramContainer_FunctionCardBox>().Where(x => x.FunctionCardBoxType == DefBaseEn.FunctionCardBoxType.None).ToList());
                    if (!_ls_availableItems.Any())
                    {
                        return false;
                    }
                    // Boxes use the same X-then-Y ordering as slots, so they also fill column by
                    // column.
                    List<IDiagramItem> orderedAvailableItems = _ls_availableItems.OrderBy(x => x.DiagramPosition().X).ThenBy(x => x.DiagramPosition().Y).ToList();
                    for (int i = 0; i < orderedAvailableItems.Count && i < quantity; i++)
                    {
                        if (orderedAvailableItems[i] is DiagramContainer_FunctionCardBox target && target != null)
                        {
                            ModuleBase baseAS = target.GetModuleBase();
                            DefBaseEn.FunctionCardBoxType currentAddDevice = deviceName.GetEnumValueFromPrimaryKeyword<DefBaseEn.FunctionCardBoxType>();
                            _nodeOperatorAS.ReplaceFunctionCardBox(target.RackId, baseAS.Id, currentAddDevice);
                        }
                    }
                }
                else
                {
                    // Regular modules are placed through pre-add placeholders, not through empty
                    // slots.
                    _ls_availableItems.AddRange(_ls_diagramItemsWithSpecifiedItem.OfType<DiagramImage_PreAddModule>().ToList());
                    if (!_ls_availableItems.Any())
                    {
                        return false;
                    }
                    // Placeholders are ordered by Y first, so the topmost row wins here, unlike
                    // the column-first order used for cards.
                    var xd = _ls_availableItems.OrderBy(x => x.DiagramPosition().Y).ThenBy(x => x.DiagramPosition().X);
                    // A placeholder on the rack chosen in the dialog is preferred; otherwise the
                    // first placeholder in the ordering is used, whatever its rack.
                    DiagramImage_PreAddModule targetPreAdd = xd.Cast<DiagramImage_PreAddModule>().FirstOrDefault(x => x.RackId == rackId);
                    if (targetPreAdd == null)
                    {
                        targetPreAdd = xd.Cast<DiagramImage_PreAddModule>().FirstOrDefault();
                    }
                    var physicalRack = targetPreAdd.ParentItem.ParentItem;  // Rack->Container->預添加，因此往父層找才是組別Rack
                    // One module is always added through the placeholder, so quantity 0 and
                    // quantity 1 both give a single module.
                    MyResult<Guid> addModuleResult = AddByUiPreModule(targetPreAdd, deviceId);
                    if (addModuleResult.Result == false)
                    {
                        Log.Write(DefBaseEn.Level.Error, addModuleResult.ErrorMessage);
                        return false;
                    }
                    Guid addModuleId = addModuleResult.ReturnValue;
                    // Each copy is inserted next to the module returned by the previous step, in
                    // the placeholder's direction: quantity 3 gives one add and two inserts,
                    // chained A, then B after A, then C after B.
                    for (int i = 1; i < quantity; i++) // 已經新增了一個所以後續i=1
                    {
                        MyResult<Guid> replicateModuleResult = _nodeOperatorAS.InsertSameModule(targetPreAdd.RackId, addModuleId, targetPreAdd.Direction);
                        if (replicateModuleResult.Result == false)
                        {
                            // A failed insert ends the loop with false; modules added before it
                            // stay in place.
                            Log.Write(DefBaseEn.Level.Error, replicateModuleResult.ErrorMessage);
                            return false;
                        }
                        addModuleId = replicateModuleResult.ReturnValue;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Online mode hides the menu item completely, while offline it is always shown; enabled
        /// only reflects AllowMultipleAdd, whatever the mode.
        /// </summary>
        private (BarItemVisibility visibility, bool enabled) CanAddMultipleModule(string deviceName)
        {
            var allowMultipleAdd = AllowMultipleAdd(deviceName);
            return (_nodeOperatorAS.IsOnlineMode() ? BarItemVisibility.Never : BarItemVisibility.Always, allowMultipleAdd);
        }

        #endregion 重複新增

        #region 新增模組/Slot/Box(主要功能，較為特殊)

        /// <summary>
        /// 在預添加列表上新增模組
        /// </summary>
        /// <param name="block"></param>
        /// <param name="direction"></param>
        /// <param name="deviceId"></param>
        private void AddModuleOnPreAddDiagram(BuildingBlock block, DefBaseEn.AppendDirection direction, int deviceId)
        {
            // Front adds at the rack's front; any other direction value adds at the tail.
            MyResult<Guid> result = new MyResult<Guid>();

            if (direction == DefBaseEn.AppendDirection.Front)
            {
                result = _nodeOperatorAS.AddModuleToFront(block.RackId, deviceId, false);
            }
            else
            {
                result = _nodeOperatorAS.AddModuleToTail(block.RackId, deviceId, false);
            }
            // A failure is only logged; callers get no result from this method.
            if (result.Result == false)
            {
                Log.Write(DefBaseEn.Level.Error, result.ErrorMessage);
            }
        }

        #region 配置

        /// <summary>
        /// Double-click adding only works in Edit state; in any other state nothing is added and
        /// false is returned.
        /// </summary>
        private bool AddByMouseDoubleClick(int deviceId, string addDeviceName)
        {
            if (base.UiState != UiState.Edit)
            {
                return false;
            }
            // Every branch below picks its target from this list of currently available items.
            List<DiagramItem> availableSlots = ShowAvailableSlots(deviceId, addDeviceName, true);
            if (!availableSlots.Any())
            {
                return false;
            }
            // CanAddFunctionCardSlot already rejects two-slot names, so a device name reaches at
            // most one of the two function-card branches.
            if (CanAddFunctionCardSlot(addDeviceName))
            {
                if (AvailableSlot(availableSlots, out DiagramContainer_FunctionCardSlot selectSlot) == false)
                {
                    return false;
                }
                return AddByUiFunctionCardSlot(selectSlot, addDeviceName);
            }
            else if (CanAddFunctionCardBox(addDeviceName))
            {
                if (AvailableBox(availableSlots, out DiagramContainer_FunctionCardBox selectedBox) == false)
                {
                    return false;
                }
                return AddByUiFunctionCardBox(selectedBox, addDeviceName);
            }
            else if (CanAddIoLinkMasterSlot(deviceId))
            {
                return true;
            }
            else if (IsPowerModule(deviceId))
            {
                if (!AvailablePower(availableSlots, out DiagramImage_PreAddModule powerPreAddModule))
                {
                    return false;
                }
                MyResult<Guid> addModuleResult = AddByUiPreModule(powerPreAddModule, deviceId);
                if (addModuleResult.Result == false)
                {
                    Log.Write(DefBaseEn.Level.Error, addModuleResult.ErrorMessage);
                    return false;
                }
                return true;
            }
            else
            {
                // Other modules take the placeholder chosen by GetAvailableRackForAdding, based on
                // the previously focused rack.
                var result = GetAvailableRackForAdding(availableSlots, out var preAddModule, deviceId, addDeviceName);
                if (result.Result == false)
                {
                    Log.Write(DefBaseEn.Level.Error, result.ErrorMessage);
                    return false;
                }
                var addModuleResult = AddByUiPreModule(preAddModule, deviceId);
                if (addModuleResult.Result == false)
                {
                    Log.Write(DefBaseEn.Level.Error, addModuleResult.ErrorMessage);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 雙擊時取得可以新增模組的列表
        /// </summary>
        /// <param name="allPreAddList"></param>
        /// <param name="firstAvailablePreAdd"></param>
        /// <param name="deviceId"></param>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        private MyResult GetAvailableRackForAdding(List<DiagramItem> allPreAddList, out DiagramImage_PreAddModule firstAvailablePreAdd, int deviceId, string deviceName)
        {
            // Uses PreviousFocus; with no previous focus both ids are default, so no rack matches
            // and the main-group fallback is used.
            var currentFocusedModuleId = base.PreviousFocus?.ModuleId ?? default;
            var currentFocusedRackId = base.PreviousFocus?.RackId ?? default;
            firstAvailablePreAdd = default;
            var preAddModuleCollection = allPreAddList.OfType<DiagramImage_PreAddModule>();
            if (!preAddModuleCollection.Any())
            {
                // With no placeholder in the list the result is a failure with an empty message,
                // which the caller still logs.
                return MyResult.Failure("");
            }
            // The tail check fails the search only for the main-group-only and remote-group-only
            // messages, which get the device name formatted into them; any other refusal falls
            // through to placeholder selection.
            MyResult canAddToTailResult = _nodeOperatorAS.CanAddModuleToTailForShowAvailable(currentFocusedRackId, deviceId);
            if (canAddToTailResult.Result == false
                && (canAddToTailResult.ErrorMessage == SolsaVel.Language.Message.ModuleCanOnlyBePlacedInTheMainGroup || canAddToTailResult.ErrorMessage == SolsaVel.Language.Message.ModuleCanOnlyBePlacedInTheRemoteGroup))
            {
                return MyResult.Failure(string.Format(canAddToTailResult.ErrorMessage, deviceName));
            }

            if (currentFocusedRackId != default)
            {
                // A placeholder on the focused rack is preferred; the first one in list order is
                // taken, not the topmost.
                firstAvailablePreAdd = preAddModuleCollection.FirstOrDefault(x => x.RackId == currentFocusedRackId);
            }
            if (firstAvailablePreAdd == null)
            {
                // With no pre-add spot on the focused rack, the topmost, then leftmost, spot in
                // the main-module group is used. If there is none, this fails with an empty
                // message.
                // The main-module group is the rack that holds the main module.
                Guid mainRackId = _nodeOperatorAS.GetBuildingBlockByModuleBase(_nodeOperatorAS.GetMainModuleBase()).RackId;
                IOrderedEnumerable<DiagramImage_PreAddModule> findAvailablePreAdd = preAddModuleCollection.Where(x => x.RackId == mainRackId).OrderBy(x => x.DiagramPosition().Y);
                firstAvailablePreAdd = findAvailablePreAdd.ThenBy(x => x.DiagramPosition().X).FirstOrDefault();
                if (firstAvailablePreAdd != null)
                {
                    return MyResult.OK();
                }
                return MyResult.Failure("");
            }
            else
            {
                return MyResult.OK();
            }
        }

        /// <summary>
        /// 判斷Slot可不可以新增
        /// </summary>
        /// <param name="allSlotList"></param>
        /// <param name="firstAvailableSlot"></param>
        /// <returns></returns>
        private bool AvailableSlot(List<DiagramItem> allSlotList, out DiagramContainer_FunctionCardSlot firstAvailableSlot)
        {
            // The out value stays null whenever false is returned.
            firstAvailableSlot = null;
            IEnumerable<DiagramContainer_FunctionCardSlot> allAvailableSlot = allSlotList.OfType<DiagramContainer_FunctionCardSlot>().Where(x => x.FunctionCardSlotType == DefBaseEn.FunctionCardSlotType.None);
            if (!allAvailableSlot.Any())
            {
                return false;
            }
            // Orders first by the parent item's position and then by the slot's own, so the
            // topmost-leftmost box wins and then its topmost-leftmost empty slot: a slot in a box
            // at (0,0) beats any slot in a box at (0,100).
            firstAvailableSlot = allAvailableSlot
                .OrderBy(x => x.CustomParentItem.DiagramPosition().Y)
                .ThenBy(x => x.CustomParentItem.DiagramPosition().X)
                .ThenBy(x => x.DiagramPosition().Y)
                .ThenBy(x => x.DiagramPosition().X)
                .FirstOrDefault();
            return true;
        }

        /// <summary>
        /// 判斷Box可不可以新增
        /// </summary>
        /// <param name="allBoxList"></param>
        /// <param name="firstAvailableBox"></param>
        /// <returns></returns>
        private bool AvailableBox(List<DiagramItem> allBoxList, out DiagramContainer_FunctionCardBox firstAvailableBox)
        {
            firstAvailableBox = null;
            // A box is free only when its type is None and all of its slots are None, so a box
            // that already holds a single-slot card is skipped.
            IEnumerable<DiagramContainer_FunctionCardBox> allAvailableBox = allBoxList.OfType<DiagramContainer_FunctionCardBox>().Where(x => x.FunctionCardBoxType == DefBaseEn.FunctionCardBoxType.None && x.FunctionCardSlotList.All(y => y.FunctionCardSlotType == DefBaseEn.FunctionCardSlotType.None));
            if (!allAvailableBox.Any())
            {
                return false;
            }
            // Free boxes are ordered topmost first, then leftmost.
            firstAvailableBox = allAvailableBox
                .OrderBy(x => x.DiagramPosition().Y)
                .ThenBy(x => x.DiagramPosition().X)
                .FirstOrDefault();
            return true;
        }

        /// <summary>
        /// 判斷電源可不可以新增
        /// </summary>
        /// <param name="allPreAddList"></param>
        /// <param name="firstAvailablePreAddModule"></param>
        /// <returns></returns>
        private bool AvailablePower(List<DiagramItem> allPreAddList, out DiagramImage_PreAddModule firstAvailablePreAddModule)
        {
            firstAvailablePreAddModule = null;
            // Any placeholder in the list qualifies; no position ordering or rack filter is
            // applied.
            IEnumerable<DiagramImage_PreAddModule> availablePreAddModule = allPreAddList.OfType<DiagramImage_PreAddModule>();
            if (!availablePreAddModule.Any())
            {
                return false;
            }
            firstAvailablePreAddModule = availablePreAddModule.FirstOrDefault();
            return true;
        }

        private bool CanAddFunctionCardSlot(string deviceName)
        {
            // A name that maps to a two-slot box is never treated as a slot, even when it also
            // maps to a slot type.
            if (CanAddFunctionCardBox(deviceName))
            {
                return false;
            }
            if (GetFunctionCardSlotType(deviceName) != DefBaseEn.FunctionCardSlotType.None)
            {
                return true;
            }
            return false;
        }

        private bool IsPowerModule(int deviceId)
        {
            // The module kind comes from the description reader's detail type for the device id;
            // only ExtensionModule_PowerSupply counts.
            if (DiaReader.GetDetailModuleTypeByDiaDeviceId(deviceId, false) == DefBaseEn.DetailModuleType.ExtensionModule_PowerSupply)
            {
                return true;
            }
            return false;
        }

        private bool CanAddFunctionCardBox(string deviceName)
        {
            // True when the box type derived from the name is a two-slot function card.
            return FunctionCardMap.IsTwoSlotFunctionCard(FunctionCardMap.GetBoxTypeFromDeviceName(deviceName));
        }

        private bool CanAddIoLinkMasterSlot(int deviceId)
        {
            // True when the reader finds an IODD device id for this device id; the id itself is
            // not used here.
            return DiaReader.GetIoddDeviceIdByDiaDeviceId(deviceId).Result;
        }

        #endregion 配置

        #endregion 新增模組/Slot/Box(主要功能，較為特殊)

        #endregion Private Method
    }
}
