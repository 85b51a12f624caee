/*
 * Draws one node of the network as a container wrapping a node area built from the node info. For
 * any role other than Master it also holds a pre-add node shape to the right of the area. It can
 * also show an arrow image above the node and an error icon on the left. The pre-add shape sits
 * here only while the node area's RTU state is NotSupported or Collapse; otherwise GetPreAddNode
 * hands out the node area's own pre-add shape. Compile results from the node area, and from the
 * RTU area when one is supported, are marshalled onto the diagram's thread. There they add or
 * remove the error icon. Any change to the items is followed by Alignment, which recomputes
 * positions and this container's size.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SolsaVel;
using SolsaVel.Common;
using SolsaVel.Common.Utility;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed class DiagramContainer_Node : DevExpress.XtraDiagram.DiagramContainer, SolsaVel.Common.Utility.ISkinChangeable
    {
        //Pre define
        private DiagramContainer_NodeArea _nodeArea;
        /// <summary>
        /// Stays null for the Master role. Redraw and Alignment only touch it for other roles.
        /// </summary>
        private DiagramShape_PreAddNode _preAddNode;
        /// <summary>
        /// Null when no arrow is shown. At most one arrow exists at a time.
        /// </summary>
        private DevExpress.XtraDiagram.DiagramImage _arrow;
        private static readonly int HEIGHT = 85;
        private static readonly int WIDTH = 300;
        private SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Base _nodeInfoEip;
        /// <summary>
        /// Created once and reused. Whether it is in Items is the error state that the icon checks
        /// rely on.
        /// </summary>
        private DiagramImage_Icon _nodeStateIcon;

        ///<Summary>
        /// Constructor
        ///</Summary>
        public DiagramContainer_Node(SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Base nodeInfoEip, DiagramContainer_NodeGroup.NodeGroupRole groupRole)
        {
            // Sets the default size and flags before children are added. Redraw at the end
            // replaces the size with the laid-out one.
            Initial();

            GroupRole = groupRole;
            _nodeInfoEip = nodeInfoEip;
            this.NodeId = nodeInfoEip.Id;
            _nodeArea = new DiagramContainer_NodeArea(nodeInfoEip, groupRole);
            Items.Add(_nodeArea);
            _nodeArea.Notify_ModulesStateChanged += CompilerNotifyChanged;
            // The constructor scales the 32x32 bitmap to height 20. The initializer then fixes it
            // to 20x20 regardless.
            _nodeStateIcon = new DiagramImage_Icon(Properties.Resources.error_32x32, 20) { Height = 20, Width = 20 };

            if (GroupRole != DiagramContainer_NodeGroup.NodeGroupRole.Master)
            {
                _preAddNode = new DiagramShape_PreAddNode(NodeId, GroupRole);
                Items.Add(_preAddNode);
            }

            // The RTU area is only subscribed to when the node area reports it as supported.
            if (_nodeArea.GetRtuAreaState() != DiagramContainer_RtuArea.RtuAreaStateType.NotSupported)
            {
                _nodeArea.GetRtuArea().Notify_ModuleCompilerChanged += CompilerNotifyChanged;
            }

            Redraw();
        }

        ///<Summary>
        /// Property
        ///</Summary>
        public Guid NodeId { get; }
        public DiagramContainer_NodeGroup.NodeGroupRole GroupRole { get; }
        public float Index { get; set; }

        public bool IsMasterNode
        {
            get
            {
                // Both the node info type and the group role must match. A master info object
                // placed in another role is not a master node.
                return _nodeInfoEip is SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Master && GroupRole == DiagramContainer_NodeGroup.NodeGroupRole.Master;
            }
        }

        public bool IsAsRtuNode
        {
            get
            {
                return _nodeInfoEip is SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_AsRtu && GroupRole == DiagramContainer_NodeGroup.NodeGroupRole.Adapter;
            }
        }

        public bool IsAhRtuNode
        {
            get
            {
                return _nodeInfoEip is SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_AhRtu && GroupRole == DiagramContainer_NodeGroup.NodeGroupRole.Adapter;
            }
        }

        public void AddArrowOnTopMiddle(DevExpress.XtraDiagram.DiagramItem item, bool isSwap = false)
        {
            // Later calls are ignored until ResetArrow runs, so the image chosen by isSwap on the
            // first call is kept.
            if (_arrow == null)
            {
                _arrow = new DevExpress.XtraDiagram.DiagramImage()
                {
                    Image = isSwap ? Properties.Resources.swap_32x32 : Properties.Resources.red_down_arrow_32x32,
                    X = item.X + item.Width / 2 - 8,
                    Height = 16,
                    Width = 16,
                    MinSize = new System.Drawing.SizeF(1f, 1f)
                };
                // The arrow is centred on the item (half of its width 16 is 8) and placed above
                // the container's top edge. For example, an item at X = 40 with width 100 gives
                // arrow X = 82 and Y = -21. ClipItemsToBounds = false keeps it visible.
                _arrow.Y = -_arrow.Height - 5;
                Items.Add(_arrow);
            }
        }

        public void ResetArrow()
        {
            if (_arrow != null)
            {
                Items.Remove(_arrow);
                _arrow = null;
            }
        }

        public bool IsSupportParameterBackup()
        {
            // Reads the EDS info of the first module only. AllModuleBaseList must not be empty, or
            // First throws.
            if (SolsaVel.DescriptionFile.Manager.EdsReader.IsSupportParameterBackup(_nodeInfoEip.AllModuleBaseList.First().FieldBus.EtherNetIp.EdsInfo))
                return true;
            return false;
        }

        public bool IsSupportDataExchangeTableConfiguration()
        {
            return _nodeInfoEip is SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Master;
        }

        public bool IsSupportHardwareConfiguration()
        {
            return _nodeInfoEip is SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Master || _nodeInfoEip is SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_AsRtu;
        }

        ///<Summary>
        /// Public Function
        ///</Summary>
        public void AddModule(DiagramContainer_Module diagramContainer_Module)
        {
            _nodeArea.AddModule(diagramContainer_Module);
            Alignment();
        }

        public void ChangeSkin()
        {
            foreach (var item in Items.OfType<SolsaVel.Common.Utility.ISkinChangeable>())
            {
                item.ChangeSkin();
            }
        }

        ///<Summary>
        /// Internal Function
        ///</Summary>
        internal void Redraw()
        {
            if (GroupRole != DiagramContainer_NodeGroup.NodeGroupRole.Master)
            {
                // Keeps the pre-add shape in Items exactly when the RTU area is unsupported or
                // collapsed. Alignment positions it only in those states.
                var rtuState = _nodeArea.GetRtuAreaState();
                if (rtuState == DiagramContainer_RtuArea.RtuAreaStateType.NotSupported || rtuState == DiagramContainer_RtuArea.RtuAreaStateType.Collapse)
                {
                    if (!Items.OfType<DiagramShape_PreAddNode>().Any())
                    {
                        Items.Add(_preAddNode);
                    }
                }
                else
                {
                    if (Items.OfType<DiagramShape_PreAddNode>().Any())
                    {
                        Items.Remove(_preAddNode);
                    }
                }
            }

            _nodeArea.Redraw();
            Alignment();
        }

        /// <summary>
        /// Same pre-add shape sync as Redraw, but asks the node area for its partial RTU redraw.
        /// </summary>
        internal void RedrawPartialRtu()
        {
            if (GroupRole != DiagramContainer_NodeGroup.NodeGroupRole.Master)
            {
                var rtuState = _nodeArea.GetRtuAreaState();
                if (rtuState == DiagramContainer_RtuArea.RtuAreaStateType.NotSupported || rtuState == DiagramContainer_RtuArea.RtuAreaStateType.Collapse)
                {
                    if (!Items.OfType<DiagramShape_PreAddNode>().Any())
                    {
                        Items.Add(_preAddNode);
                    }
                }
                else
                {
                    if (Items.OfType<DiagramShape_PreAddNode>().Any())
                    {
                        Items.Remove(_preAddNode);
                    }
                }
            }

            _nodeArea.RedrawPartialRtu();
            Alignment();
        }

        internal DiagramContainer_NodeArea GetNodeArea()
        {
            return _nodeArea;
        }

        internal DiagramContainer_RtuArea GetNodeRtuArea()
        {
            return _nodeArea.GetRtuArea();
        }

        internal DiagramShape_PreAddNode GetPreAddNode()
        {
            var rtuStateType = _nodeArea.GetRtuAreaState();
            if (rtuStateType == DiagramContainer_RtuArea.RtuAreaStateType.NotSupported ||
                rtuStateType == DiagramContainer_RtuArea.RtuAreaStateType.Collapse)
            {
                // For the Master role this field is null, so the caller receives null in these two
                // states.
                return _preAddNode;
            }
            else
            {
                return _nodeArea.GetPreAddNode();
            }
        }

        internal DiagramContainer_RtuArea.RtuAreaStateType GetRtuAreaState()
        {
            return _nodeArea.GetRtuAreaState();
        }

        internal void SetRtuAreaState(DiagramContainer_RtuArea.RtuAreaStateType rtuState)
        {
            _nodeArea.SetRtuAreaState(rtuState);
        }

        internal void Alignment()
        {
            var rtuAreaState = _nodeArea.GetRtuAreaState();

            //Node Base
            if (rtuAreaState == DiagramContainer_RtuArea.RtuAreaStateType.NotSupported)
            {
                _nodeArea.X = 0;
            }
            else
            {
                // With RTU support, the area shifts right by the icon width (20) so the error icon
                // has room on the left.
                _nodeArea.X = _nodeStateIcon.Width;

            }

            _nodeArea.Y = 0;

            //Node Base + Container
            if (GroupRole == DiagramContainer_NodeGroup.NodeGroupRole.Master)
            {
                // For example, a node area at X = 20 with width 300 gives 20 + 300 + 6 = 326.
                this.Width = _nodeArea.X + _nodeArea.Width + 2 * DiagramParameters.PADDING_SIZE;
            }
            else if (rtuAreaState == DiagramContainer_RtuArea.RtuAreaStateType.NotSupported || rtuAreaState == DiagramContainer_RtuArea.RtuAreaStateType.Collapse)
            {
                _preAddNode.Width = DiagramParameters.SHAPE_PRE_ADD_NODE_WIDTH;
                _preAddNode.Height = _nodeArea.Height;
                // The pre-add shape follows the node area after one padding and matches its
                // height. For example, X = 20 + 300 + 3 = 323 gives a width of 323 + 60 + 6 = 389.
                _preAddNode.X = _nodeArea.X + _nodeArea.Width + DiagramParameters.PADDING_SIZE;
                _preAddNode.Y = 0;
                this.Width = _preAddNode.X + _preAddNode.Width + 2 * DiagramParameters.PADDING_SIZE;
            }
            else
            {
                this.Width = _nodeArea.X + _nodeArea.Width + 2 * DiagramParameters.PADDING_SIZE;
            }

            this.Height = _nodeArea.Height + 2 * DiagramParameters.PADDING_SIZE;
            if (this.Items.Any(x => x == _nodeStateIcon))
            {
                // Puts the icon near the bottom. With a node area height of 100, Height is 106 and
                // the icon Y is 106 - 30 = 76.
                _nodeStateIcon.Y = this.Height - _nodeStateIcon.Height * 1.5f;
            }
        }

        private void CompilerNotifyChanged(MyResult result)
        {
            // Without a diagram, such as before the node is placed in one, the notification is
            // dropped.
            var topDiagram = GetDiagram();
            if (topDiagram == null)
            {
                return;
            }

            // Item changes run synchronously on the diagram control's thread, because
            // notifications may arrive from other threads.
            topDiagram.Invoke(
                new Action(
                () =>
                {
                    if (result.Result)
                    {
                        if (Items.Any(x => x == _nodeStateIcon))
                        {
                            Items.Remove(_nodeStateIcon);
                            Alignment();
                        }
                    }
                    else
                    {
                        if (!Items.Any(x => x == _nodeStateIcon))
                        {
                            Items.Add(_nodeStateIcon);
                            Alignment();
                        }

                        // The message is refreshed on every failure, even when the icon is already
                        // shown.
                        _nodeStateIcon.ErrorMessage = result.ErrorMessage;
                    }
                }));
        }

        ///<Summary>
        /// Private
        ///</Summary>
        private void Initial()
        {
            //Standard
            this.Padding = new Padding(DiagramParameters.PADDING_SIZE);
            this.Width = WIDTH;
            // Only a starting size. Alignment overwrites both dimensions from the node area.
            this.Height = HEIGHT + DiagramContainer_Module.LOGIC_PORT_AREA_HEIGHT + 10;
            CanResize = false;
            Appearance.BackColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TRANSPARENT;
            CanAddItems = false;
            CanEdit = false;
            CanMove = false;
            CanSelect = false;
            ItemsCanSelect = true;
            CanDelete = false;

            //Border
            Appearance.BorderColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TRANSPARENT;
            this.CanAttachConnectorBeginPoint = false;
            this.CanAttachConnectorEndPoint = false;
            this.ConnectionPoints = null;
            // Needed so the arrow, drawn at a negative Y, is not clipped.
            ClipItemsToBounds = false;

        }
    }
}
