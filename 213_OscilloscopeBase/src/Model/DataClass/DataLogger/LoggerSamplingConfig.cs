/*
 * Holds the logger's sampling settings: the period, the number of sample points, how the ring
 * buffer behaves, and the register used for triggered sampling. CompareTo tests whether two
 * configurations are equal and never orders them.
 */
namespace OscilloscopeBase.Model.DataClass.DataLogger
{
    public class LoggerSamplingConfig
    {
        // 采样周期 ( 0 表示使用触发式采样 )
        private uint samplingPeriod = 0;
        public uint SamplingPeriod
        {
            get { return samplingPeriod; }
            set { samplingPeriod = value; }
        }

        // 采样点数
        private uint samplingDotCount = 0;
        public uint SamplingDotCount
        {
            get { return samplingDotCount; }
            set { samplingDotCount = value; }
        }

        /// <summary>
        /// The explicit values 0x00 and 0x01 fix each member's number, whatever the declaration
        /// order.
        /// </summary>
        public enum UseRingBuffer
        {
            StopSamplingWhenMemoryCardFull = 0x00,
            KeepOnSamplingEvenIfMemoryCardFull = 0x01
        };
        private UseRingBuffer ringBufferConfig = UseRingBuffer.KeepOnSamplingEvenIfMemoryCardFull;
        public UseRingBuffer RingBufferConfig
        {
            get { return ringBufferConfig; }
            set { ringBufferConfig = value; }
        }


        // 触发式采样所使用的寄存器
        private uint triggeredSamplingRegister = 0;

        public uint TriggeredSamplingRegister
        {
            get { return triggeredSamplingRegister; }
            set { triggeredSamplingRegister = value; }
        }

        /// <summary>
        /// Returns only 0 (equal) or -1 (different, or a null argument). A positive result never
        /// occurs.
        /// </summary>
        public int CompareTo(LoggerSamplingConfig config)
        {
            if (config == null)
                return -1;
            
            bool isEqual = (this.SamplingPeriod == config.SamplingPeriod &&
                            this.SamplingDotCount == config.SamplingDotCount &&
                            this.RingBufferConfig == config.RingBufferConfig);

            // The trigger register counts only for triggered sampling. Both at period 0 with
            // registers 100 and 200 gives -1. Both at period 5 with those same registers gives 0.
            if (isEqual)
            {
                // 如果指定的采样周期是 0, 也就是是用触发式采样,
                // 就得要检查触发寄存器
                if (this.SamplingPeriod == 0 &&
                    this.TriggeredSamplingRegister != config.TriggeredSamplingRegister)
                    isEqual = false;
            }

            return isEqual ? 0 : -1;
        }
    }
}
