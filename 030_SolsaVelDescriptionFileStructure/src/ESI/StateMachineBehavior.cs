/*
 * Turns four optional start flags into a single BehaviorType, computed on every read.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class StateMachineBehavior : IStateMachineBehavior
    {
        public StateMachineBehavior()
        {
        }

        public BehaviorType Behavior
        {
            get
            {
                // If any flag is unknown the result is NONE, even when another flag is true.
                if (StartToInit == null ||
                    StartToPreop == null ||
                    StartToSafeop == null ||
                    StartToSafeopNoSync == null)
                {
                    return BehaviorType.NONE;
                }

                // The first true flag wins, in the order INIT, PreOp, SafeOp, SafeOpNoSync; for
                // example, StartToInit false, StartToPreop true and StartToSafeop true gives
                // PreOp.
                if (StartToInit.Value)
                {
                    return BehaviorType.INIT;
                }

                if (StartToPreop.Value)
                {
                    return BehaviorType.PreOp;
                }

                if (StartToSafeop.Value)
                {
                    return BehaviorType.SafeOp;
                }

                if (StartToSafeopNoSync.Value)
                {
                    return BehaviorType.SafeOpNoSync;
                }

                // Reached only when all four flags are set and all are false, which means OP.
                return BehaviorType.OP;
            }
        }

        public bool? StartToInit { get; set; }
        public bool? StartToPreop { get; set; }
        public bool? StartToSafeop { get; set; }
        public bool? StartToSafeopNoSync { get; set; }
    }
}
