/*
 * Manages EtherCAT ESI device description files for the device repository UI: it checks candidate
 * files before import, imports and uninstalls them through EsiFileOperator, and builds two display
 * trees. CheckEsiFiles turns each file into one status-tagged entry per device, and ImportFiles
 * consumes those entries, importing each file path once. GetCategoryListFromIndexFile caches a
 * category → vendor series → file subseries → device tree, which RemoveFiles walks to uninstall
 * the selected files. The constructor builds a separate vendor → group → product → revision tree
 * in DeviceInfos. Each long loop reports whole-number progress through ProgressPercentage by
 * writing the backing field and raising the change notification explicitly.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.DranoVel.Common.DeviceRepository;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.FileManager;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter;

namespace PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository
{
    public class ESIFileManager : ViewModelBase, IFileManager
    {
        #region event
        /// <summary>
        /// Raised at the end of every CheckEsiFiles call, even when no paths were given and the
        /// list has been set to null.
        /// </summary>
        public event Action SelectImportDeviceInfoListChanged;
        public event Action DeviceInfosChanged;
        #endregion

        #region property
        /// <summary>
        /// Cached tree built by GetCategoryListFromIndexFile. Its first item is the ESI category,
        /// and that is the only category RemoveFiles walks.
        /// </summary>
        private ObservableCollection<Category> cateListFromIndexFile;

        private int progressPercentage;
        /// <summary>
        /// Percent done for the current loop, computed with integer division. The methods below
        /// write the field directly and raise the notification themselves.
        /// </summary>
        public int ProgressPercentage
        {
            get
            {
                return progressPercentage;
            }
            private set
            {
                SetProperty(ref progressPercentage, value, () => ProgressPercentage);
            }
        }
        /// <summary>
        /// Result of the last CheckEsiFiles call: one entry per device in each readable file, plus
        /// one placeholder per file whose content could not be read. It is null when no paths were
        /// passed.
        /// </summary>
        public ObservableCollection<IDeviceInfo> SelectedDeviceListToImport
        {
            get
            {
                return GetProperty(() => SelectedDeviceListToImport);
            }
            private set
            {
                SetProperty(() => SelectedDeviceListToImport, value);
            }
        }
        public ObservableCollection<Category> CategoryListFromIndexFile
        {
            get
            {
                // Loads lazily when the cache is null or empty. After one build the cache always
                // holds the ESI category, so later reads return the same tree; call
                // GetCategoryListFromIndexFile directly to refresh it.
                if (!(cateListFromIndexFile?.Count() > 0))
                {
                    GetCategoryListFromIndexFile();
                }

                return cateListFromIndexFile;
            }
        }

        /// <summary>
        /// Root of the tree built by SetDeviceInfos. It stays unset when the product list is empty.
        /// </summary>
        public IDeviceInfo DeviceInfos
        {
            get
            {
                return GetProperty(() => DeviceInfos);
            }
            private set
            {
                SetProperty(() => DeviceInfos, value);
            }
        }
        #endregion

        #region constructor
        /// <summary>
        /// Builds DeviceInfos synchronously, so creating this manager queries EsiFileOperator on
        /// the calling thread.
        /// </summary>
        public ESIFileManager()
        {
            SetDeviceInfos();
        }
        #endregion

        #region methods
        /// <summary>
        /// Checks each file in order and collects what an import would install, without installing
        /// anything. A file not recognized as EtherCAT info gets no entry but still counts toward
        /// progress. An exception for one file is logged and the loop continues.
        /// </summary>
        public void CheckEsiFiles(IEnumerable<string> filePaths)
        {
            ObservableCollection<IDeviceInfo> selectDeviceListToImport = null;
            if (filePaths != null && filePaths.Count() > 0)
            {
                // Reset to 0 before the loop; each finished file then sets curCnt * 100 /
                // totalCnt, e.g. 3 files give 33, 66, 100.
                progressPercentage = 0;
                RaisePropertyChanged(() => ProgressPercentage);

                int totalCnt = filePaths.Count();
                int curCnt = 0;

                selectDeviceListToImport = new ObservableCollection<IDeviceInfo>();
                foreach (string path in filePaths)
                {
                    try
                    {
                        if (EsiFileOperator.CheckFileIsEtherCATInfo(path) == true)
                        {
                            var rlt = EsiFileOperator.GetInstallInfo(path);
                            if (rlt?.Result == true)
                            {
                                var devices = rlt.ReturnValue.Item2;
                                if (devices?.Count() > 0)
                                {
                                    foreach (var device in rlt.ReturnValue.Item2)
                                    {
                                        // Folder of the ESI file including its trailing backslash,
                                        // e.g. C:\esi\a.xml gives C:\esi\; with no backslash,
                                        // LastIndexOf returns -1 and the result is empty. The
                                        // device image is looked up relative to this folder.
                                        var parentFolderPath = path.Substring(0, path.LastIndexOf('\\') + 1);
                                        // Vendor and product names take the first localized entry
                                        // of their name lists.
                                        var vendorName = rlt.ReturnValue.Item1?.Vendor?.Name[0]?.Value;
                                        var vendorId = rlt.ReturnValue.Item1?.Vendor?.Id;
                                        var productName = device.ReturnValue?.Name[0]?.Value;
                                        var langId = device.ReturnValue.Name[0].LcId;
                                        var productCode = device.ReturnValue?.Type?.ProductCode;
                                        var productRevNo = device.ReturnValue?.Type?.RevisionNo;
                                        var image = EsiFileOperator.GetEsiImage(parentFolderPath, device.ReturnValue.Item);
                                        var esiDeviceInfo = new ESIDeviceInfo(path, productName, vendorName, vendorId, productCode, productRevNo, image);
                                        // Unsupported devices are still listed, marked
                                        // ERR_NOT_SUPPORTED with the operator's message, so the UI
                                        // can show why they won't import. ImportFiles counts them
                                        // as errors.
                                        if (device.Result)
                                        {
                                            esiDeviceInfo.SetDeviceStatusInfo(DeviceErrorType.CORRECT, device.ErrorMessage);
                                            selectDeviceListToImport.Add(esiDeviceInfo);
                                        }
                                        else
                                        {
                                            esiDeviceInfo.SetDeviceStatusInfo(DeviceErrorType.ERR_NOT_SUPPORTED, device.ErrorMessage);
                                            selectDeviceListToImport.Add(esiDeviceInfo);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // When the install info can't be read, one placeholder entry
                                // holding only the path records the failure as ERR_CONTENT.
                                var esiDeviceInfo = new ESIDeviceInfo(path, null, null, null, null, null, null);
                                esiDeviceInfo.SetDeviceStatusInfo(DeviceErrorType.ERR_CONTENT, rlt.ErrorMessage);
                                selectDeviceListToImport.Add(esiDeviceInfo);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogService.Error("Check Imported ESI fail " + path.ToString(), ex);
                    }

                    curCnt++;
                    progressPercentage = (curCnt * 100 / totalCnt);
                    RaisePropertyChanged(() => ProgressPercentage);
                }
            }
            // Publishes the new list through the property so bindings see it, then notifies
            // subscribers.
            SelectedDeviceListToImport = selectDeviceListToImport;
            SelectImportDeviceInfoListChanged?.Invoke();
        }

        /// <summary>
        /// Imports the files behind the given entries and reports counts through the out
        /// parameters; unknownCnt comes back as 0. Each entry must be an ESIDeviceInfo.
        /// CheckEsiFiles yields one entry per device, and several devices can share a file, so each
        /// path is imported at most once.
        /// </summary>
        public void ImportFiles(ICollection<IDeviceInfo> importingEsiDevices, out string rltMsg, out int successCnt, out int errorCnt, out int unknownCnt)
        {
            rltMsg = string.Empty;
            successCnt = 0;
            errorCnt = 0;
            unknownCnt = 0;
            // Paths already handled. The first entry seen for a path decides the outcome: if it
            // isn't CORRECT, the file counts one error and later entries for that path are
            // skipped, even CORRECT ones.
            var removePaths = new List<string>();
            if (importingEsiDevices != null && importingEsiDevices.Count() > 0)
            {
                progressPercentage = 0;
                RaisePropertyChanged(() => ProgressPercentage);

                int totalCnt = importingEsiDevices.Count();
                int curCnt = 0;

                foreach (var device in importingEsiDevices)
                {
                    try
                    {
                        ESIDeviceInfo esiDevice = device as ESIDeviceInfo;
                        if (removePaths.Contains(esiDevice.FilePath) == true)
                        {
                            continue;
                        }

                        // Only entries that CheckEsiFiles marked CORRECT reach
                        // EsiFileOperator.Import. Every other status counts as an error with no
                        // import attempt.
                        if (esiDevice.DeviceStatus == DeviceErrorType.CORRECT)
                        {
                            var importCsn = EsiFileOperator.Import(esiDevice.FilePath);
                            if (importCsn.Result == true)
                            {
                                successCnt++;
                            }
                            else
                            {
                                errorCnt++;
                            }
                        }
                        else
                        {
                            errorCnt++;
                        }
                        // Recorded only when no exception occurred, so after an exception a later
                        // entry with the same path is tried again.
                        removePaths.Add(esiDevice.FilePath);
                    }
                    catch (Exception ex)
                    {
                        LogService.Error("Import ESI fail " + device.FileName.ToString(), ex);
                    }

                    curCnt++;
                    progressPercentage = (curCnt * 100 / totalCnt);
                    RaisePropertyChanged(() => ProgressPercentage);
                }
            }

            // Each non-zero count adds its own line starting with a newline, e.g. 2 successes and
            // 1 failure give two lines. With both counts at zero the message stays empty.
            if (successCnt > 0)
            {
                rltMsg += "\n" + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_IMPORT_SUCCESS") + " " + successCnt.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("BOP_ESI");
            }
            if (errorCnt > 0)
            {
                rltMsg += "\n" + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_IMPORT_FAIL") + " " + errorCnt.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("BOP_ESI");
            }

            // Runs whether or not anything was imported.
            EsiFileOperator.UpdateDataSource();
        }

        /// <summary>
        /// Rebuilds the cached tree from EsiFileOperator's uninstall list: a single ESI category
        /// holding one series per vendor id, one subseries per file name within it, and one entry
        /// per listed device. Progress is reset to 0 here without a notification.
        /// </summary>
        public void GetCategoryListFromIndexFile()
        {
            progressPercentage = 0;
            cateListFromIndexFile = new ObservableCollection<Category>();
            Category cateEsiFile = new Category(FileFormat.ESI, "ESI of EtherCAT");
            cateListFromIndexFile.Add(cateEsiFile);

            // Keyed by vendor id, not by name, so two ids sharing a name produce two series. Each
            // series takes the vendor name of the first device seen for its id.
            Dictionary<uint, Series> seriesList = new Dictionary<uint, Series>();
            var esiDevices = EsiFileOperator.GetUninstallInfoList();
            if (esiDevices.Count > 0)
            {
                int totalCnt = esiDevices.Count;
                int curCnt = 0;

                foreach (var esiDevice in esiDevices)
                {
                    Series curSeries;
                    Subseries curSubseries;

                    if (seriesList.ContainsKey(esiDevice.Basic.VendorId))
                    {
                        curSeries = seriesList[esiDevice.Basic.VendorId];

                        // Within one vendor, entries from the same file share a single subseries,
                        // matched by name.
                        curSubseries = curSeries.SubseriesList.Find(x => x.Name == esiDevice.FileName);
                        if (curSubseries == null)
                        {
                            curSubseries = new Subseries(curSeries, esiDevice.FileName);
                            curSeries.SubseriesList.Add(curSubseries);
                        }
                    }
                    else
                    {
                        curSeries = new Series(cateEsiFile, esiDevice.VendorName, true);

                        curSubseries = new Subseries(curSeries, esiDevice.FileName);
                        curSeries.SubseriesList.Add(curSubseries);

                        cateEsiFile.SeriesList.Add(curSeries);

                        seriesList.Add(esiDevice.Basic.VendorId, curSeries);
                    }

                    // Codes appear as #x plus upper-case hex, zero-padded to at least 8 digits for
                    // product code and revision and at least 4 for vendor id, e.g. product code
                    // 0x1A2B gives #x00001A2B.
                    IDeviceInfo fileInfo = new ESIDeviceInfo(esiDevice.FileName, esiDevice.ProdName, esiDevice.DiaDeviceId,
                        $"#x{esiDevice.Basic.ProductCode:X8}",
                        $"#x{esiDevice.Basic.RevisionNo:X8}",
                        $"#x{esiDevice.Basic.VendorId:X4}",
                        false);
                    curSubseries.DeviceList.Add(fileInfo);

                    // Back-links let a device entry reach its series and subseries.
                    fileInfo.Series = curSeries;
                    fileInfo.Subseries = curSubseries;

                    curCnt++;
                    progressPercentage = (curCnt * 100 / totalCnt);
                    RaisePropertyChanged(() => ProgressPercentage);
                }
            }

            // The category can be selected for uninstall only when at least one vendor series can;
            // with no series it cannot.
            if (seriesList.Count > 0)
            {
                if (seriesList.Values.Any(x => x.CanBeSelectedToUninstall))
                {
                    cateEsiFile.SetCanBeSelectedToUninstall(true);
                }
                else
                {
                    cateEsiFile.SetCanBeSelectedToUninstall(false);
                }
            }
            else
            {
                cateEsiFile.SetCanBeSelectedToUninstall(false);
            }
        }

        /// <summary>
        /// Uninstalls the files whose subseries are selected in the cached tree, using only its
        /// first category. The tree must already be built, or nothing is removed and the message
        /// reports 0. The cached tree is not rebuilt here.
        /// </summary>
        public void RemoveFiles(out int removeFileCnt, out string rltMsg)
        {
            rltMsg = string.Empty;
            removeFileCnt = 0;
            if (cateListFromIndexFile?.Count() > 0)
            {
                List<Series> seriesList = cateListFromIndexFile.FirstOrDefault()?.SeriesList;
                if (seriesList != null && seriesList.Count() > 0)
                {
                    progressPercentage = 0;

                    int totalCnt = 0;
                    int curCnt = 0;
                    foreach (var series in seriesList)
                    {
                        // Progress is measured in selected subseries, i.e. files, not in devices.
                        totalCnt += series.SubseriesList.Count(x => x.IsSelected == true);
                    }

                    foreach (var series in seriesList)
                    {
                        if (series.CanBeSelectedToUninstall == true)
                        {
                            var selectedSubseriesList = series.SubseriesList.Where(x => x.IsSelected == true);
                            if (selectedSubseriesList != null && selectedSubseriesList.Count() > 0)
                            {
                                foreach (var subseries in selectedSubseriesList)
                                {
                                    if (subseries.DeviceList?.Count() > 0)
                                    {
                                        // Each device in a selected file is removed by its
                                        // DeviceId. A failure is logged and the remaining devices
                                        // are still processed.
                                        foreach (var device in subseries.DeviceList)
                                        {
                                            ESIDeviceInfo esiDevice = device as ESIDeviceInfo;
                                            try
                                            {
                                                EsiFileOperator.Remove(esiDevice.DeviceId);
                                            }
                                            catch (Exception ex)
                                            {
                                                LogService.Error("remove esi fail: " + subseries.Name + " " + esiDevice.DeviceId.ToString(), ex);
                                            }
                                        }
                                    }

                                    curCnt++;
                                    progressPercentage = (curCnt * 100 / totalCnt);
                                    RaisePropertyChanged(() => ProgressPercentage);
                                    // Counts the subseries as removed whether or not its device
                                    // removals threw.
                                    removeFileCnt++;
                                }
                            }
                        }
                    }
                }
            }
            // Appended even when nothing was removed, in which case it reports 0. The data source
            // update that follows always runs.
            rltMsg += "\n" + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_UNINSTALL_SUCCESS") + " " + removeFileCnt.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("BOP_ESI");
            EsiFileOperator.UpdateDataSource();
        }

        /// <summary>
        /// Builds a display tree below a root node with the levels vendor, product group, product
        /// (name plus code) and revision. At each level an existing child with the same Name is
        /// reused, so repeated products merge into one branch. Returns without setting DeviceInfos
        /// when there are no products.
        /// </summary>
        private void SetDeviceInfos()
        {
            var productList = EsiFileOperator.GetEsiNetworkViewProductList();
            if (productList.Any() == false)
            {
                return;
            }

            var uninstallList = EsiFileOperator.GetUninstallInfoList();

            IDeviceInfo rootEsi = new ESIDeviceInfo(UIFrameworkManager.LanguageManager.GetString("BOP_ESI"));
            foreach (var product in productList)
            {
                IDeviceInfo vendor = rootEsi.Devices.Find(x => (x as ESIDeviceInfo).Name == product.VendorName);
                if (vendor == null)
                {
                    vendor = new ESIDeviceInfo(product.VendorName);
                    rootEsi.Devices.Add(vendor);
                }

                IDeviceInfo productGroup = vendor.Devices.Find(x => (x as ESIDeviceInfo).Name == product.GroupName);
                if (productGroup == null)
                {
                    productGroup = new ESIDeviceInfo(product.GroupName);
                    vendor.Devices.Add(productGroup);
                }

                var productCode = $"#x{product.ProductCode:X8}";
                // The label joins the product name with the localized code label and the #x code,
                // so products with the same name but different codes get separate nodes.
                var productName = $"{product.ProductName} ({UIFrameworkManager.LanguageManager.GetString("NWC_Canopen_ProductCode")}: {productCode})";
                IDeviceInfo productDevice = productGroup.Devices.Find(x => (x as ESIDeviceInfo).Name == productName);
                if (productDevice == null)
                {
                    productDevice = new ESIDeviceInfo(productName);
                    productGroup.Devices.Add(productDevice);
                }

                var revisionNumber = $"{UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_ITEM_REVISION")}: #x{product.ProductRevisionNo:X8}";
                IDeviceInfo revisionDevice = productDevice.Devices.Find(x => (x as ESIDeviceInfo).Name == revisionNumber);
                // A revision node is added only when the uninstall list holds an entry with the
                // same DiaDeviceId, and it carries that entry's file name. Products without such
                // an entry keep no revision child.
                var uninstallDevice = uninstallList.FirstOrDefault(x => x.DiaDeviceId == product.DiaDeviceId);
                if (revisionDevice == null && uninstallDevice != null)
                {
                    revisionDevice = new ESIDeviceInfo(uninstallDevice.FileName, revisionNumber, null, null, null, null, null);
                    productDevice.Devices.Add(revisionDevice);
                }
            }

            this.DeviceInfos = rootEsi;
        }
        #endregion
    }
}
