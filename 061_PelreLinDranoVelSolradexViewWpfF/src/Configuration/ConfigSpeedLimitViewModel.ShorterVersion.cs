/*
 * Adapts a ConfigSpeedLimit tool to the configuration view-model base. It keeps the tool, sets the
 * CONFIG_SPEED_LIMIT key, copies DeviceInfo and returns the tool through ConfigTool.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigSpeedLimitViewModel : ConfigViewModelBase
    {
        public override IConfigTool ConfigTool
        {
            get { return configSpeedLimit; }
        }

        public ConfigSpeedLimitViewModel(ConfigSpeedLimit configSpeedLimit)
        {
            // The constructor dereferences the tool at once, so a null argument is not accepted.
            this.configSpeedLimit = configSpeedLimit;
            Key = "CONFIG_SPEED_LIMIT";
            DeviceInfo = configSpeedLimit.DeviceInfo;
        }


        private ConfigSpeedLimit configSpeedLimit;
    }
}
