using PelreLin.DranoVel.Solradex.Function.Configuration;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// View model for the analog monitoring output page. The constructor reads DeviceInfo from
    /// the tool, so the tool must not be null.
    /// </summary>
    public class ConfigAnalogMonitoringOutputViewModel : ConfigViewModelBase
    {
        private readonly ConfigAnalogMonitoringOutput configAnalogMonitoringOutput;

        public override IConfigTool ConfigTool => this.configAnalogMonitoringOutput;

        public ConfigAnalogMonitoringOutputViewModel(ConfigAnalogMonitoringOutput configAnalogMonitoringOutput)
        {
            this.configAnalogMonitoringOutput = configAnalogMonitoringOutput;
            this.Key = "CONFIG_ANALOG_MONITORING_OUTPUT";
            this.DeviceInfo = configAnalogMonitoringOutput.DeviceInfo;
        }
    }
}
