/*
 * Builds the control configuration view. It picks a ConfigControl out of the arguments, wraps it
 * in a ConfigControlViewModel, and returns a new ConfigControlView with that view model as its
 * DataContext.
 */
using System;
using System.Linq;
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigControlViewPlugin : ISolradexPluginView
    {
        public string Name => "SolradexConfigControl";

        public object GetView(params object[] param)
        {
            ConfigControl configControl = null;
            if (param != null && param.Count() > 0)
            {
                // The loop has no break, so when several arguments match, the last ConfigControl
                // is used.
                foreach (var item in param)
                {
                    if (item is ConfigControl)
                    {
                        configControl = item as ConfigControl;
                    }
                }
            }
            ConfigControlView view = new ConfigControlView();
            ConfigControlViewModel viewModel = new ConfigControlViewModel(configControl);
            // The DataContext is set after construction, which is why the view hooks the view
            // model's events in DataContextChanged.
            view.DataContext = viewModel;
            return view;
        }
    }
}
