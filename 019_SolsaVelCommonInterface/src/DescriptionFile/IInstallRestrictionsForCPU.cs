/*
 * The RSlotCount and LSlotCount values for a CPU, held as 64-bit numbers.
 */
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IInstallRestrictionsForCPU
    {
        long RSlotCount { get; }
        long LSlotCount { get; }
    }
}
