/*
 * View model that wraps a ConfigLimit and exposes it through the base class's ConfigTool property.
 * ConfigLimitView's validation handlers cast ConfigTool back to ConfigLimit to read the bounds.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// <see cref="ConfigLimitView" />的视图模型
    /// </summary>
    public class ConfigLimitViewModel : ConfigViewModelBase
    {
        #region 字段及属性
        private ConfigLimit configLimit;
        public override IConfigTool ConfigTool => this.configLimit;
        #endregion

        #region 构造方法
        public ConfigLimitViewModel(ConfigLimit configLimit)
        {
            // The constructor reads configLimit.DeviceInfo, so it needs a non-null ConfigLimit.
            this.configLimit = configLimit;
            this.Key = "CONFIG_LIMIT";
            this.DeviceInfo = configLimit.DeviceInfo;
        }
        #endregion
    }
}
