// Adapted from 009 (./UiComponent/Struct/Area_NonFixedHC.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using PelreLin.DranoVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System;
using System.Linq;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent.Struct
{
    /// <summary>
    /// Hub area; lays out like the controller area but may pull the first group left.
    /// </summary>
    internal sealed class Area_NonFixedHC : Area
    {
        private NodeInfo_ECAT_Base _nodeInfo;
        private uint _hcId;

        private int _groupIndent = 50;

        public Area_NonFixedHC(NodeInfo_ECAT_Base nodeInfo, uint hcId, DiagramContainer_Scope scopeContainer) : base(scopeContainer)
        {
            _nodeInfo = nodeInfo;
            HcId = hcId;
        }

        public uint HcId { get => _hcId; private set => _hcId = value; }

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

            this.SubGroupList.Add(newGroup);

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
                    // X is set before the Y branch so the 70 shift on the first group is applied
                    // to the reset value, not added again each run.
                    groupList[i].RelativeX = _mainNode.X + _mainNode.Width + _groupIndent + DiagramParameters.CONTAINER_GROUP_DISTANCE;

                    if (i > 0)
                    {
                        groupList[i].RelativeY = groupList[i - 1].RelativeY + groupList[i - 1].Height + DiagramParameters.CONTAINER_GROUP_DISTANCE;
                    }
                    else
                    {
                        groupList[i].RelativeY = 0;

                        var firstGroup = groupList[i];
                        // Throws if the first group has no nodes; CheckSubGroupItemsExist removes
                        // groups with neither nodes nor subgroups, but a group with only subgroups
                        // still gets here.
                        DiagramShape_Port port0 = firstGroup.GetFirstNode().PortList.FirstOrDefault(x => x.Port == Port.A);
                        if ((port0 != null) && (port0.IsMii == false))
                        {
                            // The first group moves 70 left when its first node's Port_0 is not
                            // MII; with indent 50, later groups stay 70 to the right of it.
                            groupList[i].RelativeX -= 70;
                        }
                    }
                    groupList[i].Width = max_Width;
                }

                Group bottom_Node = SubGroupList.MaxBy(x => x.RelativeY).FirstOrDefault();
                float lastNode_BottomPositionY = bottom_Node.RelativeY + bottom_Node.Height;

                this.Height = lastNode_BottomPositionY + (DiagramParameters.PADDING_SIZE * 2);
                // Width uses the first group's X, which may be the shifted one, so the area is 70
                // narrower in that case.
                this.Width = groupList[0].RelativeX + max_Width + (DiagramParameters.PADDING_SIZE * 2);
            }
        }
    }
}
