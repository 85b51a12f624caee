/*
 * Wraps a ConfigCommunication tool for the communication settings view. The constructor stores the
 * tool, sets the resource key and copies the tool's DeviceInfo, and ConfigTool returns the same
 * tool to the base class.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigCommunicationViewModel : ConfigViewModelBase
    {
        public override IConfigTool ConfigTool
        {
            get { return configCommunication; }
        }


        public ConfigCommunicationViewModel(ConfigCommunication configCommunication)
        {
            // The argument must not be null, because the constructor reads its DeviceInfo two
            // lines below.
            this.configCommunication = configCommunication;
            Key = "CONFIG_COMMUNICATION";
            DeviceInfo = configCommunication.DeviceInfo;
        }


        private ConfigCommunication configCommunication;

    }
}
