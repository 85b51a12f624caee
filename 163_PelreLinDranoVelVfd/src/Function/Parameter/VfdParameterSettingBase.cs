/*
 * Manages one drive's parameter-setting node: it holds the parameter tree (totalParameter,
 * _groups, the customer and selected groups) and the upload and download item sets built from that
 * tree, plus flags for uploading, downloading and monitoring. The constructor stores the resource,
 * subscribes to its events, parses the DDF, hooks the communication parameters and sets
 * series-dependent feature flags; Dispose removes those subscriptions and releases the items and
 * groups. A CSV import is validated on its first row, turned into XML, parsed back into _groups
 * and totalParameter, and then both item sets are rebuilt. The item sets are otherwise built
 * lazily by GetUploadItem and GetDownloadItem, which first abort any running transfer thread.
 * Subclasses supply the transport-specific download steps, the selected-item counts, value text,
 * configuration upload, the alive check and the compare import.
 */
using Path = System.IO.Path;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.IO;
using Obledex.IO;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Vfd.Product;


namespace PelreLin.DranoVel.Vfd.Function.Parameter
{
    public abstract partial class VfdParameterSettingBase : VfdNodeBase, IVfdParameterSetting
    {
        #region Const

        public const string NODE_NAME = "ParameterSetting";

        #endregion
        // The parameter composition of node "COMPARE"
        // The parameter difference gris of Load Additional Parameter File
        public const string COMPARE_NODE_NAME = "COMPARE";

        public const string VFDSOFT_IMPORT_PARAM_SPILITOR = "-";

        /// <summary>
        /// Backing flag for EnableHiddenParameter; PropertiesInitial sets the property to false,
        /// and that property is passed to ParametersUnitLib whenever the upload or download item
        /// lists are built.
        /// </summary>
        protected bool enableHiddenParameter;

        protected const int PARAMETER_TIMEOUT_FAIL_COUNT_THRESHOLD = 1;

        protected const byte STATION_NUMBER_BROADCAST = 255;

        private bool _needUpdateAllParams;

        protected IVfdResource vfdResource;

        public IVfdResource VfdResource { get { return this.vfdResource; } }

        /// <summary>
        /// Parameter items keyed by string; ParametersUnitLib builds the upload and download items
        /// from this map, and ParserConfigXml refills it during a CSV import. Dispose sets it to
        /// null, so anything that reads it after disposal gets null.
        /// </summary>
        protected Dictionary<string, IParameterItem[]> totalParameter = new Dictionary<string, IParameterItem[]>();
        /// <summary>
        /// Parameter groups whose OnDataChanged events are unsubscribed in Dispose; the list is
        /// then cleared rather than set to null.
        /// </summary>
        protected List<VfdParameterGroup> _groups = new List<VfdParameterGroup>();

        protected Dictionary<string, ParameterCustomerGroup> customerParameterGroup = new Dictionary<string, ParameterCustomerGroup>();

        /// <summary>
        /// Cached item sets, built on first use by GetUploadItem and GetDownloadItem, rebuilt after
        /// an import, and disposed and set to null in Dispose.
        /// </summary>
        protected UploadItem uploadItem;
        protected DownloadItem downloadItem;

        public const string CUSTOMERPARAMETERLIST = "Customer Parameter List";
        public const string SELECTEDLIST = "Selected List";
        public const string FILE_EXTENSION_DIAPAR = "diapar";
        public const string FILE_EXTENSION_CSV1 = "csv";
        public const string FILE_EXTENSION_CSV2 = "CSV";
        public const string FILE_EXTENSION_XLS = "xls";

        public const string DECIMALSEPARATOR = "DecimalSeparator";
        public const string COMMA = ",";

        protected VfdParameterSettingView _parameterSettingView;
        protected Csv csv;
        protected bool needUpdateBufferValueText;

        /// <summary>
        /// Transfer threads that are aborted by GetDownloadItem, GetUploadItem and Dispose; the
        /// Stop methods only clear the matching enable flag.
        /// </summary>
        protected Thread downloadThread;

        protected Thread uploadThread;

