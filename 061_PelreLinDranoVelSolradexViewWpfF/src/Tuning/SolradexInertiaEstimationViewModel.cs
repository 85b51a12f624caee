/*
 * Runs the inertia estimation popup for a servo drive. It backs up and prepares drive parameters,
 * then lets the user switch the servo on, download acceleration, deceleration and jog speed
 * settings, capture two positions and start or stop a move between them. On close it restores the
 * backed-up parameters. Each device action goes through SolradexInertiaEstimation and its Tuning
 * object, and most results are folded into IsEnableInertiaEstimation, which also drives a
 * communication-failure counter. While the window is open, a worker thread polls alarm, servo
 * state, current position and load inertia ratio in turn, one step per second. OnOKCommand must
 * run first, and closing the window reaches OnClose.
 */
using PelreLin.DranoVel.Solradex.Function;
using PelreLin.DranoVel.Solradex.Function.Tuning;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using DIAWindow = PelreLin.DranoVel.UIFramework.Modules.WindowView.PopupWindowView;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    /// <summary>
    /// SolradexInertiaEstimation ViewModel
    /// </summary>
    public class SolradexInertiaEstimationViewModel : DeviceDocumentPanel
    {
        #region Private Fields

        /// <summary>
        /// Alarm Info
        /// </summary>
        public const string ALARMINFO_NONE = "No Alarm";
        /// <summary>
        /// 位置顯示
        /// </summary>
        public const string POSITION_NONE = "---";

        /// <summary>
        /// 馬達運轉時間 ms 預設值。
        /// </summary>
        public const string MOTOR_MOVING_DEFAULT_TIME_INTERVAL = "500";
        // Defined P1-34	1st Acceleration Time (from 0 rpm to 3000rpm) <0x0046> unit:ms  default:200
        public const string P1_34ACCTIME_DEFAULT = "200";
        // Defined P1-35	1st Deceleration Time (from 3000rpm to 0 rpm) <0x0047> unit:ms default:200
        public const string P1_35DECTIME_DEFAULT = "200";
        // Defined P1-36	1st Acceleration and Deceleration SCurve Smooth Constant (from 0 rpm to 5000rpm) ) <0x0048>  unit:ms default:20
        public const string P1_36ACCDECSCURVE_DEFAULT = "20";
        // JOG SPEED CMD (from 0 rpm to 3000rpm) default:200
        public const string JOG_SPEED_DEFAULT = "200";

        /// <summary>
        /// solradexGainTuning ViewModel
        /// </summary>
        private SolradexGainTuningViewModel solradexGainTuningViewModel;
        /// <summary>
        /// SOLRADEX InertiaEstimation
        /// </summary>
        private SolradexInertiaEstimation solradexInertiaEstimation;

        /// <summary>
        /// InputView 取消指令Callback的function
        /// </summary>
        private ICommand cancelInfomViewCommand;
        /// <summary>
        /// OK指令。
        /// </summary>
        private ICommand okCommand;
        /// <summary>
        /// 下載成功，則啟用Jog按鍵。
        /// </summary>
        private ICommand downloadCommand;
        /// <summary>
        /// On/Off指令
        /// </summary>
        private ICommand servoOnOffButtonCommand;
        /// <summary>
        /// 警報重置
        /// </summary>
        private ICommand alarmResetButtonCommand;
        /// <summary>
        /// 取得位置1
        /// </summary>
        private ICommand getPosition1Command;
        /// <summary>
        /// 取得位置2
        /// </summary>
        private ICommand getPosition2Command;
        /// <summary>
        /// 停止運轉
        /// </summary>
        private ICommand motorMovingStopCommand;

        /// <summary>
        /// 視窗標題
        /// </summary>
        private string windowViewTitle;
        /// <summary>
        /// JogPanelVisibility Field
        /// </summary>
        private bool jogPanelVisibility;
        /// <summary>
        /// InertiaEstimationPanelVisibility Field
        /// </summary>
        private bool inertiaEstimationPanelVisibility;
        /// <summary>
        /// monitor thread flag
        /// </summary>
        private bool backgroundMonitorThreadFlag;
        /// <summary>
        /// monitor thread
        /// </summary>
        private Thread backgroundMonitorThread;
        /// <summary>
        /// 儲存InputView參考
        /// </summary>
        private static SolradexInertiaEstimationView solradexInertiaEstimationView;
        /// <summary>
        /// Shared by every instance, like the view field above it: when a view already exists,
        /// OnOKCommand brings this window to the front instead of opening a second one.
        /// </summary>
        private static System.Windows.Window solradexInertiaEstimationDXWindow;

        /// <summary>
        /// 實際加速時間(ACC_TIME)
        /// </summary>
        double actualAccTime;
        /// <summary>
        /// 最大加速時間
        /// </summary>
        double maxAccTime;
        /// <summary>
        /// 實際減速時間(DEC_TIME)
        /// </summary>
        double actualDecTime;
        /// <summary>
        /// 最大減速時間
        /// </summary>
        double maxDecTime;
        /// <summary>
        /// 當Isconnect時，偶發性斷連，增加緩衝處理，暫時以最多3次，然後停止自動量測過程。
        /// </summary>
        int communicationFailedCount;
        /// <summary>
        /// Monitor狀態機
        /// </summary>
        InertiaEstimationMonitorAction inertiaEstimationMonitorAction;

        /// <summary>
        /// OK 按鈕旗標
        /// </summary>
        bool isOK;
        /// <summary>
        /// 運轉速度字串
        /// </summary>
        string jogSpeedText;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// SOLRADEX InertiaEstimation
        /// </summary>
        public SolradexInertiaEstimation SolradexInertiaEstimation
        {
            // Read-only because the constructor takes it from the gain tuning page's Tuning
            // object; OnDispose sets the backing field to null, after which every guard in this
            // class treats the estimation as absent.
            get { return solradexInertiaEstimation; }
        }

        /// <summary>
        /// 儲存用於顯示 Device Identity的 ReadOnly字串.
        /// </summary>
        public string InformParam
        {
            get
            {
                // Returns an empty string instead of throwing when the constructor could not
                // obtain the estimation object or after OnDispose has cleared it.
                if (SolradexInertiaEstimation != null)
                {
                    return SolradexInertiaEstimation.GetInformParam();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 請求伺服機Servo On/Off
        /// </summary>
        public bool IsServoOn
        {
            get
            {
                return GetProperty(() => IsServoOn);
            }
            set
            {
                // The value is stored first, so the read in the next line and the computed
                // visibility properties see the new state.
                SetProperty(() => IsServoOn, value);
                // Switching the servo off hides both later panels and clears the moving flag, so
                // after servo on the user must download and start the move again before those
                // panels return.
                if (!IsServoOn)
                {
                    jogPanelVisibility = false;
                    inertiaEstimationPanelVisibility = false;
                    IsMotorMoving = false;
                }
                // These three properties have no stored value of their own and are computed from
                // IsServoOn, so bindings only refresh when they are raised explicitly here. They
                // are raised for both on and off.
                RaisePropertyChanged(() => AccDecSCurveJogPanelVisibility);
                RaisePropertyChanged(() => JogPanelVisibility);
                RaisePropertyChanged(() => InertiaEstimationPanelVisibility);
            }
        }
        /// <summary>
        /// Get或Set Position1字串資訊狀態
        /// </summary>
        public string Position1
        {
            get
            {
                return GetProperty(() => Position1);
            }
            set
            {
                SetProperty(() => Position1, value);
            }
        }
        /// <summary>
        /// Get或Set Position2字串資訊狀態
        /// </summary>
        public string Position2
        {
            get
            {
                return GetProperty(() => Position2);
            }
            set
            {
                SetProperty(() => Position2, value);
            }
        }
        /// <summary>
        /// Get或Set馬達運轉秒數[1 000]ms
        /// </summary>
        public string MotorMovingTimeInterval
        {
            get
            {
                return GetProperty(() => MotorMovingTimeInterval);
            }
            set
            {
                SetProperty(() => MotorMovingTimeInterval, value);
            }
        }
        /// <summary>
        /// Get或Set馬達運轉狀態
        /// </summary>
        public bool IsMotorMoving
        {
            get
            {
                return GetProperty(() => IsMotorMoving);
            }
            set
            {
                SetProperty(() => IsMotorMoving, value);
            }
        }
        /// <summary>
        /// Get或Set運轉速度單位[1 000]rpm
        /// </summary>
        public string JogSpeed
        {
            get
            {
                return GetProperty(() => JogSpeed);
            }
            set
            {
                SetProperty(() => JogSpeed, value);
                // The four time properties parse JogSpeed inside their getters, so each speed
                // change must notify them for the view to recompute the limits and actual times.
                RaisePropertyChanged(() => ActualAccTime);
                RaisePropertyChanged(() => MaxAccTime);
                RaisePropertyChanged(() => ActualDecTime);
                RaisePropertyChanged(() => MaxDecTime);
                // With "." as the current separator, "200" becomes "200.0" and "150.5" stays
                // unchanged; the same text is sent to both jog speed parameters and later to
                // InitialJogSpeedParams.
                if (JogSpeed != null && (!JogSpeed.Contains(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator)))
                {
                    jogSpeedText = JogSpeed + UIFrameworkManager.LanguageManager.CurrentDecimalSeparator + "0";
                }
                else
                {
                    jogSpeedText = JogSpeed;
                }
                // A null JogSpeed, as set during OnDispose, leaves jogSpeedText null, so the two
                // jog speed buffers keep their previous values.
                if (SolradexInertiaEstimation != null && jogSpeedText != null)
                {
                    if (SolradexInertiaEstimation.P5_60JogSpeed != null)
                    {
                        SolradexInertiaEstimation.P5_60JogSpeed.BufferValue = jogSpeedText;
                    }
                    if (SolradexInertiaEstimation.P5_61JogSpeed != null)
                    {
                        SolradexInertiaEstimation.P5_61JogSpeed.BufferValue = jogSpeedText;
                    }
                }
            }
        }
        /// <summary>
        /// 獲得0-11慣量比參數資訊。
        /// </summary>
        public string P0_11LoadInertiaRatioForView
        {
            get
            {
                if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.P0_11LoadInertiaRatio != null)
                {
                    // ActualValue is whatever the monitor thread last uploaded for P0-11; parsing
                    // follows the current culture.
                    double v = double.Parse(SolradexInertiaEstimation.P0_11LoadInertiaRatio.ActualValue);
                    // 0.1 % 最小單位為1不為0。
                    if (v != 0)
                    {
                        // Example: an ActualValue of "125" becomes 12.5 and is shown as "12.5";
                        // "0" is shown as "0.0".
                        v /= 10;
                    }
                    return v.ToString("F01").ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 計算實際加速時間單位[1 000.00]ms
        /// </summary>
        public string ActualAccTime
        {
            get
            {
                // Both parameter buffers must be non-empty before parsing; when any input is
                // missing, the getter returns an empty string and leaves the cached actualAccTime
                // unchanged.
                if (!string.IsNullOrEmpty(JogSpeed) && SolradexInertiaEstimation != null && SolradexInertiaEstimation.P1_34AccTime != null && SolradexInertiaEstimation.P1_34AccTime.BufferValue != string.Empty
                    && SolradexInertiaEstimation.P1_36AccDecSCurve != null && SolradexInertiaEstimation.P1_36AccDecSCurve.BufferValue != string.Empty)
                {
                    double jogSpeed = double.Parse(JogSpeed);
                    double accTime = double.Parse(SolradexInertiaEstimation.P1_34AccTime.BufferValue);
                    double accDecSCurve = double.Parse(SolradexInertiaEstimation.P1_36AccDecSCurve.BufferValue);

                    // The result is cached in actualAccTime because OnDownloadCommand compares the
                    // cached value with maxAccTime instead of recomputing it, so the check uses
                    // whatever the binding last read.
                    actualAccTime = SolradexInertiaEstimation.GetActualAccTime(jogSpeed, accTime, accDecSCurve);
                    // The "00.00" format pads to two integer digits and two decimals, so 5.5 shows
                    // as "05.50" and 212.345 as "212.35".
                    return actualAccTime.ToString("00.00", System.Threading.Thread.CurrentThread.CurrentCulture);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// 網路表取得的最大加速時間單位[1000.00]ms
        /// </summary>
        public string MaxAccTime
        {
            get
            {
                // Needs only the jog speed, because the limit comes from GetMaxAccTime as a
                // function of speed alone.
                if (!string.IsNullOrEmpty(JogSpeed) && SolradexInertiaEstimation != null)
                {
                    double jogSpeed = double.Parse(JogSpeed);
                    // Cached for the comparison in OnDownloadCommand, in the same way as
                    // actualAccTime.
                    maxAccTime = SolradexInertiaEstimation.GetMaxAccTime(jogSpeed);
                    return maxAccTime.ToString("00.00", System.Threading.Thread.CurrentThread.CurrentCulture);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// 計算實際減速時間[1000.00]ms
        /// </summary>
        public string ActualDecTime
        {
            get
            {
                // Same rules as ActualAccTime, but the deceleration time comes from P1-35; P1-36
                // feeds both calculations.
                if (!string.IsNullOrEmpty(JogSpeed) && SolradexInertiaEstimation != null && SolradexInertiaEstimation.P1_35DecTime != null && SolradexInertiaEstimation.P1_35DecTime.BufferValue != string.Empty
                    && SolradexInertiaEstimation.P1_36AccDecSCurve != null && SolradexInertiaEstimation.P1_36AccDecSCurve.BufferValue != string.Empty)
                {
                    double jogSpeed = double.Parse(JogSpeed);
                    double decTime = double.Parse(SolradexInertiaEstimation.P1_35DecTime.BufferValue);
                    double accDecSCurve = double.Parse(SolradexInertiaEstimation.P1_36AccDecSCurve.BufferValue);

                    // Cached for OnDownloadCommand, which rejects the download when this value
                    // exceeds maxDecTime.
                    actualDecTime = SolradexInertiaEstimation.GetActualDecTime(jogSpeed, decTime, accDecSCurve);
                    return actualDecTime.ToString("00.00", System.Threading.Thread.CurrentThread.CurrentCulture);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// 網路表取得的最大減速時間單位[1000.00]ms
        /// </summary>
        public string MaxDecTime
        {
            get
            {
                if (!string.IsNullOrEmpty(JogSpeed) && SolradexInertiaEstimation != null)
                {
                    double jogSpeed = double.Parse(JogSpeed);
                    // Cached limit for the deceleration check in OnDownloadCommand.
                    maxDecTime = SolradexInertiaEstimation.GetMaxDecTime(jogSpeed);
                    return maxDecTime.ToString("00.00", System.Threading.Thread.CurrentThread.CurrentCulture);
                }
                else
                {
                    return string.Empty;
                }
            }
        }      
        
        /// <summary>
        /// Get Or Set EnableDownload
        /// </summary>
        public bool CanDownload
        {
            get
            {
                return GetProperty(() => CanDownload);
            }
            set
            {
                SetProperty(() => CanDownload, value);
            }
        }
        /// <summary>
        /// 強制是否啟用Inertia Estimation
        /// </summary>
        public bool IsEnableInertiaEstimation
        {
            get
            {
                return GetProperty(() => IsEnableInertiaEstimation);
            }
            set
            {
                SetProperty(() => IsEnableInertiaEstimation, value);
            }
        }

        /// <summary>
        /// AccDecSCurveJogPanelVisibility
        /// </summary>
        public bool AccDecSCurveJogPanelVisibility
        {
            get
            {                
                // The acceleration, deceleration and S-curve panel is shown whenever the servo is
                // on, with no further condition.
                return IsServoOn;
            }
        }

        /// <summary>
        /// JogPanelVisibility
        /// </summary>
        public bool JogPanelVisibility
        {
            get
            {
                // The jog panel also needs jogPanelVisibility, which OnDownloadCommand sets only
                // after every parameter write succeeded.
                return IsServoOn & AccDecSCurveJogPanelVisibility & jogPanelVisibility;
            }
        }

        /// <summary>
        /// InertiaEstimationPanelVisibility
        /// </summary>
        public bool InertiaEstimationPanelVisibility
        {
            get
            {
                // The estimation panel also needs the jog panel to be visible and
                // inertiaEstimationPanelVisibility, which OnMotorMovingStopCommand sets.
                return IsServoOn & AccDecSCurveJogPanelVisibility & JogPanelVisibility & inertiaEstimationPanelVisibility;
            }
        }

        /// <summary>
        /// InputView 取消指令Callback的function
        /// </summary>
        public ICommand CancelInfomViewCommand
        {
            // Each command is created on first access and then reused; OnDispose clears the
            // fields, so a later access builds a new one.
            get { return cancelInfomViewCommand ?? (cancelInfomViewCommand = DelegateCommandFactory.Create(OnCancelInfomViewCommand)); }
        }
        /// <summary>
        /// OK指令。
        /// </summary>
        public ICommand OKCommand
        {
            get { return okCommand ?? (okCommand = DelegateCommandFactory.Create(OnOKCommand)); }
        }

        /// <summary>
        /// 若寫入成功，則啟動確認運轉位置的按鈕。
        /// </summary>
        public ICommand DownloadCommand
        {
            // Its can-execute check reads CanDownload only, while the time limits are enforced
            // inside OnDownloadCommand.
            get { return downloadCommand ?? (downloadCommand = DelegateCommandFactory.Create(OnDownloadCommand, CanDownloadCommandExecute)); }
        }
        /// <summary>
        /// On/Off指令
        /// </summary>
        public ICommand ServoOnOffButtonCommand
        {
            get { return servoOnOffButtonCommand ?? (servoOnOffButtonCommand = DelegateCommandFactory.Create(OnServoOnOffButtonCommand)); }
        }
        /// <summary>
        /// 警報重置
        /// </summary>
        public ICommand AlarmResetButtonCommand
        {
            get { return alarmResetButtonCommand ?? (alarmResetButtonCommand = DelegateCommandFactory.Create(OnAlarmResetButtonCommand)); }
        }
        /// <summary>
        /// 取得位置1
        /// </summary>
        public ICommand GetPosition1Command
        {
            get { return getPosition1Command ?? (getPosition1Command = DelegateCommandFactory.Create(OnGetPosition1Command)); }
        }
        /// <summary>
        /// 取得位置2
        /// </summary>
        public ICommand GetPosition2Command
        {
            get { return getPosition2Command ?? (getPosition2Command = DelegateCommandFactory.Create(OnGetPosition2Command)); }
        }
        /// <summary>
        /// 停止運轉
        /// </summary>
        public ICommand MotorMovingStopCommand
        {
            // The start/stop button stays disabled until both positions have been captured and no
            // longer show the placeholder.
            get { return motorMovingStopCommand ?? (motorMovingStopCommand = DelegateCommandFactory.Create(OnMotorMovingStopCommand, CanMotorMovingStopCommandExecute)); }
        }

        #endregion Public Properties

        #region Events

        /// <summary>
        /// 點擊 Cancel時被引發
        /// </summary>
        public event EventHandler Canceled;

        #endregion Events

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SolradexInertiaEstimationViewModel"/> class.
        /// </summary>
        public SolradexInertiaEstimationViewModel(SolradexGainTuningViewModel solradexGainTuningViewModel)
        {
            try
            {
                // Every failure in setup only writes to the log, so the object may be built
                // without an estimation object, and its other members then take their null paths.
                if (solradexGainTuningViewModel != null && solradexGainTuningViewModel.Tuning != null)
                {
                    this.solradexGainTuningViewModel = solradexGainTuningViewModel;
                    this.solradexInertiaEstimation = solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation;
                    if (solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation != null)
                    {
                        // Any buffer or actual value change on these four parameters reaches
                        // SolradexInertiaEstimation_PropertyChanged, which refreshes the computed
                        // times and the inertia ratio text. A null parameter here throws, and the
                        // catch below logs it.
                        solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_34AccTime.PropertyChanged += this.SolradexInertiaEstimation_PropertyChanged;
                        solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_35DecTime.PropertyChanged += this.SolradexInertiaEstimation_PropertyChanged;
                        solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_36AccDecSCurve.PropertyChanged += this.SolradexInertiaEstimation_PropertyChanged;
                        solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P0_11LoadInertiaRatio.PropertyChanged += this.SolradexInertiaEstimation_PropertyChanged;
                    }
                    else
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation is null", null);
                    }

                    // Identity changes refresh InformParam; OnDispose removes this subscription
                    // again.
                    if (SolradexInertiaEstimation != null)
                    {
                        this.SolradexInertiaEstimation.Device_IdentityChanged += new EventHandler(SolradexInertiaEstimation_Device_IdentityChanged);
                    }
                    else
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null", null);
                    }
                    
                }
                else if (solradexGainTuningViewModel == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuningViewModel is null", null);
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuningViewModel.Tuning is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        /// 被Dipose時的處理
        /// </summary>
        protected override void OnDispose()
        {
            // Removes the handler that OnOKCommand added after showing the window; removing it
            // when it was never added has no effect.
            this.PropertyChanged -= new PropertyChangedEventHandler(this.SolradexInertiaEstimationViewModel_PropertyChanged);
            // Each parameter is checked for null before unsubscribing, so teardown also runs when
            // setup stopped partway.
            if (solradexGainTuningViewModel != null && solradexGainTuningViewModel.Tuning != null && solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation != null)
            {
                if (solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_34AccTime != null)
                {
                    solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_34AccTime.PropertyChanged -= this.SolradexInertiaEstimation_PropertyChanged;
                }
                if (solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_35DecTime != null)
                {
                    solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_35DecTime.PropertyChanged -= this.SolradexInertiaEstimation_PropertyChanged;
                }
                if (solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_36AccDecSCurve != null)
                {
                    solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_36AccDecSCurve.PropertyChanged -= this.SolradexInertiaEstimation_PropertyChanged;
                }
                if (solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P0_11LoadInertiaRatio != null)
                {
                    solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P0_11LoadInertiaRatio.PropertyChanged -= this.SolradexInertiaEstimation_PropertyChanged;
                }
            }                  
            if (SolradexInertiaEstimation != null)
            {
                this.SolradexInertiaEstimation.Device_IdentityChanged -= new EventHandler(SolradexInertiaEstimation_Device_IdentityChanged);
            }
            // Abort ends the monitor loop even if EndBackgroundMonitor never cleared its flag.
            if (backgroundMonitorThread != null)
            {
                backgroundMonitorThread.Abort();
                backgroundMonitorThread = null;
            }

            // Clearing the cached commands makes the next access create fresh ones.
            this.cancelInfomViewCommand = null;          
            this.okCommand = null;
            this.downloadCommand = null;
            this.servoOnOffButtonCommand = null;
            this.alarmResetButtonCommand = null;
            this.getPosition1Command = null;
            this.getPosition2Command = null;
            this.motorMovingStopCommand = null;
            this.windowViewTitle = null;
            // Assigning through the properties raises change notifications, so bound views see the
            // cleared values.
            this.Position1 = null;
            this.Position2 = null;
            this.MotorMovingTimeInterval = null;
            // JogSpeed is cleared while solradexInertiaEstimation is still set. With a null speed the
            // setter leaves P5-60 and P5-61 unchanged.
            this.JogSpeed = null;
            this.solradexGainTuningViewModel = null;
            this.solradexInertiaEstimation = null;            
            // Clearing the shared view reference lets the next OnOKCommand open a new window
            // instead of activating the old one.
            solradexInertiaEstimationView = null;
            // Drops every Canceled subscriber, including the window-closing handler added in
            // OnOKCommand.
            Canceled = null;
            base.OnDispose();
        }
        ~SolradexInertiaEstimationViewModel()
        {
            // Runs the same teardown when the object is finalized without an explicit Dispose.
            this.OnDispose();
        }
        #endregion Constructors

        #region Private Methods
        /// <summary>
        /// Initial is Visibility
        /// </summary>
        private void InitialVisibility()
        {
            // Resets the download and move stages, so both later panels start hidden even if the
            // servo turns out to be on.
            jogPanelVisibility = false;
            inertiaEstimationPanelVisibility = false;
            // Clears the servo-on and alarm reset enable flags on the estimation object.
            SolradexInertiaEstimation.EnableServoOn = false;
            SolradexInertiaEstimation.EnableAlarmReset = false;
        }
        /// <summary>
        /// Initial For Inertia Estimation()
        /// </summary>
        private void InitialForInertiaEstimation()
        {
            try
            {
                // Without an estimation object nothing is prepared and the monitor is not started;
                // the error is only logged.
                if (SolradexInertiaEstimation != null)
                {
                    IsEnableInertiaEstimation = !SolradexInertiaEstimation.EnableFullClosedLoopControl;
                    // Setting IsServoOn to false through the property also hides the jog and
                    // estimation panels and clears IsMotorMoving.
                    IsServoOn = false;
                    SolradexInertiaEstimation.AlarmInfo = ALARMINFO_NONE;
                    Position1 = POSITION_NONE;
                    Position2 = POSITION_NONE;
                    // The placeholder positions keep the move button disabled until both positions
                    // have been read from the device.
                    MotorMovingTimeInterval = MOTOR_MOVING_DEFAULT_TIME_INTERVAL;
                    IsMotorMoving = false;
                    // Each buffer assignment raises BufferValue changes, which recompute the
                    // actual times through SolradexInertiaEstimation_PropertyChanged.
                    SolradexInertiaEstimation.P1_34AccTime.BufferValue = P1_34ACCTIME_DEFAULT.ToString();
                    SolradexInertiaEstimation.P1_35DecTime.BufferValue = P1_35DECTIME_DEFAULT.ToString();
                    SolradexInertiaEstimation.P1_36AccDecSCurve.BufferValue = P1_36ACCDECSCURVE_DEFAULT.ToString();
                    // Goes through the JogSpeed setter, which builds jogSpeedText and copies it
                    // into P5-60 and P5-61 before InitialJogSpeedParams uses it below.
                    JogSpeed = JOG_SPEED_DEFAULT.ToString();
                    // Starts each session marked as successfully recovered; the connection-loss
                    // handler warns only when this flag is false.
                    SolradexInertiaEstimation.IsParmsRecoverSuccessful = true;

                    InitialVisibility();
                    // Parameters are backed up before any of them is overwritten, so OnClose can
                    // restore them with RecoverBackUpParams. A step runs only while every step
                    // before it succeeded, so IsEnableInertiaEstimation keeps the first failure.
                    bool isBackedUp = SolradexInertiaEstimation.BackUpParams();
                    IsEnableInertiaEstimation = isBackedUp;
                    IsEnableInertiaEstimation = IsEnableInertiaEstimation && SolradexInertiaEstimation.InitialGainModeParams();
                    IsEnableInertiaEstimation = IsEnableInertiaEstimation && SolradexInertiaEstimation.InitialDIEDIParams();
                    IsEnableInertiaEstimation = IsEnableInertiaEstimation && SolradexInertiaEstimation.ResetAlarmParams();
                    IsEnableInertiaEstimation = IsEnableInertiaEstimation && SolradexInertiaEstimation.InitialPRPathParams();
                    IsEnableInertiaEstimation = IsEnableInertiaEstimation && SolradexInertiaEstimation.InitialACC_DEC_SCurveParams();
                    IsEnableInertiaEstimation = IsEnableInertiaEstimation && SolradexInertiaEstimation.InitialJogSpeedParams(jogSpeedText);
                    IsEnableInertiaEstimation = IsEnableInertiaEstimation && SolradexInertiaEstimation.InitialMonitorStatus();

                    bool isOscilloscopeCapturing = false;
                    // The servo state read from the drive replaces the false set above, so the
                    // servo panel appears at once if the drive is already on.
                    IsServoOn = SolradexInertiaEstimation.CheckIsServoOn(out isOscilloscopeCapturing);
                    // An active oscilloscope capture blocks the estimation, just as a failed setup
                    // step does.
                    IsEnableInertiaEstimation = IsEnableInertiaEstimation && !isOscilloscopeCapturing;
                    if (isBackedUp && !IsEnableInertiaEstimation)
                    {
                        // No window opens, so the backed-up parameters are restored here.
                        SolradexInertiaEstimation.RecoverBackUpParams();
                    }
                    // Started even when setup failed; the loop only runs while its flag is true,
                    // and StartBackgroundMonitor sets that flag only when
                    // IsEnableInertiaEstimation is true.
                    StartBackgroundMonitor();
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// On CancelInfomView Command
        /// </summary>
        public void OnCancelInfomViewCommand()
        {
            // Closes the information view first and then notifies Canceled subscribers.
            Close();
            this.Canceled?.Invoke(this, EventArgs.Empty);
            // On the OK path isOK is true, so this object stays alive to serve the estimation
            // window; a plain cancel disposes it.
            if (!isOK)
            {
                Dispose();
            }
            // Reset so the next cancel that does not come from OnOKCommand disposes normally.
            isOK = false;
        }
        /// <summary>
        /// OK指令。
        /// </summary>
        public void OnOKCommand()
        {
            try
            {
                // Must be set before OnCancelInfomViewCommand runs below, or that call would
                // dispose this object.
                isOK = true;
                if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.Tuning != null)
                {
                    // Each OK starts a new session with a fresh budget of tolerated communication
                    // failures.
                    communicationFailedCount = 0;
                    // Closes the information view and raises Canceled; on the first OK the
                    // window-closing handler is not yet subscribed, so only earlier subscribers
                    // react.
                    OnCancelInfomViewCommand();
                    // The title is built before the checks below, because every warning box in
                    // this method and in the failure handler uses it.
                    windowViewTitle = SolradexInertiaEstimation.Tuning.DeviceName + " " + UIFrameworkManager.LanguageManager.GetString("CMS_InertiaEstimation");

                    if (SolradexInertiaEstimation.Tuning.IsConnected)
                    {
                        {
                            // Full closed-loop control rules out estimation, and the user gets a
                            // dedicated warning instead.
                            if (!SolradexInertiaEstimation.EnableFullClosedLoopControl)
                            {
                                // A non-null shared view means an estimation window is already
                                // open, whatever instance opened it.
                                if (solradexInertiaEstimationView == null)
                                {
                                    // Backs up and prepares the drive parameters; the window opens
                                    // only if every step succeeded.
                                    InitialForInertiaEstimation();

                                    if (IsEnableInertiaEstimation)
                                    {
                                        SolradexInertiaEstimationView view = null;
                                        view = new SolradexInertiaEstimationView();
                                        solradexInertiaEstimationView = view;
                                        view.DataContext = this;

                                        // Fixed 550 width, height fitted to content up to 650,
                                        // centred over the main window and not resizable.
                                        DIAWindow win = new DIAWindow
                                        {                                            
                                            CustomContent = view,
                                            Width = 550,
                                            MaxHeight = 650,
                                            SizeToContent = System.Windows.SizeToContent.Height,
                                            Owner = System.Windows.Application.Current.MainWindow,
                                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                            ResizeMode = ResizeMode.NoResize,
                                            ShowIcon = false,
                                            Title = windowViewTitle,
                                        };
                                        solradexInertiaEstimationDXWindow = win;

                                        // Closes this popup when the gain tuning page it was
                                        // opened from is cancelled; the IsEnabled check skips a
                                        // window that is disabled.
                                        solradexGainTuningViewModel.Canceled += (s, e) =>
                                        {
                                            if (win.IsEnabled)
                                            {
                                                win.Close();
                                            }
                                        };
                                        // Raised by Escape, by the connection-loss handler and by
                                        // cancel. Closing the window raises Closed, which reaches
                                        // OnClose, and the handlers are then removed.
                                        this.Canceled += (s, e) =>
                                        {
                                            if (win != null)
                                            {
                                                if (win.IsEnabled)
                                                {
                                                    win.Close();
                                                    win.Closed -= this.Win_Closed;
                                                    win.PreviewKeyDown -= this.Win_PreviewKeyDown;
                                                    // Clears the single-window guard so a later OK can
                                                    // open a new window.
                                                    solradexInertiaEstimationView = null;
                                                    base.Dispose();
                                                }
                                            }
                                        };
                                        // Closing the window by any route runs OnClose, which
                                        // stops polling, switches the servo off and restores the
                                        // backed-up parameters.
                                        win.Closed += this.Win_Closed;
                                        win.PreviewKeyDown += this.Win_PreviewKeyDown;
                                        // Show returns at once, so the window is modeless and this
                                        // method ends while the monitor thread keeps polling.
                                        win.Show();                                        

                                        // Subscribed only after the window is shown, so failure
                                        // counting and the forced close apply only while an
                                        // estimation window exists.
                                        this.PropertyChanged += this.SolradexInertiaEstimationViewModel_PropertyChanged;
                                    }
                                    else
                                    {
                                        // Setup failed or a capture was active; the backed-up
                                        // parameters were already restored inside
                                        // InitialForInertiaEstimation.
                                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_ONLINEWARNING"), windowViewTitle, MessageBoxImage.Warning);
                                    }
                                }
                                else
                                {
                                    // Brings the existing window forward; no setup runs again.
                                    solradexInertiaEstimationDXWindow.Activate();
                                }
                            }
                            else
                            {
                                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_INERTIAESTIMATION_FULL_CLOSED_LOOP_FUNCTION"), windowViewTitle, MessageBoxImage.Warning);
                            }
                        }
                    }
                    else
                    {
                        // Nothing is written to the drive when it is offline.
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_ONLINEWARNING"), windowViewTitle, MessageBoxImage.Warning);
                    }
                }
                else if (SolradexInertiaEstimation == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null", null);
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// OnDownload Command
        /// </summary>
        public void OnDownloadCommand()
        {
            try
            {
                // Compares the times cached by the last getter reads, so the check follows what
                // the view showed. Example: an actual acceleration time of 250.50 against a limit
                // of 200.00 goes to the warning branch.
                if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.Tuning != null && actualAccTime <= maxAccTime && actualDecTime <= maxDecTime)
                {
                    // The auxiliary function parameter gets one value before the parameter writes
                    // and another after them; when a capture is active, an extra value is written
                    // after each.
                    this.SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = (5).ToString();
                    this.IsEnableInertiaEstimation = this.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(this.SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    if (this.SolradexInertiaEstimation.Tuning.IsOscilloscopeCapturing)
                    {
                        this.SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = (7).ToString();
                        this.IsEnableInertiaEstimation &= this.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(this.SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    }
                    // The user's acceleration and deceleration times are first copied into P5-20
                    // and P5-21, and each copy is written before the original parameters.
                    this.SolradexInertiaEstimation.P5_20AccOrDecTime.BufferValue = this.SolradexInertiaEstimation.P1_34AccTime.BufferValue;
                    this.IsEnableInertiaEstimation &= this.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(this.SolradexInertiaEstimation.P5_20AccOrDecTime);
                    this.SolradexInertiaEstimation.P5_21AccOrDecTime.BufferValue = this.SolradexInertiaEstimation.P1_35DecTime.BufferValue;
                    this.IsEnableInertiaEstimation &= this.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(this.SolradexInertiaEstimation.P5_21AccOrDecTime);
                    // Each write is combined with &=, so one failure leaves
                    // IsEnableInertiaEstimation false for the whole download.
                    this.IsEnableInertiaEstimation &= this.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(this.SolradexInertiaEstimation.P1_34AccTime);
                    this.IsEnableInertiaEstimation &= this.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(this.SolradexInertiaEstimation.P1_35DecTime);
                    this.IsEnableInertiaEstimation &= this.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(this.SolradexInertiaEstimation.P1_36AccDecSCurve);
                    // Both jog speed parameters carry the jogSpeedText that the JogSpeed setter
                    // stored.
                    this.IsEnableInertiaEstimation &= this.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(this.SolradexInertiaEstimation.P5_60JogSpeed);
                    this.IsEnableInertiaEstimation &= this.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(this.SolradexInertiaEstimation.P5_61JogSpeed);
                    this.SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = (-5).ToString();
                    this.IsEnableInertiaEstimation &= this.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(this.SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    if (this.SolradexInertiaEstimation.Tuning.IsOscilloscopeCapturing)
                    {
                        this.SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = (7).ToString();
                        this.IsEnableInertiaEstimation &= this.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(this.SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    }

                    // A full success reveals the jog panel and adds an info entry to the error
                    // list; any failure hides it and adds an error entry.
                    if (this.IsEnableInertiaEstimation)
                    {
                        this.jogPanelVisibility = true;
                        this.RaisePropertyChanged("JogPanelVisibility");
                        UIFrameworkManager.ErrorListManager.AddItem(new UIFramework.Modules.ErrorList.ErrorListItem(UIFramework.Modules.ErrorList.ErrorListItemType.Info, UIFrameworkManager.LanguageManager.GetString("CMS_PAR_DOWNLAOD") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_SUCCESSFUL"), ""));
                    }
                    else
                    {
                        // A failed download also withdraws a jog panel shown by an earlier
                        // success.
                        this.jogPanelVisibility = false;
                        UIFrameworkManager.ErrorListManager.AddItem(new UIFramework.Modules.ErrorList.ErrorListItem(UIFramework.Modules.ErrorList.ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_PAR_DOWNLAOD") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                    }
                    RaisePropertyChanged(() => JogPanelVisibility);
                }
                else if (SolradexInertiaEstimation == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null", null);
                }
                else if (SolradexInertiaEstimation.Tuning == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null", null);
                }
                else
                {
                    // Reached only when both objects exist but a time is over its limit; the
                    // message lists each time that is over its limit before the general warnings.
                    string alarmInfo = string.Empty;
                    // Example line: "... Acc. time (ms) : 250.50 ... 200.00", formatted with the
                    // same "00.00" pattern as the view.
                    if (actualAccTime > maxAccTime)
                    {
                        alarmInfo += UIFrameworkManager.LanguageManager.GetString("BOP_ACTUAL") + " Acc. time (ms) : " 
                            + actualAccTime.ToString("00.00") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_CANNOT_GREATER_THAN") + " " + maxAccTime.ToString("00.00") + "\n";
                    }
                    if (actualDecTime > maxDecTime)
                    {
                        alarmInfo += UIFrameworkManager.LanguageManager.GetString("BOP_ACTUAL") + " Dec. time (ms) : "
                            + actualDecTime.ToString("00.00") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_CANNOT_GREATER_THAN")
                            +" " + maxDecTime.ToString("00.00") + "\n";
                    }
                    alarmInfo += UIFrameworkManager.LanguageManager.GetString("CMS_INERTIAESTIMATION_DOWNLOAD_WARNING1")+"\n"
                        + UIFrameworkManager.LanguageManager.GetString("CMS_INERTIAESTIMATION_DOWNLOAD_WARNING2");
                    UIFramework.Modules.MessageBox.MessageBoxService.Show(alarmInfo,
                        SolradexInertiaEstimation.Tuning.DeviceName + " " + UIFrameworkManager.LanguageManager.GetString("CMS_InertiaEstimation"), MessageBoxImage.Warning);                    
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        ///  On Servo On Off Button Command
        /// </summary>
        public void OnServoOnOffButtonCommand()
        {
            try
            {
                // The button toggles: with the servo off it writes the servo-on value to the
                // auxiliary function, and otherwise it goes to TurnOffServo below.
                if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.Tuning != null && !IsServoOn)
                {
                    SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = "1";
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    if (SolradexInertiaEstimation.Tuning.IsOscilloscopeCapturing)
                    {
                        SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = (7).ToString();
                        IsEnableInertiaEstimation &= SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    }
                    // IsServoOn changes only when every write succeeded, so a failed attempt
                    // leaves the panels as they were.
                    if (IsEnableInertiaEstimation)
                    {
                        IsServoOn = true;
                    }
                }
                else if (SolradexInertiaEstimation == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null", null);
                }
                else if (SolradexInertiaEstimation.Tuning == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null", null);
                }
                else
                {
                    // The monitor thread also sets IsServoOn from the drive every few seconds, so
                    // the state shown follows the device even when this call fails.
                    IsEnableInertiaEstimation=SolradexInertiaEstimation.TurnOffServo();
                    if (SolradexInertiaEstimation.Tuning.IsOscilloscopeCapturing)
                    {
                        SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = (7).ToString();
                        IsEnableInertiaEstimation &= SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    }
                    if (IsEnableInertiaEstimation)
                    {
                        // Setting the servo off through the property also hides the jog and
                        // estimation panels and clears IsMotorMoving.
                        IsServoOn = false;
                    }
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        ///  On Alarm Reset Button Command
        /// </summary>
        public void OnAlarmResetButtonCommand()
        {
            try
            {
                if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.Tuning != null)
                {
                    // Writes zero to the alarm display parameter; the alarm text itself is updated
                    // by the monitor thread's alarm check.
                    SolradexInertiaEstimation.P0_01AlarmDisplayOfTheDrive.BufferValue = "0";
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P0_01AlarmDisplayOfTheDrive);
                }
                else if (SolradexInertiaEstimation == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null", null);
                }
                else if (SolradexInertiaEstimation.Tuning == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        ///  On Get Position1 Command
        /// </summary>
        public void OnGetPosition1Command()
        {
            try
            {
                if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.Tuning != null)
                {
                    // Reads the motor's current feedback position from the drive into P0-10 before
                    // copying it.
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.UploadSolradexConfigParmFromDevice(SolradexInertiaEstimation.P0_10MotorFeedbackCurrentPosition);
                    // The captured text is later written into the path data in
                    // OnMotorMovingStopCommand, so it must be in a form the drive accepts.
                    Position1 = SolradexInertiaEstimation.P0_10MotorFeedbackCurrentPosition.ActualValue;
                }
                else if (SolradexInertiaEstimation == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null", null);
                }
                else if (SolradexInertiaEstimation.Tuning == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        ///  On Get Position2 Command
        /// </summary>
        public void OnGetPosition2Command()
        {
            try
            {
                if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.Tuning != null)
                {
                    // Same upload as for Position1; the two captures differ only by when the user
                    // presses the button.
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.UploadSolradexConfigParmFromDevice(SolradexInertiaEstimation.P0_10MotorFeedbackCurrentPosition);
                    Position2 = SolradexInertiaEstimation.P0_10MotorFeedbackCurrentPosition.ActualValue;
                }
                else if (SolradexInertiaEstimation == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null", null);
                }
                else if (SolradexInertiaEstimation.Tuning == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        /// On Motor Moving Stop Command
        /// </summary>
        public void OnMotorMovingStopCommand()
        {
            try
            {
                // The button toggles on IsMotorMoving: when stopped it programs and starts a move
                // between the two captured positions, and when moving it takes the else branch
                // below.
                if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.Tuning != null && !IsMotorMoving)
                {
                    SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = (5).ToString();
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    if (SolradexInertiaEstimation.Tuning.IsOscilloscopeCapturing)
                    {
                        SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = (7).ToString();
                        IsEnableInertiaEstimation &= SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    }
                    // The timeout value written here is set back to zero when the move is stopped.
                    SolradexInertiaEstimation.P3_04CommunicationTimeOut.BufferValue = (2).ToString();
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P3_04CommunicationTimeOut);
                    // Position1 and Position2 become the two path targets, and
                    // MotorMovingTimeInterval becomes the delay after each position completes, 500
                    // by default.
                    SolradexInertiaEstimation.P6_03PATH1Data.BufferValue = Position1;
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P6_03PATH1Data);
                    SolradexInertiaEstimation.P6_05PATH2Data.BufferValue = Position2;
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P6_05PATH2Data);
                    SolradexInertiaEstimation.P5_41DelayTimeAfterPositionCompleted.BufferValue = MotorMovingTimeInterval;
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P5_41DelayTimeAfterPositionCompleted);
                    // Pauses 100 ms on the calling thread after the path setup and before the
                    // trigger is written.
                    Thread.Sleep(100);
                    // Writing the trigger parameter starts the programmed move; the stop branch
                    // writes a different trigger value to end it.
                    SolradexInertiaEstimation.P5_07TriggerPositionCommd.BufferValue = (1).ToString();
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P5_07TriggerPositionCommd);
                    SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = (-5).ToString();
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    if (SolradexInertiaEstimation.Tuning.IsOscilloscopeCapturing)
                    {
                        SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = (7).ToString();
                        IsEnableInertiaEstimation &= SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    }
                    // The moving flag is set whatever the write results were, so the next press
                    // always takes the stop branch.
                    IsMotorMoving = true;
                }
                else if (SolradexInertiaEstimation == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null", null);
                }
                else if (SolradexInertiaEstimation.Tuning == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null", null);
                }
                else
                {
                    // Stops the move and then resets the communication timeout that the start
                    // branch set.
                    SolradexInertiaEstimation.P5_07TriggerPositionCommd.BufferValue = (1000).ToString();
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P5_07TriggerPositionCommd);
                    SolradexInertiaEstimation.P3_04CommunicationTimeOut.BufferValue = (0).ToString();
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P3_04CommunicationTimeOut);
                    IsMotorMoving = false;
                }
                // Reached after each branch, including the logging branches, so the estimation
                // panel is shown after the first press; it stays hidden while the servo or jog
                // panel is off.
                this.inertiaEstimationPanelVisibility = true;
                this.RaisePropertyChanged("InertiaEstimationPanelVisibility");
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// On Download Command Execute
        /// </summary>
        /// <returns></returns>
        public bool CanDownloadCommandExecute()
        {
            // Ties the download button's enabled state to CanDownload alone.
            return CanDownload;
        }

        /// <summary>
        ///  On Motor Moving Stop Command Execute
        /// </summary>
        public bool CanMotorMovingStopCommandExecute()
        {
            // Both positions must differ from the placeholder, which is compared as a string
            // value.
            if (Position1 == POSITION_NONE || Position2 == POSITION_NONE)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// On Close
        /// </summary>
        public void OnClose()
        {
            // Clears the polling flag first; the loop ends at its next check, after finishing its
            // current step and one-second sleep, and this method does not wait for it.
            EndBackgroundMonitor();
            if (SolradexInertiaEstimation != null)
            {
                // The servo is switched off before the backed-up parameters are restored;
                // IsEnableInertiaEstimation ends up holding the recovery result.
                IsEnableInertiaEstimation = SolradexInertiaEstimation.TurnOffServo();
                IsEnableInertiaEstimation = SolradexInertiaEstimation.RecoverBackUpParams();
            }
            base.Dispose();
        }

        /// <summary>
        /// Close Window
        /// </summary>
        public void CloseWindow()
        {
            // Raises Canceled; the handler added in OnOKCommand then closes the window, which
            // leads to OnClose.
            if (this.Canceled != null)
            {
                this.Canceled?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 畫面關閉
        /// </summary>
        private void Win_Closed(object sender, EventArgs e)
        {
            // Any way of closing the window ends here, so the drive is always switched off and
            // restored.
            OnClose();
        }

        /// <summary>
        /// 當監控命名跳出錯誤，時偶發性斷線取消。
        /// </summary>
        private void SolradexInertiaEstimationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e != null)
            {
                // Counts only false values raised while the monitor thread is alive, whether they
                // come from the thread or from a command on the UI thread.
                if (e.PropertyName.Equals("IsEnableInertiaEstimation") && (!IsEnableInertiaEstimation) && backgroundMonitorThread != null && backgroundMonitorThread.IsAlive)
                {
                    if (!IsEnableInertiaEstimation && communicationFailedCount < 3)
                    {
                        // The counter is only reset in OnOKCommand, so failures add up over the
                        // session: the first three false values are absorbed and the fourth closes
                        // the window.
                        communicationFailedCount++;
                        // Setting true raises this handler again, but the false check stops that
                        // nested call, so there is no loop.
                        IsEnableInertiaEstimation = true;
                    }
                    else
                    {
                        // The failing assignment may come from the monitor thread, so the window
                        // is closed and the messages are shown on the UI dispatcher.
                        System.Windows.Application.Current.Dispatcher.Invoke(delegate
                        {
                            // Runs the window-closing handler, and through it OnClose, before the
                            // user sees the warning.
                            Canceled?.Invoke(this, null);
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_ONLINEWARNING"),
                                 windowViewTitle, MessageBoxImage.Warning);
                            // A second warning appears when the estimation object is gone or the
                            // parameter recovery did not succeed.
                            if (SolradexInertiaEstimation == null || (!SolradexInertiaEstimation.IsParmsRecoverSuccessful))
                            {
                                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_INERTIAESTIMATION_PARM_RECOVER"),
        windowViewTitle, MessageBoxImage.Warning);
                            }
                        });
                    }
                }
            }
        }
        private void SolradexInertiaEstimation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e != null)
            {
                // Any buffer change on the subscribed parameters refreshes both actual times,
                // since P1-36 feeds both and the sender is not checked.
                if (e.PropertyName.Equals("BufferValue"))
                {
                    RaisePropertyChanged(() => ActualAccTime);
                }
                if (e.PropertyName.Equals("BufferValue"))
                {
                    RaisePropertyChanged(() => ActualDecTime);
                }
                if (e.PropertyName.Equals("BufferValue"))
                {
                    RaisePropertyChanged(() => ActualAccTime);
                    RaisePropertyChanged(() => ActualDecTime);
                }
                // Raised when an upload, such as the monitor's P0-11 read, changes a parameter's
                // actual value; it refreshes the displayed inertia ratio.
                if (e.PropertyName.Equals("ActualValue"))
                {
                    RaisePropertyChanged(() => P0_11LoadInertiaRatioForView);
                }
            }
        }
        /// <summary>
        /// Ascii device 若有更新則同時更新InfomrParam，雖然沒有只讀參數，改變時仍須更新。
        /// </summary>
        private void SolradexInertiaEstimation_Device_IdentityChanged(object sender, EventArgs e)
        {
            // Keeps the identity text in the view current when the device identity changes.
            this.RaisePropertyChanged(() => InformParam);
        }

        /// <summary>
        /// 模擬Keydown係為偵測退出鏈結。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Win_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    // Only Escape is handled; it closes the window through the same Canceled path
                    // as a cancel.
                    if (e.Key == System.Windows.Input.Key.Escape)
                    {
                        
                        this.CloseWindow();
                    }
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 慣量比設定回主Gain Tuning頁面
        /// </summary>
        public void SetGainTuningInertiaRatio(string value)
        {
            if (solradexGainTuningViewModel != null)
            {
                // Passes the ratio text to the gain tuning page without parsing or checking it.
                solradexGainTuningViewModel.InertiaRatio = value;
            }           
        }
        /// <summary>
        /// 調整反應時間設定回主Gain Tuning頁面(慣量比)
        /// </summary>
        public void SetGainTuningBandWidth(string inertiaRatio)
        {
            if (solradexGainTuningViewModel != null)
            {
                // Parsing follows the current culture and throws on text that is not a number.
                double value = double.Parse(inertiaRatio);
                // 頻寬為300除以(慣量比加1)。
                int bandWidth = (int)(300 / (value + 1));
                // Example: a ratio of "2" gives 300 / 3 = 100; "4" gives 60; "0.5" gives 200. The
                // cast to int truncates, so "6" gives 42 from 42.86.
                solradexGainTuningViewModel.Bandwidth = bandWidth.ToString();
            }
        }

        /// <summary>
        /// 開始背景監察，當執行過程軟體關閉。
        /// </summary>
        internal void StartBackgroundMonitor()
        {
            try
            {
                // Each start begins the polling cycle with the alarm check.
                inertiaEstimationMonitorAction = InertiaEstimationMonitorAction.CheckAlarm;
                if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.Tuning != null)
                {
                    // Polling is enabled only after a successful setup; otherwise the flag keeps
                    // its previous value.
                    if (IsEnableInertiaEstimation)
                    {
                        backgroundMonitorThreadFlag = true;
                    }
                    // The thread shares the state field, the flag and the view-model properties
                    // with the UI thread; OnDispose aborts it.
                    backgroundMonitorThread = new Thread(delegate ()
                    {
                        // One case runs per pass, followed by a one-second sleep, so each check
                        // repeats about every four seconds plus the time the device calls take.
                        while (backgroundMonitorThreadFlag)
                        {
                            if (SolradexInertiaEstimation != null)
                            {
                                // Every pass first turns the oscilloscope off before talking to
                                // the drive.
                                SolradexInertiaEstimation.TurnOffOscilloscope();
                            }
                            switch (inertiaEstimationMonitorAction)
                            {
                                case InertiaEstimationMonitorAction.CheckAlarm:
                                    {
                                        bool isOscilloscopeCapturing = false;
                                        // The current servo state is passed in; a capture reported
                                        // here disables the estimation through
                                        // IsEnableInertiaEstimation.
                                        this.SolradexInertiaEstimation.CheckAlarm(IsServoOn, out isOscilloscopeCapturing);
                                        // Assigning false here raises PropertyChanged on this
                                        // thread, and that change counts towards the communication
                                        // failure limit.
                                        IsEnableInertiaEstimation = !isOscilloscopeCapturing;
                                        inertiaEstimationMonitorAction = InertiaEstimationMonitorAction.CheckServoOn;
                                        break;
                                    }
                                case InertiaEstimationMonitorAction.CheckServoOn:
                                    {
                                        bool isOscilloscopeCapturing = false;
                                        // Keeps IsServoOn in step with the drive, so its setter
                                        // may hide the jog and estimation panels from this thread.
                                        IsServoOn = this.SolradexInertiaEstimation.CheckIsServoOn(out isOscilloscopeCapturing);
                                        IsEnableInertiaEstimation = !isOscilloscopeCapturing;
                                        // The next two passes read the position and the inertia
                                        // ratio; a failed upload sets IsEnableInertiaEstimation
                                        // false and counts as a failure.
                                        inertiaEstimationMonitorAction = InertiaEstimationMonitorAction.UploadP0_10;
                                        break;
                                    }
                                case InertiaEstimationMonitorAction.UploadP0_10:
                                    {
                                        // 自裝置讀取一筆參數。
                                        this.IsEnableInertiaEstimation = this.SolradexInertiaEstimation.Tuning.UploadSolradexConfigParmFromDevice(this.SolradexInertiaEstimation.P0_10MotorFeedbackCurrentPosition);
                                        inertiaEstimationMonitorAction = InertiaEstimationMonitorAction.UploadP0_11;
                                        break;
                                    }
                                case InertiaEstimationMonitorAction.UploadP0_11:
                                    {
                                        // 自裝置讀取一筆參數。
                                        this.IsEnableInertiaEstimation = this.SolradexInertiaEstimation.Tuning.UploadSolradexConfigParmFromDevice(this.SolradexInertiaEstimation.P0_11LoadInertiaRatio);
                                        // Returns to the alarm check, closing the four-step cycle.
                                        inertiaEstimationMonitorAction = InertiaEstimationMonitorAction.CheckAlarm;
                                        break;
                                    }
                            }
                            Thread.Sleep(1000);
                        }
                    });
                    // The thread starts even when the flag is false, and in that case it exits
                    // without polling.
                    backgroundMonitorThread.Start();
                }
                else if (SolradexInertiaEstimation == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null", null);
                }
                else if (SolradexInertiaEstimation.Tuning == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        /// 結束背景監察。
        /// </summary>
        void EndBackgroundMonitor()
        {
            try
            {
                // The flag is cleared only when both objects exist; otherwise only a log entry is
                // written and the loop keeps running until OnDispose aborts it.
                if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.Tuning != null)
                {
                    backgroundMonitorThreadFlag = false;
                }
                else if (SolradexInertiaEstimation == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null", null);
                }
                else if (SolradexInertiaEstimation.Tuning == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null", null);
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        #endregion Public Methods
    }
}
