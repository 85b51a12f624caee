/*
 * Adapts a ConfigGeneralSetup tool for the general-setup page. The constructor keeps the tool,
 * sets the CONFIG_GENERAL_SETUP key and copies DeviceInfo, and ConfigTool returns that tool.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigGeneralSetupViewModel : ConfigViewModelBase
    {
        public override IConfigTool ConfigTool
        {
            get { return configGeneralSetup; }
        }


        public ConfigGeneralSetupViewModel(ConfigGeneralSetup configGeneralSetup)
        {
            // The constructor expects a non-null tool, since the next lines read its DeviceInfo.
            this.configGeneralSetup = configGeneralSetup;
            Key = "CONFIG_GENERAL_SETUP";
            DeviceInfo = configGeneralSetup.DeviceInfo;
        }


        private ConfigGeneralSetup configGeneralSetup;
    }
}
