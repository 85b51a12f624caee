/*
 * Draws one rack as a DevExpress diagram container with up to three child areas in a row: a label
 * area on the left, which is left out when _isEipRtu is true, then the module area, then the
 * statistics area. Module changes are passed to the module area, after which the statistics text
 * is redrawn and Alignment recomputes each area's X and the container's own width and height. The
 * rack also offers lookups over the module containers and the add-module placeholders, and keeps
 * at most one arrow marker. _isEipRtu is fixed at construction, and each member that uses the
 * label area checks it first, because the label area is never created when it is set.
 */
using System;
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using Obledex.Diagram.AS.DeviceView.Properties;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Appearance;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;

namespace Obledex.Diagram.AS.DeviceView
{
    public sealed class DiagramContainer_VirtualRack : DiagramContainer, ISkinChangeable
    {
        /// <summary>
        /// The same instance is handed to every child area, and GetHeight reads its Value on each
        /// alignment.
        /// </summary>
        private readonly ReferenceBool _showInfomation;
        /// <summary>
        /// Gap in diagram units placed between neighbouring areas and after the last one.
        /// </summary>
        private static readonly float Space = 1;

        private DiagramImage _arrow;
        private DiagramContainer_LabelArea _diagramContainer_LabelArea;
        private DiagramContainer_ModuleArea _diagramContainer_ModuleArea;
        private DiagramContainer_StatsticalDataArea _diagramContainer_StatsticalDataArea;
        private NodeOperatorAS _nodeOperatorAS;
        /// <summary>
        /// When true, _diagramContainer_LabelArea stays null, so Redraw, RefreshRackName and
        /// Alignment test this flag before touching it.
        /// </summary>
        private bool _isEipRtu;

        public DiagramContainer_VirtualRack(
            NodeInfoShell nodeInfoShell,
            Guid nodeId,
            Guid rackId,
            ReferenceBool showInfomation,
            bool isEipRtu = false)
        {
            _nodeOperatorAS = nodeInfoShell.GetNodeOperatorAS();
            Initial();

            NodeId = nodeId;
            RackId = rackId;
            _showInfomation = showInfomation;
            _isEipRtu = isEipRtu;

            // The child areas are only added here. Their X positions are set later, when Alignment
            // runs, for example from Redraw.
            if(!_isEipRtu)
            {
                _diagramContainer_LabelArea = new DiagramContainer_LabelArea(NodeId, RackId, _nodeOperatorAS, _showInfomation);
                Items.Add(_diagramContainer_LabelArea);
            }

            _diagramContainer_StatsticalDataArea = new DiagramContainer_StatsticalDataArea(nodeInfoShell, NodeId, RackId, _showInfomation);
            Items.Add(_diagramContainer_StatsticalDataArea);

            _diagramContainer_ModuleArea = new DiagramContainer_ModuleArea(nodeInfoShell, NodeId, RackId, _showInfomation, _isEipRtu);
            Items.Add(_diagramContainer_ModuleArea);
        }

        public Guid NodeId { get; }
        public Guid RackId { get; }

        public void Redraw()
        {
            if (!_isEipRtu)
            {
                _diagramContainer_LabelArea.Redraw();
            }

            _diagramContainer_StatsticalDataArea.Redraw();

            // If the statistics area is no longer among Items, it is put back so that the
            // Alignment call below counts its width again.
            if (Items.Any(x => x == _diagramContainer_StatsticalDataArea) == false)
            {
                Items.Add(_diagramContainer_StatsticalDataArea);
            }

            _diagramContainer_ModuleArea.Redraw();
            // Runs last because it reads the widths that the Redraw calls above have just
            // produced.
            Alignment();
        }

        public void ClearAllModule()
        {
            _diagramContainer_ModuleArea.ClearAllModule();
        }

