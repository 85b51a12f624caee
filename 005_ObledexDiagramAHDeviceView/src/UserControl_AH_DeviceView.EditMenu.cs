/*
 * Builds the device view's context menu and bar commands and handles their clicks. The
 * ShowMenuEditModule, ShowMenuEditRack and ShowMenuAddModule methods set each bar item's
 * visibility and put the clicked diagram target in the item's Tag. The click handlers later read
 * that Tag, so a ShowMenu method must run before its item is clicked, or a stale target from an
 * earlier menu is used. Download and Scan build ActionDialogEventArgs and pass them to
 * RaiseNotify_OpenActionDialog. Hit testing picks the selectable item under the mouse, and custom
 * drawing paints images, selection borders and error icons on faulty lines.
 */
using Obledex.Diagram.AH.DeviceView.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Shared;
using Obledex.Diagram.Shared.Forms.ActionDialog;

using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;

using SolsaVel.Communication.AhSeries;

using SolsaVel.Define;
using SolsaVel.Define.Enum;

using SolsaVel.Language;
using Message = SolsaVel.Language.Message;

using SolsaVel.Network;
using SolsaVel.Network.Operator;
using SolsaVel.Network.DeviceBase;

using SolsaVel.ProjectFile.V0008;

using SolsaVel.ViewModel;

using DevExpress.XtraBars;

using DevExpress.XtraDiagram;
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;


namespace Obledex.Diagram.AH.DeviceView
{
    public sealed partial class UserControl_AH_DeviceView : DeviceViewBase
    {
        /// <summary>
        /// Returns false and opens nothing unless the UI is in the Normal state and a node has
        /// focus. Otherwise it requests the Download action dialog and returns true whatever the
        /// dialog result is.
        /// </summary>
        private bool DownloadClickEvent()
        {
            if (UiState != UiState.Normal)
            {
                return false;
            }

            var nodeId = this.CurrentFocus.NodeId;
            if (nodeId == default)
            {
                return false;
            }

            ModuleBase mainModule = _nodeOperator.GetMainModuleBase();

            var args = new ActionDialogEventArgs
            {
                NodeId = nodeId,
                BarAction = CommunicationAction.Download,
                ProtocolType = SolsaVel.Define.Enum.ProtocolType.FixedFormat,
                TaskTab = ActionDialogTaskTab.Download
            };
            RaiseNotify_OpenActionDialog(args);
            return true;
        }

        /// <summary>
        /// The checks run in order: UI state, then simulator connection (the only failure that is
        /// logged), then the scan capability, then the focused node. Unlike DownloadClickEvent, the
        /// result is true only when the dialog returns OK.
        /// </summary>
        private bool ScanClickEvent()
        {
            if (UiState != UiState.Normal)
            {
                return false;
            }

            var nodeId = this.CurrentFocus.NodeId;

            if (_nodeOperator.ConnectorSetting.IsSimulator)
            {
                Log.Write(Level.Warn, Message.SimulatorNotSupport);
                return false;
            }

            // A null HardwareConfiguration does not block the scan. Only a configuration that
            // exists and reports SupportScan as false stops it here.
            if(_nodeOperator.GetMainModuleBase().FieldBus.HardwareConfiguration != null &&
               !_nodeOperator.GetMainModuleBase().FieldBus.HardwareConfiguration.Communication.SupportScan)
            {
                return false;
            }

            if (nodeId == default)
            {
                return false;
            }

            ModuleBase mainModule = _nodeOperator.GetMainModuleBase();

            var args = new ActionDialogEventArgs
            {
                NodeId = nodeId,
                BarAction = CommunicationAction.Scan,
                ProtocolType = SolsaVel.Define.Enum.ProtocolType.FixedFormat,
                TaskTab = ActionDialogTaskTab.Download
            };
            // The Scan action is sent with the Download task tab, the same tab DownloadClickEvent
            // uses.
            return RaiseNotify_OpenActionDialog(args) == DialogResult.OK;
        }

