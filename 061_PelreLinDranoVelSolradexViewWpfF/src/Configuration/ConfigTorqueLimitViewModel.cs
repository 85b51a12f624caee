/*
 * Wraps a ConfigTorqueLimit so the shared configuration view-model base can expose it as its
 * IConfigTool, tagged with the key CONFIG_TORQUE_LIMIT and the model's device info.
 */
using System.Windows.Input;

using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigTorqueLimitViewModel : ConfigViewModelBase
    {
        private ConfigTorqueLimit configTorqueLimit;

        #region 屬性
        public override IConfigTool ConfigTool
        {
            get
            {
                return this.configTorqueLimit;
            }
        }
        #endregion

        /// <summary>
        /// The model is kept as given, and ConfigTool returns that same reference. A null model
        /// throws when DeviceInfo is read.
        /// </summary>
        public ConfigTorqueLimitViewModel(ConfigTorqueLimit configTorqueLimit)
        {
            this.configTorqueLimit = configTorqueLimit;
            this.Key = "CONFIG_TORQUE_LIMIT";
            this.DeviceInfo = configTorqueLimit.DeviceInfo;
        }
    }
}
