/*
 * Backs a tab that lists device error records and, for the selected record, shows its alarm
 * content plus rows of reasons and handling. Callers push data through PLCErrorLog,
 * PLCErrorLogWithModel or GeneralErrorLog, which set DeviceItems. That setter selects the first
 * record, and SelectedErrorItem then fills AlarmContentList and AlarmItems from
 * ErrorCheckDictionary. PLC records are renamed against that dictionary, and raw module error
 * words are expanded into rows through ProductErrorDictionary, so both dictionaries must be
 * assigned before data arrives. DevType decides which columns and buttons show, and Dispose(true)
 * releases the language subscription taken in the constructor.
 */
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.Function.SysInformation;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TabView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    /// <summary>
    /// 系統錯誤介面
    /// </summary>
    public class ErrorInfoViewModel : UIViewModelBase, ITabItemViewModel, IDisposable
    {
        #region ======= private field =======

        //視圖介面
        private ErrorInfoView errorInfoView;

        // 選取錯誤記錄
        private ErrorItem _errInfo;

        // 目前系統錯誤記錄清單
        private List<ErrorItem> currentLogList;
        // 歷史系統錯誤記錄清單
        private List<ErrorItem> historyLogList;
        // 系統錯誤記錄清單
        private List<ErrorItem> errLogList;

        // 跳轉到錯誤步驟按鈕
        private ICommand _gotoErrorStepBtnCLick;
        /// <summary>
        /// Callback that receives the ErrorStep of the clicked row; while it is null, GotoErrorStep
        /// does nothing.
        /// </summary>
        public Action<int> GotoUIStep;

        #endregion ======= private field =======

        #region ======素材================

        /// <summary>
        /// 現目前的Type
        /// </summary>
        private ErrorPeriodType _errorPeriod;

        // 設備異常資訊
        private List<ErrorItem> deviceItem;
        #endregion 素材

        #region ======= public property =======
        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="deviceType"></param>
        public ErrorInfoViewModel(DeviceType deviceType)
        {
            DisplayName = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_ERROR_INFORMATION");
            DevType = deviceType;
            // Paired with the unsubscription in Dispose(true); without that call the handler stays
            // attached to the language manager.
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }

        /// <summary>
        /// 系統錯誤記錄type
        /// (目前錯誤、歷史錯誤)
        /// </summary>
        public ErrorPeriodType ErrorPeriod
        {
            get { return GetProperty(() => ErrorPeriod); }
            set
            {
                // Switching the period swaps DeviceItems between the two lists last passed to
                // GeneralErrorLog, which reselects their first record; before any GeneralErrorLog
                // call both lists are null, so DeviceItems becomes null.
                SetProperty(() => ErrorPeriod, value, () =>
                {
                    if (ErrorPeriod == ErrorPeriodType.Current_Error)
                    {
                        DeviceItems = currentLogList;
                    }
                    else
                    {
                        DeviceItems = historyLogList;
                    }
                });
            }
        }

        /// <summary>
        /// 設備類型
        /// </summary>
        protected DeviceType DevType
        {
            get { return GetProperty(() => DevType); }
            set
            {
                // The three visibility properties are computed from DevType and have no storage of
                // their own, so they are raised by hand after every change.
                SetProperty(() => DevType, value);
                RaisePropertyChanged(nameof(IsRadioBtnVisible));
                RaisePropertyChanged(nameof(IsPlcColumnVisible));
                RaisePropertyChanged(nameof(IsAlarmVisible));
            }
        }

        /// <summary>
        /// 是否開啟報警檢查表
        /// </summary>
        public bool IsAlarmVisible
        {
            get
            {
                // Same condition as IsRadioBtnVisible, so VFD and SOLRADEX show both the alarm table
                // and the period buttons.
                return DevType == DeviceType.VFD || DevType == DeviceType.SOLRADEX;
            }
        }

        /// <summary>
        /// 是否開啟PLC碼表
        /// </summary>
        public bool IsPlcColumnVisible
        {
            get
            {
                // Only PLC shows the PLC code column, so it never appears together with the period
                // buttons or the alarm table, which need VFD or SOLRADEX.
                return DevType == DeviceType.PLC;
            }
        }

        /// <summary>
        /// 是否顯示時段RADIO按鈕(只有ASD與VFD顯示)
        /// </summary>
        public bool IsRadioBtnVisible
        {
            get
            {
                return DevType == DeviceType.SOLRADEX || DevType == DeviceType.VFD;
            }
        }

        /// <summary>
        /// 警報字典表
        /// </summary>
        public Dictionary<string, List<AlarmMethodDescribe>> ErrorCheckDictionary { get; set; }

        /// <summary>
        /// 產品警報字典表
        /// </summary>
        public Dictionary<string, Tuple<ErrorMappingType, List<ProductErrorDescribe>>> ProductErrorDictionary { get; set; }

        /// <summary>
        /// 連線狀態
        /// </summary>
        public bool IsConnect {
            get
            {
                return GetProperty(() => IsConnect);
            }
            set
            {
                SetProperty(() => IsConnect, value);
            }
        }
        /// <summary>
        /// 設備異常資訊
        /// </summary>
        public List<ErrorItem> DeviceItems
        {
            get
            {
                return deviceItem;
            }
            set
            {
                // Compared by reference. Assigning the same list instance again raises nothing and
                // keeps the current selection. A new list, even with equal contents, resets the
                // selection to its first record, or clears the details when it is null or empty.
                if (deviceItem != value)
                {
                    deviceItem = value;
                    RaisePropertyChanged(nameof(DeviceItems));
                    //DeviceItems列表不為空則預設選取第一筆錯誤異常
                    SelectedErrorItem = deviceItem?.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// 報警
        /// </summary>
        public List<ErrorInformationTable> AlarmItems
        {
            get { return GetProperty(() => AlarmItems); }
            set { SetProperty(() => AlarmItems, value); }
        }

        /// <summary>
        /// 錯誤內容
        /// </summary>
        public List<AlarmContent> AlarmContentList
        {
            get { return GetProperty(() => AlarmContentList); }
            set { SetProperty(() => AlarmContentList, value); }
        }

        /// <summary>
        /// 選選取錯誤異常
        /// </summary>
        public ErrorItem SelectedErrorItem
        {
            get { return _errInfo; }
            set
            {
                // A null selection clears both detail lists and returns before _errInfo is
                // overwritten, so the getter still reports the previous record.
                if (value == null)
                {
                    AlarmItems = null;
                    AlarmContentList = null;
                    return;
                }
                _errInfo = value;
                // Every non-null assignment, including the same record again, rebuilds
                // AlarmContentList and AlarmItems.
                AlarmContent(_errInfo);
            }
        }

        /// <summary>
        /// 跳轉到錯誤步驟按鈕
        /// </summary>
        public ICommand GotoErrorStepBtnClick
        {
            get
            {
                // Created on first read and reused afterwards.
                return _gotoErrorStepBtnCLick ?? (_gotoErrorStepBtnCLick = DelegateCommandFactory.Create<object>(GotoErrorStep, true));
            }
        }
        #endregion ======= public property =======

        #region ======= public method =======

        /// <summary>
        /// 跳轉錯誤步驟
        /// </summary>
        /// <param name="clickRow">表單按鈕參數(錯誤異常表單)</param>
        public void GotoErrorStep(object clickRow)
        {
            //按鈕附加的參數表單為錯誤異常表單
            DevExpress.Xpf.Grid.TableView view = clickRow as DevExpress.Xpf.Grid.TableView;
            // Acts only when the parameter is a DevExpress TableView with at least one selected
            // row; only the first selected row is used.
            if (view?.SelectedRows?.Count > 0)
            {
                ErrorItem item = view.SelectedRows[0] as ErrorItem;
                GotoUIStep?.Invoke(item.ErrorStep);
            }
        }

        /// <summary>
        /// PLC錯誤記錄
        /// </summary>
        /// <param name="isConnect">連線狀態</param>
        /// <param name="errLogList">DDF錯誤清單資訊</param>
        public void PLCErrorLog(bool isConnect,
                                List<ErrorItem> errLogList)
        {

            // Stores errLogList as given and shows normalized copies of it;
            // getDDFErrorCodeInformation also rewrites DeviceID, ErrorCode and ErrorName on the
            // caller's own items.
            IsConnect = isConnect;
            this.errLogList = errLogList;
            // A null list sets DeviceItems to null, which in turn clears the detail tables.
            if (errLogList == null)
            {
                DeviceItems = null;
                return;
            }
            //取得DDF中的錯誤資訊
            DeviceItems = getDDFErrorCodeInformation(errLogList);
        }

        /// <summary>
        /// Works like PLCErrorLog, but appends rows decoded from other modules' error words after
        /// the DDF rows; a null or empty modelErrorList adds nothing.
        /// </summary>
        public void PLCErrorLogWithModel(bool isConnect,
                                         List<ErrorItem> errLogList,
                                         List<Tuple<bool, int, string, List<uint>>> modelErrorList)
        {

            IsConnect = isConnect;
            this.errLogList = errLogList;
            if (errLogList == null)
            {
                DeviceItems = null;
                return;
            }
            //取得DDF中的錯誤資訊
            var deviceItems = getDDFErrorCodeInformation(errLogList);
            if (modelErrorList != null && modelErrorList.Count > 0)
            {
                deviceItems.AddRange(getDVPModelErrorItemList(modelErrorList));
            }
            DeviceItems = deviceItems;
        }

        /// <summary>
        /// Keeps both period lists so that later ErrorPeriod changes can switch between them
        /// without new data; the list matching the current ErrorPeriod is shown at once, without
        /// renaming or copying.
        /// </summary>
        public void GeneralErrorLog(bool isConnect, List<ErrorItem> currentErrList, List<ErrorItem> historyErrList)
        {
            IsConnect = isConnect;
            currentLogList = currentErrList;
            historyLogList = historyErrList;
            if (ErrorPeriod == ErrorPeriodType.Current_Error)
            {
                DeviceItems = currentLogList;
            }
            else
            {
                DeviceItems = historyLogList;
            }
        }

        #endregion ======= public method =======

        #region ======= private method =======
        /// <summary>
        /// Builds the detail panel for one record. It finds the alarm entry for the record's code,
        /// sets AlarmContentList to that entry's content, and fills AlarmItems with one row per
        /// reason/fix pair, or one row per fix when there are no reasons. Every lookup miss or
        /// empty entry falls back to the single placeholder row from NoDataFromDDF.
        /// </summary>
        private void AlarmContent(ErrorItem alarmContent)
        {
            //取異常代碼
            List<ErrorInformationTable> AlarmList = new List<ErrorInformationTable>();

            //error code後可能有帶其他的表示法，ex:0008#(E)
            string errorCode = alarmContent.ErrorCode.Split(new char[] { ' ', '#' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
            if (errorCode != null && this.ErrorCheckDictionary.ContainsKey(errorCode))
            {
                // For PLC, the entry must also match the record's DeviceID as its product type,
                // because a code maps to a list of entries; other device types take the first
                // entry for the code.
                AlarmMethodDescribe alarmMethodDescribe = DevType == DeviceType.PLC ? ErrorCheckDictionary[errorCode].FirstOrDefault(errorInfo => errorInfo.ProductType == alarmContent.DeviceID) : ErrorCheckDictionary[errorCode].FirstOrDefault();
                if (alarmMethodDescribe != null)
                {
                    // Zip pairs reasons and fixes by position and stops at the shorter list, so
                    // three reasons and two fixes give two rows. With AlarmReasonList null the
                    // result is null rather than empty, so the check below falls through to the
                    // else branch.
                    var errFixList = alarmMethodDescribe.AlarmReasonList?.Zip(
                                    alarmMethodDescribe.FixMethodList, (r, f) => new { reason = r, fix = f });
                    // An empty pairing, with either list empty, shows only the placeholder and
                    // ignores the entry's AlarmContent.
                    if (errFixList?.Count() == 0)
                    {
                        NoDataFromDDF(ref AlarmList);
                    }
                    else
                    {
                        AlarmContentList = new List<AlarmContent>() { new AlarmContent(alarmMethodDescribe.AlarmContent ?? UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_DEVELOPING")) };

                        if (alarmMethodDescribe.AlarmReasonList != null)
                        {
                            foreach (var data in errFixList)
                            {
                                AlarmList.Add(new ErrorInformationTable()
                                {
                                    AlarmReason = data.reason ?? UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_DEVELOPING"),
                                    AlarmHandle = data.fix ?? UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_DEVELOPING")
                                });
                            }
                        }
                        else if (alarmMethodDescribe.FixMethodList == null || alarmMethodDescribe.FixMethodList.Count < 1)
                        {
                            NoDataFromDDF(ref AlarmList);
                        }
                        else
                        {

                            // Reasons are absent but fixes exist, so these rows carry only
                            // AlarmHandle and leave AlarmReason unset.
                            foreach (var item in alarmMethodDescribe.FixMethodList)
                            {
                                AlarmList.Add(new ErrorInformationTable()
                                {
                                    AlarmHandle = item ?? UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_DEVELOPING")
                                });
                            }

                        }
                    }
                }
                else
                {
                    NoDataFromDDF(ref AlarmList);
                }
            }
            else
            {
                NoDataFromDDF(ref AlarmList);
            }
            // Assigned once at the end, so the table receives the finished list in a single
            // change.
            AlarmItems = AlarmList;
        }

        /// <summary>
        /// DDF無對應資料時顯示預設內容
        /// </summary>
        /// <param name="AlarmList"></param>
        private void NoDataFromDDF(ref List<ErrorInformationTable> AlarmList)
        {
            // Replaces AlarmContentList with the CMS_SystemErrorInfo_DEVELOPING text and appends
            // one row whose reason and handling are both that text; the caller still assigns the
            // list to AlarmItems.
            AlarmContentList = new List<AlarmContent>() { new AlarmContent(UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_DEVELOPING")) };
            AlarmList.Add(new ErrorInformationTable()
            {
                AlarmReason = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_DEVELOPING"),
                AlarmHandle = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_DEVELOPING")
            });
        }

        /// <summary>
        /// 取得DDF中的錯誤訊息
        /// </summary>
        /// <param name="errLogList"></param>
        /// <returns></returns>
        private List<ErrorItem> getDDFErrorCodeInformation(List<ErrorItem> errLogList)
        {
            // Returns new ErrorItem copies, but first updates each source item in place. A
            // DeviceID that DdfManager resolves as a serial number is replaced by its ProdType,
            // every "16# " substring is removed from ErrorCode, and ErrorName is taken from
            // ErrorCheckDictionary.
            List<ErrorItem> errorItemList = new List<ErrorItem>();
            foreach (ErrorItem errItem in errLogList)
            {
                // 取得轉換前的設備類型
                if (DdfManager.TryGetDeviceBySerialNumber(errItem.DeviceID, out DeviceModel deviceModel))
                {
                    errItem.DeviceID = deviceModel.ProdType;
                }

                // 錯誤碼有"16# "字串，但警報字典沒有
                errItem.ErrorCode = errItem.ErrorCode.Replace("16# ", "");
                // 有對應的錯誤內容時才給更新而沒有就使用原本的錯誤碼
                if (ErrorCheckDictionary.ContainsKey(errItem.ErrorCode))
                {
                    // Only an entry whose ProductType equals the already mapped DeviceID renames
                    // the item; otherwise any ErrorName the item already carries is kept.
                    var errCheckItem = ErrorCheckDictionary[errItem.ErrorCode].FirstOrDefault(x => x.ProductType == errItem.DeviceID);
                    if (errCheckItem != null)
                    {
                        errItem.ErrorName = errCheckItem.ErrorDescribe;
                    }
                }
                //無錯誤名稱時以設備與錯誤碼表示
                if (string.IsNullOrEmpty(errItem.ErrorName))
                {
                    // e.g. DeviceID "A" with code "0008" and no name becomes "A(0008)".
                    errItem.ErrorName = $"{errItem.DeviceID}({errItem.ErrorCode})";
                }
                // Only the code, the name and the fields listed below carry over to the copy.
                errorItemList.Add(new ErrorItem(errItem.ErrorCode, errItem.ErrorName)
                {
                    BackPlaneNum = errItem.BackPlaneNum,
                    SlotNum = errItem.SlotNum,
                    DeviceID = errItem.DeviceID,
                    ErrorTime = errItem.ErrorTime,
                    ErrorStep = errItem.ErrorStep
                });
            }
            return errorItemList;
        }

        /// <summary>
        /// Keeps bits 8 to 15 in place without shifting: 0x1234 gives 0x1200, later formatted as
        /// "1200".
        /// </summary>
        public static ushort HIBYTE(uint data)
        {
            return (ushort)(data & 0xFF00);
        }

        /// <summary>
        /// Keeps bits 0 to 7: 0x1234 gives 0x34, later formatted as "0034".
        /// </summary>
        public static ushort LOWBYTE(uint data)
        {
            return (ushort)(data & 0xFF);
        }

        /// <summary>
        /// 取得DVP PLC其他模組錯誤內容
        /// </summary>
        /// <param name="modelErrorList"></param>
        /// <returns></returns>
        private List<ErrorItem> getDVPModelErrorItemList(List<Tuple<bool, int/*站號*/, string/*軟體型號*/, List<uint>/*錯誤列表*/>> modelErrorList)
        {
            // Each module's error words are expanded using the mapping type and code table
            // registered for its model name (Item3). Models missing from ProductErrorDictionary
            // produce no rows. BackPlaneNum and ErrorTime both receive the
            // CMS_SystemErrorInfo_NotSupport text.
            List<ErrorItem> errorItemList = new List<ErrorItem>();
            if (modelErrorList != null)
            {
                foreach (var modelError in modelErrorList)
                {
                    foreach (var error in modelError.Item4)
                    {
                        // The slot prefix is "L" when Item1 is true and "R" otherwise, and it is
                        // joined with Item2, so true and 3 give "L3".
                        string isRightTrack = "R";
                        if (modelError.Item1)
                        {
                            isRightTrack = "L";
                        }

                        if (ProductErrorDictionary.ContainsKey(modelError.Item3))
                        {
                            string backPlaneNumber = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_NotSupport");

                            var dvpDescrptionModel = ProductErrorDictionary[modelError.Item3];

                            // Rebuilt for every error word; a model whose descriptions repeat a
                            // Code makes ToDictionary throw.
                            Dictionary<string, string> dictionary = dvpDescrptionModel.Item2.ToDictionary(e => e.Code, e => e.DescrName);

                            switch (dvpDescrptionModel.Item1)
                            {
                                case ErrorMappingType.Number:
                                    {
                                        // A zero word means no error here, and continue moves on
                                        // to the next word.
                                        if (error == 0)
                                        {
                                            continue;
                                        }

                                        string errorName = "";
                                        // The whole word is the code, e.g. 18 becomes "0012".
                                        // Lookup is an exact text match, so table keys must be
                                        // upper-case hex with at least four digits.
                                        string errCode = error.ToString("X4");
                                        if (dictionary.ContainsKey(errCode) &&
                                            !string.IsNullOrEmpty(dictionary[errCode]))
                                        {
                                            errorName = dictionary[errCode];
                                        }
                                        else
                                        {
                                            errorName = $"{modelError.Item3}({errCode})";
                                        }
                                        errorItemList.Add(new ErrorItem(errCode, errorName)
                                        {
                                            BackPlaneNum = backPlaneNumber,
                                            SlotNum = isRightTrack + modelError.Item2,
                                            DeviceID = modelError.Item3,
                                            ErrorTime = backPlaneNumber,
                                        });
                                    }
                                    break;
                                case ErrorMappingType.Bit:
                                    {
                                        if (error == 0)
                                        {
                                            continue;
                                        }
                                        // Every table key that parses as hex acts as a bit mask,
                                        // and each key sharing a set bit with the word adds a row.
                                        // For example, word 0x0005 with keys "0001", "0002" and
                                        // "0004" yields rows 0001 and 0004. Keys that are not hex
                                        // are ignored.
                                        foreach (var describe in dictionary)
                                        {
                                            int keyCode = 0;
                                            if (int.TryParse(describe.Key, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out keyCode))
                                            {
                                                if ((keyCode & error) > 0)
                                                {
                                                    string errorName = "";
                                                    if (string.IsNullOrEmpty(describe.Value))
                                                    {
                                                        // The fallback name uses the key reformatted as four
                                                        // hex digits rather than the key text as stored.
                                                        errorName = $"{modelError.Item3}({keyCode.ToString("X4")})";
                                                    }
                                                    else
                                                    {
                                                        errorName = describe.Value;
                                                    }
                                                    errorItemList.Add(new ErrorItem(keyCode.ToString("X4"), errorName)
                                                    {
                                                        BackPlaneNum = backPlaneNumber,
                                                        SlotNum = isRightTrack + modelError.Item2,
                                                        DeviceID = modelError.Item3,
                                                        ErrorTime = backPlaneNumber,
                                                    });
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case ErrorMappingType.HighByte:
                                    {
                                        // The lookup uses the masked, unshifted value, so table
                                        // keys for this type look like "1200", not "0012".
                                        int highByte = HIBYTE(error);
                                        if (highByte == 0)
                                        {
                                            continue;
                                        }
                                        string errorName = "";
                                        string errCode = highByte.ToString("X4");
                                        if (dictionary.ContainsKey(errCode) &&
                                            !string.IsNullOrEmpty(dictionary[errCode]))
                                        {
                                            errorName = dictionary[errCode];
                                        }
                                        else
                                        {
                                            errorName = $"{modelError.Item3}({errCode})";
                                        }
                                        errorItemList.Add(new ErrorItem(errCode, errorName)
                                        {
                                            BackPlaneNum = backPlaneNumber,
                                            SlotNum = isRightTrack + modelError.Item2,
                                            DeviceID = modelError.Item3,
                                            ErrorTime = backPlaneNumber,
                                        });
                                    }
                                    break;
                                case ErrorMappingType.LowByte:
                                    {
                                        // Uses the low byte only, so 0x1234 looks up "0034"; break
                                        // here leaves the switch, which ends this word's
                                        // processing just as continue does.
                                        int lowByte = LOWBYTE(error);
                                        if (lowByte == 0)
                                        {
                                            break;
                                        }
                                        string errorName = "";
                                        string errCode = lowByte.ToString("X4");
                                        if (dictionary.ContainsKey(errCode) &&
                                            !string.IsNullOrEmpty(dictionary[errCode]))
                                        {
                                            errorName = dictionary[errCode];
                                        }
                                        else
                                        {
                                            errorName = $"{modelError.Item3}({errCode})";
                                        }
                                        errorItemList.Add(new ErrorItem(errCode, errorName)
                                        {
                                            BackPlaneNum = backPlaneNumber,
                                            SlotNum = isRightTrack + modelError.Item2,
                                            DeviceID = modelError.Item3,
                                            ErrorTime = backPlaneNumber,
                                        });
                                    }
                                    break;
                                // Reservation and unrecognized mapping types add no rows.
                                case ErrorMappingType.Reservation:
                                    break;
                                default:
                                    break;
                            }



                        }
                    }
                }
            }
            return errorItemList;
        }

        /// <summary>
        /// Only the tab title is refreshed; rows already built keep the texts that were localized
        /// when they were built.
        /// </summary>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            DisplayName = UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_ERROR_INFORMATION");
        }

        #region IDisposable Support
        /// <summary>
        /// Set by the first Dispose(bool) call, so later calls do nothing.
        /// </summary>
        private bool disposedValue = false; // 偵測多餘的呼叫

        public virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Only the disposing path detaches the language handler; both paths drop the alarm
                // rows and the period lists.
                if (disposing)
                {
                    UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;
                }

                AlarmItems = null;
                currentLogList = null;
                historyLogList = null;

                disposedValue = true;
            }
        }
        /// <summary>
        /// Runs Dispose(false), which skips the event detach.
        /// </summary>
        ~ErrorInfoViewModel()
        {
            // 請勿變更此程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(false);
        }

        // 加入這個程式碼的目的在正確實作可處置的模式。
        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(true);
        }

        #endregion IDisposable Support

        #region ITabItemViewModel

        /// <summary>
        /// Creates the view on first read and returns that same instance afterwards.
        /// </summary>
        public object Content
        {
            get
            {
                if (errorInfoView == null)
                {
                    errorInfoView = new ErrorInfoView();
                }
                return errorInfoView;
            }
        }

        public object ContentId => Guid.NewGuid();

        #endregion ITabItemViewModel

        #endregion ======= private method =======

    }
}
