/*
 * Registers the encoder filter screen under the name "SolradexConfigEncoderFilter", which the
 * view's edit handler uses to find its screen. GetView creates a new view and binds it to a new
 * view model wrapping the ConfigEncoderFilter found among its arguments.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigEncoderFilterViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get
            {
                return "SolradexConfigEncoderFilter";
            }
        }
        public object GetView(params object[] param)
        {
            ConfigEncoderFilter pluginParameter = null;
            // Null or empty arguments leave pluginParameter null, which is handed on unchanged;
            // items of other types are ignored, and when several match, the last one is kept.
            if (param != null && param.Count() > 0)
            {
                foreach (var item in param)
                {
                    if (item is ConfigEncoderFilter)
                    {
                        pluginParameter = item as ConfigEncoderFilter;
                    }
                }
            }
            var view = new ConfigEncoderFilterView();
            var viewModel = new ConfigEncoderFilterViewModel(pluginParameter);
            view.DataContext = viewModel;
            return view;
        }
    }
}
