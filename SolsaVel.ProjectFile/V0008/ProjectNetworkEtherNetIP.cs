using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// An EtherNet/IP network as the project file keeps it: the master (scanner) node, the adapter
    /// nodes on it, and the buses and connections of the network.
    /// </summary>
    public class ProjectNetworkEtherNetIP : ProjectNetworkBase
    {
        public ProjectNetworkEtherNetIP()
        {
        }

        public ProjectNetworkEtherNetIP(ProjectNodeInfo_EIP_Master masterNode, Guid id)
            : base(id)
        {
            MasterNode = masterNode;
        }

        public ProjectNodeInfo_EIP_Master MasterNode { get; set; }

        public List<ProjectNodeInfo_EIP_Slave> Nodes { get; set; } = new List<ProjectNodeInfo_EIP_Slave>();

        /// <summary>
        /// The EtherNet/IP identities (EDS) of the devices under the master node, in network order;
        /// devices without EtherNet/IP settings are left out.
        /// </summary>
        public List<ProjectEtherNetIp> GetMasterNodeProjectEtherNetIpList()
        {
            return Nodes.Select(x => x.ProjectModule?.ProjectEtherNetIp).Where(x => x != null).ToList();
        }
    }

    /// <summary>
    /// The master node of an EtherNet/IP network: the station's node with its note.
    /// </summary>
    public class ProjectNodeInfo_EIP_Master
    {
        public ProjectNode ProjectNode { get; set; }

        public string UserDefinedAnnotation { get; set; }
    }

    /// <summary>
    /// An adapter node of an EtherNet/IP network, kept through its (first) module.
    /// </summary>
    public class ProjectNodeInfo_EIP_Slave
    {
        public ProjectNodeInfo_EIP_Slave()
        {
        }

        public ProjectNodeInfo_EIP_Slave(ProjectModule projectModule, Guid id, string userDefinedAnnotation)
        {
            ProjectModule = projectModule;
            Id = id;
            UserDefinedAnnotation = userDefinedAnnotation;
        }

        public Guid Id { get; set; }

        public string UserDefinedAnnotation { get; set; }

        public virtual ProjectModule ProjectModule { get; set; }
    }

    /// <summary>
    /// A remote I/O station (AS RTU) on an EtherNet/IP network, kept as a whole node; its module is
    /// the node's main module.
    /// </summary>
    public class ProjectNodeInfo_EIP_AsRtu : ProjectNodeInfo_EIP_Slave
    {
        public ProjectNodeInfo_EIP_AsRtu()
        {
        }

        public ProjectNodeInfo_EIP_AsRtu(ProjectNode projectNode, Guid id, string userDefinedAnnotation)
            : base(null, id, userDefinedAnnotation)
        {
            ProjectNode = projectNode;
        }

        public ProjectNode ProjectNode { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public override ProjectModule ProjectModule
        {
            get => ProjectNode?.GetModuleProject();
            set { }
        }
    }

    public static class ProjectNodeExtension
    {
        /// <summary>
        /// The node's main module: in the first virtual rack, else in the slots of the entity racks.
        /// </summary>
        public static ProjectModule GetModuleProject(this ProjectNode projectNode)
        {
            var module = projectNode.VirtualRackInfoList
                .SelectMany(x => x.ModuleInfoList)
                .FirstOrDefault(x => x.ProjectHardwareConfiguration?.IsMainModule == true);
            return module ?? projectNode.EntityRackInfoList
                .SelectMany(x => x.SlotInfoList)
                .Select(x => x.ModuleInfo)
                .FirstOrDefault(x => x?.ProjectHardwareConfiguration?.IsMainModule == true);
        }
    }
}
