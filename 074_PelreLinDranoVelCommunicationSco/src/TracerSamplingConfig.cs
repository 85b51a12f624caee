/*
 * Holds tracer sampling settings, defaulting to trigger position 1, 200 triggered dots and a
 * word-typed trigger register, and tests two configurations for equality.
 */
namespace PelreLin.DranoVel.Communication.ScopeProtocol
{
    public class TracerSamplingConfig
    {
        private uint triggerPosition = 1;
        private bool supportTriggDotCnt = false;
        private int triggeredDotCnt = 200;
        private RegisterDataTypes triggeredDataType = RegisterDataTypes.Type_Word;
        private TracerTriggerCondition triggerCondition = new TracerTriggerCondition();

        public uint TriggerPosition { get => triggerPosition; set => triggerPosition = value; }
        public ushort SamplingPeriod { get; set; }
        public ushort RegisterIndex { get; set; }
        public RegisterDataTypes TriggeredDataType { get => triggeredDataType; set => triggeredDataType = value; }
        public string RegisterName { get; set; }

        public bool SupportTriggDotCnt { get => supportTriggDotCnt; set => supportTriggDotCnt = value; }
        public int TriggeredDotCnt { get => triggeredDotCnt; set => triggeredDotCnt = value; }
        public TracerTriggerCondition TriggerCondition { get => triggerCondition; set => triggerCondition = value; }

        /// <summary>
        /// Returns 0 only when all compared fields match and -1 otherwise, null included, so it is
        /// an equality test rather than an ordering; RegisterName and TriggeredDataType are not
        /// compared.
        /// </summary>
        public int CompareTo(TracerSamplingConfig config)
        {
            if (config == null) return -1;

            // The dot count only matters when this instance has SupportTriggDotCnt set: with it
            // false, configs differing only in dot count, such as 200 and 500, give 0.
            if ((SupportTriggDotCnt && (TriggeredDotCnt != config.TriggeredDotCnt))
                || (TriggerPosition != config.TriggerPosition) || (SamplingPeriod != config.SamplingPeriod)
                || (RegisterIndex != config.RegisterIndex) || (triggerCondition.CompareTo(config.TriggerCondition) != 0))
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
    }
}
