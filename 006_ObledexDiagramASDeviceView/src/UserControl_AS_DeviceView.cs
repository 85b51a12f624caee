/*
 * Rebuilds the AS device view's context toolbar, redraws the rack diagram for the focused node,
 * highlights the places where a device from the product list can be dropped, and sends run or stop
 * commands to the CPU. SetDynamicBarItems first hides every cached tool button and then shows only
 * those that match the focused module's hardware configuration. CreateBarButtonItemWithTag creates
 * each button on first use and reuses the cached one afterwards. Redraw clears the diagram inside
 * one BeginUpdate/EndUpdate batch, resubscribes node, rack and module events, and redraws each
 * rack. ShowAvailableSlots stores its result in availableSlotList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using DevExpress.XtraEditors.Repository;

using MoreLinq;

using Obledex.Diagram.AS.DeviceView.Properties;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.DeviceView.EditAreaPage;
using Obledex.Diagram.Base.DeviceView.ProductList;
using Obledex.Diagram.Shared.Diagram;
using SolsaVel;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.ProjectFile.V0008;

using MessageBox = SolsaVel.Common.CustomUI.MyRestrictMessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxDefaultButton = System.Windows.Forms.MessageBoxDefaultButton;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

namespace Obledex.Diagram.AS.DeviceView
{
    public sealed partial class UserControl_AS_DeviceView : DeviceViewBase, ISkinChangeable
    {
        #region Field
        private DiagramContainer_Module_As _dcTargetModule;
        private DiagramContainer_FunctionCardSlot _dcTargetFunctionCardSlot;
        private AppendDirection _insertDirection;
        private DiagramItem _lastHighLightedItem;
        private Task _onlineTask;
        private AsSeriesBusinessLogic _asSeries;
        private readonly double MOVE_THRESHOLD;
        private readonly double MOVE_THRESHOLD_UP_DOWN;
        private Direction _lastDirection;
        private DiagramConnector _connectorNormal;
        private DiagramConnector _connectorPrevious;
        /// <summary>
        /// Overwritten by ShowAvailableSlots only after the state, id, DDF and name checks pass,
        /// including when onlyGetList is true. An early return leaves the previous list in place.
        /// </summary>
        private List<DiagramItem> availableSlotList;
        private DiagramItem _beginItem;
        private DiagramItem _previousItem;
        private DateTime _startTime;
        private bool _pressAndStop;
        private double _distanceTotalUp;
        private double _distanceTotalDown;
        private double _distanceTotalLeft;
        private double _distanceTotalRight;
        private double _distanceTotalUpRight;
        private double _distanceTotalUpLeft;
        private double _distanceTotalDownLeft;
        private double _distanceTotalDownRight;
        private bool _isMoving;
        private System.Windows.Point _lastPointOnMouse;
        private readonly NodeOperatorAS _nodeOperatorAS;
        private readonly UserControl_ProductList _userControl_ProductList;
        private readonly UserControl_EditArea _userControl_EditArea;
        private readonly DiagramPanZoomHelper _diagramPanZoomHelper;
        private int _editAreaOriginalHeight;

        private IContainer components;
        private BarManager barManager;
        private Bar barTools;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private BarEditItem barEditItemNodeList;
        private RepositoryItemComboBox repositoryItemComboBox1;
        private BarButtonItem barButtonClearModule;
        private BarSubItem barSubItemReplace;
        private BarButtonItem barButtonSameType;
        private BarButtonItem barButtonAllType;
        private PopupMenu popupMenu;
        private BarButtonItem barButtonItemCut;
        private BarButtonItem barButtonItemCopy;
        private BarButtonItem barButtonItemPaste;
        private BarButtonItem barButtonItemDelete;
        private BarButtonItem barButtonRelayout;
        private BarButtonItem barButtonItemAdd;
        private BarButtonItem barButtonRearrange;
        private BarButtonItem barButtonItemRun;
        private BarButtonItem barButtonItemStop;
        private BarButtonItem barButtonItemModuleState;
        private BarButtonItem barButtonItemDiagnosis;
        private BarSubItem barButtonItemCommunicationSoftware;
        private BarButtonItem barButtonItem_Scmsoft;
        private BarButtonItem barButtonItem_Canopen;
        private BarButtonItem barButtonItem_Eip;
        private BarButtonItem barButtonItem_DeviceNet;
        private BarButtonItem barButtonItem_Dcisoft;
        private BarCheckItem barCheckItemInformation;
        private BarButtonItem barButtonItemZoomIn;
        private BarButtonItem barButtonItemZoomOut;
        private Bar barZoom;
        private RepositoryItemSpinEdit repositoryItemSpinEdit1;
        private BarEditItem barEditItemComboZoom;
        private RepositoryItemComboBox repositoryItemComboBoxZoom;
        private RepositoryItemTextEdit repositoryItemTextEdit1;
        private RepositoryItemComboBox repositoryItemComboBox3;
        private BarButtonItem barButtonItem_Run;
        private BarButtonItem barButtonItem_Stop;
        private BarButtonItem barButtonItem_ModuleState;
        private BarButtonItem barButtonItem_Diagnosis;
        private Bar bar1;
        private RepositoryItemMemoEdit repositoryItemMemoEdit1;
        private BarEditItem barEditItemRemark;
        private RepositoryItemButtonEdit repositoryItemButtonEdit1;
        private BarButtonItem barButtonItem_LcWizard;
        private BarButtonItem barButtonItemEnable;
        private BarCheckItem barCheckItemEnable;
        private BarButtonItem barButtonItem_CanopenFcopm;
        private ToolTipController toolTipController1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private DiagramControlEx diagramControl;
        private UserControl_RackInfo userControl_DdfRackInfo;
        private BarButtonItem barButtonItemSetCanWorkingMode;
        private BarSubItem barSubItemHardwareConfiguration;
        private BarButtonItem barButtonItemGeneral;
        private BarButtonItem barButtonItemDataExchange;
        private BarButtonItem barButtonItemIOLink;
        private BarButtonItem barButtonItem_ShowTagPage;
        private BarButtonItem barButtonItemASFFTP01;
        private BarButtonItem barButtonItem_Ecat;
        #endregion

        #region Property
        /// <summary>
        /// Cache of dynamically created tool buttons, keyed by action, so each action gets at most
        /// one button in barTools. SetDynamicBarItems does nothing while this is null, and
        /// CreateBarButtonItemWithTag expects it to be non-null.
        /// </summary>
        private Dictionary<BarItemAction, BarButtonItem> BarButtonCollection { get; set; }
        private bool NeedToUpdateBarButtonCollection
        {
            get
            {
                // Buttons are rebuilt in the Edit, Online and Compare states, or whenever a
                // module has focus; otherwise all of them stay hidden.
                return (UiState == UiState.Edit ||
                        UiState == UiState.Online ||
                        UiState == UiState.Compare ||
                        CurrentFocus.ModuleId != Guid.Empty);
            }
        }
        #endregion
        #region Method
        /// <summary>
        /// Works as a hide-all-then-show pass. Each call recomputes which cached buttons are
        /// visible, so it must run again whenever the focus or the UI state changes.
        /// </summary>
        public override void SetDynamicBarItems()
        {
            if (BarButtonCollection == null) return;

            // Hiding everything first means a button shown for the previously focused module does
            // not linger when the new module, or a state that fails the checks below, needs none.
            BarButtonCollection.ForEach(item => item.Value.Visibility = BarItemVisibility.Never);

            if (!NeedToUpdateBarButtonCollection) return;

            // Returns null when the focus does not resolve to a module, for example in Edit state
            // with nothing focused. In that case every button stays hidden.
            var currentModuleBase = _nodeOperatorAS.GetModuleBase(CurrentFocus.RackId, CurrentFocus.ModuleId);
            if (currentModuleBase == null) return;

            var moduleState = currentModuleBase.FieldBus.HardwareConfiguration.ModuleState;

            if (UiState == UiState.Online)
            {
                // Online with an RS485 device that is disconnected or failed identity: no buttons
                // are shown, not even IO-Link.
                if (moduleState == ModuleState.RS485_Device_DISCONN ||
                    moduleState == ModuleState.RS485_Device_CONN_BUT_IDENTITY_FAIL)
                {
                    return;
                }
            }

            // Only an As04Sil configuration gets the IO-Link button.
            if (currentModuleBase.FieldBus.HardwareConfiguration is As04Sil)
            {
                CreateBarButtonItemWithTag(BarItemAction.IOLink, BarButtonItemIOLink_ItemClick, Resources.ioLink_16x16);
            }

            // A device may list several builders. Each recognised builder adds or reveals one
            // button, so a device can show several at once.
            if (currentModuleBase.FieldBus.HardwareConfiguration is IExternalBuilderSupport externalBuilderSupportDevice
                && externalBuilderSupportDevice.CurrentSupportBuilder.Any())
            {

                foreach (var builder in externalBuilderSupportDevice.CurrentSupportBuilder)
                {

                    switch (builder.ExternalBuilder)
                    {
                        case ExternalExecute.Soft.DEVICENET_BUILDER:
                            CreateBarButtonItemWithTag(BarItemAction.DEVICENET_BUILDER, BarButtonItem_DeviceNet_ItemClick,
                                Resources.window_16x16);

                            break;

                        case ExternalExecute.Soft.CANOPEN_BUILDER:
                            // A builder whose ShowName contains "FCOPM" is stored under its own
                            // action key and gets a separate cached button. Both keys share the
                            // same click handler.
                            if (builder.ShowName.Contains("FCOPM"))
                            {
                                CreateBarButtonItemWithTag(BarItemAction.CANOPEN_BUILDER_FCOPM, BarButtonItem_Canopen_ItemClick,
                                    Resources.window_16x16);
                            }
                            else
                            {
                                CreateBarButtonItemWithTag(BarItemAction.CANOPEN_BUILDER, BarButtonItem_Canopen_ItemClick,
                                    Resources.window_16x16);
                            }

                            break;

                        case ExternalExecute.Soft.EIP_BUILDER:
                            CreateBarButtonItemWithTag(BarItemAction.EtherNetIP, BarButtonItem_Eip_ItemClick,
                                Resources.window_16x16);

                            break;
                        case ExternalExecute.Soft.SCMSoft:
                            CreateBarButtonItemWithTag(BarItemAction.SCMSOFT, BarButtonItem_Scmsoft_ItemClick,
                                Resources.window_16x16);

                            break;

                        case ExternalExecute.Soft.LC_WIZARD:
                            CreateBarButtonItemWithTag(BarItemAction.LC_WIZARD, BarButtonItem_LcWizard_ItemClick,
                                Resources.window_16x16);

                            break;
                        case ExternalExecute.Soft.ECAT_BUILDER:
                            CreateBarButtonItemWithTag(BarItemAction.EtherCAT, BarButtonItem_Ecat_ItemClick, Resources.window_16x16);
                            break;

                        // Builders not handled above produce no button.
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// On the first call for an action, creates a button captioned with the action's display
        /// name, with the icon, click handler and caption-plus-glyph style. It registers the button
        /// in BarButtonCollection and appends it to barTools. Later calls reuse the cached button,
        /// so the click handler is attached only once. In both cases the button ends up visible.
        /// </summary>
        private void CreateBarButtonItemWithTag(BarItemAction barItemAction,
                                                ItemClickEventHandler itemClickEventHandler,
                                                Bitmap barItemIcon)
        {
            BarButtonItem barButtonItem = null;

            if (!BarButtonCollection.ContainsKey(barItemAction))
            {
                var barItemName = barItemAction.GetDisplayName();
                barButtonItem = new BarButtonItem()
                {
                    Caption = barItemName,
                };
                barButtonItem.ImageOptions.Image = barItemIcon;
                barButtonItem.ItemClick += itemClickEventHandler;
                barButtonItem.PaintStyle = BarItemPaintStyle.CaptionGlyph;

                BarButtonCollection.Add(barItemAction, barButtonItem);
                barTools.ItemLinks.Add(barButtonItem);
            }
            else
            {
                barButtonItem = BarButtonCollection[barItemAction];
                // A null entry stored under the key leaves nothing to show, so the method stops
                // before touching visibility or Enabled.
                if (barButtonItem == null) return;
            }

            barButtonItem.Visibility = BarItemVisibility.Always;
            // IO-Link stays enabled in every state that reaches here; the external builder tools
            // are enabled only in the Edit state, so in Online or Compare they appear greyed
            // out.
            if (barItemAction == BarItemAction.IOLink)
            {
                barButtonItem.Enabled = true;
            }
            else
            {
                barButtonItem.Enabled = (UiState == UiState.Edit);
            }
        }
        #endregion

        #region EventHandler
        /// <summary>
        /// Reacts to a double-click in the rack info panel. A module is added only when the block
        /// points at a function card port and the matching slot in that module's function card box
        /// is still Empty.
        /// </summary>
        private void MouseDoubleClickRackInfoAddModule(BuildingBlock element)
        {
            // The type pattern also rejects a null element.
            if (element is BuildingBlock e)
            {
                if (e.FunctionCardPhysicalPortId.HasValue &&
                    this._nodeOperatorAS.GetFunctionCardBox(e.RackId, e.ModuleId).FunctionCardSlotList
                                            .FirstOrDefault(x => x.PhysicalPortId == e.FunctionCardPhysicalPortId.Value)
                                            .Type == FunctionCardSlotType.Empty)
                {
                    AddByRackInfoFocus(e);
                }
            }
        }

        /// <summary>
        /// All diagram changes are batched between BeginUpdate and EndUpdate. The finally block
        /// re-initialises the rack info panel and calls the base Redraw even when the try block
        /// returns early.
        /// </summary>
        public override void Redraw(bool raiseNotify)
        {
            diagramControl.BeginUpdate();

            try
            {
                // The root is selected before the items are deleted, so the selection does not
                // stay on items that are about to be removed.
                diagramControl.SelectItem(diagramControl.RootItem());
                diagramControl.DeleteItems(diagramControl.Items);

                // A return here, or at the first-rack and first-module checks below, leaves the
                // diagram empty or partly selected. It also skips the tag page and non-master
                // steps after the finally block, while the finally block itself still runs.
                if (CurrentFocus.NodeId == Guid.Empty) return;
                if (!_nodeOperatorAS.GetAllModuleId().Any()) return;

                // Event subscriptions are renewed on every redraw for the node, each rack and each
                // module, because the items that used them were just deleted.
                SubscribeNodeEvent(CurrentFocus.NodeId);
                foreach (var rackId in this._nodeOperatorAS.GetAllRackId())
                {
                    SubscribeRackEvent(CurrentFocus.NodeId, rackId);
                    AddGroup(CurrentFocus.NodeId, rackId).Redraw();

                    foreach (var moduleId in this._nodeOperatorAS.GetAllModuleId(rackId))
                    {
                        SubscribeModuleEvent(CurrentFocus.NodeId, rackId, moduleId);
                    }
                }

                // Remote module connections are drawn only after all racks exist, so both ends of
                // each connection are already on the diagram.
                DrawRemoteModuleConnection(CurrentFocus.NodeId);

                if (diagramControl.Items.Any())
                {
                    var firstVirtualRack = diagramControl.Items.OfType<DiagramContainer_VirtualRack>().FirstOrDefault();
                    if (firstVirtualRack == null) return;

                    var firstModule = firstVirtualRack.GetFirstModule();
                    if (firstModule == null) return;

                    diagramControl.SelectItem(firstModule ?? diagramControl.Items.First());

                    // Scrolls to the top-left corner so the view starts at the first rack after a
                    // redraw.
                    diagramControl.ScrollToPoint(new PointFloat(0, 0),
                                                     new HorzAlignment?(HorzAlignment.Near),
                                                     new VertAlignment?(VertAlignment.Top));
                }
            }
            finally
            {
                diagramControl.EndUpdate();

                userControl_DdfRackInfo.Initialize(CurrentFocus);

                base.Redraw(raiseNotify);
            }

            // The tag page button is shown only for the embedded simulator startup, and only when
            // the main module's configuration is not an As524cVariantCpuBase. Every other case
            // hides it.
            if (ProjectInfo.StartupType == AppStartupMethod.SOGII8_Simulator_Embedded)
            {
                var moduleBase = _nodeOperatorAS.GetMainModuleBase();
                if (moduleBase.FieldBus.HardwareConfiguration is As524cVariantCpuBase)
                {
                    barButtonItem_ShowTagPage.Visibility = BarItemVisibility.Never;
                }
                else
                {
                    barButtonItem_ShowTagPage.Visibility = BarItemVisibility.Always;
                }
            }
            else
            {
                barButtonItem_ShowTagPage.Visibility = BarItemVisibility.Never;
            }

            // On a node that is not the master, function card boxes and the items inside them
            // cannot be selected. ToList takes a snapshot of the items before they are changed.
            if(!_nodeOperatorAS.Node.IsMasterNode())
            {
                foreach (DiagramContainer_FunctionCardBox fcModule in diagramControl.GetAllDiagramItem<DiagramContainer_FunctionCardBox>().ToList())
                {
                    fcModule.CanSelect = false;
                    fcModule.ItemsCanSelect = false;
                }
            }
        }
        #endregion
        #region Show Available Slot
        /// <summary>
        /// Returns the diagram items that can receive the given device: function card boxes,
        /// function card slots, or head and tail insert placeholders on racks. With onlyGetList
        /// true, the method only computes the list. It does not clear the previous highlights,
        /// select the root or recolour borders, but it still stores the list in availableSlotList.
        /// </summary>
        public List<DiagramItem> ShowAvailableSlots(int deviceId, string deviceName, bool onlyGetList = false)
        {
            var list = new List<DiagramItem>();

            if (!onlyGetList)
            {
                ClearAvailableSlots();
            }

            // Slots are offered only in the Edit state. An invalid id (-1), a device with no
            // DDF, or a blank name returns an empty list, and availableSlotList keeps its previous
            // value.
            if (UiState != UiState.Edit) return list;

            if (deviceId == -1) return list;

            if (!DiaReader.HasDdf(deviceId)) return list;

            if (!onlyGetList)
            {
                diagramControl.SelectItem(diagramControl.RootItem());
            }

            if (string.IsNullOrWhiteSpace(deviceName)) return list;

            // Sets two flags from the device name that choose one of the three branches below: a
            // function card module, a function card slot, or an ordinary module.
            IsFunctionCard(deviceName, out bool isFunctionCardModule, out bool isFunctionCardSlot);

            if (isFunctionCardModule)
            {
                // Collects every function card box whose module supports the device's box type.
                // Group master modules, and modules the operator cannot resolve, are skipped.
                var boxType = FunctionCardMap.GetBoxTypeFromDeviceName(deviceName);

                var rackList = diagramControl.Items.OfType<DiagramContainer_VirtualRack>();
                foreach (var rack in rackList)
                {
                    foreach (var module in rack.GetModules())
                    {
                        if (module.FunctionCardBox != null)
                        {
                            // skip head module
                            var moduleBase = this._nodeOperatorAS.GetModuleBase(module.RackId, module.ModuleId);
                            if (moduleBase == null) continue;
                            if (moduleBase.IsGroupMaster) continue;

                            // box type equal
                            var supportFunctionCardBoxTypes = this._nodeOperatorAS.GetSupportFunctionCardBoxTypes(module.RackId, module.ModuleId);
                            if (supportFunctionCardBoxTypes.Any(x => x == boxType))
                            {
                                list.Add(module.FunctionCardBox);
                            }
                        }
                    }
                }

                if (!onlyGetList)
                {
                    foreach (var item in list)
                    {
                        item.Appearance.BorderColor = AutoColorDefine.FromSkin.DIAGRAM_SELECTED;
                    }
                }
            }
            else if (isFunctionCardSlot)
            {
                // Only boxes of type FCOPM on modules that are not group masters are searched.
                // Each physical port that accepts the slot type adds the diagram slot with the
                // same port id.
                var functionCardSlotType = GetFunctionCardSlotType(deviceName);

                var rackList = diagramControl.Items.OfType<DiagramContainer_VirtualRack>();
                foreach (var rack in rackList)
                {
                    foreach (var module in rack.GetModules())
                    {
                        if (module.FunctionCardBox != null)
                        {
                            if (module.FunctionCardBox.FunctionCardBoxType == FunctionCardBoxType.FCOPM)
                            {
                                var moduleBase = this._nodeOperatorAS.GetModuleBase(module.RackId, module.ModuleId);
                                if (moduleBase == null)
                                {
                                    continue;
                                }

                                if (moduleBase.IsGroupMaster)
                                {
                                    continue;
                                }

                                var fcBox = this._nodeOperatorAS.GetFunctionCardBox(module.RackId, module.ModuleId);

                                foreach (var functionCardSlot in fcBox.FunctionCardSlotList)
                                {
                                    if (this._nodeOperatorAS.SupportFunctionCardSlot(module.RackId,
                                                                                         module.ModuleId,
                                                                                         functionCardSlot.PhysicalPortId,
                                                                                         functionCardSlotType))
                                    {
                                        list.Add(module.FunctionCardBox.FunctionCardSlotList
                                                     .FirstOrDefault(x => x.FunctionCardPhysicalPortId == functionCardSlot.PhysicalPortId));
                                    }
                                }
                            }
                        }
                    }
                }

                if (!onlyGetList)
                {
                    foreach (var item in list)
                    {
                        item.Appearance.BorderColor = AutoColorDefine.FromSkin.DIAGRAM_SELECTED;
                    }
                }
            }
            else
            {
                // Ordinary modules are placed at a rack's ends. For each rack, the tail is checked
                // before the head, so a rack that accepts both contributes its tail placeholder
                // first. The checks return tasks, and .Result waits for each one on the calling
                // thread.
                var rackList = diagramControl.Items.OfType<DiagramContainer_VirtualRack>();
                foreach (var rack in rackList)
                {
                    if (_nodeOperatorAS.CanAddModuleToTailForShowAvailable(rack.RackId, deviceId).Result)
                    {
                        var item = rack.GetPreAddModuleDiagramImage(AppendDirection.Tail);
                        list.Add(item);
                    }

                    if (_nodeOperatorAS.CanAddModuleToFrontForShowAvailable(rack.RackId, deviceId).Result)
                    {
                        var item = rack.GetPreAddModuleDiagramImage(AppendDirection.Head);
                        list.Add(item);
                    }
                }

                if (!onlyGetList)
                {
                    foreach (var item in list)
                    {
                        // Placeholder items are checked for null before recolouring, so a missing
                        // placeholder is skipped rather than highlighted.
                        if (item != null)
                        {
                            item.Appearance.BorderColor = AutoColorDefine.FromSkin.DIAGRAM_SELECTED;
                        }
                    }
                }
            }

            availableSlotList = list;

            return list;
        }

        #endregion
        #region CPU Control
        /// <summary>
        /// Sends RUN to the CPU at the connector's SlaveID, which is cast to short. A false result
        /// writes an Error log entry and shows a modal error that appends the main module's product
        /// name. Success gives no feedback.
        /// </summary>
        public void RunCpu()
        {
            var slaveId = (short)this._nodeOperatorAS.ConnectorSetting.SlaveID;
            var asSeries = this._nodeOperatorAS.GetAsSeriesBusinessLogic();
            var moduleBase = this._nodeOperatorAS.GetMainModuleBase();

            var setRunResult = asSeries.SetCpuOperationStatus(slaveId, OperationStatus.RUN);
            if (setRunResult == false)
            {
                var sb = $"{Message.SetCpuRunFail}" +
                         $" ({moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name})";

                Log.Write(Level.Error, sb);

                MessageBox.ShowDialog(sb, Common.Error, MessageBoxButtons.OK,
                                          MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Mirrors RunCpu with STOP: same slave id cast and business logic object. On a false
        /// result it logs and shows the stop-failure message with the main module's product name.
        /// </summary>
        public void StopCpu()
        {
            var slaveId = (short)this._nodeOperatorAS.ConnectorSetting.SlaveID;
            var asSeries = this._nodeOperatorAS.GetAsSeriesBusinessLogic();
            var moduleBase = this._nodeOperatorAS.GetMainModuleBase();

            var setStpResult = asSeries.SetCpuOperationStatus(slaveId, OperationStatus.STOP);
            if (setStpResult == false)
            {
                var sb = $"{Message.SetCpuStopFail}" +
                         $" ({moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name})";

                Log.Write(Level.Error, sb);

                MessageBox.ShowDialog(sb, Common.Error, MessageBoxButtons.OK,
                                          MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
        }
        #endregion
    }
}
