/*
 * Lays out the modules of one rack as a horizontal row inside a fixed, transparent container.
 * Redraw gets the rack's module list from the node operator and empties both Items and
 * ModuleDiagramContainerList. It then builds one module container per module and appends each to
 * the right of the rightmost item. Alignment runs last and sizes the container to the finished
 * row. The vertical offset and the height both depend on whether the rack is the main module rack
 * and on the shared show-information flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Appearance;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Shared;
using MoreLinq;

namespace Obledex.Diagram.IFD.DeviceView
{
    #pragma warning disable CA1506
    internal class DiagramContainer_ModuleArea : DiagramContainer, ISkinChangeable
    {
        /// <summary>
        /// Gap between neighbouring modules: a module at X = 0 with width 10 puts the next one at X
        /// = 10.2.
        /// </summary>
        private const float Space = 0.2f;

        /// <summary>
        /// The same instance is handed to every module container, so its current value decides
        /// label visibility there and the vertical offset here.
        /// </summary>
        private readonly ReferenceBool _showInfomation;

        private readonly NodeInfoShell _nodeInfoShell;

        public DiagramContainer_ModuleArea(NodeInfoShell nodeInfoShell, Guid nodeId, Guid rackId, ReferenceBool showInfomation)
        {
            ModuleDiagramContainerList = new List<DiagramContainer_Module_Ifd>();
            NodeId = nodeId;
            RackId = rackId;
            _nodeInfoShell = nodeInfoShell;
            _showInfomation = showInfomation;

            InitializeComponents();
        }

        public Guid NodeId { get; }

        public Guid RackId { get; }

        /// <summary>
        /// Holds the same module containers that AppendModule adds to Items, so the two collections
        /// must be cleared and filled together.
        /// </summary>
        public List<DiagramContainer_Module_Ifd> ModuleDiagramContainerList { get; }

        public void Redraw()
        {
            List<ModuleBase> moduleBaseList = _nodeInfoShell.GetNodeOperator().GetRackInfo(RackId).GetModuleBaseList();

            // Both collections are emptied so that AppendModule sees an empty Items and places the
            // first module at X = 0.
            ModuleDiagramContainerList.Clear();

            Items.Clear();

            foreach (ModuleBase moduleBase in moduleBaseList)
            {
                DiagramContainer_Module_Ifd moduleContainer = new DiagramContainer_Module_Ifd(this, _nodeInfoShell, NodeId, RackId, moduleBase.Id, _showInfomation);

                AppendModule(moduleContainer, AppendDirection.Right);
            }

            // Sizing runs after every module is placed, so the width reaches the right edge of the
            // last one.
            Alignment();
        }

        public void ChangeSkin()
        {
            foreach (ISkinChangeable container in Items.OfType<ISkinChangeable>())
            {
                container.ChangeSkin();
            }
        }

        /// <summary>
        /// Leaves one module height of space above the modules, where the rotated labels sit; a
        /// non-main rack with information hidden needs only half of it.
        /// </summary>
        private float GetModulePositionY()
        {
            if (_nodeInfoShell.GetNodeOperator().IsMainModuleRack(RackId))
            {
                return AppearanceDefine.MODULE_HEIGHT;
            }

            if (!_showInfomation.Value)
            {
                return AppearanceDefine.MODULE_HEIGHT / 2f;
            }

            return AppearanceDefine.MODULE_HEIGHT;
        }

        /// <summary>
        /// Right appends after the rightmost item. Any other direction puts the new module at X = 0
        /// and shifts the existing ones right in X order, each spaced by Space.
        /// </summary>
        private void AppendModule(DiagramContainer_Module_Ifd moduleContainer, AppendDirection direction)
        {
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
                // MaxBy can return several items tied on X; First picks one of them.
                DiagramItem last = Items.MaxBy(x => x.X).First();

                moduleContainer.X = last.X + last.Width + Space;
                moduleContainer.Y = GetModulePositionY();
            }
            else
            {
                moduleContainer.X = 0;
                moduleContainer.Y = GetModulePositionY();

                // With a new module of width 10, the old modules start at 10.2 and each following
                // one starts at the previous start plus its width plus 0.2.
                float lastX = moduleContainer.Width + Space;

                foreach (DiagramContainer_Module_Ifd container in ModuleDiagramContainerList.OrderBy(x => x.X))
                {
                    container.X = lastX;

                    lastX += container.Width + Space;
                }
            }

            Items.Add(moduleContainer);
            ModuleDiagramContainerList.Add(moduleContainer);
        }

        /// <summary>
        /// The area itself cannot be moved, edited, deleted or selected, but ItemsCanSelect leaves
        /// its module containers selectable.
        /// </summary>
        private void InitializeComponents()
        {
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

        /// <summary>
        /// Width is the right edge of the rightmost item plus 2. Height is the module offset plus
        /// one module height (2H, or 1.5H when the offset is H/2) plus 2. The extra 2 matches the
        /// 1-unit padding set on each side.
        /// </summary>
        private void Alignment()
        {
            if (!Items.Any())
            {
                return;
            }

            DiagramItem first = Items.MaxBy(x => x.X).First();

            float GetHeight()
            {
                if (_nodeInfoShell.GetNodeOperator().IsMainModuleRack(RackId))
                {
                    return 2 * AppearanceDefine.MODULE_HEIGHT;
                }

                if (!_showInfomation.Value)
                {
                    return AppearanceDefine.MODULE_HEIGHT + (AppearanceDefine.MODULE_HEIGHT / 2f);
                }

                return 2 * AppearanceDefine.MODULE_HEIGHT;
            }

            Width = (first.X + first.Width) + 2;
            Height = GetHeight() + 2;
        }
    }
}
