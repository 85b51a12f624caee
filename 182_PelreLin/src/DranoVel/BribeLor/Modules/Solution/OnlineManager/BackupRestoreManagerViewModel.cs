/*
 * Builds a two-level tree of items for parameter backup and restore: one root named after the
 * project file, with a child for each project device that allows backup and restore and is
 * offline. The user picks a backup folder and a restore file. Those paths are copied into the
 * checked devices' ParameterBackupRestore objects, and the upload or download then runs on a
 * background thread. Each node's status is sent back to the UI dispatcher, and LoadStateEvent
 * marks the start and end of the run. Changes to any device, or to the device list, rebuild the
 * whole tree. Dispose removes every handler that the tree subscribed.
 */
using PelreLin.DranoVel.BribeLor.Modules.Shell.ViewModels;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.BackupRestore;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using PelreLin.DranoVel.Vfd.Device;
using Application = System.Windows.Application;
using Directory = System.IO.Directory;
using File = PelreLin.DranoVel.IO.File;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution.OnlineManager
{
    /// <summary>
    /// The view model owns the item tree and the subscriptions made for it: PropertyChanged on
    /// every item, DataChanged on every child's device, and DeviceManager.DevicesChanged. Dispose,
    /// or a rebuild, must remove these before items are dropped.
    /// </summary>
    public class BackupRestoreManagerViewModel : DeviceDocumentPanel, ILoadStateInfo, IDisposable
    {
        #region Constructors
        public BackupRestoreManagerViewModel(ShellViewModel shellViewModel, IDevice device)
        {
            if (device != null)
            {
                // Device is assigned only for a non-null argument; a null argument leaves the base
                // class value untouched.
                Device = device;
            }
            this.shellViewModel = shellViewModel;
            // The tree is built before the handler is attached on the line below, so building it
            // here cannot set off a rebuild. The backup folder is also created before BackupPath
            // and RestorePath get their defaults.
            InitialBackupRestoreDevicesList(shellViewModel.ProjectDevices.ToList());
            InitialBackupRestorePath();
            DeviceManager.DevicesChanged += DeviceManager_DevicesChanged;
        }
        #endregion

        #region Variables
        /// <summary>
        /// Prefixes every message written by WriteErrorLogMessage from this class.
        /// </summary>
        public const string ERROR_TITLE_NAME = "BackupRestoreManagerViewModel";
        /// <summary>
        /// Used as the name of the folder created under the project directory, which becomes the
        /// default backup and restore location.
        /// </summary>
        public const string FUNCTION_NODE_NAME = "ParameterBackupRestore";
        /// <summary>
        /// Set at construction because InitialBackupRestoreDevicesList does nothing but log when
        /// this field is null.
        /// </summary>
        private ObservableCollection<BackupRestoreItem> backupRestoreItemsList = new ObservableCollection<BackupRestoreItem>();
        private ICommand backupPathCommand;
        private ICommand restorePathCommand;
        private ICommand setDeviceBackupPathCommand;
        private ICommand setDeviceRestorePathCommand;
        private ICommand backupCommand;
        private ICommand restoreCommand;
        private ShellViewModel shellViewModel;
        private bool disposedValue;
        #endregion

        #region Events
        /// <summary>
        /// BOP Canceled Event
        /// </summary>        
        public event EventHandler Canceled;

        /// <summary>
        /// LoadState Event
        /// </summary>        
        public event EventHandler<LoadStateEventArgs> LoadStateEvent;
        #endregion

        #region Properties
        /// <summary>
        /// Specify the device backup item list for screen.
        /// </summary>
        public ObservableCollection<BackupRestoreItem> BackupRestoreItemsList
        {
            get { return backupRestoreItemsList; }
            // The setter raises no change notification, so UpdateBackupRestoreItemList raises it
            // after replacing the collection.
            set
            {
                backupRestoreItemsList = value;
            }
        }

        /// <summary>
        /// Holds a folder. It starts as the project's ParameterBackupRestore folder and reaches
        /// devices only through SetDeviceBackupPath.
        /// </summary>
        public string BackupPath
        {
            get { return GetProperty(() => BackupPath); }
            set { SetProperty(() => BackupPath, value); }
        }

        /// <summary>
        /// Starts as the backup folder with a trailing backslash and becomes a full .par file path
        /// after OnRestorePathCommand. ExecuteRestore checks that this file exists on each device
        /// before downloading.
        /// </summary>
        public string RestorePath
        {
            get { return GetProperty(() => RestorePath); }
            set { SetProperty(() => RestorePath, value); }
        }

        public bool IsDownloadBackupParameterFunction
        {
            get { return GetProperty(() => IsDownloadBackupParameterFunction); }
            set { SetProperty(() => IsDownloadBackupParameterFunction, value); }
        }

        /// <summary>
        /// Acts as the can-execute condition for both SetDevice*PathCommand commands. It is
        /// recomputed whenever an item's IsSelected changes.
        /// </summary>
        public bool IsBackupRestoreItemSelected
        {
            get { return GetProperty(() => IsBackupRestoreItemSelected); }
            set { SetProperty(() => IsBackupRestoreItemSelected, value); }
        }
        #endregion

        #region Commands
        public ICommand BackupPathCommand
        {
            get
            {
                // Each command is created on first access and cached, so bindings share one
                // instance.
                return backupPathCommand ?? (backupPathCommand = DelegateCommandFactory.Create(OnBackupPathCommand, true));
            }
        }
        public ICommand RestorePathCommand
        {
            get
            {
                return restorePathCommand ?? (restorePathCommand = DelegateCommandFactory.Create(OnRestorePathCommand, true));
            }
        }
        public ICommand SetDeviceBackupPathCommand
        {
            get
            {
                // The command can run only while CanSetBackupRestorePath returns true, which means
                // some item is selected.
                return setDeviceBackupPathCommand ?? (setDeviceBackupPathCommand = DelegateCommandFactory.Create(OnSetDeviceBackupPathCommand, CanSetBackupRestorePath));
            }
        }
        public ICommand SetDeviceRestorePathCommand
        {
            get
            {
                return setDeviceRestorePathCommand ?? (setDeviceRestorePathCommand = DelegateCommandFactory.Create(OnSetDeviceRestorePathCommand, CanSetBackupRestorePath));
            }
        }
        public ICommand BackupCommand
        {
            get
            {
                // Created without a can-execute predicate. Nodes that are not selected are skipped
                // inside ExecuteBackup instead.
                return backupCommand ?? (backupCommand = DelegateCommandFactory.Create(OnBackupCommand));
            }
        }
        public ICommand RestoreCommand
        {
            get
            {
                return restoreCommand ?? (restoreCommand = DelegateCommandFactory.Create(OnRestoreCommand));
            }
        }
        #endregion

        #region Method
        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes a second Dispose call, from code or the finalizer, do nothing.
            if (!disposedValue)
            {
                // 關閉資源
                Canceled = null;
                // Unsubscribing comes first, so a device-list change cannot rebuild the tree while
                // it is being torn down.
                DeviceManager.DevicesChanged -= DeviceManager_DevicesChanged;
                // The items are unhooked and disposed through a copy of the field while it is
                // still non-null; only then are the list references cleared.
                BackupRestoreItemsListDispose(this.backupRestoreItemsList.ToList());
                backupRestoreItemsList = null;
                BackupRestoreItemsList = null;
                Device = null;
                backupPathCommand = null;
                restorePathCommand = null;
                setDeviceBackupPathCommand = null;
                setDeviceRestorePathCommand = null;
                shellViewModel = null;
                BackupPath = null;
                RestorePath = null;

                disposedValue = true;
            }
        }

        ~BackupRestoreManagerViewModel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Every item is unhooked, and DataChanged is removed for items that have a Device. An item
        /// with children is recursed into rather than disposed, and a leaf item is disposed after
        /// its handlers are removed.
        /// </summary>
        private void BackupRestoreItemsListDispose(List<BackupRestoreItem> backupRestoreItemsList)
        {
            foreach (BackupRestoreItem item in backupRestoreItemsList)
            {
                if (item != null)
                {
                    if (item.Device != null)
                    {
                        // The root item has no Device, so only its PropertyChanged handler is
                        // removed.
                        item.Device.DataChanged -= Device_DataChanged;
                    }
                    item.PropertyChanged -= BackupRestoreItem_PropertyChanged;
                    if (item.ChildItems != null && item.ChildItems.Count > 0)
                    {
                        // Example: for root → [A, B], the root is unhooked but not disposed, while
                        // A and B are unhooked, have DataChanged removed from their devices, and
                        // are disposed.
                        BackupRestoreItemsListDispose(item.ChildItems);
                    }
                    else
                    {
                        item.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Clears the list and adds exactly one root. Eligible devices become the root's children,
        /// with ParentNode pointing back to it. Any exception is logged, and the list is left as
        /// far as it got.
        /// </summary>
        private void InitialBackupRestoreDevicesList(IEnumerable<IDevice> deviceList)
        {
            try
            {
                if (deviceList != null && backupRestoreItemsList != null)
                {
                    backupRestoreItemsList.Clear();
                    BackupRestoreItem parentItem = new BackupRestoreItem();
                    parentItem.IsSelected = false;
                    // The root's name is the text before the first dot. For "Line1.proj" it is
                    // "Line1", and for "a.b.proj" it is "a".
                    string[] fileNameSplit = BribeLorProject.SollaNia.FileName.Split('.');
                    if (fileNameSplit != null && fileNameSplit.Count() > 0)
                    {
                        parentItem.Name = fileNameSplit[0];
                    }
                    else
                    {
                        parentItem.Name = BribeLorProject.SollaNia.Name;
                    }
                    parentItem.ResultStatus = ResultStatus.None;
                    parentItem.Description = string.Empty;
                    // The root is hooked as well, because BackupRestoreItem_PropertyChanged only
                    // scans top-level items and so reacts to the root's IsSelected.
                    parentItem.PropertyChanged += BackupRestoreItem_PropertyChanged;
                    backupRestoreItemsList.Add(parentItem);
                    // With no devices, ChildItems is not assigned here. If every device is
                    // filtered out, ChildItems is an empty list.
                    if (deviceList.Count() > 0)
                    {
                        parentItem.ChildItems = new List<BackupRestoreItem>();
                        foreach (var item in deviceList)
                        {
                            // A device that is online, or does not allow backup and restore, gets
                            // no item and no DataChanged subscription. A later rebuild can add it
                            // once it qualifies.
                            if (item.EnableBackupRestore && item.IsOnLine == false)
                            {
                                BackupRestoreItem backupRestoreItem = new BackupRestoreItem();
                                backupRestoreItem.IsSelected = false;
                                backupRestoreItem.Name = item.Name;
                                backupRestoreItem.ResultStatus = ResultStatus.None;
                                backupRestoreItem.Description = string.Empty;
                                backupRestoreItem.ParentNode = parentItem;
                                backupRestoreItem.Device = item;
                                backupRestoreItem.PropertyChanged += BackupRestoreItem_PropertyChanged;
                                parentItem.ChildItems.Add(backupRestoreItem);
                                // This subscription is paired with the removal in
                                // BackupRestoreItemsListDispose. Because every rebuild disposes
                                // and re-adds, each device keeps at most one subscription from
                                // this view model.
                                item.DataChanged += Device_DataChanged;
                            }
                        }
                    }
                }
                else
                {
                    // Reached when deviceList is null or the field is null, for example after
                    // Dispose.
                    WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceList is null");
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        private void InitialBackupRestorePath()
        {
            // The folder is <project directory>\ParameterBackupRestore, created on first use so
            // the dialogs can open inside it.
            string path = System.IO.Path.Combine(BribeLorProject.SollaNia.Directory, FUNCTION_NODE_NAME);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            BackupPath = path;
            // RestorePath gets a trailing separator so it reads as a folder when used as the file
            // dialog's InitialDirectory.
            RestorePath = path + "\\";
        }

        public bool CanSetBackupRestorePath()
        {
            return IsBackupRestoreItemSelected;
        }

        /// <summary>
        /// Changes only BackupPath. Cancelling keeps the previous value, and devices see the new
        /// folder only after SetDeviceBackupPathCommand.
        /// </summary>
        public void OnBackupPathCommand()
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            if (!string.IsNullOrEmpty(BackupPath))
            {
                dialog.SelectedPath = BackupPath;
            }
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                BackupPath = dialog.SelectedPath;
            }
        }

        public void OnRestorePathCommand()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // Limits the dialog to files ending in .par.
            string filter = string.Format("ParameterBackupRestore files|*.par");
            dialog.Filter = filter;
            if (!string.IsNullOrEmpty(RestorePath))
            {
                dialog.InitialDirectory = RestorePath;
            }
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // RestorePath now holds a full file path rather than a folder.
                // OnRestorePathCommand reuses it as InitialDirectory the next time.
                RestorePath = dialog.FileName;
            }
        }

        public void OnSetDeviceBackupPathCommand()
        {
            SetDeviceBackupPath(BackupRestoreItemsList.ToList());
        }

        /// <summary>
        /// Walks the tree depth first on the calling thread and copies BackupPath into each
        /// selected, backup-enabled VfdDevice. Every visited node has its status reset first,
        /// including the root and unselected nodes. Example: root → [A selected, B unselected]
        /// gives root None, A Success, B None.
        /// </summary>
        public void SetDeviceBackupPath(List<BackupRestoreItem> backupRestoreItemsList)
        {
            try
            {
                foreach (BackupRestoreItem currentNode in backupRestoreItemsList)
                {
                    if (currentNode != null)
                    {
                        // 初始化目前節點的資訊
                        currentNode.Description = string.Empty;
                        currentNode.ResultStatus = ResultStatus.None;
                        if (currentNode.Device != null)
                        {
                            // 節點是 EnableBackupRestore 並且有勾選
                            if (currentNode.IsSelected == true && currentNode.Device.EnableBackupRestore)
                            {
                                VfdDevice device = currentNode.Device as VfdDevice;
                                if (device != null && device.ParameterBackupRestore != null)
                                {
                                    // This only stores the path on the device; no transfer happens
                                    // until ExecuteBackup.
                                    device.ParameterBackupRestore.BackupPath = BackupPath;
                                    currentNode.ResultStatus = ResultStatus.Success;
                                }
                                else
                                {
                                    // A selected device that is not a VfdDevice, or has no
                                    // ParameterBackupRestore, is marked Failure with an empty
                                    // Description.
                                    currentNode.ResultStatus = ResultStatus.Failure;
                                }
                            }
                        }
                        // 如果目前節點有子節點，繼續對子節點做相同的處理。
                        if (currentNode.ChildItems != null && currentNode.ChildItems.Count > 0)
                        {
                            // Each recursive call has its own try block. An exception in a child
                            // list is logged there, and the parent's loop then continues with its
                            // next node.
                            SetDeviceBackupPath(currentNode.ChildItems);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        public void OnSetDeviceRestorePathCommand()
        {
            SetDeviceRestorePath(BackupRestoreItemsList.ToList());
        }

        /// <summary>
        /// Mirrors SetDeviceBackupPath, but copies RestorePath into each selected, backup-enabled
        /// VfdDevice. It uses the same status reset, the same Success and Failure rules, and the
        /// same per-level exception handling.
        /// </summary>
        public void SetDeviceRestorePath(List<BackupRestoreItem> backupRestoreItemsList)
        {
            try
            {
                foreach (BackupRestoreItem currentNode in backupRestoreItemsList)
                {
                    if (currentNode != null)
                    {
                        // 初始化目前節點的資訊
                        currentNode.Description = string.Empty;
                        currentNode.ResultStatus = ResultStatus.None;
                        if (currentNode.Device != null)
                        {
                            // 節點是 EnableBackupRestore 並且有勾選
                            if (currentNode.IsSelected == true && currentNode.Device.EnableBackupRestore)
                            {
                                VfdDevice device = currentNode.Device as VfdDevice;
                                if (device != null && device.ParameterBackupRestore != null)
                                {
                                    // Stores the file path only. ExecuteRestore later checks that
                                    // the file exists before downloading it.
                                    device.ParameterBackupRestore.RestorePath = RestorePath;
                                    currentNode.ResultStatus = ResultStatus.Success;
                                }
                                else
                                {
                                    currentNode.ResultStatus = ResultStatus.Failure;
                                }
                            }
                        }
                        // 如果目前節點有子節點，繼續對子節點做相同的處理。
                        if (currentNode.ChildItems != null && currentNode.ChildItems.Count > 0)
                        {
                            SetDeviceRestorePath(currentNode.ChildItems);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        /// <summary>
        /// LoadBegin is raised on the caller's thread before the worker starts. LoadComplete is
        /// queued to the dispatcher only after ExecuteBackup has queued every status update.
        /// BeginInvoke items of the same priority run in order, so listeners see all results before
        /// LoadComplete.
        /// </summary>
        public void OnBackupCommand()
        {
            LoadStateEvent?.Invoke(this, new LoadStateEventArgs(LoadState.LoadBegin, "BOP_Loading"));
            new Thread(() =>
            {
                ExecuteBackup(BackupRestoreItemsList.ToList());
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    LoadStateEvent?.Invoke(this, new LoadStateEventArgs(LoadState.LoadComplete, "BOP_Loading"));
                }));
            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// Runs on the worker thread. It reads item and device state directly, but every write to
        /// an item is posted to the UI dispatcher through BeginInvoke. The reset for a node is
        /// therefore queued before its result, and the result overwrites it.
        /// </summary>
        public void ExecuteBackup(List<BackupRestoreItem> backupRestoreItemsList)
        {
            try
            {
                foreach (BackupRestoreItem backupItem in backupRestoreItemsList)
                {
                    if (backupItem != null)
                    {
                        // 初始化目前節點的資訊
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            backupItem.Description = string.Empty;
                            backupItem.ResultStatus = ResultStatus.None;
                        }));
                        if (backupItem.Device != null)
                        {
                            // 節點是 EnableBackupRestore 並且有勾選
                            if (backupItem.IsSelected == true && backupItem.Device.EnableBackupRestore)
                            {
                                VfdDevice device = backupItem.Device as VfdDevice;
                                // The online state is checked again here because the tree was
                                // built earlier, and uploading from a device that is now online is
                                // refused.
                                if (device != null && device.ParameterBackupRestore != null && device.IsOnLine == false)
                                {
                                    bool isScuuessful = false;
                                    string errorMessage = string.Empty;
                                    string backupFileRevision = string.Empty;
                                    // UploadParameterBackup blocks this worker thread for the
                                    // whole transfer. Each node's success flag and message are
                                    // loop-body locals, so each queued lambda captures its own
                                    // values.
                                    isScuuessful = device.ParameterBackupRestore.UploadParameterBackup(out backupFileRevision, out errorMessage);
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        if (isScuuessful)
                                        {
                                            backupItem.ResultStatus = ResultStatus.Success;
                                        }
                                        else
                                        {
                                            backupItem.ResultStatus = ResultStatus.Failure;
                                            backupItem.Description = errorMessage;
                                        }
                                    }));
                                }
                                else
                                {
                                    // Failure with no device-level cause, such as a node that is
                                    // not a VfdDevice, leaves Description empty. Only the online
                                    // case sets a localized message.
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        backupItem.ResultStatus = ResultStatus.Failure;
                                        if(device != null && device.IsOnLine)
                                        {
                                            backupItem.Description = UIFrameworkManager.LanguageManager.GetString("CMS_DEVICE_ONLINE_INFO");
                                        }
                                    }));
                                }
                            }
                        }
                        // 如果目前節點有子節點，繼續對子節點做相同的處理。
                        if (backupItem.ChildItems != null && backupItem.ChildItems.Count > 0)
                        {
                            ExecuteBackup(backupItem.ChildItems);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        /// <summary>
        /// Same threading as OnBackupCommand: LoadBegin now, ExecuteRestore on a background thread,
        /// and LoadComplete queued behind the last status update.
        /// </summary>
        public void OnRestoreCommand()
        {
            LoadStateEvent?.Invoke(this, new LoadStateEventArgs(LoadState.LoadBegin, "BOP_Loading"));
            new Thread(() =>
            {
                ExecuteRestore(BackupRestoreItemsList.ToList());
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    LoadStateEvent?.Invoke(this, new LoadStateEventArgs(LoadState.LoadComplete, "BOP_Loading"));
                }));
            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// Follows ExecuteBackup step for step but calls DownloadParameterBackup. It adds the
        /// condition that the file at the device's RestorePath exists, and status writes again go
        /// through the dispatcher.
        /// </summary>
        public void ExecuteRestore(List<BackupRestoreItem> backupRestoreItemsList)
        {
            try
            {
                foreach (BackupRestoreItem backupItem in backupRestoreItemsList)
                {
                    if (backupItem != null)
                    {
                        // 初始化目前節點的資訊
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            backupItem.Description = string.Empty;
                            backupItem.ResultStatus = ResultStatus.None;
                        }));
                        if (backupItem.Device != null)
                        {
                            // 節點是 EnableBackupRestore 並且有勾選
                            if (backupItem.IsSelected == true && backupItem.Device.EnableBackupRestore)
                            {
                                VfdDevice device = backupItem.Device as VfdDevice;
                                // The file check uses the path stored on the device by
                                // SetDeviceRestorePath, not the view model's current RestorePath.
                                if (device != null && device.ParameterBackupRestore != null && device.IsOnLine == false && 
                                    File.IsExist_File(device.ParameterBackupRestore.RestorePath))
                                {
                                    bool isScuuessful = false;
                                    string errorMessage = string.Empty;
                                    string backupFileRevision = string.Empty;
                                    isScuuessful = device.ParameterBackupRestore.DownloadParameterBackup(out backupFileRevision, out errorMessage);
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        if (isScuuessful)
                                        {
                                            backupItem.ResultStatus = ResultStatus.Success;
                                        }
                                        else
                                        {
                                            backupItem.ResultStatus = ResultStatus.Failure;
                                            backupItem.Description = errorMessage;
                                        }
                                    }));
                                }
                                else
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        backupItem.ResultStatus = ResultStatus.Failure;
                                        if (device != null && device.IsOnLine)
                                        {
                                            backupItem.Description = UIFrameworkManager.LanguageManager.GetString("CMS_DEVICE_ONLINE_INFO");
                                        }
                                        // Both checks can apply, and the file check runs last.
                                        // Example: an online device with a missing file ends up
                                        // showing the file error text, not the online message.
                                        if (device != null && device.ParameterBackupRestore != null && !File.IsExist_File(device.ParameterBackupRestore.RestorePath))
                                        {
                                            backupItem.Description = UIFrameworkManager.LanguageManager.GetString("BOP_File") + " " +
                                                                        UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                                        }
                                    }));
                                }
                            }
                        }
                        // 如果目前節點有子節點，繼續對子節點做相同的處理。
                        if (backupItem.ChildItems != null && backupItem.ChildItems.Count > 0)
                        {
                            ExecuteRestore(backupItem.ChildItems);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        /// <summary>
        /// Discards the whole tree and rebuilds it. Selections and statuses are lost, and the new
        /// items start unselected.
        /// </summary>
        private void UpdateBackupRestoreItemList()
        {
            try
            {
                if (BackupRestoreItemsList != null)
                {
                    // The old items must be unhooked first. Otherwise their devices would keep
                    // calling Device_DataChanged and add a second subscription on every rebuild.
                    BackupRestoreItemsListDispose(BackupRestoreItemsList.ToList());
                }
                BackupRestoreItemsList = null;
                // A fresh collection is required before the rebuild, because
                // InitialBackupRestoreDevicesList does nothing when the field is null.
                BackupRestoreItemsList = new ObservableCollection<BackupRestoreItem>();
                List<IDevice> list = new List<IDevice>();
                // Rebuilds read every device from DeviceManager by index, whereas the constructor
                // uses shellViewModel.ProjectDevices.
                for (int i = 0; i < DeviceManager.GetDeviceCount(); i++)
                {
                    list.Add(DeviceManager.GetDevice(i));
                }
                InitialBackupRestoreDevicesList(list);
                // Raised explicitly because the BackupRestoreItemsList setter does not notify
                // bindings of the new collection.
                RaisePropertyChanged(() => BackupRestoreItemsList);
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        private void RaiseCanceled()
        {
            // The handler is copied to a local, so an unsubscribe on another thread between the
            // check and the call cannot cause a null invocation.
            var handler = Canceled;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        #endregion

        #region EventHandler
        /// <summary>
        /// Any data change from a subscribed device with a non-empty name rebuilds the full tree,
        /// not just that device's node.
        /// </summary>
        private void Device_DataChanged(IDevice Device, DeviceEventArgs args)
        {
            if (Device != null && !string.IsNullOrEmpty(Device.Name))
            {
                UpdateBackupRestoreItemList();
            }
        }

        private void DeviceManager_DevicesChanged(object sender, EventArgs e)
        {
            UpdateBackupRestoreItemList();
        }

        /// <summary>
        /// Only top-level items are scanned. In the tree built here that is just the root, so the
        /// flag follows the root's IsSelected. Example: for [unselected, selected] the flag goes
        /// false and then true, and the loop breaks.
        /// </summary>
        private void BackupRestoreItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                // 因為IsSelected有改變，所以要確認目前頁面的設備是否有被勾選
                if (e != null && e.PropertyName == "IsSelected")
                {
                    if (BackupRestoreItemsList != null)
                    {
                        foreach (BackupRestoreItem item in BackupRestoreItemsList)
                        {
                            if (item != null)
                            {
                                if (item.IsSelected != false)
                                {
                                    IsBackupRestoreItemSelected = true;
                                    break;
                                }
                            }
                            // Runs once for every item that is not selected, so the flag stays
                            // false only when no top-level item is selected.
                            IsBackupRestoreItemSelected = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        public void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug, string ownTitle = "", string otherMessage = "", Exception ex = null)
        {
            // Frame 1 is the method that called WriteErrorLogMessage, so the log names the method
            // that failed rather than this helper.
            MethodBase methodBase = new StackTrace().GetFrame(1).GetMethod();
            // ownTitle is joined directly to the type name with no separator. A failure in
            // InitialBackupRestoreDevicesList logs
            // "BackupRestoreManagerViewModelBackupRestoreManagerViewModel/InitialBackupRestoreDevicesList
            // deviceList is null".
            string message = ownTitle + methodBase.ReflectedType.Name + "/" + methodBase.Name + " " + otherMessage;
            if (ex != null)
            {
                // With an exception, LogService.Error also receives it. In both branches, nothing
                // is logged unless needWriteToLogFile is true.
                if (needWriteToLogFile)
                {
                    LogService.Error(message, ex);
                }
            }
            else
            {
                if (needWriteToLogFile)
                {
                    LogService.Error(message);
                }
            }
        }
        #endregion
    }
}
