/*
 * Registers the torque limit screen under the name "SolradexConfigTorqueLimit", which the view's
 * edit handler and ConfigTorqueControlLoopViewModel both use. GetView builds a view bound to a new
 * view model wrapping the ConfigTorqueLimit argument.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigTorqueLimitViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get
            {
                return "SolradexConfigTorqueLimit";
            }
        }
        public object GetView(params object[] param)
        {
            ConfigTorqueLimit pluginParameter = null;
            // Null or empty arguments leave pluginParameter null, which is passed on unchanged;
            // other types are skipped, and if several match, the last wins.
            if (param != null && param.Count() > 0)
            {
                foreach (var item in param)
                {
                    if (item is ConfigTorqueLimit)
                    {
                        pluginParameter = item as ConfigTorqueLimit;
                    }
                }
            }
            var view = new ConfigTorqueLimitView();
            var viewModel = new ConfigTorqueLimitViewModel(pluginParameter);
            view.DataContext = viewModel;
            return view;
        }
    }
}
