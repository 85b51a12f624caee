using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using PelreLin.DIAStudio.Resources;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.ProjectFile.Latest;
using Directory = System.IO.Directory;
using File = System.IO.File;

namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// The DDF device database. The DDF files lie in DDF\&lt;class code&gt;\&lt;ddf name&gt;.ddf of the
    /// device data folder (user imports in the same place of the user mirror); Device.xml in the
    /// DDF folder indexes them and is read once, when first needed.
    /// </summary>
    public static class DdfManager
    {
        private const string DeviceXmlName = "Device.xml";

        private static DeviceDbModel deviceDb;

        private static DeviceDbModel DeviceDb
        {
            get
            {
                if (deviceDb == null)
                {
                    var xmlPath = GetDeviceXmlPath();
                    var result = new DeviceDbReader().TryReadDbFile(xmlPath);
                    deviceDb = result ? result.ReturnValue : new DeviceDbModel { XmlPath = xmlPath };
                }
                return deviceDb;
            }
        }

        #region Paths

        public static string GetDdfFolder(bool isUserImport = false)
        {
            return Path.Combine(isUserImport ? DeviceData.GetDeviceDataUserPath() : DeviceData.GetDeviceDataPath(), "DDF");
        }

        /// <summary>
        /// Device.xml of the given DDF folder, by default of the installed one.
        /// </summary>
        public static string GetDeviceXmlPath(string ddfFolder = null)
        {
            return Path.Combine(ddfFolder ?? GetDdfFolder(), DeviceXmlName);
        }

        /// <summary>
        /// The folder where user-imported DDF files of a product class code are kept.
        /// </summary>
        public static string GetImportedDdfFolder(string prodClassCode)
        {
            return Path.Combine(GetDdfFolder(true), prodClassCode);
        }

        public static string GetDeviceImagePath(string ddfName, ImageType imageType, bool isUserImport = false)
        {
            return Path.Combine(GetDdfFolder(isUserImport), "Image", ddfName + "_" + imageType + ".png");
        }

        /// <summary>
        /// The image of a device, from the user folder for a user-imported device; null when there
        /// is none.
        /// </summary>
        public static BitmapImage GetDeviceImage(string ddfName, ImageType imageType)
        {
            TryGetDevice(ddfName, out DeviceModel device);
            var path = GetDeviceImagePath(ddfName, imageType, device?.IsUserImport ?? false);
            return File.Exists(path) ? new BitmapImage(new Uri(path)) : null;
        }

        /// <summary>
        /// The picture a product class shows in the network topology when its device has none of
        /// its own (DDF\Image\NetworkTopology_&lt;class&gt;.png); null when there is none.
        /// </summary>
        public static BitmapImage GetNetworkTopologyImage(ProductClassCode productClass)
        {
            var path = Path.Combine(GetDdfFolder(), "Image", "NetworkTopology_" + productClass + ".png");
            return File.Exists(path) ? new BitmapImage(new Uri(path)) : null;
        }

        #endregion

        #region Names

        /// <summary>
        /// The class code and the product code without "0x": Vfd and "0x1F2" give "00061F2".
        /// </summary>
        public static string GetDdfName(ProductClassCode productClass, string productCode)
        {
            if (productCode.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                productCode = productCode.Substring(2);
            }
            return ((byte)productClass).ToString("D4") + productCode;
        }

        public static string GetProdClassCode(string ddfName)
        {
            return ddfName.Substring(0, 4);
        }

        /// <summary>
        /// Whether the installer installed the module of a product class: bit n of InstalledModule
        /// stands for class code n.
        /// </summary>
        public static bool IsInstalled(ProductClassCode productClass)
        {
            var bit = (int)productClass;
            return bit < 32 && (DeviceDb.InstalledModule & (1 << bit)) != 0;
        }

        #endregion

        #region Devices

        public static IEnumerable<DeviceModel> GetDevices()
        {
            return DeviceDb.DeviceList;
        }

        /// <summary>
        /// The categories that hold the given devices, in database order.
        /// </summary>
        public static IEnumerable<ProdCateModel> GetProdCates(List<DeviceModel> devices)
        {
            return DeviceDb.ProdCateList.Where(c => devices.Any(d => d.ProdCategory == c.ProdCategory));
        }

        /// <summary>
        /// The devices that can go with the main device: those of its series, of the given category,
        /// node type and setup position (All: any), and of the given product functions (null: any),
        /// grouped by product function; the main device itself is left out.
        /// </summary>
        public static Dictionary<HWProductFunction, List<DeviceModel>> GetRelatedModules(DeviceModel mainDevice, ProdCate prodCategory, ProductNodeType nodeType,
            SetupPosition setupPosition, List<HWProductFunction> productFunctions, List<string> excludedDdfNames)
        {
            return DeviceDb.DeviceList
                .Where(d => d != mainDevice && d.ProdSeries == mainDevice.ProdSeries && d.ProdCategory == prodCategory && d.ProductNodeType == nodeType)
                .Where(d => setupPosition == SetupPosition.All || d.SetupPosition == setupPosition)
                .Where(d => productFunctions == null || productFunctions.Contains(d.ProductFunction))
                .Where(d => excludedDdfNames == null || !excludedDdfNames.Contains(d.DdfName))
                .GroupBy(d => d.ProductFunction)
                .ToDictionary(g => g.Key, g => g.ToList());
        }

        /// <summary>
        /// The series names of a category (its ProdCate name) and series: the series itself, then the
        /// sub-series of its devices, each once (used by the PLC device, 123, for library compatibility).
        /// </summary>
        public static IEnumerable<string> GetSeriesNames(string prodCategory, string prodSeries)
        {
            var subseries = DeviceDb.DeviceList
                .Where(d => d.ProdCategory.ToString() == prodCategory && d.ProdSeries == prodSeries && !string.IsNullOrEmpty(d.ProdSubseries))
                .Select(d => d.ProdSubseries);
            return new[] { prodSeries }.Concat(subseries).Distinct();
        }

        public static bool TryGetDeviceByProdType(string prodType, out DeviceModel device)
        {
            device = DeviceDb.DeviceList.Find(f => string.Equals(f.ProdType, prodType, StringComparison.OrdinalIgnoreCase));
            return device != null;
        }

        public static bool TryGetDeviceBySerialNumber(string serialNumber, out DeviceModel device)
        {
            device = DeviceDb.DeviceList.Find(f => string.Equals(f.SerialNumber, serialNumber, StringComparison.OrdinalIgnoreCase));
            return device != null;
        }

        /// <summary>The devices of the node type.</summary>
        public static IEnumerable<DeviceModel> FilterWith(IEnumerable<DeviceModel> devices, ProductNodeType nodeType)
        {
            return devices.Where(d => d.ProductNodeType == nodeType);
        }

        /// <summary>Puts the device into another series, as the product lists name it.</summary>
        public static void SetProdSeries(DeviceModel device, string prodSeries)
        {
            device.ProdSeries = prodSeries;
        }

        /// <summary>
        /// The devices whose document of the protocol is the external file (EDS) of that name (used by 084);
        /// isInstalled tells whether any was found, mode is the working mode of the first one's document.
        /// </summary>
        public static IReadOnlyList<DeviceModel> GetDevices(ExtFileProtocolType protocolType, string extFileName, out bool isInstalled, out WorkingMode mode)
        {
            mode = WorkingMode.Master;
            var devices = new List<DeviceModel>();
            foreach (var device in DeviceDb.DeviceList)
            {
                var doc = device.DocumentList.FirstOrDefault(d => d.ExtFileProtocolType == protocolType
                    && string.Equals(Path.GetFileNameWithoutExtension(d.Title ?? string.Empty), extFileName, StringComparison.OrdinalIgnoreCase));
                if (doc == null) continue;
                if (devices.Count == 0) mode = doc.WorkingMode;
                devices.Add(device);
            }
            isInstalled = devices.Count > 0;
            return devices;
        }

        /// <summary>The VFD function cards whose product type begins with the card name (used by 163).</summary>
        public static List<DeviceModel> GetDevicesByVfdFunctionCardName(string cardName)
        {
            return GetDevices().Where(d => d.ProductFunction == HWProductFunction.VFD_CARD && d.ProdType != null
                && d.ProdType.StartsWith(cardName, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>Whether the device of the product code (its serial number or product code) has the product function.</summary>
        public static bool IsType(string productCode, HWProductFunction productFunction)
        {
            return TryGetDeviceByProductCode(productCode, out DeviceModel device) && device.ProductFunction == productFunction;
        }

        /// <summary>Whether the device of the product code (its serial number or product code) is of the node type.</summary>
        public static bool IsType(string productCode, ProductNodeType nodeType)
        {
            return TryGetDeviceByProductCode(productCode, out DeviceModel device) && device.ProductNodeType == nodeType;
        }

        private static bool TryGetDeviceByProductCode(string productCode, out DeviceModel device)
        {
            device = DeviceDb.DeviceList.Find(f => string.Equals(f.SerialNumber, productCode, StringComparison.OrdinalIgnoreCase)
                || string.Equals(f.ProdCode, productCode, StringComparison.OrdinalIgnoreCase));
            return device != null;
        }

        /// <summary>The device of a product class code and product code, e.g. "0x38" and "0xA4020".</summary>
        public static bool TryGetDevice(string prodClassCode, string prodCode, out DeviceModel device)
        {
            device = DeviceDb.DeviceList.Find(f => string.Equals(f.ProdClassCode, prodClassCode, StringComparison.OrdinalIgnoreCase)
                && string.Equals(f.ProdCode, prodCode, StringComparison.OrdinalIgnoreCase));
            return device != null;
        }

        public static bool TryGetDevice(string ddfName, out DeviceModel device)
        {
            device = DeviceDb.DeviceList.Find(f => string.Equals(f.DdfName, ddfName, StringComparison.OrdinalIgnoreCase));
            return device != null;
        }

        /// <summary>
        /// The DDF file of a device of the database, .ddf or else .xml.
        /// </summary>
        public static bool TryGetDdfFilePath(string ddfName, out string path, out DeviceModel device)
        {
            path = null;
            if (!TryGetDevice(ddfName, out device))
            {
                return false;
            }
            var folder = Path.Combine(GetDdfFolder(device.IsUserImport), GetProdClassCode(ddfName));
            path = new[] { ".ddf", ".xml" }.Select(ext => Path.Combine(folder, ddfName + ext)).FirstOrDefault(File.Exists);
            return path != null;
        }

        /// <summary>
        /// One section of the DDF of a device, as it stands for the given firmware version.
        /// </summary>
        public static bool TryGetDdfSection(string ddfName, string version, DdfSection ddfSection, out IDataModel data)
        {
            data = null;
            if (!TryGetDdfFilePath(ddfName, out string path, out DeviceModel device))
            {
                return false;
            }
            var result = DdfReader.TryReadDdf(path, ddfSection, version);
            data = result ? result.ReturnValue : null;
            return result;
        }

        /// <summary>
        /// Whether the DDF of the device declares a Corner section in its UserDefine part.
        /// </summary>
        public static bool IsCorner(string ddfName)
        {
            return TryGetDevice(ddfName, out DeviceModel device)
                && TryGetDdfSection(ddfName, device.LatestVer, DdfSection.UserDefine, out IDataModel data)
                && (data as UserDefineModel)?.Corner != null;
        }

        public static void InsertDevice(DdfFileModel ddf, bool isUserImport)
        {
            InsertDevice(DeviceDb, ddf, isUserImport);
        }

        /// <summary>
        /// Removes the device with its ports, port items and documents.
        /// </summary>
        public static void DeleteDevice(DeviceModel device)
        {
            var db = device.DeviceDb;
            foreach (var port in device.PortList)
            {
                db.PortItemList.RemoveAll(r => r.ParentPortId == port.UniqueId);
                db.PortList.Remove(port);
            }
            db.DocumentList.RemoveAll(r => r.ParentDeviceId == device.UniqueId);
            db.DeviceList.Remove(device);
        }

        /// <summary>
        /// Writes the database back to its Device.xml.
        /// </summary>
        public static bool SaveDeviceDb()
        {
            return new DeviceDbWriter().WriteDeviceDbFile(DeviceDb, DeviceDb.XmlPath);
        }

        #endregion

        #region Refresh

        /// <summary>
        /// Rebuilds the installed Device.xml from the installed and the user-imported DDF files,
        /// keeping its version. On the first install the installed modules are taken anew from
        /// the registry.
        /// </summary>
        public static bool RefreshDeviceDbAndXml(bool isFirstInstall)
        {
            var xmlPath = GetDeviceXmlPath();
            var oldResult = new DeviceDbReader().TryReadDbFile(xmlPath);
            var installedModule = isFirstInstall || !oldResult
                ? TypeHelper.ConvertToInt(RegistryValue.GetInstalledModule(), 0) : oldResult.ReturnValue.InstalledModule;
            var version = oldResult ? oldResult.ReturnValue.Version : null;
            return Refresh(xmlPath, version, installedModule, GetDdfFolder(true));
        }

        /// <summary>
        /// Rebuilds the Device.xml at xmlPath from the DDF files of its folder, with the given
        /// version.
        /// </summary>
        public static bool RefreshDeviceDbAndXml(string xmlPath, string version)
        {
            var oldResult = new DeviceDbReader().TryReadDbFile(xmlPath);
            return Refresh(xmlPath, version, oldResult ? oldResult.ReturnValue.InstalledModule : 0, null);
        }

        private static bool Refresh(string xmlPath, string version, int installedModule, string userDdfFolder)
        {
            var db = new DeviceDbModel { XmlPath = xmlPath, Version = version, InstalledModule = installedModule };
            var files = GetDdfFiles(Path.GetDirectoryName(xmlPath)).Select(f => new { Path = f, IsUser = false });
            if (userDdfFolder != null)
            {
                files = files.Concat(GetDdfFiles(userDdfFolder).Select(f => new { Path = f, IsUser = true }));
            }

            foreach (var file in files)
            {
                var result = DdfReader.TryReadDdf(file.Path);
                if (!result)
                {
                    LogService.Warn("[DdfManager][RefreshDeviceDbAndXml] Skip DDF file: " + file.Path);
                    continue;
                }
                if (TryFind(db, result.ReturnValue.DdfName, out DeviceModel old))
                {
                    DeleteDevice(old);
                }
                InsertDevice(db, result.ReturnValue, file.IsUser);
            }

            var isSucceeded = (bool)new DeviceDbWriter().WriteDeviceDbFile(db, xmlPath);
            if (isSucceeded && string.Equals(Path.GetFullPath(xmlPath), Path.GetFullPath(GetDeviceXmlPath()), StringComparison.OrdinalIgnoreCase))
            {
                deviceDb = null;
            }
            return isSucceeded;
        }

        /// <summary>
        /// The .ddf and .xml files in the class code folders below ddfFolder.
        /// </summary>
        private static IEnumerable<string> GetDdfFiles(string ddfFolder)
        {
            if (!Directory.Exists(ddfFolder))
            {
                return Enumerable.Empty<string>();
            }
            return Directory.GetDirectories(ddfFolder)
                .SelectMany(d => Directory.GetFiles(d))
                .Where(f => new[] { ".ddf", ".xml" }.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase);
        }

        private static bool TryFind(DeviceDbModel db, string ddfName, out DeviceModel device)
        {
            device = db.DeviceList.Find(f => string.Equals(f.DdfName, ddfName, StringComparison.OrdinalIgnoreCase));
            return device != null;
        }

        /// <summary>
        /// Adds the device of a DDF with its ports, port items and documents of the latest version.
        /// </summary>
        private static void InsertDevice(DeviceDbModel db, DdfFileModel ddf, bool isUserImport)
        {
            var device = new DeviceModel(db);
            device.SetValue(ddf, isUserImport);
            device.SetParentId();

            foreach (var ddfPort in ddf.Communications.Values.Last().Ports)
            {
                var port = new PortDbModel(db, device.UniqueId);
                port.SetValue(ddfPort);
                foreach (var ddfPortItem in ddfPort.PortItems)
                {
                    new PortItemDbModel(db, port.UniqueId).SetValue(ddfPortItem);
                }
            }

            foreach (var ddfDocument in ddf.Products.Values.Last().DocumentItems)
            {
                new DocumentDbModel(db, device.UniqueId).SetValue(ddfDocument);
            }
        }

        #endregion
    }
}
