/*
 * Wraps a ConfigPulseOutput and mirrors its PulseOutputNum in a bindable PulseOutputNumber
 * property, writing each change back to the tool.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System.Windows.Input;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigPulseOutputViewModel : ConfigViewModelBase
    {
        private ConfigPulseOutput configPulseOutput;

        public override IConfigTool ConfigTool
        {
            get
            {
                return configPulseOutput;
            }
        }

        /// <summary>
        /// OnPulseOutputNumberChanged is passed as the setter's change callback and copies the new
        /// value into configPulseOutput.PulseOutputNum.
        /// </summary>
        public int PulseOutputNumber
        {
            get { return GetProperty(() => PulseOutputNumber); }
            set { SetProperty(() => PulseOutputNumber, value, OnPulseOutputNumberChanged); }
        }

        public ConfigPulseOutputViewModel(ConfigPulseOutput configPulseOutput)
        {
            this.configPulseOutput = configPulseOutput;
            Key = "CONFIG_PULSE_OUTPUT";
            DeviceInfo = configPulseOutput.DeviceInfo;

            // Seeded from the tool only after the field is assigned, because the change callback
            // writes through configPulseOutput.
            PulseOutputNumber = configPulseOutput.PulseOutputNum;
        }

        protected void OnPulseOutputNumberChanged()
        {
            configPulseOutput.PulseOutputNum = PulseOutputNumber;
        }
    }
}
