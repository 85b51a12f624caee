/*
 * Handles a DVP controller's compile check, stop, import/export and its move to online mode.
 * Import and export calls are handed to importManager and exportManager. Online runs a chain of
 * checks whose results collect in a PlcOnlineChecker: connection, device identity, PLC ID, compile
 * state, code checksum, ES3 axis and ECam data, the data exchange table, hardware arrangement and
 * labels, and EtherCAT. If every item passes, the device goes online at once. Otherwise a modal
 * checker view lets the user pick an action, stored in the shared deviceNotCompileEnum field,
 * which the two warning popups also set. The loading decorator that Online starts is stopped on
 * each of its exit paths.
 */
using FileInfo = System.IO.FileInfo;
using Caliburn.Micro;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Programming.Compilation;
using PelreLin.DranoVel.Programming.Compilation.Function.Compile;
using PelreLin.DranoVel.Programming.Compilation.Function.Resource;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function.UpDownloadInfo;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.Option;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.VariableTable;
using SolsaVel.Common.Utility;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Programming;
using PelreLin.DranoVel.Plc.Function.Programming;
using PelreLin.DranoVel.Plc.Function.Online;
using PelreLin.DranoVel.PLC.Function.Communication;
using PelreLin.DranoVel.Plc.Function.EtherCAT;
using PelreLin.DranoVel.Plc.Devices.AS;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Threading;
using PelreLin.DranoVel.Plc.Function;
using System.Diagnostics;
using System.Runtime.Remoting.Messaging;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.Localization.Resources;
using System.ComponentModel.Design;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.AsCommProcessMgr;

namespace PelreLin.DranoVel.PLC
{
    public abstract partial class DVP : PLCDeviceBase, IGnuCCompile, IBuildEvent, IFindReplace, IBatchReplaceRegister
    {
        #region Overrid property

        /// <summary>
        /// Measures the packed program source and reports its share of the source code resource
        /// through the ref parameter. PackProgramSourceCode writes into a working location and
        /// returns it through realPath. The packed file is read back as bytes, and the byte count
        /// becomes the Used value of the second ProgResourceList item.
        /// </summary>
        protected void UpdateCompiledMessage(ref double sourceCodeUsagePercent)
        {
            var realPath = string.Empty;
            string exeFilePath = this.downloadManager.PackProgramSourceCode(ref realPath, null);
            var program = new FileInfo(exeFilePath);
            byte[] exeDataByteArr = this.downloadManager.ReadProjectByteArray(exeFilePath);
            // When the read yields null, the resource item and sourceCodeUsagePercent are left as
            // they were.
            if (exeDataByteArr != null)
            {
                // Source Code Used
                ProgResourceItem resourceItem = ProgResourceList.ElementAt(1);
                // Setting Used makes the item recompute PercentValue, which is read right after.
                // For example, 65504 packed bytes against a resource whose percentage is based on
                // 131008 gives 50.
                resourceItem.Used = exeDataByteArr.Length;
                sourceCodeUsagePercent = resourceItem.PercentValue;
            }
            // The working directory is deleted whether or not the read succeeded, so no packed
            // copy stays on disk.
            FileUtility.DeleteDirectory(realPath);
        }

        #endregion

        #region Overrid API


        /// <summary>
        /// Gives the active document its pre-compile step, if it implements IPreCheck, before the
        /// ISP compilation check runs. Other documents are skipped.
        /// </summary>
        public override void Check()
        {
            (UIFrameworkManager.LayoutManager.CurrentDocument as IPreCheck)?.PreCompileHandler();
            this.ispCompilationFunction.Check();
        }

        public override void StopCompileCheck()
        {
            base.StopCompileCheck();
        }

        public override void Run()
        {
            base.Run();
        }

