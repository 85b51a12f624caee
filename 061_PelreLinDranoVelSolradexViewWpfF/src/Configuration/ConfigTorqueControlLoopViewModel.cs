/*
 * Wraps a ConfigTorqueControlLoop and lets the screen open or query two related tools by plugin
 * name: the notch filter and the torque limit. Both methods compare the name exactly against the
 * Name strings of those two plugins and pass the request on to the wrapped tool.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System.Windows.Input;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigTorqueControlLoopViewModel : ConfigViewModelBase
    {
        private ConfigTorqueControlLoop configTorqueControlLoop;
        
        public override IConfigTool ConfigTool
        {
            get
            {
                return configTorqueControlLoop;
            }
        }

        public ConfigTorqueControlLoopViewModel(ConfigTorqueControlLoop configTorqueControlLoop)
        {
            this.configTorqueControlLoop = configTorqueControlLoop;
            Key = "CONFIG_TORQUE_CONTROL_LOOP";
            // Same key string the matching view stores as its ToolTip.
            DeviceInfo = configTorqueControlLoop.DeviceInfo;
        }

        /// <summary>
        /// toolName must match a plugin Name such as "SolradexConfigNotchFilter"; any other name does
        /// nothing.
        /// </summary>
        public void ShowConfigView(string toolName)
        {
            if (toolName == "SolradexConfigNotchFilter")
            {
                // Opening the view is left to the wrapped tool; this method only routes by name.
                configTorqueControlLoop.ShowNotchFilterView();
            }
            else if (toolName == "SolradexConfigTorqueLimit")
            {
                configTorqueControlLoop.ShowTorqueLimitView();
            }
        }

        /// <summary>
        /// Reports the wrapped tool's enabled flag for the two known names; any other name,
        /// including null, gives false.
        /// </summary>
        public bool IsToolEnabled(string toolName)
        {
            bool enabled = false;

            if (toolName == "SolradexConfigNotchFilter")
            {
                enabled = configTorqueControlLoop.IsNotchFilterEnabled;
            }
            else if (toolName == "SolradexConfigTorqueLimit")
            {
                enabled = configTorqueControlLoop.IsTorqueLimitEnabled;
            }

            return enabled;
        }
    }
}
