using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms.Integration;
using System.Windows.Threading;

using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.Interface;

using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Resources;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

using PelreLin.Designer.Application.Package.ECam;

namespace PelreLin.DranoVel.Motion.Universal
{
    /// <summary>
    /// The electronic cams of a device (DVP-ES3, the C2000 Plus and CH2000 drives), kept by the cam
    /// package of its series. Transfers go through the device's cam table: a download sends only
    /// the cams that differ from the table read from the device, an upload reads the cams the
    /// table names. Like <see cref="AxisService"/>, every early return of the constructor leaves
    /// IsSupported false.
    /// </summary>
    public class ECamService : IECamService, IDisposable
    {
        private readonly Dispatcher _currentDispatcher = Dispatcher.CurrentDispatcher;

        /// <summary>
        /// Maps a product subseries or type to the machine name of the cam package.
        /// </summary>
        private static readonly IDictionary<string, string> _deviceNameMap = new Dictionary<string, string>
        {
            [@"DVP-ES3"] = @"DVPES3",
            [@"C2000 Plus"] = @"VFD-C2000Plus",
            [@"CH2000"] = @"VFD-CH2000"
        };

        private readonly ECamAppImpFuncObject _function;
        private bool _isDisposed;
        private bool _isOnline;
        private readonly IECamProcessManager _processManager;
        private readonly IManagerFile _storage;
        private readonly IECamSyncCommunicationData _syncData;
        private readonly GlobalVarManager _variableManager;
        private readonly GlobalVarWorkSheet _variableWorksheet;

        public bool CanAdd => this.IsSupported && this.Package.Manager.GetECamUnUsedIDList().Any();
        public DeviceBase Device { get; }
        public bool IsOnline
        {
            get { return this._isOnline; }
            private set
            {
                if (this._isOnline != value)
                {
                    this._isOnline = value;
                    this.Package.SetOnlineState(value);
                }
            }
        }
        public bool IsSupported { get; }
        public ECamMotherTreeNodeItem MainNode { get; }
        public DevicePackageECam Package { get; }
        ITreeNodeItem IMotionService.MainNode => this.MainNode;

        public ECamService(DeviceBase device, IECamProcessManager processManager, ITreeViewManager treeViewManager)
            : this(device, processManager, null, null, null, treeViewManager)
        {
        }

        /// <summary>
        /// With a variable manager, each cam gets a global variable of its name in the project's
        /// cam worksheet (the first worksheet of type Ecam), and a cam name may not repeat a
        /// global variable's name.
        /// </summary>
        public ECamService(DeviceBase device, IECamProcessManager processManager, IEnumerable<GlobalVarWorkSheet> variableWorksheets,
            GlobalVarManager variableManager, VarSubCmtManager variableSubCommentManager, ITreeViewManager treeViewManager)
        {
            this.Device = device;
            this._variableManager = variableManager;
            this._variableWorksheet = variableWorksheets?.FirstOrDefault(x => x.Type == GlobalVarSheetType.Ecam);

            if (!_deviceNameMap.TryGetValue(device.DeviceDescription.Product.ProdSubseries ?? device.DeviceDescription.Product.ProdType, out var machineType))
            {
                return;
            }
            if (processManager == null)
            {
                return;
            }
            this._processManager = processManager;

            this.Package = new DevicePackageECam();
            if (!this.Package.IsSupportMachineType(machineType))
            {
                return;
            }

            try
            {
                string fileName = Path.Combine(ResourcePath.ApplicationLocation, @"Data", @"Sys", @"ECAM", $@"{this.Package.GetConfigFileName(machineType)}_ECamConfig.xml");
                if (!File.Exists(fileName))
                {
                    return;
                }
                this.Package.CreateManager(machineType, File.ReadAllText(fileName));
            }
            catch (Exception ex)
            {
                LogService.Error(@"Unexpected exception.", ex);
                return;
            }

            this._storage = this.Package.Manager as IManagerFile;
            this._syncData = this.Package.Manager.APIFuncObj as IECamSyncCommunicationData;
            this._function = this.Package.Manager.AppImpFuncObj as ECamAppImpFuncObject;
            if (this._function == null)
            {
                return;
            }

            this._function.IsIdentifierNameRuleValidEvent += this.IsIdentifierNameRuleValid;
            this._function.IsIdentifierNameRepeatEvent += this.IsIdentifierNameRepeat;
            this._function.IsIdentifierModifyValidEvent += this.IsIdentifierModifyValid;
            this._function.GetIdentifierRegularExpressionEvent += this.GetIdentifierRegularExpression;

            this.MainNode = new ECamMotherTreeNodeItem(this, this._function, variableSubCommentManager, treeViewManager);

            this.IsOnline = device.IsOnLine;
            this.Device.DataChanged += this.OnDeviceDataChanged;

            this.IsSupported = true;
        }

