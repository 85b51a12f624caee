/*
 * Registers the pulse output screen under the name "SolradexConfigPulseOutput". GetView builds a
 * new view bound to a new view model wrapping the ConfigPulseOutput found among the arguments.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigPulseOutputViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get
            {
                return "SolradexConfigPulseOutput";
            }
        }
        public object GetView(params object[] param)
        {
            ConfigPulseOutput pluginParameter = null;
            // Null or empty arguments leave pluginParameter null, which is passed on unchanged;
            // other types are skipped, and if several arguments match, the last wins.
            if (param != null && param.Count() > 0)
            {
                foreach (var item in param)
                {
                    if (item is ConfigPulseOutput)
                    {
                        pluginParameter = item as ConfigPulseOutput;
                    }
                }
            }
            var view = new ConfigPulseOutputView();
            var viewModel = new ConfigPulseOutputViewModel(pluginParameter);
            view.DataContext = viewModel;
            return view;
        }
    }
}
