/*
 * Holds the sampling settings of one trace (trigger position, period, register and triggered-point
 * count) together with its trigger condition, and tells whether two such settings match. CompareTo
 * answers only 0 for a match and -1 otherwise, never a positive value, so it gives no ordering.
 */
using System;

namespace OscilloscopeBase.Model.DataClass.DataTracer
{
    /// <summary>
    /// 采样参数类
    /// </summary>
    public class TracerSamplingConfig
    {
        #region members
        /// <summary>
        /// Defaults are a trigger position of 1, 200 triggered points with the count unsupported,
        /// and a new default trigger condition.
        /// </summary>
        private uint triggerPosition = 1;
        private bool supportTriggDotCnt = false;
        private int triggeredDotCnt = 200;
        private TracerTriggerCondition triggerCondition = new TracerTriggerCondition();

        public uint TriggerPosition
        {
            get
            {
                return triggerPosition;
            }
            set
            {
                triggerPosition = value;
            }
        }

        /// <summary>
        /// 采样周期
        /// </summary>
        public ushort SamplingPeriod { get; set; }

        public ushort RegisterIndex { get; set; }

        public string RegisterName { get; set; }

        public bool SupportTriggDotCnt
        {
            get { return supportTriggDotCnt; }
            set { supportTriggDotCnt = value; }
        }

        /// <summary>
        /// 采样点数
        /// </summary>
        public int TriggeredDotCnt
        {
            get
            {
                return triggeredDotCnt;
            }
            set
            {
                triggeredDotCnt = value;
            }
        }

        /// <summary>
        /// 触发条件
        /// </summary>
        public TracerTriggerCondition TriggerCondition
        {
            get
            {
                return triggerCondition;
            }
            set
            {
                triggerCondition = value;
            }
        }
        #endregion

        public int CompareTo(TracerSamplingConfig config)
        {
            if (config == null)
                return -1;
            // The point count is compared only when this instance's SupportTriggDotCnt is true.
            // For example, with it false, 200 and 500 points still match if everything else
            // agrees. RegisterName is never compared.
            bool isEqual = ((!this.SupportTriggDotCnt || this.TriggeredDotCnt == config.TriggeredDotCnt) &&
                            (this.TriggerPosition == config.TriggerPosition &&
                            this.SamplingPeriod == config.SamplingPeriod &&
                            this.RegisterIndex == config.RegisterIndex)) &&
                            this.triggerCondition.CompareTo(config.TriggerCondition) == 0;
            return isEqual ? 0 : -1;
        }
    }
}
