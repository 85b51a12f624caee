// <summary> SystemError </summary>
namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    using PelreLin.DranoVel.DevExpressExtension.Grid;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Globalization;
    using PelreLin.DranoVel.UIFramework.Modules.TabView;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Controls;
    using Product.Function.SysInformation;

    /// <summary>
    /// View model behind the error check list tab. A dictionary maps each error code string to its
    /// fix descriptions. Choosing a code fills ErrorNameList and selects its first entry. That
    /// selection then builds AlarmFix, and for VFD and SOLRADEX also AlarmContentList. Dispose
    /// detaches the handler from the static language event.
    /// </summary>
    public  class ErrorCheckListViewModel : UIViewModelBase, ITabItemViewModel, IDisposable
    {
        #region class define

        #region constructor
        /// <summary>
        /// construtor
        /// </summary>
        /// <param name="deviceType"></param>
        public ErrorCheckListViewModel(DeviceType deviceType)
        {
            // The tab title is looked up through the language manager here and looked up again in
            // LanguageManager_LanguageChanged, so it follows runtime language switches.
            this.DisplayName = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_ERROR_CHECKLIST");
            this.DevType = deviceType;
            // This subscribes to a static event, so the language manager keeps a reference to this
            // instance until Dispose(true) removes the handler.
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }

        #endregion

        #region properity
        /// <summary>
        /// gets content
        /// </summary>
        public object Content
        {
            get
            {
                // Each read builds a new ErrorCheckListView instance; no view is cached here.
                return new ErrorCheckListView();
            }
        }

        /// <summary>
        /// gets content id
        /// </summary>
        public object ContentId => Guid.NewGuid();

        /// <summary>
        /// gets group frame header
        /// </summary>
        public string GroupFrameHeader
        {
            get
            {
                // This value is computed on every read, so a change in DevType or language only
                // shows once PropertyChanged is raised for GroupFrameHeader, as the language
                // handler does.
                string result = UIFrameworkManager.LanguageManager.GetString("CMS_ERRORCODE");
                // HMI and SOLRADEX codes are hexadecimal and all other device types decimal. The suffix
                // names the base, e.g. " 16#" for HMI.
                if (this.ErrorCodeBase != ErrorCodeBase.HEX)
                {
                    return result + " 10#";
                }
                else
                {
                    return result + " 16#";
                }
            }
        }

        /// <summary>
        /// gets or sets all error name from error code.
        /// </summary>
        public List<ErrorDescribe> ErrorNameList
        {
            get
            {
                return this.GetProperty(() => this.ErrorNameList);
            }

            set
            {
                this.SetProperty(() => this.ErrorNameList, value);
            }
        }

        /// <summary>
        /// gets or sets seclect error name.
        /// </summary>
        public ErrorDescribe SelectErrorName
        {
            get
            {
                return this.GetProperty(() => this.SelectErrorName);
            }

            set
            {
                // GetErrorHandleDescribe is passed as the callback to SetProperty, so when
                // SetProperty invokes it, a new name selection rebuilds AlarmFix for the current
                // errorCode.
                this.SetProperty(() => this.SelectErrorName, value, () =>
                {
                    this.GetErrorHandleDescribe();
                });
            }
        }

        /// <summary>
        /// gets or sets alarm contents
        /// </summary>
        public List<AlarmContent> AlarmContentList
        {
            get
            {
                return this.GetProperty(() => this.AlarmContentList);
            }

            set
            {
                this.SetProperty(() => this.AlarmContentList, value);
            }
        }

        /// <summary>
        /// gets or sets error index
        /// </summary>
        public List<string> ErrorCheckList
        {
            get
            {
                return this.GetProperty(() => this.ErrorCheckList);
            }

            set
            {
                this.SetProperty(() => this.ErrorCheckList, value);
            }
        }

        /// <summary>
        /// gets or sets alarmservice/reason and fixed method.
        /// </summary>
        public List<AlarmMethodDescribe> AlarmFix
        {
            get
            {
                return this.GetProperty(() => this.AlarmFix);
            }

            set
            {
                this.SetProperty(() => this.AlarmFix, value);
            }
        }

        /// <summary>
        /// gets or sets target error item
        /// </summary>
        public string SelectErrorCode
        {
            get
            {
                return this.GetProperty(() => this.SelectErrorCode);
            }

            set
            {
                // A null code clears the three detail lists but leaves errorCode and the stored
                // SelectErrorCode value unchanged, so a later dictionary update reselects the
                // previous code.
                if (value != null)
                {
                    // The field is written before any lookup because GetErrorHandleDescribe,
                    // reached through the SelectErrorName setter, reads errorCode and not the
                    // property.
                    this.errorCode = value;
                    // For a code missing from the dictionary, the name, alarm and fix lists keep
                    // their previous contents; only the SelectErrorCode value itself changes.
                    if (this.errorCheckFixDic.TryGetValue(this.errorCode, out List<AlarmMethodDescribe> errorFixList))
                    {
                        var errorNameList = new List<ErrorDescribe>();

                        foreach (var error in errorFixList)
                        {
                            // Only an exactly empty ErrorDescribe is replaced by the localized
                            // developing text; a null description passes through as null.
                            ErrorDescribe errorDescribe = new ErrorDescribe()
                            {
                                ProductType = error.ProductType,
                                ErrorName = error.ErrorDescribe == string.Empty ? UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_DEVELOPING") : error.ErrorDescribe,
                            };
                            errorNameList.Add(errorDescribe);
                        }

                        this.ErrorNameList = errorNameList;

                        // Selecting the first name triggers the fix lookup for that entry; an
                        // empty fix list gives null here.
                        this.SelectErrorName = this.ErrorNameList.FirstOrDefault();
                    }

                    // The property is stored after the name lists are rebuilt, so listeners to
                    // SelectErrorCode already see the matching ErrorNameList.
                    this.SetProperty(() => this.SelectErrorCode, value);
                }
                else
                {
                    this.ErrorNameList = null;
                    this.AlarmContentList = null;
                    this.AlarmFix = null;
                }
            }
        }

        /// <summary>
        /// gets or sets device type.
        /// </summary>
        public DeviceType DevType
        {
            get
            {
                return this.GetProperty(() => this.DevType);
            }

            set
            {
                // IsAlarmVisible and IsProductTypeVisible depend only on DevType, so their change
                // notifications are raised by hand after it is set.
                this.SetProperty(() => this.DevType, value);
                this.RaisePropertyChanged(nameof(this.IsAlarmVisible));
                this.RaisePropertyChanged(nameof(this.IsProductTypeVisible));
            }
        }

        /// <summary>
        /// gets error code type.(16 or 10).
        /// </summary>
        public ErrorCodeBase ErrorCodeBase
        {
            get
            {
                // HMI and SOLRADEX use hexadecimal codes, and every other device type falls
                // through to DEC.
                if (this.DevType == DeviceType.HMI)
                {
                    return ErrorCodeBase.HEX;
                }
                else if (this.DevType == DeviceType.SOLRADEX)
                {
                    return ErrorCodeBase.HEX;
                }
                else
                {
                    return ErrorCodeBase.DEC;
                }
            }
        }

        /// <summary>
        /// gets or sets isvisible alarm it only use for vfd/solradex.
        /// </summary>
        public bool IsAlarmVisible
        {
            get
            {
                return this.DevType == DeviceType.VFD || this.DevType == DeviceType.SOLRADEX;
            }
        }

        /// <summary>
        /// gets or sets isvisible cm it is usefrull for hmi/vfdplc.
        /// </summary>
        public bool IsProductTypeVisible
        {
            get
            {
                return this.DevType == DeviceType.HMI || this.DevType == DeviceType.VFD_PLC;
            }
        }
        #endregion

        #region method

        /// <summary>
        /// update error fixmethod table by error object
        /// </summary>
        /// <param name="alarmMethod"></param>
        /// <returns>alarm object list</returns>
        private List<AlarmMethodDescribe> FixTable(AlarmMethodDescribe alarmMethod)
        {
            List<string> fixMethodDescription = alarmMethod.FixMethodList;
            List<string> alarmDescription = alarmMethod.AlarmReasonList;
            var fixTable = new List<AlarmMethodDescribe>();
            if (alarmDescription != null)
            {
                // Zip pairs reasons and fixes by position and stops at the shorter list; for
                // example, 3 reasons and 2 fixes give 2 rows, and the third reason is dropped.
                var z = alarmDescription.Zip(fixMethodDescription, (r, f) => new { reason = r, fix = f });

                if (z.Any())
                {
                    foreach (var temp in z)
                    {
                        // Only the fix text loses its trailing line break; reason text is added
                        // unchanged.
                        string deleteLastNewLine = this.DeleteLastNewLine(temp.fix);
                        fixTable.Add(new AlarmMethodDescribe(temp.reason, deleteLastNewLine));
                    }
                }
                else if (alarmDescription.Any())
                {
                    // This branch runs when the reasons are present but the fix list is empty, so
                    // each reason gets the developing placeholder as its fix.
                    foreach (var alarmReason in alarmDescription)
                    {
                        fixTable.Add(new AlarmMethodDescribe(alarmReason, UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_DEVELOPING")));
                    }
                }
                else if (fixMethodDescription.Any())
                {
                    // This branch runs when the reason list is empty but fixes exist, so each fix
                    // gets a placeholder reason.
                    foreach (var fixMethod in fixMethodDescription)
                    {
                        fixTable.Add(new AlarmMethodDescribe(UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_DEVELOPING"), fixMethod));
                    }
                }
                else
                {
                    // When both lists are empty, the table still shows exactly one row, with
                    // placeholder text in both columns.
                    fixTable.Add(new AlarmMethodDescribe(UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_DEVELOPING"), UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_DEVELOPING")));
                }
            }
            else
            {
                // A null reason list, unlike an empty one, switches to the single-argument
                // constructor, so the rows carry fix text only.
                if (fixMethodDescription.Any())
                {
                    foreach (var fixMethod in fixMethodDescription)
                    {
                        fixTable.Add(new AlarmMethodDescribe(fixMethod));
                    }
                }
                else
                {
                    fixTable.Add(new AlarmMethodDescribe(UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_DEVELOPING")));
                }
            }

            return fixTable;
        }

        /// <summary>
        /// Get error handle describe.
        /// </summary>
        private void GetErrorHandleDescribe()
        {
            // Dictionary.TryGetValue throws ArgumentNullException on a null key, so this relies on
            // errorCode having been set by the SelectErrorCode setter first.
            if (this.errorCheckFixDic.TryGetValue(this.errorCode, out List<AlarmMethodDescribe> errorFixList))
            {
                AlarmMethodDescribe selectErrorNameFix;

                if (this.DevType == DeviceType.HMI || this.DevType == DeviceType.VFD_PLC)
                {
                    // HMI and VFD_PLC can list one code under several product types, so the entry
                    // whose ProductType matches the selected name is used; with no selection, the
                    // comparison is against null.
                    selectErrorNameFix = errorFixList.FirstOrDefault(x => x.ProductType == this.SelectErrorName?.ProductType);
                }
                else
                {
                    // Other device types have no product-type choice and use the first entry for
                    // the code.
                    selectErrorNameFix = errorFixList.FirstOrDefault();
                }

                // When no entry matches, AlarmFix and AlarmContentList keep their previous values.
                if (selectErrorNameFix != null)
                {
                    // Only SOLRADEX and VFD show alarm text, matching IsAlarmVisible. For other types
                    // AlarmContentList keeps its previous value.
                    if (this.DevType == DeviceType.SOLRADEX || this.DevType == DeviceType.VFD)
                    {
                        this.DisplayAlarmContent(selectErrorNameFix);
                    }

                    this.AlarmFix = this.FixTable(selectErrorNameFix);
                }
            }
        }

        /// <summary>
        /// Display content message on table.
        /// </summary>
        /// <param name="errorHandle"></param>
        private void DisplayAlarmContent(AlarmMethodDescribe errorHandle)
        {
            // AlarmContent must be non-null because DeleteLastNewLine calls EndsWith on it; text
            // that is empty after trimming becomes the developing placeholder.
            string deleteLastNewLine = this.DeleteLastNewLine(errorHandle.AlarmContent);
            string showAlarmContent = string.IsNullOrEmpty(deleteLastNewLine) ? UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_DEVELOPING") : deleteLastNewLine;
            // The alarm table always holds exactly one row, holding the whole alarm text.
            this.AlarmContentList = new List<AlarmContent>
            {
                new AlarmContent(showAlarmContent),
            };
        }

        /// <summary>
        /// update view for received alarm
        /// </summary>
        /// <param name="errorCodeDictionary">new error check list dictionary</param>
        public void updateErrorCheckList(Dictionary<string, List<AlarmMethodDescribe>> errorCodeDictionary)
        {
            // Clear empties the dictionary object currently held before the new one is stored by
            // reference; if the caller passes that same instance, it is emptied too and the list
            // ends up empty.
            this.errorCheckFixDic.Clear();
            this.errorCheckFixDic = errorCodeDictionary;
            // Keys are sorted as strings, not numbers, so "10" comes before "9" and decimal codes
            // of different lengths interleave.
            this.ErrorCheckList = this.errorCheckFixDic.Keys.OrderBy(Key => Key).ToList();
            // The remembered code is applied again so that the name and fix lists are rebuilt from
            // the new dictionary; if the code is still null, the detail lists are cleared instead.
            this.SelectErrorCode = this.errorCode;
        }

        /// <summary>
        /// Delete last new line.
        /// </summary>
        /// <param name="str">string</param>
        /// <returns>string</returns>
        private string DeleteLastNewLine(string str)
        {
            // Environment.NewLine is tested before a lone "\n", and only one trailing break is
            // removed; for example, "a\r\n\r\n" on Windows becomes "a\r\n".
            if (str.EndsWith(Environment.NewLine))
            {
                return str.Remove(str.Length - Environment.NewLine.Length);
            }

            if (str.EndsWith("\n"))
            {
                return str.Remove(str.Length - 1);
            }

            return str;
        }

        /// <summary>
        /// Language Change Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // Only the title and group header are refreshed; placeholder texts already placed in
            // the lists keep the old language until those lists are rebuilt.
            this.DisplayName = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_ERROR_CHECKLIST");
            this.RaisePropertyChanged(nameof(this.GroupFrameHeader));
        }


        /// <summary>
        /// Function for Dispose
        /// </summary>
        /// <param name="disposing"></param>
        public virtual void Dispose(bool disposing)
        {
            // The disposedValue flag makes a second call do nothing, whether it comes from Dispose
            // or from the finalizer.
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // The handler is removed only on an explicit Dispose; the finalizer path skips
                    // touching the static language manager.
                    UIFrameworkManager.LanguageManager.LanguageChanged -= this.LanguageManager_LanguageChanged;
                }

                // These list properties are cleared on both the explicit and the finalizer paths.
                this.ErrorCheckList = null;
                this.ErrorNameList = null;
                this.AlarmFix = null;

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// Function  for Destructor
        /// </summary>
        ~ErrorCheckListViewModel()
        {
            // The finalizer passes false, so only the list clearing runs from here.
            this.Dispose(false);
        }

        /// <summary>
        /// Function for Dispose
        /// </summary>
        public void Dispose()
        {
            // The public Dispose passes true, which also detaches the language handler added in
            // the constructor.
            this.Dispose(true);
        }
        #endregion
        #endregion

        #region parameters
        /// <summary>
        /// errorCode holds the last non-null code that was set. It survives dictionary updates and
        /// is the key GetErrorHandleDescribe looks up.
        /// </summary>
        private string errorCode;
        #region Dispose parameter
        /// <summary>
        /// Set once disposal has run, so that later Dispose calls are skipped.
        /// </summary>
        private bool disposedValue = false; // 偵測多餘的呼叫
        #endregion
        /// <summary>
        /// errorCheckFixDic starts empty, so lookups before the first updateErrorCheckList call
        /// find nothing. It is replaced by reference on each update.
        /// </summary>
        private Dictionary<string, List<AlarmMethodDescribe>> errorCheckFixDic = new Dictionary<string, List<AlarmMethodDescribe>>();
        #endregion
    }
    /// <summary>
    /// error fix and reason model
    /// </summary>
    public  class ErrorDescribe
    {
        /// <summary>
        /// gets or sets ProductType[hmi/vfdplc only].
        /// </summary>
        public string ProductType { set; get; }

        /// <summary>
        /// gets or sets error name[only write Describe1].
        /// </summary>
        public string ErrorName { set; get; }
    }
}
