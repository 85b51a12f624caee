/*
 * Connects a ConfigPositionControlLoop tool to the configuration view-model base. The constructor
 * records the tool, sets the CONFIG_POSITION_CONTROL_LOOP key and copies DeviceInfo, and
 * ConfigTool returns the tool.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigPositionControlLoopViewModel : ConfigViewModelBase
    {
        public override IConfigTool ConfigTool
        {
            get { return configPositionControlLoop; }
        }


        public ConfigPositionControlLoopViewModel(ConfigPositionControlLoop configPositionControlLoop)
        {
            // The tool must be non-null because DeviceInfo is read from it immediately.
            this.configPositionControlLoop = configPositionControlLoop;
            Key = "CONFIG_POSITION_CONTROL_LOOP";
            DeviceInfo = configPositionControlLoop.DeviceInfo;
        }

        private ConfigPositionControlLoop configPositionControlLoop;
    }
}
