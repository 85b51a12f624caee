/*
 * Wraps a ConfigGeneralSetup tool for the general setup screen, handing it to the base class
 * through ConfigTool and filling the base Key and DeviceInfo from it.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System.Windows.Input;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigGeneralSetupViewModel : ConfigViewModelBase
    {
        private ConfigGeneralSetup configGeneralSetup;

        public override IConfigTool ConfigTool
        {
            get
            {
                return configGeneralSetup;
            }
        }

        public ConfigGeneralSetupViewModel(ConfigGeneralSetup configGeneralSetup)
        {
            this.configGeneralSetup = configGeneralSetup;
            // Same key string the matching view stores as its ToolTip.
            Key = "CONFIG_GENERAL_SETUP";
            DeviceInfo = configGeneralSetup.DeviceInfo;
        }
    }
}
