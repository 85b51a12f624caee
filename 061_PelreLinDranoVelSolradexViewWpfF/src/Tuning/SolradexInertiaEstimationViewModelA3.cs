/*
 * Runs one inertia-estimation session against a servo device for a bound WPF view, using a
 * SolradexInertiaEstimation taken either directly or from a gain-tuning view model.
 * InitialForInertiaEstimation resets the screen state and writes default motion parameters. It
 * then runs a chain of device set-up calls and starts a worker thread that, once per second, steps
 * through an alarm check, a servo check and two parameter uploads. Each device call's success is
 * written into IsEnableInertiaEstimation, whose change handler allows three retries and then
 * cancels the session with warnings. The panels unfold in order: servo on, then Download shows the
 * jog panel, then MotorMovingStop shows the estimation panel. OnClose stops the worker, turns the
 * servo off and writes the backed-up parameters back.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.Modules;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.Solradex.Function.Tuning;
using PelreLin.DranoVel.Solradex.Function.Oscilloscope;
using PelreLin.DranoVel.Solradex.View.Wpf.Function;
using PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    public class SolradexInertiaEstimationViewModelA3 : DeviceDocumentPanel
    {
        #region Const

        /// <summary>
        /// Alarm text that means "no alarm"; the alarm brushes compare AlarmInfo with it, and
        /// InitialForInertiaEstimation writes it at start.
        /// </summary>
        public const string ALARMINFO_NONE = "No Alarm";
        /// <summary>
        /// Placeholder shown until a position is known; while either position holds it,
        /// CanMotorMovingStopCommandExecute returns false.
        /// </summary>
        public const string POSITION_NONE = "---";
        /// <summary>
        /// The defaults below are strings because they go straight into bound text properties or
        /// parameter BufferValue fields in InitialForInertiaEstimation.
        /// </summary>
        public const string MOTOR_MOVING_DEFAULT_TIME_INTERVAL = "500";
        public const string P1_34ACCTIME_DEFAULT = "200";
        public const string P1_35DECTIME_DEFAULT = "200";
        public const string P1_36ACCDECSCURVE_DEFAULT = "20";
        public const string JOG_SPEED_DEFAULT = "200";

        #endregion

        #region Member

        /// <summary>
        /// Set only by the constructor that takes a gain-tuning view model;
        /// SetGainTuningInertiaRatio, SetGainTuningBandWidth and OnDispose's parameter
        /// unsubscription all work through it.
        /// </summary>
        private SolradexGainTuningViewModel solradexGainTuningViewModel = null;
        private SolradexInertiaEstimation solradexInertiaEstimation = null;
        private ICommand cancelCommand = null;
        private ICommand settingCommand = null;
        private ICommand downloadCommand = null;
        private ICommand servoOnOffButtonCommand = null;
        private ICommand alarmResetButtonCommand = null;
        private ICommand getPosition1Command = null;
        private ICommand getPosition2Command = null;
        private ICommand motorMovingStopCommand = null;
        private string windowViewTitle = null;
        /// <summary>
        /// Panel flags raised by OnDownloadCommand and OnMotorMovingStopCommand; the public
        /// visibility properties combine them with IsServoOn, and turning the servo off clears
        /// both.
        /// </summary>
        private bool jogPanelVisibility = false;
        private bool inertiaEstimationPanelVisibility = false;
        /// <summary>
        /// Loop condition of the monitor thread, shared by the UI thread and the worker:
        /// StartBackgroundMonitor sets it and EndBackgroundMonitor clears it.
        /// </summary>
        private bool backgroundMonitorThreadFlag = false;
        /// <summary>
        /// The worker created by StartBackgroundMonitor; OnDispose aborts it if it is still
        /// referenced.
        /// </summary>
        private Thread backgroundMonitorThread = null;
        /// <summary>
        /// Static, so shared by every instance of this view model; OnDispose clears
        /// solradexInertiaEstimationView for all of them.
        /// </summary>
        private static SolradexInertiaEstimationView solradexInertiaEstimationView = null;
        private static SolradexInertiaEstimationViewA3 solradexInertiaEstimationViewA3 = null;
        private static DevExpress.Xpf.Core.DXWindow solradexInertiaEstimationDXWindow = null;
        /// <summary>
        /// Hold the last values computed by the ActualAccTime, MaxAccTime, ActualDecTime and
        /// MaxDecTime getters.
        /// </summary>
        private double actualAccTime = 0;
        private double maxAccTime = 0;
        private double actualDecTime = 0;
        private double maxDecTime = 0;
        /// <summary>
        /// Counts the false IsEnableInertiaEstimation values absorbed while the monitor runs.
        /// Nothing in this class resets it, so retries add up over the object's lifetime.
        /// </summary>
        private int communicationFailedCount = 0;
        /// <summary>
        /// Current step of the monitor's four-step cycle; the worker advances it after each step.
        /// </summary>
        private InertiaEstimationMonitorAction inertiaEstimationMonitorAction;
        private bool isOK = false;
        /// <summary>
        /// JogSpeed with a decimal part forced on. It is written to P5_60/P5_61 and passed to
        /// InitialJogSpeedParams.
        /// </summary>
        private string jogSpeedText = null;

        #endregion

        #region Event
        /// <summary>
        /// Raised by CloseWindow and by the failure branch of the IsEnableInertiaEstimation
        /// handler.
        /// </summary>
        public event EventHandler Canceled = null;
        #endregion

        #region Action
        /// <summary>
        /// Receives the formatted load-inertia ratio from OnSettingCommand; it must be assigned
        /// before that command runs.
        /// </summary>
        public Action<string> Setting = null;
        #endregion


        #region Property

        public SolradexInertiaEstimation SolradexInertiaEstimation
        {
            get { return this.solradexInertiaEstimation; }
        }
        /// <summary>
        /// Refreshed when the device identity changes, through
        /// SolradexInertiaEstimation_Device_IdentityChanged.
        /// </summary>
        public string InformParam
        {
            get
            {
                if (this.SolradexInertiaEstimation != null)
                {
                    return this.SolradexInertiaEstimation.GetInformParam();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Setting false clears both panel flags, so after the servo comes back on, Download and
        /// MotorMovingStop must be used again to reopen the panels. The monitor thread also writes
        /// this property, so its notifications can come from that thread.
        /// </summary>
        public bool IsServoOn
        {
            get { return this.GetProperty(() => this.IsServoOn); }
            set
            {
                this.SetProperty(() => this.IsServoOn, value);
                if (IsServoOn == false)
                {
                    this.jogPanelVisibility = false;
                    this.inertiaEstimationPanelVisibility = false;
                }
                // Every visibility property and the servo brush depend on IsServoOn, so all of
                // them are re-raised on each set.
                this.RaisePropertyChanged(() => this.AccDecSCurveJogPanelVisibility);
                this.RaisePropertyChanged(() => this.JogPanelVisibility);
                this.RaisePropertyChanged(() => this.InertiaEstimationPanelVisibility);
                this.RaisePropertyChanged(() => this.InertiaEstimationPanelVisibility);
                this.RaisePropertyChanged(() => this.ServoColor);

            }
        }

        public Brush ServoColor
        {

            get { if (this.IsServoOn) return Brushes.DarkGreen; else return Brushes.DarkGray; }

        }
        public Brush AlarmBackgroundColor
        {
            // Reads AlarmInfo directly, so SolradexInertiaEstimation must be set. Any text other than
            // ALARMINFO_NONE counts as an alarm.
            get { if (this.SolradexInertiaEstimation.AlarmInfo == ALARMINFO_NONE) return Brushes.DarkGray; else return Brushes.Red; }
        }
        public Brush AlarmForegroundColor
        {
            get { if (this.SolradexInertiaEstimation.AlarmInfo == ALARMINFO_NONE) return Brushes.WhiteSmoke; else return Brushes.Yellow; }
        }
        public string Position1
        {
            get { return this.GetProperty(() => this.Position1); }
            set { this.SetProperty(() => this.Position1, value); }
        }
        public string Position2
        {
            get { return this.GetProperty(() => this.Position2); }
            set { this.SetProperty(() => this.Position2, value); }
        }
        public string MotorMovingTimeInterval
        {
            get { return this.GetProperty(() => this.MotorMovingTimeInterval); }
            set { this.SetProperty(() => this.MotorMovingTimeInterval, value); }
        }
        public bool IsMotorMoving
        {
            get { return this.GetProperty(() => this.IsMotorMoving); }
            set { this.SetProperty(() => this.IsMotorMoving, value); }
        }
        /// <summary>
        /// Setting this refreshes the four time displays, which all read JogSpeed. It then builds
        /// jogSpeedText and copies it into both jog-speed parameter buffers.
        /// </summary>
        public string JogSpeed
        {
            get { return this.GetProperty(() => this.JogSpeed); }
            set
            {
                this.SetProperty(() => this.JogSpeed, value);
                this.RaisePropertyChanged(() => this.ActualAccTime);
                this.RaisePropertyChanged(() => this.MaxAccTime);
                this.RaisePropertyChanged(() => this.ActualDecTime);
                this.RaisePropertyChanged(() => this.MaxDecTime);
                // A value without the current decimal separator gets one plus "0" appended: with
                // "." as separator, "200" becomes "200.0", while "12.5" is kept as is. A null
                // JogSpeed leaves jogSpeedText null, and then no buffer is written.
                if (this.JogSpeed != null && this.JogSpeed.Contains(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator) == false)
                {
                    this.jogSpeedText = this.JogSpeed + UIFrameworkManager.LanguageManager.CurrentDecimalSeparator + "0";
                }
                else
                {
                    this.jogSpeedText = this.JogSpeed;
                }
                
                if (this.SolradexInertiaEstimation != null && jogSpeedText != null)
                {
                    if (this.SolradexInertiaEstimation.P5_60JogSpeed != null)
                    {
                        this.SolradexInertiaEstimation.P5_60JogSpeed.BufferValue = jogSpeedText;
                    }
                    if (this.SolradexInertiaEstimation.P5_61JogSpeed != null)
                    {
                        this.SolradexInertiaEstimation.P5_61JogSpeed.BufferValue = jogSpeedText;
                    }
                }
            }
        }
        /// <summary>
        /// Converts the device's load-inertia ratio to display form by dividing it by ten and
        /// showing one decimal place. For example, an ActualValue of "25" becomes 2.5 and is shown
        /// as "2.5". The result is empty when no estimation object or parameter exists.
        /// </summary>
        public string P0_11LoadInertiaRatioForView
        {
            get
            {
                if (this.SolradexInertiaEstimation != null && this.SolradexInertiaEstimation.P0_11LoadInertiaRatio != null)
                {
                    // double.Parse uses the current culture, so ActualValue must be a number in
                    // that culture's format; anything else throws from the getter.
                    double inertiaRatio = double.Parse(this.SolradexInertiaEstimation.P0_11LoadInertiaRatio.ActualValue);
                    if (inertiaRatio != 0)
                    {
                        inertiaRatio = inertiaRatio / 10;
                    }
                    return inertiaRatio.ToString("F01").ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Computed on each read from JogSpeed and the acceleration and S-curve buffers through
        /// GetActualAccTime. The result is empty when JogSpeed is empty or when either parameter is
        /// missing or has an empty buffer.
        /// </summary>
        public string ActualAccTime
        {

            get
            {
                if (string.IsNullOrEmpty(this.JogSpeed) == false && this.SolradexInertiaEstimation != null && this.SolradexInertiaEstimation.P1_34AccTime != null && this.SolradexInertiaEstimation.P1_34AccTime.BufferValue != string.Empty && this.SolradexInertiaEstimation.P1_36AccDecSCurve != null && this.SolradexInertiaEstimation.P1_36AccDecSCurve.BufferValue != string.Empty)
                {
                    double jogSpeed = double.Parse(this.JogSpeed);
                    double accTime = double.Parse(this.SolradexInertiaEstimation.P1_34AccTime.BufferValue);
                    double accDecSCurve = double.Parse(this.SolradexInertiaEstimation.P1_36AccDecSCurve.BufferValue);
                    this.actualAccTime = this.SolradexInertiaEstimation.GetActualAccTime(jogSpeed, accTime, accDecSCurve);
                    // The "00.00" format pads to two integer digits and rounds to two decimals, so
                    // 3.456 is shown as "03.46".
                    return this.actualAccTime.ToString("00.00", System.Threading.Thread.CurrentThread.CurrentCulture);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Depends only on JogSpeed, through GetMaxAccTime; formatted the same way as
        /// ActualAccTime.
        /// </summary>
        public string MaxAccTime
        {
            get
            {
                if (string.IsNullOrEmpty(this.JogSpeed) == false && this.SolradexInertiaEstimation != null)
                {
                    double jogSpeed = double.Parse(this.JogSpeed);
                    this.maxAccTime = this.SolradexInertiaEstimation.GetMaxAccTime(jogSpeed);
                    return this.maxAccTime.ToString("00.00", System.Threading.Thread.CurrentThread.CurrentCulture);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Deceleration counterpart of ActualAccTime, built from P1_35DecTime and the same S-curve
        /// buffer.
        /// </summary>
        public string ActualDecTime
        {

            get
            {
                if (string.IsNullOrEmpty(this.JogSpeed) == false && this.SolradexInertiaEstimation != null && this.SolradexInertiaEstimation.P1_35DecTime != null && this.SolradexInertiaEstimation.P1_35DecTime.BufferValue != string.Empty && this.SolradexInertiaEstimation.P1_36AccDecSCurve != null && this.SolradexInertiaEstimation.P1_36AccDecSCurve.BufferValue != string.Empty)
                {
                    double jogSpeed = double.Parse(this.JogSpeed);
                    double decTime = double.Parse(this.SolradexInertiaEstimation.P1_35DecTime.BufferValue);
                    double accDecSCurve = double.Parse(this.SolradexInertiaEstimation.P1_36AccDecSCurve.BufferValue);
                    this.actualDecTime = this.SolradexInertiaEstimation.GetActualDecTime(jogSpeed, decTime, accDecSCurve);
                    return this.actualDecTime.ToString("00.00", System.Threading.Thread.CurrentThread.CurrentCulture);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        public string MaxDecTime
        {
            get
            {
                if (string.IsNullOrEmpty(this.JogSpeed) == false && this.SolradexInertiaEstimation != null)
                {
                    double jogSpeed = double.Parse(this.JogSpeed);
                    this.maxDecTime = this.SolradexInertiaEstimation.GetMaxDecTime(jogSpeed);
                    return this.maxDecTime.ToString("00.00", System.Threading.Thread.CurrentThread.CurrentCulture);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        public bool CanDownload
        {
            get { return this.GetProperty(() => this.CanDownload); }
            set { this.SetProperty(() => this.CanDownload, value); }
        }
        public bool IsEnableInertiaEstimation
        {
            get { return this.GetProperty(() => this.IsEnableInertiaEstimation); }
            set { this.SetProperty(() => this.IsEnableInertiaEstimation, value); }
        }
        /// <summary>
        /// The first panel, shown exactly while the servo is on.
        /// </summary>
        public bool AccDecSCurveJogPanelVisibility
        {
            get
            {
                return this.IsServoOn;
            }
        }
        /// <summary>
        /// Requires the servo on and the flag set by OnDownloadCommand.
        /// </summary>
        public bool JogPanelVisibility
        {
            get
            {
                return IsServoOn && this.AccDecSCurveJogPanelVisibility && this.jogPanelVisibility;
            }
        }
        /// <summary>
        /// Requires the jog panel to be visible and the flag set by OnMotorMovingStopCommand, so
        /// each panel appears only under the one before it.
        /// </summary>
        public bool InertiaEstimationPanelVisibility
        {
            get
            {
                return IsServoOn && this.AccDecSCurveJogPanelVisibility && this.JogPanelVisibility && this.inertiaEstimationPanelVisibility;
            }
        }

        #endregion

        #region Command

        #region Initial
        /// <summary>
        /// Each command is created on first access and cached; OnDispose clears the fields, so a
        /// later access builds a new instance.
        /// </summary>
        public ICommand CancelCommand
        {
            get { return this.cancelCommand ?? (this.cancelCommand = DelegateCommandFactory.Create(this.OnCancelCommand)); }
        }
        public ICommand SettingCommand
        {
            get { return this.settingCommand ?? (this.settingCommand = DelegateCommandFactory.Create(this.OnSettingCommand)); }
        }
        /// <summary>
        /// CanDownloadCommandExecute always returns true, so this command is never disabled.
        /// </summary>
        public ICommand DownloadCommand
        {
            get { return this.downloadCommand ?? (this.downloadCommand = DelegateCommandFactory.Create(this.OnDownloadCommand, this.CanDownloadCommandExecute)); }
        }
        #endregion

        #region Button
        public ICommand ServoOnOffButtonCommand
        {
            get { return this.servoOnOffButtonCommand ?? (this.servoOnOffButtonCommand = DelegateCommandFactory.Create(this.OnServoOnOffButtonCommand)); }
        }
        public ICommand AlarmResetButtonCommand
        {
            get { return this.alarmResetButtonCommand ?? (this.alarmResetButtonCommand = DelegateCommandFactory.Create(this.OnAlarmResetButtonCommand)); }
        }
        public ICommand GetPosition1Command
        {
            get { return this.getPosition1Command ?? (this.getPosition1Command = DelegateCommandFactory.Create(this.OnGetPosition1Command)); }
        }
        public ICommand GetPosition2Command
        {
            get { return this.getPosition2Command ?? (this.getPosition2Command = DelegateCommandFactory.Create(this.OnGetPosition2Command)); }
        }
        public ICommand MotorMovingStopCommand
        {
            // Enabled only while both positions hold real values; see
            // CanMotorMovingStopCommandExecute.
            get { return this.motorMovingStopCommand ?? (this.motorMovingStopCommand = DelegateCommandFactory.Create(this.OnMotorMovingStopCommand, this.CanMotorMovingStopCommandExecute)); }
        }
        #endregion

        #endregion Command

        #region Constructor

        /// <summary>
        /// Takes the estimation object from the gain-tuning view model and keeps that view model
        /// for the SetGainTuning methods. Missing inputs are logged rather than thrown, which
        /// leaves the instance with a null SolradexInertiaEstimation.
        /// </summary>
        public SolradexInertiaEstimationViewModelA3(SolradexGainTuningViewModel solradexGainTuningViewModel)
        {
            try
            {

                this.PropertyChanged += this.SolradexInertiaEstimationViewModel_PropertyChanged;
                if (solradexGainTuningViewModel != null && solradexGainTuningViewModel.Tuning != null)
                {
                    #region solradexGainTuningViewModel
                    this.solradexGainTuningViewModel = solradexGainTuningViewModel;
                    #endregion
                    #region SolradexInertiaEstimation
                    // Subscribing to the four parameters lets buffer edits refresh the time
                    // displays and device updates refresh the ratio display; see
                    // SolradexInertiaEstimation_PropertyChanged.
                    this.solradexInertiaEstimation = solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation;
                    if (solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation != null)
                    {
                        solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_34AccTime.PropertyChanged += SolradexInertiaEstimation_PropertyChanged;
                        solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_35DecTime.PropertyChanged += SolradexInertiaEstimation_PropertyChanged;
                        solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_36AccDecSCurve.PropertyChanged += SolradexInertiaEstimation_PropertyChanged;
                        solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P0_11LoadInertiaRatio.PropertyChanged += SolradexInertiaEstimation_PropertyChanged;
                    }
                    else
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation is null", null);
                    }
                    if (this.SolradexInertiaEstimation != null)
                    {
                        this.SolradexInertiaEstimation.Device_IdentityChanged += SolradexInertiaEstimation_Device_IdentityChanged;
                    }
                    else
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null", null);
                    }
                    #endregion
                }
                else
                {
                    if (solradexGainTuningViewModel == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuningViewModel is null", null);
                    }
                    else
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuningViewModel.Tuning is null", null);
                    }
                }

            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }

        }

        /// <summary>
        /// Same wiring for a bare estimation object. solradexGainTuningViewModel stays null, so the
        /// SetGainTuning methods do nothing, and OnDispose's per-parameter unsubscription, which
        /// goes through that view model, does not run.
        /// </summary>
        public SolradexInertiaEstimationViewModelA3(SolradexInertiaEstimation solradexInertiaEstimation)
        {
            try
            {

                this.PropertyChanged += this.SolradexInertiaEstimationViewModel_PropertyChanged;
                this.solradexInertiaEstimation = solradexInertiaEstimation;
                if (this.solradexInertiaEstimation != null)
                {
                    this.solradexInertiaEstimation.P1_34AccTime.PropertyChanged += SolradexInertiaEstimation_PropertyChanged;
                    this.solradexInertiaEstimation.P1_35DecTime.PropertyChanged += SolradexInertiaEstimation_PropertyChanged;
                    this.solradexInertiaEstimation.P1_36AccDecSCurve.PropertyChanged += SolradexInertiaEstimation_PropertyChanged;
                    this.solradexInertiaEstimation.P0_11LoadInertiaRatio.PropertyChanged += SolradexInertiaEstimation_PropertyChanged;
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation is null", null);
                }
                if (this.SolradexInertiaEstimation != null)
                {
                    this.SolradexInertiaEstimation.Device_IdentityChanged += SolradexInertiaEstimation_Device_IdentityChanged;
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
        #endregion

        #region Function

        /// <summary>
        /// Detaches the handlers, stops the worker, and clears the cached commands, the bound
        /// values and the model references.
        /// </summary>
        protected override void OnDispose()
        {
            this.PropertyChanged -= this.SolradexInertiaEstimationViewModel_PropertyChanged;
            if (this.solradexGainTuningViewModel != null && this.solradexGainTuningViewModel.Tuning != null && this.solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation != null)
            {
                if (this.solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_34AccTime != null)
                {
                    this.solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_34AccTime.PropertyChanged -= SolradexInertiaEstimation_PropertyChanged;
                }
                if (this.solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_35DecTime != null)
                {
                    this.solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_35DecTime.PropertyChanged -= SolradexInertiaEstimation_PropertyChanged;
                }
                if (this.solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_36AccDecSCurve != null)
                {
                    this.solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_36AccDecSCurve.PropertyChanged -= SolradexInertiaEstimation_PropertyChanged;
                }
                if (this.solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P0_11LoadInertiaRatio != null)
                {
                    this.solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P0_11LoadInertiaRatio.PropertyChanged -= SolradexInertiaEstimation_PropertyChanged;
                }
            }
            if (this.SolradexInertiaEstimation != null)
            {
                this.SolradexInertiaEstimation.Device_IdentityChanged -= SolradexInertiaEstimation_Device_IdentityChanged;
            }
            if (this.backgroundMonitorThread != null)
            {
                this.backgroundMonitorThread.Abort();
                this.backgroundMonitorThread = null;
            }
            this.cancelCommand = null;
            this.downloadCommand = null;
            this.servoOnOffButtonCommand = null;
            this.alarmResetButtonCommand = null;
            this.getPosition1Command = null;
            this.getPosition2Command = null;
            this.motorMovingStopCommand = null;
            this.windowViewTitle = null;
            this.Position1 = null;
            this.Position2 = null;
            this.MotorMovingTimeInterval = null;
            // At this point the model reference is still set, but a null JogSpeed leaves
            // jogSpeedText null, so no parameter buffer is written. The time displays refresh to
            // empty.
            this.JogSpeed = null;
            this.solradexGainTuningViewModel = null;
            this.solradexInertiaEstimation = null;
            // Static field, so this clears the view reference for every instance.
            solradexInertiaEstimationView = null;
            this.Canceled = null;
            base.OnDispose();
        }

        ~SolradexInertiaEstimationViewModelA3()
        {
            this.OnDispose();
        }
        /// <summary>
        /// Called only after InitialForInertiaEstimation's null check, because it dereferences
        /// SolradexInertiaEstimation directly.
        /// </summary>
        private void InitialVisibility()
        {
            this.jogPanelVisibility = false;
            this.inertiaEstimationPanelVisibility = false;
            this.SolradexInertiaEstimation.EnableServoOn = false;
            this.SolradexInertiaEstimation.EnableAlarmReset = false;
        }
        /// <summary>
        /// Puts the screen and device into a known starting state, then starts the monitor. Any
        /// exception is logged and stops the sequence at that step.
        /// </summary>
        public void InitialForInertiaEstimation()
        {
            try
            {
                if (this.SolradexInertiaEstimation != null)
                {
                    this.IsEnableInertiaEstimation = !this.SolradexInertiaEstimation.EnableFullClosedLoopControl;
                    this.IsServoOn = false;
                    this.SolradexInertiaEstimation.AlarmInfo = ALARMINFO_NONE;
                    this.Position1 = POSITION_NONE;
                    this.Position2 = POSITION_NONE;
                    this.MotorMovingTimeInterval = MOTOR_MOVING_DEFAULT_TIME_INTERVAL;
                    this.IsMotorMoving = false;
                    // Default motion parameters go into the buffers before the device set-up calls
                    // below, which may send them.
                    this.SolradexInertiaEstimation.P1_34AccTime.BufferValue = P1_34ACCTIME_DEFAULT.ToString();
                    this.SolradexInertiaEstimation.P1_35DecTime.BufferValue = P1_35DECTIME_DEFAULT.ToString();
                    this.SolradexInertiaEstimation.P1_36AccDecSCurve.BufferValue = P1_36ACCDECSCURVE_DEFAULT.ToString();
                    // Must come before InitialJogSpeedParams, because the JogSpeed setter builds
                    // the jogSpeedText passed to it.
                    this.JogSpeed = JOG_SPEED_DEFAULT.ToString();
                    this.SolradexInertiaEstimation.IsParmsRecoverSuccessful = true;
                    this.InitialVisibility();
                    // Each call's result replaces the previous one in IsEnableInertiaEstimation,
                    // so only the last value set before StartBackgroundMonitor decides whether the
                    // loop runs. The retry handler counts nothing yet, because it only acts while
                    // the worker thread is alive.
                    this.IsEnableInertiaEstimation = this.SolradexInertiaEstimation.BackUpParams();
                    this.IsEnableInertiaEstimation = this.SolradexInertiaEstimation.InitialGainModeParams();
                    this.IsEnableInertiaEstimation = this.SolradexInertiaEstimation.InitialDIEDIParams();
                    this.IsEnableInertiaEstimation = this.SolradexInertiaEstimation.ResetAlarmParams();
                    this.IsEnableInertiaEstimation = this.SolradexInertiaEstimation.InitialPRPathParams();
                    this.IsEnableInertiaEstimation = this.SolradexInertiaEstimation.InitialACC_DEC_SCurveParams();
                    this.IsEnableInertiaEstimation = this.SolradexInertiaEstimation.InitialJogSpeedParams(this.jogSpeedText);
                    this.IsEnableInertiaEstimation = this.SolradexInertiaEstimation.InitialMonitorStatus();
                    bool isServoOn = false;
                    // The return value becomes IsServoOn, and the out value, negated, becomes
                    // IsEnableInertiaEstimation. The monitor's CheckServoOn step uses the same
                    // pattern.
                    this.IsServoOn = this.SolradexInertiaEstimation.CheckIsServoOn(out isServoOn);
                    this.IsEnableInertiaEstimation = !isServoOn;
                    // The worker loop runs only if IsEnableInertiaEstimation is still true here;
                    // otherwise the thread starts and ends at once.
                    this.StartBackgroundMonitor();
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true,"[SolradexTuning]", "SolradexInertiaEstimation is null", null);
                }

            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        public void OnCancelCommand()
        {
            this.CloseWindow();
        }
        /// <summary>
        /// Sends the display form of the ratio, for example "2.5", to whoever assigned Setting.
        /// </summary>
        private void OnSettingCommand()
        {
            this.Setting(this.P0_11LoadInertiaRatioForView);
        }
        /// <summary>
        /// Only raises the jog-panel flag; the panel appears if the servo is also on.
        /// </summary>
        public void OnDownloadCommand()
        {
            this.jogPanelVisibility = true;
            this.RaisePropertyChanged(() => this.JogPanelVisibility);

        }
        /// <summary>
        /// Flips only the local flag and its dependent visibility and brush properties; no device
        /// call is made here.
        /// </summary>
        public void OnServoOnOffButtonCommand()
        {
            try
            {
                this.IsServoOn = !this.IsServoOn;
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        /// Writes "0" into the alarm-display parameter and downloads just that parameter. A failed
        /// download sets IsEnableInertiaEstimation to false, which the retry handler counts while
        /// the monitor runs.
        /// </summary>
        public void OnAlarmResetButtonCommand()
        {
            try
            {
                if (this.SolradexInertiaEstimation != null && this.SolradexInertiaEstimation.Tuning != null)
                {
                    this.SolradexInertiaEstimation.P0_01AlarmDisplayOfTheDrive.BufferValue = "0";
                    this.IsEnableInertiaEstimation = this.SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(this.SolradexInertiaEstimation.P0_01AlarmDisplayOfTheDrive);
                }
                else
                {
                    if (this.SolradexInertiaEstimation == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null", null);
                    }
                    else
                    {
                        if (this.SolradexInertiaEstimation.Tuning == null)
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null", null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        /// Only sets IsEnableInertiaEstimation to true; the retry handler ignores true values, so
        /// nothing else happens.
        /// </summary>
        public void OnGetPosition1Command()
        {
            try
            {
                this.IsEnableInertiaEstimation = true;
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        public void OnGetPosition2Command()
        {
            try
            {
                this.IsEnableInertiaEstimation = true;

            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        /// Raises the flag for the estimation panel, which appears only while the jog panel is
        /// visible.
        /// </summary>
        public void OnMotorMovingStopCommand()
        {
            try
            {
                this.inertiaEstimationPanelVisibility = true;
                this.RaisePropertyChanged("InertiaEstimationPanelVisibility");
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        public bool CanDownloadCommandExecute()
        {
            return true;
        }
        /// <summary>
        /// InitialForInertiaEstimation sets both positions to POSITION_NONE, so the stop command
        /// stays disabled until both are assigned other values.
        /// </summary>
        public bool CanMotorMovingStopCommandExecute()
        {
            if (this.Position1 == POSITION_NONE || this.Position2 == POSITION_NONE)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        public void OnClose()
        {
            // The monitor is stopped before the servo is turned off and the backed-up parameters
            // are written back. This keeps further polling from starting during those writes,
            // apart from the step already running. Dispose comes last, because it drops
            // SolradexInertiaEstimation.
            this.EndBackgroundMonitor();
            if (this.SolradexInertiaEstimation != null)
            {
                this.IsEnableInertiaEstimation = this.SolradexInertiaEstimation.TurnOffServo();
                this.IsEnableInertiaEstimation = this.SolradexInertiaEstimation.RecoverBackUpParams();
            }
            this.Dispose();
        }
        /// <summary>
        /// Stops the monitor loop and raises Canceled. It does not turn the servo off or restore
        /// parameters; OnClose does that.
        /// </summary>
        public void CloseWindow()
        {
            this.EndBackgroundMonitor();
            if (this.Canceled != null)
            {
                this.Canceled(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Window-close path: runs the full OnClose teardown.
        /// </summary>
        private void Win_Closed(object sender, EventArgs e)
        {
            this.OnClose();
        }
        /// <summary>
        /// Retry logic for device communication. It acts only on a false IsEnableInertiaEstimation
        /// while the worker thread is alive.
        /// </summary>
        private void SolradexInertiaEstimationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e != null && e.PropertyName.Equals("IsEnableInertiaEstimation"))
            {
                if (this.IsEnableInertiaEstimation == false && this.backgroundMonitorThread != null && this.backgroundMonitorThread.IsAlive == true)
                {
                    // The first three failures are absorbed by incrementing the counter and
                    // setting the flag back to true (0 to 1, 1 to 2, 2 to 3). The fourth failure
                    // takes the else branch.
                    if (this.IsEnableInertiaEstimation == false && communicationFailedCount < 3)
                    {
                        this.communicationFailedCount++;
                        this.IsEnableInertiaEstimation = true;
                    }
                    else
                    {
                        // The failing write usually comes from the worker thread, so Canceled and
                        // the message boxes are marshalled to the UI dispatcher. Invoke blocks
                        // that thread until the boxes are closed. A second warning appears when
                        // parameter recovery failed or the model is gone.
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            this.Canceled?.Invoke(this, null);
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_ONLINEWARNING"), this.windowViewTitle, MessageBoxImage.Warning);
                            if (this.SolradexInertiaEstimation == null || this.SolradexInertiaEstimation.IsParmsRecoverSuccessful == false)
                            {
                                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_INERTIAESTIMATION_PARM_RECOVER"), this.windowViewTitle, MessageBoxImage.Warning);
                            }

                        });
                    }
                }
            }
        }
        /// <summary>
        /// Shared by the four subscribed parameters. Any BufferValue change refreshes both
        /// actual-time displays, and any ActualValue change refreshes the inertia-ratio display.
        /// </summary>
        private void SolradexInertiaEstimation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e != null)
            {
                if (e.PropertyName.Equals("BufferValue"))
                {
                    this.RaisePropertyChanged(() => this.ActualAccTime);
                }
                if (e.PropertyName.Equals("BufferValue"))
                {
                    this.RaisePropertyChanged(() => this.ActualDecTime);
                }
                if (e.PropertyName.Equals("BufferValue"))
                {
                    this.RaisePropertyChanged(() => this.ActualAccTime);
                    this.RaisePropertyChanged(() => this.ActualDecTime);
                }
                if (e.PropertyName.Equals("ActualValue"))
                {
                    this.RaisePropertyChanged(() => this.P0_11LoadInertiaRatioForView);
                }
            }
        }
        /// <summary>
        /// InformParam is computed on read, so raising it makes the view fetch fresh text after the
        /// device identity changes.
        /// </summary>
        private void SolradexInertiaEstimation_Device_IdentityChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged(() => this.InformParam);
        }

        #endregion

        /// <summary>
        /// Escape closes the window the same way as the Cancel command.
        /// </summary>
        private void Win_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e != null)
                {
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

        public void SetGainTuningInertiaRatio(string value)
        {
            if (this.solradexGainTuningViewModel != null)
            {
                this.solradexGainTuningViewModel.InertiaRatio = value;
            }
        }
        /// <summary>
        /// Derives a bandwidth from the inertia ratio as 300 / (ratio + 1), truncated to an
        /// integer. For example, "2.5" gives 300 / 3.5 = 85.7, which is stored as "85". The ratio
        /// is parsed with the current culture.
        /// </summary>
        public void SetGainTuningBandWidth(string inertiaRatio)
        {
            if (this.solradexGainTuningViewModel != null)
            {
                double d = double.Parse(inertiaRatio);
                int bandWidth = (int)(300 / (d + 1));
                this.solradexGainTuningViewModel.Bandwidth = bandWidth.ToString();
            }
        }

        /// <summary>
        /// Starts a worker that loops while backgroundMonitorThreadFlag is true. It always begins
        /// at the CheckAlarm step.
        /// </summary>
        internal void StartBackgroundMonitor()
        {
            try
            {
                this.inertiaEstimationMonitorAction = InertiaEstimationMonitorAction.CheckAlarm;
                if (this.SolradexInertiaEstimation != null && this.SolradexInertiaEstimation.Tuning != null)
                {
                    // The flag is raised only while IsEnableInertiaEstimation is true; otherwise
                    // the loop condition keeps whatever value it had, false by default or after
                    // EndBackgroundMonitor.
                    if (this.IsEnableInertiaEstimation)
                    {
                        backgroundMonitorThreadFlag = true;
                    }
                    // The thread is not marked IsBackground, so it is a foreground thread and
                    // keeps the process alive until the loop ends or it is aborted.
                    backgroundMonitorThread = new Thread(() =>
                    {

                        while (this.backgroundMonitorThreadFlag)
                        {
                            if (this.SolradexInertiaEstimation != null)
                            {
                                // Runs before every step, so each pass starts with the
                                // oscilloscope turned off.
                                this.SolradexInertiaEstimation.TurnOffOscilloscope();
                            }
                            // Runs one step per pass, with a one-second sleep after each, so the
                            // full cycle takes about four seconds plus the time of the device
                            // calls. Each step writes its success into IsEnableInertiaEstimation,
                            // which drives the retry handler on this thread.
                            switch (this.inertiaEstimationMonitorAction)
                            {
                                case InertiaEstimationMonitorAction.CheckAlarm:
                                    {
                                        bool isAlarm = false;
                                        // The current IsServoOn is passed in, and a reported alarm
                                        // disables estimation for this step.
                                        this.SolradexInertiaEstimation.CheckAlarm(this.IsServoOn,out isAlarm);
                                        this.IsEnableInertiaEstimation = !isAlarm;
                                        this.inertiaEstimationMonitorAction = InertiaEstimationMonitorAction.CheckServoOn;
                                        break;
                                    }

                                case InertiaEstimationMonitorAction.CheckServoOn:
                                    {
                                        bool isServoOnError = false;
                                        this.IsServoOn = this.SolradexInertiaEstimation.CheckIsServoOn(out isServoOnError);
                                        this.IsEnableInertiaEstimation = !isServoOnError;
                                        this.inertiaEstimationMonitorAction = InertiaEstimationMonitorAction.UploadP0_10;
                                        break;
                                    }
                                case InertiaEstimationMonitorAction.UploadP0_10:
                                    {
                                        // The uploads refresh the current-position and
                                        // load-inertia parameters. An updated ActualValue on P0_11
                                        // then reaches the ratio display through the parameter
                                        // handler.
                                        this.IsEnableInertiaEstimation = this.SolradexInertiaEstimation.Tuning.UploadSolradexConfigParmFromDevice(this.SolradexInertiaEstimation.P0_10MotorFeedbackCurrentPosition);
                                        this.inertiaEstimationMonitorAction = InertiaEstimationMonitorAction.UploadP0_11;
                                        break;
                                    }
                                case InertiaEstimationMonitorAction.UploadP0_11:
                                    {
                                        this.IsEnableInertiaEstimation = this.SolradexInertiaEstimation.Tuning.UploadSolradexConfigParmFromDevice(this.SolradexInertiaEstimation.P0_11LoadInertiaRatio);
                                        this.inertiaEstimationMonitorAction = InertiaEstimationMonitorAction.CheckAlarm;
                                        break;
                                    }
                            }
                            // The flag is checked only between passes, so after
                            // EndBackgroundMonitor one more step and up to one second of sleep can
                            // still run.
                            Thread.Sleep(1000);
                        }
                    });
                    backgroundMonitorThread.Start();
                }
                else
                {
                    if (this.SolradexInertiaEstimation == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null", null);
                    }
                    else
                    {
                        if (this.SolradexInertiaEstimation.Tuning == null)
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null", null);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        /// Only clears the loop flag and does not wait for the thread; the flag is cleared only
        /// while both the model and its Tuning are set.
        /// </summary>
        private void EndBackgroundMonitor()
        {
            try
            {
                if (this.SolradexInertiaEstimation != null && this.SolradexInertiaEstimation.Tuning != null)
                {
                    this.backgroundMonitorThreadFlag = false;
                }
                else
                {
                    if (this.SolradexInertiaEstimation == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null", null);
                    }
                    else
                    {
                        if (this.SolradexInertiaEstimation.Tuning == null)
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null", null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
    }
}
