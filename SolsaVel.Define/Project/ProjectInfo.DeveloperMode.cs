namespace SolsaVel.Define.Project
{
    public static partial class ProjectInfo
    {
        /// <summary>
        /// Whether the program runs for its developers: then extra diagnostics (driver details,
        /// scan steps) are shown. Off unless the program sets it.
        /// </summary>
        public static bool IsDeveloperMode
        {
            get { return _isDeveloperMode; }
            set { _isDeveloperMode = value; DeveloperModeChanged?.Invoke(); }
        }

        private static bool _isDeveloperMode;

        /// <summary>Raised when developer mode is switched (209 HWCONFIG shows its developer ribbon group).</summary>
        public static event System.Action DeveloperModeChanged;
    }
}
