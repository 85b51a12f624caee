/*
 * Plugin entry points that each create one of the command-and-filter views (T, S or P) together
 * with its view model. GetView picks the matching configuration object out of its arguments and
 * builds the view model from it. It then sets that view model as the new view's DataContext, which
 * is where the view's Validate handlers look for it. Name returns a fixed identifier for each
 * plugin.
 */
using System;
using System.Linq;
using PelreLin.DranoVel.Solradex.Plugin;
using PelreLin.DranoVel.Solradex.Function.Configuration;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigTCommandAndFilterViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get
            {
                return "SolradexConfigTCommandAndFilter";
            }
        }

        /// <summary>
        /// param may be null or empty. When several arguments have the T configuration type the
        /// loop keeps the last one, and when none does, null is passed on. The view model
        /// constructor reads DeviceInfo from that object, so callers need to pass a matching one.
        /// </summary>
        public object GetView(params object[] param)
        {
            PelreLin.DranoVel.Solradex.Function.Configuration.ConfigTCommandAndFilter configCommandAndFilter = null;

            if (param != null && param.Count() > 0)
            {
                foreach (var item in param)
                {
                    if (item is PelreLin.DranoVel.Solradex.Function.Configuration.ConfigTCommandAndFilter)
                    {
                        configCommandAndFilter = item as PelreLin.DranoVel.Solradex.Function.Configuration.ConfigTCommandAndFilter;
                    }
                }
            }

            // The view model is set as DataContext after the view is built, because the view's
            // handlers take ConfigTool from DataContext.
            var view = new ConfigTCommandAndFilterView();
            var viewModel = new ConfigTCommandAndFilterViewModel(configCommandAndFilter);
            view.DataContext = viewModel;
            return view;
        }
    }

    public class ConfigSCommandAndFilterViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get
            {
                return "SolradexConfigSCommandAndFilter";
            }
        }

        /// <summary>
        /// Same selection as the T plugin, matching ConfigSCommandAndFilter; the last matching
        /// argument wins.
        /// </summary>
        public object GetView(params object[] param)
        {
            PelreLin.DranoVel.Solradex.Function.Configuration.ConfigSCommandAndFilter configCommandAndFilter = null;

            if (param != null && param.Count() > 0)
            {
                foreach (var item in param)
                {
                    if (item is PelreLin.DranoVel.Solradex.Function.Configuration.ConfigSCommandAndFilter)
                    {
                        configCommandAndFilter = item as PelreLin.DranoVel.Solradex.Function.Configuration.ConfigSCommandAndFilter;
                    }
                }
            }

            var view = new ConfigSCommandAndFilterView();
            var viewModel = new ConfigSCommandAndFilterViewModel(configCommandAndFilter);
            view.DataContext = viewModel;
            return view;
        }
    }

    public class ConfigPCommandAndFilterViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get
            {
                return "SolradexConfigPCommandAndFilter";
            }
        }

        /// <summary>
        /// Same selection for ConfigPCommandAndFilter; the P view model constructor also reads
        /// SelectedPulseFilterItem.Index and SupportedPulseFilterItems from the object it receives.
        /// </summary>
        public object GetView(params object[] param)
        {
            PelreLin.DranoVel.Solradex.Function.Configuration.ConfigPCommandAndFilter configCommandAndFilter = null;

            if (param != null && param.Count() > 0)
            {
                foreach (var item in param)
                {
                    if (item is PelreLin.DranoVel.Solradex.Function.Configuration.ConfigPCommandAndFilter)
                    {
                        configCommandAndFilter = item as PelreLin.DranoVel.Solradex.Function.Configuration.ConfigPCommandAndFilter;
                    }
                }
            }

            var view = new ConfigPCommandAndFilterView();
            var viewModel = new ConfigPCommandAndFilterViewModel(configCommandAndFilter);
            view.DataContext = viewModel;
            return view;
        }
    }
}
