/*
 * Counts from zero up to MaxValue and carries a status that moves through Begin, Running and
 * Completed. The Increment methods never go past MaxValue; once it is reached they return MaxValue
 * without changing Value.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public class Progress
    {
        public Progress(int maxValue = 0) 
        {
            Value = 0;
            MinValue = 0;
            MaxValue = maxValue;
        }

        public int MinValue { get; set; }

        public int MaxValue { get; set; }

        public int Value { get; set; }

        public ProgressStatus ProgressStatus { get; set; }

        /// <summary>
        /// Post-increment: with MaxValue 3 and Value 2, it returns 2 and Value becomes 3; the next
        /// call returns 3 and leaves Value at 3.
        /// </summary>
        public int Increment()
        {
            ProgressStatus = ProgressStatus.Running;
            if (Value >= MaxValue)
            {
                return MaxValue;
            }
            return Value++;
        }

        /// <summary>
        /// With postIncrement false, the new value is returned: Value 2 becomes 3 and 3 is
        /// returned.
        /// </summary>
        public int Increment(bool postIncrement)
        {
            ProgressStatus = ProgressStatus.Running;
            if (postIncrement)//后自增
            {
                if (Value >= MaxValue)
                {
                    return MaxValue;
                }
                return Value++;
            }

            if (Value >= MaxValue)
            {
                return MaxValue;
            }
            return ++Value;
        }

        public void Start(int maxValue)
        {
            Value = 0;
            MinValue = 0;
            MaxValue = maxValue;

            ProgressStatus = ProgressStatus.Begin;
        }

        /// <summary>
        /// Jumps straight to MaxValue, whatever was counted before.
        /// </summary>
        public void End()
        {
            Value = MaxValue;
            ProgressStatus = ProgressStatus.Completed;
        }
    }
}
