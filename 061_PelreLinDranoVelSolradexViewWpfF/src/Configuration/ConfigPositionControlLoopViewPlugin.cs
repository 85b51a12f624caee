/*
 * Registers the position control loop screen under the name "SolradexConfigPositionControlLoop".
 * GetView builds a new view and sets as its DataContext a new view model wrapping the
 * ConfigPositionControlLoop found among the arguments.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigPositionControlLoopViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get
            {
                return "SolradexConfigPositionControlLoop";
            }
        }
        public object GetView(params object[] param)
        {
            // Null or empty arguments leave pluginParameter null, which is passed on unchanged;
            // other types are skipped, and if several arguments match, the last wins.
            ConfigPositionControlLoop pluginParameter = null;
            if (param != null && param.Count() > 0)
            {
                foreach (var item in param)
                {
                    if (item is ConfigPositionControlLoop)
                    {
                        pluginParameter = item as ConfigPositionControlLoop;
                    }
                }
            }
            var view = new ConfigPositionControlLoopView();
            var viewModel = new ConfigPositionControlLoopViewModel(pluginParameter);
            view.DataContext = viewModel;
            return view;
        }
    }
}