        /// <summary>
        /// The Tag set by the menu methods decides the target. A slot container adds at that slot
        /// index, and a rack area adds to that rack. A null Tag adds to the focused node with no
        /// rack. A Tag of any other type does nothing.
        /// </summary>
        private void BarButtonItemAdd_ItemClick(object sender, ItemClickEventArgs e)
        {
            var slotDiagram = this.barButtonItemAdd.Tag as DiagramContainer_Slot;

            // The slot case must be tested first so that its slot index is passed on. The rack
            // case leaves SlotIndex at its default.
            if (slotDiagram != null)
            {
                var rackModule = new BuildingBlock
                {
                    NodeId = slotDiagram.NodeId,
                    RackId = slotDiagram.RackId,
                    SlotIndex = slotDiagram.SlotIndex
                };

                AddByMouseDoubleClickOnSlotDiagram(rackModule, slotDiagram.SlotIndex);
                return;
            }

            var rackDiagram = this.barButtonItemAdd.Tag as DiagramContainer_EntityRackArea;

            if (rackDiagram != null)
            {
                var rackModule = new BuildingBlock
                {
                    NodeId = rackDiagram.NodeId,
                    RackId = rackDiagram.RackId,
                };

                AddByMouseDoubleClickOnRack(rackModule);
                return;
            }

            if (this.barButtonItemAdd.Tag == null)
            {
                var rackModule = new BuildingBlock
                {
                    NodeId = this.CurrentFocus.NodeId,
                };

                AddByMouseDoubleClickOnRack(rackModule);
            }
        }

        /// <summary>
        /// Asks for confirmation first, and only an explicit No cancels. A Yes rearranges the
        /// device registers in place through the node operator's DeviceRange and logs completion.
        /// </summary>
        private void BarButtonRearrange_ItemClick(object sender, ItemClickEventArgs e)
        {
            var result = MyRestrictMessageBox.ShowDialog(
                Message.TheAddressWillBeRearrange + Message.AreYouSureToContinue,
                Common.Confirm,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1);
            if (result == DialogResult.No)
            {
                return;
            }

            var deviceRange = _nodeOperator.DeviceRange;
            deviceRange.RearrangeDeviceRegister();
            Log.Write(Level.Info, Message.InputOutputDeviceRearrangeCompleted);
        }

        /// <summary>
        /// The click handlers pass true to Cut, Copy, Paste and Delete. The menu methods call
        /// Paste(false) and use its bool result only to decide whether Paste is shown.
        /// </summary>
        private void BarButtonItemCut_ItemClick(object sender, ItemClickEventArgs e)
        {
            Cut(true);
        }

        private void BarButtonItemCopy_ItemClick(object sender, ItemClickEventArgs e)
        {
            Copy(true);
        }

        private void BarButtonItemPaste_ItemClick(object sender, ItemClickEventArgs e)
        {
            Paste(true);
        }

        private void BarButtonItemDelete_ItemClick(object sender, ItemClickEventArgs e)
        {
            Delete(true);
        }

        /// <summary>
        /// The same-type entry passes true and the all-type entry passes false. Both act on the
        /// current focus rather than on a bar item's Tag.
        /// </summary>
        private void BarButtonSameType_ItemClick(object sender, ItemClickEventArgs e)
        {
            ReplaceContainer(this.CurrentFocus, true);
        }

        private void BarButtonAllType_ItemClick(object sender, ItemClickEventArgs e)
        {
            ReplaceContainer(this.CurrentFocus, false);
        }

