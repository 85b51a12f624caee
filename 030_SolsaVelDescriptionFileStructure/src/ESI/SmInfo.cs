/*
 * Describes one Sm entry: its Id, its SmType fixed at construction, optional size limits and
 * default size, start address, control byte, and optional flags. Every nullable member stays null
 * when no value is given, so callers must tell absence apart from zero or false.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class SmInfo : ISmInfo
    {
        public SmInfo(SmType type)
        {
            Type = type;
        }

        public uint Id { get; set; }
        public SmType Type { get; }
        public uint? MinSize { get; set; }
        public uint? MaxSize { get; set; }
        public uint? DefaultSize { get; set; }
        public uint? StartAddress { get; set; }
        public uint? ControlByte { get; set; }
        public bool? Enable { get; set; }
        public bool? OneByteMode { get; set; }
        public bool? Virtual { get; set; }
        public bool? Watchdog { get; set; }
        public bool? OpOnly { get; set; }
        public bool? FixedAssignment { get; set; }
    }
}
