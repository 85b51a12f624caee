/*
 * The state machine, the port info and an optional register flag.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IInfoType
    {
        IStateMachine StateMachine { get; }

        IInfoPort InfoPorts { get; }

        bool? IdentificationReg134 { get; }
    }
}
