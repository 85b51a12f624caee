using System;
using System.Collections.Generic;
using System.Drawing;
using SolsaVel.Define.Enum;

namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// One node of a station as the project file keeps it: an AH node keeps entity racks with
    /// slots, the other series keep virtual racks with their modules in order.
    /// </summary>
    public class ProjectNode
    {
        public Guid Guid { get; set; }

        public bool IsMaster { get; set; }

        public bool IsNeedRack { get; set; }

        public string Name { get; set; }

        public string Remark { get; set; }

        public RoughProductSeries HostDevice { get; set; }

        public List<ProjectEntityRack> EntityRackInfoList { get; set; } = new List<ProjectEntityRack>();

        public List<ProjectVirtualRack> VirtualRackInfoList { get; set; } = new List<ProjectVirtualRack>();
    }

    public class ProjectVirtualRack
    {
        public Guid Guid { get; set; }

        public string Name { get; set; }

        public Point? Position { get; set; }

        public uint DeviveRangeStartAddressTypeX { get; set; }

        public uint DeviveRangeStartAddressTypeY { get; set; }

        public uint DeviveRangeStartAddressTypeD { get; set; }

        public List<ProjectModule> ModuleInfoList { get; set; } = new List<ProjectModule>();
    }

    public class ProjectEntityRack
    {
        public Guid Guid { get; set; }

        public string Name { get; set; }

        public string ProdClass { get; set; }

        public string ProdCode { get; set; }

        public uint DeviveRangeStartAddressTypeX { get; set; }

        public uint DeviveRangeStartAddressTypeY { get; set; }

        public uint DeviveRangeStartAddressTypeD { get; set; }

        public List<ProjectSlot> SlotInfoList { get; set; } = new List<ProjectSlot>();
    }

    /// <summary>
    /// A module in an entity rack and the slot it stands in.
    /// </summary>
    public class ProjectSlot
    {
        public int? SlotIndex { get; set; }

        public ProjectModule ModuleInfo { get; set; }
    }
}
