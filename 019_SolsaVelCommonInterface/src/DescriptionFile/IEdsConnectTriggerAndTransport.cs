/*
 * Splits a connection's trigger-and-transport word into fields named after the bit where each
 * starts, so Bit16_TriggerCyclic is bit 16. Bit31_Direction is typed as the Direction enum, while
 * every other field is an int.
 */
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEdsConnectTriggerAndTransport
    {
        int Bit00_SupportedTransportClasses { get; }
        int Bit16_TriggerCyclic { get; }
        int Bit17_TriggerChangeOfState { get; }
        int Bit18_TriggerApplication { get; }
        int Bit19_TriggerReserved { get; }
        int Bit24_ApplicationTypeListenOnly { get; }
        int Bit25_ApplicationTypeInputOnly { get; }
        int Bit26_ApplicationTypeExclusiveOwner { get; }
        int Bit27_ApplicationTypeRedundantOwner { get; }
        int Bit28_Reserved { get; }
        Direction Bit31_Direction { get; }

    }
}