        ~ECamService()
        {
            this.Dispose(false);
        }

        public IECamItem CopyFrom(string source)
        {
            if (!this.CanAdd || source == null)
            {
                return null;
            }
            var copiedData = this.Package.Paste(source)?.FirstOrDefault();
            return copiedData == null ? null : this.Create(copiedData);
        }
        public IECamItem CopyFrom(IECamItem source)
        {
            if (!this.CanAdd || source == null)
            {
                return null;
            }
            var copiedData = this.Package.Paste(this.Package.Copy(new[] { source.Value }))?.FirstOrDefault();
            return copiedData == null ? null : this.Create(copiedData);
        }
        public IECamItem Create()
        {
            if (this.Package.AddECamData(out var ecam, out var view) is false)
            {
                return null;
            }
            return new ECamItem(this, ecam, view, this._variableManager, this._variableWorksheet, true, true);
        }
        public IECamItem Create(IECamData value)
        {
            return new ECamItem(this, value, this._variableManager, this._variableWorksheet, true);
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Download(string id, string password, CancellationToken cancellationToken = default)
        {
            this.Download(id, password, (ReportProgressDelegate)null, cancellationToken);
        }
        public void Download(string id, string password, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            var buffers = this.GetDownloadBuffers(cancellationToken);
            if (buffers.Count > 0)
            {
                this._processManager.DownloadECam(id, password, buffers, reportCallback, cancellationToken);
            }
        }
        public void Download(string id, string password, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default)
        {
            this.Download(id, password, deviceInformation, null, cancellationToken);
        }
        public void Download(string id, string password, DeviceInfomation deviceInformation, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            var buffers = this.GetDownloadBuffers(cancellationToken);
            if (buffers.Count > 0)
            {
                this._processManager.DownloadECam(id, password, buffers, deviceInformation, reportCallback, cancellationToken);
            }
        }
        public Task DownloadAsync(string id, string password, CancellationToken cancellationToken = default)
        {
            return this.DownloadAsync(id, password, (ReportProgressAsyncDelegate)null, cancellationToken);
        }
        public async Task DownloadAsync(string id, string password, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            var buffers = await this.GetDownloadBuffersAsync(cancellationToken);
            if (buffers.Count > 0)
            {
                await this._processManager.DownloadECamAsync(id, password, buffers, reportCallback, cancellationToken);
            }
        }
        public Task DownloadAsync(string id, string password, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default)
        {
            return this.DownloadAsync(id, password, deviceInformation, null, cancellationToken);
        }
        public async Task DownloadAsync(string id, string password, DeviceInfomation deviceInformation, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            var buffers = await this.GetDownloadBuffersAsync(cancellationToken);
            if (buffers.Count > 0)
            {
                await this._processManager.DownloadECamAsync(id, password, buffers, deviceInformation, reportCallback, cancellationToken);
            }
        }

        /// <summary>
        /// True when the device's cam table names every cam here with the same checksums and no
        /// other cam: nothing would be downloaded.
        /// </summary>
        public bool IsSynchronized(CancellationToken cancellationToken = default)
        {
            return this.GetDownloadBuffers(cancellationToken).Count == 0;
        }

        public void Load(byte[] data)
        {
            if (this._storage == null)
            {
                throw new NotSupportedException();
            }
            try
            {
                if (data == null)
                {
                    return;
                }
                this.ClearNodes();
                this._storage.LoadFileData(data);
            }
            catch (Exception ex)
            {
                LogService.Error(@"Unexpected exception.", ex);
            }
            this.CreateNodes();
        }
        public void Load(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return;
            }
            this.Load(File.ReadAllBytes(filePath));
        }
        public byte[] Save()
        {
            if (this._storage == null)
            {
                throw new NotSupportedException();
            }
            var bytes = this._storage.CreateSaveFileData();
            this.Package.SetProjectModifiedToFalse();
            return bytes;
        }
        public void Save(string filePath)
        {
            var bytes = this.Save();
            File.WriteAllBytes(filePath, bytes);
        }

