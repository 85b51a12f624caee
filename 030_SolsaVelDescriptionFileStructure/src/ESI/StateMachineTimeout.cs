/*
 * Holds four state transition timeouts with defaults of 3000, 10000, 5000 and 200, which apply
 * whenever a reader leaves them untouched.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class StateMachineTimeout : IStateMachineTimeout
    {
        public int PreopTimeout { get; set; } = 3000;
        public int SafeOpTimeout { get; set; } = 10000;
        public int BackToInitTimeout { get; set; } = 5000;
        public int BackToSafeopTimeout { get; set; } = 200;

        public StateMachineTimeout()
        {
        }
    }
}
