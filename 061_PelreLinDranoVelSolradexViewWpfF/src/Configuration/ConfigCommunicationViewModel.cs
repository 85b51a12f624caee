/*
 * Wraps a ConfigCommunication tool for the communication settings screen, handing it to the base
 * class through ConfigTool and filling the base Key and DeviceInfo from it.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System.Windows.Input;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigCommunicationViewModel : ConfigViewModelBase
    {
        private ConfigCommunication configCommunication;
        
        public override IConfigTool ConfigTool
        {
            get
            {
                return configCommunication;
            }
        }

        public ConfigCommunicationViewModel(ConfigCommunication configCommunication)
        {
            this.configCommunication = configCommunication;
            // Same key string the matching view stores as its ToolTip.
            Key = "CONFIG_COMMUNICATION";
            DeviceInfo = configCommunication.DeviceInfo;
        }
    }
}
