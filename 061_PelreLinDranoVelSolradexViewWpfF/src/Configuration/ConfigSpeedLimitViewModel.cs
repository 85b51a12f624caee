/*
 * Wraps a ConfigSpeedLimit tool for the speed limit screen, handing it to the base class through
 * ConfigTool and filling the base Key and DeviceInfo from it.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System.Windows.Input;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigSpeedLimitViewModel : ConfigViewModelBase
    {
        private ConfigSpeedLimit configSpeedLimit;
        
        public override IConfigTool ConfigTool
        {
            get
            {
                return configSpeedLimit;
            }
        }

        public ConfigSpeedLimitViewModel(ConfigSpeedLimit configSpeedLimit)
        {
            this.configSpeedLimit = configSpeedLimit;
            // Same key string the matching view stores as its ToolTip.
            Key = "CONFIG_SPEED_LIMIT";
            DeviceInfo = configSpeedLimit.DeviceInfo;
        }
    }
}
