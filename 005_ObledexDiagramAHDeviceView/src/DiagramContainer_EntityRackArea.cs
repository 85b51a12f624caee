/*
 * Draws one rack of a node as a diagram container: a background rack image, one slot container per
 * rack slot, connection ports chosen by the rack's product type, and a state icon. The constructor
 * reads the rack through the node operator from the shared node info, then Redraw rebuilds the
 * slots, sizes the container around them and adds the ports. Modules are placed and removed
 * through the slot containers. A subscription to the rack's image-mode notification swaps the
 * background image and the state icon as the rack state changes, and is undone when the container
 * is disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using DevExpress.XtraEditors;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Appearance;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.ViewModel;
using MoreLinq;

namespace Obledex.Diagram.AH.DeviceView
{
    public class DiagramContainer_EntityRackArea : DiagramContainer, ISkinChangeable
    {
        /// <summary>
        /// Port roles on a rack; the backup members are used only for the second port drawn on a
        /// backup rack, and BottomBackup takes the implicit value 3.
        /// </summary>
        public enum RackPort
        {
            Top = 0,
            Bottom = 1,
            TopBackup = 2,
            BottomBackup
        }

        private readonly NodeInfoShell _nodeInfoShell;
        /// <summary>
        /// Shared flag object handed to every slot container this rack creates.
        /// </summary>
        private readonly ReferenceBool _showInfomation;
        private readonly List<DiagramContainer_Slot> _slotDiagramContainerList;
        private DiagramImage_EntityRack _rackDiagramImage;
        /// <summary>
        /// Cleared and refilled on each Redraw, so GetRackPort only sees ports from the latest
        /// drawing.
        /// </summary>
        private List<DiagramShape_EntityRackPort> _rackPortList;
        /// <summary>
        /// At most one state icon at a time; null when none is shown.
        /// </summary>
        private DiagramImage_Icon _rackModeIcon;

        private NodeOperatorAH _nodeOperator;

        public DiagramContainer_EntityRackArea(
            Guid nodeId,
            Guid rackId,
            NodeInfoShell nodeInfoShell,
            ReferenceBool showInfomation,
            bool isRedundancy = false)
        {
            _rackPortList = new List<DiagramShape_EntityRackPort>();
            _slotDiagramContainerList = new List<DiagramContainer_Slot>();
            NodeId = nodeId;
            RackId = rackId;
            _showInfomation = showInfomation;
            IsRedundancy = isRedundancy;
            _nodeInfoShell = nodeInfoShell;
            // Must be set before Initial and Redraw, which read the rack through this operator.
            _nodeOperator = _nodeInfoShell.GetNodeOperatorAH();
            Initial();
            // The rack image must exist before Redraw, because CreateSlot adds it as the first
            // item.
            var background = _nodeOperator.GetRackImage(rackId) ?? DeviceView.Properties.Resources.rack_318x65;
            _rackDiagramImage = new DiagramImage_EntityRack(background);
            Redraw();
            SubscribeEvent();
        }

        public Guid NodeId { get; }
        public Guid RackId { get; }
        public bool IsRedundancy { get; private set; }

        public IEnumerable<DiagramContainer_Slot> SlotDiagramContainerList => _slotDiagramContainerList;

        /// <summary>
        /// Kept at 1, so slot rectangles keep their image coordinates unchanged.
        /// </summary>
        readonly double ScaleFactor = 1;
        public DiagramContainer_Module_Ah AddModule(Guid moduleId)
        {
            // Finds the slot by the module's slot index from the operator; the NodeId and RackId
            // checks match every slot, since all are created with this rack's ids. Returns null
            // when no slot has that index.
            var slotIndex = _nodeOperator.GetSlotIndex(RackId, moduleId);
            var slot = _slotDiagramContainerList.FirstOrDefault(x => x.SlotIndex == slotIndex && x.NodeId == NodeId && x.RackId == RackId);
            if(slot == null) { return null; }
            return slot.AddModule(moduleId);
        }

        public DiagramShape_EntityRackPort GetRackPort(RackPort rackPortType)
        {
            // Returns null when the rack's product type drew no port of that role, as for
            // TopBackup on a non-backup rack.
            return _rackPortList.FirstOrDefault(x => x.NodeId == NodeId && x.RackPortType == rackPortType && x.RackId == RackId);
        }

        public void RemoveModule(Guid moduleId, int? slotIndex = null)
        {
            // Without an index, the slot is found by the module it holds; with one, that slot is
            // used only if it still holds this module.
            if (slotIndex == null)
            {
                var slot = _slotDiagramContainerList.FirstOrDefault(x => x.ModuleContainer?.ModuleId == moduleId);
                if (slot == null) return;
                slot.RemoveModule();
            }
            else
            {
                // Indexes by list position, which equals the slot index because CreateSlot adds
                // slots in order 0, 1, 2 and so on; an index past the slot count throws.
                var removeSlot = _slotDiagramContainerList.ToList()[(int)slotIndex];
                if (removeSlot.ModuleContainer != null && removeSlot.ModuleContainer.ModuleId == moduleId)
                {
                    removeSlot.RemoveModule();
                }
            }
        }

        public void Redraw()
        {
            // Ports are re-added by Alignment through DrawRackPort, and CreateSlot clears Items,
            // so the old port shapes and the list are both dropped here.
            _rackPortList.Clear();
            CreateSlot();
            Alignment();
        }

        public void ChangeSkin()
        {
            // Only forwards to child items that support skins; the container's own transparent
            // appearance is unchanged.
            foreach (var diagramItem in Items.OfType<ISkinChangeable>())
            {
                diagramItem.ChangeSkin();
            }
        }

        public bool IsBackupRack()
        {
            var rackInfo = _nodeOperator.GetRackInfo(RackId) as EntityRack;
            // True only when the rack name contains that literal substring; this choice decides
            // whether backup ports are drawn.
            return rackInfo.Name.Contains("R1-5A");
        }
        /// <summary>
        /// Makes the rack a fixed-size, movable, selectable block whose children cannot be
        /// selected, edited or connected to directly.
        /// </summary>
        private void Initial()
        {
            Padding = new Padding(0);
            CanResize = false;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderSize = 2;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            CanAddItems = false;
            CanEdit = false;
            CanMove = true;
            CanSelect = true;
            ItemsCanSelect = false;
            CanAttachConnectorBeginPoint = false;
            CanAttachConnectorEndPoint = false;
            CanDelete = false;
            ConnectionPoints = null;
            ClipItemsToBounds = false;
        }

        private void CreateSlot()
        {
            // Rebuilds from scratch: the background image first, so slots are drawn over it, then
            // one slot per operator-reported slot.
            Items.Clear();
            Items.Add(_rackDiagramImage);
            _slotDiagramContainerList.Clear();
            var rackSlotCount = _nodeOperator.GetRackSlotSize(RackId);
            for (var i = 0; i < rackSlotCount; i++)
            {
                var slotRectInfo = _nodeOperator.GetSlotRectInfo(RackId, i);
                slotRectInfo = FromImagePostionToDiagramPostion(slotRectInfo);
                var diagramSlot = new DiagramContainer_Slot(
                    slotRectInfo, 
                    NodeId, 
                    RackId, 
                    i, 
                    _nodeInfoShell,
                    _showInfomation);
                _slotDiagramContainerList.Add(diagramSlot);
                Items.Add(diagramSlot);
                // Each slot draws its own content right after it is added to the rack.
                diagramSlot.Redraw();
            }
        }

        /// <summary>
        /// Keeps X, Y and width scaled by ScaleFactor, but replaces the height with the fixed
        /// module height so all slots are equally tall.
        /// </summary>
        private System.Windows.Rect FromImagePostionToDiagramPostion(
            System.Windows.Rect rect)
        {
            return new System.Windows.Rect(
                rect.X * ScaleFactor,
                rect.Y * ScaleFactor,
                rect.Width * ScaleFactor,
                AppearanceDefine.MODULE_HEIGHT
                );
        }

        private void Alignment()
        {
            // Sizing runs before DrawRackPort, so ports and any state icon do not affect the
            // width.
            if (!Items.Any()) { return; }
            // Width reaches the right edge of the rightmost item plus a 2-unit margin; for a
            // rightmost slot at X 300 with width 18, the width is 320.
            var maxDistanceOfX_Item = Items.MaxBy(x => x.X).First();
            float GetHeight()
            {
                return AppearanceDefine.MODULE_HEIGHT;
            }
            this.Width = maxDistanceOfX_Item.X + maxDistanceOfX_Item.Width + 2;
            this.Height = (GetHeight() + 1);
            _rackDiagramImage.Width = this.Width;
            _rackDiagramImage.Height = AppearanceDefine.MODULE_HEIGHT;
            // The image starts at Y 1 and X 0.5, inside the 1-unit height margin and the 2-unit
            // width margin.
            _rackDiagramImage.Y = 1;
            _rackDiagramImage.X = (float)0.5;
            foreach (var slot in Items.OfType<DiagramContainer_Slot>())
            {
                // Slots are lined up with the image top, overriding the Y taken from the slot
                // rectangle.
                slot.Y = _rackDiagramImage.Y;
            }
            DrawRackPort();
        }
        private void DrawRackPort()
        {
            var isMainRack = _nodeOperator.IsMainModuleRack(RackId);
            var rackInfo = _nodeOperator.GetRackInfo(RackId) as EntityRack;
            var isBackupRack = IsBackupRack();
            // A plain main CPU rack gets only a bottom port; a redundancy CPU rack gets top and
            // bottom, doubled on a backup rack; any other product type gets no ports.
            switch (rackInfo.DdfInfo.Product.ProductInformation.ProdFuncName)
            {
                case DetailModuleType.CPU_Main_Module:
                    DrawRackPortBottom();
                    break;

                case DetailModuleType.CPU_Main_Module_Redundancy:
                    if (isBackupRack)
                    {
                        DrawRackPortTop(true);
                        DrawRackPortBottom(true);
                    }
                    else
                    {
                        DrawRackPortTop(false);
                        DrawRackPortBottom(false);
                    }
                    break;
            }
        }

        private void DrawRackPortTop(bool isBackupRack = false)
        {
            var RackPortRightGap = 3;

            // Sits 8 units below the image top and 3 units from its left edge.
            var portTop = new DiagramShape_EntityRackPort(NodeId, RackId, RackPort.Top, isBackupRack)
            {
                Y = _rackDiagramImage.Y + 8,
                X = _rackDiagramImage.X + RackPortRightGap
            };
            Items.Add(portTop);
            _rackPortList.Add(portTop);
            if (isBackupRack)
            {
                // The backup twin sits 8 units right of the main top port, at the same height.
                var portTop2 = new DiagramShape_EntityRackPort(NodeId, RackId, RackPort.TopBackup, isBackupRack)
                {
                    Y = _rackDiagramImage.Y + 8,
                    X = _rackDiagramImage.X + RackPortRightGap + 8
                };
                Items.Add(portTop2);
                _rackPortList.Add(portTop2);
            }
        }

        private void DrawRackPortBottom(bool isBackupRack = false)
        {
            var RackPortRightGap = 3;

            // Placed at the vertical middle of the rack image; for an image at Y 1 with height H,
            // at 1 + H/2.
            var portBottom = new DiagramShape_EntityRackPort(NodeId, RackId, RackPort.Bottom, isBackupRack)
            {
                Y = (_rackDiagramImage.Y + (_rackDiagramImage.Height / 2)),
                X = _rackDiagramImage.X + RackPortRightGap
            };
            Items.Add(portBottom);
            _rackPortList.Add(portBottom);
            if (isBackupRack)
            {
                // Same height as the main bottom port, 8 units further right.
                var portBottom2 = new DiagramShape_EntityRackPort(NodeId, RackId, RackPort.BottomBackup, isBackupRack)
                {
                    Y = (_rackDiagramImage.Y + (_rackDiagramImage.Height / 2)),
                    X = _rackDiagramImage.X + RackPortRightGap + 8
                };
                Items.Add(portBottom2);
                _rackPortList.Add(portBottom2);
            }
        }

        /// <summary>
        /// Reads the current rack state on each notification; OK states clear the icon, Mismatch
        /// and Error replace it, and HotSwapping leaves any existing icon in place.
        /// </summary>
        private void ChangeImageModeNotify()
        {
            var rackInfo = _nodeOperator.GetRackInfo(RackId) as EntityRack;
            
            switch (rackInfo.RackState)
            {
                case RackState.HotSwapping:
                    ChangeImageNotify(RackState.HotSwapping);
                    break;

                case RackState.Configuration_Ok:
                    ChangeImageNotify(RackState.Configuration_Ok);
                    RemoveErrorIcon();
                    break;

                case RackState.Configuration_Ok_With_Warning:
                    ChangeImageNotify(RackState.Configuration_Ok_With_Warning);
                    RemoveErrorIcon();
                    break;

                case RackState.Mismatch:
                    // ChangeImageNotify has no case for Mismatch or Error, so the background image
                    // stays as it is and only the icon changes.
                    ChangeImageNotify(RackState.Mismatch);
                    AddStateIcon(DeviceView.Properties.Resources.warning_32x32, RackState.Mismatch.GetDisplayName());
                    break;

                case RackState.Error:
                    ChangeImageNotify(RackState.Error);
                    AddStateIcon(DeviceView.Properties.Resources.error_32x32, RackState.Error.GetDisplayName());
                    break;
                default:
                    break;
            }
        }

        private void AddStateIcon(Bitmap bitmap, string errorMessage = null)
        {
            // Removing first keeps a single icon when states change repeatedly.
            RemoveErrorIcon();
            bitmap.MakeTransparent();
            // A 12-unit icon at the left edge, vertically centred: Y is half the container height
            // minus 6.
            _rackModeIcon = new DiagramImage_Icon(bitmap, 12)
            {
                X = 1,
                Y = (Height / 2) - (12 / 2),
            };
            _rackModeIcon.ErrorMessage = errorMessage;
            Items.Add(_rackModeIcon);
        }

        private void RemoveErrorIcon()
        {
            if (_rackModeIcon != null)
            {
                Items.Remove(_rackModeIcon);
                _rackModeIcon = null;
            }
        }
        private void ChangeImageNotify(RackState rackState)
        {
            switch (rackState)
            {
                case RackState.HotSwapping:
                    // Builds the faded image from whatever image is current, not from the
                    // original.
                    _rackDiagramImage.Image = (_rackDiagramImage.Image as Bitmap).TransparentImage(AppearanceDefine.TRANSPARENT_IMAGE);
                    break;

                case RackState.Configuration_Ok:
                case RackState.Configuration_Ok_With_Warning:
                    // Restores the unaltered image kept by the rack image item, undoing any
                    // hot-swap fading.
                    _rackDiagramImage.Image = _rackDiagramImage.OriginalImage;
                    break;
            }
        }

        private void SubscribeEvent()
        {
            var rackInfo = _nodeOperator.GetRackInfo(RackId);
            var entityRack = rackInfo as EntityRack;
            // Registered with this container as the key, which the Disposed handler uses to
            // unsubscribe.
            entityRack.ImageModeChangeNotify.Subscribe(this, ChangeImageModeNotify);
            Disposed += DiagramContainer_EntityRack_Disposed;
        }

        private void DiagramContainer_EntityRack_Disposed(
            object sender, 
            EventArgs e)
        {
            // Guards allow disposal to finish quietly when the operator or the rack is no longer
            // available.
            if (_nodeOperator == null) return;
            var rackInfo = _nodeOperator.GetRackInfo(RackId);
            if (rackInfo == null) return;
            var entityRack = rackInfo as EntityRack;
            entityRack.ImageModeChangeNotify.Unsubscribe(this);
        }
    }
}
