/*
 * Describes one sub item: an optional subindex, its name, type string, bit size and bit offset,
 * and its access and PDO mapping flags.
 */
using System;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [Serializable]
    public class SubItemInfo
    {
        public uint? SubIdx { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public int BitSize { get; set; }
        public int BitOffs { get; set; }
        public Access FlagsAccess { get; set; }
        public PdoMapping FlagsPdoMapping { get; set; }
    }
}
