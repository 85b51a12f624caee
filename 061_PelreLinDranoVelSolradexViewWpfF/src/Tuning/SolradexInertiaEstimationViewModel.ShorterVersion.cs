/*
 * Runs a popup dialog that estimates load inertia on a connected servo drive. It backs up and
 * prepares drive parameters, lets the operator switch the servo, download acceleration,
 * deceleration and jog settings, capture two positions and start or stop a move between them, and
 * shows the resulting ratio. OnOKCommand opens a single window, held in static fields, after
 * InitialForInertiaEstimation succeeds; that method also starts a worker thread that polls alarm,
 * servo state, position and inertia ratio in turn. Every device call stores its success in
 * IsEnableInertiaEstimation, and a handler on that property tolerates three failures before
 * closing the dialog with a warning. Closing the window ends polling, turns the servo off,
 * restores the backed-up parameters and disposes the view model.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.Threading;
using System.IO;
using System.Globalization;

using PelreLin.DranoVel.Solradex.Function.Tuning;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.LogOut;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;

using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System.Runtime.CompilerServices;
using DevExpress.Xpf.Core;
namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    /// <summary>
    /// Becomes the DataContext of the popup view. It stores its properties through the inherited
    /// GetProperty and SetProperty helpers and raises computed properties with
    /// RaisePropertyChanged.
    /// </summary>
    public class SolradexInertiaEstimationViewModel : DeviceDocumentPanel
    {
        #region Constant variable
        /// <summary>
        /// Written to AlarmInfo by InitialForInertiaEstimation at the start of each session.
        /// </summary>
        public const string ALARMINFO_NONE = "No Alarm";
        /// <summary>
        /// Marks a position that has not been captured yet. CanMotorMovingStopCommandExecute keeps
        /// the move command disabled while either position still equals this text.
        /// </summary>
        public const string POSITION_NONE = "---";
        /// <summary>
        /// These are defaults written by InitialForInertiaEstimation. The interval goes into
        /// MotorMovingTimeInterval and later into P5_41, and the three timing values go straight
        /// into the P1_34, P1_35 and P1_36 buffers.
        /// </summary>
        public const string MOTOR_MOVING_DEFAULT_TIME_INTERVAL = "500";
        public const string P1_34ACCTIME_DEFAULT = "200";
        public const string P1_35DECTIME_DEFAULT = "200";
        public const string P1_36ACCDECSCURVE_DEFAULT = "20";
        /// <summary>
        /// Default jog speed. Passed through the JogSpeed setter in a culture whose separator is
        /// ".", it becomes "200.0" for P5_60 and P5_61.
        /// </summary>
        public const string JOG_SPEED_DEFAULT = "200";
        #endregion

        #region Private member
        /// <summary>
        /// The owning gain tuning view model. Its Canceled event closes the dialog, and
        /// SetGainTuningInertiaRatio and SetGainTuningBandWidth write results back to it.
        /// </summary>
        private SolradexGainTuningViewModel solradexGainTuningViewModel;
        /// <summary>
        /// Taken from the gain tuning's Tuning in the constructor. Almost every member checks it
        /// for null because construction may leave it unset.
        /// </summary>
        private SolradexInertiaEstimation solradexInertiaEstimation;
        /// <summary>
        /// Command backing fields. Their properties create them on first access, and OnDispose
        /// clears them.
        /// </summary>
        private ICommand cancelInfomViewCommand;
        private ICommand okCommand;
        private ICommand downloadCommand;
        private ICommand servoOnOffButtonCommand;
        private ICommand alarmResetButtonCommand;
        private ICommand getPosition1Command;
        private ICommand getPosition2Command;
        private ICommand motorMovingStopCommand;
        /// <summary>
        /// Built by OnOKCommand from the device name and localized text. It is also the caption of
        /// every warning this class shows.
        /// </summary>
        private string windowViewTitle;
        /// <summary>
        /// Step flags combined into JogPanelVisibility and InertiaEstimationPanelVisibility. A
        /// successful download sets the first and the move command sets the second; turning the
        /// servo off clears both.
        /// </summary>
        private Boolean jogPanelVisibility;
        private Boolean inertiaEstimationPanelVisibility;
        /// <summary>
        /// Loop condition of the monitor thread. StartBackgroundMonitor sets it only when the
        /// estimation is enabled, and EndBackgroundMonitor clears it.
        /// </summary>
        private Boolean backgroundMonitorThreadFlag;
        private Thread backgroundMonitorThread;
        /// <summary>
        /// Static, so shared by all instances. A non-null view means a dialog is already open, and
        /// OnOKCommand then only activates the stored window.
        /// </summary>
        private static SolradexInertiaEstimationView solradexInertiaEstimationView;
        private static DXWindow solradexInertiaEstimationDXWindow;
        /// <summary>
        /// Last values computed by the four time getters, which OnDownloadCommand compares. They
        /// change only when those getters are read, for example by the view's bindings.
        /// </summary>
        private double actualAccTime;
        private double maxAccTime;
        private double actualDecTime;
        private double maxDecTime;
        /// <summary>
        /// Counts failures forgiven since the last OnOKCommand. The fourth failure while the
        /// monitor runs closes the dialog.
        /// </summary>
        private int communicationFailedCount;
        /// <summary>
        /// Next poll step of the monitor loop. Each step sets the following one, cycling through
        /// four steps.
        /// </summary>
        private InertiaEstimationMonitorAction inertiaEstimationMonitorAction;
        /// <summary>
        /// Set by OnOKCommand so that its own call to OnCancelInfomViewCommand does not dispose
        /// this instance. That method resets it.
        /// </summary>
        private Boolean isOK;
        /// <summary>
        /// JogSpeed text that always carries a decimal part. It is written to P5_60 and P5_61 and
        /// passed to InitialJogSpeedParams.
        /// </summary>
        private string jogSpeedText;
        #endregion
        #region public property
        public SolradexInertiaEstimation SolradexInertiaEstimation
        {
            get { return this.solradexInertiaEstimation; }
        }
        public string InformParam
        {
            get
            {
                // Returns empty text when construction left no estimation object. The value is
                // re-raised whenever the device identity changes.
                if (this.SolradexInertiaEstimation != null)
                    return this.SolradexInertiaEstimation.GetInformParam();
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// Gets and sets the Solradex servo state. True: servo on / False: servo off
        /// </summary>
        public bool IsServoOn
        {
            get { return GetProperty(() => IsServoOn); }
            set
            {
                // Turning the servo off resets both step flags, so once the servo is on again the
                // operator must repeat the download and the move before those panels show. All
                // three visibility properties are raised on every set because each depends on
                // IsServoOn.
                SetProperty(() => IsServoOn, value);

                if (!IsServoOn)
                {
                    jogPanelVisibility = false;
                    inertiaEstimationPanelVisibility = false;
                }

                this.RaisePropertyChanged(() => this.AccDecSCurveJogPanelVisibility);
                this.RaisePropertyChanged(() => this.JogPanelVisibility);
                this.RaisePropertyChanged(() => this.InertiaEstimationPanelVisibility);
            }
        }
        /// <summary>
        /// Gets and sets the position 1 label value for this ViewModel.
        /// </summary>
        public string Position1
        {
            // Holds POSITION_NONE until OnGetPosition1Command copies the uploaded P0_10 value into
            // it. OnMotorMovingStopCommand sends it as P6_03.
            get { return GetProperty(() => Position1); }
            set { SetProperty(() => Position1, value); }
        }
        /// <summary>
        /// Gets and sets the position 2 label value for this ViewModel.
        /// </summary>
        public string Position2
        {
            // Filled by OnGetPosition2Command from P0_10 and sent as P6_05 when the move starts.
            get { return GetProperty(() => Position2); }
            set { SetProperty(() => Position2, value); }
        }
        /// <summary>
        /// Gets and sets the Solradex motor moving time interval value for this ViewModel.
        /// </summary>
        public string MotorMovingTimeInterval
        {
            // Sent unchanged as P5_41 by OnMotorMovingStopCommand. InitialForInertiaEstimation
            // sets it to MOTOR_MOVING_DEFAULT_TIME_INTERVAL.
            get { return GetProperty(() => MotorMovingTimeInterval); }
            set { SetProperty(() => MotorMovingTimeInterval, value); }
        }
        /// <summary>
        /// Gets and sets the Solradex Motor Moving Value of On/Off For this ViewModel.
        /// </summary>
        public Boolean IsMotorMoving
        {
            // True between starting and stopping the move. OnMotorMovingStopCommand uses it to
            // choose which of the two actions to perform.
            get { return GetProperty(() => IsMotorMoving); }
            set { SetProperty(() => IsMotorMoving, value); }
        }
        /// <summary>
        /// Gets and sets the Solradex jog speed value for this ViewModel.
        /// </summary>
        public string JogSpeed
        {
            get { return GetProperty(() => JogSpeed); }
            set
            {
                // The separator is read from the current thread culture's number format.
                CultureInfo Cultureinfo = Thread.CurrentThread.CurrentCulture;
                string DecimalSeparator = Cultureinfo.NumberFormat.CurrencyDecimalSeparator;
                SetProperty(() => JogSpeed, value);
                // All four time values depend on JogSpeed, so they are raised on every set. Their
                // getters parse JogSpeed itself, not jogSpeedText.
                this.RaisePropertyChanged(() => this.ActualAccTime);
                this.RaisePropertyChanged(() => this.MaxAccTime);
                this.RaisePropertyChanged(() => this.ActualDecTime);
                this.RaisePropertyChanged(() => this.MaxDecTime);

                // A whole number gets a zero decimal appended. With separator ".", "200" becomes
                // "200.0", while "12.5" is kept as is. A null JogSpeed, as set in OnDispose,
                // leaves jogSpeedText null.
                if (JogSpeed != null && !(JogSpeed.Contains(DecimalSeparator)))
                {
                    jogSpeedText = JogSpeed + DecimalSeparator + "0";
                }
                else
                {
                    jogSpeedText = JogSpeed;
                }
                // Both jog speed parameters receive the same text. Only their buffers change here;
                // OnDownloadCommand is what sends them to the drive.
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
        /// Gets the Solradex load inertia ratio (enter the view to view the value of the same class has been).
        /// </summary>
        public string P0_11LoadInertiaRatioForView
        {
            get
            {
                // The raw ActualValue is divided by ten and shown with one decimal in the current
                // culture: "125" gives "12.5" and "0" gives "0.0". This is re-raised whenever a
                // watched parameter reports an ActualValue change.
                if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.P0_11LoadInertiaRatio != null)
                {
                    string strP011 = SolradexInertiaEstimation.P0_11LoadInertiaRatio.ActualValue;
                    var intP011 = double.Parse(strP011);
                    if(intP011!= 0)
                    {
                        intP011 = intP011 / 10;
                    }
                    strP011 = intP011.ToString("F01");
                    return strP011.ToString();
                }
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// Gets and sets the Solradex acceleration actual time for this ViewModel.
        /// </summary>
        public string ActualAccTime
        {
            get
            {
                // Every input must be present and non-empty before parsing. Otherwise the getter
                // returns empty text and the cached actualAccTime keeps its previous value.
                if (JogSpeed != "" && JogSpeed != null && SolradexInertiaEstimation != null && SolradexInertiaEstimation.P1_34AccTime != null && SolradexInertiaEstimation.P1_34AccTime.BufferValue != string.Empty && SolradexInertiaEstimation.P1_36AccDecSCurve != null && SolradexInertiaEstimation.P1_36AccDecSCurve.BufferValue != string.Empty)
                {
                    double tempSpeed = double.Parse(JogSpeed);
                    double tempAccTime = double.Parse(SolradexInertiaEstimation.P1_34AccTime.BufferValue);
                    double tempScurve = double.Parse(SolradexInertiaEstimation.P1_36AccDecSCurve.BufferValue);
                    // The result is cached for OnDownloadCommand and formatted with at least two
                    // integer digits: 5.5 becomes "05.50" and 123.456 becomes "123.46".
                    actualAccTime = SolradexInertiaEstimation.GetActualAccTime(tempSpeed, tempAccTime, tempScurve);
                    return actualAccTime.ToString("00.00", Thread.CurrentThread.CurrentCulture);
                }
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// Gets and sets the Solradex acceleration maximum time value for this ViewModel.
        /// </summary>
        public string MaxAccTime
        {
            get
            {
                // Only JogSpeed is needed. GetMaxAccTime computes the limit from the speed alone,
                // and the result is cached in maxAccTime for the download check.
                if (JogSpeed != "" && JogSpeed != null && SolradexInertiaEstimation != null)
                {
                    double tempSpeed = double.Parse(JogSpeed);
                    maxAccTime = SolradexInertiaEstimation.GetMaxAccTime(tempSpeed);
                    return maxAccTime.ToString("00.00", Thread.CurrentThread.CurrentCulture);
                }
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// Gets and sets the Solradex deceleration actual time for this ViewModel.
        /// </summary>
        public string ActualDecTime
        {
            get
            {
                // Same scheme as ActualAccTime, but using P1_35 in place of P1_34. P1_36 feeds
                // both directions.
                if (JogSpeed != "" && JogSpeed != null && SolradexInertiaEstimation != null && SolradexInertiaEstimation.P1_35DecTime != null && SolradexInertiaEstimation.P1_35DecTime.BufferValue != string.Empty && SolradexInertiaEstimation.P1_36AccDecSCurve != null && SolradexInertiaEstimation.P1_36AccDecSCurve.BufferValue != string.Empty)
                {
                    double tempSpeed = double.Parse(JogSpeed);
                    double tempDecTime = double.Parse(SolradexInertiaEstimation.P1_35DecTime.BufferValue);
                    double tempScurve = double.Parse(SolradexInertiaEstimation.P1_36AccDecSCurve.BufferValue);
                    actualDecTime = SolradexInertiaEstimation.GetActualDecTime(tempSpeed, tempDecTime, tempScurve);
                    return actualDecTime.ToString("00.00", Thread.CurrentThread.CurrentCulture);
                }
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// Gets and sets the Solradex deceleration maximum time value for this ViewModel.
        /// </summary>
        public string MaxDecTime
        {
            get
            {
                if (JogSpeed != "" && JogSpeed != null && SolradexInertiaEstimation != null)
                {
                    // Cached in maxDecTime. OnDownloadCommand allows a download only while
                    // actualDecTime is not greater than this value.
                    double tempSpeed = double.Parse(JogSpeed);
                    maxDecTime = SolradexInertiaEstimation.GetMaxDecTime(tempSpeed);
                    return maxDecTime.ToString("00.00", Thread.CurrentThread.CurrentCulture);
                }
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// Gets and sets the Solradex can download value for this ViewModel.
        /// </summary>
        public Boolean CanDownload
        {
            // Read by CanDownloadCommandExecute to enable DownloadCommand.
            get { return GetProperty(() => CanDownload); }
            set { SetProperty(() => CanDownload, value); }
        }
        /// <summary>
        /// Gets and sets the Solradex Inertia Estimation Value of On/Off For this ViewModel.
        /// </summary>
        public Boolean IsEnableInertiaEstimation
        {
            // Also serves as the shared success flag: each device call stores its result here, and
            // SolradexInertiaEstimationViewModel_PropertyChanged reacts to false values while the
            // monitor runs.
            get { return GetProperty(() => IsEnableInertiaEstimation); }
            set { SetProperty(() => IsEnableInertiaEstimation, value); }
        }
        /// <summary>
        /// Gets the Solradex acceleration/deceleration time control panel visibility for this ViewModel.
        /// </summary>
        public Boolean AccDecSCurveJogPanelVisibility
        {
            // The acceleration and deceleration panel depends only on the servo state.
            get { return IsServoOn; }
        }
        /// <summary>
        /// Gets the Solradex jog panel visibility for this ViewModel.
        /// </summary>
        public Boolean JogPanelVisibility
        {
            // Needs the servo on plus a successful download. Turning the servo off hides this
            // panel, because the IsServoOn setter clears jogPanelVisibility.
            get { return IsServoOn & AccDecSCurveJogPanelVisibility & jogPanelVisibility; }
        }
        /// <summary>
        /// Gets the Solradex inertia estimation panel visibility for this ViewModel.
        /// </summary>
        public Boolean InertiaEstimationPanelVisibility
        {
            // Needs everything the jog panel needs plus a run of the move command, so the three
            // panels appear one after another.
            get { return IsServoOn & AccDecSCurveJogPanelVisibility & JogPanelVisibility & inertiaEstimationPanelVisibility; }
        }
        /// <summary>
        /// Gets the Solradex cancel info m view for this ViewModel.
        /// </summary>
        public ICommand CancelInfomViewCommand
        {
            // Each command is created on first access and cached in its field until OnDispose
            // clears it.
            get { return this.cancelInfomViewCommand ?? (this.cancelInfomViewCommand = DelegateCommandFactory.Create(OnCancelInfomViewCommand)); }
        }
        /// <summary>
        /// Gets the Solradex ok command for this ViewModel.
        /// </summary>
        public ICommand OKCommand
        {
            get { return this.okCommand ?? (this.okCommand = DelegateCommandFactory.Create(OnOKCommand)); }
        }
        /// <summary>
        /// Gets the Solradex download command for this ViewModel.
        /// </summary>
        public ICommand DownloadCommand
        {
            // Only this command and MotorMovingStopCommand have an execute condition; this one
            // follows CanDownload.
            get { return this.downloadCommand ?? (this.downloadCommand = DelegateCommandFactory.Create(OnDownloadCommand, CanDownloadCommandExecute)); }
        }
        /// <summary>
        /// Gets the Solradex servo on off button command for this ViewModel.
        /// </summary>
        public ICommand ServoOnOffButtonCommand
        {
            get { return this.servoOnOffButtonCommand ?? (this.servoOnOffButtonCommand = DelegateCommandFactory.Create(OnServoOnOffButtonCommand)); }
        }
        /// <summary>
        /// Gets the Solradex alarm reset button command for this ViewModel.
        /// </summary>
        public ICommand AlarmResetButtonCommand
        {
            get { return this.alarmResetButtonCommand ?? (this.alarmResetButtonCommand = DelegateCommandFactory.Create(OnAlarmResetButtonCommand)); }
        }
        /// <summary>
        /// Gets the Solradex get position1 command for this ViewModel.
        /// </summary>
        public ICommand GetPosition1Command
        {
            get { return this.getPosition1Command ?? (this.getPosition1Command = DelegateCommandFactory.Create(OnGetPosition1Command)); }
        }
        /// <summary>
        /// Gets the Solradex get position2 command for this ViewModel.
        /// </summary>
        public ICommand GetPosition2Command
        {
            get { return this.getPosition2Command ?? (this.getPosition2Command = DelegateCommandFactory.Create(OnGetPosition2Command)); }
        }
        /// <summary>
        /// Gets the Solradex motor moving stop command for this ViewModel.
        /// </summary>
        public ICommand MotorMovingStopCommand
        {
            // Becomes enabled once both positions have been captured; see
            // CanMotorMovingStopCommandExecute.
            get { return this.motorMovingStopCommand ?? (this.motorMovingStopCommand = DelegateCommandFactory.Create(OnMotorMovingStopCommand, CanMotorMovingStopCommandExecute)); }
        }
        #endregion

        #region Event
        /// <summary>
        /// Raised by OnCancelInfomViewCommand, CloseWindow and the failure handler. OnOKCommand
        /// adds a subscriber that closes the window and disposes this instance, and OnDispose
        /// clears all subscribers.
        /// </summary>
        public event EventHandler Canceled;
        #endregion

        #region Constructor
        /// <summary>
        /// Attaches to the inertia estimation of the given gain tuning ViewModel.
        /// </summary>
        public SolradexInertiaEstimationViewModel(SolradexGainTuningViewModel solradexGainTuningViewModel)
        {
            // Exceptions are logged, not rethrown, so an instance can exist without an estimation
            // object; members check SolradexInertiaEstimation for null.
            try
            {
                // Both the gain tuning view model and its Tuning are required. Otherwise an error
                // is only logged and the estimation stays null.
                if (solradexGainTuningViewModel != null && solradexGainTuningViewModel.Tuning != null)
                {
                    this.solradexGainTuningViewModel = solradexGainTuningViewModel;
                    this.solradexInertiaEstimation = solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation;
                    if (solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation != null)
                    {
                        // Watches the three timing parameters and the inertia ratio so the
                        // computed display properties refresh when their buffers or actual values
                        // change. OnDispose removes these handlers.
                        solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_34AccTime.PropertyChanged += new PropertyChangedEventHandler(SolradexInertiaEstimation_PropertyChanged);
                        solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_35DecTime.PropertyChanged += new PropertyChangedEventHandler(SolradexInertiaEstimation_PropertyChanged);
                        solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_36AccDecSCurve.PropertyChanged += new PropertyChangedEventHandler(SolradexInertiaEstimation_PropertyChanged);
                        solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P0_11LoadInertiaRatio.PropertyChanged += new PropertyChangedEventHandler(SolradexInertiaEstimation_PropertyChanged);
                    }
                    else
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation is null");
                    }

                    // InformParam is re-raised whenever the device identity changes.
                    if (SolradexInertiaEstimation != null)
                        SolradexInertiaEstimation.Device_IdentityChanged += new EventHandler(SolradexInertiaEstimation_Device_IdentityChanged);
                    else
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null");
                }
                else
                {
                    if (solradexGainTuningViewModel == null)
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuningViewModel is null");
                    else
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuningViewModel.Tuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }


        }
        #endregion
        #region override of base method
        /// <summary>
        /// Called when the View and ViewModel are being disposed. 
        /// Internal resources used by this ViewModel are being released.
        /// </summary>
        protected override void OnDispose()
        {
            // Detaches the handler that OnOKCommand attached after showing the window.
            this.PropertyChanged -= SolradexInertiaEstimationViewModel_PropertyChanged;

            if (solradexGainTuningViewModel != null && solradexGainTuningViewModel.Tuning != null && solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation != null)
            {
                if (solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_34AccTime != null)
                {
                    // Removing a newly created delegate works because delegates compare equal by
                    // target and method, so this removes the handler added in the constructor.
                    solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_34AccTime.PropertyChanged -= new PropertyChangedEventHandler(SolradexInertiaEstimation_PropertyChanged);
                }
                if (solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_35DecTime != null)
                {
                    solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_35DecTime.PropertyChanged -= new PropertyChangedEventHandler(SolradexInertiaEstimation_PropertyChanged);
                }
                if (solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_36AccDecSCurve != null)
                {
                    solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P1_36AccDecSCurve.PropertyChanged -= new PropertyChangedEventHandler(SolradexInertiaEstimation_PropertyChanged);
                }
                if (solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P0_11LoadInertiaRatio != null)
                {
                    solradexGainTuningViewModel.Tuning.SolradexInertiaEstimation.P0_11LoadInertiaRatio.PropertyChanged -= new PropertyChangedEventHandler(SolradexInertiaEstimation_PropertyChanged);
                }
            }

            if (SolradexInertiaEstimation != null)
            {
                SolradexInertiaEstimation.Device_IdentityChanged -= new EventHandler(SolradexInertiaEstimation_Device_IdentityChanged);
            }

            // The thread is aborted here whether or not EndBackgroundMonitor has already cleared
            // its flag.
            if (backgroundMonitorThread != null)
            {
                backgroundMonitorThread.Abort();
                backgroundMonitorThread = null;
            }
            
            cancelInfomViewCommand = null;
            okCommand = null;
            downloadCommand = null;
            servoOnOffButtonCommand = null;
            alarmResetButtonCommand = null;
            getPosition1Command = null;
            getPosition2Command = null;
            motorMovingStopCommand = null;
            windowViewTitle = null;
            // Setting JogSpeed to null goes through its setter: the time properties are raised and
            // return empty text, and jogSpeedText becomes null, so no buffer is written.
            Position1 = null;
            Position2 = null;
            MotorMovingTimeInterval = null;
            JogSpeed = null;
            solradexGainTuningViewModel = null;
            solradexInertiaEstimation = null;
            // Clearing the static view lets a later OnOKCommand build a new window instead of
            // activating this one.
            solradexInertiaEstimationView = null;

            // Drops every Canceled subscriber, including the window-closing handler added in
            // OnOKCommand.
            Canceled = null;
            
            base.OnDispose();
        }

        // This method will be called by the garbage collector
        ~SolradexInertiaEstimationViewModel()
        {
            // Runs only the base cleanup. The handler removal and thread stop in OnDispose happen
            // only through that method.
            base.OnDispose();
        }
        #endregion
        /// <summary>
        /// Hides the jog and estimation panels until download and motor move enable them again. It
        /// is called only after the null check in InitialForInertiaEstimation, so
        /// SolradexInertiaEstimation is non-null here.
        /// </summary>
        private void InitialVisibility()
        {
            jogPanelVisibility = false;
            inertiaEstimationPanelVisibility = false;

            // The servo-on and alarm-reset enables on the estimation object are also cleared for
            // the new session.
            SolradexInertiaEstimation.EnableServoOn = false;
            SolradexInertiaEstimation.EnableAlarmReset = false;
        }
        /// <summary>
        /// Prepares the drive for a session: resets displayed values and buffers, backs up and
        /// initializes parameters, reads the servo state and starts polling. OnOKCommand calls it
        /// before the window is built.
        /// </summary>
        private void InitialForInertiaEstimation()
        {
            try
            {
                if (SolradexInertiaEstimation != null)
                {
                    // Set from the full closed loop flag first, then replaced by the results of
                    // the preparation steps further down.
                    IsEnableInertiaEstimation = !(SolradexInertiaEstimation.EnableFullClosedLoopControl);
                    // Going through the setter clears both step flags and raises the three panel
                    // visibilities.
                    IsServoOn = false;

                    SolradexInertiaEstimation.AlarmInfo = ALARMINFO_NONE;
                    Position1 = POSITION_NONE;
                    Position2 = POSITION_NONE;
                    MotorMovingTimeInterval = MOTOR_MOVING_DEFAULT_TIME_INTERVAL;
                    IsMotorMoving = false;
                    SolradexInertiaEstimation.P1_34AccTime.BufferValue = P1_34ACCTIME_DEFAULT.ToString();
                    SolradexInertiaEstimation.P1_35DecTime.BufferValue = P1_35DECTIME_DEFAULT.ToString();
                    SolradexInertiaEstimation.P1_36AccDecSCurve.BufferValue = P1_36ACCDECSCURVE_DEFAULT.ToString();
                    // JogSpeed is set after the timing buffers so its setter can compute the time
                    // values. It is also set before InitialJogSpeedParams, which receives the
                    // jogSpeedText the setter derives, for example "200.0".
                    JogSpeed = JOG_SPEED_DEFAULT.ToString();
                    // Reset for each new session; the recover warning in
                    // SolradexInertiaEstimationViewModel_PropertyChanged reads it.
                    SolradexInertiaEstimation.IsParmsRecoverSuccessful = true;

                    InitialVisibility();

                    // BackUpParams runs first so that the original drive values exist for
                    // RecoverBackUpParams in OnClose. Because &= uses the non-short-circuit &,
                    // every later step still runs after one fails, and the result is true only if
                    // all of them succeed.
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.BackUpParams();
                    IsEnableInertiaEstimation &= SolradexInertiaEstimation.InitialGainModeParams();
                    IsEnableInertiaEstimation &= SolradexInertiaEstimation.InitialDIEDIParams();
                    IsEnableInertiaEstimation &= SolradexInertiaEstimation.ResetAlarmParams();
                    IsEnableInertiaEstimation &= SolradexInertiaEstimation.InitialPRPathParams();
                    IsEnableInertiaEstimation &= SolradexInertiaEstimation.InitialACC_DEC_SCurveParams();
                    IsEnableInertiaEstimation &= SolradexInertiaEstimation.InitialJogSpeedParams(jogSpeedText);
                    IsEnableInertiaEstimation &= SolradexInertiaEstimation.InitialMonitorStatus();

                    bool hasIOError = false;
                    // The drive's actual servo state replaces the false set above. An I/O error on
                    // this read also disables the estimation.
                    IsServoOn = SolradexInertiaEstimation.CheckIsServoOn(out hasIOError);
                    IsEnableInertiaEstimation &= !hasIOError;

                    // Started last, so the loop flag depends on the IsEnableInertiaEstimation left
                    // by the backup, the initial writes and the servo check.
                    StartBackgroundMonitor();

                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
            
        }
        /// <summary>
        /// Implement the Solradex cancel all method for this ViewModel.
        /// </summary>
        public void OnCancelInfomViewCommand()
        {
            // Closes the panel and notifies Canceled subscribers, then disposes unless OnOKCommand
            // is the caller. For example, when called from OnOKCommand, isOK is true, so this
            // method only resets isOK to false and the instance lives on to run the dialog.
            Close();
            // Copying the delegate first keeps the null check and the call on the same list of
            // subscribers.
            EventHandler temp = Canceled;
            if (temp != null)
                temp(this, EventArgs.Empty);
            if (isOK == false)
                this.Dispose();
            else
                isOK = false;
        }
        /// <summary>
        /// Implement the Solradex OK method for this ViewModel.
        /// </summary>
        public void OnOKCommand()
        {
            try
            {
                // Marks this call so that the nested OnCancelInfomViewCommand does not dispose the
                // instance.
                isOK = true;
                if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.Tuning != null)
                {
                    // Each opening of the dialog starts with a fresh failure count.
                    communicationFailedCount = 0;

                    OnCancelInfomViewCommand();

                    windowViewTitle = SolradexInertiaEstimation.Tuning.DeviceName + " " + UIFrameworkManager.LanguageManager.GetString("CMS_InertiaEstimation");// inertia estimation
                    // The checks run in this order: connection, then full closed loop mode, then
                    // whether a dialog already exists. Each failing check shows its own warning or
                    // activates the existing window.
                    if (SolradexInertiaEstimation.Tuning.IsConnected)
                    {
                        if (SolradexInertiaEstimation.EnableFullClosedLoopControl == false)
                        {
                            if (solradexInertiaEstimationView == null)
                            {
                                // Preparation runs before the window exists. The window is shown
                                // only when every preparation step succeeded; otherwise the online
                                // warning appears.
                                InitialForInertiaEstimation();

                                if (IsEnableInertiaEstimation)
                                {
                                    // This local has the same name as the static field and hides
                                    // it, so the static one is set through the class name.
                                    SolradexInertiaEstimationView solradexInertiaEstimationView = null;                                   
                                    solradexInertiaEstimationView = new SolradexInertiaEstimationView();
                                    SolradexInertiaEstimationViewModel.solradexInertiaEstimationView = solradexInertiaEstimationView;
                                    solradexInertiaEstimationView.DataContext = this;
                                    // The popup has a fixed width of 550, a height sized to its
                                    // content, a centered start position, and no resizing.
                                    PopupWindowView win = new PopupWindowView();
                                    solradexInertiaEstimationDXWindow = win;
                                    win.CustomContent = solradexInertiaEstimationView;
                                    win.Width = 550;
                                    win.SizeToContent = SizeToContent.Height;
                                    win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                                    win.ResizeMode = ResizeMode.NoResize;
                                    win.ShowIcon = false;
                                    win.Title = windowViewTitle;
                                    // When the gain tuning view is canceled, closing this window
                                    // raises Closed, which runs OnClose for cleanup.
                                    solradexGainTuningViewModel.Canceled += (s, e) =>
                                    {
                                        if (win.IsEnabled)
                                            win.Close();
                                    };
                                    // Canceling this view model, for example by Escape or after
                                    // too many failures, closes the window, detaches its handlers,
                                    // clears the static view and disposes this instance. The
                                    // IsEnabled check skips a window that is already disabled.
                                    this.Canceled += (s, e) =>
                                    {
                                        if (win != null && win.IsEnabled) 
                                        {
                                            win.Close();
                                            win.Closed -= Win_Closed;
                                            win.PreviewKeyDown -= Win_PreviewKeyDown;
                                            SolradexInertiaEstimationViewModel.solradexInertiaEstimationView = null;
                                            this.Dispose();
                                        }
                                    };
                                    // Closing the window by any means runs OnClose, and pressing
                                    // Escape runs CloseWindow.
                                    win.Closed += Win_Closed;
                                    win.PreviewKeyDown += Win_PreviewKeyDown;
                                    win.Show();
                                    
                                    // The failure handler is attached only at this point, so
                                    // errors during preparation and the servo check above are not
                                    // counted.
                                    this.PropertyChanged += SolradexInertiaEstimationViewModel_PropertyChanged;
                                }
                                else
                                {
                                    PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_ONLINEWARNING"), windowViewTitle, System.Windows.MessageBoxImage.Warning);
                                }
                            }
                            else
                            {
                                // A dialog is already open, possibly from another instance since
                                // the fields are static, so it is brought to the front.
                                solradexInertiaEstimationDXWindow.Activate();
                                
                            }
                        }
                        else
                        {
                            
                            PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_INERTIAESTIMATION_FULL_CLOSED_LOOP_FUNCTION"), windowViewTitle, System.Windows.MessageBoxImage.Warning);
                        }
                    }
                    else
                    {
                        PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_ONLINEWARNING"), windowViewTitle, System.Windows.MessageBoxImage.Warning);
                    }
                }
                else
                {
                    if (SolradexInertiaEstimation == null)
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null");
                    else
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        /// Implement the Solradex DownLoad method for this ViewModel.
        /// </summary>
        public void OnDownloadCommand()
        {
            try
            {
                // Downloads only when both computed times are within their limits; equal values
                // pass. The cached times are those from the last getter reads.
                if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.Tuning != null && actualAccTime <= maxAccTime && actualDecTime <= maxDecTime)
                {
                    // P2_30 is written before and after the parameter block, with 5 first and -5
                    // last. While the oscilloscope is capturing, 7 is written after each of them.
                    SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = Convert.ToString((5));
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    if (SolradexInertiaEstimation.Tuning.IsOscilloscopeCapturing)
                    {
                        SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = Convert.ToString(7);
                        IsEnableInertiaEstimation &= SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    }

                    // P5_20 and P5_21 receive copies of the acceleration and deceleration buffers,
                    // so those values are also downloaded under their own parameter numbers.
                    SolradexInertiaEstimation.P5_20AccOrDecTime.BufferValue = SolradexInertiaEstimation.P1_34AccTime.BufferValue;
                    IsEnableInertiaEstimation &= SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P5_20AccOrDecTime);

                    SolradexInertiaEstimation.P5_21AccOrDecTime.BufferValue = SolradexInertiaEstimation.P1_35DecTime.BufferValue;
                    IsEnableInertiaEstimation &= SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P5_21AccOrDecTime);
                    IsEnableInertiaEstimation &= SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P1_34AccTime);
                    IsEnableInertiaEstimation &= SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P1_35DecTime);
                    IsEnableInertiaEstimation &= SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P1_36AccDecSCurve);
                    // The jog speeds come from the JogSpeed setter, which filled both buffers with
                    // jogSpeedText.
                    IsEnableInertiaEstimation &= SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P5_60JogSpeed);
                    IsEnableInertiaEstimation &= SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P5_61JogSpeed);

                    SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = Convert.ToString((-5));
                    IsEnableInertiaEstimation &= SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    if (SolradexInertiaEstimation.Tuning.IsOscilloscopeCapturing)
                    {
                        SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = Convert.ToString(7);
                        IsEnableInertiaEstimation &= SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    }

                    // Because &= is used throughout, a single failed write anywhere in the block
                    // keeps the jog panel hidden and logs an error entry.
                    if (IsEnableInertiaEstimation)
                    {
                        jogPanelVisibility = true;
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("CMS_PAR_DOWNLAOD") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_SUCCESSFUL"), ""));
                    }
                    else
                    {
                        jogPanelVisibility = false;
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_PAR_DOWNLAOD") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                    }

                    // Only the jog panel is raised here; its getter still also requires the servo
                    // to be on.
                    this.RaisePropertyChanged(() => this.JogPanelVisibility);
                }
                else
                {
                    
                    if (SolradexInertiaEstimation == null)
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null");
                    else if (SolradexInertiaEstimation.Tuning == null)
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null");
                    else
                    {
                        // Builds one line for each exceeded limit, then two fixed warning lines.
                        // For example, an actual 250 ms against a maximum of 200 ms gives an
                        // acceleration line showing "250.00" and "200.00", and no deceleration
                        // line if that value fits.
                        string title = "";
                        if (actualAccTime > maxAccTime)
                        {
                            title = title + UIFrameworkManager.LanguageManager.GetString("BOP_ACTUAL") + " Acc. time (ms) : " + actualAccTime.ToString("00.00") + " "
                                + UIFrameworkManager.LanguageManager.GetString("BOP_CANNOT_GREATER_THAN") + " " + maxAccTime.ToString("00.00") + "\n";
                        }
                        if (actualDecTime > maxDecTime)
                        {
                            title = title + UIFrameworkManager.LanguageManager.GetString("BOP_ACTUAL") + " Dec. time (ms) : " + actualDecTime.ToString("00.00") + " "
                                + UIFrameworkManager.LanguageManager.GetString("BOP_CANNOT_GREATER_THAN") + " " + maxDecTime.ToString("00.00") + "\n";
                        }
                        title = title + UIFrameworkManager.LanguageManager.GetString("CMS_INERTIAESTIMATION_DOWNLOAD_WARNING1") + "\n"
                                + UIFrameworkManager.LanguageManager.GetString("CMS_INERTIAESTIMATION_DOWNLOAD_WARNING2");
                        PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(title, 
                            SolradexInertiaEstimation.Tuning.DeviceName + " " + UIFrameworkManager.LanguageManager.GetString("CMS_InertiaEstimation"), System.Windows.MessageBoxImage.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        /// Implement the Solradex Servo On OFF button method for this ViewModel.
        /// </summary>
        public void OnServoOnOffButtonCommand()
        {
            try
            {
                // The button toggles. With the servo off, it writes 1 to P2_30 to switch the servo
                // on; every other case, including a missing estimation, falls to the else branch.
                if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.Tuning != null && !IsServoOn)//Servo On control
                {
                    SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = Convert.ToString("1");
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    if (SolradexInertiaEstimation.Tuning.IsOscilloscopeCapturing)
                    {
                        SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = Convert.ToString(7);
                        IsEnableInertiaEstimation &= SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    }
                    // The displayed state changes only when all writes succeeded, so a failed
                    // command leaves IsServoOn as it was.
                    if (IsEnableInertiaEstimation)
                    {
                        IsServoOn = true;
                    }
                }
                else
                {
                    if (SolradexInertiaEstimation == null)
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null");
                    else if (SolradexInertiaEstimation.Tuning == null)
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null");
                    else
                    {
                        // Servo off goes through TurnOffServo, the same call OnClose uses.
                        IsEnableInertiaEstimation = SolradexInertiaEstimation.TurnOffServo();//Servo Off control
                        if (SolradexInertiaEstimation.Tuning.IsOscilloscopeCapturing)
                        {
                            SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = Convert.ToString(7);
                            IsEnableInertiaEstimation &= SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                        }
                        if (IsEnableInertiaEstimation)
                        {
                            IsServoOn = false;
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
        /// Implement the Solradex Alarm Reset button method for this ViewModel.
        /// </summary>
        public void OnAlarmResetButtonCommand()
        {
            try
            {
                if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.Tuning != null)
                {
                    // Writing 0 to P0_01 and downloading it performs the reset; the outcome only
                    // updates IsEnableInertiaEstimation.
                    SolradexInertiaEstimation.P0_01AlarmDisplayOfTheDrive.BufferValue = "0";
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P0_01AlarmDisplayOfTheDrive);
                }
                else
                {
                    if (SolradexInertiaEstimation == null)
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null");
                    else if (SolradexInertiaEstimation.Tuning == null)
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        /// Implement the Solradex Get Position1 method for this ViewModel.
        /// </summary>
        public void OnGetPosition1Command()
        {
                try
                {
                    if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.Tuning != null)
                    {
                        // Uploads the current feedback position P0_10 and stores its ActualValue.
                        // Capturing both positions enables MotorMovingStopCommand.
                        IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.UploadSolradexConfigParmFromDevice(SolradexInertiaEstimation.P0_10MotorFeedbackCurrentPosition);
                        Position1 = SolradexInertiaEstimation.P0_10MotorFeedbackCurrentPosition.ActualValue;
                    }
                    else
                    {
                        if (SolradexInertiaEstimation == null)
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null");
                        else if (SolradexInertiaEstimation.Tuning == null)
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null");
                    }
                }
                catch (Exception ex)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
                }
        }
        /// <summary>
        /// Implement the Solradex Get Position2 method for this ViewModel.
        /// </summary>
        public void OnGetPosition2Command()
        {
            try
            {
                if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.Tuning != null)
                {
                    // Same as OnGetPosition1Command, but the value is stored into Position2, which
                    // becomes the PATH2 data.
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.UploadSolradexConfigParmFromDevice(SolradexInertiaEstimation.P0_10MotorFeedbackCurrentPosition);
                    Position2 = SolradexInertiaEstimation.P0_10MotorFeedbackCurrentPosition.ActualValue;
                }
                else
                {
                    if (SolradexInertiaEstimation == null)
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null");
                    else if (SolradexInertiaEstimation.Tuning == null)
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        /// Implement the Solradex Motor Moving Stop method for this ViewModel.
        /// </summary>
        public void OnMotorMovingStopCommand()
        {
            try
            {
                // Toggles on IsMotorMoving. When the motor is stopped, this configures and
                // triggers the move; when it is moving, or when the estimation or Tuning is
                // missing, control goes to the else branch.
                if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.Tuning != null && !IsMotorMoving)
                {
                    SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = Convert.ToString((5));
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    if (SolradexInertiaEstimation.Tuning.IsOscilloscopeCapturing)
                    {
                        SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = Convert.ToString(7);
                        IsEnableInertiaEstimation &= SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    }

                    // P3_04 is set to 2 while the motor moves and back to 0 when it stops.
                    SolradexInertiaEstimation.P3_04CommunicationTimeOut.BufferValue = Convert.ToString(2);
                    // From here on each result is assigned, not combined, so
                    // IsEnableInertiaEstimation holds the outcome of the latest write.
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P3_04CommunicationTimeOut);

                    // The two captured positions become the PATH1 and PATH2 data, and the interval
                    // becomes P5_41.
                    SolradexInertiaEstimation.P6_03PATH1Data.BufferValue = Position1;
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P6_03PATH1Data);
                    SolradexInertiaEstimation.P6_05PATH2Data.BufferValue = Position2;
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P6_05PATH2Data);

                    SolradexInertiaEstimation.P5_41DelayTimeAfterPositionCompleted.BufferValue = MotorMovingTimeInterval;
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P5_41DelayTimeAfterPositionCompleted);
                    // A 100 ms pause on the calling thread separates the setup writes from the
                    // trigger.
                    Thread.Sleep(100);

                    // Writing 1 to P5_07 starts the move; the stop branch writes 1000 to the same
                    // parameter.
                    SolradexInertiaEstimation.P5_07TriggerPositionCommd.BufferValue = Convert.ToString(1);
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P5_07TriggerPositionCommd);

                    SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = Convert.ToString((-5));
                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    if (SolradexInertiaEstimation.Tuning.IsOscilloscopeCapturing)
                    {
                        SolradexInertiaEstimation.P2_30AuxiliaryFunction.BufferValue = Convert.ToString(7);
                        IsEnableInertiaEstimation &= SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P2_30AuxiliaryFunction);
                    }

                    // Set regardless of the write results, so the next press always runs the stop
                    // branch.
                    IsMotorMoving = true;
                }
                else
                {
                    if (SolradexInertiaEstimation == null)
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null");
                    else if (SolradexInertiaEstimation.Tuning == null)
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null");
                    else 
                    {                        
                        // Stopping writes 1000 to P5_07 and returns the communication timeout to
                        // 0.
                        SolradexInertiaEstimation.P5_07TriggerPositionCommd.BufferValue = Convert.ToString(1000);
                        IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P5_07TriggerPositionCommd);

                        SolradexInertiaEstimation.P3_04CommunicationTimeOut.BufferValue = Convert.ToString(0);
                        IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.DownloadSolradexConfigParmToDevice(SolradexInertiaEstimation.P3_04CommunicationTimeOut);

                        IsMotorMoving = false;
                    }
                }
                // Set after either branch, even when the estimation is missing. No change is
                // raised here, so the panel appears the next time IsServoOn is set, for example by
                // the monitor's servo check.
                inertiaEstimationPanelVisibility = true;
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        /// Called to determine whether this command can be execute.
        /// </summary>
        public bool CanDownloadCommandExecute()
        {
            // Mirrors the CanDownload property.
            return CanDownload;
        }
        /// <summary>
        /// Called to determine whether this command can be execute.
        /// </summary>
        public bool CanMotorMovingStopCommandExecute()
        {
            // Both positions must hold a captured value rather than the "---" placeholder.
            if (Position1 == POSITION_NONE || Position2 == POSITION_NONE)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Called to OnClose.
        /// </summary>
        public void OnClose()
        {
            // Polling is stopped first, but the loop ends only after its current step and sleep,
            // so a poll may still run while the servo is turned off. The parameters backed up in
            // InitialForInertiaEstimation are then restored.
            EndBackgroundMonitor();
            if (SolradexInertiaEstimation != null)
            {
                IsEnableInertiaEstimation = SolradexInertiaEstimation.TurnOffServo();
                IsEnableInertiaEstimation = SolradexInertiaEstimation.RecoverBackUpParams();
            }
            this.Dispose();
        }

        public void CloseWindow()
        {
            // Raises Canceled directly. Unlike OnCancelInfomViewCommand, it neither closes the
            // panel nor disposes, leaving both to the subscribers.
            if (Canceled != null)
            {
                Canceled(this, EventArgs.Empty);
            }
        }
        private void Win_Closed(object sender, EventArgs e)
        {
            // Any close of the popup, including the title bar button, ends in OnClose.
            OnClose();
        }

        private void SolradexInertiaEstimationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            
                // Reacts only to IsEnableInertiaEstimation turning false while the monitor thread
                // is alive.
                if (e != null && e.PropertyName.Equals("IsEnableInertiaEstimation"))
                {
                    if (IsEnableInertiaEstimation == false && backgroundMonitorThread != null && backgroundMonitorThread.IsAlive)
                    {
                        // Up to three failures are forgiven by setting the flag back to true. For
                        // example, failures one to three raise the count to 1, 2 and 3; the fourth
                        // finds the count at 3 and closes the dialog.
                        if (IsEnableInertiaEstimation == false && communicationFailedCount < 3)
                        {
                            communicationFailedCount++;
                            IsEnableInertiaEstimation = true;
                        }
                        else
                        {
                            // The close and the warnings run on the UI thread through the
                            // dispatcher, because the failing write may come from the monitor
                            // thread.
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                if (Canceled != null)
                                {
                                    // Canceled is raised with null event args here. The subscriber
                                    // added by OnOKCommand closes the window and disposes this
                                    // instance.
                                    Canceled(this, null);
                                }
                                PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_ONLINEWARNING"), windowViewTitle, System.Windows.MessageBoxImage.Warning);
                                // The second warning tells the operator that the original drive
                                // parameters may not have been restored. It also appears when
                                // SolradexInertiaEstimation is already null.
                                if (SolradexInertiaEstimation == null || SolradexInertiaEstimation.IsParmsRecoverSuccessful == false)
                                    PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_INERTIAESTIMATION_PARM_RECOVER"), windowViewTitle, System.Windows.MessageBoxImage.Warning);
                            }));

                        }
                    }
                }
        }

        private void SolradexInertiaEstimation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e != null)
            {
                // The sender is not distinguished: any BufferValue change on a watched parameter
                // refreshes both computed times, since P1_36 feeds both.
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
                // An ActualValue change, such as after the monitor uploads P0_11, refreshes the
                // displayed inertia ratio.
                if (e.PropertyName.Equals("ActualValue"))
                {
                    this.RaisePropertyChanged(() => this.P0_11LoadInertiaRatioForView);
                }
            }
        }
        private void SolradexInertiaEstimation_Device_IdentityChanged(object sender, EventArgs e)
        {
            // Keeps the bound InformParam text in step with the connected device.
            this.RaisePropertyChanged(() => this.InformParam);
        }
        private void Win_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Escape cancels through CloseWindow, whose subscriber closes the window.
                if (e != null && e.Key == Key.Escape)
                {
                    CloseWindow();
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        /// <summary>
        /// Writes a ratio string back to the gain tuning view model, and does nothing if there is
        /// none.
        /// </summary>
        public void SetGainTuningInertiaRatio(string value)
        {
            if (solradexGainTuningViewModel != null)
                solradexGainTuningViewModel.InertiaRatio = value;
        }
        public void SetGainTuningBandWidth(string inertiaRatio)
        {
            if (solradexGainTuningViewModel != null)
            {
                // Bandwidth is 300 divided by the ratio plus one, truncated to an integer: ratio
                // "2" gives 100 and "4.5" gives 54. The text is parsed with the current culture.
                double tempInertiaRatio = double.Parse(inertiaRatio);
                int tempBandwidth = (int)(300 / (tempInertiaRatio + 1));
                solradexGainTuningViewModel.Bandwidth = tempBandwidth.ToString();
            }
        }
        /// <summary>
        /// Starts a loop that polls the drive one step per second in a fixed order: alarm, servo
        /// state, position P0_10, inertia ratio P0_11. Each item is therefore refreshed about every
        /// four seconds. Every step writes IsEnableInertiaEstimation, which feeds the failure
        /// counting in SolradexInertiaEstimationViewModel_PropertyChanged.
        /// </summary>
        internal void StartBackgroundMonitor()
        {
            try
            {
                // Each start begins polling with the alarm check.
                inertiaEstimationMonitorAction = InertiaEstimationMonitorAction.CheckAlarm;                
                if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.Tuning != null)
                {
                    // The flag is set only when the estimation is enabled. Otherwise it keeps its
                    // current value, which is false on a new instance, and the thread ends without
                    // polling.
                    if(IsEnableInertiaEstimation)
                        backgroundMonitorThreadFlag = true;
                    backgroundMonitorThread = new Thread(() =>
                    {
                        while (backgroundMonitorThreadFlag)
                        {

                            switch (inertiaEstimationMonitorAction)
                            {
                                case InertiaEstimationMonitorAction.CheckAlarm:
                                    bool hasIOError = false;

                                    // The alarm check receives the current servo state; an I/O
                                    // error marks the estimation disabled.
                                    SolradexInertiaEstimation.CheckAlarm(IsServoOn, out hasIOError);

                                    IsEnableInertiaEstimation = !hasIOError;

                                    inertiaEstimationMonitorAction = InertiaEstimationMonitorAction.CheckServoOn;
                                    break;
                                case InertiaEstimationMonitorAction.CheckServoOn:
                                    bool hasServoIOError = false;
                                    // Writing IsServoOn from this thread runs its setter, which
                                    // hides the panels when the drive reports the servo off.
                                    IsServoOn = SolradexInertiaEstimation.CheckIsServoOn(out hasServoIOError);

                                    IsEnableInertiaEstimation = !hasServoIOError;

                                    inertiaEstimationMonitorAction = InertiaEstimationMonitorAction.UploadP0_10;
                                    break;
                                case InertiaEstimationMonitorAction.UploadP0_10:
                                    // Uploading P0_10 refreshes the drive position. Uploading
                                    // P0_11 in the next step raises ActualValue, which updates the
                                    // displayed inertia ratio.
                                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.UploadSolradexConfigParmFromDevice(SolradexInertiaEstimation.P0_10MotorFeedbackCurrentPosition);
                                    inertiaEstimationMonitorAction = InertiaEstimationMonitorAction.UploadP0_11;
                                    break;
                                case InertiaEstimationMonitorAction.UploadP0_11:
                                    IsEnableInertiaEstimation = SolradexInertiaEstimation.Tuning.UploadSolradexConfigParmFromDevice(SolradexInertiaEstimation.P0_11LoadInertiaRatio);
                                    inertiaEstimationMonitorAction = InertiaEstimationMonitorAction.CheckAlarm;
                                    break;
                            }

                            // The one-second pause after each step sets the polling rate, so each
                            // item is read about every four seconds.
                            Thread.Sleep(1000);
                        }
                    });
                    backgroundMonitorThread.Start();
                }
                else
                {
                    if (SolradexInertiaEstimation == null)
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null");
                    else if (SolradexInertiaEstimation.Tuning == null)
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
        private void EndBackgroundMonitor()
        {
            try
            {
                if (SolradexInertiaEstimation != null && SolradexInertiaEstimation.Tuning != null)//End Background Monitor
                {
                    // Only clears the loop flag; the thread finishes its current step and sleep
                    // before leaving the loop. If the estimation or Tuning is missing, the flag
                    // stays set and only the abort in OnDispose stops the thread.
                    backgroundMonitorThreadFlag = false;
                }
                else
                {
                    if (SolradexInertiaEstimation == null)
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation is null");
                    else if (SolradexInertiaEstimation.Tuning == null)
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "SolradexInertiaEstimation.Tuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex);
            }
        }
    }
}
