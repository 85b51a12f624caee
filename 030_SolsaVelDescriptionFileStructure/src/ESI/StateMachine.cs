/*
 * Pairs the timeout settings with the start behaviour; both stay null until assigned.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class StateMachine : IStateMachine
    {
        public StateMachine()
        {
        }

        public IStateMachineTimeout Timeout { get; set; }

        public IStateMachineBehavior Behavior { get; set; }
    }
}
