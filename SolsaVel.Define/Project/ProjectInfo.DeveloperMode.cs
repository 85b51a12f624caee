namespace SolsaVel.Define.Project
{
    public static partial class ProjectInfo
    {
        /// <summary>
        /// Whether the program runs for its developers: then extra diagnostics (driver details,
        /// scan steps) are shown. Off unless the program sets it.
        /// </summary>
        public static bool IsDeveloperMode { get; set; }
    }
}
