/*
 * Exposes a ConfigMotorSetup tool to the shared configuration view-model base. It stores the tool,
 * sets the CONFIG_MOTOR_SETUP key and copies DeviceInfo.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigMotorSetupViewModel : ConfigViewModelBase
    {
        public override IConfigTool ConfigTool
        {
            get { return configMotorSetup; }
        }


        public ConfigMotorSetupViewModel(ConfigMotorSetup configMotorSetup)
        {
            // A null tool fails here on the DeviceInfo read, so callers must pass a real instance.
            this.configMotorSetup = configMotorSetup;
            Key = "CONFIG_MOTOR_SETUP";
            DeviceInfo = configMotorSetup.DeviceInfo;
        }


        private ConfigMotorSetup configMotorSetup;
    }
}
