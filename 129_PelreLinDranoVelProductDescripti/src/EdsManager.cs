/*
 * Builds file-system paths for EDS device data. Each path starts from an EDS folder under either
 * the user or the default DeviceData path, then adds a fieldbus folder (CANopen or EtherNetIP), an
 * optional IncompleteFile subfolder and a file name. The methods call one another rather than
 * repeating roots, so GetDeviceDataEDSFolder is the one place where the base location is chosen.
 * Apart from the DeviceData calls, only the two image path methods check the disk.
 */
using System.IO;
using PelreLin.DIAStudio.Resources;

namespace PelreLin.DranoVel.Product.DescriptionFile
{
    public static class EdsManager
    {
        /// <summary>
        /// isUserImport selects DeviceData.GetDeviceDataUserPath over GetDeviceDataPath; the
        /// default false uses the non-user path.
        /// </summary>
        public static string GetDeviceDataEDSFolder(bool isUserImport = false)
        {
            string folderPath = isUserImport ? DeviceData.GetDeviceDataUserPath() : DeviceData.GetDeviceDataPath();
            return Path.Combine(folderPath, "EDS");
        }

        // EDS\CANopen
        public static string GetCANFolder(bool isUserImport = false, bool isIncompleteFile = false)
        {
            string folderPath = Path.Combine(GetDeviceDataEDSFolder(isUserImport), "CANopen");
            if (isIncompleteFile)
            {
                folderPath = Path.Combine(folderPath, "IncompleteFile");
            }
            return folderPath;
        }

        public static string GetEIPFolder(bool isUserImport = false, bool isIncompleteFile = false)
        {
            string folderPath = Path.Combine(GetDeviceDataEDSFolder(isUserImport), "EtherNetIP");
            if (isIncompleteFile)
            {
                folderPath = Path.Combine(folderPath, "IncompleteFile");
            }
            return folderPath;
        }

        #region 取得indexpath

        // EDS\CANopen\Index_Table\ProdCatalog.edsit
        public static string GetCANIndexPath(string folderPath = null)
        {
            if (folderPath != null)
            {
                return Path.Combine(folderPath, "EDS", "CANopen", "Index_Table", "ProdCatalog.edsit");
            }

            return Path.Combine(GetCANFolder(false, false), "Index_Table", "ProdCatalog.edsit");
        }

        // EDS\EtherNetIP\Index_Table\ProdCatalog.edsit
        public static string GetEIPIndexPath(string folderPath = null)
        {
            if (folderPath != null)
            {
                return Path.Combine(folderPath, "EDS", "EtherNetIP", "Index_Table", "ProdCatalog.edsit");
            }

            return Path.Combine(GetEIPFolder(false, false), "Index_Table", "ProdCatalog.edsit");
        }

        /// <summary>
        /// Always under the default EtherNetIP folder; there is no user-import variant.
        /// </summary>
        public static string GetEIPVendorListPath()
        {
            return Path.Combine(GetEIPFolder(false, false), "Index_Table", "ProdVendorList.ini");
        }

        // EDS\CANopen\IncompleteFile\fileName.eds
        public static string GetCANEdsPath(string fileName, bool isUserImport = false, bool isIncompleteFile = false)
        {
            return Path.Combine(GetCANFolder(isUserImport, isIncompleteFile), fileName);
        }

        public static string GetEIPEdsPath(string fileName, bool isUserImport = false, bool isIncompleteFile = false)
        {
            return Path.Combine(GetEIPFolder(isUserImport, isIncompleteFile), fileName);
        }
        #endregion

        #region imagepath

        // EDS\Image\ProdNetIcon\CANopen
        public static string GetCANImageFolder(bool isUserImport = false)
        {
            return Path.Combine(GetDeviceDataEDSFolder(isUserImport), "Image", "ProdNetIcon", "CANopen");
        }

        // EDS\Image\ProdNetIcon\EtherNetIP
        public static string GetEIPImageFolder(bool isUserImport = false)
        {
            return Path.Combine(GetDeviceDataEDSFolder(isUserImport), "Image", "ProdNetIcon", "EtherNetIP");
        }

        // EDS\Image\ProdNetIcon\CANopen\ImageName.png
        public static string GetCANImagePath(string fileName, bool isUserImport = false, bool isReturnDefaultIfNotFound = false)
        {
            string path = Path.Combine(GetCANImageFolder(isUserImport), fileName);
            if (!File.Exists(path) && isReturnDefaultIfNotFound)
            {
                return GetDefaultImagePath();
            }
            return path;
        }

        // EDS\Image\ProdNetIcon\EtherNetIP\ImageName.png
        public static string GetEIPImagePath(string fileName, bool isUserImport = false, bool isReturnDefaultIfNotFound = false)
        {
            string path = Path.Combine(GetEIPImageFolder(isUserImport), fileName);
            if (!File.Exists(path) && isReturnDefaultIfNotFound)
            {
                return GetDefaultImagePath();
            }
            return path;
        }

        #endregion

        #region ...

        // EDS\Image\ProdIcon
        public static string GetIconPath(string fileName)
        {        
            return Path.Combine(GetDeviceDataEDSFolder(), "Image", "ProdIcon", fileName);
        }

        /// <summary>
        /// Also rooted in the default EDS folder, so user-import image lookups fall back to this
        /// non-user file.
        /// </summary>
        public static string GetDefaultImagePath()
        {
            return Path.Combine(GetDeviceDataEDSFolder(), "Image", "ProdNetIcon", "unknown.png");
        }
        #endregion
    }
}
