/*
 * Keeps an in-memory table of imported EDS device rows, the shared Database.EDS_W_Devices list, in
 * step with the EDS files stored under ProjectInfo.DESCRIPTION_PATH_EIPEDS. Most methods find a
 * row by its numeric Id or by the five identity values (vendor code, product type, product code,
 * major and minor revision) and return fields, paths or icons from it. Import and removal change
 * the list through DB and the local wrapper, and removal also deletes the stored file unless the
 * row is locked. Icons come from files in each row's folder when possible, else from the row's
 * Base64 icon contents, else the Unknown resource.
 */
using System.Drawing;
using System.IO;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.Properties;
using SolsaVel.Define.Project;
using SolsaVel.DescriptionFile.Repository.TableWrite;
using static SolsaVel.DescriptionFile.Repository.TableWrite.DB;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Parser.EDS;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.Logger;
using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using System.Linq.Expressions;

namespace SolsaVel.DescriptionFile.RepositoryOperator
{
    internal static class EdsDbOperator
    {
        /// <summary>
        /// Reads straight through to the shared Database.EDS_W_Devices list, so rows added or
        /// removed through DB or Database are seen here at once.
        /// </summary>
        private static List<EDS_W_Device> EDS_W_Device => Database.EDS_W_Devices;

        /// <summary>
        /// Returns the Id of the new row, which replaces any row with the same identity. Repeated
        /// imports of one identity therefore leave one row with a fresh Id rather than a duplicate.
        /// </summary>
        public static int ImportEdsAndGetEdsDeviceId(string folderName, IEdsInfo edsInfo, bool isLock)
        {
            var r = EDS_W_Device.FirstOrDefault(x =>
                 x.VendCode == edsInfo.Device.VendCode &&
                 x.ProdType == edsInfo.Device.ProdType &&
                 x.ProdCode == edsInfo.Device.ProdCode &&
                 x.MajRev == edsInfo.Device.MajRev &&
                 x.MinRev == edsInfo.Device.MinRev);
            if (r != null)
            {//存在
                DB.RemoveEds(r.Id);
                isLock = r.Lock == 1;
            }
            // The Id is taken after any old row is removed, so it is computed from the list as it
            // stands without that row.
            var id = EDS_W_Device.GetAutoId();
            // The stored file name comes from the device identity plus ".eds", not from the name
            // of the imported file.
            var fileName = EdsConvert.GetEdsFileNameByEdsUnique(edsInfo.Basic.Device) + ".eds";
            r = new EDS_W_Device
            {
                Id = id,
                VendCode = edsInfo.Device.VendCode,
                ProdType = edsInfo.Device.ProdType,
                ProdCode = edsInfo.Device.ProdCode,
                MajRev = edsInfo.Device.MajRev,
                MinRev = edsInfo.Device.MinRev,
                ProdName = edsInfo.Device.ProdName,
                VendName = edsInfo.Device.VendName,
                ProdTypeStr = edsInfo.Device.ProdTypeStr,
                FolderName = folderName,
                FileName = fileName,
                IconContents = edsInfo.Device.IconContents,
                IsNetworkModule = edsInfo.DeviceClassification.ClasseList.SelectMany(x => x.ClassificationList).Any(
                    x => x.ClassificationField == ClassificationField.EtherNetIP),
                Lock = isLock ? 1 : 0
            };
            Database.EDS_W_Devices.Add(r);
            return r.Id;
        }

