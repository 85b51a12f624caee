/*
 * Registers the notch filter screen under the name "SolradexConfigNotchFilter", the name
 * ConfigTorqueControlLoopViewModel routes on. GetView builds a view bound to a new view model
 * wrapping the ConfigNotchFilter argument.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigNotchFilterViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get
            {
                return "SolradexConfigNotchFilter";
            }
        }
        public object GetView(params object[] param)
        {
            ConfigNotchFilter pluginParameter = null;
            // Null or empty arguments leave pluginParameter null, which is passed on unchanged;
            // other types are skipped, and if several arguments match, the last wins.
            if (param != null && param.Count() > 0)
            {
                foreach (var item in param)
                {
                    if (item is ConfigNotchFilter)
                    {
                        pluginParameter = item as ConfigNotchFilter;
                    }
                }
            }
            var view = new ConfigNotchFilterView();
            var viewModel = new ConfigNotchFilterViewModel(pluginParameter);
            view.DataContext = viewModel;
            return view;
        }
    }
}
