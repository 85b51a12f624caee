using System;

namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// Where an item stands in a station: node, rack, slot and module, and for a network port the
    /// port, its protocol and the function card port.
    /// </summary>
    public class BuildingBlock
    {
        public BuildingBlock()
        {
        }

        public BuildingBlock(BuildingBlock source)
        {
            NodeId = source.NodeId;
            RackId = source.RackId;
            ModuleId = source.ModuleId;
            SlotIndex = source.SlotIndex;
            PortId = source.PortId;
            Protocol = source.Protocol;
            FunctionCardPhysicalPortId = source.FunctionCardPhysicalPortId;
        }

        /// <summary>Takes every place field of the source.</summary>
        public void CopyFrom(BuildingBlock source)
        {
            NodeId = source.NodeId;
            RackId = source.RackId;
            ModuleId = source.ModuleId;
            SlotIndex = source.SlotIndex;
            PortId = source.PortId;
            Protocol = source.Protocol;
            FunctionCardPhysicalPortId = source.FunctionCardPhysicalPortId;
        }

        public Guid NodeId { get; set; }

        public Guid RackId { get; set; }

        public Guid ModuleId { get; set; }

        public int? SlotIndex { get; set; }

        public int? PortId { get; set; }

        public SolsaVel.Define.Enum.ProtocolType Protocol { get; set; }

        public int? FunctionCardPhysicalPortId { get; set; }

        /// <summary>
        /// Whether the block names no place at all (every id empty, no slot or port).
        /// </summary>
        public bool AllDefault()
        {
            return NodeId == Guid.Empty && RackId == Guid.Empty && ModuleId == Guid.Empty
                && SlotIndex == null && PortId == null && FunctionCardPhysicalPortId == null;
        }

        public override bool Equals(object obj)
        {
            return obj is BuildingBlock other
                && NodeId == other.NodeId
                && RackId == other.RackId
                && ModuleId == other.ModuleId
                && SlotIndex == other.SlotIndex
                && PortId == other.PortId
                && Protocol == other.Protocol
                && FunctionCardPhysicalPortId == other.FunctionCardPhysicalPortId;
        }

        public override int GetHashCode()
        {
            return NodeId.GetHashCode() ^ RackId.GetHashCode() ^ ModuleId.GetHashCode() ^ (SlotIndex ?? -1) ^ (PortId ?? -1);
        }

        /// <summary>Names no place again (as a new block).</summary>
        public void Reset() => CopyFrom(new BuildingBlock());

        /// <summary>Whether both name the same place, whatever protocol page each is on.</summary>
        public bool PartialEquals(BuildingBlock other)
        {
            return other != null && NodeId == other.NodeId && RackId == other.RackId && ModuleId == other.ModuleId
                && SlotIndex == other.SlotIndex && PortId == other.PortId && FunctionCardPhysicalPortId == other.FunctionCardPhysicalPortId;
        }
    }
}
