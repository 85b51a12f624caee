/*
 * Plain containers describing a node as a tree: a node holds its modules, and each module holds
 * its ports, each with a building block and an IP address string.
 */
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;

namespace SolsaVel.Network.EtherNetIP.Basic
{
    public class NodeBasicInfo
    {
        /// <summary>
        /// The lists start empty rather than null, so modules or ports can be added right after
        /// construction.
        /// </summary>
        public NodeBasicInfo()
        {
            ModuleBasicInfoList = new List<ModuleBasicInfo>();
        }
        public Guid NodeId { get; set; }
        public string NodeUserDefinedName { get; set; }
        public List<ModuleBasicInfo> ModuleBasicInfoList { get; set; }
    }
    public class ModuleBasicInfo
    {
        public ModuleBasicInfo()
        {
            PortBasicInfoList = new List<PortBasicInfo>();
        }
        public Guid ModuleId { get; set; }
        public string ModuleUserDefinedName { get; set; }
        public List<PortBasicInfo> PortBasicInfoList { get; set; }
    }
    public class PortBasicInfo
    {
        public BuildingBlock PortBuildingBlock { get; set; }
        public string IpAddress { get; set; }
    }
}
