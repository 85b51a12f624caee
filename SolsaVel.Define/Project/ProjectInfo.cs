using System;
using System.IO;

namespace SolsaVel.Define.Project
{
    /// <summary>
    /// Application paths and version strings, fixed once when the type is first used.
    /// </summary>
    public static partial class ProjectInfo
    {
        public static readonly string PROJECT_DATA_PATH;
        public static readonly string DATA_PATH;
        public static readonly string DATABASE_PATH;

        /// <summary>
        /// The installed description files: one folder a kind, each with the Default files that
        /// come with the program and the User files that the user installed.
        /// </summary>
        public static readonly string DESCRIPTION_PATH;
        public static readonly string DESCRIPTION_PATH_DDF;
        public static readonly string DESCRIPTION_PATH_EIPEDS;
        public static readonly string DESCRIPTION_PATH_ESI;
        public static readonly string DESCRIPTION_PATH_IODD;
        public static readonly string DESCRIPTION_PATH_DELTA_ETHERCAT;
        public static readonly string DESCRIPTION_FOLDER_DEFAULT = "Default";
        public static readonly string DESCRIPTION_FOLDER_USER = "User";

        public static readonly string DATABASE_VERSION = ProjectInfoInitParameters.DatabaseVersion ?? "1.0.0.251";

        public static bool IsAutoTestMode { get; private set; }
        public static event EventHandler AutoTestModeChanged;

        static ProjectInfo()
        {
            // <ProgramData>\Contoso Controls\HWCONFIG, the folder that the launchers fill. Windows
            // sets %ProgramData%; elsewhere (Mono) the start command sets it to the data root.
            var programData = Environment.GetEnvironmentVariable("ProgramData");
            PROJECT_DATA_PATH = ProjectInfoInitParameters.ProjectDataPath ?? Path.Combine(string.IsNullOrEmpty(programData) ? Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) : programData, "Contoso Controls", "HWCONFIG");
            DATA_PATH = Path.Combine(PROJECT_DATA_PATH, "Data");
            DATABASE_PATH = Path.Combine(DATA_PATH, "HWCONFIG.json");
            DESCRIPTION_PATH = Path.Combine(DATA_PATH, "Description File");
            DESCRIPTION_PATH_DDF = Path.Combine(DESCRIPTION_PATH, "DDF");
            DESCRIPTION_PATH_EIPEDS = Path.Combine(DESCRIPTION_PATH, "EIP_EDS");
            DESCRIPTION_PATH_ESI = Path.Combine(DESCRIPTION_PATH, "ESI");
            DESCRIPTION_PATH_IODD = Path.Combine(DESCRIPTION_PATH, "IODD");
            DESCRIPTION_PATH_DELTA_ETHERCAT = Path.Combine(DESCRIPTION_PATH, "ECAT_Rule");
        }

        /// <summary>
        /// The ESI folder; the Default or User folder in it follows the lock status.
        /// </summary>
        public static string GetDescriptionPathEsi(DescriptionFileStatus status)
        {
            return DESCRIPTION_PATH_ESI;
        }

        public static void SetAutoTestMode(bool isAutoTest)
        {
            IsAutoTestMode = isAutoTest;
            AutoTestModeChanged?.Invoke(null, EventArgs.Empty);
        }

        public static string GetDescriptionPathEsi(bool isLock)
        {
            return DESCRIPTION_PATH_ESI;
        }
    }
}
