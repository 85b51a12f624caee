/*
 * Runs a dialog that transfers project data between the application and a set of devices, in one
 * direction fixed at construction. The dialog hosts either a download or an upload child view, and
 * that child's view model lists one item per device. Start, cancel and tree-change requests are
 * routed to that child. Starting launches one background thread per eligible device, which resets
 * the device's item tree behind a loading indicator and then tells the device to begin. The child
 * calls back CheckIsSelectedItemStatus as progress changes, and once every eligible device is
 * finished it clears IsUpDownloading. WPF then re-queries CanStartTransferExecute, which sees that
 * falling edge, pauses, and for uploads restores network topology connections before the start
 * button becomes enabled again.
 */
using PelreLin.DranoVel.DranoVel.Common.Modules.Enum;
using PelreLin.DIAStudio.DIAStudio.Common.Modules.EventArgs;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Network.Configuration;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Threading;
using IProject = PelreLin.DranoVel.Project.IProject;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    /// <summary>
    /// The view model for Upload Download Manager control.
    /// </summary>
    public class UploadDownloadManagerViewModel : UIViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Backing field for <see cref="StartTransferCommand"/>.
        /// </summary>
        private ICommand startTransferCommand;

        /// <summary>
        /// Backing field for <see cref="CancelCommand"/>.
        /// </summary>
        private ICommand cancelCommand;

        /// <summary>
        /// Backing field for the count of how many devices have done download.
        /// </summary>
        private int doneDeviceCount;

        /// <summary>
        /// Backing field for the flag of having activated Download.
        /// </summary>
        private bool isActivatedUpDownload;

        /// <summary>
        /// Backing field for the <see cref="NetworkTreeNodeManager"/> used after firmware upload.
        /// </summary>
        private NetworkTreeNodeManager currentNetworkTreeNodeManager;

        #endregion Private Fields

        #region Public Events

        /// <summary>
        /// The event raised when this view model requests canceling the transfer.
        /// </summary>
        public event EventHandler Canceled;

        #endregion Public Events

        #region Public Properties

        /// <summary>
        /// Gets or sets the error list manager.
        /// </summary>
        /// <value>
        /// The error list manager.
        /// </value>
        public IErrorListManager ErrorListManager { get; set; }

        #endregion Public Properties

        #region Private Properties

        /// <summary>
        /// Gets or sets upload or download.
        /// </summary>
        /// <value>
        /// Upload or download.
        /// </value>
        private OnlineMode CurrOnlineMode { get; set; }

        /// <summary>
        /// Gets or sets all selected device.
        /// </summary>
        /// <value>
        /// All selected device.
        /// </value>
        private IDevice SelectedDevices { get; set; }

        /// <summary>
        /// Gets or sets the device list.
        /// </summary>
        /// <value>
        /// The device list.
        /// </value>
        private IEnumerable<IDevice> DeviceList { get; set; }

        /// <summary>
        /// Gets or sets the current device.
        /// </summary>
        /// <value>
        /// The current device.
        /// </value>
        private IDevice CurrentDevice { get; set; }

        /// <summary>
        /// Gets or sets the device communication.
        /// </summary>
        /// <value>
        /// The device communication.
        /// </value>
        private IDeviceCommunication DeviceCommunication { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="NetworkTreeNodeManager"/> used after firmware upload.
        /// </summary>
        private NetworkTreeNodeManager NetworkTreeNodeManager { get; set; }

        #endregion Private Properties

        #region Workspace

        /// <summary>
        /// UploadManagerView.
        /// </summary>
        UploadManagerView uploadManagerView = new UploadManagerView();

        /// <summary>
        /// DownloadManagerView.
        /// </summary>
        DownloadManagerView downloadManagerView = new DownloadManagerView();

        /// <summary>
        /// Gets or sets the ContentView.
        /// </summary>
        /// <value>
        /// The ContentView.
        /// </value>
        public object ContentView
        {
            // Set only in the constructor, to either the download view or the upload view, so the
            // dialog shows just the child that matches the mode.
            get { return GetProperty(() => ContentView); }
            set { SetProperty(() => ContentView, value); }
        }

        /// <summary>
        /// Check if SetControllerStatusRunToStopIsChecked.
        /// </summary>
        /// <value> True if SetControllerStatusRunToStopIsChecked. </value>
        public bool SetControllerStatusRunToStopIsChecked
        {
            // Starts checked. Each download worker thread copies this value onto its item just
            // before the device starts, so changing it after that point does not affect a transfer
            // already under way.
            get { return GetProperty(() => SetControllerStatusRunToStopIsChecked); }
            set { SetProperty(() => SetControllerStatusRunToStopIsChecked, value); }
        }

        /// <summary>
        /// Check if LabelDifferentStillExecuteIsChecked.
        /// </summary>
        /// <value> True if LabelDifferentStillExecuteIsChecked. </value>
        public bool LabelDifferentStillExecuteIsChecked
        {
            // Starts checked and is copied onto each download item in the same way as the option
            // above, at the same moment.
            get { return GetProperty(() => LabelDifferentStillExecuteIsChecked); }
            set { SetProperty(() => LabelDifferentStillExecuteIsChecked, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating UploadDownload flag is on or off.
        /// </summary>
        public bool IsUpDownloading
        {
            get
            {
                // Set to true by OnStartTransfer and back to false only by
                // CheckIsSelectedItemStatus once all eligible devices are done.
                // CanStartTransferExecute watches this value change to run its end-of-transfer
                // steps.
                return GetProperty(() => IsUpDownloading);
            }
            set
            {
                SetProperty(() => IsUpDownloading, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating send status changing command wrong or correct.
        /// </summary>
        public bool IsWrongStatus
        {
            get
            {
                // Set to true through IsControllerStatusRun, the callback given to the download
                // child, and cleared at each start. In download mode it enables the start button
                // even while IsUpDownloading is still true.
                return GetProperty(() => IsWrongStatus);
            }
            set
            {
                SetProperty(() => IsWrongStatus, value);
            }
        }

        /// <summary>
        /// Gets a value indicating Visible or Collapsed.
        /// </summary>
        public Visibility Visibility
        {
            get
            {
                // Depends only on CurrOnlineMode, which is assigned only in the constructor. This
                // makes the value fixed for the life of the view model: Visible for download and
                // Collapsed for upload.
                if (CurrOnlineMode == OnlineMode.Download)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating Click button is enable or not.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                // The command's result does not set this directly. It is recomputed as a side
                // effect each time CanStartTransferExecute runs.
                return GetProperty(() => IsEnabled);
            }
            set
            {
                SetProperty(() => IsEnabled, value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UploadDownloadManagerViewModel" /> class.
        /// </summary>
        public UploadDownloadManagerViewModel(OnlineMode currOnlineMode, IEnumerable<IDevice> deviceList, IProject project, IDevice selectedDevices, NetworkTreeNodeManager networkTreeNodeManager = null)
        {
            this.ErrorListManager = UIFrameworkManager.ErrorListManager;
            this.SetControllerStatusRunToStopIsChecked = true;
            this.LabelDifferentStillExecuteIsChecked = true;

            //Set Upload or Download.
            this.CurrOnlineMode = currOnlineMode;

            //Set DeviceList.
            this.DeviceList = deviceList;

            // Optional and null by default. In upload mode it is captured when a transfer begins
            // and used afterwards to recover topology connections. If it is null, that recovery
            // step is skipped.
            this.NetworkTreeNodeManager = networkTreeNodeManager;

            // Only the view that matches the mode gets a DataContext; the other view keeps none.
            // Every later method casts the DataContext of the view picked by the same
            // CurrOnlineMode switch. For any other mode value, ContentView stays null and neither
            // child exists.
            switch (this.CurrOnlineMode)
            {
                case OnlineMode.Download:
                    this.ContentView = this.downloadManagerView;
                    // The download child receives two callbacks: CheckIsSelectedItemStatus to
                    // report progress, and IsControllerStatusRun to report a controller-status
                    // problem. The upload child below gets the project and only the progress
                    // callback.
                    this.downloadManagerView.DataContext = new DownloadManagerViewModel(this.DeviceList, selectedDevices, this.CheckIsSelectedItemStatus, this.IsControllerStatusRun);
                    break;

                case OnlineMode.Upload:
                    this.ContentView = this.uploadManagerView;
                    this.uploadManagerView.DataContext = new UploadManagerViewModel(this.DeviceList, project, selectedDevices, this.CheckIsSelectedItemStatus);
                    break;
            }
        }

        #endregion Workspace

        #region UI Binding Commands

        /// <summary>
        /// Gets the command to start upload or download.
        /// </summary>
        /// <value>
        /// The start transfer command.
        /// </value>
        public ICommand StartTransferCommand
        {
            get
            {
                // Created on first access. Its CanExecute is CanStartTransferExecute, which WPF
                // re-evaluates on each requery, for example after
                // CommandManager.InvalidateRequerySuggested. Because that predicate logs, waits,
                // recovers topology and sets IsEnabled, each requery can trigger those effects.
                return this.startTransferCommand ?? (this.startTransferCommand = DelegateCommandFactory.Create(this.OnStartTransfer, this.CanStartTransferExecute));
            }
        }

        /// <summary>
        /// Gets the command to cancel upload or download.
        /// </summary>
        /// <value>
        /// The cancel command.
        /// </value>
        public ICommand CancelCommand
        {
            get
            {
                // Always executable. It only raises Canceled; stopping the devices is left to
                // OnWindowCancel.
                return this.cancelCommand ?? (this.cancelCommand = DelegateCommandFactory.Create(this.OnCancel, true));
            }
        }

        /// <summary>
        /// Requests to stop the transfer of all selected devices.
        /// </summary>
        public void OnWindowCancel()
        {
            // Sends a stop to every selected device item, whether or not it was started, because
            // neither CheckStatus nor IsEnabled is checked here. This relies on each selected
            // item's Name matching a device in DeviceList, since the FirstOrDefault result is used
            // without a null check.
            switch (this.CurrOnlineMode)
            {
                case OnlineMode.Upload:
                    foreach (var uploadItem in (uploadManagerView.DataContext as UploadManagerViewModel).UploadItems)
                    {
                        // A null IsSelected is the partially checked tri-state and counts as
                        // selected here, as it does everywhere else in this class.
                        if (uploadItem.IsSelected == true || uploadItem.IsSelected == null)
                        {
                            DeviceList.FirstOrDefault(findDevice => findDevice.Name.Equals(uploadItem.Name)).StopUploadFromDevice();
                        }
                    }

                    break;

                case OnlineMode.Download:
                    foreach (var downloadItem in (downloadManagerView.DataContext as DownloadManagerViewModel).DownloadItems)
                    {
                        if (downloadItem.IsSelected == true || downloadItem.IsSelected == null)
                        {
                            DeviceList.FirstOrDefault(findDevice => findDevice.Name.Equals(downloadItem.Name)).StopDownloadToDevice();
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Releases while sub-item of TreeView change.
        /// </summary>
        /// <param name="sender">
        /// Passed as first augument when event was occurred.
        /// </param>
        /// <param name="e">
        /// Passed as second augument when event was occurred.
        /// </param>
        public void ReleasePropertyChanged(object sender, EventArgs e)
        {
            // Forwards the tree change to whichever child is active. Any mode other than Download
            // falls through to the upload child.
            if (this.CurrOnlineMode == OnlineMode.Download)
            {
                (downloadManagerView.DataContext as DownloadManagerViewModel).ReleasePropertyChanged(sender, e);
                return;
            }

            (uploadManagerView.DataContext as UploadManagerViewModel).ReleasePropertyChanged(sender, e);
        }

        /// <summary>
        /// CanStartTransferExecute.
        /// </summary>
        /// <returns>
        /// Check Flag IsDownLoaded.
        /// </returns>
        private bool CanStartTransferExecute()
        {
            // Serves both as the command predicate and as a watcher of IsUpDownloading.
            // isActivatedUpDownload records that a running transfer has been seen, so the pause
            // and the log on the falling edge happen once per transfer and not on every requery.
            switch (this.CurrOnlineMode)
            {
                case OnlineMode.Download:

                    if (this.IsUpDownloading)
                    {
                        if (!this.isActivatedUpDownload)
                        {
                            this.isActivatedUpDownload = true;
                            LogService.Info("[Project Download] The Download Flag has been activated.");
                        }
                    }
                    else
                    {
                        if (this.isActivatedUpDownload)
                        {
                            // Let firmware have enough time to run.
                            SpinWait.SpinUntil(() => { return false; }, 2000);
                            this.isActivatedUpDownload = false;
                            LogService.Info("[Project Download] The Download Flag has been inactivated.");
                        }
                    }

                    // For example, if IsUpDownloading is true and IsWrongStatus is false, the
                    // button is disabled; if IsWrongStatus is true, it is enabled again even
                    // mid-transfer.
                    this.IsEnabled = !this.IsUpDownloading || this.IsWrongStatus;

                    // Returns true either when the child reports checked items that passed their
                    // check and nothing is running, or whenever IsWrongStatus is set.
                    return ((this.downloadManagerView.DataContext as DownloadManagerViewModel).ItemIsCheckedAndCheckStatusIsSuccess && !this.IsUpDownloading) || this.IsWrongStatus;

                case OnlineMode.Upload:
                    // With no upload items, the button is marked enabled but the command still
                    // cannot execute.
                    if ((this.uploadManagerView.DataContext as UploadManagerViewModel).UploadItems.Count == 0)
                    {
                        this.IsEnabled = true;
                        return false;
                    }

                    if (this.IsUpDownloading)
                    {
                        // A non-null currentNetworkTreeNodeManager marks that an upload has been
                        // seen running. It captures the manager once at the start, and if
                        // NetworkTreeNodeManager is null it stays null, so recovery is skipped.
                        if (this.currentNetworkTreeNodeManager == null)
                        {
                            // Binds current isUpDownloading for avoiding when network topology changed.
                            this.isActivatedUpDownload = true;
                            this.currentNetworkTreeNodeManager = this.NetworkTreeNodeManager;
                            LogService.Info("[Project Upload] Current NetworkTreeNodeManager has been activated.");
                        }
                    }
                    else
                    {
                        if (this.currentNetworkTreeNodeManager != null)
                        {
                            // Let firmware have enough time to run.
                            SpinWait.SpinUntil(() => { return false; }, 1000);
                            try
                            {
                                this.currentNetworkTreeNodeManager.RecoverTopologyConnectionAfterUpload();
                            }
                            catch (Exception ex)
                            {
                                LogService.Info("[Project Upload] Current NetworkTreeNodeManager.RecoverTopologyConnectionAfterUpload throw an exception: \n" + ex.ToString());
                            }

                            this.isActivatedUpDownload = false;
                            // Clearing the captured manager makes recovery run once per transfer.
                            // The next upload captures it again on its rising edge.
                            this.currentNetworkTreeNodeManager = null;
                            LogService.Info("[Project Upload] Current NetworkTreeNodeManager.RecoverTopologyConnectionAfterUpload was finished.");
                        }
                    }

                    // Unlike download mode, IsWrongStatus plays no part here, so the upload button
                    // stays disabled for the whole transfer.
                    this.IsEnabled = !this.IsUpDownloading;
                    return (this.uploadManagerView.DataContext as UploadManagerViewModel).ItemIsCheckedAndCheckStatusIsSuccess && !this.IsUpDownloading;
            }

            // Reached only for modes other than the two handled above, and reports that the
            // command cannot execute.
            return false;
        }

        /// <summary>
        /// UpdateTreeList.
        /// </summary>
        /// <param name="list">
        /// ITreeNodeItem list.
        /// </param>
        private void UpdateTreeList(IEnumerable<ITreeNodeItem> list)
        {
        }

        /// <summary>
        /// Gets the check list.
        /// </summary>
        private IEnumerable<ITreeNodeItem> GetCheckedList()
        {
            ITreeNodeItem runtimeNetworkTreeItem = null;
            return new[] { runtimeNetworkTreeItem };
        }

        /// <summary>
        /// Is OnStartTransfer.
        /// </summary>
        protected virtual void OnStartTransfer()
        {
            // Setting the flag before any thread starts lets the next requery disable the start
            // button at once. Clearing IsWrongStatus stops a status left over from an earlier run
            // from keeping the button enabled.
            this.IsUpDownloading = true;
            this.IsWrongStatus = false;

            GetCheckedList();

            switch (this.CurrOnlineMode)
            {
                case OnlineMode.Upload:
                    // An upload item qualifies when it is selected (true or null), its CheckStatus
                    // is Success and it is enabled. This is the same per-device filter
                    // CheckIsSelectedItemStatus uses when it counts finished devices.
                    foreach (var uploadItem in (uploadManagerView.DataContext as UploadManagerViewModel).UploadItems)
                    {
                        if (uploadItem.IsSelected == true || uploadItem.IsSelected == null)
                        {
                            if (uploadItem.CheckStatus == CheckStatus.Success && uploadItem.IsEnabled)
                            {
                                // One thread per device lets the devices transfer at the same
                                // time. Since C# 5, a foreach variable is a fresh variable per
                                // iteration, so each lambda captures its own uploadItem.
                                new Thread((ThreadStart)(() =>
                                {
                                    var findDevice = this.DeviceList.FirstOrDefault(device => device.Name.Equals(uploadItem.Name));

                                    // Invoke blocks the worker until the UI thread has shown the
                                    // loading indicator. Each device thread starts and stops the
                                    // indicator on its own.
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        UIFrameworkManager.LoadingDecoratorManager.Start(null, new DIAStudioLoadStateEventArgs(LoadState.LoadBegin, LoadType.Uploading));
                                    });

                                    // The device's item tree is reset, progress first and then
                                    // descriptions, on the worker thread before the device is told
                                    // to start.
                                    InitialUploadItemProgress(findDevice.UploadItem);
                                    InitialUploadItemDescription(findDevice.UploadItem);

                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        UIFrameworkManager.LoadingDecoratorManager.Stop(null);
                                    });

                                    // Called on the worker thread once the loading indicator has
                                    // been stopped. Progress is then reported through the child,
                                    // which calls CheckIsSelectedItemStatus.
                                    findDevice.StartUploadFromDevice();
                                })).Start();
                            }
                        }
                    }

                    break;

                case OnlineMode.Download:
                    foreach (var downloadItem in (downloadManagerView.DataContext as DownloadManagerViewModel).DownloadItems)
                    {
                        if (downloadItem.IsSelected == true || downloadItem.IsSelected == null)
                        {
                            // Unlike upload, download also starts items whose check ended in
                            // Warning, not only Success.
                            if (downloadItem.CheckStatus == CheckStatus.Success || downloadItem.CheckStatus == CheckStatus.Warning)
                            {
                                if (downloadItem.IsEnabled)
                                {
                                    new Thread((ThreadStart)(() =>
                                    {
                                        var findDevice = this.DeviceList.FirstOrDefault(device => device.Name.Equals(downloadItem.Name));

                                        Application.Current.Dispatcher.Invoke(() =>
                                        {
                                            UIFrameworkManager.LoadingDecoratorManager.Start(null, new DIAStudioLoadStateEventArgs(LoadState.LoadBegin, LoadType.Downloading));
                                        });

                                        // Clears any per-item wrong status from an earlier run
                                        // before this device's tree is reset.
                                        downloadItem.IsWrongStatus = false;

                                        InitialDownloadItemProgress(findDevice.DownloadItem);
                                        InitialDownloadItemDescription(findDevice.DownloadItem);

                                        Application.Current.Dispatcher.Invoke(() =>
                                        {
                                            UIFrameworkManager.LoadingDecoratorManager.Stop(null);
                                        });

                                        // The dialog's two options are copied onto the item just
                                        // before the download starts, so the device sees their
                                        // values at this moment.
                                        downloadItem.SetControllerStatusRunToStopIsChecked = this.SetControllerStatusRunToStopIsChecked;
                                        downloadItem.LabelDifferentStillExecuteIsChecked = this.LabelDifferentStillExecuteIsChecked;

                                        findDevice.StartDownloadToDevice();
                                    })).Start();
                                }
                            }
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Cancel upload or download.
        /// </summary>
        protected virtual void OnCancel()
        {
            // Only notifies subscribers; no device is stopped here.
            this.RaiseEvent(this.Canceled);
        }

        /// <summary>
        /// Checks for null first, because an event with no subscribers holds a null delegate and
        /// invoking it would throw.
        /// </summary>
        private void RaiseEvent(EventHandler notification)
        {
            if (notification != null)
            {
                notification(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// If All Status Is Completed or Failure to Set Flag.
        /// </summary>
        private void CheckIsSelectedItemStatus()
        {
            // Runs on the UI thread through Invoke, so a worker thread calling it waits until it
            // finishes. doneDeviceCount is reset on every call, so the count is rebuilt from
            // scratch each time and never carries over.
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.doneDeviceCount = 0;

                switch (this.CurrOnlineMode)
                {
                    case OnlineMode.Upload:
                        if (this.uploadManagerView.DataContext != null)
                        {
                            foreach (var obj in (this.uploadManagerView.DataContext as UploadManagerViewModel).UploadItems)
                            {
                                if (obj.IsSelected == true || obj.IsSelected == null)
                                {
                                    if (obj.CheckStatus == CheckStatus.Success && obj.IsEnabled)
                                    {
                                        // A device is done when its selected children showing the
                                        // localized failure or not-available text, plus those
                                        // showing success text, equal its selected children whose
                                        // CheckStatus is Success. For example, with 3 such
                                        // children, 2 succeeded and 1 failed gives 2+1=3, so it is
                                        // done; with one still running it is 2, so it is not.
                                        var uploadItemFailureCount = obj.ChildItems.Where(result => (result.IsSelected == true || result.IsSelected == null) && (result.Progress.Equals(UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_FAILURE")) || result.Progress.Equals(UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_NOT_AVAILABLE"))));
                                        var uploadItemSuccessCount = obj.ChildItems.Where(result => (result.IsSelected == true || result.IsSelected == null) && result.Progress.Equals(UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_SUCCESS")));
                                        var uploadItemCount = obj.ChildItems.Where(result => (result.IsSelected == true || result.IsSelected == null) && result.CheckStatus == CheckStatus.Success);

                                        if ((uploadItemFailureCount.Count() + uploadItemSuccessCount.Count()) == uploadItemCount.Count())
                                        {
                                            this.doneDeviceCount++;
                                        }
                                    }
                                }
                            }

                            // Eligible devices are those that are selected, not failed and
                            // enabled. The transfer ends only when at least one device is done and
                            // every eligible device is done; for example, 2 eligible and 2 done
                            // clears the flag, which triggers the requery and the falling-edge
                            // steps in CanStartTransferExecute.
                            var uploadItemS = (this.uploadManagerView.DataContext as UploadManagerViewModel).UploadItems.Where(item => (item.IsSelected == true || item.IsSelected == null) && item.CheckStatus != CheckStatus.Failure && item.IsEnabled);
                            if (this.doneDeviceCount > 0 && this.doneDeviceCount == uploadItemS.Count())
                            {
                                this.IsUpDownloading = false;
                                CommandManager.InvalidateRequerySuggested();
                            }
                        }

                        break;

                    case OnlineMode.Download:
                        if (this.downloadManagerView.DataContext != null)
                        {
                            foreach (var obj in (this.downloadManagerView.DataContext as DownloadManagerViewModel).DownloadItems)
                            {
                                if (obj.IsSelected == true || obj.IsSelected == null)
                                {
                                    // Accepts any CheckStatus other than Failure, which covers
                                    // both Success and Warning, the statuses OnStartTransfer
                                    // starts for download.
                                    if (obj.CheckStatus != CheckStatus.Failure && obj.IsEnabled)
                                    {
                                        var downloadItemFailureCount = obj.ChildItems.Where(result => (result.IsSelected == true || result.IsSelected == null) && (result.Progress.Equals(UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_FAILURE")) || result.Progress.Equals(UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_NOT_AVAILABLE"))));
                                        var downloadItemSuccessCount = obj.ChildItems.Where(result => (result.IsSelected == true || result.IsSelected == null) && result.Progress.Equals(UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_SUCCESS")));
                                        var downloadItemCount = obj.ChildItems.Where(result => (result.IsSelected == true || result.IsSelected == null) && result.CheckStatus == CheckStatus.Success);

                                        if ((downloadItemFailureCount.Count() + downloadItemSuccessCount.Count()) == downloadItemCount.Count())
                                        {
                                            this.doneDeviceCount++;
                                        }
                                    }
                                }
                            }

                            var downloadItemS = (this.downloadManagerView.DataContext as DownloadManagerViewModel).DownloadItems.Where(item => (item.IsSelected == true || item.IsSelected == null) && item.CheckStatus != CheckStatus.Failure && item.IsEnabled);

                            // The same completion rule as for upload: at least one device is done
                            // and every eligible download device is done.
                            if (this.doneDeviceCount > 0 && this.doneDeviceCount == downloadItemS.Count())
                            {
                                this.IsUpDownloading = false;
                                CommandManager.InvalidateRequerySuggested();
                            }
                        }

                        break;
                }
            });
        }

        /// <summary>
        /// IsControllerStatusRun.
        /// </summary>
        private void IsControllerStatusRun()
        {
            // Called by the download child. Setting IsWrongStatus and forcing a requery enables
            // the start button again, even though IsUpDownloading stays true.
            this.IsWrongStatus = true;
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// InitialUploadItemProgress.
        /// </summary>
        /// <param name="uploadItem"></param>
        private void InitialUploadItemProgress(UploadItem uploadItem)
        {
            // Resets the tree depth-first, children before their parent. SetStatus is skipped for
            // items whose Progress already equals the localized ready text.
            if (uploadItem.ChildItemCount > 0)
            {
                foreach (var childItem in uploadItem.ChildItems)
                {
                    this.InitialUploadItemProgress(childItem);
                }
            }

            if (uploadItem.Progress != UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_READY_FOR_UPLOAD"))
            {
                uploadItem.SetStatus(UploadStatus.ReadyForUpload);
            }
        }

        /// <summary>
        /// InitialDownloadItemProgress.
        /// </summary>
        /// <param name="downloadItem"></param>
        private void InitialDownloadItemProgress(DownloadItem downloadItem)
        {
            // Same depth-first reset as for upload, comparing against the download ready text.
            if (downloadItem.ChildItemCount > 0)
            {
                foreach (var childItem in downloadItem.ChildItems)
                {
                    this.InitialDownloadItemProgress(childItem);
                }
            }

            if (downloadItem.Progress != UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_READY_FOR_DOWNLOAD"))
            {
                downloadItem.SetStatus(DownloadStatus.ReadyForDownload);
            }
        }

        /// <summary>
        /// InitialUploadItemDescription.
        /// </summary>
        /// <param name="uploadItem"></param>
        private void InitialUploadItemDescription(UploadItem uploadItem)
        {
            // Clears the item's description before its children's, so the whole subtree ends up
            // empty.
            uploadItem.Description = string.Empty;
            if (uploadItem.ChildItemCount > 0)
            {
                foreach (var childItem in uploadItem.ChildItems)
                {
                    this.InitialUploadItemDescription(childItem);
                }
            }
        }

        /// <summary>
        /// InitialDownloadItemDescription.
        /// </summary>
        /// <param name="downloadItem"></param>
        private void InitialDownloadItemDescription(DownloadItem downloadItem)
        {
            // Clears the description of the download item and then of every descendant, parent
            // before children.
            downloadItem.Description = string.Empty;
            if (downloadItem.ChildItemCount > 0)
            {
                foreach (var childItem in downloadItem.ChildItems)
                {
                    this.InitialDownloadItemDescription(childItem);
                }
            }
        }

        #endregion UI Binding Commands
    }
}
