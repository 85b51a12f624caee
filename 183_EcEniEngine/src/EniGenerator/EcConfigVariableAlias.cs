/*
 * Identifies one process-data variable by PDO index, entry index and subindex, with its data type,
 * bit offset, bit size, direction, name and whether the offset is relative.
 */
namespace EcEniEngine.EniGenerator
{
    class EcConfigVariableAlias
    {
        #region Properties

        public uint PdoIndex { get; set; }
        public uint PdoEntryIndex { get; set; }
        public uint PdoEntrySubIndex { get; set; }
        public string DataType { get; set; }
        public uint BitOffset { get; set; }
        public uint BitSize { get; set; }
        public string Name { get; set; }
        public bool IsOutput { get; set; }
        public bool IsRelativeOffset { get; set; }

        #endregion //Properties
    }
}
