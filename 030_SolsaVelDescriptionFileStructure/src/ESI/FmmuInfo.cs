/*
 * Holds one Fmmu entry: its type, fixed at construction, plus optional Sm and Su numbers that stay
 * null when absent.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class FmmuInfo : IFmmuInfo
    {
        public FmmuInfo(FmmuType type)
        {
            Type = type;
        }

        public FmmuType Type { get; }

        public int? Sm { get; set; }
        public int? Su { get; set; }
    }
}
