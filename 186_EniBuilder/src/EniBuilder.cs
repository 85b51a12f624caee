using System.IO;
using PelreLin.DranoVel.Network.EtherCAT;

namespace EniBuilder
{
    /// <summary>
    /// Methods that are common for both ENI file applications (commandline and GUI versions)
    /// </summary>
    /// <remarks>This class is the Singleton instance of the base class EniBuilderBase (see for Singleton pattern).
    /// It contains everything that can be provided/served to all their instances</remarks>
    public class EniBuilder : EniBuilderBase
    {
        /// <summary>
        /// Instance getter of the EniBuilder Singleton Instance
        /// </summary>
        /// <remarks>The EniBuilder instance (single instance) will be provided by the near-to see getter for both
        /// the commandline-version and the GUI version</remarks>
        public static EniBuilder Instance
        {
            // Later reads return the same instance.
            get { return _instance ?? (_instance = new EniBuilder()); }
        }

        #region Constants

        /// <summary>
        /// Log file name, placed in the application data directory
        /// </summary>
        public static string LogFileName = "EniBuilder.log";

        #endregion

        /// <summary>
        /// The Singleton instance
        /// </summary>
        /// <remarks>Created on first access of the instance getter</remarks>
        private static EniBuilder _instance;

        /// <summary>
        /// The command line parameter for version extraction
        /// </summary>
        /// <value>The version information provided by the ENI engine for this application</value>
        public static string CmdLineVersionInfo
        {
            get
            {
                // Asked of the engine on every read, not cached here.
                return EcEniEngine.EcEniEngineApp.GetCmdLineVersionInfo("EniBuilder");
            }
        }

        /// <summary>
        /// Hides the base class constructor
        /// </summary>
        /// <remarks>For the sake of done Singleton pattern as described above!</remarks>
        protected EniBuilder()
        {
        }

        /// <summary>
        ///   Initialize the EniBuilder and create all needed members
        /// </summary>
        /// <param name="appDataDir">The default application data directory</param>
        /// <param name="esiPath">Optional: The XML description directory for the targeted ESI modules</param>
        /// <param name="esiCacheFilePath">Optional: The ESI modules cache filepath</param>
        /// <param name="errorHandler">The Error handler for the ENI engine</param>
        public void Init(string appDataDir, string esiPath, string esiCacheFilePath, EcEniEngine.EcEniFile.IErrorHandler errorHandler)
        {
            // Caller values win only when they are not null, empty or whitespace, and are used as
            // given, with no separator appended. Otherwise paths derive from appDataDir, which
            // then must not be null or Path.Combine throws. Folders get a trailing separator,
            // files do not: "C:\Data" gives "C:\Data\EtherCAT\" and "C:\Data\ESICache.xml".
            var fileIo = new EcEniEngine.EcDefaultFileIo
            {
                EsiPath = string.IsNullOrWhiteSpace(esiPath)
                    ? (Path.Combine(appDataDir, "EtherCAT") + Path.DirectorySeparatorChar)
                    : esiPath,
                EsiBinPath =
                    (Path.Combine(appDataDir, "EtherCAT_bin") + Path.DirectorySeparatorChar),
                EmiPath = (Path.Combine(appDataDir, "EMI") + Path.DirectorySeparatorChar),
                EsiCacheFilename = string.IsNullOrWhiteSpace(esiCacheFilePath) ? Path.Combine(appDataDir, "ESICache.xml") : esiCacheFilePath,
                LogFileName = Path.Combine(appDataDir, EniBuilder.LogFileName)
            };

            // Each call to Init replaces the engine file with a new one bound to these paths and
            // this error handler.
            EniFile = new EcEniEngine.EcEniFile(errorHandler, fileIo);

            InitLogger();
        }
    }
}
