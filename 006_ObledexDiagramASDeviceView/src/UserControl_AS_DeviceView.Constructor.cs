/*
 * Builds and wires the device view for one AS node: a diagram of racks, modules and function card
 * slots, shown with a product list, an edit area and a rack info panel. The constructor gets the
 * node operator from the node info shell and sets up the designer controls and zoom. It then
 * subscribes this view's edit, replace, add and online actions to events from the rack info panel,
 * the product list and the shared Edit and Communication commands. Edits go through the node
 * operator and then show up in diagram items; SlotExchange swaps the cards of two function card
 * slots this way and calls ReLocateDeviceTobackPosition when any check fails.
 * DrawRemoteModuleConnection clears all connectors and, in RTU mode, draws locked lines between
 * consecutive racks, built with CreateTurnPoints and CreateConnection.
 */
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using System;
using System.Collections.Generic;
using System.Linq;
using Obledex.Diagram.Base;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.DeviceView.EditAreaPage;
using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG;
using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.OnlineMode;
using Obledex.Diagram.Base.DeviceView.ProductList;
using Obledex.Diagram.Shared;
using Obledex.Diagram.Shared.Diagram;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using Obledex.Diagram.AS.DeviceView.EditAreaPage;
using SolsaVel.Common.Logger;

namespace Obledex.Diagram.AS.DeviceView
{
    public sealed partial class UserControl_AS_DeviceView :
    DeviceViewBase, ISkinChangeable
    {
        /// <summary>
        /// The node info shell is required, while the product list and edit area are stored only
        /// when not null. The order below matters: the node operator and the designer controls must
        /// exist before any handler, binding or visibility is set.
        /// </summary>
        public UserControl_AS_DeviceView(UserControl_ProductList userControl_ProductList,
                                         Obledex.Diagram.Base.DeviceView.EditAreaPage.UserControl_EditArea userControl_EditArea,
                                         NodeInfoShell nodeInfoShell,
                                         Guid stationId,
                                         IExternalSoftwareHelper externalSoftwareHelper)
            : base(nodeInfoShell, stationId, externalSoftwareHelper)
        {
            if (userControl_ProductList != null)
            {
                _userControl_ProductList = userControl_ProductList;
            }
            if (userControl_EditArea != null)
            {
                _userControl_EditArea = userControl_EditArea;
            }
            // Every later step reads the node through _nodeOperatorAS, so a missing shell ends
            // construction with ArgumentNullException before any control is created.
            if (_nodeInfoShell != null)
            {
                _nodeOperatorAS = Obledex.Diagram.Shared.Operator.GetNodeOperatorAS(_nodeInfoShell);
            }
            else
            {
                throw new ArgumentNullException(nameof(nodeInfoShell));
            }

            // Designer controls such as diagramControl and the bar items are created here, and
            // everything after this line uses them.
            InitializeComponent();
            BarButtonCollection = new Dictionary<BarItemAction, BarButtonItem>();

            _userControl_ProductList.AttachNodeInfoShell(_nodeInfoShell);
            userControl_EditArea.AttachNodeInfoShell(_nodeInfoShell);
            if (userControl_EditArea is UserControl_EditAreaAS editAreaAS)
            {
                editAreaAS.Notify_OpenActionDialog += RaiseNotify_OpenActionDialog;
            }

            // The helper links the relayout button, the zoom in and out buttons and the zoom combo
            // to diagramControl, with ZoomFactor100Percent as its reference zoom; Setup runs
            // before the diagram is used.
            _diagramPanZoomHelper = new DiagramPanZoomHelper(ZoomFactor100Percent,
                                                             diagramControl,
                                                             barButtonRelayout,
                                                             barButtonItemZoomOut,
                                                             barButtonItemZoomIn,
                                                             barEditItemComboZoom,
                                                             repositoryItemComboBoxZoom);
            _diagramPanZoomHelper.Setup();

            InitForm();

            barEditItemNodeList.Enabled = false;
            // The tools bar starts at the left of its row, and the very large offset pushes the
            // zoom bar as far right as the row allows.
            barTools.Offset = 0;
            barZoom.Offset = 100000;

            // The diagram's built-in scroll bars are child controls, and the horizontal and
            // vertical ones get the same MouseEnter handler. ToList takes a snapshot of the
            // controls before the handlers are attached.
            diagramControl.Controls.OfType<DevExpress.XtraEditors.HScrollBar>()
                          .ToList()
                          .ForEach(scrollBar => scrollBar.MouseEnter += ScrollBar_MouseEnter);
            diagramControl.Controls.OfType<DevExpress.XtraEditors.VScrollBar>()
                          .ToList()
                          .ForEach(scrollBar => scrollBar.MouseEnter += ScrollBar_MouseEnter);

            var nodeInfo = _nodeOperatorAS.Node.GetNodeInfo();
            // Binds the remark editor to the node info Remark property with OnPropertyChanged, so
            // the node info changes as the editor value changes rather than on validation.
            barEditItemRemark.DataBindings.Add("EditValue", nodeInfo, "Remark", false,
                                               System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);

            // The run, stop, module state and diagnosis buttons stay hidden on this toolbar; the
            // rack info panel events below reach the same actions.
            barButtonItem_Run.Visibility = BarItemVisibility.Never;
            barButtonItem_Stop.Visibility = BarItemVisibility.Never;
            barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
            barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;

            // Rack info panel commands go to this view's operations. Focus changes, delete, cut
            // and copy pass true, while paste passes the panel's own flag through. Diagnosis goes
            // straight to the edit area.
            userControl_DdfRackInfo.AttachNodeInfoShell(nodeInfoShell);
            userControl_DdfRackInfo.Notify_UpdateFocus += focus => UpdateFocus(focus, true);
            userControl_DdfRackInfo.Notify_Delete += () => Delete(true);
            userControl_DdfRackInfo.Notify_Cut += () => Cut(true);
            userControl_DdfRackInfo.Notify_Copy += () => Copy(true);
            userControl_DdfRackInfo.Notify_Paste += forReal => Paste(forReal);
            userControl_DdfRackInfo.Notify_MouseDoubleClick += focus => MouseDoubleClickRackInfoAddModule(focus);
            userControl_DdfRackInfo.Notify_BarButtonItemAdd_ItemClick += focus => AddByRackInfoFocus(focus);
            userControl_DdfRackInfo.Notify_BarButtonSameType_ItemClick += ReplaceContainer;
            userControl_DdfRackInfo.Notify_BarButtonAllType_ItemClick += ReplaceContainer;
            userControl_DdfRackInfo.Notify_BarButtonItemRun_ItemClick += OnlineRun;
            userControl_DdfRackInfo.Notify_BarButtonItemStop_ItemClick += OnlineStop;
            userControl_DdfRackInfo.Notify_BarButtonItemModuleState_ItemClick += OnlineModuleState;
            userControl_DdfRackInfo.Notify_BarButtonItemDiagnosis_ItemClick += userControl_EditArea.FocusDiagnosis;

            // Double-clicking a product adds it by device id and name; the multiple-add check and
            // the multiple-add action are also handled here.
            _userControl_ProductList.Notify_MouseDoubleClickByProductList += (deviceId, deviceName) => AddByMouseDoubleClick(deviceId, deviceName);
            _userControl_ProductList.Notify_CanAddMultipleModuleByProductList += deviceName => CanAddMultipleModule(deviceName);
            _userControl_ProductList.Notify_BarButtonAddMultipleByProductList += AddMultipleModule;

            // The tag page button appears only when the application starts standalone and the main
            // module's hardware configuration is not As524cVariantCpuBase; in every other case it
            // is hidden.
            if (ProjectInfo.StartupType == AppStartupMethod.Standalone
                && !(_nodeOperatorAS.GetMainModuleBase().FieldBus.HardwareConfiguration is As524cVariantCpuBase))
            {
                barButtonItem_ShowTagPage.Visibility = BarItemVisibility.Always;
            }
            else
            {
                barButtonItem_ShowTagPage.Visibility = BarItemVisibility.Never;
            }

            NormalUi();

            // The shared Edit and Communication commands call back into this view; Delete and Cut
            // go through the bool-returning wrappers below.
            Edit.Delete.PerformClick += DeleteClickEvent;
            Edit.Cut.PerformClick += CutClickEvent;
            Edit.Copy.PerformClick += CopyClickEvent;
            Edit.Paste.PerformClick += PasteClickEvent;
            Communication.Upload.PerformClick += UploadClickEvent;
            Communication.Download.PerformClick += DownloadClickEvent;
            Communication.Scan.PerformClick += ScanClickEvent;

            // The key handlers are assigned, not added, so they replace any handlers
            // diagramControl held before.
            diagramControl.CustomKeyDownEvent = CustomOnKeyDown;
            diagramControl.CustomKeyUpEvent = CustomOnKeyUp;
        }

        /// <summary>
        /// Raised at the start of SetDefaultPanelLayout with the requested display mode, before any
        /// panel sizes are computed.
        /// </summary>
        public event Action<UiDisplayMode> Notify_SetDefaultLayout;

        #region Overrides

        /// <summary>
        /// Gives the base class this view's designer diagram control and the edit area stored by
        /// the constructor.
        /// </summary>
        protected override DiagramControlEx __diagramControl => diagramControl;
        protected override Obledex.Diagram.Base.DeviceView.EditAreaPage.UserControl_EditArea __userControl_EditArea => _userControl_EditArea;
        /// <summary>
        /// The rack info panel takes the new focus first, then the base class applies it and, if
        /// asked, raises its notification.
        /// </summary>
        public override void UpdateFocus(BuildingBlock focusElement, bool raiseNotify = true)
        {
            UpdateFocusByRackInfoFocus(focusElement);
            base.UpdateFocus(focusElement, raiseNotify);
        }

        public override void ReloadProductList()
        {
            _userControl_ProductList.ReloadProductList();
        }

        /// <summary>
        /// Picks the replace action from the focused element. With no function card port the module
        /// itself is replaced, using ProductType.Empty. If the port has no slot in the model,
        /// nothing happens. A two-slot card maps to FunctionCard1 and any other card to
        /// FunctionCard2, and isSameType is passed through to choose same-type or all-type
        /// replacement.
        /// </summary>
        public void ReplaceContainer(BuildingBlock focus, bool isSameType)
        {
            var module = _nodeOperatorAS.GetModuleBase(focus.RackId, focus.ModuleId);
            var deviceString = module.FieldBus.GetDeviceName(ProtocolType.HWCONFIG);

            if (!focus.FunctionCardPhysicalPortId.HasValue)
            {
                SameTypeToolStripMenuItem_Click(focus, ProductType.Empty, isSameType);
                return;
            }
            var slot = _nodeOperatorAS.GetFunctionCardBox(focus.RackId, focus.ModuleId)
                                      .FunctionCardSlotList
                                      .FirstOrDefault(x => x.PhysicalPortId == focus.FunctionCardPhysicalPortId);
            if (slot == null)
            {
                return;
            }

            if (FunctionCardMap
                .IsTwoSlotFunctionCard(slot.Type))
            {
                SameTypeToolStripMenuItem_Click(focus, ProductType.FunctionCard1, isSameType);
            }
            else
            {
                SameTypeToolStripMenuItem_Click(focus, ProductType.FunctionCard2, isSameType);
            }
        }

        /// <summary>
        /// Asks for confirmation with Yes as the default button; RunCpu runs only on Yes, and any
        /// other answer does nothing.
        /// </summary>
        public void OnlineRun()
        {
            if (MyRestrictMessageBox.ShowDialog(Message.SetCpuRun, Common.Confirm,
                                                         System.Windows.Forms.MessageBoxButtons.YesNo,
                                                             System.Windows.Forms.MessageBoxIcon.Question,
                                                               System.Windows.Forms.MessageBoxDefaultButton.Button1)
                        == System.Windows.Forms.DialogResult.Yes)

            {
                RunCpu();
            }
        }

        /// <summary>
        /// Follows the same confirmation flow as OnlineRun and calls StopCpu only on Yes.
        /// </summary>
        public void OnlineStop()
        {
            if ((MyRestrictMessageBox.ShowDialog(Message.SetCpuStop, Common.Confirm,
                                                         System.Windows.Forms.MessageBoxButtons.YesNo,
                                                             System.Windows.Forms.MessageBoxIcon.Question,
                                                               System.Windows.Forms.MessageBoxDefaultButton.Button1)
                 == System.Windows.Forms.DialogResult.Yes))
            {
                StopCpu();
            }
        }

        /// <summary>
        /// A new status form receives the shell and the focused element and is shown modally, owned
        /// by this view.
        /// </summary>
        public void OnlineModuleState(BuildingBlock focus)
        {
            var frmModuleState = new Form_ModuleStatus();

            frmModuleState.UpdateFocus(_nodeInfoShell, focus);

            frmModuleState.ShowDialog(this);
        }

        #endregion Overrides

        #region ISkinChangeable
        /// <summary>
        /// Reapplies the skin to every virtual rack in the diagram, then to the edit area and the
        /// product list when they are set.
        /// </summary>
        public override void ChangeSkin()
        {
            foreach (var rack in diagramControl.Items.OfType<DiagramContainer_VirtualRack>())
            {
                rack.ChangeSkin();
            }
            _userControl_EditArea?.ChangeSkin();
            _userControl_ProductList?.ChangeSkin();
        }
        #endregion ISkinChangeable

        /// <summary>
        /// Closing is allowed only while the UI is in Edit state; any other state blocks it.
        /// </summary>
        public override bool CanClose()
        {
            return UiState == UiState.Edit;
        }

        public override void SetDefaultPanelLayout(UiDisplayMode uIDisplayMode)
        {
            Notify_SetDefaultLayout?.Invoke(uIDisplayMode);

            //== 若窗體寬度極小, 則略過尺寸計算(debug 時經常導致將ModuleSelection拉到極大)
            if (Width < 3)
            {
                return;
            }
            // The split container takes 40% of the height and the left panel 67% of the width; for
            // example, Height 700 and Width 1000 give a split height of 280 and a SplitterDistance
            // of 670. The product list's default height is stored for later use.
            splitContainer1.Height = (int)(Height * 0.40);
            _editAreaOriginalHeight = this.GetProductListPanelDefaultHeight();
            var panel1Width = (int)(Width * 0.67);
            splitContainer1.SplitterDistance = panel1Width;
        }

        /// <summary>
        /// The view's own protocol always comes first. SafetyProtocol is added once if any module's
        /// hardware configuration is As04Sil, so the list holds one or two entries.
        /// </summary>
        public override List<ProtocolType> GetEditAreaProtocolList()
        {
            List<ProtocolType> editAreaProtocolTypeList = new List<ProtocolType>
            {
                ProtocolType,
            };
            if (_nodeOperatorAS.GetAllModuleBaseList()
                               .Any(x => x.FieldBus.HardwareConfiguration is SolsaVel.Network.DeviceBase.As04Sil))
            {
                editAreaProtocolTypeList.Add(ProtocolType.SafetyProtocol);
            }
            return editAreaProtocolTypeList;
        }

        /// <summary>
        /// Adapters for the Edit command delegates, which expect a bool result.
        /// </summary>
        private bool DeleteClickEvent()
        {
            return Delete(true);
        }

        private bool CutClickEvent()
        {
            return Cut(true);
        }

        /// <summary>
        /// Swaps the function cards of two slots after a drag. The dragged slot item is removed
        /// from the diagram at once, and every failed check calls ReLocateDeviceTobackPosition and
        /// returns. The checks are: a target exists, the chain from slot to card box to module
        /// container is complete, both modules exist and neither is a group master, each module
        /// accepts the other card's slot type at its own port, and both slots exist in the model.
        /// </summary>
        private void SlotExchange(DiagramContainer_FunctionCardSlot sourceFunctionCardSlot, DiagramContainer_FunctionCardSlot targetFunctionCardSlot)
        {
            diagramControl.Items.Remove(sourceFunctionCardSlot);

            if (targetFunctionCardSlot == null)
            {
                ReLocateDeviceTobackPosition();
                return;
            }

            var customParentItemContainer = sourceFunctionCardSlot.CustomParentItem;
            if (customParentItemContainer == null)
            {
                ReLocateDeviceTobackPosition();
                return;
            }

            if (customParentItemContainer.CustomParentItem == null)
            {
                ReLocateDeviceTobackPosition();
                return;
            }

            // Module containers sit two levels above a slot: slot, then function card box, then
            // module.
            var sourceModuleDiagramContainer = sourceFunctionCardSlot.CustomParentItem.CustomParentItem;
            var targetModuleDiagramContainer = targetFunctionCardSlot.CustomParentItem.CustomParentItem;

            if (sourceModuleDiagramContainer == null || targetModuleDiagramContainer == null)
            {
                ReLocateDeviceTobackPosition();
                return;
            }

            var sourceModule = _nodeOperatorAS.GetModuleBase(sourceModuleDiagramContainer.RackId, sourceModuleDiagramContainer.ModuleId);
            var dstModule = _nodeOperatorAS.GetModuleBase(targetModuleDiagramContainer.RackId, targetModuleDiagramContainer.ModuleId);

            if (sourceModule == null || dstModule == null)
            {
                ReLocateDeviceTobackPosition();
                return;
            }

            if (sourceModule.IsGroupMaster || dstModule.IsGroupMaster)
            {
                ReLocateDeviceTobackPosition();
                return;
            }
            //  判斷模組是否支援要交換的介面擴充卡類型
            var srcModulecanExchange = _nodeOperatorAS.SupportFunctionCardSlot(
                sourceModuleDiagramContainer.RackId,
                sourceModuleDiagramContainer.ModuleId,
                sourceFunctionCardSlot.FunctionCardPhysicalPortId,
                targetFunctionCardSlot.FunctionCardSlotType);
            if (!srcModulecanExchange)
            {
                ReLocateDeviceTobackPosition();
                return;
            }
            // The reverse check: the target module must accept the source card's slot type at the
            // target port, just as the source module was checked against the target card's type.
            var dstModuleCanExchange = _nodeOperatorAS.SupportFunctionCardSlot(
                targetModuleDiagramContainer.RackId,
                targetModuleDiagramContainer.ModuleId,
                targetFunctionCardSlot.FunctionCardPhysicalPortId,
                sourceFunctionCardSlot.FunctionCardSlotType);
            if (!dstModuleCanExchange)
            {
                ReLocateDeviceTobackPosition();
                return;
            }
            // Model slots are found by physical port id in each module's function card box, and
            // their Type values are the card types that get swapped.
            var dstFunctionCardSlot =
                    _nodeOperatorAS.GetFunctionCardBox(targetModuleDiagramContainer.RackId, targetModuleDiagramContainer.ModuleId)
                    .FunctionCardSlotList
                    .FirstOrDefault(x => x.PhysicalPortId == targetFunctionCardSlot.FunctionCardPhysicalPortId);
            var sourceFunctionCardSlot2 =
                    _nodeOperatorAS.GetFunctionCardBox(sourceModuleDiagramContainer.RackId, sourceModuleDiagramContainer.ModuleId)
                    .FunctionCardSlotList
                    .FirstOrDefault(x => x.PhysicalPortId == sourceFunctionCardSlot.FunctionCardPhysicalPortId);
            if (dstFunctionCardSlot == null || sourceFunctionCardSlot2 == null)
            {
                ReLocateDeviceTobackPosition();
                return;
            }
            //==連續動作: 先刪除介面擴充設備, 再反向加回.
            _nodeOperatorAS.DeleteDevice(
                sourceModuleDiagramContainer.RackId,
                sourceModuleDiagramContainer.ModuleId,
                sourceFunctionCardSlot2.PhysicalPortId);
            // Both ports are cleared before either is filled again, so each add targets an empty
            // port; the types come from the slot objects found above.
            _nodeOperatorAS.DeleteDevice(
                targetModuleDiagramContainer.RackId,
                targetModuleDiagramContainer.ModuleId,
                dstFunctionCardSlot.PhysicalPortId);
            //反向加入介面擴充設備
            _nodeOperatorAS.AddFunctionCardSlot(
              sourceModuleDiagramContainer.RackId,
              sourceModuleDiagramContainer.ModuleId,
              sourceFunctionCardSlot2.PhysicalPortId,
              dstFunctionCardSlot.Type);
            // Each module receives the other card's type at its own port, which completes the
            // swap.
            _nodeOperatorAS.AddFunctionCardSlot(
              targetModuleDiagramContainer.RackId,
              targetModuleDiagramContainer.ModuleId,
              dstFunctionCardSlot.PhysicalPortId,
              sourceFunctionCardSlot2.Type);
            //交換完後抓取實際介面擴充卡Container之Slot確認置換結果
            targetModuleDiagramContainer = diagramControl.GetAllDiagramItem<DiagramContainer_Module_As>()
                .FirstOrDefault(x => x.ModuleId == targetModuleDiagramContainer.ModuleId && x.RackId == targetModuleDiagramContainer.RackId);

            // The module containers are looked up again by rack and module id in the current
            // diagram items instead of reusing the earlier references. Both card boxes are then
            // redrawn, and the slot at the target port of the target module is selected, replacing
            // any selection.
            sourceModuleDiagramContainer = this.diagramControl.GetAllDiagramItem<DiagramContainer_Module_As>()
                .FirstOrDefault(x => x.ModuleId == sourceModuleDiagramContainer.ModuleId && x.RackId == sourceModuleDiagramContainer.RackId);
            sourceModuleDiagramContainer.RedrawFunctionCardBox();
            targetModuleDiagramContainer.RedrawFunctionCardBox();
            diagramControl.SelectItem(
                targetModuleDiagramContainer.FunctionCardBox.FunctionCardSlotList
                    .FirstOrDefault(x => x.FunctionCardPhysicalPortId == dstFunctionCardSlot.PhysicalPortId),
                ModifySelectionMode.ReplaceSelection);
        }

        /// <summary>
        /// Rebuilds the RTU link lines. Every DiagramConnector in the diagram is removed first,
        /// whatever drew it. Lines are then drawn only when the main module is in RTU mode and
        /// there are at least two racks. Each pair of consecutive racks, in GetAllRackId order,
        /// gets one line into the target rack's MrmRtu slot. A pair is skipped when the target has
        /// no card box or no such slot, or when a source that is not the main module rack has no
        /// such slot.
        /// </summary>
        private void DrawRemoteModuleConnection(Guid nodeId)
        {
            var removeConnectionList = diagramControl.Items
                .OfType<DiagramConnector>()
                .ToList();

            foreach (var removeConnection in removeConnectionList)
            {
                diagramControl.Items.Remove(removeConnection);
            }

            var nodeOperator = _nodeOperatorAS;

            //==若連線模組並非Rtu, 則不顯示
            var mainModuleBase = nodeOperator.GetMainModuleBase();
            // The connectors are already removed, so returning here outside RTU mode also leaves
            // the diagram with no old lines.
            if (!mainModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.IsRtuMode)
            {
                return;
            }
            //==若連線模組未大於1
            if (nodeOperator.GetAllRackId().Count() < 2)
            {
                return;
            }
            // beginPoint lives outside the loop. It is set only when the source rack is the main
            // module rack, and its X then serves as the routing column for that line and every
            // later one; until then it keeps its default of zero.
            var beginPoint = new DevExpress.Utils.PointFloat();
            var rackIdList = nodeOperator.GetAllRackId().ToList();
            for (int index = 0; index < rackIdList.Count() - 1; index++)
            {
                var isSourceMainModule = nodeOperator.IsMainModuleRack(rackIdList[index]);

                DiagramContainer_Module_As sourceDcRackMainModule=GetDcRackMainModule(nodeId, rackIdList[index]);
                DiagramContainer_Module_As targetDcRackMainModule = GetDcRackMainModule(nodeId, rackIdList[index + 1]);

                if (targetDcRackMainModule.FunctionCardBox == null)
                {
                    continue;
                }
                var targetFunctionCardSlot = targetDcRackMainModule.FunctionCardBox.FunctionCardSlotList
                    //==選擇傳輸設備 MRM-RTU, 實際上只會有一個符合條件
                    .FirstOrDefault(x => x.FunctionCardSlotType == FunctionCardSlotType.MrmRtu);
                if (targetFunctionCardSlot == null)
                {
                    continue;
                }
                const float sourceSlotHeightRatio = 0.75f, targetSlotHeightRatio = 0.25f/*按照 DiagramContainer_FunctionCardSlot 路徑圖形尺寸算出來的*/;
                DevExpress.Utils.PointFloat sourceModuleLineEndPoint;
                // From the main module the line starts at the bottom centre of its extension IO
                // image; for example, a module at X 100 with an image at X 20 and width 40 gives X
                // 140.
                if (isSourceMainModule)
                {
                    var rtuExtensionIOImagePosition = mainModuleBase.FieldBus.HardwareConfiguration.AppearanceImage.GetExtensionIOImagePosition();
                    beginPoint.X = (float)sourceDcRackMainModule.DiagramPosition().X + rtuExtensionIOImagePosition.X+rtuExtensionIOImagePosition.Width/2.0f;
                    beginPoint.Y = (float)sourceDcRackMainModule.DiagramPosition().Y+ rtuExtensionIOImagePosition.Height;
                    sourceModuleLineEndPoint = beginPoint;
                }
                else
                {   
                    var sourceFunctionCardSlot = sourceDcRackMainModule.FunctionCardBox?.FunctionCardSlotList
                        .FirstOrDefault(x => x.FunctionCardSlotType == FunctionCardSlotType.MrmRtu);
                    if (sourceFunctionCardSlot == null)
                    {
                        continue;
                    }
                    // Other racks start the line at their own MRM-RTU slot, at the horizontal
                    // centre and three quarters down; for example, a slot at Y 200 with height 40
                    // gives Y 230.
                    sourceModuleLineEndPoint = new DevExpress.Utils.PointFloat(
                        (float)sourceFunctionCardSlot.DiagramPosition().X +( sourceFunctionCardSlot.Width / 2),
                        (float)(sourceFunctionCardSlot.DiagramPosition().Y +( sourceFunctionCardSlot.Height * sourceSlotHeightRatio)));
                }               

                // The line ends at the centre of the target slot, a quarter of the way down; the
                // same slot at Y 200 with height 40 would give Y 210.
                var endPoint = new DevExpress.Utils.PointFloat(
                (float)(targetFunctionCardSlot.DiagramPosition().X + targetFunctionCardSlot.Width / 2),
                (float)(targetFunctionCardSlot.DiagramPosition().Y + targetFunctionCardSlot.Height * targetSlotHeightRatio));

                var turnPointList = CreateTurnPoints(beginPoint.X, sourceModuleLineEndPoint, endPoint);

                var connection = CreateConnection(sourceModuleLineEndPoint, endPoint, turnPointList);

                // Each line is added straight to the diagram items, so the next call's removal
                // pass finds it again.
                diagramControl.Items.Add(connection);
            }
        }

        /// <summary>
        /// Builds a connector that users cannot select, move, copy, edit, reroute or delete. It is
        /// a straight-segment connector through the given turn points, with a border width of 2 and
        /// 1 by 1 arrow sizes, coloured from the skin's RTU_LINE entry.
        /// </summary>
        private DiagramConnector CreateConnection(DevExpress.Utils.PointFloat beginPoint, DevExpress.Utils.PointFloat endPoint, List<DevExpress.Utils.PointFloat> pointList)
        {
            var points = new DevExpress.XtraDiagram.PointCollection(pointList);
            var connection = new DiagramConnector(beginPoint, endPoint)
            {
                CanCopy = false,
                CanMove = false,
                CanDelete = false,
                CanEdit = false,
                CanChangeRoute = false,
                CanDragBeginPoint = false,
                CanDragEndPoint = false,
                CanSelect = false,
                BeginArrowSize = new System.Drawing.SizeF(1, 1),
                EndArrowSize = new System.Drawing.SizeF(1, 1),
                Type = ConnectorType.Straight,
                Points = points,
                Appearance = { BorderSize = (int)2 },
            };
            connection.Appearance.BorderColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.RTU_LINE;
            return connection;
        }

        /// <summary>
        /// Routes a line through the vertical column at xAlignment. Single.Epsilon is the smallest
        /// positive float, so the first branch runs only when both X values are equal: the line
        /// goes out to the column and back, so begin (400,600), end (400,820) and alignment 140
        /// give (140,600) and (140,820). Otherwise a single corner is added at the end's height, so
        /// begin (140,300) and end (400,520) give (140,520).
        /// </summary>
        private List<DevExpress.Utils.PointFloat> CreateTurnPoints(float xAlignment, DevExpress.Utils.PointFloat beginPoint, DevExpress.Utils.PointFloat endPoint)
        {
            List<DevExpress.Utils.PointFloat> pointList = new List<DevExpress.Utils.PointFloat>();
            if (Math.Abs(beginPoint.X - endPoint.X) <= Single.Epsilon)
            {
                pointList.Add(new DevExpress.Utils.PointFloat(xAlignment, beginPoint.Y));
                pointList.Add(new DevExpress.Utils.PointFloat(xAlignment, endPoint.Y));
            }
            else
            {
                pointList.Add(new DevExpress.Utils.PointFloat(xAlignment, endPoint.Y));
            }
            return pointList;
        }
    }
}
