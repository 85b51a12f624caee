/*
 * Manages the axis configuration of one device and shows its axes as tree nodes. The constructor
 * maps the product name to a machine type and loads the matching XML config and DDF file into a
 * `DevicePackageAxis` manager. It then hooks identifier-check events and builds the root tree
 * node. `IsSupported` becomes true only if every constructor step succeeds; otherwise `Package`,
 * `MainNode` and the storage and communication views may stay null. File load/save goes through
 * the manager's `IManagerFile` view, and device download/upload goes through the process manager
 * using its `ICommunicationData` view. After data is loaded or uploaded, the axis child nodes are
 * rebuilt on the dispatcher captured at construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Threading;


using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;

using PelreLin.Component.Motion.Axis.Model;

using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Resources;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

using PelreLin.Designer.Application.Package.Axis;

namespace PelreLin.DranoVel.Motion.Universal
{
    public class AxisService : IAxisService, IDisposable
    {
        /// <summary>
        /// Captured from the constructing thread; `Validate`, `Restore` and `RestoreAsync` marshal
        /// tree and UI work onto this dispatcher.
        /// </summary>
        private readonly Dispatcher _currentDispatcher = Dispatcher.CurrentDispatcher;
        /// <summary>
        /// `IsSupported` is tested first, so `Package` is never touched when the constructor
        /// stopped early. Example: with `SupportMaxGroupNumber` 8 and 8 axes already present, the
        /// count test fails and `CanAdd` is false.
        /// </summary>
        public bool CanAdd => this.IsSupported && this.Package.CanAddAndDelete() && this.Package.Manager.GetAxes().Count() < this.Package.Manager.Properties.SupportMaxGroupNumber;
        public DeviceBase Device { get; }
        public bool IsOnline
        {
            get
            {
                return this._isOnline;
            }
            private set
            {
                // The package is told about the online state only when the value actually changes.
                if (this._isOnline != value)
                {
                    this._isOnline = value;
                    this.Package.SetOnlineState(value);
                }
            }
        }
        public bool IsSupported { get; }
        public AxisMotherTreeNodeItem MainNode { get; }
        public DevicePackageAxis Package { get; }
        ITreeNodeItem IMotionService.MainNode => this.MainNode;
        private readonly ICommunicationData _communicationData;
        private readonly AxisAppImpFuncObject _function;
        private bool _isDisposed;
        private bool _isOnline;
        private readonly IAxisProcessManager _processManager;
        private readonly IManagerFile _storage;

        /// <summary>
        /// Maps the product subseries or type string to the machine type key, which also names the
        /// config file. With one entry, any other product leaves the service unsupported. Lookup
        /// uses the default case-sensitive string comparer.
        /// </summary>
        private static readonly IDictionary<string, string> _deviceNameMap = new Dictionary<string, string>
        {
            [@"DVP-ES3"] = @"DVPES3"
        };

        public AxisService(DeviceBase device, IAxisProcessManager processManager, ITreeViewManager treeViewManager)
        {
            this.Device = device;

            // `ProdSubseries` is preferred and `ProdType` is used only when it is null. An
            // unmapped product returns with `Device` set and everything else left at defaults.
            if (!_deviceNameMap.TryGetValue(device.DeviceDescription.Product.ProdSubseries ?? device.DeviceDescription.Product.ProdType, out var machineType))
            {
                return;
            }
            // Returning here happens before `Package` is created, so `Dispose` must tolerate a
            // null `Package` and `MainNode`.
            if (processManager == null)
            {
                return;
            }
            this._processManager = processManager;

            this.Package = new DevicePackageAxis();

            if (!this.Package.IsSupportMachineType(machineType))
            {
                return;
            }

            try
            {
                // For machine type "DVPES3" this resolves to Data/Sys/Axis/DVPES3_AxisConfig.xml
                // under the application location.
                string fileName = Path.Combine(ResourcePath.ApplicationLocation, @"Data", @"Sys", @"Axis", $@"{machineType}_AxisConfig.xml");
                if (!File.Exists(fileName))
                {
                    return;
                }
                // The DDF path is found from the device's QIP code; the third out value is not
                // needed.
                if (!DdfManager.TryGetDdfFilePath(device.DeviceDescription.QIPCode, out var ddfFullPath, out _))
                {
                    return;
                }
                // Any exception from reading or manager creation is logged and swallowed below,
                // leaving the service unsupported instead of failing construction.
                this.Package.CreateManager(machineType, ddfFullPath, File.ReadAllText(fileName));
            }
            catch (Exception ex)
            {
                LogService.Error(@"Unexpected exception.", ex);
                return;
            }

            // Both views use `as`, so they may be null; `Load`/`Save` and `Download`/`Upload` then
            // throw `NotSupportedException`.
            this._storage = this.Package.Manager as IManagerFile;
            this._communicationData = this.Package.Manager as ICommunicationData;
            this._function = this.Package.Manager.AppImpFuncObj as AxisAppImpFuncObject;
            if (this._function == null)
            {
                return;
            }

            // These four events are answered by the private identifier methods below and are
            // detached again in `Dispose`.
            this._function.IsIdentifierNameRuleValidEvent += this.IsIdentifierNameRuleValid;
            this._function.IsIdentifierNameRepeatEvent += this.IsIdentifierNameRepeat;
            this._function.IsIdentifierModifyValidEvent += this.IsIdentifierModifyValid;
            this._function.GetIdentifierRegularExpressionEvent += this.GetIdentifierRegularExpression;

            this.MainNode = new AxisMotherTreeNodeItem(this, this._function, treeViewManager);

            // Going through the setter pushes the initial state into the package, but only when
            // the device is online, because `_isOnline` starts false.
            this.IsOnline = device.IsOnLine;
            this.Device.DataChanged += this.OnDeviceDataChanged;

            // When the manager does not allow adding axes, its fixed axis set is shown right away.
            // Otherwise nodes appear only after `Load` or an upload.
            if (this.Package.Manager.Properties.IsSupportAddAxis is false)
            {
                foreach (var axis in this.Package.Manager.GetAxes())
                {
                    _ = new AxisTreeNodeItem(this.MainNode, this.Create(axis), true);
                }
            }

            // Set last, so it is true only after every earlier check and setup step passed.
            this.IsSupported = true;
        }

        /// <summary>
        /// The finalizer path only marks the object disposed; events, nodes and the package are
        /// released only by an explicit `Dispose`.
        /// </summary>
        ~AxisService()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Pastes serialized axis text into the package and wraps only the first pasted axis.
        /// Returns null when adding is not allowed, the source is null, or nothing was pasted.
        /// </summary>
        public IAxisItem CopyFrom(string source)
        {
            if (!this.CanAdd || source == null)
            {
                return null;
            }

            var copiedData = this.Package.Paste(source).FirstOrDefault();
            if (copiedData == null)
            {
                return null;
            }

            return new AxisItem(this, copiedData, true);
        }
        /// <summary>
        /// Copies the source axis value into the package's copy format and pastes it back,
        /// producing a new axis from an existing one.
        /// </summary>
        public IAxisItem CopyFrom(IAxisItem source)
        {
            if (!this.CanAdd || source == null)
            {
                return null;
            }

            var copiedData = this.Package.Paste(this.Package.Copy(new[] { source.Value })).FirstOrDefault();
            if (copiedData == null)
            {
                return null;
            }

            return new AxisItem(this, copiedData, true);
        }
        /// <summary>
        /// The package decides whether an axis can be added; on failure this returns null.
        /// </summary>
        public IAxisItem Create()
        {
            if (this.Package.AddAxis(out var axis, out var view) is false)
            {
                return null;
            }
            return new AxisItem(this, axis, view, true, true);
        }
        /// <summary>
        /// Wraps an existing setting without adding anything to the package; used when tree nodes
        /// are rebuilt from the manager's axes.
        /// </summary>
        public IAxisItem Create(IAxisSetting value)
        {
            return new AxisItem(this, value, true);
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        public void Download(string id, string password, CancellationToken cancellationToken = default)
        {
            // The cast chooses the callback overload; a bare null would be ambiguous with the
            // `DeviceInfomation` overload that has the same parameter count.
            this.Download(id, password, (ReportProgressDelegate)null, cancellationToken);
        }
        public void Download(string id, string password, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            if (this._communicationData == null)
            {
                throw new NotSupportedException();
            }
            // The communication payload is rebuilt from the current object on every download, so
            // it reflects the latest edits.
            this._processManager.DownloadAxis(id, password, this._communicationData.CreateCommunicationDataFromObject(), reportCallback, cancellationToken);
        }
        public void Download(string id, string password, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default)
        {
            // With `deviceInformation` in its own position, a plain null can only bind to the
            // callback parameter, so no cast is needed.
            this.Download(id, password, deviceInformation, null, cancellationToken);
        }
        public void Download(string id, string password, DeviceInfomation deviceInformation, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            if (this._communicationData == null)
            {
                throw new NotSupportedException();
            }
            this._processManager.DownloadAxis(id, password, this._communicationData.CreateCommunicationDataFromObject(), deviceInformation, reportCallback, cancellationToken);
        }
        public Task DownloadAsync(string id, string password, CancellationToken cancellationToken = default)
        {
            return this.DownloadAsync(id, password, (ReportProgressAsyncDelegate)null, cancellationToken);
        }
        public async Task DownloadAsync(string id, string password, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            if (this._communicationData == null)
            {
                throw new NotSupportedException();
            }
            await this._processManager.DownloadAxisAsync(id, password, this._communicationData.CreateCommunicationDataFromObject(), reportCallback, cancellationToken);
        }
        public Task DownloadAsync(string id, string password, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default)
        {
            return this.DownloadAsync(id, password, deviceInformation, null, cancellationToken);
        }
        public async Task DownloadAsync(string id, string password, DeviceInfomation deviceInformation, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            if (this._communicationData == null)
            {
                throw new NotSupportedException();
            }
            await this._processManager.DownloadAxisAsync(id, password, this._communicationData.CreateCommunicationDataFromObject(), deviceInformation, reportCallback, cancellationToken);
        }
        /// <summary>
        /// Compares the caller's checksum with the current axis data checksum, cast to `int`;
        /// throws when the manager has no communication view.
        /// </summary>
        public bool IsSynchronized(int checksum)
        {
            if (this._communicationData == null)
            {
                throw new NotSupportedException();
            }
            return checksum == (int)this._communicationData.GetAxisDataCheckSum;
        }
        public void Load(byte[] data)
        {
            if (this._storage == null)
            {
                throw new NotSupportedException();
            }

            try
            {
                // A null buffer returns from inside the try, which leaves the method, so the
                // existing nodes stay untouched.
                if (data == null)
                {
                    return;
                }

                // `ToList` takes a snapshot so nodes can be removed from `Nodes` while iterating.
                foreach (var treeNode in this.MainNode.Nodes.OfType<AxisTreeNodeItem>().ToList())
                {
                    this.MainNode.Nodes.Remove(treeNode);
                    treeNode.Dispose();
                }
                this._storage.LoadFileData(data);
            }
            catch (PLCTypeNotConsistentException)
            {

            }
            catch (Exception ex)
            {
                LogService.Error(@"Unexpected exception.", ex);
            }

            // Runs even after a caught exception, so the tree always matches the manager's current
            // axes.
            foreach (var axis in this.Package.Manager.GetAxes())
            {
                _ = new AxisTreeNodeItem(this.MainNode, this.Create(axis), true);
            }
        }
        public void Load(string filePath)
        {
            byte[] data;
            try
            {
                // A missing file returns quietly, while read errors are logged and rethrown to the
                // caller.
                if (!File.Exists(filePath))
                {
                    return;
                }
                data = File.ReadAllBytes(filePath);
            }
            catch (Exception ex)
            {
                LogService.Error(@"Unexpected exception.", ex);
                throw;
            }
            this.Load(data);
        }
        public byte[] Save()
        {
            if (this._storage == null)
            {
                throw new NotSupportedException();
            }

            try
            {
                var bytes = this._storage.CreateSaveFileData();
                // The modified flag is cleared only after serialization succeeds; on an exception
                // it stays set.
                this.Package.SetProjectModifiedToFalse();
                return bytes;
            }
            catch (Exception ex)
            {
                LogService.Error(@"Unexpected exception.", ex);
                throw;
            }
        }
        public void Save(string filePath)
        {
            // Serializing before the file is opened means a failure here leaves the existing file
            // unchanged.
            var bytes = this.Save();
            try
            {
                // `OpenOrCreate` does not truncate, so a longer old file must be cut back.
                // Example: old file 100 bytes, new data 60 bytes; after writing, the length is
                // still 100, so `SetLength(60)` trims it.
                using var stream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                stream.Write(bytes, 0, bytes.Length);
                if (stream.Length != bytes.Length)
                {
                    stream.SetLength(bytes.Length);
                }
            }
            catch (Exception ex)
            {
                LogService.Error(@"Unexpected exception.", ex);
                throw;
            }
        }
        public void Upload(string id, string password, CancellationToken cancellationToken = default)
        {
            this.Upload(id, password, (ReportProgressDelegate)null, cancellationToken);
        }
        public void Upload(string id, string password, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            if (this._processManager == null || this._communicationData == null)
            {
                throw new NotSupportedException();
            }
            // The uploaded bytes are restored into the manager, and the tree is rebuilt on the
            // dispatcher thread.
            this.Restore(this._processManager.UploadAxis(id, password, reportCallback, cancellationToken), cancellationToken);
        }
        public void Upload(string id, string password, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default)
        {
            this.Upload(id, password, deviceInformation, null, cancellationToken);
        }
        public void Upload(string id, string password, DeviceInfomation deviceInformation, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            if (this._processManager == null || this._communicationData == null)
            {
                throw new NotSupportedException();
            }
            this.Restore(this._processManager.UploadAxis(id, password, deviceInformation, reportCallback, cancellationToken), cancellationToken);
        }
        public Task UploadAsync(string id, string password, CancellationToken cancellationToken = default)
        {
            return this.UploadAsync(id, password, (ReportProgressAsyncDelegate)null, cancellationToken);
        }
        public async Task UploadAsync(string id, string password, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            if (this._processManager == null || this._communicationData == null)
            {
                throw new NotSupportedException();
            }
            // The upload is awaited first; `RestoreAsync` then applies the data and queues the
            // tree rebuild.
            var data = await this._processManager.UploadAxisAsync(id, password, reportCallback, cancellationToken);
            await this.RestoreAsync(data, cancellationToken);
        }
        public Task UploadAsync(string id, string password, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default)
        {
            return this.UploadAsync(id, password, deviceInformation, null, cancellationToken);
        }
        public async Task UploadAsync(string id, string password, DeviceInfomation deviceInformation, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            if (this._processManager == null || this._communicationData == null)
            {
                throw new NotSupportedException();
            }
            var data = await this._processManager.UploadAxisAsync(id, password, deviceInformation, reportCallback, cancellationToken);
            await this.RestoreAsync(data, cancellationToken);
        }
        public void Validate()
        {
            // On the dispatcher thread validation runs directly. From any other thread, `Invoke`
            // blocks until the re-entered `Validate` takes this first branch.
            if (this._currentDispatcher.CheckAccess())
            {
                this.ValidateInteral();
            }
            else
            {
                this._currentDispatcher.Invoke(this.Validate);
            }
        }
        public Task ValidateAsync(CancellationToken cancellationToken = default)
        {
            // Always queued at `Send` priority, even from the dispatcher thread; the task finishes
            // when validation has run or the token cancels it.
            return this._currentDispatcher.InvokeAsync(this.ValidateInteral, DispatcherPriority.Send, cancellationToken).Task;
        }
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return here, so events and nodes are released at most once.
            if (this._isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // `Device` is assigned before any early return in the constructor, so it is
                // non-null here even for an unsupported service.
                this.Device.DataChanged -= this.OnDeviceDataChanged;

                if (this._function != null)
                {
                    this._function.IsIdentifierNameRuleValidEvent -= this.IsIdentifierNameRuleValid;
                    this._function.IsIdentifierNameRepeatEvent -= this.IsIdentifierNameRepeat;
                    this._function.IsIdentifierModifyValidEvent -= this.IsIdentifierModifyValid;
                    this._function.GetIdentifierRegularExpressionEvent -= this.GetIdentifierRegularExpression;
                }
                if (this.MainNode != null)
                {
                    // Detaches the root node from its parent tree before disposing it, so no
                    // disposed node stays visible.
                    this.MainNode.ParentNode?.Nodes.Remove(this.MainNode);
                    this.MainNode.Dispose();
                }

                this.Package?.Dispose();
            }

            this._isDisposed = true;
        }
        private string GetIdentifierRegularExpression()
        {
            // Matches any name, so no identifier pattern is enforced.
            return @".*";
        }
        private bool IsIdentifierModifyValid(string oldName, string newName)
        {
            // With the rule check always true and the repeat check always false, both branches
            // give true. Example: "A" renamed to "B" gives true && !false = true.
            return (oldName == newName) ? this.IsIdentifierNameRuleValid(newName) : this.IsIdentifierNameRuleValid(newName) && !this.IsIdentifierNameRepeat(newName);
        }
        private bool IsIdentifierNameRepeat(string name)
        {
            return false;
        }
        private bool IsIdentifierNameRuleValid(string name)
        {
            return true;
        }
        private void OnDeviceDataChanged(IDevice device, DeviceEventArgs args)
        {
            // Only the device subscribed in the constructor is expected; any other sender throws.
            if (this.Device != device)
            {
                throw new InvalidOperationException(@"Device mismatch.");
            }

            // Only the `IsOnLine` notification from the device source updates the state; other
            // messages are ignored.
            if (args.SourceId == SourceId.Device && args.Message == @"IsOnLine")
            {
                this.IsOnline = device.IsOnLine;
            }
        }
        private void Restore(byte[] data, CancellationToken cancellationToken = default)
        {
            // On the dispatcher thread, data restore, node rebuild and refresh run in that order,
            // so `Refresh` sees the new nodes.
            if (this._currentDispatcher.CheckAccess())
            {
                this._communicationData.RestoreCommunicationDataToObject(data);

                foreach (var treeNode in this.MainNode.Nodes.OfType<AxisTreeNodeItem>().ToList())
                {
                    this.MainNode.Nodes.Remove(treeNode);
                    treeNode.Dispose();
                }
                foreach (var axis in this.Package.Manager.GetAxes())
                {
                    _ = new AxisTreeNodeItem(this.MainNode, this.Create(axis), true);
                }
                this.MainNode.Refresh();
            }
            else
            {
                // Re-enters `Restore` on the dispatcher at `Send` priority, where the first branch
                // then runs; the token can cancel the queued call.
                this._currentDispatcher.Invoke(() => { this.Restore(data, cancellationToken); return; }, DispatcherPriority.Send, cancellationToken);
            }
        }
        private Task RestoreAsync(byte[] data, CancellationToken cancellationToken = default)
        {
            // The data restore runs on the caller's thread; only the tree rebuild and refresh are
            // queued to the dispatcher.
            this._communicationData.RestoreCommunicationDataToObject(data);
            return this._currentDispatcher.InvokeAsync(() =>
            {
                foreach (var treeNode in this.MainNode.Nodes.OfType<AxisTreeNodeItem>().ToList())
                {
                    this.MainNode.Nodes.Remove(treeNode);
                    treeNode.Dispose();
                }
                foreach (var axis in this.Package.Manager.GetAxes())
                {
                    _ = new AxisTreeNodeItem(this.MainNode, this.Create(axis), true);
                }
                this.MainNode.Refresh();
            }, DispatcherPriority.Send, cancellationToken).Task;
        }
        private void ValidateInteral()
        {
            // Validates only the axis views that are `WindowsFormsHost` controls whose child
            // implements `IUserControl`; all other views are skipped.
            foreach (IUserControl ucItem in this.MainNode.Nodes.OfType<AxisTreeNodeItem>().Select(x => x.Item.View).OfType<WindowsFormsHost>().Select(x => x.Child).OfType<IUserControl>())
            {
                ucItem.CauseUiControlValidation();
            }
        }
    }
}
