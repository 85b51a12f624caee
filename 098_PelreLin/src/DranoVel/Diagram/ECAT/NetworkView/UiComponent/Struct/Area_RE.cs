// Adapted from 009 (./UiComponent/Struct/Area_RE.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using PelreLin.DranoVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System;
using System.Linq;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent.Struct
{
    /// <summary>
    /// Ring extension area; same layout rules as the hub area, plus the port and main-area flag it
    /// was built with.
    /// </summary>
    internal sealed class Area_RE : Area
    {
        private NodeInfo_ECAT_Base _nodeInfo;
        private Port _portType;
        private uint _reId;
        private bool _isForMainArea;

        private int _groupIndent = 50;

        /// <summary>
        /// isForMainArea defaults to true; port and nodeInfo are only stored, not used in layout.
        /// </summary>
        public Area_RE(NodeInfo_ECAT_Base nodeInfo, Port port, uint reId, DiagramContainer_Scope scopeContainer, bool isForMainArea = true) : base(scopeContainer)
        {
            _nodeInfo = nodeInfo;
            _portType = port;
            ReId = reId;
            IsForMainArea = isForMainArea;
        }

        public uint ReId { get => _reId; private set => _reId = value; }

        public bool IsForMainArea { get => _isForMainArea; private set => _isForMainArea = value; }

        public override void AddGroup(Group newGroup)
        {
            Group lastGroup = SubGroupList.MaxBy(x => x.RelativeY).FirstOrDefault();

            if (lastGroup != null)
            {
                newGroup.RelativeX = lastGroup.RelativeX;
                newGroup.RelativeY = lastGroup.RelativeY + lastGroup.Height + DiagramParameters.CONTAINER_GROUP_DISTANCE;
            }
            else
            {
                newGroup.RelativeX = _mainNode.X + _mainNode.Width + _groupIndent + DiagramParameters.CONTAINER_GROUP_DISTANCE;
                newGroup.RelativeY = 0;
            }

            SubGroupList.Add(newGroup);

            //Alignment
            this.Alignment();
        }

        protected override void Alignment()
        {
            var groupList = SubGroupList.OrderBy(x => x.RelativeY).ToList();

            if (groupList.Any())
            {
                float max_Width = SubGroupList.Max(x => x.Width);

                for (int i = 0; i < groupList.Count(); i++)
                {
                    // Recomputed on every call, so repeated Alignment calls never accumulate the
                    // 70 shift below.
                    groupList[i].RelativeX = _mainNode.X + _mainNode.Width + _groupIndent + DiagramParameters.CONTAINER_GROUP_DISTANCE;

                    if (i > 0)
                    {
                        groupList[i].RelativeY = groupList[i - 1].RelativeY + groupList[i - 1].Height + DiagramParameters.CONTAINER_GROUP_DISTANCE;
                    }
                    else
                    {
                        groupList[i].RelativeY = 0;

                        var firstGroup = groupList[i];
                        // GetFirstNode returns null for a group holding only subgroups, which
                        // would throw here.
                        DiagramShape_Port port0 = firstGroup.GetFirstNode().PortList.FirstOrDefault(x => x.Port == Port.A);
                        if ((port0 != null) && (port0.IsMii == false))
                        {
                            // Example: main node at X 0, width 100, indent 50, distance D gives X
                            // 150+D; a non-MII Port_0 moves it to 80+D.
                            groupList[i].RelativeX -= 70;
                        }
                    }
                    groupList[i].Width = max_Width;
                }

                // Ties in the bottom Y pick one group arbitrarily; equal Y means equal stacking,
                // so height is the same only if heights match.
                Group bottom_Node = SubGroupList.MaxBy(x => x.RelativeY).FirstOrDefault();
                float lastNode_BottomPositionY = bottom_Node.RelativeY + bottom_Node.Height;

                this.Height = lastNode_BottomPositionY + (DiagramParameters.PADDING_SIZE * 2);
                // Padding is added on both sides in each direction, while positions inside start
                // at 0.
                this.Width = groupList[0].RelativeX + max_Width + (DiagramParameters.PADDING_SIZE * 2);
            }
        }
    }
}
