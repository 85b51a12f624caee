/*
 * Registers the mechanism screen under the name "SolradexConfigMechanism". GetView builds a new
 * view and sets as its DataContext a new view model wrapping the ConfigMechanism found among the
 * arguments.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigMechanismViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get
            {
                return "SolradexConfigMechanism";
            }
        }
        public object GetView(params object[] param)
        {
            ConfigMechanism pluginParameter = null;
            // Null or empty arguments leave pluginParameter null, which is passed on unchanged;
            // other types are skipped, and if several arguments match, the last wins.
            if (param != null && param.Count() > 0)
            {
                foreach (var item in param)
                {
                    if (item is ConfigMechanism)
                    {
                        pluginParameter = item as ConfigMechanism;
                    }
                }
            }
            var view = new ConfigMechanismView();
            var viewModel = new ConfigMechanismViewModel(pluginParameter);
            view.DataContext = viewModel;
            return view;
        }
    }
}