        public DiagramContainer_Module_As InsertModule(Guid srcModuleId, Guid dstModuleId, AppendDirection direction)
        {
            var result = _diagramContainer_ModuleArea.InsertModule(srcModuleId, dstModuleId, direction);
            // A module change can alter both the statistics and the module area's width, so the
            // text is refreshed before positions are recomputed.
            RefreshText();
            Alignment();

            return result;
        }

        public DiagramContainer_Module_As AppendModule(Guid moduleId, AppendDirection direction)
        {
            var result = _diagramContainer_ModuleArea.AppendModule(moduleId, direction);
            RefreshText();
            Alignment();

            return result;
        }

        public void RefreshText()
        {
            _diagramContainer_StatsticalDataArea?.Redraw();
        }

        public void RefreshRackName()
        {
            if (!_isEipRtu)
            {
                _diagramContainer_LabelArea?.Redraw();
            }
        }

        public void RemoveModule(Guid moduleId)
        {
            _diagramContainer_ModuleArea.RemoveModule(moduleId);
            RefreshText();
            Alignment();
        }

        public DiagramContainer_Module_As GetFirstModule()
        {
            // Prefers a module whose IsMainModule is set and otherwise takes the first in the
            // list. Returns null when the list is empty.
            return _diagramContainer_ModuleArea.ModuleDiagramContainerList.Where(x => x.GetModuleBase().IsMainModule).FirstOrDefault() ??
                   _diagramContainer_ModuleArea.ModuleDiagramContainerList.FirstOrDefault();
        }

        public System.Collections.Generic.IEnumerable<DiagramContainer_Module_As> GetModules()
        {
            return _diagramContainer_ModuleArea.ModuleDiagramContainerList;
        }

        public DiagramContainer_Module_As GetModule(Guid moduleId)
        {
            return _diagramContainer_ModuleArea.ModuleDiagramContainerList.FirstOrDefault(x => x.ModuleId == moduleId);
        }

        /// <summary>
        /// Only the placeholder's Direction is used, not its position. For modules at X 0, 40 and
        /// 80, Right gives the one at 80 and any other direction gives the one at 0. Returns null
        /// when there are no modules.
        /// </summary>
        public DiagramContainer_Module_As GetNearestModule(DiagramImage_PreAddModule preAddModuleDiagramImage)
        {
            var moduleDiagramContainerList = _diagramContainer_ModuleArea.ModuleDiagramContainerList;

            if (moduleDiagramContainerList.Any() == false)
            {
                return null;
            }

            var moduleDiagramContainerArray = moduleDiagramContainerList.OrderBy(x => x.X);

            if (preAddModuleDiagramImage.Direction == AppendDirection.Right)
            {
                return moduleDiagramContainerArray.Last();
            }

            return moduleDiagramContainerArray.First();
        }

        public DiagramImage_PreAddModule GetPreAddModuleDiagramImage(AppendDirection direction)
        {
            // Returns null when the module area holds no placeholder for that direction.
            return _diagramContainer_ModuleArea.Items.OfType<DiagramImage_PreAddModule>().FirstOrDefault(x => x.Direction == direction);
        }

        public System.Collections.Generic.IEnumerable<DiagramImage_PreAddModule> GetPreAddModuleDiagramImage()
        {
            return _diagramContainer_ModuleArea.Items.OfType<DiagramImage_PreAddModule>();
        }

        public System.Collections.Generic.IEnumerable<DiagramItem> GetAllDiagramItemInModuleArea()
        {
            return _diagramContainer_ModuleArea.Items;
        }

        /// <summary>
        /// Creates a 10×10 arrow whose bottom edge meets the item's top. item.X is shifted by the
        /// module area's X, but Y is not, so an item at Y 5 puts the arrow at Y −5. Later calls do
        /// nothing until ResetArrow clears the field.
        /// </summary>
        public void AddArrowOnTopLeft(DiagramItem item)
        {
            if (_arrow == null)
            {
                _arrow = new DiagramImage
                         {
                             Image = Resources.red_down_arrow_740x740,
                             X = item.X + _diagramContainer_ModuleArea.X,
                             Height = 10,
                             Width = 10,
                             MinSize = new SizeF(1, 1)
                         };

                _arrow.Y = item.Y - _arrow.Height;
                Items.Add(_arrow);
            }
        }

