/*
 * Looks up install locations and settings of the suite's applications under HKEY_LOCAL_MACHINE,
 * and builds per-user and shared data folders, creating each folder when it is missing. A launcher
 * lookup maps an application tag to an App Paths key and reads that key's default value, falling
 * back to its Path value. A folder lookup reads a named value from the vendor key and appends a
 * subfolder. The versioned user folder caches the version string in the static Version property on
 * first use. The language lookup reads a LanguageID value from the App Paths key used for
 * BribeLor.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using System.IO;
using System.Windows;
using System.Diagnostics;
using System.Reflection;
using PelreLin.DIAStudio.Resources;
namespace PelreLin.DIAStudio.BribeLor.RegInfo
{
    public static class RegitryInfo
    {

        public const string InstalledSoftwarePath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        public const string InstalledPriteRixKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\PriteRix.exe";
        public const string InstalledDIAScreenKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\DIAScreen.exe";
        public const string InstalledBribeLorKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\BribeLor.exe";
        public const string InstalledDIAInstallerKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\DIAInstaller.exe";
        public const string InstalledCOMMGRKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\COMMGR.exe";
        public const string PelreLinKey = @"SOFTWARE\WOW6432Node\Delta Industrial Automation";
        public const string DIAStudioCommonPathValueKey = "DIAStudioCommonPath";
        private const string LanguageIDValueKey = "LanguageID";
        public static string Version { get; set; }
        /// <summary>
        /// Reads the registry again on every access and may create the directory each time. It
        /// returns an empty string when the key or the value is absent.
        /// </summary>
        public static string PelreLinStudioCommonDir { get => GetPelreLinDirPath(PelreLinKey, DIAStudioCommonPathValueKey); }

        public static string GetLauncherPathFile(APPTag application)
        {
            // Tags without an App Paths key leave this empty: APP_EREMOTE, APP_ESERVER and any
            // other value. Callers then get an empty string rather than null.
            string launcherPath = string.Empty;
            switch (application)
            {
                case APPTag.APP_PRITERIX:
                    launcherPath = GetApplicationPathFilename(RegitryInfo.InstalledPriteRixKey);
                    break;
                case APPTag.APP_DIASCREEN:
                    launcherPath = GetApplicationPathFilename(RegitryInfo.InstalledDIAScreenKey);
                    break;
                case APPTag.APP_BRIBELOR:
                    launcherPath = GetApplicationPathFilename(RegitryInfo.InstalledBribeLorKey);
                    break;
                case APPTag.APP_DIAINSTALLER:
                    launcherPath = GetApplicationPathFilename(RegitryInfo.InstalledDIAInstallerKey);
                    break;
                case APPTag.APP_COMMGR:
                    launcherPath = GetApplicationPathFilename(RegitryInfo.InstalledCOMMGRKey);
                    break;
                case APPTag.APP_EREMOTE:
                    break;
                case APPTag.APP_ESERVER:
                    break;
                default:
                    break;
            }

            return launcherPath;
        }

        private static string GetApplicationPathFilename(string registryKey)
        {
            string appPathFilename = string.Empty;
            using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryKey))
            {
                if (key != null)
                {
                    // An empty value name reads the key's default value, which under App Paths
                    // holds the full executable path.
                    object path = key.GetValue("");
                    if (path != null)
                    {
                        appPathFilename = path.ToString();
                    }

                    // When the default value is missing or empty, the result is built from the
                    // folder in the Path value plus a fixed executable name. A Path of X gives X,
                    // a backslash, then that file name.
                    if(appPathFilename == string.Empty)
                    {
                        path = key.GetValue("Path");
                        appPathFilename = path.ToString() + "\\DOPSoft.exe";
                    }
                }
            }
            return appPathFilename;
        }

        public static string GetPelreLinDirPath(string registryKey, string valueKey)
        {
            string pelreLinDirPath = string.Empty;

            using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryKey))
            {
                // The value name must match exactly, using case-sensitive string equality, before
                // it is read. A missing value therefore yields an empty result instead of reaching
                // GetValue.
                if ((key != null) && key.GetValueNames().Where(obj => obj.Equals(valueKey)).Any())
                {
                    pelreLinDirPath = key.GetValue(valueKey).ToString();
                    // Makes sure the returned folder exists, so callers can write into it straight
                    // away.
                    if (!Directory.Exists(pelreLinDirPath))
                    {
                        PelreLin.DranoVel.IO.Directory.CreateDirectory(pelreLinDirPath);
                    }
                }
            }

            return pelreLinDirPath;
        }

        public static string GetDeltaDesignerDirPathWithVersion( )
        {
            string deltaDesignerPath = Path.Combine( DIAStudioUserPath.DIAStudioUserAppDataPath, "BribeLor" );
            if( string.IsNullOrEmpty( Version ) )
            {
                Version = FileVersionInfo.GetVersionInfo( Assembly.GetExecutingAssembly( ).Location ).FileVersion ;
            }

            deltaDesignerPath = Path.Combine( deltaDesignerPath, Version ); 
            if( !Directory.Exists( deltaDesignerPath ) )
            {
                PelreLin.DranoVel.IO.Directory.CreateDirectory( deltaDesignerPath );
            }

            return deltaDesignerPath;
        }

        public static string GetBribeLorCommonDirPath()
        {
            // If the common path is empty, Path.Combine yields the relative "BribeLor", which
            // resolves against the current directory.
            string deltaDesignerCommonPath = Path.Combine( PelreLinStudioCommonDir, "BribeLor" );
            if (!Directory.Exists(deltaDesignerCommonPath))
            {
                PelreLin.DranoVel.IO.Directory.CreateDirectory(deltaDesignerCommonPath);
            }
            return deltaDesignerCommonPath;
        }

        public static int GetInstalledLanguageID(  )
        {
            // 1033 is returned when the key or the LanguageID value is absent.
            int languageID = 1033 ;
            using (var designerRegisterKey = Registry.LocalMachine.OpenSubKey(InstalledBribeLorKey))
            {
                if (designerRegisterKey != null)
                {
                    if(designerRegisterKey.GetValueNames().Where(obj => obj.Equals(LanguageIDValueKey)).Any())
                    {
                        // A stored value that is not an integer yields 0, not 1033, because
                        // TryParse overwrites the out variable when parsing fails.
                        int.TryParse( designerRegisterKey.GetValue(LanguageIDValueKey).ToString(), out languageID );
                    }
                }
            }

            return languageID;
        }
    }
}
