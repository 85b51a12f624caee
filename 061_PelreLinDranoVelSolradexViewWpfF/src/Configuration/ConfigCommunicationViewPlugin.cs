/*
 * Registers the communication settings screen under the name "SolradexConfigCommunication", the
 * same name the view's edit handler looks up. GetView builds a fresh view and binds it to a new
 * view model wrapping the ConfigCommunication found among its arguments.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigCommunicationViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get
            {
                return "SolradexConfigCommunication";
            }
        }
        public object GetView(params object[] param)
        {
            ConfigCommunication pluginParameter = null;
            // With null or empty arguments, pluginParameter stays null and is passed on as is;
            // non-matching items are skipped, and if several match, the last one wins.
            if (param != null && param.Count() > 0)
            {
                foreach (var item in param)
                {
                    if (item is ConfigCommunication)
                    {
                        pluginParameter = item as ConfigCommunication;
                    }
                }
            }
            var view = new ConfigCommunicationView();
            var viewModel = new ConfigCommunicationViewModel(pluginParameter);
            view.DataContext = viewModel;
            return view;
        }
    }
}
