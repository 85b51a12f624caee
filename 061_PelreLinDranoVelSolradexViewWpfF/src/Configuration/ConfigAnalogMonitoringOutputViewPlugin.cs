/*
 * Builds the WPF view for the analog monitoring output tool. It picks a
 * ConfigAnalogMonitoringOutput out of the arguments, wraps it in a
 * ConfigAnalogMonitoringOutputViewModel, and returns a new ConfigAnalogMonitoringOutputView with
 * that view model as its DataContext.
 */
using System;
using System.Linq;
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigAnalogMonitoringOutputViewPlugin : ISolradexPluginView
    {
        public string Name => "SolradexConfigAnalogMonitoringOutput";

        public object GetView(params object[] param)
        {
            ConfigAnalogMonitoringOutput configAnalogMonitoringOutput = null;
            // A null or empty argument list leaves the model null, and it is passed on as null.
            if (param != null && param.Count() > 0)
            {
                // The loop has no break, so when more than one argument matches, the last one is
                // used.
                foreach (var item in param)
                {
                    if (item is ConfigAnalogMonitoringOutput)
                    {
                        configAnalogMonitoringOutput = item as ConfigAnalogMonitoringOutput;
                    }
                }
            }
            ConfigAnalogMonitoringOutputView view = new ConfigAnalogMonitoringOutputView();
            ConfigAnalogMonitoringOutputViewModel viewModel = new ConfigAnalogMonitoringOutputViewModel(configAnalogMonitoringOutput);
            view.DataContext = viewModel;
            return view;
        }
    }
}
