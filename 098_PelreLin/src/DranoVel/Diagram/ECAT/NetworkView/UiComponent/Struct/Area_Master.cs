// Adapted from 009 (./UiComponent/Struct/Area_Master.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using PelreLin.DranoVel.Network.EtherCAT;
using MoreLinq;
using System;
using System.Linq;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent.Struct
{
    /// <summary>
    /// Controller area: groups stack vertically to the right of the main node, all set to the
    /// widest group's width.
    /// </summary>
    internal sealed class Area_Master: Area
    {
        private NodeInfo_ECAT_Master _nodeInfo;

        private int _groupIndent = 40;
        public Area_Master(NodeInfo_ECAT_Master nodeInfo, DiagramContainer_Scope scopeContainer) : base(scopeContainer)
        {
            _nodeInfo = nodeInfo;
        }

        public override void AddGroup(Group newGroup)
        {
            // MaxBy returns every tie; FirstOrDefault takes one and gives null on an empty list.
            Group lastGroup = SubGroupList.MaxBy(x => x.RelativeY).FirstOrDefault();

            if (lastGroup != null)
            {
                newGroup.RelativeX = lastGroup.RelativeX;
                newGroup.RelativeY = lastGroup.RelativeY + lastGroup.Height + DiagramParameters.CONTAINER_GROUP_DISTANCE;
            }
            else 
            {
                // Needs _mainNode set first; AddMainNode must run before the first AddGroup.
                newGroup.RelativeX = _mainNode.X + _mainNode.Width + _groupIndent + DiagramParameters.CONTAINER_GROUP_DISTANCE;
                newGroup.RelativeY = 0;
            }

            this.SubGroupList.Add(newGroup);

            //Alignment
            this.Alignment();
        }

        protected override void Alignment()
        {
            var groupList = SubGroupList.OrderBy(x => x.RelativeY).ToList();

            if (groupList.Any())
            {
                // Width is read before the loop changes it, so every group gets the widest
                // original width.
                float max_Width = SubGroupList.Max(x => x.Width);

                for (int i = 0; i< groupList.Count(); i++) 
                {
                    if (i > 0)
                    {
                        groupList[i].RelativeY = groupList[i - 1].RelativeY + groupList[i - 1].Height + DiagramParameters.CONTAINER_GROUP_DISTANCE;
                    }
                    else 
                    {
                        groupList[i].RelativeY = 0;
                    }
                    // Unlike the hub and ring areas, the first group gets no leftward shift here.
                    groupList[i].RelativeX = _mainNode.X + _mainNode.Width + _groupIndent + DiagramParameters.CONTAINER_GROUP_DISTANCE;
                    groupList[i].Width = max_Width;
                }

                Group bottom_Node = SubGroupList.MaxBy(x => x.RelativeY).FirstOrDefault();
                float lastNode_BottomPositionY = bottom_Node.RelativeY + bottom_Node.Height;

                // Height starts at the area's top, so it includes the offset of the main node only
                // through the groups.
                this.Height = lastNode_BottomPositionY + (DiagramParameters.PADDING_SIZE * 2);
                this.Width = groupList[0].RelativeX + max_Width + (DiagramParameters.PADDING_SIZE * 2);
            }
            else
            {
                // With no groups the size is just the main node's bottom-right corner, with no
                // padding.
                this.Height = _mainNode.Y + _mainNode.Height;
                this.Width = _mainNode.X + _mainNode.Width;
            }

        }
    }
}
