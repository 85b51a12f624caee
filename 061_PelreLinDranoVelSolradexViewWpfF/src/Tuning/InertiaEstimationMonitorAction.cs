namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    /// <summary>
    /// Members carry explicit values 0 to 3, so reordering them keeps their numbers.
    /// </summary>
    public enum InertiaEstimationMonitorAction : int
    {
        /// <summary>
        /// Read Alarm
        /// </summary>
        CheckAlarm = 0,

        /// <summary>
        /// Read ServoOn
        /// </summary>
        CheckServoOn = 1,

        /// <summary>
        /// Read P0_10
        /// </summary>
        UploadP0_10 = 2,

        /// <summary>
        /// Read P0_11
        /// </summary>
        UploadP0_11 = 3
    }
}
