/*
 * Switches the AS controller online and offline, stops it, and checks for forced values before
 * close; import and export calls pass through to importManager and exportManager. Online() runs a
 * chain of checks: connection, device identity, program checksum, data exchange table, hardware
 * configuration and EtherCAT. Each result is recorded as a flag on a PlcOnlineChecker. When every
 * flag passes, the device goes online at once; otherwise a modal dialog asks the user, and the
 * choice is stored in the shared deviceNotCompileEnum field. Offline() and Stop() look at
 * DeviceInfoObject's debug and online-edit flags so that those modes are left first. Controller
 * replies arrive through CommunicationProcessMgr events, which are subscribed before the matching
 * Exe call is sent.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.CommonModel.Network;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.PLC.Function.Communication;
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Plc.Devices.AS;
using PelreLin.DranoVel.Plc.Function.EtherCAT;
using PelreLin.DranoVel.Plc.Function.Online;
using PelreLin.DranoVel.Plc.Function.Programming;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.UpDownloadInfo;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Compilation;
using PelreLin.DranoVel.Programming.Compilation.Function.Compile;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Programming.Monitor;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.Option;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using DevExpress.Xpf.Core;
using System;
using CheckItem = PelreLin.DranoVel.Product.Device.CheckItem;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;
using System.ComponentModel;
using System.Windows.Input;
using PelreLin.DranoVel.VariableTable;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.PLC;

namespace PelreLin.DranoVel.PLC
{
    public partial class AS : PLCDeviceBase, IGnuCCompile, IBuildEvent, IDisposable, IFindReplace, IBatchReplaceRegister, IUpdateItemsCheckStatusAndCodeUsage
    {
        #region Tag Function

        /// <summary>
        /// Asks for confirmation before stopping the controller; a Cancel answer leaves the
        /// controller untouched.
        /// </summary>
        [Tag("Stop")]
        public override void Stop()
        {
            if (DeviceInfoObject.IsDebugMode)
            {
                // In debug mode the stop also ends debugging, so the prompt says that debug mode
                // will be left.
                if (MessageBoxService.Show(Name + " is in Debug Mode, stop device will leave debug mode ahead.\nDo you admit leaving debug mode and set " + Name + " stop? ", UIFrameworkManager.LanguageManager.GetString("EPT_INFO")
                   , string.Empty, MessageBoxButton.OKCancel, MessageBoxImage.Question, ButtonType.OK) == MessageBoxResult.OK)
                {
                    // Breakpoints are cleared and debugging is stopped before the controller stop
                    // is sent. This order leaves the controller out of debug mode once it stops.
                    PlcCommunication pc = Communication as PlcCommunication;
                    pc.ProcessManager.ExeClearBreakpoints();
                    pc.ProcessManager.ExeStopDebug();
                    pc.ProcessManager.ExeControllerStop();
                }
            }
            else
            {
                if (MessageBoxService.Show(Name + " " + UIFrameworkManager.LanguageManager.GetString("BOP_MENU_STOP") + "?", UIFrameworkManager.LanguageManager.GetString("EPT_INFO"),
                    string.Empty, MessageBoxButton.OKCancel, MessageBoxImage.Question, ButtonType.OK) == MessageBoxResult.OK)
                {
                    (Communication as PlcCommunication).ProcessManager.ExeControllerStop();
                }
            }
        }

        #endregion TagFunction

        #region Import Function

        /// <summary>
        /// 20210623 ImportToProjectTree
        /// </summary>
        public override void ImportToProjectTree(XDocument doc, IEnumerable<Node> importList)
        {
            // The trailing true is passed unchanged to importManager; this method adds no logic of
            // its own.
            importManager.ImportToProjectTree(doc, importList, true);
        }
        /// <summary>
        /// 20210623 ImportCsvToProjectTree
        /// </summary>
        public override void ImportCsvToProjectTree(string filePath, IEnumerable<Node> importList)
        {
            importManager.ImportCsvToProjectTree(filePath, importList);
        }
        /// <summary>
        /// 20210623 ImportToUserDefinedLibrary
        /// </summary>
        public override void ImportToUserDefinedLibrary(IEnumerable<Node> importList, string fileName)
        {
            importManager.ImportToUserDefinedLibrary(importList, fileName);
        }
        /// <summary>
        /// 20210623 ImportFileToUserDefinedLibrary
        /// </summary>
        public override void ImportFileToUserDefinedLibrary(string filePath)
        {
            importManager.ImportFileToUserDefinedLibrary(filePath);
        }

        /// <summary>
        /// 20210623 ImportIspToProjectTree
        /// </summary>
        public override void ImportIspToProjectTree(XDocument doc, IEnumerable<Node> importList)
        {
            importManager.ImportIspToProjectTree(doc, importList);
        }

        #endregion Import Function

        #region Export Function

        /// <summary>
        /// 20210623 ExportInProjectTree
        /// </summary>
        public override void ExportInProjectTree(IEnumerable<Node> exportList, string passowrd)
        {
            // The device Name goes along with the password so the export manager can tag the
            // exported nodes with this device.
            exportManager.ExportInProjectTree(exportList, passowrd, Name);
        }

        /// <summary>
        /// 20210625 ExportFileInUserDefinedLibrary
        /// </summary>
        public override void ExportFileInUserDefinedLibrary(IEnumerable<PLCLibraryItem> exportList)
        {
            exportManager.ExportFileInUserDefinedLibrary(exportList);
        }
        #endregion Export Function
        /// <summary>
        /// Sets the capacity values in DeviceInfoObject, creates the tool and up/download helpers,
        /// and hooks DeviceInfoObject's change event. ProgramSize and SourceCodeSize always get the
        /// same value: 262080 on the AS300 series and 131008 on the others.
        /// </summary>
        private void InitialAsDevice()
        {
            if (IsAs300Series())
            {
                DeviceInfoObject.ProgramSize = 262080;
                DeviceInfoObject.SourceCodeSize = 262080;
            }
            else
            {
                DeviceInfoObject.ProgramSize = 131008;
                DeviceInfoObject.SourceCodeSize = 131008;
            }

            DeviceInfoObject.SerialNumber = DDF.Product.SerialNumber;
            DeviceInfoObject.HowManyByteOneStep = 2;
            InitialToolFunction();
            InitialUpDownloadInfo();

            // Subscribing here forwards later debug and online-edit mode changes as data-change
            // notifications, through DeviceInfoObject_PropertyChanged.
            DeviceInfoObject.PropertyChanged += DeviceInfoObject_PropertyChanged;
            // The same DeviceInfoObject instance is shared with extraToolGenerator, so both see
            // the same mode flags.
            extraToolGenerator.DeviceInfoObject = this.DeviceInfoObject;
        }

        /// <summary>
        /// Only the IsDebugMode and IsOnlineEditMode properties are re-raised, both with the Memory
        /// source; other property names are ignored.
        /// </summary>
        private void DeviceInfoObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsDebugMode")
            {
                this.OnDataChanged("IsDebugMode", PelreLin.DranoVel.Product.Function.SourceId.Memory);
            }
            else if (e.PropertyName == "IsOnlineEditMode")
            {
                this.OnDataChanged("IsOnlineEditMode", PelreLin.DranoVel.Product.Function.SourceId.Memory);
            }
        }

        public string GetProductTypeHandler()
        {
            // Returns null when DeviceDescription or its Product is null, instead of throwing.
            return DeviceDescription?.Product?.ProdType;
        }

        private void InitialUpDownloadInfo()
        {
            // A fresh UpDownloadInfoBase replaces any earlier instance each time this runs.
            this.UpDownloadInfo = new UpDownloadInfoBase();
        }

        /// <summary>
        /// Forwards only the Usage property as a data-change notification with the Memory source.
        /// </summary>
        private void ProgResource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Usage")
            {
                this.OnDataChanged("Usage", PelreLin.DranoVel.Product.Function.SourceId.Memory);
            }
        }
        private void ChangeToOnlineIcon()
        {
            // Invoke runs on the UI thread, because a BitmapImage and the tree node's Glyph belong
            // to WPF objects. Invoke blocks the caller until the glyph is set.
            Application.Current.Dispatcher.Invoke(() =>
            {
                string imgUrl = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Green_16x16.png";
                BitmapImage imgSource = string.IsNullOrEmpty(imgUrl) ? null : new BitmapImage(new Uri(imgUrl));
                ITreeNodeItem treeNode = DeviceTreeNode;
                // If the device has no tree node yet, the image is built but not assigned.
                if (treeNode != null)
                {
                    treeNode.Glyph = imgSource;
                }
            });
        }
        /// <summary>
        /// Mirror of ChangeToOnlineIcon that restores the controller's offline glyph on the UI
        /// thread.
        /// </summary>
        private void ChangeToOfflineIcon()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                string imgUrl = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Network/ProductList/NWC_ProdList_Controller_16x16.png";
                BitmapImage imgSource = string.IsNullOrEmpty(imgUrl) ? null : new BitmapImage(new Uri(imgUrl));
                ITreeNodeItem treeNode = DeviceTreeNode;
                if (treeNode != null)
                {
                    treeNode.Glyph = imgSource;
                }
            });
        }

        /// <summary>
        /// Compares the program on the controller with the local compile result, using two
        /// checksums: the executable code and the initial values. The request is asynchronous, so
        /// this method waits for the reply event. It returns true only when that reply reports
        /// Success.
        /// </summary>
        private bool CheckCodeIsTheSame()
        {
            bool checkCodeisTheSame = false;
            bool trigger = false;

            // The lambda captures both locals. The reply thread writes the result and then sets
            // trigger, and the waiting loop below watches trigger.
            Action<List<string>, ResultStatus> action = (e, s) =>
            {
                checkCodeisTheSame = ResultStatus.Success == s;
                trigger = true;
            };
            // The handler is attached before the compare command is sent, so a fast reply cannot
            // be missed.
            CommunicationProcessMgr.OnFinishCompareChecksumEvent += action;
            CommunicationProcessMgr.ExeControllerCompareCheckSum(ispCompilationFunction.IspCompilationManager.GetExeCodeNewCheckSum(), ispCompilationFunction.IspCompilationManager.GetInitialValueCheckSum());

            // Spins for at most 200000 ms, about 200 seconds, and blocks the calling thread the
            // whole time. If no reply comes, trigger stays false.
            SpinWait.SpinUntil(() => trigger, 200000);

            // The handler is detached whether or not a reply came, so a late reply no longer
            // changes these locals.
            CommunicationProcessMgr.OnFinishCompareChecksumEvent -= action;
            // On a timeout the user sees a communication-failure message, and the method returns
            // false because checkCodeisTheSame was never set.
            if (!trigger)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL"), UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), string.Empty, MessageBoxButton.OK, ButtonType.OK);
            }
            return checkCodeisTheSame;
        }

        /// <summary>
        /// Shows a modal warning for a device that has not been compiled and stores the user's
        /// choice in deviceNotCompileEnum. ShowDialog blocks until the window closes, so the field
        /// is final when this method returns.
        /// </summary>
        private void PopupDeviceNotCompileView()
        {
            DeviceWarningView deviceWarningView = new DeviceWarningView();
            PopupWindowView popupWindowView = new PopupWindowView();
            popupWindowView.Title = IoC.Get<ILanguageManager>().GetString("CMS_WARNING");
            popupWindowView.CustomContent = deviceWarningView;
            popupWindowView.Owner = Window.GetWindow(Application.Current.MainWindow);
            popupWindowView.ResizeMode = ResizeMode.NoResize;
            popupWindowView.SizeToContent = SizeToContent.WidthAndHeight;
            popupWindowView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            popupWindowView.ShowIcon = false;

            var viewModel = new DeviceNotCompileViewModel();
            deviceWarningView.DataContext = viewModel;
            viewModel.Confirmed += (DeviceNotCompileEnum RadioEnum) =>
            {
                deviceNotCompileEnum = RadioEnum;
                // Goto_COMPILE and UPDATE_MODE only close the dialog and leave the follow-up to
                // whoever reads deviceNotCompileEnum. Any other choice switches the device online
                // right here.
                if (deviceNotCompileEnum == DeviceNotCompileEnum.Goto_COMPILE || deviceNotCompileEnum == DeviceNotCompileEnum.UPDATE_MODE)
                {
                    popupWindowView.Close();
                }
                else
                {
                    ChangeToOnlineIcon();
                    PlcEtherCAT?.OnlineChange(true);
                    SetToOnline();
                    popupWindowView.Close();
                }
            };
            // Key presses in the window are passed to the view model so it can handle its own
            // keyboard shortcuts.
            popupWindowView.KeyDown += (object s, KeyEventArgs args) => { viewModel.OnKeyDown(args); };
            // Cancel closes the window without touching deviceNotCompileEnum, so the field keeps
            // the value it had before.
            viewModel.Cancel += (object s, EventArgs e) => popupWindowView.Close();

            popupWindowView.ShowDialog();
        }

        /// <summary>
        /// Same dialog flow as PopupDeviceNotCompileView, but with
        /// InconsistentProgramDataViewModel. Here DOWNLOAD_MODE and UPDATE_MODE are the choices
        /// that only close the window.
        /// </summary>
        private void PopupInconsistentProgramDataView()
        {
            DeviceWarningView deviceWarningView = new DeviceWarningView();
            PopupWindowView popupWindowView = new PopupWindowView();
            popupWindowView.Title = IoC.Get<ILanguageManager>().GetString("CMS_WARNING");
            popupWindowView.CustomContent = deviceWarningView;
            popupWindowView.Owner = Window.GetWindow(Application.Current.MainWindow);
            popupWindowView.ResizeMode = ResizeMode.NoResize;
            popupWindowView.SizeToContent = SizeToContent.WidthAndHeight;
            popupWindowView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            popupWindowView.ShowIcon = false;

            var viewModel = new InconsistentProgramDataViewModel();
            deviceWarningView.DataContext = viewModel;
            viewModel.Confirmed += (DeviceNotCompileEnum RadioEnum) =>
            {
                deviceNotCompileEnum = RadioEnum;
                if (deviceNotCompileEnum == DeviceNotCompileEnum.DOWNLOAD_MODE || deviceNotCompileEnum == DeviceNotCompileEnum.UPDATE_MODE)
                {
                    popupWindowView.Close();
                }
                else
                {
                    ChangeToOnlineIcon();
                    PlcEtherCAT?.OnlineChange(true);
                    SetToOnline();
                    popupWindowView.Close();
                }
            };
            popupWindowView.KeyDown += (object s, KeyEventArgs args) => { viewModel.OnKeyDown(args); };
            viewModel.Cancel += (object s, EventArgs e) => popupWindowView.Close();

            popupWindowView.ShowDialog();
        }

        /// <summary>
        /// Shows the pre-check results and writes the user's decision into
        /// plcOnlineChecker.SelectAction. Online() reads that value after ShowDialog returns.
        /// </summary>
        private void PopupOnlineCheckerView(PlcOnlineChecker plcOnlineChecker)
        {
            PlcOnlineCheckerView plcOnlineCheckerView = new PlcOnlineCheckerView();
            PopupWindowView popupWindowView = new PopupWindowView();
            popupWindowView.Title = IoC.Get<ILanguageManager>().GetString("BOP_ONLINE_MODE") + "-" + IoC.Get<ILanguageManager>().GetString("HWC_PRECHECK");
            popupWindowView.CustomContent = plcOnlineCheckerView;
            popupWindowView.Owner = Window.GetWindow(Application.Current.MainWindow);
            popupWindowView.ResizeMode = ResizeMode.NoResize;
            popupWindowView.SizeToContent = SizeToContent.WidthAndHeight;
            popupWindowView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            popupWindowView.ShowIcon = false;

            var viewModel = new PlcOnLineCheckerViewModel(plcOnlineChecker);
            // The error list is filled before the DataContext is set, so the view shows the check
            // results as soon as it binds.
            viewModel.UpdateErrorList(plcOnlineChecker.CheckItemList);
            plcOnlineCheckerView.DataContext = viewModel;
            viewModel.Confirmed += (PlcOnlineChecker.ONLINE_CHECK_ACTION_RESULT RadioEnum) =>
            {
                // The view model's RadioEnum property is stored, not the event argument.
                plcOnlineChecker.SelectAction = viewModel.RadioEnum;
                popupWindowView.Close();
            };
            popupWindowView.KeyDown += (object s, KeyEventArgs args) => { viewModel.OnKeyDown(args); };
            // Cancel maps to None, which Online() treats as "stay offline".
            viewModel.Cancel += (object s, EventArgs e) =>
            {
                plcOnlineChecker.SelectAction = PlcOnlineChecker.ONLINE_CHECK_ACTION_RESULT.None;
                popupWindowView.Close();
            };

            // Closed also fires after Confirmed and Cancel. Whenever the user made no selection,
            // the action falls back to None. This also covers closing the window from its title
            // bar.
            popupWindowView.Closed += (object s, EventArgs e) =>
            {
                if (!viewModel.IsUserSelectedAnyItem)
                {
                    plcOnlineChecker.SelectAction = PlcOnlineChecker.ONLINE_CHECK_ACTION_RESULT.None;
                }
            };
            popupWindowView.ShowDialog();
        }

        /// <summary>
        /// The loading indicator is stopped on every path that leaves the check phase: at the two
        /// early returns and before the result is acted on.
        /// </summary>
        [Tag("Online")]
        public override void Online()
        {
            UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.Loading, "BOP_Loading"));

            // The force-table event is reset early so that WaitForResetFinishForceTabeleEvent
            // further down waits for a fresh signal.
            DeviceInfoObject?.MonitorAdaptor?.ResetFinishForceTableEvent();
            (UIFrameworkManager.LayoutManager.CurrentDocument as IPreCheck)?.PreCompileHandler();

            PlcOnlineChecker plcOnlineChecker = new PlcOnlineChecker();

            List<(string name, string message)> errorMessageList = new List<(string name, string message)>();

            // Starts from None, so a value left over from an earlier attempt cannot carry over.
            deviceNotCompileEnum = DeviceNotCompileEnum.None;
            if (Communication.IsConnected)
            {
                bool isConsistent = false;
                // CheckDeviceIsTheSame also reports through isConsistent, and CheckPlcIdConsistent
                // then uses it. Only when both pass are the compile state and checksum examined.
                if (CheckDeviceIsTheSame(out isConsistent))
                {
                    if (CheckPlcIdConsistent(isConsistent))
                    {
                        if (IsCompiled)
                        {
                            // Compiled with a matching checksum counts as a programming pass.
                            // Compiled with a differing checksum is marked as inconsistent program
                            // data.
                            if (CheckCodeIsTheSame())
                            {
                                plcOnlineChecker.deviceIsOnlineCheckPass_Programing = true;
                            }
                            else
                            {
                                plcOnlineChecker.deviceIsInconsistentProgramData_Programing = true;
                            }
                        }
                        else
                        {
                            // When the project is not compiled, no checksum is compared at all.
                            plcOnlineChecker.deviceIsNotCompile_Programing = true;
                        }
                    }
                    else
                    {
                        plcOnlineChecker.deviceIsInconsistentProgramData_Programing = true;
                    }
                }
                else
                {
                    // A device mismatch ends the attempt quietly, with only a log entry and no
                    // dialog.
                    UIFrameworkManager.LoadingDecoratorManager.Stop(null);
                    HWMsg.WriteToLog("AS online CheckDeviceIsTheSame() fail.");
                    return;
                }
            }
            else
            {
                // With no connection, the user gets an error box and none of the checks run.
                UIFrameworkManager.LoadingDecoratorManager.Stop(null);
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            #region DataExchange

            // The data-exchange pass flag is set when there is no table info at all. It is also
            // set when the table info has OnlineCheckInfo whose IsConsistent is null or true. When
            // table info exists but OnlineCheckInfo is null, the flag is left unset here.
            IDataExTableInfo dataExchangeTableInfo = SyncDataExTableOnlineInfo(); ;
            if (dataExchangeTableInfo != null)
            {
                if (dataExchangeTableInfo.OnlineCheckInfo != null)
                {
                    if (dataExchangeTableInfo.OnlineCheckInfo.IsConsistent != null && dataExchangeTableInfo.OnlineCheckInfo.IsConsistent == false)
                    {

                    }
                    else
                    {
                        plcOnlineChecker.deviceIsDataExchangeCheckPass = true;
                    }

                }
            }
            else
            {
                plcOnlineChecker.deviceIsDataExchangeCheckPass = true;
            }

            #endregion DataExchange

            #region Hardware Arrangement

            // The hardware check passes only if both the arrangement and the label names match the
            // controller.
            plcOnlineChecker.deviceIsHWArrangementSame = HardwareConfiguration.IsOnlineCheckPass_HWArrangement();
            plcOnlineChecker.deviceIsHWLabelNameSame = HardwareConfiguration.IsOnlineCheckPass_LabelName();
            plcOnlineChecker.deviceIsHWCheckPass = plcOnlineChecker.deviceIsHWArrangementSame && plcOnlineChecker.deviceIsHWLabelNameSame;

            #endregion Hardware Arrangement

            #region EtherCAT Netwotk

            // When EtherCAT is absent or disabled, deviceIsEtherCATSame is not assigned in this
            // method.
            if (PlcEtherCAT != null && PlcEtherCAT.IsEnable)
            {
                plcOnlineChecker.deviceIsEtherCATSame = false;
                var etherCATOnlineCheckResult = PlcEtherCAT.OnlineCompare();
                // For example, Result=true with ReturnValue=true gives a match, and Result=false
                // with ReturnValue=true also counts as a match. Result=false with
                // ReturnValue=false fails and adds an error entry. Result=true with
                // ReturnValue=false keeps the false set above, but adds no error entry.
                if (etherCATOnlineCheckResult.Result == true && etherCATOnlineCheckResult.ReturnValue == true)
                {
                    plcOnlineChecker.deviceIsEtherCATSame = true;
                }
                else if (etherCATOnlineCheckResult.Result == false && etherCATOnlineCheckResult.ReturnValue == false)
                {
                    plcOnlineChecker.deviceIsEtherCATSame = false;
                    errorMessageList.Add((UIFrameworkManager.LanguageManager.GetString(PlcEtherCAT.NODE_NAME), UIFrameworkManager.LanguageManager.GetString(etherCATOnlineCheckResult.ErrorMessage)));
                }
                else if (etherCATOnlineCheckResult.Result == false && etherCATOnlineCheckResult.ReturnValue == true)
                {
                    plcOnlineChecker.deviceIsEtherCATSame = true;
                }
            }

            #endregion EtherCAT Netwotk

            UIFrameworkManager.LoadingDecoratorManager.Stop(null);

            // If every check item passes, the force table is cleared, the device is marked
            // monitorable and online, and EtherCAT is switched online too.
            if (plcOnlineChecker.IsCheckItemAllPass())
            {
                deviceInfoObject?.MonitorAdaptor?.GetForceTable().Clear();
                ChangeToOnlineIcon();
                SetToMonitorable();
                SetToOnline();
                if (PlcEtherCAT != null && PlcEtherCAT.IsEnable)
                    PlcEtherCAT.OnlineChange(true);
                // With the unlock-force hint option on, the method waits for the force-table reset
                // before checking the force state. This makes the check read the reset table.
                if (IoC.Get<IOptionGeneralSetting>().IsShowUnlockForceOnOffHint)
                {
                    DeviceInfoObject?.MonitorAdaptor?.WaitForResetFinishForceTabeleEvent();
                    CheckMonitorForceState();
                }
            }
            else
            {
                // The EtherCAT error texts collected above are handed to the checker so that the
                // dialog can list them.
                plcOnlineChecker.UpdateErrorMessageList(errorMessageList);

                this.PopupOnlineCheckerView(plcOnlineChecker);

                // Maps the dialog choice onto deviceNotCompileEnum. For example,
                // AutoCompileAndDownload becomes Goto_COMPILE when the project was never compiled,
                // and DOWNLOAD_MODE otherwise.
                switch (plcOnlineChecker.SelectAction)
                {
                    case PlcOnlineChecker.ONLINE_CHECK_ACTION_RESULT.None:
                        deviceNotCompileEnum = DeviceNotCompileEnum.None; break;
                    case PlcOnlineChecker.ONLINE_CHECK_ACTION_RESULT.Upload:
                        deviceNotCompileEnum = DeviceNotCompileEnum.UPDATE_MODE; break;
                    case PlcOnlineChecker.ONLINE_CHECK_ACTION_RESULT.AutoCompileAndDownload:
                        if (plcOnlineChecker.deviceIsNotCompile_Programing)
                        {
                            deviceNotCompileEnum = DeviceNotCompileEnum.Goto_COMPILE;
                        }
                        else
                        {
                            deviceNotCompileEnum = DeviceNotCompileEnum.DOWNLOAD_MODE;
                        }
                        break; ;
                    // GoOnLine goes online despite the failed checks. Monitoring is enabled only
                    // if the program checksum matched.
                    case PlcOnlineChecker.ONLINE_CHECK_ACTION_RESULT.GoOnLine:
                        deviceNotCompileEnum = DeviceNotCompileEnum.DEVICE_OFFNLINE;

                        ChangeToOnlineIcon();
                        if (plcOnlineChecker.deviceIsOnlineCheckPass_Programing)
                        {
                            SetToMonitorable();
                        }
                        if (PlcEtherCAT != null && PlcEtherCAT.IsEnable)
                            PlcEtherCAT.OnlineChange(true);
                        SetToOnline();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns false when no CommunicationProcessMgr exists, or when its verify call returns
        /// anything but VERIFY_COMM_OK.
        /// </summary>
        private bool IsCommgrConnected()
        {
            if (CommunicationProcessMgr!=null)
            {
                if (CommunicationProcessMgr.VerifyCommgrCommunication() == VerifyCommgrResultType.VERIFY_COMM_OK)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the force state first when the hint option is on, then chooses the way out of
        /// online based on the current mode.
        /// </summary>
        [Tag("Offline")]
        public override void Offline()
        {
            if (IoC.Get<IOptionGeneralSetting>().IsShowUnlockForceOnOffHint)
            {
                CheckMonitorForceState();
            }

            if (DeviceInfoObject.IsDebugMode)
            {
                // With a live connection, leaving debug mode is done through debugManager; this
                // method does not call SetToOffline or change the icon on that path.
                if (IsCommgrConnected())
                {
                    debugManager.StopDebugAndOffline();
                }
                else
                {
                    // Without a connection, the local state is switched offline first, and then
                    // debugManager is told that debugging stopped on a disconnect.
                    if (PlcEtherCAT != null && PlcEtherCAT.IsEnable)
                        PlcEtherCAT.OnlineChange(false);
                    SetToOffline();
                    ChangeToOfflineIcon();
                    debugManager.StopDebugWhenDisconnected();
                }
            }
            else if (DeviceInfoObject.IsOnlineEditMode)
            {
                // Online-edit mode follows the same split: the connected path goes through
                // OnlineEditFunction, and the disconnected path updates the local state first.
                if (IsCommgrConnected())
                {
                    ispCompilationFunction.OnlineEditFunction.LeaveOnlineEditModeAndOffline();
                }
                else
                {
                    if (PlcEtherCAT != null && PlcEtherCAT.IsEnable)
                        PlcEtherCAT.OnlineChange(false);
                    SetToOffline();
                    ChangeToOfflineIcon();
                    ispCompilationFunction.OnlineEditFunction.LeaveOnlineEditModeWhenDisconnected();
                }
            }
            else
            {
                // In the plain online case, EtherCAT, the device state and the icon are switched
                // directly.
                if (PlcEtherCAT != null && PlcEtherCAT.IsEnable)
                    PlcEtherCAT.OnlineChange(false);
                SetToOffline();
                ChangeToOfflineIcon();
            }
        }

        #region BeforeClose
        /// <summary>
        /// Returns either an empty list or one force-status item. The caller can ask the user about
        /// each item and then pass the answers to ExecuteCheckItemsBeforeClose.
        /// </summary>
        public override List<ICheckItem> GetCheckItemsBeforeClose()
        {
            var list = new List<ICheckItem>();
            if (IsModuleInForceStatus(out ICheckItem item))
            {
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Acts only on items whose value is true. For a ForceStatusCheck item it asks the
        /// controller to release all forced bits. The answer comes back later through
        /// CommunicationProcessMgr_OnFinishAllForceCancelEvent.
        /// </summary>
        public override void ExecuteCheckItemsBeforeClose(Dictionary<ICheckItem, bool> checkItemDict)
        {
            if (checkItemDict != null && checkItemDict.Any())
            {
                foreach (var key in checkItemDict.Keys)
                {
                    if (checkItemDict[key])
                    {
                        switch (key.CheckItemType)
                        {
                            case CheckItemType.ForceStatusCheck:
                                {
                                    // The completion handler is attached before the release
                                    // command is sent.
                                    CommunicationProcessMgr.OnFinishAllForceCancelEvent += CommunicationProcessMgr_OnFinishAllForceCancelEvent;
                                    CommunicationProcessMgr?.ExeReleaseAllForceBitValue();
                                    break;
                                }
                            case CheckItemType.CustomAction:
                            default:
                                break;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Sets IsFinishedExecutionBeforClose on any result, success or not, so closing can go
        /// ahead. A non-success result is only logged.
        /// </summary>
        private void CommunicationProcessMgr_OnFinishAllForceCancelEvent(string arg1, ResultStatus arg2)
        {
            this.IsFinishedExecutionBeforClose = true;
            if (arg2 != ResultStatus.Success)
            {
                LogService.Error(this.Name + " CommunicationProcessMgr_OnFinishAllForceCancelEvent result is " + arg2.ToString());
            }
        }

        /// <summary>
        /// Reports a force-status item only when the force table has at least one entry and the
        /// device is online. A null adaptor or table, or an offline device, gives false and a null
        /// item.
        /// </summary>
        private bool IsModuleInForceStatus(out ICheckItem checkItem)
        {
            checkItem = null;
            var isSave = false;
            if (deviceInfoObject?.MonitorAdaptor?.GetForceTable()?.Any() ?? false)
            {
                if (deviceInfoObject?.IsOnline ?? false)
                {
                    string mag = UIFrameworkManager.LanguageManager.GetString("CMS_MONITOR_MSG_CONFIRM_RELEASE_ALL_FORCE_STATUS");
                    checkItem = new CheckItem(CheckItemType.ForceStatusCheck, mag);
                    isSave = true;
                }
            }

            return isSave;
        }


        #endregion BeforeClose

    }
}
