/*
 * Groups the speed-command registers and two filter parameters of a Solradex device into one
 * configuration tool that can be written to or read back from the drive. The constructor takes the
 * parameter items from the configuration's parameter unit, wraps each one for binding, and keeps
 * them in a list. Download and Upload walk that list to send or fetch each value, and IsEnabled
 * says whether the current control mode uses these settings.
 */
using PelreLin.DranoVel.Solradex.Function.Parameter;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>
    /// S指令及濾波器設定
    /// </summary>
    public class ConfigSCommandAndFilter : NotifyPropertyChangedModel, IConfigTool
    {
        public const string TOOL_NAME = "SolradexConfigSCommandAndFilter";

        private SolradexDeviceConfiguration config = null;

        /// <summary>
        /// True only for the eight modes listed below. S_T, CANopen_F and CANopen_H also enable the
        /// T-command tool, so in those modes both tools are active at once.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                bool retVal = false;

                // config is read without a null check, so a null configuration throws here.
                if (config.ControlMode == SolradexConfigurationControlMode.S ||
                    config.ControlMode == SolradexConfigurationControlMode.Sz ||
                    config.ControlMode == SolradexConfigurationControlMode.S_T ||
                    config.ControlMode == SolradexConfigurationControlMode.PT_S ||
                    config.ControlMode == SolradexConfigurationControlMode.PR_S ||
                    config.ControlMode == SolradexConfigurationControlMode.CANopen_F ||
                    config.ControlMode == SolradexConfigurationControlMode.CANopen_H ||
                    config.ControlMode == SolradexConfigurationControlMode.PT_PR_S)
                { retVal = true; }

                return retVal;
            }
        }

        public ISolradexDeviceInfo DeviceInfo => config.DeviceInfo;
        /// <summary>
        /// The null-conditional chain returns null when the configuration or its resource is
        /// missing, and the GetParameter calls below then throw. A valid parameter unit is
        /// therefore required before construction.
        /// </summary>
        private ISolradexParameterSetting SolradexParameterSetting => config?.SolradexResource?.ParameterUnit;

        /// <summary>
        /// Each access looks the item up again in group 0x01. The index differs per property: 0x09
        /// to 0x0B for the speed registers, 0x06 for the low-pass filter and 0x3B for the moving
        /// filter.
        /// </summary>
        private IParameterItem SpeedRegister1Parm => SolradexParameterSetting.GetParameter((ushort)0x01, (ushort)0x09);
        private IParameterItem SpeedRegister2Parm => SolradexParameterSetting.GetParameter((ushort)0x01, (ushort)0x0A);
        private IParameterItem SpeedRegister3Parm => SolradexParameterSetting.GetParameter((ushort)0x01, (ushort)0x0B);
        private IParameterItem LowPassFilterParm => SolradexParameterSetting.GetParameter((ushort)0x01, (ushort)0x06);
        private IParameterItem MovingFilterParm => SolradexParameterSetting.GetParameter((ushort)0x01, (ushort)0x3B);

        public SolradexConfigParm SpeedRegister1 { get; private set; }
        public SolradexConfigParm SpeedRegister2 { get; private set; }
        public SolradexConfigParm SpeedRegister3 { get; private set; }
        public SolradexConfigParm LowPassFilter { get; private set; }
        public SolradexConfigParm MovingFilter { get; private set; }

        private List<IParameterItem> parms = new List<IParameterItem>();

        /// <summary>
        /// Builds the bindable wrappers and the transfer list from the same parameter items, so
        /// both refer to the unit's current entries at construction time.
        /// </summary>
        public ConfigSCommandAndFilter(SolradexDeviceConfiguration config)
        {
            this.config = config;

            //預設參數
            SpeedRegister1 = new SolradexConfigParm(SpeedRegister1Parm);
            SpeedRegister2 = new SolradexConfigParm(SpeedRegister2Parm);
            SpeedRegister3 = new SolradexConfigParm(SpeedRegister3Parm);
            LowPassFilter = new SolradexConfigParm(LowPassFilterParm);
            MovingFilter = new SolradexConfigParm(MovingFilterParm);

            // The order added here is the order Download and Upload transfer the items: three
            // speed registers, then the low-pass and moving filters.
            parms.Add(SpeedRegister1Parm);
            parms.Add(SpeedRegister2Parm);
            parms.Add(SpeedRegister3Parm);
            parms.Add(LowPassFilterParm);
            parms.Add(MovingFilterParm);
        }

        /// <summary>
        /// Writes every listed parameter to the device one by one, passing true to SetValue for
        /// each item.
        /// </summary>
        public void Download()
        {
            foreach (var item in parms)
            {
                // A foreach iteration variable cannot be passed by ref, so it is copied into a
                // local first.
                var sendParm = item;
                SolradexParameterSetting.SetValue(ref sendParm, true);
            }
        }

        /// <summary>
        /// Reads every listed parameter back from the device in the same order as Download, passing
        /// true to GetValue.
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
