/*
 * Backs the gain-tuning panel for one device: it wraps a SolradexGainTuning, fills default inertia
 * ratio, bandwidth and rigidity, copies the gain parameters into a bindable collection, reads the
 * allowed ranges, and only then subscribes to the tuning object's events. Download and Upload each
 * run three steps in a fixed order (gain parameters, ARS mode, notch filters) and show one success
 * message only when all three report true. A background thread polls notch filter items every 30
 * seconds while the device is connected, ARS mode is not Disable and isMonitor is set. Activation,
 * an online change and an ARSMode change start that thread; disconnect, ARS Disable and dispose
 * stop it. Closing raises Canceled, then disposes, which unsubscribes and clears
 * solradexGainTuning.
 */
#region Using Directives
using PelreLin.DranoVel.Solradex.Function;
using PelreLin.DranoVel.Solradex.Function.Tuning;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
#endregion


namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    /// <summary>
    /// 增益調整視窗類別
    /// </summary>
    public class SolradexGainTuningViewModel : DeviceDocumentPanel
    {
        #region 成員變數

        /// <summary>
        /// 增益調整類別        
        /// </summary>
        private SolradexGainTuning solradexGainTuning;

        /// <summary>
        /// 慣量估算視窗
        /// </summary>
        private SolradexInertiaEstimationViewModel solradexInertiaEstimationViewModel;

        /// <summary>
        /// 增益項目類別容器
        /// </summary>
        private ObservableCollection<SolradexGainParm> gainParms = new ObservableCollection<SolradexGainParm>();

        /// <summary>
        /// 開始慣量估算指令
        /// </summary>
        private ICommand inertiaEstimateCommand;

        /// <summary>
        /// 增益計算指令
        /// </summary>
        private ICommand gainComputeCommand;

        /// <summary>
        /// 寫入整體慣量比指令
        /// </summary>
        private ICommand inertiaRatioWriteCommand;

        /// <summary>
        /// 寫入周期回覆頻寬指令
        /// </summary>
        private ICommand gainCommandResponseWriteCommand;

        /// <summary>
        /// 下載指令
        /// </summary>
        private ICommand downloadCommand;

        /// <summary>
        /// 上傳指令
        /// </summary>
        private ICommand uploadCommand;

        /// <summary>
        /// 最小頻寬
        /// </summary>
        private string minBandwidth;

        /// <summary>
        /// 最大頻寬
        /// </summary>
        private string maxBandwidth;

        /// <summary>
        /// 是否持續監控
        /// </summary>
        private bool isMonitor = false;

        /// <summary>
        /// 最小剛性
        /// </summary>
        private string minRigidHolding;

        /// <summary>
        /// 最大剛性
        /// </summary>
        private string maxRigidHolding;

        /// <summary>
        /// 監控陷波器資訊執行緒
        /// </summary>
        private Thread notchParamThread;
                
        #endregion

        #region 公開屬性

        /// <summary>
        /// 增益項目類別容器
        /// </summary>
        public ObservableCollection<SolradexGainParm> GainParms => gainParms;

        /// <summary>
        /// 調整物件
        /// </summary>
        public SolradexTuning Tuning
        {
            // Bindings see null both when the constructor received no gain tuning and after
            // OnDispose has cleared solradexGainTuning, so anything bound to Tuning must tolerate
            // null.
            get
            {
                if(solradexGainTuning != null)
                {
                    return this.solradexGainTuning.Tuning;
                }
                return null;
            }
        }

        /// <summary>
        /// 增益調整類別
        /// </summary>
        public SolradexGainTuning GainTuning => this.solradexGainTuning;

        /// <summary>
        /// 增益調整模式
        /// </summary>
        public GainTuningMode GainTuningMode
        {
            // The value lives in the base class property store; this class never assigns it, and
            // OnActivate only raises a change notification so bound controls re-read it.
            get { return this.GetProperty(() => this.GainTuningMode); }
            set { this.SetProperty(() => this.GainTuningMode, value); }
        }

        /// <summary>
        /// 整體慣量比
        /// </summary>
        public string InertiaRatio
        {
            get { return this.GetProperty(() => this.InertiaRatio); }
            set
            {
                this.SetProperty(() => this.InertiaRatio, value);
                // GainComputeButtonEnable is a computed property with no backing store, so every
                // input it reads must raise its change here or a bound button keeps a stale
                // enabled state.
                RaisePropertyChanged(() => GainComputeButtonEnable);
            }
        }

        /// <summary>
        /// 周期回覆頻寬
        /// </summary>
        public string Bandwidth
        {
            get { return this.GetProperty(() => this.Bandwidth); }
            set
            {
                this.SetProperty(() => this.Bandwidth, value);
                // Bandwidth is the value range-checked against MinBandwidth and MaxBandwidth in
                // GainComputeButtonEnable, so the enable flag is re-announced on each edit.
                RaisePropertyChanged(() => GainComputeButtonEnable);
            }
        }

        /// <summary>
        /// 頻寬最小值
        /// </summary>
        public string MinBandwidth => this.minBandwidth;

        /// <summary>
        /// 頻寬最大值
        /// </summary>
        public string MaxBandwidth => this.maxBandwidth;

        /// <summary>
        /// 增益計算按鈕是否啟用
        /// </summary>
        public bool GainComputeButtonEnable
        {
            // True only when Bandwidth, InertiaRatio and CurrentRigidHolding are all non-empty,
            // Bandwidth parses as an unsigned 16-bit number inside MinBandwidth..MaxBandwidth
            // inclusive, and CurrentRigidHolding parses as a double inside
            // MinRigidHolding..MaxRigidHolding inclusive. InertiaRatio is only checked for being
            // non-empty. Example with range "10".."1000" and "0.5".."2.0": defaults "100" and
            // "1.0" give true, Bandwidth "5" gives false, and "-3" fails the unsigned parse and
            // gives false.
            get
            {
                //輸入值是否有效
                if (!String.IsNullOrEmpty(this.Bandwidth) && !String.IsNullOrEmpty(this.InertiaRatio) && !String.IsNullOrEmpty(this.CurrentRigidHolding.ToString()))
                {
                    ushort U16 = 0;
                    double Db = 0.0d;
                    // The || chain short-circuits, so the range comparisons run only after both
                    // parses have succeeded; a failed parse returns false before any bound is
                    // parsed.
                    if (!ushort.TryParse(this.Bandwidth, out U16) || !double.TryParse(this.CurrentRigidHolding, out Db) ||
                        U16 < Int32.Parse(this.MinBandwidth) || U16 > Int32.Parse(this.MaxBandwidth) || 
                        Db < double.Parse(this.MinRigidHolding) || Db > double.Parse(this.MaxRigidHolding))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 剛性最小值
        /// </summary>
        public string MinRigidHolding => this.minRigidHolding;

        /// <summary>
        /// 剛性最大值
        /// </summary>
        public string MaxRigidHolding => this.maxRigidHolding;

        /// <summary>
        /// 現有剛性
        /// </summary>
        public string CurrentRigidHolding
        {
            // Rigidity is stored as text, parsed with double.TryParse in both the enable check and
            // OnGainComputeCommand.
            get { return this.GetProperty(() => this.CurrentRigidHolding); }
            set
            {
                this.SetProperty(() => this.CurrentRigidHolding, value);
                // Re-announces the enable flag because CurrentRigidHolding is the second value
                // range-checked there.
                RaisePropertyChanged(() => GainComputeButtonEnable);
            }
        }
        /// <summary>
        /// 剛性範圍顯示與否
        /// </summary>
        public bool RangeInfoVisibility => string.Equals(MinRigidHolding, MaxRigidHolding);
        /// <summary>
        /// 開始慣量估算指令
        /// </summary>
        public ICommand InertiaEstimateCommand => this.inertiaEstimateCommand ?? (this.inertiaEstimateCommand = DelegateCommandFactory.Create(this.OnInertiaEstimateCommand));

        /// <summary>
        /// 增益計算指令
        /// </summary>
        public ICommand GainComputeCommand => this.gainComputeCommand ?? (this.gainComputeCommand = DelegateCommandFactory.Create(this.OnGainComputeCommand));

        /// <summary>
        /// 寫入整體慣量比指令
        /// </summary>
        public ICommand InertiaRatioWriteCommand => this.inertiaRatioWriteCommand ?? (this.inertiaRatioWriteCommand = DelegateCommandFactory.Create(this.OnInertiaRatioWriteCommand));

        /// <summary>
        /// 寫入周期回覆頻寬指令
        /// </summary>
        public ICommand GainCommandResponseWriteCommand => this.gainCommandResponseWriteCommand ?? (this.gainCommandResponseWriteCommand = DelegateCommandFactory.Create(this.OnGainCommandResponseWriteCommand));

        /// <summary>
        /// 下載指令
        /// </summary>
        public ICommand DownloadCommand => this.downloadCommand ?? (this.downloadCommand = DelegateCommandFactory.Create(this.OnDownloadCommand));

        /// <summary>
        /// 上傳指令
        /// </summary>
        public ICommand UploadCommand => this.uploadCommand ?? (this.uploadCommand = DelegateCommandFactory.Create(this.OnUploadCommand));

        /// <summary>
        /// 取消視窗
        /// </summary>
        public event EventHandler Canceled;
        #endregion

        #region 建構函式

        /// <summary>
        /// 增益調整視窗類別建構式
        /// </summary>
        /// <param name="gainTuning">Asd增益調整類別</param>
        public SolradexGainTuningViewModel(SolradexGainTuning gainTuning)
        {
            try
            {
                // With a null argument no field is set and no event is subscribed; the object
                // still exists, and its handlers and commands then take their null branches and
                // log.
                if (gainTuning != null)
                {
                    this.solradexGainTuning = gainTuning;
                    Key = "CMS_GainTuning";
                    // If gainTuning.Tuning is null, this read throws. The catch below logs it, and
                    // the remaining defaults, range limits and event subscription are all skipped.
                    Device = solradexGainTuning.Tuning.Device;
                    //整體慣量比設定為0.0
                    this.InertiaRatio = "0" + UIFrameworkManager.LanguageManager.CurrentDecimalSeparator + "0";
                    //周期回覆頻寬設定為100
                    this.Bandwidth = "100".ToString();
                    //現有剛性設定為1.0
                    this.CurrentRigidHolding = (1.0d).ToString("#0.0");
                    //初始化增益參數
                    this.InitGainParms();
                    //初始化周期回覆頻寬最大最小值
                    this.InitMinMaxBandwidth();
                    //初始化剛性最大最小值
                    this.InitMinMaxRigidHolding();

                    // Subscribing is the last step, so any IsOnLineChanged or PropertyChanged
                    // notification arrives after solradexGainTuning and the default values are in
                    // place.
                    this.RegisterEvent();
                }
                else
                {
                    // Reported to the log instead of thrown, so the caller always receives an
                    // instance, even an empty one.
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "gainTuning is null");
                }
            }
            catch (Exception ex)
            {
                // Any exception during setup is logged and swallowed, which can leave the view
                // model partly initialized: for example, defaults set but no event subscription.
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 釋放解構函式
        /// </summary>
        protected override void OnDispose()
        {
            //取消註冊事件
            this.UnRegisterEvent();
            // UnRegisterEvent has already run at this point, while solradexGainTuning was still
            // set, because it reaches every event through that reference. The child estimation
            // view model is closed before its reference is dropped.
            if(solradexInertiaEstimationViewModel != null)
            {
                solradexInertiaEstimationViewModel.OnClose();
                solradexInertiaEstimationViewModel = null;
            }

            // After this, the GainParms property returns null, so the gain upload and download
            // paths log "GainParms is null" and return false.
            gainParms = null;
            inertiaEstimateCommand = null;
            gainComputeCommand = null;
            inertiaRatioWriteCommand = null;
            gainCommandResponseWriteCommand = null;
            downloadCommand = null;
            uploadCommand = null;
            minBandwidth = null;
            maxBandwidth = null;
            // Stops the notch polling thread so it no longer reads solradexGainTuning after that
            // field is cleared below.
            if(notchParamThread != null)
            {
                notchParamThread.Abort();
                notchParamThread = null;
            }
            // Clearing InertiaRatio and Bandwidth also raises GainComputeButtonEnable, which now
            // evaluates to false because the strings are empty.
            this.InertiaRatio = null;
            this.Bandwidth = null;
            // From here on, every handler and command falls into its "solradexGainTuning is null"
            // branch and only logs.
            this.solradexGainTuning = null;

            // Dropping all Canceled subscribers keeps any later Canceled invoke from reaching
            // them; OnClosed raises Canceled before calling this method for that reason.
            Canceled = null;
            // The base cleanup runs last, after this class has released its own references and the
            // polling thread.
            base.OnDispose();

        }

        /// <summary>
        /// 解構函式
        /// </summary>
        ~SolradexGainTuningViewModel()
        {
            // The finalizer runs the same cleanup path as an explicit dispose.
            this.OnDispose();
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 初始化增益參數容器
        /// </summary>
        private void InitGainParms()
        {
            // Any failure is logged rather than thrown, so the constructor continues with the
            // range setup afterwards.
            try
            {
                if (this.gainParms != null)
                {
                    if (this.solradexGainTuning != null)
                    {
                        // Clearing first lets this run more than once without duplicating entries.
                        // The collection reflects the source list only at the moment of the call;
                        // later changes to solradexGainTuning.GainParms appear only if this method
                        // runs again.
                        this.gainParms.Clear();
                        foreach (SolradexGainParm parmConfig in this.solradexGainTuning.GainParms)
                        {
                            // Source order is kept, and the upload and download loops walk the
                            // parameters in the same order.
                            this.gainParms.Add(parmConfig);
                        }
                    }
                    else
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                    }

                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "gainParms is null");
                }
            }
            catch (Exception ex)
            {                
                SolradexTuning.WriteErrorLogMessage(true,true ,"[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 初始化周期回覆頻寬最大最小值
        /// </summary>
        private void InitMinMaxBandwidth()
        {
            try
            {
                if (this.solradexGainTuning != null)
                {
                    // The limits are kept as the strings the gain tuning supplies;
                    // GainComputeButtonEnable converts them with Int32.Parse on each evaluation.
                    this.minBandwidth = solradexGainTuning.MinBandwidth;
                    this.maxBandwidth = solradexGainTuning.MaxBandwidth;
                }
                else
                {
                    // Empty strings stand for "no known range" when there is no gain tuning.
                    this.minBandwidth = String.Empty;
                    this.maxBandwidth = String.Empty;
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 初始化剛性最大最小值
        /// </summary>
        private void InitMinMaxRigidHolding()
        {
            try
            {
                if (this.solradexGainTuning != null)
                {
                    //剛性最大最小值
                    this.minRigidHolding = solradexGainTuning.MinRigidHolding.ToString("#0.0");
                    // "#0.0" gives one decimal and always a leading digit: for example, 12.34
                    // becomes "12.3" and 0.5 becomes "0.5". The enable check compares against
                    // these rounded strings, not the raw doubles.
                    this.maxRigidHolding = solradexGainTuning.MaxRigidHolding.ToString("#0.0");
                }
                else
                {
                    // Both limits become "0", so when there is no gain tuning the enable check
                    // accepts only a rigidity of exactly 0.
                    this.minRigidHolding = (0.0d).ToString();
                    this.maxRigidHolding = (0.0d).ToString();
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 註冊目前agt事件
        /// </summary>
        private void RegisterEvent()
        {
            try
            {
                // Both the gain tuning and its Tuning object are needed, because two events live
                // on Tuning and one on the gain tuning. UnRegisterEvent removes the same three
                // handlers; the constructor calls this method only once.
                if (this.solradexGainTuning != null && this.solradexGainTuning.Tuning != null)
                {
                    // Connection changes start or stop notch polling through
                    // Tuning_IsOnLineChanged.
                    this.solradexGainTuning.Tuning.IsOnLineChanged += this.Tuning_IsOnLineChanged;
                    // Property changes are filtered in Tuning_PropertyChanged down to ARSMode,
                    // which switches notch polling on or off.
                    this.solradexGainTuning.Tuning.PropertyChanged += Tuning_PropertyChanged;

                    //移除此工具節點註冊移除節點
                    solradexGainTuning.OnRemoveToolNode += SolradexGainTuning_OnRemoveToolNode;
                }
                else
                {
                    // The log names whichever reference was missing, so the two cases can be told
                    // apart.
                    if (this.solradexGainTuning == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                    }
                    else
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null");
                    }
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 取消註冊目前agt事件
        /// </summary>
        private void UnRegisterEvent()
        {
            try
            {
                // Unlike RegisterEvent, missing references are passed over silently here, since
                // OnDispose can run on an instance that never subscribed.
                if (this.solradexGainTuning != null && this.solradexGainTuning.Tuning != null)
                {
                    this.solradexGainTuning.Tuning.IsOnLineChanged -= this.Tuning_IsOnLineChanged;
                    this.solradexGainTuning.Tuning.PropertyChanged -= Tuning_PropertyChanged;

                    //移除此工具節點註冊移除節點
                    solradexGainTuning.OnRemoveToolNode -= SolradexGainTuning_OnRemoveToolNode;
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }


        /// <summary>
        /// 開始慣量估算指令
        /// </summary>
        public void OnInertiaEstimateCommand()
        {
            try
            {
                // There is no null check on this path. With no gain tuning, this line throws, the
                // catch logs it, and no window opens.
                string windowTitle = solradexGainTuning.Tuning.DeviceName + " " + UIFrameworkManager.LanguageManager.GetString("CMS_InertiaEstimation");
                // A new child view model is built on each invocation and replaces the field, so
                // OnDispose closes only the most recent one. The child receives this panel as its
                // owner.
                this.solradexInertiaEstimationViewModel = new SolradexInertiaEstimationViewModel(this);
                SolradexInertiaEstimationInfomView windowContent = new SolradexInertiaEstimationInfomView();
                windowContent.DataContext = solradexInertiaEstimationViewModel;
                // The view's DataContext is set before the window is created, so its bindings
                // resolve against the new child view model.
                var win = WindowService.CreateWindow(windowTitle, windowContent);
                // Sized to its content, centred on screen and not resizable.
                win.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                win.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                win.ResizeMode = System.Windows.ResizeMode.NoResize;
                if (solradexInertiaEstimationViewModel != null)
                {
                    // When the child raises Canceled, the window is closed only if it is still
                    // enabled.
                    solradexInertiaEstimationViewModel.Canceled += (s, e) =>
                    {
                        if (win != null && win.IsEnabled)
                        {
                            win.Close();
                        }
                    };
                }
                // ShowDialog is modal and blocks this command until the window closes.
                win.ShowDialog();
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
            
        }

        /// <summary>
        /// 增益計算指令
        /// </summary>
        public void OnGainComputeCommand()
        {
            // Errors are logged, and bad input is shown to the user in the output messages list.
            try
            {
                if (this.solradexGainTuning != null)
                {
                    Int16 C16 = 0;
                    double Db = 0.0d;
                    // Bandwidth is parsed as a signed 16-bit number and rigidity as a double;
                    // InertiaRatio is passed on as its raw string. Example: "100" and "1.0" become
                    // 100 and 1.0; "abc" for either one goes to the error branch and nothing is
                    // calculated.
                    if (Int16.TryParse(this.Bandwidth, out C16) && double.TryParse(this.CurrentRigidHolding, out Db))
                    {
                        solradexGainTuning.CalculateGainParameter(this.InertiaRatio, Db, C16);
                    }
                    else
                    {
                        //計算失敗
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_GAIN_TUNING_COMPUTE_GAIN") +
                           " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                        // Brings the output messages list forward so the failure entry added just
                        // above is visible.
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.OutputMessages);
                    }
                }
                else
                {
                    // A disposed or uninitialised panel only logs and does nothing.
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 寫入整體慣量比指令
        /// </summary>
        public void OnInertiaRatioWriteCommand()
        {

        }

        /// <summary>
        /// 寫入周期回覆頻寬指令
        /// </summary>
        private void OnGainCommandResponseWriteCommand()
        {

        }

        /// <summary>
        /// 下載指令
        /// </summary>
        public void OnDownloadCommand()
        {
            // The &= operator does not short-circuit, so all three downloads run even when an
            // earlier one fails. Example: gain false, ARS true, notch true gives false, and no
            // success message.
            var isSucess = true;

            // The gain step adds its own error entries for each parameter that fails.
            isSucess &= this.DownloadGainParmsToDevice();

            // The ARS step reports only to the log when there is no gain tuning.
            isSucess &= this.DownloadARSModeParmToDevice();

            // The notch step writes one or three filter items depending on the ARS mode.
            isSucess &= this.DownloadNotchFilterItemFromDevice();

            // The success entry appears only when all three returned true; a partial failure adds
            // no summary entry here.
            if (isSucess)
            {
                //所有參數皆下載成功
                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Success, UIFrameworkManager.LanguageManager.GetString("BOP_MENU_DOWNLOAD") +
                     " " + UIFrameworkManager.LanguageManager.GetString("BOP_SUCCESSFUL"), ""));
                // Shows the list holding the success entry just added.
                UIFrameworkManager.ErrorListManager.ShowLayout();
            }
        }

        /// <summary>
        /// 上傳指令
        /// </summary>
        public void OnUploadCommand()
        {
            // Same pattern as the download: three steps, each always run, with results combined by
            // &=.
            var isSucess = true;

            // Each failing gain parameter gets its own error entry inside this step.
            isSucess &= this.UploadGainParmsToDevice();

            // Any exception in the ARS step is logged and counts as false.
            isSucess &= this.UploadARSModeParmToDevice();

            // All notch filter items are included here, whatever the ARS mode.
            isSucess &= this.UploadNotchFilterItemFromDevice();

            // As with the download, a single success entry appears only when every step succeeded.
            if (isSucess)
            {
                //所有參數皆上傳成功
                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Success, UIFrameworkManager.LanguageManager.GetString("BOP_MENU_UPLOAD") +
                     " " + UIFrameworkManager.LanguageManager.GetString("BOP_SUCCESSFUL"), ""));
                // Shows the list holding the success entry.
                UIFrameworkManager.ErrorListManager.ShowLayout();
            }
        }
        #endregion

        #region 衍生類別

        /// <summary>
        /// 載入時
        /// </summary>
        protected override void OnActivate()
        {
            try
            {
                // Base activation runs only when both references are present; a disposed panel
                // only logs.
                if (this.solradexGainTuning != null && this.solradexGainTuning.Tuning != null)
                {
                    base.OnActivate();

                    // GainTuningMode is never assigned in this class, so raising it here makes
                    // bindings re-read the current value on each activation.
                    RaisePropertyChanged(() => GainTuningMode);

                    // The isMonitor check keeps a second activation from starting a new poll while
                    // one is already flagged as running.
                    if (this.solradexGainTuning.Tuning.IsConnected && !isMonitor && solradexGainTuning.ARSMode != AutoResonanceSuppressionMode.Disable)
                    {
                        this.MonitorNotchParamFromDevice();
                    }
                }
                else
                {
                    // The log names whichever reference was missing.
                    if (this.solradexGainTuning == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                    }
                    else if (solradexGainTuning.Tuning == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null");
                    }

                }
            }
            catch(Exception ex)
            {
                // Exceptions during activation are logged, not passed to the caller.
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 關閉時
        /// </summary>
        protected override void OnClosed()
        {
            //monitor flag close
            this.isMonitor = false;
            // Canceled is raised before OnDispose because OnDispose clears the event; raised
            // afterwards it would reach no one. It is raised with null sender and null args, so
            // handlers must not rely on either.
            Canceled?.Invoke(null, null);
            // Disposal unsubscribes from the tuning events and stops the polling thread before the
            // base close logic runs.
            this.OnDispose();
            // Base close logic runs only after this class has released its own references and
            // stopped the poller.
            base.OnClosed();
        }

        #endregion

        #region 事件
        /// <summary>
        /// 連線狀態改變事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tuning_IsOnLineChanged(object sender, EventArgs e)
        {
            try
            {
                // Once the panel has been disposed, solradexGainTuning is null and this handler
                // only logs.
                if (this.solradexGainTuning != null && this.solradexGainTuning.Tuning != null)
                {
                    // On reconnect, MonitorNotchParamFromDevice starts a poller only if none
                    // exists and ARS is not Disable.
                    if (this.solradexGainTuning.Tuning.IsConnected == true)
                    {
                        this.MonitorNotchParamFromDevice();
                    }
                    else
                    {
                        // On disconnect, the thread is stopped and its reference cleared, so the
                        // next connect can create a new one.
                        if (notchParamThread != null)
                        {
                            notchParamThread.Abort();
                            notchParamThread = null;
                        }
                    }
                }
                else
                {
                    if (this.solradexGainTuning == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                    }
                    else if (solradexGainTuning.Tuning == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null");
                    }
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// Tuning發生改變事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tuning_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                // A null e with valid references takes the else branch, and neither log condition
                // is met there, so nothing is recorded.
                if (e != null && this.solradexGainTuning != null && this.solradexGainTuning.Tuning != null)
                {
                    // Only ARSMode changes matter here; every other property name is ignored.
                    if (e.PropertyName == "ARSMode")
                    {
                        // Any mode other than Disable starts polling; Disable stops the thread and
                        // clears it so a later mode change can start a new one.
                        if (this.solradexGainTuning.ARSMode != AutoResonanceSuppressionMode.Disable)
                        {
                            this.MonitorNotchParamFromDevice();
                        }
                        else
                        {
                            // Clearing the reference is what allows MonitorNotchParamFromDevice to
                            // create a thread again later.
                            if (notchParamThread != null)
                            {
                                notchParamThread.Abort();
                                notchParamThread = null;
                            }
                        }
                    }
                }
                else
                {
                    if (this.solradexGainTuning == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                    }
                    else if (solradexGainTuning.Tuning == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the event are logged so they do not escape into the raiser's
                // code.
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 移除工具節點尋求移除此工具節點事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SolradexGainTuning_OnRemoveToolNode(object sender, EventArgs e)
        {
            //關閉視窗釋放資源
            this.Close();
            // OnClosed is called directly after Close, so Canceled is raised and the panel is
            // disposed, which also unsubscribes this handler.
            OnClosed();
        }

        /// <summary>
        /// 監控陷波器資訊
        /// </summary>
        private void MonitorNotchParamFromDevice()
        {
            try
            {
                // Polling needs both the gain tuning, for the notch items and the ARS mode, and
                // Tuning, for the connection state.
                if (this.solradexGainTuning != null && this.solradexGainTuning.Tuning != null)
                {                    
                    // The flag is set before the thread checks, so it stays true even when no
                    // thread is started because the device is offline or ARS is Disable.
                    this.isMonitor = true;
                    // A non-null notchParamThread means a poller already exists, which limits
                    // polling to one thread at a time.
                    if (this.notchParamThread == null && isMonitor)
                    {
                        if (this.solradexGainTuning.Tuning.IsConnected == true && solradexGainTuning.ARSMode!=AutoResonanceSuppressionMode.Disable)
                        {
                            notchParamThread = new Thread(() => 
                            {
                                // All three conditions are re-read on each pass, so clearing
                                // isMonitor, disconnecting or switching ARS to Disable ends the
                                // loop at the next check.
                                while (isMonitor && this.solradexGainTuning.Tuning.IsConnected == true && solradexGainTuning.ARSMode != AutoResonanceSuppressionMode.Disable)
                                {
                                    for (int i = 1; i < this.solradexGainTuning.NotchFilterItems.Count; i++)
                                    {
                                        var item = this.solradexGainTuning.NotchFilterItems[i];
                                        // The same conditions are checked again before each item,
                                        // and a null item also stops the current pass; the sleep
                                        // still follows.
                                        if (item != null && isMonitor && this.solradexGainTuning.Tuning.IsConnected == true && solradexGainTuning.ARSMode != AutoResonanceSuppressionMode.Disable)
                                        {
                                            // Each item is read through the gain tuning on this
                                            // background thread, not on the UI thread.
                                            solradexGainTuning.MonitorNotchFilterItemFromDevice(item);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    // There are 30 seconds between passes, so a stop requested
                                    // only through the flags takes effect once the sleep ends, up
                                    // to 30 seconds later.
                                    Thread.Sleep(30000);
                                }

                                // Runs only when the loop ends on its own, so the flag then
                                // reflects that polling has stopped.
                                this.isMonitor = false;
                            });
                            // As a background thread, it does not keep the process alive on exit.
                            this.notchParamThread.IsBackground = true;
                            // Started once here; stopping it is left to the flag checks in the
                            // loop or to the Abort calls in the dispose and event handlers.
                            this.notchParamThread.Start();

                        }
                    }
                }
                else 
                {
                    if (this.solradexGainTuning == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                    }
                    else if (solradexGainTuning.Tuning == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from creating or starting the thread are logged; the poller itself
                // runs outside this try block.
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 上傳增益參數至裝置上
        /// </summary>
        /// <returns></returns>
        public bool UploadGainParmsToDevice()
        {
            // The result stays false unless every entry in GainParms succeeds.
            bool isSuccess = false;
            try
            {
                // An empty collection falls into the else branch, and because every reference is
                // present there, nothing is logged and false is returned.
                if (this.GainParms != null && this.GainParms.Count > 0 && this.solradexGainTuning != null && this.solradexGainTuning.Tuning != null)
                {
                    int count = 0;
                    foreach (var param in this.GainParms)
                    {
                        if (param != null)
                        {
                            // Each parameter is sent to Tuning's
                            // UploadSolradexConfigParmFromDevice using its ConfigParm; a false
                            // result is reported and the loop continues with the next one.
                            if (this.solradexGainTuning.Tuning.UploadSolradexConfigParmFromDevice(param.ConfigParm) == true)
                            {
                                count++;
                            }
                            else
                            {
                                // Each failure gets its own error entry naming the parameter's
                                // ConfigParm Id, and the list is shown right away.
                                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_MENU_UPLOAD") +
                               " " + param.ConfigParm.Id + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                                UIFrameworkManager.ErrorListManager.ShowLayout();
                            }
                        }
                        else
                        {
                            // A null entry is logged, not counted, which alone makes the final
                            // count fall short.
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "param is null");
                        }
                    }

                    // Success means count equals the collection size. Example: with 5 parameters
                    // and one failure, count is 4, so false is returned.
                    if (count == this.GainParms.Count)
                    {
                        isSuccess = true;
                    }
                }
                else
                {
                    // Each missing reference gets its own log line; the two checks are
                    // independent.
                    if (this.GainParms == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "GainParms is null");
                    }

                    if (this.solradexGainTuning == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                    }
                    else if (solradexGainTuning.Tuning == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the loop early and returns false.
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
            return isSuccess;
        }

        /// <summary>
        /// 上傳ARS模式參數至裝置
        /// </summary>
        /// <returns></returns>
        public bool UploadARSModeParmToDevice()
        {
            // Stays false when there is no gain tuning or the call throws.
            bool isSuccess = false;
            try
            {
                if (this.solradexGainTuning != null)
                {
                    // The result of the ARS read is returned as-is. A null solradexGainTuning returns
                    // false.
                    isSuccess = this.solradexGainTuning.UploadARSModeParmFromDevice(true);
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
            return isSuccess;
        }

        /// <summary>
        /// 上傳陷波器參數至裝置上
        /// </summary>
        /// <returns></returns>
        public bool UploadNotchFilterItemFromDevice()
        {
            // With a missing or empty notch list, the result stays false.
            bool isSuccess = false;
            try
            {
                if (this.solradexGainTuning != null)
                {
                    if (solradexGainTuning.NotchFilterItems != null && solradexGainTuning.NotchFilterItems.Count > 0)
                    {
                        // Starts true and ANDs in each item's result, so one failure makes the
                        // whole step false while the remaining items are still processed. Example:
                        // 3 items with the second failing gives false, and the third is still
                        // uploaded.
                        isSuccess = true;
                        for (int i = 0; i < this.solradexGainTuning.NotchFilterItems.Count; i++)
                        {
                            var item = this.solradexGainTuning.NotchFilterItems[i];
                            // Null items are skipped and do not change the result.
                            if (item != null)
                            {
                                isSuccess &= this.solradexGainTuning.UploadNotchFilterItemFromDevice(item);
                            }
                        }
                    }
                    else
                    {
                        // Reached for both a null list and an empty one.
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning.NotchFilterItems is null");
                    }
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                }
            }
            catch (Exception ex)
            {
                // An exception ends the loop and returns false, even if earlier items succeeded.
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
            return isSuccess;
        }

        /// <summary>
        /// 將增益參數下載至裝置上
        /// </summary>
        /// <returns></returns>
        public bool DownloadGainParmsToDevice()
        {
            // Mirrors UploadGainParmsToDevice but writes through
            // DownloadSolradexConfigParmToDevice: all entries must succeed for true.
            bool isSuccess = false;
            try
            {
                // An empty collection again takes the else branch, logs nothing and returns false.
                if (this.GainParms != null && this.GainParms.Count > 0 && this.solradexGainTuning != null && this.solradexGainTuning.Tuning != null)
                {
                    int count = 0;
                    foreach (var param in this.GainParms)
                    {
                        if (param != null)
                        {
                            // A failing write does not stop the loop, so later parameters are
                            // still written.
                            if (this.solradexGainTuning.Tuning.DownloadSolradexConfigParmToDevice(param.ConfigParm) == true)
                            {
                                count++;
                            }
                            else
                            {
                                // Each failed parameter is reported by its ConfigParm Id, and the
                                // list is shown at once.
                                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_MENU_DOWNLOAD") +
                             " " + param.ConfigParm.Id + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                                UIFrameworkManager.ErrorListManager.ShowLayout();
                            }
                        }
                        else
                        {
                            // A null entry is logged and left uncounted, so the method returns
                            // false.
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "param is null");
                        }
                    }

                    // Example: 4 parameters all written gives count 4, which equals the size, so
                    // true is returned.
                    if (count == this.GainParms.Count)
                    {
                        isSuccess = true;
                    }
                }
                else
                {
                    // Each missing reference is logged separately.
                    if(this.GainParms == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "GainParms is null");
                    }

                    if (this.solradexGainTuning == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                    }
                    else if (solradexGainTuning.Tuning == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception returns false, whatever was already written.
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
            return isSuccess;
        }

        /// <summary>
        /// 將ARS模式參數下載至裝置上
        /// </summary>
        /// <returns></returns>
        public bool DownloadARSModeParmToDevice()
        {
            // Stays false when there is no gain tuning or the call throws.
            bool isSuccess = false;
            try
            {
                if (this.solradexGainTuning != null)
                {
                    // The result of the ARS write is returned as-is. A null solradexGainTuning returns
                    // false.
                    isSuccess = solradexGainTuning.DownloadARSModeParmToDevice();
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
            return isSuccess;
        }

        /// <summary>
        /// 將陷波器參數下載至裝置上
        /// </summary>
        /// <returns></returns>
        public bool DownloadNotchFilterItemFromDevice()
        {
            bool isSuccess = false;
            try
            {
                if (this.solradexGainTuning != null)
                {
                    int itemCount = 0;
                    // With ARS Disable, the first three notch items are written; in any other
                    // mode, only the first one is.
                    if (this.solradexGainTuning.ARSMode == AutoResonanceSuppressionMode.Disable)
                    {
                        itemCount = 3;
                    }
                    else
                    {
                        itemCount = 1;
                    }

                    // The list must hold at least itemCount entries. Example: ARS Disable with
                    // only 2 items takes the else branch, logs, and returns false without writing
                    // anything.
                    if (this.solradexGainTuning.NotchFilterItems != null && this.solradexGainTuning.NotchFilterItems.Count > 0  &&  itemCount <= this.solradexGainTuning.NotchFilterItems.Count)
                    {
                        // Starts true and ANDs each write's result, so one failure makes the step
                        // false while the remaining items are still written.
                        isSuccess = true;
                        for (int i = 0; i < itemCount; i++)
                        {
                            var item = this.solradexGainTuning.NotchFilterItems[i];
                            // Null items are skipped and do not affect the result.
                            if (item != null)
                            {
                                isSuccess &= this.solradexGainTuning.DownloadNotchFilterItemFromDevice(item);
                            }
                        }
                    }
                    else
                    {
                        // Reached for a null list, an empty list, or a list shorter than
                        // itemCount.
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning.NotchFilterItems is null");
                    }
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                }
            }
            catch (Exception ex)
            {
                // An exception returns false, even if some items were already written.
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
            return isSuccess;
        }

        #endregion
    }

}
