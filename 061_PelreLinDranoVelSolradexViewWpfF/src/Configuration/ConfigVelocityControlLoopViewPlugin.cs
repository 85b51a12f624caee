/*
 * Registers the velocity control loop screen under the name "SolradexConfigVelocityControlLoop".
 * GetView builds a new view and sets as its DataContext a new view model wrapping the
 * ConfigVelocityControlLoop found among the arguments.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigVelocityControlLoopViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get
            {
                return "SolradexConfigVelocityControlLoop";
            }
        }
        public object GetView(params object[] param)
        {
            ConfigVelocityControlLoop pluginParameter = null;
            // Null or empty arguments leave pluginParameter null, which is passed on unchanged;
            // other types are skipped, and if several arguments match, the last wins.
            if (param != null && param.Count() > 0)
            {
                foreach (var item in param)
                {
                    if (item is ConfigVelocityControlLoop)
                    {
                        pluginParameter = item as ConfigVelocityControlLoop;
                    }
                }
            }
            var view = new ConfigVelocityControlLoopView();
            var viewModel = new ConfigVelocityControlLoopViewModel(pluginParameter);
            view.DataContext = viewModel;
            return view;
        }
    }
}
