namespace EcEniEngine
{
    /// <summary>
    /// Base class for progress bar
    /// </summary>
    public abstract class EcProgress
    {
        /// <summary>
        /// Sets the rnge of the current progress bar
        /// </summary>
        /// <param name="start">Start value</param>
        /// <param name="end">End value</param>
        public abstract void UseProgress(int start, int end);

        /// <summary>
        /// Sets the current progress bar ti the given value (>= startValue, <= endValue)
        /// </summary>
        /// <param name="value"></param>
        /// <returns>true if the operation was canceled by user</returns>
        public abstract bool SetProgress(int value);

        /// <summary>
        /// Increments the current position by one step.
        /// </summary>
        /// <returns>true if the operation was canceled by user</returns>
        public abstract bool UpdateProgress();

        /// <summary>
        /// Returns whether the cancel button has been pressed like a flag
        /// </summary>
        /// <returns>true if cancel is pressed</returns>
        public abstract bool CancelPressed();


        /// <summary>
        /// The UI may decide to show a status message (e.g. "Long running") Action. If this method is called it may show a more functionality, e.g. a cancle button.
        /// </summary>
        public abstract void EnableLongTimeNotification();


        /// <summary>
        /// The current global progress bar. Set it to null to turn off the progress bar.
        /// </summary>
        public static EcProgress Current { get; set; }


        /// <summary>
        /// Whether we are running with a progress bar or not
        /// </summary>
        /// <returns></returns>
        public static bool IsRunning()
        {
            return (Current != null);
        }

    }
}
