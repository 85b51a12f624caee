/*
 * Builds the WPF view for the analog command input tool. It scans the arguments for a
 * ConfigAnalogCommandInput, wraps that object in a ConfigAnalogCommandInputViewModel, and returns
 * a new ConfigAnalogCommandInputView whose DataContext is that view model.
 */
using System;
using System.Linq;
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigAnalogCommandInputViewPlugin : ISolradexPluginView
    {
        public string Name => "SolradexConfigAnalogCommandInput";

        public object GetView(params object[] param)
        {
            ConfigAnalogCommandInput configAnalogCommandInput = null;
            // A null or empty argument list skips the scan, so null is passed to the view model.
            if (param != null && param.Count() > 0)
            {
                // The loop does not break, so if several arguments match, the last one wins.
                foreach (var item in param)
                {
                    if (item is ConfigAnalogCommandInput)
                    {
                        configAnalogCommandInput = item as ConfigAnalogCommandInput;
                    }
                }
            }
            ConfigAnalogCommandInputView view = new ConfigAnalogCommandInputView();
            ConfigAnalogCommandInputViewModel viewModel = new ConfigAnalogCommandInputViewModel(configAnalogCommandInput);
            view.DataContext = viewModel;
            return view;
        }
    }
}
