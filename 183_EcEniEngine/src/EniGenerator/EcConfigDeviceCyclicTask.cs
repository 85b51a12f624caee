namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Cyclic settings
    /// </summary>
    sealed internal class EcConfigDeviceCyclicTask
    {
        public string Comment { get; set; }

        /// <summary>
        /// Cycle time in nanoseconds
        /// </summary>
        public uint? CycleTime { get; set; }

        /// <summary>
        /// Cycle frequency in hz: f = 1000000000/t
        /// </summary>
        public uint? CycleFrequency { get; set; }

        public uint? Priority { get; set; }

        public string TaskId { get; set; }

        /// <summary>
        /// Display text only; an unset CycleTime prints as 0. Neither CycleTime nor CycleFrequency
        /// is derived from the other here.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} (Id: {1}, CycleTime: {2})", TaskId, Comment, CycleTime.GetValueOrDefault());
        }
    }
}
