/*
 * Wraps a ConfigMotorSetup tool for the motor setup screen, handing it to the base class through
 * ConfigTool and filling the base Key and DeviceInfo from it.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System.Windows.Input;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigMotorSetupViewModel : ConfigViewModelBase
    {
        private ConfigMotorSetup configMotorSetup;
        
        public override IConfigTool ConfigTool
        {
            get
            {
                return configMotorSetup;
            }
        }

        public ConfigMotorSetupViewModel(ConfigMotorSetup configMotorSetup)
        {
            this.configMotorSetup = configMotorSetup;
            // Same key string the matching view stores as its ToolTip.
            Key = "CONFIG_MOTOR_SETUP";
            DeviceInfo = configMotorSetup.DeviceInfo;
        }
    }
}
