/*
 * Resolves the device data root folder and builds fixed subfolders under it for DDF files, CANopen
 * and EtherNet/IP EDS files, and their icon folders. The root is looked up again on every read: a
 * DeviceData folder beside the application wins, otherwise the WOW6432Node registry key is tried
 * and then the plain one. Every derived path reads DeviceDataPath again, so they all follow the
 * same lookup.
 */
#region

using System;
using System.IO;
using Microsoft.Win32;

#endregion

namespace PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository
{
    public static class FilePath
    {
        #region Fields

        private static readonly string KEY_DEVICEDATAPATH = "DeviceDataPath";
        /// <summary>
        /// WOW6432Node holds values written by 32-bit installers on 64-bit Windows, so it is tried
        /// before the plain key.
        /// </summary>
        private static readonly string REGISTRY_DEVICEDATA_PATH_64 = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Delta Industrial Automation";
        private static readonly string REGISTRY_DEVICEDATA_PATH_32 = @"HKEY_LOCAL_MACHINE\SOFTWARE\Delta Industrial Automation";

        #endregion Fields

        #region Properties

        public static string DeviceDataPath
        {
            get
            {
                string path;
                string appPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "DeviceData");
                if (Directory.Exists(appPath))
                {
                    path = appPath;
                }
                else
                {//如果程式本身找不到DeviceData，再去取註冊機碼
                    // With a null default, Registry.GetValue returns null when either the key or
                    // the value is missing, which leads to the second lookup; a stored value must
                    // be a string for the cast.
                    path = (string)Registry.GetValue(REGISTRY_DEVICEDATA_PATH_64,
                                                     KEY_DEVICEDATAPATH,
                                                     null);
                    if (path == null)
                    {   //若路徑取不到，再取32Bit註冊機碼
                        path = (string)Registry.GetValue(REGISTRY_DEVICEDATA_PATH_32,
                                                         KEY_DEVICEDATAPATH,
                                                         null);
                    }
                }

                // If neither registry path has the value, null is returned, and Path.Combine in
                // the derived properties then throws ArgumentNullException.
                return path;
            }
        }

        public static string DDFFolderPath
        {
            get
            {
                return Path.Combine(DeviceDataPath, "DDF");
            }
        }

        public static string EDSCANopenPath
        {
            get
            {
                return Path.Combine(DeviceDataPath, "EDS", "CANopen");
            }
        }

        public static string EDSEIPPath
        {
            get
            {
                return Path.Combine(DeviceDataPath, "EDS", "EtherNetIP");
            }
        }

        public static string ImageProdNetIconEIPPath
        {
            get
            {
                return Path.Combine(DeviceDataPath, "EDS", "Image", "ProdNetIcon", "EtherNetIP");
            }
        }

        public static string ImageProdNetIconCANPath
        {
            get
            {
                return Path.Combine(DeviceDataPath, "EDS", "Image", "ProdNetIcon", "CANopen");
            }
        }

        #endregion Properties
    }
}
