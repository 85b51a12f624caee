using SolsaVel.Define.Enum;

namespace SolsaVel.Define.Project
{
    public static partial class ProjectInfo
    {
        /// <summary>
        /// How the program was started; the start sets it once.
        /// </summary>
        public static AppStartupMethod StartupType { get; set; } = AppStartupMethod.Project;
    }
}
