/*
 * Mirrors the pulse-output count of a ConfigPulseOutput tool. PulseOutputNumber starts from the
 * tool's PulseOutputNum, and each later assignment is written back to the tool through
 * OnPulseOutputNumberChanged.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigPulseOutputViewModel : ConfigViewModelBase
    {
        public override IConfigTool ConfigTool
        {
            get { return configPulseOutput; }
        }


        public int PulseOutputNumber
        {
            get { return GetProperty<int>(() => PulseOutputNumber); }
            // The callback passed to SetProperty pushes the new value into the tool, keeping both
            // values in step.
            set { SetProperty<int>(() => PulseOutputNumber, value, OnPulseOutputNumberChanged); }
        }

        public ConfigPulseOutputViewModel(ConfigPulseOutput configPulseOutput)
        {
            this.configPulseOutput = configPulseOutput;
            Key = "CONFIG_PULSE_OUTPUT";
            DeviceInfo = configPulseOutput.DeviceInfo;
            // Set after configPulseOutput is stored, because the change callback may write the
            // same value back through that field.
            PulseOutputNumber = configPulseOutput.PulseOutputNum;
        }


        protected void OnPulseOutputNumberChanged()
        {
            // This is the only path by which the view changes the tool's PulseOutputNum.
            configPulseOutput.PulseOutputNum = PulseOutputNumber;
        }


        private ConfigPulseOutput configPulseOutput;
    }
}