        /// <summary>
        /// Clearing the field is what lets the next AddArrowOnTopLeft call create a new arrow.
        /// </summary>
        public void ResetArrow()
        {
            if (_arrow != null)
            {
                Items.Remove(_arrow);
                _arrow = null;
            }
        }

        public void ChangeSkin()
        {
            // Only direct children that implement ISkinChangeable are updated, and each is left to
            // update its own items.
            foreach (ISkinChangeable item in Items.OfType<ISkinChangeable>())
                item.ChangeSkin();
        }

        private void Initial()
        {
            Padding = new System.Windows.Forms.Padding(0);

            CanResize = false;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderSize = 0;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;

            // The rack itself cannot be edited, moved or selected, but ItemsCanSelect still lets
            // its children, such as the placeholders, be selected.
            CanAddItems = false;
            CanEdit = false;
            CanMove = false;
            CanSelect = false;
            ItemsCanSelect = true;
            CanAttachConnectorBeginPoint = false;
            CanAttachConnectorEndPoint = false;
            CanDelete = false;

            ConnectionPoints = null;
            _arrow = null;

            // Items placed outside the container's bounds, like the arrow when its Y is negative,
            // are not clipped.
            ClipItemsToBounds = false;
        }

        private void Alignment()
        {
            if (!_isEipRtu)
            {
                _diagramContainer_LabelArea.X = 0;
                // Example: with a label width of 50, module X becomes 51. With a module width of
                // 200, statistics X becomes 252 and the rack width becomes 252 plus the statistics
                // width plus 1.
                _diagramContainer_ModuleArea.X = _diagramContainer_LabelArea.X + _diagramContainer_LabelArea.Width + Space;
            }
            else
            {
                _diagramContainer_ModuleArea.X = 0;
            }

            _diagramContainer_StatsticalDataArea.X = _diagramContainer_ModuleArea.X + _diagramContainer_ModuleArea.Width + Space;

            // If the statistics area has been removed from Items, the rack ends one Space after
            // the module area.
            if (Items.Any(x => x == _diagramContainer_StatsticalDataArea))
            {
                this.Width = _diagramContainer_StatsticalDataArea.X + _diagramContainer_StatsticalDataArea.Width + Space;
            }
            else
            {
                this.Width = _diagramContainer_ModuleArea.X + _diagramContainer_ModuleArea.Width + Space;
            }

            // Used only in the _isEipRtu branch below. A rack holding the main module gets one or
            // two module heights depending on _isEipRtu. Any other rack gets 1.5 or 2 module
            // heights depending on whether information is shown, so a module height of 60 gives 90
            // or 120.
            float GetHeight()
            {
                if (_nodeOperatorAS.IsMainModuleRack(RackId))
                {
                    if (!_isEipRtu)
                    {
                        return AppearanceDefine.MODULE_HEIGHT * 2;
                    }
                    else
                    {
                        return AppearanceDefine.MODULE_HEIGHT;
                    }
                }
                else
                {
                    if (!_showInfomation.Value)
                    {
                        return AppearanceDefine.MODULE_HEIGHT + (AppearanceDefine.MODULE_HEIGHT / 2f);
                    }
                    else
                    {
                        return AppearanceDefine.MODULE_HEIGHT * 2;
                    }
                }
            }

            if (!_isEipRtu)
            {
                // With a label area, the rack's height follows that area's height plus one Space.
                this.Height = _diagramContainer_LabelArea.Height + Space;
            }
            else
            {
                this.Height = GetHeight();
            }
        }
    }
}