        /// <summary>
        /// Returns the item itself if it is selectable, or else walks up the parent chain and stops
        /// at the first selectable ancestor. If no ancestor is selectable, the last parent visited
        /// is returned anyway. For example, A, B and C all unselectable with C as the root gives C.
        /// Null is returned only for a null item or for an unselectable item that has no parent.
        /// </summary>
        DiagramItem GetFirstSelectableParentItem(DiagramItem item)
        {
            DiagramItem result = null;
            if (item == null)
            {
                return null;
            }

            if (item.CanSelect)
            {
                return item;
            }

            while (item.ParentItem != null)
            {
                result = item.ParentItem;
                item = item.ParentItem;
                if (item.CanSelect)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Collects every hit that is a caption, an item whose chain can be selected, or a stencil
        /// cell. Entity racks are removed from the candidates. The rest are ordered by the distance
        /// from (0,0) of the point GetControlPoint returns for each item's owning canvas, and the
        /// first is returned, or null when nothing qualifies.
        /// </summary>
        DiagramItem GetFirstSelectableItem(MouseEventArgs e)
        {
            var hit_tmp = this.diagramControl.CalcHitInfo(e.Location);
            List<DiagramItem> canSelectItemList = new List<DiagramItem>();
            // The Where predicate fills canSelectItemList as a side effect. Where is lazy, so the
            // ToList call after it is what makes the predicate run at all, and without ToList the
            // list stays empty.
            hit_tmp.Where(item =>
                {
                    bool canSelect =
                        (item.HitTest == DiagramHitTest.ItemCaption) ||
                        (item.HitTest == DiagramHitTest.Item && item.Item != null && item.Item.IsCanSelectedItemChain) ||
                        (item.HitTest == DiagramHitTest.StencilCell && item.Item != null);
                    if (canSelect)
                    {
                        canSelectItemList.Add(item.Item);
                    }

                    return canSelect;
                })
                .ToList();

            // The mouse location is converted through GetMousePoint and truncated to whole pixels
            // before it is used for every candidate.
            System.Windows.Point mousePoint = GetMousePoint(new Point(e.Location.X, e.Location.Y));
            Point sourcePoint = new Point((int)mousePoint.X, (int)mousePoint.Y);

            canSelectItemList.RemoveAll(x => x is DiagramContainer_EntityRack);

            return canSelectItemList
                .OrderBy(s =>
                {
                    // An item with no view or no owner scores -1, so it sorts ahead of any
                    // measured item. A control point of (3,4) scores 5, and OrderBy keeps hit
                    // order among equal scores.
                    var item = s.GetItemView();
                    if (item == null || item.Owner == null)
                    {
                        return -1;
                    }

                    Point controlLocation = default;
                    controlLocation = UserControl_AH_DeviceView.GetControlPoint(item.Owner as DiagramCanvas, sourcePoint, sourcePoint);

                    return Math.Sqrt(controlLocation.X * controlLocation.X + controlLocation.Y * controlLocation.Y);
                })
                .FirstOrDefault();
        }

        /// <summary>
        /// Events that arrive while the control is being disposed are ignored. When
        /// _canSelectionChanged is false, the event is dropped completely, including the UI state
        /// refresh that SetUiState would do.
        /// </summary>
        private void DiagramControl_SelectionChanged(object sender, DiagramSelectionChangedEventArgs e)
        {
            if (this.Disposing || this.IsDisposed)
                return;

            if (_canSelectionChanged)
            {
                DiagramControl_SelectionChanged();
                SetUiState(UiState, true);
            }
        }

        /// <summary>
        /// Diagram images are always drawn by hand, stretched to the item's size with bilinear
        /// filtering. An unselected item stops there, and any other unselected item is left to the
        /// default drawing. So the error icons below appear only on selected lines.
        /// </summary>
        private void DiagramControl_CustomDrawItem(object sender, CustomDrawItemEventArgs e)
        {
            DiagramImage diagramImage = e.Item as DiagramImage;

            if (diagramImage != null)
            {
                e.GraphicsCache.InterpolationMode = InterpolationMode.Bilinear;

                e.GraphicsCache.DrawImage(
                    (Bitmap)diagramImage.Image,
                    0f,
                    0f,
                    e.Size.Width,
                    e.Size.Height);

                e.Handled = true;
            }

            if (e.Item.IsSelected == false)
                return;

            // Selected items get the skin's selection border color and are drawn in full before
            // any overlay is added.
            e.Appearance.BorderColor = AutoColorDefine.FromSkin.DIAGRAM_SELECTED;

            e.DefaultDraw(CustomDrawItemMode.All);
            e.Handled = true;

            DiagramConnector_RackLine rackLine = e.Item as DiagramConnector_RackLine;

            if (rackLine != null)
            {
                // A rack line that is not established, or established with an error, gets a 10x10
                // error icon centered on the connector's text position. The -5 offsets are half of
                // that size.
                if (rackLine.PortRackLineState == LowPortState.ErrorEstablished ||
                    rackLine.PortRackLineState == LowPortState.NotEstablished)
                {
                    System.Windows.Point pointConnectorText = ((IDiagramConnector)rackLine).Controller().GetTextPosition();

                    e.DefaultDraw(CustomDrawItemMode.Background);
                    e.GraphicsCache.DrawImage(Resources.error_32x32,
                        new Rectangle(new Point((int)pointConnectorText.X - 5, (int)pointConnectorText.Y - 5),
                            new Size(10, 10)));
                    e.Handled = true;
                }
            }
            else
            {
                // An abnormal redundant fiber line gets a 12x12 icon. It is offset -6
                // horizontally, which centers it, and -8 vertically, which puts it 2 pixels above
                // center on the text position.
                DiagramConnector_CpuRedundantLine redundantLine = e.Item as DiagramConnector_CpuRedundantLine;
                if (redundantLine != null && redundantLine.FiberOpticCableStatus == DiagramConnector_CpuRedundantLine.LineStatus.Abnormal)
                {
                    System.Windows.Point pointConnectorText = ((IDiagramConnector)redundantLine).Controller().GetTextPosition();

                    e.DefaultDraw(CustomDrawItemMode.Background);
                    e.GraphicsCache.DrawImage(Resources.error_32x32,
                        new Rectangle(new Point((int)pointConnectorText.X - 6, (int)pointConnectorText.Y - 8),
                            new Size(12, 12)));
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// An IO expansion module offers only Replace with Same Type, with cut, copy, delete and
        /// the all-type replace hidden. Other modules get cut, copy, both replace options and
        /// delete. In every case the Add item is hidden and Paste is shown only when Paste(false)
        /// reports something to paste.
        /// </summary>
        private void ShowMenuEditModule(DetailModuleType detailModuleType = DetailModuleType.None)
        {
            if (detailModuleType == DetailModuleType.IOExpansion)
            {
                this.barSubItemReplace.Visibility = BarItemVisibility.Always;
                this.barButtonSameType.Visibility = BarItemVisibility.Always;
                this.barButtonAllType.Visibility = BarItemVisibility.Never;

                this.barButtonItemCut.Visibility = BarItemVisibility.Never;
                this.barButtonItemCopy.Visibility = BarItemVisibility.Never;

                this.barButtonItemDelete.Visibility = BarItemVisibility.Never;

                this.barButtonItemAdd.Visibility = BarItemVisibility.Never;
            }
            else
            {
                this.barButtonItemCut.Visibility = BarItemVisibility.Always;
                this.barButtonItemCopy.Visibility = BarItemVisibility.Always;

                this.barSubItemReplace.Visibility = BarItemVisibility.Always;
                this.barButtonAllType.Visibility = BarItemVisibility.Always;
                this.barButtonSameType.Visibility = BarItemVisibility.Always;

                this.barButtonItemDelete.Visibility = BarItemVisibility.Always;
                // Clears any rack that ShowMenuEditRack left in the Delete Tag, so that Delete
                // does not act on that rack.
                this.barButtonItemDelete.Tag = null;

                this.barButtonItemAdd.Visibility = BarItemVisibility.Never;
            }

            if (this.Paste(false))
            {
                this.barButtonItemPaste.Visibility = BarItemVisibility.Always;
            }
            else
            {
                this.barButtonItemPaste.Visibility = BarItemVisibility.Never;
            }
        }

        /// <summary>
        /// Handles three cases: a rack area, nothing (null), and any other item, which leaves every
        /// bar item unchanged. For the null case, Paste is shown with a null target when possible,
        /// and otherwise its earlier visibility stays as it was.
        /// </summary>
        private void ShowMenuEditRack(DiagramItem rackItem)
        {
            DiagramContainer_EntityRackArea rackDiagram = rackItem as DiagramContainer_EntityRackArea;

            if (rackDiagram != null)
            {
                this.barSubItemReplace.Visibility = BarItemVisibility.Never;
                this.barButtonAllType.Visibility = BarItemVisibility.Never;
                this.barButtonSameType.Visibility = BarItemVisibility.Never;

                // The rack is stored in the Replace Rack and Add Tags, so those handlers know
                // which rack was clicked.
                this.barButtonItemReplaceRack.Tag = rackDiagram;
                this.barButtonItemReplaceRack.Visibility = BarItemVisibility.Always;

                this.barButtonItemAdd.Tag = rackDiagram;
                this.barButtonItemAdd.Visibility = BarItemVisibility.Always;

                // The main module's rack can never be deleted, cut, copied or pasted over. Only
                // other racks get those items, and the Delete and Paste targets are set to the
                // rack.
                if (_nodeOperator.IsMainModuleRack(rackDiagram.RackId))
                {
                    this.barButtonItemDelete.Visibility = BarItemVisibility.Never;
                    this.barButtonItemCut.Visibility = BarItemVisibility.Never;
                    this.barButtonItemCopy.Visibility = BarItemVisibility.Never;
                    this.barButtonItemPaste.Visibility = BarItemVisibility.Never;
                }
                else
                {
                    this.barButtonItemDelete.Tag = rackDiagram;
                    this.barButtonItemDelete.Visibility = BarItemVisibility.Always;

                    this.barButtonItemCut.Visibility = BarItemVisibility.Always;
                    this.barButtonItemCopy.Visibility = BarItemVisibility.Always;

                    if (this.Paste(false))
                    {
                        this.barButtonItemPaste.Tag = rackDiagram;
                        this.barButtonItemPaste.Visibility = BarItemVisibility.Always;
                    }
                    else
                    {
                        this.barButtonItemPaste.Visibility = BarItemVisibility.Never;
                    }
                }
            }
            else if (rackItem == null)
            {
                if (this.Paste(false))
                {
                    this.barButtonItemPaste.Tag = null;
                    this.barButtonItemPaste.Visibility = BarItemVisibility.Always;
                }
            }
        }

        /// <summary>
        /// Used when an empty spot such as a slot is clicked. Everything except Add and Paste is
        /// hidden, and the clicked item becomes the target of both, which
        /// BarButtonItemAdd_ItemClick then resolves by type.
        /// </summary>
        private void ShowMenuAddModule(DiagramItem product)
        {
            this.barButtonAllType.Visibility = BarItemVisibility.Never;
            this.barButtonSameType.Visibility = BarItemVisibility.Never;
            this.barSubItemReplace.Visibility = BarItemVisibility.Never;

            this.barButtonItemCut.Visibility = BarItemVisibility.Never;
            this.barButtonItemCopy.Visibility = BarItemVisibility.Never;

            this.barButtonItemDelete.Visibility = BarItemVisibility.Never;

            this.barButtonItemReplaceRack.Visibility = BarItemVisibility.Never;

            this.barButtonItemAdd.Tag = product;
            this.barButtonItemAdd.Visibility = BarItemVisibility.Always;

            if (this.Paste(false))
            {
                this.barButtonItemPaste.Tag = product;
                this.barButtonItemPaste.Visibility = BarItemVisibility.Always;
            }
            else
            {
                this.barButtonItemPaste.Visibility = BarItemVisibility.Never;
            }
        }

        /// <summary>
        /// Sets the Run and Stop items from the module's reported state. For a redundant module
        /// both are hidden and their Enabled flags are left as they were. The main module returns
        /// after this step, so its Diagnosis, Module State and rack version items are not refreshed
        /// here.
        /// </summary>
        private void ShowBarButtonOnline(ModuleBase modulebase, bool isRedundantModule = false)
        {
            if (modulebase.IsMainModule)
            {
                if (isRedundantModule)
                {
                    this.barButtonItem_Run.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Stop.Visibility = BarItemVisibility.Never;
                }
                else
                {
                    this.barButtonItem_Run.Visibility = BarItemVisibility.Always;
                    this.barButtonItem_Stop.Visibility = BarItemVisibility.Always;

                    // For the main module, Run, Backup, Commissioning, Mask and BlinkingOff enable
                    // Run and disable Stop. Stop, Error, Warn, Pause and HardwareException do the
                    // reverse, and any other state disables both. For example, Warn enables only
                    // Stop.
                    if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Run ||
                        modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Backup ||
                        modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Commissioning ||
                        modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Mask ||
                        modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.BlinkingOff) 
                    {
                        this.barButtonItem_Run.Enabled = true;
                        this.barButtonItem_Stop.Enabled = false;
                    }
                    else if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Stop ||
                             modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Error ||
                             modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Warn ||
                             modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Pause ||
                             modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.HardwareException)
                    {
                        this.barButtonItem_Run.Enabled = false;
                        this.barButtonItem_Stop.Enabled = true;
                    }
                    else
                    {
                        this.barButtonItem_Run.Enabled = false;
                        this.barButtonItem_Stop.Enabled = false;
                    }
                }

                return;
            }
            else
            {
                if (isRedundantModule)
                {
                    this.barButtonItem_Run.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Stop.Visibility = BarItemVisibility.Never;
                }
                else
                {
                    this.barButtonItem_Run.Visibility = BarItemVisibility.Always;
                    this.barButtonItem_Stop.Visibility = BarItemVisibility.Always;

                    // Other modules recognise fewer states. Only Run or Stop enables one item, so
                    // here Warn disables both.
                    if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.BlinkingOff ||
                        modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Commissioning)
                    {
                        this.barButtonItem_Run.Enabled = false;
                        this.barButtonItem_Stop.Enabled = false;
                    }
                    else if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Run)
                    {
                        this.barButtonItem_Run.Enabled = true;
                        this.barButtonItem_Stop.Enabled = false;
                    }
                    else if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Stop)
                    {
                        this.barButtonItem_Run.Enabled = false;
                        this.barButtonItem_Stop.Enabled = true;
                    }
                    else
                    {
                        this.barButtonItem_Run.Enabled = false;
                        this.barButtonItem_Stop.Enabled = false;
                    }
                }
            }

            // Diagnosis is offered only in the listed states. For an arithmetic module it also
            // depends on bit 10 of the module code read as hex. For example, "0400" is 0x0400,
            // which shifted right by 10 is 1, so the item is shown, while "03FF" gives 0 and hides
            // it. USB and Ethernet module codes never show it.
            if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Run ||
                modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Commissioning ||
                modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.BlinkingOff ||
                modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Stop ||
                modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Warn ||
                modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.HardwareException)
            {
                string moduleCode =
                    modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode;

                if (modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType ==
                    DetailModuleType.ArithmeticModule)
                {
                    if (((moduleCode.ConvertHexStringToUInt16() >> 10 & 0x01) == 0x01))
                    {
                        this.barButtonItem_Diagnosis.Visibility = BarItemVisibility.Always;
                    }
                    else
                    {
                        this.barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;
                    }
                }
                else if (moduleCode.Equals(EnumExtension.GetPrimaryKeyword(ModuleMachineCode.USB)) ||
                         moduleCode.Equals(EnumExtension.GetPrimaryKeyword(ModuleMachineCode.Ethernet)))
                {
                    this.barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;
                }
                else
                {
                    this.barButtonItem_Diagnosis.Visibility = BarItemVisibility.Always;
                }
            }
            else
            {
                this.barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;
            }

            // The Module State item appears only for CPU, arithmetic and DI modules, and only in
            // the same states that allow Diagnosis.
            if (modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.CPU_Module ||
                modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.ArithmeticModule ||
                modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.DI_Module)
            {
                if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Run ||
                    modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Commissioning ||
                    modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.BlinkingOff ||
                    modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Stop ||
                    modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Warn ||
                    modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.HardwareException)
                {
                    this.barButtonItem_ModuleState.Visibility = BarItemVisibility.Always;
                }
                else 
                {
                    this.barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
                }
            }
            else
            {
                this.barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
            }

            #region showRackVersion
            // Reached only for modules that are not the main module, because of the early return
            // above.
            UpdateShowRackVersionButtonItem();
            #endregion
        }
    }
}
