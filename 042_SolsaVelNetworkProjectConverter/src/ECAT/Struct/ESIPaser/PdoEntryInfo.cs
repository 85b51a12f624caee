/*
 * Describes one PDO entry: index, optional subindex, bit length, name, comment and data type
 * string, plus optional slot and slot group dependencies that stay null when absent.
 */
namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [System.Serializable]
    public class PdoEntryInfo
    {
        public uint Index { get; set; }
        public uint? Subindex { get; set; }
        public uint BitLen { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }  
        public string Datatype { get; set; }
        public uint? DependOnSlot { get; set; }
        public uint? DependOnSlotGroup { get; set; }
    }
}
