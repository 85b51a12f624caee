/*
 * An object index value with optional flags for slot, slot-group and module-overwrite dependency;
 * the debugger display shows only the value and the two slot flags.
 */
namespace SolsaVel.DescriptionFile.Structure.ESI
{
    using System.Diagnostics;
    using SolsaVel.Common.Interface.DescriptionFile.ESI;

    [DebuggerDisplay("{Value},{DependOnSlot},{DependOnSlotGroup}")]
    public sealed class ObjectTypeIndex : IObjectTypeIndex
    {
        public ObjectTypeIndex()
        {

        }

        public bool? DependOnSlot { get; set; }

        public bool? DependOnSlotGroup { get; set; }

        public bool? OverwrittenByModule { get; set; }

        public ulong Value { get; set; }
    }
}
