/*
 * Describes a sub-device: its text value, optional product and revision numbers, and optional
 * previous device and previous port numbers that stay null when absent.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public class SubDevice : ISubDevice
    {
        public SubDevice()
        {
        }

        public string Value { get; set; }
        public uint? ProductCode { get; set; }
        public uint? RevisionNo { get; set; }
        public int? PreviousDevice { get; set; }
        public int? PreviousPortNo { get; set; }
    }
}
