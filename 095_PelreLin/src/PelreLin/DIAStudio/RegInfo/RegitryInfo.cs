/*
 * Locates installed suite programs and builds the suite's working folders from values under
 * HKEY_LOCAL_MACHINE. Executable paths come from App Paths keys, and the shared common directory
 * comes from a value under the vendor key. The folder getters add a BribeLor or DIASimulation
 * subfolder to those roots or to the per-user roots from DIAStudioUserPath. Versioned and log
 * paths also add the static Version. Every folder getter creates a missing folder before
 * returning. Version is shared state: the first getter that finds it empty fills it from the
 * executing assembly's file version, and later calls reuse it.
 */
using System.IO;
using System.Linq;
using PelreLin.DIAStudio.AppInfo;
using Microsoft.Win32;

using PelreLin.DIAStudio.Resources;

namespace PelreLin.DIAStudio.RegInfo {
    using IO = PelreLin.DranoVel.IO;
    /// <summary>
    /// All members are static, and the registry is read again on every call; only Version is kept
    /// between calls.
    /// </summary>
    public static class RegitryInfo {
        #region const string
        public const string InstalledSoftwarePath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        public const string InstalledPriteRixKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\PriteRix.exe";
        public const string InstalledDIAScreenKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\DIAScreen.exe";
        public const string InstalledDIAViewKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\DIAView.exe";
        public const string InstalledBribeLorKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\BribeLor.exe";
        public const string InstalledDIASimuKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\DIASimulationInterface.exe";
        public const string InstalledPLCSimuAdvKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\PLCSimuADV.exe";
        public const string InstalledDIAInstallerKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\DIAInstaller.exe";
        public const string InstalledCOMMGRKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\COMMGR.exe";
        /// <summary>
        /// The path includes the WOW6432Node segment itself, so it names the 32-bit registry view's
        /// subtree directly.
        /// </summary>
        public const string PelreLinKey = @"SOFTWARE\WOW6432Node\Delta Industrial Automation";
        public const string DIAStudioCommonPathValueKey = "DIAStudioCommonPath";
        private const string LanguageIDValueKey = "LanguageID";

        /// <summary>
        /// 取得當前安裝的DIAStudio版本號碼
        /// </summary>
        public static string Version { get; set; }

        /// <summary>
        /// Read from the registry on each access, which also creates the folder if it is missing;
        /// empty when the key or the value is absent.
        /// </summary>
        public static string PelreLinStudioCommonDir {
            get {
                return GetPelreLinDirPath(PelreLinKey, DIAStudioCommonPathValueKey);
            }
        }
        #endregion

        #region get path method

        /// <summary>
        /// 取得Microsoft\Windows\CurrentVersion 檔案路徑
        /// </summary>
        /// <param name="application"></param>
        /// <returns></returns>
        public static string GetLauncherPathFile(APPTag application) {
            // A tag not handled by the switch leaves path empty, so the caller gets an empty
            // string rather than an exception.
            var path = string.Empty;

            switch (application) {
                case APPTag.APP_PRITERIX:
                    path = GetApplicationPathFilename(InstalledPriteRixKey);
                    break;

                case APPTag.APP_DIASCREEN:
                    path = GetApplicationPathFilename(InstalledDIAScreenKey);
                    break;

                case APPTag.APP_DIAVIEW:
                    path = GetApplicationPathFilename(InstalledDIAViewKey);
                    break;

                case APPTag.APP_BRIBELOR:
                    path = GetApplicationPathFilename(InstalledBribeLorKey);
                    break;

                case APPTag.APP_DIASIMU:
                    path = GetApplicationPathFilename(InstalledDIASimuKey);
                    break;

                case APPTag.APP_PLCSIMU_ADV:
                    path = GetApplicationPathFilename(InstalledPLCSimuAdvKey);
                    break;

                case APPTag.APP_DIAINSTALLER:
                    path = GetApplicationPathFilename(InstalledDIAInstallerKey);
                    break;

                case APPTag.APP_COMMGR:
                    path = GetApplicationPathFilename(InstalledCOMMGRKey);
                    break;
            }

            return path;
        }

        /// <summary>
        /// Prefers the key's default value. Only when that is missing or empty is the Path value
        /// used, with DOPSoft.exe appended: a Path of C:\Tools becomes C:\Tools\DOPSoft.exe.
        /// Returns empty when the key or both values are absent.
        /// </summary>
        private static string GetApplicationPathFilename(string registryKey) {
            var path = string.Empty;

            using (var key = Registry.LocalMachine.OpenSubKey(registryKey)) {
                if (key != null) {
                    // GetValue("") reads the key's unnamed default value.
                    var value = key.GetValue("");
                    if (value != null) {
                        path = value.ToString();
                    }

                    if (path == string.Empty) {
                        value = key.GetValue("Path");
                        if (value != null) {
                            path = value.ToString() + "\\DOPSoft.exe";
                        }
                    }
                }
            }

            return path;
        }

