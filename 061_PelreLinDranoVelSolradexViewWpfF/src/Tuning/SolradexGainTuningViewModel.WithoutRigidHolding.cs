/*
 * Backs a document panel that shows the gain parameters of a SolradexGainTuning, computes new
 * gains from the entered inertia ratio and bandwidth, and moves gain, ARS mode and notch filter
 * settings through that object. The constructor copies the gain parameters into an observable
 * list, caches the bandwidth limits and subscribes to the tuning's online, property-change and
 * tool-removal events; OnDispose undoes each of these. While the device is connected and the ARS
 * mode is not OFF, a background thread polls notch filter items every 30 seconds; activation,
 * reconnection and ARS mode changes request it, and disconnection, ARS OFF and disposal abort it.
 * The upload and download commands each chain three steps and report success only when all three
 * return true.
 */
namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Input;
    using System.Threading;
    using System.Globalization;
    using PelreLin.DranoVel.Solradex.Function.Tuning;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
    using PelreLin.DranoVel.UIFramework.Modules.Layout;
    using PelreLin.DranoVel.UIFramework.Modules.WindowView;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using PelreLin.DranoVel.Solradex.Function;
    using PelreLin.DranoVel.Product.Modules.Layouts;
    public class SolradexGainTuningViewModel : DeviceDocumentPanel
    {
        #region 变量
        /// <summary>
        /// The model that every command, event handler and the poller thread reach; set only by the
        /// constructor and cleared at the end of OnDispose, so each handler checks it for null
        /// first.
        /// </summary>
        private SolradexGainTuning solradexGainTuning;
        /// <summary>
        /// Kept only so OnDispose can call OnClose on the inertia estimation dialog's view model;
        /// each run of the estimate command replaces it.
        /// </summary>
        private SolradexInertiaEstimationViewModel solradexInertiaEstimationViewModel;

        /// <summary>
        /// The command fields are created lazily by the matching properties below and set to null
        /// again in OnDispose.
        /// </summary>
        private ICommand inertiaEstimateCommand;
        private ICommand gainComputeCommand;
        private ICommand inertiaRatioWriteCommand;
        private ICommand gainCommandResponseWriteCommand;
        private ICommand downloadCommand;
        private ICommand uploadCommand;
        /// <summary>
        /// Filled from SolradexGainTuning by InitMinMaxBandwidth, or set to empty strings when the
        /// model is missing; GainComputeButtonEnable parses both as int.
        /// </summary>
        private string minBandwidth;
        private string maxBandwidth;
        /// <summary>
        /// Set true whenever polling is requested and cleared when the poll loop exits normally and
        /// in OnClosed; the loop tests it before each item, so clearing it ends polling at the next
        /// check.
        /// </summary>
        private bool isMonitor;
        /// <summary>
        /// A new poller is created only while this is null; it is set back to null after each
        /// Abort.
        /// </summary>
        private Thread notchParamThread = null;
        #endregion

        #region 属性
        /// <summary>
        /// Filled once by InitGainParms from the model's collection; the upload and download steps
        /// iterate over this list, not the model's.
        /// </summary>
        public ObservableCollection<SolradexGainParm> GainParms
        {
            get { return gainParms; }
        }
        public SolradexTuning Tuning
        {
            get
            {
                // Returns null when no model is set, for example after OnDispose has run.
                if (solradexGainTuning != null) return solradexGainTuning.Tuning;
                else return null;
            }
        }
        public SolradexGainTuning GainTuning
        {
            get { return solradexGainTuning; }
        }
        
        public GainTuningMode GainTuningMode
        {
            // Stored through GetProperty and SetProperty with change notification; OnActivate
            // raises its change again on every activation.
            get { return this.GetProperty(() => GainTuningMode); }
            set { this.SetProperty(() => GainTuningMode, value); }
        }
        public string InertiaRatio
        {
            get { return this.GetProperty(() => InertiaRatio); }
            set
            {
                this.SetProperty(() => InertiaRatio, value);
                // GainComputeButtonEnable has no backing field and is recomputed from InertiaRatio
                // and Bandwidth on every read, so each edit must raise its change for the button
                // to follow.
                this.RaisePropertyChanged(() => GainComputeButtonEnable);
            }
        }
        public string Bandwidth
        {
            get { return this.GetProperty(() => Bandwidth); }
            set
            {
                this.SetProperty(() => Bandwidth, value);
                this.RaisePropertyChanged(() => GainComputeButtonEnable);
            }
        }
        public string MinBandwidth
        {
            get { return minBandwidth; }
        }
        public string MaxBandwidth
        {
            get { return maxBandwidth; }
        }
        /// <summary>
        /// True only when both text fields are non-empty, Bandwidth parses as an unsigned 16-bit
        /// number and it lies inside the inclusive MinBandwidth..MaxBandwidth range. InertiaRatio
        /// is only checked for being non-empty here; its content is not parsed.
        /// </summary>
        public bool GainComputeButtonEnable
        {
            get 
            {
                if (!string.IsNullOrEmpty(Bandwidth) && !string.IsNullOrEmpty(InertiaRatio))
                {
                    UInt16 bw;
                    // TryParse rejects decimals, signs and values above 65535, so "12.5", "-1" or
                    // "70000" all disable the button.
                    if (!UInt16.TryParse(Bandwidth, out bw)) return false;

                    // Both bounds are inclusive: with MinBandwidth "10" and MaxBandwidth "500",
                    // the values "10" and "500" enable the button and "501" disables it.
                    if (bw < int.Parse(MinBandwidth) || bw > int.Parse(MaxBandwidth)) return false;
                    else return true;
                }
                else return false;
            }
        }
        #region 命令
        public ICommand InertiaEstimateCommand
        {
            get
            {
                // The ?? builds the command on the first read and hands back the same instance
                // afterwards, so bindings always see one object per command.
                return inertiaEstimateCommand
                    ?? (inertiaEstimateCommand = DelegateCommandFactory.Create(OnInertiaEstimateCommand));
            }
        }
        public ICommand GainComputeCommand
        {
            get
            {
                return gainComputeCommand
                    ?? (gainComputeCommand = DelegateCommandFactory.Create(OnGainComputeCommand));
            }
        }
        public ICommand InertiaRatioWriteCommand
        {
            get
            {
                return inertiaRatioWriteCommand
                    ?? (inertiaRatioWriteCommand = DelegateCommandFactory.Create(OnInertiaRatioWriteCommand));
            }
        }
        public ICommand GainCommandResponseWriteCommand
        {
            get
            {
                return gainCommandResponseWriteCommand
                    ?? (gainCommandResponseWriteCommand = DelegateCommandFactory.Create(OnGainCommandResponseWriteCommand));
            }
        }
        public ICommand DownloadCommand
        {
            get
            {
                return downloadCommand
                    ?? (downloadCommand = DelegateCommandFactory.Create(OnDownloadCommand));
            }
        }
        public ICommand UploadCommand
        {
            get
            {
                return uploadCommand
                    ?? (uploadCommand = DelegateCommandFactory.Create(OnUploadCommand));
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// 通知layout关闭时的事件
        /// </summary>
        public event EventHandler Canceled;
        private ObservableCollection<SolradexGainParm> gainParms = new ObservableCollection<SolradexGainParm>();
        #region 初始化
        /// <summary>
        /// When gainTuning is null only a log entry is written and every field stays unset; any
        /// exception during setup is logged instead of propagating to the caller.
        /// </summary>
        public SolradexGainTuningViewModel(SolradexGainTuning gainTuning)
        {
            try
            {
                if (gainTuning != null)
                {
                    CultureInfo currentCultureInfo = Thread.CurrentThread.CurrentCulture;
                    // The default inertia ratio is built with the current thread culture's decimal
                    // separator, so it reads "0.0" or "0,0" to match what the user would type.
                    string decimalSeparator = currentCultureInfo.NumberFormat.CurrencyDecimalSeparator;

                    solradexGainTuning = gainTuning;

                    this.Key = "CMS_GainTuning";
                    // Device is taken from the tuning so the base panel is tied to that device.
                    Device = solradexGainTuning.Tuning.Device;

                    InertiaRatio = "0" + decimalSeparator + "0";
                    // Bandwidth starts at 100; whether that enables the compute button depends on
                    // the limits read next.
                    Bandwidth = (100).ToString();

                    InitGainParms();
                    InitMinMaxBandwidth();

                    // Events are subscribed last, after the list and limits are filled, so a
                    // handler that fires right away finds a fully set up object.
                    RegisterEvent();
                }
                else SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "gainTuning is null", null);
            }
            catch (Exception e)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", e);
            }       
        }
        protected override void OnDispose()
        {
            // Unsubscribe while solradexGainTuning is still set, since UnRegisterEvent reaches the
            // events through it.
            UnRegisterEvent();

            if (solradexInertiaEstimationViewModel != null)
            {
                solradexInertiaEstimationViewModel.OnClose();
                solradexInertiaEstimationViewModel = null;
            }

            gainParms = null;

            inertiaEstimateCommand = null;
            gainComputeCommand = null;
            inertiaRatioWriteCommand = null;
            gainCommandResponseWriteCommand = null;
            downloadCommand = null;
            uploadCommand = null;

            minBandwidth = null;
            maxBandwidth = null;

            // The poller is aborted before solradexGainTuning is cleared because its loop reads
            // that field on every pass.
            if (notchParamThread != null)
            {
                notchParamThread.Abort();
                notchParamThread = null;
            }
           
            InertiaRatio = null;
            Bandwidth = null;

            solradexGainTuning = null;

            // Dropping every Canceled subscriber means no view is notified of a close after
            // disposal.
            Canceled = null;

            base.OnDispose();
        }
        /// <summary>
        /// Runs OnDispose again when the object is collected; after an earlier OnDispose the null
        /// checks skip most steps.
        /// </summary>
        ~SolradexGainTuningViewModel()
        {
            OnDispose();
        }
        /// <summary>
        /// Clears the list and copies in the model's current items, so the panel shows a snapshot
        /// of the collection taken at construction; items added to or removed from the model later
        /// are not reflected here.
        /// </summary>
        private void InitGainParms()
        {
            try
            {
                if (gainParms != null && solradexGainTuning != null)
                {
                    // Clear comes first so a repeated call does not duplicate entries.
                    gainParms.Clear();

                    foreach (SolradexGainParm gainParm in solradexGainTuning.GainParms)
                    {
                        gainParms.Add(gainParm);
                    }
                }
                else if (gainParms == null) SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "gainParms is null", null);
                else SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null", null);
            }
            catch (Exception e)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", e);
            }                    
        }
        /// <summary>
        /// The limits are cached as strings exactly as the model supplies them; callers parse them
        /// when needed.
        /// </summary>
        private void InitMinMaxBandwidth()
        {
            try
            {
                if (solradexGainTuning != null)
                {
                    minBandwidth = solradexGainTuning.MinBandwidth;
                    maxBandwidth = solradexGainTuning.MaxBandwidth;
                }
                else
                {
                    minBandwidth = string.Empty;
                    maxBandwidth = string.Empty;
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null", null);
                }
            }
            catch (Exception e)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", e);
            }
        }
        /// <summary>
        /// Hooks three handlers: online changes start or stop polling, PropertyChanged reacts to
        /// ARS mode changes, and tool-node removal closes the panel.
        /// </summary>
        private void RegisterEvent()
        {
            try
            {
                if (solradexGainTuning != null && solradexGainTuning.Tuning != null)
                {
                    solradexGainTuning.Tuning.IsOnLineChanged += new EventHandler(Tuning_IsOnLineChanged);
                    solradexGainTuning.Tuning.PropertyChanged += new  System.ComponentModel.PropertyChangedEventHandler(Tuning_PropertyChanged);
                    solradexGainTuning.OnRemoveToolNode += new EventHandler(SolradexGainTuning_OnRemoveToolNode);
                }
                else if (solradexGainTuning == null) SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null", null);
                else SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null", null);
            }
            catch (Exception e)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", e);
            }               
        }
        private void UnRegisterEvent()
        {
            try
            {
                if (solradexGainTuning != null && solradexGainTuning.Tuning != null)
                {
                    // Removing a freshly created delegate works because removal matches on target
                    // and method rather than on the delegate instance.
                    solradexGainTuning.Tuning.IsOnLineChanged -= new EventHandler(Tuning_IsOnLineChanged);
                    solradexGainTuning.Tuning.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(Tuning_PropertyChanged);
                    solradexGainTuning.OnRemoveToolNode -= new EventHandler(SolradexGainTuning_OnRemoveToolNode);
                }
            }
            catch (Exception e)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", e);
            }               
        }
        #endregion

        #region 命令实现
        /// <summary>
        /// 惯量估算
        /// </summary>
        public void OnInertiaEstimateCommand()
        {
            try
            {
                // The window title is the device name followed by the localized inertia estimation
                // caption.
                string title = solradexGainTuning.Tuning.DeviceName + " " + UIFrameworkManager.LanguageManager.GetString("CMS_InertiaEstimation");

                // The dialog's view model receives this panel so it can reach the gain tuning
                // data.
                SolradexInertiaEstimationViewModel vm = new SolradexInertiaEstimationViewModel(this);
                this.solradexInertiaEstimationViewModel = vm;

                SolradexInertiaEstimationInfomView view = new SolradexInertiaEstimationInfomView();

                view.DataContext = vm;

                Window win = WindowService.CreateWindow(title, view);
                win.SizeToContent = SizeToContent.WidthAndHeight;
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                win.ResizeMode = ResizeMode.NoResize; //禁用大小配置与最大最小化按钮，关闭按钮仍有效

                // When the dialog's view model raises Canceled the window is closed; the IsEnabled
                // test skips the close when the window is disabled.
                if (vm != null) { vm.Canceled += (s, e) => { if (win != null && win.IsEnabled) win.Close(); }; }

                // ShowDialog blocks until the window closes, so this command does not return while
                // the estimation dialog is open.
                win.ShowDialog();
            }
            catch (Exception e)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", e);
            }
        }
        /// <summary>
        /// Passes the entered inertia ratio as text, the bandwidth as a 16-bit value and a fixed
        /// 1.0 to the model's calculation.
        /// </summary>
        public void OnGainComputeCommand()
        {
            try
            {
                if (solradexGainTuning != null)
                {
                    // Convert.ToInt16 throws on non-numeric text and on values above 32767, for
                    // example "40000" raises an OverflowException; the catch below logs it and no
                    // gains are computed.
                    Int16 bw = Convert.ToInt16(Bandwidth);

                    solradexGainTuning.CalculateGainParameter(InertiaRatio, 1.0, bw);
                }
                else SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null", null);
            }
            catch (Exception e)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", e);
            }
        }
        public void OnInertiaRatioWriteCommand()
        {

        }
        private void OnGainCommandResponseWriteCommand()
        {

        }
        /// <summary>
        /// Downloads gains, ARS mode and notch items in that order. Failures of single gain
        /// parameters are already listed by the steps themselves; this method only adds the overall
        /// success line.
        /// </summary>
        public void OnDownloadCommand()
        {
            // True here means no step has failed yet; the & operator keeps it true only when every
            // step returns true.
            bool iswithError = true;

            // The non-short-circuit &= still runs every later step after an earlier one fails.
            iswithError &= DownloadGainParmsToDevice();
            iswithError &= DownloadARSModeParmToDevice();
            // The notch step runs after the ARS mode step because its item count is chosen from
            // solradexGainTuning.ARSMode.
            iswithError &= DownloadNotchFilterItemFromDevice();

            // Example: gains true, ARS false, notch true gives false, so no success line is shown.
            if (iswithError)
            {
                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.INFORMATION, UIFrameworkManager.LanguageManager.GetString("BOP_MENU_DOWNLOAD") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_SUCCESSFUL"), ""));
                UIFrameworkManager.ErrorListManager.ShowLayout();
            }
        }
        /// <summary>
        /// Reads gains, ARS mode and notch items back through the model using the same
        /// all-must-succeed rule as the download command.
        /// </summary>
        public void OnUploadCommand()
        {
            bool iswithError = true;

            iswithError &= UploadGainParmsToDevice();
            iswithError &= UploadARSModeParmToDevice();
            iswithError &= UploadNotchFilterItemFromDevice();

            if (iswithError)
            {
                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.INFORMATION, UIFrameworkManager.LanguageManager.GetString("BOP_MENU_UPLOAD") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_SUCCESSFUL"), ""));
                UIFrameworkManager.ErrorListManager.ShowLayout();
            }
        }
        #endregion       

        #region 控件事件
        /// <summary>
        /// base.OnActivate runs only when both the model and its tuning are present; otherwise only
        /// a log entry is written.
        /// </summary>
        protected override void OnActivate()
        {
            try
            {
                if (solradexGainTuning != null && solradexGainTuning.Tuning != null)
                {
                    base.OnActivate();

                    // Raising the change makes the view reread the mode each time the panel
                    // becomes active.
                    this.RaisePropertyChanged(() => GainTuningMode);

                    //激活时监控notchParam，且ARSMode不为OFF才监控
                    if (solradexGainTuning.Tuning.IsConnected && !isMonitor && solradexGainTuning.ARSMode != AutoResonanceSuppressionMode.OFF)
                    {
                        // The !isMonitor test above skips the request while polling is already
                        // marked as running.
                        MonitorNotchParamFromDevice();
                    }
                }
                else
                {
                    if (solradexGainTuning == null) SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null", null);
                    else if (solradexGainTuning.Tuning == null) SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null", null);
                }                   
            }
            catch (Exception e)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", e);
            }
        }
        /// <summary>
        /// isMonitor is cleared first so a running poll loop stops at its next check; the view is
        /// then told to close, and OnDispose releases subscriptions, the dialog view model and the
        /// thread.
        /// </summary>
        protected override void OnClosed()
        {
            isMonitor = false;

            //向View发起关闭通知
            if (Canceled != null) { Canceled(null, null); }

            OnDispose();

            base.OnClosed();
        }
        #endregion

        #region 事件响应
        /// <summary>
        /// Starts polling when the device comes online and aborts the poller when it goes offline;
        /// MonitorNotchParamFromDevice itself still checks the ARS mode.
        /// </summary>
        private void Tuning_IsOnLineChanged(object sender, EventArgs e)
        {
            try
            {
                if (solradexGainTuning != null && solradexGainTuning.Tuning != null)
                {
                    if (solradexGainTuning.Tuning.IsConnected)
                    {
                        MonitorNotchParamFromDevice();
                    }
                    else
                    {
                        if (notchParamThread != null) { notchParamThread.Abort(); notchParamThread = null; }
                    }
                }
                else
                {
                    if (solradexGainTuning == null) SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null", null);
                    else if (solradexGainTuning.Tuning == null) SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        /// Only a change named exactly "ARSMode" matters: a mode other than OFF requests polling
        /// and OFF aborts the poller. The mode is read from solradexGainTuning, not from the event
        /// arguments.
        /// </summary>
        private void Tuning_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                if (e != null && solradexGainTuning != null && solradexGainTuning.Tuning != null)
                {
                    if (e.PropertyName == "ARSMode")
                    {
                        if (solradexGainTuning.ARSMode != AutoResonanceSuppressionMode.OFF) MonitorNotchParamFromDevice();
                        else
                        {
                            if (notchParamThread != null) { notchParamThread.Abort(); notchParamThread = null; }
                        }                                         
                    }  
                }
                else
                {
                    if (solradexGainTuning == null) SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null", null);
                    else if (solradexGainTuning.Tuning == null) SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        /// Closes the panel when the model reports its tool node removed, then runs OnClosed so
        /// polling stops and the events are unsubscribed.
        /// </summary>
        private void SolradexGainTuning_OnRemoveToolNode(object sender, EventArgs e)
        {
            Close();
            OnClosed();
        }
        #endregion

        #region 事件触发
        /// <summary>
        /// Starts one background poller when none exists, the device is connected and the ARS mode
        /// is not OFF; otherwise it only sets isMonitor.
        /// </summary>
        private void MonitorNotchParamFromDevice()
        {
            try
            {
                if (solradexGainTuning != null && solradexGainTuning.Tuning != null)
                {
                    // isMonitor is set before the test so the new thread's loop condition holds on
                    // its first check; it stays set even when no thread is started.
                    isMonitor = true;

                    // 必须唯一性监控, 防止此线程被overlap多次调用
                    if (notchParamThread == null && isMonitor && solradexGainTuning.Tuning.IsConnected && solradexGainTuning.ARSMode != AutoResonanceSuppressionMode.OFF)
                    {
                        // The loop reads the fields on every pass instead of taking copies, so
                        // changes made by the UI thread to isMonitor, connection state or ARS mode
                        // take effect at the next check.
                        notchParamThread = new Thread(new ThreadStart(() =>
                            {
                                while (isMonitor && solradexGainTuning.Tuning.IsConnected && solradexGainTuning.ARSMode != AutoResonanceSuppressionMode.OFF)
                                {
                                    //Notch 1不监控
                                    for (int i = 1; i < solradexGainTuning.NotchFilterItems.Count; i++)
                                    {
                                        NotchFilterItem notchFilterItem = solradexGainTuning.NotchFilterItems[i];

                                        // Each item rechecks all three conditions, so a disconnect
                                        // or ARS OFF stops a pass midway; a null item also ends
                                        // the pass and skips the items after it until the next
                                        // 30-second round.
                                        if (notchFilterItem != null && isMonitor && solradexGainTuning.Tuning.IsConnected && solradexGainTuning.ARSMode != AutoResonanceSuppressionMode.OFF)
                                        {
                                            solradexGainTuning.MonitorNotchFilterItemFromDevice(notchFilterItem);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    Thread.Sleep(30000); // 每30秒監測一次
                                }

                                // Reached only when the loop condition fails on its own; clearing
                                // isMonitor lets OnActivate request polling again.
                                isMonitor = false;
                            }));

                        // As a background thread the poller does not keep the process alive when
                        // the application exits.
                        notchParamThread.IsBackground = true;
                        notchParamThread.Start();
                    }
                }
                else
                {
                    if (solradexGainTuning == null) SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null", null);
                    else if (solradexGainTuning.Tuning == null) SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null", null);
                }
            }
            catch (Exception e)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", e);
            }
        }
        /// <summary>
        /// Returns true only when every entry of GainParms was read successfully. A null entry is
        /// logged but not counted, so it alone makes the result false. Example: five parameters
        /// with one failure give successCount 4, not 5, so the result is false and one error line
        /// names that parameter's Id.
        /// </summary>
        public bool UploadGainParmsToDevice()
        {
            bool iswithError = false;

            try
            {
                if (this.GainParms != null && this.GainParms.Count > 0 && solradexGainTuning != null && solradexGainTuning.Tuning != null)
                {
                    int successCount = 0;

                    foreach (SolradexGainParm param in this.GainParms)
                    {
                        if (param != null)
                        {
                            bool s = solradexGainTuning.Tuning.UploadSolradexConfigParmFromDevice(param.ConfigParm);

                            if (s) successCount++;
                            else
                            {
                                // Each failure is listed and the error list shown at once, so
                                // several failures produce several entries during a single
                                // command.
                                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.ERROR, UIFrameworkManager.LanguageManager.GetString("BOP_MENU_UPLOAD") + " " + param.ConfigParm.Id + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                                UIFrameworkManager.ErrorListManager.ShowLayout();
                            }
                        }
                        else SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "param is null", null);
                    }

                    if (successCount == this.GainParms.Count) iswithError = true;
                }
                else
                {
                    // An empty GainParms with a valid model matches none of these checks, so
                    // nothing is logged and false is returned.
                    if (GainParms == null) SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "GainParms is null", null);
                    if (solradexGainTuning == null) SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null", null);
                    else if (solradexGainTuning.Tuning == null) SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null", null);
                }               
            }
            catch (Exception e)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", e);
            }                   

            return iswithError;
        }
        /// <summary>
        /// The flag passed as true is forwarded unchanged to the model.
        /// </summary>
        public bool UploadARSModeParmToDevice()
        {
            bool iswithError = false;

            try
            {
                if (solradexGainTuning != null)
                {
                    // Returns whatever SolradexGainTuning reports for the ARS mode read, or false if
                    // solradexGainTuning is null or the call throws.
                    iswithError = solradexGainTuning.UploadARSModeParmFromDevice(true);
                }
                else SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null", null);
            }
            catch (Exception e)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", e);
            }

            return iswithError;
        }
        /// <summary>
        /// Reads every notch item starting at index 0, unlike the poller which skips index 0.
        /// Because of &amp;=, every item is attempted even after one fails, and the result is the
        /// AND of all item results.
        /// </summary>
        public bool UploadNotchFilterItemFromDevice()
        {
            bool iswithError = false;

            try
            {
                if (solradexGainTuning != null)
                {
                    if (solradexGainTuning.NotchFilterItems != null && solradexGainTuning.NotchFilterItems.Count > 0)
                    {
                        bool allOk = true;
                        for (int i = 0; i < solradexGainTuning.NotchFilterItems.Count; i++)
                        {
                            NotchFilterItem notchFilter = solradexGainTuning.NotchFilterItems[i];

                            if (notchFilter != null)
                            {
                                allOk &= solradexGainTuning.UploadNotchFilterItemFromDevice(notchFilter);
                                // The result follows allOk only after a non-null item has been
                                // processed, so a list holding only nulls returns false.
                                iswithError = allOk;
                            }
                        }
                    }
                    else SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning.NotchFilterItems is null", null);
                }
                else SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null", null);
            }
            catch (Exception e)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", e);
            }

            return iswithError;
        }
        /// <summary>
        /// Mirror of UploadGainParmsToDevice that writes each configuration parameter instead of
        /// reading it; the same counting rule applies, so one failure or null entry makes the
        /// result false.
        /// </summary>
        public bool DownloadGainParmsToDevice()
        {
            bool iswithError = false;

            try
            {
                if (this.GainParms != null && this.GainParms.Count > 0 && solradexGainTuning != null && solradexGainTuning.Tuning != null)
                {
                    int successCount = 0;

                    foreach (SolradexGainParm param in this.GainParms)
                    {
                        if (param != null)
                        {
                            bool s = solradexGainTuning.Tuning.DownloadSolradexConfigParmToDevice(param.ConfigParm);

                            if (s) successCount++;
                            else
                            {
                                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.ERROR, UIFrameworkManager.LanguageManager.GetString("BOP_MENU_DOWNLOAD") + " " + param.ConfigParm.Id + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                                UIFrameworkManager.ErrorListManager.ShowLayout();
                            }
                        }
                        else SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "param is null", null);
                    }

                    // Every listed parameter must succeed: 4 of 5 returns false.
                    if (successCount == this.GainParms.Count) iswithError = true;
                }
                else
                {
                    if (GainParms == null) SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "GainParms is null", null);
                    if (solradexGainTuning == null) SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null", null);
                    else if (solradexGainTuning.Tuning == null) SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null", null);
                }               
            }
            catch (Exception e)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", e);
            }              

            return iswithError;
        }
        public bool DownloadARSModeParmToDevice()
        {
            bool iswithError = false;

            try
            {
                if (solradexGainTuning != null)
                {
                    // False when solradexGainTuning is null or the write throws. Otherwise the result
                    // comes from SolradexGainTuning.
                    iswithError = solradexGainTuning.DownloadARSModeParmToDevice();
                }
                else SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null", null);
            }
            catch (Exception e)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", e);
            }

            return iswithError;
        }
        /// <summary>
        /// Writes the leading notch items, how many depending on the ARS mode that
        /// DownloadARSModeParmToDevice has just handled. Every chosen item is attempted even after
        /// a failure, and the result is true only when all of them succeed.
        /// </summary>
        public bool DownloadNotchFilterItemFromDevice()
        {
            bool iswithError = false;

            try
            {
                if (solradexGainTuning != null)
                {
                    int notchCount;

                    // With ARS OFF items 0, 1 and 2 are written; with any other mode only item 0,
                    // the item the poller never reads.
                    if (solradexGainTuning.ARSMode == AutoResonanceSuppressionMode.OFF)
                    {
                        notchCount = 3;
                    }
                    else
                    {
                        notchCount = 1;
                    }

                    // The list must hold at least notchCount items: with ARS OFF and only two
                    // items nothing is written, the message below is logged although the list is
                    // not null, and false is returned.
                    if (solradexGainTuning.NotchFilterItems != null && solradexGainTuning.NotchFilterItems.Count > 0 && notchCount <= solradexGainTuning.NotchFilterItems.Count)
                    {
                        bool allOk = true;
                        for (int i = 0; i < notchCount; i++)
                        {
                            NotchFilterItem notchFilter = solradexGainTuning.NotchFilterItems[i];

                            if (notchFilter != null)
                            {
                                allOk &= solradexGainTuning.DownloadNotchFilterItemFromDevice(notchFilter);
                                // As in the upload step, the result stays false when every chosen
                                // item is null.
                                iswithError = allOk;
                            }
                        }
                    }
                    else SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning.NotchFilterItems is null", null);
                }
                else SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null", null);
            }
            catch (Exception e)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", e);
            }

            return iswithError;
        }
        #endregion
    }
}
