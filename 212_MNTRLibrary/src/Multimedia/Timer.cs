namespace Multimedia
{
    #region Enumerations
	public enum TimerMode 
	{
		OneShot,
		Periodic 
	}

	public enum TimeType 
	{
		/// <summary>
		/// Each value is a distinct bit, so time types can be combined as flags.
		/// </summary>
		Milliseconds = 0x0001,
		Samples = 0x0002,
		Bytes = 0x0004,
		Smpte = 0x0008,
		Midi = 0x0010,
		Ticks = 0x0020
	}
    #endregion

    /// <summary>
    /// Represents the timer event caps.
    /// </summary>
    public struct TimerCaps
    {
        public int periodMin;
        public int periodMax;
    }
}
