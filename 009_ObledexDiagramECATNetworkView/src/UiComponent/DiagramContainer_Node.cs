/*
 * Builds the diagram container for one EtherCAT node from its node info: a module area, a bold
 * name label, and one port shape for each port whose physics type is not None. The constructor
 * sets size, appearance and permissions first, then creates the children, but it does not put them
 * into Items. Derived types must call AddContainer and then Alignment to insert the children and
 * size the container around them. Absolute coordinates are the parent group's or area's absolute
 * position plus the relative offsets. ChangeSkin forwards the call to each skin-aware direct
 * child.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Obledex.Diagram.Base.NetworkView;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;

namespace Obledex.Diagram.ECAT.NetworkView.UiComponent
{
    /// <summary>
    /// Master/Slave的Node
    /// </summary>
    internal class DiagramContainer_Node : DevExpress.XtraDiagram.DiagramContainer, ISkinChangeable
    {
        #region Fields

        /// <summary>
        /// Shared with derived classes, which pass it on to the RE shapes they create and to the
        /// port-position lookup.
        /// </summary>
        protected NodeInfo_ECAT_Base _nodeInfo;
        protected DiagramShape_Label _nodeNameLabel;
        protected DiagramContainer_ModuleArea _moduleArea;
        #endregion

        #region Constructor
        /// <summary>
        /// isNeedRegisterRtuSlotChangedEvent is only passed through to the module area; the
        /// container itself does nothing with it.
        /// </summary>
        public DiagramContainer_Node(NodeInfo_ECAT_Base nodeInfo, bool isNeedRegisterRtuSlotChangedEvent = true)
        {
            this._nodeInfo = nodeInfo;
            // Copied once at construction and exposed through a get-only property.
            this.NodeId = this._nodeInfo.Id;
            // Runs before any child exists, so the 300 x 85 default size holds only until a
            // derived type calls Alignment.
            Initial();

            this._moduleArea = new DiagramContainer_ModuleArea(nodeInfo, isNeedRegisterRtuSlotChangedEvent);

            this.PortList = new List<DiagramShape_Port>();

            // The label is size 7 bold. Only device nodes get text here; any other node keeps the
            // label's default text.
            this._nodeNameLabel = new DiagramShape_Label(7, FontStyle.Bold);
            if (this._nodeInfo is NodeInfo_ECAT_DeviceBase deviceInfo)
            {
                this._nodeNameLabel.SetText(deviceInfo.DeviceInfo.DeviceType.Value);
            }

            //添加Port
            this.InitPort();

            SelectionLayer = UniqueSelectionLayer.NewInstance; //附加一個專屬Node的SelectionLayer，使只選擇單一group
        }
        #endregion

        #region Properties
        /// <summary>
        /// Typed as object, but AbsoluteX and AbsoluteY accept only a Struct.Group or a Struct.Area
        /// here.
        /// </summary>
        public object CustomDefinedParentItem { get; set; }

        /// <summary>
        /// For example, a parent group at AbsoluteX 100 with RelativeX 20 gives 120. Any other
        /// parent, including null, throws NotImplementedException.
        /// </summary>
        public float AbsoluteX
        {
            get
            {
                if (this.CustomDefinedParentItem is Struct.Group g)
                {
                    return g.AbsoluteX + this.RelativeX;
                }
                else if (this.CustomDefinedParentItem is Struct.Area a)
                {
                    return a.AbsoluteX + this.RelativeX;
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
        }

        public float AbsoluteY
        {
            get
            {
                if (this.CustomDefinedParentItem is Struct.Group g)
                {
                    return g.AbsoluteY + this.RelativeY;
                }
                else if (this.CustomDefinedParentItem is Struct.Area a)
                {
                    return a.AbsoluteY + this.RelativeY;
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
        }

        public float RelativeX { get; set; }

        public float RelativeY { get; set; }
        public Guid NodeId { get; }
        public IList<DiagramShape_Port> PortList { get; }
        #endregion
        public NodeInfo_ECAT_Base NodeInfo { get => this._nodeInfo; }
        /// <summary>
        /// Reaches only the direct Items that implement ISkinChangeable, so children that
        /// AddContainer has not yet inserted are skipped.
        /// </summary>
        public void ChangeSkin()
        {
            foreach (var container in this.Items.OfType<ISkinChangeable>())
            {
                container.ChangeSkin();
            }
        }

        /// <summary>
        /// Base sizing: the module area plus one padding on each side. With padding P and an area
        /// 200 wide, the width is 200 + 2P.
        /// </summary>
        public virtual void Alignment()
        {
            this.Width = this._moduleArea.Width + DiagramParameters.PADDING_SIZE * 2;
            this.Height = this._moduleArea.Height + DiagramParameters.PADDING_SIZE * 2;
        }

        /// <summary>
        /// Inserts the ports, then the module area, then the label. Each call adds all of them
        /// again, so call it once per instance.
        /// </summary>
        protected virtual void AddContainer()
        {
            this.Items.AddRange(this.PortList.ToArray());
            this.Items.Add(this._moduleArea);
            this.Items.Add(this._nodeNameLabel);
        }

        private void InitPort()
        {
            // Ports with PhysicsType None get no shape, so PortList can hold fewer entries than
            // Ports, or none at all.
            foreach (PortEtherCAT portInfo in this._nodeInfo.Ports)
            {
                if (portInfo.PhysicsType == PhysicsType.None)
                    continue;

                this.PortList.Add(new DiagramShape_Port(portInfo, this._nodeInfo));
            }
        }

        private void Initial()
        {
            // The slave subclass later resets this Padding to zero; its layout uses the
            // PADDING_SIZE constant directly.
            this.Padding = new System.Windows.Forms.Padding(DiagramParameters.PADDING_SIZE);
            this.Width = WIDTH;
            this.Height = HEIGHT;
            this.CanResize = false;
            this.Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;

            CanAddItems = false;  //不允許新增元件

            this.CanEdit = false;  //無法編輯
            this.CanMove = false;  //無法移動
            this.CanSelect = true; //可以被選取
            ItemsCanSelect = true; //Node內的Item可以被選取
            this.CanDelete = false;//Node不允許刪除
            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.Appearance.BorderSize = DiagramParameters.BORDER_SIZE;
            this.CanAttachConnectorBeginPoint = false;
            this.CanAttachConnectorEndPoint = false;
            // With no connection points and both attach flags off, connectors cannot attach to the
            // node container itself.
            this.ConnectionPoints = null;
            this.ClipItemsToBounds = false;  //元件超出容器時不裁減
        }

        #region Constants
        private static readonly int HEIGHT = 85;
        private static readonly int WIDTH = 300;
        #endregion
    }
}
