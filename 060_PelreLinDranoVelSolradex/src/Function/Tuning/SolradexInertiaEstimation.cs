/*
 * Runs an inertia-estimation session against a connected servo drive. It wraps drive registers as
 * SolradexConfigParm objects built from the tuning object's parameter unit, saves the ones it will
 * change, writes a temporary set of values for the run, polls alarm and servo status while the run
 * goes on, and writes the saved values back at the end. The expected order is BackUpParams first,
 * then the Initial* writers, with InitialGainModeParams before InitialDIEDIParams because the
 * second consumes the bitmask the first reads. CheckAlarm and CheckIsServoOn are polled during the
 * run, and RecoverBackUpParams finishes it. All device traffic goes through SolradexTuning upload
 * and download calls, whose boolean results are folded into each method's return value. Device
 * identity and online events refresh the model-set and motor-support flags, and a double-click on
 * the tree node opens the view in a modal window.
 */
using PelreLin.DranoVel.Solradex.Function.Parameter;
using PelreLin.DranoVel.Solradex.Product;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Solradex.Function.Tuning
{
    /// <summary>
    /// Holds one wrapper for each drive register it touches. Each P* property's name repeats the
    /// group and index passed to GetParameter, so P5_40DelayTimeAfterPositionCompleted wraps group
    /// 5, index 40. Most device-facing methods catch every exception, log it and return the result
    /// gathered so far rather than throwing.
    /// </summary>
    public class SolradexInertiaEstimation : SolradexNodeBase
    {
        #region Const Member
        /// <summary>
        /// Key handed to the base GetView, together with the stored tree node, to resolve the view
        /// for this node.
        /// </summary>
        public const string NODE_NAME = "SolradexInertiaEstimation";
        /// <summary>
        /// Text shown in AlarmInfo when CheckAlarm parses an alarm code of zero.
        /// </summary>
        public const string ALARMINFO_NONE = "No Alarm";
        /// <summary>
        /// Prefix for AlarmInfo. CheckAlarm appends the code padded to three digits, so code 7
        /// becomes AL007.
        /// </summary>
        public const string ALARMINFO = "AL";
        /// <summary>
        /// Function codes that CheckConditionalValueForActualValue compares against the low byte of
        /// a DI or EDI function register. If an input's byte matches any of these four codes,
        /// InitialDIEDIParams clears that input's bit in the P3-06 mask.
        /// </summary>
        public const long EMERGENCY_STOP = 33;
        public const long REVERSE_LIMIT = 34;
        public const long FORWARD_LIMIT = 35;
        public const long SERVO_ON = 1;
        #endregion

        #region Private Variables
        /// <summary>
        /// Tree node passed to AppendTreeNode. GetView hands it to the base view lookup, so it
        /// stays null until AppendTreeNode has run with a non-null node.
        /// </summary>
        private ITreeNodeItem sourceNode;
        /// <summary>
        /// The tuning session given to the constructor. Every device read and write in this class
        /// goes through it, and Dispose sets it to null.
        /// </summary>
        private SolradexTuning solradexTuning;
        /// <summary>
        /// Filled by InitBackUpParams with DI1 through DI8 in that order. An item's position in the
        /// list is the bit it controls in the P3-06 mask that InitialDIEDIParams builds.
        /// </summary>
        private SolradexCollection<SolradexConfigParm> dIParams = new SolradexCollection<SolradexConfigParm>();
        /// <summary>
        /// Filled with EDI9 through EDI14 in order. InitialDIEDIParams maps position 0 to bit 8, so
        /// EDI14 at position 5 controls bit 13.
        /// </summary>
        private SolradexCollection<SolradexConfigParm> eDIParams = new SolradexCollection<SolradexConfigParm>();
        /// <summary>
        /// InitialGainModeParams sets this from the configured maximum of P3-06, and
        /// InitialDIEDIParams clears bits in it before writing it to P3-06. If InitialDIEDIParams
        /// runs first, it starts from the field's default of zero.
        /// </summary>
        private long p3_06MaximumValue;//initial all DI parameters value(P2-10 ~ P2-17, P2-36 ~ P2-41)
        /// <summary>
        /// Saved device values, kept as strings. BackUpParams fills them and RecoverBackUpParams
        /// writes them back through BufferValue, so a restore carries meaningful values only after
        /// a backup on this instance.
        /// </summary>
        private string orgP1_01InputSetting = string.Empty;
        private string orgP4_05JogOperation = string.Empty;
        private string orgP1_34AccTime = string.Empty;
        private string orgP1_35DecTime = string.Empty;
        private string orgP1_36AccDecSCurve = string.Empty;
        private string orgP5_40DelayTimeAfterPositionCompleted = string.Empty;
        private string orgP5_41DelayTimeAfterPositionCompleted = string.Empty;
        private string orgP5_42DelayTimeAfterPositionCompleted = string.Empty;
        private string orgP5_43DelayTimeAfterPositionCompleted = string.Empty;
        private string orgP3_06ControlSwitchOfDI = string.Empty;
        private string orgP2_10DI1FunctionalPlanning = string.Empty;
        private string orgP2_11DI2FunctionalPlanning = string.Empty;
        private string orgP2_12DI3FunctionalPlanning = string.Empty;
        private string orgP2_13DI4FunctionalPlanning = string.Empty;
        private string orgP2_14DI5FunctionalPlanning = string.Empty;
        private string orgP2_15DI6FunctionalPlanning = string.Empty;
        private string orgP2_16DI7FunctionalPlanning = string.Empty;
        private string orgP2_17DI8FunctionalPlanning = string.Empty;
        private string orgP2_36EDI9FunctionalPlanning = string.Empty;
        private string orgP2_37EDI10FunctionalPlanning = string.Empty;
        private string orgP2_38EDI11FunctionalPlanning = string.Empty;
        private string orgP2_39EDI12FunctionalPlanning = string.Empty;
        private string orgP2_40EDI13FunctionalPlanning = string.Empty;
        private string orgP2_41EDI14FunctionalPlanning = string.Empty;
        private string orgP6_02PATH1Definition = string.Empty;
        private string orgP6_03PATH1Data = string.Empty;
        private string orgP6_04PATH2Definition = string.Empty;
        private string orgP6_05PATH2Data = string.Empty;
        private string orgP6_06PATH3Definition = string.Empty;
        private string orgP6_07PATH3Data = string.Empty;
        private string orgP5_20AccOrDecTime = string.Empty;
        private string orgP5_21AccOrDecTime = string.Empty;
        private string orgP5_60JogSpeed = string.Empty;
        private string orgP5_61JogSpeed = string.Empty;
        private string orgP0_18DisplayStatusMonitor1 = string.Empty;
        private string orgP0_19DisplayStatusMonitor2 = string.Empty;
        private string orgP0_20DisplayStatusMonitor3 = string.Empty;
        private string orgP3_03CommunicationErrorDisposal = string.Empty;
        private string orgP3_04CommunicationTimeOut = string.Empty;
        /// <summary>
        /// BackUpParams sets this, and CheckAlarm clears it the first time it sees no alarm while
        /// the servo is reported off. While it is set, a no-alarm result with the servo on keeps
        /// EnableServoOn false.
        /// </summary>
        private bool isFirstCheck;
        #endregion

        /// <summary>
        /// inertia estimation window.
        /// </summary>
        public static Window SolradexInertiaEstimationWindow;

        #region Public Method
        /// <summary>
        /// SOLRADEX inertia estimation's tuning.
        /// </summary>
        public SolradexTuning Tuning
        {
            get { return this.solradexTuning; }
        }

        /// <summary>
        /// is enable full closed loop.
        /// </summary>
        public bool EnableFullClosedLoopControl
        {
            get
            {
                // Each read of this property does a device upload, so a binding that polls it
                // costs one round trip per read. It returns false when the device is not connected
                // or when Tuning, its resource or the parameter unit is null.
                if (Tuning != null && Tuning.IsConnected && Tuning.SolradexResource != null && Tuning.SolradexResource.ParameterUnit != null)
                {
                    // Wraps group 1, index 74 and tests only bit 0 of its value, so a value of 3
                    // gives true and a value of 2 gives false.
                    SolradexConfigParm p4_07Bit0 = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(1, 74));
                    bool isUploadSuccessfully = Tuning.UploadSolradexConfigParmFromDevice(p4_07Bit0);
                    SolradexParameter parameter = p4_07Bit0.Parameter as SolradexParameter;

                    // When the upload fails, the result is false without the value being examined.
                    if (isUploadSuccessfully && (parameter.Value & 0x1) != 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// SOLRADEX support Nikon motor.
        /// </summary>
        public bool IsSupportNikonMotor
        {
            // Stored through the base class's GetProperty/SetProperty. Only the motor-support
            // initializer writes it, and the A2 branch of the model-set test reads it.
            get { return GetProperty(() => IsSupportNikonMotor); }
            private set { SetProperty(() => IsSupportNikonMotor, value); }
        }

        /// <summary>
        /// dont have read only support nikon motor parm.
        /// </summary>
        public bool CanEnableModelSet
        {
            // True whenever the device qualifies for the model-set option, whether or not bit
            // 0x1000 of P2-94 is set. Only InitialModelSetProperties writes it.
            get { return GetProperty(() => CanEnableModelSet); }
            private set { SetProperty(() => CanEnableModelSet, value); }
        }

        /// <summary>
        /// SOLRADEX model and Nikon motor is controled by inertia estimation.
        /// </summary>
        public bool EnableModelSet
        {
            // True only when CanEnableModelSet is also true and the uploaded P2-94 value has bit
            // 0x1000 set.
            get { return GetProperty(() => EnableModelSet); }
            private set { SetProperty(() => EnableModelSet, value); }
        }

        /// <summary>
        /// setting parameters recover to original values successfully.
        /// </summary>
        public bool IsParmsRecoverSuccessful
        {
            // RecoverBackUpParams resets this to true at its start and ANDs it with each restore
            // download, so it stays false once any restore write fails.
            get { return GetProperty(() => IsParmsRecoverSuccessful); }
            set { SetProperty(() => IsParmsRecoverSuccessful, value); }
        }

        /// <summary>
        /// is servo on.
        /// </summary>
        public bool EnableServoOn
        {
            // CheckAlarm sets this. It is false while an alarm is present, and also on the first
            // no-alarm checks after a backup while the servo is still reported on.
            get { return GetProperty(() => EnableServoOn); }
            set { SetProperty(() => EnableServoOn, value); }
        }

        /// <summary>
        /// is alarm reset.
        /// </summary>
        public bool EnableAlarmReset
        {
            // True only after CheckAlarm has read a nonzero alarm code and every stop write in
            // that branch succeeded. CheckAlarm returns this property as its result.
            get { return GetProperty(() => EnableAlarmReset); }
            set { SetProperty(() => EnableAlarmReset, value); }
        }

        /// <summary>
        /// alarm info.
        /// </summary>
        public string AlarmInfo
        {
            // CheckAlarm writes either ALARMINFO_NONE or ALARMINFO followed by a three-digit code.
            // Dispose sets it to null.
            get { return GetProperty(() => AlarmInfo); }
            set { SetProperty(() => AlarmInfo, value); }
        }

        /// <summary>
        /// DI parameter slection of collection.
        /// </summary>
        public SolradexCollection<SolradexConfigParm> DIParams
        {
            // This is the same list instance that InitialDIEDIParams walks, so its order decides
            // the bit mapping. It becomes null after Dispose.
            get { return this.dIParams; }
        }

        /// <summary>
        /// EDI parameter slection of collection.
        /// </summary>
        public SolradexCollection<SolradexConfigParm> EDIParams
        {
            get { return this.eDIParams; }
        }
        #endregion

        #region Public Property
        /// <summary>
        /// Helper registers used by the estimation sequence itself. BackUpParams does not save
        /// them, and RecoverBackUpParams writes fixed values to P2-30, P2-08 and P5-01 instead of
        /// restoring earlier ones.
        /// </summary>
        public SolradexConfigParm P2_30AuxiliaryFunction { get; private set; }
        public SolradexConfigParm P2_08SpecialParameterWriteIn { get; private set; }
        public SolradexConfigParm P5_01 { get; private set; }
        public SolradexConfigParm P0_01AlarmDisplayOfTheDrive { get; private set; }
        public SolradexConfigParm P0_46ServoDigitalOutputStatus { get; private set; }
        public SolradexConfigParm P0_10MotorFeedbackCurrentPosition { get; private set; }
        public SolradexConfigParm P0_11LoadInertiaRatio { get; private set; }
        public SolradexConfigParm P5_07TriggerPositionCommd { get; private set; }

        /// <summary>
        /// Registers that InitBackUpParams creates and that BackUpParams saves into the matching
        /// org* field. Most are changed by the Initial* methods and written back by
        /// RecoverBackUpParams.
        /// </summary>
        public SolradexConfigParm P1_01InputSetting { get; private set; }
        public SolradexConfigParm P4_05JogOperation { get; private set; }
        public SolradexConfigParm P1_34AccTime { get; private set; }
        public SolradexConfigParm P1_35DecTime { get; private set; }
        public SolradexConfigParm P1_36AccDecSCurve { get; private set; }
        public SolradexConfigParm P5_40DelayTimeAfterPositionCompleted { get; private set; }
        public SolradexConfigParm P5_41DelayTimeAfterPositionCompleted { get; private set; }
        public SolradexConfigParm P5_42DelayTimeAfterPositionCompleted { get; private set; }
        public SolradexConfigParm P5_43DelayTimeAfterPositionCompleted { get; private set; }
        public SolradexConfigParm P3_06ControlSwitchOfDI { get; private set; }
        public SolradexConfigParm P2_10DI1FunctionalPlanning { get; private set; }
        public SolradexConfigParm P2_11DI2FunctionalPlanning { get; private set; }
        public SolradexConfigParm P2_12DI3FunctionalPlanning { get; private set; }
        public SolradexConfigParm P2_13DI4FunctionalPlanning { get; private set; }
        public SolradexConfigParm P2_14DI5FunctionalPlanning { get; private set; }
        public SolradexConfigParm P2_15DI6FunctionalPlanning { get; private set; }
        public SolradexConfigParm P2_16DI7FunctionalPlanning { get; private set; }
        public SolradexConfigParm P2_17DI8FunctionalPlanning { get; private set; }
        public SolradexConfigParm P2_36EDI9FunctionalPlanning { get; private set; }
        public SolradexConfigParm P2_37EDI10FunctionalPlanning { get; private set; }
        public SolradexConfigParm P2_38EDI11FunctionalPlanning { get; private set; }
        public SolradexConfigParm P2_39EDI12FunctionalPlanning { get; private set; }
        public SolradexConfigParm P2_40EDI13FunctionalPlanning { get; private set; }
        public SolradexConfigParm P2_41EDI14FunctionalPlanning { get; private set; }
        public SolradexConfigParm P6_02PATH1Definition { get; private set; }
        public SolradexConfigParm P6_03PATH1Data { get; private set; }
        public SolradexConfigParm P6_04PATH2Definition { get; private set; }
        public SolradexConfigParm P6_05PATH2Data { get; private set; }
        public SolradexConfigParm P6_06PATH3Definition { get; private set; }
        public SolradexConfigParm P6_07PATH3Data { get; private set; }
        public SolradexConfigParm P5_20AccOrDecTime { get; private set; }
        public SolradexConfigParm P5_21AccOrDecTime { get; private set; }
        public SolradexConfigParm P5_60JogSpeed { get; private set; }
        public SolradexConfigParm P5_61JogSpeed { get; private set; }
        public SolradexConfigParm P0_18DisplayStatusMonitor1 { get; private set; }
        public SolradexConfigParm P0_19DisplayStatusMonitor2 { get; private set; }
        public SolradexConfigParm P0_20DisplayStatusMonitor3 { get; private set; }
        public SolradexConfigParm P3_03CommunicationErrorDisposal { get; private set; }
        public SolradexConfigParm P3_04CommunicationTimeOut { get; private set; }
        #endregion

        #region Public Event
        /// <summary>
        /// device identity changed event.
        /// </summary>
        public event EventHandler Device_IdentityChanged;

        /// <summary>
        /// servo stopped while the oscilloscope is capturing.
        /// </summary>
        public event EventHandler ServoStoped;
        #endregion

        #region Constructor
        /// <summary>
        /// solradexTuning is dereferenced for the base call, so a null argument throws before this body
        /// runs.
        /// </summary>
        public SolradexInertiaEstimation(SolradexTuning solradexTuning) :
            base(solradexTuning.SolradexResource)
        {
            // Order matters here. Events are hooked first, then InitInertiaParms sets the
            // motor-support flag before the model-set flags that read it, and InitBackUpParams
            // fills the DI and EDI lists in bit order.
            this.solradexTuning = solradexTuning;
            //regist events.
            RegisterEvent();
            //init peroperties.
            InitInertiaParms();
            // If the parameter unit is null at this point, the P* properties stay null, and later
            // methods that dereference them throw into their own catch blocks and log.
            InitBackUpParms();
        }
        #endregion

        #region Override Destructor
        /// <summary>
        /// Unhooks the tuning events first, while Tuning is still set, because UnRegisterEvent
        /// reads it. Each wrapper is disposed and set to null, so a repeated call skips them
        /// through the null checks.
        /// </summary>
        public override void Dispose()
        {
            UnRegisterEvent();
            if (this.dIParams != null)
            {
                foreach (SolradexConfigParm DIParm in this.dIParams)
                {
                    if (DIParm != null)
                    {
                        DIParm.Dispose();
                    }
                }
                // The two lists share their items with the P2_10 through P2_41 properties, so each
                // of those wrappers gets Dispose both here and again in the property checks below.
                this.dIParams = null;
            }

            if (this.eDIParams != null)
            {
                foreach (SolradexConfigParm DIParm in this.eDIParams)
                {
                    if (DIParm != null)
                    {
                        DIParm.Dispose();
                    }
                }
                this.eDIParams = null;
            }

            // Helper registers are released first, then the saved registers, in the order
            // InitBackUpParams created them.
            if (this.P2_30AuxiliaryFunction != null)
            {
                this.P2_30AuxiliaryFunction.Dispose();
                this.P2_30AuxiliaryFunction = null;
            }
            if (this.P2_08SpecialParameterWriteIn != null)
            {
                this.P2_08SpecialParameterWriteIn.Dispose();
                this.P2_08SpecialParameterWriteIn = null;
            }
            if (this.P5_01 != null)
            {
                this.P5_01.Dispose();
                this.P5_01 = null;
            }
            if (this.P0_01AlarmDisplayOfTheDrive != null)
            {
                this.P0_01AlarmDisplayOfTheDrive.Dispose();
                this.P0_01AlarmDisplayOfTheDrive = null;
            }
            if (this.P0_46ServoDigitalOutputStatus != null)
            {
                this.P0_46ServoDigitalOutputStatus.Dispose();
                this.P0_46ServoDigitalOutputStatus = null;
            }
            if (this.P0_10MotorFeedbackCurrentPosition != null)
            {
                this.P0_10MotorFeedbackCurrentPosition.Dispose();
                this.P0_10MotorFeedbackCurrentPosition = null;
            }
            if (this.P0_11LoadInertiaRatio != null)
            {
                this.P0_11LoadInertiaRatio.Dispose();
                this.P0_11LoadInertiaRatio = null;
            }
            if (this.P5_07TriggerPositionCommd != null)
            {
                this.P5_07TriggerPositionCommd.Dispose();
                this.P5_07TriggerPositionCommd = null;
            }
            if (this.P1_01InputSetting != null)
            {
                this.P1_01InputSetting.Dispose();
                this.P1_01InputSetting = null;
            }
            if (this.P4_05JogOperation != null)
            {
                this.P4_05JogOperation.Dispose();
                this.P4_05JogOperation = null;
            }
            if (this.P1_34AccTime != null)
            {
                this.P1_34AccTime.Dispose();
                this.P1_34AccTime = null;
            }
            if (this.P1_35DecTime != null)
            {
                this.P1_35DecTime.Dispose();
                this.P1_35DecTime = null;
            }
            if (this.P1_36AccDecSCurve != null)
            {
                this.P1_36AccDecSCurve.Dispose();
                this.P1_36AccDecSCurve = null;
            }
            if (this.P5_40DelayTimeAfterPositionCompleted != null)
            {
                this.P5_40DelayTimeAfterPositionCompleted.Dispose();
                this.P5_40DelayTimeAfterPositionCompleted = null;
            }
            if (this.P5_41DelayTimeAfterPositionCompleted != null)
            {
                this.P5_41DelayTimeAfterPositionCompleted.Dispose();
                this.P5_41DelayTimeAfterPositionCompleted = null;
            }
            if (this.P5_42DelayTimeAfterPositionCompleted != null)
            {
                this.P5_42DelayTimeAfterPositionCompleted.Dispose();
                this.P5_42DelayTimeAfterPositionCompleted = null;
            }
            if (this.P5_43DelayTimeAfterPositionCompleted != null)
            {
                this.P5_43DelayTimeAfterPositionCompleted.Dispose();
                this.P5_43DelayTimeAfterPositionCompleted = null;
            }
            if (this.P3_06ControlSwitchOfDI != null)
            {
                this.P3_06ControlSwitchOfDI.Dispose();
                this.P3_06ControlSwitchOfDI = null;
            }
            if (this.P2_10DI1FunctionalPlanning != null)
            {
                this.P2_10DI1FunctionalPlanning.Dispose();
                this.P2_10DI1FunctionalPlanning = null;
            }
            if (this.P2_11DI2FunctionalPlanning != null)
            {
                this.P2_11DI2FunctionalPlanning.Dispose();
                this.P2_11DI2FunctionalPlanning = null;
            }
            if (this.P2_12DI3FunctionalPlanning != null)
            {
                this.P2_12DI3FunctionalPlanning.Dispose();
                this.P2_12DI3FunctionalPlanning = null;
            }
            if (this.P2_13DI4FunctionalPlanning != null)
            {
                this.P2_13DI4FunctionalPlanning.Dispose();
                this.P2_13DI4FunctionalPlanning = null;
            }
            if (this.P2_14DI5FunctionalPlanning != null)
            {
                this.P2_14DI5FunctionalPlanning.Dispose();
                this.P2_14DI5FunctionalPlanning = null;
            }
            if (this.P2_15DI6FunctionalPlanning != null)
            {
                this.P2_15DI6FunctionalPlanning.Dispose();
                this.P2_15DI6FunctionalPlanning = null;
            }
            if (this.P2_16DI7FunctionalPlanning != null)
            {
                this.P2_16DI7FunctionalPlanning.Dispose();
                this.P2_16DI7FunctionalPlanning = null;
            }
            if (this.P2_17DI8FunctionalPlanning != null)
            {
                this.P2_17DI8FunctionalPlanning.Dispose();
                this.P2_17DI8FunctionalPlanning = null;
            }
            if (this.P2_36EDI9FunctionalPlanning != null)
            {
                this.P2_36EDI9FunctionalPlanning.Dispose();
                this.P2_36EDI9FunctionalPlanning = null;
            }
            if (this.P2_37EDI10FunctionalPlanning != null)
            {
                this.P2_37EDI10FunctionalPlanning.Dispose();
                this.P2_37EDI10FunctionalPlanning = null;
            }
            if (this.P2_38EDI11FunctionalPlanning != null)
            {
                this.P2_38EDI11FunctionalPlanning.Dispose();
                this.P2_38EDI11FunctionalPlanning = null;
            }
            if (this.P2_39EDI12FunctionalPlanning != null)
            {
                this.P2_39EDI12FunctionalPlanning.Dispose();
                this.P2_39EDI12FunctionalPlanning = null;
            }
            if (this.P2_40EDI13FunctionalPlanning != null)
            {
                this.P2_40EDI13FunctionalPlanning.Dispose();
                this.P2_40EDI13FunctionalPlanning = null;
            }
            if (this.P2_41EDI14FunctionalPlanning != null)
            {
                this.P2_41EDI14FunctionalPlanning.Dispose();
                this.P2_41EDI14FunctionalPlanning = null;
            }
            if (this.P6_02PATH1Definition != null)
            {
                this.P6_02PATH1Definition.Dispose();
                this.P6_02PATH1Definition = null;
            }
            if (this.P6_03PATH1Data != null)
            {
                this.P6_03PATH1Data.Dispose();
                this.P6_03PATH1Data = null;
            }
            if (this.P6_04PATH2Definition != null)
            {
                this.P6_04PATH2Definition.Dispose();
                this.P6_04PATH2Definition = null;
            }
            if (this.P6_05PATH2Data != null)
            {
                this.P6_05PATH2Data.Dispose();
                this.P6_05PATH2Data = null;
            }
            if (this.P6_06PATH3Definition != null)
            {
                this.P6_06PATH3Definition.Dispose();
                this.P6_06PATH3Definition = null;
            }
            if (this.P6_07PATH3Data != null)
            {
                this.P6_07PATH3Data.Dispose();
                this.P6_07PATH3Data = null;
            }
            if (this.P5_20AccOrDecTime != null)
            {
                this.P5_20AccOrDecTime.Dispose();
                this.P5_20AccOrDecTime = null;
            }
            if (this.P5_21AccOrDecTime != null)
            {
                this.P5_21AccOrDecTime.Dispose();
                this.P5_21AccOrDecTime = null;
            }
            if (this.P5_60JogSpeed != null)
            {
                this.P5_60JogSpeed.Dispose();
                this.P5_60JogSpeed = null;
            }
            if (this.P5_61JogSpeed != null)
            {
                this.P5_61JogSpeed.Dispose();
                this.P5_61JogSpeed = null;
            }
            if (this.P0_18DisplayStatusMonitor1 != null)
            {
                this.P0_18DisplayStatusMonitor1.Dispose();
                this.P0_18DisplayStatusMonitor1 = null;
            }
            if (this.P0_19DisplayStatusMonitor2 != null)
            {
                this.P0_19DisplayStatusMonitor2.Dispose();
                this.P0_19DisplayStatusMonitor2 = null;
            }
            if (this.P0_20DisplayStatusMonitor3 != null)
            {
                this.P0_20DisplayStatusMonitor3.Dispose();
                this.P0_20DisplayStatusMonitor3 = null;
            }
            if (this.P3_03CommunicationErrorDisposal != null)
            {
                this.P3_03CommunicationErrorDisposal.Dispose();
                this.P3_03CommunicationErrorDisposal = null;
            }
            if (this.P3_04CommunicationTimeOut != null)
            {
                this.P3_04CommunicationTimeOut.Dispose();
                this.P3_04CommunicationTimeOut = null;
            }
            // The saved strings are dropped together with their wrappers, so nothing from this
            // session can be restored after Dispose.
            this.orgP1_01InputSetting = null;
            this.orgP4_05JogOperation = null;
            this.orgP1_34AccTime = null;
            this.orgP1_35DecTime = null;
            this.orgP1_36AccDecSCurve = null;
            this.orgP5_40DelayTimeAfterPositionCompleted = null;
            this.orgP5_41DelayTimeAfterPositionCompleted = null;
            this.orgP5_42DelayTimeAfterPositionCompleted = null;
            this.orgP5_43DelayTimeAfterPositionCompleted = null;
            this.orgP3_06ControlSwitchOfDI = null;
            this.orgP2_10DI1FunctionalPlanning = null;
            this.orgP2_11DI2FunctionalPlanning = null;
            this.orgP2_12DI3FunctionalPlanning = null;
            this.orgP2_13DI4FunctionalPlanning = null;
            this.orgP2_14DI5FunctionalPlanning = null;
            this.orgP2_15DI6FunctionalPlanning = null;
            this.orgP2_16DI7FunctionalPlanning = null;
            this.orgP2_17DI8FunctionalPlanning = null;
            this.orgP2_36EDI9FunctionalPlanning = null;
            this.orgP2_37EDI10FunctionalPlanning = null;
            this.orgP2_38EDI11FunctionalPlanning = null;
            this.orgP2_39EDI12FunctionalPlanning = null;
            this.orgP2_40EDI13FunctionalPlanning = null;
            this.orgP2_41EDI14FunctionalPlanning = null;
            this.orgP6_02PATH1Definition = null;
            this.orgP6_03PATH1Data = null;
            this.orgP6_04PATH2Definition = null;
            this.orgP6_05PATH2Data = null;
            this.orgP6_06PATH3Definition = null;
            this.orgP6_07PATH3Data = null;
            this.orgP5_20AccOrDecTime = null;
            this.orgP5_21AccOrDecTime = null;
            this.orgP5_60JogSpeed = null;
            this.orgP5_61JogSpeed = null;
            this.orgP0_18DisplayStatusMonitor1 = null;
            this.orgP0_19DisplayStatusMonitor2 = null;
            this.orgP0_20DisplayStatusMonitor3 = null;
            this.orgP3_03CommunicationErrorDisposal = null;
            this.orgP3_04CommunicationTimeOut = null;

            // Clearing AlarmInfo goes through SetProperty like any other assignment to the
            // property.
            this.AlarmInfo = null;
            this.sourceNode = null;
            this.solradexTuning = null;
            // Setting the public events to null drops every outside subscriber before the base
            // class is disposed.
            this.Device_IdentityChanged = null;
            this.ServoStoped = null;
            base.Dispose();
        }

        /// <summary>
        /// The finalizer runs the same Dispose path as an explicit call.
        /// </summary>
        ~SolradexInertiaEstimation()
        {
            Dispose();
        }
        #endregion

        #region Private Mothod
        /// <summary>
        /// Subscribes to the session's online and identity events so the model-set and
        /// motor-support flags are recomputed when the device changes. A null Tuning is only
        /// logged.
        /// </summary>
        private void RegisterEvent()
        {
            try
            {
                if (Tuning != null)
                {
                    // These handlers call back into the flag initializers, which upload from the
                    // device, so each event costs device round trips.
                    Tuning.IsOnLineChanged += Tuning_IsOnLineChanged;
                    Tuning.Device_IdentityChanged += new EventHandler(Tuning_Device_IdentityChanged);
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
        }

        /// <summary>
        /// Removes the two handlers added by RegisterEvent. A null Tuning is logged, not thrown.
        /// </summary>
        private void UnRegisterEvent()
        {
            try
            {
                if (Tuning != null)
                {
                    Tuning.IsOnLineChanged -= Tuning_IsOnLineChanged;
                    // A new delegate for the same instance method compares equal to the one added
                    // in RegisterEvent, so this removal matches it.
                    Tuning.Device_IdentityChanged -= new EventHandler(Tuning_Device_IdentityChanged);
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
        }

        /// <summary>
        /// Computes the device-dependent flags, then wraps the helper registers. If Tuning,
        /// SolradexResource or ParameterUnit is null, it logs which one and leaves every helper
        /// property null.
        /// </summary>
        private void InitInertiaParms()
        {
            try
            {
                if (Tuning != null && Tuning.SolradexResource != null && Tuning.SolradexResource.ParameterUnit != null)
                {
                    //init some properties.
                    InitialIsSupportNikonMotor();
                    // This must follow the motor-support initializer on the line above, because
                    // the A2 branch of the model-set test reads the flag that call sets.
                    InitialModelSetProperties();

                    // GetParameter takes a group and an index, and the property name repeats them:
                    // this wraps group 2, index 30.
                    P2_30AuxiliaryFunction = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(2, 30));
                    P2_08SpecialParameterWriteIn = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(2, 8));
                    P5_01 = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(5, 1));
                    P0_01AlarmDisplayOfTheDrive = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(0, 1));
                    P0_46ServoDigitalOutputStatus = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(0, 46));
                    P0_10MotorFeedbackCurrentPosition = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(0, 10));
                    P0_11LoadInertiaRatio = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(0, 11));
                    P5_07TriggerPositionCommd = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(5, 7));

                }
                else if(Tuning == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning is null");
                }
                else if (Tuning.SolradexResource == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning.SolradexResource is null");
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning.SolradexResource.ParameterUnit is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
        }

        /// <summary>
        /// Creates wrappers for each register the session changes and fills DIParams and EDIParams.
        /// Items go in as DI1..DI8 and EDI9..EDI14 because InitialDIEDIParams turns list position
        /// into a bit index.
        /// </summary>
        private void InitBackUpParms()
        {
            try
            {
                if (Tuning != null && Tuning.SolradexResource != null && Tuning.SolradexResource.ParameterUnit != null)
                {
                    P1_01InputSetting = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(1, 1));
                    P4_05JogOperation = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(4, 5));
                    P1_34AccTime = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(1, 34));
                    P1_35DecTime = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(1, 35));
                    P1_36AccDecSCurve = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(1, 36));
                    P5_40DelayTimeAfterPositionCompleted = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(5, 40));
                    P5_41DelayTimeAfterPositionCompleted = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(5, 41));
                    P5_42DelayTimeAfterPositionCompleted = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(5, 42));
                    P5_43DelayTimeAfterPositionCompleted = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(5, 43));
                    P3_06ControlSwitchOfDI = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(3, 6));

                    // Each DI wrapper is added right after it is created. Inserting or reordering
                    // entries here would change which P3-06 bit each DI clears.
                    P2_10DI1FunctionalPlanning = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(2, 10));
                    dIParams.Add(P2_10DI1FunctionalPlanning);
                    P2_11DI2FunctionalPlanning = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(2, 11));
                    dIParams.Add(P2_11DI2FunctionalPlanning);
                    P2_12DI3FunctionalPlanning = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(2, 12));
                    dIParams.Add(P2_12DI3FunctionalPlanning);
                    P2_13DI4FunctionalPlanning = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(2, 13));
                    dIParams.Add(P2_13DI4FunctionalPlanning);
                    P2_14DI5FunctionalPlanning = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(2, 14));
                    dIParams.Add(P2_14DI5FunctionalPlanning);
                    P2_15DI6FunctionalPlanning = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(2, 15));
                    dIParams.Add(P2_15DI6FunctionalPlanning);
                    P2_16DI7FunctionalPlanning = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(2, 16));
                    dIParams.Add(P2_16DI7FunctionalPlanning);
                    P2_17DI8FunctionalPlanning = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(2, 17));
                    dIParams.Add(P2_17DI8FunctionalPlanning);
                    // EDI entries go into the separate list, whose positions start at bit 8.
                    P2_36EDI9FunctionalPlanning = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(2, 36));
                    eDIParams.Add(P2_36EDI9FunctionalPlanning);
                    P2_37EDI10FunctionalPlanning = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(2, 37));
                    eDIParams.Add(P2_37EDI10FunctionalPlanning);
                    P2_38EDI11FunctionalPlanning = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(2, 38));
                    eDIParams.Add(P2_38EDI11FunctionalPlanning);
                    P2_39EDI12FunctionalPlanning = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(2, 39));
                    eDIParams.Add(P2_39EDI12FunctionalPlanning);
                    P2_40EDI13FunctionalPlanning = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(2, 40));
                    eDIParams.Add(P2_40EDI13FunctionalPlanning);
                    P2_41EDI14FunctionalPlanning = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(2, 41));
                    eDIParams.Add(P2_41EDI14FunctionalPlanning);

                    // The PR path and jog registers below are not added to either list. They are
                    // only saved, changed and restored individually.
                    P6_02PATH1Definition = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(6, 2));
                    P6_03PATH1Data = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(6, 3));
                    P6_04PATH2Definition = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(6, 4));
                    P6_05PATH2Data = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(6, 5));
                    P6_06PATH3Definition = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(6, 6));
                    P6_07PATH3Data = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(6, 7));
                    P5_20AccOrDecTime = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(5, 20));
                    P5_21AccOrDecTime = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(5, 21));
                    P5_60JogSpeed = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(5, 60));
                    P5_61JogSpeed = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(5, 61));
                    P0_18DisplayStatusMonitor1 = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(0, 18));
                    P0_19DisplayStatusMonitor2 = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(0, 19));
                    P0_20DisplayStatusMonitor3 = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(0, 20));
                    P3_03CommunicationErrorDisposal = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(3, 3));
                    P3_04CommunicationTimeOut = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(3, 4));
                }
                else if (Tuning == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning is null");
                }
                else if (Tuning.SolradexResource == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning.SolradexResource is null");
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning.SolradexResource.ParameterUnit is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
        }
        #endregion

        #region Override Method
        /// <summary>
        /// Stores the node for GetView, sets its icon from a pack URI in the component's resources,
        /// and hooks its double-click. Each call adds another anonymous handler, and no reference
        /// to it is kept for later removal.
        /// </summary>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            try
            {
                if (sourceNode != null)
                {
                    this.sourceNode = sourceNode;
                    //because of double click event.
                    sourceNode.Glyph = new BitmapImage(new Uri(@"/PelreLin.DranoVel.Solradex;component/Resource/Images/Tuning/A3_Soft icon_Position Loop.png", UriKind.Relative));
                    // Each double-click builds a new view and a new window and stores the window
                    // in the shared static field, which then points at the last window opened by
                    // any instance.
                    sourceNode.DoubleClick += delegate
                    {
                        FrameworkElement element = GetView();
                        //windows title before "Inertia Estimation" text has added"SOLRADEX name" text.
                        SolradexInertiaEstimationWindow = WindowService.CreateWindow(this.SolradexResource.Device.Name + " " + UIFrameworkManager.LanguageManager.GetString("CMS_InertiaEstimation"), element);
                        // SizeToContent plus NoResize fixes the window at the view's own measured
                        // size.
                        SolradexInertiaEstimationWindow.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                        /*< Let the user know which solradex device is opend window.
                             * New Function JIRA Issue(CN-728):Specifies the location of the inertia estimation window.
                             */
                        SolradexInertiaEstimationWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        SolradexInertiaEstimationWindow.ResizeMode = ResizeMode.NoResize;
                        // ShowDialog blocks until the window closes, so the double-click handler
                        // does not return while the window is open.
                        SolradexInertiaEstimationWindow.ShowDialog();
                    };
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "sourceNode is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
        }

        /// <summary>
        /// Before AppendTreeNode has run, sourceNode is null and that null is passed to the base
        /// lookup.
        /// </summary>
        public override FrameworkElement GetView()
        {
            return GetView(NODE_NAME, this.sourceNode);
        }
        #endregion

        #region Public Method
        /// <summary>
        /// get inform params.
        /// </summary>
        /// <returns></returns>
        public string GetInformParam()
        {
            // Returns a newline-separated list of parameter ranges for display. The list depends
            // on whether the device type is A3. An empty string comes back when Tuning is null.
            string informParams = string.Empty;
            if (Tuning != null)
            {
                // Every type other than A3, including A2, gets the first list.
                if (Tuning.DeviceTypeCode != SolradexDeviceTypeCode.A3)
                {
                    informParams = "P0.006~P0.008\nP1.015~P1.018, P1.034~P1.036\nP2.010~P2.017, P2.036~P2.037\nP3.006, P4.007";
                }
                else
                {
                    informParams = "P0.010~P0.012, P0.018~P0.023\nP1.034~P1.036\nP3.003, P3.004, P3.006, P4.005\nP5.020, P5.021, P5.040, P5.041, P5.060, P5.061\nP6.000, P6.002~P6.007";
                }
            }
            return informParams;
        }

        /// <summary>
        /// because of P1-35 and P1-36 change, ACC time is changed.
        /// [Actual ACC time] =[JOG speed command setting] *[ACC time] / 3000 + [S-curve time]
        /// </summary>
        /// <param name="jogSpeedValue">jog speed.</param>
        /// <param name="accValue">ACC.</param>
        /// <param name="s_CurveValue">s curve.</param>
        /// <returns>Actual ACC.</returns>
        public double GetActualAccTime(double jogSpeedValue, double accValue, double s_CurveValue)
        {
            // Example: jog speed 300, time 200 and S-curve 50 give 300 * 200 / 3000 + 50 = 20 + 50
            // = 70. The inputs are doubles, so no integer truncation happens, and a zero jog speed
            // leaves only the S-curve term.
            return jogSpeedValue * accValue / 3000 + s_CurveValue;
        }

        /// <summary>
        /// ACC.
        /// [Max. ACC] = [Jog speed] /5.
        /// </summary>
        /// <param name="jogSpeedValue">jog speed.</param>
        /// <returns></returns>
        public double GetMaxAccTime(double jogSpeedValue)
        {
            // Example: a jog speed of 300 gives 60. The result scales linearly with no clamping,
            // so a negative input gives a negative maximum.
            return jogSpeedValue / 5;
        }

        /// <summary>
        /// because of P1-35 and P1-36 change, DEC time is changed.
        /// [Actual ACC time] =[JOG speed command setting] *[ACC time] / 3000 + [S-curve time]
        /// </summary>
        /// <param name="jogSpeedValue">jog speed.</param>
        /// <param name="decValue">DEC.</param>
        /// <param name="s_CurveValue">s curve.</param>
        /// <returns>Actual DEC.</returns>
        public double GetActualDecTime(double jogSpeedValue, double decValue, double s_CurveValue)
        {
            // Same formula as GetActualAccTime, applied to the deceleration time: jog speed 600,
            // time 100 and S-curve 0 give 600 * 100 / 3000 = 20.
            return jogSpeedValue * decValue / 3000 + s_CurveValue;
        }

        /// <summary>
        /// DEC.
        /// [Max. DEC] = [Jog speed] /5.
        /// </summary>
        /// <param name="jogSpeedValue">jog speed.</param>
        /// <returns></returns>
        public double GetMaxDecTime(double jogSpeedValue)
        {
            // Same as GetMaxAccTime: a jog speed of 1000 gives 200.
            return jogSpeedValue / 5;
        }

        /// <summary>
        /// Sets the motor-support flag from the device type. A3 types, and the A2RLN identity when
        /// its type is not A2, get true directly. The A2 type reads group 0, index 0 and checks one
        /// digit. A disconnected device gets false, while a null Tuning or null resource link is
        /// logged and the flag is left unchanged.
        /// </summary>
        private void InitialIsSupportNikonMotor()
        {
            try
            {
                if (Tuning != null && Tuning.IsConnected && Tuning.SolradexResource != null && Tuning.SolradexResource.ParameterUnit != null)
                {
                    // The A2 type has its own branch below, so the A2RLN identity reaches the
                    // unconditional true only when its type code is not A2.
                    if (Tuning.DeviceTypeCode == SolradexDeviceTypeCode.A3 || Tuning.DeviceIdCode == SolradexDeviceIdCode.A2RLN || Tuning.DeviceTypeCode == SolradexDeviceTypeCode.A2)//A2 device type don't have A2-RLN and others
                    {
                        if (Tuning.DeviceTypeCode == SolradexDeviceTypeCode.A2)
                        {
                            // A fresh wrapper is built for each call and is not stored or disposed
                            // here.
                            SolradexConfigParm p0_01 = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(0, 0));
                            if (Tuning.UploadSolradexConfigParmFromDevice(p0_01))
                            {
                                // Keeps the last four decimal digits of the buffer value and tests
                                // the thousands digit. 15678 becomes 5678, and 5678 / 1000 = 5
                                // gives true; 12345 becomes 2345, digit 2, giving false. Integer
                                // division discards the remainder.
                                Int64 typeCode = ((SolradexParameter)p0_01.Parameter).BufferValue % 10000;

                                if (typeCode / 1000 == 5 || typeCode / 1000 == 6)
                                {
                                    IsSupportNikonMotor = true;
                                }
                                else
                                {
                                    IsSupportNikonMotor = false;
                                }
                            }
                            else
                            {
                                // A failed upload counts as unsupported.
                                IsSupportNikonMotor = false;
                            }
                        }
                        else
                        {
                            IsSupportNikonMotor = true;
                        }
                    }
                    else
                    {
                        IsSupportNikonMotor = false;
                    }
                }
                else if (Tuning == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning is null");
                }
                else if (!Tuning.IsConnected)
                {
                    // Unlike the null cases, which only log, a disconnected device actively sets
                    // the flag to false.
                    IsSupportNikonMotor = false;
                }
                else if (Tuning.SolradexResource == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning.SolradexResource is null");
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning.SolradexResource.ParameterUnit is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
        }

        /// <summary>
        /// Sets CanEnableModelSet and EnableModelSet together. It first uploads group 0, index 0,
        /// and if that fails both flags are false. A device qualifies if its type is A3, or is A2
        /// with the motor-support flag set, or has the A2N identity with that uploaded value above
        /// 1945. A qualifying device then reads group 2, index 94 and enables the option only when
        /// bit 0x1000 is set.
        /// </summary>
        private void InitialModelSetProperties()
        {
            try
            {
                if (Tuning != null && Tuning.IsConnected && Tuning.SolradexResource != null && Tuning.SolradexResource.ParameterUnit != null)
                {
                    SolradexConfigParm p0_01 = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(0, 0));
                    bool isUploadSuccessful = Tuning.UploadSolradexConfigParmFromDevice(p0_01);
                    // The cast result is dereferenced only in the third alternative of the
                    // qualification test, and because || short-circuits, only when the first two
                    // alternatives are false.
                    SolradexParameter parameter = p0_01.Parameter as SolradexParameter;

                    if (isUploadSuccessful)
                    {
                        // The comparison uses the register read above and is strict, so a value of
                        // exactly 1945 does not qualify through the A2N alternative.
                        if (Tuning.DeviceTypeCode == SolradexDeviceTypeCode.A3 ||
                            (Tuning.DeviceTypeCode == SolradexDeviceTypeCode.A2 && IsSupportNikonMotor) ||
                            (Tuning.DeviceIdCode == SolradexDeviceIdCode.A2N && parameter.Value > 1945))
                        {
                            SolradexConfigParm p2_94 = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(2, 94));
                            bool isUploadP2_94Successful = Tuning.UploadSolradexConfigParmFromDevice(p2_94);
                            SolradexParameter p2_94Parameter = p2_94.Parameter as SolradexParameter;

                            // 0x1000 is bit 12, so a value of 0x1001 passes and 0x0FFF does not. A
                            // failed P2-94 upload still leaves CanEnableModelSet true with
                            // EnableModelSet false.
                            if (isUploadP2_94Successful && (p2_94Parameter.Value & 0x1000) > 0)
                            {
                                CanEnableModelSet = true;
                                EnableModelSet = true;
                            }
                            else
                            {
                                CanEnableModelSet = true;
                                EnableModelSet = false;
                            }
                        }
                        else
                        {
                            // A connected device that does not qualify gets both flags cleared.
                            CanEnableModelSet = false;
                            EnableModelSet = false;
                        }
                    }
                    else
                    {
                        CanEnableModelSet = false;
                        EnableModelSet = false;
                    }
                }
                else if (Tuning == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning is null");
                }
                else if (!Tuning.IsConnected)
                {
                    // A disconnected device clears both flags, while a null resource link only
                    // logs and leaves them as they were.
                    CanEnableModelSet = false;
                    EnableModelSet = false;
                }
                else if (Tuning.SolradexResource == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning.SolradexResource is null");
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning.SolradexResource.ParameterUnit is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
        }

        /// <summary>
        /// check conditional value for actual value.
        /// </summary>
        /// <param name="conditionValue"></param>
        /// <param name="parm"></param>
        /// <returns></returns>
        public bool CheckConditionalValueForActualValue(long conditionValue, SolradexConfigParm parm)
        {
            // Returns false both for a null parm and for a parameter that is not an SolradexParameter;
            // only the null case is logged.
            bool isFound = false;
            if (parm != null)
            {
                SolradexParameter solradexParm = parm.Parameter as SolradexParameter;
                if (solradexParm != null)
                {
                    // Only the low byte is compared, so higher bits do not affect the match: a
                    // value of 0x122 masks to 0x22, which is 34 and matches REVERSE_LIMIT.
                    if ((solradexParm.Value & 0xFF) == conditionValue)
                    {
                        isFound = true;
                    }
                    else
                    {
                        isFound = false;
                    }
                }
            }
            else
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "parm is null");
            }
            return isFound;
        }

        /// <summary>
        /// back up Params.
        /// </summary>
        /// <returns></returns>
        public bool BackUpParams()
        {
            // Rearms the first no-alarm handling in CheckAlarm for the session that follows this
            // backup.
            isFirstCheck = true;
            // Starts true and is ANDed with each upload. The & operator does not short-circuit, so
            // every register is still read after a failure, and the result tells whether all
            // uploads succeeded.
            bool isUploadingSuccess = true;
            try
            {
                if (Tuning != null)
                {
                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P1_01InputSetting);
                    // The saved string is taken from ActualValue whether or not the upload
                    // succeeded. The string form is kept because RecoverBackUpParams writes it
                    // back through BufferValue.
                    this.orgP1_01InputSetting = P1_01InputSetting.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P4_05JogOperation);
                    this.orgP4_05JogOperation = P4_05JogOperation.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P1_34AccTime);
                    this.orgP1_34AccTime = P1_34AccTime.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P1_35DecTime);
                    this.orgP1_35DecTime = P1_35DecTime.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P1_36AccDecSCurve);
                    this.orgP1_36AccDecSCurve = P1_36AccDecSCurve.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P5_40DelayTimeAfterPositionCompleted);
                    this.orgP5_40DelayTimeAfterPositionCompleted = P5_40DelayTimeAfterPositionCompleted.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P5_41DelayTimeAfterPositionCompleted);
                    this.orgP5_41DelayTimeAfterPositionCompleted = P5_41DelayTimeAfterPositionCompleted.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P5_42DelayTimeAfterPositionCompleted);
                    this.orgP5_42DelayTimeAfterPositionCompleted = P5_42DelayTimeAfterPositionCompleted.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P5_43DelayTimeAfterPositionCompleted);
                    this.orgP5_43DelayTimeAfterPositionCompleted = P5_43DelayTimeAfterPositionCompleted.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P3_06ControlSwitchOfDI);
                    this.orgP3_06ControlSwitchOfDI = P3_06ControlSwitchOfDI.ActualValue.ToString();

                    // The DI and EDI function registers are saved here along with the rest, in the
                    // same order they were created.
                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P2_10DI1FunctionalPlanning);
                    this.orgP2_10DI1FunctionalPlanning = P2_10DI1FunctionalPlanning.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P2_11DI2FunctionalPlanning);
                    this.orgP2_11DI2FunctionalPlanning = P2_11DI2FunctionalPlanning.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P2_12DI3FunctionalPlanning);
                    this.orgP2_12DI3FunctionalPlanning = P2_12DI3FunctionalPlanning.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P2_13DI4FunctionalPlanning);
                    this.orgP2_13DI4FunctionalPlanning = P2_13DI4FunctionalPlanning.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P2_14DI5FunctionalPlanning);
                    this.orgP2_14DI5FunctionalPlanning = P2_14DI5FunctionalPlanning.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P2_15DI6FunctionalPlanning);
                    this.orgP2_15DI6FunctionalPlanning = P2_15DI6FunctionalPlanning.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P2_16DI7FunctionalPlanning);
                    this.orgP2_16DI7FunctionalPlanning = P2_16DI7FunctionalPlanning.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P2_17DI8FunctionalPlanning);
                    this.orgP2_17DI8FunctionalPlanning = P2_17DI8FunctionalPlanning.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P2_36EDI9FunctionalPlanning);
                    this.orgP2_36EDI9FunctionalPlanning = P2_36EDI9FunctionalPlanning.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P2_37EDI10FunctionalPlanning);
                    this.orgP2_37EDI10FunctionalPlanning = P2_37EDI10FunctionalPlanning.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P2_38EDI11FunctionalPlanning);
                    this.orgP2_38EDI11FunctionalPlanning = P2_38EDI11FunctionalPlanning.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P2_39EDI12FunctionalPlanning);
                    this.orgP2_39EDI12FunctionalPlanning = P2_39EDI12FunctionalPlanning.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P2_40EDI13FunctionalPlanning);
                    this.orgP2_40EDI13FunctionalPlanning = P2_40EDI13FunctionalPlanning.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P2_41EDI14FunctionalPlanning);
                    this.orgP2_41EDI14FunctionalPlanning = P2_41EDI14FunctionalPlanning.ActualValue.ToString();

                    // The path registers are saved before InitialPRPathParams overwrites some of
                    // them.
                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P6_02PATH1Definition);
                    this.orgP6_02PATH1Definition = P6_02PATH1Definition.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P6_03PATH1Data);
                    this.orgP6_03PATH1Data = P6_03PATH1Data.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P6_04PATH2Definition);
                    this.orgP6_04PATH2Definition = P6_04PATH2Definition.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P6_05PATH2Data);
                    this.orgP6_05PATH2Data = P6_05PATH2Data.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P6_06PATH3Definition);
                    this.orgP6_06PATH3Definition = P6_06PATH3Definition.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P6_07PATH3Data);
                    this.orgP6_07PATH3Data = P6_07PATH3Data.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P5_20AccOrDecTime);
                    this.orgP5_20AccOrDecTime = P5_20AccOrDecTime.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P5_21AccOrDecTime);
                    this.orgP5_21AccOrDecTime = P5_21AccOrDecTime.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P5_60JogSpeed);
                    this.orgP5_60JogSpeed = P5_60JogSpeed.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P5_61JogSpeed);
                    this.orgP5_61JogSpeed = P5_61JogSpeed.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P0_18DisplayStatusMonitor1);
                    this.orgP0_18DisplayStatusMonitor1 = P0_18DisplayStatusMonitor1.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P0_19DisplayStatusMonitor2);
                    this.orgP0_19DisplayStatusMonitor2 = P0_19DisplayStatusMonitor2.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P0_20DisplayStatusMonitor3);
                    this.orgP0_20DisplayStatusMonitor3 = P0_20DisplayStatusMonitor3.ActualValue.ToString();

                    // P3-03 and P3-04 are saved here, and RecoverBackUpParams writes these values
                    // back after first setting both registers to 0.
                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P3_03CommunicationErrorDisposal);
                    this.orgP3_03CommunicationErrorDisposal = P3_03CommunicationErrorDisposal.ActualValue.ToString();

                    isUploadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P3_04CommunicationTimeOut);
                    this.orgP3_04CommunicationTimeOut = P3_04CommunicationTimeOut.ActualValue.ToString();
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning is null");
                }
            }
            catch (Exception ex)
            {
                // If a wrapper is null because InitBackUpParams found no parameter unit, the
                // exception stops the sequence, is logged, and the flag gathered so far is
                // returned, which can still be true.
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
            return isUploadingSuccess;
        }

        /// <summary>
        /// recover original params.
        /// </summary>
        /// <returns></returns>
        public bool RecoverBackUpParams()
        {
            // Writes fixed values to the helper registers and saved values to the rest, in a set
            // order. Both success flags are ANDed after each write, and because & evaluates its
            // right side every time, all later writes are still attempted after one fails.
            bool isUploadingSuccess = true;
            IsParmsRecoverSuccessful = true;
            try
            {
                if (Tuning != null)
                {
                    // -5 goes to P2-30 first, before any saved value is written back.
                    P2_30AuxiliaryFunction.BufferValue = (-5).ToString();
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P2_30AuxiliaryFunction);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    // The second P2-30 write, of 7, happens only while the oscilloscope is
                    // capturing, and its result is not folded into either success flag.
                    if (Tuning.IsOscilloscopeCapturing)
                    {
                        /* First off motor servo then off scope.for prevent motor run away alarm.
                         * Motion review JIRA Issue(CN-645):Communication is fail.
                         * India Sprint Last Phase
                         */
                        P2_30AuxiliaryFunction.BufferValue = (7).ToString();
                        Tuning.DownloadSolradexConfigParmToDevice(P2_30AuxiliaryFunction);
                    }
                    
                    // P1-01 is restored before the P2-08 and P5-01 writes that follow.
                    // InitialGainModeParams writes these three registers in the same order.
                    P1_01InputSetting.BufferValue = orgP1_01InputSetting;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P1_01InputSetting);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    // P2-08 gets the same fixed value InitialGainModeParams writes, not a saved
                    // one.
                    P2_08SpecialParameterWriteIn.BufferValue = (501).ToString();
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P2_08SpecialParameterWriteIn);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    // P5-01 is written twice: 0 here and 12 after the ServoStoped event. 12 is the
                    // value InitialGainModeParams uses when the uploaded group 0, index 0 value is
                    // at least 1038.
                    P5_01.BufferValue = (0).ToString();
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P5_01);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    if (Tuning.IsOscilloscopeCapturing)
                    {
                        // Subscribers are told to stop capturing between the two P5-01 writes. The
                        // event runs synchronously on this thread before the next write.
                        ServoStoped?.Invoke(this, EventArgs.Empty);
                    }

                    P5_01.BufferValue = (12).ToString();
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P5_01);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    // This 100 ms pause blocks the calling thread before the P3-06 restore, and if
                    // called from the UI thread it freezes the UI for that time.
                    System.Threading.Thread.Sleep(100);
                    P3_06ControlSwitchOfDI.BufferValue = orgP3_06ControlSwitchOfDI;//if scope turn off , turn on the servo.cant recover the di's function parameters.
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P3_06ControlSwitchOfDI);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    // The path definitions and data are restored here, including P6-03 and P6-05,
                    // which InitialPRPathParams leaves untouched.
                    P6_02PATH1Definition.BufferValue = orgP6_02PATH1Definition;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P6_02PATH1Definition);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    P6_03PATH1Data.BufferValue = orgP6_03PATH1Data;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P6_03PATH1Data);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    P6_04PATH2Definition.BufferValue = orgP6_04PATH2Definition;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P6_04PATH2Definition);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    P6_05PATH2Data.BufferValue = orgP6_05PATH2Data;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P6_05PATH2Data);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    P6_06PATH3Definition.BufferValue = orgP6_06PATH3Definition;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P6_06PATH3Definition);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    P6_07PATH3Data.BufferValue = orgP6_07PATH3Data;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P6_07PATH3Data);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    // Jog speed, monitor selection, jog operation, acceleration, delay and
                    // P5-20/P5-21 timing registers go back in this order.
                    P5_60JogSpeed.BufferValue = orgP5_60JogSpeed;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P5_60JogSpeed);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    P5_61JogSpeed.BufferValue = orgP5_61JogSpeed;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P5_61JogSpeed);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    P0_18DisplayStatusMonitor1.BufferValue = orgP0_18DisplayStatusMonitor1;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P0_18DisplayStatusMonitor1);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    P0_19DisplayStatusMonitor2.BufferValue = orgP0_19DisplayStatusMonitor2;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P0_19DisplayStatusMonitor2);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    P0_20DisplayStatusMonitor3.BufferValue = orgP0_20DisplayStatusMonitor3;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P0_20DisplayStatusMonitor3);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    // P4-05 is saved and restored, but no method here writes it.
                    P4_05JogOperation.BufferValue = orgP4_05JogOperation;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P4_05JogOperation);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    P1_34AccTime.BufferValue = orgP1_34AccTime;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P1_34AccTime);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    P1_35DecTime.BufferValue = orgP1_35DecTime;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P1_35DecTime);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    P1_36AccDecSCurve.BufferValue = orgP1_36AccDecSCurve;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P1_36AccDecSCurve);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    P5_40DelayTimeAfterPositionCompleted.BufferValue = orgP5_40DelayTimeAfterPositionCompleted;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P5_40DelayTimeAfterPositionCompleted);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    P5_41DelayTimeAfterPositionCompleted.BufferValue = orgP5_41DelayTimeAfterPositionCompleted;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P5_41DelayTimeAfterPositionCompleted);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    P5_42DelayTimeAfterPositionCompleted.BufferValue = orgP5_42DelayTimeAfterPositionCompleted;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P5_42DelayTimeAfterPositionCompleted);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    P5_43DelayTimeAfterPositionCompleted.BufferValue = orgP5_43DelayTimeAfterPositionCompleted;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P5_43DelayTimeAfterPositionCompleted);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    P5_20AccOrDecTime.BufferValue = orgP5_20AccOrDecTime;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P5_20AccOrDecTime);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    P5_21AccOrDecTime.BufferValue = orgP5_21AccOrDecTime;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P5_21AccOrDecTime);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    /* if set unknown value then restart will show error message.
                     * Motion Review JIRA Issue - CN-678: After modifying and resetting the resource_PR_JOG to return the A2 and A3 parameters to their original values.
                     * India Sprint Last Phase
                     */
                    P3_03CommunicationErrorDisposal.BufferValue = (0).ToString();
                    // P3-03 and P3-04 are each set to 0 first and only then to their saved values,
                    // so both pass through 0 before the earlier value is written.
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P3_03CommunicationErrorDisposal);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    /* if set unknown value then restart will show error message.
                     * Motion Review JIRA Issue - CN-678: After modifying and resetting the resource_PR_JOG to return the A2 and A3 parameters to their original values.
                     * India Sprint Last Phase
                     */
                    P3_04CommunicationTimeOut.BufferValue = (0).ToString();
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P3_04CommunicationTimeOut);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    //Restore original value.
                    P3_03CommunicationErrorDisposal.BufferValue = orgP3_03CommunicationErrorDisposal;
                    // This writes back the value saved by BackUpParams, replacing the 1 that
                    // InitialMonitorStatus writes to P3-03.
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P3_03CommunicationErrorDisposal);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;

                    P3_04CommunicationTimeOut.BufferValue = orgP3_04CommunicationTimeOut;
                    IsParmsRecoverSuccessful &= Tuning.DownloadSolradexConfigParmToDevice(P3_04CommunicationTimeOut);
                    isUploadingSuccess &= IsParmsRecoverSuccessful;
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
            // When Tuning is null the result is true, because the flag starts true and nothing is
            // written in that branch.
            return isUploadingSuccess;
        }

        /// <summary>
        /// Initial estimation params.
        /// </summary>
        /// <returns></returns>
        public bool InitialGainModeParams()
        {
            // Prepares the drive for estimation. It writes 5 to P2-30, 1 to P1-01, 501 to P2-08
            // and 0 to P5-01, then 12 or 1 to P5-01 depending on a device value, then 0 to P5-40.
            // It also reads the configured maximum of P3-06 into p3_06MaximumValue, which
            // InitialDIEDIParams needs next.
            bool isDownloadingSuccess = true;
            try
            {
                if (Tuning != null && Tuning.SolradexResource != null && Tuning.SolradexResource.ParameterUnit != null)
                {
                    P2_30AuxiliaryFunction.BufferValue = (5).ToString();
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P2_30AuxiliaryFunction);

                    // As in the other sequences, the follow-up write of 7 happens only while
                    // capturing and is not part of the result.
                    if (Tuning.IsOscilloscopeCapturing)
                    {
                        /* First off scope then off motor servo.for prevent motor run away alarm.
                         * Motion review JIRA Issue(CN-645):Communication is fail.
                         * India Sprint Last Phase
                         */
                        P2_30AuxiliaryFunction.BufferValue = (7).ToString();
                        Tuning.DownloadSolradexConfigParmToDevice(P2_30AuxiliaryFunction);
                    }

                    // P1-01 is changed here and restored by RecoverBackUpParams from its saved
                    // value.
                    P1_01InputSetting.BufferValue = (1).ToString();
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P1_01InputSetting);

                    P2_08SpecialParameterWriteIn.BufferValue = (501).ToString();
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P2_08SpecialParameterWriteIn);

                    P5_01.BufferValue = (0).ToString();
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P5_01);

                    if (Tuning.IsOscilloscopeCapturing)
                    {
                        // ServoStoped is raised after P5-01 has been set to 0 and before it is set
                        // again below.
                        ServoStoped?.Invoke(this, EventArgs.Empty);
                    }

                    // A 1 ms pause on the calling thread before the device value is read.
                    System.Threading.Thread.Sleep(1);

                    // Despite the name p5_30, this wraps group 0, index 0, the same register the
                    // flag initializers read.
                    SolradexConfigParm p5_30 = new SolradexConfigParm(Tuning.SolradexResource.ParameterUnit.GetParameter(0, 0));
                    isDownloadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(p5_30);
                    // This branch runs only if every earlier write and this upload succeeded;
                    // otherwise P5-01 stays at 0. Example: a value of 1038 or more writes 12, and
                    // 1037 writes 1.
                    if (isDownloadingSuccess)
                    {
                        if ((p5_30.Parameter as SolradexParameter).Value >= 1038)
                        {
                            P5_01.BufferValue = (12).ToString();
                            isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P5_01);
                        }
                        else
                        {
                            P5_01.BufferValue = (1).ToString();
                            isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P5_01);
                        } 
                    }

                    // A 100 ms pause on the calling thread before the configuration data is read.
                    System.Threading.Thread.Sleep(100);

                    object result;
                    // The value comes back as an object. The cast to long needs a boxed long, and
                    // anything else throws into the catch below, which skips the P5-40 write. The
                    // assignment also runs when the read reported failure.
                    isDownloadingSuccess &= Tuning.UploadConfigurationData(out result, 3, 6, SolradexConfigurationDataItem.Maximum_Value);
                    p3_06MaximumValue = (long)result;

                    // P5-40 is set to 0 for the run, and RecoverBackUpParams writes the saved
                    // value back.
                    P5_40DelayTimeAfterPositionCompleted.BufferValue = (0).ToString();
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P5_40DelayTimeAfterPositionCompleted);
                }
                else if (Tuning == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning is null");
                }
                else if (Tuning.SolradexResource == null)
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning.SolradexResource is null");
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning.SolradexResource.ParameterUnit is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
            // When Tuning, the resource or the parameter unit is null, only a log entry is made
            // and true is returned.
            return isDownloadingSuccess;
        }

        /// <summary>
        /// initial DI EDI params.
        /// </summary>
        /// <returns></returns>
        public bool InitialDIEDIParams()
        {
            // Starts from p3_06MaximumValue and clears one bit for each input whose function byte
            // is emergency stop, either limit, or servo on, then writes the mask to P3-06.
            // DI1..DI8 use bits 0..7 and EDI9..EDI14 use bits 8..13. For example, if DI3 is set to
            // servo on and the starting mask is 0x3FFF, bit 2 is cleared and 0x3FFB is written.
            int index = 0;
            bool isDownloadingSuccess = true;
            try
            {
                if (Tuning != null)
                {
                    //Clear servo on mode.
                    foreach (SolradexConfigParm parm in DIParams)
                    {
                        isDownloadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(parm);
                        // Once any upload fails the flag stays false, so no further bits are
                        // cleared, although the remaining inputs are still uploaded.
                        if (isDownloadingSuccess)
                        {
                            // CheckConditionalValueForActualValue reads the value already held by
                            // the wrapper after the upload, so the upload must come first.
                            if (CheckConditionalValueForActualValue(EMERGENCY_STOP, parm) || CheckConditionalValueForActualValue(REVERSE_LIMIT, parm) || CheckConditionalValueForActualValue(FORWARD_LIMIT, parm) || CheckConditionalValueForActualValue(SERVO_ON, parm))
                            {
                                // ~(1 << index) is an int that is sign-extended to long, so every
                                // higher bit of the mask stays set and only bit index is cleared.
                                // For index 2 the mask is ...FFFB.
                                p3_06MaximumValue &= ~(1 << index);
                            }
                        }
                        index += 1;
                    }

                    // EDI numbering always restarts at bit 8, whatever the number of DI items
                    // processed.
                    index = 8;
                    foreach (SolradexConfigParm parm in EDIParams)
                    {
                        isDownloadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(parm);
                        if (isDownloadingSuccess)
                        {
                            // EDI inputs use the same four function codes as the DI inputs above.
                            if (CheckConditionalValueForActualValue(EMERGENCY_STOP, parm) || CheckConditionalValueForActualValue(REVERSE_LIMIT, parm) || CheckConditionalValueForActualValue(FORWARD_LIMIT, parm) || CheckConditionalValueForActualValue(SERVO_ON, parm))
                            {
                                p3_06MaximumValue &= ~(1 << index);
                            }
                        }
                        index += 1;
                    }

                    (P3_06ControlSwitchOfDI.Parameter as SolradexParameter).BufferValue = p3_06MaximumValue;
                    // The mask is stored as a number in the underlying SolradexParameter's
                    // BufferValue, then downloaded. If the device rejects it, the result turns
                    // false.
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P3_06ControlSwitchOfDI);
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
            return isDownloadingSuccess;
        }

        /// <summary>
        /// reset alarm parms.
        /// </summary>
        /// <returns></returns>
        public bool ResetAlarmParams()
        {
            // Writes 0 to P0-01, the register CheckAlarm reads for the alarm code. The result
            // reports only that write, and it is true when Tuning is null.
            bool isDownloadingSuccess = true;
            try
            {
                if (Tuning != null)
                {
                    P0_01AlarmDisplayOfTheDrive.BufferValue = (0).ToString();
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P0_01AlarmDisplayOfTheDrive);
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
            return isDownloadingSuccess;
        }

        /// <summary>
        /// initial PR path params.
        /// </summary>
        /// <returns></returns>
        public bool InitialPRPathParams()
        {
            // Writes fixed values to the definitions of paths 1, 2 and 3 and to the path 3 data.
            // Paths 1 and 2 get the same definition value. BackUpParams must run first for
            // RecoverBackUpParams to restore these.
            bool isDownloadingSuccess = true;
            try
            {
                if (Tuning != null)
                {
                    P6_02PATH1Definition.BufferValue = (1052675).ToString();
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P6_02PATH1Definition);

                    P6_04PATH2Definition.BufferValue = (1052675).ToString();
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P6_04PATH2Definition);

                    // Path 3 gets a different definition and its own data value. Paths 1 and 2
                    // keep their data registers unchanged.
                    P6_06PATH3Definition.BufferValue = (7).ToString();
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P6_06PATH3Definition);

                    P6_07PATH3Data.BufferValue = (1).ToString();
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P6_07PATH3Data);
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
            return isDownloadingSuccess;
        }

        /// <summary>
        /// initial acc/dec s.
        /// </summary>
        /// <returns></returns>
        public bool InitialACC_DEC_SCurveParams()
        {
            // Copies the current buffer values of P1-34 and P1-35 into P5-20 and P5-21, and
            // downloads P1-36 with whatever buffer value it already holds. Nothing is uploaded
            // here, so the values are whatever the wrappers hold at call time.
            bool isDownloadingSuccess = true;
            try
            {
                if (Tuning != null)
                {
                    P5_20AccOrDecTime.BufferValue = P1_34AccTime.BufferValue;
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P5_20AccOrDecTime);

                    P5_21AccOrDecTime.BufferValue = P1_35DecTime.BufferValue;
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P5_21AccOrDecTime);

                    // P1-36 is downloaded without setting its buffer value first.
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P1_36AccDecSCurve);
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
            return isDownloadingSuccess;
        }

        /// <summary>
        /// initial jog speed params.
        /// </summary>
        /// <param name="jogSpeed"></param>
        /// <returns></returns>
        public bool InitialJogSpeedParams(string jogSpeed)
        {
            // The same string goes to both P5-60 and P5-61, with no conversion or range check done
            // here.
            bool isDownloadingSuccess = true;
            try
            {
                if (Tuning != null)
                {
                    P5_60JogSpeed.BufferValue = jogSpeed;
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P5_60JogSpeed);

                    P5_61JogSpeed.BufferValue = jogSpeed;
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P5_61JogSpeed);
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
            return isDownloadingSuccess;
        }

        /// <summary>
        /// initial MonitorStatus.
        /// </summary>
        /// <returns></returns>
        public bool InitialMonitorStatus()
        {
            // Sets the three status-monitor selections to 0, 15 and 41 and P3-03 to 1, then writes
            // -5 to P2-30, as RecoverBackUpParams also does.
            bool isDownloadingSuccess = true;
            try
            {
                if (Tuning != null)
                {
                    P0_18DisplayStatusMonitor1.BufferValue = (0).ToString();
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P0_18DisplayStatusMonitor1);

                    P0_19DisplayStatusMonitor2.BufferValue = (15).ToString();
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P0_19DisplayStatusMonitor2);

                    P0_20DisplayStatusMonitor3.BufferValue = (41).ToString();
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P0_20DisplayStatusMonitor3);

                    // OEM Issue : Motor keep running when connection error is occured.It may causes a damage in machine.
                    P3_03CommunicationErrorDisposal.BufferValue = (1).ToString();
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P3_03CommunicationErrorDisposal);

                    // This P2-30 write counts toward the result. The follow-up write of 7 below
                    // does not.
                    P2_30AuxiliaryFunction.BufferValue = (-5).ToString();
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P2_30AuxiliaryFunction);

                    if (Tuning.IsOscilloscopeCapturing)
                    {
                        /* First off scope then off motor servo.for prevent motor run away alarm.
                         * Motion review JIRA Issue(CN-645):Communication is fail.
                         * India Sprint Last Phase
                         */
                        P2_30AuxiliaryFunction.BufferValue = (7).ToString();
                        Tuning.DownloadSolradexConfigParmToDevice(P2_30AuxiliaryFunction);
                    }
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
            return isDownloadingSuccess;
        }

        /// <summary>
        /// turn off servo.
        /// </summary>
        /// <returns></returns>
        public bool TurnOffServo()
        {
            // Writes -1 to P2-30, the same value CheckAlarm writes when it finds an alarm. When
            // Tuning is null, the result is true with nothing written.
            bool isDownloadingSuccess = true;
            try
            {
                if (Tuning != null)
                {
                    P2_30AuxiliaryFunction.BufferValue = (-1).ToString();
                    isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P2_30AuxiliaryFunction);

                    if (Tuning.IsOscilloscopeCapturing)
                    {
                        /* First off scope then off motor servo.for prevent motor run away alarm.
                         * Motion review JIRA Issue(CN-645):Communication is fail.
                         * India Sprint Last Phase
                         */
                        P2_30AuxiliaryFunction.BufferValue = (7).ToString();
                        // Runs only while capturing, and its result is ignored.
                        Tuning.DownloadSolradexConfigParmToDevice(P2_30AuxiliaryFunction);
                    }
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
            return isDownloadingSuccess;
        }

        /// <summary>
        /// turn off oscilloscope.
        /// </summary>
        /// <returns></returns>
        public bool TurnOffOscilloscope()
        {
            // Writes nothing to the device. It only raises ServoStoped while capturing and reports
            // whether it did.
            if (Tuning != null && Tuning.IsOscilloscopeCapturing)
            {
                ServoStoped?.Invoke(this, EventArgs.Empty);
                return true;
            }

            return false;
        }

        /// <summary>
        /// check alarm.
        /// </summary>
        /// <param name="isServoOn"></param>
        /// <param name="isCommunicationFail"></param>
        /// <returns></returns>
        public bool CheckAlarm(bool isServoOn, out bool isCommunicationFail)
        {
            // Reads P0-01 and turns it into AlarmInfo and the EnableServoOn and EnableAlarmReset
            // flags. With no alarm it clears EnableAlarmReset. With an alarm it writes stop values
            // to P5-07, P3-04 and P2-30 and updates the flags only if those writes succeed. A
            // failed read sets isCommunicationFail and leaves every property as it was.
            bool isDownloadingSuccess = true;
            isCommunicationFail = false;
            try
            {
                if (Tuning != null)
                {
                    isDownloadingSuccess &= Tuning.UploadSolradexConfigParmFromDevice(P0_01AlarmDisplayOfTheDrive);
                    if (isDownloadingSuccess)
                    {
                        isCommunicationFail = false;
                        string alarmCode = string.Empty;
                        // A value containing x or X loses its first two characters before parsing:
                        // 0x0021 becomes 0021, which parses as 21 and gives AL021.
                        if (P0_01AlarmDisplayOfTheDrive.ActualValue.ToUpper().IndexOf('X') >= 0)
                        {
                            alarmCode = P0_01AlarmDisplayOfTheDrive.ActualValue.Substring(2, P0_01AlarmDisplayOfTheDrive.ActualValue.Length - 2);//alarm info K(x)
                        }
                        else
                        {
                            alarmCode = P0_01AlarmDisplayOfTheDrive.ActualValue;
                        }
                        // Int64.Parse reads the remaining text as decimal. Text it cannot parse
                        // throws into the catch, and the previous EnableAlarmReset is returned.
                        Int64 alarmValue = Convert.ToInt64(Int64.Parse(alarmCode));
                        if (alarmValue == 0)
                        {
                            AlarmInfo = ALARMINFO_NONE;
                            // On the first no-alarm check after BackUpParams, a servo reported on
                            // keeps EnableServoOn false and the check armed. The first report of
                            // servo off enables it and disarms the check.
                            if (isFirstCheck)
                            {
                                if (isServoOn)
                                {
                                    EnableServoOn = false;
                                }
                                else
                                {
                                    EnableServoOn = true;
                                    isFirstCheck = false;
                                }
                            }
                            else
                            {
                                // After the first check is disarmed, every no-alarm result enables
                                // servo-on whatever isServoOn says.
                                EnableServoOn = true;
                            }
                            EnableAlarmReset = false;
                        }
                        else
                        {
                            /* Stop m command output,position will reset to 0.
                             * Motion review JIRA Issue(CN-716):After deactivating the IO input during an inertia estimation, motor's FVL is disabling。
                             * India Sprint Last Phase
                             */
                            P5_07TriggerPositionCommd.BufferValue = (1000).ToString();
                            // The trigger write, the P3-04 write and the P2-30 write all run even
                            // if an earlier one fails, and their combined result decides whether
                            // the alarm flags are updated.
                            isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P5_07TriggerPositionCommd);

                            //stop jog.
                            P3_04CommunicationTimeOut.BufferValue = (0).ToString();
                            isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P3_04CommunicationTimeOut);

                            P2_30AuxiliaryFunction.BufferValue = (-1).ToString();
                            // -1 is the same P2-30 value TurnOffServo writes.
                            isDownloadingSuccess &= Tuning.DownloadSolradexConfigParmToDevice(P2_30AuxiliaryFunction);

                            if (Tuning.IsOscilloscopeCapturing)
                            {
                                /* First off scope then off motor servo.for prevent motor run away alarm.
                                 * Motion review JIRA Issue(CN-645):Communication is fail.
                                 * India Sprint Last Phase
                                 */
                                P2_30AuxiliaryFunction.BufferValue = (7).ToString();
                                Tuning.DownloadSolradexConfigParmToDevice(P2_30AuxiliaryFunction);
                            }
                            
                            // If any stop write failed, AlarmInfo and both flags keep their
                            // previous values even though an alarm code was read.
                            if (isDownloadingSuccess)
                            {
                                // The format pads to at least three digits: 5 gives AL005, 123
                                // gives AL123, and 1234 keeps all four digits as AL1234.
                                AlarmInfo = ALARMINFO + alarmValue.ToString("000");
                                EnableServoOn = false;
                                EnableAlarmReset = true;
                            }
                        }
                    }
                    else
                    {
                        isCommunicationFail = true;
                    }
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
            // Returns the property, not the local success flag, so a failed read or an exception
            // returns whatever EnableAlarmReset held from the previous call.
            return this.EnableAlarmReset;
        }

        /// <summary>
        /// check is servo on.
        /// </summary>
        /// <returns></returns>
        public bool CheckIsServoOn(out bool isCommunicationFail)
        {
            // Returns false both when the servo bit is clear and when the upload fails, and
            // isCommunicationFail tells the two cases apart.
            bool status = false;
            isCommunicationFail = false;
            try
            {
                if (Tuning != null)
                {
                    status = Tuning.UploadSolradexConfigParmFromDevice(P0_46ServoDigitalOutputStatus);
                    if (status)
                    {
                        isCommunicationFail = false;
                        SolradexParameter servoStatus = P0_46ServoDigitalOutputStatus.Parameter as SolradexParameter;//warning bit1 servo on.
                        // Bit 1 (mask 0x02) of P0-46 is tested, so a value of 3 gives true and 5
                        // gives false.
                        if ((servoStatus.Value & 0x02) > 0)
                        {
                            status = true;
                        }
                        else
                        {
                            // When the bit is clear, the raw value is also written to the console.
                            System.Console.WriteLine("SOLRADEX con fail.....................TEST"+servoStatus.Value.ToString());
                            status = false;
                        }
                    }
                    else
                    {
                        isCommunicationFail = true;
                    }
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "Tuning is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", string.Empty, ex);
            }
            return status;
        }
        #endregion

        #region Private Event Handler
        /// <summary>
        /// Recomputes both flags when the online state changes. The motor-support flag goes first
        /// because the model-set test reads it.
        /// </summary>
        private void Tuning_IsOnLineChanged(object sender, EventArgs e)
        {
            InitialIsSupportNikonMotor();
            InitialModelSetProperties();
        }

        /// <summary>
        /// Does the same recomputation as the online handler, then raises this object's
        /// Device_IdentityChanged with null event args so listeners can refresh.
        /// </summary>
        void Tuning_Device_IdentityChanged(object sender, EventArgs e)
        {
            InitialIsSupportNikonMotor();
            InitialModelSetProperties();
            //auto update data to UI.
            Device_IdentityChanged?.Invoke(this, null);
        }
        #endregion
    }
}