        public static void ResetAll()
        {
            ClearAll();
        }
        /// <summary>
        /// Empties the EDS table through DB; ResetAll does the same thing.
        /// </summary>
        public static void ClearAll()
        {
            DB.ClearAllEds();
        }
        /// <summary>
        /// An unknown Id is ignored. Lock value 1 marks a row whose file must be kept on disk.
        /// </summary>
        public static void RemoveRow(int edsDeviceId)
        {
            var r = EDS_W_Device.FirstOrDefault(x => x.Id == edsDeviceId);
            if (r == null) return;
            // The path is built before the row is removed, because GetEdsFilePath looks the row up
            // by Id and needs it to still be in the list.
            var filePath = GetEdsFilePath(edsDeviceId);
            DB.RemoveEds(edsDeviceId);
            if (r.Lock == 1) return;
            filePath.SetFileNotReadOnlyAndDeleteFile();
        }
        /// <summary>
        /// Syncs attachFolder with the EDS files for the given devices. It first builds a map from
        /// a relative folder to the file names wanted in it, then deletes unwanted files, then
        /// copies the wanted ones.
        /// </summary>
        public static void CopyFileToAttachFolder(string attachFolder, List<IEdsDevice> edsDeviceList)
        {
            attachFolder.CreateAndSetEveryone();
            var folderDictionary = new Dictionary<string, HashSet<string>>();
            foreach (IEdsDevice edsDevice in edsDeviceList)
            {
                var r = Database.EDS_W_Devices.FirstOrDefault(x =>
                    x.MajRev == edsDevice.MajRev &&
                    x.MinRev == edsDevice.MinRev &&
                    x.ProdCode == edsDevice.ProdCode &&
                    x.ProdType == edsDevice.ProdType &&
                    x.VendCode == edsDevice.VendCode);
                if (r == null) continue;
                if (!folderDictionary.ContainsKey(r.FolderName))
                {
                    folderDictionary.Add(r.FolderName, new HashSet<string>());
                }
                var iconFile = Path.Combine(r.FolderName, "ProdIcon");
                if (!folderDictionary.ContainsKey(iconFile))
                {
                    folderDictionary.Add(iconFile, new HashSet<string>());
                }

                var netIconFile = Path.Combine(r.FolderName, "ProdNetIcon");
                if (!folderDictionary.ContainsKey(netIconFile))
                {
                    folderDictionary.Add(netIconFile, new HashSet<string>());
                }
                folderDictionary[r.FolderName].Add(r.FileName);
                var fileNameOfNoExt = Path.GetFileNameWithoutExtension(r.FileName);
                // An icon name is added only when the icon exists in the source folder, so the
                // copy step never asks for one that is absent.
                if (File.Exists(Path.Combine(ProjectInfo.DESCRIPTION_PATH_EIPEDS, iconFile, fileNameOfNoExt + ".ico")))
                {
                    folderDictionary[iconFile].Add(fileNameOfNoExt + ".ico");
                }
                if (File.Exists(Path.Combine(ProjectInfo.DESCRIPTION_PATH_EIPEDS, netIconFile, fileNameOfNoExt + ".png")))
                {
                    folderDictionary[netIconFile].Add(fileNameOfNoExt + ".png");
                }
            }

            // Every file under attachFolder, at any depth, is checked against the map and deleted
            // unless it is listed for its folder.
            foreach (var filePath in Directory.EnumerateFiles(Path.Combine(attachFolder), "*.*", SearchOption.AllDirectories))
            {
                var directoryInfo = new DirectoryInfo(filePath);
                var parentName = directoryInfo.Parent.Name;
                // Files in ProdIcon or ProdNetIcon are keyed by grandparent\parent so they match
                // the map keys. Other files are keyed by their parent folder's name alone.
                if (directoryInfo.Parent.Name.Equals("ProdIcon") || directoryInfo.Parent.Name.Equals("ProdNetIcon"))
                {
                    parentName = Path.Combine(directoryInfo.Parent.Parent.Name, directoryInfo.Parent.Name);
                }
                if (folderDictionary.TryGetValue(parentName, out var value))
                {
                    if (!value.Contains(directoryInfo.Name))
                    {
                        filePath.SetFileNotReadOnlyAndDeleteFile();
                    }
                }
                else
                {
                    filePath.SetFileNotReadOnlyAndDeleteFile();
                }
            }
            // Creates any missing target folder, including empty icon folders, then copies each
            // wanted file with overwrite from the description root.
            foreach (string folderName in folderDictionary.Keys)
            {
                if (!Directory.Exists(Path.Combine(attachFolder, folderName)))
                {
                    Path.Combine(attachFolder, folderName).CreateAndSetEveryone();
                }
                foreach (var fileName in folderDictionary[folderName])
                {
                    var sourceFileName = Path.Combine(ProjectInfo.DESCRIPTION_PATH_EIPEDS, folderName, fileName);
                    var destinationFileName = Path.Combine(attachFolder, folderName, fileName);
                    sourceFileName.CopyAndSetFileNotReadOnly(destinationFileName, true);
                }

            }

        }
        /// <summary>
        /// Looks up the row by Id and returns its product name; there is no not-found branch.
        /// </summary>
        public static string GetDeviceName(int edsDeviceId)
        {
            var r = EDS_W_Device.FirstOrDefault(x => x.Id == edsDeviceId);

            return r.ProdName;
        }
        public static string GetDeviceSeries(int edsDeviceId)
        {
            var r = EDS_W_Device.FirstOrDefault(x => x.Id == edsDeviceId);
            return r.ProdTypeStr;
        }

