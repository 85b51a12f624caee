/*
 * Keeps one device's parameter set and moves values between it and the device over a coil and
 * register link. The constructor parses parameter groups into totalParameter (group name to
 * parameters), hooks value and association events, resolves references, and then builds an upload
 * tree and a download tree of selectable items that follow the group paths. Upload and download
 * each run on a worker thread that walks its tree, reads or writes each selected parameter, and
 * posts statuses and a percentage to the UI dispatcher. The six serial communication parameters
 * are held back and written last as one packed word, followed by a reconnect. The same map also
 * serves the view, customer groups, file import and export, and a language change, which renames
 * groups and tree items but keeps values and selections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using Application = System.Windows.Application;
using FileHelper = System.IO.File;
using Obledex.IO;
using CommProcessMgr = PelreLin.DranoVel.Communication.CommProcessMgr;

namespace PelreLin.DranoVel.Tc.Function.Parameter
{
    public class TcParameterSetting : TcNodeBase, ITcParameterSetting, IParametersUnit
    {
        #region member variable

        /// <summary>
        /// Also the element name that ExportParameters writes and ImportParameters searches for,
        /// and it is passed when both tree roots are created; `new` hides the base class constant
        /// of the same name, so code that reaches the constant through the base type sees a
        /// different value.
        /// </summary>
        public new const string NODE_NAME = "ParameterSetting";
        public const string COMPARE_NODE_NAME = "COMPARE";
        public const string FILE_EXTENSION = "par";
        public const string CUSTOMERPARAMETERLIST = "Customer Parameter List";
        public const string SELECTEDLIST = "Selected List";
        /// <summary>
        /// Address of the parameter that DownloadToDevice writes on its own, before the per-group
        /// loop, when its download node is selected and the parameter is writable.
        /// </summary>
        private const int COMM_ADDRESS_TEMPERATUREUNIT = 0x811;
        /// <summary>
        /// A read-only parameter at this address gets a fixed set-value failure text in
        /// DownloadToDevice instead of the text for exception code 3.
        /// </summary>
        private const int ADDRESS_SET_VALUE = 0x1001;
        /// <summary>
        /// A parameter at this address whose buffered text is malformed or out of range gets a
        /// fixed stop-run failure text in DownloadToDevice instead of its own verification message.
        /// </summary>
        private const int ADDRESS_CTRL_EXECUTION_STOP_SETTING = 0x1068;
        private const int MAX_RETRY_COUNT = 3;
        /// <summary>
        /// Pause in milliseconds between the device verification retries in PreUploadCheck; that
        /// method runs on its caller's thread, so the pause blocks that thread.
        /// </summary>
        private const int RETRY_INTERVAL = 10;

        /// <summary>
        /// Tree node that AppendTreeNode received; the parameter node is added under it, and it is
        /// handed to the view model when the view is first built.
        /// </summary>
        private ITreeNodeItem sourceNode = null;
        /// <summary>
        /// Node made by AppendTreeNode; double-clicking it runs OnShowParameterSettingView.
        /// </summary>
        protected ITreeNodeItem parameterSettingNode = null;

        /// <summary>
        /// Device resource given to the constructor; it supplies the description, the communication
        /// link, the device name, the online state and the raw parameter XML, and almost every
        /// method reads it.
        /// </summary>
        private ITcParameterSettingResource TcResource = null;
        private HWProductFunction ProductFunction;
        private string ProductType = null;

        /// <summary>
        /// Group name to that group's parameters, filled by ParserDdfXml. A name may be a backslash
        /// path such as A\B, which the trees turn into nested nodes. Lookups by id and by address,
        /// flattening and the worker loops all go through this map, and Dispose sets it to null.
        /// </summary>
        private Dictionary<string, IParameterItem[]> totalParameter = new Dictionary<string, IParameterItem[]>();
        /// <summary>
        /// Groups in parse order; ReloadParserDdfXml pairs them by index with a freshly parsed
        /// list, so that order has to stay stable.
        /// </summary>
        private List<TcParameterGroup> groups = new List<TcParameterGroup>();
        private List<UploadItem> uploadItemList = new List<UploadItem>();
        private List<DownloadItem> downloadItemList = new List<DownloadItem>();
        private List<IParameterItem> uploadParameterList = new List<IParameterItem>();
        private List<IParameterItem> downloadParameterList = new List<IParameterItem>();

        /// <summary>
        /// Pairs of a top-level tree item and the parameters under it; SetUploadParameterDataInfo
        /// and SetDownloadParameterDataInfo find a parameter's pair to mark that item running.
        /// </summary>
        private List<KeyValuePair<UploadItem, List<IParameterItem>>> firstLevelGroupUploadParam = new List<KeyValuePair<UploadItem, List<IParameterItem>>>();
        private List<KeyValuePair<DownloadItem, List<IParameterItem>>> firstLevelGroupDownloadParam = new List<KeyValuePair<DownloadItem, List<IParameterItem>>>();

        /// <summary>
        /// Customer group name to group; ParserDdfXml clears it and stores only the
        /// selected-parameter group, and CreateCustomerGroup and RemoveCustomerGroup change it
        /// later.
        /// </summary>
        private Dictionary<string, ParameterCustomerGroup> customerParameterGroup = new Dictionary<string, ParameterCustomerGroup>();

        /// <summary>
        /// The selected-parameter group, created at the end of ParserDdfXml from the finished set
        /// and also stored in customerParameterGroup under its own name.
        /// </summary>
        private SelectedParameterGroup selectedParameterGroup = null;
        /// <summary>
        /// Root of the upload tree, built once by GetUploadItem and kept, with its selections and
        /// statuses, until Dispose.
        /// </summary>
        private UploadItem uploadItem = null;
        /// <summary>
        /// Root of the download tree, built once by GetDownloadItem and kept until Dispose;
        /// PreDownloadCheck reads its CheckStatus.
        /// </summary>
        private DownloadItem downloadItem = null;
        private bool isCommSettingDownloadActivated = false;
        private List<TcParameterGroup> communicationSettingParamGroupList = null;
        double uploadItemProgress = 0;
        double downloadItemProgress = 0;
        Boolean? LabelDifferentStillExecuteIsChecked = null;
        bool isCancelCommunicate = false;
        private bool isUpdateContinuouslyCommandExecute = false;

        private Csv csv = null;
        /// <summary>
        /// The open view, or null when none is open; the Closed handler set up in
        /// OnShowParameterSettingView clears it again.
        /// </summary>
        private TcParameterSettingView parameterSettingView = null;
        /// <summary>
        /// Addresses that GetDownloadItem leaves out of the download tree, so parameters at these
        /// addresses can never be selected for download; the upload tree still lists them.
        /// </summary>
        private readonly List<int> passwordParamterAddressList = new List<int>(new int[] { 0x106B, 0x106C, 0x106D, 0x106E, 0x106F, 0x1070 });
        #region DownloadParameterThread
        /// <summary>
        /// Worker threads of the latest download and upload; GetDownloadItem and GetUploadItem
        /// abort a running one before they hand out the tree.
        /// </summary>
        private Thread downloadThread = null;
        private Thread uploadThread = null;
        /// <summary>
        /// Flags that the workers poll between groups and parameters. They are volatile so that a
        /// change made on another thread, as by StopUploadFromDevice, is seen by a running loop.
        /// Once a flag is false no further statuses or values are applied for that run.
        /// </summary>
        private volatile bool enableDownload = false;
        private volatile bool enableUpload = false;
        /// <summary>
        /// Cleared on the UI thread when a download worker reaches its end.
        /// </summary>
        private bool needUpdateBufferValueText = false;
        #endregion

        #endregion

        #region public request or event

        public Action<CommProcessMgr.ResultStatus> OnFinishCPUParameterRecover = null;
        public Action<CommProcessMgr.ResultStatus> OnFinishCPUParameterDonwload = null;

        /// <summary>
        /// Raised, with the changed parameter as sender and null arguments, whenever any parameter
        /// reports a value change.
        /// </summary>
        public event EventHandler OnParameterDataChanged;

        /// <summary>
        /// Hands out the live map, not a copy, so callers that change it change this instance.
        /// </summary>
        public Dictionary<string, IParameterItem[]> TotalParameter
        {
            get
            {
                return totalParameter;
            }
        }

        /// <summary>
        /// A new array on every call, and null once Dispose has run.
        /// </summary>
        public TcParameterGroup[] Groups
        {
            get
            {
                return groups?.ToArray();
            }
        }

        /// <summary>
        /// 當customGroupName為Key，IParameter清單為value
        /// </summary>
        public Dictionary<string, ParameterCustomerGroup> CustomerParameterGroup
        {
            get
            {
                // The live customer group map; it is null after Dispose.
                return customerParameterGroup;
            }
        }

        /// <summary>
        /// 自行勾選列表
        /// </summary>
        public SelectedParameterGroup SelectedParameterGroup
        {
            get
            {
                // Also present in CustomerParameterGroup under its own name.
                return selectedParameterGroup;
            }
        }

        public override bool HasToBeRetainData
        {
            get
            {
                return true;
            }
        }

        public override UploadItem UploadItem
        {
            // Null until GetUploadItem has run, and again after Dispose.
            get { return this.uploadItem; }
        }

        public override DownloadItem DownloadItem
        {
            // Null until GetDownloadItem has run, and again after Dispose.
            get { return this.downloadItem; }
        }

        #endregion

        #region Public Method

        public TcParameterSetting(ITcParameterSettingResource deviceInfor)
            : base(deviceInfor)
        {
            // Start time for the loading-time log line at the end of the constructor.
            var sTime = DateTime.Now;
            // Subscribed first and removed in Dispose; each language change reparses names and
            // refreshes both trees.
            UIFrameworkManager.LanguageManager.LanguageChanged += this.LanguageManager_LanguageChanged;
            this.TcResource = deviceInfor;

            // The cast assumes the resource's description is a DDF DeviceDescription; the product
            // function and product type read here only feed the final log line.
            this.ProductFunction = (this.TcResource.DeviceDescription as PelreLin.DranoVel.Product.DDF.DeviceDescription).Product.ProductFunction;
            this.ProductType = (this.TcResource.DeviceDescription as PelreLin.DranoVel.Product.DDF.DeviceDescription).Product.ProdType;

            // The value equals the field's default, so the setter raises no list events here.
            this.EnableHiddenParameter = false; 

            //initial IErrorListManager 
            this.ErrorListManager = UIFrameworkManager.ErrorListManager;
            this.csv = new Csv();


            // Order matters: groups and totalParameter must exist before the communication
            // parameters are looked up by address, before the parameter events are hooked and
            // before the trees are built.
            this.ParserDdfXml();
            this.InitialCommunicationParameters();

            // First pass: every parameter forwards value changes, and each one with association
            // rules is subscribed and has its rules applied once now, so the rules already hold
            // for the starting values.
            foreach (var key in this.totalParameter)
            {
                foreach (IParameterItem item in this.totalParameter[key.Key])
                {
                    var tmp = item as TcParameter;
                    tmp.OnParameterValuesChanged += this.OnParameterValuesChanged;
                    if (tmp.AssociationItemsList != null && tmp.AssociationItemsList.Count > 0)
                    {
                        tmp.OnAssociateParametersChanged += this.OnAssociateParametersChanged;

                        this.DoUpdateParameterSettingByAssocitionItem(tmp);
                    }
                }
            }

            // Second pass, after the whole map exists: each declared reference is resolved through
            // GetParameterById with the id as stored, and the result, null when not found, is
            // attached to the referencing parameter.
            foreach (var key in this.totalParameter)
            {
                foreach (IParameterItem item in this.totalParameter[key.Key])
                {
                    var tmp = item as TcParameter;

                    if (tmp != null)
                    {
                        if (tmp.ReferenceParameterList?.Count() > 0)
                        {
                            foreach (var refItem in tmp.ReferenceParameterList)
                            {
                                var beReferencedTcParameter = this.GetParameterById(refItem.BeReferencedParamId) as TcParameter;
                                tmp.SetReferenceParameter(beReferencedTcParameter, refItem);
                            }
                        }
                    }
                }
            }

            // Both trees are built now so UploadItem and DownloadItem are ready before any caller
            // asks for them.
            this.GetUploadItem();
            this.GetDownloadItem();
            var eTime = DateTime.Now - sTime;
            // The log names the product type when there is one, otherwise the product function.
            if (this.ProductType != null)
            {
                LogService.Info("The TcParameterSetting of device [" + this.ProductType + "] Loading Time Consuming is: " + eTime + " sec.");
            }
            else
            {
                LogService.Info("The TcParameterSetting[" + this.ProductFunction + "] Loading Time Consuming is: " + eTime + " sec.");
            }
        }

        #endregion

        #region Dispose

        ~TcParameterSetting()
        {
            // Dispose may therefore run twice, once by call and once here; its null checks let the
            // second pass skip what the first already released.
            this.Dispose();
        }

        /// <summary>
        /// Just simply set all box Value null and dispose viewModel & view and event
        /// </summary>
        public override void CleanBeforeRemoveToolNode()
        {
            // Releases everything through Dispose when the tool node is removed.
            this.Dispose();
        }

        #region private method
        /// <summary>
        /// Any resource doesn't release correctly, even some reference maintain well.
        /// Garbage Collection maybe not delete this form memory.
        /// Need to remove it manually using code. 
       /// </summary>
        public virtual void Dispose()
        {
            // The language handler is removed first, so a language change during teardown does not
            // reparse a set that is being released.
            if (UIFrameworkManager.LanguageManager != null)
            {
                UIFrameworkManager.LanguageManager.LanguageChanged -= this.LanguageManager_LanguageChanged;
            }

            // Closing and disposing the view model removes the open document; the field is cleared
            // so a later OnShowParameterSettingView would build a new view.
            if (this.parameterSettingView != null)
            {
                var viewModel = this.parameterSettingView.DataContext as DocumentPanelViewModel;
                if (viewModel != null)
                {
                    viewModel.Close();
                    viewModel.Dispose();
                    viewModel = null;
                }
                this.parameterSettingView = null;
            }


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

            // Unhooking happens before totalParameter is cleared below, because
            // GetCommunicationParameters finds these parameters by address through that map.
            if (this.GetCommunicationParameters() != null)
            {
                foreach (IParameterItem item in this.GetCommunicationParameters())
                {
                    item.DownloadCommunicationParameterCompleted -= this.DownloadCommunicationParameterCompleted;
                }
            }

            if (this.selectedParameterGroup != null)
            {
                this.selectedParameterGroup.Dispose();
                this.selectedParameterGroup = null;
            }

            // Every customer group is disposed before the map is dropped; the selected-parameter
            // group, disposed just above, is one of its entries.
            if (this.customerParameterGroup != null)
            {
                foreach (var item in this.customerParameterGroup)
                {
                    if (item.Value != null)
                    {
                        item.Value.Dispose();
                    }
                }
                this.customerParameterGroup = null;
            }

            if (this.groups != null)
            {
                foreach (var item in this.groups)
                {
                    if (item != null)
                    {
                        item.Dispose();
                    }
                }
                this.groups = null;
            }

            // Each parameter is unhooked from both handlers before it is disposed; the loop casts
            // to TcParameter, matching how the constructor subscribed them.
            if (this.totalParameter != null)
            {
                foreach (var item in this.totalParameter)
                {
                    if (item.Value != null)
                    {
                        foreach (TcParameter parameter in item.Value)
                        {
                            if (parameter != null)
                            {
                                parameter.OnAssociateParametersChanged -= this.OnAssociateParametersChanged;
                                parameter.OnParameterValuesChanged -= this.OnParameterValuesChanged;
                                parameter.Dispose();
                            }
                        }
                    }
                }
                this.totalParameter = null;
            }

            this.uploadItemList = null;
            this.downloadItemList = null;
            this.uploadParameterList = null;
            this.downloadParameterList = null;
            this.firstLevelGroupUploadParam = null;
            this.firstLevelGroupDownloadParam = null;
            this.csv = null;

            // Clearing the events drops all outside subscribers, so they no longer keep references
            // through this object.
            this.CustomerGroupCollectionChanged = null;
            this.GroupListChanged = null;
            this.ParametersListChanged = null;
            this.DeviceMonitorStatusChanged = null;
            this.OnParameterDataChanged = null;

        }
        #endregion
        #endregion

        /// <summary>
        /// 當Free size download時，初始化通訊參數
        /// </summary>
        private void InitialCommunicationParameters()
        {
            // Each communication parameter found, up to six, is subscribed so that a completed
            // communication-parameter download runs DownloadCommunicationParameterCompleted.
            foreach (IParameterItem item in this.GetCommunicationParameters())
            {
                item.DownloadCommunicationParameterCompleted += this.DownloadCommunicationParameterCompleted;
            }
        }

        private string GetCommExceptionMsg(byte exceptionCode)
        {
            var exceptionMessage = string.Empty;
            TCCommExceptionCode exceptionCodeResult;
            // The byte is parsed through its decimal text, so TryParse succeeds for any number and
            // IsDefined filters out values without a member. Example: 2 gives RxdILLAddr and its
            // localized text; 5 parses but has no member, so the empty string is returned.
            if (Enum.TryParse<TCCommExceptionCode>(exceptionCode.ToString(), out exceptionCodeResult)
                && Enum.IsDefined(typeof(TCCommExceptionCode), exceptionCodeResult))
            {
                // EnumToMultiLanguage turns the member into its display text in the current
                // language.
                exceptionMessage = new EnumToMultiLanguage<TCCommExceptionCode>(exceptionCodeResult).Description;
            }

            return exceptionMessage;
        }

        public void ShowCompareItemSelectedView()
        {
            // The compare-item selection view is chosen by device name.
            ParametersUnitLib.ShowCompareItemSelectedView(this.TcResource.DeviceName);
        }

        private void DownloadCommunicationParameterCompleted(IParameterItem parameter)
        {
            // Drops the link when, after a communication parameter download, the connected device
            // no longer verifies; nothing happens while disconnected or while it still matches.
            if (this.TcResource.Communication.IsConnected && this.TcResource.Communication.VerifyConnectedDevice() == VerifyDeviceResultType.NotMatched)
            {
                this.TcResource.Communication.Disconnect();
            }
        }

        #region Recursively get upload item
        private UploadItem GetUploadItem()
        {
            try
            {
                // A running upload is stopped before the tree is handed out: clearing the flag
                // stops its updates and Abort ends the thread.
                if (uploadThread != null)
                {
                    enableUpload = false;
                    uploadThread.Abort();
                    uploadThread = null;
                }
                // The tree is built only once; later calls return the same root, keeping its
                // selections and statuses.
                if (this.uploadItem == null)
                {
                    if (totalParameter != null)
                    {
                        // The out argument always receives a root, empty when the build fails, so
                        // uploadItem is null afterwards only when totalParameter is null and no
                        // build is tried.
                        if (!this.GetUploadItem(this.totalParameter, EnableHiddenParameter, out uploadItem))
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "GetUploadItem get uploadItems failed", null);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", e);
            }
            return uploadItem;
        }

        /// <summary>
        /// Get UploadItem
        /// </summary>
        /// <param name="totalParameter"></param>
        /// <param name="enableHiddenParameter"></param>
        /// <param name="uploadItem"></param>
        /// <returns></returns>
        public bool GetUploadItem(Dictionary<string, IParameterItem[]> totalParameter, bool enableHiddenParameter, out UploadItem uploadItem)
        {
            bool result = false;
            // The root is created before the try, so callers always get a root, empty when the map
            // is empty or null, or partly filled when the build throws.
            uploadItem = new UploadItem(UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), NODE_NAME, false);

            try
            {
                // An empty map returns false without a log entry; only a null map is logged.
                if (totalParameter != null && totalParameter.Count > 0)
                {
                    foreach (var pName in totalParameter)
                    {
                        // A group whose key is exactly Orphans gets no upload node.
                        if (pName.Key == "Orphans")
                            continue;
                        UploadItem uploadGroupItem = null;
                        // Key A\B\C: the group node is named C and hangs under A and then B, so
                        // the last segment is the group and the others become path nodes. A key
                        // with no backslash splits into one element, and the group sits directly
                        // under the root.
                        var split = pName.Key.Split('\\');
                        uploadGroupItem = new UploadItem(split[split.Length - 1], string.Empty, false);
                        foreach (var parItem in totalParameter[pName.Key])
                        {
                            // Every parameter of the group, read-only ones included, gets a leaf
                            // named by its Description, and the Id links the leaf back to the
                            // parameter.
                            UploadItem sub_upLoadItem = new UploadItem(parItem.Description, string.Empty, false);
                            sub_upLoadItem.Id = parItem.Id;
                            uploadGroupItem.SetChildItem(sub_upLoadItem);
                            sub_upLoadItem.ParentNode = uploadGroupItem;
                        }
                        // Groups without parameters add no node, so no empty branches appear.
                        if (uploadGroupItem.ChildItemCount > 0)
                        {
                            if (split.Length > 1)
                            {
                                UploadItem tempUploadItem = uploadItem;
                                for (int i = 0; i < split.Length - 1; i++)
                                {
                                    // Path nodes are looked up by name before being created, so
                                    // A\B and A\C share one A node.
                                    var findUploadItem = tempUploadItem.GetChildItemByRecursive(split[i]);
                                    if (findUploadItem == null)
                                    {
                                        // A missing path node is created with the segment as both
                                        // of its names.
                                        findUploadItem = new UploadItem(split[i], split[i], false);
                                        tempUploadItem.SetChildItem(findUploadItem);
                                        findUploadItem.ParentNode = tempUploadItem;
                                    }
                                    tempUploadItem = findUploadItem;
                                }
                                tempUploadItem.SetChildItem(uploadGroupItem);
                                uploadGroupItem.ParentNode = tempUploadItem;
                            }
                            else
                            {
                                uploadItem.SetChildItem(uploadGroupItem);
                                uploadGroupItem.ParentNode = uploadItem;
                            }
                        }
                    }
                    // True once the loop ends, even if no group produced a node.
                    result = true;
                }
                else if (totalParameter == null)
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "totalParameter is null", null);
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }

            return result;
        }

        /// <summary>
        /// Get DownloadItem
        /// </summary>
        /// <param name="totalParameter"></param>
        /// <param name="enableHiddenParameter"></param>
        /// <param name="downloadItem"></param>
        /// <returns></returns>
        public bool GetDownloadItem(Dictionary<string, IParameterItem[]> totalParameter, bool enableHiddenParameter, out DownloadItem downloadItem)
        {
            bool result = false;
            // The root starts at status 0 and Success, so PreDownloadCheck, which reads the root's
            // CheckStatus, passes on a fresh tree.
            downloadItem = new DownloadItem(UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), NODE_NAME, false);
            downloadItem.SetStatus(0);
            downloadItem.CheckStatus = CheckStatus.Success;
            try
            {
                if (totalParameter != null && totalParameter.Count > 0)
                {
                    foreach (var pName in totalParameter)
                    {
                        if (pName.Key == "Orphans")
                            continue;
                        DownloadItem downloadItemGroup = null;
                        var checkStatusList = new List<CheckStatus>();
                        var split = pName.Key.Split('\\');
                        downloadItemGroup = new DownloadItem(split[split.Length - 1], string.Empty, false);
                        downloadItemGroup.CheckStatus = CheckStatus.Success;    //set first ok, because later will set each parameter downloadItem to check if have fail item
                        // Group nodes never support the password setting; only some leaves do.
                        downloadItemGroup.IsSupportPassword = false;
                        foreach (var param in totalParameter[pName.Key])
                        {
                            // Read-only parameters get no download leaf, unlike the upload tree,
                            // which lists every parameter.
                            if (param.IsReadOnly == true)
                                continue;
                                // Each writable parameter gets a leaf named by its Description,
                                // linked by Id and starting as Success.
                                DownloadItem downloadItemSub = new DownloadItem(param.Description, string.Empty, false);
                                downloadItemSub.Id = param.Id;
                                downloadItemSub.CheckStatus = CheckStatus.Success;
                            // Check boxes, tri-state check boxes and register-state combo boxes
                            // are marked as supporting the password setting; all other field types
                            // are not.
                            if (param.FieldType == FieldType.Checkbox || param.FieldType == FieldType.TriStateCheckBox || param.FieldType == FieldType.RegStateComboBox)
                                downloadItemSub.IsSupportPassword = true;
                            else
                                downloadItemSub.IsSupportPassword = false;
                            //set items that not support to download due to password setting proected
                            if (passwordParamterAddressList.FindIndex(x => x == param.Address) < 0)
                            {
                                // Only leaves whose address is not in passwordParamterAddressList
                                // are attached to the group, so a group holding only such
                                // addresses ends up childless and is dropped below.
                                downloadItemGroup.SetChildItem(downloadItemSub);
                                downloadItemSub.ParentNode = downloadItemGroup;
                                checkStatusList.Add(downloadItemSub.CheckStatus);
                            }
                        }
                        // Groups are nested by path exactly as in the upload tree, reusing path
                        // nodes by name.
                        if (downloadItemGroup.ChildItemCount > 0)
                        {
                            if (split.Length > 1)
                            {
                                DownloadItem tempDownloadItem = downloadItem;
                                for (int i = 0; i < split.Length - 1; i++)
                                {
                                    var findDownloadItem = tempDownloadItem.GetChildItemByRecursive(split[i]);
                                    if (findDownloadItem == null)
                                    {
                                        findDownloadItem = new DownloadItem(split[i], split[i], false);
                                        tempDownloadItem.SetChildItem(findDownloadItem);
                                        findDownloadItem.ParentNode = tempDownloadItem;
                                    }
                                    tempDownloadItem = findDownloadItem;
                                }
                                tempDownloadItem.SetChildItem(downloadItemGroup);
                                downloadItemGroup.ParentNode = tempDownloadItem;
                            }
                            else
                            {
                                downloadItem.SetChildItem(downloadItemGroup);
                                downloadItemGroup.ParentNode = downloadItem;
                            }
                        }
                    }
                    // True once the loop ends, even when no node was added.
                    result = true;
                }
                else if (totalParameter == null)
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "totalParameter is null", null);
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
            return result;
        }

        private DownloadItem GetDownloadItem()
        {
            try
            {
                if (downloadThread != null)
                {
                    enableDownload = false;
                    downloadThread.Abort();
                    downloadThread = null;
                }
                // Built once, like the upload tree; a null totalParameter reaches GetDownloadItem,
                // which logs it and still returns an empty root.
                if (this.downloadItem == null)
                {
                    if (!this.GetDownloadItem(this.totalParameter, EnableHiddenParameter, out downloadItem))
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "GetDownloadItem get downloadItems failed", null);
                    }
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", e);
            }
            return downloadItem;
        }

        public void RefreshUploadItem(UploadItem uploadItem)
        {
            //保留Children的Status
            if (uploadItem != null)
            {
                // Clears the description and every status on this node and then recurses, so the
                // whole subtree is reset; selections are not touched.
                uploadItem.Description = "";
                uploadItem.ProgressStatus = ProgressStatus.None;
                uploadItem.ResultStatus = ResultStatus.None;
                uploadItem.CheckStatus = CheckStatus.None;
                uploadItem.SetStatus(UploadStatus.None);

                if (uploadItem.ChildItemCount > 0)
                {
                    foreach (var sub_uploadItem in uploadItem.ChildItems)
                    {
                        this.RefreshUploadItem(sub_uploadItem);
                    }
                }
            }
        }

        public void RefreshDownloadItem(DownloadItem downloadItem, Dictionary<string, IParameterItem[]> totalParameter, bool enableHiddenParameter)
        {
            try
            {
                //保留Children的Status
                if (downloadItem != null)
                {

                    // The root gets the title in the current language first.
                    downloadItem.Name = UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING");

                    DownloadItem newDownloadItem = null;
                    // A fresh tree is built from the current, already renamed map, and only its
                    // names are copied across, so the existing tree keeps its selections and
                    // statuses.
                    if (this.GetDownloadItem(totalParameter, enableHiddenParameter, out newDownloadItem))
                    {
                        UpdateDownloadItemNameByRecursive(downloadItem, newDownloadItem);
                    }
                    else
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "RefreshDownloadItem get downloadItem failed", null);
                    }
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", e);
            }
        }

        /// <summary>
        /// Copies names node by node, pairing children by index, so both trees must have the same
        /// shape, which holds while the map's groups and parameters keep their number and order. If
        /// the target has fewer children, ElementAt throws and the caller's catch logs it, leaving
        /// earlier nodes renamed.
        /// </summary>
        private static void UpdateDownloadItemNameByRecursive(DownloadItem sourceItem, DownloadItem targetItem)
        {

            sourceItem.Name = targetItem.Name;
            for (int i = 0; i < sourceItem.ChildItemCount; i++)
            {
                UpdateDownloadItemNameByRecursive(sourceItem.ChildItems.ElementAt<DownloadItem>(i), targetItem.ChildItems.ElementAt<DownloadItem>(i));
            }
        }
        #endregion

        #region Upload & Download

        public override void StartUploadFromDevice(object information)
        {
            // The argument is ignored; the device resource is passed on instead.
            this.UploadFromDevice(this.TcResource);
        }

        public override void UploadFromDevice(object information)
        {
            string errorMessage;
            string warningMessage = string.Empty;
            // Checks run on the calling thread before any worker starts; a failed check disables
            // the root and shows the error text on it.
            var checkResult = this.PreUploadCheck(out errorMessage, out warningMessage);
            var hasWarningMessage = !string.IsNullOrEmpty(warningMessage);
            if (!checkResult)
            {
                uploadItem.CheckStatus = CheckStatus.Invalid;
                uploadItem.Description = errorMessage;
                uploadItem.IsEnabled = false;
                return;
            }

            // Success is set first and replaced by Warning when there is warning text, so the
            // warning and its text stay visible while the upload runs.
            uploadItem.CheckStatus = CheckStatus.Success;

            if (hasWarningMessage)
            {
                uploadItem.CheckStatus = CheckStatus.Warning;
                uploadItem.Description = warningMessage;
            }

            //如果有勾選再動作
            int totalCount = GetSelectedUploadItemCount(uploadItem);
            // Nothing starts when no leaf is selected, so totalCount is at least 1 inside the
            // worker and the percentage divisions cannot divide by zero.
            if (totalCount > 0)
            {
                // currentCount is captured by the worker's lambdas; with Dispatcher.Invoke each UI
                // update finishes before the worker goes on, so every update sees the count as it
                // is at that point.
                int currentCount = 0;
                enableUpload = true;
                uploadThread = new Thread(() =>
                {
                    // When any of these is missing, nothing is read and each missing piece is
                    // logged in the else branch below.
                    if (uploadItem != null && totalParameter != null && totalParameter.Count > 0 && this.TcResource != null && this.TcResource.Communication != null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            uploadItem.ResultStatus = ResultStatus.None;
                            uploadItem.SetStatus(0);
                        });

                        bool _upLoadSuccessful = true;

                        // Only the root's direct children are walked, and for each of them only
                        // its direct children are treated as parameter leaves.
                        for (int i = 0; i < this.uploadItem.ChildItemCount; i++)
                        {
                            UploadItem group = this.uploadItem.GetChildItem(i);
                            if (group != null && enableUpload == true)
                            {
                                // IsSelected is nullable: null, a partly selected group, and true
                                // both enter the group, and false skips it. Inside, only leaves
                                // whose IsSelected is exactly true are read.
                                if (group.IsSelected != false)
                                {
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        group.ResultStatus = ResultStatus.None;
                                    });
                                    var parList = group.ChildItems as List<UploadItem>;
                                    var isParmSuccessful = true;
                                    foreach (var param in parList)
                                    {
                                        if (param != null)
                                        {
                                            if (param.IsSelected == true)
                                            {
                                                Application.Current.Dispatcher.Invoke(() =>
                                                {
                                                    param.ResultStatus = ResultStatus.None;
                                                    param.ProgressStatus = ProgressStatus.Running;
                                                });
                                                TcParameter tcParameter = null;
                                                var uploadCheck = false;
                                                short parameterValue = 0;
                                                // A read happens only when the top-level node's name
                                                // is itself a key of totalParameter, as for groups
                                                // whose key has no backslash; other selected leaves
                                                // are marked failed without a device read.
                                                if (totalParameter.Keys.Contains(group.Name))
                                                {
                                                    tcParameter = this.GetParameterById(param.Id) as TcParameter;

                                                    if (this.IsConnected == true)
                                                    {
                                                        byte exceptionCode;
                                                        // Coil parameters read one coil and take its first
                                                        // byte, or -1 when no data came back; other
                                                        // parameters read one register as a short.
                                                        if (tcParameter.IsCoilRegParameter)
                                                        {
                                                            byte[] coilDataValue;
                                                            uploadCheck = this.TcResource.Communication.TryGetCoilStatus(tcParameter.Address, 1, out coilDataValue, out exceptionCode);
                                                            if (coilDataValue != null && coilDataValue.Count() > 0)
                                                                parameterValue = coilDataValue[0];
                                                            else
                                                                parameterValue = -1;
                                                        }
                                                        else
                                                        {
                                                            uploadCheck = this.TcResource.Communication.GetValue(tcParameter.Address, out parameterValue, out exceptionCode);
                                                        }
                                                        // The exception code becomes localized text on both
                                                        // the parameter and the leaf; a successful read
                                                        // clears both texts.
                                                        if (!uploadCheck)
                                                        {
                                                            tcParameter.CommunicationExceptionMessage = GetCommExceptionMsg(exceptionCode);
                                                            param.Description = GetCommExceptionMsg(exceptionCode);
                                                        }
                                                        else
                                                        {
                                                            tcParameter.CommunicationExceptionMessage = string.Empty;
                                                            param.Description = string.Empty;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // With the link down the worker returns at once: no
                                                        // further parameters are read and none of the
                                                        // remaining statuses or progress updates are posted.
                                                        uploadCheck = false;
                                                        parameterValue = 0;
                                                        return;
                                                    }
                                                }
                                                else
                                                {
                                                    uploadCheck = false;
                                                    parameterValue = 0;
                                                }

                                                // Failures only count while the upload is enabled,
                                                // so a stop does not turn the remaining items into
                                                // failures.
                                                if (enableUpload == true)
                                                {
                                                    if (!uploadCheck || tcParameter == null)
                                                    {
                                                        isParmSuccessful = false;
                                                    }
                                                }

                                                // Value and statuses are applied on the UI thread,
                                                // with progress from the count before this item:
                                                // with 8 selected and currentCount 3, (3/8)*100 is
                                                // 37.5, and Convert.ToInt32 rounds halves to even,
                                                // giving 38.
                                                Application.Current.Dispatcher.Invoke(() =>
                                                {
                                                    param.ProgressStatus = ProgressStatus.Completed;

                                                    if (enableUpload == true)
                                                    {
                                                        if (uploadCheck && tcParameter != null)
                                                        {
                                                            // The device value becomes the parameter's Value,
                                                            // and below it is copied into BufferValue, so the
                                                            // edit buffer shows what was read.
                                                            tcParameter.Value = parameterValue;
                                                            param.ResultStatus = ResultStatus.Success;
                                                            param.SetStatus(UploadStatus.Success);
                                                            //update parent status
                                                            uploadItem.SetStatus(Convert.ToInt32(((Double)currentCount / totalCount) * 100));
                                                        }
                                                        else
                                                        {
                                                            param.ResultStatus = ResultStatus.Failure;
                                                            param.SetStatus(UploadStatus.Failure);
                                                            isParmSuccessful = false;
                                                            uploadItem.SetStatus(Convert.ToInt32(((Double)currentCount / totalCount) * 100));
                                                        }

                                                        // Runs for failed reads too, so a failed read also
                                                        // sets the buffer back to the unchanged Value and
                                                        // drops any unsent edit.
                                                        if (tcParameter != null)
                                                            tcParameter.BufferValue = tcParameter.Value;

                                                    }

                                                });
                                                // Counted once per read leaf, after its UI update
                                                // has finished.
                                                currentCount++;
                                            }
                                        }
                                        else
                                        {
                                            if (param == null)
                                            {
                                                // A null leaf is logged and the loop goes on with
                                                // the next one.
                                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "param is null", null);
                                            }
                                            else if (enableUpload == false)
                                                break;
                                        }
                                    }

                                    // Group status is set only while enabled; a group with a
                                    // failed leaf marks the whole upload failed.
                                    if (enableUpload == true)
                                    {
                                        if (isParmSuccessful == false)
                                        {
                                            Application.Current.Dispatcher.Invoke(() =>
                                            {
                                                group.SetStatus(UploadStatus.Failure);
                                                //set upload group first then update progress bar value
                                                uploadItem.SetStatus(Convert.ToInt32(((Double)currentCount / totalCount) * 100));
                                            });
                                            _upLoadSuccessful = false;
                                            isParmSuccessful = false;
                                        }
                                        else
                                        {
                                            Application.Current.Dispatcher.Invoke(() =>
                                            {
                                                group.SetStatus(UploadStatus.Success);
                                                //set upload group first then update progress bar value
                                                uploadItem.SetStatus(Convert.ToInt32(((Double)currentCount / totalCount) * 100));
                                            });
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A null group is logged and skipped; a stop request ends the
                                // group loop here.
                                if (group == null)
                                {
                                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "group is null", null);
                                }
                                else if (enableUpload == false)
                                {
                                    break;
                                }
                            }

                            // Progress is refreshed after every top-level child, selected or not.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                uploadItem.SetStatus(Convert.ToInt32(((Double)currentCount / totalCount) * 100));
                            });
                        }

                        // Final progress: Success is set only when the count equals the total,
                        // e.g. 8 of 8 gives 100.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            uploadItem.SetStatus(Convert.ToInt32(((Double)currentCount / totalCount) * 100));
                            if (Convert.ToInt32(((Double)currentCount / totalCount) * 100) == 100)//Stop
                            {
                                uploadItem.SetStatus(UploadStatus.Success);
                            }
                        });

                        // A failed group then replaces the result with Failure, unless the upload
                        // was stopped.
                        if (_upLoadSuccessful == false && enableUpload == true)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                uploadItem.SetStatus(Convert.ToInt32(((Double)currentCount / totalCount) * 100));
                                uploadItem.SetStatus(UploadStatus.Failure);
                            });
                        }
                    }
                    else
                    {
                        //Not All Condition
                        if (uploadItem == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "uploadItem is null", null);
                        }
                        if (totalParameter == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "totalParameter is null", null);
                        }
                        if (this.TcResource == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "solradexResource is null", null);
                        }
                        else if (this.TcResource.Communication == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "solradexResource.Communication is null", null);
                        }
                    }
                });

                // The call returns right away; results arrive through the tree's statuses.
                uploadThread.Start();
            }
        }

        public override void StartDownloadToDevice(object information)
        {
            // The argument is ignored; the device resource is passed on instead.
            this.DownloadToDevice(this.TcResource);
        }

        /// <summary>
        /// Counts selected leaves: a node with children whose IsSelected is not false adds up its
        /// children, a node with IsSelected false adds 0 for its whole subtree, and any other node
        /// counts 1. Example: a group whose IsSelected is null over leaves true, false, true gives
        /// 2. An exception is logged and the count so far returned.
        /// </summary>
        private int GetSelectedUploadItemCount(UploadItem uploadItem)
        {
            int count = 0;
            try
            {
                if (uploadItem.ChildItemCount > 0 && uploadItem.IsSelected != false)
                {
                    foreach (UploadItem dItem in uploadItem.ChildItems)
                        count += this.GetSelectedUploadItemCount(dItem);
                }
                else
                {
                    if (uploadItem.IsSelected != false)
                        count++;
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
            return count;
        }

        public override void DownloadToDevice(object information)
        {
            try
            {
                string errorMessage;
                string warningMessage = string.Empty;
                // Same entry checks as the upload, except that PreDownloadCheck also reads the
                // root's current CheckStatus, which an earlier check or run has set.
                var checkResult = this.PreDownloadCheck(out errorMessage, out warningMessage);
                var hasWarningMessage = !string.IsNullOrEmpty(warningMessage);
                if (!checkResult)
                {
                    downloadItem.CheckStatus = CheckStatus.Invalid;
                    downloadItem.Description = errorMessage;
                    downloadItem.IsEnabled = false;
                    return;
                }

                downloadItem.CheckStatus = CheckStatus.Success;

                if (hasWarningMessage)
                {
                    downloadItem.CheckStatus = CheckStatus.Warning;
                    downloadItem.Description = warningMessage;
                }


                //如果有勾選再動作
                double totalCount = GetSelectedDownloadItemCount(downloadItem);

                // totalCount is a double here, so the percentage divisions are floating point;
                // nothing starts when no leaf is selected.
                if (totalCount > 0)
                {
                    // currentCount is captured by lambdas posted with BeginInvoke; they run later
                    // on the UI thread and read the count as it stands then, not as it was when
                    // posted.
                    double currentCount = 0;
                    enableDownload = true;
                    // Selected leaves at the six serial communication addresses are collected
                    // here, each mapped to its group, and written only after every other
                    // parameter.
                    Dictionary<DownloadItem, DownloadItem> serialCommunicationDownloadItem = new Dictionary<DownloadItem, DownloadItem>();
                    downloadThread = new Thread(() =>
                    {
                        if (downloadItem != null && totalParameter != null && totalParameter.Count > 0 && this.TcResource != null && this.TcResource.Communication != null)
                        {
                            // BeginInvoke queues the update and returns, so this worker does not
                            // wait for the UI as the upload worker does.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                downloadItem.ResultStatus = ResultStatus.None;
                                downloadItem.SetStatus(0);
                            }));
                            bool _upLoadSuccessful = true;

                            #region 特別處理溫度單位
                            // The temperature unit parameter is written before all others when its
                            // node is selected and it is writable. The node is found by the key
                            // Id, space, Description. The group loop below visits this parameter
                            // again like any other selected leaf.
                            var tcParam = this.GetParameterByAddress(COMM_ADDRESS_TEMPERATUREUNIT) as TcParameter;
                            var temperatureUnitSelectedCheckedDItem = tcParam != null ? this.downloadItem.GetChildItemByRecursive(tcParam.Id + " " + tcParam.Description) : null;
                            if (temperatureUnitSelectedCheckedDItem != null
                                && temperatureUnitSelectedCheckedDItem.IsSelected == true
                                && tcParam != null
                                && tcParam.IsReadOnly == false)
                            {
                                byte exceptionCode;
                                if (tcParam.IsCoilRegParameter)
                                {
                                    // A coil is switched on only for BufferValue 1; any other
                                    // value, such as 0 or 2, switches it off.
                                    var writeCheck = (tcParam.BufferValue == 1) ? true : false;
                                    this.TcResource.Communication.TrySetCoil(tcParam.Address, writeCheck, out exceptionCode);
                                }
                                else
                                {
                                    // Registers receive BufferValue cast to short.
                                    this.TcResource.Communication.SetValue(tcParam.Address, (short)tcParam.BufferValue, out exceptionCode);
                                }
                            }
                            #endregion

                            for (int i = 0; i < this.downloadItem.ChildItemCount; i++)
                            {
                                DownloadItem group = this.downloadItem.GetChildItem(i);
                                if (group != null && enableDownload == true)
                                {
                                    // Null and true enter the group; false skips it.
                                    if (group.IsSelected != false)
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            group.ResultStatus = ResultStatus.None;
                                        }));
                                        // Leaves of this group; the flags track a failed leaf,
                                        // whether any leaf was selected, and whether a serial
                                        // communication leaf was deferred.
                                        var parList = group.ChildItems as List<DownloadItem>;
                                        var isParmSuccessful = true;
                                        var isParamSelected = false;
                                        bool containSerialCommunicationItemFlag = false;
                                        foreach (var param in parList)
                                        {
                                            if (param != null && enableDownload == true)
                                            {
                                                if (param.IsSelected == true)
                                                {
                                                    isParamSelected = true;
                                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                    {
                                                        param.ResultStatus = ResultStatus.None;
                                                        param.ProgressStatus = ProgressStatus.Running;
                                                    }));
                                                    TcParameter tcParameter = null;
                                                    var downloadCheck = false;
                                                    // As in the upload, only top-level nodes whose name
                                                    // is a key of totalParameter are written.
                                                    if (totalParameter.Keys.Contains(group.Name))
                                                    {
                                                        tcParameter = this.GetParameterById(param.Id) as TcParameter;
                                                        // A write needs a live link, a known writable
                                                        // parameter and buffered text that passed format and
                                                        // range checks.
                                                        if (this.IsConnected && tcParameter != null && tcParameter.IsReadOnly == false && tcParameter.IsBufferValueTextFormatErrorOrOutOfRange == false)
                                                        {
                                                            //通訊設定項目最後另行處理
                                                            if (tcParameter.Address == 0x1071 || tcParameter.Address == 0x1072 ||             //Serial Station No, Serial protocol
                                                                tcParameter.Address == 0x1073 || tcParameter.Address == 0x1074 ||             //Serial baudrate, Serial data bits
                                                                tcParameter.Address == 0x1075 || tcParameter.Address == 0x1076)
                                                            {               // Serial parity bit & Serial stop bit
                                                                // Deferred leaves skip currentCount here;
                                                                // DownloadSerialCommunicationDownloadItem adds one
                                                                // per deferred leaf later, so the count still
                                                                // reaches the total. Example: 10 selected with 2
                                                                // deferred ends this loop at 8, and the later step
                                                                // brings it to 10, which is 100 percent.
                                                                serialCommunicationDownloadItem.Add(param, group);
                                                                containSerialCommunicationItemFlag = true;
                                                                continue;
                                                            }

                                                            downloadCheck = true;
                                                            byte exceptionCode;
                                                            if (tcParameter.IsCoilRegParameter)
                                                            {
                                                                var writeCheck = (tcParameter.BufferValue == 1) ? true : false;
                                                                downloadCheck = this.TcResource.Communication.TrySetCoil(tcParameter.Address, writeCheck, out exceptionCode);
                                                            }
                                                            else
                                                            {
                                                                downloadCheck = this.TcResource.Communication.SetValue(tcParameter.Address, (short)tcParameter.BufferValue, out exceptionCode);
                                                            }
                                                            // On failure the device's exception code becomes
                                                            // localized text on the leaf and on the parameter.
                                                            if (!downloadCheck)
                                                            {
                                                                param.Description = GetCommExceptionMsg(exceptionCode);
                                                                tcParameter.CommunicationExceptionMessage = GetCommExceptionMsg(exceptionCode);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (!IsConnected)//沒有Communication、沒有連線
                                                            {
                                                                // Without a link the worker returns at once, so the
                                                                // final statuses and the DownloadCompleted event at
                                                                // the end are not posted.
                                                                downloadCheck = false;
                                                                return;
                                                            }
                                                            else
                                                            {
                                                                if (tcParameter.IsReadOnly)
                                                                {
                                                                    // A read-only parameter shows the fixed set-value
                                                                    // text at ADDRESS_SET_VALUE and otherwise the text
                                                                    // for exception code 3, RxdILLData.
                                                                    if (tcParameter.Address == ADDRESS_SET_VALUE)
                                                                    {
                                                                        param.Description = UIFrameworkManager.LanguageManager.GetString("CMS_TEMPERATURE_MSG_PARAMETER_SETVALUE_DOWNLOAD_FAIL");
                                                                    }
                                                                    else
                                                                    {
                                                                        param.Description = GetCommExceptionMsg(3);
                                                                    }
                                                                    downloadCheck = false;
                                                                }
                                                                else
                                                                {
                                                                    // Invalid buffered text shows the fixed stop-run
                                                                    // text at ADDRESS_CTRL_EXECUTION_STOP_SETTING and
                                                                    // otherwise the parameter's own verification
                                                                    // message.
                                                                    if (tcParameter.IsBufferValueTextFormatErrorOrOutOfRange)
                                                                    {
                                                                        if (tcParameter.Address == ADDRESS_CTRL_EXECUTION_STOP_SETTING)
                                                                        {
                                                                            param.Description = UIFrameworkManager.LanguageManager.GetString("CMS_TEMPERATURE_MSG_PARAMETER_STOPRUN_DOWNLOAD_FAIL");
                                                                        }
                                                                        else
                                                                        {
                                                                            param.Description = tcParameter.BufferValueTextVerifyErrorMessage;
                                                                        }
                                                                    }
                                                                    downloadCheck = false;
                                                                }
                                                            }

                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A leaf under a node that is not a key has no
                                                        // parameter, so it gets no result status and does
                                                        // not mark its group failed, yet it is still
                                                        // counted.
                                                        downloadCheck = false;
                                                    }

                                                    if (tcParameter != null && enableDownload == true && downloadCheck == false)
                                                    {
                                                        isParmSuccessful = false;
                                                    }

                                                    // On success the buffered value becomes the
                                                    // parameter's Value, since the device now holds it.
                                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                    {
                                                        param.ProgressStatus = ProgressStatus.Completed;

                                                        if (tcParameter != null && enableDownload == true)
                                                        {
                                                            if (downloadCheck == true)
                                                            {
                                                                tcParameter.Value = tcParameter.BufferValue;
                                                                param.ResultStatus = ResultStatus.Success;
                                                                param.SetStatus(DownloadStatus.Success);
                                                                //update parent status
                                                                downloadItem.SetStatus(Convert.ToInt32(((Double)currentCount / totalCount) * 100));
                                                            }
                                                            else
                                                            {
                                                                param.ResultStatus = ResultStatus.Failure;
                                                                param.SetStatus(DownloadStatus.Failure);
                                                                isParmSuccessful = false;
                                                                downloadItem.SetStatus(Convert.ToInt32(((Double)currentCount / totalCount) * 100));
                                                            }
                                                        }
                                                    }));

                                                    currentCount++;
                                                }
                                            }
                                            else
                                            {
                                                if (param == null)
                                                {
                                                    // A null leaf is logged and the loop goes on.
                                                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "param is null", null);
                                                }
                                                else if (enableDownload == false)
                                                    break;
                                            }
                                        }

                                        // Group Failure also marks the whole download failed. A
                                        // group holding a deferred serial leaf gets no Success
                                        // here; its status comes from the deferred step, which
                                        // sets Failure on it only when the combined write fails.
                                        if (enableDownload == true)
                                        {
                                            if (isParmSuccessful == false)
                                            {
                                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                {
                                                    group.SetStatus(DownloadStatus.Failure);
                                                    //set upload group first then update progress bar value
                                                    downloadItem.SetStatus(Convert.ToInt32(((Double)currentCount / totalCount) * 100));
                                                }));
                                                _upLoadSuccessful = false;
                                                isParmSuccessful = false;
                                            }
                                            else
                                            {
                                                if (containSerialCommunicationItemFlag == false)
                                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                    {
                                                        // Success only when at least one leaf was selected,
                                                        // so an untouched group keeps its earlier status.
                                                        if (isParamSelected == true)
                                                            group.SetStatus(DownloadStatus.Success);
                                                        //set upload group first then update progress bar value
                                                        downloadItem.SetStatus(Convert.ToInt32(((Double)currentCount / totalCount) * 100));
                                                    }));
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // A null group is logged; a stop request ends the group loop
                                    // here.
                                    if (group == null)
                                    {
                                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "group is null", null);
                                    }
                                    else if (enableDownload == false)
                                    {
                                        break;
                                    }
                                }
                                // Progress is refreshed after every top-level child.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    downloadItem.SetStatus(Convert.ToInt32(((Double)currentCount / totalCount) * 100));
                                }));
                            }

                            //特別處理通訊設定項目
                            this.DownloadSerialCommunicationDownloadItem(serialCommunicationDownloadItem, ref currentCount, totalCount);

                            // Final progress after the deferred step: Success only at exactly 100,
                            // and a failed group then replaces it with Failure.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                downloadItem.SetStatus(Convert.ToInt32(((Double)currentCount / totalCount) * 100));
                                if (Convert.ToInt32(((Double)currentCount / totalCount) * 100) == 100)//Stop
                                    downloadItem.SetStatus(DownloadStatus.Success);
                            }));

                            if (_upLoadSuccessful == false && enableDownload == true)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    downloadItem.SetStatus(Convert.ToInt32(((Double)currentCount / totalCount) * 100));
                                    downloadItem.SetStatus(DownloadStatus.Failure);
                                }));
                            }
                        }
                        else
                        {
                            //Not All Condition
                            if (downloadItem == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "downloadItem is null", null);
                            }
                            if (totalParameter == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "totalParameter is null", null);
                            }
                            if (this.TcResource == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "tcResource is null", null);
                            }
                            else if (this.TcResource.Communication == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "tcResource.Communication is null", null);
                            }
                        }
                        // Posted at the end of the worker whether or not its checks passed, so
                        // listeners learn that the run ended.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            needUpdateBufferValueText = false;
                            this.DownloadCompleted?.Invoke(this, null);
                        }));
                    });
                    downloadThread.Start();
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        /// <summary>
        /// Counts selected leaves the same way as GetSelectedUploadItemCount; a null argument falls
        /// to the else branch, throws there, and the catch logs it and returns 0.
        /// </summary>
        private int GetSelectedDownloadItemCount(DownloadItem downloadItem)
        {
            int count = 0;
            try
            {
                if (downloadItem != null && downloadItem.ChildItemCount > 0 && downloadItem.IsSelected != false)
                {
                    foreach (DownloadItem dItem in downloadItem.ChildItems)
                        count += this.GetSelectedDownloadItemCount(dItem);
                }
                else
                {
                    if (downloadItem.IsSelected != false)
                        count++;
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
            return count;
        }

        /// <summary>
        /// 下載通訊設定項目至設備
        /// </summary>
        /// <param name="communicationDownloadItem"></param>
        private void DownloadSerialCommunicationDownloadItem(Dictionary<DownloadItem, DownloadItem> communicationDownloadItem, ref double currentCount, double totalCount)
        {
            // Register that receives, in a single write, the word packed by
            // OrganizeCommunicationParameterValues.
            int COMMWRITE = 0x470B;
            if (communicationDownloadItem != null && communicationDownloadItem.Count > 0)
            {
                #region Set stationNumber, protocol type, Baudrate, Parity, Stop bits to device
                // Found by address, so the list holds only the communication parameters that
                // exist, in the fixed order station number, protocol, baud rate, data bits,
                // parity, stop bits.
                var versionCommunicationParameterList = this.GetCommunicationParameters();
                // These local serial settings are changed in place and then used to reconnect.
                var setupData = this.TcResource.Communication.Setup.SerialPortSetup.SetupData;

                bool setOK = false;
                byte exceptionCode = 0;
                var res = VerifyDeviceResultType.NotMatched;

                TcCommunicationParameterHelper helper = new TcCommunicationParameterHelper(this.TcResource);

                // One write sends all six fields at once; the packed word carries the buffered
                // value of every communication parameter present, selected or not, and setOK
                // records whether the device accepted it.
                setOK = this.TcResource.Communication.SetValue(COMMWRITE, OrganizeCommunicationParameterValues(), out exceptionCode);

                // The connector type decides what follows: serial links reconfigure and reconnect,
                // Ethernet links only verify again, and for any other type res stays NotMatched.
                bool isProtocolTypeRTU = this.TcResource.Communication.Setup.ConnectorInterface.Equals(ConnectorInterfaceType.SERIAL_PORT);
                bool isProcotolTypeTCP = this.TcResource.Communication.Setup.ConnectorInterface.Equals(ConnectorInterfaceType.ETHERNET);

                if (isProtocolTypeRTU == true)
                {
                    foreach (IParameterItem itemCommParameter in versionCommunicationParameterList)
                    {
                        var tcParameter = itemCommParameter as TcParameter;
                        // The download node is found by the key Id, space, Description; only
                        // selected nodes change the local settings.
                        var id = tcParameter.Id + " " + tcParameter.Description;
                        var group = this.downloadItem.GetChildItemByRecursive(id);
                        if (group != null && group.IsSelected == true)
                        {
                            short value;
                            // A BufferValue whose text is not a whole number in short range leaves
                            // value at 0.
                            short.TryParse(tcParameter.BufferValue.ToString(), out value);

                            // Each address maps to one serial setting, and the helper converts the
                            // stored code into that setting's value. Settings change only when the
                            // combined write succeeded, so the link is not moved to settings the
                            // device did not take.
                            switch (itemCommParameter.Address)
                            {
                                case (0x1071):
                                    {
                                        if (setOK == true)
                                            setupData.StationNumber = (byte)value;
                                        break;
                                    }
                                case (0x1072):
                                    {
                                        if (setOK == true)
                                            setupData.Protocol = helper.ProtocolType(value);
                                        break;
                                    }
                                case (0x1073):
                                    {
                                        if (setOK == true)
                                            setupData.Baudrate = helper.Baudrate(value);
                                        break;
                                    }
                                case (0x1074):
                                    {
                                        if (setOK == true)
                                            setupData.DataBits = helper.DataBits(value);
                                        break;
                                    }
                                case (0x1075):
                                    {
                                        if (setOK == true)
                                            setupData.Parity = helper.ParityBit(value);
                                        break;
                                    }
                                case (0x1076):
                                    {
                                        if (setOK == true)
                                            setupData.StopBits = helper.StopBit(value);
                                        break;
                                    }
                            }
                        }
                    }

                    // Reconnects with the possibly updated settings, and res tells whether the
                    // device verifies afterwards; this also runs when setOK is false, with the
                    // settings unchanged.
                    this.TcResource.Communication.ReconnectWithNewConfiguration(setupData, out res);
                }
                else if (isProcotolTypeTCP == true)
                {
                    //TCP protocol no need to setup Protocol, Baudrate, Data bit, parity, stop bit
                    res = this.TcResource.Communication.VerifyConnectedDevice();
                    // An Ethernet device that no longer verifies gets an information entry asking
                    // to check the driver settings.
                    if (res != VerifyDeviceResultType.Matched)
                    {
                        ErrorListManager.AddItem(new ErrorListItem(ErrorListType.BuildOutput, ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("COM_CHECK_COMMGR_DRIVER_SETTING")
                            , UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting"), this.TcResource.DeviceName, string.Empty));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                    }
                }
                #endregion

                #region update status of each parameter item
                // The queued lambdas read tempCount when they run, by which time the loop below
                // may already have advanced it.
                var tempCount = currentCount;
                foreach (var parItem in communicationDownloadItem)
                {
                    // Every deferred leaf shares the one combined write result, so they all fail
                    // or all succeed together.
                    if (parItem.Key != null && parItem.Value != null && enableDownload == true)
                    {
                        TcParameter tcParameter = this.GetParameterById(parItem.Key.Id) as TcParameter;
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {//update any
                        parItem.Key.ProgressStatus = ProgressStatus.Completed;
                        }));

                        if (setOK == false)
                        {
                            // Failure marks the leaf and its group failed, with the exception text
                            // of the combined write.
                            parItem.Key.Description = this.GetCommExceptionMsg(exceptionCode);
                            tcParameter.CommunicationExceptionMessage = this.GetCommExceptionMsg(exceptionCode);
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {//update group and up level all
                            parItem.Key.ResultStatus = ResultStatus.Failure;
                                parItem.Key.SetStatus(DownloadStatus.Failure);
                                parItem.Value.SetStatus(DownloadStatus.Failure);
                            downloadItem.SetStatus(Convert.ToInt32(((Double)tempCount / totalCount) * 100));
                            }));
                        }
                        else
                        {
                            // Success clears the texts now and copies BufferValue into Value on
                            // the UI thread.
                            tcParameter.CommunicationExceptionMessage = string.Empty;
                            parItem.Key.Description = string.Empty;

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {//update any
                            tcParameter.Value = tcParameter.BufferValue;
                                parItem.Key.ResultStatus = ResultStatus.Success;
                                parItem.Key.SetStatus(DownloadStatus.Success);
                            downloadItem.SetStatus(Convert.ToInt32(((Double)tempCount / totalCount) * 100));
                            }));
                        }
                    }
                    // Counted even for skipped entries, so after this loop currentCount has grown
                    // by one per deferred leaf.
                    currentCount++;
                    tempCount = currentCount;
                }
                #endregion

                #region Reconnect communication setting if needed
                // A write the device accepted, after which the device no longer verifies, is
                // reported as an error entry.
                if (setOK == true)
                {
                    if (res != VerifyDeviceResultType.Matched)
                    {
                        ErrorListManager.AddItem(new ErrorListItem(ErrorListType.BuildOutput, ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING")
                            , UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting"), this.TcResource.DeviceName, string.Empty));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                    }
                }
                #endregion
            }
        }
        #endregion

        /// <summary>
        /// 取得通訊參數群組
        /// </summary>
        /// <returns></returns>
        private List<IParameterItem> GetCommunicationParameters()
        {
            // Every call marks each parameter it finds as a communication parameter; the list may
            // hold fewer than six, and an exception keeps whatever was found before it.
            List<IParameterItem> result = new List<IParameterItem>();

            try
            {
                IParameterItem CommStationNumberParameter = this.GetParameterByAddress(0x1071);
                if (CommStationNumberParameter != null)
                {
                    CommStationNumberParameter.IsCommunicationParameter = true;
                    result.Add(CommStationNumberParameter);
                }
                IParameterItem CommStationNumberProtocolParameter = this.GetParameterByAddress(0x1072);
                if (CommStationNumberProtocolParameter != null)
                {
                    CommStationNumberProtocolParameter.IsCommunicationParameter = true;
                    result.Add(CommStationNumberProtocolParameter);
                }
                IParameterItem CommBaudrateParameter = this.GetParameterByAddress(0x1073);
                if (CommBaudrateParameter != null)
                {
                    CommBaudrateParameter.IsCommunicationParameter = true;
                    result.Add(CommBaudrateParameter);
                }
                IParameterItem CommDataBitParameter = this.GetParameterByAddress(0x1074);
                if (CommDataBitParameter != null)
                {
                    CommDataBitParameter.IsCommunicationParameter = true;
                    result.Add(CommDataBitParameter);
                }
                IParameterItem CommParityParameter = this.GetParameterByAddress(0x1075);
                if (CommParityParameter != null)
                {
                    CommParityParameter.IsCommunicationParameter = true;
                    result.Add(CommParityParameter);
                }
                IParameterItem CommStopBitParameter = this.GetParameterByAddress(0x1076);
                if (CommStopBitParameter != null)
                {
                    CommStopBitParameter.IsCommunicationParameter = true;
                    result.Add(CommStopBitParameter);
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }

            return result;
        }

        /// <summary>
        /// 組合通訊參數設定值
        /// </summary>
        /// <returns>byteCode</returns>
        private short OrganizeCommunicationParameterValues()
        {
            // Each buffered value is shifted into its field and ORed: station number from bit 8,
            // data bits at bit 7, baud rate from bit 4, parity from bit 2, protocol from bit 1,
            // stop bits at bit 0. A missing parameter leaves its field 0, and fields stay apart
            // only while each value fits below the next shift.
            short byteCode = 0;
            int serialTransmitSpeed = 0;
            int serialDataBit = 0;
            int serialParity = 0;
            int serialStopBit = 0;
            int serialControlMode = 0;
            int serialStationNumber = 0;

            try
            {
                IParameterItem commStationNumberParameter = this.GetParameterByAddress(0x1071);
                if (commStationNumberParameter != null)
                {
                    serialStationNumber = Convert.ToInt32(((TcParameter)commStationNumberParameter).BufferValue) << 8; //SerialStationNumber
                }
                IParameterItem commStationNumberProtocolParameter = this.GetParameterByAddress(0x1072);
                if (commStationNumberProtocolParameter != null)
                {
                    serialControlMode = Convert.ToInt32(((TcParameter)commStationNumberProtocolParameter).BufferValue) << 1;    //Control Model
                }
                IParameterItem commBaudrateParameter = this.GetParameterByAddress(0x1073);
                if (commBaudrateParameter != null)
                {
                    serialTransmitSpeed = Convert.ToInt32(((TcParameter)commBaudrateParameter).BufferValue) << 4;          //TransmitSpeed
                }
                IParameterItem commDataBitParameter = this.GetParameterByAddress(0x1074);
                if (commDataBitParameter != null)
                {
                    serialDataBit = Convert.ToInt32(((TcParameter)commDataBitParameter).BufferValue) << 7;                 //Data Bit
                }
                IParameterItem commParityParameter = this.GetParameterByAddress(0x1075);
                if (commParityParameter != null)
                {
                    serialParity = Convert.ToInt32(((TcParameter)commParityParameter).BufferValue) << 2;                   //Parity
                }
                IParameterItem commStopBitParameter = this.GetParameterByAddress(0x1076);
                if (commStopBitParameter != null)
                {
                    serialStopBit = Convert.ToInt32(((TcParameter)commStopBitParameter).BufferValue);                       //StopBit
                }
                // Example: station 1, protocol 1, baud 3, data bits 1, parity 0, stop 0 give
                // 256|2|48|128 = 434. A result above 32767, as from station 128 (32768), makes
                // Convert.ToInt16 throw; the catch logs it and 0 is returned.
                byteCode = Convert.ToInt16(serialStationNumber | serialControlMode | serialTransmitSpeed | serialDataBit | serialParity | serialStopBit);
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }

            return byteCode;
        }

        /// <summary>
        /// Packs the bit parameters Id.0, Id.1, … into the parent's bytes in that order, each
        /// giving its lowest Size bits right after the previous child's; it stops at the first
        /// missing index. BitArray numbers bits from the lowest bit of the first byte. Example:
        /// children sized 1 and 3 fill parent bits 0 and 1 to 3. Lookups go through the given
        /// setting, not this instance.
        /// </summary>
        private void SetAllBitParamToParentParamData(TcParameter parentTcParameter,ITcParameterSetting parameterSetting)
        {
            TcParameterSetting tcParameterSetting = parameterSetting as TcParameterSetting;
            int total = 0;
            int pos = 0;
            TcParameter bitTcParameter = tcParameterSetting.GetParameterById(parentTcParameter.Id + "." + total) as TcParameter;
            while (bitTcParameter != null)
            {
                BitArray bitParentArray = new BitArray(parentTcParameter.ByteArrayValue);
                BitArray bitArray = new BitArray(bitTcParameter.ByteArrayValue);

                for (int i = 0; i < bitTcParameter.Size; i++)
                {
                    bitParentArray[i + pos] = bitArray[i];
                }
                // A fresh buffer is assigned rather than changing the array in place, so the
                // parent's ByteArrayValue setter runs once for each child.
                byte[] parentBuffer = new byte[parentTcParameter.ByteArrayValue.Length];
                bitParentArray.CopyTo(parentBuffer, 0);
                parentTcParameter.ByteArrayValue = parentBuffer;

                pos = pos + bitTcParameter.Size;
                total = total + 1;
                bitTcParameter = tcParameterSetting.GetParameterById(parentTcParameter.Id + "." + total) as TcParameter;
            }
        }

        /// <summary>
        /// Reverse of SetAllBitParamToParentParamData: each bit child takes Size bits from the
        /// parent starting where the previous child ended. Example: sizes 1 and 3 give Id.0 parent
        /// bit 0 and Id.1 parent bits 1 to 3 as its bits 0 to 2; a child's bits above its Size keep
        /// their earlier values.
        /// </summary>
        private void GetAllUploadBitParamFromParentParamData(TcParameter parentTcParameter)
        {
            int total = 0;
            int pos = 0;
            TcParameter bitTcParameter = this.GetParameterById(parentTcParameter.Id + "." + total) as TcParameter;
            while (bitTcParameter != null)
            {
                BitArray bitParentArray = new BitArray(parentTcParameter.ByteArrayValue);
                BitArray bitArray = new BitArray(bitTcParameter.ByteArrayValue);

                for (int i = 0; i < bitTcParameter.Size; i++)
                {
                    bitArray[i] = bitParentArray[i + pos];
                }

                byte[] buffer = new byte[bitTcParameter.ByteArrayValue.Length];
                bitArray.CopyTo(buffer, 0);
                bitTcParameter.ByteArrayValue = buffer;
                pos = pos + bitTcParameter.Size;

                total = total + 1;
                bitTcParameter = this.GetParameterById(parentTcParameter.Id + "." + total) as TcParameter;
            }
        }

        /// <summary>
        /// Set change value of upload
        /// </summary>
        /// <param name="outParameterDataInfo"></param>
        private void SetUploadParameterDataInfo(out CommProcessMgr.ParameterDataInfo outParameterDataInfo)
        {
            // Builds the read request for uploadParameterList: each entry's address and value
            // type, with a bit parameter replaced by its parent so the whole register is read.
            CommProcessMgr.ParameterDataInfo item = new CommProcessMgr.ParameterDataInfo();

            foreach (TcParameter parameterItem in uploadParameterList)
            {
                var finalItem = parameterItem;

                //bit parameter的情況，改用其parent
                if (parameterItem.Id.Contains('.'))
                {
                    // Everything before the first dot is the parent id, e.g. Param-12.3 gives
                    // Param-12.
                    string[] temp = parameterItem.Id.Split('.');
                    finalItem = this.GetParameterById(temp[0]) as TcParameter;
                }

                // The top-level item holding the parameter is set running the first time one of
                // its parameters is queued.
                var firstLevelGroup = this.firstLevelGroupUploadParam.Find(x => x.Value.Contains(finalItem));

                var paramUploadItem = firstLevelGroup.Key;
                if (paramUploadItem.ProgressStatus == ProgressStatus.None)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        paramUploadItem.ProgressStatus = ProgressStatus.Running;
                        paramUploadItem.ResultStatus = ResultStatus.None;
                    });
                }
                // The parameter type picks the value type added to the request; strings also pass
                // their Size, and any other type adds nothing.
                switch (finalItem.ParameterType)
                {
                    case ParameterType.PdpString:
                        item.Add((UInt16)finalItem.Address, typeof(string), finalItem.Size);
                        break;
                    case ParameterType.S16:
                        item.Add<short>((UInt16)finalItem.Address);
                        break;
                    case ParameterType.U16:
                        item.Add<UInt16>((UInt16)finalItem.Address);
                        break;
                    case ParameterType.S32:
                        item.Add<int>((UInt16)finalItem.Address);
                        break;
                    case ParameterType.U32:
                        item.Add<UInt32>((UInt16)finalItem.Address);
                        break;
                    case ParameterType.Fl32:
                        item.Add<float>((UInt16)finalItem.Address);
                        break;
                    case ParameterType.Fl64:
                        item.Add<double>((UInt16)finalItem.Address);
                        break;
                    default:
                        break;
                }
            }

            outParameterDataInfo = item;

        }

        /// <summary>
        /// Set change value of download
        /// </summary>
        /// <param name="outParameterDataInfo"></param>
        private void SetDownloadParameterDataInfo(out CommProcessMgr.ParameterDataInfo outParameterDataInfo)
        {
            // Builds the write request for downloadParameterList from each parameter's bytes, with
            // a bit parameter again replaced by its parent.
            CommProcessMgr.ParameterDataInfo item = new CommProcessMgr.ParameterDataInfo();

            foreach (TcParameter parameterItem in downloadParameterList)
            {
                var finalItem = parameterItem;

                //bit parameter的情況，改用其parent
                if (parameterItem.Id.Contains('.'))
                {
                    string[] temp = parameterItem.Id.Split('.');
                    finalItem = this.GetParameterById(temp[0]) as TcParameter;
                }

                var firstLevelGroup = this.firstLevelGroupDownloadParam.Find(x => x.Value.Contains(finalItem));

                // Find returns a default pair whose Key is null when no pair holds the parameter;
                // the status step is skipped then.
                if (firstLevelGroup.Key != null)
                {
                    var paramDownloadItem = firstLevelGroup.Key;
                    if (paramDownloadItem.ProgressStatus == ProgressStatus.None)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            paramDownloadItem.ProgressStatus = ProgressStatus.Running;
                            paramDownloadItem.ResultStatus = ResultStatus.None;
                        });
                    }
                }


                // Date values are sent with their bytes reversed on little-endian machines, and
                // the clone keeps the stored ByteArrayValue unchanged. Example: 01 02 03 04 is
                // sent as 04 03 02 01.
                if (finalItem.FieldType != FieldType.Date)
                {
                    item.Add((UInt16)finalItem.Address, finalItem.ByteArrayValue);
                }
                else
                {
                    var tmp = finalItem.ByteArrayValue.Clone() as byte[];
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse(tmp);
                    item.Add((UInt16)finalItem.Address, tmp);
                }
                // Records the text being sent as the last value text.
                finalItem.LastValueText = finalItem.ValueText;
            }

            outParameterDataInfo = item;

        }

        /// <summary>
        /// Initial UploadItem，並做上傳前的PreCheck動作
        /// </summary>
        public override void InitialUploadItem()
        {
            // Builds the tree when needed, after stopping any running upload thread.
            this.GetUploadItem();

            if (this.uploadItem == null)
                return;

            CheckStatus result = CheckStatus.Success;
            string errorMessage = string.Empty;
            string warningMessage = string.Empty;
            var checkResult = PreUploadCheck(out errorMessage, out warningMessage);
            var hasWarningMessage = !string.IsNullOrEmpty(warningMessage);
            if (checkResult)
            {
                result = CheckStatus.Success;

                if (hasWarningMessage)
                {
                    result = CheckStatus.Warning;
                }
            }
            else
            {
                result = CheckStatus.Invalid;
                var retainDisabled = true;
                // On failure the whole tree is reset through ParametersUnitLib with retainDisabled
                // set to true.
                ParametersUnitLib.ResetAllUploadItemItemRetainDisabled(uploadItem, retainDisabled);
            }
            this.uploadItem.CheckStatus = result;
            // Only the error text goes into the description; warning text is not shown here.
            this.uploadItem.Description = errorMessage;
            this.uploadItem.IsExpanded = false;
        }

        /// <summary>
        /// Initial DownloadItem，並做下載前的PreCheck動作
        /// </summary>
        public override void InitialDownloadItem()
        {
            // Builds the tree when needed, after stopping any running download thread.
            this.GetDownloadItem();
            if (this.downloadItem == null)
                return;

            CheckStatus result = CheckStatus.Invalid;
            string errorMessage = string.Empty;
            string warningMessage = string.Empty;
            var checkResult = PreDownloadCheck(out errorMessage, out warningMessage);
            var hasWarningMessage = !string.IsNullOrEmpty(warningMessage);
            if (checkResult)
            {
                result = CheckStatus.Success;

                if (hasWarningMessage)
                {
                    result = CheckStatus.Warning;
                }
            }
            else
            {
                // On failure each top-level node is marked Invalid before the whole tree is reset
                // with retainDisabled set to true.
                result = CheckStatus.Invalid;
                foreach (var item in this.downloadItem.ChildItems)
                {
                    item.CheckStatus = CheckStatus.Invalid;
                }
                var retainDisabled = true;
                ParametersUnitLib.ResetAllDownloadItemRetainDisabled(downloadItem, retainDisabled);
            }

            // Success without warning text keeps result, success with warning text gives Warning,
            // and failure gives Invalid; the description shows the warning text on success and the
            // error text on failure.
            this.downloadItem.CheckStatus = checkResult ? warningMessage == string.Empty ? result : CheckStatus.Warning : result;
            this.downloadItem.Description = checkResult ? warningMessage : errorMessage;
            this.downloadItem.IsExpanded = false;
        }

        #region Upload & Download

        public override void StopUploadFromDevice(object information)
        {
            // Only clears the flag; the worker stops at its next check, and statuses already
            // posted stay as they are.
            if (uploadThread != null)
            {
                enableUpload = false;
            }
        }

        #endregion

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // Groups and parameters are renamed in the current language first; then the new names
            // are copied into both existing trees, keeping values, selections and statuses.
            this.ReloadParserDdfXml();
            if (this.uploadItem != null)
            {
                this.RefreshUploadItem(this.uploadItem, this.TotalParameter, this.EnableHiddenParameter);
            }

            if (this.downloadItem != null)
            {
                this.RefreshDownloadItem(this.downloadItem, this.TotalParameter, this.EnableHiddenParameter);
            }
        }

        public void RefreshUploadItem(UploadItem uploadItem, Dictionary<string, IParameterItem[]> totalParameter, bool enableHiddenParameter)
        {
            try
            {
                //保留Children的Status
                if (uploadItem != null)
                {
                    // The root gets the title in the current language; a fresh tree is built from
                    // the map, and names are copied across pairwise so selections and statuses
                    // remain.
                    uploadItem.Name = UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING");

                    UploadItem newUploadItem = null;
                    if (this.GetUploadItem(totalParameter, enableHiddenParameter, out newUploadItem))
                    {
                        UpdateUploadItemNameByRecursive(uploadItem, newUploadItem);
                    }
                    else
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "RefreshUploadItem get uploadItems failed", null);
                    }
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", e);
            }
        }

        /// <summary>
        /// Pairs children by index, so both trees must have the same shape; otherwise ElementAt
        /// throws and the caller's catch logs it.
        /// </summary>
        private static void UpdateUploadItemNameByRecursive(UploadItem sourceItem, UploadItem targetItem)
        {

            sourceItem.Name = targetItem.Name;
            for (int i = 0; i < sourceItem.ChildItemCount; i++)
            {
                UpdateUploadItemNameByRecursive(sourceItem.ChildItems.ElementAt<UploadItem>(i), targetItem.ChildItems.ElementAt<UploadItem>(i));
            }
        }

        private void OnParameterValuesChanged(object sender, EventArgs e)
        {
            // Relays any parameter's value change with that parameter as sender and null
            // arguments.
            this.OnParameterDataChanged?.Invoke(sender, null);
        }

        private void OnAssociateParametersChanged(object sender, EventArgs e)
        {
            var parameter = sender as TcParameter;

            // A sender that is not a TcParameter becomes null, and
            // DoUpdateParameterSettingByAssocitionItem ignores it.
            this.DoUpdateParameterSettingByAssocitionItem(parameter);
        }

        /// <summary>
        /// Applies the association rules of a writable parameter that has rules; read-only
        /// parameters and those without rules are left alone. Per rule group, Disable and Access
        /// rules apply before the targets' own rules are applied again, and Upper, Lower and None
        /// rules apply after that. isSubItem limits the cascade to one level, so targets' own
        /// targets are not visited and rules that point at each other cannot recurse without end.
        /// </summary>
        private void DoUpdateParameterSettingByAssocitionItem(TcParameter tcParameter, bool isSubItem = false)
        {
            if (tcParameter != null && tcParameter.IsReadOnly == false &&
                tcParameter.AssociationItemsList != null && tcParameter.AssociationItemsList.Count > 0
                )
            {
                /* 客戶需求, bit param顯示與否會受其associationGroup控制 */
                if (tcParameter.FieldType == FieldType.MultipleCheckBox)
                {
                    // For a multiple check box, every target first gets its configured hidden
                    // state back, so the rules below start from the description-file default.
                    foreach (var associationGroup in tcParameter.AssociationItemsList)
                    {
                        foreach(var associationItem in associationGroup.AssociationItemsList)
                        {
                            // Targets are given as description-file numbers, so the Param- prefix
                            // is added; unknown targets are skipped.
                            var dt = this.GetParameterById(associationItem.DstParamNo, true) as TcParameter;
                            if (dt != null)
                            {
                                dt.IsHiddenParameter = dt.Configure.IsHiddenParameter;
                            }
                        }
                    }
                }
                /*
                associationGroup裡的每個group，與params value做equal比較，
                若符合，則進行associateItem設定動作。
                若不符合條件或是初始化進入打UpdateParameterSettingByAssocitionItem，
                則reset ReadOnly attribute。
                */
                foreach (var associationGroup in tcParameter.AssociationItemsList)
                {
                    if (associationGroup.Control == AssociationControl.Disable || associationGroup.Control == AssociationControl.Access)
                    {
                        ParametersUnitLib.UpdateParameterSettingByAssocitionItem(associationGroup, tcParameter, this);
                    }
                    if (isSubItem == false)
                    {
                        // One level down: each target's own rules are applied, with isSubItem set
                        // so they go no further.
                        foreach (var aSItem in associationGroup.AssociationItemsList)
                        {
                            var aSParameterCtr = this.GetParameterById(aSItem.DstParamNo, true) as TcParameter;
                            DoUpdateParameterSettingByAssocitionItem(aSParameterCtr, true);
                        }
                    }
                    if (associationGroup.Control == AssociationControl.Upper || associationGroup.Control == AssociationControl.Lower || associationGroup.Control == AssociationControl.None)
                    {
                        ParametersUnitLib.UpdateParameterSettingByAssocitionItem(associationGroup, tcParameter, this);
                    }
                }

            }
        }
        #region GUI - Tree & View

        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            this.sourceNode = sourceNode;
            // The key joins the device id and a new GUID, so each call makes a distinct node.
            this.parameterSettingNode = PelreLin.DranoVel.UIFramework.Modules.TreeView.TreeNodeItem.Create(this.TcResource.DeviceID.ToString() + "_" + Guid.NewGuid());
            this.parameterSettingNode.Key = "CMS_PARAMETER_SETTING";
            this.parameterSettingNode.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/ParameterSetting/CMS_ParameterSetting.ico"));
            // Double-clicking the node opens or activates the parameter view.
            this.parameterSettingNode.DoubleClick = this.OnShowParameterSettingView;
            sourceNode.Nodes.Add(this.parameterSettingNode);
        }

        /// <summary>
        /// 產生view & viewModel等parameter setting主要操作功能畫面
        /// </summary>
        protected void OnShowParameterSettingView()
        {
            // While the device is online the view is not opened; a message box and an error list
            // message are shown instead.
            if(this.TcResource.IsOnLine==true)
            {
                string caption = UIFrameworkManager.LanguageManager.GetString(@"CMS_TC_MSG_ONLINE_PARAMETER_SETTING");
                string strMsg = UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                MessageBoxService.Show(caption, strMsg, System.Windows.MessageBoxImage.Information);
                ErrorListManager.AddItem(ErrorListType.BuildOutput, ErrorListItemType.Message, UIFrameworkManager.LanguageManager.GetString(@"HWC_MSG_NOT_OPEN_PARAMETER_IN_ON_LINE"),
                                                                   UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), this.TcResource.DeviceName, null);
                ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
            }
            else
            {
                // A device without parameters gets an error list message naming the device, and no
                // view.
                if (this.totalParameter.Count() == 0)
                {
                    this.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Message,
                    UIFrameworkManager.LanguageManager.GetString("CMS_PAR_NOPARDEVICE") + " (" + this.DeviceName + ")", ""));
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                }
                else
                {
                    TcParameterSettingView view;
                    TcParameterSettingViewModel viewModel;
                    // One view per instance, built on first open and reused afterwards. When its
                    // view model closes, both are disposed and the field is cleared, so the next
                    // open builds a new pair.
                    if (this.parameterSettingView == null)
                    {
                        view = new TcParameterSettingView();
                        viewModel = new TcParameterSettingViewModel(this, this.TcResource, this.sourceNode);
                        view.DataContext = viewModel;
                        this.parameterSettingView = view;
                        viewModel.Closed += (sender, e) =>
                        {
                            view.Dispose();
                            viewModel.Dispose();
                            this.parameterSettingView = null;
                        };
                    }
                    var vm = this.parameterSettingView.DataContext as TcParameterSettingViewModel;
                    // Added as a document panel when it is not yet in the layout, otherwise made
                    // active.
                    if (!UIFrameworkManager.LayoutManager.Layouts.Contains(vm))
                    {
                        UIFrameworkManager.LayoutManager.AddDocumentPanel(this.parameterSettingView, true);
                    }
                    else
                    {
                        vm.IsActive = true;
                    }
                }
            }
        }

        public override System.Windows.FrameworkElement GetView()
        {
            // Opens or activates the view; the return is null when the device is online or has no
            // parameters.
            this.OnShowParameterSettingView();
            return this.parameterSettingView;
        }

        #endregion

        #region Override Parameter Base function
        public IParameterItem GetParameter(string parameterId)
        {
            // The id is used as given, without the Param- prefix.
            return this.GetParameterById(parameterId);
        }

        public IParameterItem GetParameter(int parameterId)
        {
            // Example: 12 looks up Param-12.
            return this.GetParameter("Param-" + parameterId.ToString());
        }

        public IParameterItem GetParameterByAddress(int address)
        {
            // Searches the whole map by address through ParametersUnitLib.
            return ParametersUnitLib.GetParameterByAddress(address, totalParameter);
        }

        #endregion

        #region parameterMonitorSetting上下線interface

        protected override void Online()
        {
            if (this.parameterSettingView != null)
            {
                // Going online closes an open view; an error list message is added whether or not
                // the view was active.
                var viewModel = this.parameterSettingView.DataContext as TcParameterSettingViewModel;
                if (viewModel != null)
                {
                    if (viewModel.IsActive == true) //避免未打開者會跳訊息，會以為有打開
                    {
                        string caption = UIFrameworkManager.LanguageManager.GetString(@"CMS_TC_MSG_ONLINE_PARAMETER_SETTING");
                        string strMsg = UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                        MessageBoxService.Show(caption, strMsg, System.Windows.MessageBoxImage.Information);
                    }
                    viewModel.Close();
                    ErrorListManager.AddItem(ErrorListType.BuildOutput, ErrorListItemType.Message, UIFrameworkManager.LanguageManager.GetString(@"HWC_MSG_NOT_OPEN_PARAMETER_IN_ON_LINE"),
                                                                   UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), this.TcResource.DeviceName, null);
                }

            }
        }

        protected override void Offline()
        {
            // Nothing beyond the base class happens when going offline.
            base.Offline();
        }

        #endregion

        /// <summary>
        /// 把已勾選的參數值更新到實際device參數
        /// </summary>
        public void ReplaceSelectedToActual()
        {
            // ParametersUnitLib decides which parameters count as selected and copies them over.
            ParametersUnitLib.ReplaceSelectedToActual(this);
        }

        /// <summary>
        /// 把所有參數值更新到實際device參數
        /// </summary>
        public void ReplaceAllToActual()
        {
            ParametersUnitLib.ReplaceAllToActual(this);
        }

        #region IParametersUnit

        public virtual bool EnableHiddenParameter
        {
            get
            {
                return enableHiddenParameter;
            }
            set
            {
                // Both list events fire with Reset only when the value actually changes.
                if (enableHiddenParameter != value)
                {
                    enableHiddenParameter = value;
                    this.GroupListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    this.ParametersListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
        }
        /// <summary>
        /// Backing field of EnableHiddenParameter.
        /// </summary>
        bool enableHiddenParameter = false;

        public string DeviceName
        {
            get { return this.TcResource.DeviceName; }
        }

        /// <summary>
        /// Fixed answers for the view: min and max columns, customer groups and buffered values are
        /// on; continuous update and the direct upload, download, read and write options are off.
        /// </summary>
        public bool IsMaxValueVisible { get { return true; } }
        public bool IsMinValueVisible { get { return true; } }

        public bool AllowSettingCustomerGroup { get { return true; } }
        public bool AllowUpdateContinuously { get { return false; } }
        public bool AllowDownload { get { return false; } }
        public bool AllowUpload { get { return false; } }
        public bool AllowWrite { get { return false; } }
        public bool AllowRead { get { return false; } }
        /// <summary>
        /// Has no setter, so it always stays false.
        /// </summary>
        public bool IsDeviceBeginMonitor { get; }
        public IErrorListManager ErrorListManager { get; set; }
        public bool NeedUpdateAllParams { get { return false; } }
        public bool IsBufferValueEnable { get { return true; } }

        public event NotifyCollectionChangedEventHandler CustomerGroupCollectionChanged;
        public event EventHandler GroupListChanged;
        public event EventHandler ParametersListChanged;
        public event EventHandler DeviceMonitorStatusChanged;
        public event EventHandler DownloadCompleted;
        public event EventHandler AssociationChanging;
        public event EventHandler AssociationChanged;
        /// <summary>
        /// 取得所有GroupName中的命名若為路徑，則回傳該路徑；
        /// 某個Group中都沒有參數時，則名稱會挑中繼路徑並標註Orphan來表示沒有被安插參數
        /// </summary>
        /// <returns></returns>
        public List<string> GetGroupNamePathList()
        {
            return ParametersUnitLib.GetGroupNameList(this.TotalParameter, this.EnableHiddenParameter, this.Groups);
        }

        /// <summary>
        /// 當要呼叫的是路徑的GroupName，則依路徑名稱方式使用您要去的Group中取到最末層級的groupName
        /// 若取到Root層級，則該IParameterGroup應回傳該structure最primitive的IParameterGroup
        /// ex: IParameterGroup param = GetGroupbyNamePath("Temperature")
        /// ex: IParameterGroup param = GetGroupbyNamePath("Temperature/Group_1")
        /// 若路徑取得不到valid的IParameterGroup，則回傳null
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public IParameterGroup GetGroupbyNamePath(string groupName)
        {
            // Searches the group array, a new copy from Groups, by name or path.
            return ParametersUnitLib.GetGroupbyName(groupName, Groups);
        }

        public List<IParameterItem> GetParametersbyGroupNamePath(string groupName)
        {
            return ParametersUnitLib.GetParametersbyGroupName(groupName, this.TotalParameter);
        }

        public IParameterItem GetParameterById(string parameterId, bool isDdfId = false)
        {
            // With isDdfId the bare number gets the Param- prefix, e.g. 12 becomes Param-12;
            // otherwise the id is used as given.
            if (isDdfId)
                parameterId = "Param-" + parameterId;
            return ParametersUnitLib.GetParameterById(parameterId, this.TotalParameter);
        }

        public List<string> GetCustomerGroupNameList()
        {
            return ParametersUnitLib.GetCustomerGroupNameList(customerParameterGroup);
        }

        public ParameterCustomerGroup GetCustomerGroupbyName(string groupId)
        {
            return ParametersUnitLib.GetCustomerGroupbyName(groupId, customerParameterGroup);
        }

        public List<IParameterItem> GetAllParameters(IParametersUnit parametersUnit)
        {
            return ParametersUnitLib.GetAllParameters(parametersUnit);
        }

        /// <summary>
        /// Flattens group by group in the map's enumeration order; a parameter placed in two groups
        /// appears twice, and the map must not be null.
        /// </summary>
        public List<IParameterItem> GetAllParameters(Dictionary<string, IParameterItem[]> totalParameter)
        {
            //組合壓平的總參數
            List<IParameterItem> result = new List<IParameterItem>();
            foreach (var SParameter in totalParameter)
            {
                foreach (var parameter in SParameter.Value.ToList())
                {
                    result.Add(parameter);
                }
            }
            return result;
        }

        public IParameterItem GetDotNumberParameter()
        {
            // Same as GetParameterById("-1", true), since the prefix and the number give Param--1.
            return GetParameterById(@"Param--1");
        }

        /// <summary>
        /// 依照參數配置向Master讀取最新的參數值
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public virtual Dictionary<IParameterItem, bool> GetValue(IEnumerable<IParameterItem> item)
        {
            //IParameterItem, bool
            var result = new Dictionary<IParameterItem, bool>();
            try
            {
                // Reads each parameter from the device in turn; the result maps each parameter to
                // whether its read succeeded.
                if (item != null && this.TcResource != null)
                {
                    foreach (var i in item)
                    {
                        var tcParameter = i as TcParameter;
                        var getCheck = false;

                        if (tcParameter != null && this.TcResource?.Communication != null && this.IsConnected == true)
                        {
                            short value;
                            byte exceptionCode;

                            // Coil parameters read one coil and take its first byte, or -1 without
                            // data; other parameters read one register as a short.
                            if (tcParameter.IsCoilRegParameter)
                            {
                                byte[] coilDataValue;
                                getCheck = this.TcResource.Communication.TryGetCoilStatus(tcParameter.Address, 1, out coilDataValue, out exceptionCode);
                                if (coilDataValue != null && coilDataValue.Count() > 0)
                                    value = coilDataValue[0];
                                else
                                    value = -1;
                            }
                            else
                            {
                                getCheck = this.TcResource.Communication.GetValue(tcParameter.Address, out value, out exceptionCode);
                            }

                            // A successful read sets both Value and BufferValue, so an unsent edit
                            // is replaced by the device value; a failed read keeps both and stores
                            // the exception text.
                            if (getCheck == true)
                            {
                                tcParameter.Value = value;
                                tcParameter.BufferValue = value;
                            }
                            else
                            {
                                tcParameter.CommunicationExceptionMessage = this.GetCommExceptionMsg(exceptionCode);
                            }
                            // When the value text reads 0, Value is set to numeric 0.
                            if (tcParameter.ValueText == "0")
                            {
                                tcParameter.Value = 0;
                            }
                        }
                        else
                        {
                            // Any other refusal, such as no link, is shown as a timeout on the
                            // parameter when the parameter and the link object both exist.
                            getCheck = false;
                            if (tcParameter == null)
                            {
                                //Not All Condition
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "tcParameter is null", null);
                            }
                            if (this.TcResource.Communication == null)
                            {
                                //Not All Condition
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "TcResource.Communication is null", null);
                            }
                            if (tcParameter != null && this.TcResource != null && this.TcResource.Communication != null)
                            {
                                //因timeout無法取回值，此處做timeout說明訊息提示
                                tcParameter.CommunicationExceptionMessage = UIFrameworkManager.LanguageManager.GetString("COM_TIMEOUT");
                            }
                        }
                        // An item that is not a TcParameter gives a null key, and Dictionary.Add
                        // throws on it, as it does on a repeated parameter; the catch logs that
                        // and returns the entries gathered so far.
                        result.Add(tcParameter, getCheck);
                    }


                }
                else
                {
                    if (item == null)
                    {
                        //Not All Condition
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "item is null", null);
                    }
                    if (this.TcResource == null)
                    {
                        //Not All Condition
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "TcResource is null", null);
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }

            return result;
        }

        /// <summary>
        /// Like the public GetValue, but it updates only Value, not BufferValue, and returns only
        /// successful reads keyed by id. Inside this class a List&lt;IParameterItem&gt; argument
        /// binds to this overload, because List is a closer match than IEnumerable.
        /// </summary>
        private Dictionary<string, short> GetValue(List<IParameterItem> item)
        {
            //IParameterItem, bool
            var result = new Dictionary<string, short>();
            try
            {
                if (item != null && this.TcResource != null)
                {
                    foreach (var i in item)
                    {
                        var tcParameter = i as TcParameter;
                        var getCheck = false;
                        if (tcParameter != null && this.IsConnected == true && this.TcResource.Communication != null)
                        {
                            short value;
                            byte exceptionCode;
                            if (tcParameter.IsCoilRegParameter)
                            {
                                byte[] coilDataValue;
                                getCheck = this.TcResource.Communication.TryGetCoilStatus(tcParameter.Address, 1, out coilDataValue, out exceptionCode);
                                if (coilDataValue != null && coilDataValue.Count() > 0)
                                    value = coilDataValue[0];
                                else
                                    value = -1;
                            }
                            else
                            {
                                getCheck = this.TcResource.Communication.GetValue(tcParameter.Address, out value, out exceptionCode);
                            }
                            if (getCheck == true)
                            {
                                tcParameter.Value = value;
                                // A repeated id makes Add throw; the catch logs it and returns
                                // what was read so far.
                                result.Add(tcParameter.Id, value);
                            }
                        }
                        else
                        {
                            getCheck = false;
                            if (tcParameter == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "tcParameter is null", null);
                            }
                            if (this.TcResource.Communication == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "tcResource.Communication is null", null);
                            }
                            if (tcParameter != null && this.TcResource != null && this.TcResource.Communication != null)
                            {
                                //因timeout無法取回值，此處做timeout說明訊息提示
                                tcParameter.CommunicationExceptionMessage = UIFrameworkManager.LanguageManager.GetString("COM_TIMEOUT");
                            }
                        }
                    }
                }
                else
                {
                    if (item == null)
                    {
                        //Not All Condition
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "item is null", null);
                    }
                    if (this.TcResource == null)
                    {
                        //Not All Condition
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "tcResource is null", null);
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }

            return result;
        }

        /// <summary>
        /// 將給定的參數配置，寫向Master的暫存區
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public virtual Dictionary<IParameterItem, bool> SetValue(IEnumerable<IParameterItem> item)
        {
            // Writes BufferValue for each writable parameter whose buffered text is valid; success
            // copies it into Value, failure stores the exception text.
            var result = new Dictionary<IParameterItem, bool>();
            try
            {
                if (item != null && this.TcResource != null)
                {
                    foreach (var i in item)
                    {
                        var tcParameter = i as TcParameter;
                        var setCheck = false;
                        if (tcParameter != null && tcParameter.IsReadOnly == false && this.IsConnected == true
                            && this.TcResource.Communication != null && tcParameter.IsBufferValueTextFormatErrorOrOutOfRange == false)
                        {
                            byte exceptionCode;
                            if (tcParameter.IsCoilRegParameter)
                            {
                                var writeCheck = (tcParameter.BufferValue == 1) ? true : false;
                                setCheck = this.TcResource.Communication.TrySetCoil(tcParameter.Address, writeCheck, out exceptionCode);
                            }
                            else
                            {
                                setCheck = this.TcResource.Communication.SetValue(tcParameter.Address, (short)tcParameter.BufferValue, out exceptionCode);
                            }
                            if (setCheck == true)
                            {
                                tcParameter.Value = tcParameter.BufferValue;
                            }
                            else
                            {
                                tcParameter.CommunicationExceptionMessage = this.GetCommExceptionMsg(exceptionCode);
                            }
                        }
                        else
                        {
                            // Read-only or invalid parameters and a missing link are all shown as
                            // a timeout on the parameter.
                            setCheck = false;
                            if (tcParameter == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "tcParameter is null", null);
                            }
                            if (this.TcResource.Communication == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "tcResource.Communication is null", null);
                            }
                            if (tcParameter != null && this.TcResource != null && this.TcResource.Communication != null)
                            {
                                //因timeout無法取回值，此處做timeout說明訊息提示
                                tcParameter.CommunicationExceptionMessage = UIFrameworkManager.LanguageManager.GetString("COM_TIMEOUT");
                            }
                        }
                        // A null key from a non-TcParameter item or a repeated parameter makes Add
                        // throw, and the catch then skips DownloadCompleted.
                        result.Add(tcParameter, setCheck);
                    }
                }
                else
                {
                    if (item == null)
                    {
                        //Not All Condition
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "item is null", null);
                    }
                    if (this.TcResource == null)
                    {
                        //Not All Condition
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "tcResource is null", null);
                    }
                }

                // Raised once after the loop whatever the outcome, including for a null input;
                // only an exception reaching the catch skips it.
                this.DownloadCompleted?.Invoke(this, null);
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }

            return result;
        }
        #endregion
        #region IMportExportParameter
        public void ImportParameters()
        {
            try
            {
                System.Windows.Forms.OpenFileDialog ImportParFile = new System.Windows.Forms.OpenFileDialog();
                string format = string.Format(@"Parameter files|*.diapar");
                // The dialog lists .diapar files; a chosen name without an extension gets .par
                // added.
                ImportParFile.Filter = format;

                if (ImportParFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string path;
                    if (System.IO.Path.HasExtension(path = ImportParFile.FileName) == false)
                        path = path + ".par";

                    if (FileHelper.Exists(path) == true)
                    {
                        // The file is decrypted to XML, and every ParameterSetting element in it
                        // is checked against this device.
                        XDocument xDocImportParFile = CryptionService.DecryptXml(path);
                        foreach (XElement xElement in xDocImportParFile.Descendants(TcParameterSetting.NODE_NAME))
                        {
                            XElement xElementDeviceDescription = xElement.Element(@"DeviceDescription");
                            string ProdCode = xElementDeviceDescription.Attribute("ProductCode")?.Value;
                            string ProdClassCode = xElementDeviceDescription.Attribute("ProductClass")?.Value;
                            string CurrentVersion = xElementDeviceDescription.Attribute("CurrentVersion")?.Value;
                            // Product code, product class and description version must all equal
                            // the device's; a missing attribute gives null and fails the match.
                            if (ProdCode == this.TcResource.DeviceDescription.Product.ProdCode &&
                                ProdClassCode == this.TcResource.DeviceDescription.Product.ProdClassCode &&
                                CurrentVersion == this.TcResource.DeviceDescription.CurrentVersion)
                            {
                                // Loads the element into this instance, then raises Reset for
                                // customer groups, groups and parameter lists so the view
                                // rebuilds.
                                this.ParserXml(xElement);
                                this.CustomerGroupCollectionChanged?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
                                this.GroupListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                                this.ParametersListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                                ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Message, PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_IMPORTSUCCESSFUL"), ""));
                                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                            }
                            else
                            {
                                ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), ""));
                                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, such as a missing DeviceDescription element or a failed
                // decryption, is reported as an inappropriate file and logged.
                ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), ""));
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                LogService.Error(e.Message);
            }

        }

        public IParametersUnit ImportCompareParameters(out string compareFilePath)
        {
            IParametersUnit compareUnit = null;
            string path = string.Empty;
            System.Windows.Forms.OpenFileDialog ImportParFile = new System.Windows.Forms.OpenFileDialog();
            string format = string.Format(@"Parameter files|*.diapar");
            // Same dialog and extension rule as ImportParameters.
            ImportParFile.Filter = format;

            if (ImportParFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (System.IO.Path.HasExtension(path = ImportParFile.FileName) == false)
                    path = path + ".par";

                if (FileHelper.Exists(path) == true)
                {
                    try
                    {
                        XDocument xDocImportParFile = CryptionService.DecryptXml(path);
                        if (xDocImportParFile != null)
                        {
                            foreach (XElement xElement in xDocImportParFile.Descendants(TcParameterSetting.NODE_NAME))
                            {
                                XElement xElementDeviceDescription = xElement.Element(@"DeviceDescription");
                                string ProdCode = xElementDeviceDescription.Attribute("ProductCode")?.Value;
                                string ProdClassCode = xElementDeviceDescription.Attribute("ProductClass")?.Value;
                                string CurrentVersion = xElementDeviceDescription.Attribute("CurrentVersion")?.Value;
                                if (ProdCode == this.TcResource.DeviceDescription.Product.ProdCode &&
                                    ProdClassCode == this.TcResource.DeviceDescription.Product.ProdClassCode &&
                                    CurrentVersion == this.TcResource.DeviceDescription.CurrentVersion)
                                {
                                    if (xElement != null)
                                    {
                                        // The comparison copy is a full second instance over the
                                        // same resource: it parses the description file,
                                        // subscribes to language changes and is then filled from
                                        // the file. When several elements match, the last one is
                                        // returned.
                                        compareUnit = new TcParameterSetting(this.TcResource);
                                        compareUnit.ParserXml(xElement);
                                        ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Message, PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_IMPORTSUCCESSFUL"), ""));
                                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);

                                    }

                                }
                                else
                                {
                                    ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), ""));
                                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                        LogService.Error(e.Message);
                    }
                }
            }
            // The path is returned even when nothing was loaded, and it is empty when the dialog
            // was cancelled.
            compareFilePath = path;
            return compareUnit;
        }

        public void ExportParameters()
        {
            try
            {
                System.Windows.Forms.SaveFileDialog ExportParFile = new System.Windows.Forms.SaveFileDialog();
                string format = string.Format(@"Parameter files|*.diapar");
                ExportParFile.Filter = format;
                if (ExportParFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string path = ExportParFile.FileName;
                    // The document gets an XML declaration and a comment before the root element.
                    XDocument xDocExportParFile = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XComment("Tc parameter file"));
                    XElement xElement = new XElement(TcParameterSetting.NODE_NAME);
                    if (xElement != null)
                    {
                        //Get software version
                        var softwareVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                        xElement.Add(new XAttribute("SwVersion", softwareVersion));
                        xElement.Add(new XAttribute("Date", DateTime.Now));

                        XElement xElementDeviceDescription = new XElement(@"DeviceDescription", new XAttribute("CurrentVersion", this.TcResource.DeviceDescription.CurrentVersion)
                                                                      , new XAttribute("ProductCode", this.TcResource.DeviceDescription.Product.ProdCode)
                                                                      , new XAttribute("ProductClass", this.TcResource.DeviceDescription.Product.ProdClassCode));

                        xElement.Add(xElementDeviceDescription);
                    }
                    xDocExportParFile.Add(xElement);

                    // Parameters are written into the element after it joined the document, so
                    // they are part of the saved file.
                    this.AppendXml(xElement);

                    //文件加密並存檔
                    bool encryptionRestult = CryptionService.EncryptXml(xDocExportParFile, path);

                    // The success entry is added after EncryptXml returns; an exception from any
                    // step lands in the catch and shows its message instead.
                    ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Message, PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_EXPORTSUCCESSFUL"), ""));
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                }
            }
            catch (Exception e)
            {
                ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, e.Message, ""));
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                LogService.Error(e.Message);
            }
        }
        #endregion
        #region Xml method put save load method in here

        public override void AppendXml(XElement source)
        {
            // Writing the parameters is delegated to TcParamFormatManager; ParserXml below is its
            // counterpart.
            TcParamFormatManager.Save(this, source);
        }

        public override void ParserXml(XElement source)
        {
            // Fills this instance from the element through TcParamFormatManager.
            TcParamFormatManager.Load(this, source);
        }

        /// <summary>
        /// 取得最新外觀doc內的專案內容
        /// </summary>
        /// <returns></returns>
        public override object GetLatestProjectStructure()
        {
            // The project structure is assembled by TcParamFormatManager from this instance.
            return TcParamFormatManager.GetLatestProjectParameterSetting(this);
        }

        public override void LoadProjectStructure(Project_Device projectDevice)
        {
            // The base class loads first, then the project's parameter setting is applied to this
            // instance.
            base.LoadProjectStructure(projectDevice);
            TcParamFormatManager.Load(this, projectDevice.ParameterSetting);
        }

        /// <summary>
        /// parameterCreate, groupCreate, orphanItem
        /// </summary>
        public void ParserDdfXml()
        {
            // Prefers the cached configuration for the current culture and product code, and uses
            // it only when its first entry's version key equals the device's version; otherwise
            // the groups are parsed from the resource's XML.
            var enable = false;
            KeyValuePair<string, Dictionary<TcParameterGroup, List<TcConfiguration>>> keyValuePair = new KeyValuePair<string, Dictionary<TcParameterGroup, List<TcConfiguration>>>();
            if (TcConfiguration.TotalConfiguration.Count > 0)
            {
                var culInfo = UIFrameworkManager.LanguageManager.CurrentCulture.ToString();
                enable = TcConfiguration.TotalConfiguration.ContainsKey(culInfo) && TcConfiguration.TotalConfiguration[culInfo].ContainsKey(this.TcResource.DeviceDescription.Product.ProdCode);
                if (enable)
                {
                    // Only the first version entry of the product is considered.
                    keyValuePair = TcConfiguration.TotalConfiguration[culInfo][this.TcResource.DeviceDescription.Product.ProdCode].ElementAt(0);
                }
            }
            if (enable && keyValuePair.Key == this.TcResource.DeviceDescription.CurrentVersion)
            {
                foreach (var item in keyValuePair.Value)
                {
                    var group = new TcParameterGroup(item);
                    this.groups.Add(group.ShallowCopy());
                }
            }
            else
            {
                var groupElement = this.TcResource.ReadParameterData();
                // Descendants matches element names exactly, so OrphanParameterGroup elements are
                // not picked up here; the first of them is added separately below.
                var groupBlock = groupElement?.Descendants("ParameterGroup");
                if (groupElement != null && groupBlock != null)
                {
                    foreach (var item in groupBlock)
                    {
                        var group = new TcParameterGroup(this.TcResource.DeviceDescription.Product.ProdCode, this.TcResource.DeviceDescription.CurrentVersion, item);
                        this.groups.Add(group.ShallowCopy());
                    }
                }

                // A failure while adding the orphan group is swallowed, and the set goes on
                // without it.
                try
                {
                    var orphanParamGroup = groupElement?.Descendants("OrphanParameterGroup");
                    if (groupElement != null && orphanParamGroup.Count() > 0)
                    {
                        var group = new TcParameterGroup(this.TcResource.DeviceDescription.Product.ProdCode, this.TcResource.DeviceDescription.CurrentVersion, orphanParamGroup.ElementAt(0));
                        this.groups.Add(group.ShallowCopy());
                    }
                }
                catch (Exception)
                {
                }
            }
            if (this.Groups != null)
            {
                foreach (var item in this.Groups)
                {
                    try
                    {
                        // Keys are group names; a repeated name makes Add throw, which is logged,
                        // and the later group stays in groups but not in the map.
                        this.totalParameter.Add(item.Name, item.Parameters);
                    }
                    catch (Exception ex)
                    {
                        LogService.Error("TcParameterSetting: ParserDdfXml() occur exception...\n" + ex);
                    }
                    // The orphan group is kept fully hidden.
                    if (item.IsOrphanParameterGroup)
                    {
                        item.IsHiddenParameterGroup = true;
                        item.IsHalfHiddenParameterGroup = false;
                    }
                }

                // The selected-parameter group is created from the finished set and becomes the
                // only customer group.
                this.selectedParameterGroup = new SelectedParameterGroup(this);
                this.customerParameterGroup.Clear();
                this.customerParameterGroup.Add(this.selectedParameterGroup.Name, this.selectedParameterGroup);

            }
        }

        /// <summary>
        /// Parses the groups again in the current language and moves only names and configuration
        /// onto the existing groups and parameters, pairing them by index, so values, buffers and
        /// event subscriptions remain. Nothing changes when the number of groups differs. Example:
        /// a group renamed by the new language keeps its parameter array, and the map entry is
        /// removed and added again under the new name.
        /// </summary>
        public void ReloadParserDdfXml()
        {
            try
            {
                List<TcParameterGroup> thisGroups = new List<TcParameterGroup>();
                var enable = false;
                KeyValuePair<string, Dictionary<TcParameterGroup, List<TcConfiguration>>> keyValuePair = new KeyValuePair<string, Dictionary<TcParameterGroup, List<TcConfiguration>>>();
                if (TcConfiguration.TotalConfiguration.Count > 0)
                {
                    var culInfo = UIFrameworkManager.LanguageManager.CurrentCulture.ToString();
                    enable = TcConfiguration.TotalConfiguration.ContainsKey(culInfo) && TcConfiguration.TotalConfiguration[culInfo].ContainsKey(this.TcResource.DeviceDescription.Product.ProdCode);
                    if (enable)
                    {
                        keyValuePair = TcConfiguration.TotalConfiguration[culInfo][this.TcResource.DeviceDescription.Product.ProdCode].ElementAt(0);
                    }
                }
                if (enable && keyValuePair.Key == this.TcResource.DeviceDescription.CurrentVersion)
                {
                    foreach (var item in keyValuePair.Value)
                    {
                        var group = new TcParameterGroup(item);
                        thisGroups.Add(group);
                    }
                }
                else
                {
                    var groupElement = this.TcResource.ReadParameterData();
                    var groupBlock = groupElement?.Descendants("ParameterGroup");
                    if (groupElement != null && groupBlock != null)
                    {
                        foreach (var item in groupBlock)
                        {
                            var group = new TcParameterGroup(this.TcResource.DeviceDescription.Product.ProdCode, this.TcResource.DeviceDescription.CurrentVersion, item);
                            thisGroups.Add(group);
                        }
                    }

                    var orphanParamGroup = groupElement?.Descendants("OrphanParameterGroup");
                    if (groupElement != null && orphanParamGroup.Count() > 0)
                    {
                        var group = new TcParameterGroup(this.TcResource.DeviceDescription.Product.ProdCode, this.TcResource.DeviceDescription.CurrentVersion, orphanParamGroup.ElementAt(0));
                        thisGroups.Add(group);
                    }
                }

                if (this.Groups != null)
                {
                    // Group counts must match; parameter counts are not compared, so a shorter new
                    // list throws inside the loop and the outer catch logs it, with the earlier
                    // groups already renamed.
                    if (groups?.ToArray().Length == thisGroups?.ToArray().Length)
                    {
                        for (int i = 0; i < this.Groups.Count(); i++)
                        {
                            var oldGroup = this.Groups[i];
                            var newGroup = thisGroups.ToArray()[i];
                            // The map entry moves to the new name with the same array.
                            var oldParamArrary = totalParameter[oldGroup.Name];

                            totalParameter.Remove(oldGroup.Name);
                            totalParameter[newGroup.Name] = oldParamArrary;

                            oldGroup.Name = newGroup.Name;

                            for (int j = 0; j < oldGroup.Parameters.Count(); j++)
                            {
                                var oldTcParameter = oldGroup.Parameters[j] as TcParameter;
                                var newTcParameter = newGroup.Parameters[j] as TcParameter;

                                if (oldTcParameter != null && newTcParameter != null)
                                {
                                    // The new configuration brings the new language's texts; combo
                                    // box texts are rebuilt from the numeric values so they read
                                    // in the new language.
                                    oldTcParameter.Configure = newTcParameter.Configure;

                                    if (oldTcParameter.Configure.IsFieldTypeComboBox || oldTcParameter.Configure.IsFieldTypeRegisterStateComboBox)
                                    {
                                        oldTcParameter.BufferValueText = oldTcParameter.Configure.ConvertComboBoxValueToString(oldTcParameter.BufferValue);
                                    }
                                    // Value text is rebuilt only when it already had text, so a
                                    // parameter never read keeps an empty value text.
                                    if (!String.IsNullOrEmpty(oldTcParameter.ValueText))
                                    {
                                        if (oldTcParameter.Configure.IsFieldTypeComboBox || oldTcParameter.Configure.IsFieldTypeRegisterStateComboBox)
                                        {
                                            oldTcParameter.ValueText = oldTcParameter.Configure.ConvertComboBoxValueToString(oldTcParameter.Value);
                                        }
                                    }

                                }
                            }
                        }
                        if (this.parameterSettingView != null)
                        {
                            var vm = this.parameterSettingView.DataContext as TcParameterSettingViewModel;
                            if (vm != null)
                            {
                                // The view model reloads on the UI thread, and this call waits for
                                // it before the Reset events go out.
                                Application.Current.Dispatcher.Invoke(new Action(() => { vm.ReloadParameterViewModel(this); }));
                            }
                        }
                        this.GroupListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                        this.ParametersListChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    }
                }
            }
            catch (Exception ex)
            {
                LogService.Error("LanguageManager_LanguageChanged(): ReloadParserDdfXml() occur exception...\n" + ex);
            }
        }
        #endregion

        /// <summary>
        /// 增加客制化Group
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public IParameterCustomerGroup CreateCustomerGroup(string groupName)
        {
            ParameterCustomerGroup parameterCustomerGroup = null;
            // A duplicate name adds an error list entry and returns null; a new group is announced
            // with an Add event.
            if (customerParameterGroup.ContainsKey(groupName) == false)
            {
                parameterCustomerGroup = ParametersUnitLib.CreateCustomerGroup(groupName, customerParameterGroup, this);
                CustomerGroupCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new IParameterCustomerGroup[] { parameterCustomerGroup }));
            }
            else
            {
                ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, "The customized name is duplicated", ""));
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
            }
            return parameterCustomerGroup;
        }

        /// <summary>
        /// 移除客制化Group
        /// </summary>
        /// <param name="groupName"></param>
        public void RemoveCustomerGroup(string groupName)
        {
            // An unknown name is ignored; a removal is announced with the removed group.
            if (customerParameterGroup.ContainsKey(groupName) == true)
            {
                var jsonCustomerGroup = ParametersUnitLib.RemoveCustomerGroup(groupName, customerParameterGroup);
                this.CustomerGroupCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new IParameterCustomerGroup[] { jsonCustomerGroup }));
            }
        }

        /// <summary>
        /// Selected To Default
        /// </summary>
        public void ReplaceSelectedToDefault()
        {
            // ParametersUnitLib decides which parameters count as selected and resets them.
            ParametersUnitLib.ReplaceSelectedToDefault(this);
        }

        /// <summary>
        /// All Params To Default
        /// </summary>
        public void ReplaceAllToDefault()
        {
            ParametersUnitLib.ReplaceAllToDefault(this);
        }

        /// <summary>
        /// 檢查與設備的通訊是否逾時
        /// </summary>
        /// <returns></returns>
        private bool CheckRealTimeOut()
        {
            // True only when the device check reports NotMatched.
            return this.TcResource.Communication.VerifyConnectedDevice() == VerifyDeviceResultType.NotMatched;
        }

        /// <summary>
        /// 下載前的檢查
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool PreDownloadCheck(out string errorMessage, out string warningMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            warningMessage = string.Empty;
            try
            {
                // No resource or no link gives false with empty error text.
                if (this.TcResource == null || this.TcResource?.Communication == null)
                {
                    return false;
                }
                if (IsConnected == false)
                {
                    result = false;
                    errorMessage = UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL");
                    return false;
                }

                var isWarning = false;
                // The root's own CheckStatus feeds the result, so a root already marked Invalid or
                // Warning fails this check.
                if (DownloadItem.CheckStatus == CheckStatus.Invalid)
                {
                    result = false;
                    errorMessage = this.TcResource.DeviceName + "-" + UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING");
                }
                else if (isWarning == true || DownloadItem.CheckStatus == CheckStatus.Warning)
                {
                    result = false;
                    errorMessage = this.TcResource.DeviceName + "-" + UIFrameworkManager.LanguageManager.GetString("CMS_PAE_VFD_RUN_WARNING");
                }
            }
            catch (Exception ex)
            {
                result = false;
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
            return result;
        }

        /// <summary>
        /// 上傳前的檢查
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool PreUploadCheck(out string errorMessage, out string warningMessage)
        {
            errorMessage = string.Empty;
            warningMessage = string.Empty;
            var result = true;
            try
            {
                if (this.TcResource == null || this.TcResource?.Communication == null)
                {
                    return false;
                }
                if (IsConnected == false)
                {
                    result = false;
                    errorMessage = UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL");
                    return false;
                }
                // Verifies the device up to three times, with a RETRY_INTERVAL pause before each
                // retry, while it does not match; afterwards the result depends only on whether
                // the link is still connected.
                if (this.TcResource != null && this.TcResource.Communication != null)
                {
                    var result2 = this.TcResource.Communication.VerifyConnectedDevice();
                    for (int i = 1; result2 != VerifyDeviceResultType.Matched && i < 3; i++)
                    {
                        LogService.Debug("PreUploadCheck: Retry Count: " + i.ToString());
                        Thread.Sleep(RETRY_INTERVAL);
                        result2 = this.TcResource.Communication.VerifyConnectedDevice();
                    }
                    if (IsConnected == false)
                    {
                        result = false;
                        errorMessage = this.TcResource.DeviceName + "-" + UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING");
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
            return result;
        }

        /// <summary>
        /// Device exception codes that GetCommExceptionMsg turns into text through each member's
        /// LanguageKey; 5, 7 and 8 have no member and give empty text.
        /// </summary>
        enum TCCommExceptionCode : byte
        {
            /// <summary>
            /// 接收到的資料功能碼為不被支援的資料代碼
            /// [en]The function code in the query is not an allowable action
            /// </summary>
            [LanguageKey("CMS_TEMPERATURE_COMM_RXDILLFUNC")]
            RxdILLFunc = 1,
            /// <summary>
            /// 設定的參數編號不存在
            /// [en]The data address received in the query is not an allowable address
            /// </summary>
            [LanguageKey("CMS_TEMPERATURE_COMM_RXDILLADDR")]
            RxdILLAddr = 2,
            /// <summary>
            /// 設定超出limit(Upper Limit )或小於limit(Lower Limit )
            /// [en]A value contained in the query data field is not an allowable value
            /// </summary>
            [LanguageKey("CMS_TEMPERATURE_COMM_RXDILLDATA")]
            RxdILLData = 3,
            /// <summary>
            /// 鍵盤操作機組處於忙碌狀態(IDLE以外)
            /// [en]CMD is unsupported
            /// </summary>
            [LanguageKey("CMS_TEMPERATURE_COMM_RXDILLCMD")]
            RxdILLCmd = 4,
            /// <summary>
            /// The network server device is engaged in processing a long–duration program command; the client should retransmit the message later 
            /// when the server is free.
            /// [en]Slave device busy, TCP indicates that the gateway is congested
            /// </summary>
            [LanguageKey("CMS_TEMPERATURE_COMM_RXDILLBUSY")]
            RxdILLBusy = 6,
            [LanguageKey("CMS_TEMPERATURE_COMM_RXDILLLRC")]
            RxdILLLRC = 9
        }
    }
}