        /// <summary>
        /// Volatile, so a write made by Stop*, Get*Item or the getters that abort becomes visible
        /// to code running on the transfer threads without locking.
        /// </summary>
        protected volatile bool enableDownload;
        protected volatile bool enableUpload;
        protected ITreeNodeItem treeNode;

        public const string XmlNodeName_ModuleParameterSetting = "ModuleParameterSetting";

        private bool _isSupportedImportVFDSoftFile;
        /// <summary>
        /// Set once by the constructor through IsSupportedParameterConfigUpload, based on the
        /// device series code; the setter routes through Set with the property name.
        /// </summary>
        public bool IsSupportedParamConfigUpload
        {
            get
            {
                return this._isSupportedParamConfigUpload;
            }
            protected set
            {
                this.Set(ref this._isSupportedParamConfigUpload, value, "IsSupportedParamConfigUpload");
            }
        }

        public virtual IDeviceDescription ModuleDDF
        {
            get;
            protected set;
        }

        public virtual UInt32 SlotNumber
        {
            get;
            protected set;
        }

        /// <summary>
        /// Set once by the constructor through IsSupportedImportVFDSoftFileFunction; the setter is
        /// private, so only this class can change it.
        /// </summary>
        public bool IsSupportedImportVFDSoftFile
        {
            get
            {
                return _isSupportedImportVFDSoftFile;
            }
            private set
            {
                this.Set(ref this._isSupportedImportVFDSoftFile, value, "IsSupportedImportVFDSoftFile");
            }
        }

        public Dictionary<string, IParameterItem[]> TotalParameter { get { return totalParameter; } }
        /// <summary>
        /// Returns a fresh array copy of _groups on each call, so callers cannot change the list
        /// itself; after Dispose the list is empty, so this returns an empty array.
        /// </summary>
        public VfdParameterGroup[] Groups { get { return this._groups?.ToArray(); } }
        public Dictionary<string, ParameterCustomerGroup> CustomerParameterGroup { get { return customerParameterGroup; } }
        public SelectedParameterGroup SelectedParameterGroup
        {
            get { return (SelectedParameterGroup)selectedParameterGroup; }
        }
        protected SelectedParameterGroup selectedParameterGroup;
        protected bool needUpdateConfigurationData;

        /// <summary>
        /// The setter always raises the change notification, even when the value does not change.
        /// ImportVFDSoftFile writes the backing field directly, so its write raises no
        /// notification.
        /// </summary>
        public bool NeedUpdateConfigurationData
        {
            get { return needUpdateConfigurationData; }
            set
            {
                needUpdateConfigurationData = value;
                RaisePropertyChanged("NeedUpdateConfigurationData");
            }
        }

        /// <summary>
        /// Reading either property is not free: it calls GetUploadItem or GetDownloadItem, which
        /// abort a running transfer thread before returning the cached or newly built item set.
        /// </summary>
        public override UploadItem UploadItem { get { return GetUploadItem(); } }
        public override DownloadItem DownloadItem { get { return GetDownloadItem(); } }

        public virtual event EventHandler DownloadCompleted;

        protected bool _isParamterDownloading = false;
        protected bool _isParamterMonitoring = false;
        protected bool _isParamterUploading = false;

        public bool IsParamterUploading
        {
            get
            {
                return _isParamterUploading;
            }

            protected set
            {
                this.Set(ref this._isParamterUploading, value, "IsParamterUploading");
            }
        }

        public bool IsParamterDownloading
        {
            get
            {
                return this._isParamterDownloading;
            }

            protected set
            {
                this.Set(ref this._isParamterDownloading, value, "IsParamterDownloading");
            }
        }


        public bool IsParamterMonitoring
        {
            get
            {
                return this._isParamterMonitoring;
            }

            protected set
            {
                this.Set(ref this._isParamterMonitoring, value, "IsParamterMonitoring");
            }
        }

