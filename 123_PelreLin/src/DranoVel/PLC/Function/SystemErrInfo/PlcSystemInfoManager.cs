/*
 * Adds a System & Error Information node to a PLC tree and builds a document panel on first open.
 * The panel's tabs show system data, an error log, program and status change logs and an error
 * check list. Initial creates PlcSystemInfo and PlcLogInfo only for the tabs the device type
 * supports and hands them the tab view models' data objects. The panel's RefreshView event drives
 * Refresh, which rebuilds the troubleshooting lists, does a first read and then starts a thread
 * that checks communication and reads again. Switching tabs resets only that tab's log, and
 * closing the panel unsubscribes, disposes the readers and clears MainView so the next open
 * rebuilds everything.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.PLC.Product;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.Function.SysInformation;
using PelreLin.DranoVel.Product.Function.SystemErrorInfo;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;

namespace PelreLin.DranoVel.Plc.Function.SystemErrInfo
{
    public class PlcSystemInfoManager : PlcNodeBase, IDisposable, IReloadDocument
    {
        ITreeNodeItem SysErrInfoNode;
        PlcSystemInfo plcSystemInfo;
        PlcLogInfo plcLogInfo;
        private IPlcResource deviceResource;
        /// <summary>
        /// Lazily built panel view. Null means no panel is open, which both MainSystemInfoView and
        /// CheckConnectionAndUpdateUI test.
        /// </summary>
        FrameworkElement MainView = null;
        object documentPanelID;//20240606 修正：Multitab 頁籤未以 DocumentPanel 形式打開功能
        /// <summary>
        /// View model of the open panel. It is set in Initial and nulled by the Closed handler.
        /// </summary>
        SystemErrorPanelViewModel systemErrorPanelVM;

        /// <summary>
        /// Gets the error list manager.
        /// </summary>
        /// <value>The error list manager.</value>
        public IErrorListManager ErrorListManager
        {
            get
            {
                return UIFrameworkManager.ErrorListManager;
            }
        }

        public PlcSystemInfoManager(IPlcResource deviceResource) : base(deviceResource)
        {
            this.deviceResource = deviceResource;
        }
        /// <summary>
        /// to append the system information node & error information node.
        /// </summary>
        /// <param name="baseNode"></param>
        public void AppendSystemInfoNode(ITreeNodeItem baseNode)
        {
            // Must run before the panel is first built, because Initial passes SysErrInfoNode and
            // documentPanelID to the view model; if this has not run, both are null there.
            SysErrInfoNode = TreeNodeItem.Create(@"System & Error Information", @"/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_SystemErrorInfo.ico");
            SysErrInfoNode.Key = "CMS_SystemErrorInfo_TAB_NAME";

            SysErrInfoNode.DoubleClick = () =>
            {

                OpenDocument();
            };

            // Copied so that the view model built later gets the same ContentId as the tree node.
            documentPanelID = SysErrInfoNode.ContentId;//20240606 修正：Multitab 頁籤未以 DocumentPanel 形式打開功能

            baseNode.Nodes.Add(SysErrInfoNode);
        }

        /// <summary>
        /// Opens the document.
        /// </summary>
        /// <returns></returns>
        public bool OpenDocument()
        {
            // Reading MainSystemInfoView builds the view on first use, so this both creates and
            // shows the panel. The return value is whatever AddDocumentPanel reports.
            return UIFrameworkManager.LayoutManager.AddDocumentPanel(MainSystemInfoView, true);
        }

        protected FrameworkElement MainSystemInfoView
        {

            get
            {
                // Initial runs once per open. The Closed handler sets MainView back to null, so
                // the next access rebuilds the view, the view model and the readers.
                if (MainView == null)
                {
                    Initial();
                }

                return MainView;
            }
        }

        private void Initial()
        {
            // All five tabs start enabled. The flags go to the view model, which may then leave a
            // tab's view model null, hence the null checks further down.
            Dictionary<string, bool> dataContextDict = new Dictionary<string, bool>()
            {
                 {MultiTabViewModel.GetSystemInfoVM_PropertyName(), true },
                 {MultiTabViewModel.GetErrorInfoVM_PropertyName(), true },
                 {MultiTabViewModel.GetErrorCheckListVM_PropertyName(), true },
                 {MultiTabViewModel.GetProgramChangeLogVM_PropertyName(), true },
                 {MultiTabViewModel.GetStatusChangeLogVM_PropertyName(), true }
            };

            // DVP_ES1 turns off three tabs but keeps their keys, so the lookups below still find
            // them.
            if (deviceResource.DeviceTypeCode == PlcDeviceTypeCode.DVP_ES1) //ES1 不支援Error Info, Program/Status Change Log,但保留欄位
            {
                dataContextDict[MultiTabViewModel.GetErrorInfoVM_PropertyName()] = false;
                dataContextDict[MultiTabViewModel.GetProgramChangeLogVM_PropertyName()] = false;
                dataContextDict[MultiTabViewModel.GetStatusChangeLogVM_PropertyName()] = false;
            }

            if (dataContextDict[MultiTabViewModel.GetSystemInfoVM_PropertyName()])
            {
                plcSystemInfo = new PlcSystemInfo(deviceResource);
            }
            // One PlcLogInfo serves all three log tabs, so it is created if any of them is
            // enabled. For DVP_ES1 it stays null and only PlcSystemInfo exists.
            if (dataContextDict[MultiTabViewModel.GetErrorInfoVM_PropertyName()]
                || dataContextDict[MultiTabViewModel.GetProgramChangeLogVM_PropertyName()]
                || dataContextDict[MultiTabViewModel.GetStatusChangeLogVM_PropertyName()])
            {
                plcLogInfo = new PlcLogInfo(deviceResource);
            }

            MainView = new SystemErrorPanelView();

            systemErrorPanelVM = new SystemErrorPanelViewModel(deviceResource.Device, DeviceType.PLC, dataContextDict, SysErrInfoNode);
            systemErrorPanelVM.ContentId = documentPanelID;//20240606 修正：Multitab 頁籤未以 DocumentPanel 形式打開功能
            MainView.DataContext = systemErrorPanelVM;
            // Hooked up before the OnRefresh call at the end, so that initial refresh can reach
            // Refresh.
            systemErrorPanelVM.RefreshView += Refresh;//起始時連接UI,刷新 Node

            if (plcSystemInfo != null && systemErrorPanelVM.MultiTabVM.SystemInfoVM != null)
            {
                plcSystemInfo.plcSystemData = systemErrorPanelVM.MultiTabVM.SystemInfoVM.SystemInfo; //註冊 System Information
            }

            if (plcLogInfo != null && systemErrorPanelVM.MultiTabVM.ErrorInfoVM != null)
            {
                plcLogInfo.plcErrLogInfo = systemErrorPanelVM.MultiTabVM.ErrorInfoVM.PLCErrorLogWithModel; //註冊 Error Information
            }

            if (plcLogInfo != null && systemErrorPanelVM.MultiTabVM.ProgramChangeLogVM != null)
            {
                plcLogInfo.plcProgramLogInfo = systemErrorPanelVM.MultiTabVM.ProgramChangeLogVM.ChangeLog; //註冊 Program Change Log
            }

            if (plcLogInfo != null && systemErrorPanelVM.MultiTabVM.StatusChangeLogVM != null)
            {
                plcLogInfo.plcStatusLogInfo = systemErrorPanelVM.MultiTabVM.StatusChangeLogVM.ChangeLog; //註冊 Status Change Log
            }
            // Receives the tab index whenever the tab changes.
            systemErrorPanelVM.tabIndex = ResetManager;//切換頁籤時,判斷通訊是否有效

            systemErrorPanelVM.Closed += (sender, e) =>
            {
                // Must run before the readers and the view model are nulled, because Unsubscribe
                // reads all three to remove handlers.
                Unsubscribe();

                plcSystemInfo?.Dispose();
                plcSystemInfo = null;

                plcLogInfo?.Dispose();
                plcLogInfo = null;

                systemErrorPanelVM.IsLoadingDecoratorVisible = false;
                systemErrorPanelVM.Dispose();
                systemErrorPanelVM = null;
                // Clearing MainView makes the next open rebuild the panel, and makes a running
                // CheckConnectionAndUpdateUI skip its UI update.
                MainView = null;
            };

            // 執行首次取值
            systemErrorPanelVM.OnRefresh(RefreshType.FirstOpen);
        }

        public override FrameworkElement GetView()
        {
            // When no panel is open this opens one, which builds MainView as a side effect before
            // it is returned.
            if (MainView == null)
            {
                OpenDocument();
            }

            return MainView;
        }

        private void Unsubscribe()
        {
            // Runs from the Closed handler while systemErrorPanelVM is still set.
            systemErrorPanelVM.RefreshView -= Refresh;
            // Handlers are removed from the process manager only while a device is attached, and
            // each reader is skipped if it was never created.
            if (deviceResource?.Device != null)
            {
                CommProcessManager tool = deviceResource.Communication.ProcessManager;
                if (plcSystemInfo != null)
                {
                    tool.OnFinishGetControllerInformation -= plcSystemInfo.OnFinishGetControllerInformation; //解除註冊 回傳系統資訊事件
                }
                if (plcLogInfo != null)
                {
                    tool.OnFinishLogReadEvent -= plcLogInfo.OnFinishGetControllerLogInformation;     //解除註冊 回傳log事件
                    tool.OnFinishLogClearEvent -= plcLogInfo.OnFinishLogClear; //解除註冊 回傳清除log事件
                }
            }
        }

        private void ResetManager(int tabIndex)
        {
            //重設Manger是為了只刷新目前頁籤內容
            VerifyCommgrResultType verfyResult = deviceResource.Communication.ProcessManager.VerifyCommgrCommunication();
            // The reset happens only when communication verifies. Otherwise the tab keeps its data
            // and an error list entry is added.
            if (verfyResult == VerifyCommgrResultType.VERIFY_COMM_OK)
            {
                // System information and the check list have nothing to reset, and each log tab
                // resets only its own log type. Index values outside the listed cases do nothing.
                switch ((SystemErrorInfoDataContext)tabIndex)
                {
                    case SystemErrorInfoDataContext.SystemInformation:
                    case SystemErrorInfoDataContext.ErrorCheckList:
                        break;
                    case SystemErrorInfoDataContext.ErrorInformation:
                        plcLogInfo?.ResetPLCInfo(LogType.Error);
                        break;
                    case SystemErrorInfoDataContext.ProgramChangeLog:
                        plcLogInfo?.ResetPLCInfo(LogType.Download);
                        break;
                    case SystemErrorInfoDataContext.StatusChangeLog:
                        plcLogInfo?.ResetPLCInfo(LogType.PLC_Status);
                        break;
                }
            }
            else //20220310 指定UI流程
            {
                // The message comes from CommunicationFailMessage, so Find_Device_Fail gives the
                // device-not-found text; results without a case there give an empty message.
                ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Main,
                        ErrorListItemType.Error, CommunicationFailMessage(verfyResult),
                        UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_TAB_NAME"), deviceResource.DeviceName));
            }
        }

        /// <summary>
        /// Handed to the error information tab only during FirstOpen or RefreshBtn refreshes, so a
        /// value assigned later reaches the tab on the next such refresh.
        /// </summary>
        public Action<int> GotoUIStep; //通訊中斷時,執行 UI Step 指定UI流程

        private Dictionary<string, List<AlarmMethodDescribe>> getErrorCheckList()
        {
            // Maps each error code, with 0x removed, to one description per product type. For
            // example, code 0x1A listed under products A and B gives key 1A with two entries, and
            // a second 0x1A under A is ignored. With no error items in the description it returns
            // an empty dictionary.
            Dictionary<string, List<AlarmMethodDescribe>> errCheckList = new Dictionary<string, List<AlarmMethodDescribe>>();
            var exceptionDic = deviceResource.DeviceDescription.Exception.GetItems(ExceptionType.Error, true, true);
            if (exceptionDic == null) { return errCheckList; }
            foreach (var item in exceptionDic)
            {
                string productType = item.Key;
                List<ErrorItemModel> models = item.Value;
                // Read per product, so the text comes from the language active when the list is
                // built.
                LanguageType currentLng = CommonUtility.GetCurrentLanguage();

                foreach (var model in models)
                {
                    string code = model.Code.Replace("0x", "");
                    if (!errCheckList.ContainsKey(code))
                    {
                        errCheckList.Add(code, new List<AlarmMethodDescribe>());
                    }

                    var tempList = errCheckList[code];
                    if (!tempList.Any(x => x.ProductType == productType))
                    {
                        tempList.Add(new AlarmMethodDescribe(productType, model.DescrNames[currentLng], model.SolutionNames[currentLng]));
                    }
                }
            }

            return errCheckList;
        }

        /// <summary>
        /// 20231017 修正CSV開啟Excel排版問題
        /// 20241018 更換模型時就會讀取
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, Tuple<ErrorMappingType, List<ProductErrorDescribe>>> getProductErrorList()
        {
            // Keeps each product's errors separate, all with Number mapping, and splits solution
            // text into lines. For example, "Check wiring\n\nReset" becomes two entries because
            // empty entries are dropped, and a null solution gives an empty list. On Windows
            // Environment.NewLine is \r\n, so CRLF breaks split without leaving a trailing
            // carriage return.
            Dictionary<string, Tuple<ErrorMappingType, List<ProductErrorDescribe>>> productErrList =
                new Dictionary<string, Tuple<ErrorMappingType, List<ProductErrorDescribe>>>();

            var errDic = deviceResource.DeviceDescription.Exception.GetItems(ExceptionType.Error, true, true);
            // With no error items this returns an empty dictionary.
            if (errDic == null) { return productErrList; }

            //20241018 更換模型時就會讀取
            foreach (var errItem in errDic)
            {
                ErrorMappingType mappingErr = ErrorMappingType.Number;
                LanguageType language = CommonUtility.GetCurrentLanguage();
                var errList = errItem.Value.Select(el => new ProductErrorDescribe()
                {
                    Code = el.Code.Replace("0x", ""),
                    DescrName = el.DescrNames[language],
                    SolutionName = el.SolutionNames[language] == null ? new List<string>() :
                    el.SolutionNames[language].Split(new string[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList()
                });

                productErrList.Add(errItem.Key, Tuple.Create(mappingErr, errList.ToList()));
            }

            return productErrList;
        }

        /// <summary>
        /// Any result without a case here, including VERIFY_COMM_OK, yields an empty string.
        /// </summary>
        private string CommunicationFailMessage(VerifyCommgrResultType ConnStatus)
        {
            string DisplayMessage = string.Empty;
            switch (ConnStatus)
            {
                case VerifyCommgrResultType.Commgr_Not_Started:
                    DisplayMessage = UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_START");
                    break;
                case VerifyCommgrResultType.Without_ConnectVM:
                    DisplayMessage = UIFrameworkManager.LanguageManager.GetString("COM_E_COMMUNICATION_SETTING_NOT_CONNECTED");
                    break;
                case VerifyCommgrResultType.Comm_Setup_Error:
                    DisplayMessage = UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING");
                    break;
                case VerifyCommgrResultType.Find_Device_Fail:
                    DisplayMessage = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND");
                    break;
                case VerifyCommgrResultType.Find_Another_Device:
                    DisplayMessage = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_MATCHED");
                    break;
            }
            return DisplayMessage;
        }

        /// <summary>
        /// FirstOpen and RefreshBtn also rebuild the troubleshooting data. Other refresh types only
        /// reread the controller.
        /// </summary>
        private void Refresh(RefreshType refreshType)
        {
            // Both lists are rebuilt from the device description in the current language. Only
            // DVP_ES3 also gets the per-product list.
            if (refreshType == RefreshType.FirstOpen || refreshType == RefreshType.RefreshBtn)
            {
                //20230207 抓取錯誤排除到UI端
                var errCheckList = getErrorCheckList();
                systemErrorPanelVM.MultiTabVM.ErrorCheckListVM?.updateErrorCheckList(errCheckList);
                if (systemErrorPanelVM.MultiTabVM.ErrorInfoVM != null)
                {
                    systemErrorPanelVM.MultiTabVM.ErrorInfoVM.GotoUIStep = GotoUIStep; //20220310 指定UI流程
                    systemErrorPanelVM.MultiTabVM.ErrorInfoVM.ErrorCheckDictionary = errCheckList;

                    //20231017 修正CSV開啟Excel排版問題
                    if (deviceResource.DeviceTypeCode == PlcDeviceTypeCode.DVP_ES3)
                    {
                        Dictionary<string, Tuple<ErrorMappingType, List<ProductErrorDescribe>>> productErrList = getProductErrorList();

                        systemErrorPanelVM.MultiTabVM.ErrorInfoVM.ProductErrorDictionary = productErrList;
                    }
                }
            }

            //單次取值
            plcSystemInfo?.GetPLCInfo(false);
            // This first pass passes false; the thread started below repeats the reads with true
            // after communication is verified.
            plcLogInfo?.GetPLCInfo(false);

            //檢查通訊是否正常並更新介面
            Thread t = new Thread(() => { CheckConnectionAndUpdateUI(refreshType); });
            // Runs on its own thread, so verifying communication and reading again do not block
            // the caller.
            t.Start();
        }

        /// <summary>
        /// 為避免timer 與取值期間涵蓋,需等上一個取值完成後才能取下一個值,修改為Thread做法
        /// </summary>
        private void CheckConnectionAndUpdateUI(RefreshType refreshType)
        {
            // Takes a local copy because the Closed handler can null the field while this thread
            // runs. If the panel is already closed, nothing is done.
            SystemErrorPanelViewModel vm = systemErrorPanelVM;
            if (vm == null) { return; }
            vm.IsLoadingDecoratorVisible = true; //開啟WaitingForm
            VerifyCommgrResultType verfyResult = deviceResource.Communication.ProcessManager.VerifyCommgrCommunication();

            /*通訊失敗時,UI線程會關閉導致Timer無法dispose,需確認畫面是否為空,進行UI更新*/
            if (MainView != null)
            {
                // Reached only while MainView is set. An OK result reads again with true and
                // reports success; any other result reports failure with the matching message.
                if (verfyResult == VerifyCommgrResultType.VERIFY_COMM_OK)
                {   //取得通訊結果,判斷是否執行通訊以及通知UI正常顯示
                    plcSystemInfo?.GetPLCInfo(true);
                    plcLogInfo?.GetPLCInfo(true);

                    //通訊正常,通訊是否正常管理器關閉 IsDeviceCommunicationFail 為 false,
                    vm.ShowCommunicationMessage(true, refreshType, deviceResource.DeviceName);
                } //通訊異常,跳出通訊異常訊息
                else
                {
                    vm.ShowCommunicationMessage(false, refreshType, deviceResource.DeviceName, CommunicationFailMessage(verfyResult));
                }
                vm.IsLoadingDecoratorVisible = false; //關閉WaitingForm
            }
        }

        /// <summary>
        /// Reload the document.
        /// </summary>
        /// <param name="args">The <see cref="IReloadDocumentEventArgs"/> instance containing the event data.</param>
        public void ReloadDocument(IReloadDocumentEventArgs args)
        {
            // Only reload arguments of this type reopen the panel, and only when their ContentID,
            // parsed from the GlobalId attribute, matches this device's ID as text. Other
            // arguments leave IsSuccess unchanged.
            if (args is PlcSystemInfoReloadEventaArgs
                && (args as PlcSystemInfoReloadEventaArgs).ContentID.ToString().Equals(deviceResource.Device.ID.ToString())
                )
            {
                args.IsSuccess = OpenDocument();
            }
        }

        /// <summary>
        /// 當模型移除前
        /// </summary>
        public override void CleanBeforeRemoveToolNode()
        {
            // Base cleanup runs first; then the open panel's view model is asked to close. With no
            // panel open, nothing more happens.
            base.CleanBeforeRemoveToolNode();
            if (MainView != null)
            {
                var vm = MainView.DataContext as SystemErrorPanelViewModel;
                vm?.Close();
            }
        }

        #region IDispose

        private bool disposedValue;

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        public virtual void Dispose(bool disposing)
        {
            // Sets only the flag. The readers and the view model are released by the panel's
            // Closed handler, not here.
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        ~PlcSystemInfoManager()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
            Dispose(disposing: false);
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
            Dispose(disposing: true);
        }

        #endregion IDispose
    }
}
