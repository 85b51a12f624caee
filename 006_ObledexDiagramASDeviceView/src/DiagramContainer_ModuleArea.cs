/*
 * Lays out the modules of one rack as a single horizontal row inside a diagram container, keeping
 * items packed left to right with a fixed Space gap. Redraw, AppendModule, InsertModule and
 * RemoveModule follow the same sequence: take out the placeholder images, change the modules and
 * their X positions, add placeholders back when _isEipRtu is false, and resize with Alignment.
 * ModuleDiagramContainerList tracks the module containers also held in Items, while placeholder
 * images live only in Items. Vertical offset and container height depend on whether the rack is
 * the main module rack and on the shared show-information flag.
 */
using DevExpress.XtraDiagram;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Appearance;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obledex.Diagram.AS.DeviceView
{
    public class DiagramContainer_ModuleArea : DiagramContainer, ISkinChangeable
    {
        /// <summary>
        /// The ReferenceBool is stored rather than read once, so later layout calls see its current
        /// value; Initial then fixes the container's look and locks it.
        /// </summary>
        public DiagramContainer_ModuleArea(NodeInfoShell nodeInfoShell, Guid nodeId, Guid rackId, ReferenceBool showInfomation, bool isEipRtu = false)
        {
            _nodeInfoShell = nodeInfoShell;
            _nodeOperatorAS = Shared.Operator.GetNodeOperatorAS(_nodeInfoShell);
            ModuleDiagramContainerList = new List<DiagramContainer_Module_As>();
            NodeId = nodeId;
            RackId = rackId;
            _showInfomation = showInfomation;
            _isEipRtu = isEipRtu;
            Initial();
        }

        public Guid NodeId { get; }
        public Guid RackId { get; }
        public List<DiagramContainer_Module_As> ModuleDiagramContainerList { get; }

        /// <summary>
        /// Rebuilds the row from the rack's module list, appending each to the right, so the first
        /// listed module ends up at X = 0. Deleting Items through the diagram also drops any
        /// placeholder images.
        /// </summary>
        public void Redraw()
        {
            var moduleIdList = _nodeOperatorAS.GetRackInfo(RackId).GetModuleBaseList();
            ModuleDiagramContainerList.Clear();
            GetDiagram()?.DeleteItems(Items);

            foreach (var moduleId in moduleIdList)
            {
                var moduleContainer = new DiagramContainer_Module_As(_nodeInfoShell, this, NodeId, RackId, moduleId.Id, _showInfomation);
                AppendModule(moduleContainer, AppendDirection.Right);
            }

            if (!_isEipRtu)
                AddPreAddModuleDiagramImage(NodeId, RackId);

            Alignment();
        }

        /// <summary>
        /// Alignment is not called, so the container keeps its previous size.
        /// </summary>
        public void ClearAllModule()
        {
            ModuleDiagramContainerList.Clear();
            GetDiagram()?.DeleteItems(Items);
        }

        public DiagramContainer_Module_As AppendModule(Guid moduleId, AppendDirection modulePosition)
        {
            // Placeholders go first so a left placeholder's offset is undone and a right
            // placeholder is not taken as the rightmost item.
            RemovePreAddModuleDiagramImage();

            var moduleContainer = new DiagramContainer_Module_As(_nodeInfoShell, this, NodeId, RackId, moduleId, _showInfomation);
            AppendModule(moduleContainer, modulePosition);

            if (!_isEipRtu)
                AddPreAddModuleDiagramImage(NodeId, RackId);

            Alignment();

            return moduleContainer;
        }

        public DiagramContainer_Module_As InsertModule(Guid srcModuleId, Guid dstModuleId, AppendDirection modulePosition)
        {
            RemovePreAddModuleDiagramImage();

            // First throws if dstModuleId is not in the list.
            var dstModuleContainer = ModuleDiagramContainerList.First(x => x.ModuleId == dstModuleId);
            var srcModuleContainer = new DiagramContainer_Module_As(_nodeInfoShell, this, NodeId, RackId, srcModuleId, _showInfomation);

            switch (modulePosition)
            {
                case AppendDirection.Left:
                    srcModuleContainer.X = dstModuleContainer.X;
                    // For example, with the destination at X = 10 and a new width of 5, the new
                    // module takes X = 10 and the destination and everything to its right move to
                    // 15.2 onward.
                    Items.Where(x => x.X >= srcModuleContainer.X).ForEach(x => x.X += srcModuleContainer.Width + Space);
                    break;
                case AppendDirection.Right:
                    srcModuleContainer.X = dstModuleContainer.X + dstModuleContainer.Width + Space;
                    // Items starting at or past the destination's right edge shift by the new
                    // width plus Space, opening the slot right after the destination.
                    Items.Where(x => x.X >= dstModuleContainer.X + dstModuleContainer.Width).ForEach(x => x.X += srcModuleContainer.Width + Space);
                    break;
            }

            srcModuleContainer.Y = GetModulePositionY();
            Items.Add(srcModuleContainer);
            ModuleDiagramContainerList.Add(srcModuleContainer);

            if (!_isEipRtu)
                AddPreAddModuleDiagramImage(NodeId, RackId);

            Alignment();

            return srcModuleContainer;
        }

        public void ChangeSkin()
        {
            // Passes the skin change on to each child item that supports it.
            foreach (var item in Items.OfType<ISkinChangeable>())
            {
                item.ChangeSkin();
            }
        }

        public void RemoveModule(Guid moduleId)
        {
            var removeDiagramContainer = ModuleDiagramContainerList.FirstOrDefault(x => x.ModuleId == moduleId);

            // An unknown id leaves the layout untouched.
            if (removeDiagramContainer == null)
                return;

            RemovePreAddModuleDiagramImage();

            GetDiagram()?.DeleteItems(new[] { removeDiagramContainer });
            ModuleDiagramContainerList.Remove(removeDiagramContainer);

            // Closes the gap: modules to the right of the removed one move left by its width plus
            // Space.
            foreach (var item in ModuleDiagramContainerList.Where(x => x.X > removeDiagramContainer.X))
            {
                item.X -= removeDiagramContainer.Width + Space;
            }

            if (!_isEipRtu)
                AddPreAddModuleDiagramImage(NodeId, RackId);

            Alignment();
        }

        /// <summary>
        /// Y is 0 when _isEipRtu is true, MODULE_HEIGHT for the main module rack, and otherwise
        /// MODULE_HEIGHT / 2 with information hidden or MODULE_HEIGHT with it shown.
        /// </summary>
        private float GetModulePositionY()
        {
            if (_isEipRtu)
                return 0;

            if (_nodeOperatorAS.IsMainModuleRack(RackId))
            {
                return AppearanceDefine.MODULE_HEIGHT;
            }
            else
            {
                if (!_showInfomation.Value)
                {
                    return AppearanceDefine.MODULE_HEIGHT / 2f;
                }
                else
                {

                    return AppearanceDefine.MODULE_HEIGHT;
                }
            }
        }

        private void AppendModule(DiagramContainer_Module_As moduleContainer, AppendDirection direction)
        {
            // The first item always sits at X = 0, whatever the direction.
            if (!Items.Any())
            {
                moduleContainer.X = 0;
                moduleContainer.Y = GetModulePositionY();
                Items.Add(moduleContainer);
                ModuleDiagramContainerList.Add(moduleContainer);
                return;
            }

            if (direction == AppendDirection.Right)
            {
                // MaxBy yields every item tied for the largest X; First takes one of them.
                var item = Items.MaxBy(x => x.X).First();
                moduleContainer.X = item.X + item.Width + Space;
                moduleContainer.Y = GetModulePositionY();
            }
            else
            {
                // Adding on the left puts the new module at X = 0 and repacks the existing modules
                // in X order after it; only modules are moved, so this relies on placeholders
                // having been removed beforehand.
                moduleContainer.X = 0;
                moduleContainer.Y = GetModulePositionY();
                var nextX = moduleContainer.Width + Space;

                foreach (var item in ModuleDiagramContainerList.OrderBy(x => x.X))
                {
                    item.X = nextX;
                    nextX += item.Width + Space;
                }
            }

            Items.Add(moduleContainer);
            ModuleDiagramContainerList.Add(moduleContainer);
        }

        private void AddPreAddModuleDiagramImage(Guid nodeId, Guid rackId)
        {
            // Snapshot of existing placeholders, so a direction already shown is not added twice.
            var diagramImage_PreAddModuleList = Items.OfType<DiagramImage_PreAddModule>().ToList();

            // The left check runs before the right one, so the right placeholder is placed after
            // the modules have been shifted for the left one; Result blocks until each check
            // completes.
            if (_nodeOperatorAS.CanAppendModuleForPreAddModule(rackId, AppendDirection.Left).Result)
            {
                if (!diagramImage_PreAddModuleList.Any(x => x.Direction == AppendDirection.Left))
                    AddPreAddModuleDiagramImage(AppendDirection.Left);
            }

            if (_nodeOperatorAS.CanAppendModuleForPreAddModule(rackId, AppendDirection.Right).Result)
            {
                if (!diagramImage_PreAddModuleList.Any(x => x.Direction == AppendDirection.Right))
                    AddPreAddModuleDiagramImage(AppendDirection.Right);
            }

            // In online mode every placeholder, including those just added, is removed again,
            // undoing the left offset, so none remain.
            if (_nodeOperatorAS.IsOnlineMode())
            {
                diagramImage_PreAddModuleList = Items.OfType<DiagramImage_PreAddModule>().ToList();

                if (diagramImage_PreAddModuleList.Any())
                {
                    foreach (var preAddModule in diagramImage_PreAddModuleList)
                    {
                        if (preAddModule.Direction == AppendDirection.Left)
                            Items.ForEach(x => x.X -= preAddModule.Width + Space);

                        Items.Remove(preAddModule);
                    }
                }
            }
        }

        private void RemovePreAddModuleDiagramImage()
        {
            var diagramImage_PreAddModuleList = Items.OfType<DiagramImage_PreAddModule>().ToList();

            foreach (var preAddModule in diagramImage_PreAddModuleList)
            {
                // All items, the placeholder included, shift left before it is removed, returning
                // the modules to start at X = 0.
                if (preAddModule.Direction == AppendDirection.Left)
                {
                    Items.ForEach(x => x.X -= preAddModule.Width + Space);
                }

                Items.Remove(preAddModule);
            }
        }

        private void AddPreAddModuleDiagramImage(AppendDirection direction)
        {
            var diagramImage_PreAddModule = new DiagramImage_PreAddModule(direction, NodeId, RackId);

            // Placed after the rightmost item; on an empty Items, First throws.
            if (direction == AppendDirection.Right)
            {
                var item = Items.MaxBy(x => x.X).First();
                diagramImage_PreAddModule.X = item.X + item.Width + Space;
                diagramImage_PreAddModule.Y = GetModulePositionY();
            }
            else
            {
                diagramImage_PreAddModule.X = 0;
                diagramImage_PreAddModule.Y = GetModulePositionY();
                // A left placeholder takes X = 0 and the modules are repacked in X order from its
                // width plus Space, each following the previous with one Space gap.
                var moduleDiagramContainerList = ModuleDiagramContainerList.OrderBy(x => x.X).ToList();

                for (var i = 0; i < moduleDiagramContainerList.Count; i++)
                {
                    if (i == 0)
                    {
                        moduleDiagramContainerList[i].X = diagramImage_PreAddModule.Width + Space;
                        continue;
                    }

                    moduleDiagramContainerList[i].X = moduleDiagramContainerList[i - 1].X + moduleDiagramContainerList[i - 1].Width + Space;
                }
            }

            Items.Add(diagramImage_PreAddModule);
        }

        private void Initial()
        {
            // Transparent and borderless; the container itself cannot be edited, moved, selected,
            // deleted or connected, while its items stay selectable and are not clipped to its
            // bounds.
            Padding = new System.Windows.Forms.Padding(1, 1, 1, 1);
            CanResize = false;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderSize = 0;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            CanAddItems = false;
            CanEdit = false;
            CanMove = false;
            CanSelect = false;
            ItemsCanSelect = true;
            CanAttachConnectorBeginPoint = false;
            CanAttachConnectorEndPoint = false;
            CanDelete = false;
            ConnectionPoints = null;
            ClipItemsToBounds = false;
        }

        private void Alignment()
        {
            // With no items the size is left unchanged.
            if (!Items.Any())
            {
                return;
            }
            
            var item = Items.MaxBy(x => x.X).First();
            // Width reaches the right edge of the rightmost item plus 2.
            this.Width = item.X + item.Width + 2;
            this.Height = GetHeight() + 2;

            // Height is MODULE_HEIGHT for the main module rack; otherwise it is the module Y
            // offset plus one module height, 1.5 × MODULE_HEIGHT with information hidden and 2 ×
            // MODULE_HEIGHT with it shown.
            float GetHeight()
            {
                if (_nodeOperatorAS.IsMainModuleRack(RackId))
                {
                    return AppearanceDefine.MODULE_HEIGHT;
                }
                else
                {
                    if (!_showInfomation.Value)
                    {
                        return AppearanceDefine.MODULE_HEIGHT + AppearanceDefine.MODULE_HEIGHT / 2f;
                    }
                    else
                    {
                        return AppearanceDefine.MODULE_HEIGHT * 2;
                    }
                }
            }
        }

        /// <summary>
        /// Gap between neighbouring items, used both when placing and when shifting them.
        /// </summary>
        private static readonly float Space = 0.2f;
        
        private readonly bool _isEipRtu;
        /// <summary>
        /// Shared by reference, so a change made elsewhere alters the Y offset and height on the
        /// next layout call.
        /// </summary>
        private readonly ReferenceBool _showInfomation;
        private NodeOperatorAS _nodeOperatorAS;
        private NodeInfoShell _nodeInfoShell;
    }
}
