/*
 * Draws one EtherCAT node as a container holding its port shapes, its module area, a name label
 * and a state icon. The constructor builds the module area and ports, sets the label to the device
 * type for devices, and subscribes to the node's PropertyChanged. AddContainer puts these pieces
 * into Items, and Alignment sizes the container around the module area. Later property changes
 * show or hide the state icon, choose its image from the error and run light states, and copy the
 * error message onto it. AbsoluteX and AbsoluteY add the relative offset to the position of the
 * Group or Area set as CustomDefinedParentItem.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent.Struct;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties;
using PelreLin.DranoVel.Network.EtherCAT;
using DevExpress.XtraDiagram;
using Padding = System.Windows.Forms.Padding;
using SolsaVel.Common.Utility;
using SolsaVel.Common.CustomUI.Appearance;
using Obledex.Diagram.Shared;
using Obledex.Diagram.Base.NetworkView;
using PelreLin.DranoVel.Network.EtherCAT.Communication;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView;   

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    internal class DiagramContainer_Node
        : DiagramContainer, ISkinChangeable
    {
        #region Fields
        protected NodeInfo_ECAT_Base _nodeInfo;
        protected DiagramShape_Label _nodeNameLabel;
        protected DiagramImage_Icon _nodeStateIcon;
        protected DiagramContainer_ModuleArea _moduleArea;

        private static readonly int HEIGHT = 85;

        private static readonly int WIDTH = 300;

        #endregion Fields

        #region Constructor
        /// <summary>
        /// isNeedRegisterRtuSlotChangedEvent is passed straight to the module area, where it
        /// decides whether slot changes are followed.
        /// </summary>
        public DiagramContainer_Node(NodeInfo_ECAT_Base nodeInfo, bool isNeedRegisterRtuSlotChangedEvent = true)
        {
            this._nodeInfo = nodeInfo;
            this.NodeId = this._nodeInfo.Id;
            Initial();

            this._moduleArea = new DiagramContainer_ModuleArea(nodeInfo, isNeedRegisterRtuSlotChangedEvent);

            this.PortList = new List<DiagramShape_Port>();

            this._nodeNameLabel = new DiagramShape_Label(7, FontStyle.Bold, -1);
            // The icon is created once here, and Items gains or loses it as ModuleState changes.
            this._nodeStateIcon = new DiagramImage_Icon(Resources.Quarters5_5_16x16, 16);

            if (this._nodeInfo is NodeInfo_ECAT_DeviceBase nodeInfo_device)
            {
                this._nodeNameLabel.SetText(nodeInfo_device.DeviceInfo.DeviceType.Value);
            }

            this.InitPort();
            SelectionLayer = UniqueSelectionLayer.NewInstance;

            _nodeInfo.PropertyChanged += NodeInfo_EtherCAT_PropertyChanged;
        }

        #endregion Constructor

        #region Properties
        /// <summary>
        /// Must hold a Group or Area; any other value, including null, makes AbsoluteX and
        /// AbsoluteY throw.
        /// </summary>
        public Object CustomDefinedParentItem { get; set; }
        /// <summary>
        /// E.g. a Group at AbsoluteX 100 with RelativeX 20 gives 120.
        /// </summary>
        public Single AbsoluteX
        {
            get
            {
                if (this.CustomDefinedParentItem is Group group)
                {
                    return group.AbsoluteX + this.RelativeX;
                }
                else if (this.CustomDefinedParentItem is Area area)
                {
                    return area.AbsoluteX + this.RelativeX;
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
        }

        public Single AbsoluteY
        {
            get
            {
                if (this.CustomDefinedParentItem is Group group)
                {
                    return group.AbsoluteY + this.RelativeY;
                }
                else if (this.CustomDefinedParentItem is Area area)
                {
                    return area.AbsoluteY + this.RelativeY;
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
        }

        public Single RelativeX { get; set; }

        public Single RelativeY { get; set; }

        public Guid NodeId { get; }

        public IList<DiagramShape_Port> PortList { get; }

        public NodeInfo_ECAT_Base NodeInfo { get { return this._nodeInfo; } }

        #endregion Properties

        #region Public Methods

        public void ChangeSkin()
        {
            foreach (ISkinChangeable item in this.Items.OfType<ISkinChangeable>())
            {
                item.ChangeSkin();
            }
        }

        /// <summary>
        /// Puts PADDING_SIZE on each side of the module area, matching the Padding set in Initial,
        /// and reads the module area's size as its own Alignment last left it.
        /// </summary>
        public virtual void Alignment()
        {
            this.Width = this._moduleArea.Width + DiagramParameters.PADDING_SIZE * 2;
            this.Height = this._moduleArea.Height + DiagramParameters.PADDING_SIZE * 2; //上下邊界
        }

        #endregion Public Methods

        #region Protected and Private Methods

        /// <summary>
        /// Adds ports first, then the module area and the label; the state icon is added only when
        /// ModuleState is Fail, and later state changes are handled by
        /// NodeInfo_EtherCAT_PropertyChanged.
        /// </summary>
        protected virtual void AddContainer()
        {
            this.Items.AddRange(this.PortList.ToArray());
            
            this.Items.Add(this._moduleArea);
            this.Items.Add(this._nodeNameLabel);
            if (this._nodeInfo.ModuleState == EcatModuleState.Fail)
            {
                this.Items.Add(this._nodeStateIcon);
            }
        }

        /// <summary>
        /// Only this container's handler is detached here; the module area detaches its own
        /// handlers in its Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this._nodeInfo.PropertyChanged -= this.NodeInfo_EtherCAT_PropertyChanged;

            base.Dispose(disposing);
        }

        private void InitPort()
        {
            // Ports whose PhysicsType is None get no shape.
            foreach (PortEtherCAT port in this._nodeInfo.Ports)
            {
                if (port.PhysicsType == SolsaVel.ProjectFile.V0008.PhysicsType.None)
                {
                    continue;
                }
                this.PortList.Add(new DiagramShape_Port(port, this._nodeInfo));
            }
        }

        private void Initial()
        {
            this.Padding = new Padding(DiagramParameters.PADDING_SIZE);
            this.Width = WIDTH;
            this.Height = HEIGHT;
            this.CanResize = false;
            this.Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.CanAddItems = false;
            this.CanEdit = false;
            this.CanMove = false;
            this.CanSelect = true;
            this.ItemsCanSelect = true;
            this.CanDelete = false;
            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.Appearance.BorderSize = DiagramParameters.BORDER_SIZE;
            this.CanAttachConnectorBeginPoint = false;
            this.CanAttachConnectorEndPoint = false;
            this.ConnectionPoints = null;
            this.ClipItemsToBounds = false;
        }

        private void NodeInfo_EtherCAT_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is not NodeInfo_ECAT_Base baseNodeInfo)
            {
                return;
            }

            if (e.PropertyName is "ModuleState")
            {
                // Any state other than Normal shows the icon, and the Any checks keep it from
                // being added twice or removed when absent.
                if (baseNodeInfo.ModuleState is EcatModuleState.Normal)
                {
                    if (this.Items.Any(x => x == this._nodeStateIcon))
                    {
                        this.Items.Remove(this._nodeStateIcon);
                    }
                }
                else if (this.Items.Any(x => x == this._nodeStateIcon) is false)
                {
                    this.Items.Add(this._nodeStateIcon);
                }
            }
            else if (e.PropertyName is "RunLightState" || e.PropertyName is "ErrorLightState")
            {
                var icon = Resources.empty_16x16;
                switch (baseNodeInfo.ErrorLightState.ToNodeLightState())
                {
                    case NodeLightState.Red:
                        this._nodeStateIcon.Image = Resources.ui_warning_64x64;
                        return;

                    case NodeLightState.Blinking:
                        this._nodeStateIcon.Image = Resources.iconSetRedToBlack4_16x16;
                        return;

                    case NodeLightState.OnOff:
                        icon = Resources.Quarters5_5_16x16;
                        break;
                }

                switch (baseNodeInfo.RunLightState.ToNodeLightState())
                {
                    case NodeLightState.Green:
                        if (sender is NodeInfo_ECAT_Master)
                        {
                            icon = Resources.RefreshAllPivotTable_32x32;
                        }
                        else
                        {
                            icon = Resources.Quarters5_5_16x16;
                        }
                        break;

                    case NodeLightState.Yellow:
                        icon = Resources.iconSetSigns3_16x16;
                        break;

                    case NodeLightState.OnOff:
                        icon = Resources.Quarters5_5_16x16;
                        break;
                }

                this._nodeStateIcon.Image = icon;
            }
            else if (e.PropertyName is "ErrorMessage")
            {
                // The icon carries the node's error message alongside its image.
                this._nodeStateIcon.ErrorMessage = baseNodeInfo.ErrorMessage;
            }
        }

        #endregion Protected and Private Methods
    }
}
