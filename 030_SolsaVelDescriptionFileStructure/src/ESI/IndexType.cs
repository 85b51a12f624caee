/*
 * An object index value with optional flags for slot and slot-group dependency; the debugger shows
 * all three as "Value,DependOnSlot,DependOnSlotGroup".
 */
namespace SolsaVel.DescriptionFile.Structure.ESI
{
    using System.Diagnostics;
    using SolsaVel.Common.Interface.DescriptionFile.ESI;

    [DebuggerDisplay("{Value},{DependOnSlot},{DependOnSlotGroup}")]
    public sealed class IndexType : IIndexInfo
    {
        public IndexType()
        {

        }

        public ulong Value { get; set; }

        public bool? DependOnSlot { get; set; }

        public bool? DependOnSlotGroup { get; set; }
    }
}
