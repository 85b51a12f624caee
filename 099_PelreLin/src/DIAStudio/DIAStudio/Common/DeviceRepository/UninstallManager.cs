/*
 * Removes installed device description files for one chosen format at a time and holds the state a
 * view binds to while it does so. Four flags pick the format and exclude each other. Setting one
 * calls SetRemoveFileFormat, which points DeviceCategoryList at that format's file manager's
 * category tree. RemoveSelectedFiles gathers the ticked devices from that tree and runs
 * RemoveFiles as a task. RemoveFiles has the matching manager delete them, reloads its tree and
 * reports back through the summary text and two events. Progress from the managers arrives through
 * their PropertyChanged and becomes ProgressPercentageString, and Dispose detaches those handlers.
 */
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.DranoVel.Common.DeviceRepository;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Product.FileManager;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using log4net;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository
{
    public class UninstallManager : ViewModelBase, IDisposable
    {
        #region Private data members
        /// <summary>
        /// Shared resource the three managers below are taken from; only the managers are used
        /// after construction.
        /// </summary>
        private FileManagerResource fileMgrResource;
        /// <summary>
        /// Each manager stays owned by the shared resource: this class subscribes to it in the
        /// constructor and only unsubscribes and drops its reference in Dispose.
        /// </summary>
        private CANEDSFileManager canEDSFileManager;
        private EIPEDSFileManager eipEDSFileManager;
        private ESIFileManager esiFileManager;

        private int ddfCnt;
        /// <summary>
        /// Filled as out parameters by the matching manager's RemoveFiles call. They keep their
        /// last value, so ChangeLanguageRemoveResultMsg can rebuild the summary later in another
        /// language.
        /// </summary>
        private int canopenEDSCnt;
        private int eipEDSCnt;
        private int esiCnt;

        /// <summary>
        /// Guards Dispose so that a second call does nothing.
        /// </summary>
        private bool disposedValue = false;
        #endregion Private data members

        #region Public data members

        public bool IsDoingUninstallation
        {
            get { return GetProperty(() => IsDoingUninstallation); }
            set { SetProperty(() => IsDoingUninstallation, value); }
        }

        /// <summary>
        /// Setting any one of the four format flags to true sets the other three to false. Their
        /// setters then see false, skip their own block and do not call SetRemoveFileFormat again,
        /// so it runs once per switch. Setting a flag to false changes nothing else.
        /// </summary>
        public bool IsDDF
        {
            get { return GetProperty(() => IsDDF); }
            set
            {
                SetProperty(() => IsDDF, value);
                if (IsDDF)
                {
                    IsEDS_CANopen = false;
                    IsEDS_EIP = false;
                    IsESI = false;
                    SetRemoveFileFormat();
                }
            }
        }

        public bool IsEDS_CANopen
        {
            get { return GetProperty(() => IsEDS_CANopen); }
            set
            {
                SetProperty(() => IsEDS_CANopen, value);
                if (IsEDS_CANopen)
                {
                    IsDDF = false;
                    IsEDS_EIP = false;
                    IsESI = false;
                    SetRemoveFileFormat();
                }
            }
        }

        public bool IsEDS_EIP
        {
            get { return GetProperty(() => IsEDS_EIP); }
            set
            {
                SetProperty(() => IsEDS_EIP, value);
                if (IsEDS_EIP)
                {
                    IsDDF = false;
                    IsEDS_CANopen = false;
                    IsESI = false;
                    SetRemoveFileFormat();
                }
            }
        }

        public bool IsESI
        {
            get { return GetProperty(() => IsESI); }
            set
            {
                SetProperty(() => IsESI, value);
                if (IsESI)
                {
                    IsDDF = false;
                    IsEDS_EIP = false;
                    IsEDS_CANopen = false;
                    SetRemoveFileFormat();
                }
            }
        }

        /// <summary>
        /// Set to true at the start of every RemoveFiles run, even when no format flag matches.
        /// </summary>
        public bool DoesRemoveFiles
        {
            get;
            private set;
        }

        /// <summary>
        /// False for CANopen EDS and true for EIP EDS and ESI, as SetRemoveFileFormat chooses it.
        /// </summary>
        public bool HasVersionInfo
        {
            get { return GetProperty(() => HasVersionInfo); }
            set { SetProperty(() => HasVersionInfo, value); }
        }

        /// <summary>
        /// Read by SelectAllESINoPrideTor, which acts only when this is ESI.
        /// </summary>
        public FileFormat RemovedFileFormat
        {
            get { return GetProperty(() => RemovedFileFormat); }
            private set { SetProperty(() => RemovedFileFormat, value); }
        }

        public ObservableCollection<Category> DeviceCategoryList
        {
            get { return GetProperty(() => DeviceCategoryList); }
            set { SetProperty(() => DeviceCategoryList, value); }
        }

        /// <summary>
        /// Filled by GetSelectedDevices; RemoveSelectedFiles tests it to decide whether to start
        /// removal.
        /// </summary>
        public ObservableCollection<IDeviceInfo> SelectedDeviceInfos
        {
            get { return GetProperty(() => SelectedDeviceInfos); }
            set { SetProperty(() => SelectedDeviceInfos, value); }
        }

        public bool IsLoadingDecoratorVisible_RemoveFile
        {
            get { return GetProperty(() => IsLoadingDecoratorVisible_RemoveFile); }
            set { SetProperty(() => IsLoadingDecoratorVisible_RemoveFile, value); }
        }

        public string RemoveFileSummaryMsg
        {
            get { return GetProperty(() => RemoveFileSummaryMsg); }
            private set { SetProperty(() => RemoveFileSummaryMsg, value); }
        }

        public string ProgressPercentageString
        {
            get { return GetProperty(() => ProgressPercentageString); }
            private set { SetProperty(() => ProgressPercentageString, value); }
        }

        #endregion Public data members

        #region Events

        /// <summary>
        /// Raised before the removal task is started; RemoveFileFinished is raised when RemoveFiles
        /// ends, whether it succeeded or threw.
        /// </summary>
        public event Action RemoveFileStarting;
        public event Action RemoveFileFinished;

        #endregion Events

        #region Initialization
        public UninstallManager(FileManagerResource fileMgrResource)
        {
            this.fileMgrResource = fileMgrResource;
            // COUNT means no format has been chosen yet. SelectAllESINoPrideTor does nothing
            // until ESI is picked.
            RemovedFileFormat = FileFormat.UNKNOWN;
            // The three managers' PropertyChanged feed FileManager_PropertyChanged, which turns
            // their progress into ProgressPercentageString.
            canEDSFileManager = fileMgrResource.CANEDSFileManager;
            eipEDSFileManager = fileMgrResource.EIPEDSFileManager;
            esiFileManager = fileMgrResource.ESIFileManager;

            canEDSFileManager.PropertyChanged += FileManager_PropertyChanged;
            eipEDSFileManager.PropertyChanged += FileManager_PropertyChanged;
            esiFileManager.PropertyChanged += FileManager_PropertyChanged;
        }

        #endregion Initialization

        #region Public Methods

        /// <summary>
        /// async void: the caller gets control back at the await and cannot observe when removal
        /// ends, other than through RemoveFileFinished. GetSelectedDevices returns null on failure,
        /// so the null-conditional count treats that like an empty selection.
        /// </summary>
        public async void RemoveSelectedFiles()
        {
            SelectedDeviceInfos = GetSelectedDevices();
            if (SelectedDeviceInfos?.Count > 0)
            {
                IsLoadingDecoratorVisible_RemoveFile = true;
                RemoveFileStarting?.Invoke();
                // RemoveFiles runs inside the started task, so its property updates and
                // RemoveFileFinished happen there, not in this method.
                await Task.Factory.StartNew(() => RemoveFiles());
            }
            else
            {
                // With nothing selected, no event is raised and the decorator stays hidden. The
                // user gets a message box, and the no-file text is appended to the current summary
                // rather than replacing it.
                string strInfo = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                string strTemp = string.Empty;
                MessageBoxService.Show(PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_NO_FILE_REMOVED"), strInfo, strTemp, MessageBoxButton.OK, ButtonType.Default);
                RemoveFileSummaryMsg += PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_NO_FILE_REMOVED") + "\n";
            }
        }

        /// <summary>
        /// Picks the manager by the first true flag in the order CANopen EDS, EIP EDS, ESI. When
        /// none is true, for example with only IsDDF set, nothing is removed and the summary
        /// becomes the empty string.
        /// </summary>
        private void RemoveFiles()
        {
            try
            {
                DoesRemoveFiles = true;
                string errorMsg = string.Empty;
                if (IsEDS_CANopen)
                {
                    RemovedFileFormat = FileFormat.EDS_CANopen;
                    // The manager reports the removed count through the out parameter and the
                    // error text, which becomes the summary below. The tree is then rebuilt from
                    // the index file, so the view shows only what is left.
                    canEDSFileManager.RemoveFiles(out canopenEDSCnt, out errorMsg);
                    canEDSFileManager.GetCategoryListFromIndexFile();
                    DeviceCategoryList = canEDSFileManager.CategoryListFromIndexFile;
                    DeviceFileReader.ReloadCANopenEdist();
                }
                else if (IsEDS_EIP)
                {
                    RemovedFileFormat = FileFormat.EDS_EIP;
                    eipEDSFileManager.RemoveFiles(out eipEDSCnt, out errorMsg);
                    eipEDSFileManager.GetCategoryListFromIndexFile();
                    DeviceCategoryList = eipEDSFileManager.CategoryListFromIndexFile;
                    DeviceFileReader.ReloadEIPEdsit();
                }
                else if (IsESI)
                {
                    RemovedFileFormat = FileFormat.ESI;
                    esiFileManager.RemoveFiles(out esiCnt, out errorMsg);
                    esiFileManager.GetCategoryListFromIndexFile();
                    DeviceCategoryList = esiFileManager.CategoryListFromIndexFile;
                }

                // Replaces, not appends to, any earlier summary.
                RemoveFileSummaryMsg = errorMsg;
                IsLoadingDecoratorVisible_RemoveFile = false;
                RemoveFileFinished?.Invoke();
            }
            catch (Exception)
            {
                IsLoadingDecoratorVisible_RemoveFile = false;
                RemoveFileFinished?.Invoke();
            }
        }

        /// <summary>
        /// Rebuilds the summary from the stored counts using the current language. Example:
        /// canopenEDSCnt 3 and the rest 0 gives a newline, the success text, " 3 ", then the
        /// CANopen EDS text. With all counts zero or below, only the no-file text appears. Each
        /// positive count adds its own line.
        /// </summary>
        public void ChangeLanguageRemoveResultMsg()
        {
            RemoveFileSummaryMsg = string.Empty;
            if (ddfCnt <= 0 && canopenEDSCnt <= 0 && eipEDSCnt <= 0 && esiCnt <= 0)
            {
                RemoveFileSummaryMsg += "\n" + PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_NO_FILE_REMOVED") + "\n";
            }
            if (ddfCnt > 0)
            {
                RemoveFileSummaryMsg += "\n" + PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_UNINSTALL_SUCCESS") + " " + ddfCnt.ToString() + " " + PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_DDF");
            }
            if (canopenEDSCnt > 0)
            {
                RemoveFileSummaryMsg += "\n" + PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_UNINSTALL_SUCCESS") + " " + canopenEDSCnt.ToString() + " " + PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_EDS_CANOPEN");
            }
            if (eipEDSCnt > 0)
            {
                RemoveFileSummaryMsg += "\n" + PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_UNINSTALL_SUCCESS") + " " + eipEDSCnt.ToString() + " " + PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_EDS_EIP");
            }
            if (esiCnt > 0)
            {
                RemoveFileSummaryMsg += "\n" + PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_UNINSTALL_SUCCESS") + " " + esiCnt.ToString() + " " + PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_ESI");
            }
        }

        /// <summary>
        /// Walks Category, Series and Subseries. For each series it collects ticked devices from
        /// its subseries first, then from its own device list. Only IsSelected equal to true
        /// counts. The result is also stored in SelectedDeviceInfos.
        /// </summary>
        public ObservableCollection<IDeviceInfo> GetSelectedDevices()
        {
            try
            {
                ObservableCollection<IDeviceInfo> dataList = new ObservableCollection<IDeviceInfo>();
                // A null DeviceCategoryList makes this foreach throw, so the method then returns
                // null instead of an empty collection.
                foreach (Category model in DeviceCategoryList)
                {
                    if (model.SeriesList?.Count > 0)
                    {
                        foreach (Series ser in model.SeriesList)
                        {
                            if (ser.SubseriesList?.Count() > 0)
                            {
                                foreach (Subseries sub in ser.SubseriesList)
                                {
                                    if (sub.DeviceList?.Count > 0)
                                    {
                                        foreach (IDeviceInfo device in sub.DeviceList)
                                        {
                                            if (device.IsSelected == true)
                                            {
                                                dataList.Add(device);
                                            }
                                        }
                                    }
                                }
                            }
                            if (ser.DeviceList?.Count > 0)
                            {
                                foreach (IDeviceInfo device in ser.DeviceList)
                                {
                                    if (device.IsSelected == true)
                                    {
                                        dataList.Add(device);
                                    }
                                }
                            }
                        }
                    }
                }

                SelectedDeviceInfos = dataList;
                return dataList;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Inside every category with two or more series, it clears the tick on the first series,
        /// its subseries and their devices, then ticks all later series the same way. Example:
        /// three series leave index 0 cleared and indexes 1 and 2 selected. Categories with a
        /// single series are left as they are.
        /// </summary>
        public void SelectAllESINoPrideTor()
        {
            // Without this format check the method does nothing, whatever format the tree shows.
            if (RemovedFileFormat == FileFormat.ESI)
            {
                if (DeviceCategoryList?.Count > 0)
                {
                    foreach (Category cate in DeviceCategoryList)
                    {
                        if (cate.SeriesList?.Count > 1) // First series holds the vendor's own devices - kept
                        {
                            cate.SeriesList[0].IsSelected = false;
                            cate.SeriesList[0].SubseriesList?.ForEach(x => x.IsSelected = false);
                            // A null subseries list is treated as empty, so the loop does not
                            // throw.
                            foreach (Subseries sub in cate.SeriesList[0].SubseriesList ?? Enumerable.Empty<Subseries>())
                            {
                                sub?.DeviceList?.ForEach(x => x.IsSelected = false);
                            }

                            for (int i = 1; i < cate.SeriesList.Count; i++)
                            {
                                cate.SeriesList[i].IsSelected = true;
                                cate.SeriesList[i].SubseriesList?.ForEach(x => x.IsSelected = true);
                                foreach (Subseries sub in cate.SeriesList[i].SubseriesList ?? Enumerable.Empty<Subseries>())
                                {
                                    sub?.DeviceList?.ForEach(x => x.IsSelected = true);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only swaps in the list the chosen manager already holds. Unlike RemoveFiles, it does not
        /// call GetCategoryListFromIndexFile first. When no matching flag is true, the list, format
        /// and HasVersionInfo stay as they were.
        /// </summary>
        public void SetRemoveFileFormat()
        {
            UnregistryFileEvent(DeviceCategoryList);
            if (IsEDS_CANopen)
            {
                HasVersionInfo = false;
                RemovedFileFormat = FileFormat.EDS_CANopen;
                DeviceCategoryList = canEDSFileManager.CategoryListFromIndexFile;
            }
            else if (IsEDS_EIP)
            {
                HasVersionInfo = true;
                RemovedFileFormat = FileFormat.EDS_EIP;
                DeviceCategoryList = eipEDSFileManager.CategoryListFromIndexFile;
            }
            else if (IsESI)
            {
                HasVersionInfo = true;
                RemovedFileFormat = FileFormat.ESI;
                DeviceCategoryList = esiFileManager.CategoryListFromIndexFile;
            }
            RegistryFileEvent(DeviceCategoryList);
        }

        private void RegistryFileEvent(ObservableCollection<Category> deviceCategoryList)
        {
            if (deviceCategoryList?.Count > 0)
            {
                foreach (Category model in deviceCategoryList)
                {
                    if (model.SeriesList?.Count > 0)
                    {
                        foreach (Series ser in model.SeriesList)
                        {
                            if (ser.SubseriesList?.Count() > 0)
                            {
                                foreach (Subseries sub in ser.SubseriesList)
                                {
                                    if (sub.DeviceList?.Count > 0)
                                    {
                                        foreach (IDeviceInfo device in sub.DeviceList)
                                        {
                                        }
                                    }
                                }
                            }
                            if (ser.DeviceList?.Count > 0)
                            {
                                foreach (IDeviceInfo device in ser.DeviceList)
                                {
                                    if (device.IsSelected == true)
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void UnregistryFileEvent(ObservableCollection<Category> deviceCategoryList)
        {
            if (deviceCategoryList?.Count > 0)
            {
                foreach (Category model in deviceCategoryList)
                {
                    if (model.SeriesList?.Count > 0)
                    {
                        foreach (Series ser in model.SeriesList)
                        {
                            if (ser.SubseriesList?.Count() > 0)
                            {
                                foreach (Subseries sub in ser.SubseriesList)
                                {
                                    if (sub.DeviceList?.Count > 0)
                                    {
                                        foreach (IDeviceInfo device in sub.DeviceList)
                                        {
                                        }
                                    }
                                }
                            }
                            if (ser.DeviceList?.Count > 0)
                            {
                                foreach (IDeviceInfo device in ser.DeviceList)
                                {
                                    if (device.IsSelected == true)
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Answers whether any device in the current tree is ticked, stopping at the first hit. It
        /// returns false for a null or empty tree and on any exception.
        /// </summary>
        public bool HasSelectedDevices()
        {
            bool isSelected = false;
            try
            {
                if (DeviceCategoryList?.Count > 0)
                {
                    foreach (Category model in DeviceCategoryList)
                    {
                        if (model.SeriesList?.Count > 0)
                        {
                            foreach (Series ser in model.SeriesList)
                            {
                                if (ser.SubseriesList?.Count() > 0)
                                {
                                    foreach (Subseries sub in ser.SubseriesList)
                                    {
                                        // The !isSelected guard keeps a later subseries with no
                                        // selection from overwriting a hit already found.
                                        if (sub.DeviceList?.Count > 0 && !isSelected)
                                        {
                                            isSelected = sub.DeviceList.Any(x => x.IsSelected == true);
                                            if (isSelected) { break; } // Finding only the first device was selected to shutdown Loop
                                        }
                                    }
                                }
                                if (ser.DeviceList?.Count > 0 && !isSelected)
                                {
                                    isSelected = ser.DeviceList.Any(x => x.IsSelected == true);
                                }
                                // Each of these breaks leaves one loop level, so a hit stops the
                                // series loop and then the category loop.
                                if (isSelected) { break; }
                            }
                        }
                        if (isSelected) { break; }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return isSelected;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Senders that are not an IFileManager are ignored. Of the properties, only
        /// ProgressPercentage changes anything here. An unlisted manager type still updates
        /// progress, with an empty format prefix.
        /// </summary>
        private void FileManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IFileManager fileManager = sender as IFileManager;
            if (fileManager == null)
                return;

            string formatString = string.Empty;
            if (fileManager is CANEDSFileManager)
                formatString = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_EDS_CANOPEN");
            else if (fileManager is EIPEDSFileManager)
                formatString = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_EDS_EIP");
            else if (fileManager is ESIFileManager)
                formatString = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_ESI");

            if (e.PropertyName == "ProgressPercentage")
            {
                // Example: a CANopen EDS manager at 45 gives the CANopen EDS text followed by
                // "(45%)". At exactly 100 that text is replaced with the loading text.
                ProgressPercentageString = formatString + "(" + fileManager.ProgressPercentage.ToString() + "%)";
                if (fileManager.ProgressPercentage == 100)
                {
                    ProgressPercentageString = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Loading");
                }
            }
        }

        /// <summary>
        /// Resets only the summary and progress text to null; counts, flags and the tree are kept.
        /// </summary>
        public void ClearAndReload()
        {
            RemoveFileSummaryMsg = null;
            ProgressPercentageString = null;
        }

        #region IDisposable

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Unsubscribing matters because the shared managers would otherwise keep
                // referencing this instance through their event and keep calling
                // FileManager_PropertyChanged.
                if (canEDSFileManager != null)
                {
                    canEDSFileManager.PropertyChanged -= FileManager_PropertyChanged;
                    canEDSFileManager = null;
                }
                if (eipEDSFileManager != null)
                {
                    eipEDSFileManager.PropertyChanged -= FileManager_PropertyChanged;
                    eipEDSFileManager = null;
                }
                if (esiFileManager != null)
                {
                    esiFileManager.PropertyChanged -= FileManager_PropertyChanged;
                    esiFileManager = null;
                }

                // Dropping all listeners of both events means none is called after disposal.
                RemoveFileStarting = null;
                RemoveFileFinished = null;

                if (DeviceCategoryList != null)
                {
                    DeviceCategoryList = null;
                }
                if (SelectedDeviceInfos != null)
                {
                    // The collection is emptied before the reference is dropped, so anything else
                    // holding the same collection sees it empty.
                    SelectedDeviceInfos?.Clear();
                    SelectedDeviceInfos = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable

        #endregion Private Methods
    }
}
