// Adapted from 009 (./UiComponent/Struct/Group.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using PelreLin.DranoVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent.Struct
{
    /// <summary>
    /// Row of nodes laid left to right, with child groups stacked below the row; positions are
    /// relative to the parent group or area.
    /// </summary>
    internal sealed class Group: IDiagramBasicComponent
    {
        private Guid _id;
        private DiagramContainer_Scope _diagramContainer_Scope;

        public Group(DiagramContainer_Scope scope,  Group parentItem) 
        {
            _id = Guid.NewGuid();
            ParentItem = parentItem;
            _diagramContainer_Scope = scope;            
            this.SubGroupList = new List<Group>();
            this.MainNodeList = new List<DiagramContainer_Node>();
        }

        public Group(DiagramContainer_Scope scope, Area parentItem) 
        {
            _id = Guid.NewGuid();
            ParentItem = parentItem;
            _diagramContainer_Scope = scope;
            this.SubGroupList = new List<Group>();
            this.MainNodeList = new List<DiagramContainer_Node>();
        }

        #region IDiagramBasicComponent Implementation
        /// <summary>
        /// Sums relative offsets up the parent chain; a parent that is neither Group nor Area
        /// throws.
        /// </summary>
        public float AbsoluteX 
        {
            get
            {
                if (ParentItem is Group parentGroup)
                {
                    return parentGroup.AbsoluteX + this.RelativeX;
                }
                else if (ParentItem is Area parentArea)
                {
                    return parentArea.AbsoluteX + this.RelativeX;
                }
                else 
                {
                    throw new InvalidOperationException();
                }
            }
        }

        public float AbsoluteY
        {
            get
            {
                if (ParentItem is Group parentGroup)
                {
                    return parentGroup.AbsoluteY + this.RelativeY;
                }
                else if (ParentItem is Area parentArea)
                {
                    return parentArea.AbsoluteY + this.RelativeY;
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }
        public float RelativeX { get; set; }
        public float RelativeY { get; set; }
        public float Height { get; set; }
        public float Width { get; set; }
        public object ParentItem { get; }       
        public IList<DiagramContainer_Node> MainNodeList { get; }
        public IList<Group> SubGroupList { get; }
        #endregion

        public DiagramContainer_Node GetFirstNode()
        {
            return MainNodeList.FirstOrDefault();
        }

        /// <summary>
        /// 增加Node
        /// </summary>
        public void AddNode(DiagramContainer_Node newNode)
        {
            // The new node goes after the rightmost node; nodes added in any order still chain off
            // that one.
            DiagramContainer_Node lastNode = this.MainNodeList.MaxBy(x => x.RelativeX).FirstOrDefault();
            if (lastNode != null)
            {
                // A gap is left only when the new node's Port_0 is neither PortB nor FN; otherwise
                // the node butts against the previous one.
                if (newNode.PortList.Any(x => x.Port == Port.A && x.PhysicsType != PhysicsType.PortB && x.PhysicsType != PhysicsType.FN))
                {
                    newNode.RelativeX = lastNode.RelativeX + lastNode.Width + DiagramParameters.CONTAINER_NODE_CONNECTOR_DISTANCE;
                }
                else 
                {
                    newNode.RelativeX = lastNode.RelativeX + lastNode.Width;
                }
                newNode.RelativeY = 0;
            }
            else
            {
                newNode.RelativeX = 0;
                newNode.RelativeY = 0;
            }

            this.MainNodeList.Add(newNode);
            newNode.CustomDefinedParentItem = this;
            if (!_diagramContainer_Scope.Items.Any(x => x == newNode))
            {
                _diagramContainer_Scope.Items.Add(newNode);
            }
        }

        /// <summary>
        /// 增加SubGroupList
        /// </summary>
        public void AddSubGroup(Group newGroup)
        {
            Group lastGroup = this.SubGroupList.MaxBy(x => x.RelativeY).FirstOrDefault();

            // The shift is decided from the current first node and first subgroup, so it can
            // change as groups are added.
            int _subGroupNodeDistance = IsNeedToShiftSubGroupDistance() ? DiagramParameters.CONTAINER_GROUP_DISTANCE : 0;
            if (lastGroup == null) 
            {
                newGroup.RelativeX = _subGroupNodeDistance;
                // Throws when MainNodeList is empty: Max on an empty sequence fails, so a node
                // must be added before any subgroup.
                newGroup.RelativeY = this.MainNodeList.Max(x => x.Height) + DiagramParameters.CONTAINER_GROUP_DISTANCE;
            }
            else 
            {
                newGroup.RelativeX = _subGroupNodeDistance;
                newGroup.RelativeY = lastGroup.RelativeY + lastGroup.Height + DiagramParameters.CONTAINER_GROUP_DISTANCE;
            }

            this.SubGroupList.Add(newGroup);
        }

        public void AlignmentForExtraCall()
        {
            foreach (var node in this.SubGroupList.ToList())
            {
                node.AlignmentForExtraCall();
            }
            Alignment();
        }

        internal void Clear()
        {
            foreach (var item in SubGroupList)
            {
                item.Clear();
            }
            this.SubGroupList.Clear();
            this.MainNodeList.Clear();
        }

        /// <summary>
        /// Order matters: empty subgroups are removed first, then nodes are chained, then subgroups
        /// are stacked and the width is shared.
        /// </summary>
        private void Alignment()
        {
            CheckSubGroupItemsExist();

            //Node
            var mainNodeSortedList = this.MainNodeList.OrderBy(x=>x.RelativeX).ToList();
                        
            // Starts at 1 so the leftmost node keeps its own X; each later node follows the one
            // before it.
            for (int i = 1; i < mainNodeSortedList.Count(); i++) 
            {
                if (mainNodeSortedList[i].PortList.Any(x => x.Port == Port.A && x.PhysicsType != PhysicsType.PortB && x.PhysicsType != PhysicsType.FN))
                {
                    mainNodeSortedList[i].RelativeX = mainNodeSortedList[i - 1].RelativeX + mainNodeSortedList[i - 1].Width + DiagramParameters.CONTAINER_NODE_CONNECTOR_DISTANCE;
                    mainNodeSortedList[i].RelativeY = 0;
                }
                else 
                {
                    mainNodeSortedList[i].RelativeX = mainNodeSortedList[i - 1].RelativeX + mainNodeSortedList[i - 1].Width;
                    mainNodeSortedList[i].RelativeY = 0;
                }
            }

            DiagramContainer_Node mainNodeSorted_Last = this.MainNodeList.MaxBy(x => x.RelativeX).FirstOrDefault();

            DiagramContainer_Node mainNodeSortedHeight_Last = this.MainNodeList.MaxBy(x => x.Height).FirstOrDefault();

            int _subGroupNodeDistance = IsNeedToShiftSubGroupDistance() ? DiagramParameters.CONTAINER_GROUP_DISTANCE : 0;
            // Group
            for (int i = 0; i < this.SubGroupList.Count; i++) 
            {
                if (i == 0)
                {
                    // Throws if there are no main nodes but there are subgroups, since
                    // mainNodeSortedHeight_Last is then null.
                    SubGroupList[0].RelativeY = mainNodeSortedHeight_Last.Height + DiagramParameters.CONTAINER_GROUP_DISTANCE;
                }
                else
                {
                    SubGroupList[i].RelativeY = SubGroupList[i - 1].RelativeY + SubGroupList[i - 1].Height + DiagramParameters.CONTAINER_GROUP_DISTANCE;
                }

                // Only the first subgroup gets the shift; others keep the X they were given when
                // added.
                SubGroupList[0].RelativeX = _subGroupNodeDistance;
            }

            Group subGroup_LastGroup = this.SubGroupList.MaxBy(x => x.RelativeY).FirstOrDefault();

            // With no nodes Width and Height are left unchanged.
            if (mainNodeSorted_Last != null) 
            {
                float sizeWidth = (mainNodeSorted_Last.RelativeX + mainNodeSorted_Last.Width);
                float sizeHeight = mainNodeSortedHeight_Last.Height;

                if (this.SubGroupList.Any())
                {
                    // Subgroup width plus its indent; e.g. nodes ending at 300, subgroup width 280
                    // and shift D=30 gives 310, so the group is 310 wide before padding.
                    var _subGroupSortedWidth = this.SubGroupList.Max(x => x.Width) + _subGroupNodeDistance;
                    if (sizeWidth < _subGroupSortedWidth)
                    {
                        sizeWidth = _subGroupSortedWidth;
                    }
                    sizeHeight = subGroup_LastGroup.RelativeY + subGroup_LastGroup.Height;
                }

                this.Width = sizeWidth + (DiagramParameters.PADDING_SIZE * 2);
                this.Height = sizeHeight + (DiagramParameters.PADDING_SIZE * 2);

                foreach (var subGroup in this.SubGroupList.ToList())
                {
                    // Subgroups are stretched to the shared width less the indent, so they end
                    // flush with the row.
                    subGroup.Width = sizeWidth - _subGroupNodeDistance;
                }
            }
        }

        private void CheckSubGroupItemsExist()
        {
            foreach (var group in this.SubGroupList.ToList())
            {
                if (!group.MainNodeList.Any() && !group.SubGroupList.Any())
                {
                    this.SubGroupList.Remove(group);
                }
            }
        }

        /// <summary>
        /// Subgroups are indented by default; no indent when the first node's lower-left port is
        /// free, or when the first subgroup's node has a lower-left port while this node's Port_0
        /// sits at left center.
        /// </summary>
        private bool IsNeedToShiftSubGroupDistance() 
        {
            bool isShift = true;

            DiagramContainer_Node mainNode =  this.GetFirstNode();

            if (mainNode != null)
            {
                // Check Main Node Need to Shift
                var _portLocation = DiagramPortHelper.GetPosition(mainNode.NodeInfo);
                // Only the first port found at Left_Lower is checked; later Items are skipped by
                // the else chain.
                if (_portLocation.Item2 == DiagramPortHelper.PortPosition.Left_Lower)
                {
                    if (mainNode.PortList.Any(x => x.Port == Port.B && x.PortEtherCAT.ConnectTo == null))
                    {
                        isShift = false;
                    }
                }
                else if (_portLocation.Item3 == DiagramPortHelper.PortPosition.Left_Lower)
                {
                    if (mainNode.PortList.Any(x => x.Port == Port.C && x.PortEtherCAT.ConnectTo == null))
                    {
                        isShift = false;
                    }
                }
                else if (_portLocation.Item4 == DiagramPortHelper.PortPosition.Left_Lower)
                {
                    if (mainNode.PortList.Any(x => x.Port == Port.D && x.PortEtherCAT.ConnectTo == null))
                    {
                        isShift = false;
                    }
                }

                Group firstSubGroup = this.SubGroupList.FirstOrDefault();

                if (firstSubGroup != null) 
                {
                    var _subNodeFirst = firstSubGroup.GetFirstNode();
                    // Throws when the first subgroup has no nodes, since _subNodeFirst is then
                    // null.
                    var _subNodeLocation = DiagramPortHelper.GetPosition(_subNodeFirst.NodeInfo);
                    if (_subNodeLocation.Item2 == DiagramPortHelper.PortPosition.Left_Lower ||
                                _subNodeLocation.Item3 == DiagramPortHelper.PortPosition.Left_Lower ||
                                _subNodeLocation.Item4 == DiagramPortHelper.PortPosition.Left_Lower)
                    {
                        if (_portLocation.Item1 == DiagramPortHelper.PortPosition.Left_Center)
                        {
                            isShift = false;
                        }
                    }
                }

            }

            return isShift;
        }
    }
}
