/*
 * Provides the base container for a node's RTU configuration area: bordered, collapsible and
 * headed, with an underlined bold title. Its state property maps onto the container's collapse
 * flag. Reading it gives Collapse or Expand only, and setting NotSupported does nothing. Alignment
 * is empty and Redraw only calls Alignment, so derived classes supply the layout. Derived classes
 * raise compile results through SendCompileNotify and queue cleanup actions in
 * DeferredUnsubscribeActionList. Those actions run in insertion order when the container is
 * disposed.
 */
using SolsaVel;
using SolsaVel.Common;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal class DiagramContainer_RtuArea : DevExpress.XtraDiagram.DiagramContainer, SolsaVel.Common.Utility.ISkinChangeable
    {
        ///<Summary>
        /// Pre-defined
        ///</Summary>
        private static readonly int HEIGHT = 135;
        private static readonly int WIDTH = 400;
        protected SolsaVel.Network.Structure.NodeInfoShell _nodeInfoShell;
        /// <summary>
        /// SetShowInformation changes Value in place rather than replacing this object.
        /// </summary>
        protected ReferenceBool _showInformation;
        protected readonly Guid _nodeId;

        /// <summary>
        /// FIFO queue of cleanup actions. UnsubscribeRtuEvents drains it during Dispose.
        /// </summary>
        protected LinkedList<Action> DeferredUnsubscribeActionList { get; } = new LinkedList<Action>();

        ///<Summary>
        /// Constructor
        ///</Summary>
        public DiagramContainer_RtuArea(SolsaVel.Network.Structure.NodeInfoShell nodeInfoShell, Guid nodeId)
        {
            _nodeInfoShell = nodeInfoShell;
            _nodeId = nodeId;
            _showInformation = new ReferenceBool() { Value = false };
            // Starts collapsed. The setter only writes IsCollapsed when the state differs.
            RtuAreaState = RtuAreaStateType.Collapse;
            Initial();
        }

        ///<Summary>
        /// Event
        ///</Summary>
        public event Action<MyResult> Notify_ModuleCompilerChanged;

        public enum RtuAreaStateType
        {
            NotSupported = 0,
            Collapse,
            Expand
        }

        ///<Summary>
        /// Property
        ///</Summary>
        public RtuAreaStateType RtuAreaState
        {
            get
            {
                // The getter never yields NotSupported.
                if (IsCollapsed)
                    return RtuAreaStateType.Collapse;
                else
                    return RtuAreaStateType.Expand;
            }

            set
            {
                RtuAreaStateType previousState;
                if (IsCollapsed)
                {
                    previousState = RtuAreaStateType.Collapse;
                }
                else
                {
                    previousState = RtuAreaStateType.Expand;
                }

                // NotSupported is ignored and the current collapse state is kept.
                if (value == RtuAreaStateType.NotSupported)
                    return;

                if (previousState != value)
                {
                    // IsCollapsed is only written on an actual change, so setting the current
                    // state leaves the container untouched.
                    IsCollapsed = value == RtuAreaStateType.Collapse ? true : false;
                }
            }
        }

        public Guid NodeId
        {
            get
            {
                return _nodeId;
            }
        }

        ///<Summary>
        /// Public Function
        ///</Summary>
        public void SetShowInformation(bool isShow)
        {
            _showInformation.Value = isShow;
        }

        public virtual void Redraw()
        {
            // The base layout is empty. Derived classes override Alignment or Redraw to place
            // their items.
            Alignment();
        }

        public virtual void Alignment()
        {
        }

        public void ChangeSkin()
        {
            foreach (var item in Items.OfType<SolsaVel.Common.Utility.ISkinChangeable>())
            {
                item.ChangeSkin();
            }

            // Header text and border colours are reapplied after the children, so they follow the
            // new skin.
            Appearance.ForeColor = AutoColorDefine.FromSkin.EIP_RTU_HEADER_TEXT_COLOR;
            Appearance.BorderColor = AutoColorDefine.FromSkin.EIP_RTU_BORDER_COLOR;
        }

        ///<Summary>
        /// Protected Function
        ///</Summary>
        protected override void Dispose(bool disposing)
        {
            // Cleanup actions run before the base dispose releases the container.
            UnsubscribeRtuEvents();
            base.Dispose(disposing);
        }

        protected void SendCompileNotify(MyResult result)
        {
            // With no subscribers, nothing happens.
            Notify_ModuleCompilerChanged?.Invoke(result);
        }

        protected void UnsubscribeRtuEvents()
        {
            while (DeferredUnsubscribeActionList.Any())
            {
                // Each action is removed before it runs, so it never runs twice. Actions queued
                // while draining also run before the loop ends.
                var firstAction = DeferredUnsubscribeActionList.First.Value;
                DeferredUnsubscribeActionList.RemoveFirst();
                firstAction();
            }
        }

        ///<Summary>
        /// Private Function
        ///</Summary>
        private void Initial()
        {
            //Standard
            this.Padding = new Padding(DiagramParameters.PADDING_SIZE);
            this.Width = WIDTH;
            this.Height = HEIGHT;
            CanResize = false;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            CanAddItems = false;
            CanEdit = false;
            CanSelect = true;
            CanMove = false;
            ItemsCanSelect = true;
            CanCollapse = true;
            Shape = DevExpress.Diagram.Core.StandardContainers.Alternating;
            CollapseContainerButtonPadding = new Padding(DiagramParameters.PADDING_SIZE);
            ShowHeader = true;
            Header = SolsaVel.Language.UserInterface.RtuConfig;
            // The header font is underlined and bold.
            Appearance.Font = new Font("Segoe UI", 9, FontStyle.Underline | FontStyle.Bold);
            Appearance.ForeColor = AutoColorDefine.FromSkin.EIP_RTU_HEADER_TEXT_COLOR;
            Appearance.BorderColor = AutoColorDefine.FromSkin.EIP_RTU_BORDER_COLOR;
            CollapseContainerButtonSize = new SizeF(25, 25);
            Appearance.BorderSize = 1;
            // The area can only be dragged by its header.
            DragMode = DevExpress.Diagram.Core.ContainerDragMode.ByHeader;

            this.CanAttachConnectorBeginPoint = false;
            this.CanAttachConnectorEndPoint = false;
            this.ConnectionPoints = null;
        }
    }
}