        /// <summary>
        /// First tries the icon files beside the EDS file through EdsParser. When that gives the
        /// Unknown image, the Base64 icon contents are decoded instead.
        /// </summary>
        public static Image GetProductIcon(int edsDeviceId)
        {
            var r = EDS_W_Device.FirstOrDefault(x => x.Id == edsDeviceId);
            var folderPath = Path.Combine(ProjectInfo.DESCRIPTION_PATH_EIPEDS, r.FolderName);
            var productIcon = EdsParser.GetProductNetworkIcon(r.VendCode, folderPath, r.FileName);
            if (productIcon == Resources.Unknown)
            {
                productIcon = GetProductFromIconContents(r.IconContents);
            }
            return productIcon;
        }
        /// <summary>
        /// Exact five-value match; returns -1 when nothing matches.
        /// </summary>
        public static int GetEdsDeviceIdByIdentity(ushort vendCode, ushort prodType, ushort prodCode, byte majRev, byte minRev)
        {
            int value = -1;
            var r = EDS_W_Device.FirstOrDefault(x =>
                 x.VendCode == vendCode &&
                 x.ProdType == prodType &&
                 x.ProdCode == prodCode &&
                 x.MajRev == majRev &&
                 x.MinRev == minRev);
            if (r != null)
            {
                value = r.Id;
            }
            return value;
        }
        /// <summary>
        /// Matches on four values and returns the row with the highest minor revision. For example,
        /// minor revisions 1, 3 and 2 give the Id of the row with 3. Returns -1 when nothing
        /// matches.
        /// </summary>
        public static int GetEdsDeviceIdByIdentity(ushort vendCode, ushort prodType, ushort prodCode, byte majRev)
        {
            int value = -1;
            var r = EDS_W_Device.Where(x =>
                 x.VendCode == vendCode &&
                 x.ProdType == prodType &&
                 x.ProdCode == prodCode &&
                 x.MajRev == majRev);
            if (r != null && r.Any())
            {
                value = r.OrderByDescending(x => x.MinRev).FirstOrDefault().Id;
            }
            return value;
        }
        public static string GetDeviceDescription(int deviceId)
        {
            return GetDeviceSeries(deviceId);
        }
        /// <summary>
        /// Failure carries an empty message; callers can tell only found from not found.
        /// </summary>
        public static MyResult<int> GetEdsDeviceIdByEdsUnique(IEds edsDeviceInDdf)
        {
            var r = EDS_W_Device.FirstOrDefault(x =>
                x.VendCode == edsDeviceInDdf.VendCode &&
                x.ProdType == edsDeviceInDdf.ProdType &&
                x.ProdCode == edsDeviceInDdf.ProdCode &&
                x.MajRev == edsDeviceInDdf.MajRev &&
                x.MinRev == edsDeviceInDdf.MinRev);
            if (r == null) return MyResult<int>.Failure(string.Empty);
            return MyResult<int>.OK(r.Id);
        }
        public static MyResult<int> GetEdsDeviceIdByEdsDevice(IEdsDevice edsDevice)
        {
            var r = EDS_W_Device.FirstOrDefault(x =>
                x.VendCode == edsDevice.VendCode &&
                x.ProdType == edsDevice.ProdType &&
                x.ProdCode == edsDevice.ProdCode &&
                x.MajRev == edsDevice.MajRev &&
                x.MinRev == edsDevice.MinRev);
            if (r == null) return MyResult<int>.Failure(string.Empty);
            return MyResult<int>.OK(r.Id);
        }
        /// <summary>
        /// True when any row has the same five identity values.
        /// </summary>
        public static bool CheckFileIsAlreadyExists(IEdsDevice edsDevice)
        {

            return EDS_W_Device.Any(x =>
                x.VendCode == edsDevice.VendCode &&
                x.ProdType == edsDevice.ProdType &&
                x.ProdCode == edsDevice.ProdCode &&
                x.MajRev == edsDevice.MajRev &&
                x.MinRev == edsDevice.MinRev);
        }
        /// <summary>
        /// A matching row with Lock 1 counts as factory default; a missing row gives false.
        /// </summary>
        public static bool IsFactoryDefaultEds(IEdsDevice edsDevice)
        {
            var r = EDS_W_Device.FirstOrDefault(x =>
                  x.VendCode == edsDevice.VendCode &&
                  x.ProdType == edsDevice.ProdType &&
                  x.ProdCode == edsDevice.ProdCode &&
                  x.MajRev == edsDevice.MajRev &&
                  x.MinRev == edsDevice.MinRev);
            if (r == null) return false;
            return r.Lock == 1;
        }

