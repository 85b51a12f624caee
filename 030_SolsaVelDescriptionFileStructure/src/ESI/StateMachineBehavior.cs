using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    /// <summary>
    /// Start behaviour derived from four optional flags.
    /// </summary>
    public sealed class StateMachineBehavior : IStateMachineBehavior
    {
        public StateMachineBehavior()
        {
        }

        /// <summary>
        /// Null on any flag yields None, even when others are set. Otherwise the first true flag in
        /// order Init, Preop, Safeop, SafeopNoSync wins; all false gives StartToOp.
        /// </summary>
        public BehaviorType Behavior
        {
            get
            {
                if (StartToInit == null ||
                    StartToPreop == null ||
                    StartToSafeop == null ||
                    StartToSafeopNoSync == null)
                {
                    return BehaviorType.None;
                }

                if (StartToInit.Value)
                {
                    return BehaviorType.StartToInit;
                }

                if (StartToPreop.Value)
                {
                    return BehaviorType.StartToPreop;
                }

                if (StartToSafeop.Value)
                {
                    return BehaviorType.StartToSafeop;
                }

                if (StartToSafeopNoSync.Value)
                {
                    return BehaviorType.StartToSafeopNoSync;
                }

                return BehaviorType.StartToOp;
            }
        }

        public bool? StartToInit { get; set; }
        public bool? StartToPreop { get; set; }
        public bool? StartToSafeop { get; set; }
        public bool? StartToSafeopNoSync { get; set; }
    }
}
