/*
 * Wraps a ConfigPositionControlLoop tool for the position control loop screen, handing it to the
 * base class through ConfigTool and filling the base Key and DeviceInfo from it.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System.Windows.Input;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigPositionControlLoopViewModel : ConfigViewModelBase
    {
        private ConfigPositionControlLoop configPositionControlLoop;

        public override IConfigTool ConfigTool
        {
            get
            {
                return configPositionControlLoop;
            }
        }

        public ConfigPositionControlLoopViewModel(ConfigPositionControlLoop configPositionControlLoop)
        {
            this.configPositionControlLoop = configPositionControlLoop;
            // Same key string the matching view stores as its ToolTip.
            Key = "CONFIG_POSITION_CONTROL_LOOP";
            DeviceInfo = configPositionControlLoop.DeviceInfo;
        }
    }
}
