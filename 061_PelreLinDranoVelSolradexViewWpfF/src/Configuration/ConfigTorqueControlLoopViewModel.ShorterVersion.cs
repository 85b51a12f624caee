/*
 * Wraps a ConfigTorqueControlLoop tool and lets the view open or query two related tools by their
 * plugin name. ShowConfigView and IsToolEnabled both compare the name against the notch-filter and
 * torque-limit plugin names and forward to the matching tool member.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigTorqueControlLoopViewModel : ConfigViewModelBase
    {
        public override IConfigTool ConfigTool
        {
            get { return configTorqueControlLoop; }
        }

        public ConfigTorqueControlLoopViewModel(ConfigTorqueControlLoop configTorqueControlLoop)
        {
            // The tool must be non-null, since DeviceInfo and all later calls go through it.
            this.configTorqueControlLoop = configTorqueControlLoop;
            Key = "CONFIG_TORQUE_CONTROL_LOOP";
            DeviceInfo = configTorqueControlLoop.DeviceInfo;
        }

        /// <summary>
        /// toolName must match a plugin Name exactly, such as "SolradexConfigNotchFilter". Any other
        /// name does nothing.
        /// </summary>
        public void ShowConfigView(string toolName)
        {
            if (toolName == "SolradexConfigNotchFilter")
            {
                // Only the exact strings are matched, compared case-sensitively with ==.
                configTorqueControlLoop.ShowNotchFilterView();
            }
            else if (toolName == "SolradexConfigTorqueLimit")
            {
                configTorqueControlLoop.ShowTorqueLimitView();
            }
        }

        public bool IsToolEnabled(string toolName)
        {
            // Defaults to false, so a null or unknown tool name reports the tool as disabled. Only
            // the two plugin names read a flag from the tool.
            bool ret = false;
            if (toolName == "SolradexConfigNotchFilter")
            {
                ret = configTorqueControlLoop.IsNotchFilterEnabled;
            }
            else if (toolName == "SolradexConfigTorqueLimit")
            {
                ret = configTorqueControlLoop.IsTorqueLimitEnabled;
            }

            return ret;
        }

        private ConfigTorqueControlLoop configTorqueControlLoop;
    }
}