        /// <summary>
        /// Builds the network view list from network-module rows only, in table order, with one
        /// icon lookup per row.
        /// </summary>
        public static List<EipNetworkViewProductInfo> GetEipProductList()
        {
            // Starts from the Unknown image, and any exception in the file search leaves the
            // Unknown image.
            System.Drawing.Image GetProdIcon(int edsDeviceId)
            {
                var productIcon = Resources.Unknown;
                var r = Database.EDS_W_Devices.FirstOrDefault(oa => oa.Id == edsDeviceId);
                if (r == null)
                {
                    return productIcon;
                }
                // Only this vendor's rows search the ProdIcon folder. Rows of other vendors go
                // straight to the Base64 icon contents.
                if (r.VendCode == EdsParser.OBLEDEX_EDS_VENDOR_CODE)
                {
                    try
                    {
                        var filePath = Path.Combine(ProjectInfo.DESCRIPTION_PATH_EIPEDS, r.FolderName, "ProdIcon");
                        var fileName = Path.GetFileNameWithoutExtension(r.FileName);
                        var icoFile = Path.Combine(filePath, fileName + ".ico");
                        if (File.Exists(icoFile))
                        {
                            productIcon = icoFile.GetImage();
                        }
                        else
                        {
                            // With no exact .ico file, and only for 20-character file names, the
                            // first .ico whose name starts with the first 16 characters is used.
                            // Failing that, the first 12 characters are tried, then the icon
                            // contents. For other name lengths the Unknown image is kept.
                            if (fileName.Length == 20 && Directory.Exists(filePath))
                            {
                                var shortId = fileName.Substring(0, 16);
                                var shortIdNoExt = fileName.Substring(0, 12);
                                var icoFileList = Directory.GetFiles(filePath, shortId + "*.ico");
                                if (icoFileList.Any())
                                {
                                    productIcon = icoFileList.First().GetImage();
                                }
                                else
                                {
                                    var icoFileListNoExt = Directory.GetFiles(filePath, shortIdNoExt + "*.ico");
                                    if (icoFileListNoExt.Any())
                                    {
                                        productIcon = icoFileListNoExt.First().GetImage();
                                    }
                                    else
                                    {
                                        productIcon = GetProductFromIconContents(r.IconContents);
                                    }
                                }
                            }
                        }

                    }
                    catch (Exception)
                    {
                        productIcon = Resources.Unknown;
                    }
                }
                else
                {
                    productIcon = GetProductFromIconContents(r.IconContents);
                }

                return productIcon;
            }

            var l = new List<EipNetworkViewProductInfo>();
            foreach (var eds in EDS_W_Device)
            {
                if (eds.IsNetworkModule == false) continue;
                var r = new EipNetworkViewProductInfo()
                {
                    VendorCode = eds.VendCode,
                    VendorName = eds.VendName,
                    ProductName = eds.ProdName,
                    DeviceId = eds.Id,
                    ProductIcon = GetProdIcon(eds.Id),
                    ProductTypeCode = eds.ProdType,
                    ProductTypeName = eds.ProdTypeStr,
                    ProductCode = eds.ProdCode,
                    MajRev = eds.MajRev,
                    MinRev = eds.MinRev,
                    FileName = eds.FileName
                };
                l.Add(r);
            }

            return l;
        }
        public static string GetEdsProductName(int deviceId)
        {
            return GetDeviceName(deviceId);
        }
        /// <summary>
        /// Joins the description root, the row's folder and its file name; the row is read without
        /// a not-found branch.
        /// </summary>
        public static string GetEdsFilePath(int edsId)
        {
            var result = Database.EDS_W_Devices.FirstOrDefault(x => x.Id == edsId);

            return Path.Combine(ProjectInfo.DESCRIPTION_PATH_EIPEDS, result.FolderName, result.FileName);
        }
        /// <summary>
        /// All out values get empty or default values first, so an unknown Id returns empty
        /// strings, null device and icon, and false.
        /// </summary>
        public static void GetEdsUnInstallInformation(int edsDeviceId, out string prodName,
            out string prodSeries, out string vendorName, out IEdsDevice edsDevice,
            out Image prodIcon, out bool isLock, out string fileName)
        {

            prodName = String.Empty;
            prodSeries = String.Empty;
            vendorName = String.Empty;
            fileName = String.Empty;
            edsDevice = null;
            prodIcon = null;
            isLock = false;
            var r = Database.EDS_W_Devices.FirstOrDefault(x => x.Id == edsDeviceId);
            if (r == null)
            {
                return;
            }
            prodName = r.ProdName;
            prodSeries = r.ProdTypeStr;
            vendorName = r.VendName;
            fileName = r.FileName;

            // Rebuilds an identity-only device from the row, for callers that need the five
            // identity values back.
            edsDevice = new EdsDevice
            {
                VendCode = r.VendCode,
                ProdType = r.ProdType,
                ProdCode = r.ProdCode,
                MinRev = r.MinRev,
                MajRev = r.MajRev
            };
            var folderPath = Path.Combine(ProjectInfo.DESCRIPTION_PATH_EIPEDS, r.FolderName);
            // Same icon order as GetProductIcon: the files near the EDS file first, then the
            // embedded icon contents.
            prodIcon = EdsParser.GetProductNetworkIcon(r.VendCode, folderPath, r.FileName);
            if (prodIcon == Resources.Unknown)
            {
                prodIcon = GetProductFromIconContents(r.IconContents);
            }
            isLock = r.Lock == 1;
        }
        /// <summary>
        /// Returns one "major.minor" string per matching row, in table order. For example, MajRev 2
        /// and MinRev 5 give "2.5". No match gives an empty list.
        /// </summary>
        public static IReadOnlyList<string> GetEdsVersionList(ushort vendCode, ushort prodType, ushort prodCode)
        {

            var versionList = new List<string>();
            IEnumerable<EDS_W_Device> eds = EDS_W_Device.Where(x =>
                  x.VendCode == vendCode &&
                  x.ProdType == prodType &&
                  x.ProdCode == prodCode);
            if (!eds.Any())
            {
                return versionList;
            }
            eds.ForEach((deviceRow) =>
            {
                versionList.Add($"{deviceRow.MajRev}.{deviceRow.MinRev}");
            });
            return versionList;
        }

        /// <summary>
        /// Decodes Base64 text into an image. Blank text, or text that fails to decode or load,
        /// gives the Unknown image.
        /// </summary>
        private static Image GetProductFromIconContents(string iconContents)
        {
            System.Drawing.Image productIcon = Resources.Unknown;
            if (!string.IsNullOrWhiteSpace(iconContents))
            {
                try
                {
                    productIcon = Convert.FromBase64String(iconContents).GetImage();
                }
                catch
                {
                    productIcon = Resources.Unknown;
                }

            }
            return productIcon;
        }
    }
}
