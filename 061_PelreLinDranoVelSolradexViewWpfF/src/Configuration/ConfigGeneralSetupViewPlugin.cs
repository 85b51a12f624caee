/*
 * Registers the general setup screen under the name "SolradexConfigGeneralSetup", which the view's
 * edit handler uses to find its screen. GetView creates a new view and binds it to a new view
 * model wrapping the ConfigGeneralSetup found among its arguments.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigGeneralSetupViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get
            {
                return "SolradexConfigGeneralSetup";
            }
        }
        public object GetView(params object[] param)
        {
            ConfigGeneralSetup pluginParameter = null;
            // Null or empty arguments leave pluginParameter null, which is handed on unchanged;
            // items of other types are ignored, and when several match, the last one is kept.
            if (param != null && param.Count() > 0)
            {
                foreach (var item in param)
                {
                    if (item is ConfigGeneralSetup)
                    {
                        pluginParameter = item as ConfigGeneralSetup;
                    }
                }
            }
            var view = new ConfigGeneralSetupView();
            var viewModel = new ConfigGeneralSetupViewModel(pluginParameter);
            view.DataContext = viewModel;
            return view;
        }
    }
}