        public void Upload(string id, string password, CancellationToken cancellationToken = default)
        {
            this.Upload(id, password, (ReportProgressDelegate)null, cancellationToken);
        }
        public void Upload(string id, string password, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            var ids = this.GetUploadCamIds(cancellationToken);
            this.Restore(this._processManager.UploadECamData(id, password, ids, reportCallback, cancellationToken));
        }
        public void Upload(string id, string password, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default)
        {
            this.Upload(id, password, deviceInformation, null, cancellationToken);
        }
        public void Upload(string id, string password, DeviceInfomation deviceInformation, ReportProgressDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            var ids = this.GetUploadCamIds(cancellationToken);
            this.Restore(this._processManager.UploadECamData(id, password, ids, deviceInformation, reportCallback, cancellationToken));
        }
        public Task UploadAsync(string id, string password, CancellationToken cancellationToken = default)
        {
            return this.UploadAsync(id, password, (ReportProgressAsyncDelegate)null, cancellationToken);
        }
        public async Task UploadAsync(string id, string password, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            var ids = this.GetUploadCamIds(await this._processManager.UploadECamTableAsync(cancellationToken));
            var data = await this._processManager.UploadECamDataAsync(id, password, ids, reportCallback, cancellationToken);
            await this._currentDispatcher.InvokeAsync(() => this.Restore(data), DispatcherPriority.Send, cancellationToken).Task;
        }
        public Task UploadAsync(string id, string password, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default)
        {
            return this.UploadAsync(id, password, deviceInformation, null, cancellationToken);
        }
        public async Task UploadAsync(string id, string password, DeviceInfomation deviceInformation, ReportProgressAsyncDelegate reportCallback, CancellationToken cancellationToken = default)
        {
            var ids = this.GetUploadCamIds(await this._processManager.UploadECamTableAsync(cancellationToken));
            var data = await this._processManager.UploadECamDataAsync(id, password, ids, deviceInformation, reportCallback, cancellationToken);
            await this._currentDispatcher.InvokeAsync(() => this.Restore(data), DispatcherPriority.Send, cancellationToken).Task;
        }

