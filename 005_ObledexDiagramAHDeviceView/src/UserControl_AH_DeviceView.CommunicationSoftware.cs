/*
 * Handles the AH device view's diagram focus, arrow-key navigation, the hardware configuration
 * download, and the ribbon buttons that open external communication tools. A selected diagram item
 * becomes a BuildingBlock (node, rack, and optionally slot and module), which is passed to
 * UpdateFocus. Arrow keys move the selection through the node operator's next-focus lookup;
 * _canSelectionChanged is cleared on key down and set again on key up, before the selection
 * handler runs. The ribbon is filled in two ways: SetDynamicBarItems creates or reuses cached
 * BarButtonItems for the focused module, and ShowCommunicationSoftware switches the fixed designer
 * buttons. Click handlers pass CurrentFocus to the external software helper or to the project tree
 * manager.
 */
using Obledex.Diagram.AH.DeviceView.Properties;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Network;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using DevExpress.Diagram.Core;
using DevExpress.XtraDiagram;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Obledex.Diagram.Base;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Interface;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.AH.DeviceView
{
    public sealed partial class UserControl_AH_DeviceView : DeviceViewBase
    {
        /// <summary>
        /// Maps the clicked or selected diagram item to a BuildingBlock and passes it to
        /// UpdateFocus with true. Rack-level items give only node and rack, a slot adds its slot
        /// index, and module items add a module id as well. Branches that read a parent cast
        /// ParentItem directly, so they rely on the diagram nesting: a parent of another type
        /// throws InvalidCastException, and a missing parent throws NullReferenceException.
        /// </summary>
        private void UpdateFocusByDiagramItem(DiagramItem item)
        {
            if (item is DiagramContainer_EntityRack entityRack)
            {
                var nodeId = entityRack.NodeId;
                var rackId = entityRack.RackId;
                UpdateFocus(new BuildingBlock() { NodeId = nodeId, RackId = rackId }, true);
            }
            else if (item is DiagramShape_EntityRackPort entityRackPort)
            {
                // A rack port carries no ids of its own, so node and rack come from the rack area
                // that contains it.
                var nodeId = ((DiagramContainer_EntityRackArea)entityRackPort.ParentItem).NodeId;
                var rackId = ((DiagramContainer_EntityRackArea)entityRackPort.ParentItem).RackId;
                UpdateFocus(new BuildingBlock() { NodeId = nodeId, RackId = rackId }, true);
            }
            else if (item is DiagramImage_EntityRack entityRackImage)
            {
                // The rack image sits two levels below its rack container, so the ids are read
                // from the grandparent.
                var nodeId = ((DiagramContainer_EntityRack)entityRackImage.ParentItem.ParentItem).NodeId;
                var rackId = ((DiagramContainer_EntityRack)entityRackImage.ParentItem.ParentItem).RackId;
                UpdateFocus(new BuildingBlock() { NodeId = nodeId, RackId = rackId }, true);
            }
            else if (item is DiagramContainer_EntityRackArea entityRackArea)
            {
                var nodeId = entityRackArea.NodeId;
                var rackId = entityRackArea.RackId;
                UpdateFocus(new BuildingBlock() { NodeId = nodeId, RackId = rackId }, true);
            }
            else if (item is DiagramContainer_Slot slot)
            {
                var nodeId = slot.NodeId;
                var rackId = slot.RackId;
                var slotIndex = slot.SlotIndex;
                UpdateFocus(new BuildingBlock() { NodeId = nodeId, RackId = rackId, SlotIndex = slotIndex }, true);
            }
            else if (item is DiagramContainer_Module_Ah module)
            {
                var nodeId = module.NodeId;
                var rackId = module.RackId;
                var slotIndex = ((DiagramContainer_Slot)module.ParentItem).SlotIndex;
                // For a module container, the module id comes from the node operator's rack data
                // for that slot, not from the container. If _nodeOperator is null, the rack is not
                // an EntityRack, or the slot has no info, moduleBase is null and the id falls back
                // to Guid.Empty.
                var moduleBase = _nodeOperator?.GetRackInfo(rackId) is EntityRack rackInfo ? rackInfo.GetSlotInfo(slotIndex) : null;
                var moduleId = moduleBase != null ? moduleBase.ModuleInfo.Modulebase.Id : Guid.Empty;
                UpdateFocus(new BuildingBlock() { NodeId = nodeId, RackId = rackId, ModuleId = moduleId, SlotIndex = slotIndex }, true);
            }
            else if (item is DiagramImage_Module moduleImage)
            {
                // Unlike the module-container branch, the module image reads the module id
                // straight from its parent container, and the slot index from the grandparent
                // slot.
                var nodeId = ((DiagramContainer_Module_Ah)item.ParentItem).NodeId;
                var rackId = ((DiagramContainer_Module_Ah)item.ParentItem).RackId;
                var moduleId = ((DiagramContainer_Module_Ah)item.ParentItem).ModuleId;
                var slotIndex = ((DiagramContainer_Slot)item.ParentItem.ParentItem).SlotIndex;
                UpdateFocus(new BuildingBlock() { NodeId = nodeId, RackId = rackId, ModuleId = moduleId, SlotIndex = slotIndex }, true);
            }
            else if (item is DiagramRoot)
            {
                // Selecting the diagram background clears the focus.
                UpdateFocus(null, true);
            }
            else
            {
                // Any other item, such as a connector or a light image, also clears the focus.
                UpdateFocus(null, true);
            }
        }

        /// <summary>
        /// Downloads the hardware configuration. Item1 of the settings check is the validity flag;
        /// if it is false, a failed MyResult carrying InvalidCommunicationSetting is returned and
        /// nothing is sent. Otherwise the node operator builds the download packet, and the main
        /// module's hardware communication sends it along with that module's firmware-versus-DDF
        /// version comparison.
        /// </summary>
        private MyResult HWDownload()
        {
            if (!_nodeOperator.ConnectorSetting.IsSettingValid().Item1)
            {
                return new MyResult() { Result = false, ErrorMessage = Message.InvalidCommunicationSetting };
            }
            else
            {
                var ahDownloadInfo = _nodeOperator.AhPacketHWCONFIGDownload();

                // Only when the main module's hardware configuration is AhXxEmc is every CPU-slot
                // parameter marked for download. For other configurations the IsDownload flags
                // stay as the packet builder left them.
                if (_nodeOperator.GetMainModuleBase().FieldBus.HardwareConfiguration is AhXxEmc)
                {
                    foreach (var paramInfo in ahDownloadInfo.CpuSlotInfo.ParameterInfoList)
                    {
                        paramInfo.IsDownload = true;
                    }
                }

                // The main module base is fetched again here, and its version comparison is passed
                // to Download together with fixed flags.
                var mainModuleBase = _nodeOperator.GetMainModuleBase();
                return _nodeOperator.GetHwCommunication().Download(null, ahDownloadInfo, new ReferenceBool { Value = false }, mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.CompareFirmwareAndDdfVersion, true, true);
            }
        }

        /// <summary>
        /// Acts only on the four arrow keys and only when the diagram has a primary selection. It
        /// clears _canSelectionChanged before the selection moves, so the move to the next block
        /// happens while the flag is down.
        /// </summary>
        private void CustomOnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right ||
                e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
            {
                if(diagramControl.PrimarySelection != null)
                {
                    _canSelectionChanged = false;
                    KeyBoardFocusNextBlock(diagramControl.PrimarySelection, e.KeyCode);
                }
            }
        }

        /// <summary>
        /// Key-up counterpart of CustomOnKeyDown. It sets the flag again, recomputes focus from
        /// whatever the arrow move selected, and updates the rack info focus. It then calls
        /// DiagramControl_SelectionChanged with null arguments only if the flag is still true after
        /// those calls, so they can veto the call by clearing it.
        /// </summary>
        private void CustomOnKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right ||
                e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
            {
                if (diagramControl.PrimarySelection != null)
                {
                    _canSelectionChanged = true;
                    UpdateFocusByDiagramItem(diagramControl.PrimarySelection);
                    UpdateRackInfoFocus(this.CurrentFocus);
                    if (_canSelectionChanged)
                    {
                        DiagramControl_SelectionChanged(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the diagram selection to the block that the node operator reports as next from
        /// CurrentFocus in the given direction. The diagramContainer argument is used only for the
        /// null check. A next block whose NodeId is Guid.Empty means there is nowhere to go, and
        /// the selection stays unchanged.
        /// </summary>
        private void KeyBoardFocusNextBlock(DiagramItem diagramContainer, Keys direction)
        {
            if (diagramContainer is null) return;
            if (direction != Keys.Right && direction != Keys.Left &&
                direction != Keys.Up && direction != Keys.Down) return;
            BuildingBlock nextBuildingBlock = null;
            GetContainer<DiagramContainer_EntityRack>(diagramContainer);
            if (_nodeOperator != null)
            {
                // Assumes GetNextFocusBuildingBlockByCurrentBuildingBlock returns an object,
                // because NodeId is read from it without a null check.
                nextBuildingBlock = _nodeOperator.GetNextFocusBuildingBlockByCurrentBuildingBlock(this.CurrentFocus, direction);
                if (nextBuildingBlock.NodeId != Guid.Empty)
                {
                    // A redundant rack has no EntityRack container of its own here; its slots and
                    // area are reached through the first master rack container. If no master rack
                    // container exists, nothing is selected.
                    if (_nodeOperator.IsRedundantRackId(nextBuildingBlock.RackId))
                    {
                        var masterRack = diagramControl.Items.OfType<DiagramContainer_MasterEntityRack>().FirstOrDefault();
                        if (masterRack == null) return;
                        if (nextBuildingBlock.SlotIndex.HasValue)
                        {
                            CheckForKeyBoardFocusDiagramItem(masterRack.GetRedundantSlot(nextBuildingBlock.SlotIndex));
                        }
                        else
                        {
                            diagramControl.SelectItem(masterRack.GetRedundantRackDiagramEntityRackArea());
                        }
                        return;
                    }
                    // A rack matches only when both RackId and NodeId are equal, so racks with the
                    // same id on different nodes are kept apart.
                    var rack = diagramControl.Items.OfType<DiagramContainer_EntityRack>().FirstOrDefault(x => x.RackId.Equals(nextBuildingBlock.RackId) && x.NodeId.Equals(nextBuildingBlock.NodeId));
                    if (rack == null) return;
                    // A target with a slot index is focused through
                    // CheckForKeyBoardFocusDiagramItem; a rack-level target selects the rack area
                    // instead.
                    if (nextBuildingBlock.SlotIndex.HasValue)
                    {
                        CheckForKeyBoardFocusDiagramItem(rack.GetSlot(nextBuildingBlock.SlotIndex));
                    }
                    else
                    {
                        diagramControl.SelectItem(rack.GetRackDiagramEntityRackArea());
                    }
                }
            }
        }

        /// <summary>
        /// Setting e.Result to false for rack lines and light images makes them ignored by hit
        /// testing, so clicks on them reach whatever lies underneath. Every other item can still be
        /// hit.
        /// </summary>
        private void DiagramControl_CustomHitTest(object sender, CustomHitTestEventArgs e)
        {
            e.Result = (!(e.Item is DiagramConnector_RackLine)) && (!(e.Item is DiagramImage_Light));
            return;
        }

        #region Ribbon Bar

        /// <summary>
        /// Buttons created at run time, keyed by action, so each action gets at most one button.
        /// While this is null, SetDynamicBarItems does nothing.
        /// </summary>
        private Dictionary<BarItemAction, BarButtonItem> BarButtonCollection { get; set; }

        /// <summary>
        /// In the read-only login, online and read-only states this is always true. In any other
        /// state it is true only when a module is focused (ModuleId is not Guid.Empty).
        /// </summary>
        private bool NeedToUpdateBarButtonCollection
        {
            get
            {
                if (this.UiState != UiState.ReadOnlyLogin &&
                    this.UiState != UiState.Online &&
                    this.UiState != UiState.ReadOnly)
                {
                    return this.CurrentFocus.ModuleId != Guid.Empty;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Rebuilds the dynamic tool buttons for the focused module. It stops early if the toolbar
        /// has no links or the cache is null. Next it hides every cached button, then shows one
        /// button per supported builder. That last step runs only when an update is needed, the
        /// module is found, its configuration supports external builders, and CurrentSupportBuilder
        /// is not empty.
        /// </summary>
        public override void SetDynamicBarItems()
        {
            if (!barTools.ItemLinks.Any())
            {
                return;
            }

            if (BarButtonCollection == null)
            {
                return;
            }

            // Hiding everything first means buttons left from a previously focused module
            // disappear; the builders of the new module are then shown again.
            BarButtonCollection.ForEach(item =>
            {
                item.Value.Visibility = BarItemVisibility.Never;
            });

            if (!NeedToUpdateBarButtonCollection)
            {
                return;
            }

            var moduleBase = _nodeOperator.GetModuleBase(this.CurrentFocus.RackId, this.CurrentFocus.ModuleId);
            if (moduleBase == null)
            {
                return;
            }

            if (moduleBase.FieldBus.HardwareConfiguration is IExternalBuilderSupport builderSupport && builderSupport.CurrentSupportBuilder.Any())
            {
                // The loop walks SupportBuilder, while the Any check above is made on
                // CurrentSupportBuilder. Builder kinds without a case get no button, and the ECAT
                // builder maps to the EtherCAT action.
                foreach (var item in builderSupport.SupportBuilder)
                {
                    switch (item.ExternalBuilder)
                    {
                        case ExternalExecute.Soft.DEVICENET_BUILDER:
                            CreateBarButtonItemWithTag(BarItemAction.DEVICENET_BUILDER, BarButtonItem_DeviceNet_ItemClick, Resources.window_16x16);
                            break;

                        case ExternalExecute.Soft.CANOPEN_BUILDER:
                            CreateBarButtonItemWithTag(BarItemAction.CANOPEN_BUILDER, BarButtonItem_Canopen_ItemClick, Resources.window_16x16);
                            break;

                        case ExternalExecute.Soft.EIP_BUILDER:
                            CreateBarButtonItemWithTag(BarItemAction.EIP_BUILDER, BarButtonItem_Eip_ItemClick, Resources.window_16x16);
                            break;

                        case ExternalExecute.Soft.ECAT_BUILDER:
                            CreateBarButtonItemWithTag(BarItemAction.EtherCAT, BarButtonItem_Ecat_ItemClick, Resources.window_16x16);
                            break;

                        case ExternalExecute.Soft.SCMSoft:
                            CreateBarButtonItemWithTag(BarItemAction.SCMSOFT, BarButtonItem_Scmsoft_ItemClick, Resources.window_16x16);
                            break;

                        case ExternalExecute.Soft.Enconfig:
                            CreateBarButtonItemWithTag(BarItemAction.ENCONFIG, BarButtonItem_Enconfig_ItemClick, Resources.window_16x16);
                            break;

                        case ExternalExecute.Soft.Syconnet:
                            CreateBarButtonItemWithTag(BarItemAction.SYCONNET, BarButtonItem_Syconnet_ItemClick, Resources.window_16x16);
                            break;

                        case ExternalExecute.Soft.FirmwareUpdateTool:
                            CreateBarButtonItemWithTag(BarItemAction.FIRMWARE_UPDATE_TOOL, BarButtonItem_FirmwareUpdateTool_ItemClick, Resources.window_16x16);
                            break;

                    }
                }
            }
        }

        /// <summary>
        /// Shows the button for an action, creating it on first use. A new button gets a caption,
        /// icon, click handler and style, is stored in the cache, and is added to the toolbar. A
        /// cached button is reused as is, so its handler is not attached twice and the icon
        /// argument is ignored. A cached null entry stops without showing anything.
        /// </summary>
        private void CreateBarButtonItemWithTag(BarItemAction barItemAction, ItemClickEventHandler itemClickEventHandler, Bitmap barItemIcon)
        {
            BarButtonItem barItem = null;
            if (!NeedToUpdateBarButtonCollection)
            {
                return;
            }
            else if(BarButtonCollection.ContainsKey(barItemAction))
            {
                barItem = BarButtonCollection[barItemAction];
                if (barItem == null)
                {
                    return;
                }
            }
            else
            {
                // The caption is the display name defined on the BarItemAction value.
                var captionName = barItemAction.GetDisplayName();
                barItem = new BarButtonItem()
                {
                    Caption = captionName
                };
                barItem.ImageOptions.Image = barItemIcon;
                barItem.ItemClick += itemClickEventHandler;
                barItem.PaintStyle = BarItemPaintStyle.CaptionGlyph;
                BarButtonCollection.Add(barItemAction, barItem);
                this.barTools.ItemLinks.Add(barItem);
            }

            // A shown button is always visible, but it can be clicked only while the view is
            // online.
            barItem.Visibility = BarItemVisibility.Always;
            barItem.Enabled = this.UiState == UiState.Online;
        }

        /// <summary>
        /// Each Open method passes the current focus to the shared external software helper, which
        /// decides what to launch for that building block.
        /// </summary>
        internal void OpenScmsoft()
        {
            base._externalSoftwareHelper.OpenScmsoft(this.CurrentFocus);
        }

        internal void OpenDciSoft()
        {
            base._externalSoftwareHelper.OpenDciSoft(this.CurrentFocus);
        }

        internal void OpenEcatBuilder()
        {
            base._externalSoftwareHelper.OpenEcatBuilder(this.CurrentFocus);
        }

        internal void OpenDeviceNet()
        {
            base._externalSoftwareHelper.OpenDeviceNetBuilder(this.CurrentFocus);
        }

        internal void OpenCanopenBuilder()
        {
            base._externalSoftwareHelper.OpenCanopenBuilder(this.CurrentFocus);
        }

        internal void OpenEipBuilder()
        {
            // The EIP builder is the only one called with an extra argument, which is always false
            // here.
            base._externalSoftwareHelper.OpenEipBuilder(this.CurrentFocus, false);
        }

        internal void OpenFirmwareUpdateTool()
        {
            base._externalSoftwareHelper.OpenFirmwareUpdateTool(this.CurrentFocus);
        }

        internal void OpenEnconfig()
        {
            base._externalSoftwareHelper.OpenEnConfig(this.CurrentFocus);
        }

        internal void OpenSyconnet()
        {
            base._externalSoftwareHelper.OpenSyconNet(this.CurrentFocus);
        }

        #region Event

        private void BarButtonItem_Dcisoft_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenDciSoft();
        }

        private void BarButtonItem_Eip_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenEipBuilder();
        }

        /// <summary>
        /// The EtherCAT button bypasses the external software helper: the project tree manager is
        /// used only if it implements IEcatBehavior, and otherwise the click does nothing. A new
        /// BarManager is created on each click.
        /// </summary>
        private void BarButtonItem_Ecat_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (_projectTreeManager is IEcatBehavior ecatBehavior)
            {
                ecatBehavior.OpenEtherCAT(new BarManager(), this.UiState, this.CurrentFocus);
            }
        }

        private void BarButtonItem_Scmsoft_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenScmsoft();
        }

        private void BarButtonItem_DeviceNet_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenDeviceNet();
        }

        private void BarButtonItem_Canopen_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenCanopenBuilder();
        }

        private void BarButtonItem_Enconfig_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenEnconfig();
        }

        private void BarButtonItem_FirmwareUpdateTool_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenFirmwareUpdateTool();
        }
        #endregion

        /// <summary>
        /// Sets the fixed communication-software buttons for a module. For the AH000 product
        /// series, only the EtherCAT entry is shown and enabled, and the method returns. Otherwise,
        /// if the configuration supports external builders, a first pass shows each supported
        /// builder's button disabled, and a second pass enables those in CurrentSupportBuilder. For
        /// example, with EIP and ECAT supported but only ECAT current, both appear and only ECAT
        /// can be clicked. Nothing is hidden here.
        /// </summary>
        private void ShowCommunicationSoftware(ModuleBase moduleBase)
        {
            if (moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries == SolsaVel.Define.Enum.RoughProductSeries.AH000)
            {
                // Disabling the button and then calling ShowMenuEcatBuilder leaves it enabled; the
                // call also makes the group button visible.
                barButtonItem_Ecat.Visibility = BarItemVisibility.Always;
                barButtonItem_Ecat.Enabled = false;
                ShowMenuEcatBuilder();
                return;
            }

            if (moduleBase.FieldBus.HardwareConfiguration is IExternalBuilderSupport builderSupport)
            {
                foreach (var item in builderSupport.SupportBuilder)
                {
                    switch (item.ExternalBuilder)
                    {
                        case ExternalExecute.Soft.DEVICENET_BUILDER:
                            barButtonItem_DeviceNet.Visibility = BarItemVisibility.Always;
                            barButtonItem_DeviceNet.Enabled = false;
                            break;

                        case ExternalExecute.Soft.CANOPEN_BUILDER:
                            barButtonItem_Canopen.Visibility = BarItemVisibility.Always;
                            barButtonItem_Canopen.Enabled = false;
                            break;

                        case ExternalExecute.Soft.EIP_BUILDER:
                            barButtonItem_Eip.Visibility = BarItemVisibility.Always;
                            barButtonItem_Eip.Enabled = false;
                            break;

                        case ExternalExecute.Soft.ECAT_BUILDER:
                            barButtonItem_Ecat.Visibility = BarItemVisibility.Always;
                            barButtonItem_Ecat.Enabled = false;
                            break;

                        case ExternalExecute.Soft.SCMSoft:
                            barButtonItem_Scmsoft.Visibility = BarItemVisibility.Always;
                            barButtonItem_Scmsoft.Enabled = false;
                            break;

                        case ExternalExecute.Soft.Enconfig:
                            barButtonItem_Enconfig.Visibility = BarItemVisibility.Always;
                            barButtonItem_Enconfig.Enabled = false;
                            break;

                        case ExternalExecute.Soft.Syconnet:
                            barButtonItem_Syconnet.Visibility = BarItemVisibility.Always;
                            barButtonItem_Syconnet.Enabled = false;
                            break;

                        case ExternalExecute.Soft.FirmwareUpdateTool:
                            barButtonItem_FirmwareUpdateTool.Visibility = BarItemVisibility.Always;
                            barButtonItem_FirmwareUpdateTool.Enabled = false;
                            break;

                    }
                }

                // Only the current builders go through ShowMenu methods, and only those methods
                // make the parent communication-software button visible. If CurrentSupportBuilder
                // is empty, the buttons made visible in the first pass sit under a group that this
                // method never makes visible.
                foreach (var item in builderSupport.CurrentSupportBuilder)
                {
                    switch (item.ExternalBuilder)
                    {
                        case ExternalExecute.Soft.DEVICENET_BUILDER:
                            ShowMenuDevicenetBuilder();
                            break;

                        case ExternalExecute.Soft.CANOPEN_BUILDER:
                            ShowMenuCanopenBuilder();
                            break;

                        case ExternalExecute.Soft.EIP_BUILDER:
                            ShowMenuEipBuilder();
                            break;

                        case ExternalExecute.Soft.ECAT_BUILDER:
                            ShowMenuEcatBuilder();
                            break;

                        case ExternalExecute.Soft.SCMSoft:
                            ShowMenuScmsoft();
                            break;

                        case ExternalExecute.Soft.Syconnet:
                            ShowMenuSyconnet();
                            break;

                        case ExternalExecute.Soft.Enconfig:
                            ShowMenuEnconfig();
                            break;

                        case ExternalExecute.Soft.FirmwareUpdateTool:
                            ShowMenuFirmwareUpdateTool();
                            break;
                    }
                }
            }
        }

        #region Menu Item

        /// <summary>
        /// Each ShowMenu method makes the communication-software group visible, then shows and
        /// enables one tool button within it.
        /// </summary>
        private void ShowMenuScmsoft()
        {
            barButtonItemCommunicationSoftware.Visibility = BarItemVisibility.Always;
            barButtonItem_Scmsoft.Visibility = BarItemVisibility.Always;
            barButtonItem_Scmsoft.Enabled = true;
        }

        private void ShowMenuSyconnet()
        {
            barButtonItemCommunicationSoftware.Visibility = BarItemVisibility.Always;
            barButtonItem_Syconnet.Visibility = BarItemVisibility.Always;
            barButtonItem_Syconnet.Enabled = true;
        }

        private void ShowMenuEnconfig()
        {
            barButtonItemCommunicationSoftware.Visibility = BarItemVisibility.Always;
            barButtonItem_Enconfig.Visibility = BarItemVisibility.Always;
            barButtonItem_Enconfig.Enabled = true;
        }

        private void ShowMenuDevicenetBuilder()
        {
            barButtonItemCommunicationSoftware.Visibility = BarItemVisibility.Always;
            barButtonItem_DeviceNet.Visibility = BarItemVisibility.Always;
            barButtonItem_DeviceNet.Enabled = true;
        }

        private void ShowMenuCanopenBuilder()
        {
            barButtonItemCommunicationSoftware.Visibility = BarItemVisibility.Always;
            barButtonItem_Canopen.Visibility = BarItemVisibility.Always;
            barButtonItem_Canopen.Enabled = true;
        }

        private void ShowMenuFirmwareUpdateTool()
        {
            barButtonItemCommunicationSoftware.Visibility = BarItemVisibility.Always;
            barButtonItem_FirmwareUpdateTool.Visibility = BarItemVisibility.Always;
            barButtonItem_FirmwareUpdateTool.Enabled = true;
        }

        private void ShowMenuEipBuilder()
        {
            barButtonItemCommunicationSoftware.Visibility = BarItemVisibility.Always;
            barButtonItem_Eip.Visibility = BarItemVisibility.Always;
            barButtonItem_Eip.Enabled = true;
        }

        private void ShowMenuEcatBuilder()
        {
            barButtonItemCommunicationSoftware.Visibility = BarItemVisibility.Always;
            barButtonItem_Ecat.Visibility = BarItemVisibility.Always;
            barButtonItem_Ecat.Enabled = true;
        }

        #endregion

        #endregion

    }
}
