/*
 * Collects the three torque-command registers and one low-pass filter of a Solradex device into a
 * configuration tool that can be written to or read back from the drive. The constructor gets the
 * items from the configuration's parameter unit, wraps them for binding, and lists them. Download
 * and Upload send or fetch each listed item in turn, and IsEnabled reports whether the active
 * control mode uses torque commands.
 */
using PelreLin.DranoVel.Solradex.Function.Parameter;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>
    /// T指令及濾波器設定
    /// </summary>
    public class ConfigTCommandAndFilter : NotifyPropertyChangedModel, IConfigTool
    {
        public const string TOOL_NAME = "SolradexConfigTCommandAndFilter";

        private SolradexDeviceConfiguration config = null;

        /// <summary>
        /// True only for the eight modes below. S_T and both CANopen modes also enable the
        /// S-command tool.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                bool retVal = false;

                // ControlMode is read without a null check on config, so a null configuration
                // throws.
                if (
                    config.ControlMode == SolradexConfigurationControlMode.T ||
                    config.ControlMode == SolradexConfigurationControlMode.Tz ||
                    config.ControlMode == SolradexConfigurationControlMode.PT_T ||
                    config.ControlMode == SolradexConfigurationControlMode.PR_T ||
                    config.ControlMode == SolradexConfigurationControlMode.S_T ||
                    config.ControlMode == SolradexConfigurationControlMode.CANopen_F ||
                    config.ControlMode == SolradexConfigurationControlMode.CANopen_H ||
                    config.ControlMode == SolradexConfigurationControlMode.PT_PR_T)
                { retVal = true; }

                return retVal;
            }
        }

        public ISolradexDeviceInfo DeviceInfo => config.DeviceInfo;
        /// <summary>
        /// Becomes null when the configuration, its resource or the parameter unit is missing, and
        /// the item lookups then throw.
        /// </summary>
        private ISolradexParameterSetting SolradexParameterSetting => config?.SolradexResource?.ParameterUnit;

        /// <summary>
        /// Every access looks the item up anew in group 0x01: indices 0x0C to 0x0E for the torque
        /// registers and 0x07 for the low-pass filter.
        /// </summary>
        private IParameterItem TorqueRegister1Parm => SolradexParameterSetting.GetParameter((ushort)0x01, (ushort)0x0C);
        private IParameterItem TorqueRegister2Parm => SolradexParameterSetting.GetParameter((ushort)0x01, (ushort)0x0D);
        private IParameterItem TorqueRegister3Parm => SolradexParameterSetting.GetParameter((ushort)0x01, (ushort)0x0E);
        private IParameterItem LowPassFilterParm => SolradexParameterSetting.GetParameter((ushort)0x01, (ushort)0x07);

        public SolradexConfigParm TorqueRegister1 { get; private set; }
        public SolradexConfigParm TorqueRegister2 { get; private set; }
        public SolradexConfigParm TorqueRegister3 { get; private set; }
        public SolradexConfigParm LowPassFilter { get; private set; }

        private List<IParameterItem> parms = new List<IParameterItem>();

        /// <summary>
        /// Requires a configuration whose parameter unit is available, because the item lookups run
        /// here.
        /// </summary>
        public ConfigTCommandAndFilter(SolradexDeviceConfiguration config)
        {
            this.config = config;

            //預設參數
            TorqueRegister1 = new SolradexConfigParm(TorqueRegister1Parm);
            TorqueRegister2 = new SolradexConfigParm(TorqueRegister2Parm);
            TorqueRegister3 = new SolradexConfigParm(TorqueRegister3Parm);
            LowPassFilter = new SolradexConfigParm(LowPassFilterParm);

            // Sets the transfer order: torque registers 1 to 3, then the filter.
            parms.Add(TorqueRegister1Parm);
            parms.Add(TorqueRegister2Parm);
            parms.Add(TorqueRegister3Parm);
            parms.Add(LowPassFilterParm);
        }

        /// <summary>
        /// Sends each listed parameter to the device with SetValue, passing true.
        /// </summary>
        public void Download()
        {
            foreach (var item in parms)
            {
                // The copy is needed because the foreach variable cannot be passed by ref.
                var sendParm = item;
                SolradexParameterSetting.SetValue(ref sendParm, true);
            }
        }

        /// <summary>
        /// Fetches each listed parameter from the device with GetValue in list order, passing true.
        /// </summary>
        public void Upload()
        {
            foreach (var item in parms)
            {
                var sendParm = item;
                SolradexParameterSetting.GetValue(ref sendParm, true);
            }
        }
    }
}
