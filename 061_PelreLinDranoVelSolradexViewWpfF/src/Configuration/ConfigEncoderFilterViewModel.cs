/*
 * Wraps a ConfigEncoderFilter tool for the encoder filter screen, handing it to the base class
 * through ConfigTool and filling the base Key and DeviceInfo from it.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System.Windows.Input;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigEncoderFilterViewModel : ConfigViewModelBase
    {
        private ConfigEncoderFilter configEncoderFilter;

        public override IConfigTool ConfigTool
        {
            get
            {
                return configEncoderFilter;
            }
        }

        public ConfigEncoderFilterViewModel(ConfigEncoderFilter configEncoderFilter)
        {
            this.configEncoderFilter = configEncoderFilter;
            // Same key string the matching view stores as its ToolTip.
            Key = "CONFIG_ENCODER_FILTER";
            DeviceInfo = configEncoderFilter.DeviceInfo;
        }
    }
}