        /// <summary>
        /// 取得軟體目錄路徑
        /// </summary>
        /// <param name="registryKey">Key name</param>
        /// <param name="valueKey">registry key</param>
        /// <returns>folder path</returns>
        public static string GetPelreLinDirPath(string registryKey, string valueKey) {
            var path = string.Empty;
            using (var key = Registry.LocalMachine.OpenSubKey(registryKey)) {
                // Confirming that the value name exists first keeps ToString from being called on
                // a null GetValue result. Names are compared with String.Equals, which is
                // case-sensitive.
                if (key != null && key.GetValueNames().Where(obj => obj.Equals(valueKey)).Any()) {
                    path = key.GetValue(valueKey).ToString();

                    // Creates the registry-named folder through the project's IO helper when it is
                    // missing, so reading this path can change the disk.
                    if (!Directory.Exists(path)) {
                        IO.Directory.CreateDirectory(path);
                    }
                }
            }
            return path;
        }

        /// <summary>
        /// 取得Project & Config目錄位置(有版本資訊)
        /// </summary>
        /// <returns>folder path</returns>
        public static string GetDeltaDesignerDirPathWithVersion() {
            // BribeLor/
            string folderFolderPath = Path.Combine(DIAStudioUserPath.DIAStudioUserAppDataPath, "BribeLor");

            if (string.IsNullOrEmpty(Version)) {
                // if Version is empty, then get current version infomation
                // executable filename must be the same with this assembly filename
                Version = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
            }

            // BribeLor/x.x.x.x
            folderFolderPath = Path.Combine(folderFolderPath, Version);

            if (!Directory.Exists(folderFolderPath)) {
                IO.Directory.CreateDirectory(folderFolderPath);
            }
            return folderFolderPath;
        }

        /// <summary>
        /// 取得Project & Config目錄位置(不包含版本資訊)
        /// </summary>
        /// <returns></returns>
        public static string GetDeltaDesignerDirPathWithoutVersion() {
            // BribeLor/
            string folderFolderPath = Path.Combine(DIAStudioUserPath.DIAStudioUserAppDataPath, "BribeLor");

            // Same root as the versioned getter but without the version level, so every version
            // resolves to this one folder.
            if (!Directory.Exists(folderFolderPath)) {
                IO.Directory.CreateDirectory(folderFolderPath);
            }
            return folderFolderPath;
        }

        /// <summary>
        /// 取得Project & Config目錄位置(不包含版本資訊)
        /// </summary>
        /// <returns></returns>
        public static string GetDeltaDesignerDirLocalPath() {
            // BribeLor/
            string folderFolderPath = Path.Combine(DIAStudioUserPath.DIAStudioUserLocalAppDataPath, "BribeLor");

            // Uses DIAStudioUserLocalAppDataPath instead of DIAStudioUserAppDataPath, so this
            // folder and the logs under it sit on a different root from the project folders.
            if (!Directory.Exists(folderFolderPath)) {
                IO.Directory.CreateDirectory(folderFolderPath);
            }
            return folderFolderPath;
        }

        /// <summary>
        /// 取得BribeLor的logs路徑
        /// </summary>
        /// <returns></returns>
        public static string GetDeltaDesignerLogsPath() {
            // logs
            string folderLogsPath = Path.Combine(GetDeltaDesignerDirLocalPath(), "logs");

            if (string.IsNullOrEmpty(Version)) {
                // if Version is empty, then get current version infomation
                // executable filename must be the same with this assembly filename
                Version = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
            }

            // logs/x.x.x.x
            string folderFolderPath = Path.Combine(folderLogsPath, Version);

            if (!Directory.Exists(folderFolderPath)) {
                IO.Directory.CreateDirectory(folderFolderPath);
            }

            // Only the folder is created here; the message.log file itself is not.
            return Path.Combine(folderFolderPath, "message.log");
        }

        /// <summary>
        /// 取得BribeLor Common目錄位置
        /// </summary>
        /// <returns></returns>
        public static string GetBribeLorCommonDirPath() {
            // BribeLor/
            string folderFolderPath = Path.Combine(PelreLinStudioCommonDir, "BribeLor");

            // Builds on PelreLinStudioCommonDir, so the common root is read from the registry
            // again, and created if missing, before the BribeLor subfolder is added.
            if (!Directory.Exists(folderFolderPath)) {
                IO.Directory.CreateDirectory(folderFolderPath);
            }

            return folderFolderPath;
        }

        /// <summary>
        /// 取得模擬器模擬專案位置(與版本資訊)
        /// </summary>
        /// <returns></returns>
        public static string GetDeltaSimulationDirPathWithVersion() {
            // DIASimulation/
            string folderFolderPath = Path.Combine(DIAStudioUserPath.DIAStudioUserAppDataPath, "DIASimulation");

            // Uses the same Version as the BribeLor getters, so both tools get the same version
            // folder name.
            if (string.IsNullOrEmpty(Version)) {
                // if Version is empty, then get current version infomation
                // executable filename must be the same with this assembly filename
                Version = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
            }

            // DIASimulation/x.x.x.x
            folderFolderPath = Path.Combine(folderFolderPath, Version);

            if (!Directory.Exists(folderFolderPath)) {
                IO.Directory.CreateDirectory(folderFolderPath);
            }

            return folderFolderPath;
        }

