/*
 * Manages a repository of CANopen EDS device files. It turns a caller-chosen list of files into
 * device entries for preview, copies the accepted files into a device data folder and a mirrored
 * user folder, rebuilds an XML index from the files on disk, and deletes selected entries together
 * with their files. Import runs in this order: SetSelectedFileInfoListToImport, whose property
 * setter builds SelectedDeviceListToImport, then ImportFiles, which copies each file and calls
 * GenerateEDSCANopenIdxXml to rescan the folder, group the devices into a
 * category/series/subseries tree and save the index. Removal needs GetCategoryListFromIndexFile to
 * have loaded the index into canopenIndexXml, which RemoveFiles edits and saves back. During
 * import, ProgressPercentage runs from 0 to 50 in the copy loop and from 50 to 100 while the index
 * is written.
 */
using PelreLin.DranoVel.Product.DDF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Core.IO;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.FileManager;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using Directory = System.IO.Directory;
using File = System.IO.File;
using FileInfo = PelreLin.DranoVel.Product.FileManager.FileInfo;


namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    /// <summary>
    /// View model whose property changes are raised through ViewModelBase, so bound views follow
    /// the import file list, the preview device list and the progress value; the two events signal
    /// when the preview list or DeviceInfos has been replaced.
    /// </summary>
    public class CANEDSFileManager : ViewModelBase, IFileManager
    {
        /// <summary>
        /// Percentage from 0 to 100 reported while building the preview list, copying files and
        /// writing the index; the working methods assign the backing field directly and raise the
        /// change notification themselves.
        /// </summary>
        public int ProgressPercentage
        {
            get => progressPercentage;
            private set => SetProperty(ref progressPercentage, value, () => ProgressPercentage);
        }

        public ObservableCollection<FileInfo> SelectedFileInfoListToImport
        {
            get
            {
                return GetProperty(() => SelectedFileInfoListToImport);
            }
            // Assigning a different collection rebuilds SelectedDeviceListToImport before the new
            // value is stored, using errorImportingFileList as it stands at that moment; assigning
            // the instance already held skips the rebuild.
            private set
            {
                if (value != SelectedFileInfoListToImport)
                {
                    GetSelectedCANEdsDevicesToImport(value, errorImportingFileList);
                }
                SetProperty(() => SelectedFileInfoListToImport, value);
            }
        }

        public ObservableCollection<IDeviceInfo> SelectedDeviceListToImport
        {
            get { return GetProperty(() => SelectedDeviceListToImport); }
            private set
            {
                SetProperty(() => SelectedDeviceListToImport, value);
            }
        }

        /// <summary>
        /// Lazily loaded view of the vendors in the saved index; GetSelectedDevices reads it to
        /// find what the user marked for removal.
        /// </summary>
        public ObservableCollection<Category> CategoryListFromIndexFile
        {
            get
            {
                // A null or empty cache triggers a reload from disk, so an index with no vendor
                // holding an Eds entry is re-read on every access.
                if (cateListFromIndexFile == null || cateListFromIndexFile.Count() <= 0)
                {
                    GetCategoryListFromIndexFile();
                }
                return cateListFromIndexFile;
            }
        }

        /// <summary>
        /// Device information built from the whole index document by GetCategoryListFromIndexFile;
        /// DeviceInfosChanged is raised after each replacement.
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

        private readonly string IconPath_Correct = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Check.png";
        private readonly string IconPath_Error = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Error_16x16.png";
        private readonly string IconPath_Warning = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Warning_16x16.png";
        private EdsParser edsParser = new EdsParser();

        /// <summary>
        /// Files the caller flagged as failed; the import list setter skips any file found in it.
        /// </summary>
        private ObservableCollection<FileInfo> errorImportingFileList;
        /// <summary>
        /// Version read from the loaded index and written back into every regenerated index; stays
        /// null until an index has been loaded.
        /// </summary>
        private string currentXmlVersion;
        /// <summary>
        /// Root of the loaded index; RemoveFiles deletes entries from it and saves it, so it must
        /// come from GetCategoryListFromIndexFile first.
        /// </summary>
        private XElement canopenIndexXml;
        public event Action SelectImportDeviceInfoListChanged;
        public event Action DeviceInfosChanged;
        private ObservableCollection<Category> cateListFromIndexFile;
        private int progressPercentage;

        public CANEDSFileManager()
        {

        }

        /// <summary>
        /// Entry point for preparing an import: it replaces the error list and the file list, and
        /// the file list assignment rebuilds the preview devices.
        /// </summary>
        public void SetSelectedFileInfoListToImport(ObservableCollection<FileInfo> fileInfos, ObservableCollection<FileInfo> errorFileInfos)
        {
            // These clear the collections held from the previous call, not the new arguments,
            // unless the caller passes those same instances again.
            SelectedFileInfoListToImport?.Clear();
            errorImportingFileList?.Clear();
            // The error list must be stored before the property is set, because the setter reads
            // this field while building the device list.
            errorImportingFileList = errorFileInfos;
            SelectedFileInfoListToImport = fileInfos;
        }

        /// <summary>
        /// Builds one CANEDSDeviceInfo per file not marked as failed, publishes the result as
        /// SelectedDeviceListToImport and raises SelectImportDeviceInfoListChanged; an empty or
        /// null input still publishes an empty list and raises the event.
        /// </summary>
        private void GetSelectedCANEdsDevicesToImport(ObservableCollection<FileInfo> canEdsFileList, ObservableCollection<FileInfo> errorFileList)
        {
            var selectDeviceList = new ObservableCollection<IDeviceInfo>();

            if (canEdsFileList != null && canEdsFileList.Count() > 0)
            {
                progressPercentage = 0;
                RaisePropertyChanged(() => ProgressPercentage);
                int count = canEdsFileList.Count();
                int index = 0;
                int fileNameindex = 0;
                foreach (var file in canEdsFileList)
                {
                    // Error files are left out of the list but still count toward progress, so the
                    // percentage reaches 100 even when some files are skipped.
                    if (errorFileList == null || !errorFileList.Contains(file))
                    {
                        var device = new CANEDSDeviceInfo(file.FilePath, false);
                        // A device parsed with missing content gets a generated numbered file
                        // name; fileNameindex is passed by reference, so later incomplete devices
                        // in the same loop continue from the last number used.
                        if (device.DeviceStatus == DeviceErrorType.WARN_LACKCONTENT)
                        {
                            var numstr = GetNonDuplicateNumerString(ref fileNameindex, selectDeviceList);
                            device.SetFileName(numstr);
                        }

                        // Done after the status check above, so the status applied here does not
                        // change which devices received a generated name.
                        device.SetDeviceStatusInfo(file.FileErrorType, null);

                        selectDeviceList.Add(device);
                    }
                    index++;

                    // Integer percentage over all files; with 3 files it reports 33, 66 and 100.
                    progressPercentage = (index * 100) / count;
                    RaisePropertyChanged(() => ProgressPercentage);
                }
            }

            SelectedDeviceListToImport = selectDeviceList;

            SelectImportDeviceInfoListChanged?.Invoke();
        }

        /// <summary>
        /// Copies each device's file to its repository path, counts successes and failures,
        /// rebuilds the index when at least one copy worked and composes a localized result message
        /// in rltMsg.
        /// </summary>
        public void ImportFiles(ICollection<IDeviceInfo> importingCANopenEDSs, out string rltMsg, out int canEDSCnt,
            out int canEDSErrorCnt, out int unknownCnt)
        {
            var tempEDSPath = string.Empty;
            var tempEDSPathIncomplet = string.Empty;
            rltMsg = string.Empty;
            canEDSCnt = 0;
            canEDSErrorCnt = 0;
            unknownCnt = 0;

            if (importingCANopenEDSs != null && importingCANopenEDSs.Count() > 0)
            {
                progressPercentage = 0;
                RaisePropertyChanged(() => ProgressPercentage);
                // The count is doubled so this loop ends at 50 percent and index generation fills
                // the rest; with 4 devices index 4 gives 4*100/8 = 50.
                int count = importingCANopenEDSs.Count() * 2;
                int index = 0;

                foreach (var device in importingCANopenEDSs)
                {
                    // The normal target path is always computed; the incomplete-content path is
                    // computed only for WARN_LACKCONTENT devices and is the only status that uses
                    // it.
                    tempEDSPath = EdsManager.GetCANEdsPath(device.FileName, false, false);
                    if (device.DeviceStatus == DeviceErrorType.WARN_LACKCONTENT)
                    {
                        tempEDSPathIncomplet = EdsManager.GetCANEdsPath(device.FileName, false, true);
                    }

                    // Only CORRECT and WARN_LACKCONTENT devices are copied; any other status, or a
                    // failed copy, counts as an error without touching disk.
                    if (device.DeviceStatus == DeviceErrorType.CORRECT && CanFileBeUsed(device.FilePath, tempEDSPath))
                    {
                        canEDSCnt++;

                    }
                    else if (device.DeviceStatus == DeviceErrorType.WARN_LACKCONTENT && CanFileBeUsed(device.FilePath, tempEDSPathIncomplet))
                    {
                        canEDSCnt++;
                    }
                    else
                    {
                        canEDSErrorCnt++;
                    }

                    index++;
                    progressPercentage = (index * 100) / count;
                    RaisePropertyChanged(() => ProgressPercentage);
                }

                // The index is regenerated from the whole folder, not just the new files, and the
                // device list reader is reloaded even when regeneration reports a problem.
                if (canEDSCnt > 0)
                {
                    if (GenerateEDSCANopenIdxXml(ref rltMsg))
                    {
                        // Duplicate details from GenerateEDSCANopenIdxXml are already in rltMsg;
                        // the success or failure line is appended after a newline.
                        rltMsg = rltMsg + '\n' + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_IMPORT_SUCCESS") + " " + canEDSCnt.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("BOP_EDS_CANOPEN");
                    }
                    else
                    {
                        rltMsg = rltMsg + '\n' + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_IMPORT_FAIL") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_EDS_CANOPEN");
                    }

                    DeviceFileReader.ReloadCANopenEdist();
                }
                // The failure count is appended with a space rather than a newline, after any
                // success line.
                if (canEDSErrorCnt > 0)
                {
                    rltMsg = rltMsg + " " + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_IMPORT_FAIL") + " " + canEDSErrorCnt.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("BOP_EDS_CANOPEN");
                }
            }
        }

        //Get no duplicate string
        private string GetNonDuplicateNumerString(ref int startNum, IEnumerable<IDeviceInfo> devices = null)
        {
            // Candidate name is the number zero-padded to 34 digits plus ".eds", 38 characters in
            // all; startNum 5 gives 33 zeros, then 5, then ".eds".
            var numStr = startNum.ToString("D" + (36 - 2)) + ".eds";
            // The existing files in the incomplete-content folder are checked only when this call
            // returns true; otherwise the first candidate is returned without any check.
            if (PelreLin.DranoVel.IO.Directory.CheckExistAndCreateDirectory(EdsManager.GetCANFolder(false, true)))
            {
                var files = System.IO.Directory.GetFiles(EdsManager.GetCANFolder(false, true));
                if (files == null && devices != null)
                {
                    // On a clash the counter advances and the method recurses until a free number
                    // is found; because startNum is by reference, the caller's counter ends at the
                    // number returned.
                    if (devices.Any(x => x.FileName.EndsWith(numStr, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        startNum++;
                        numStr = GetNonDuplicateNumerString(ref startNum, devices);
                    }
                }
                else if (devices == null && files != null)
                {
                    if (files.Any(x => x.EndsWith(numStr, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        startNum++;
                        numStr = GetNonDuplicateNumerString(ref startNum, devices);
                    }
                }
                else
                {
                    // Both sources are checked here: files already in the folder and devices
                    // already chosen in this batch, matched by case-insensitive suffix against
                    // full paths and file names.
                    if (files.Any(x => x.EndsWith(numStr, StringComparison.InvariantCultureIgnoreCase)) || devices.Any(y => y.FileName.EndsWith(numStr, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        startNum++;
                        numStr = GetNonDuplicateNumerString(ref startNum, devices);
                    }
                }
            }
            return numStr;
        }

        /// <summary>
        /// Copies fileName to savePath and to the same path with "DeviceData" replaced by
        /// "DeviceDataUser", creating both folders as needed; returns false when the source is
        /// missing or any step throws, and a copy made before the failure stays in place.
        /// </summary>
        private bool CanFileBeUsed(string fileName, string savePath)
        {
            try
            {
                if (!File.Exists(fileName))
                {
                    return false;
                }

                // The text after the last dot is treated as the extension and lowercased;
                // "C:\x\ABC.EDS" becomes "C:\x\ABC.eds". A path without a dot has the whole path
                // lowercased.
                var deviceFileName = savePath.Split('.').LastOrDefault();
                if (string.IsNullOrEmpty(deviceFileName) || string.IsNullOrEmpty(savePath))
                {
                    return false;
                }
                savePath = savePath.Substring(0, savePath.Length - deviceFileName.Length) + deviceFileName.ToLower();

                // Everything before the last backslash is taken as the target folder, so savePath
                // must contain at least one backslash or Substring throws and the catch returns
                // false.
                var directoryPath = savePath.Substring(0, savePath.LastIndexOf("\\"));
                // Replace changes every occurrence of "DeviceData" in the path, not only the
                // folder name.
                var directoryPath_User = savePath.Replace("DeviceData", "DeviceDataUser");
                var directoryPath_User_Dir = directoryPath.Replace("DeviceData", "DeviceDataUser");
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }
                if (!Directory.Exists(directoryPath_User_Dir))
                {
                    Directory.CreateDirectory(directoryPath_User_Dir);
                }
                // Overwrites any existing copy; if the Normal flag is not among the resulting
                // attributes, the attributes are reset to Normal, which also clears read-only.
                File.Copy(fileName, savePath, true);

                if ((File.GetAttributes(savePath) & FileAttributes.Normal) != FileAttributes.Normal)
                {
                    File.SetAttributes(savePath, FileAttributes.Normal);
                }

                // The mirrored copy in the user folder is later used to mark devices as
                // user-imported and is deleted again by RemoveFiles.
                File.Copy(fileName, directoryPath_User, true);
                if ((File.GetAttributes(directoryPath_User) & FileAttributes.Normal) != FileAttributes.Normal)
                {
                    File.SetAttributes(directoryPath_User, FileAttributes.Normal);
                }

                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("[DeviceRepository] " + fileName + "\n" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Rescans the CANopen folder, builds one device per accepted file, groups them and saves a
        /// fresh index; returns false when any file is unsupported or duplicated and appends the
        /// duplicate names to errormsg.
        /// </summary>
        public bool GenerateEDSCANopenIdxXml(ref string errormsg)
        {
            var result = true;
            DirectoryInfo CANopenDir = new DirectoryInfo(EdsManager.GetCANFolder(false, false));
            var canEDSDic = new Dictionary<string, IDeviceInfo>();
            var tmpErrStr = "Duplicate: ";

            // Only file names of exactly 36 or 38 characters are indexed; generated names (34
            // digits plus ".eds") are 38 long, and other names of other lengths are ignored.
            var files = CANopenDir.GetFiles("*.eds", SearchOption.AllDirectories).Where(x => x.FullName.Split('\\').Last().Length == 36 || x.FullName.Split('\\').Last().Length == 38);
            if (files != null && files.Count() > 0)
            {
                foreach (var fi in files)
                {
                    try
                    {
                        var device = new CANEDSDeviceInfo(fi.FullName, true);
                        // A device counts as user-imported when its mirror file exists under
                        // "DeviceDataUser".
                        if (File.Exists(fi.FullName.Replace("DeviceData", "DeviceDataUser")))
                        {
                            device.UserImport = true;
                        }
                        // The first file seen for a given FileName wins; later ones with the same
                        // name, and devices with an empty ProductCategory, set the result to
                        // false.
                        if (IsFileSupported(device, device.FileFormat) && !canEDSDic.ContainsKey(device.FileName))
                        {
                            canEDSDic.Add(device.FileName, device);
                        }
                        else
                        {
                            result = false;
                            // Unsupported files lower the result but are not named in the message;
                            // only duplicates are listed.
                            if (canEDSDic.ContainsKey(device.FileName))
                            {
                                tmpErrStr = tmpErrStr + device.FileName + "\t";
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // A file that cannot be parsed is logged and skipped without changing the
                        // result.
                        LogService.Error("CANOpen EDS Importation Error File Name " + fi.Name);
                        continue;
                    }
                }

                // If grouping fails, cateList is null, index generation throws internally and
                // returns null, and the ?. skips the save so the old index stays on disk.
                OrganizeDeviceFileInfo(canEDSDic, out List<Category> cateList);
                GenerateCANopenEDSIndexFile(cateList)?.Save(EdsManager.GetCANIndexPath());
                if (!result)
                {
                    errormsg = errormsg + "Device Repository[ImportFileViewModel][CANopen EDS] " + tmpErrStr + "\n";
                    LogService.Error(errormsg);
                }
            }

            // When no matching files are found the method returns true and leaves the saved index
            // untouched.
            return result;

        }

        /// <summary>
        /// Builds the ProdCatalog root with one ProdVendor element per category; any exception
        /// returns null instead of a partial document.
        /// </summary>
        private XElement GenerateCANopenEDSIndexFile(List<Category> categoryList)
        {
            try
            {
                // Progress continues from the 50 percent left by the copy loop; with 3 categories
                // the count is 6 and the third category gives 50 + 300/6 = 100.
                progressPercentage = 50;
                RaisePropertyChanged(() => ProgressPercentage);

                int count = categoryList.Count() * 2;
                int index = 0;

                XElement canopenEDSIndex = new XElement("ProdCatalog");
                // If no index has been loaded yet the version is null, and
                // XElement.SetAttributeValue with null leaves the attribute out.
                canopenEDSIndex.SetAttributeValue("Version", currentXmlVersion);

                // The category named "477" is always written first, then the rest in their sorted
                // order with that one skipped.
                int delState = categoryList.FindIndex(x => x.Name?.Trim() == "477");
                if (delState >= 0)
                {
                    GenerateEachCategoryCanIndexFile(categoryList[delState], canopenEDSIndex);
                    index++;
                    progressPercentage = 50 + (index * 100) / count;
                    RaisePropertyChanged(() => ProgressPercentage);
                }

                foreach (var cate in categoryList)
                {
                    if (cate.Name?.Trim() != "477")
                    {
                        GenerateEachCategoryCanIndexFile(cate, canopenEDSIndex);
                        index++;
                        progressPercentage = 50 + (index * 100) / count;
                        RaisePropertyChanged(() => ProgressPercentage);
                    }
                }
                return canopenEDSIndex;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Appends one ProdVendor element for a category; each series except "master"
        /// (case-insensitive, trimmed) becomes a child element named after the series, holding
        /// ProdClass elements per subseries with their Eds entries.
        /// </summary>
        private void GenerateEachCategoryCanIndexFile(Category cate, XElement canopenEDSIndex)
        {
            XElement temp = new XElement("ProdVendor");
            temp.SetAttributeValue("ProdVendorCode", cate.Name);

            // Declared outside the loops, so its value carries from one subseries to the next; it
            // ends up reflecting the last device written.
            bool isSerIns = false;

            foreach (var ser in cate.SeriesList)
            {
                if (ser.Name.ToLower().Trim() != "master")
                {
                    // The series name becomes the element name, so a name that is not a valid XML
                    // name throws and the caller returns null.
                    XElement seriesEle = new XElement(ser.Name);

                    // Only devices held in subseries are written here; devices stored directly in
                    // a series' DeviceList are not visited.
                    foreach (var sub in ser.SubseriesList)
                    {
                        XElement subseriesEle = new XElement("ProdClass");
                        subseriesEle.SetAttributeValue("ClassName", sub.Name);

                        // The loop casts each device to CANEDSDeviceInfo, so any other IDeviceInfo
                        // type throws.
                        foreach (CANEDSDeviceInfo device in sub.DeviceList)
                        {
                            var fileName = string.Empty;
                            // A trailing ".eds" in any case is stripped, so "0001.EDS" is stored
                            // as "0001"; RemoveFiles matches on this stripped name. A name shorter
                            // than four characters makes Substring throw.
                            if (device.FileName.Substring(device.FileName.Length - 4, 4).ToLower() == ".eds")
                            {
                                fileName = device.FileName.Substring(0, device.FileName.Length - 4);
                            }
                            else
                            {
                                fileName = device.FileName;
                            }
                            XElement fileNameEle = new XElement("Eds");
                            fileNameEle.SetAttributeValue("FileName", fileName);
                            fileNameEle.SetAttributeValue("ProdName", device.Name);
                            fileNameEle.SetAttributeValue("Version", device.Versions);
                            fileNameEle.SetAttributeValue("VendorID", device.VendorID);
                            fileNameEle.SetAttributeValue("DeviceType", device.DeviceType);
                            fileNameEle.SetAttributeValue("ProductCode", device.ProductCode);
                            fileNameEle.SetAttributeValue("RevisionNumber", device.Revision);
                            fileNameEle.SetAttributeValue("UserImport", device.UserImport.ToString());
                            // The Incomplete flag tells RemoveFiles which folder holds the file.
                            if (device.DeviceStatus == DeviceErrorType.WARN_LACKCONTENT)
                            {
                                fileNameEle.SetAttributeValue("Incomplete", @"true");
                            }
                            else
                            {
                                fileNameEle.SetAttributeValue("Incomplete", @"false");
                            }
                            //Setting the vendor title of category 477
                            if (cate.Name == "477")
                            {
                                temp.SetAttributeValue("VendorName", "Example Vendor Co.");
                            }
                            else
                            {
                                // Rewritten for each device, so the last device processed decides
                                // the vendor name.
                                temp.SetAttributeValue("VendorName", device.VendorName);
                            }

                            // A device whose name equals its subseries name is placed directly
                            // under the series; all others go into the ProdClass element.
                            if (sub.Name == device.Name)
                            {
                                isSerIns = false;
                                seriesEle.Add(fileNameEle);
                            }
                            else
                            {
                                isSerIns = true;
                                subseriesEle.Add(fileNameEle);
                            }


                        }
                        // The ProdClass element is attached only when the last device processed
                        // went into it; otherwise its entries are dropped with it.
                        if (isSerIns)
                            seriesEle.Add(subseriesEle);
                    }

                    temp.Add(seriesEle);
                }
            }
            canopenEDSIndex.Add(temp);
        }

        /// <summary>
        /// A device is accepted when ProductCategory is anything other than the empty string, null
        /// included.
        /// </summary>
        private bool IsFileSupported(IDeviceInfo device, FileFormat fileFormat)
        {
            if (device.ProductCategory != "")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Groups devices into Category, then Series, then either a Subseries or the series' own
        /// device list (chosen by whether ProductSubseriesName is null), then sorts the tree; any
        /// failure outside the per-device step yields a null list.
        /// </summary>
        private void OrganizeDeviceFileInfo(Dictionary<string, IDeviceInfo> devices, out List<Category> categoryList)
        {
            try
            {
                categoryList = new List<Category>();
                foreach (var device in devices.Values)
                {
                    // An exception for a single device is swallowed, so that device is left out
                    // and the rest are still grouped.
                    try
                    {
                        if (!categoryList.Exists(x => x.Name == device.ProductCategory))
                        {
                            Category category = null;
                            // Only DDF devices carry a product class; every other device, CANopen
                            // EDS included, is filed under ProductClass.UNKNOWN, which then
                            // decides the category sort order.
                            if (device is DDFDeviceInfo)
                            {
                                var ddfDevice = device as DDFDeviceInfo;
                                category = new Category(ddfDevice.FileFormat, ddfDevice.ProductCategory, ddfDevice.ProductClass);
                            }
                            else
                            {
                                category = new Category(device.FileFormat, device.ProductCategory, ProductClass.UNKNOWN);
                            }
                            // The flag fixed when a series is first created does not stop later
                            // devices of that series from taking the other branch.
                            var seriesFlag = device.ProductSubseriesName != null ? true : false;
                            var series = new Series(category, device.ProductSeriesName, seriesFlag);
                            if (!seriesFlag)
                            {
                                series.DeviceList.Add(device);
                            }
                            else
                            {
                                var subseries = new Subseries(series, device.ProductSubseriesName);
                                subseries.DeviceList.Add(device);
                                series.SubseriesList.Add(subseries);
                            }
                            category.SeriesList.Add(series);
                            categoryList.Add(category);
                        }
                        else
                        {
                            // Existing categories and series are found by exact name, so names
                            // differing only in case or spacing form separate groups.
                            var category = categoryList.Find(x => x.Name == device.ProductCategory);
                            if (!category.SeriesList.Exists(x => x.Name == device.ProductSeriesName))
                            {
                                var seriesFlag = device.ProductSubseriesName != null ? true : false;
                                var series = new Series(category, device.ProductSeriesName, seriesFlag);
                                if (!seriesFlag)
                                {
                                    series.DeviceList.Add(device);
                                }
                                else
                                {
                                    var subseries = new Subseries(series, device.ProductSubseriesName);
                                    subseries.DeviceList.Add(device);
                                    series.SubseriesList.Add(subseries);
                                }
                                category.SeriesList.Add(series);
                            }
                            else if (device.ProductSubseriesName != null)
                            {
                                // A device with a subseries name joins that subseries under its
                                // series, creating the subseries the first time the name appears.
                                var series = category.SeriesList.Find(x => x.Name == device.ProductSeriesName);
                                if (!series.SubseriesList.Exists(x => x.Name == device.ProductSubseriesName))
                                {
                                    var subseries = new Subseries(series, device.ProductSubseriesName);
                                    subseries.DeviceList.Add(device);
                                    series.SubseriesList.Add(subseries);
                                }
                                else
                                {
                                    var subseries = series.SubseriesList.Find(x => x.Name == device.ProductSubseriesName);
                                    subseries.DeviceList.Add(device);
                                }
                            }
                            else
                            {
                                // A device without a subseries name is added directly to the
                                // series' own device list.
                                var series = category.SeriesList.Find(x => x.Name == device.ProductSeriesName);
                                series.DeviceList.Add(device);
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }

                }
                // Sort list
                categoryList.Sort((x, y) => x.ProdClass.CompareTo(y.ProdClass));
                // Categories have just been ordered by ProdClass; series and subseries are then
                // ordered by name, which sets the order in the written index after category "477".
                foreach (var c in categoryList)
                {
                    c.SeriesList.Sort((x, y) => x.Name.CompareTo(y.Name));
                    foreach (var s in c.SeriesList)
                    {
                        if (s?.SubseriesList?.Count() > 0)
                            s?.SubseriesList?.Sort((x, y) => x.Name.CompareTo(y.Name));
                    }
                }
            }
            catch (Exception)
            {
                // A null list here makes GenerateCANopenEDSIndexFile return null, so no index is
                // saved.
                categoryList = null;
            }
        }

        /// <summary>
        /// Reloads the saved index from disk, caches its root and version, builds categories from
        /// vendors that contain at least one Eds entry, replaces DeviceInfos and raises
        /// DeviceInfosChanged.
        /// </summary>
        public void GetCategoryListFromIndexFile()
        {
            ObservableCollection<Category> temp = new ObservableCollection<Category>();
            // The old root's content is cleared before the reference is dropped, so nothing else
            // can keep using the previous index tree.
            canopenIndexXml?.RemoveAll();
            canopenIndexXml = null;
            // No exception handling here: a missing or malformed index file throws to the caller.
            XDocument doc = XDocument.Load(EdsManager.GetCANIndexPath());
            canopenIndexXml = doc.Root;
            currentXmlVersion = canopenIndexXml.Attribute("Version")?.Value ?? "1.0.0.0";
            // Matching is by substring of the element name, so any element whose name contains
            // "ProdVendor" or "Eds" qualifies, at any depth.
            var cateList = canopenIndexXml.Descendants().Where(el => el.Name.ToString().Contains("ProdVendor"));
            if (cateList != null && cateList.Count() > 0)
            {
                foreach (var xmlEntry in cateList.ToList())
                {
                    if (xmlEntry.Descendants().Where(el => el.Name.ToString().Contains("Eds"))?.Count() > 0)
                    {
                        var category = new Category(xmlEntry, FileFormat.EDS_CANopen);
                        temp.Add(category);
                    }
                }
            }
            cateListFromIndexFile = temp;

            DeviceInfos = new CANEDSDeviceInfo(doc);
            DeviceInfosChanged?.Invoke();
        }

        /// <summary>
        /// Deletes every device marked IsSelected: its index entry, its EDS file from the normal or
        /// incomplete folder and the user mirror, and its image from both places; then prunes empty
        /// elements and saves the index with a UTC timestamp.
        /// </summary>
        public void RemoveFiles(out int canopenEDSCnt, out string rltMsg)
        {
            canopenEDSCnt = 0;
            rltMsg = string.Empty;

            // A null result from GetSelectedDevices, or no selection, skips everything, including
            // the save.
            var removingFiles = GetSelectedDevices();
            if (removingFiles != null && removingFiles.Count() > 0)
            {
                foreach (var selectedfile in removingFiles)
                {
                    try
                    {

                        // Index entries store the file name without ".eds", so a device's FileName
                        // is compared with that stored form; the query is lazy and re-runs for
                        // each use below.
                        var deviceListXml = canopenIndexXml.Descendants().Where(el => (el.Attribute("FileName")?.Value) == selectedfile.FileName);
                        if (deviceListXml != null && deviceListXml.Count() > 0)
                        {
                            // Counted as soon as an index entry is found, before any file is
                            // deleted, so a device still counts if a deletion below throws.
                            canopenEDSCnt++;
                            var isIncomplet = ((deviceListXml?.FirstOrDefault()?.Attribute("Incomplete")?.Value?.ToLower()) == "true") ? true : false;
                            // Only the first matching entry is removed, even if the name appears
                            // under several vendors.
                            deviceListXml.First().Remove();

                            // The Incomplete attribute picks the folder: "true" selects the
                            // incomplete-content path, anything else the normal one.
                            string tempEDSPath = null;
                            if (isIncomplet)
                            {
                                tempEDSPath = EdsManager.GetCANEdsPath(selectedfile.FileName + ".eds", false, true);
                            }
                            else
                            {
                                tempEDSPath = EdsManager.GetCANEdsPath(selectedfile.FileName + ".eds", false, false);
                            }
                            // The image is looked up by the same base name with ".png".
                            var tempImgPath = EdsManager.GetCANImagePath(selectedfile.FileName + ".png");
                            if (File.Exists(tempEDSPath))
                            {
                                // Files whose attributes lack the Normal flag are reset to Normal
                                // before deletion so read-only files can be removed.
                                if ((File.GetAttributes(tempEDSPath) & FileAttributes.Normal) != FileAttributes.Normal)
                                {
                                    File.SetAttributes(tempEDSPath, FileAttributes.Normal);
                                }
                                File.Delete(tempEDSPath);
                            }
                            if (File.Exists(tempEDSPath.Replace("DeviceData", "DeviceDataUser")))
                            {
                                if ((File.GetAttributes(tempEDSPath.Replace("DeviceData", "DeviceDataUser")) & FileAttributes.Normal) != FileAttributes.Normal)
                                {
                                    File.SetAttributes(tempEDSPath.Replace("DeviceData", "DeviceDataUser"), FileAttributes.Normal);
                                }
                                File.Delete(tempEDSPath.Replace("DeviceData", "DeviceDataUser"));
                            }
                            if (File.Exists(tempImgPath))
                            {
                                if ((File.GetAttributes(tempImgPath) & FileAttributes.Normal) != FileAttributes.Normal)
                                {
                                    File.SetAttributes(tempImgPath, FileAttributes.Normal);
                                }
                                File.Delete(tempImgPath);
                            }
                            if (File.Exists(tempImgPath.Replace("DeviceData", "DeviceDataUser")))
                            {
                                if ((File.GetAttributes(tempImgPath.Replace("DeviceData", "DeviceDataUser")) & FileAttributes.Normal) != FileAttributes.Normal)
                                {
                                    File.SetAttributes(tempImgPath.Replace("DeviceData", "DeviceDataUser"), FileAttributes.Normal);
                                }
                                File.Delete(tempImgPath.Replace("DeviceData", "DeviceDataUser"));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogService.Error("[DeviceRepository] Remove CANOpen EDS file " + selectedfile.FileName + "\n" + ex.ToString());
                        continue;
                    }
                }
                //Remove eniy have 'slave' node
                var tempSlaveList = canopenIndexXml.Descendants("Slave").Where(el => !el.HasElements);
                // Empty elements named "Slave" are pruned before vendors, so a vendor whose only
                // child was an empty Slave is empty in time for the next step.
                if (tempSlaveList != null && tempSlaveList.Count() > 0)
                {
                    foreach (var slaveNode in tempSlaveList.ToList())
                    {
                        slaveNode.Remove();
                    }
                }

                //Remove eniy have 'prodvendor' node
                var tempVendorList = canopenIndexXml.Descendants("ProdVendor").Where(el => !el.HasElements);
                if (tempVendorList != null && tempVendorList.Count() > 0)
                {
                    foreach (var vendorNode in tempVendorList.ToList())
                    {
                        vendorNode.Remove();
                    }
                }

                // The success line is added even when nothing matched, with a count of 0.
                rltMsg = rltMsg + '\n' + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_UNINSTALL_SUCCESS") + " " + canopenEDSCnt.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("BOP_EDS_CANOPEN");

                var idxPath = EdsManager.GetCANIndexPath();
                // The timestamp uses UTC in ISO 8601 form ending in "Z" and is written only on
                // removal, not by GenerateEDSCANopenIdxXml.
                canopenIndexXml.SetAttributeValue("CreateDateTime", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                canopenIndexXml.Save(idxPath);
            }
        }

        /// <summary>
        /// Walks the cached category tree and collects every device marked IsSelected, from
        /// subseries lists first and then from the series' own list; any exception returns null.
        /// </summary>
        private ObservableCollection<IDeviceInfo> GetSelectedDevices()
        {
            try
            {
                ObservableCollection<IDeviceInfo> selectedFiles = new ObservableCollection<IDeviceInfo>();
                // Reading this property reloads the index when the cache is empty, which also sets
                // canopenIndexXml for RemoveFiles.
                foreach (var cate in this.CategoryListFromIndexFile)
                {
                    if (cate.SeriesList?.Count > 0)
                    {
                        foreach (var series in cate.SeriesList)
                        {
                            if (series.SubseriesList?.Count() > 0)
                            {
                                foreach (var sub in series.SubseriesList)
                                {
                                    if (sub.DeviceList?.Count > 0)
                                    {
                                        foreach (var device in sub.DeviceList)
                                        {
                                            if (device.IsSelected == true)
                                            {
                                                selectedFiles.Add(device);
                                            }
                                        }
                                    }
                                }
                            }

                            if (series.DeviceList?.Count > 0)
                            {
                                foreach (var device in series.DeviceList)
                                {
                                    if (device.IsSelected == true)
                                    {
                                        selectedFiles.Add(device);
                                    }
                                }
                            }
                        }
                    }
                }
                return selectedFiles;
            }
            catch (Exception)
            {
                // A null result makes RemoveFiles do nothing, not even save the index.
                return null;
            }
        }
    }
}