        private LanguageType _languageType;
        /// <summary>
        /// Makes Dispose run only once; a second call returns before any step, including
        /// base.Dispose.
        /// </summary>
        private bool _isDisposed = false;
        /// <summary>
        /// It is a constructor of VfdParameterSetting class.
        /// </summary>
        /// <param name="deviceInfor">The device.</param>
        public VfdParameterSettingBase(IVfdResource deviceInfor, IDeviceDescription deviceDdf, uint slotNumber)
            : base(deviceInfor)
        {
            // The order matters: PropertiesInitial stores vfdResource and subscribes to its events
            // before the DDF is parsed, the communication parameters are hooked and the
            // series-dependent flags are set.
            try
            {
                // With a null resource nothing is initialised and only an error is logged; the
                // object still exists, with empty collections and null items.
                if (deviceInfor != null)
                {
                    this.ModuleDDF = deviceDdf;
                    this.SlotNumber = slotNumber;
                    needUpdateConfigurationData = false;
                    needUpdateBufferValueText = true;
                    this.RefreshLanguageType();
                    this.PropertiesInitial(deviceInfor);
                    ParserDdfXml();
                    this.InitialCommunicationParameters();
                    IsSupportedParameterConfigUpload(deviceInfor.SeriesIdCode);
                    IsSupportedImportVFDSoftFileFunction(deviceInfor.SeriesIdCode);

                    if (deviceInfor.FunctionExecutionStatus != null)
                    {
                        deviceInfor.FunctionExecutionStatus.OscilloscopeCaptureStatusChanged += FuncExe_OscilloscopeCaptureStatusChanged;
                    }

                    UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "deviceInfor is null");
                }
            
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        /// <summary>
        /// Handles a change in the oscilloscope capture status of the resource and applies it to
        /// the parameter view model.
        /// </summary>
        private void FuncExe_OscilloscopeCaptureStatusChanged()
        {
            // BeginInvoke queues the work on the WPF UI thread without waiting, so the view model
            // and the capture status are read when the queued action runs, not when the event
            // fires.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var vm = (this._parameterSettingView?.DataContext as VfdParameterSettingViewModel)?.ParameterViewModel;

                if (this.vfdResource?.FunctionExecutionStatus?.IsAvailble == true && vm != null)
                {
                    // Heavy communication is allowed only while no capture is running: if
                    // OscilloscopeCapturing reports true, CanDoHeavyCommunication becomes false.
                    vm.CanDoHeavyCommunication = !vfdResource.FunctionExecutionStatus.GetFunctionExecutionStatus(FuncExe.OscilloscopeCapturing);
                }

            }));
        }

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            // Both transfer threads are aborted before the items, groups and resource below are
            // released.
            if (this.uploadThread != null)
            {
                this.uploadThread.Abort();
                this.uploadThread = null;
            }

            if (this.downloadThread != null)
            {
                this.downloadThread.Abort();
                this.downloadThread = null;
            }

            // Each subscription made in the constructor, PropertiesInitial and
            // InitialCommunicationParameters is undone here, so the shared managers and the
            // resource stop calling back into this object after disposal.
            UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;

            if (this.uploadItem != null)
            {
                this.uploadItem.Dispose();
                this.uploadItem = null;
            }
            if (this.downloadItem != null)
            {
                this.downloadItem.Dispose();
                this.downloadItem = null;
            }

            if (this._parameterSettingView != null)
            {
                ((VfdParameterSettingViewModel)this._parameterSettingView.DataContext).ParameterViewModel.PropertyChanged -= ParameterViewModel_PropertyChanged;
            }

            if (this.GetCommunicationParameters() != null)
            {
                foreach (IParameterItem parameter in this.GetCommunicationParameters())
                {
                    parameter.DownloadCommunicationParameterCompleted -= DownloadCommunicationParameterCompleted;
                }
            }

            // The selected group and each customer group are unhooked from
            // VfdParameterGroup_OnDataChanged before they are disposed.
            if (selectedParameterGroup != null)
            {
                ((ParameterCustomerGroup)selectedParameterGroup).CollectionChanged -= VfdParameterGroup_OnDataChanged;
                ((ParameterCustomerGroup)selectedParameterGroup).Dispose();
                selectedParameterGroup = null;
            }

            if (customerParameterGroup != null)
            {
                foreach (KeyValuePair<string, ParameterCustomerGroup> item in customerParameterGroup)
                {
                    item.Value.CollectionChanged -= VfdParameterGroup_OnDataChanged;
                    item.Value.Dispose();
                }
                customerParameterGroup = null;
            }

            if (this._groups != null)
            {
                foreach (VfdParameterGroup group in this._groups.Where(x => x != null))
                {
                    group.OnDataChanged -= VfdParameterGroup_OnDataChanged;
                }
                this._groups.Clear();
            }

            this.totalParameter = null;

            // After the resource's handlers are removed it is set to null, so a FuncExe callback
            // that is already queued finds a null resource through its null-conditional checks and
            // does nothing.
            if (this.vfdResource != null)
            {
                if (this.vfdResource.FunctionExecutionStatus != null)
                {
                    this.vfdResource.FunctionExecutionStatus.OscilloscopeCaptureStatusChanged -= FuncExe_OscilloscopeCaptureStatusChanged;
                }
                this.vfdResource.PropertyChanged -= VfdResource_PropertyChanged;
                if (this.vfdResource.Communication != null)
                {
                    this.vfdResource.Communication.Disconnecting -= OnCommunicationDisconnecting;
                    this.vfdResource.Communication.UnpredictedFailOccurred -= OnCommunicationUnpredictedFailOccurred;
                }
                this.vfdResource = null;
            }

            this.csv = null;
            this._parameterSettingView = null;
            // Setting the event fields to null drops every external subscriber, so this object no
            // longer holds references to them.
            this.DownloadCompleted = null;
            this.CustomerGroupCollectionChanged = null;
            this.GroupListChanged = null;
            this.ParametersListChanged = null;
            this.DeviceMonitorStatusChanged = null;

            _isDisposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// currentCount is passed by ref so that progress adds up across the serial and Ethernet
        /// passes, measured against the same totalCount.
        /// </summary>
        protected abstract void DownloadSerialCommunicationDownloadItem(Dictionary<DownloadItem,
            DownloadItem> communicationDownloadItem, ref double currentCount, double totalCount);
        protected abstract void DownloadEthernetCommunicationDownloadItem(Dictionary<DownloadItem,
            DownloadItem> communicationDownloadItem, ref double currentCount, double totalCount);
        protected abstract int GetSelectedDownloadItemCount(DownloadItem downloadItem);

        protected abstract int GetSelectedUploadItemCount(UploadItem uploadItem);

        /// <summary>
        /// It is a method to get parameter value text.
        /// </summary>
        /// <param name="address">The parameter address.</param>
        /// <param name="parameterValueText">The parameter value text.</param>
        /// <returns>The operation success or not.</returns>
        public abstract bool GetValueText(int address, out string parameterValueText, bool outputErrorMsg = true);

        #region Parameter Configuration Download/Upload
        internal abstract bool UploadConfigurations();
        #endregion

        /// <summary>
        /// The method is used to check the connection between AP and device, because when
        /// parameter transfer communication failed or timeout, client cannot discover device communication status.
        /// </summary>
        /// <returns>
        /// if alive = true else = false
        /// </returns>
        protected abstract bool CheckAlive();

        /// <summary>
        /// Import compare parament file and compare parameter with devices parameter.
        /// </summary>
        /// <param name="compareFilePath">The compare file path.</param>
        /// <returns></returns>
        public abstract IParametersUnit ImportCompareParameters(out string compareFilePath);

        /// <summary>
        /// Initial device general properties by deviceInfor parameter.
        /// </summary>
        /// <param name="deviceInfor">The device.</param>
        private void PropertiesInitial(IVfdResource deviceInfor)
        {
            // Stores the resource that every other member reads, takes the shared error list
            // manager and creates a default Csv instance.
            this.vfdResource = deviceInfor;
            this.ErrorListManager = UIFrameworkManager.ErrorListManager;
            this.csv = new Csv();

            this.EnableHiddenParameter = false;
            if (this.vfdResource != null)
            {
                // These three subscriptions are removed in Dispose. Communication is used here
                // without a null check, while Dispose checks it first.
                this.vfdResource.PropertyChanged += VfdResource_PropertyChanged;
                this.vfdResource.Communication.Disconnecting += OnCommunicationDisconnecting;
                this.vfdResource.Communication.UnpredictedFailOccurred += OnCommunicationUnpredictedFailOccurred;
            }
        }

        private void InitialCommunicationParameters()
        {
            // Each communication parameter reports the end of its download to
            // DownloadCommunicationParameterCompleted; Dispose removes the handler by going
            // through the same GetCommunicationParameters enumeration.
            foreach (IParameterItem parameter in this.GetCommunicationParameters())
            {
                parameter.DownloadCommunicationParameterCompleted += DownloadCommunicationParameterCompleted;
            }
        }

        private bool _isSupportedParamConfigUpload;

        /// <summary>
        /// The five series codes listed get false; every other code, including any added to the
        /// enum later, gets true.
        /// </summary>
        private void IsSupportedParameterConfigUpload(VfdSeriesIdCode seriesIdCode)
        {
            switch (seriesIdCode)
            {
                case VfdSeriesIdCode.ME300:
                case VfdSeriesIdCode.PA:
                case VfdSeriesIdCode.EB3000:
                case VfdSeriesIdCode.ME300_HS:
                case VfdSeriesIdCode.VP3000:
                    {
                        IsSupportedParamConfigUpload = false;
                        break;
                    }
                default:
                    IsSupportedParamConfigUpload = true;
                    break;
            }
        }

        /// <summary>
        /// The three series codes listed get false; every other code gets true.
        /// </summary>
        private void IsSupportedImportVFDSoftFileFunction(VfdSeriesIdCode seriesIdCode)
        {
            switch (seriesIdCode)
            {
                case VfdSeriesIdCode.EB3000:
                case VfdSeriesIdCode.VP3000:
                case VfdSeriesIdCode.MX300_C:
                    {
                        IsSupportedImportVFDSoftFile = false;
                        break;
                    }
                default:
                    IsSupportedImportVFDSoftFile = true;
                    break;
            }
        }

        /// <summary>
        /// Lets the user pick a CSV parameter file, checks that its first row matches the device,
        /// asks for confirmation, and then replaces the parameter configuration with the file's
        /// values.
        /// </summary>
        internal void ImportVFDSoftFile()
        {
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                string filterStr = string.Format("Parameter files|*.CSV");
                dlg.Filter = filterStr;
                // Cancelling the dialog does nothing and reports no error.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string fileName = dlg.FileName;
                    // The extension comparison ignores case, so ".csv" and ".CSV" are both
                    // accepted here.
                    if (fileName != null && string.Equals(Path.GetExtension(fileName), ".CSV", StringComparison.OrdinalIgnoreCase))
                    {
                        var filePath = PelreLin.DranoVel.IO.File.FileExtensionCheck(fileName, FILE_EXTENSION_CSV1);
                        if (PelreLin.DranoVel.IO.File.IsExist_File(filePath))
                        {
                            // The rows read from the file, keyed by row index, each holding a list
                            // of cell strings; both checks below look only at row 0.
                            var data = new Dictionary<int, IList<string>>();
                            XElement resultXmlNode = null;
                            // The file is decoded with code page 950 rather than with the encoding
                            // of the default Csv created in PropertiesInitial.
                            var importFile = new Csv(System.Text.Encoding.GetEncoding(950));
                            importFile.Read(filePath, data);

                            // Both checks must pass: VfdCsvSeriesCheck compares the series and
                            // type with the device, and IsVFDSoftFile checks for the marker text
                            // and the cell count. If either fails, the generic inappropriate-file
                            // error is shown.
                            if (this.VfdCsvSeriesCheck(data) && this.IsVFDSoftFile(data))
                            {
                                // Cancel is the default button; only OK continues, and cancelling
                                // leaves every parameter unchanged without reporting an error.
                                if (PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(
                                            UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_CHECKIMPORT"),
                                            UIFrameworkManager.LanguageManager.GetString("BOP_Warning"),
                                            string.Empty, MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel) == MessageBoxResult.OK)
                                {
                                    // A null result leaves everything unchanged, with no error
                                    // message.
                                    resultXmlNode = ParserVFDSoftParameterData(data);
                                    if (resultXmlNode != null)
                                    {
                                        // Refills _groups and totalParameter from the XML, and
                                        // then builds both item sets again straight from the
                                        // updated map, replacing the cached ones instead of going
                                        // through GetUploadItem and GetDownloadItem.
                                        ParserConfigXml(_groups, totalParameter, resultXmlNode);
                                        // A failure to build either item set is only logged; the
                                        // import still continues and raises the update flags.
                                        if (!ParametersUnitLib.GetUploadItem(totalParameter, EnableHiddenParameter, out uploadItem))
                                        {
                                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]",
                                                "GetUploadItem get uploadItems failed");
                                        }
                                        if (!ParametersUnitLib.GetDownloadItem(totalParameter, EnableHiddenParameter, out downloadItem))
                                        {
                                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]",
                                                "GetDownloadItem get downloadItems failed");
                                        }
                                        // The field is written directly, so unlike the
                                        // NeedUpdateConfigurationData setter this raises no
                                        // property change.
                                        needUpdateConfigurationData = true;
                                        NeedUpdateAllParams = true;
                                    }
                                }
                            }
                            else
                            {
                                this.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), string.Empty));
                                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                            }
                        }
                        else
                        {
                            this.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), string.Empty));
                            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                        }
                    }
                    else
                    {
                        this.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), string.Empty));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                    }
                }

            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
                this.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_Err_Caption_File_Imported"), string.Empty));
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
            }
        }

        /// <summary>
        /// Returns 0 when both the model and the firmware version match, -1 when only the model
        /// matches, -2 when only the version matches, and -3 when neither matches, when the input
        /// is null or empty, or when an exception occurs, because -3 is the starting value.
        /// </summary>
        private int VfdCsvDeviceVersionCheck(IDictionary<int, IList<string>> importFile)
        {
            int dataRow = 0;
            bool isModelNameMatch = false;
            bool isDeviceVersionMatch = false;
            int CheckStatus = -3;

            try
            {
                if (importFile != null && importFile.Count > 0 && vfdResource != null)
                {
                    // Row 0, cell 0 is split on '-', and the second segment is used when there is
                    // one; for example, "X-ABC-1" gives "ABC", while "ABC" with no dash is used
                    // whole. The result is compared with the enum name of SeriesIdCode.
                    var deviceType = importFile[dataRow][0].Split('-');
                    string fileDeviceType = string.Empty;
                    if (deviceType.Length > 1)
                    {
                        fileDeviceType = deviceType[1];
                    }
                    else
                    {
                        fileDeviceType = deviceType[0];
                    }

                    if (vfdResource.SeriesIdCode.ToString() == fileDeviceType)
                    {
                        isModelNameMatch = true;
                    }
                    else
                    {
                        isModelNameMatch = false;
                    }

                    // Row 0, cell 1 is compared with FirmwareVersionText part by part as numbers,
                    // so "01.2" matches "1.2", but "1.2" does not match "1.2.0" because the part
                    // counts differ. A part that is not numeric makes long.Parse throw, and the
                    // result is -3.
                    var versionArr = importFile[dataRow][1].Split('.');
                    var currentDeviceVersionArr = vfdResource.FirmwareVersionText.Split('.');
                    
                    if(versionArr.Length != currentDeviceVersionArr.Length )
                    {
                        isDeviceVersionMatch = false;
                    }
                    else
                    {
                        // The lengths are equal and at least 1 here, so the flag ends true only if
                        // every part is equal; the first difference sets it false and stops the
                        // loop.
                        for (int i = 0; i < versionArr.Length; i++)
                        {
                            long fileVersion = long.Parse(versionArr[i]);
                            long deviceVersion = long.Parse(currentDeviceVersionArr[i]);

                            if (fileVersion == deviceVersion)
                            {
                                isDeviceVersionMatch = true;                            
                            }
                            else
                            {
                                isDeviceVersionMatch = false;
                                break;
                            }
                        }
                    }

                    if (isModelNameMatch && isDeviceVersionMatch)
                    {
                        CheckStatus = 0;
                    }
                    else if (!isModelNameMatch && !isDeviceVersionMatch)
                    {
                        CheckStatus = -3;
                    }
                    else
                    {
                        CheckStatus = isModelNameMatch ? -1 : -2;
                    }
                }
                else if (vfdResource == null)
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource is null");
                }
                else
                {
                    if (importFile == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "importFile is null");
                    }
                    this.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), string.Empty));
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
            return CheckStatus;
        }

        /// <summary>
        /// Returns true only when the series segment of row 0, cell 0 (taken the same way as in
        /// VfdCsvDeviceVersionCheck) equals the device's SeriesIdCode name and the file's type,
        /// read from the version, agrees with IsC2000Plus.
        /// </summary>
        private bool VfdCsvSeriesCheck(IDictionary<int, IList<string>> importFile)
        {
            int dataRow = 0;
            bool isModelNameMatch = false;

            try
            {
                // A null or empty map adds the inappropriate-file error to the list; with a null
                // resource only a log entry is written. In both cases the method returns false.
                if (importFile != null && importFile.Count > 0 && vfdResource != null)
                {
                    var deviceType = importFile[dataRow][0].Split('-');
                    string fileDeviceType = string.Empty;
                    if (deviceType.Length > 1)
                    {
                        fileDeviceType = deviceType[1];
                    }
                    else
                    {
                        fileDeviceType = deviceType[0];
                    }

                    if (vfdResource.SeriesIdCode.ToString() == fileDeviceType)
                    {
                        isModelNameMatch = true;
                    }
                    else
                    {
                        isModelNameMatch = false;
                    }

                    bool isC2000 = false;

                    // The type is judged only from the first version part, which must be exactly
                    // "93" or "3". For example, "3.10" sets isC2000, and if the device's
                    // IsC2000Plus is false the result is false even when the series matched.
                    var versionArr = importFile[dataRow][1].Split('.');
                    if (versionArr[0] == "93" || versionArr[0] == "3")
                    {
                        isC2000 = true;                  
                    }

                    if (vfdResource.IsC2000Plus != isC2000)
                    {
                        isModelNameMatch = false;
                    }
                }
                else if (vfdResource == null)
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource is null");
                }
                else
                {
                    if (importFile == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "importFile is null");
                    }
                    this.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), string.Empty));
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
            return isModelNameMatch;
        }

        /// <summary>
        /// Returns true when row 0, cell 0 contains "VFD" (a case-sensitive ordinal search) and row
        /// 0 has at least 22 cells. Null or empty input, a null resource or any exception gives
        /// false, with no log entry or error message.
        /// </summary>
        private bool IsVFDSoftFile(IDictionary<int, IList<string>> importFile)
        {
            int dataRow = 0;
            bool result = false;
            try
            {
                if (importFile != null && importFile.Count > 0 && vfdResource != null)
                {
                    if (importFile[dataRow][0].Contains("VFD") && importFile[dataRow].Count >= 22)
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
            catch (Exception)
            {

            }
            return result;
        }

        internal void ShowCompareItemSelectedView()
        {
            if (this.vfdResource != null)
            {
                // Passes the device name to ParametersUnitLib, which opens the selection view;
                // with no resource only a log entry is written.
                ParametersUnitLib.ShowCompareItemSelectedView(vfdResource.DeviceName);
            }
            else
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource is null");
            }
        }

        /// <summary>
        /// Called by every communication parameter hooked in InitialCommunicationParameters when
        /// its download ends.
        /// </summary>
        private void DownloadCommunicationParameterCompleted(IParameterItem parameter)
        {
            // Disconnect while download communication parameters completed
            if (this.vfdResource.Communication.IsConnected &&
                this.vfdResource.Communication.VerifyConnectedDevice() == VerifyDeviceResultType.Matched)
            {
                this.vfdResource.Communication.Disconnect();
            }
        }

        /// <summary>
        /// Clears enableUpload and aborts a running upload thread first, then builds the upload
        /// items from totalParameter only when none are cached yet. A failed build is logged, and
        /// whatever the out parameter left in the field is returned. An exception is logged, and
        /// the current field, which may be null, is returned.
        /// </summary>
        protected virtual UploadItem GetUploadItem()
        {
            try
            {
                if (this.uploadThread != null)
                {
                    this.enableUpload = false;
                    this.uploadThread.Abort();
                    this.uploadThread = null;
                }
                if (this.uploadItem == null)
                {
                    if (!ParametersUnitLib.GetUploadItem(this.totalParameter, EnableHiddenParameter, out this.uploadItem))
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "GetUploadItem get uploadItems failed");
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
            return this.uploadItem;
        }

        /// <summary>
        /// Works the same way as GetUploadItem for downloads: it stops and aborts downloadThread
        /// first, then builds from totalParameter only when downloadItem is null, logs failures and
        /// returns the field as it stands.
        /// </summary>
        protected virtual DownloadItem GetDownloadItem()
        {
            try
            {
                if (this.downloadThread != null)
                {
                    this.enableDownload = false;
                    this.downloadThread.Abort();
                    this.downloadThread = null;
                }
                if (this.downloadItem == null)
                {
                    if (!ParametersUnitLib.GetDownloadItem(this.totalParameter, EnableHiddenParameter, out this.downloadItem))
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "GetDownloadItem get downloadItems failed");
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
            return this.downloadItem;
        }

        /// <summary>
        /// Does not abort or wait for the thread; it only clears enableDownload when a thread
        /// exists. IsParamterDownloading is cleared in every case, so the flag drops before a
        /// running thread has stopped.
        /// </summary>
        public override void StopDownloadToDevice(object information)
        {
            if (downloadThread != null)
            {
                this.enableDownload = false;
            }
            IsParamterDownloading = false;
        }

        /// <summary>
        /// Same as StopDownloadToDevice for uploads: only enableUpload is cleared, and
        /// IsParamterUploading is set false in every case.
        /// </summary>
        public override void StopUploadFromDevice(object information)
        {
            if (uploadThread != null)
            {
                this.enableUpload = false;
            }
            IsParamterUploading = false;
        }

        #region Set parameter bit value
        /// <summary>
        /// Packs the child parameters "Id.0", "Id.1", … into the parent's BufferValue: each child
        /// is shifted left by the total Size of the children before it. For example, sizes 1, 3 and
        /// 4 with values 1, 5 and 2 give 1 + (5&lt;&lt;1) + (2&lt;&lt;4) = 43. The search stops at
        /// the first missing index, so with no "Id.0" the parent becomes 0.
        /// </summary>
        protected void SetAllBitParamToParentParamBufferValue(VfdParameter parentParameter)
        {
            int bit = 0, size = 0;
            long bufVal = 0;
            var bitOrigenPara = GetParameterById(parentParameter.Id + "." + bit.ToString(), false) as VfdParameter;
            while (bitOrigenPara != null)
            {
                // Addition gives the same result as a bitwise OR only while each child's value
                // fits within its own Size bits.
                bufVal += (bitOrigenPara.BufferValue << size);
                size += bitOrigenPara.Size;
                bit++;
                bitOrigenPara = GetParameterById(parentParameter.Id + "." + bit.ToString(), false) as VfdParameter;
            }
            parentParameter.BufferValue = bufVal;
        }

        /// <summary>
        /// Same packing as SetAllBitParamToParentParamBufferValue, but it reads each child's Value
        /// and writes the parent's Value, so the buffered values are not touched.
        /// </summary>
        protected void SetAllBitParamToParentParamActualValue(VfdParameter parentParameter)
        {
            int bit = 0, size = 0;
            long bufVal = 0;
            var bitOrigenPara = GetParameterById(parentParameter.Id + "." + bit.ToString(), false) as VfdParameter;
            while (bitOrigenPara != null)
            {
                bufVal += (bitOrigenPara.Value << size);
                size += bitOrigenPara.Size;
                bit++;
                bitOrigenPara = GetParameterById(parentParameter.Id + "." + bit.ToString(), false) as VfdParameter;
            }
            parentParameter.Value = bufVal;
        }
        #endregion


    }
}
