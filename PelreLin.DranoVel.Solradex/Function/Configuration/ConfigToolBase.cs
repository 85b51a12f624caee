using System.Collections.Generic;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Solradex.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>
    /// What the configuration tools written here share: the device configuration they belong
    /// to, and the parameters they read (Upload) and write (Download) one after another.
    /// </summary>
    public abstract class ConfigToolBase : NotifyPropertyChangedModel, IConfigTool
    {
        protected readonly SolradexDeviceConfiguration config;
        protected readonly List<IParameterItem> parms = new List<IParameterItem>();

        protected ConfigToolBase(SolradexDeviceConfiguration config)
        {
            this.config = config;
        }

        public virtual bool IsEnabled => true;

        public ISolradexDeviceInfo DeviceInfo => this.config.DeviceInfo;

        protected ISolradexParameterSetting SolradexParameterSetting => this.config?.SolradexResource?.ParameterUnit;

        /// <summary>Wraps parameter group-item for a view and adds it to the ones Upload and Download move.</summary>
        protected SolradexConfigParm AddParm(int group, int item, string key = null)
        {
            IParameterItem parameter = this.SolradexParameterSetting.GetParameter(group, item);
            if (parameter != null)
            {
                this.parms.Add(parameter);
            }

            return key == null ? new SolradexConfigParm(parameter) : new SolradexConfigParm(parameter, key);
        }

        protected bool IsPositionMode =>
            this.config.ControlMode == SolradexConfigurationControlMode.PT ||
            this.config.ControlMode == SolradexConfigurationControlMode.PR ||
            this.config.ControlMode == SolradexConfigurationControlMode.PT_S ||
            this.config.ControlMode == SolradexConfigurationControlMode.PT_T ||
            this.config.ControlMode == SolradexConfigurationControlMode.PR_S ||
            this.config.ControlMode == SolradexConfigurationControlMode.PR_T ||
            this.config.ControlMode == SolradexConfigurationControlMode.PT_PR ||
            this.config.ControlMode == SolradexConfigurationControlMode.PT_PR_S ||
            this.config.ControlMode == SolradexConfigurationControlMode.PT_PR_T ||
            this.config.ControlMode == SolradexConfigurationControlMode.CANopen_F ||
            this.config.ControlMode == SolradexConfigurationControlMode.CANopen_H;

        public virtual void Upload()
        {
            foreach (IParameterItem item in this.parms)
            {
                IParameterItem parameter = item;
                this.SolradexParameterSetting.GetValue(ref parameter, true);
            }
        }

        public virtual void Download()
        {
            foreach (IParameterItem item in this.parms)
            {
                IParameterItem parameter = item;
                this.SolradexParameterSetting.SetValue(ref parameter, true);
            }
        }
    }
}
