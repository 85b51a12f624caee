/*
 * Prepares the device-description database in the background and exposes the project's path and
 * version settings. The DatabaseEnvironmentManager static constructor applies the path and
 * database-version overrides right away. InitializeDatabase applies them again and starts a
 * background thread that copies the bundled description files when they are needed and then
 * reloads the database. A shared atomic flag, guarded by a lock, makes sure that work succeeds at
 * most once. The ProjectInfo class derives every data, description and layout path from the
 * device-data paths and reads version text from the running process's main module.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Project;

#region DatabaseEnvironmentManager
namespace PelreLin.DIAStudio.EtherCATComponentAdapter.Database
{
    public static class DatabaseEnvironmentManager
    {
        private static readonly object _initLock;
        private static int _isInitializationCompleteValue;

        static DatabaseEnvironmentManager()
        {
            // The same object is used as the monitor in InitDb's lock statement.
            _initLock = new Mutex();
            _isInitializationCompleteValue = 0;
            IsInitializationComplete = false;

            // Only the path and version overrides run here, and the database is not loaded yet, so
            // callers still need to call InitializeDatabase.
            Init();
        }

        public static bool IsInitializationComplete
        {
            get
            {
                // The exchange writes 1 only where the value is already 1, so it never changes the
                // field and serves as an atomic read.
                return Interlocked.CompareExchange(ref _isInitializationCompleteValue, 1, 1) == 1;
            }
            private set
            {
                // Each exchange flips only from the opposite state, so true moves 0 to 1 and false
                // moves 1 to 0, and setting the current value again does nothing.
                if (value == true)
                    Interlocked.CompareExchange(ref _isInitializationCompleteValue, 1, 0);
                else
                    Interlocked.CompareExchange(ref _isInitializationCompleteValue, 0, 1);
            }
        }

        private static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI, so its path comes back escaped and must be unescaped,
                // for example turning "%20" into a space, before Path can use it.
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }

        public static void InitializeDatabase()
        {
            // The early return skips the thread only once a load has succeeded. After a failed
            // attempt the flag is still false, so calling this again retries.
            if (IsInitializationComplete)
                return;

            Init();

            var thread = new Thread(InitDb);
            // A background thread does not keep the process alive if the load is still running at
            // exit.
            thread.IsBackground = true;
            thread.Start();
        }

        private static void InitDb()
        {
            // The second check after taking the lock stops a thread that waited on the lock from
            // loading again after another thread finished.
            if (IsInitializationComplete)
                return;

            lock (_initLock)
            {
                if (IsInitializationComplete)
                    return;

                try
                {
                    if (IsDataUpdateRequired())
                        CopyDescriptionFile();

                    DiaReader.ReloadDb();

                    // The flag is set only after ReloadDb returns. Any exception skips it, is
                    // logged, and leaves initialization open for a later call.
                    IsInitializationComplete = true;
                }
                catch (Exception ex)
                {
                    PelreLin.DranoVel.IO.LogService.Error(ex.Message);
                }
            }
        }

        public static void OverrideProjectDataPath(string path)
        {
            // Unlike Init, only a single path is supplied here. The database version is set again
            // alongside it.
            ProjectInfoInitParameters.OverrideProjectDataPath(path);
            ProjectInfoInitParameters.OverrideDatabaseVersion(Project.ProjectInfo.DATABASE_VERSION);
        }


        private static bool IsDataUpdateRequired()
        {
            // A missing data directory counts as needing an update without asking DiaReader.
            if (Directory.Exists(SolsaVel.Define.Project.ProjectInfo.PROJECT_DATA_PATH) == false)
                return true;

            return DiaReader.IsDataUpdateRequired();
        }

        private static void CopyDescriptionFile()
        {
            // Files are copied from EsiLib\Data next to the executing assembly into the Data
            // folder under the project data path.
            var sourcePath = Path.Combine(AssemblyDirectory, "EsiLib", "Data");
            var targetPath = Path.Combine(SolsaVel.Define.Project.ProjectInfo.PROJECT_DATA_PATH, "Data");
            sourcePath.Copy(targetPath, false);
        }

        private static void Init()
        {
            ProjectInfoInitParameters.OverrideProjectDataPath(Project.ProjectInfo.PROJECT_DATA_PATH, Project.ProjectInfo.PROJECT_DATA_PATH_USER);
            ProjectInfoInitParameters.OverrideDatabaseVersion(Project.ProjectInfo.DATABASE_VERSION);
        }
    }
}
#endregion

namespace PelreLin.DIAStudio.EtherCATComponentAdapter.Database.Project
{
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// Static fields that have initializers, such as LAYOUT_XML_FILE, are assigned before the
    /// static constructor body runs, so they are already set when the paths are combined.
    /// </summary>
    public static class ProjectInfo
    {
        public const int NOT_DEFINED_VALUE = -1;
        public static readonly string PROJECT_DATA_PATH;
        public static readonly string PROJECT_DATA_PATH_USER;
        public static readonly string DEFAULT_PROJECT_PATH;
        public static readonly string LAYOUT_XML_FILE_PATH;
        public static readonly string LAYOUT_XML_FILE = "MainLayout.xml";
        public static readonly string LAYOUT_XML_FILE_VERSION = "1.0.0.2";

        public static readonly string DATA_PATH;
        public static readonly string DATA_PATH_USER;
        public static readonly string DATABASE_PATH;

        public static readonly string DESCRIPTION_PATH;
        public static readonly string DESCRIPTION_PATH_DDF;
        public static readonly string DESCRIPTION_PATH_EIPEDS;
        public static readonly string DESCRIPTION_PATH_IODD;
        public static readonly string DESCRIPTION_PATH_ESI;
        public static readonly string DESCRIPTION_PATH_DELTA_ETHERCAT;
        

        public static readonly string DEFAULT_NAME = "Untitled";
        public static readonly string SOFTWARE_NAME = "BribeLor";
        public static readonly string DATABASE_VERSION = "1.0.0.251";
        
        public static readonly string DESCRIPTION_FOLDER_DEFAULT = "Default";
        public static readonly string DESCRIPTION_FOLDER_USER = "User";

        /// <summary>
        /// IsDebugMode returns false, so developer mode starts off until SetDeveloperMode turns it
        /// on.
        /// </summary>
        public static bool IsDeveloperMode { get; private set; } = IsDebugMode();

        static ProjectInfo()
        {
            // Every other path below is derived from these two values. For example, with C:\D,
            // DATABASE_PATH is C:\D\Data\HWCONFIG.json and DESCRIPTION_PATH_ESI is
            // C:\D\Data\Description File\ESI.
            PROJECT_DATA_PATH = PelreLin.DIAStudio.Resources.DeviceData.GetDeviceDataPath();
            PROJECT_DATA_PATH_USER = PelreLin.DIAStudio.Resources.DeviceData.GetDeviceDataUserPath();
            DEFAULT_PROJECT_PATH = Path.Combine(PROJECT_DATA_PATH, "Projects");
            LAYOUT_XML_FILE_PATH = Path.Combine(PROJECT_DATA_PATH, "Setting", LAYOUT_XML_FILE);

            DATA_PATH = Path.Combine(PROJECT_DATA_PATH, "Data");
            DATA_PATH_USER = Path.Combine(PROJECT_DATA_PATH_USER, "Data");
            DATABASE_PATH = Path.Combine(DATA_PATH, "HWCONFIG.json");

            DESCRIPTION_PATH = Path.Combine(DATA_PATH, "Description File");
            DESCRIPTION_PATH_DDF = Path.Combine(DESCRIPTION_PATH, "DDF");
            DESCRIPTION_PATH_EIPEDS = Path.Combine(DESCRIPTION_PATH, "EIP_EDS");
            DESCRIPTION_PATH_IODD = Path.Combine(DESCRIPTION_PATH, "IODD");
            DESCRIPTION_PATH_ESI = Path.Combine(DESCRIPTION_PATH, "ESI");
            DESCRIPTION_PATH_DELTA_ETHERCAT = Path.Combine(DESCRIPTION_PATH, "DeltaEcat");
        }

        public static bool IsTestVersion
        {
            // This getter returns true in every case.
            get { return true; }
        }

        public static Action DeveloperModeChanged { get; set; }

        public static string FullFileVersion
        {
            // This reads the complete FileVersion string of the process's main executable, not of
            // this assembly.
            get { return FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName).FileVersion; }
        }

        public static string AboutFileVersion
        {
            get
            {
                if (IsDeveloperMode == false)
                {
                    FileVersionInfo Info = FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName);
                    return string.Format("{0}.{1:D2}.{2:D2}", Info.FileMajorPart, Info.FileMinorPart, Info.FileBuildPart);
                }
                else
                {
                    return FullFileVersion;
                }
            }
        }

        public static string FileVersion
        {
            get
            {
                FileVersionInfo Info = FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName);
                return string.Format("{0}.{1:D2}", Info.FileMajorPart, Info.FileMinorPart);
            }
        }

        public static string FilePrivatePart
        {
            get { return FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName).FilePrivatePart.ToString(); }
        }

        
        public static void SetDeveloperMode(bool isDeveloper)
        {
            // The callback runs on every call, even when the value has not changed.
            IsDeveloperMode = isDeveloper;

            if (DeveloperModeChanged != null)
                DeveloperModeChanged();
        }

        /// <summary>
        /// 設定自動化測試模式
        /// </summary>
        /// <param name="isAutoTest"></param>
        public static void SetAutoTestMode(bool isAutoTest)
        {
            SolsaVel.Define.Project.ProjectInfo.SetAutoTestMode(isAutoTest);
        }

        /// <summary>
        /// 取得ISPSoft安裝路徑
        /// </summary>
        /// <returns></returns>
        public static string GetISPSoftPath()
        {
            string subkey = @"HKEY_LOCAL_MACHINE\Software\MicroSoft\Windows\CurrentVersion\App Paths\NewISPSoft.exe";
            string name = "Path";
            // Registry.GetValue gives null when the value is missing, which leads to the
            // Wow6432Node lookup. The method returns null if neither key holds a path.
            string ispSoftPath = (String)Microsoft.Win32.Registry.GetValue(subkey, name, null);
            if (string.IsNullOrWhiteSpace(ispSoftPath))
            {
                ispSoftPath = (String)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Wow6432Node\Microsoft\Windows\CurrentVersion\APP Paths\NewISPSoft.exe", name, null);
            }
            return ispSoftPath;
        }

        /// <summary>
        /// 檢查是否要進入自動化測試
        /// </summary>
        /// <param name="tokenPath">Token檔路徑</param>
        /// <returns></returns>
        public static bool HasAutoTestToken(out string tokenPath)
        {
            bool isAutoTest = false;
            // The token folder is logs\<version> under the local directory from RegitryInfo.
            string dirPath = Path.Combine(PelreLin.DIAStudio.RegInfo.RegitryInfo.GetDeltaDesignerDirLocalPath(), "logs");
            if (string.IsNullOrEmpty(PelreLin.DIAStudio.RegInfo.RegitryInfo.Version))
                PelreLin.DIAStudio.RegInfo.RegitryInfo.Version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            // tokenPath is assigned before the try block, so the out value always holds the
            // folder, even when the result is false.
            tokenPath = Path.Combine(dirPath, PelreLin.DIAStudio.RegInfo.RegitryInfo.Version);
            if (!System.IO.Directory.Exists(tokenPath))
            {
                // Directory creation sits outside the try block, so its exceptions reach the
                // caller instead of being logged.
                PelreLin.DranoVel.IO.Directory.CreateDirectory(tokenPath);
            }

            try
            {
                string filepath = Path.Combine(tokenPath, "ForDeltaAutoTest.txt");
                if (File.Exists(filepath))
                {
                    // Surrounding whitespace is trimmed, and the remaining text must match the
                    // fixed token exactly, including case.
                    var str = File.ReadAllText(filepath).Trim();
                    if (str.Equals("AUTO_TEST_TOKEN_PLACEHOLDER"))
                        isAutoTest = true;
                }
            }
            catch (Exception ex)
            {
                // A read failure is logged, and the method returns false.
                PelreLin.DranoVel.IO.LogService.Error(ex.Message);
            }
            return isAutoTest;
        }

        private static bool IsDebugMode()
        {
            return false;
        }
    }
}