        /// <summary>
        /// Stops the controller only after the user confirms in a dialog. Cancel leaves the device
        /// untouched.
        /// </summary>
        public override void Stop()
        {
            // In debug mode the user is warned that stopping also leaves debug mode.
            if (this.DeviceInfoObject.IsDebugMode)
            {
                string message = this.Name
                    + " is in Debug Mode, stop device will leave debug mode ahead.\n"
                    + "Do you admit leaving debug mode and set " + this.Name + " stop? ";
                var confirm = MessageBoxService.Show(message,
                                UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), "",
                                 MessageBoxButton.OKCancel, MessageBoxImage.Question);
                if (confirm == MessageBoxResult.OK)
                {
                    // Breakpoints are cleared and debugging is stopped before the controller stop
                    // command is sent, so the controller is out of debug mode when it stops.
                    PlcCommunication pc = this.Communication as PlcCommunication;
                    pc.ProcessManager.ExeClearBreakpoints();
                    pc.ProcessManager.ExeStopDebug();
                    pc.ProcessManager.ExeControllerStop();
                }
            }
            else
            {
                // Outside debug mode only the stop command is sent, after a localized
                // confirmation.
                string message = this.Name + " " + UIFrameworkManager.LanguageManager.GetString("BOP_MENU_STOP") + "?";
                var confirm = MessageBoxService.Show(message,
                                UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), "",
                                MessageBoxButton.OKCancel, MessageBoxImage.Question);
                if (confirm == MessageBoxResult.OK)
                {
                    var pc = this.Communication as PlcCommunication;
                    pc.ProcessManager.ExeControllerStop();
                }
            }
        }

        #endregion Overrid API

        #region Import/Export

        /// <summary>
        /// Each import and export method in this region forwards its arguments to importManager or
        /// exportManager. Only ExportInProjectTree adds data of its own, the device Name.
        /// </summary>
        public override void ImportToProjectTree(XDocument doc, IEnumerable<Node> importList)
        {
            importManager.ImportToProjectTree(doc, importList, true);
        }

        //20230105 Import *.csv
        public override void ImportCsvToProjectTree(string filePath, IEnumerable<Node> importList)
        {
            importManager.ImportCsvToProjectTree(filePath, importList);
        }

        public override void ImportToUserDefinedLibrary(IEnumerable<Node> importList, string fileName)
        {
            importManager.ImportToUserDefinedLibrary(importList, fileName);
        }

        public override void ImportFileToUserDefinedLibrary(string filePath)
        {
            importManager.ImportFileToUserDefinedLibrary(filePath);
        }

        public override void ImportIspToProjectTree(XDocument doc, IEnumerable<Node> importList)
        {
            importManager.ImportIspToProjectTree(doc, importList);
        }

        public override void ExportInProjectTree(IEnumerable<Node> exportList, string passowrd)
        {
            exportManager.ExportInProjectTree(exportList, passowrd, this.Name);
        }

        public override void ExportFileInUserDefinedLibrary(IEnumerable<PLCLibraryItem> exportList)
        {
            exportManager.ExportFileInUserDefinedLibrary(exportList);
        }

        #endregion

        /// <summary>
        /// Sets up device info for a DVP device: program and source code sizes, the serial number
        /// from the device description file, and two bytes per program step. It then builds tool
        /// functions and upload/download info. Each call adds another PropertyChanged handler, so
        /// the forwarded change notifications arrive once per call made.
        /// </summary>
        protected void InitialDvpDevice()
        {
            if (this.IsES3Series)
            {
                this.DeviceInfoObject.ProgramSize = 131008;
                this.DeviceInfoObject.SourceCodeSize =131008;
            }
            else
            {
                this.DeviceInfoObject.ProgramSize = 131008;
                this.DeviceInfoObject.SourceCodeSize = 131008;
            }
            
            // The DDF is cast to DeviceDescription here, so a description of another type throws
            // an InvalidCastException.
            this.DeviceInfoObject.SerialNumber = ((DeviceDescription)base.DDF).Product.SerialNumber;
            this.DeviceInfoObject.HowManyByteOneStep = 2;
            InitialToolFunction();
            InitialUpDownloadInfo();

            this.DeviceInfoObject.PropertyChanged += new PropertyChangedEventHandler(DeviceInfoObject_PropertyChanged);
            // extraToolGenerator gets the same DeviceInfoObject instance so that it sees the
            // values set above.
            this.extraToolGenerator.DeviceInfoObject = this.DeviceInfoObject;
        }

        /// <summary>
        /// Worked out again on every read from the product type and series in the device
        /// description, so it follows any change to the DDF.
        /// </summary>
        protected bool IsES3Series
        {
            get
            {
                return DeviceOption.IsDvpEs3Series(((DeviceDescription)base.DDF).Product.ProdType, ((DeviceDescription)base.DDF).Product.ProdSeries);
            }
        }

        /// <summary>
        /// Forwards only the IsDebugMode and IsOnlineEditMode changes as Memory-sourced data
        /// changes. All other property names are ignored.
        /// </summary>
        protected void DeviceInfoObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsDebugMode")
            {
                OnDataChanged("IsDebugMode", PelreLin.DranoVel.Product.Function.SourceId.Memory);
            }
            else if (e.PropertyName == "IsOnlineEditMode")
            {
                OnDataChanged("IsOnlineEditMode", PelreLin.DranoVel.Product.Function.SourceId.Memory);
            }
        }

        /// <summary>
        /// Returns null when the device description or its product is missing, because of the
        /// null-conditional chain.
        /// </summary>
        public string GetProductTypeHandler()
        {
            return base.DeviceDescription?.Product?.ProdType;
        }

        /// <summary>
        /// Replaces any earlier upload/download info with a fresh base instance.
        /// </summary>
        protected void InitialUpDownloadInfo()
        {
            this.UpDownloadInfo = new UpDownloadInfoBase();
        }

        /// <summary>
        /// Only Usage changes on a program resource are forwarded as Memory-sourced data changes.
        /// </summary>
        protected void ProgResource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Usage")
            {
                OnDataChanged("Usage", PelreLin.DranoVel.Product.Function.SourceId.Memory);
            }
        }

        /// <summary>
        /// Sets the device tree node glyph to the green lamp image. Dispatcher.Invoke runs the work
        /// on the UI thread and blocks the caller until it finishes, so the icon has been changed
        /// before the next online step. Nothing happens if there is no tree node.
        /// </summary>
        protected void ChangeToOnlineIcon()
        {
            Application.Current.Dispatcher.Invoke(
                 new Action(
                     () =>
                     {
                         string URI = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Green_16x16.png";
                         BitmapImage bitmapImage = string.IsNullOrEmpty(URI) ? null : new BitmapImage(new Uri(URI));
                         ITreeNodeItem treeNode = DeviceTreeNode;
                         if (treeNode != null)
                         {
                             treeNode.Glyph = bitmapImage;
                         }

                     }));
        }

        /// <summary>
        /// Restores the controller image on the device tree node. Like ChangeToOnlineIcon, it runs
        /// synchronously on the UI thread and skips a missing node.
        /// </summary>
        protected void ChangeToOfflineIcon()
        {
            Application.Current.Dispatcher.Invoke(
                 new Action(
                     () =>
                     {
                         string URI = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Network/ProductList/NWC_ProdList_Controller_16x16.png";
                         BitmapImage bitmapImage = string.IsNullOrEmpty(URI) ? null : new BitmapImage(new Uri(URI));
                         ITreeNodeItem treeNode = DeviceTreeNode;
                         if (treeNode != null)
                         {
                             treeNode.Glyph = bitmapImage;
                         }

                     }));
        }

        /// <summary>
        /// Asks the controller to compare its program with the locally compiled code by sending the
        /// new executable code checksum and the initial value checksum, then waits for the answer.
        /// </summary>
        protected bool CheckCodeIsTheSame()
        {
            bool result = false;
            bool trigger = false;

            // The callback runs when the compare finishes. It records whether the status was
            // Success and raises the trigger flag that ends the wait below.
            Action<List<string>, ResultStatus> checkFunction = (List<string> e, ResultStatus s) =>
            {
                result = s == ResultStatus.Success;
                trigger = true;
            };

            // The handler is attached before the request is sent, so a reply that comes back at
            // once is still caught.
            CommunicationProcessMgr.OnFinishCompareChecksumEvent += checkFunction;
            CommunicationProcessMgr.ExeControllerCompareCheckSum(this.ispCompilationFunction.IspCompilationManager.GetExeCodeNewCheckSum(), this.ispCompilationFunction.IspCompilationManager.GetInitialValueCheckSum());

            // Polls the trigger flag for up to 200000 ms (200 seconds). This blocks the calling
            // thread for that time.
            System.Threading.SpinWait.SpinUntil(() =>
            {
                return trigger;
            }, 200000);

            // The handler is detached right after the wait, so a late reply cannot change result
            // on a later call.
            CommunicationProcessMgr.OnFinishCompareChecksumEvent -= checkFunction;

            // A timeout shows the communication failure message and returns false. A reply that is
            // not Success also returns false, but shows no message.
            if (!trigger)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL"),
                    UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), string.Empty, MessageBoxButton.OK);
            }
            return result;
        }

        /// <summary>
        /// Treats an axis service that is not supported as synchronized, since there is nothing to
        /// compare. Otherwise Validate runs before the checksum is compared with IsSynchronized.
        /// Any exception is logged, reported with a communication failure message and counted as
        /// not synchronized.
        /// </summary>
        private bool IsAxisDataSynchronized(Motion.Universal.IAxisService service, int checksum)
        {
            if (service.IsSupported)
            {
                try
                {
                    service.Validate();
                    return service.IsSynchronized(checksum);
                }
                catch (Exception ex)
                {
                    LogService.Error("Unexpected exception", ex);
                    MessageBoxService.Show(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL, Language.EPT_INFO, string.Empty, MessageBoxButton.OK);
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Same pattern as IsAxisDataSynchronized for electronic cam data, except the comparison
        /// takes a cancellation token and no checksum. The default token never cancels.
        /// </summary>
        private bool IsECamDataSynchronized(Motion.Universal.IECamService service, CancellationToken cancellationToken = default)
        {
            if (service.IsSupported)
            {
                try
                {
                    service.Validate();
                    return service.IsSynchronized(cancellationToken);
                }
                catch (Exception ex)
                {
                    LogService.Error("Unexpected exception", ex);
                    MessageBoxService.Show(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL, Language.EPT_INFO, string.Empty, MessageBoxButton.OK);
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        #region Compile and Upadload/Downad Popup View

        /// <summary>
        /// Shows a modal warning for a device that has not been compiled and records the user's
        /// choice in deviceNotCompileEnum for the caller to read after ShowDialog returns.
        /// </summary>
        protected void PopupDeviceNotCompileView()
        {
            var deviceWarningView = new DeviceWarningView();
            var popupWindowView = new PopupWindowView();
            popupWindowView.Title = IoC.Get<ILanguageManager>().GetString("CMS_WARNING");
            popupWindowView.CustomContent = deviceWarningView;
            popupWindowView.Owner = Window.GetWindow(Application.Current.MainWindow);
            popupWindowView.ResizeMode = ResizeMode.NoResize;
            popupWindowView.SizeToContent = SizeToContent.WidthAndHeight;
            popupWindowView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            popupWindowView.ShowIcon = false;
            var viewModel = new Plc.Function.Programming.DeviceNotCompileViewModel();
            deviceWarningView.DataContext = viewModel;

            // The two compile options only close the window and leave the compile and download to
            // the caller. Any other choice puts the device online here: online icon, EtherCAT
            // online change when EtherCAT is present, then SetToOnline.
            viewModel.Confirmed += (RadioEnum) =>
            {
                this.deviceNotCompileEnum = RadioEnum;
                // CompileAfterOnlineBeforeDownload
                // CompileAfterTransferBeforeDownload
                if ((this.deviceNotCompileEnum == Programming.Function.DeviceNotCompileEnum.CompileAfterOnlineBeforeDownload)
                    || (this.deviceNotCompileEnum == Programming.Function.DeviceNotCompileEnum.CompileAfterTransferBeforeDownload))
                {
                    popupWindowView.Close();
                }
                else
                {
                    ChangeToOnlineIcon();
                    this.PlcEtherCAT?.OnlineChange(true);
                    this.SetToOnline();

                    popupWindowView.Close();
                }
            };

            // Key presses are passed to the view model so it can handle keyboard confirm or
            // cancel.
            popupWindowView.KeyDown += (object s, KeyEventArgs args) =>
            {
                viewModel.OnKeyDown(args);
            };

            // Cancel closes the window and leaves deviceNotCompileEnum as it was.
            viewModel.Cancel += (s, e) =>
            {
                popupWindowView.Close();
            };

            popupWindowView.ShowDialog();
        }

        /// <summary>
        /// Same flow as PopupDeviceNotCompileView, for a controller whose program data does not
        /// match the project. Here DownloadOnly and CompileAfterTransferBeforeDownload are the
        /// choices that close without going online.
        /// </summary>
        protected void PopupInconsistentProgramDataView()
        {
            var deviceWarningView = new DeviceWarningView();
            var popupWindowView = new PopupWindowView();
            popupWindowView.Title = IoC.Get<ILanguageManager>().GetString("CMS_WARNING");
            popupWindowView.CustomContent = deviceWarningView;
            popupWindowView.Owner = Window.GetWindow(Application.Current.MainWindow);
            popupWindowView.ResizeMode = ResizeMode.NoResize;
            popupWindowView.SizeToContent = SizeToContent.WidthAndHeight;
            popupWindowView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            popupWindowView.ShowIcon = false;
            var viewModel = new Plc.Function.Programming.InconsistentProgramDataViewModel();
            deviceWarningView.DataContext = viewModel;

            viewModel.Confirmed += (RadioEnum) =>
            {
                this.deviceNotCompileEnum = RadioEnum;
                // DownloadOnly
                // CompileAfterTransferBeforeDownload
                if ((this.deviceNotCompileEnum == Programming.Function.DeviceNotCompileEnum.DownloadOnly)
                    || (this.deviceNotCompileEnum == Programming.Function.DeviceNotCompileEnum.CompileAfterTransferBeforeDownload))
                {
                    popupWindowView.Close();
                }
                else
                {
                    ChangeToOnlineIcon();
                    this.PlcEtherCAT?.OnlineChange(true);
                    this.SetToOnline();

                    popupWindowView.Close();
                }
            };

            popupWindowView.KeyDown += (object s, KeyEventArgs args) =>
            {
                viewModel.OnKeyDown(args);
            };

            viewModel.Cancel += (s, e) =>
            {
                popupWindowView.Close();
            };

            popupWindowView.ShowDialog();
        }

        /// <summary>
        /// Shows the online pre-check results in a modal window and writes the user's choice to
        /// plcOnlineChecker.SelectAction, which Online reads once ShowDialog returns.
        /// </summary>
        protected void PopupOnlineCheckerView(PlcOnlineChecker plcOnlineChecker)
        {
            var OnlineCheckView = new PlcOnlineCheckerView();
            var popupWindowView = new PopupWindowView();
            popupWindowView.Title = IoC.Get<ILanguageManager>().GetString("BOP_ONLINE_MODE") +
                                    "-" +
                                    IoC.Get<ILanguageManager>().GetString("HWC_PRECHECK");
            popupWindowView.CustomContent = OnlineCheckView;
            popupWindowView.Owner = Window.GetWindow(Application.Current.MainWindow);
            popupWindowView.ResizeMode = ResizeMode.NoResize;
            popupWindowView.SizeToContent = SizeToContent.WidthAndHeight;
            popupWindowView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            popupWindowView.ShowIcon = false;
            var viewModel = new PlcOnLineCheckerViewModel(plcOnlineChecker);
            // The view model is filled with the check items before it is bound, so the failed
            // items are listed when the window first opens.
            viewModel.UpdateErrorList(plcOnlineChecker.CheckItemList);
            OnlineCheckView.DataContext = viewModel;

            viewModel.Confirmed += (RadioEnum) =>
            {
                // The action comes from the view model's RadioEnum property, not from the event
                // argument.
                plcOnlineChecker.SelectAction = viewModel.RadioEnum;
                popupWindowView.Close();
            };

            popupWindowView.KeyDown += (object s, KeyEventArgs args) =>
            {
                viewModel.OnKeyDown(args);
            };

            viewModel.Cancel += (s, e) =>
            {
                plcOnlineChecker.SelectAction = PlcOnlineChecker.ONLINE_CHECK_ACTION_RESULT.None;
                popupWindowView.Close();
            };

            // Closed fires on every close, including after Confirmed or Cancel. If the user never
            // selected an item, the action is forced back to None, so closing without a selection
            // counts as cancel.
            popupWindowView.Closed += (s, e) =>
            {
                if (!viewModel.IsUserSelectedAnyItem)
                {
                    plcOnlineChecker.SelectAction = PlcOnlineChecker.ONLINE_CHECK_ACTION_RESULT.None;
                }
            };

            popupWindowView.ShowDialog();
        }

        #endregion Compile and Upadload/Downad Popup View

        #region Online Check

        /// <summary>
        /// Runs the online pre-checks and goes online directly if all pass. Otherwise it asks the
        /// user what to do and turns the answer into deviceNotCompileEnum. Checks that end early
        /// stop the loading decorator before they return.
        /// </summary>
        public override void Online()
        {
            UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.Loading, "BOP_Loading"));
            // The force table reset event is reset here so that the wait near the end only ends on
            // a reset that follows this call.
            this.DeviceInfoObject?.MonitorAdaptor?.ResetFinishForceTableEvent();
            (UIFrameworkManager.LayoutManager.CurrentDocument as IPreCheck)?.PreCompileHandler();

            var plcOnlineChecker = new PlcOnlineChecker();
            List<ValueTuple<string, string>> errorMessageList = new List<ValueTuple<string, string>>();
            // Resets the shared choice so that no earlier popup result carries over into this
            // attempt.
            this.deviceNotCompileEnum = Programming.Function.DeviceNotCompileEnum.None;

            if (this.Communication.IsConnected)
            {
                bool isGoodVersion = false;
                // Each later programming check runs only after the check before it passes. A
                // device mismatch ends Online after a log entry, with no message box. A PLC ID
                // mismatch counts as inconsistent program data, and a compiled project is checked
                // against the controller by checksum.
                if (CheckDeviceIsTheSame(out isGoodVersion))
                {
                    if (CheckPlcIdConsistent(isGoodVersion))
                    {
                        if (IsCompiled)
                        {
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
                            plcOnlineChecker.deviceIsNotCompile_Programing = true;
                        }
                    }
                    else
                    {
                        plcOnlineChecker.deviceIsInconsistentProgramData_Programing = true;
                    }

                    // Only DVP_ES3 devices that talk through ASCommProcessMgr get the axis and
                    // ECam data checks.
                    if (this is DVP_ES3 dvpEs3)
                    {
                        if (this.CommunicationProcessMgr is ASCommProcessMgr asCommProcessMgr)
                        {
                            try
                            {
                                var info = asCommProcessMgr.UploadSystemData();
                                // The axis and ECam checks run only when the uploaded CPU module
                                // number equals 0x20 and the module version is at least 0x1082.
                                // Otherwise both results keep their default values.
                                if (info.CPUModuleNo == 0x20 && info.CPUModuleVer >= 0x1082)
                                {
                                    
                                    plcOnlineChecker.IsAxisDataSynchronized = IsAxisDataSynchronized(dvpEs3.AxisService, (int)info.AxisCheckSum);
                                    plcOnlineChecker.IsECamDataSynchronized = IsECamDataSynchronized(dvpEs3.ECamService);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failed system data upload aborts Online with an error dialog,
                                // after the loading decorator is stopped.
                                LogService.Error("Unexpected exception", ex);
                                UIFrameworkManager.LoadingDecoratorManager.Stop(null);
                                MessageBoxService.Show(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL, Language.EPT_DialogBoxError,
                                                       string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                                return;
                            }
                        }
                    }
                }
                else
                {
                    UIFrameworkManager.LoadingDecoratorManager.Stop(null);
                    PelreLin.DranoVel.Configuration.CommonModel.Hardware.HWMsg.WriteToLog("DVP online CheckDeviceIsTheSame() fail.");
                    return;
                }
            }
            else
            {
                // Without a connection no checks run. An error message is shown and the method
                // returns.
                UIFrameworkManager.LoadingDecoratorManager.Stop(null);
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL"),
                    UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), string.Empty,
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // The data exchange check passes when there is no table info, or when the consistency
            // flag is true or null (not determined). When the info exists but holds no
            // OnlineCheckInfo, the flag is not set here.
            var dataExTableInfo = this.SyncDataExTableOnlineInfo();
            if (dataExTableInfo != null && dataExTableInfo.OnlineCheckInfo != null)
            {
                if (true == dataExTableInfo.OnlineCheckInfo.IsConsistent
                    || null == dataExTableInfo.OnlineCheckInfo.IsConsistent)
                {
                    plcOnlineChecker.deviceIsDataExchangeCheckPass = true;
                }
            }
            else
            if(dataExTableInfo == null)
            {
                plcOnlineChecker.deviceIsDataExchangeCheckPass = true;
            }


            plcOnlineChecker.deviceIsHWArrangementSame = HardwareConfiguration.IsOnlineCheckPass_HWArrangement();
            plcOnlineChecker.deviceIsHWLabelNameSame = HardwareConfiguration.IsOnlineCheckPass_LabelName();
            // Hardware passes only if both the arrangement and the label names match.
            plcOnlineChecker.deviceIsHWCheckPass = plcOnlineChecker.deviceIsHWArrangementSame & plcOnlineChecker.deviceIsHWLabelNameSame;

            // With EtherCAT enabled, the check starts as failed. Result true with ReturnValue true
            // passes. Both false fails and adds the localized node name and error to the list
            // shown in the popup. Result false with ReturnValue true also passes. Result true with
            // ReturnValue false stays failed and adds no message.
            if (this.PlcEtherCAT != null && this.PlcEtherCAT.IsEnable)
            {
                plcOnlineChecker.deviceIsEtherCATSame = false;
                PelreLin.DranoVel.Common.Utility.MyResult<bool> result = this.PlcEtherCAT.OnlineCompare();
                if (result.Result && result.ReturnValue)
                {
                    plcOnlineChecker.deviceIsEtherCATSame = true;
                }
                else if (!result.Result && !result.ReturnValue)
                {
                    plcOnlineChecker.deviceIsEtherCATSame = false;
                    errorMessageList.Add(
                        (UIFrameworkManager.LanguageManager.GetString(PlcEtherCAT.NODE_NAME),
                        UIFrameworkManager.LanguageManager.GetString(result.ErrorMessage)));
                }
                else if (!result.Result && result.ReturnValue)
                {
                    plcOnlineChecker.deviceIsEtherCATSame = true;
                }
            }

            UIFrameworkManager.LoadingDecoratorManager.Stop(null);
            // On a full pass, forced values kept locally are cleared before monitoring starts, and
            // the device is set monitorable and online.
            if (plcOnlineChecker.IsCheckItemAllPass())
            {
                this.deviceInfoObject?.MonitorAdaptor?.GetForceTable().Clear();
                ChangeToOnlineIcon();
                SetToMonitorable();
                SetToOnline();
                if (this.PlcEtherCAT != null && this.PlcEtherCAT.IsEnable)
                {
                    this.PlcEtherCAT.OnlineChange(true);
                }
                // With the unlock hint option on, it waits for the force table reset that was
                // armed at the start before checking the force state.
                if (IoC.Get<IOptionGeneralSetting>().IsShowUnlockForceOnOffHint)
                {
                    this.DeviceInfoObject?.MonitorAdaptor?.WaitForResetFinishForceTabeleEvent();
                    CheckMonitorForceState();
                }
            }
            else
            {
                // The collected EtherCAT messages are added before the popup opens so that they
                // appear in its list.
                plcOnlineChecker.UpdateErrorMessageList(errorMessageList);
                PopupOnlineCheckerView(plcOnlineChecker);
                // Maps the user's action to deviceNotCompileEnum. Upload becomes compile after
                // transfer. AutoCompileAndDownload becomes compile then download only when the
                // project was not compiled, and plain download otherwise.
                switch (plcOnlineChecker.SelectAction)
                {
                    case PlcOnlineChecker.ONLINE_CHECK_ACTION_RESULT.None:
                        {
                            this.deviceNotCompileEnum = Programming.Function.DeviceNotCompileEnum.None;
                        }
                        break;
                    case PlcOnlineChecker.ONLINE_CHECK_ACTION_RESULT.Upload:
                        {
                            this.deviceNotCompileEnum = Programming.Function.DeviceNotCompileEnum.CompileAfterTransferBeforeDownload;
                        }
                        break;
                    case PlcOnlineChecker.ONLINE_CHECK_ACTION_RESULT.AutoCompileAndDownload:
                        {
                            if (plcOnlineChecker.deviceIsNotCompile_Programing)
                            {
                                this.deviceNotCompileEnum = Programming.Function.DeviceNotCompileEnum.CompileAfterOnlineBeforeDownload;
                            }
                            else
                            {
                                this.deviceNotCompileEnum = Programming.Function.DeviceNotCompileEnum.DownloadOnly;
                            }
                        }
                        break;
                    // Going online anyway sets the device monitorable only when the programming
                    // check passed and the ECam data is synchronized, so mismatched code is not
                    // monitored.
                    case PlcOnlineChecker.ONLINE_CHECK_ACTION_RESULT.GoOnLine:
                        {
                            this.deviceNotCompileEnum = Programming.Function.DeviceNotCompileEnum.GoOnLine;
                            ChangeToOnlineIcon();


                            if (plcOnlineChecker.deviceIsOnlineCheckPass_Programing && plcOnlineChecker.IsECamDataSynchronized)
                            {
                                SetToMonitorable();
                            }
                            if (this.PlcEtherCAT != null && this.PlcEtherCAT.IsEnable)
                            {
                                this.PlcEtherCAT.OnlineChange(true);
                            }
                            SetToOnline();
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Makes sure the device's PLCParam.mv file exists and matches what the controller reports.
        /// For a device named PLC1 the file is ProjectDirectory\PLC1_Device\PLCParam.mv. Returns
        /// true when the file is usable or was created or updated. Returns false when the user
        /// declines or any exception occurs.
        /// </summary>
        private bool CheckFirstOnlineDvpMVFile(bool isGoodVersion)
        {
            try
            {
                var activePath = this.PlcResource.ProjectDirectory;
                var MVPlcParamFile = activePath+"\\"+this.Name + "_Device\\PLCParam.mv";
                bool needResetMvFile = false;
                bool isNewFile = false;
                // A leftover temp file in the device folder is removed first.
                FileUtility.TryDeleteFile(activePath + "\\" + this.Name + "_Device\\temp");
                if(!System.IO.File.Exists(MVPlcParamFile))
                {
                    needResetMvFile = true;
                    isNewFile = true;
                }
                // For a good version with an existing file, the parameters read through ImpEs3 and
                // those imported from the file text through ImpEs2 are compared by hash. Any
                // difference means the file must be reset.
                if(isGoodVersion && !needResetMvFile)
                {
                    //For good version, check mv content is correct
                    PLCParameter p5,p4;
                    p5 = new ImpEs3(this).ReadMVFile();
                    p4 = new ImpEs2(this).NoUIImport(FileUtility.ReadProjectString(MVPlcParamFile));
                    if (SolsaVel.Common.Utility.ObjectDeepCopy.GetHash(p5) 
                        != SolsaVel.Common.Utility.ObjectDeepCopy.GetHash(p4))
                    {
                        needResetMvFile = true;
                    }
                }
                if(needResetMvFile)
                {
                    string message = UIFrameworkManager.LanguageManager.GetString("BOP_P1_M_ONLINE_NOT_FIRST");
                    if(isNewFile)
                        message = UIFrameworkManager.LanguageManager.GetString("BOP_P1_M_ONLINE_FIRST");
                    // The prompt defaults to Cancel and uses the first-online wording only when
                    // the file did not exist.
                    var result = MessageBoxService.Show(
                             message,
                            "",
                            "",
                             MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel);
                    if(result == MessageBoxResult.OK)
                    {
                        if(isNewFile)
                            CreateMVFile();
                        else
                            UpdateMVFile();
                        return true;
                    }
                    else
                    {
                        // Declining loads the PLC parameters from the file path into the download
                        // manager instead and reports false.
                        this.downloadManager.ImportPLCParam(MVPlcParamFile);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }






        #endregion online check

        /// <summary>
        /// True only when a communication process manager exists and verifies its communication as
        /// OK. The &amp;&amp; keeps a null manager from being called.
        /// </summary>
        protected bool IsCommgrConnected()
        {
            if ((CommunicationProcessMgr != null) && (CommunicationProcessMgr.VerifyCommgrCommunication() == PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType.VERIFY_COMM_OK))
            {
                return true;
            }
            return false;
        }
    }
}
