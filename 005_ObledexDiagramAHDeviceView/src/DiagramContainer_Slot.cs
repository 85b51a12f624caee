/*
 * Lays out one rack slot as a fixed, selectable diagram container at a given rectangle. The slot
 * holds at most the one module container that the node operator reports for it. Redraw deletes
 * whatever the slot shows from the diagram and looks up the slot's module. It then either clears
 * ModuleContainer or builds a new module container that fills the slot; RemoveModule clears it the
 * same way. The same file adds rack statistics types that show the total width in millimetres and
 * show or hide the statistics panel by a shared information flag.
 */
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Appearance;
using SolsaVel.Language;
using SolsaVel.Network;
using SolsaVel.Network.Structure;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using System;
using System.Linq;
using System.Drawing.Imaging;

using System.Windows;
using System.Windows.Forms;
using SolsaVel.Network.Operator;

namespace Obledex.Diagram.AH.DeviceView
{
    public sealed class DiagramContainer_Slot : DiagramContainer, ISkinChangeable
    {
        private readonly Rect _rect;
        /// <summary>
        /// A shared flag object handed on to every module container built here, so one change to
        /// its value reaches all of them.
        /// </summary>
        private readonly ReferenceBool _showInfomation;
        private readonly NodeInfoShell _nodeInfoShell;
        private readonly NodeOperatorAH _nodeOperator;


        public DiagramContainer_Slot(Rect slotRect, Guid nodeId, Guid rackId, int? slotIndex, NodeInfoShell nodeInfoShell, ReferenceBool showInfomation)
        {
            Initial();

            _showInfomation = showInfomation;
            _rect = slotRect;
            _nodeInfoShell = nodeInfoShell;
            _nodeOperator = _nodeInfoShell.GetNodeOperatorAH();

            SlotIndex = slotIndex;

            NodeId = nodeId;

            RackId = rackId;

            // The border size is added to the width, so a slot 40 wide with a border size of 2
            // becomes 42.
            this.Width = (float)slotRect.Width + AppearanceDefine.MODULE_BORDER_SIZE;

            this.Height = (float)slotRect.Height;

            X = (float)slotRect.X;
            Y = (float)slotRect.Y;
        }

        public DiagramContainer_Module_Ah ModuleContainer { get; private set; }

        public int? SlotIndex { get; set; }

        public Guid NodeId { get; set; }

        public Guid RackId { get; set; }

        public void ResetBorderColor()
        {
            // Only the color changes; the border keeps its width, so hiding it does not move the
            // slot's contents.
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
        }

        public void Redraw()
        {
            _nodeOperator.GetRackInfo(RackId);
            // When the slot is not yet in a diagram, nothing is deleted and the module lookup
            // still runs.
            this.GetDiagram()?.DeleteItems(Items);

            var moduleScope = _nodeOperator.GetSlotModuleBase(RackId, SlotIndex);
            if (moduleScope == null)
            {
                // An empty slot keeps no items, and ModuleContainer is cleared so GetModule
                // returns null.
                ModuleContainer = null;
                return;
            }

            AddModule(moduleScope.Id);
        }


        public void ChangeSkin()
        {
            // Only direct items that implement ISkinChangeable are re-skinned; other items are
            // skipped.
            foreach (ISkinChangeable skinChangeable in Items.OfType<ISkinChangeable>())
            {
                skinChangeable.ChangeSkin();
            }
        }

        public DiagramContainer_Module_Ah AddModule(Guid moduleId)
        {
            // Redraw deletes the slot's items before calling this, so after a redraw the slot
            // holds just this new module.
            ModuleContainer = new DiagramContainer_Module_Ah(this, NodeId, RackId, moduleId, _nodeInfoShell, _showInfomation);
            AddToContainer(ModuleContainer);
            return ModuleContainer;
        }
        /// <summary>
        /// Retrieves the module container associated with this slot.
        /// </summary>
        /// <returns>The module container, or null if no module is associated.</returns>
        public DiagramContainer_Module_Ah GetModule()
        {
            return ModuleContainer;
        }
        public void RemoveModule()
        {
            this.GetDiagram()?.DeleteItems(Items);
            ModuleContainer = null;
        }

        private void AddToContainer(DiagramContainer_Module_Ah moduleContainer)
        {
            // The module fills the slot from its top-left corner and takes the slot's width, which
            // includes the added border size.
            moduleContainer.X = 0;
            moduleContainer.Y = 0;
            moduleContainer.Width = Width;
            moduleContainer.Height = Height;

            //register to container's Items
            Items.Add(moduleContainer);
        }

        private void Initial()
        {
            CanResize = false;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;

            CanAddItems = false;
            CanEdit = false;
            CanMove = false;
            CanSelect = true;
            CanDelete = false;
            ItemsCanSelect = false;
            Appearance.BorderSize = AppearanceDefine.MODULE_BORDER_SIZE;

            CanAttachConnectorEndPoint = false;
            CanAttachConnectorBeginPoint = false;
            ClipItemsToBounds = false;
        }

    }

    internal class DiagramContainer_StatsticalDataAh : DiagramContainer_StatsticalData
    {
        internal DiagramContainer_StatsticalDataAh(Guid? nodeId, Guid? rackId) : base(nodeId, rackId)
        {
        }

        protected override void RefreshTotalWidth()
        {
            // A TotalWidth of 250 gives the text "250mm" inside the rack-width format.
            _labelTotalWidth.Text = string.Format(
                UserInterface.RackWidth_Format
                , $"{_rawData.TotalWidth}mm");
        }
    }

    public class DiagramContainer_StatsticalDataAreaAh : DiagramContainer_StatsticalDataArea
    {
        public DiagramContainer_StatsticalDataAreaAh(NodeInfoShell nodeInfoShell, Guid nodeId, Guid rackId, ReferenceBool showInfomation)
            : base(nodeInfoShell, nodeId, rackId, showInfomation)
        {
        }

        protected override DiagramContainer_StatsticalData GetDiagramContainer_StatsticalData()
        {
            // The statistics panel is indented on the left by twice the right-label padding.
            return new DiagramContainer_StatsticalDataAh(NodeId, RackId)
            {
                Padding = new Padding(RIGHT_LABEL_PADDING_SIZE * 2, 0, 0, 0)
            };
        }

        protected override void UpdateStatisticalData()
        {
            var nodeOperatorAH = _nodeInfoShell.GetNodeOperatorAH();
            _rackStatistics = nodeOperatorAH.ProductStatistics.GetRackStatistics(RackId);

            SetWarningLabel();

            LabelContainerStatisticalData.Refresh(_rackStatistics);
            LabelContainerStatisticalData.Y = _statsticalDataPositionY;
            // When the information is hidden the panel is removed; when shown it is added only if
            // absent, so repeated updates never add it twice.
            if (!ShowInfomation.Value)
            {
                Items.Remove(LabelContainerStatisticalData);
            }
            else if (!Items.Any(x => x == LabelContainerStatisticalData))
            {
                Items.Add(LabelContainerStatisticalData);
            }

            Height = _height;
            // Width follows the wider of the two labels, for example 120 for a 120-wide panel and
            // an 80-wide warning label.
            Width = Math.Max(LabelContainerStatisticalData.Width, LabelWarningPowerSupplyCurrent.Width);
        }
    }
}
