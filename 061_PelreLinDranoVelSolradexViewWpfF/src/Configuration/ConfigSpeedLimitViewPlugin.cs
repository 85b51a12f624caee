/*
 * Registers the speed limit screen under the name "SolradexConfigSpeedLimit". GetView builds a new
 * view bound to a new view model wrapping the ConfigSpeedLimit found among the arguments.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigSpeedLimitViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get
            {
                return "SolradexConfigSpeedLimit";
            }
        }
        public object GetView(params object[] param)
        {
            ConfigSpeedLimit pluginParameter = null;
            // Null or empty arguments leave pluginParameter null, which is passed on unchanged;
            // other types are skipped, and if several arguments match, the last wins.
            if (param != null && param.Count() > 0)
            {
                foreach (var item in param)
                {
                    if (item is ConfigSpeedLimit)
                    {
                        pluginParameter = item as ConfigSpeedLimit;
                    }
                }
            }
            var view = new ConfigSpeedLimitView();
            var viewModel = new ConfigSpeedLimitViewModel(pluginParameter);
            view.DataContext = viewModel;
            return view;
        }
    }
}
