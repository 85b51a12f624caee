/*
 * Connects a PLC resource to an EtherCAT configuration component. It prepares, downloads and
 * uploads the EtherCAT project and ENI files through the communication process manager, and it
 * turns monitored registers into master and slave status for the network view. Uploads, downloads
 * and online compares each start a process-manager job and finish in an event handler that records
 * the outcome, removes or reloads the generated files and unsubscribes itself; the async variants
 * wait on those same handlers through a TaskCompletionSource. PrepareDownloadData must run before
 * a download or compare, because it rebuilds _eCATProject and regenerates, compresses and
 * size-checks the files. Initial must succeed before most members work, since it creates
 * _etherCATManager and the tree node manager, and IsEnable gates view opening and event
 * forwarding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.IO;
using System.Windows;
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Plc.Function.EtherCAT;

namespace PelreLin.DranoVel.Plc.Function.EtherCAT
{
    using AsCommProcessMgr = PelreLin.DranoVel.Communication.AsCommProcessMgr;
    using CommProcessMgr = PelreLin.DranoVel.Communication.CommProcessMgr;
    using MonitorAdaptor = PelreLin.DranoVel.Communication.MonitorAdaptor;
    using Product = PelreLin.DranoVel.Product;

    /// <summary>
    /// PlcEtherCAT
    /// </summary>
    public class PlcEtherCAT : PlcNodeBase, IDisposable, MonitorAdaptor.IObserver, CommonComponentAdapter.IContextMenu, CommonComponentAdapter.IEdit, PelreLin.DranoVel.Programming.UI.Utility.Error.IErrorMessageHandler
    {
        /// <summary>
        /// The ECAT project
        /// </summary>
        private AsCommProcessMgr.ECATProject _eCATProject;
        /// <summary>
        /// The upload item
        /// </summary>
        private Product.Function.UploadItem _uploadItem;
        /// <summary>
        /// The download item
        /// </summary>
        private Product.Function.DownloadItem _downloadItem;
        /// <summary>
        /// The monitor adaptor
        /// </summary>
        private MonitorAdaptor.MonitorAdaptor _monitorAdaptor;
        /// <summary>
        /// The online result
        /// </summary>
        private AsCommProcessMgr.OnlineResult _onlineResult;
        /// <summary>
        /// The online compare pass
        /// </summary>
        private Common.Utility.MyResult<bool> _onlineComparePass;
        /// <summary>
        /// The online compare pass finished
        /// </summary>
        private bool _onlineComparePassFinished;
        /// <summary>
        /// The tree node
        /// </summary>
        public ITreeNodeItem treeNode;

        /// <summary>
        /// Gets the upload item.
        /// </summary>
        /// <value>The upload item.</value>
        public override PelreLin.DranoVel.Product.Function.UploadItem UploadItem
        {
            // Each read goes through GetUploadItem, which resets the item to Success, selected and
            // enabled and clears its description. Reading this property therefore changes the
            // shared item, and it discards any failure text left by an earlier upload.
            get { return this.GetUploadItem(); }
        }

        /// <summary>
        /// Uploads from device.
        /// </summary>
        /// <param name="uploadItem">The upload item.</param>
        public override void UploadFromDevice(object uploadItem)
        {
            // The argument is expected to be an UploadItem, because the dispatcher action below
            // dereferences it. The field must be set before the upload starts, since
            // OnFinishUploadECATProjectEvent later reads _uploadItem rather than the argument.
            _uploadItem = uploadItem as PelreLin.DranoVel.Product.Function.UploadItem;
            // The running and uploading states are applied through the application's dispatcher,
            // before any process-manager call is made.
            DispatcherExtension.SafeInvoke(System.Windows.Application.Current.Dispatcher, () =>
                 {
                     _uploadItem.ProgressStatus = Product.Function.ProgressStatus.Running;
                     _uploadItem.ResultStatus = Product.Function.ResultStatus.Processing;
                     _uploadItem.SetStatus(Product.Function.UploadStatus.Uploading);
                 });
            // A fresh ECATProject is built for each upload, with the project directory as the
            // place for generated files. The finish handler later reads SyncCycleTime back from
            // this same object and loads the file named "proj" from that directory, so the
            // directory must not change while the upload runs.
            _eCATProject = new AsCommProcessMgr.ECATProject();
            _eCATProject.GenerateFileDirectory = this.PlcResource.ProjectDirectory;
            // The subscription comes before the Exe call so that a completion raised during the
            // call is still caught. The handler removes this subscription on its first call, so
            // each upload adds one subscription and removes it again.
            this.PlcResource.Communication.ProcessManager.OnFinishUploadECATProjectEvent += OnFinishUploadECATProjectEvent;
            this.PlcResource.Communication.ProcessManager.ExeUploadECATProject(_eCATProject);
        }
        /// <summary>
        /// Uploads from device async.
        /// </summary>
        /// <param name="uploadItem">The upload item.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Task.</returns>
        public async Task UploadFromDeviceAsync(Product.Function.UploadItem uploadItem, System.Threading.CancellationToken cancellationToken = default)
        {
            // Unlike the synchronous variant, this one sets ResultStatus to None instead of
            // Processing while the upload runs. It awaits the dispatcher so the status is applied
            // before the upload starts.
            _uploadItem = uploadItem;
            await System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
            {
                _uploadItem.ProgressStatus = Product.Function.ProgressStatus.Running;
                _uploadItem.ResultStatus = Product.Function.ResultStatus.None;
                _uploadItem.SetStatus(Product.Function.UploadStatus.Uploading);
            });
            _eCATProject = new AsCommProcessMgr.ECATProject();
            _eCATProject.GenerateFileDirectory = this.PlcResource.ProjectDirectory;
            // The task completes with whichever comes first: the status from the finish event, or
            // Aborted from cancellation. TrySetResult ignores the later of the two, so a finish
            // event that follows a cancellation cannot throw here.
            var tcs = new System.Threading.Tasks.TaskCompletionSource<CommProcessMgr.ResultStatus>();
            // The lambda runs the shared finish handler and then completes the task. The handler's
            // own unsubscribe names the method group rather than this lambda, so this lambda is
            // removed only in the finally block below.
            Action<string, CommProcessMgr.ResultStatus> finined = (string message, CommProcessMgr.ResultStatus status) =>
            {
                OnFinishUploadECATProjectEvent(message, status);
                tcs.TrySetResult(status);
            };
            // --- 核心：訂閱 Native 事件，交由 async/await 管理生命週期 ---
            this.PlcResource.Communication.ProcessManager.OnFinishUploadECATProjectEvent += finined;
            // A linked source is created so that it can be disposed in finally without touching
            // the caller's token. If the caller's token is already cancelled, the registration
            // below runs at once and completes the task with Aborted.
            var cts = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            // 使用 using 區塊或 try-finally 確保資源安全釋放與取消退訂
            var cancelled = cts.Token.Register(() => tcs.TrySetResult(CommProcessMgr.ResultStatus.Aborted));
            try
            {
                // The upload is started only after the event subscription and the cancellation
                // registration are in place. The awaited status is not examined. The outcome
                // reaches the caller only through _uploadItem, and that item is updated only if
                // the finish event arrives before the finally block unsubscribes.
                this.PlcResource.Communication.ProcessManager.ExeUploadECATProject(_eCATProject);
                // 核心讓出：不阻塞 UI，等待任一 Native 動作發生
                await tcs.Task;
            }
            finally
            {
                // The lambda is unsubscribed on every path, including an exception thrown by
                // ExeUploadECATProject, so repeated calls do not pile up handlers on the shared
                // process manager.
                this.PlcResource.Communication.ProcessManager.OnFinishUploadECATProjectEvent -= finined;
                cancelled.Dispose();
                cts.Dispose();
            }
        }

        /// <summary>
        /// Gets the download item.
        /// </summary>
        /// <value>The download item.</value>
        public override Product.Function.DownloadItem DownloadItem
        {
            // Each read goes through GetDownloadItem, which recomputes the item's check state,
            // selection and description from IsEnable and from whether the configured driver is a
            // simulator.
            get { return this.GetDownloadItem(); }
        }

        /// <summary>
        /// Downloads to device.
        /// </summary>
        /// <param name="downloadItem">The download item.</param>
        public override void DownloadToDevice(object downloadItem)
        {
            // The argument is expected to be a DownloadItem, because the dispatcher action below
            // dereferences it. It is stored in the field that PrepareDownloadData and the finish
            // handler both write to.
            _downloadItem = downloadItem as PelreLin.DranoVel.Product.Function.DownloadItem;
            DispatcherExtension.SafeInvoke(System.Windows.Application.Current.Dispatcher, () =>
            {
                _downloadItem.ProgressStatus = Product.Function.ProgressStatus.Running;
                _downloadItem.ResultStatus = Product.Function.ResultStatus.Processing;
                _downloadItem.SetStatus(Product.Function.DownloadStatus.Downloading);
            });
            // Result here is the bool of MyResult, not a Task result, so the call runs
            // synchronously. PrepareDownloadData deletes old files, regenerates them and checks
            // their sizes. When it fails, it has already disabled the item and written the reason
            // into its description.
            if (!this.PrepareDownloadData().Result)
            {
                // Only the progress, result and status are set to a finished failure here. No
                // process-manager job is started, so no finish event follows.
                DispatcherExtension.SafeInvoke(System.Windows.Application.Current.Dispatcher, () =>
                {
                    _downloadItem.ProgressStatus = Product.Function.ProgressStatus.Completed;
                    _downloadItem.ResultStatus = Product.Function.ResultStatus.Failure;
                    _downloadItem.SetStatus(Product.Function.DownloadStatus.Failure);
                });
                return;
            }
            // The handler subscribes before ExeDownloadECATProject is called, and it removes
            // itself when it runs. The job sends the _eCATProject that PrepareDownloadData has
            // just rebuilt.
            this.PlcResource.Communication.ProcessManager.OnFinishDownloadECATProjectEvent += OnFinishDownloadECATProjectEvent;
            this.PlcResource.Communication.ProcessManager.ExeDownloadECATProject(_eCATProject);
        }
        /// <summary>
        /// Downloads to device async.
        /// </summary>
        /// <param name="downloadItem">The download item.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Task.</returns>
        public async Task DownloadToDeviceAsync(Product.Function.DownloadItem downloadItem, System.Threading.CancellationToken cancellationToken = default)
        {
            // This variant sets the item's status directly on the calling thread instead of
            // through the dispatcher, and it uses ResultStatus None while the download runs.
            _downloadItem = downloadItem;
            var processManager = this.PlcResource.Communication.ProcessManager;
            downloadItem.ProgressStatus = Product.Function.ProgressStatus.Running;
            downloadItem.ResultStatus = Product.Function.ResultStatus.None;
            downloadItem.SetStatus(Product.Function.DownloadStatus.Downloading);
            // The same preparation and size checks as in the synchronous path. On failure, the
            // method returns before any subscription is made, so nothing needs to be cleaned up.
            if (!this.PrepareDownloadData().Result)
            {
                downloadItem.ProgressStatus = Product.Function.ProgressStatus.Completed;
                downloadItem.ResultStatus = Product.Function.ResultStatus.Failure;
                downloadItem.SetStatus(Product.Function.DownloadStatus.Failure);
                return;
            }
            // The task carries true only for a Success status; a cancellation or any other status
            // gives false. The value is discarded after the await, so the method returns normally
            // in every case and callers read the outcome from the download item.
            var tcs = new System.Threading.Tasks.TaskCompletionSource<bool>();
            // If the token is already cancelled, Register runs the callback at once. The task is
            // then complete before the download starts, and the await returns at once.
            // Cancellation does not change the item's status; only the finish event does.
            var onCancelled = cancellationToken.Register(() => tcs.TrySetResult(false));
            Action<string, CommProcessMgr.ResultStatus> onFinished = (data, resultStatus) =>
            {
                OnFinishDownloadECATProjectEvent(data, resultStatus);
                tcs.TrySetResult(resultStatus == CommProcessMgr.ResultStatus.Success);
            };
            // The lambda also calls the named handler, whose own unsubscribe targets the method
            // group, so this lambda is removed only in the finally block.
            processManager.OnFinishDownloadECATProjectEvent += onFinished;
            try
            {
                processManager.ExeDownloadECATProject(_eCATProject);
                _ = await tcs.Task;
            }
            finally
            {
                // The cancellation registration and the lambda are released on every path,
                // including an exception from ExeDownloadECATProject.
                onCancelled.Dispose();
                processManager.OnFinishDownloadECATProjectEvent -= onFinished;
            }
        }
        /// <summary>
        /// Prepares the down load data.
        /// </summary>
        public Common.Utility.MyResult PrepareDownloadData()
        {
            // _etherCATManager is null until Initial succeeds. In that case the method fails with
            // an empty message and leaves the download item unchanged.
            if (this._etherCATManager == null)
                return Common.Utility.MyResult.Failure("");
            // Stale eni.xml, eni.lzma and proj.ecatproj files are deleted first, so the existence
            // checks below can only succeed for files written by this run.
            this.RemoveProjectAndENIFile();
            _eCATProject = new AsCommProcessMgr.ECATProject();
            // The project that will be sent carries the current SyncCycleTime. An upload updates
            // that value from the device's project.
            _eCATProject.SyncCycleTime = this.SyncCycleTime;
            _eCATProject.GenerateFileDirectory = this.PlcResource.ProjectDirectory;
            // The save-IO-mapping callback supplied to the constructor runs before the manager
            // generates the files.
            this._saveIoMapping();
            // The manager writes its output into the project directory. The steps below expect
            // eni.xml and proj.ecatproj to exist there afterwards.
            var downloadResult = this._etherCATManager.Communication.Download(this.PlcResource.ProjectDirectory);
            if (!downloadResult.Result)
            {
                // _downloadItem can be null, for example when OnlineCompare runs before any
                // download item has been requested. Each failure branch below follows the same
                // pattern: mark the item as a failed check, unselected and disabled, with the
                // reason as its description, then return that reason.
                if (_downloadItem != null)
                {
                    _downloadItem.CheckStatus = Product.Function.CheckStatus.Failure;
                    _downloadItem.IsSelected = false;
                    _downloadItem.IsEnabled = false;
                    _downloadItem.Description = downloadResult.ErrorMessage;
                }
                return Common.Utility.MyResult.Failure(downloadResult.ErrorMessage);
            }
            // eni.xml is compressed into eni.lzma in the same directory. The compressed file, not
            // the XML, is the one that is size-checked below.
            var inputFile = System.IO.Path.Combine(this.PlcResource.ProjectDirectory, "eni.xml");
            var outputFile = System.IO.Path.Combine(this.PlcResource.ProjectDirectory, "eni.lzma");
            if (!this.CompressWithLzma(inputFile, outputFile))
            {
                if (_downloadItem != null)
                {
                    _downloadItem.CheckStatus = Product.Function.CheckStatus.Failure;
                    _downloadItem.IsSelected = false;
                    _downloadItem.IsEnabled = false;
                    _downloadItem.Description = "Fail to Lzma";
                }
                return Common.Utility.MyResult.Failure("Fail to Lzma");
            }
            byte[] projZipByteArray;
            // GenerateFileDirectory was set to the project directory above, so this path and the
            // generated files are in the same folder.
            var projPath = Path.Combine(_eCATProject.GenerateFileDirectory, "proj.ecatproj");
            // TryLoadCache returns false when the file is missing, which covers the case where the
            // manager's Download did not produce it.
            if (!TryLoadCache(projPath, out projZipByteArray))
            {
                if (_downloadItem != null)
                {
                    _downloadItem.CheckStatus = Product.Function.CheckStatus.Failure;
                    _downloadItem.IsSelected = false;
                    _downloadItem.IsEnabled = false;
                    _downloadItem.Description = "Fail to load project file";
                }
                return Common.Utility.MyResult.Failure("Fail to load project file");
            }
            byte[] eniByteArray;
            var eniPath = Path.Combine(_eCATProject.GenerateFileDirectory, "eni.lzma");
            if (!TryLoadCache(eniPath, out eniByteArray))
            {
                if (_downloadItem != null)
                {
                    _downloadItem.CheckStatus = Product.Function.CheckStatus.Failure;
                    _downloadItem.IsSelected = false;
                    _downloadItem.IsEnabled = false;
                    _downloadItem.Description = "Fail to load eni file";
                }
                return Common.Utility.MyResult.Failure("Fail to load eni file");
            }
            // The limit is 10 * 1024 * 2 = 20480 bytes, and a file of exactly 20480 bytes passes.
            // For example, a 25000-byte project gives (int)(25000 / 20480 * 100) = 122, and the
            // message reads "EtherCAT <localized text>: 25000 / 20480 Bytes (122%)".
            if ((uint)projZipByteArray.Length > (10 * 1024 * 2))
            {
                var per = (int)((float)projZipByteArray.Length / (float)(10 * 1024 * 2) * 100);
                var msg = string.Format("EtherCAT {0}: {1} / {2} Bytes ({3}%)", UIFrameworkManager.LanguageManager.GetString("BOP_CURRENTPROJECT"), projZipByteArray.Length, 20480, per);
                if (_downloadItem != null)
                {
                    _downloadItem.CheckStatus = Product.Function.CheckStatus.Failure;
                    _downloadItem.IsSelected = false;
                    _downloadItem.IsEnabled = false;
                    _downloadItem.Description = msg;
                }
                return Common.Utility.MyResult.Failure(msg);
            }
            // The compressed ENI file has the same 20480-byte limit. For example, 30720 bytes
            // gives (int)(30720 / 20480 * 100) = 150, so the message reports 150%.
            if ((uint)eniByteArray.Length > (10 * 1024 * 2))
            {
                var per = (int)((float)eniByteArray.Length / (float)(10 * 1024 * 2) * 100);
                var msg = string.Format("ENI {0}: {1} / {2} Bytes ({3}%)", UIFrameworkManager.LanguageManager.GetString("BOP_SET_FONT_SIZE"), eniByteArray.Length, 20480, per);
                if (_downloadItem != null)
                {
                    _downloadItem.CheckStatus = Product.Function.CheckStatus.Failure;
                    _downloadItem.IsSelected = false;
                    _downloadItem.IsEnabled = false;
                    _downloadItem.Description = msg;
                }
                return Common.Utility.MyResult.Failure(msg);
            }
            return Common.Utility.MyResult.OK();
        }
        /// <summary>
        /// Gets the upload item.
        /// </summary>
        /// <returns>Function.UploadItem.</returns>
        private Product.Function.UploadItem GetUploadItem()
        {
            // The item is created once, with its category text taken from the localized NODE_NAME.
            // LanguageManager_LanguageChanged clears the field so that the item is rebuilt in the
            // new language.
            if (_uploadItem == null)
            {
                var parentCategoryString = UIFrameworkManager.LanguageManager.GetString(NODE_NAME);
                _uploadItem = new PelreLin.DranoVel.Product.Function.UploadItem(parentCategoryString, string.Empty, true, "")
                {
                    RetainDisabled = true,
                    CheckStatus = Product.Function.CheckStatus.Success
                };
            }
            // These values are reset on every call, whether or not the item was just created. Any
            // failure text from an earlier upload is therefore lost.
            _uploadItem.CheckStatus = Product.Function.CheckStatus.Success;
            _uploadItem.IsSelected = true;
            _uploadItem.IsEnabled = true;
            _uploadItem.Description = string.Empty;
            return _uploadItem;
        }

        /// <summary>
        /// Gets the download item.
        /// </summary>
        /// <returns>Function.DownloadItem.</returns>
        private Product.Function.DownloadItem GetDownloadItem()
        {
            if (_downloadItem == null)
            {
                var parentCategoryString = UIFrameworkManager.LanguageManager.GetString(NODE_NAME);
                _downloadItem = new PelreLin.DranoVel.Product.Function.DownloadItem(parentCategoryString, string.Empty, false, "")
                {
                    RetainDisabled = true,
                    CheckStatus = Product.Function.CheckStatus.Success
                };
            }
            // There are three outcomes. Disabled gives Invalid and unselectable. Enabled with a
            // simulator driver gives Warning, unselectable, with the localized simulator message.
            // Enabled with any other driver gives Success, selected and enabled.
            if (this.IsEnable)
            {
                // The simulator test uses the driver name from the communication setup. The same
                // test in Update replaces the online compare result with a failure.
                if (this.PlcResource.Communication.Setup.CommgrHelper.IsSimulator(this.PlcResource.Communication.Setup.CommgrSetup.SetupData.DriverName))
                {
                    _downloadItem.CheckStatus = Product.Function.CheckStatus.Warning;
                    _downloadItem.IsSelected = false;
                    _downloadItem.IsEnabled = false;
                    _downloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_SIMULATOR_NOT_SUPPORT_ECAT_DOWNLOADING");
                }
                else
                {
                    _downloadItem.CheckStatus = Product.Function.CheckStatus.Success;
                    _downloadItem.IsSelected = true;
                    _downloadItem.IsEnabled = true;
                    _downloadItem.Description = string.Empty;
                }
            }
            else
            {
                // A disabled component keeps the item visible but marked Invalid, and it clears
                // any earlier description.
                _downloadItem.CheckStatus = Product.Function.CheckStatus.Invalid;
                _downloadItem.IsSelected = false;
                _downloadItem.IsEnabled = false;
                _downloadItem.Description = string.Empty;
            }
            return _downloadItem;
        }
        /// <summary>
        /// Onlines the change.
        /// </summary>
        /// <param name="isOnline">if set to <c>true</c> [is online].</param>
        public void OnlineChange(bool isOnline)
        {
            // Nothing happens before Initial has created the manager, or when no monitor adaptor
            // was given to the constructor.
            if (_etherCATManager == null || _monitorAdaptor == null)
                return;
            this._etherCATManager.OnlineChange(isOnline);
            _monitorAdaptor.IsOnline = isOnline;
            if (isOnline)
            {
                // Going online registers this object as an observer and sends the register list
                // from _onlineResult. Update later reads those registers back by their
                // adapter-and-address names.
                this._monitorAdaptor.RegisterObserver(this);
                this._monitorAdaptor.SendResgiterList(this._onlineResult.GetRegisterList());
            }
            else
            {
                // Going offline undoes both steps, removing the observer and the same register
                // list taken from _onlineResult.
                this._monitorAdaptor.RemoveObserver(this);
                this._monitorAdaptor.RemoveRegistersFromResgiterList(this._onlineResult.GetRegisterList());
            }
        }
        /// <summary>
        /// Onlines the compare.
        /// </summary>
        /// <returns>MyResult&lt;System.Boolean&gt;.</returns>
        public Common.Utility.MyResult<bool> OnlineCompare()
        {
            // The result is set to OK(true) and the finished flag is cleared before the job
            // starts. OnFinishECATOnlineCompare replaces the result and sets the flag.
            this._onlineComparePass = Common.Utility.MyResult<bool>.OK(true);
            this._onlineComparePassFinished = false;
            // The compare sends the _eCATProject rebuilt by PrepareDownloadData. If preparation
            // fails, its message is returned at once and the device is not contacted.
            var ret = this.PrepareDownloadData();
            if (!ret.Result)
            {
                this._onlineComparePass.Result = ret.Result;
                this._onlineComparePass.ErrorMessage = ret.ErrorMessage;
                return this._onlineComparePass;
            }
            // The subscription is made before the job starts, so a completion raised during the
            // Exe call still sets the flag.
            this.PlcResource.Communication.ProcessManager.OnFinishECATOnlineCompare += OnFinishECATOnlineCompare;
            this.PlcResource.Communication.ProcessManager.ExeECATOnlineCompare(_eCATProject);
            // This blocks the calling thread for up to 10000 ms (10 s) while the completion
            // handler runs elsewhere. If no completion arrives in time, a failure is returned.
            System.Threading.SpinWait.SpinUntil(() =>
            {
                return this._onlineComparePassFinished;
            }, 10000);
            // The handler is removed after the wait whether or not it ran. If it did run, it has
            // already removed itself.
            this.PlcResource.Communication.ProcessManager.OnFinishECATOnlineCompare -= OnFinishECATOnlineCompare;
            // A timeout without a completion turns the result into a failure with an empty
            // message.
            if (!this._onlineComparePassFinished)
                this._onlineComparePass = Common.Utility.MyResult<bool>.Failure("");
            return this._onlineComparePass;
        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        public void Update()
        {
            // IsOnline comes from the base class. Nothing is read or pushed to the manager while
            // offline.
            if (!IsOnline) return;
            // Every stored result is cleared first, so a register that cannot be read in this pass
            // does not keep its value from the previous pass.
            this._onlineResult.OnlineResults.ForEach(x => x.ResetResult());
            // The lookup takes the first entry with the given address. With inverse set, the text
            // "False" counts as true; otherwise the text "True" does, in either letter case. A
            // missing entry or a null result gives false in both modes.
            bool GetStatus(int addr, bool inverse = false)
            {
                var info = _onlineResult.OnlineResults.FirstOrDefault(x => x.Address == addr);
                if (inverse) return info?.Result?.Equals("False", StringComparison.OrdinalIgnoreCase) == true;
                return info?.Result?.Equals("True", StringComparison.OrdinalIgnoreCase) == true;
            }
            // The register text is parsed as an int; for example "12" gives 12. A missing entry or
            // text that does not parse gives 0. GetStation works the same way for uint.
            int GetErrorCode(int addr)
            {
                var info = _onlineResult.OnlineResults.FirstOrDefault(x => x.Address == addr);
                return int.TryParse(info?.Result, out int val) ? val : 0;
            }
            uint GetStation(int addr)
            {
                var info = _onlineResult.OnlineResults.FirstOrDefault(x => x.Address == addr);
                return uint.TryParse(info?.Result, out uint val) ? val : 0;
            }

            // _onlineComparePass is the value left by OnlineCompare or by its finish handler. It
            // is copied here so the compare outcome is reported with this poll.
            this._onlineResult.Time = DateTime.Now;
            this._onlineResult.OnlineCompareResult = _onlineComparePass;

            foreach (var item in _onlineResult.OnlineResults)
            {
                // The monitor name joins the adapter's enum name and the address. For example, the
                // Bit adapter at address 100 gives "Bit100".
                var name = item.Adapter.ToString() + item.Address.ToString();
                string val = string.Empty;
                switch (item.Adapter)
                {
                    // Bit registers are read as BOOL and all others as WORD, both in decimal. The
                    // resulting strings are what GetStatus and GetErrorCode parse.
                    case AsCommProcessMgr.Adapter.Bit:
                        {
                            val = this._monitorAdaptor.GetRegisterValue(name,
                                PelreLin.DranoVel.Programming.Utility.Conversion.DisplayFormat.Decimal,
                                PelreLin.DranoVel.Programming.Utility.Conversion.DisplayBit.BOOL,
                                0, false);
                        }
                        break;
                    default:
                        {
                            val = this._monitorAdaptor.GetRegisterValue(name,
                                PelreLin.DranoVel.Programming.Utility.Conversion.DisplayFormat.Decimal,
                                PelreLin.DranoVel.Programming.Utility.Conversion.DisplayBit.WORD,
                                0, false);
                        }
                        break;
                }
                item.SetResult(val);
            }

            // A new OnlineModuleInfo is built on every call and handed to the manager, so nothing
            // from an earlier poll carries over.
            var monitorData = new PelreLin.DranoVel.Network.EtherCAT.Communication.OnlineModuleInfo();

            // Under a simulator driver the compare is always reported as failed, with the
            // localized simulator message, whatever the real compare returned.
            if (this.PlcResource.Communication.Setup.CommgrHelper.IsSimulator(this.PlcResource.Communication.Setup.CommgrSetup.SetupData.DriverName))
            {
                monitorData.OnlineCompareResult.Result = false;
                monitorData.OnlineCompareResult.ErrorMessage = UIFrameworkManager.LanguageManager.GetString("COM_E_SIMULATOR_NOT_SUPPORT_ECAT_ONLINE");
            }
            else
            {
                // An aborted compare has Result false and ReturnValue true, and it is reported as
                // failed. Any other result is copied as it is. The stored error message is used as
                // a localization key, not as display text.
                if (_onlineResult.OnlineCompareResult.Result == false && _onlineResult.OnlineCompareResult.ReturnValue == true)
                    monitorData.OnlineCompareResult.Result = false;
                else
                    monitorData.OnlineCompareResult.Result = _onlineResult.OnlineCompareResult.Result;
                monitorData.OnlineCompareResult.ErrorMessage = UIFrameworkManager.LanguageManager.GetString(_onlineResult.OnlineCompareResult.ErrorMessage);
            }

            // These three flags decide whether the master has started: the ENI status must be set,
            // and so must at least one of the initial success or failure flags.
            var eniFileStatus = GetStatus(AsCommProcessMgr.OnlineResult.AS_FECAT_ENI_STATUS);
            var initSuccessFlag = GetStatus(AsCommProcessMgr.OnlineResult.AS_FECAT_INITIAL_SUCCESS_FLAG);
            var initFailFlag = GetStatus(AsCommProcessMgr.OnlineResult.AS_FECAT_INITIAL_FAIL_FLAG);

            // Master Initial
            monitorData.IsMasterInitial = eniFileStatus && (initSuccessFlag || initFailFlag);
            // For example, an ENI status of true with neither initial flag set means the master
            // has not started. The manager then gets only the compare result, and master and slave
            // status are skipped.
            if (!monitorData.IsMasterInitial)
            {
                this._etherCATManager.UpdateOnlineResult(monitorData);
                return;
            }
            // Master Status
            if (initSuccessFlag && !initFailFlag)
            {
                // Success without failure marks the master as running. If both flags are set,
                // neither branch runs and MasterStatus keeps its default value.
                monitorData.MasterStatus = true;
            }
            else if (!initSuccessFlag && initFailFlag)
            {
                // On failure, the failing station and the error code are also read. A missing or
                // non-numeric register gives 0 for both.
                monitorData.MasterStatus = false;
                monitorData.StationID = GetStation(AsCommProcessMgr.OnlineResult.ERROR_STATION_ID);
                monitorData.ErrorCode = GetErrorCode(AsCommProcessMgr.OnlineResult.ERROR_CODE);
            }
            // Slave Status
            for (int i = 0; i < 8; i++)
            {
                // Stations 1 to 8 read consecutive addresses from STATION_1_8_START and are
                // inverted. For example, i = 0 reads STATION_1_8_START for station 1, which counts
                // as true when the register reads "False". Stations 9 to 16 below follow the same
                // rule.
                bool status = GetStatus(i + AsCommProcessMgr.OnlineResult.STATION_1_8_START, inverse: true);
                monitorData.AddSlaveStatus((uint)(i + 1), status);
            }
            for (int i = 0; i < 8; i++)
            {
                bool status = GetStatus(i + AsCommProcessMgr.OnlineResult.STATION_9_16_START, inverse: true);
                monitorData.AddSlaveStatus((uint)(i + 9), status);
            }
            for (int i = 0; i < 8; i++)
            {
                // Stations 17 to 24 are not inverted, so they count as true only when their
                // register reads "True".
                bool status = GetStatus(i + AsCommProcessMgr.OnlineResult.STATION_17_24_START, inverse: false);
                monitorData.AddSlaveStatus((uint)(i + 17), status);
            }

            // The full status is pushed to the manager only when the master has started; the early
            // return above covers the other case.
            this._etherCATManager.UpdateOnlineResult(monitorData);
        }

        /// <summary>
        /// Adds to monitor.
        /// </summary>
        public void AddToMonitor()
        {
        }

        // Remove Project and Eni files
        private void RemoveProjectAndENIFile()
        {
            // A blank project directory is skipped, so Path.Combine never builds a path relative
            // to the working directory.
            if (string.IsNullOrWhiteSpace(this.PlcResource.ProjectDirectory))
                return;
            var eniXmlPath = System.IO.Path.Combine(this.PlcResource.ProjectDirectory, "eni.xml");
            var eniLzmaPath = System.IO.Path.Combine(this.PlcResource.ProjectDirectory, "eni.lzma");
            var projPath = System.IO.Path.Combine(this.PlcResource.ProjectDirectory, "proj.ecatproj");
            // Each file is deleted only if it exists, so calling this when the files are absent is
            // harmless. It runs before preparation and after each download and compare finishes.
            if (System.IO.File.Exists(eniXmlPath))
                System.IO.File.Delete(eniXmlPath);
            if (System.IO.File.Exists(eniLzmaPath))
                System.IO.File.Delete(eniLzmaPath);
            if (System.IO.File.Exists(projPath))
                System.IO.File.Delete(projPath);
        }
        /// <summary>
        /// Tries the load cache.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="cacheFile">The cache file.</param>
        /// <param name="value">The value.</param>
        /// <returns>The tryloadcache.</returns>
        private bool TryLoadCache<T>(string cacheFile, out T value)
        {
            // Only byte[] and string are loaded. For any other T, the method returns false with
            // the default value even when the file exists.
            if (System.IO.File.Exists(cacheFile))
            {
                if (typeof(T) == typeof(byte[]))
                {
                    var cache = System.IO.File.ReadAllBytes(cacheFile);
                    // byte[] is not IConvertible, but ChangeType returns the value unchanged when
                    // it already has the target type, so the array read from the file comes back
                    // as is.
                    value = (T)Convert.ChangeType(cache, typeof(T));
                    return true;
                }
                else if (typeof(T) == typeof(string))
                {
                    var cache = System.IO.File.ReadAllText(cacheFile);
                    value = (T)Convert.ChangeType(cache, typeof(T));
                    return true;
                }
            }
            // A missing file, or an unsupported type, leaves the out value as default: null for
            // both supported types.
            value = default(T);
            return false;
        }
        /// <summary>
        /// Called when [finish download Ether cat project event].
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="resultStatus">The result status.</param>
        private void OnFinishDownloadECATProjectEvent(string message, CommProcessMgr.ResultStatus resultStatus)
        {
            // The handler removes itself first, so each download finish is handled once per
            // subscription.
            this.PlcResource.Communication.ProcessManager.OnFinishDownloadECATProjectEvent -= OnFinishDownloadECATProjectEvent;
            if (resultStatus == CommProcessMgr.ResultStatus.Success)
            {
                _downloadItem.ProgressStatus = Product.Function.ProgressStatus.Completed;
                _downloadItem.ResultStatus = Product.Function.ResultStatus.Success;
                _downloadItem.Description = string.Empty;
                _downloadItem.SetStatus(Product.Function.DownloadStatus.Success);
            }
            else
            {
                _downloadItem.ProgressStatus = Product.Function.ProgressStatus.Completed;
                _downloadItem.ResultStatus = Product.Function.ResultStatus.Failure;
                _downloadItem.Description = message;
                _downloadItem.SetStatus(Product.Function.DownloadStatus.Failure);
                // The error list text joins the localized "BOP_Download", the localized node name
                // and the device's message, separated by spaces. The Build error list is then
                // shown.
                var itemType = UIFrameworkManager.LanguageManager.GetString("BOP_Download") + " " + UIFrameworkManager.LanguageManager.GetString(NODE_NAME);
                UIFrameworkManager.ErrorListManager.AddItem(
                                UIFramework.Modules.ErrorList.ErrorListType.Build,
                                UIFramework.Modules.ErrorList.ErrorListItemType.Error,
                                itemType + " " + message,
                                UIFrameworkManager.LanguageManager.GetString(NODE_NAME),
                                this.PlcResource.DeviceName,
                                "", null, null, null, null);
                UIFrameworkManager.ErrorListManager.ShowLayout(UIFramework.Modules.ErrorList.ErrorListType.Build);
            }
            // The generated files are removed after both success and failure, so the next
            // preparation starts from an empty set.
            RemoveProjectAndENIFile();
        }

        /// <summary>
        /// Called when [finish upload Ether cat project event].
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="resultStatus">The result status.</param>
        private void OnFinishUploadECATProjectEvent(string message, CommProcessMgr.ResultStatus resultStatus)
        {
            // The handler removes itself first, so each upload finish is handled once per
            // subscription.
            this.PlcResource.Communication.ProcessManager.OnFinishUploadECATProjectEvent -= OnFinishUploadECATProjectEvent;
            // The path has no extension when it is passed to Load; the file deleted at the end of
            // this method adds ".ecatproj".
            var importFileName = System.IO.Path.Combine(this.PlcResource.ProjectDirectory, "proj");
            // For the CAL_3110 master type, the device result is applied only when parameter 601's
            // buffer text contains "AS-FECAT". Otherwise the upload is reported as a success and
            // nothing is loaded.
            if (_masterModuleType == EtherCATComponentAdapter.EtherCATMasterModuleType.EtherCAT_CAL_3110)
            {
                if (_resource.ParameterUnit.GetParameter(string.Format("Param-{0}", 601)).BufferValueText.Contains("AS-FECAT"))
                {
                    if (resultStatus == CommProcessMgr.ResultStatus.Success)
                    {
                        _uploadItem.ProgressStatus = Product.Function.ProgressStatus.Completed;
                        _uploadItem.ResultStatus = Product.Function.ResultStatus.Success;
                        _uploadItem.Description = string.Empty;
                        _uploadItem.SetStatus(Product.Function.UploadStatus.Success);
                        // On success the order matters. The project is loaded with isUpload and
                        // useAlternativeLzma set, then SyncCycleTime is taken from the project the
                        // process manager filled, and then the load-IO-mapping callback runs.
                        this._etherCATManager.Load(importFileName, true, true);
                        this.SyncCycleTime = _eCATProject.SyncCycleTime;
                        this._loadIoMapping();
                    }
                    else
                    {
                        _uploadItem.ProgressStatus = Product.Function.ProgressStatus.Completed;
                        _uploadItem.ResultStatus = Product.Function.ResultStatus.Failure;
                        _uploadItem.Description = message;
                        _uploadItem.SetStatus(Product.Function.UploadStatus.Failure);
                        var itemType = UIFrameworkManager.LanguageManager.GetString("BOP_Upload") + " " + UIFrameworkManager.LanguageManager.GetString(NODE_NAME);
                        UIFrameworkManager.ErrorListManager.AddItem(
                                        UIFramework.Modules.ErrorList.ErrorListType.Build,
                                        UIFramework.Modules.ErrorList.ErrorListItemType.Error,
                                        itemType + " " + message,
                                        UIFrameworkManager.LanguageManager.GetString(NODE_NAME),
                                        this.PlcResource.DeviceName,
                                        "", null, null, null, null);
                        UIFrameworkManager.ErrorListManager.ShowLayout(UIFramework.Modules.ErrorList.ErrorListType.Build);
                    }
                }
                else
                {
                    // This branch marks the upload as successful without reading resultStatus and
                    // without loading any project.
                    _uploadItem.ProgressStatus = Product.Function.ProgressStatus.Completed;
                    _uploadItem.ResultStatus = Product.Function.ResultStatus.Success;
                    _uploadItem.Description = string.Empty;
                    _uploadItem.SetStatus(Product.Function.UploadStatus.Success);
                }
            }
            else
            {
                if (resultStatus == CommProcessMgr.ResultStatus.Success)
                {
                    _uploadItem.ProgressStatus = Product.Function.ProgressStatus.Completed;
                    _uploadItem.ResultStatus = Product.Function.ResultStatus.Success;
                    _uploadItem.Description = string.Empty;
                    _uploadItem.SetStatus(Product.Function.UploadStatus.Success);
                    // The same load sequence as the CAL_3110 success branch, used for every other
                    // master module type.
                    this._etherCATManager.Load(importFileName, true, true);
                    this.SyncCycleTime = _eCATProject.SyncCycleTime;
                    this._loadIoMapping();
                }
                else
                {
                    _uploadItem.ProgressStatus = Product.Function.ProgressStatus.Completed;
                    _uploadItem.ResultStatus = Product.Function.ResultStatus.Failure;
                    _uploadItem.Description = message;
                    _uploadItem.SetStatus(Product.Function.UploadStatus.Failure);
                    var itemType = UIFrameworkManager.LanguageManager.GetString("BOP_Upload") + " " + UIFrameworkManager.LanguageManager.GetString(NODE_NAME);
                    UIFrameworkManager.ErrorListManager.AddItem(
                                    UIFramework.Modules.ErrorList.ErrorListType.Build,
                                    UIFramework.Modules.ErrorList.ErrorListItemType.Error,
                                    itemType + " " + message,
                                    UIFrameworkManager.LanguageManager.GetString(NODE_NAME),
                                    this.PlcResource.DeviceName,
                                    "", null, null, null, null);
                    UIFrameworkManager.ErrorListManager.ShowLayout(UIFramework.Modules.ErrorList.ErrorListType.Build);
                }
            }

            // The uploaded project file is deleted after every outcome, once any load has finished
            // with it.
            importFileName = importFileName + ".ecatproj";
            if (File.Exists(importFileName))
            {
                File.Delete(importFileName);
            }
        }
        /// <summary>
        /// Called when [finish ECAT online compare].
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="resultStatus">The result status.</param>
        private void OnFinishECATOnlineCompare(string message, CommProcessMgr.ResultStatus resultStatus)
        {
            // The handler removes itself, and OnlineCompare also unsubscribes after its wait, so
            // either order leaves no subscription behind.
            this.PlcResource.Communication.ProcessManager.OnFinishECATOnlineCompare -= OnFinishECATOnlineCompare;
            // There are three outcomes. Success gives OK(true). Aborted gives a failure with
            // ReturnValue true. Any other status gives a failure with ReturnValue false. Update
            // uses ReturnValue to recognize the aborted case.
            if (resultStatus == CommProcessMgr.ResultStatus.Success)
                this._onlineComparePass = Common.Utility.MyResult<bool>.OK(true);
            else if (resultStatus == CommProcessMgr.ResultStatus.Aborted)
            {
                this._onlineComparePass = Common.Utility.MyResult<bool>.Failure(message);
                this._onlineComparePass.ReturnValue = true;
            }
            else
            {
                this._onlineComparePass = Common.Utility.MyResult<bool>.Failure(message);
                this._onlineComparePass.ReturnValue = false;
            }
            // The flag is set only after the result is assigned, so the thread waiting in
            // OnlineCompare sees the final result when it stops spinning.
            this._onlineComparePassFinished = true;
            // The files generated for the compare are removed once it finishes. A compare that
            // times out leaves its files until the next preparation deletes them.
            RemoveProjectAndENIFile();
        }
        /// <summary>
        /// Compresses the with LZMA.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="destination">The destination.</param>
        /// <returns><c>true</c> if the compressor was run; otherwise, <c>false</c>.</returns>
        private bool CompressWithLzma(string source, string destination)
        {
            // A missing source file returns false before any process is started.
            if (!System.IO.File.Exists(source))
                return false;//檔案不存在
            try
            {
                // lzma.exe is expected in a ThirdPartyExe folder beside the application's startup
                // path.
                var lzmaFileName = Path.Combine(System.Windows.Forms.Application.StartupPath, "ThirdPartyExe", "lzma.exe");
                var p = new System.Diagnostics.ProcessStartInfo();
                p.CreateNoWindow = true;
                p.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                //將輸出信息重定向
                p.UseShellExecute = false;
                p.RedirectStandardOutput = true;
                p.RedirectStandardError = true;

                p.FileName = lzmaFileName;
                // For example, a source of <dir>\eni.xml and a destination of <dir>\eni.lzma give
                // the arguments: e "<dir>\eni.xml" "<dir>\eni.lzma" -mt2. The quotes keep paths
                // with spaces intact.
                p.Arguments = "e " + "\"" + source + "\"" + " " + "\"" + destination + "\" " + "-mt2";
                // Standard output and standard error are read and then discarded, and the method
                // waits for the process to exit. The exit code is not checked, so true means only
                // that the process ran. PrepareDownloadData then detects a missing eni.lzma when
                // it tries to load it.
                using (var proc = System.Diagnostics.Process.Start(p))
                {
                    var output = proc.StandardOutput.ReadToEnd();
                    var error = proc.StandardError.ReadToEnd();
                    proc.WaitForExit();
                }
            }
            catch (Exception)
            {
                // Any exception, such as a missing executable or a failed start, gives false.
                return false;
            }
            return true;
        }

        #region PlcEtherCAT(PelreLin.DranoVel.Plc.Product.PlcResource resource, PelreLin.DranoVel.Communication.CommProcessMgr.CommProcessManager commProcessManager)

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcEtherCAT" /> class.
        /// </summary>
        /// <param name="masterModuleType">Type of the master module.</param>
        /// <param name="setAsFECATByHw">The set as f ecat by hw.</param>
        /// <param name="saveIoMapping">The save io mapping.</param>
        /// <param name="loadIoMapping">The load io mapping.</param>
        /// <param name="resource">The resource.</param>
        /// <param name="commProcessManager">The comm process manager.</param>
        /// <param name="monitorAdaptor">The monitor adaptor.</param>
        public PlcEtherCAT(EtherCATComponentAdapter.EtherCATMasterModuleType masterModuleType, Action setAsFECATByHw, Action saveIoMapping, Action loadIoMapping, PelreLin.DranoVel.Plc.Product.PlcResource resource, PelreLin.DranoVel.Communication.CommProcessMgr.CommProcessManager commProcessManager, MonitorAdaptor.MonitorAdaptor monitorAdaptor)
            : base(resource)
        {
            // The callbacks are stored for later use. _setAsFECATByHw runs from SetAsFCATCard,
            // _saveIoMapping from PrepareDownloadData, and _loadIoMapping after a successful
            // upload.
            this._masterModuleType = masterModuleType;
            this._setAsFECATByHw = setAsFECATByHw;
            this._saveIoMapping = saveIoMapping;
            this._loadIoMapping = loadIoMapping;
            this._resource = resource;
            // Both the DeviceNameChanged and LanguageChanged subscriptions are removed in Dispose.
            this._resource.DeviceNameChanged += this.DeviceNameChanged;
            // These are placeholder projects; every upload and every PrepareDownloadData call
            // replaces _eCATProject.
            _eCATProject = new AsCommProcessMgr.ECATProject();
            // _onlineResult lasts as long as this object. Its register list is sent and removed in
            // OnlineChange, and its entries are refilled on each Update.
            _onlineResult = new AsCommProcessMgr.OnlineResult();
            _monitorAdaptor = monitorAdaptor;
            PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.LanguageChanged += this.LanguageManager_LanguageChanged;
        }
        /// <summary>
        /// Initials this instance.
        /// </summary>
        /// <returns>True if yes, otherwise false.</returns>
        public bool Initial()
        {
            // Until this method succeeds, _etherCATManager and _treeNodeManager are null. Members
            // such as NetworkId, Save and Compile require it to have run.
            try
            {
                // The database is initialized before the manager is built from it.
                PelreLin.DIAStudio.EtherCATComponentAdapter.Database.DatabaseEnvironmentManager.InitializeDatabase();
                // The component resource receives a PlcOpenEtherCATView, so the component can ask
                // this object to open its view through a weak reference.
                this._etherCATManager = new PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter.EtherCATManager(new PlcEtherCATComponentResource(this._masterModuleType, this.resource, new PlcOpenEtherCATView(this)));
                // Both manager events are forwarded only while enabled and not loading; see the
                // EventManager_ handlers below.
                this._etherCATManager.EventManager.ArAddressesChanged += EventManager_ArAddressesChanged;
                this._etherCATManager.EventManager.DevicesAddressingChanged += EventManager_DevicesAddressingChanged;
                this._deviceInfoManager = new EtherCATComponentAdapter.DeviceInfoManager(this._etherCATManager);
                this._treeNodeManager = new PlcEtherCATTreeManager(this.OpenEtherCATView);
                this._deviceInfoManager.Initial();
                // The component is enabled only after every step above has succeeded.
                IsEnable = true;
                return true;
            }
            catch (Exception ex)
            {
                // The failure is logged and false is returned, and IsEnable is not changed here.
                IO.LogService.Info("Fail to open EtherCAT Component: " + ex.ToString());
            }
            return false;
        }

        #endregion PlcEtherCAT(PelreLin.DranoVel.Plc.Product.PlcResource resource, PelreLin.DranoVel.Communication.CommProcessMgr.CommProcessManager commProcessManager)

        #region Event

        // Event
        /// <summary>
        /// Occurs when [devices addressing changed].
        /// </summary>
        public event EventHandler DevicesAddressingChanged;

        /// <summary>
        /// Occurs when [ar addresses changed].
        /// </summary>
        public event EventHandler ArAddressesChanged;

        #endregion Event

        #region Property

        /// <summary>
        /// Gets the network identifier.
        /// </summary>
        /// <value>The network identifier.</value>
        public Guid NetworkId
        {
            get
            {
                // This requires Initial to have created the manager.
                return this._etherCATManager.NetworkId;
            }
        }

        /// <summary>
        /// Gets the ether cat.
        /// </summary>
        /// <value>The ether cat.</value>
        protected FrameworkElement EtherCATView
        {
            get
            {
                // The view and its view model are built once, on first use. After that, the same
                // instance is returned, and Disable and Dispose close it through its DataContext.
                if (_etherCATView == null)
                {
                    this._etherCATView = new PelreLin.DranoVel.ComponentContainer.View.ContainerView();
                    PelreLin.DranoVel.ComponentContainer.ViewModel.EtherCATContainerViewModel EtherCAT;
                    this._etherCATView.DataContext = EtherCAT = new PelreLin.DranoVel.ComponentContainer.ViewModel.EtherCATContainerViewModel(this._etherCATManager);
                    // The content id comes from the tree node manager, so this property also
                    // requires Initial to have run.
                    EtherCAT.ContentId = this._treeNodeManager.TreeNodeContentId;
                }
                return this._etherCATView;
            }
        }

        /// <summary>
        /// Gets or sets the synchronize cycle time.
        /// </summary>
        /// <value>The synchronize cycle time.</value>
        public ushort SyncCycleTime { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is enable.
        /// </summary>
        /// <value><c>true</c> if this instance is enable; otherwise, <c>false</c>.</value>
        public bool IsEnable { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is project modified.
        /// </summary>
        /// <value><c>true</c> if this instance is project modified; otherwise, <c>false</c>.</value>
        public bool IsProjectModified
        {
            get
            {
                // This reports false while disabled or before Initial, without asking the manager.
                if (!IsEnable || this._etherCATManager == null)
                    return false;
                return this._etherCATManager.IsProjectModified();
            }
        }

        /// <summary>
        /// Gets the i ether cat adapter.
        /// </summary>
        /// <value>The i ether cat adapter.</value>
        public EtherCATComponentAdapter.IEtherCATAdapter IEtherCATAdapter
        {
            get
            {
                // This exposes the manager itself, which is null before Initial.
                return _etherCATManager;
            }
        }
        #endregion Property

        #region PLCEtherCAT Resource Naming

        /// <summary>
        /// This class lets the EtherCAT component ask this object to open its view, while holding
        /// only a weak reference to it.
        /// </summary>
        private class PlcOpenEtherCATView : EtherCATComponentAdapter.IOpenEtherCATView
        {
            #region private member

            /// <summary>
            /// The weak reference does not keep the PlcEtherCAT reachable from the component
            /// resource.
            /// </summary>
            private readonly WeakReference<PlcEtherCAT> _plcEtherCAT;

            #endregion private member

            /// <summary>
            /// PLC EtherCAT Open Ether CAT View
            /// </summary>
            /// <param name="plcEtherCAT"></param>
            public PlcOpenEtherCATView(PlcEtherCAT plcEtherCAT)
            {
                _plcEtherCAT = new WeakReference<PlcEtherCAT>(plcEtherCAT);
            }

            /// <summary>
            /// Open the Ether CAT View
            /// </summary>
            public void OpenEtherCATView()
            {
                PlcEtherCAT plcEtherCAT;
                // The request does nothing once the target has been collected or is disabled.
                if (_plcEtherCAT.TryGetTarget(out plcEtherCAT) && plcEtherCAT.IsEnable)
                {
                    plcEtherCAT.OpenEtherCATView();
                }
            }
        }

        #endregion PLCEtherCAT Resource Naming

        #region IEtherCATAdapterResource Члены

        /// <summary>
        /// On Resource Device Name Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceNameChanged(object sender, EventArgs e)
        {
            // The view's title and the master's user-defined name follow the device's new name.
            this.ReloadDisplayName();
        }
        /// <summary>
        /// Only EtherCatTopology errors are handled. The view opens only when the device exists and
        /// the error's Guid matches this network's id.
        /// </summary>
        public void HandleErrorMessage(PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMessage)
        {
            Guid networkId = errorMessage.Guid;
            if (errorMessage.SourceType != PelreLin.DranoVel.Programming.Utility.Error.SourceType.EtherCatTopology)
                return;
            if (this._resource.IsDeviceExist && this._etherCATManager.NetworkId == networkId)
            {
                this.OpenEtherCATView();
            }
        }
        #endregion IEtherCATAdapterResource Члены

        #region IContextMenu 成員

        /// <summary>
        /// Adds this instance.
        /// </summary>
        public void Add()
        {
        }

        /// <summary>
        /// Determines whether this instance can add.
        /// </summary>
        /// <returns><c>true</c> if this instance can add; otherwise, <c>false</c>.</returns>
        public bool CanAdd()
        {
            // Every Can member of the context-menu and edit interfaces in this class returns
            // false, and the matching action methods have empty bodies, so none of these commands
            // is offered for this node.
            return false;
        }

        /// <summary>
        /// Shows the property.
        /// </summary>
        public void ShowProperty()
        {
        }

        /// <summary>
        /// Determines whether this instance can show property.
        /// </summary>
        /// <returns><c>true</c> if this instance can show property; otherwise, <c>false</c>.</returns>
        public bool CanShowProperty()
        {
            return false;
        }

        #endregion IContextMenu 成員

        #region IEdit 成員

        /// <summary>
        /// Imports this instance.
        /// </summary>
        public void Import()
        {
        }

        /// <summary>
        /// Determines whether this instance can import.
        /// </summary>
        /// <returns><c>true</c> if this instance can import; otherwise, <c>false</c>.</returns>
        public bool CanImport()
        {
            return false;
        }

        /// <summary>
        /// Exports this instance.
        /// </summary>
        public void Export()
        {
        }

        /// <summary>
        /// Determines whether this instance can export.
        /// </summary>
        /// <returns><c>true</c> if this instance can export; otherwise, <c>false</c>.</returns>
        public bool CanExport()
        {
            return false;
        }

        /// <summary>
        /// Redoes this instance.
        /// </summary>
        public void Redo()
        {
        }

        /// <summary>
        /// Determines whether this instance can redo.
        /// </summary>
        /// <returns><c>true</c> if this instance can redo; otherwise, <c>false</c>.</returns>
        public bool CanRedo()
        {
            return false;
        }

        /// <summary>
        /// Undoes this instance.
        /// </summary>
        public void Undo()
        {
        }

        /// <summary>
        /// Determines whether this instance can undo.
        /// </summary>
        /// <returns><c>true</c> if this instance can undo; otherwise, <c>false</c>.</returns>
        public bool CanUndo()
        {
            return false;
        }

        /// <summary>
        /// Determines whether this instance can copy.
        /// </summary>
        /// <returns><c>true</c> if this instance can copy; otherwise, <c>false</c>.</returns>
        public bool CanCopy()
        {
            return false;
        }

        /// <summary>
        /// Copies this instance.
        /// </summary>
        public void Copy()
        {
        }

        /// <summary>
        /// Determines whether this instance can delete.
        /// </summary>
        /// <returns><c>true</c> if this instance can delete; otherwise, <c>false</c>.</returns>
        public bool CanDelete()
        {
            return false;
        }

        /// <summary>
        /// Deletes this instance.
        /// </summary>
        public void Delete()
        {
        }

        /// <summary>
        /// Determines whether this instance can cut.
        /// </summary>
        /// <returns><c>true</c> if this instance can cut; otherwise, <c>false</c>.</returns>
        public bool CanCut()
        {
            return false;
        }

        /// <summary>
        /// Cuts this instance.
        /// </summary>
        public void Cut()
        {
        }

        /// <summary>
        /// Determines whether this instance can paste.
        /// </summary>
        /// <returns><c>true</c> if this instance can paste; otherwise, <c>false</c>.</returns>
        public bool CanPaste()
        {
            return false;
        }

        /// <summary>
        /// Pastes this instance.
        /// </summary>
        public void Paste()
        {
        }

        #endregion IEdit 成員

        #region IDeviceStateAdapter

        /// <summary>
        /// Enables this instance.
        /// </summary>
        public virtual void Enable()
        {
            if (IsEnable = true)
                if (this._treeNodeManager != null)
                {
                    // Enable gives the tree node OpenEtherCATView as its action; Disable gives it
                    // SetAsFCATCard instead.
                    this._treeNodeManager.EnableEtherCATNode(OpenEtherCATView);
                }
        }

        /// <summary>
        /// Determines whether this instance can enable.
        /// </summary>
        /// <returns><c>true</c> if this instance can enable; otherwise, <c>false</c>.</returns>
        public virtual bool CanEnable()
        {
            // Enable is offered only while disabled; CanDisable is the exact opposite.
            return !IsEnable;
        }

        /// <summary>
        /// Disables this instance.
        /// </summary>
        public virtual void Disable()
        {
            // The flag is cleared first, so event forwarding and OpenEtherCATView stop at once.
            // Then the tree node switches to the card-insertion prompt, all nodes are cleared, and
            // an open editor is closed.
            IsEnable = false;
            if (this._treeNodeManager != null)
            {
                this._treeNodeManager.DisableEtherCATNode(SetAsFCATCard);
            }
            if (this._etherCATManager != null)
            {
                _etherCATManager.ClearAllNodes();
            }
            if (this._etherCATView != null)
            {
                var editor = this._etherCATView.DataContext as ComponentContainer.ViewModel.EtherCATContainerViewModel;
                if (editor != null)
                {
                    editor.Close();
                }
            }
        }

        /// <summary>
        /// Determines whether this instance can disable.
        /// </summary>
        /// <returns><c>true</c> if this instance can disable; otherwise, <c>false</c>.</returns>
        public virtual bool CanDisable()
        {
            // Disable is offered only while enabled.
            return IsEnable;
        }

        #endregion IDeviceStateAdapter

        #region ITreeNode

        /// <summary>
        /// Appends the tree node.
        /// </summary>
        /// <param name="sourceNode">The source node.</param>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            if (this._treeNodeManager != null)
            {
                // Before Initial there is no tree node manager, and the call does nothing.
                this._treeNodeManager.AppendEtherCATTreeNode(sourceNode);
            }
        }

        #endregion ITreeNode

        #region IEtherCATAdapter

        /// <summary>
        /// Saves the specified full path.
        /// </summary>
        /// <param name="fullPath">The full path.</param>
        public void Save(string fullPath)
        {
            // This requires Initial to have run.
            this._etherCATManager.Save(fullPath);
        }

        /// <summary>
        /// Gets all esi install path.
        /// </summary>
        /// <returns>IEnumerable&lt;System.ValueTuple&lt;System.String, System.String&gt;&gt;.</returns>
        public virtual IEnumerable<(string, string)> GetAllEsiInstallPath()
        {
            // This returns the manager's list for modules that are in use; it requires Initial to
            // have run.
            return _etherCATManager.GetUniqueListWhenModuleIsInUsed();
        }

        /// <summary>
        /// Saves the io mapping.
        /// </summary>
        /// <param name="ioMappings">The io mappings.</param>
        public void SaveIoMapping(Dictionary<Guid, List<(ulong, ulong, uint, string, string)>> ioMappings)
        {
            this._etherCATManager.SaveIoMapping(ioMappings);
        }

        /// <summary>
        /// Loads the specified full path.
        /// </summary>
        /// <param name="fullPath">The full path.</param>
        /// <param name="isUpload">if set to <c>true</c> [is upload].</param>
        /// <param name="useAlternativeLzma">if set to <c>true</c> [use alternative LZMA].</param>
        /// <returns><c>true</c> if the project was loaded; otherwise, <c>false</c>.</returns>
        public bool Load(string fullPath, bool isUpload, bool useAlternativeLzma)
        {
            try
            {
                // While _loadingProject is set, the DevicesAddressingChanged and
                // ArAddressesChanged events from the manager are not forwarded. The finally block
                // clears the flag after both success and failure. An exception is logged and gives
                // false.
                this._loadingProject = true;
                return this._etherCATManager.Load(fullPath, isUpload, useAlternativeLzma);
            }
            catch (Exception ex)
            {
                this._loadingProject = false;
                IO.LogService.Info("Fail to load EtherCAT Component: " + ex.ToString());
            }
            finally
            {
                this._loadingProject = false;
            }
            return false;
        }

        /// <summary>
        /// Checks the topology is inorder and ask reorder.
        /// </summary>
        /// <returns>MyResult.</returns>
        public Common.Utility.MyResult CheckTopologyIsInorderAndAskReorder()
        {
            var ret = this._etherCATManager.CheckTopologyIsInorderAndAskReorder();
            // The first item converts to bool. When it is false, its error message is returned as
            // a failure and the view is not opened.
            if (!(bool)ret.Item1)
                return Common.Utility.MyResult.Failure(ret.Item1.ErrorMessage);
            if (ret.Item2)
            {
                // When the manager asks for a reorder, the view is opened on the UI dispatcher,
                // and any exception there is dropped. Without an application object, the view is
                // opened directly on the calling thread.
                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        try
                        {
                            this.OpenEtherCATView();
                        }
                        catch (Exception)
                        {
                        }
                    });
                }
                else
                {
                    this.OpenEtherCATView();
                }
            }
            return Common.Utility.MyResult.OK();
        }

        /// <summary>
        /// Compiles the specified error messages.
        /// </summary>
        /// <param name="errorMessages">The error messages.</param>
        /// <returns><c>true</c> if the compilation succeeded; otherwise, <c>false</c>.</returns>
        public bool Compile(out IEnumerable<(UIFramework.Modules.ErrorList.ErrorListItemType, string)> errorMessages)
        {
            // This requires Initial to have run.
            return this._etherCATManager.Compile(out errorMessages);
        }

        /// <summary>
        /// Loads the io mapping.
        /// </summary>
        /// <param name="ioMappings">The io mappings.</param>
        public void LoadIoMapping(ref Dictionary<Guid, List<(ulong, ulong, uint, string, string)>> ioMappings)
        {
            this._etherCATManager.LoadIoMapping(ref ioMappings);
        }

        /// <summary>
        /// Generates the ecat tag infos by sec name.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>Dictionary&lt;System.Int32, EcatTagInfo&gt;.</returns>
        public Dictionary<int, PelreLin.DranoVel.Network.EtherCAT.EcatTagInfo> GenerateEcatTagInfosBySecName(out string message)
        {
            return this._etherCATManager.GenerateEcatTagInfosBySecName(out message);
        }

        /// <summary>
        /// Changes the name of the master node.
        /// </summary>
        /// <param name="newName">The new name.</param>
        public void ChangeMasterNodeName(string newName)
        {
            this._etherCATManager.ChangeMasterNodeName(newName);
        }

        /// <summary>
        /// Changes the type of the master module.
        /// </summary>
        /// <param name="etherCATMasterModuleType">Type of the ether cat master module.</param>
        public void ChangeMasterModuleType(EtherCATComponentAdapter.EtherCATMasterModuleType etherCATMasterModuleType)
        {
            this._etherCATManager.ChangeMasterModuleType(etherCATMasterModuleType);
        }

        /// <summary>
        /// Ethers the cat tag type transfer.
        /// </summary>
        /// <param name="eDataType">Type of the e data.</param>
        /// <returns>System.String.</returns>
        static public string EtherCATTagTypeTransfer(string eDataType)
        {
            // The comparison is exact and case-sensitive. For example, "BIT4" gives "WORD",
            // "UINT24" gives "DWORD", "SINT" gives "INT" and "INT48" gives "LINT", while "bool" or
            // any name not listed gives null.
            if (eDataType == "BOOL" || eDataType == "BIT")
            {
                return "BOOL";
            }
            else if (eDataType == "BYTE" || eDataType == "WORD" || eDataType == "BIT1" || eDataType == "BIT2" || eDataType == "BIT3"
                || eDataType == "BIT4" || eDataType == "BIT5" || eDataType == "BIT6" || eDataType == "BIT7" || eDataType == "BIT8"
                || eDataType == "BITARR8" || eDataType == "BITARR16" || eDataType == "USINT" || eDataType == "UINT")
            {
                return "WORD";
            }
            else if (eDataType == "DWORD" || eDataType == "BITARR32" || eDataType == "UINT24" || eDataType == "UDINT")
            {
                return "DWORD";
            }
            else if (eDataType == "SINT" || eDataType == "INT")
            {
                return "INT";
            }
            else if (eDataType == "DINT" || eDataType == "INT24")
            {
                return "DINT";
            }
            else if (eDataType == "INT40" || eDataType == "INT48" || eDataType == "INT56" || eDataType == "LINT")
            {
                return "LINT";
            }
            else if (eDataType == "UINT40" || eDataType == "UINT48" || eDataType == "UINT56" || eDataType == "ULINT")
            {
                return "LWORD";
            }
            else if (eDataType == "REAL" || eDataType == "REAL32")
            {
                return "REAL";
            }
            return null;
        }

        /// <summary>
        /// Determines whether [is support PLC ECAT by DDF serial number] [the specified serial number].
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>System.Boolean.</returns>
        static public bool IsSupportPlcECATByDdfSerialNumber(string serialNumber)
        {
            // The match is an exact, case-sensitive string comparison against eight fixed values.
            // For example, "0x3000" is supported, but "0X3000" and "0x3006" are not.
            if (serialNumber == "0x3000" || serialNumber == "0x3001" || serialNumber == "0x3002" || serialNumber == "0x3003" ||
                serialNumber == "0x3005" || serialNumber == "0x3004" || serialNumber == "0x3050" || serialNumber == "0x0024")
                return true;
            else
                return false;
        }
        #endregion IEtherCATAdapter

        #region NodeName

        /// <summary>
        /// The node name
        /// </summary>
        public static string NODE_NAME = "HWC_ETHERCAT";

        #endregion NodeName

        #region private

        /// <summary>
        /// The ether cat manager
        /// </summary>
        private EtherCATComponentAdapter.IEtherCATAdapter _etherCATManager;

        /// <summary>
        /// The node manager
        /// </summary>
        private PlcEtherCATTreeManager _treeNodeManager;

        /// <summary>
        /// The device information manager
        /// </summary>
        private EtherCATComponentAdapter.DeviceInfoManager _deviceInfoManager;

        /// <summary>
        /// The ether cat view
        /// </summary>
        private FrameworkElement _etherCATView;

        /// <summary>
        /// The resource
        /// </summary>
        private PelreLin.DranoVel.Plc.Product.PlcResource _resource;

        /// <summary>
        /// Type of the master module
        /// </summary>
        private EtherCATComponentAdapter.EtherCATMasterModuleType _masterModuleType;

        /// <summary>
        /// The set as f ecat by hw
        /// </summary>
        private Action _setAsFECATByHw;

        /// <summary>
        /// The save io mapping
        /// </summary>
        private Action _saveIoMapping;

        /// <summary>
        /// The load io mapping
        /// </summary>
        private Action _loadIoMapping;

        #endregion private

        #region IDisposable Members

        #region IDisposable Support

        /// <summary>
        /// The disposed value
        /// </summary>
        private bool disposedValue = false; // 偵測多餘的呼叫

        /// <summary>
        /// The loading project
        /// </summary>
        private bool _loadingProject;

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes later calls do nothing.
            if (!disposedValue)
            {
                // Clearing the events drops every outside subscriber, so nothing is forwarded
                // after disposal.
                this.DevicesAddressingChanged = null;
                this.ArAddressesChanged = null;

                // The callbacks are released and the component is disabled before the view and
                // manager are torn down.
                this._setAsFECATByHw = null;
                this._saveIoMapping = null;
                this._loadIoMapping = null;
                this.IsEnable = false;
                if (PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager != null)
                {
                    // The language manager is checked for null because it may already be gone
                    // during shutdown.
                    PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.LanguageChanged -= this.LanguageManager_LanguageChanged;
                }
                if (this._etherCATView != null)
                {
                    var editor = this._etherCATView.DataContext as ComponentContainer.ViewModel.EtherCATContainerViewModel;
                    if (editor != null)
                    {
                        editor.Close();
                    }
                }
                if (this._etherCATManager != null)
                {
                    // The manager is disposed only if Initial created it.
                    this._etherCATManager.Dispose();
                }
                // This removes the subscription made in the constructor.
                this._resource.DeviceNameChanged -= this.DeviceNameChanged;
                this.disposedValue = true;
            }
        }

        // C# 加入這個程式碼的目的在正確實作可處置的樣式。

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public virtual void Dispose()
        {
            // 加入這個程式碼的目的在正確執行「已配置」的樣式。
            Dispose(true);
            // Dispose(true) does all the work; there is no finalizer work to run afterwards.
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Support

        #endregion IDisposable Members

        #region private method

        /// <summary>
        /// Handles the devices addressing changed event of the EtherCAT manager.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void EventManager_DevicesAddressingChanged(object sender, EventArgs e)
        {
            // Events raised while Load runs are not forwarded, and neither are any raised while
            // disabled.
            if (this._loadingProject)
                return;
            if (IsEnable)
            {
                this.DevicesAddressingChanged?.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Handles the ar addresses changed event of the EtherCAT manager.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void EventManager_ArAddressesChanged(object sender, EventArgs e)
        {
            if (this._loadingProject)
                return;
            if (IsEnable)
            {
                this.ArAddressesChanged?.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Opens the EtherCAT view.
        /// </summary>
        private void OpenEtherCATView()
        {
            // Nothing opens while disabled, and this applies to every path that reaches here: the
            // tree node, errors, reordering and the card prompt.
            if (!IsEnable)
                return;
            try
            {
                string token;
                // Auto-test mode is set from whether an auto-test token is present, before the
                // view is opened.
                PelreLin.DIAStudio.EtherCATComponentAdapter.Database.Project.ProjectInfo.SetAutoTestMode(PelreLin.DIAStudio.EtherCATComponentAdapter.Database.Project.ProjectInfo.HasAutoTestToken(out token));
                // The loading indicator is stopped in finally, so an exception from building or
                // docking the view still clears it; the exception itself is not caught.
                UIFrameworkManager.LoadingDecoratorManager.Start(null, null);
                UIFrameworkManager.LayoutManager.AddDocumentPanel(this.EtherCATView, true);
                this.ReloadDisplayName();
            }
            finally
            {
                UIFrameworkManager.LoadingDecoratorManager.Stop(null);
            }
        }

        /// <summary>
        /// Asks whether to insert the EtherCAT function card and opens the view.
        /// </summary>
        private void SetAsFCATCard()
        {
            // Nothing happens while the device is online.
            if (this._resource.Device.IsOnLine)
                return;
            var caption = UIFrameworkManager.LanguageManager.GetString("HWC_HWconfig") + ": ";
            var message = string.Format(UIFrameworkManager.LanguageManager.GetString("HWC_CONFIRM_AUTO_INSERT_FC"), "AS-FECAT");
            // The question is shown with Yes and No buttons, with Yes as the default button.
            var result = UIFramework.Modules.MessageBox.MessageBoxService.Show(
                caption + "\r\n" + message,
                UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxQuestion"),
                "",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                UIFramework.Modules.MessageBox.ButtonType.Yes);
            if (result == MessageBoxResult.Yes)
            {
                // The hardware callback runs before the view is opened. OpenEtherCATView still
                // returns at once unless IsEnable is true by then.
                this._setAsFECATByHw();
                this.OpenEtherCATView();
            }
        }

        /// <summary>
        /// Reloads the display name of the EtherCAT view.
        /// </summary>
        private void ReloadDisplayName()
        {
            // The name is refreshed only when the device exists and the view has been built.
            if (this._resource.IsDeviceExist && this._etherCATView != null)
            {
                var editor = this._etherCATView.DataContext as ComponentContainer.ViewModel.EtherCATContainerViewModel;
                if (editor != null)
                {
                    // For example, a device named PLC1 gives "PLC1 " followed by the localized
                    // node name. The master's user-defined name is set to the device name itself.
                    editor.DisplayName = this._resource.DeviceName + " " + UIFrameworkManager.LanguageManager.GetString(NODE_NAME);
                    this._etherCATManager.ChangeMasterUserDefineName(this._resource.DeviceName);
                }
            }
        }

        #endregion private method

        #region localization
        /// <summary>
        /// On a language change, the view title is refreshed, and existing upload and download
        /// items are rebuilt so that their category text uses the new language.
        /// </summary>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            this.ReloadDisplayName();
            if (_uploadItem != null)
            {
                // Clearing the field forces GetUploadItem to create a new item. The new item
                // replaces the old one in this object only; anything still holding the old item
                // keeps it.
                _uploadItem = null;
                GetUploadItem();
            }
            if (_downloadItem != null)
            {
                _downloadItem = null;
                GetDownloadItem();
            }
        }
        #endregion
    }
}
