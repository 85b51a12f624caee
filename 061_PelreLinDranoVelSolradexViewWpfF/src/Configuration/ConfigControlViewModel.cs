/*
 * Adapts a ConfigControl for ConfigControlView. ControlMode and FullClosedMode are passed straight
 * through to the model. Tool-name strings are mapped to the model's show methods and enabled
 * flags. The model's two change events are turned into property notifications and then re-raised
 * as this class's own events, which the view uses to rebuild its covers.
 */
using System;
using System.Linq.Expressions;
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigControlViewModel : ConfigViewModelBase
    {
        /// <summary>
        /// The constructor subscribes to this object's events, so it must not be null.
        /// </summary>
        private ConfigControl configControl;

        public SolradexConfigurationControlMode ControlMode
        {
            get
            {
                return configControl.ControlMode;
            }
            // The setter raises no notification itself; ControlMode is refreshed only when the
            // model fires ControlModeChanged.
            set
            {
                configControl.ControlMode = value;
            }
        }

        public SolradexConfigurationFullClosedMode FullClosedMode
        {
            get
            {
                return configControl.FullClosedMode;
            }
            // As with ControlMode, binding updates come only from the model's
            // FullClosedModeChanged event, not from this setter.
            set
            {
                configControl.FullClosedMode = value;
            }
        }

        /// <summary>
        /// Full-closed mode is available exactly when the position command tool is enabled, so both
        /// change handlers re-notify this property.
        /// </summary>
        public bool IsFullClosedModeEnabled => IsToolEnabled("SolradexConfigPCommandAndFilter");

        public override IConfigTool ConfigTool => configControl;

        public event EventHandler ControlModeChanged;

        public event EventHandler FullClosedModeChanged;

        public ConfigControlViewModel(ConfigControl configControl)
        {
            this.configControl = configControl;
            this.configControl.ControlModeChanged += ConfigControl_ControlModeChanged;
            this.configControl.FullClosedModeChanged += ConfigControl_FullClosedModeChanged;
            this.Key = "CONFIG";
            this.DeviceInfo = configControl.DeviceInfo;
        }

        /// <summary>
        /// The names are compared with ordinal, case-sensitive string equality; a name matching
        /// none of the ten does nothing.
        /// </summary>
        public void ShowConfigView(string toolName)
        {
            if (toolName == "SolradexConfigPCommandAndFilter")
            {
                configControl.ShowPositionCommandView();
            }
            else if (toolName == "SolradexConfigSCommandAndFilter")
            {
                configControl.ShowVelocityCommandView();
            }
            else if (toolName == "SolradexConfigTCommandAndFilter")
            {
                configControl.ShowTorqueCommandView();
            }
            else if (toolName == "SolradexConfigPositionControlLoop")
            {
                configControl.ShowPositionControlLoopView();
            }
            else if (toolName == "SolradexConfigVelocityControlLoop")
            {
                configControl.ShowVelocityControlLoopView();
            }
            else if (toolName == "SolradexConfigTorqueControlLoop")
            {
                configControl.ShowTorqueControlLoopView();
            }
            else if (toolName == "SolradexConfigMotorSetup")
            {
                configControl.ShowMotorSetupView();
            }
            else if (toolName == "SolradexConfigMechanism")
            {
                configControl.ShowMechanismView();
            }
            else if (toolName == "SolradexConfigEncoderFilter")
            {
                configControl.ShowEncoderFilterView();
            }
            else if (toolName == "SolradexConfigPulseOutput")
            {
                configControl.ShowPulseOutputView();
            }
        }

        /// <summary>
        /// This uses the same ten names as ShowConfigView and returns false for any other name,
        /// including null.
        /// </summary>
        public bool IsToolEnabled(string toolName)
        {
            bool isEnabled = false;
            if (toolName == "SolradexConfigPCommandAndFilter")
            {
                isEnabled = configControl.IsPositionCommandEnabled;
            }
            else if (toolName == "SolradexConfigSCommandAndFilter")
            {
                isEnabled = configControl.IsVelocityCommandEnabled;
            }
            else if (toolName == "SolradexConfigTCommandAndFilter")
            {
                isEnabled = configControl.IsTorqueCommandEnabled;
            }
            else if (toolName == "SolradexConfigPositionControlLoop")
            {
                isEnabled = configControl.IsPositionControlLoopEnabled;
            }
            else if (toolName == "SolradexConfigVelocityControlLoop")
            {
                isEnabled = configControl.IsVelocityControlLoopEnabled;
            }
            else if (toolName == "SolradexConfigTorqueControlLoop")
            {
                isEnabled = configControl.IsTorqueControlLoopEnabled;
            }
            else if (toolName == "SolradexConfigMotorSetup")
            {
                isEnabled = configControl.IsMotorSetupEnabled;
            }
            else if (toolName == "SolradexConfigMechanism")
            {
                isEnabled = configControl.IsMechanismEnabled;
            }
            else if (toolName == "SolradexConfigEncoderFilter")
            {
                isEnabled = configControl.IsEncoderFilterEnabled;
            }
            else if (toolName == "SolradexConfigPulseOutput")
            {
                isEnabled = configControl.IsPulseOutputEnabled;
            }
            return isEnabled;
        }

        private void ConfigControl_ControlModeChanged(object sender, EventArgs e)
        {
            // Binding notifications go out before the view event, so bound controls are updated
            // before the covers are redrawn.
            RaisePropertyChanged(() => ControlMode);
            RaisePropertyChanged(() => IsFullClosedModeEnabled);
            ControlModeChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ConfigControl_FullClosedModeChanged(object sender, EventArgs e)
        {
            // In this handler too, notifications are raised before the FullClosedModeChanged event
            // reaches the view.
            RaisePropertyChanged(() => FullClosedMode);
            RaisePropertyChanged(() => IsFullClosedModeEnabled);
            FullClosedModeChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
