/*
 * Adapts a ConfigEncoderFilter tool to the shared configuration view-model base. It stores the
 * tool, assigns the CONFIG_ENCODER_FILTER key, copies DeviceInfo and exposes the tool through
 * ConfigTool.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigEncoderFilterViewModel : ConfigViewModelBase
    {
        public override IConfigTool ConfigTool
        {
            get { return configEncoderFilter; }
        }


        public ConfigEncoderFilterViewModel(ConfigEncoderFilter configEncoderFilter)
        {
            // The tool is required here: it is dereferenced for DeviceInfo straight away.
            this.configEncoderFilter = configEncoderFilter;
            Key = "CONFIG_ENCODER_FILTER";
            DeviceInfo = configEncoderFilter.DeviceInfo;
        }


        private ConfigEncoderFilter configEncoderFilter;
    }
}
