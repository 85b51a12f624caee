/*
 * Registers the motor setup screen under the name "SolradexConfigMotorSetup", which the view's
 * edit handler uses to find its screen. GetView creates a view bound to a new view model wrapping
 * the ConfigMotorSetup passed in.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigMotorSetupViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get
            {
                return "SolradexConfigMotorSetup";
            }
        }
        public object GetView(params object[] param)
        {
            ConfigMotorSetup pluginParameter = null;
            // Null or empty arguments leave pluginParameter null, which is passed on unchanged;
            // other types are skipped, and if several arguments match, the last wins.
            if (param != null && param.Count() > 0)
            {
                foreach (var item in param)
                {
                    if (item is ConfigMotorSetup)
                    {
                        pluginParameter = item as ConfigMotorSetup;
                    }
                }
            }
            var view = new ConfigMotorSetupView();
            var viewModel = new ConfigMotorSetupViewModel(pluginParameter);
            view.DataContext = viewModel;
            return view;
        }
    }
}
