/*
 * The state machine's timeouts and behavior.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IStateMachine
    {
        IStateMachineTimeout Timeout { get; }

        IStateMachineBehavior Behavior { get; }
    }
}
