/*
 * Holds the parameter set of a function card described by a device description file, and moves it
 * between the editor, project files and the device. Construction parses the parameter groups from
 * a per-culture cache or from the description XML, indexes them by group name in TotalParameter,
 * wires parameter events, and applies association rules that make other parameters read-only or
 * hidden. Upload and download build an IiotStructure, attach handlers to the shared process
 * manager, and detach them in the finish handler. Downloads also carry a checksum over parameters,
 * certificates and log tables. A language or DDF version change rebuilds all groups while keeping
 * entered values, and Dispose detaches every handler and disposes the groups and parameters.
 */
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.Certification;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.LogTable;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using DevExpress.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using System.Xml.Serialization;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.LogTable;
using CommProgressStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus;
using CommResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;
using ProgressStatus = PelreLin.DranoVel.Product.Function.ProgressStatus;
using ResultStatus = PelreLin.DranoVel.Product.Function.ResultStatus;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    /// <summary>
    /// Config Management
    /// </summary>
    public class FftpParameterSetting : PlcNodeBase, IDisposable, IIndustrialInternetOfThings, ICredential, IParametersUnit, INotifyPropertyChanged
    {
        #region --- Member ---
        /// <summary>
        /// Source of the product code, the current DDF version and the parameter XML. Every parse,
        /// checksum and version comparison reads it live, so a version change takes effect on the
        /// next reload.
        /// </summary>
        private readonly DeviceDescription _deviceDescription;
        /// <summary>
        /// Set only by the function-card constructor. When it is null no DdfVersionChanged
        /// subscription exists, and Dispose checks for that.
        /// </summary>
        private readonly IFunctionCardBase _functionCard;
        /// <summary>
        /// Static cache of parsed association groups, shared by all instances and keyed by product
        /// code and DDF version, so the association XML is read once per pair. Later instances for
        /// the same pair reuse the same list object.
        /// </summary>
        private static readonly Dictionary<(string productCode, string ddfVersion), List<IAssociationGroup>> _associationGroupDict = new Dictionary<(string productCode, string ddfVersion), List<IAssociationGroup>>();
        /// <summary>
        /// Association rules in force for the current DDF version. When it is empty,
        /// DoUpdateParameterSettingByAssociationItem does nothing.
        /// </summary>
        private List<IAssociationGroup> _currentAssociationList = new List<IAssociationGroup>();
        public IErrorListManager ErrorListManager { get; set; }
        /// <summary>
        /// Created lazily by GetUploadItem and replaced by the item passed to an upload. The
        /// progress, retry and finish handlers write their status into whichever item is stored
        /// here.
        /// </summary>
        private UploadItem _uploadItem;
        /// <summary>
        /// Request built by the last upload or download. The upload finish handler reads the
        /// received file data from its FileInfoList, and the download finish handler reads
        /// Card2Version from it. A transfer started before the previous one finishes replaces it.
        /// </summary>
        private PelreLin.DranoVel.Communication.AsCommProcessMgr.IiotStructure _iiotStructure;
        private DownloadItem _downloadItem;
        public const string FILE_EXTENSION = "par";
        /// <summary>
        /// Reads straight through to the description file, so it changes as soon as the DDF version
        /// does. Download-finish parses it with System.Version, and the checksum converts it with
        /// GetDdfVersionFromString.
        /// </summary>
        public string CURRENT_DDF_VERSION => this._deviceDescription.CurrentVersion;
        public string DeviceName => this._deviceDescription.Product.ProdType;
        public override bool HasToBeRetainData => true;
        public bool IsUpwardCompatibleChanging { get; set; }
        /// <summary>
        /// Both getters go through GetUploadItem or GetDownloadItem, so every read also copies
        /// Secret into the item's password.
        /// </summary>
        public override UploadItem UploadItem => GetUploadItem();
        public override DownloadItem DownloadItem => GetDownloadItem();
        /// <summary>
        /// Built at the end of ParserDdfXml, only after the groups and TotalParameter are filled,
        /// and disposed by Dispose.
        /// </summary>
        private SelectedParameterGroup _selectedParameterGroup;
        /// <summary>
        /// Document view created on the first GetView. The view model's Closed handler sets this
        /// back to null, so the next GetView builds a fresh one.
        /// </summary>
        private FftpParameterSettingView _parameterSettingView;
        /// <summary>
        /// Re-entrancy guard. It is true while association rules are being applied or the parameter
        /// set is rebuilt, and while it is set DoUpdateParameterSettingByAssociationItem returns
        /// without doing anything.
        /// </summary>
        private bool _isSuspendAssociationChangeNotify = false;
        /// <summary>
        /// Index from group name to that group's parameter array, filled by ParserDdfXml. Lookups
        /// by id, address or group path all go through it, so a group whose name is already present
        /// is left out of it.
        /// </summary>
        public Dictionary<string, IParameterItem[]> TotalParameter { get; } = new Dictionary<string, IParameterItem[]>();
        /// <summary>
        /// Owning list of parsed groups in parse order. Groups exposes it as a fresh array.
        /// </summary>
        private readonly List<FftpParameterGroup> _groups = new List<FftpParameterGroup>();
        /// <summary>
        /// Password copied into each upload or download item. It is reset to empty at construction,
        /// and replaced from the item after a successful transfer or from the password dialog.
        /// </summary>
        public string Secret { get; set; }
        public LogSettingInformation LogSettingInformation { get; }
        public CertificationManagement CertificationManagement { get; }
        public ICsvInfo CSV { get; set; }
        /// <summary>
        /// Parameter number read and written by IsOpcuaAllowAnonymous. GetParameterById turns it
        /// into a DDF id.
        /// </summary>
        private readonly uint OPCUA_ALLOW_ANONYMOUS_LOGIN_PARAM_NO = 26;
        /// <summary>
        /// Exposed read-only through ParamListenPortList.
        /// </summary>
        private readonly List<uint> PARAM_LISTEN_PORT_LIST = new List<uint> {
            1
        };
        /// <summary>
        /// Parameter numbers mapped to flags, exposed read-only through
        /// ParamLogFilenameAllowEmptyInputDict.
        /// </summary>
        private readonly Dictionary<uint, bool> PARAM_LOG_FILENAME_ALLOW_EMPTY_INPUT_DICT = new Dictionary<uint, bool> {
            { 37, true },
            { 38, true },
            { 40, false },
            { 58, true },
            { 59, true },
            { 61, false },
            { 79, true },
            { 80, true },
            { 82, false },
            { 100, true },
            { 101, true },
            { 103, false },
        };
        #endregion

        #region --- Constructor ---
        /// <summary>
        /// Card-bound form. It builds everything from the card's DDF through the other constructor,
        /// then reloads all groups whenever the card reports a new DDF version. The card's DDF must
        /// be a DeviceDescription: the as-cast yields null otherwise, and parsing reads that value.
        /// </summary>
        public FftpParameterSetting(IPlcResource deviceInfor, IFunctionCardBase functionCard) : this(deviceInfor, functionCard.DDF as DeviceDescription)
        {
            _functionCard = functionCard;
            _functionCard.DdfVersionChanged += this.FunctionCard_DdfVersionChanged;
        }

        /// <summary>
        /// Order matters here. Groups must be parsed before association rules are applied, and
        /// before InitialLogSettingInformation counts log-table groups from the group paths.
        /// EnableHiddenParameter is assigned while its backing field is already false, so no change
        /// events fire.
        /// </summary>
        public FftpParameterSetting(IPlcResource deviceInfor, DeviceDescription deviceDescription) : base(deviceInfor)
        {
            _deviceDescription = deviceDescription;
            this.EnableHiddenParameter = false;
            this.ErrorListManager = UIFrameworkManager.ErrorListManager;

            ParserDdfXml();

            // Applies the association rules once, so the starting read-only and hidden flags
            // reflect the source parameters' initial values.
            DoUpdateParameterSettingByAssociationItem();

            ResetCredential();

            // Needs TotalParameter already filled, because the number of log tables is derived
            // from the group name paths.
            this.LogSettingInformation = InitialLogSettingInformation();

            this.CertificationManagement = new CertificationManagement();

            // During reloading process languageManager.GetString("KEY") will get wrong strings,
            // for example, "en-US" culture will get "" from "zh-TW" resx file. So we reload all parameter to avoid the problem.
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }

        /// <summary>
        /// Runs Dispose when the object is collected without an explicit call. Dispose can run more
        /// than once, because every field is null-checked and the collections are simply cleared.
        /// </summary>
        ~FftpParameterSetting()
        {
            Dispose();
        }

        /// <summary>
        /// Removing the node from the tool tree disposes this object.
        /// </summary>
        public override void CleanBeforeRemoveToolNode() => this.Dispose();

        /// <summary>
        /// Teardown runs in a fixed order. It detaches the language and card events and closes the
        /// document panel. Then it disposes the selected-group helper and the groups, and unhooks
        /// and disposes every PlcParameter in TotalParameter before clearing it. Last, it drops all
        /// subscribers of this object's own events.
        /// </summary>
        public virtual void Dispose()
        {
            if (UIFrameworkManager.LanguageManager != null)
            {
                UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;
            }

            if (_functionCard != null)
            {
                _functionCard.DdfVersionChanged -= this.FunctionCard_DdfVersionChanged;
            }

            if (_parameterSettingView != null)
            {
                // The panel is closed and disposed only if the view's data context is a
                // DocumentPanelViewModel; otherwise only the view reference is dropped.
                var vmLayout = this._parameterSettingView.DataContext as DocumentPanelViewModel;
                if (vmLayout != null)
                {
                    vmLayout.Close();
                    vmLayout.Dispose();
                }
                _parameterSettingView = null;
            }

            if (_selectedParameterGroup != null)
            {
                _selectedParameterGroup.Dispose();
                _selectedParameterGroup = null;
            }

            foreach (var group in _groups)
            {
                group.Dispose();
            }
            _groups.Clear();

            foreach (var paramsItemList in TotalParameter)
            {
                var parameters = paramsItemList.Value.OfType<PlcParameter>();
                foreach (var parameter in parameters)
                {
                    if (parameter != null)
                    {
                        parameter.OnParameterValuesChanged -= OnParameterValuesChanged;
                        parameter.OnAssociateParametersChanged -= OnAssociateParametersChanged;
                        parameter.ShowSettingTriggered -= this.ShowParameterSettingView;
                        parameter.Dispose();
                    }
                }
            }
            TotalParameter.Clear();

            // Clearing the event fields means this object no longer keeps its subscribers alive or
            // notifies them.
            this.CustomerGroupCollectionChanged = null;
            this.GroupListChanged = null;
            this.ParametersListChanged = null;
            this.DeviceMonitorStatusChanged = null;
            this.OnParameterDataChanged = null;
        }

        /// <summary>
        /// Fire-and-forget upload. It requests two archives, the IoT config file and the OPC UA
        /// current file, each at a fixed path from IndustrialInternetOfThingsFactory. Their bytes
        /// come back in _iiotStructure.FileInfoList. The password is taken from the item, so the
        /// item should come from GetUploadItem or have its password set.
        /// </summary>
        public override void UploadFromDevice(Object uploadItem)
        {
            this._uploadItem = uploadItem as UploadItem;

            // The status is reset on the UI thread because the item is bound to the UI. The
            // process manager events are then attached, and the finish handler detaches them
            // again.
            System.Windows.Application.Current.Dispatcher.SafeInvoke(
                    new Action(() =>
                    {
                        _uploadItem.ProgressStatus = ProgressStatus.None;
                        _uploadItem.ResultStatus = ResultStatus.None;
                        _uploadItem.SetStatus(UploadStatus.Uploading);
                    }));

            this.PlcResource.Communication.ProcessManager.OnFinishUploadFftpSettingEvent += OnFinishUploadFftpSettingEvent;
            this.PlcResource.Communication.ProcessManager.OnProgressFftpSettingEvent += OnProgressUploadFftpSettingEvent;
            this.PlcResource.Communication.ProcessManager.OnRetryProgressFftpSettingEvent += OnRetryProgressUploadFftpSettingEvent;
            // 設定 obj 值
            _iiotStructure = new PelreLin.DranoVel.Communication.AsCommProcessMgr.IiotStructure(AsIotProcessMgr.CPU_BID, AsIotProcessMgr.AS300_FUNCTION_CARD_2_SID, this._uploadItem.Password.ToString());
            _iiotStructure.AddFileInfo(PelreLin.DranoVel.Communication.AsCommProcessMgr.FileInfoType.Config, PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.IndustrialInternetOfThingsFactory.UPLOAD_IOT_ZIP_PATH);
            _iiotStructure.AddFileInfo(PelreLin.DranoVel.Communication.AsCommProcessMgr.FileInfoType.OpcuaNow, PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.IndustrialInternetOfThingsFactory.UPLOAD_OPCUA_NOW_ZIP_PATH);
            this.PlcResource.Communication.ProcessManager.ExeUploadFftpSetting(_iiotStructure);
        }

        /// <summary>
        /// Awaitable upload with the same request as UploadFromDevice. Completion is tracked with a
        /// TaskCompletionSource, and the local onFinished forwards to
        /// OnFinishUploadFftpSettingEvent, which applies the received data.
        /// </summary>
        public async Task UploadFromDeviceAsync(UploadItem uploadItem, CancellationToken cancellationToken = default)
        {
            _uploadItem = uploadItem;
            // Status is written on the calling thread here, unlike the dispatcher call in
            // UploadFromDevice.
            uploadItem.ProgressStatus = ProgressStatus.None;
            uploadItem.ResultStatus = ResultStatus.None;
            uploadItem.SetStatus(UploadStatus.Uploading);

            // 設定 obj 值
            _iiotStructure = new PelreLin.DranoVel.Communication.AsCommProcessMgr.IiotStructure(AsIotProcessMgr.CPU_BID, AsIotProcessMgr.AS300_FUNCTION_CARD_2_SID, uploadItem.Password.ToString());
            _iiotStructure.AddFileInfo(PelreLin.DranoVel.Communication.AsCommProcessMgr.FileInfoType.Config, PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.IndustrialInternetOfThingsFactory.UPLOAD_IOT_ZIP_PATH);
            _iiotStructure.AddFileInfo(PelreLin.DranoVel.Communication.AsCommProcessMgr.FileInfoType.OpcuaNow, PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.IndustrialInternetOfThingsFactory.UPLOAD_OPCUA_NOW_ZIP_PATH);

            var tcs = new TaskCompletionSource<bool>();

            // Cancelling only completes the awaited task with false. The finally block then
            // detaches the handlers, so a later finish report from the process manager no longer
            // reaches this object.
            var onCancelled = cancellationToken.Register(() =>
            {
                tcs.TrySetResult(false);
            });

            // OnFinishUploadFftpSettingEvent also tries to remove itself from the finish event.
            // That removal matches nothing here, because only this local function was attached, so
            // the finally block does the real detaching.
            void onFinished(string key, CommResultStatus resultStatus)
            {
                OnFinishUploadFftpSettingEvent(key, resultStatus);
                // The task result only records whether the transfer succeeded; the awaiting method
                // itself returns no value.
                tcs.TrySetResult(resultStatus == CommResultStatus.Success);
            }

            var processManager = this.PlcResource.Communication.ProcessManager;
            processManager.OnProgressFftpSettingEvent += OnProgressUploadFftpSettingEvent;
            processManager.OnRetryProgressFftpSettingEvent += OnRetryProgressUploadFftpSettingEvent;
            processManager.OnFinishUploadFftpSettingEvent += onFinished;

            // Handlers are removed in finally, so they are detached after success, failure,
            // cancellation, or an exception thrown by ExeUploadFftpSetting.
            try
            {
                processManager.ExeUploadFftpSetting(_iiotStructure);
                await tcs.Task;
            }
            finally
            {
                onCancelled.Dispose();
                processManager.OnFinishUploadFftpSettingEvent -= onFinished;
                processManager.OnRetryProgressFftpSettingEvent -= OnRetryProgressUploadFftpSettingEvent;
                processManager.OnProgressFftpSettingEvent -= OnProgressUploadFftpSettingEvent;
            }
        }

        /// <summary>
        /// Fire-and-forget download. It resets the status on the UI thread and attaches handlers
        /// that OnFinishDownloadFftpSettingEvent later detaches. It then builds the request with a
        /// checksum of the current settings, and adds each archive only when the factory reports it
        /// could build one.
        /// </summary>
        public override void DownloadToDevice(Object downloadItem)
        {
            this._downloadItem = downloadItem as DownloadItem;

            System.Windows.Application.Current.Dispatcher.SafeInvoke(
                    new Action(() =>
                    {
                        _downloadItem.ProgressStatus = ProgressStatus.None;
                        _downloadItem.ResultStatus = ResultStatus.None;
                        _downloadItem.SetStatus(DownloadStatus.Downloading);
                    }));

            this.PlcResource.Communication.ProcessManager.OnProgressFftpSettingEvent += OnProgressDownloadFftpSettingEvent;
            this.PlcResource.Communication.ProcessManager.OnFinishDownloadFftpSettingEvent += OnFinishDownloadFftpSettingEvent;
            this.PlcResource.Communication.ProcessManager.OnRetryProgressFftpSettingEvent += OnRetryProgressDownloadFftpSettingEvent;
            // 設定 obj 值
            _iiotStructure = new PelreLin.DranoVel.Communication.AsCommProcessMgr.IiotStructure(AsIotProcessMgr.CPU_BID, AsIotProcessMgr.AS300_FUNCTION_CARD_2_SID, this._downloadItem.Password.ToString());
            // The checksum covers parameters, certificates and log tables as they are at this
            // moment. Edits made after this call are not reflected in the value sent.
            _iiotStructure.Checksum = this.CalculateChecksum();
            //匯入 Log, Mqtt, FTP type
            byte[] ftpMqttLogZip = null;
            // The factory fills the ref buffer and returns whether a config archive exists. When
            // it returns false, the request carries no Config file.
            if (PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.IndustrialInternetOfThingsFactory.GetFtpMqttLogZip(this, ref ftpMqttLogZip))
            {
                _iiotStructure.AddFileInfo(PelreLin.DranoVel.Communication.AsCommProcessMgr.FileInfoType.Config, PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.IndustrialInternetOfThingsFactory.DOWNLOAD_IOT_ZIP_PATH, ftpMqttLogZip);
            }
            //匯入 Opc type
            byte[] opcuaSaveZip = null;
            // OPC UA settings go in a separate archive typed OpcuaSave, unlike the OpcuaNow type
            // requested on upload.
            if (PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.IndustrialInternetOfThingsFactory.GetOpcuaZip(this, ref opcuaSaveZip))
            {
                _iiotStructure.AddFileInfo(PelreLin.DranoVel.Communication.AsCommProcessMgr.FileInfoType.OpcuaSave, PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.IndustrialInternetOfThingsFactory.DOWNLOAD_OPCUA_SAVE_ZIP_PATH, opcuaSaveZip);
            }
            this.PlcResource.Communication.ProcessManager.ExeDownloadFftpSetting(_iiotStructure);
        }

        /// <summary>
        /// Awaitable counterpart of DownloadToDevice with the same request contents. Finish,
        /// cancellation and cleanup work as in UploadFromDeviceAsync, and
        /// OnFinishDownloadFftpSettingEvent handles the status and the version warning.
        /// </summary>
        public async Task DownloadToDeviceAsync(DownloadItem downloadItem, CancellationToken cancellationToken = default)
        {
            _downloadItem = downloadItem;
            downloadItem.ProgressStatus = ProgressStatus.None;
            downloadItem.ResultStatus = ResultStatus.None;
            downloadItem.SetStatus(DownloadStatus.Downloading);

            // 設定 obj 值
            _iiotStructure = new PelreLin.DranoVel.Communication.AsCommProcessMgr.IiotStructure(AsIotProcessMgr.CPU_BID, AsIotProcessMgr.AS300_FUNCTION_CARD_2_SID, downloadItem.Password.ToString());
            _iiotStructure.Checksum = this.CalculateChecksum();
            //匯入 Log, Mqtt, FTP type
            byte[] ftpMqttLogZip = null;
            if (PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.IndustrialInternetOfThingsFactory.GetFtpMqttLogZip(this, ref ftpMqttLogZip))
            {
                _iiotStructure.AddFileInfo(PelreLin.DranoVel.Communication.AsCommProcessMgr.FileInfoType.Config, PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.IndustrialInternetOfThingsFactory.DOWNLOAD_IOT_ZIP_PATH, ftpMqttLogZip);
            }
            //匯入 Opc type
            byte[] opcuaSaveZip = null;
            if (PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.IndustrialInternetOfThingsFactory.GetOpcuaZip(this, ref opcuaSaveZip))
            {
                _iiotStructure.AddFileInfo(PelreLin.DranoVel.Communication.AsCommProcessMgr.FileInfoType.OpcuaSave, PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.IndustrialInternetOfThingsFactory.DOWNLOAD_OPCUA_SAVE_ZIP_PATH, opcuaSaveZip);
            }

            var tcs = new TaskCompletionSource<bool>();

            var onCancelled = cancellationToken.Register(() =>
            {
                tcs.TrySetResult(false);
            });

            void onFinished(string data, CommResultStatus resultStatus)
            {
                OnFinishDownloadFftpSettingEvent(data, resultStatus);
                tcs.TrySetResult(resultStatus == CommResultStatus.Success);
            }

            var processManager = this.PlcResource.Communication.ProcessManager;
            processManager.OnProgressFftpSettingEvent += OnProgressDownloadFftpSettingEvent;
            processManager.OnRetryProgressFftpSettingEvent += OnRetryProgressDownloadFftpSettingEvent;
            processManager.OnFinishDownloadFftpSettingEvent += onFinished;

            try
            {
                processManager.ExeDownloadFftpSetting(_iiotStructure);
                await tcs.Task;
            }
            finally
            {
                onCancelled.Dispose();
                processManager.OnFinishDownloadFftpSettingEvent -= onFinished;
                processManager.OnRetryProgressFftpSettingEvent -= OnRetryProgressDownloadFftpSettingEvent;
                processManager.OnProgressFftpSettingEvent -= OnProgressDownloadFftpSettingEvent;
            }
        }

        /// <summary>
        /// The Start entry points forward to the transfer methods, so the argument must be the
        /// matching UploadItem or DownloadItem.
        /// </summary>
        public override void StartDownloadToDevice(Object information) => DownloadToDevice(information);

        public override void StopDownloadToDevice(Object information)
        {
        }

        public override void StartUploadFromDevice(Object information) => UploadFromDevice(information);

        public override void StopUploadFromDevice(Object information)
        {
        }

        /// <summary>
        /// After a culture switch every group is rebuilt with texts in the new language. Cached
        /// upload and download items are discarded and recreated so their titles are looked up
        /// again; items that were never created stay null.
        /// </summary>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            ReloadParserDdfXml();

            if (_uploadItem != null)
            {
                _uploadItem = null;
                GetUploadItem();
            }

            if (_downloadItem != null)
            {
                _downloadItem = null;
                GetDownloadItem();
            }
        }

        public event EventHandler OnParameterDataChanged;

        /// <summary>
        /// Relays any parameter's value change as OnParameterDataChanged, with the parameter as
        /// sender and null arguments.
        /// </summary>
        private void OnParameterValuesChanged(object sender, EventArgs e)
        {
            OnParameterDataChanged?.Invoke(sender, null);
        }

        /// <summary>
        /// Raised around each application of association rules, so listeners can treat the batch of
        /// read-only and hidden changes as one update.
        /// </summary>
        public event EventHandler AssociationChanging;
        public event EventHandler AssociationChanged;

        /// <summary>
        /// Re-applies all rules only when the changed parameter is the source of at least one
        /// association group; changes to other parameters are ignored.
        /// </summary>
        private void OnAssociateParametersChanged(object sender, EventArgs e)
        {
            if (sender is not IParameterItem dstParameterItem)
                return;

            // Each source number is resolved as a DDF id, so a SrcParamNo of 12 is looked up as
            // Param-12 and compared by reference with the sender.
            if (!_currentAssociationList.Any((x) => this.GetParameterById(x.SrcParamNo, true) == dstParameterItem))
                return;

            DoUpdateParameterSettingByAssociationItem();
        }

        /// <summary>
        /// Rebuilds the read-only and hidden flags from scratch. Every FftpParameter first gets its
        /// configured flags back, then each association group is handed to ParametersUnitLib with
        /// its source parameter's current state. The guard flag blocks nested runs triggered by
        /// parameter events raised while the rules are applied.
        /// </summary>
        private void DoUpdateParameterSettingByAssociationItem()
        {
            if (_currentAssociationList.Count > 0 && !_isSuspendAssociationChangeNotify)
            {
                this.AssociationChanging?.Invoke(this, EventArgs.Empty);
                _isSuspendAssociationChangeNotify = true;
                // Restoring the configured flags first means a rule whose condition no longer
                // holds stops affecting its targets.
                foreach (FftpParameter parameterItem in GetAllParameters(this).OfType<FftpParameter>())
                {
                    parameterItem.IsReadOnly = parameterItem.Configure.IsReadOnly;
                    parameterItem.IsHiddenParameter = parameterItem.Configure.IsHiddenParameter;
                }

                foreach (IAssociationGroup associationGroup in _currentAssociationList)
                {
                    IParameterItem srcItem = GetParameterById(associationGroup.SrcParamNo, true);
                    ParametersUnitLib.UpdateParameterSettingByAssocitionItem(associationGroup, srcItem, this);
                }
                // The flag is cleared before AssociationChanged fires, so a change made by a
                // listener can start a new update.
                _isSuspendAssociationChangeNotify = false;
                this.AssociationChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        //<summary>
        //project
        //</summary>
        public override Object GetLatestProjectStructure() => new Project_IOT
        {
            ProjectParameterSetting = GetLatestProjectParameterSetting(),
            ProjectLogInformation = this.LogSettingInformation.GetLatestProjectStructure(),
            ProjectCertificationManagement = this.CertificationManagement.GetLatestProjectStructure()

        };

        /// <summary>
        /// Base state is loaded first. When the project has no IOT section nothing else changes,
        /// and parameters, log settings and certificates keep their current values.
        /// </summary>
        public override void LoadProjectStructure(Project_Device projectDevice)
        {
            base.LoadProjectStructure(projectDevice);

            if (projectDevice.HardwareConfiguration.IOT == null)
            {
                return;
            }
            LoadProjectParameterSetting(projectDevice.HardwareConfiguration.IOT.ProjectParameterSetting);
            this.LogSettingInformation.LoadProjectStructure(projectDevice.HardwareConfiguration.IOT.ProjectLogInformation);
            this.CertificationManagement.LoadProjectStructure(projectDevice.HardwareConfiguration.IOT.ProjectCertificationManagement);
        }

        /// <summary>
        /// Reads the first IOT element anywhere under source. Its text, the CDATA written by
        /// AppendConfigToXml, is deserialized as Project_IOT, wrapped in a new Project_Device and
        /// loaded through LoadProjectStructure. A missing element does nothing. Any parse or load
        /// error is logged and swallowed, possibly after part of the settings was already applied.
        /// </summary>
        public void LoadConfigFromFile(XElement source)
        {
            XElement iotNode = source.Descendants("IOT").FirstOrDefault();
            if (iotNode == null)
            {
                return;
            }

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Project_IOT));
                Project_Device projectDevice = new Project_Device();
                projectDevice.HardwareConfiguration = new Project_HardwareConfiguration();
                using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(iotNode.Value)))
                using (StreamReader sr = new StreamReader(ms))
                {
                    projectDevice.HardwareConfiguration.IOT = (Project_IOT)serializer.Deserialize(sr);
                }
                this.LoadProjectStructure(projectDevice);
            }
            catch (Exception e)
            {
                HWMsg.WriteToLog("LoadXml error.", e);
                return;
            }
        }

        /// <summary>
        /// Serializes the current project structure to XML text and appends it as CDATA inside a
        /// new IOT element, the format LoadConfigFromFile reads back. On a serialization error it
        /// logs and appends nothing.
        /// </summary>
        public void AppendConfigToXml(XElement source, PelreLin.DranoVel.Configuration.CommonModel.Hardware.ConfigFormat.CFG_TYPE configType)
        {
            Project_IOT iot = (Project_IOT)this.GetLatestProjectStructure();
            try
            {
                XmlSerializer serializer = new XmlSerializer(iot.GetType());
                StringBuilder sb = new StringBuilder();
                using (StringWriter textWriter = new StringWriter(sb))
                {
                    serializer.Serialize(textWriter, iot);
                }
                XElement iotWarpXElement = new XElement("IOT");
                iotWarpXElement.Add(new XCData(sb.ToString()));
                source.Add(iotWarpXElement);
            }
            catch (Exception e)
            {
                HWMsg.WriteToLog("AppendXML error.", e);
                return;
            }
        }

        /// <summary>
        /// Selects the DDF parameter XML in the UI language, mapped from the language manager's
        /// culture name.
        /// </summary>
        public XElement ReadParameterData()
        {
            var languageType = PelreLin.DranoVel.Product.DescriptionFile.TypeHelper.ToLanguage(UIFrameworkManager.LanguageManager.CurrentCulture.ToString());
            return this._deviceDescription.ReadFFTP01ParameterData(languageType);
        }

        /// <summary>
        /// Fills _groups, TotalParameter, the association rules, the selected-group helper and the
        /// CSV info. Groups come from the shared FftpConfiguration cache when it has an entry for
        /// this culture, product code and DDF version. Otherwise they are built from the
        /// ParameterGroup elements in the DDF XML, plus one orphan group. Groups are appended, so
        /// _groups and TotalParameter must be cleared before reparsing, as ReloadParserDdfXml does.
        /// </summary>
        public void ParserDdfXml()
        {
            string currentCultureName = UIFrameworkManager.LanguageManager.CurrentCulture.ToString();
            if (FftpConfiguration.TotalConfiguration.TryGetValue(currentCultureName, out Dictionary<string, Dictionary<string, Dictionary<FftpParameterGroup, List<FftpConfiguration>>>> dictbyCultureName) &&
               dictbyCultureName.TryGetValue(_deviceDescription.Product.ProdCode, out Dictionary<string, Dictionary<FftpParameterGroup, List<FftpConfiguration>>> dictbyProdCode) &&
               dictbyProdCode.ContainsKey(_deviceDescription.CurrentVersion))
            {
                // The ContainsKey test above guarantees this finds the entry for the current
                // version.
                var configByVersion = dictbyProdCode.FirstOrDefault(x => x.Key == _deviceDescription.CurrentVersion);
                foreach (var groupAndConfig in configByVersion.Value)
                {
                    // Each cached group and configuration pair becomes a new group, and this
                    // instance keeps its ShallowCopy.
                    FftpParameterGroup copy = new FftpParameterGroup(groupAndConfig);
                    this._groups.Add(copy.ShallowCopy());
                }
            }
            else
            {
                XElement parameterNodeXml = this.ReadParameterData();
                var parameterGroupNodeXmlGroup = parameterNodeXml?.Descendants("ParameterGroup");
                if (parameterNodeXml != null && parameterGroupNodeXmlGroup != null)
                {
                    foreach (XElement parameterGroupNodeXml in parameterGroupNodeXmlGroup)
                    {
                        FftpParameterGroup ralmerioGroup = new FftpParameterGroup(this._deviceDescription.Product.ProdCode, this._deviceDescription.CurrentVersion, parameterGroupNodeXml, this);
                        this._groups.Add(ralmerioGroup.ShallowCopy());
                    }
                }

                // Only the first OrphanParameterGroup element is used.
                var orphanParameterGroupXmlGroup = parameterNodeXml?.Descendants("OrphanParameterGroup");
                if (parameterNodeXml != null && orphanParameterGroupXmlGroup.Any())
                {
                    FftpParameterGroup orphanFftpGroup = new FftpParameterGroup(this._deviceDescription.Product.ProdCode, this._deviceDescription.CurrentVersion, orphanParameterGroupXmlGroup.ElementAt(0), this);
                    this._groups.Add(orphanFftpGroup.ShallowCopy());
                }
            }

            // Association rules are parsed once per product code and DDF version, and later
            // instances and reloads reuse the cached list. When the XML has no AssociationGroup
            // elements nothing is cached and _currentAssociationList keeps its previous value.
            if (_associationGroupDict.TryGetValue((_deviceDescription.Product.ProdCode, _deviceDescription.CurrentVersion), out List<IAssociationGroup> associationGroups))
            {
                _currentAssociationList = associationGroups;
            }
            else
            {
                XElement compareNodeXml = this.ReadParameterData();
                var associationGroupNodesXmlGroup = compareNodeXml?.Element("Association")?.Descendants("AssociationGroup");
                if (compareNodeXml != null && associationGroupNodesXmlGroup != null && associationGroupNodesXmlGroup.Any())
                {
                    this.ParserDdfAssociationGroupNodesXml(associationGroupNodesXmlGroup);
                }
            }

            if (this.Groups != null)
            {
                foreach (FftpParameterGroup fftpGroup in this.Groups)
                {
                    try
                    {
                        // Dictionary.Add throws when two groups share a name. The exception is
                        // logged; the later group stays in _groups, but its parameters are missing
                        // from TotalParameter, which all id and path lookups use.
                        TotalParameter.Add(fftpGroup.Name, fftpGroup.Parameters);
                    }
                    catch (Exception e)
                    {
                        LogService.Error("PlcParameterSetting: ParserDdfXml() occur exception...\n" + e);
                    }

                    // Orphan groups are forced fully hidden and their parameters get no handlers.
                    // They never open a setting dialog, report value changes or trigger
                    // association updates.
                    if (fftpGroup.IsOrphanParameterGroup)
                    {
                        fftpGroup.IsHiddenParameterGroup = true;
                        fftpGroup.IsHalfHiddenParameterGroup = false;
                    }
                    else
                    {
                        foreach (FftpParameter parameter in fftpGroup.Parameters.OfType<FftpParameter>())
                        {
                            parameter.ShowSettingTriggered += this.ShowParameterSettingView;
                            parameter.OnParameterValuesChanged += OnParameterValuesChanged;
                            parameter.OnAssociateParametersChanged += OnAssociateParametersChanged;
                        }
                    }
                }
                _selectedParameterGroup = new SelectedParameterGroup(this);
            }

            // User-defined CSV content is always read in English, whatever the UI language. Each
            // CSV element yields a CsvInfo of file entries, each with a Name and with items
            // carrying Id and ParamNo. A missing or non-numeric Id leaves the item's Id unset, and
            // when several CSV elements exist the last one replaces CSV.
            if (_deviceDescription.Parser.GetFFTP01UserDefineContent(_deviceDescription.CurrentVersion, out XElement csv, LanguageType.EN_US))
            {
                foreach (XElement userDefinedItem in csv.Elements())
                {
                    if (userDefinedItem.Name.ToString() == "CSV")
                    {
                        CsvInfo csvInfo = new CsvInfo();
                        List<ICsvFileInfo> fileInfoList = new List<ICsvFileInfo>();
                        foreach (var csvItem in userDefinedItem.Elements())
                        {
                            CsvFileInfo fileInfo = new CsvFileInfo();
                            XAttribute nameAtt = csvItem.Attribute("Name");
                            if (nameAtt != null)
                            {
                                fileInfo.FileName = nameAtt.Value;
                            }
                            List<ICsvFileItem> fileItemList = new List<ICsvFileItem>();
                            foreach (var csvFileItem in csvItem.Elements())
                            {
                                CsvFileItem fileItem = new CsvFileItem();
                                XAttribute idAtt = csvFileItem.Attribute("Id");
                                if (idAtt != null && uint.TryParse(idAtt.Value, out uint idValue))
                                {
                                    fileItem.Id = idValue;
                                }
                                XAttribute paramNoAtt = csvFileItem.Attribute("ParamNo");
                                if (paramNoAtt != null)
                                {
                                    fileItem.ParamNo = paramNoAtt.Value;
                                }
                                fileItemList.Add(fileItem);
                            }
                            fileInfo.FileItemList = fileItemList;
                            fileInfoList.Add(fileInfo);
                        }
                        csvInfo.FileInfoList = fileInfoList;
                        this.CSV = csvInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Weighted sum built from five parts, computed in an int and returned reinterpreted as
        /// uint. The parts are the last seven hex digits of the product code, the DDF version via
        /// GetDdfVersionFromString, and each parameter value weighted by position. The certificate
        /// and log-row byte sums follow, weighted by list and row position. Nothing is
        /// range-checked, so in the default unchecked context the total wraps around.
        /// </summary>
        public uint CalculateChecksum()
        {
            int checksum = 0;

            // 1. Ddf ID, 2. Ddf version, 3. Param.BufferValue
            void AddParameterChecksum()
            {
                string checksum_pcode = this._deviceDescription.Product.ProdCode;
                // The product code must be at least seven characters long and end in seven hex
                // digits; a code ending in 000ABCD adds 0xABCD, which is 43981.
                checksum += Convert.ToInt32(checksum_pcode.Substring(checksum_pcode.Length - 7, 7), 16);
                checksum += (int)GetDdfVersionFromString(CURRENT_DDF_VERSION);

                // Weights start at 1 and grow by one per parameter in GetAllParameters order, so
                // reordering parameters changes the checksum. For example, values 5 and 2
                // contribute 1*5 + 2*2 = 9.
                int sum3 = 1;
                foreach (var parameter in GetAllParameters(this).OfType<FftpParameter>())
                {
                    double bufferValue = parameter.BufferValue;
                    // File parameters add the CRC32 of their ASCII-encoded BufferValueText to the
                    // numeric value before weighting, so any change to that text changes the sum.
                    if ((int)parameter.FieldType == (int)IndustrialInternetOnThingsDataType.FileType && !string.IsNullOrWhiteSpace(parameter.BufferValueText))
                    {
                        MemoryStream ms = new MemoryStream(Encoding.ASCII.GetBytes(parameter.BufferValueText));
                        CRC32 crc32 = new CRC32();
                        var crc32number = crc32.GetCrc32(ms);
                        bufferValue += crc32number;
                    }

                    // ConvertDoubleToInt truncates in-range products and falls back to the low 32
                    // bits of the double's bit pattern for out-of-range ones.
                    checksum += ConvertDoubleToInt(sum3 * bufferValue);
                    sum3 += 1;
                }
            }

            // 4. Certification
            void AddCertificationChecksum()
            {
                // listCount is 1 for the trust list and 2 for the optional list, while paramCount
                // keeps counting across both lists. With two trusted certificates, the first
                // optional one is weighted 2*3.
                int listCount = 0;
                int paramCount = 0;
                int value = 0;

                void AddCertificateListChecksum(ObservableCollection<CertificateItem> observableCollection)
                {
                    foreach (var item in observableCollection)
                    {
                        using (var memoryStream = new MemoryStream())
                        using (var writer = new BinaryWriter(memoryStream))
                        {
                            // BinaryWriter length-prefixes each string and rejects a null string,
                            // so every field written here must be non-null.
                            writer.Write(item.CommonName);
                            writer.Write(item.Organization);
                            writer.Write(item.CertificateFileName);
                            writer.Write(item.ST);
                            writer.Write(item.L);
                            writer.Write(item.OU);
                            writer.Write(item.IsKnown);

                            paramCount++;
                            // The term is the plain sum of the serialized bytes, so it does not
                            // depend on the order of bytes within an item.
                            value = memoryStream.ToArray().Sum(x => x);
                            checksum += listCount * paramCount * value;
                        }
                    }
                }

                listCount++;
                AddCertificateListChecksum(this.CertificationManagement.TrustList);
                listCount++;
                AddCertificateListChecksum(this.CertificationManagement.OptionalList);
            }

            // 5. Log tables
            void AddLogTableChecksum()
            {
                // Tables are numbered from 1 in LogTableList order, and each row adds tableCount *
                // ID * byte sum. A row with ID 0 therefore adds nothing.
                int tableCount = 0;
                int value = 0;

                void AddLogRowChecksum(ObservableCollection<LogRowData> observableCollection)
                {
                    foreach (LogRowData rowData in observableCollection)
                    {
                        using (var memoryStream = new MemoryStream())
                        using (var writer = new BinaryWriter(memoryStream))
                        {
                            writer.Write(rowData.ID);
                            // Optional fields are written only when present, so a blank name, a
                            // null address or null decimal places contribute no bytes.
                            if (!string.IsNullOrWhiteSpace(rowData.Name))
                            {
                                writer.Write(rowData.Name);
                            }
                            writer.Write(rowData.RegisterType);
                            if (rowData.RegisterAddress != null)
                            {
                                writer.Write(rowData.RegisterAddress.Value);
                            }
                            writer.Write(rowData.DataType);
                            if (rowData.DecimalPlaces != null)
                            {
                                writer.Write(rowData.DecimalPlaces.Value);
                            }

                            value = memoryStream.ToArray().Sum(x => x);
                            checksum += tableCount * rowData.ID * value;
                        }
                    }
                }

                foreach (LogTable table in this.LogSettingInformation.LogTableList)
                {
                    tableCount++;
                    AddLogRowChecksum(table.LogRowDataList);
                }
            }

            // The three parts are added in this order into the checksum variable captured by the
            // local functions.
            AddParameterChecksum();
            AddCertificationChecksum();
            AddLogTableChecksum();
            return (uint)checksum;
        }

        /// <summary>
        /// Every attribute is read with .Value directly. So each AssociationGroup must carry
        /// SrcParamNo, SrcBitNo, SrcValueText1, SrcValueText2, DstValueText, Control, Condition and
        /// ComboGrpNo, and each AssociationItem must carry DstBitNo, DstParamNo and DstGroupNo.
        /// Control and Condition are integers cast to their enums, and AssociationItem elements are
        /// found at any depth below their group.
        /// </summary>
        private void ParserDdfAssociationGroupNodesXml(IEnumerable<XElement> associationGroupNodesXml)
        {
            if (associationGroupNodesXml != null)
            {
                List<IAssociationGroup> associationGroupList = new List<IAssociationGroup>();
                foreach (XElement associationGroup in associationGroupNodesXml)
                {
                    AssociationGroup group = new AssociationGroup();
                    group.SrcParamNo = associationGroup.Attribute("SrcParamNo").Value;
                    group.SrcBitNo = associationGroup.Attribute("SrcBitNo").Value;
                    group.SrcValueText1 = associationGroup.Attribute("SrcValueText1").Value;
                    group.SrcValueText2 = associationGroup.Attribute("SrcValueText2").Value;
                    group.DstValueText = associationGroup.Attribute("DstValueText").Value;

                    group.Control = (AssociationControl)int.Parse(associationGroup.Attribute("Control").Value);
                    group.Condition = (AssociationCondition)int.Parse(associationGroup.Attribute("Condition").Value);
                    group.ComboGrpNo = associationGroup.Attribute("ComboGrpNo").Value;

                    IEnumerable<XElement> associationItemNodesXml = associationGroup?.Descendants("AssociationItem");
                    if (associationItemNodesXml != null)
                    {
                        group.AssociationItemsList = new List<IAssociationItem>();
                        foreach (XElement associationItemXml in associationItemNodesXml)
                        {
                            AssociationItem item = new AssociationItem();
                            item.DstBitNo = associationItemXml.Attribute("DstBitNo").Value;
                            item.DstParamNo = associationItemXml.Attribute("DstParamNo").Value;
                            item.DstGroupNo = associationItemXml.Attribute("DstGroupNo").Value;

                            group.AssociationItemsList.Add(item);
                        }
                    }
                    associationGroupList.Add(group);
                }
                _currentAssociationList = associationGroupList;
                _associationGroupDict.Add((_deviceDescription.Product.ProdCode, _deviceDescription.CurrentVersion), associationGroupList);
            }
        }

        /// <summary>
        /// Rebuilds every group while keeping the user's entries. Old parameters are collected, the
        /// groups are disposed and cleared, and ParserDdfXml runs again. Values are copied to new
        /// parameters with the same Id, and only then are the old parameters unhooked and disposed.
        /// Association updates are suppressed throughout and run once in finally, even after a
        /// logged failure.
        /// </summary>
        public void ReloadParserDdfXml()
        {
            _isSuspendAssociationChangeNotify = true;

            try
            {
                // save existing IParameterItem readings
                var parameterValueStore = new List<IParameterItem>();
                foreach (var paramsItemList in TotalParameter.Values)
                {
                    parameterValueStore.AddRange(paramsItemList);
                }

                // dispose and clear _group and TotalParameter
                foreach (FftpParameterGroup group in this._groups)
                {
                    // The parameters collected above are disposed later, after their values have
                    // been copied.
                    group.Dispose();
                }
                this._groups.Clear();
                TotalParameter.Clear();

                // reload [Param], [Idx] etc.
                ParserDdfXml();

                // 將先前既有的ParameterItem value內容值做更新
                foreach (var group in _groups)
                {
                    foreach (FftpParameter parameter in group.Parameters.OfType<FftpParameter>())
                    {
                        // Matching is by Id only. A parameter that no longer exists in the new DDF
                        // passes on no value, and a new parameter keeps its parsed default.
                        var paramItem = parameterValueStore.FirstOrDefault(x => string.Equals(x.Id, parameter.Id));
                        if (paramItem is FftpParameter preParameter)
                        {
                            if (!string.Equals(parameter.BufferValueText, preParameter.BufferValueText))
                            {
                                // Combo boxes are restored from the old numeric value, converted
                                // back to text through the new configuration; a stored 1 shows the
                                // new configuration's text for 1.
                                if (parameter.Configure.IsFieldTypeComboBox || parameter.Configure.IsFieldTypeRegisterStateComboBox)
                                {
                                    parameter.BufferValueText = parameter.Configure.ConvertComboBoxValueToString(preParameter.BufferValue);
                                }
                                else if ((int)parameter.FieldType == (int)IndustrialInternetOnThingsDataType.FileType)
                                {
                                    // File parameters also carry their raw content bytes across.
                                    parameter.BufferValueText = preParameter.BufferValueText;
                                    parameter.FileContentByteArray = preParameter.FileContentByteArray;
                                }
                                else
                                {
                                    parameter.BufferValueText = preParameter.BufferValueText;
                                }
                            }
                            // ValueText is aligned with the restored buffer text only when it
                            // already held something.
                            if (!string.IsNullOrEmpty(parameter.ValueText))
                            {
                                parameter.ValueText = parameter.BufferValueText;
                            }
                        }
                    }
                }

                // dispose old parameter
                foreach (PlcParameter oldParameter in parameterValueStore.OfType<PlcParameter>())
                {
                    if (oldParameter != null)
                    {
                        oldParameter.ShowSettingTriggered -= this.ShowParameterSettingView;
                        oldParameter.OnParameterValuesChanged -= OnParameterValuesChanged;
                        oldParameter.OnAssociateParametersChanged -= OnAssociateParametersChanged;
                        oldParameter.Dispose();
                    }
                }


                // update AS-FFTP SettingView
                if (_parameterSettingView != null)
                {
                    // An open view's model is rebuilt on the UI thread so it binds to the new
                    // groups and parameters.
                    var dataContext = this._parameterSettingView.DataContext;
                    if (dataContext is FftpParameterSettingViewModel vm)
                    {
                        Application.Current.Dispatcher.SafeInvoke(new Action(() =>
                        {
                            vm.ReloadParameterViewModel(this);
                        }));

                    }
                }

                // Reset notifications tell bound lists that the whole group and parameter set was
                // replaced.
                GroupListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                ParametersListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
            catch (Exception exception)
            {
                LogService.Error("LanguageManager_LanguageChanged(): ReloadParserDdfXml() occur exception...\n" + exception);
            }
            finally
            {
                // The flag must be cleared before this call, because
                // DoUpdateParameterSettingByAssociationItem returns without work while it is set.
                _isSuspendAssociationChangeNotify = false;
                DoUpdateParameterSettingByAssociationItem();
            }
        }

        #endregion

        #region --- public method ---

        /// <summary>
        /// Creates the upload item once, with a title localized at that time. Every call copies the
        /// current Secret into its password, so a password changed through the dialog is used by
        /// the next upload.
        /// </summary>
        public UploadItem GetUploadItem()
        {
            if (_uploadItem == null)
            {
                _uploadItem = new UploadItem("AS-FFTP01" + UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), "", true, "")
                {
                    RetainDisabled = true,
                    DeviceSettingVisible = true
                };
            }

            this._uploadItem.Password = this.Secret;
            return this._uploadItem;
        }
        /// <summary>
        /// Same lazy pattern as GetUploadItem, with the status combo box also hidden.
        /// </summary>
        public DownloadItem GetDownloadItem()
        {
            if (_downloadItem == null)
            {
                _downloadItem = new DownloadItem("AS-FFTP01" + UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), "", true, "")
                {
                    RetainDisabled = true,
                    DeviceSettingVisible = true,
                    StatusComboBoxVisible = false
                };
            }

            this._downloadItem.Password = this.Secret;
            return this._downloadItem;
        }

        /// <summary>
        /// Detaches the three upload handlers first. On failure the message key is localized into
        /// the item's description. On success the item's password becomes the new Secret, the
        /// Config bytes and the OPC UA bytes go to IndustrialInternetOfThingsFactory.SetParameter,
        /// and the item is marked successful. The OPC UA bytes come from OpcuaNow or OpcuaSave,
        /// whichever file comes last.
        /// </summary>
        public void OnFinishUploadFftpSettingEvent(string messageKey, CommResultStatus resultStatus)
        {
            var processManager = this.PlcResource.Communication.ProcessManager;
            processManager.OnFinishUploadFftpSettingEvent -= OnFinishUploadFftpSettingEvent;
            processManager.OnProgressFftpSettingEvent -= OnProgressUploadFftpSettingEvent;
            processManager.OnRetryProgressFftpSettingEvent -= OnRetryProgressUploadFftpSettingEvent;

            if (resultStatus != CommResultStatus.Success)
            {
                _uploadItem.ProgressStatus = ProgressStatus.Completed;
                _uploadItem.ResultStatus = ResultStatus.Failure;
                _uploadItem.Description = UIFrameworkManager.LanguageManager.GetString(messageKey);
                _uploadItem.SetStatus(UploadStatus.Failure);
            }
            else
            {
                this.Secret = _uploadItem.Password.ToString();
                // Either buffer stays null when the response has no file of that type, and
                // SetParameter receives the null as it is.
                byte[] ftpMqttLogData = null;
                byte[] opcuaData = null;
                foreach (var fileInfo in this._iiotStructure.FileInfoList)
                {
                    switch (fileInfo.Type)
                    {
                        case PelreLin.DranoVel.Communication.AsCommProcessMgr.FileInfoType.Config:
                            ftpMqttLogData = fileInfo.Data;
                            break;
                        case PelreLin.DranoVel.Communication.AsCommProcessMgr.FileInfoType.OpcuaNow:
                        case PelreLin.DranoVel.Communication.AsCommProcessMgr.FileInfoType.OpcuaSave:
                            opcuaData = fileInfo.Data;
                            break;
                    }
                }
                //匯出 Log, Mqtt, FTP, Opc type
                PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.IndustrialInternetOfThingsFactory.SetParameter(this, ftpMqttLogData, opcuaData);

                _uploadItem.ProgressStatus = ProgressStatus.Completed;
                _uploadItem.ResultStatus = ResultStatus.Success;
                _uploadItem.Description = string.Empty;
                _uploadItem.SetStatus(UploadStatus.Success);
            }

        }

        /// <summary>
        /// Detaches the download handlers, then reports the result on the item. After a success, a
        /// non-zero Card2Version is compared with the DDF version. A card that is older adds a
        /// warning to the item and to the tool-output error list, while the status stays Success.
        /// </summary>
        private void OnFinishDownloadFftpSettingEvent(string messageKey, CommResultStatus resultStatus)
        {
            var processManager = this.PlcResource.Communication.ProcessManager;
            processManager.OnFinishDownloadFftpSettingEvent -= OnFinishDownloadFftpSettingEvent;
            processManager.OnProgressFftpSettingEvent -= OnProgressDownloadFftpSettingEvent;
            processManager.OnRetryProgressFftpSettingEvent -= OnRetryProgressDownloadFftpSettingEvent;
            // A ushort has at most five decimal digits, so D5 always gives exactly five, split
            // one, two and two after a leading zero. For example, 10203 becomes 01.02.03 and 512
            // becomes 00.05.12.
            string GetFunctionCardVersionFromUshort(ushort version)
            {
                string functioncardText = version.ToString("D5");
                string functioncardVersionText = "0" + functioncardText.Substring(0, 1) + "." + functioncardText.Substring(1, 2) + "." + functioncardText.Substring(3, 2);
                return functioncardVersionText;
            }

            if (resultStatus != CommResultStatus.Success)
            {
                _downloadItem.ProgressStatus = ProgressStatus.Completed;
                _downloadItem.ResultStatus = ResultStatus.Failure;
                _downloadItem.Description = UIFrameworkManager.LanguageManager.GetString(messageKey);
                _downloadItem.SetStatus(DownloadStatus.Failure);
            }
            else
            {
                this.Secret = _downloadItem.Password.ToString();
                _downloadItem.ProgressStatus = ProgressStatus.Completed;
                _downloadItem.ResultStatus = ResultStatus.Success;
                _downloadItem.Description = string.Empty;
                _downloadItem.SetStatus(DownloadStatus.Success);
                if (_iiotStructure.Card2Version != 0)
                {
                    // CURRENT_DDF_VERSION must be in a form System.Version accepts. DDF 1.3.0
                    // against card 01.02.03 compares 1.2.3 with 1.3.0, finds the card lower, and
                    // triggers the warning.
                    Version ddfVersion = new Version(CURRENT_DDF_VERSION);
                    string functioncardVersionText = GetFunctionCardVersionFromUshort(_iiotStructure.Card2Version);
                    Version cardVersion = new Version(functioncardVersionText);

                    if (cardVersion.CompareTo(ddfVersion) < 0)
                    {
                        string message = string.Format(Localization.Resources.Language.BOP_FIRMWARE_VERSION_OLDER_THEN_DDF_VERSION, functioncardVersionText);
                        _downloadItem.Description = message;
                        // Setting Success again pushes the warning description to the item without
                        // turning the result into a failure.
                        _downloadItem.SetStatus(DownloadStatus.Success);
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.ToolOutput, ErrorListItemType.Warning, $"AS-FFTP01: {message}", Localization.Resources.Language.BOP_UPDOWNLOAD_MANAGER, PlcResource.Device.Name));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.ToolOutput);
                    }
                }
            }

        }

        /// <summary>
        /// Upload and download attach different progress handlers to the same
        /// OnProgressFftpSettingEvent, and each forwards the step value to its own item.
        /// </summary>
        private void OnProgressDownloadFftpSettingEvent(CommProgressStatus arg1, int progressValue, int maxProgress)
        {
            _downloadItem.SetStatus(progressValue);
        }

        private void OnProgressUploadFftpSettingEvent(CommProgressStatus arg1, int progressValue, int maxProgress)
        {
            _uploadItem.SetStatus(progressValue);
        }

        /// <summary>
        /// Retry reports show the process manager's message as the item's description.
        /// </summary>
        private void OnRetryProgressDownloadFftpSettingEvent(string arg1, CommResultStatus arg2)
        {
            _downloadItem.Description = arg1;
        }

        private void OnRetryProgressUploadFftpSettingEvent(string arg1, CommResultStatus arg2)
        {
            _uploadItem.Description = arg1;
        }

        /// <summary>
        /// Opens or activates the document panel and returns the view. When there are no parameters
        /// an error is listed instead, and the returned view is whatever reference is held, which
        /// is null if none was created.
        /// </summary>
        public override FrameworkElement GetView()
        {
            this.OnShowParameterSettingView();
            return this._parameterSettingView;
        }

        protected void OnShowParameterSettingView()
        {
            // An empty TotalParameter means no group contributed parameters, so an error is listed
            // under this node's name instead of opening an empty view.
            if (this.TotalParameter.Count == 0)
            {
                ErrorListManager.AddItem(ErrorListType.ToolOutput, ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_PAR_NOPARDEVICE"), UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), this.Name, string.Empty);
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.ToolOutput);
            }
            else
            {
                FftpParameterSettingViewModel viewModel;
                // The view and its view model are built once and reused while open. Closing the
                // view model disposes it and clears the field, so the next call starts over.
                if (_parameterSettingView is null)
                {
                    _parameterSettingView = new FftpParameterSettingView();
                    viewModel = new FftpParameterSettingViewModel(this);
                    _parameterSettingView.DataContext = viewModel;

                    viewModel.Closed += (object sender, EventArgs e) =>
                    {
                        viewModel.Dispose();
                        viewModel = null;
                        _parameterSettingView = null;
                    };
                }

                viewModel = _parameterSettingView.DataContext as FftpParameterSettingViewModel;
                // A view model the layout manager already lists is only activated; otherwise the
                // view is added as a new document panel.
                if (UIFrameworkManager.LayoutManager.Layouts.Contains(viewModel))
                {
                    viewModel.IsActive = true;
                }
                else
                {
                    UIFrameworkManager.LayoutManager.AddDocumentPanel(_parameterSettingView, true);
                }
            }
        }

        /// <summary>
        /// Closing goes through the view model, whose Closed handler from
        /// OnShowParameterSettingView disposes it and clears the view.
        /// </summary>
        public void CloseParameterSettingView()
        {
            if (_parameterSettingView != null)
            {
                var vm = _parameterSettingView.DataContext as FftpParameterSettingViewModel;
                if (vm != null)
                {
                    vm.Close();
                }
            }
        }

        /// <summary>
        /// Invoked from a parameter's ShowSettingTriggered event with that parameter as the
        /// argument. The field type picks the editor: custom password, file (certificate view) or
        /// the generic setting view. Each view model gets the parameter's Id, Idx and group. The
        /// popup is modal, and Confirm or Cancel both close it, detach the view model from the view
        /// and dispose it.
        /// </summary>
        public void ShowParameterSettingView(Object obj)
        {
            var param = obj as FftpParameter;
            FrameworkElement settingView = null;
            IShowSettingViewModel showSettingViewModel = null;

            if ((int)param.FieldType == (int)IndustrialInternetOnThingsDataType.CustomPasswordType)
            {
                settingView = new CustomPasswordSettingView(param.Id, param.Idx, param.ParameterGroup);
                showSettingViewModel = new CustomPasswordSettingViewModel(param.Id, param.Idx, param.ParameterGroup);
            }
            else if ((int)param.FieldType == (int)IndustrialInternetOnThingsDataType.FileType)
            {
                settingView = new CustomCertificateSettingView();
                showSettingViewModel = new CustomCertificateSettingViewModel(param.Id, param.Idx, param.ParameterGroup);
            }
            else
            {
                settingView = new PlcShowSettingView();
                showSettingViewModel = new PlcShowSettingViewModel(param.Id, param.Idx, param.ParameterGroup, null);
            }

            settingView.DataContext = showSettingViewModel;

            var window = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"),
                CustomContent = settingView,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ResizeMode = ResizeMode.NoResize,
                Owner = Window.GetWindow(Application.Current.MainWindow)
            };

            showSettingViewModel.Confirmed += (s, e) =>
            {
                window.Close();
                settingView.DataContext = null;
                showSettingViewModel.Dispose();
            };

            showSettingViewModel.Canceled += (s, e) =>
            {
                window.Close();
                settingView.DataContext = null;
                showSettingViewModel.Dispose();
            };

            window.ShowIcon = false;
            window.ShowDialog();
        }

        /// <summary>
        /// Modal password prompt pre-filled with Secret, where Escape closes it as a cancel. Secret
        /// changes only when the dialog returns true, the view is disposed either way, and the
        /// dialog result is returned so callers can stop on false or null.
        /// </summary>
        public bool? ShowPasswordSettingView()
        {
            var passwordView = new PasswordView(this.Secret);
            passwordView.AskPasswordDescription.Text = Localization.Resources.Language.HWC_MSG_ASFFTP01_PASSWORD_INFORMATION;

            var window = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_EXPORT_PASSWORD_SETTING"),
                CustomContent = passwordView,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };

            window.ShowIcon = false;
            window.Topmost = true;

            window.KeyDown += (s, e) =>
            {
                if (e.Key == System.Windows.Input.Key.Escape)
                {
                    window.DialogResult = false;
                    e.Handled = true;
                }
            };

            var result = window.ShowDialog();
            if (result == true)
            {
                this.Secret = passwordView.GetPassword();
            }

            passwordView.Dispose();
            return result;
        }

        #endregion

        #region --- DDF/Version tranform ---
        public static uint GetDdfVersionFromString(string ddfVersion)
        {
            ddfVersion = ddfVersion.Replace(".", string.Empty).TrimStart(new char[] { '0' });
            if (string.IsNullOrEmpty(ddfVersion))
            {
                return 0x0;
            }
            ddfVersion = ddfVersion.Substring(0, ddfVersion.Length - 1);

            if (string.IsNullOrWhiteSpace(ddfVersion))
            {
                return 0x0;
            }
            return Convert.ToUInt32(ddfVersion, 16);
        }
        #endregion

        #region --- Event Handler ---

        /// <summary>
        /// A new DDF version on the card changes the parameter layout, so all groups are rebuilt
        /// and values are carried over by Id.
        /// </summary>
        private void FunctionCard_DdfVersionChanged(object sender, string e)
        {
            ReloadParserDdfXml();
        }
        #endregion

        #region --- IIndustrialInternetOfThings interface ---

        /// <summary>
        /// Group labels are chosen by the current UI culture name: zh-TW, zh-CN, or any other
        /// culture. The validation methods select group paths by these strings, so they only find
        /// groups whose parsed names start with the same label.
        /// </summary>
        public string FTP_NODE
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.ToString())
                {
                    case "zh-TW":
                        return "FTP 伺服器設定";
                    case "zh-CN":
                        return "FTP 服务器设置";
                    default:
                        return "FTP Server Setting";
                }
            }
        }

        public string OPCUA_NODE
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.ToString())
                {
                    case "zh-TW":
                        return "OPC UA 伺服器設定";
                    case "zh-CN":
                        return "OPC UA 服务器设置";
                    default:
                        return "OPC UA Server Setting";
                }
            }
        }

        public string OPCUA_CERTIFICATE_NODE
        {
            get
            {
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return "OPC UA 伺服器憑證管理";
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return "OPC UA 服务器证书管理";
                }
                else
                {
                    return "OPC UA Server Certification Management";
                }
            }
        }

        /// <summary>
        /// InitialLogSettingInformation appends this to LOG_NODE and a backslash to recognise
        /// numbered log-table groups.
        /// </summary>
        public string LOG_TABLE_NODE
        {
            get
            {
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return "表";
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return "表";
                }
                else
                {
                    return "Table";
                }
            }
        }

        public string OPCUA_USER_NODE
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.ToString())
                {
                    case "zh-TW":
                        return "OPC UA 使用者設定";
                    case "zh-CN":
                        return "OPC UA 用戶设置";
                    default:
                        return "OPC UA User Setting";
                }
            }
        }

        public string LOG_NODE
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.ToString())
                {
                    case "zh-TW":
                        return "Log 設定";
                    case "zh-CN":
                        return "Log 设置";
                    default:
                        return "Log Setting";
                }
            }
        }
        #endregion

        #region --- ICredential interface ---
        /// <summary>
        /// Backed by the parameter numbered OPCUA_ALLOW_ANONYMOUS_LOGIN_PARAM_NO. Reading gives
        /// true only when the buffer value prints as exactly 1, and false when the parameter is
        /// missing. Writing sends 0x0001 or 0x0000 through the parameter's own string parser and
        /// does nothing when the parameter is missing.
        /// </summary>
        public bool IsOpcuaAllowAnonymous
        {
            get
            {
                var parameter = this.GetParameterById(this.OPCUA_ALLOW_ANONYMOUS_LOGIN_PARAM_NO.ToString(), true) as PlcParameter;
                if (parameter == null)
                    return false;
                return String.Equals(parameter.BufferValue.ToString(), "1");
            }

            set
            {
                var parameter = this.GetParameterById(this.OPCUA_ALLOW_ANONYMOUS_LOGIN_PARAM_NO.ToString(), true) as PlcParameter;
                if (parameter != null)
                {
                    string boolValueText = value ? "0x0001" : "0x0000";
                    parameter.BufferValue = parameter.Configure.ParseStringValue(boolValueText);
                }
            }
        }

        public IReadOnlyList<uint> ParamListenPortList => this.PARAM_LISTEN_PORT_LIST;

        public IReadOnlyDictionary<uint, bool> ParamLogFilenameAllowEmptyInputDict => this.PARAM_LOG_FILENAME_ALLOW_EMPTY_INPUT_DICT;

        /// <summary>
        /// Clears the password so the next transfer item starts with an empty one.
        /// </summary>
        public void ResetCredential()
        {
            this.Secret = string.Empty;
        }
        /// <summary>
        /// Collects the buffer texts of editable, visible custom-password parameters in every group
        /// whose path starts with FTP_NODE. It then requires at least one non-empty entry and no
        /// repeated non-empty entry, and the first failure's message is prefixed with the group
        /// label. With no such parameters, both checks pass.
        /// </summary>
        public bool IsFtpServerSettingValid(out string errorMessage)
        {
            errorMessage = null;
            string ftpGroupName = this.FTP_NODE;

            var ftpServerUsernameList = new List<string>();
            foreach (string parameterPath in this.GetGroupNamePathList().Where(x => x.StartsWith(ftpGroupName)))
            {
                foreach (var parameter in this.GetParametersbyGroupNamePath(parameterPath))
                {
                    if ((int)parameter.FieldType == (int)IndustrialInternetOnThingsDataType.CustomPasswordType && !parameter.IsReadOnly && !parameter.IsHiddenParameter)
                    {
                        ftpServerUsernameList.Add(parameter.BufferValueText);
                    }
                }
            }
            if (!CheckUsernameExistValidation(ftpServerUsernameList, out errorMessage))
            {
                errorMessage = ftpGroupName + ": " + errorMessage;
                return false;
            }
            if (!CheckDuplicateUsernameValidation(ftpServerUsernameList, out errorMessage))
            {
                errorMessage = ftpGroupName + ": " + errorMessage;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Collects the same kind of entries under OPCUA_NODE. When anonymous login is allowed the
        /// at-least-one check is skipped, but duplicates are still rejected.
        /// </summary>
        public bool IsOpcuaServerSettingValid(out string errorMessage)
        {
            errorMessage = null;
            string opcuaGroupName = this.OPCUA_NODE;

            var opcuaUsernameList = new List<string>();
            foreach (string parameterPath in this.GetGroupNamePathList().Where(x => x.StartsWith(opcuaGroupName)))
            {
                foreach (var parameter in this.GetParametersbyGroupNamePath(parameterPath))
                {
                    if ((int)parameter.FieldType == (int)IndustrialInternetOnThingsDataType.CustomPasswordType && !parameter.IsReadOnly && !parameter.IsHiddenParameter)
                    {
                        opcuaUsernameList.Add(parameter.BufferValueText);
                    }
                }
            }
            if (!this.IsOpcuaAllowAnonymous)
            {
                if (!CheckUsernameExistValidation(opcuaUsernameList, out errorMessage))
                {
                    errorMessage = opcuaGroupName + ": " + errorMessage;
                    return false;
                }
            }
            if (!CheckDuplicateUsernameValidation(opcuaUsernameList, out errorMessage))
            {
                errorMessage = opcuaGroupName + ": " + errorMessage;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only checks that the trust list has entries and reports a warning message;
        /// PreDownloadCheck does not call it.
        /// </summary>
        public bool IsOpcuaServerCertificationValid(out string warningMessage)
        {
            warningMessage = null;
            string opcuaCertificateGroupName = this.OPCUA_CERTIFICATE_NODE;
            if (!this.CertificationManagement.TrustList.Any())
            {
                warningMessage = opcuaCertificateGroupName + ": " + UIFrameworkManager.LanguageManager.GetString("CMS_MSG_PARAM_OPCUA_EMPTY_TRUST");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Counts the group paths under LOG_NODE whose remainder, after removing LOG_NODE, a
        /// backslash and LOG_TABLE_NODE, parses as an integer. With English labels, Log
        /// Setting\Table1 and Log Setting\Table2 give 2, while Log Setting itself is not counted.
        /// That count sizes the LogSettingInformation.
        /// </summary>
        private LogSettingInformation InitialLogSettingInformation()
        {
            string logTableGroupName = this.LOG_NODE + "\\" + this.LOG_TABLE_NODE;
            var logTablePathList = this.GetGroupNamePathList().Where(x => x.StartsWith(this.LOG_NODE)).ToList();
            int logTableIndex = 0;
            foreach (var tablePath in logTablePathList)
            {
                if (Int32.TryParse(tablePath.Replace(logTableGroupName, ""), out _))
                {
                    logTableIndex++;
                }
            }

            return new LogSettingInformation(logTableIndex);
        }

        /// <summary>
        /// An empty list passes. Otherwise at least one entry must be non-empty, so two blank names
        /// fail while a blank and a filled one pass.
        /// </summary>
        private bool CheckUsernameExistValidation(IEnumerable<string> usernames, out string errorMessage)
        {
            errorMessage = null;
            if (!usernames.Any())
            {
                return true;
            }
            foreach (var text in usernames)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    return true;
                }
            }
            errorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_MSG_PARAM_AT_LEAST_ONE_USERNAME");
            return false;
        }

        /// <summary>
        /// Blank entries are ignored and the first repeated non-empty name is reported, so a, b, a
        /// fails on the second a. The default string comparer makes the check case-sensitive.
        /// </summary>
        private bool CheckDuplicateUsernameValidation(IEnumerable<string> usernames, out string errorMessage)
        {
            errorMessage = null;
            if (!usernames.Any())
            {
                return true;
            }
            var hash = new HashSet<string>();
            foreach (var text in usernames)
            {
                if (!string.IsNullOrEmpty(text) && !hash.Add(text))
                {
                    errorMessage = string.Format(UIFrameworkManager.LanguageManager.GetString("CMS_MSG_PARAM_DUPLICATE_USERNAME"), text);
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region --- IRalmerioParametersUnit interface ---

        #region -- View --
        public virtual event NotifyCollectionChangedEventHandler CustomerGroupCollectionChanged;
        public virtual event EventHandler GroupListChanged;
        public virtual event EventHandler ParametersListChanged;
        public virtual event EventHandler DeviceMonitorStatusChanged;
        /// <summary>
        /// Fixed capabilities reported to the generic parameter UI. Customer groups, continuous
        /// update, and device read, write, upload, download and monitoring are off, while the min,
        /// max and buffer value columns are shown and enabled.
        /// </summary>
        public bool AllowSettingCustomerGroup => false;
        public bool AllowUpdateContinuously => false;
        public bool AllowDownload => false;
        public bool AllowUpload => false;
        public bool AllowWrite => false;
        public bool AllowRead => false;
        public bool IsDeviceBeginMonitor => false;
        public bool NeedUpdateAllParams => false;
        public bool IsMaxValueVisible => true;
        public bool IsMinValueVisible => true;
        public bool IsBufferValueEnable => true;

        private bool _enableHiddenParameter;
        /// <summary>
        /// Changing the flag raises reset notifications for groups and parameters; assigning the
        /// same value raises nothing.
        /// </summary>
        public virtual bool EnableHiddenParameter
        {
            get
            {
                return _enableHiddenParameter;
            }
            set
            {
                if (_enableHiddenParameter != value)
                {
                    _enableHiddenParameter = value;
                    GroupListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    ParametersListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
        }

        #endregion

        #region -- Group --

        /// <summary>
        /// Returns a new array on each read, so callers cannot change the group list through it.
        /// </summary>
        public FftpParameterGroup[] Groups => _groups?.ToArray();

        /// <summary>
        /// ParametersUnitLib computes the path list on every call from TotalParameter, the
        /// hidden-parameter setting and the groups.
        /// </summary>
        public List<string> GetGroupNamePathList()
        {
            return ParametersUnitLib.GetGroupNameList(TotalParameter, EnableHiddenParameter, this.Groups);
        }

        public IParameterGroup GetGroupbyNamePath(string groupNamePath)
        {
            return ParametersUnitLib.GetGroupbyName(groupNamePath, this.Groups);
        }
        #endregion

        #region -- Parameter --
        public List<IParameterItem> GetParametersbyGroupNamePath(string groupNamePath)
        {
            return ParametersUnitLib.GetParametersbyGroupName(groupNamePath, TotalParameter);
        }
        /// <summary>
        /// With isDdfId the number is turned into the internal id form, so 26 becomes Param-26. The
        /// lookup then searches TotalParameter, so parameters of a group left out of it are not
        /// found.
        /// </summary>
        public IParameterItem GetParameterById(string parameterId, bool isDdfId = false)
        {
            if (isDdfId)
            {
                parameterId = "Param-" + parameterId;
            }
            return ParametersUnitLib.GetParameterById(parameterId, TotalParameter);
        }

        public IParameterItem GetParameterByAddress(int address)
        {
            return ParametersUnitLib.GetParameterByAddress(address, TotalParameter);
        }

        #endregion

        #region -- Customer Group --
        public List<string> GetCustomerGroupNameList()
        {
            return new List<string>();
        }

        public ParameterCustomerGroup GetCustomerGroupbyName(string groupName)
        {
            return new ParameterCustomerGroup(this, groupName);
        }
        #endregion

        #region -- Customer Parameter --
        public List<IParameterItem> GetAllParameters(IParametersUnit parametersUnit)
        {
            return ParametersUnitLib.GetAllParameters(parametersUnit);
        }
        #endregion

        #region -- Export / Upload or Download / Compare --
        public virtual Dictionary<IParameterItem, bool> GetValue(IEnumerable<IParameterItem> item)
        {
            return new Dictionary<IParameterItem, bool>();
        }

        public virtual Dictionary<IParameterItem, bool> SetValue(IEnumerable<IParameterItem> item)
        {
            return new Dictionary<IParameterItem, bool>();
        }

        public void ImportParameters()
        {
        }

        public void ExportParameters()
        {
        }

        #endregion
        #region -- Compare --

        /// <summary>
        /// Comparison uses this unit itself, with an empty file path.
        /// </summary>
        public IParametersUnit ImportCompareParameters(out string compareFilePath)
        {
            compareFilePath = string.Empty;
            return this;
        }

        #endregion

        #endregion

        #region --- IParameterCustomerGroup interface ---

        public IParameterCustomerGroup CreateCustomerGroup(string groupName)
        {
            return null;
        }
        public void RemoveCustomerGroup(string groupName)
        {
            
        }

        #endregion

        #region --- IReplacable interface ---

        public void ReplaceSelectedToDefault()
        {
            ParametersUnitLib.ReplaceSelectedToDefault(this);
        }

        public void ReplaceAllToDefault()
        {
            ParametersUnitLib.ReplaceAllToDefault(this);
        }

        #endregion

        #region --- IPreFunction interface ---

        /// <summary>
        /// Blocks a download at the first editable, visible parameter whose text is malformed or
        /// out of range, with a message built as group, backslash, description, then the error. It
        /// then runs the FTP and OPC UA username checks. warningMessage always stays empty.
        /// </summary>
        public bool PreDownloadCheck(out string errorMessage, out string warningMessage)
        {
            errorMessage = string.Empty;
            warningMessage = string.Empty;
            foreach (var parameter in GetAllParameters(this).OfType<FftpParameter>())
            {
                if (!parameter.IsReadOnly && !parameter.IsHiddenParameter && parameter.IsBufferValueTextFormatErrorOrOutOfRange)
                {
                    errorMessage = parameter.ParameterGroup.Name + "\\" + parameter.Description + " : " + parameter.BufferValueTextVerifyErrorMessage;
                    return false;
                }
            }
            if (!this.IsFtpServerSettingValid(out errorMessage))
            {
                return false;
            }
            if (!this.IsOpcuaServerSettingValid(out errorMessage))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uploads are never blocked.
        /// </summary>
        public bool PreUploadCheck(out string errorMessage, out string warningMessage)
        {
            errorMessage = string.Empty;
            warningMessage = string.Empty;
            return true;
        }

        #endregion

        #region --- Project ---

        /// <summary>
        /// Stores only parameters whose text differs from the default. Strings and passwords keep
        /// their text; other types keep their numeric value in invariant culture, so 1.5 is written
        /// as 1.5 in any locale. File parameters without content are skipped, and file bytes are
        /// copied so later edits don't change the project data. Every group is written, even one
        /// with no changed parameters.
        /// </summary>
        public Project_ParameterSetting GetLatestProjectParameterSetting()
        {
            Project_ParameterSetting projParaSetting = new Project_ParameterSetting();

            if (this.Groups != null)
            {
                foreach (FftpParameterGroup itemGroup in this.Groups)
                {
                    Project_ParameterGroup projParaGroup = new Project_ParameterGroup
                    {
                        Id = itemGroup.Id
                    };
                    foreach (FftpParameter itemParameter in itemGroup.Parameters.OfType<FftpParameter>())
                    {
                        // The comparison is on text, so a value equal to its default is not stored
                        // and loads back as the default.
                        if (itemParameter.BufferValueText != itemParameter.DefaultValueText)
                        {
                            string bufferValue;
                            byte[] fileContent = null;
                            if (itemParameter.Configure.IsFieldTypeString || itemParameter.Configure.IsFieldTypePassword)
                            {
                                bufferValue = itemParameter.BufferValueText;
                            }
                            else
                            {
                                bufferValue = itemParameter.BufferValue.ToString(CultureInfo.InvariantCulture);
                            }
                            if ((int)itemParameter.FieldType == (int)IndustrialInternetOnThingsDataType.FileType)
                            {
                                if (itemParameter.FileContentByteArray == null)
                                {
                                    continue;
                                }
                                fileContent = new byte[itemParameter.FileContentByteArray.Length];
                                Array.Copy(itemParameter.FileContentByteArray, 0, fileContent, 0, itemParameter.FileContentByteArray.Length);
                            }

                            Project_Parameter projPara = new Project_Parameter
                            {
                                Id = itemParameter.Id,
                                BufferValue = bufferValue,
                                FileContentByteArray = fileContent,
                            };
                            projParaGroup.ParameterList.Add(projPara);
                        }
                    }
                    projParaSetting.ParameterGroupList.Add(projParaGroup);
                }
            }

            return projParaSetting;
        }

        /// <summary>
        /// Finds each group by Id, or by Name when the stored Id is blank. Each parameter is found
        /// in that group by Id, falling back to a search across all groups. File parameters with no
        /// stored content are skipped entirely, buffer value included. Text types take the string,
        /// combo, IP and register types go through the configuration's parser, and other types need
        /// an invariant-culture number. Missing groups and parameters are logged and skipped.
        /// </summary>
        public void LoadProjectParameterSetting(Project_ParameterSetting projectParameterSetting)
        {
            if (projectParameterSetting == null)
            {
                return;
            }
            foreach (var groupNode in projectParameterSetting.ParameterGroupList)
            {
                FftpParameterGroup group = !string.IsNullOrWhiteSpace(groupNode.Id) ? this.Groups.FirstOrDefault(g => string.Equals(g.Id, groupNode.Id))
                    : this.Groups.FirstOrDefault(g => string.Equals(g.Name, groupNode.Name));

                if (group != null)
                {
                    foreach (var parameterNode in groupNode.ParameterList)
                    {
                        IParameterItem itemParameter = group.Parameters.FirstOrDefault(par => string.Equals(par.Id, parameterNode.Id));
                        if (itemParameter == null)
                        {
                            itemParameter = this.GetParameterById(parameterNode.Id, false);
                        }
                        if (itemParameter is PlcParameter plcParameter)
                        {
                            if ((int)plcParameter.FieldType == (int)IndustrialInternetOnThingsDataType.FileType)
                            {
                                if (parameterNode.FileContentByteArray == null)
                                {
                                    continue;
                                }
                                plcParameter.FileContentByteArray = new byte[parameterNode.FileContentByteArray.Length];
                                Array.Copy(parameterNode.FileContentByteArray, 0, plcParameter.FileContentByteArray, 0, parameterNode.FileContentByteArray.Length);
                            }

                            if (!string.IsNullOrEmpty(parameterNode.BufferValue))
                            {
                                if (plcParameter.Configure.IsFieldTypeString || plcParameter.Configure.IsFieldTypePassword)
                                {
                                    plcParameter.BufferValueText = parameterNode.BufferValue;
                                }
                                else if (plcParameter.Configure.IsFieldTypeComboBox || plcParameter.Configure.IsFieldTypeIPAddress
                                        || plcParameter.Configure.IsFieldTypeRegisterComboBox || plcParameter.Configure.IsFieldTypeRegisterStateComboBox)
                                {
                                    plcParameter.BufferValue = plcParameter.Configure.ParseStringValue(parameterNode.BufferValue);
                                }
                                else if (double.TryParse(parameterNode.BufferValue, NumberStyles.Any, CultureInfo.InvariantCulture, out double bufferValue))
                                {
                                    plcParameter.BufferValue = bufferValue;
                                }
                            }
                            // Runs for every parameter found, even when no value was applied.
                            plcParameter.ResetPropertiesAfterLoadFile();
                        }
                        else
                        {
                            LogService.Error("[" + this.DeviceName + "] - PlcParameterSetting - Load(): the " + "Parameter is null, parameter id is: " + parameterNode.Id);
                        }
                    }
                }
                else
                {
                    LogService.Error("[" + this.DeviceName + "] - PlcParameterSetting - Load(): the " + "Parameter group is null, parameter group is: " + groupNode.Id);
                }
            }
        }

        #endregion

        /// <summary>
        /// In range, the cast truncates toward zero, so 3.9 gives 3 and -3.9 gives -3. Out of
        /// range, including NaN and the infinities (which fail the range test), the result is the
        /// low 32 bits of the double's IEEE 754 bit pattern, so the output is still deterministic.
        /// </summary>
        internal static int ConvertDoubleToInt(double d)
        {
            if (d >= int.MinValue && d <= int.MaxValue)
                return (int)d;
            var l = BitConverter.DoubleToInt64Bits(d);
            return (int)(l & 0xFFFFFFFFL);
        }
    }
}