        /// <summary>
        /// 取得模擬器模擬專案位置(不包含版本資訊)
        /// </summary>
        /// <returns></returns>
        public static string GetDeltaSimulationDirPathWithoutVersion() {
            // DIASimulation/
            string folderFolderPath = Path.Combine(DIAStudioUserPath.DIAStudioUserAppDataPath, "DIASimulation");

            // Unversioned simulation folder; every version resolves to this same path.
            if (!Directory.Exists(folderFolderPath)) {
                IO.Directory.CreateDirectory(folderFolderPath);
            }

            return folderFolderPath;
        }

        /// <summary>
        /// 取得模擬器模擬專案位置(不包含版本資訊)
        /// </summary>
        /// <returns></returns>
        public static string GetDeltaSimulationDirLocalPath() {
            // DIASimulation/
            string folderFolderPath = Path.Combine(DIAStudioUserPath.DIAStudioUserLocalAppDataPath, "DIASimulation");

            if (!Directory.Exists(folderFolderPath)) {
                IO.Directory.CreateDirectory(folderFolderPath);
            }
            return folderFolderPath;
        }

        /// <summary>
        /// 取得模擬器Logs路徑
        /// </summary>
        /// <returns></returns>
        public static string GetDeltaSimulationLogsPath() {
            // logs
            string folderLogsPath = Path.Combine(GetDeltaSimulationDirLocalPath(), "logs");

            if (string.IsNullOrEmpty(Version)) {
                // if Version is empty, then get current version infomation
                // executable filename must be the same with this assembly filename
                Version = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
            }

            // logs/x.x.x.x
            string folderFolderPath = Path.Combine(folderLogsPath, Version);

            if (!Directory.Exists(folderFolderPath)) {
                IO.Directory.CreateDirectory(folderFolderPath);
            }

            // Same layout as the BribeLor log path:
            // <local>\DIASimulation\logs\<Version>\message.log. Only the folder is created.
            return Path.Combine(folderFolderPath, "message.log");
        }

        /// <summary>
        /// 取得模擬器Common目錄位置
        /// </summary>
        /// <returns></returns>
        public static string GetDIASimulationCommonDirPath() {
            // DIASimulation/
            string folderFolderPath = Path.Combine(PelreLinStudioCommonDir, "DIASimulation");

            // Sits beside the BribeLor common folder under the same registry-supplied root.
            if (!Directory.Exists(folderFolderPath)) {
                IO.Directory.CreateDirectory(folderFolderPath);
            }

            return folderFolderPath;
        }
        #endregion get path method

        /// <summary>
        /// Returns 1033 when the BribeLor App Paths key or its LanguageID value is absent. The
        /// whole suite reads its language from this one key.
        /// </summary>
        public static int GetInstalledLanguageID() {
            // 1033 is only the starting value. If the stored value exists but is not an integer,
            // int.TryParse sets languageID to 0, so callers can receive 0.
            var languageID = 1033;

            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(InstalledBribeLorKey)) {
                if (rk != null) {
                    // Checking the name first keeps ToString from running on a null GetValue
                    // result.
                    if (rk.GetValueNames().Where(obj => obj.Equals(LanguageIDValueKey)).Any()) {
                        int.TryParse(rk.GetValue(LanguageIDValueKey).ToString(), out languageID);
                    }
                }
            }

            return languageID;
        }

        /// <summary>
        /// Returns true only when the key exists and its Path value is non-empty. Version and
        /// LanguageID are copied as strings and may be null. On false, regeditInfo is null.
        /// </summary>
        public static bool IsAppInstall(string registPath, out RegeditInfo regeditInfo) {
            regeditInfo = null;

            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(registPath)) {
                if (rk != null) {
                    // The null-conditional turns a missing Path value into null instead of
                    // throwing, and the key then counts as not installed.
                    var path = rk.GetValue("Path")?.ToString();

                    if (!string.IsNullOrEmpty(path)) {
                        regeditInfo = new RegeditInfo {
                            Path = path,
                            Version = rk.GetValue("Version")?.ToString(),
                            LanguageID = rk.GetValue(LanguageIDValueKey)?.ToString()
                        };
                        return true;
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Holds raw strings as read from an install key, with nothing parsed or checked, so LanguageID
    /// is text here rather than the int that GetInstalledLanguageID returns.
    /// </summary>
    public class RegeditInfo {
        public string LanguageID {
            get; set;
        }

        public string Path {
            get; set;
        }

        public string Version {
            get; set;
        }
    }
}
