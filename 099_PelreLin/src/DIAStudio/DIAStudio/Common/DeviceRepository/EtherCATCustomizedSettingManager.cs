using PelreLin.DranoVel.DranoVel.Common.DeviceRepository;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Product.FileManager;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter;

namespace PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository
{
    /// <summary>
    /// Manages the import of customized EtherCAT setting files. It checks each file and imports the
    /// valid ones into the device repository; removal is not supported.
    /// </summary>
    public class EtherCATCustomizedSettingManager : ViewModelBase, IFileManager
    {
        public EtherCATCustomizedSettingManager()
        {
            this.ProgressPercentage = 0;
            this.CategoryListFromIndexFile = new ObservableCollection<Category>();
            this.SelectedDeviceListToImport = new ObservableCollection<IDeviceInfo>();
        }

        /// <summary>
        /// GetProgressPercentage
        /// </summary>
        public int ProgressPercentage { get; private set; }

        /// <summary>
        /// Get Device info
        /// </summary>
        public ObservableCollection<IDeviceInfo> SelectedDeviceListToImport { get; private set; }

        /// <summary>
        /// Get category list from index file
        /// </summary>
        public ObservableCollection<Category> CategoryListFromIndexFile { get; }

        /// <summary>
        /// Select ImportDeviceInfo list changed event
        /// </summary>
        public event Action SelectImportDeviceInfoListChanged;

        /// <summary>
        /// Get device info
        /// </summary>
        public IDeviceInfo DeviceInfos { get; private set; }

        /// <summary>
        /// Device information changed
        /// </summary>
        public event Action DeviceInfosChanged;

        /// <summary>
        /// Check setting files
        /// </summary>
        /// <param name="filePaths">List of file path</param>
        public void CheckSettingFiles(IEnumerable<string> filePaths)
        {
            // A null path list yields an empty result without raising the change event.
            var result = new ObservableCollection<IDeviceInfo>();
            if (filePaths == null)
            {
                this.SelectedDeviceListToImport = result;
                return;
            }

            this.ProgressPercentage = 0;
            // Count() can enumerate the sequence a second time before the foreach loop runs.
            bool multiFiles = filePaths.Count() > 1;
            foreach (var path in filePaths)
            {
                var settingObject = EtherCATManager.CheckEtherCATCustomizedSetting(path);
                // A file that fails the check is still listed, marked Information and carrying the
                // checker's message.
                if (!settingObject.Result)
                {
                    var setting = new EtherCATCustomizedSettingInfo(path, string.Empty, string.Empty);
                    setting.SetDeviceStatusInfo(DeviceErrorType.ERR_CONTENT, settingObject.ErrorMessage);
                    result.Add(setting);
                }
                else
                {
                    var values = settingObject.ReturnValue;
                    var setting = new EtherCATCustomizedSettingInfo(path, string.Empty, values.Version);
                    // Valid files are marked MultiImportFile when more than one path was given,
                    // and OK otherwise.
                    if (multiFiles)
                    {
                        setting.SetDeviceStatusInfo(DeviceErrorType.WARN_MUTIPLE_FILES, null);
                    }
                    else
                    {
                        setting.SetDeviceStatusInfo(DeviceErrorType.CORRECT, null);
                    }
                    result.Add(setting);
                }
            }

            this.SelectedDeviceListToImport = result;
            // The event fires only after the whole list has been replaced.
            this.SelectImportDeviceInfoListChanged?.Invoke();
        }

        /// <summary>
        /// Get category list from index file
        /// </summary>
        public void GetCategoryListFromIndexFile()
        {
            this.ProgressPercentage = 100;
        }

        /// <summary>
        /// Import select device to repository
        /// </summary>
        /// <param name="importingDevices">importing device</param>
        /// <param name="rltMsg">Return if is success and error message</param>
        /// <param name="successCnt">success count</param>
        /// <param name="errorCnt">error count</param>
        /// <param name="unknownCnt">unknow count</param>
        public void ImportFiles(
            ICollection<IDeviceInfo> importingDevices, out string rltMsg, out int successCnt, out int errorCnt, out int unknownCnt)
        {
            // Entries that are not EtherCATCustomizedSettingInfo are counted as unknown and are
            // not sent for update.
            var totalCnt = importingDevices.Count();
            var allESISettingInfo = importingDevices.OfType<EtherCATCustomizedSettingInfo>().ToList();
            unknownCnt = totalCnt - allESISettingInfo.Count;
            // All file paths are updated in one call, so success or failure applies to the whole
            // set.
            var result = EtherCATManager.UpdateEtherCATCustomizedSetting(allESISettingInfo.Select((x) => { return x.FilePath; }));

            if (!result.Result)
            {
                // On failure, every setting entry counts as an error.
                errorCnt = allESISettingInfo.Count;
                successCnt = 0;
                rltMsg = result.ErrorMessage;
            }
            else
            {
                errorCnt = 0;
                // On success, the count is 1 however many files were imported.
                successCnt = 1;
                rltMsg = string.Empty;
            }
        }

        /// <summary>
        /// Remove select device from xml
        /// </summary>
        /// <param name="removeFileCnt">Remove file count</param>
        /// <param name="rltMsg">Return if is success and error message</param>
        public void RemoveFiles(out int removeFileCnt, out string rltMsg)
        {
            removeFileCnt = 0;
            // Nothing is removed; the count is always 0 and this message is returned.
            rltMsg = "Not support removing EtherCAT customized setting.";
        }
    }
}
