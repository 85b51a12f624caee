namespace SolsaVel.Common.Utility.Extension
{
    /// <summary>
    /// Suspends the notifications of every <see cref="MyEventHandler"/> at once, for example while
    /// a project loads; calls nest.
    /// </summary>
    public static class GlobalMyEventHandlerNotify
    {
        private static int _suspendCount;

        public static void SuspendNotify()
        {
            _suspendCount++;
        }

        public static void ResumeNotify()
        {
            if (_suspendCount > 0)
                _suspendCount--;
        }

        public static bool IsStopNotify()
        {
            return _suspendCount > 0;
        }
    }
}