        public void Validate()
        {
            if (this._currentDispatcher.CheckAccess())
            {
                this.ValidateInternal();
            }
            else
            {
                this._currentDispatcher.Invoke(this.Validate);
            }
        }
        public Task ValidateAsync(CancellationToken cancellationToken = default)
        {
            return this._currentDispatcher.InvokeAsync(this.ValidateInternal, DispatcherPriority.Send, cancellationToken).Task;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this._isDisposed)
            {
                return;
            }
            if (disposing)
            {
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
                    this.MainNode.ParentNode?.Nodes.Remove(this.MainNode);
                    this.MainNode.Dispose();
                }
                this.Package?.Dispose();
            }
            this._isDisposed = true;
        }

        /// <summary>
        /// The cams that differ from the device's cam table, then the new table; empty when the
        /// device holds the cams as they are here.
        /// </summary>
        private IList<IProgramBuffer> GetDownloadBuffers(CancellationToken cancellationToken)
        {
            return this.ToProgramBuffers(this.GetSyncData().CreateDownloadDataBuffers(this._processManager.UploadECamTable(cancellationToken)));
        }
        private async Task<IList<IProgramBuffer>> GetDownloadBuffersAsync(CancellationToken cancellationToken)
        {
            var table = await this._processManager.UploadECamTableAsync(cancellationToken);
            return this.ToProgramBuffers(this.GetSyncData().CreateDownloadDataBuffers(table));
        }
        private IList<byte> GetUploadCamIds(CancellationToken cancellationToken)
        {
            return this.GetUploadCamIds(this._processManager.UploadECamTable(cancellationToken));
        }
        private IList<byte> GetUploadCamIds(byte[] table)
        {
            return this.GetSyncData().GetUploadCamId(table);
        }
        private IECamSyncCommunicationData GetSyncData()
        {
            if (this._processManager == null || this._syncData == null)
            {
                throw new NotSupportedException();
            }
            return this._syncData;
        }
        private IList<IProgramBuffer> ToProgramBuffers(IList<ICommData> buffers)
        {
            return buffers.Select(x => (IProgramBuffer)new ECamProgramBuffer(x)).ToList();
        }

        private string GetIdentifierRegularExpression()
        {
            return @".*";
        }
        private bool IsIdentifierModifyValid(string oldName, string newName)
        {
            return (oldName == newName) ? this.IsIdentifierNameRuleValid(newName) : this.IsIdentifierNameRuleValid(newName) && !this.IsIdentifierNameRepeat(newName);
        }
        /// <summary>
        /// A cam's name is also the name of its global variable, so it may not be one already
        /// declared.
        /// </summary>
        private bool IsIdentifierNameRepeat(string name)
        {
            return this._variableManager != null && this._variableManager.CheckNameDuplicated(name);
        }
        private bool IsIdentifierNameRuleValid(string name)
        {
            return true;
        }
        private void OnDeviceDataChanged(IDevice device, DeviceEventArgs args)
        {
            if (this.Device != device)
            {
                throw new InvalidOperationException(@"Device mismatch.");
            }
            if (args.SourceId == SourceId.Device && args.Message == @"IsOnLine")
            {
                this.IsOnline = device.IsOnLine;
            }
        }

        /// <summary>
        /// Replaces the cams here with the uploaded ones. The old nodes go first: disposing a cam
        /// item removes its cam from the package.
        /// </summary>
        private void Restore(IList<byte[]> data)
        {
            if (!this._currentDispatcher.CheckAccess())
            {
                this._currentDispatcher.Invoke(() => this.Restore(data), DispatcherPriority.Send);
                return;
            }
            this.ClearNodes();
            this._syncData.RestoreUploadBuffer(data);
            this.CreateNodes();
            this.MainNode.Refresh();
        }
        private void ClearNodes()
        {
            foreach (var treeNode in this.MainNode.Nodes.OfType<ECamTreeNodeItem>().ToList())
            {
                this.MainNode.Nodes.Remove(treeNode);
                treeNode.Dispose();
            }
        }
        private void CreateNodes()
        {
            foreach (var ecam in this.Package.Manager.GetECamDatas().ToList())
            {
                _ = new ECamTreeNodeItem(this.MainNode, this.Create(ecam), true);
            }
        }
        private void ValidateInternal()
        {
            foreach (IUserControl ucItem in this.MainNode.Nodes.OfType<ECamTreeNodeItem>().Select(x => x.Item.View).OfType<WindowsFormsHost>().Select(x => x.Child).OfType<IUserControl>())
            {
                ucItem.CauseUiControlValidation();
            }
        }

        /// <summary>
        /// One cam buffer as the process manager sends it: the two type bytes form the program
        /// type, high byte first (3 and the cam id, 3 and 255 for the table).
        /// </summary>
        private sealed class ECamProgramBuffer : IProgramBuffer
        {
            public ECamProgramBuffer(ICommData data)
            {
                this.Data = data.CommBuffer;
                this.ProgramType = (short)((data.ProgramType[0] << 8) | data.ProgramType[1]);
            }

            public byte[] Data { get; }

            public short ProgramType { get; }
        }
    }
}
