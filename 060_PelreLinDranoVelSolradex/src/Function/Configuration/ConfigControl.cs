using System;
using System.ComponentModel;
using PelreLin.DranoVel.Solradex.Function.Parameter;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Solradex;


namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>
    /// 控制條件
    /// </summary>
    public class ConfigControl : NotifyPropertyChangedModel, IConfigTool
    {
        /// <summary>
        /// Name under which this tool is registered.
        /// </summary>
        public const string TOOL_NAME = "SolradexConfigControl";
        /// <summary>
        /// Event handler for solradex config control changed.
        /// </summary>
        public event EventHandler ControlModeChanged;
        public event EventHandler FullClosedModeChanged;

        private SolradexDeviceConfiguration config;
        private SolradexConfigurationControlMode controlMode;
        private SolradexConfigurationFullClosedMode fullClosedMode;


        /// <summary>
        /// 控制模式
        /// </summary>
        public SolradexConfigurationControlMode ControlMode
        {
            get { return controlMode; }
            set
            {
                // The equality check ends the round trip between the parameter and the property.
                // Assigning ControlMode writes the parameter, the BufferValue notification reads
                // it back, and the read-back value is already equal, so the loop stops.
                if (controlMode != value)
                {
                    controlMode = value;
                    // The parameter is updated before ControlModeChanged and PropertyChanged are
                    // raised, so listeners already see the new parameter value.
                    this.ChangeParameterFromControlMode();

                    ControlModeChanged?.Invoke(this, EventArgs.Empty);
                    RaisePropertyChanged(() => ControlMode);
                }
            }
        }

        /// <summary>
        ///   全/半閉迴路
        /// </summary>
        public SolradexConfigurationFullClosedMode FullClosedMode
        {
            get { return fullClosedMode; }
            set
            {
                // The equality check stops the same parameter-to-property loop as ControlMode
                // does.
                if (fullClosedMode != value)
                {
                    fullClosedMode = value;
                    ChagneParameterFromFullClosedMode();

                    FullClosedModeChanged?.Invoke(this, EventArgs.Empty);
                    RaisePropertyChanged(() => FullClosedMode);
                }
            }
        }


        /// <summary>
        /// 取得或設定 是否啟用。 僅此功能永久啟用。
        /// </summary>
        public bool IsEnabled
        {
            get { return true; }
        }

        /// <summary>
        ///   Gets information describing the device.
        /// </summary>
        /// <value>Information describing the device.</value>
        public ISolradexDeviceInfo DeviceInfo => this.config.DeviceInfo;

        /// <summary>
        ///   Gets the solradex parameter setting.
        /// </summary>
        /// <value>The solradex parameter setting.</value>
        private ISolradexParameterSetting SolradexParameterSetting => this.config?.SolradexResource?.ParameterUnit;

        private SolradexParameter ControlCommandParm
        {
            get
            {
                // Parameter (1, 1) is looked up on every access rather than cached. The result is
                // null if the item is not an SolradexParameter.
                return this.SolradexParameterSetting.GetParameter(1, 1) as SolradexParameter;
            }
        }

        private SolradexParameter FullClosedLoopParm
        {
            get
            {
                // Parameter (1, 74) is looked up on every access, like ControlCommandParm.
                return this.SolradexParameterSetting.GetParameter(1, 74) as SolradexParameter;
            }
        }

        /// <summary>
        ///   Gets a value indicating whether position command enabled.
        /// </summary>
        /// <value>true if position command enabled, false if not.</value>
        public bool IsPositionCommandEnabled => this.config.ConfigPCommandAndFilter.IsEnabled;

        /// <summary>
        ///   Gets a value indicating whether velocity command enabled.
        /// </summary>
        /// <value>true if velocity command enabled, false if not.</value>
        public bool IsVelocityCommandEnabled => this.config.ConfigSCommandAndFilter.IsEnabled;

        /// <summary>
        ///   Gets a value indicating whether torque command enabled.
        /// </summary>
        /// <value>true if torque command enabled, false if not.</value>
        public bool IsTorqueCommandEnabled => this.config.ConfigTCommandAndFilter.IsEnabled;

        public bool IsPositionControlLoopEnabled => this.config.ConfigPositionControlLoop.IsEnabled;

        public bool IsVelocityControlLoopEnabled => this.config.ConfigVelocityControlLoop.IsEnabled;

        public bool IsTorqueControlLoopEnabled => this.config.ConfigTorqueControlLoop.IsEnabled;

        public bool IsMotorSetupEnabled => this.config.ConfigMotorSetup.IsEnabled;

        public bool IsMechanismEnabled => this.config.ConfigMechanism.IsEnabled;

        public bool IsEncoderFilterEnabled => this.config.ConfigEncoderFilter.IsEnabled;

        public bool IsPulseOutputEnabled => this.config.ConfigPulseOutput.IsEnabled;

        /// <summary>
        ///   Initializes a new instance of the ConfigControl class.
        /// </summary>
        /// <param name="config">The configuration.</param>
        public ConfigControl(SolradexDeviceConfiguration config)
        {
            // config must be set before the parameter properties below are read, because they
            // reach the parameter unit through it.
            this.config = config;

            ControlCommandParm.PropertyChanged += new PropertyChangedEventHandler(new WeakEventHandler<PropertyChangedEventArgs>(new EventHandler<PropertyChangedEventArgs>(this.ControlCommandPar_PropertyChanged)).Handler);
            FullClosedLoopParm.PropertyChanged += new PropertyChangedEventHandler(new WeakEventHandler<PropertyChangedEventArgs>(new EventHandler<PropertyChangedEventArgs>(this.FullClosedLoopPar_PropertyChanged)).Handler);
        }

        /// <summary>
        ///   Changes the control mode from parameter.
        /// </summary>
        private void ChangeControlModeFromParameter()
        {
            // Only the low byte holds the control mode; the higher bits belong to other settings.
            long low = ControlCommandParm.BufferValue & 0xFF;

            // A low byte that matches no defined mode is ignored, and ControlMode keeps its
            // previous value.
            if (Enum.IsDefined(typeof(SolradexConfigurationControlMode), (short)low))
            {
                ControlMode = (SolradexConfigurationControlMode)(short)low;
            }
        }

        /// <summary>
        ///   Changes the parameter from control mode.
        /// </summary>
        private void ChangeParameterFromControlMode()
        {
            // This replaces the low byte and keeps the higher bits. For example, 0x0102 with mode
            // 0x05 gives 0x0100 + 0x05 = 0x0105.
            ControlCommandParm.BufferValue = ControlCommandParm.BufferValue - (ControlCommandParm.BufferValue & 0xFF) + (short)ControlMode;
        }

        /// <summary>
        ///   Changes the full closed parameter from full closed mode.
        /// </summary>
        private void ChangeFullClosedModeFromParameter()
        {
            // Only the low 4 bits hold the full/semi-closed loop mode.
            long low = FullClosedLoopParm.BufferValue & 0xF;

            if (Enum.IsDefined(typeof(SolradexConfigurationFullClosedMode), (short)low))
            {
                FullClosedMode = (SolradexConfigurationFullClosedMode)(short)low;
            }
        }

        private void ChagneParameterFromFullClosedMode()
        {
            // This replaces the low 4 bits and keeps the rest. For example, 0x0023 with mode 0x1
            // gives 0x0020 + 0x1 = 0x0021.
            FullClosedLoopParm.BufferValue = FullClosedLoopParm.BufferValue - (FullClosedLoopParm.BufferValue & 0xF) + (short)FullClosedMode;
        }
        /// <summary>
        ///   Downloads this SOLRADEX Configuration Control.
        /// </summary>
        public void Download()
        {
            // Control command is written before the full-closed loop parameter. item is a local so
            // that it can be passed by ref.
            IParameterItem item = this.ControlCommandParm;
            this.SolradexParameterSetting.SetValue(ref item, true);
            item = this.FullClosedLoopParm;
            this.SolradexParameterSetting.SetValue(ref item, true);
        }

        /// <summary>
        ///   Uploads this SOLRADEX Configuration Control.
        /// </summary>
        public void Upload()
        {
            IParameterItem item = this.ControlCommandParm;
            this.SolradexParameterSetting.GetValue(ref item, true);
            // The mode is synced explicitly after the read, so it reflects the read value even if
            // no BufferValue notification was raised.
            this.ChangeControlModeFromParameter();

            item = this.FullClosedLoopParm;
            this.SolradexParameterSetting.GetValue(ref item, true);
            this.ChangeFullClosedModeFromParameter();
        }

        /// <summary>
        ///   Shows the position command view.
        /// </summary>
        public void ShowPositionCommandView()
        {
            this.config.ShowConfigurationView("SolradexConfigPCommandAndFilter");
        }

        /// <summary>
        ///   Shows the velocity command view.
        /// </summary>
        public void ShowVelocityCommandView()
        {
            this.config.ShowConfigurationView("SolradexConfigSCommandAndFilter");
        }

        /// <summary>
        ///   Shows the torque command view.
        /// </summary>
        public void ShowTorqueCommandView()
        {
            this.config.ShowConfigurationView("SolradexConfigTCommandAndFilter");
        }

        public void ShowPositionControlLoopView()
        {
            this.config.ShowConfigurationView("SolradexConfigPositionControlLoop");
        }

        public void ShowVelocityControlLoopView()
        {
            this.config.ShowConfigurationView("SolradexConfigVelocityControlLoop");
        }

        public void ShowTorqueControlLoopView()
        {
            this.config.ShowConfigurationView("SolradexConfigTorqueControlLoop");
        }

        public void ShowMotorSetupView()
        {
            this.config.ShowConfigurationView("SolradexConfigMotorSetup");
        }

        public void ShowMechanismView()
        {
            this.config.ShowConfigurationView("SolradexConfigMechanism");
        }

        public void ShowEncoderFilterView()
        {
            this.config.ShowConfigurationView("SolradexConfigEncoderFilter");
        }

        public void ShowPulseOutputView()
        {
            this.config.ShowConfigurationView("SolradexConfigPulseOutput");
        }

        private void ControlCommandPar_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only BufferValue changes can alter the mode, so other property notifications are
            // ignored.
            if (e.PropertyName == "BufferValue")
            {
                this.ChangeControlModeFromParameter();
            }
        }

        private void FullClosedLoopPar_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BufferValue")
            {
                this.ChangeFullClosedModeFromParameter();
            }
        }
    }
}
