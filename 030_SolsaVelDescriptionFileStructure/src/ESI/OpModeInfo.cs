/*
 * Describes one operation mode: its name, description text and the AssignActivate value as a
 * 64-bit unsigned number.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class OpModeInfo : IOpModeInfo
    {
        public OpModeInfo()
        {
        }

        public string Name { get; set; }
        public string Desc { get; set; }
        public ulong AssignActivate { get; set; }
    }
}
