/*
 * Adapts a ConfigTorqueLimit setting object to the configuration view-model base. The constructor
 * stores it, tags the view model with a fixed Key and copies its DeviceInfo, and ConfigTool
 * returns the stored object.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigTorqueLimitViewModel : ConfigViewModelBase
    {
        private ConfigTorqueLimit configTorqueLimit;

        /// <summary>取得使用該檢視模型的設定工具物件。
        /// </summary>
        public override IConfigTool ConfigTool
        {
            get { return this.configTorqueLimit; }
        }

        /// <summary>建構一個電流限制的檢視模型物件。
        /// </summary>
        /// <param name="configTorqueLimit">電流限制的設定。</param>
        public ConfigTorqueLimitViewModel(ConfigTorqueLimit configTorqueLimit)
        {
            this.configTorqueLimit = configTorqueLimit;
            this.Key = "CONFIG_TORQUE_LIMIT";
            // The argument must be non-null, since its DeviceInfo is read here.
            this.DeviceInfo = configTorqueLimit.DeviceInfo;
        }
    }
}
