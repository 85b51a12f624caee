/*
 * Builds one rack on a DevExpress diagram as a container of child areas: a label area on the left,
 * a slot area that holds the modules, a statistics area on the right, and a shape placed under the
 * slot area. The constructor creates the children and adds all but the statistics area, then calls
 * Redraw. Redraw redraws each child, adds or removes the statistics area according to the
 * show-information flag it shares with the children, and calls Alignment to recompute positions
 * and the container's own size. Module add, remove and lookups are delegated to the slot area. A
 * single optional arrow image can mark an item until ResetArrow clears it.
 */
using DevExpress.Diagram.Core;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Appearance;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using MoreLinq;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.AH.DeviceView
{
    /// <summary>
    /// 機架 UI 元件
    /// </summary>
    public class DiagramContainer_EntityRack : DiagramContainer, ISkinChangeable
    {
        /// <summary>
        /// Gap in diagram units that Alignment adds between neighbouring areas and at the right and
        /// bottom edges of the container.
        /// </summary>
        protected static readonly float Space = 1f;

        /// <summary>
        /// 顯示 "基本資訊" 或 "觸發數據"
        /// </summary>
        protected ReferenceBool _showInfomation;

        /// <summary>
        /// 機架左上側下方的區塊
        /// </summary>
        protected DiagramContainer_LabelArea _diagramContainer_LabelArea;

        /// <summary>
        /// 機架右上側下方的區塊
        /// </summary>
        protected DiagramContainer_EntityRackArea _diagramContainer_EntityRackArea;

        /// <summary>
        /// 機架右側統計區塊 (CPU/ FM/ LM/ AM)
        /// </summary>
        protected DiagramContainer_StatsticalDataAreaAh _diagramContainer_StatsticalDataArea;

        /// <summary>
        /// Shape that Alignment places directly below the slot area and stretches to the slot
        /// area's width.
        /// </summary>
        protected DiagramShape_PreAddEntityRack _diagramShape_PreAddEntityRack;

        /// <summary>
        /// 機架資訊
        /// </summary>
        protected NodeInfoShell _nodeInfoShell;

        /// <summary>
        /// 主站操作
        /// </summary>
        protected NodeOperator _nodeOperator;

        /// <summary>
        /// Holds at most one arrow at a time; null means none is shown. While it is set, both
        /// AddArrow methods do nothing, so ResetArrow must run before a different arrow can appear.
        /// </summary>
        private DiagramImage _arrow;

        /// <summary>
        /// 機架 UI 元件
        /// </summary>
        public DiagramContainer_EntityRack(
            NodeInfoShell nodeInfoShell, Guid nodeId, Guid rackId,
            ReferenceBool showInfomation)
        {
            this._nodeInfoShell = nodeInfoShell;
            NodeId = nodeId;
            RackId = rackId;
            this._showInfomation = showInfomation;

            // Must be set before Redraw runs at the end of the constructor, because Alignment
            // calls IsMainModuleRack on it.
            _nodeOperator = Operator.GetNodeOperator(nodeInfoShell);

            Initial();

            // 機架 中間組件
            _diagramContainer_LabelArea = new DiagramContainer_LabelArea(NodeId,
                RackId, _nodeOperator,
                _showInfomation);

            // 機架 右下方組件
            _diagramContainer_EntityRackArea = new DiagramContainer_EntityRackArea(NodeId,
                RackId, _nodeInfoShell,
                _showInfomation, false);

            // 機架 右側組件
            _diagramContainer_StatsticalDataArea = new DiagramContainer_StatsticalDataAreaAh(_nodeInfoShell,
                NodeId, RackId,
                _showInfomation);

            // The statistics area is created here but deliberately not added to Items; Redraw adds
            // it only when the flag is true.
            _diagramShape_PreAddEntityRack = new DiagramShape_PreAddEntityRack(NodeId, RackId);

            // 配置
            Items.Add(_diagramContainer_LabelArea);
            Items.Add(_diagramContainer_EntityRackArea);
            Items.Add(_diagramShape_PreAddEntityRack);

            // 整體機架 重繪
            Redraw();
        }

        public Guid NodeId { get; set; }
        public Guid RackId { get; set; }

        /// <summary>
        /// Searches only the slot area's direct items and returns the first rack image found, or
        /// null when there is none.
        /// </summary>
        public DiagramImage_EntityRack GetRackDiagramImage()
        {
            var images = _diagramContainer_EntityRackArea.Items.OfType<DiagramImage_EntityRack>();

            if (images.Any()==false)
            {
                return null;
            }

            var image = images.FirstOrDefault();

            return image;
        }

        public DiagramContainer_EntityRackArea GetRackDiagramEntityRackArea()
        {
            return _diagramContainer_EntityRackArea;
        }

        public virtual DiagramContainer_Module_Ah GetFirstModule()
        {
            var containers = _diagramContainer_EntityRackArea.Items.OfType<DiagramContainer_Slot>();

            if (containers.Any()==false)
            {
                return null;
            }

            // MoreLinq's MinBy yields every slot sharing the smallest X, and First picks one of
            // them, giving the leftmost slot. Its ModuleContainer is returned as is, so it can be
            // null, a case GetModule also allows for.
            var firstIndex = containers.MinBy(x => x.X).First();

            var result = firstIndex.ModuleContainer;

            return result;
        }

        public virtual DiagramShape_EntityRackPort GetRackPort(
            DiagramContainer_EntityRackArea.RackPort rackPortType)
        {
            return _diagramContainer_EntityRackArea.GetRackPort(rackPortType);
        }

        public DiagramShape_PreAddEntityRack GetPreAddEntityRack()
        {
            return _diagramShape_PreAddEntityRack;
        }

        public void RefreshText()
        {
            _diagramContainer_StatsticalDataArea.Redraw();
        }

        /// <summary>
        /// Adding a module is delegated to the slot area. The statistics text is then redrawn, and
        /// Alignment recomputes every position from the children's current sizes.
        /// </summary>
        public virtual DiagramContainer_Module_Ah AddModule(Guid moduleId)
        {
            var result = _diagramContainer_EntityRackArea.
                AddModule(moduleId);

            RefreshText();

            this.Alignment();

            return result;
        }

        public virtual void RemoveModule(Guid moduleId)
        {
            _diagramContainer_EntityRackArea.RemoveModule(moduleId, null);

            RefreshText();

            this.Alignment();
        }

        public virtual void Redraw()
        {
            // 重繪
            _diagramContainer_LabelArea.Redraw();
            _diagramContainer_EntityRackArea.Redraw();
            _diagramContainer_StatsticalDataArea.Redraw();

            // The Any check keeps the statistics area from being added twice when Redraw is called
            // repeatedly with the flag on.
            if (_showInfomation.Value==true)
            {
                // Show real time message.
                if (this.Items.Any(x => x==_diagramContainer_StatsticalDataArea)==false)
                {
                    Items.Add(_diagramContainer_StatsticalDataArea);
                }
            }
            else
            {
                // Hide real time message.
                Items.Remove(_diagramContainer_StatsticalDataArea);
            }

            // Must run after the membership change above, because the container width depends on
            // whether the statistics area is currently in Items.
            this.Alignment();
        }

        public void RefreshRackName()
        {
            _diagramContainer_LabelArea.Redraw();
        }

        public virtual DiagramContainer_Module_Ah GetModule(Guid moduleId)
        {
            // Slots without a module are skipped. The result is null when no slot holds a module
            // with this id.
            var slot = _diagramContainer_EntityRackArea.SlotDiagramContainerList.
                FirstOrDefault(x => x.ModuleContainer is not null && x.ModuleContainer.ModuleId==moduleId);
            return slot?.ModuleContainer;
        }

        public DiagramContainer_Slot GetSlot(int? slotIndex)
        {
            // Returns the first slot whose SlotIndex equals the argument, or null when no slot
            // matches.
            return _diagramContainer_EntityRackArea.SlotDiagramContainerList.
                FirstOrDefault(x => x.SlotIndex==slotIndex);
        }

        public System.Collections.Generic.IEnumerable<DiagramContainer_Slot> GetSlots()
        {
            return _diagramContainer_EntityRackArea.SlotDiagramContainerList;
        }

        public void AddArrowOnTopMiddle(
            DiagramItem item,
            bool isSwap = false)
        {
            // Horizontal offset of the arrow from the item's left edge. The item's X is shifted by
            // the slot area's X, e.g. item.X 20 and slot area X 101 give arrow X 127.
            int distance = 6;

            if (_arrow is null)
            {
                _arrow = new DiagramImage
                {
                    Image = isSwap ? global::Obledex.Diagram.AH.DeviceView.Properties.Resources.swap_32x32 : global::Obledex.Diagram.AH.DeviceView.Properties.Resources.red_down_arrow_32x32,
                    X = item.X + this._diagramContainer_EntityRackArea.X + distance,
                    Height = 10,
                    Width = 10,
                    MinSize = new SizeF(1, 1)
                };
                // Places the 10-unit arrow so that its bottom edge touches the top of the slot
                // area.
                _arrow.Y = this._diagramContainer_EntityRackArea.Y - _arrow.Height;
                
                Items.Add(_arrow);
            }
        }

        public void AddArrowOnLeftMiddle(
            DiagramItem item, bool isSwap = false)
        {
            // Negative offset puts the arrow 13 units left of the slot area; Angle 90 rotates the
            // image to point sideways.
            int distance = -13;
            if (_arrow is null)
            {
                _arrow = new DiagramImage
                {
                    Image = isSwap ? global::Obledex.Diagram.AH.DeviceView.Properties.Resources.swap_32x32 : global::Obledex.Diagram.AH.DeviceView.Properties.Resources.red_down_arrow_32x32,
                    X = this._diagramContainer_EntityRackArea.X + distance,
                    Height = 10,
                    Width = 10,
                    MinSize = new SizeF(1, 1),
                    Angle = 90
                };
                // Centres the arrow vertically on the item: item.Y 40 and height 30 give 40 + 15 -
                // 5 = 50. Unlike X in AddArrowOnTopMiddle, item.Y is not shifted by the slot
                // area's Y.
                _arrow.Y = item.Y + item.Height/2 - _arrow.Height/2;

                Items.Add(_arrow);
            }
        }

        public void ResetArrow()
        {
            if (_arrow is not null)
            {
                // The field is also cleared so that the next AddArrow call creates a new image.
                Items.Remove(_arrow);
                _arrow = null;
            }
        }

        public void ChangeSkin()
        {
            // Only direct items are notified. The statistics area receives the skin change only
            // while it is in Items, meaning while information is shown.
            foreach (var item in Items.OfType<ISkinChangeable>())
            {
                item.ChangeSkin();
            }
        }

        /// <summary>
        /// 對齊
        /// </summary>
        protected virtual void Alignment()
        {
            // A backup rack's slot area is pulled 5 units further left. With label width 100, a
            // normal rack gets X 101 and a backup rack gets X 96.
            var distance = 5;
            _diagramContainer_LabelArea.X = 0;
            if (_diagramContainer_EntityRackArea.IsBackupRack() == false)
            {
                _diagramContainer_EntityRackArea.X =
                    _diagramContainer_LabelArea.X +
                    _diagramContainer_LabelArea.Width +
                    Space;
            }
            else
            {
                _diagramContainer_EntityRackArea.X =
                    _diagramContainer_LabelArea.X +
                    _diagramContainer_LabelArea.Width +
                    Space - distance;
            }

            // The slot area sits one module height down when information is shown or when this is
            // the main module rack. Otherwise it sits half a module height down.
            if (_showInfomation.Value==true)
            {
                _diagramContainer_EntityRackArea.Y =
                    AppearanceDefine.MODULE_HEIGHT;

            }
            else if (_nodeOperator.IsMainModuleRack(RackId)==true)
            {
                _diagramContainer_EntityRackArea.Y =
                    AppearanceDefine.MODULE_HEIGHT;
            }
            else
            {
                _diagramContainer_EntityRackArea.Y =
                    AppearanceDefine.MODULE_HEIGHT / 2f;
            }

            // Computed even while the statistics area is hidden, so it is already in place when
            // Redraw adds it. Example: slot area X 101 and width 200 give X 302.
            _diagramContainer_StatsticalDataArea.X =
                _diagramContainer_EntityRackArea.X +
                _diagramContainer_EntityRackArea.Width +
                Space;

            // The width ends after the statistics area when it is shown, otherwise after the slot
            // area, plus one Space in both cases.
            if (this.Items.Any(x => x==_diagramContainer_StatsticalDataArea)==true)
            {
                this.Width =
                    _diagramContainer_StatsticalDataArea.X +
                    _diagramContainer_StatsticalDataArea.Width +
                    Space;
            }
            else
            {
                this.Width =
                    _diagramContainer_EntityRackArea.X +
                    _diagramContainer_EntityRackArea.Width +
                    Space;
            }

            // Height follows only the label area, so it does not grow with the slot area's Y
            // offset or with the shape below it.
            this.Height =
                _diagramContainer_LabelArea.Height +
                Space;

            _diagramShape_PreAddEntityRack.X = _diagramContainer_EntityRackArea.X;
            _diagramShape_PreAddEntityRack.Y =
                _diagramContainer_EntityRackArea.Y +
                _diagramContainer_EntityRackArea.Height;
            _diagramShape_PreAddEntityRack.Width = _diagramContainer_EntityRackArea.Width;
        }

        private void Initial()
        {
            // Fixes the rack in place: it can be selected, but not moved, resized, edited, deleted
            // or connected, and its children cannot be selected.
            this.Padding = new Padding(0);
            this.CanResize = false;
            this.Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.Appearance.BorderColor = Color.Red;
            this.Appearance.BorderSize = 0;
            this.CanAddItems = false;
            this.CanEdit = false;
            this.CanMove = false;
            this.CanSelect = true;
            this.ItemsCanSelect = false;
            this.DragMode = ContainerDragMode.ByHeader;
            this.CanAttachConnectorBeginPoint = false;
            this.CanAttachConnectorEndPoint = false;
            this.CanDelete = false;

            _arrow = null;

            this.ConnectionPoints = null;
            // Children that extend past the container's bounds are drawn in full rather than being
            // cut off.
            this.ClipItemsToBounds = false;
        }
    }
}
