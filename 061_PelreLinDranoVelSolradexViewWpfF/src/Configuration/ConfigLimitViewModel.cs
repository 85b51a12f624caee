/*
 * A view model wraps one ConfigLimit and exposes it as its config tool under the key CONFIG_LIMIT,
 * together with the tool's device info. A plugin named SolradexConfigLimit builds the limit view,
 * bound to such a view model, from the arguments it is given.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigLimitViewModel : ConfigViewModelBase
    {
        private ConfigLimit configLimit;

        public override IConfigTool ConfigTool
        {
            get { return configLimit; }
        }

        public ConfigLimitViewModel(ConfigLimit configLimit)
        {
            this.configLimit = configLimit;
            Key = "CONFIG_LIMIT";
            DeviceInfo = configLimit.DeviceInfo;
        }
    }

    public class ConfigLimitViewPlugin : ISolradexPluginView, ISolradexPlugin
    {
        public string Name => "SolradexConfigLimit";

        public object GetView(params object[] param)
        {
            ConfigLimit configLimit = null;
            // When several arguments are ConfigLimit, the last one is used, and other items are
            // ignored. A ConfigLimit must be present, because the view model's constructor reads
            // its DeviceInfo.
            if (param != null && param.Count() > 0)
            {
                foreach (var item in param)
                {
                    if (item is ConfigLimit)
                        configLimit = item as ConfigLimit;
                }
            }

            ConfigLimitView view = new ConfigLimitView();
            ConfigLimitViewModel viewModel = new ConfigLimitViewModel(configLimit);
            view.DataContext = viewModel;
            return view;
        }
    }
}
