namespace PelreLin.DranoVel.Common.Core
{
    /// <summary>Shared definitions of the motion tools.</summary>
    public static class AllDefinations
    {
        /// <summary>
        /// One speed section of an acceleration or deceleration ramp: its pulse frequency, the
        /// pulses sent at it and the time it lasts (in 0.1 ms).
        /// </summary>
        public struct SectionInfo
        {
            public uint Frequency;

            public uint PauseNo;

            public uint OutputTime;
        }
    }
}
