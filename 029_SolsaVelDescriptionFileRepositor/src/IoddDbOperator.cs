/*
 * Keeps imported IODD description files in the writable device and product tables and resolves
 * those rows back to files and images on disk. Import writes one device row plus one product row
 * per device variant, keyed by vendor id, device id and a profile revision string, after dropping
 * any earlier entry with the same key. Most lookups start from a device row id and build paths as
 * the IODD description root, then the row's FolderName, then a file name from the row. Removal
 * deletes the rows first and then the device folder, but leaves the folder of a locked entry on
 * disk.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DescriptionFile.IODD;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Repository.TableReadonly.IODD;
using SolsaVel.DescriptionFile.Repository.TableWrite;
using IODDDevice = SolsaVel.Common.Interface.DescriptionFile.IIoddDevice;
using File = System.IO.File;
using Path = System.IO.Path;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Project;
using static SolsaVel.DescriptionFile.Repository.TableWrite.DB;
using TEConcept.IOLink.IODD.Types;
using SolsaVel.DescriptionFile.Parser.IODD;
using SolsaVel.Common.Logger;
using SolsaVel.Define.Enum;
using SolsaVel.Common.Utility.Properties;
using descriptionFile = SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.RepositoryOperator
{
    internal static class IoddDbOperator
    {
        /// <summary>
        /// Imports one parsed IODD and returns the Id of the newly created device row, never the Id
        /// of a replaced one. Vendor id, device id and the profile revision from GetProfileRevision
        /// together identify an entry, so re-importing the same device replaces it rather than
        /// adding a duplicate.
        /// </summary>
        public static int ImportIoddAndGetIoddDeviceId(string folderName, IIoddInfo ioddInfo, bool isLock)
        {
            IOLinkDeviceDescription_t ioddModel = ioddInfo.IoddModel;
            var existDevice = Database.IODD_W_Devices.FirstOrDefault(x => x.VendorId == ioddModel.DeviceBasicInfo.VendorId &&
                                                                          x.DeviceId == ioddModel.DeviceBasicInfo.DeviceId &&
                                                                          x.ProfileRevision.Equals(GetProfileRevision(ioddModel.DeviceBasicInfo.IoddVersion)));
            if (existDevice != null)
            {
                //存在重複的IODD使用者選擇覆蓋，刪除所有關聯
                DB.RemoveIodd(existDevice.Id);
                // The replaced entry's lock flag overrides the isLock argument, so re-importing a
                // locked device keeps it locked.
                isLock = existDevice.Lock == 1 ? true : false;
            }

            // The device row's Id is fixed here and copied into every product row as their
            // DeviceId before the device row itself is added to the table.
            int autoId = Database.IODD_W_Devices.GetAutoId();
            var deviceRow = new IODD_W_Device()
            {
                Id = autoId,
                VendorId = ioddModel.DeviceBasicInfo.VendorId,
                DeviceId = (int)ioddModel.DeviceBasicInfo.DeviceId,
                ProfileRevision = GetProfileRevision(ioddModel.DeviceBasicInfo.IoddVersion),
                FileName = Path.GetFileName(ioddInfo.FilePath),
                VendorName = ioddModel.DeviceBasicInfo.VendorName,
                DeviceFamily = ioddModel.DeviceBasicInfo.DeviceFamily,
                DeviceName = ioddModel.DeviceBasicInfo.DeviceName,
                CycleTime = ioddModel.DeviceBasicInfo.MinCycleTime.ToString(),
                DataStorage = ioddModel.DeviceBasicInfo.DataStorageSupported.ToString(),
                VendorLogo = ioddModel.DeviceBasicInfo.VendorLogo,
                FolderName = folderName,
                Lock = isLock ? 1 : 0
            };

            int deviceId = deviceRow.Id;
            // Each device variant becomes one product row, so a file with three variants yields
            // three product rows that all point at the same device Id.
            foreach (DeviceVariant_t deviceVariant in ioddModel.DeviceBasicInfo.DeviceVariantCollection.DeviceVariants)
            {
                autoId = Database.IODD_W_Products.GetAutoId();
                var productRow = new IODD_W_Product()
                {
                    Id = autoId,
                    DeviceId = deviceId,
                    ProductId = deviceVariant.ProductId,
                    ProductName = deviceVariant.Name.Value,
                    ProductText = deviceVariant.Description.Value,
                    DeviceSymbol = deviceVariant.DeviceSymbol,
                    DeviceIcon = deviceVariant.DeviceIcon
                };

                Database.IODD_W_Products.Add(productRow);
            }

            Database.IODD_W_Devices.Add(deviceRow);

            return deviceId;
        }

        /// <summary>
        /// Returns null, not a placeholder image, when the device row is missing or the logo file
        /// is not found in the device's folder.
        /// </summary>
        public static Image GetIoddVendorLogoByIoddDeviceId(int ioddDeviceId)
        {
            var deviceRow = Database.IODD_W_Devices.FirstOrDefault(x => x.Id == ioddDeviceId);
            if (deviceRow == null)
            {
                return null;
            }

            string vendorPictureFilePath = Path.Combine(
                ProjectInfo.DESCRIPTION_PATH_IODD,
                deviceRow.FolderName,
                deviceRow.VendorLogo);

            if (File.Exists(vendorPictureFilePath) == false)
            {
                return null;
            }

            return vendorPictureFilePath.GetImage();
        }

        /// <summary>
        /// Makes the attach folder hold exactly the stored IODD folders for the given devices. It
        /// deletes unmatched subfolders and then copies each matched folder in from the description
        /// root.
        /// </summary>
        public static void CopyFileToAttachFolder(string attachFolder, List<IODDDevice> ioddDeviceList)
        {
            attachFolder.CreateAndSetEveryone();

            HashSet<string> extentIoddRowSet = new HashSet<string>();
            foreach (IODDDevice ioddDevice in ioddDeviceList)
            {
                // Devices with no matching stored row are skipped silently, so they get no folder
                // in the attach folder.
                IODD_W_Device deviceRow = Database.IODD_W_Devices.FirstOrDefault(x => x.VendorId == ioddDevice.VendorId &&
                                                                                    x.DeviceId == ioddDevice.DeviceId && x.ProfileRevision == ioddDevice.Version.ToString());
                if (deviceRow != null)
                {
                    extentIoddRowSet.Add(deviceRow.FolderName);
                }
            }

            // Only second-level directories are checked and deleted. A directory counts as wanted
            // when its parent's name joined to its own name equals one of the collected FolderName
            // values. First-level directories are never removed, even when they end up empty.
            foreach (string onePath in Directory.EnumerateDirectories(attachFolder))
            {
                foreach (string twoPath in Directory.EnumerateDirectories(onePath))
                {
                    DirectoryInfo twoDirectory = new DirectoryInfo(twoPath); //DEVICE-IO-Link-11-11-1.0
                    if (extentIoddRowSet.Contains(Path.Combine(twoDirectory.Parent.Name, twoDirectory.Name)) == false)
                    {
                        twoPath.Delete();
                    }
                }
            }

            foreach (string ioddFolderName in extentIoddRowSet)
            {
                /** 創建資料夾 */
                if (Directory.Exists(Path.Combine(attachFolder, ioddFolderName)) == false)
                {
                    Path.Combine(attachFolder, ioddFolderName).CreateAndSetEveryone();
                }

                string sourceDir = Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD, ioddFolderName);
                string tempDir = Path.Combine(attachFolder, ioddFolderName);
                // Copying runs for every wanted folder, including ones that already existed,
                // passing true to the Copy extension.
                sourceDir.Copy(tempDir, true);
            }
        }

        /// <summary>
        /// Throws an ArgumentException with no message when the id is unknown. RemoveRow depends on
        /// this method while the row still exists.
        /// </summary>
        public static string GetFilePath(int ioddDeviceId)
        {
            var deviceRow = Database.IODD_W_Devices.FirstOrDefault(x => x.Id == ioddDeviceId);
            if (deviceRow == null)
            {
                throw new ArgumentException();
            }

            return Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD, deviceRow.FolderName, deviceRow.FileName);
        }

        /// <summary>
        /// Reads the read-only vendor table. An unknown vendor id yields two empty strings rather
        /// than a failure.
        /// </summary>
        public static (string vendorName, string vendorWebsite) GetVendorInfo(uint vendorId)
        {
            string vendorName = string.Empty;
            string vendorWebsite = string.Empty;
            Vendor vendorRow = IODD.Vendors.FirstOrDefault(x => x.VendorID == (long)vendorId);
            if (vendorRow != null)
            {
                vendorName = vendorRow.CompanyName;
                vendorWebsite = vendorRow.WebAddress;
            }

            return (vendorName, vendorWebsite);
        }

        /// <summary>
        /// The profile revision is stored as IoddVersion's keyword (V10/V11), the form its readers parse.
        /// </summary>
        private static string GetProfileRevision(IODDVersion ioddVersion) => (ioddVersion == IODDVersion._1_0_1 ? IoddVersion.V10 : IoddVersion.V11).ToString();

        /// <summary>
        /// For example, vendorId 26, deviceId 1 and "V11" give "DEVICE-IO-Link-26-1-V11".
        /// </summary>
        public static string GenerateFolderName(int vendorId, int deviceId, string profileRevision)
        {
            return $"DEVICE-IO-Link-{vendorId}-{deviceId}-{profileRevision}";
        }

        /// <summary>
        /// Unlike GetProductIcon, this returns null when the device or its first product row is
        /// missing. It returns the Unknown resource only when a stored symbol or icon file cannot
        /// be loaded.
        /// </summary>
        public static Image GetProductListIcon(int ioddDeviceId)
        {
            Image productIcon = Resources.Unknown;
            var deviceRow = Database.IODD_W_Devices.FirstOrDefault(x => x.Id == ioddDeviceId);
            if (deviceRow == null)
            {
                return null;
            }

            // Only the first product row of the device is used, so for a multi-variant device the
            // list shows that variant's picture.
            var productRow = Database.IODD_W_Products.FirstOrDefault(x => x.DeviceId == deviceRow.Id);
            if (productRow == null)
            {
                return null;
            }

            string iconPath = string.Empty;

            // A non-null DeviceSymbol takes precedence. If its file is missing, the method returns
            // Unknown without falling back to DeviceIcon.
            if (productRow.DeviceSymbol != null)
            {
                // Like GetProductIcon, this path joins the symbol directly to the folder.
                iconPath = Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD, deviceRow.FolderName, productRow.DeviceSymbol);

                if (File.Exists(iconPath))
                {
                    productIcon = iconPath.GetImage();
                }

                return productIcon;
            }

            if (productRow.DeviceIcon != null)
            {
                iconPath = Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD, deviceRow.FolderName, productRow.DeviceIcon);

                if (File.Exists(iconPath))
                {
                    productIcon = iconPath.GetImage();
                }

                return productIcon;
            }

            return productIcon;
        }

        /// <summary>
        /// Like GetFolderName, GetDeviceFamily and GetVendorName, this throws an ArgumentException
        /// when the device row is unknown.
        /// </summary>
        public static string GetFileName(int ioddDeviceId)
        {
            IODD_W_Device deviceRow = Database.IODD_W_Devices.FirstOrDefault(x => x.Id == ioddDeviceId);
            if (deviceRow == null)
            {
                throw new ArgumentException();
            }

            return deviceRow.FileName;
        }

        public static string GetFolderName(int ioddDeviceId)
        {
            var deviceRow = Database.IODD_W_Devices.FirstOrDefault(x => x.Id == ioddDeviceId);
            if (deviceRow == null)
            {
                throw new ArgumentException();
            }

            return deviceRow.FolderName;
        }

        public static string GetDeviceFamily(int ioddDeviceId)
        {
            var deviceRow = Database.IODD_W_Devices.FirstOrDefault(x => x.Id == ioddDeviceId);
            if (deviceRow == null)
            {
                throw new ArgumentException();
            }

            return deviceRow.DeviceFamily;
        }

        public static string GetVendorName(int ioddDeviceId)
        {
            var deviceRow = Database.IODD_W_Devices.FirstOrDefault(x => x.Id == ioddDeviceId);
            if (deviceRow == null)
            {
                throw new ArgumentException();
            }

            return deviceRow.VendorName;
        }

        /// <summary>
        /// Unlike the getters above, an unknown id gives an empty string instead of an exception.
        /// </summary>
        public static string GetVersion(int ioddDeviceId)
        {
            var deviceRow = Database.IODD_W_Devices.FirstOrDefault(x => x.Id == ioddDeviceId);
            if (deviceRow == null)
            {
                return string.Empty;
            }

            return deviceRow.ProfileRevision;
        }

        /// <summary>
        /// Reports an unknown id as a failed result carrying a message, rather than throwing or
        /// returning a default.
        /// </summary>
        public static MyResult<long> GetVendorId(int ioddDeviceId)
        {
            var deviceRow = Database.IODD_W_Devices.FirstOrDefault(x => x.Id == ioddDeviceId);
            if (deviceRow == null)
            {
                return MyResult<long>.Failure("Cannot find vendorId.");
            }

            return MyResult<long>.OK(deviceRow.VendorId);
        }

        /// <summary>
        /// Parses the file and reports true only when one of its product ids is already stored
        /// under a device row with the same device id, vendor id and profile revision. A parse
        /// failure is logged and treated as not existing.
        /// </summary>
        public static bool CheckFileIsAlreadyExists(string ioddFilePath)
        {
            MyResult<IIoddInfo> myResult = IoddParser.GetIoddInfo(ioddFilePath);
            if (myResult.Result == false)
            {
                Log.Write(Level.Error, myResult.ErrorMessage);
                return false;
            }

            IOLinkDeviceDescription_t iODDInfo = myResult.ReturnValue.IoddModel;
            var deviceVariants = iODDInfo.DeviceBasicInfo.DeviceVariantCollection.DeviceVariants;
            // A file with no device variants has no product id to match, so it is reported as not
            // existing.
            if (deviceVariants.Any() == false)
            {
                return false;
            }

            foreach (var deviceVariant in deviceVariants)
            {
                // Matching goes from product id to product rows and then to their device rows. A
                // stored device whose product ids all differ from the file's does not count as
                // existing.
                foreach (var productRow in Database.IODD_W_Products.Where(x => x.ProductId == deviceVariant.ProductId))
                {
                    var deviceRow = Database.IODD_W_Devices.FirstOrDefault(x => x.Id == productRow.DeviceId);

                    if ((deviceRow != null) && (deviceRow.DeviceId == iODDInfo.DeviceBasicInfo.DeviceId)
                                            && (deviceRow.VendorId == iODDInfo.DeviceBasicInfo.VendorId))
                    {
                        if (deviceRow.ProfileRevision == GetProfileRevision(iODDInfo.DeviceBasicInfo.IoddVersion))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The deviceName argument is compared against ProductId, not the product name. A miss
        /// yields an empty string.
        /// </summary>
        public static string GetDeviceDescription(int ioddDeviceId, string deviceName)
        {
            var productRow = Database.IODD_W_Products.FirstOrDefault(x => x.DeviceId == ioddDeviceId && x.ProductId == deviceName);
            if (productRow == null)
            {
                return string.Empty;
            }

            return productRow.ProductText;
        }

        /// <summary>
        /// Falls back to the Unknown resource on every miss. The product row is found by ProductId
        /// alone.
        /// </summary>
        public static Image GetProductIcon(int ioddDeviceId, string deviceName)
        {
            Image productIcon = Resources.Unknown;

            var deviceRow = Database.IODD_W_Devices.FirstOrDefault(x => x.Id == ioddDeviceId);
            if (deviceRow == null)
            {
                return productIcon;
            }

            var productRow = Database.IODD_W_Products.FirstOrDefault(x => x.ProductId == deviceName);
            if (productRow == null)
            {
                return productIcon;
            }

            // A null DeviceSymbol makes the path the device folder itself. File.Exists returns
            // false for a directory, so the result is then Unknown.
            string iconPath = Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD, deviceRow.FolderName, productRow.DeviceSymbol ?? string.Empty);
            if (File.Exists(iconPath))
            {
                productIcon = iconPath.GetImage();
            }

            return productIcon;
        }

        /// <summary>
        /// Requires both a device row and at least one product row, otherwise it throws an
        /// ArgumentException. It re-parses the stored file on every call instead of reading from
        /// the tables.
        /// </summary>
        public static IOLinkDeviceDescription_t GetIOLinkDeviceDescription(int ioddDeviceId)
        {
            var deviceRow = Database.IODD_W_Devices.FirstOrDefault(x => x.Id == ioddDeviceId);
            if (deviceRow == null)
            {
                throw new ArgumentException();
            }
            var productRow = Database.IODD_W_Products.FirstOrDefault(x => x.DeviceId == ioddDeviceId);
            if (productRow == null)
            {
                throw new ArgumentException();
            }
            return IoddParser.GetIoddInfo(Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD, deviceRow.FolderName, deviceRow.FileName)).ReturnValue.IoddModel;
        }

        /// <summary>
        /// Checks whether any device row matches the version's string form, the vendor id and the
        /// device id.
        /// </summary>
        public static bool CheckFileExistedByIoddUnique(IODDVersion ioddVersion, ushort vendorId, uint deviceId)
        {
            return Database.IODD_W_Devices.Any(x => x.ProfileRevision == ioddVersion.ToString()
                                            && x.VendorId == vendorId && x.DeviceId == deviceId);
        }

        /// <summary>
        /// DIA devices without an IoddDeviceId are reported as a failure. Exceptions thrown by
        /// GetIOLinkDeviceDescription for the referenced id pass through unchanged.
        /// </summary>
        internal static MyResult<IOLinkDeviceDescription_t> GetIOLinkDeviceDescriptionByDiaDeviceId(int diaDeviceId)
        {
            var diaDeviceRow = Database.DIA_W_Devices.FirstOrDefault(x => x.Id == diaDeviceId && x.IoddDeviceId != null);
            if (diaDeviceRow == null)
            {
                return MyResult<IOLinkDeviceDescription_t>.Failure($"Cannot find iodd device id by dia device id {diaDeviceId}");
            }

            return MyResult<IOLinkDeviceDescription_t>.OK(GetIOLinkDeviceDescription(diaDeviceRow.IoddDeviceId.Value));
        }

        /// <summary>
        /// The version is compared via IoddVersion.ToString(), the same V10/V11 form that
        /// GetProfileRevision stores. The first product row whose device also matches version,
        /// device id and vendor id decides the result.
        /// </summary>
        internal static MyResult<int> GetIoddDeviceIdByIoddUnique(IoddVersion iODDVersion, uint vendorId, uint deviceId, string productId)
        {
            // This is a deferred query, so it is evaluated once by Any and again by the foreach.
            var productRows = Database.IODD_W_Products.Where(x => x.ProductId == productId);
            if (productRows.Any() == false)
            {
                return MyResult<int>.Failure($"{productId +" is unknown device."}");
            }

            foreach (var productRow in productRows)
            {
                var deviceRow = Database.IODD_W_Devices
                    .FirstOrDefault(x => x.Id == productRow.DeviceId
                    && x.ProfileRevision == iODDVersion.ToString()
                    && x.DeviceId == deviceId
                    && x.VendorId == vendorId);

                if (deviceRow != null)
                {
                    return MyResult<int>.OK(deviceRow.Id);
                }
            }

            return MyResult<int>.Failure($"{productId + " is unknown device."}");
        }

        /// <summary>
        /// A product id can be inferred only when the matching device has exactly one product row.
        /// Zero rows or two or more rows give an empty string, because no single product can be
        /// chosen.
        /// </summary>
        public static string GetIoddProductIdIfScanProductIdIsEmpty(IoddVersion ioddVersion, uint vendorId, uint deviceId)
        {
            var deviceRow = Database.IODD_W_Devices
                                    .FirstOrDefault(x => x.ProfileRevision == ioddVersion.ToString()
                                                      && x.VendorId == vendorId
                                                      && x.DeviceId == deviceId);

            if (deviceRow == null)
            {
                return string.Empty;
            }

            var productRows = Database.IODD_W_Products.Where(x => x.DeviceId == deviceRow.Id);
            if (productRows.Count() == 1)
            {
                return productRows.First().ProductId;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Collects everything an uninstall view shows for one device. Product icons come from
        /// GetProductIcon and the logo comes from GetIoddVendorLogoByIoddDeviceId, so the logo can
        /// be null.
        /// </summary>
        public static (string filename, int vendorId, int deviceId, string revision, string deviceFamily, string deviceName, List<(Image deviceIcon, string productName)> productList, (Image vendorLogo, bool @lock) vendorLogoLock) GetUninstallInfo(int ioddDeviceId)
        {
            var deviceRow = Database.IODD_W_Devices.FirstOrDefault(x => x.Id == ioddDeviceId);

            string filename = deviceRow.FileName;
            int vendorId = deviceRow.VendorId;
            int deviceId = deviceRow.DeviceId;
            string revision = deviceRow.ProfileRevision;
            string deviceFamily = deviceRow.DeviceFamily;
            string deviceName = deviceRow.DeviceName;


            List<(Image deviceIcon, string deviceName)> productList = new List<(Image deviceIcon, string deviceName)>();

            Image vendorLogo = GetIoddVendorLogoByIoddDeviceId(ioddDeviceId);

            var productRows = Database.IODD_W_Products.Where(x => x.DeviceId == deviceRow.Id);
            // A device with no product rows yields an empty product list rather than null.
            if (productRows.Any())
            {
                foreach (var productRow in productRows)
                {
                    productList.Add((GetProductIcon(deviceRow.Id, productRow.ProductId), productRow.ProductName));
                }
            }
            bool @lock =   deviceRow.Lock == 1 ? true : false ;

            return (filename, vendorId, deviceId, revision, deviceFamily, deviceName, productList, (vendorLogo, @lock));
        }

        /// <summary>
        /// Resetting is just clearing every IODD entry through DB.ClearAllIodd.
        /// </summary>
        public static void ResetAll()
        {
            ClearAll();
        }

        public static void ClearAll()
        {
            DB.ClearAllIodd();
        }

        /// <summary>
        /// An unknown id is ignored. Otherwise the rows are removed, and the device folder on disk
        /// is deleted only for unlocked entries.
        /// </summary>
        public static void RemoveRow(int ioddDeviceId)
        {
            var ioddDevice = Database.IODD_W_Devices
                                        .FirstOrDefault(x => x.Id == ioddDeviceId);

            if (ioddDevice == null)
            {
                return;
            }

            // The path is taken before removal because GetFilePath looks the row up again and
            // throws once it is gone.
            string filePath = GetFilePath(ioddDeviceId);

            DB.RemoveIodd(ioddDevice.Id);

            if (ioddDevice.Lock == 1)
            {
                return;
            }

            // Deletes the directory that holds the IODD file, which is the device's whole folder
            // under the description root.
            Path.GetDirectoryName(filePath).Delete();
        }
    }
}
