using SolsaVel.Common.Interface.DescriptionFile.GarriRa;

namespace SolsaVel.DescriptionFile.Structure.ObledexECAT
{
    /// <summary>
    /// The overwrite of one entry of a PDO.
    /// </summary>
    public sealed class OverwritePdoEntry : IOverwritePdoEntry
    {
        public string Name { get; set; }

        public ulong Index { get; set; }

        public uint? SlotIndexIncrement { get; set; }

        public uint? SlotGroupIndexIncrement { get; set; }

        public uint SubIndex { get; set; }

        public ushort BitLen { get; set; }

        public string Comment { get; set; }

        public string DataType { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
