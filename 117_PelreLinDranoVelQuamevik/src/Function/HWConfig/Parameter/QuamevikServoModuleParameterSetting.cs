/*
 * Acts as the parameter unit for one servo module, answering the queries the parameter framework
 * sends: group and parameter lookup, customer group lookup, capability flags, file import and the
 * pre-download and pre-upload checks. It holds the module's group list, a name-keyed dictionary of
 * parameter arrays and a dictionary of customer groups, and hands most lookups to
 * ParametersUnitLib together with those collections. The constructor stores the resource twice:
 * once as the servo resource interface and once cast to the general parameter-setting resource,
 * which supplies the online state. Toggling EnableHiddenParameter raises reset notices so views
 * rebuild their lists. Several members return fixed results, such as null lookups and false reads
 * and writes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Windows;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter
{
    /// <summary>
    /// Module參數設定精靈基底物件。
    /// </summary>
    public class QuamevikServoModuleParameterSetting : NotifyPropertyChangedModel, IQuamevikParameterSetting, IParametersUnit, IDisposable
    {
        #region 宣告Event
        /// <summary>
        /// 執行自定義參數群組的內容集合異動。
        /// </summary>
        public event NotifyCollectionChangedEventHandler CustomerGroupCollectionChanged;
        /// <summary>
        /// 當隱藏群組參數改變時事件產生。
        /// </summary>
        public event EventHandler GroupListChanged;
        /// <summary>
        /// 當隱藏群組參數改變時事件產生。
        /// </summary>
        public event EventHandler ParametersListChanged;
        /// <summary>
        /// 設備監控狀態改變時。
        /// </summary>
        public event EventHandler DeviceMonitorStatusChanged;
        /// <summary>
        /// 當正在關聯實體通訊模組前時，所需要作動的事件。
        /// </summary>
        public event EventHandler AssociationChanging;
        /// <summary>
        /// 當正在關聯實體通訊模組後時，所需要作動的事件。
        /// </summary>
        public event EventHandler AssociationChanged;
        #endregion

        #region 宣告Field
        /// <summary>
        /// This is the same resource object as QuamevikResource, seen through
        /// IQuamevikParameterSettingResource by an 'as' cast. It is null when the resource does not
        /// implement that interface, and IsDeviceBeginMonitor then reports false.
        /// </summary>
        private IQuamevikParameterSettingResource quamevikResource;

        private PelreLin.DranoVel.Product.Function.UploadItem uploadItem;

        private PelreLin.DranoVel.Product.Function.DownloadItem downloadItem;

        /// <summary>
        /// 要偵測是否重複呼叫的屬性。
        /// </summary>
        private bool disposedValue = false;
        #endregion

        #region 定義常數
        /// <summary>
        /// 自定義參數群組名稱。
        /// </summary>
        public const string CUSTOMERPARAMETERLIST = "Customer Parameter List";
        /// <summary>
        /// 選擇參數群組名稱。
        /// </summary>
        public const string SELECTEDLIST = "Selected List";
        /// <summary>
        /// 參數的檔名附檔名稱。
        /// </summary>
        public const string FILE_EXTENSION_DIAPAR = "diapar";
        /// <summary>
        /// 參數的檔名附檔名稱。
        /// </summary>
        public const string FILE_EXTENSION_PAR = "par";
        /// <summary>
        /// 群組的通訊種類數量。
        /// </summary>
        public const int COM_GROUP_NUM = 0x03;
        /// <summary>
        /// 通訊的站號。
        /// </summary>
        public const int COM_STATION_PARM_NUM = 0x00;
        /// <summary>
        /// 通訊的頻寬。
        /// </summary>
        public const int COM_RATE_PARM_NUM = 0x01;
        /// <summary>
        /// 通訊協定。
        /// </summary>
        public const int COM_PROTOCOL_PARM_NUM = 0x02;
        /// <summary>
        /// 通訊異常處理。
        /// </summary>
        public const int COM_ERR_HANDLE_PARM_NUM = 0x03;
        /// <summary>
        /// 通訊的timeout設定。
        /// </summary>
        public const int COM_TIME_OUT_PARM_NUM = 0x04;
        /// <summary>
        /// 通訊介面。
        /// </summary>
        public const int COM_INTERFACE_PARM_NUM = 0x05;
        #endregion

        /// <summary>
        /// Module參數設定的資源。
        /// </summary>
        IQuamevikServoModuleParameterSettingResource QuamevikResource;
        /// <summary>
        /// 是否隱藏參數。
        /// </summary>
        private bool enableHiddenParameter;
        /// <summary>
        /// 選擇的群組。
        /// </summary>
        PelreLin.DranoVel.Product.Function.Parameter.SelectedParameterGroup selectedParameterGroup;
        /// <summary>
        /// 是否要更新Configuration資訊。
        /// </summary>
        bool needUpdateConfigurationData = false;

        /// <summary>
        /// 取得參數群組列表。
        /// </summary>
        public Dictionary<string, IParameterItem[]> TotalParameter
        {
            // Returns the live dictionary rather than a copy, so changes made by callers are seen
            // by every lookup method that reads totalParameter.
            get { return totalParameter; }
        }

        /// <summary>
        /// 取得參數群組列表。
        /// </summary>
        public IParameterGroup[] Groups
        {
            get
            {
                // Each call returns a fresh array; groups starts as an empty list, so a new unit
                // gives an empty array, and the null-conditional yields null only if the list is
                // null.
                IParameterGroup[] tmp = groups?.ToArray();
                return tmp;
            }
        }

        /// <summary>
        /// 取得參數自訂參數群組列表。
        /// </summary>
        public Dictionary<string, ParameterCustomerGroup> CustomerParameterGroup
        {
            // Returns the live customer group dictionary, the same one read by
            // GetCustomerGroupNameList and GetCustomerGroupbyName.
            get { return customerParameterGroup; }
        }

        /// <summary>
        /// 取得選取的參數群組。
        /// </summary>
        public SelectedParameterGroup SelectedParameterGroup
        {
            get { return selectedParameterGroup; }
        }

        /// <summary>
        /// 參數設定類別。
        /// </summary>
        private Dictionary<string, IParameterItem[]> totalParameter = new Dictionary<string, IParameterItem[]>();

        /// <summary>
        /// Module的參數群組集合。
        /// </summary>
        private List<QuamevikServoModuleParameterGroup> groups = new List<QuamevikServoModuleParameterGroup>();

        /// <summary>
        /// Module的自訂參數群組集合。
        /// </summary>
        private Dictionary<string, ParameterCustomerGroup> customerParameterGroup = new Dictionary<string, ParameterCustomerGroup>();

        /// <summary>
        /// 建構一個MsxServoModule Parameter Setting物件。
        /// </summary>
        /// <param name="resource">建立物件的資源類別。</param>
        public QuamevikServoModuleParameterSetting(IQuamevikServoModuleParameterSettingResource resource)
        {
            // A null resource is logged but still stored, so the object is still built. Afterward
            // DeviceName throws NullReferenceException, while IsDeviceBeginMonitor reports false.
            try
            {
                if (resource == null)
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "The input resource is null");
                }

                this.QuamevikResource = resource;
                // If the resource does not also implement IQuamevikParameterSettingResource, this
                // field stays null while QuamevikResource keeps the object.
                this.quamevikResource = resource as IQuamevikParameterSettingResource;
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, e);
            }
        }

        /// <summary>
        /// 要偵測是否重複呼叫Service Finalize方法的屬性。
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Only the flag is set; no fields or events are cleared here, and disposing is not
            // consulted.
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        /// <summary>
        /// 實作於IDisposable的Dispose公用方法。
        /// </summary>
        public void Dispose()
        {
            // No GC.SuppressFinalize call follows, so the finalizer runs later and finds
            // disposedValue already true.
            Dispose(true);
        }

        /// <summary>
        /// Object解構式。
        /// </summary>
        ~QuamevikServoModuleParameterSetting()
        {
            Dispose(false);
        }

        /// <summary>
        /// 取得參數設定精靈View的物件。
        /// </summary>
        /// <returns>參數設定精靈View的物件。</returns>
        public FrameworkElement GetView()
        {
            // Callers receive null, so a host must check the result before placing the view.
            FrameworkElement view = null;
            return view;
        }

        /// <summary>
        /// The servo module's parameters have no view of their own (GetView gives none), so its
        /// tree node gets no double-click action.
        /// </summary>
        public void AppendTreeNode(ITreeNodeItem sourceNode)
        {
        }

        /// <summary>
        /// 取得所有群組代號列表。
        /// </summary>
        /// <returns>群組代號列表。</returns>
        public List<string> GetGroupIdList()
        {
            // Callers get null rather than an empty list, so they must check before iterating.
            return null;
        }

        /// <summary>
        /// 取得指定群組內所有參數代號列表。
        /// </summary>
        /// <param name="groupId">群組代號。</param>
        /// <returns>參數代號列表。</returns>
        public List<string> GetParametersIdbyGroupId(string groupId)
        {
            // Returns null for every group id, as GetGroupIdList does for the whole list.
            return null;
        }

        /// <summary>
        /// 取得參數。
        /// </summary>
        /// <param name="groupNum">參數群組序號。</param>
        /// <param name="itemNum">參數項目序號。</param>
        /// <returns>參數物件。</returns>
        public IParameterItem GetParameter(int groupNum, int itemNum)
        {

            // Returns null for any index pair, which means GetCommunicationParameters adds nothing
            // to its list.
            return null;
        }

        /// <summary>
        /// 取得參數值文字。
        /// </summary>
        /// <param name="groupNum">參數群組序號。</param>
        /// <param name="itemNum">參數項目序號。</param>
        /// <param name="parameterValueText">參數值。</param>
        /// <returns>如果取得參數值文字拿到參數成功回傳Trun，否則回傳False。</returns>
        public bool GetValueText(int groupNum, int itemNum, out string parameterValueText)
        {
            // Reports failure with empty text for every index pair.
            bool isSuccess = false;
            parameterValueText = string.Empty;
            return isSuccess;
        }

        /// <summary>
        /// 取得參數值。
        /// </summary>
        /// <param name="groupNum">參數群組序號。</param>
        /// <param name="itemNum">參數項目序號。</param>
        /// <param name="parameterValue">參數值(double)。</param>
        /// <returns>如果取得參數值拿到參數成功回傳Trun，否則回傳False。</returns>
        public bool GetValue(int groupNum, int itemNum, out double parameterValue)
        {
            // Reports failure with a value of 0 for every index pair.
            bool isSuccess = false;
            parameterValue = 0.00;
            return isSuccess;
        }

        /// <summary>
        /// 取得參數值，需要有參數物件。
        /// </summary>
        /// <param name="parameter">參數物件。</param>
        /// <param name="isShowResultMessage">是否要顯示錯誤訊息，預設為否。</param>
        /// <returns>如果取得參數值成功回傳True，否則回傳False。</returns>
        public bool GetValue(ref IParameterItem parameter, bool isShowResultMessage = true)
        {
            // The referenced parameter is left unchanged and false is returned, consistent with
            // AllowRead being false.
            return false;
        }

        /// <summary>
        /// 設定參數。
        /// </summary>
        /// <param name="groupNum">參數群組序號。</param>
        /// <param name="itemNum">參數項目序號。</param>
        /// <param name="parameterValueText">參數值字串。</param>
        /// <param name="isSelectedParameter">是否為自選參數。</param>
        /// <param name="isShowResaultMessage">是否要顯示訊息。</param>
        /// <returns>如果設定參數成功會回傳Trun，否則回傳False。</returns>
        public bool SetValue(int groupNum, int itemNum, string parameterValueText, bool isSelectedParameter = false, bool isShowResaultMessage = true)
        {
            // Every call reports failure whatever the value text or flags, consistent with
            // AllowWrite being false.
            bool isSuccess = false;
            string errorMessages = string.Empty;
            return isSuccess;
        }

        /// <summary>
        /// 設定參數，需要有參數物件。
        /// </summary>
        /// <param name="parameter">參數物件。</param>
        /// <param name="isShowResultMessage">是否要顯示錯誤訊息，預設為否。</param>
        /// <returns>如果取得參數值成功回true，否則回傳False。</returns>
        public bool SetValue(ref IParameterItem parameter, bool isShowResultMessage = true)
        {
            // The referenced parameter is left unchanged and false is returned.
            return false;
        }

        /// <summary>
        /// 取得或設定是否隱藏參數。
        /// </summary>
        internal bool EnableHiddenParameter
        {
            get
            {
                return this.enableHiddenParameter;
            }

            set
            {
                // Equal values are ignored, so listeners rebuild only on a real switch. Both
                // events carry NotifyCollectionChangedEventArgs with Reset, which handlers can
                // cast from EventArgs to learn that the whole list must be rebuilt.
                // GetGroupNamePathList passes this flag to the library when it builds the group
                // list.
                if (this.enableHiddenParameter != value)
                {
                    this.enableHiddenParameter = value;
                    if (this.GroupListChanged != null)
                    {
                        this.GroupListChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    }

                    if (this.ParametersListChanged != null)
                    {
                        this.ParametersListChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    }
                }
            }
        }

        /// <summary>
        /// 取得設備名稱。
        /// </summary>
        public string DeviceName
        {
            // Throws NullReferenceException when the constructor received a null resource.
            get
            {
                // This reads QuamevikResource (IQuamevikServoModuleParameterSettingResource), a separate
                // field from quamevikResource (IQuamevikParameterSettingResource); the two names differ only
                // in case.
                return QuamevikResource.DeviceName;
            }
        }

        /// <summary>
        /// 是否可顯示參數值上限
        /// </summary>
        public bool IsMaxValueVisible
        {
            get
            {
                // Together with IsMinValueVisible, this tells views to show both the upper and
                // lower limits for every parameter of this unit.
                return true;
            }
        }

        /// <summary>
        /// 是否可顯示參數值下限
        /// </summary>
        public bool IsMinValueVisible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 是否可以設定自定義參數群組。
        /// </summary>
        public bool AllowSettingCustomerGroup
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 是否可連續更新參數。
        /// </summary>
        public bool AllowUpdateContinuously
        {
            // This flag and the download and upload flags are reported true, while AllowWrite and
            // AllowRead below are false.
            get { return true; }
        }

        /// <summary>
        /// 是否可下載參數。
        /// </summary>
        public bool AllowDownload
        {
            get { return true; }
        }

        /// <summary>
        /// 是否可上傳參數。
        /// </summary>
        public bool AllowUpload
        {
            get { return true; }
        }

        /// <summary>
        /// 是否可寫入參數。
        /// </summary>
        public bool AllowWrite
        {
            // Single-parameter writing is reported as unavailable, which matches SetValue
            // returning false.
            get { return false; }
        }

        /// <summary>
        /// 是否可讀取參數。
        /// </summary>
        public bool AllowRead
        {
            // Single-parameter reading is reported as unavailable, which matches GetValue
            // returning false.
            get { return false; }
        }

        /// <summary>
        /// 設備是否位在監控。
        /// </summary>
        public bool IsDeviceBeginMonitor
        {
            get
            {
                // This is false when no resource is held; IsOnLine is only read once quamevikResource
                // is non-null.
                bool result = this.quamevikResource != null && this.quamevikResource.IsOnLine;

                return result;
            }
        }

        /// <summary>
        /// 是否需要更新所有參數。
        /// </summary>
        public bool NeedUpdateAllParams
        {
            // Reported false, so callers are told a full refresh of every parameter is not
            // required.
            get { return false; }
        }

        /// <summary>
        /// 是否緩衝space bar使用。
        /// </summary>
        public bool IsBufferValueEnable
        {
            get { return true; }
        }

        /// <summary>
        /// 讀取所有符合條件的參數方法。
        /// </summary>
        /// <param name="parametersUnit">要讀取參數的parameters unit。</param>
        /// <returns>讀取參數的相關集合。</returns>
        public List<IParameterItem> GetAllParameters(IParametersUnit parametersUnit)
        {
            // Works on the unit passed in, not on this object, so any IParametersUnit can be read
            // through here.
            return ParametersUnitLib.GetAllParameters(parametersUnit);
        }

        /// <summary>
        /// 取得群組名稱路徑(group)。
        /// </summary>
        /// <returns>群組名稱路徑列表</returns>
        public List<string> GetGroupNamePathList()
        {
            // A null group list yields an empty list without calling the library. Otherwise the
            // parameter dictionary, the hidden-parameter flag and a snapshot array of groups go to
            // GetGroupNameList, which receives the flag so it can decide which groups to list.
            if (this.groups != null)
            {
                Dictionary<string, IParameterItem[]> tmp = this.totalParameter;
                bool tmp1 = this.EnableHiddenParameter;
                IParameterGroup[] tmp2 = this.groups.ToArray();

                List<string> groupNamePathList = ParametersUnitLib.GetGroupNameList(tmp, tmp1, tmp2);
                return groupNamePathList;
            }
            else
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// 依據群組名稱路徑查找群組物件。
        /// </summary>
        /// <param name="groupName">群組名稱。</param>
        /// <returns>群組物件。</returns>
        public IParameterGroup GetGroupbyNamePath(string groupName)
        {
            // The name is passed as given to GetGroupbyName along with a snapshot array of the
            // ordinary groups only; customer groups are looked up through GetCustomerGroupbyName
            // instead.
            string tem = groupName;
            IParameterGroup[] tmp = this.groups.ToArray();

            IParameterGroup group = ParametersUnitLib.GetGroupbyName(tem, tmp);

            return group;
        }

        /// <summary>
        /// 依據群組名稱路徑查找參數物件，由於group是ParameterGroup[]或ParameterCustomerGroup[]，採用new的方式。
        /// </summary>
        /// <param name="groupName">群組名稱。</param>
        /// <returns>參數物件。</returns>
        public List<IParameterItem> GetParametersbyGroupNamePath(string groupName)
        {
            // Looks the name up in the name-keyed totalParameter dictionary, not in the group
            // objects.
            return ParametersUnitLib.GetParametersbyGroupName(groupName, this.totalParameter);
        }

        /// <summary>
        /// 依據參數Id查找參數物件。
        /// </summary>
        /// <param name="parameterId">參數Id。</param>
        /// <returns>參數物件。</returns>
        public IParameterItem GetParameter(int parameterId)
        {
            // Returns null for any numeric id; the string-based GetParameterById is the lookup
            // that searches totalParameter.
            return null;
        }

        /// <summary>
        /// 依據參數Id查找參數物件。
        /// </summary>
        /// <param name="parameterId">參數Id。</param>
        /// <param name="isDdfId">是否為ddfId。</param>
        /// <returns>參數物件。</returns>
        public IParameterItem GetParameterById(string parameterId, bool isDdfId = false)
        {
            IParameterItem returnParameter = null;

            // Only non-DDF ids are searched, in totalParameter; when isDdfId is true the result is
            // null.
            if (isDdfId == false)
            {
                returnParameter = ParametersUnitLib.GetParameterById(parameterId, this.totalParameter);
            }
            else
            {
                returnParameter = null;
            }
            
            return returnParameter;
        }

        /// <summary>
        /// 依據參數address查找參數物件。
        /// </summary>
        /// <param name="address">參數address。</param>
        /// <returns>參數物件。</returns>
        public IParameterItem GetParameterByAddress(int address)
        {
            // The address search runs over all arrays in totalParameter through the library.
            return ParametersUnitLib.GetParameterByAddress(address, this.totalParameter);
        }

        /// <summary>
        /// 取得所有自定義參數群組名稱。
        /// </summary>
        /// <returns>群組名稱集合。</returns>
        public List<string> GetCustomerGroupNameList()
        {
            // Names come from the customerParameterGroup dictionary exposed by
            // CustomerParameterGroup.
            return ParametersUnitLib.GetCustomerGroupNameList(this.customerParameterGroup);
        }

        /// <summary>
        /// 依據群組名稱查詢自定義參數群組。
        /// </summary>
        /// <param name="groupName">群組名稱。</param>
        /// <returns>自定義參數群組。</returns>
        public  ParameterCustomerGroup GetCustomerGroupbyName(string groupName)
        {
            return ParametersUnitLib.GetCustomerGroupbyName(groupName, this.customerParameterGroup);
        }

        /// <summary>
        /// 取得通訊參數群組。
        /// </summary>
        /// <returns>群組項目集合。</returns>
        private List<IParameterItem> GetCommunicationParameters()
        {
            // Collects the rate and protocol items of communication group COM_GROUP_NUM, skipping
            // any lookup that gives null, so the list may be empty. Station, error-handling,
            // timeout and interface numbers are not requested. An exception is logged, and the
            // items gathered so far are returned.
            List<IParameterItem> returnParameters = new List<IParameterItem>();
            try
            {
                IParameterItem parameter = null;

                parameter = this.GetParameter(COM_GROUP_NUM, COM_RATE_PARM_NUM);
                if (parameter != null)
                {
                    returnParameters.Add(parameter);
                }

                parameter = this.GetParameter(COM_GROUP_NUM, COM_PROTOCOL_PARM_NUM);
                if (parameter != null)
                {
                    returnParameters.Add(parameter);
                }

            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, e);
            }
            return returnParameters;
        }

        /// <summary>
        /// 下載參數方法。
        /// </summary>
        /// <param name="item">欲下載參數項目集合。</param>
        /// <returns>欲下載参數集合。</returns>
        public Dictionary<IParameterItem, bool> GetValue(IEnumerable<IParameterItem> item)
        {
            // Returns a new empty map, so callers see no per-parameter results for any input.
            return new Dictionary<IParameterItem, bool>();
        }

        /// <summary>
        /// 下載參數方法。
        /// </summary>
        /// <param name="item">欲下載參數項目集合。</param>
        /// <returns>欲下載參數集合。</returns>
        private Dictionary<string, int> GetValue(List<IParameterItem> item)
        {
            // Inside this class, a call made with a List<IParameterItem> argument binds to this
            // private overload, because it is more specific than the IEnumerable one; outside
            // callers reach only the public overload.
            return new Dictionary<string, int>();
        }

        /// <summary>
        /// 上傳參數方法。
        /// </summary>
        /// <param name="item">欲上傳參數項目集合。</param>
        /// <returns>欲下載參數集合。</returns>
        public Dictionary<IParameterItem, bool> SetValue(IEnumerable<IParameterItem> item)
        {
            // Returns a new empty map, so no parameter is reported as written.
            return new Dictionary<IParameterItem, bool>();
        }

        /// <summary>
        /// 匯出參數方法。
        /// </summary>
        public void ExportParameters()
        {
        }

        /// <summary>
        /// 匯入參數方法。
        /// </summary>
        public void ImportParameters()
        {
            try
            {
                // The filter limits the dialog to *.diapar files. The chosen extension is still
                // checked again with an exact, case-sensitive comparison, so a file named X.DIAPAR
                // takes the error-list branch.
                var openFileDialog = new OpenFileDialog();
                string filter = string.Format("Parameter files|*.{0}", FILE_EXTENSION_DIAPAR);
                openFileDialog.Filter = filter;
                // Cancelling the dialog leaves the method without any message.
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string fullPath = openFileDialog.FileName;
                    if (Path.GetExtension(fullPath) == ".diapar")
                    {
                        ImportParFile(fullPath);
                        return;
                    }
                    else
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Information);
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, e);
                // Any exception, including one from the dialog or from ImportParFile, is logged
                // and reported with the same localized message used for a wrong extension.
                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), ""));
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Information);
            }
        }

        /// <summary>
        /// 匯入參數檔方法。
        /// </summary>
        /// <param name="fullPath">匯入的完整路徑。</param>
        private void ImportParFile(string fullPath)
        {
        }

        /// <summary>
        /// 讀取第二檔案並與當前設定的參數進行比較。
        /// </summary>   
        /// <param name="compareFilePath">比較參數檔案路徑。</param>
        /// <returns>參數比較結果。</returns>
        public IParametersUnit ImportCompareParameters(out string compareFilePath)
        {
            // No dialog is opened here, so callers always receive an empty compareFilePath and a
            // null unit.
            string filePath = string.Empty;
            var openFileDialog = new OpenFileDialog();
            string filter = string.Format("Parameter files|*.{0}", FILE_EXTENSION_DIAPAR);
            openFileDialog.Filter = filter;

            compareFilePath = filePath;
            return null;
        }

        /// <summary>
        /// 將群組內容加入到XML的Element。
        /// </summary>
        /// <param name="source">要加入的XML的Element。</param>
        public void AppendXml(XElement source)
        {

        }

        /// <summary>
        /// 解析XML，將XML的資料轉換為群組內容。
        /// </summary>
        /// <param name="source">要解析的XML資料。</param>
        public void ParserXml(XElement source)
        {

        }

        /// <summary>
        /// Forwards unchanged to AppendXml, so both names share one behavior.
        /// </summary>
        public void Module_AppendXml(XElement source)
        {
            AppendXml(source);
        }

        /// <summary>
        /// Forwards unchanged to ParserXml.
        /// </summary>
        public void Module_ParserXml(XElement source)
        {
            ParserXml(source);
        }


        /// <summary>
        /// 解析DDF的XML，將DDF的資料轉換為module內容。
        /// </summary>
        private void ParserDdfXml()
        {
            
        }

        /// <summary>
        /// 解析DDF的XML，將DDF的資料轉換為module內容。
        /// </summary>
        /// <param name="groups">群組集合。</param>
        /// <param name="totalParameter">總參數集合。</param>
        /// <param name="configuationsXml">需要更新的XML設定。</param>
        private void ParserConfigXml(List<QuamevikServoModuleParameterGroup> groups, Dictionary<string, IParameterItem[]> totalParameter, XElement configuationsXml)
        {
           
        }


        /// <summary>
        /// 解析DDF的XML，將DDF的資料轉換為module內容。
        /// </summary>
        public void ReloadParserDdfXml()
        {
        }

        #region -- Implementation of IParametersUnit --

        /// <summary>
        /// 建立自定義參數群組。
        /// </summary>
        /// <param name="groupName">導入的群組名稱。</param>
        /// <returns>建立的自定義參數群組。</returns>
        public IParameterCustomerGroup CreateCustomerGroup(string groupName)
        {
            // Returns null and leaves the customerParameterGroup dictionary unchanged, so callers
            // must check the result.
            return null;
        }

        /// <summary>
        /// 移除自定義參數群組。
        /// </summary>
        /// <param name="groupName">要移除的群組id。</param>
        public void RemoveCustomerGroup(string groupName)
        {
          
        }

        /// <summary>
        /// 將所有設定過的參數值，進行歸零預設值。(selected)
        /// </summary>
        public void ReplaceSelectedToDefault()
        {
            // Passes this unit to the library, which works through its IParametersUnit members.
            ParametersUnitLib.ReplaceSelectedToDefault(this);
        }

        /// <summary>
        /// 將所有設定過的參數值，進行歸零預設值。(list)
        /// </summary>
        public void ReplaceAllToDefault()
        {
            ParametersUnitLib.ReplaceAllToDefault(this);
        }

        /// <summary>
        /// 其他模組詢問是否可以進行Download、Upoad等操作。
        /// </summary>
        /// <param name="errorMessage">可能需要顯示的錯誤訊息。</param>
        /// <param name="warningMessage">可能需要顯示的警告訊息。</param>
        /// <returns>是否可以進行Download、Upload操作。</returns>
        public bool PreDownloadCheck(out string errorMessage, out string warningMessage)
        {
            // Always allows the operation and returns empty messages, so this unit never blocks
            // another module's download.
            bool isCanDodDownload = true;
            errorMessage = string.Empty;
            warningMessage = string.Empty;
            return isCanDodDownload;
        }

        /// <summary>
        /// 其他模組詢問是否可以進行Download、Upoad等操作。
        /// </summary>
        /// <param name="errorMessage">可能需要顯示的錯誤訊息。</param>
        /// <param name="warningMessage">可能需要顯示的警告訊息。</param>
        /// <returns>是否可以進行Download、Upload操作。</returns>
        public bool PreUploadCheck(out string errorMessage, out string warningMessage)
        {
            // The upload check also always allows the operation, with empty error and warning
            // messages.
            bool isCanDodDownload = true;
            errorMessage = string.Empty;
            warningMessage = string.Empty;
            return isCanDodDownload;
        }

        #endregion
    }
}
