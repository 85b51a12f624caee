/*
 * Registers the torque control loop screen under the name "SolradexConfigTorqueControlLoop".
 * GetView builds a new view and sets as its DataContext a new view model wrapping the
 * ConfigTorqueControlLoop found among the arguments.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigTorqueControlLoopViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get
            {
                return "SolradexConfigTorqueControlLoop";
            }
        }
        public object GetView(params object[] param)
        {
            ConfigTorqueControlLoop pluginParameter = null;
            // Null or empty arguments leave pluginParameter null, which is passed on unchanged;
            // other types are skipped, and if several arguments match, the last wins.
            if (param != null && param.Count() > 0)
            {
                foreach (var item in param)
                {
                    if (item is ConfigTorqueControlLoop)
                    {
                        pluginParameter = item as ConfigTorqueControlLoop;
                    }
                }
            }
            var view = new ConfigTorqueControlLoopView();
            var viewModel = new ConfigTorqueControlLoopViewModel(pluginParameter);
            view.DataContext = viewModel;
            return view;
        }
    }
}
