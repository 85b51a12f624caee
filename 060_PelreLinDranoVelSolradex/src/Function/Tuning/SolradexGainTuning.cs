/*
 * Models a servo drive's gain-tuning tree node. The constructor wraps drive parameters, fetched by
 * group and number, into config parms, gain items and notch-filter items, sets bandwidth and
 * rigid-holding limits from the device type, and then subscribes to P2.047. CalculateGainParameter
 * turns an inertia ratio, a rigidity factor and a bandwidth into buffer values for those
 * parameters. ARSMode and the low four bits of P2.047's buffer update each other through a setter
 * callback and a PropertyChanged handler. The upload, download and monitor methods move P2.047 and
 * notch values between buffers and the device, listing failed transfers in the error list.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Reflection;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Product;
using System.Windows.Controls;
using System.Linq;
using PelreLin.DranoVel.Solradex.Product;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Solradex.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.ComponentModel;

namespace PelreLin.DranoVel.Solradex.Function.Tuning
{
    /// <summary>
    /// 增益調整-节点
    /// </summary>
    public class SolradexGainTuning : SolradexNodeBase
    {
        #region 变量 && 属性
        //节点名称
        public const string NODE_NAME = "SolradexGainTuning";
        //初始惯量比数值
        public const string INITIAL_INERTIA_RATIO_VALUE_INTEGER = "0";
        //初始惯量比数值
        public const string INITIAL_INERTIA_RATIO_VALUE_DECIMAL = "0";

        public const string INITIAL_BANDWIDTH_VALUE = "100";

        public const Double INITIAL_CURRENT_RIGID_HOLDING_VALUE = 1;

        public const Double INITIAL_MIN_RIGID_HOLDING_VALUE = 0;

        public const Double INITIAL_MAX_RIGID_HOLDING_VALUE = 0;


        //增益调整自定义树节点
        private ITreeNodeItem sourceNode = null;
        //伺服调机参数, 只读
        private SolradexTuning solradexTuning;
        /// <summary>
        /// The owning tuning object given to the constructor. CalculateGainParameter reads the
        /// device type through it, and the notch-filter upload and download methods delegate to it.
        /// Dispose sets it to null, so those calls then fail into their catch blocks.
        /// </summary>
        public SolradexTuning Tuning
        {
            get
            {
                return solradexTuning;
            }
        }

        //ARS値
        private AutoResonanceSuppressionMode arsMode = AutoResonanceSuppressionMode.Disable;
        /// <summary>
        /// Bound mode for automatic resonance suppression. Its setter passes OnARSModeChanged to
        /// SetProperty, which writes the mode into P2.047's buffer. Changes on P2.047 come back
        /// through OnP2_47AutoResonanceSettingChanged and set this property, so the two update each
        /// other in both directions.
        /// </summary>
        public AutoResonanceSuppressionMode ARSMode
        {
            get
            {
                return arsMode;
            }
            set
            {
                SetProperty<AutoResonanceSuppressionMode>(ref this.arsMode, value, () => this.ARSMode, OnARSModeChanged);
            }
        }

        /// <summary>
        /// Holds one gain item per config parameter. InitGainParms fills it in the order P1.037,
        /// P2.000, P2.002, P2.004, P2.006, P2.025, P2.026, P2.049, P2.089. It stays empty when the
        /// parameter unit is missing. Dispose disposes its items and sets it to null.
        /// </summary>
        private SolradexCollection<SolradexGainParm> gainParms = new SolradexCollection<SolradexGainParm>();
        public SolradexCollection<SolradexGainParm> GainParms
        {
            get
            {
                return gainParms;
            }
        }

        P2_19 status;
        /// <summary>
        /// Setting Status turns 2D control on for every item currently in GainParms when the value
        /// is P2_19.Enable, and off for any other value, then raises the change notification. Items
        /// added afterwards are not touched.
        /// </summary>
        public P2_19 Status {
            set
            {
                status = value;
                foreach (SolradexGainParm gainParm in GainParms)
                {
                    if (status == P2_19.Enable)
                    {
                        gainParm.Enable2DControl = true;
                    }
                    else
                    {
                        gainParm.Enable2DControl = false;
                    }
                }
                RaisePropertyChanged("Status");
            }
            get {
                return status;
            }
        }

        /// <summary>
        /// Wrappers around drive parameters taken from ParameterUnit.GetParameter(group, number);
        /// for example, P2_04SpeedLoopGain comes from group 2, number 4. They are created only in
        /// InitGainParms and stay null if it bails out, in which case CalculateGainParameter throws
        /// and logs.
        /// </summary>
        public SolradexConfigParm P1_37MotorInertiaRatio { get; private set; }
        public SolradexConfigParm P2_00PosLoopPGain { get; private set; }
        public SolradexConfigParm P2_02PosFeedforwardGain { get; private set; }
        public SolradexConfigParm P2_04SpeedLoopGain { get; private set; }
        public SolradexConfigParm P2_06SpeedIntegralCompensation { get; private set; }
        public SolradexConfigParm P2_25LowPassFilter { get; private set; }
        public SolradexConfigParm P2_26AntiInterferenceGain { get; private set; }
        public SolradexConfigParm P2_49SpeedDetectionFilter { get; private set; }
        public SolradexConfigParm P2_89 { get; private set; }

        #region last bandwidth
        /// <summary>
        /// Lower bandwidth limit as text. InitMinMaxBandwidth sets it to "1" only for A2 and B2
        /// devices; it stays null for every other device type.
        /// </summary>
        private string minBandwidth;
        public string MinBandwidth
        {
            get
            {
                return minBandwidth;
            }
        }

        /// <summary>
        /// Upper bandwidth limit as text: "1023" on A2 and B2 devices, null elsewhere.
        /// </summary>
        private string maxBandwidth;
        public string MaxBandwidth
        {
            get
            {
                return maxBandwidth;
            }
        }
        #endregion

        #region notchFilter
        /// <summary>
        /// Notch filter items built by InitNotchFilterItems: five on A3 devices and three on all
        /// others. Every item shares the same P2.047 parameter.
        /// </summary>
        private SolradexCollection<NotchFilterItem> notchFilterItems = new SolradexCollection<NotchFilterItem>();
        public SolradexCollection<NotchFilterItem> NotchFilterItems
        {
            get
            {
                return notchFilterItems;
            }
        }

        /// <summary>
        /// P2.047 wrapper whose buffer holds the ARS mode in its low four bits. It is created in
        /// InitNotchFilterItems, so RegisterEvent and every ARS method depend on that method having
        /// succeeded.
        /// </summary>
        public SolradexConfigParm P2_47AutoResonanceSettingParm { get; private set; }
        #endregion

        #region rigidHolding
        /// <summary>
        /// Lower rigid-holding limit, kept in the base class's property store and keyed by this
        /// expression. It is 0 unless InitRigidHolding finds a nested enum for the device type, and
        /// it can only be set from inside this class.
        /// </summary>
        public double MinRigidHolding
        {
            get
            {
                return GetProperty(() => MinRigidHolding);
            }
            private set
            {
                SetProperty(() => MinRigidHolding, value);
            }
        }

        public double MaxRigidHolding
        {
            get
            {
                return GetProperty(() => MaxRigidHolding);
            }
            private set
            {
                SetProperty(() => MaxRigidHolding, value);
            }
        }
        #endregion
        #endregion

        #region 构造析构函数
        /// <summary>
        /// The steps run in this order, and each catches and logs its own failure, so construction
        /// finishes even with partial state. RegisterEvent must come after InitNotchFilterItems,
        /// which creates P2.047. If it ran earlier it would find null, log it, and leave ARSMode
        /// unlinked from the parameter.
        /// </summary>
        public SolradexGainTuning(SolradexTuning solradexTuning)
            : base(solradexTuning.SolradexResource)
        {
            this.solradexTuning = solradexTuning;
            InitGainParms();
            InitNotchFilterItems();
            InitMinMaxBandwidth();
            InitRigidHolding();
            RegisterEvent();
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~SolradexGainTuning()
        { Dispose(); }

        /// <summary>
        /// UnRegisterEvent runs first because it only detaches the handler while
        /// P2_47AutoResonanceSettingParm is still non-null; once that is cleared below, the
        /// subscription could no longer be removed. Each block disposes and then nulls its target.
        /// A second call, such as CleanBeforeRemoveToolNode followed by the finalizer, therefore
        /// skips what is already released.
        /// </summary>
        public override void Dispose()
        {
            UnRegisterEvent();
            if (gainParms != null)
            {
                foreach (SolradexGainParm gainParmItem in gainParms)
                {
                    if (gainParmItem != null)
                    {
                        gainParmItem.Dispose();
                    }
                }
                gainParms = null;
            }

            if (notchFilterItems != null)
            {
                foreach (NotchFilterItem notchFilterItem in notchFilterItems)
                {
                    if (notchFilterItem != null)
                    {
                        notchFilterItem.Dispose();
                    }
                }
                notchFilterItems = null;
            }

            minBandwidth = null;
            maxBandwidth = null;

            if (P1_37MotorInertiaRatio != null)
            {
                P1_37MotorInertiaRatio.Dispose();
                P1_37MotorInertiaRatio = null;
            }

            if (P2_00PosLoopPGain != null)
            {
                P2_00PosLoopPGain.Dispose();
                P2_00PosLoopPGain = null;
            }

            if (P2_02PosFeedforwardGain != null)
            {
                P2_02PosFeedforwardGain.Dispose();
                P2_02PosFeedforwardGain = null;
            }

            if (P2_04SpeedLoopGain != null)
            {
                P2_04SpeedLoopGain.Dispose();
                P2_04SpeedLoopGain = null;
            }

            if (P2_06SpeedIntegralCompensation != null)
            {
                P2_06SpeedIntegralCompensation.Dispose();
                P2_06SpeedIntegralCompensation = null;
            }

            if (P2_25LowPassFilter != null)
            {
                P2_25LowPassFilter.Dispose();
                P2_25LowPassFilter = null;
            }

            if (P2_26AntiInterferenceGain != null)
            {
                P2_26AntiInterferenceGain.Dispose();
                P2_26AntiInterferenceGain = null;
            }

            if (P2_49SpeedDetectionFilter != null)
            {
                P2_49SpeedDetectionFilter.Dispose();
                P2_49SpeedDetectionFilter = null;
            }

            if (P2_47AutoResonanceSettingParm != null)
            {
                P2_47AutoResonanceSettingParm.Dispose();
                P2_47AutoResonanceSettingParm = null;
            }


            solradexTuning = null;

            sourceNode = null;

            base.Dispose();
        }
        #endregion

        #region 回调
        /// <summary>
        /// Writes ARSMode into the low four bits of P2.047's buffer and keeps the upper bits.
        /// Subtracting the masked nibble clears those bits, and adding the mode sets them. The mode
        /// is added without masking, so it stays inside the nibble only for values 0 to 15. A
        /// missing parameter is logged, not thrown.
        /// </summary>
        private void OnARSModeChanged()
        {
            try
            {
                if (P2_47AutoResonanceSettingParm != null)
                {
                    SolradexParameter autoResonanceSettingParm = P2_47AutoResonanceSettingParm.Parameter as SolradexParameter;
                    if (autoResonanceSettingParm != null)
                    {
                        // Example: buffer 0x0123 and mode 2 give 0x0123 - 0x0003 + 2 = 0x0122.
                        autoResonanceSettingParm.BufferValue = autoResonanceSettingParm.BufferValue - (autoResonanceSettingParm.BufferValue & 0x000F) + (short)ARSMode;
                    }
                    else
                    {
                        SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "autoResonanceSettingParm is null");
                    }
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "P2_47AutoResonanceSettingParm is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// Reverse of OnARSModeChanged: reads the low nibble of P2.047's buffer and copies it to
        /// ARSMode only when it names a defined mode. Example: buffer 0x0035 yields 5; if 5 is not
        /// a defined member, ARSMode keeps its old value.
        /// </summary>
        void OnP2_47AutoResonanceSettingChanged()
        {
            try
            {
                if (P2_47AutoResonanceSettingParm != null)
                {
                    SolradexParameter autoResonanceSettingParm = P2_47AutoResonanceSettingParm.Parameter as SolradexParameter;
                    if (autoResonanceSettingParm != null)
                    {
                        long mode = autoResonanceSettingParm.BufferValue & 0x000F;
                        // Enum.IsDefined needs the boxed short to match the enum's underlying
                        // type. Otherwise it throws ArgumentException, which the catch below logs.
                        if (Enum.IsDefined(typeof(AutoResonanceSuppressionMode), (short)mode))
                        {
                            ARSMode = (AutoResonanceSuppressionMode)(short)mode;
                        }
                    }
                    else
                    {
                        SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "autoResonanceSettingParm is null");
                    }
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "P2_47AutoResonanceSettingParm is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "", ex);
            }
        }
        #endregion

        #region 初始化
        /// <summary>
        /// Builds the nine config parms, then wraps each into a gain item in that same order. Only
        /// P2.049, and only on non-A3 devices, is offered as a combobox. Its entries list each
        /// SolradexConfigParm.P249Array value with its index in two hex digits; for example, index
        /// 10 gives "[0A]: " followed by the value. A missing resource or parameter unit is logged
        /// and leaves GainParms empty.
        /// </summary>
        private void InitGainParms()
        {
            try
            {
                if (SolradexResource != null && SolradexResource.ParameterUnit != null)
                {
                    SolradexCollection<SolradexConfigParm> configParms = new SolradexCollection<SolradexConfigParm>();

                    P1_37MotorInertiaRatio = new SolradexConfigParm(SolradexResource.ParameterUnit.GetParameter(1, 37));
                    P2_00PosLoopPGain = new SolradexConfigParm(SolradexResource.ParameterUnit.GetParameter(2, 0));
                    P2_02PosFeedforwardGain = new SolradexConfigParm(SolradexResource.ParameterUnit.GetParameter(2, 2));
                    P2_04SpeedLoopGain = new SolradexConfigParm(SolradexResource.ParameterUnit.GetParameter(2, 4));
                    P2_06SpeedIntegralCompensation = new SolradexConfigParm(SolradexResource.ParameterUnit.GetParameter(2, 6));
                    P2_25LowPassFilter = new SolradexConfigParm(SolradexResource.ParameterUnit.GetParameter(2, 25));
                    P2_26AntiInterferenceGain = new SolradexConfigParm(SolradexResource.ParameterUnit.GetParameter(2, 26));
                    P2_49SpeedDetectionFilter = new SolradexConfigParm(SolradexResource.ParameterUnit.GetParameter(2, 49));
                    P2_89 = new SolradexConfigParm(SolradexResource.ParameterUnit.GetParameter(2, 89));

                    configParms.Add(P1_37MotorInertiaRatio);
                    configParms.Add(P2_00PosLoopPGain);
                    configParms.Add(P2_02PosFeedforwardGain);
                    configParms.Add(P2_04SpeedLoopGain);
                    configParms.Add(P2_06SpeedIntegralCompensation);
                    configParms.Add(P2_25LowPassFilter);
                    configParms.Add(P2_26AntiInterferenceGain);
                    configParms.Add(P2_49SpeedDetectionFilter);
                    configParms.Add(P2_89);

                    foreach (SolradexConfigParm configParmItem in configParms)
                    {
                        SolradexGainParm gainParm = new SolradexGainParm(configParmItem);
                        // The match is on the Id text "P2.049", so it depends on that exact Id
                        // format.
                        gainParm.IsSupportCombobox = (SolradexResource.DeviceTypeCode != SolradexDeviceTypeCode.A3 && configParmItem.Id == "P2.049");
                        if (gainParm.IsSupportCombobox)
                        {
                            int index = 0;
                            foreach (int value in SolradexConfigParm.P249Array)
                            {
                                // The entry index equals the position in P249Array, which is the
                                // same index CalculateGainParameter writes into P2.049 on these
                                // devices.
                                gainParm.ComboboxList.Add("[" + index.ToString("X2") + "]: " + value);
                                index++;
                            }
                        }
                        gainParms.Add(gainParm);
                    }
                }
                else
                {
                    if (SolradexResource == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "SolradexResource is null");
                    }
                    else
                    {
                        SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "SolradexResource.ParameterUnit is null");
                    }
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "", ex);
            }
        }

        private void InitNotchFilterItems()
        {
            try
            {
                if (SolradexResource != null && SolradexResource.ParameterUnit != null)
                {
                    // Clearing first keeps a repeated call from appending duplicate items.
                    notchFilterItems.Clear();

                    P2_47AutoResonanceSettingParm = new SolradexConfigParm(SolradexResource.ParameterUnit.GetParameter(2, 47));
                    // The as-cast yields null when the parameter is not a SolradexParameter, and
                    // that null is still handed to every notch item.
                    SolradexParameter autoResonanceSettingParm = P2_47AutoResonanceSettingParm.Parameter as SolradexParameter;

                    // Each item gets its number, the shared P2.047 and three group-2 parameters:
                    // item 0 uses 23, 24 and 95; item 1 uses 43, 44 and 96; item 2 uses 45, 46 and
                    // 97. A3 devices also add item 3 with 98, 99 and 100, and item 4 with 101, 102
                    // and 103. Manual and width support are turned off for all of them.
                    if (SolradexResource.DeviceTypeCode == SolradexDeviceTypeCode.A3)
                    {
                        notchFilterItems.Add(new NotchFilterItem(0, autoResonanceSettingParm, SolradexResource.ParameterUnit.GetParameter(2, 23) as SolradexParameter, SolradexResource.ParameterUnit.GetParameter(2, 24) as SolradexParameter, SolradexResource.ParameterUnit.GetParameter(2, 95) as SolradexParameter) { IsSupportManual = false, IsSupportWidth = false });
                        notchFilterItems.Add(new NotchFilterItem(1, autoResonanceSettingParm, SolradexResource.ParameterUnit.GetParameter(2, 43) as SolradexParameter, SolradexResource.ParameterUnit.GetParameter(2, 44) as SolradexParameter, SolradexResource.ParameterUnit.GetParameter(2, 96) as SolradexParameter) { IsSupportManual = false, IsSupportWidth = false });
                        notchFilterItems.Add(new NotchFilterItem(2, autoResonanceSettingParm, SolradexResource.ParameterUnit.GetParameter(2, 45) as SolradexParameter, SolradexResource.ParameterUnit.GetParameter(2, 46) as SolradexParameter, SolradexResource.ParameterUnit.GetParameter(2, 97) as SolradexParameter) { IsSupportManual = false, IsSupportWidth = false });
                        notchFilterItems.Add(new NotchFilterItem(3, autoResonanceSettingParm, SolradexResource.ParameterUnit.GetParameter(2, 98) as SolradexParameter, SolradexResource.ParameterUnit.GetParameter(2, 99) as SolradexParameter, SolradexResource.ParameterUnit.GetParameter(2, 100) as SolradexParameter) { IsSupportManual = false, IsSupportWidth = false });
                        notchFilterItems.Add(new NotchFilterItem(4, autoResonanceSettingParm, SolradexResource.ParameterUnit.GetParameter(2, 101) as SolradexParameter, SolradexResource.ParameterUnit.GetParameter(2, 102) as SolradexParameter, SolradexResource.ParameterUnit.GetParameter(2, 103) as SolradexParameter) { IsSupportManual = false, IsSupportWidth = false });
                    }
                    else
                    {
                        notchFilterItems.Add(new NotchFilterItem(0, autoResonanceSettingParm, SolradexResource.ParameterUnit.GetParameter(2, 23) as SolradexParameter, SolradexResource.ParameterUnit.GetParameter(2, 24) as SolradexParameter, SolradexResource.ParameterUnit.GetParameter(2, 95) as SolradexParameter) { IsSupportManual = false, IsSupportWidth = false });
                        notchFilterItems.Add(new NotchFilterItem(1, autoResonanceSettingParm, SolradexResource.ParameterUnit.GetParameter(2, 43) as SolradexParameter, SolradexResource.ParameterUnit.GetParameter(2, 44) as SolradexParameter, SolradexResource.ParameterUnit.GetParameter(2, 96) as SolradexParameter) { IsSupportManual = false, IsSupportWidth = false });
                        notchFilterItems.Add(new NotchFilterItem(2, autoResonanceSettingParm, SolradexResource.ParameterUnit.GetParameter(2, 45) as SolradexParameter, SolradexResource.ParameterUnit.GetParameter(2, 46) as SolradexParameter, SolradexResource.ParameterUnit.GetParameter(2, 97) as SolradexParameter) { IsSupportManual = false, IsSupportWidth = false });
                    }
                }
                else
                {
                    if (SolradexResource == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "SolradexResource is null");
                    }
                    else
                    {
                        SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "SolradexResource.ParameterUnit is null");
                    }
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// Sets the bandwidth limits only for A2 and B2 devices, both to "1" and "1023". Any other
        /// device type leaves them null without logging.
        /// </summary>
        private void InitMinMaxBandwidth()
        {
            try
            {
                if (SolradexResource != null)
                {
                    if (SolradexResource.DeviceTypeCode == SolradexDeviceTypeCode.A2)
                    {
                        minBandwidth = "1";
                        maxBandwidth = "1023";
                    }
                    else if (SolradexResource.DeviceTypeCode == SolradexDeviceTypeCode.B2)
                    {
                        minBandwidth = "1";
                        maxBandwidth = "1023";
                    }
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "SolradexResource is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "", ex);
            }

        }

        private void InitRigidHolding()
        {
            try
            {
                #region 默认值
                // Both limits are reset to 0 first, so they stay 0 when no nested enum matches or
                // its values cannot be parsed.
                MinRigidHolding = 0d;
                MaxRigidHolding = 0d;
                #endregion

                // This finds the enum nested in SolradexRigidHoldingRange whose name matches the device
                // type code. Its first two values, in declaration order, are read as the min and
                // max rigid-holding limits.
                foreach (Type enumType in typeof(SolradexRigidHoldingRange).GetNestedTypes(BindingFlags.Public).Where(s => s.IsEnum))
                {
                    // The lookup compares the device type code's name with the nested enum's name,
                    // so the enum must be named exactly like the code. A mismatch leaves both
                    // limits at 0.
                    if (SolradexResource != null && SolradexResource.DeviceTypeCode.ToString() == enumType.Name.ToString())
                    {
                        bool isSuccessA = false, isSuccessB = false;
                        Double valueA = 0, valueB = 0;
                        Array array = enumType.GetEnumValues();
                        // Fewer than two members cannot supply both limits, so the values stay 0
                        // and a failure is logged.
                        if (array.Length > 1)
                        {
                            // Convert.ChangeType to the underlying type turns each member into its
                            // number, so ToString gives digits rather than the member name.
                            // GetEnumValues returns members sorted by their unsigned binary value,
                            // so index 0 holds the smaller value when both are non-negative.
                            // Example: members valued 2 and 20 give a min of 2 and a max of 20.
                            isSuccessA = Double.TryParse(Convert.ChangeType(array.GetValue(0), Enum.GetUnderlyingType(enumType)).ToString(), out valueA);
                            isSuccessB = Double.TryParse(Convert.ChangeType(array.GetValue(1), Enum.GetUnderlyingType(enumType)).ToString(), out valueB);

                            if (isSuccessA && isSuccessB)
                            {
                                MinRigidHolding = valueA;
                                MaxRigidHolding = valueB;
                                // The first nested enum that parses ends the search.
                                break;
                            }
                            else
                            {
                                SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "Initial Rigid Holding Failed");
                            }
                        }
                        else
                        {
                            SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "Initial Rigid Holding Failed");
                        }
                    }
                    else if (SolradexResource == null)
                        {
                            SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "SolradexResource is null");
                        }
                        else
                        {
                            SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "Initial Rigid Holding Failed");
                        }
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// Subscribes to every PropertyChanged of P2.047, whatever property changed, so each
        /// notification re-reads the mode nibble into ARSMode. A failure is logged and leaves the
        /// two unlinked.
        /// </summary>
        void RegisterEvent()
        {
            try
            {
                // The cast assumes SolradexConfigParm derives from NotifyPropertyChanged. If it does
                // not, the exception is caught and logged, and ARSMode no longer follows P2.047.
                if (P2_47AutoResonanceSettingParm != null)
                    P2_47AutoResonanceSettingParm.PropertyChanged += P2_47AutoResonanceSettingParm_PropertyChanged;
                else
                    SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "P2_47AutoResonanceSettingParm is null");
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "", ex);
            }
        }

        void UnRegisterEvent()
        {
            // Does nothing when P2.047 was never created.
            try
            {
                if (P2_47AutoResonanceSettingParm != null)
                    P2_47AutoResonanceSettingParm.PropertyChanged -= P2_47AutoResonanceSettingParm_PropertyChanged;
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "", ex);
            }
        }
        #endregion

        #region 接口函数
        /// <summary>
        /// 增加树节点
        /// </summary>
        /// <param name="sourceNode"></param>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            try
            {
                // Keeps the node for GetView and gives it an icon from the PelreLin.DranoVel.PI
                // assembly's resources. Each call attaches another DoubleClick handler, and every
                // double-click builds the view and opens it as a document panel.
                if (sourceNode != null)
                {
                    this.sourceNode = sourceNode;
                    sourceNode.Glyph = new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Commission/Tuning/CMS_GainTuning.ico", UriKind.Relative));

                    sourceNode.DoubleClick += () =>
                    {
                        FrameworkElement view = GetView();

                        //添加文档
                        UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
                    };
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "sourceNode is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "", ex);
            }
        }

        /// <summary>
        /// 获得当前界面的视图
        /// </summary>
        public override FrameworkElement GetView()
        {
            // Passes the node saved by AppendTreeNode, which stays null until that method has run
            // with a non-null node.
            return GetView(NODE_NAME, sourceNode);
        }

        /// <summary>
        /// 从Tool树上移除当前节点时的回调函数（用于清理垃圾）
        /// </summary>
        public override void CleanBeforeRemoveToolNode()
        {
            // Base cleanup runs before Dispose, while this node's parameters and tuning object
            // still exist.
            base.CleanBeforeRemoveToolNode();

            Dispose();
        }

        /// <summary>
        /// Derives the bandwidth from the inertia ratio as 300 / (ratio + 1), truncated to int. It
        /// then delegates to the three-argument overload, which writes the unchanged ratio string
        /// into P1.037. Convert.ToInt64 rounds the parsed float to the nearest integer with ties to
        /// even, and the 10^0 factor is 1. Example: "2.6" rounds to 3, giving 300 / 4 = 75; "2.5"
        /// rounds to 2, giving 100. Text that float.Parse rejects is logged and nothing is written.
        /// </summary>
        public void CalculateGainParameter(string inertiaRatio, Double rigid)
        {
            try
            {
                long decimalInertiaRatio = Convert.ToInt64(float.Parse(inertiaRatio) * Math.Pow(10, 0));
                int bandwidth = (int)(300d / (decimalInertiaRatio + 1d));
                CalculateGainParameter(inertiaRatio, rigid, bandwidth);
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "",ex);       
            }
        }

        /// <summary>
        /// Writes every gain buffer as text. P1.037 gets the ratio, P2.000 is 1.57 × bandwidth and
        /// P2.004 is 6.28 × bandwidth, both truncated, and P2.002 is fixed at 50. The writes happen
        /// one after another, so an exception midway leaves the earlier buffers changed. Any null
        /// parameter wrapper throws, and the exception is logged.
        /// </summary>
        public void CalculateGainParameter(string jlRatio, Double rigid, int bandwidth)
        {
            try
            {
                P1_37MotorInertiaRatio.BufferValue = jlRatio;
                // Example for bandwidth 100: P2.000 is 157, P2.004 is 628, and P2.025 is 16.7.
                P2_00PosLoopPGain.BufferValue = (int)(1.57 * bandwidth) + "";
                P2_02PosFeedforwardGain.BufferValue = (50) + "";
                P2_04SpeedLoopGain.BufferValue = (long)(6.28 * bandwidth) + "";
                // 1666 / bandwidth is decimal division, so the fraction is kept before
                // formatting. Example: 1666 / 300 gives "5.6".
                P2_25LowPassFilter.BufferValue = String.Format("{0:F01}", 1666m / bandwidth);

                // P2.026 and P2.006 both start from bandwidth × rigid. When that exceeds P2.026's
                // maximum, P2.026 is clamped and P2.006 is scaled by maximum / formula. Example:
                // bandwidth 100, rigid 2 and maximum 150 give a formula value of 200, so P2.026 is
                // 150 and P2.006 is 100 × 2 × 150 / 200 = 150. With a maximum of 300, both are
                // 200.
                double P226FormulaVal = bandwidth * rigid;
                double P226MaxVal = P2_26AntiInterferenceGain.Maximum;
                if (P226FormulaVal <= P226MaxVal)
                {
                    P2_26AntiInterferenceGain.BufferValue = (int)(P226FormulaVal)+"";
                    P2_06SpeedIntegralCompensation.BufferValue = (int)(bandwidth * rigid) + "";
                }
                else
                {
                    P2_26AntiInterferenceGain.BufferValue = (int)P226MaxVal +"";
                    P2_06SpeedIntegralCompensation.BufferValue = (int)((bandwidth * rigid * P226MaxVal) / P226FormulaVal) + "";
                }

                // A3 takes the filter value directly; for example, bandwidth 100 writes "700".
                // Other devices write an index into P249Array instead.
                if (Tuning.SolradexResource.DeviceTypeCode == SolradexDeviceTypeCode.A3)  // A3's only range
                {
                    P2_49SpeedDetectionFilter.BufferValue = (bandwidth * 7) + "";
                }
                else
                {
                    // Scans P249Array until the first entry below bandwidth × 7 and takes the
                    // entry before it. idxLimit records the index of the entry equal to 800 if the
                    // scan reaches it. If the very first entry is already below the target, i is 0
                    // and idx is clamped to 0. If no entry is below it, idx is the last index.
                    int i = 0;
                    int idxLimit = 0;
                    for (i = 0; i < SolradexConfigParm.P249Array.Count(); i++)
                    {
                        if (SolradexConfigParm.P249Array[i] == 800) //Special case
                        {
                            idxLimit = i;
                        }

                        if (SolradexConfigParm.P249Array[i] < bandwidth * 7)
                        {
                            break;
                        }
                    }
                    int idx = ((i - 1) < 0) ? 0 : i - 1;

                    // A chosen entry below 800 is replaced by idxLimit, which is the 800 entry's
                    // index, or 0 when no 800 entry was met before the scan stopped.
                    if (SolradexConfigParm.P249Array[idx] < 800)
                    {
                        P2_49SpeedDetectionFilter.BufferValue = "" + idxLimit;
                    }
                    else
                    {
                        P2_49SpeedDetectionFilter.BufferValue = "" + idx;
                    }
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "", ex);
            }
        }
        #endregion
        #region new io action
        /// <summary>
        /// Reads P2.047 from the device into its value through the parameter unit. A failed read
        /// adds a localized upload-failed entry with the parameter Id and shows the build output
        /// list. The result is false when a prerequisite is null or an exception is caught.
        /// </summary>
        public bool UploadARSModeParmFromDevice(bool needUpdateBufferValue = false)
        {
            bool isSuccess = false;
            try
            {
                if (P2_47AutoResonanceSettingParm != null && SolradexResource != null && SolradexResource.ParameterUnit != null)
                {
                    IParameterItem autoResonanceSettingParm = P2_47AutoResonanceSettingParm.Parameter;
                    isSuccess = SolradexResource.ParameterUnit.GetValue(ref autoResonanceSettingParm, false);
                    if (!isSuccess)
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_Upload") + " " + autoResonanceSettingParm.Id + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                    }

                    // This copy runs whether or not the read succeeded, moving the shown value
                    // text into the buffer text.
                    if (needUpdateBufferValue)
                    {
                        autoResonanceSettingParm.BufferValueText = autoResonanceSettingParm.ValueText;
                    }
                }
                else
                {
                    if (P2_47AutoResonanceSettingParm == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "AutoResonanceSettingParm is null");
                    }
                    if (SolradexResource == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "SolradexResource is null");
                    }
                    else if (SolradexResource.ParameterUnit == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "SolradexResource.ParameterUnit is null");
                    }
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "", ex);
            }
            return isSuccess;
        }

        /// <summary>
        /// Uploads the item's frequency and then its depth through the owning tuning object. The
        /// depth upload is tried even when the frequency upload fails, and each failure gets its
        /// own error-list entry.
        /// </summary>
        public bool UploadNotchFilterItemFromDevice(NotchFilterItem notchItem)
        {
            bool isSuccess = true;
            try
            {
                if (notchItem != null)
                {
                    isSuccess = Tuning.UploadSolradexConfigParmFromDevice(notchItem.Frequency);
                    if (!isSuccess)
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_Upload") + " " + notchItem.Frequency.Id + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                    }
                    isSuccess = Tuning.UploadSolradexConfigParmFromDevice(notchItem.Depth);
                    if (!isSuccess)
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_Upload") + " " + notchItem.Depth.Id + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                    }
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "notchItem is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "", ex);
            }
            return isSuccess;
        }

        /// <summary>
        /// Writes P2.047's buffer to the device, which is where OnARSModeChanged puts a new mode. A
        /// failed write adds a localized download-failed entry and shows the build output list.
        /// False is returned when a prerequisite is null or an exception is caught.
        /// </summary>
        public bool DownloadARSModeParmToDevice()
        {
            bool isSuccess = false;
            try
            {
                if (P2_47AutoResonanceSettingParm != null && SolradexResource != null && SolradexResource.ParameterUnit != null)
                {
                    IParameterItem autoResonanceSettingParm = P2_47AutoResonanceSettingParm.Parameter;
                    isSuccess = SolradexResource.ParameterUnit.SetValue(ref autoResonanceSettingParm, false);
                    if (!isSuccess)
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_Download") + " " + autoResonanceSettingParm.Id + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                    }
                }
                else
                {
                    if (P2_47AutoResonanceSettingParm == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "AutoResonanceSettingParm is null");
                    }
                    if (SolradexResource == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "SolradexResource is null");
                    }
                    else if (SolradexResource.ParameterUnit == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "SolradexResource.ParameterUnit is null");
                    }
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "", ex);
            }
            return isSuccess;
        }

        /// <summary>
        /// Has the same shape as the upload: frequency and then depth are written through the
        /// owning tuning object, and each is attempted and reported on its own.
        /// </summary>
        public bool DownloadNotchFilterItemFromDevice(NotchFilterItem notchItem)
        {
            bool isSuccess = true;
            try
            {
                if (notchItem != null)
                {
                    isSuccess = Tuning.DownloadSolradexConfigParmToDevice(notchItem.Frequency);
                    if (!isSuccess)
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_Download") + " " + notchItem.Frequency.Id + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                    }
                    isSuccess = Tuning.DownloadSolradexConfigParmToDevice(notchItem.Depth);
                    if (!isSuccess)
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_Download") + " " + notchItem.Depth.Id + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                    }
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "notchItem is null");
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "", ex);
            }
            return isSuccess;
        }

        /// <summary>
        /// Reads the item's frequency and depth parameters straight from the device through the
        /// parameter unit. The results of GetValue are discarded, so a failed read neither returns
        /// anything nor adds an error-list entry. Only missing objects and exceptions are logged.
        /// </summary>
        public void MonitorNotchFilterItemFromDevice(NotchFilterItem notchItem)
        {
            try
            {
                if (notchItem != null && SolradexResource != null && SolradexResource.ParameterUnit != null)
                {
                    IParameterItem freqParm = notchItem.FrequencyParm;
                    SolradexResource.ParameterUnit.GetValue(ref freqParm, false);
                    IParameterItem depthParm = notchItem.DepthParm;
                    SolradexResource.ParameterUnit.GetValue(ref depthParm, false);
                }
                else
                {
                    if (notchItem == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "notchItem is null");
                    }
                    if (SolradexResource == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "SolradexResource is null");
                    }
                    else if (SolradexResource.ParameterUnit == null)
                    {
                        SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "SolradexResource.ParameterUnit is null");
                    }
                }
            }
            catch (Exception ex)
            {
                SolradexTuning.WriteErrorLogMessage(/*Enable*/true, /*Local*/true, "[SolradexTuning]", "", ex);
            }
        }
        #endregion
        #region CallbackFunction

        /// <summary>
        /// Ignores which property changed and always re-syncs ARSMode from P2.047.
        /// </summary>
        void P2_47AutoResonanceSettingParm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnP2_47AutoResonanceSettingChanged();
        }

        #endregion
    }
}
