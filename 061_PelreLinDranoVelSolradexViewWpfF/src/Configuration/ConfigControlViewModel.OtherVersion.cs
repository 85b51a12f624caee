/*
 * Exposes a ConfigControl tool to ConfigControlView. ControlMode and FullClosedMode read and write
 * straight through to the tool. The constructor subscribes to the tool's two change events, so
 * each change becomes property change notifications plus a re-raised event of the same name.
 * ShowConfigView and IsToolEnabled map the ToolName strings of the view's clickable regions onto
 * the tool's Show...View methods and Is...Enabled flags. IsFullClosedModeEnabled has no state of
 * its own; it reports whether the position command tool is enabled.
 */
using System;

using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Handler;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// 配置控制ViewModel，连接视图和类
    /// </summary>
    public class ConfigControlViewModel : ConfigViewModelBase
    {
        /// <summary>
        /// The tool that every property and method delegates to; set once in the constructor.
        /// </summary>
        private ConfigControl configControl;

        public SolradexConfigurationControlMode ControlMode
        {
            get { return configControl.ControlMode; }
            set { configControl.ControlMode = value; }
        }

        public SolradexConfigurationFullClosedMode FullClosedMode
        {
            get { return configControl.FullClosedMode; }
            set { configControl.FullClosedMode = value; }
        }

        /// <summary>
        /// Derived from IsPositionCommandEnabled, so its change notice is raised whenever either
        /// mode changes.
        /// </summary>
        public bool IsFullClosedModeEnabled
        {
            get { return IsToolEnabled("SolradexConfigPCommandAndFilter"); }
        }

        /// <summary>
        /// Raised after the matching tool event has been turned into property notifications;
        /// ConfigControlView handles both by re-running ResetButtonBorder.
        /// </summary>
        public event EventHandler ControlModeChanged;
        public event EventHandler FullClosedModeChanged;

        /// <summary>
        /// 对应正在配置的工具对象
        /// </summary>
        public override IConfigTool ConfigTool { get { return configControl; } }

        public ConfigControlViewModel(ConfigControl configControl)
        {
            this.configControl = configControl;
            // The tool's events are subscribed through WeakEventHandler wrappers; these handlers
            // keep the bound properties and the view's border overlays current.
            this.configControl.ControlModeChanged += new EventHandler(new WeakEventHandler<EventArgs>(ConfigControl_ControlModeChanged).Handler);
            this.configControl.FullClosedModeChanged += new EventHandler(new WeakEventHandler<EventArgs>(ConfigControl_FullClosedModeChanged).Handler);

            this.Key = "CONFIG";
            this.DeviceInfo = configControl.DeviceInfo;
        }

        /// <summary>
        /// 显示相应的配置视图
        /// </summary>
        /// <param name="toolName">工具名字</param>
        public void ShowConfigView(string toolName)
        {
            // Names are compared exactly; a name that matches none of the ten branches does
            // nothing, so a region with an unknown ToolName opens no view.
            if (toolName == "SolradexConfigPCommandAndFilter")
            {
                this.configControl.ShowPositionCommandView();
            }
            else if (toolName == "SolradexConfigSCommandAndFilter")
            {
                this.configControl.ShowVelocityCommandView();
            }
            else if (toolName == "SolradexConfigTCommandAndFilter")
            {
                this.configControl.ShowTorqueCommandView();
            }
            else if (toolName == "SolradexConfigPositionControlLoop")
            {
                this.configControl.ShowPositionControlLoopView();
            }
            else if (toolName == "SolradexConfigVelocityControlLoop")
            {
                this.configControl.ShowVelocityControlLoopView();
            }
            else if (toolName == "SolradexConfigTorqueControlLoop")
            {
                this.configControl.ShowTorqueControlLoopView();
            }
            else if (toolName == "SolradexConfigMotorSetup")
            {
                this.configControl.ShowMotorSetupView();
            }
            else if (toolName == "SolradexConfigMechanism")
            {
                this.configControl.ShowMechanismView();
            }
            else if (toolName == "SolradexConfigEncoderFilter")
            {
                this.configControl.ShowEncoderFilterView();
            }
            else if (toolName == "SolradexConfigPulseOutput")
            {
                this.configControl.ShowPulseOutputView();
            }
        }

        /// <summary>
        /// 判断工具是否启用
        /// </summary>
        /// <param name="toolName">工具名字</param>
        public bool IsToolEnabled(string toolName)
        {
            // Starts from false so an unknown name counts as disabled; ConfigControlView then
            // neither highlights nor opens that region and shows its border overlay.
            bool enabled = false;

            if (toolName == "SolradexConfigPCommandAndFilter")
            {
                enabled = this.configControl.IsPositionCommandEnabled;
            }
            else if (toolName == "SolradexConfigSCommandAndFilter")
            {
                enabled = this.configControl.IsVelocityCommandEnabled;
            }
            else if (toolName == "SolradexConfigTCommandAndFilter")
            {
                enabled = this.configControl.IsTorqueCommandEnabled;
            }
            else if (toolName == "SolradexConfigPositionControlLoop")
            {
                enabled = this.configControl.IsPositionControlLoopEnabled;
            }
            else if (toolName == "SolradexConfigVelocityControlLoop")
            {
                enabled = this.configControl.IsVelocityControlLoopEnabled;
            }
            else if (toolName == "SolradexConfigTorqueControlLoop")
            {
                enabled = this.configControl.IsTorqueControlLoopEnabled;
            }
            else if (toolName == "SolradexConfigMotorSetup")
            {
                enabled = this.configControl.IsMotorSetupEnabled;
            }
            else if (toolName == "SolradexConfigMechanism")
            {
                enabled = this.configControl.IsMechanismEnabled;
            }
            else if (toolName == "SolradexConfigEncoderFilter")
            {
                enabled = this.configControl.IsEncoderFilterEnabled;
            }
            else if (toolName == "SolradexConfigPulseOutput")
            {
                enabled = this.configControl.IsPulseOutputEnabled;
            }

            return enabled;
        }

        /// <summary>
        /// Configuration Control控制模式改变的事件响应方法，传递给ViewModel层
        /// </summary>
        private void ConfigControl_ControlModeChanged(object sender, EventArgs e)
        {
            // IsFullClosedModeEnabled is computed on read, so its notification is raised here as
            // well for bindings to re-query it.
            RaisePropertyChanged(() => ControlMode);
            RaisePropertyChanged(() => IsFullClosedModeEnabled);
            // The null check skips raising when no one is subscribed; the view model, not the
            // tool, is the sender.
            if (ControlModeChanged != null)
                ControlModeChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Configuration Control全闭环模式改变的事件响应方法，传递给ViewModel层
        /// </summary>
        private void ConfigControl_FullClosedModeChanged(object sender, EventArgs e)
        {
            // Same order as for control mode: property notifications first, then the forwarded
            // event.
            RaisePropertyChanged(() => FullClosedMode);
            RaisePropertyChanged(() => IsFullClosedModeEnabled);
            if (FullClosedModeChanged != null)
                FullClosedModeChanged(this, EventArgs.Empty);
        }
    }
}
