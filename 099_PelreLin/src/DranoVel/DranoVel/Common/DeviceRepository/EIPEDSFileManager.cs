using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DDF;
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
    /// The EtherNet/IP EDS files of the device repository: the files picked for import, their copy
    /// into the library (and its DeviceDataUser mirror), the index file EDS\EtherNetIP\Index_Table
    /// \ProdCatalog.edsit (ProdVendor, ProdClass and Eds elements) and the removal of ticked files.
    /// </summary>
    public class EIPEDSFileManager : ViewModelBase, IFileManager
    {
        public int ProgressPercentage
        {
            get => progressPercentage;
            private set => SetProperty(ref progressPercentage, value, () => ProgressPercentage);
        }

        public ObservableCollection<FileInfo> SelectedFileInfoListToImport
        {
            get { return GetProperty(() => SelectedFileInfoListToImport); }
            private set
            {
                // A different collection rebuilds SelectedDeviceListToImport first.
                if (value != SelectedFileInfoListToImport)
                {
                    GetSelectedEIPEdsDevicesToImport(value, errorImportingFileList);
                }
                SetProperty(() => SelectedFileInfoListToImport, value);
            }
        }

        public ObservableCollection<IDeviceInfo> SelectedDeviceListToImport
        {
            get { return GetProperty(() => SelectedDeviceListToImport); }
            private set { SetProperty(() => SelectedDeviceListToImport, value); }
        }

        public ObservableCollection<Category> CategoryListFromIndexFile
        {
            get
            {
                if (cateListFromIndexFile == null || cateListFromIndexFile.Count() <= 0)
                {
                    GetCategoryListFromIndexFile();
                }
                return cateListFromIndexFile;
            }
        }

        public IDeviceInfo DeviceInfos
        {
            get { return GetProperty(() => DeviceInfos); }
            private set { SetProperty(() => DeviceInfos, value); }
        }

        public event Action SelectImportDeviceInfoListChanged;
        public event Action DeviceInfosChanged;

        private ObservableCollection<FileInfo> errorImportingFileList;
        private ObservableCollection<Category> cateListFromIndexFile;
        private XElement eipIndexXml;
        private string currentXmlVersion;
        private int progressPercentage;

        public void SetSelectedFileInfoListToImport(ObservableCollection<FileInfo> fileInfos, ObservableCollection<FileInfo> errorFileInfos)
        {
            SelectedFileInfoListToImport?.Clear();
            errorImportingFileList?.Clear();
            errorImportingFileList = errorFileInfos;
            SelectedFileInfoListToImport = fileInfos;
        }

        /// <summary>Files in the error list are left out; the others are read as EtherNet/IP devices.</summary>
        private void GetSelectedEIPEdsDevicesToImport(ObservableCollection<FileInfo> eipEdsFileList, ObservableCollection<FileInfo> errorFileList)
        {
            var selectDeviceList = new ObservableCollection<IDeviceInfo>();
            if (eipEdsFileList != null && eipEdsFileList.Count() > 0)
            {
                ProgressPercentage = 0;
                int count = eipEdsFileList.Count();
                int index = 0;
                foreach (var file in eipEdsFileList)
                {
                    if (errorFileList == null || !errorFileList.Contains(file))
                    {
                        var device = new EIPEDSDeviceInfo(file.FilePath, false);
                        device.SetDeviceStatusInfo(file.FileErrorType, null);
                        selectDeviceList.Add(device);
                    }
                    index++;
                    ProgressPercentage = (index * 100) / count;
                }
            }

            SelectedDeviceListToImport = selectDeviceList;
            SelectImportDeviceInfoListChanged?.Invoke();
        }

        /// <param name="unknownCnt">Picked files that are not EtherNet/IP EDS files (format UNKNOWN in the error list).</param>
        public void ImportFiles(ICollection<IDeviceInfo> importingEIPEDSs, out string rltMsg, out int eipEDSCnt, out int eipEDSErrorCnt, out int unknownCnt)
        {
            rltMsg = string.Empty;
            eipEDSCnt = 0;
            eipEDSErrorCnt = 0;
            unknownCnt = errorImportingFileList?.Count(x => x.FileFormat == FileFormat.UNKNOWN) ?? 0;

            if (importingEIPEDSs != null && importingEIPEDSs.Count() > 0)
            {
                ProgressPercentage = 0;
                // The copies fill the first half of the progress, the index the second.
                int count = importingEIPEDSs.Count() * 2;
                int index = 0;
                foreach (var device in importingEIPEDSs)
                {
                    if (device.DeviceStatus == DeviceErrorType.CORRECT && CopyToLibrary(device.FilePath, EdsManager.GetEIPEdsPath(device.FileName)))
                    {
                        eipEDSCnt++;
                    }
                    else
                    {
                        eipEDSErrorCnt++;
                    }
                    index++;
                    ProgressPercentage = (index * 100) / count;
                }

                if (eipEDSCnt > 0)
                {
                    if (GenerateEDSEIPIdxXml(ref rltMsg))
                    {
                        rltMsg = rltMsg + '\n' + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_IMPORT_SUCCESS") + " " + eipEDSCnt.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("BOP_EDS_EIP");
                    }
                    else
                    {
                        rltMsg = rltMsg + '\n' + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_IMPORT_FAIL") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_EDS_EIP");
                    }

                    DeviceFileReader.ReloadEIPEdsit();
                }
                if (eipEDSErrorCnt > 0)
                {
                    rltMsg = rltMsg + " " + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_IMPORT_FAIL") + " " + eipEDSErrorCnt.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("BOP_EDS_EIP");
                }
            }
        }

        /// <summary>
        /// Copies the file into the library and into its DeviceDataUser mirror (which marks it as
        /// imported by the user); false when the source is missing or a copy fails.
        /// </summary>
        private bool CopyToLibrary(string fileName, string savePath)
        {
            try
            {
                if (!File.Exists(fileName))
                {
                    return false;
                }
                string userPath = savePath.Replace("DeviceData", "DeviceDataUser");
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(savePath));
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(userPath));
                File.Copy(fileName, savePath, true);
                File.SetAttributes(savePath, FileAttributes.Normal);
                File.Copy(fileName, userPath, true);
                File.SetAttributes(userPath, FileAttributes.Normal);
                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("[DeviceRepository] " + fileName + "\n" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Writes the index of every .eds file in the library: vendor, then product type, then
        /// file. The first file of a name wins; a later one of the same name makes the result false
        /// and is listed in the "Duplicate:" message.
        /// </summary>
        public bool GenerateEDSEIPIdxXml(ref string errormsg)
        {
            var result = true;
            var tmpErrStr = "Duplicate: ";
            var devices = new Dictionary<string, EIPEDSDeviceInfo>();
            foreach (var fi in new DirectoryInfo(EdsManager.GetEIPFolder(false, false)).GetFiles("*.eds", SearchOption.AllDirectories))
            {
                try
                {
                    var device = new EIPEDSDeviceInfo(fi.FullName, true);
                    device.UserImport = File.Exists(fi.FullName.Replace("DeviceData", "DeviceDataUser"));
                    if (device.IsSupportedFile && !devices.ContainsKey(device.FileName))
                    {
                        devices.Add(device.FileName, device);
                    }
                    else
                    {
                        result = false;
                        if (devices.ContainsKey(device.FileName))
                        {
                            tmpErrStr = tmpErrStr + device.FileName + "\t";
                        }
                    }
                }
                catch (Exception)
                {
                    LogService.Error("EtherNet/IP EDS Importation Error File Name " + fi.Name);
                }
            }

            XElement index = new XElement("ProdCatalog");
            index.SetAttributeValue("Version", currentXmlVersion ?? "1.0.0.0");
            index.SetAttributeValue("CreateDateTime", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"));
            foreach (var vendor in devices.Values.GroupBy(d => d.VendorName).OrderBy(g => g.Key))
            {
                XElement vendorEle = new XElement("ProdVendor", new XAttribute("VendorName", vendor.Key ?? string.Empty));
                foreach (var prodClass in vendor.GroupBy(d => d.ProductSeriesName).OrderBy(g => g.Key))
                {
                    XElement classEle = new XElement("ProdClass", new XAttribute("ClassName", prodClass.Key ?? string.Empty));
                    foreach (var device in prodClass)
                    {
                        XElement edsEle = new XElement("Eds");
                        edsEle.SetAttributeValue("FileName", device.FileName);
                        foreach (var attr in device.AttrDict)
                        {
                            edsEle.SetAttributeValue(attr.Key, attr.Value);
                        }
                        edsEle.SetAttributeValue("UserImport", device.UserImport.ToString());
                        classEle.Add(edsEle);
                    }
                    vendorEle.Add(classEle);
                }
                index.Add(vendorEle);
            }
            ProgressPercentage = 100;

            string idxPath = EdsManager.GetEIPIndexPath();
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(idxPath));
            index.Save(idxPath);
            if (!result)
            {
                errormsg = errormsg + "Device Repository[ImportFileViewModel][EtherNet/IP EDS] " + tmpErrStr + "\n";
                LogService.Error(errormsg);
            }
            return result;
        }

        public void GetCategoryListFromIndexFile()
        {
            ObservableCollection<Category> temp = new ObservableCollection<Category>();
            eipIndexXml = null;
            XDocument doc = XDocument.Load(EdsManager.GetEIPIndexPath());
            eipIndexXml = doc.Root;
            currentXmlVersion = eipIndexXml.Attribute("Version")?.Value ?? "1.0.0.0";
            foreach (var xmlEntry in eipIndexXml.Descendants("ProdVendor").ToList())
            {
                // Vendors with no Eds entry below them are not offered as categories.
                if (xmlEntry.Descendants("Eds").Any())
                {
                    temp.Add(new Category(xmlEntry, FileFormat.EDS_EIP));
                }
            }
            cateListFromIndexFile = temp;

            DeviceInfos = new EIPEDSDeviceInfo(doc);
            DeviceInfosChanged?.Invoke();
        }

        /// <summary>
        /// Removes the ticked devices from the index and deletes their .eds file and image, in the
        /// library and in its DeviceDataUser mirror; vendors and classes left empty are dropped.
        /// </summary>
        public void RemoveFiles(out int eipEDSCnt, out string rltMsg)
        {
            eipEDSCnt = 0;
            rltMsg = string.Empty;

            var removingFiles = GetSelectedDevices();
            if (removingFiles != null && removingFiles.Count() > 0)
            {
                foreach (var selectedfile in removingFiles)
                {
                    try
                    {
                        var entry = eipIndexXml.Descendants("Eds").FirstOrDefault(el => el.Attribute("FileName")?.Value == selectedfile.FileName);
                        if (entry != null)
                        {
                            eipEDSCnt++;
                            entry.Remove();
                            string edsPath = EdsManager.GetEIPEdsPath(selectedfile.FileName);
                            string imgPath = EdsManager.GetEIPImagePath(System.IO.Path.GetFileNameWithoutExtension(selectedfile.FileName) + ".png");
                            foreach (var path in new[] { edsPath, edsPath.Replace("DeviceData", "DeviceDataUser"), imgPath, imgPath.Replace("DeviceData", "DeviceDataUser") })
                            {
                                if (File.Exists(path))
                                {
                                    File.SetAttributes(path, FileAttributes.Normal);
                                    File.Delete(path);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogService.Error("[DeviceRepository] Remove EtherNet/IP EDS file " + selectedfile.FileName + "\n" + ex.ToString());
                    }
                }

                foreach (var emptyNode in eipIndexXml.Descendants("ProdClass").Where(el => !el.HasElements).ToList())
                {
                    emptyNode.Remove();
                }
                foreach (var emptyNode in eipIndexXml.Descendants("ProdVendor").Where(el => !el.HasElements).ToList())
                {
                    emptyNode.Remove();
                }

                rltMsg = rltMsg + '\n' + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_UNINSTALL_SUCCESS") + " " + eipEDSCnt.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("BOP_EDS_EIP");
                eipIndexXml.SetAttributeValue("CreateDateTime", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                eipIndexXml.Save(EdsManager.GetEIPIndexPath());
            }
        }

        /// <summary>The ticked devices of every series and subseries of the index's categories.</summary>
        private List<IDeviceInfo> GetSelectedDevices()
        {
            var selectedFiles = new List<IDeviceInfo>();
            foreach (var cate in this.CategoryListFromIndexFile)
            {
                foreach (var series in cate.SeriesList ?? new List<Series>())
                {
                    foreach (var sub in series.SubseriesList ?? new List<Subseries>())
                    {
                        selectedFiles.AddRange((sub.DeviceList ?? new List<IDeviceInfo>()).Where(d => d.IsSelected == true));
                    }
                    selectedFiles.AddRange((series.DeviceList ?? new List<IDeviceInfo>()).Where(d => d.IsSelected == true));
                }
            }
            return selectedFiles;
        }
    }
}
