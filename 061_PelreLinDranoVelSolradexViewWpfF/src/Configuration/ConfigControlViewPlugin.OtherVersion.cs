/*
 * Creates the main configuration control view: GetView takes the ConfigControl from its arguments
 * and returns a new ConfigControlView whose DataContext is a ConfigControlViewModel wrapping it.
 */
using System.Linq;

using PelreLin.DranoVel.Solradex.Plugin;
using PelreLin.DranoVel.Solradex.Function.Configuration;


namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// ConfigControl View 插件
    /// </summary>
    public class ConfigControlViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get
            {
                return "SolradexConfigControl";
            }
        }

        /// <summary>
        /// 获取视图
        /// </summary>
        public object GetView(params object[] param)
        {
            ConfigControl configControl = null;
            if (param != null && param.Count() > 0)
            {
                // The last ConfigControl among the arguments is used; without one, null is passed
                // to the view model.
                foreach (var p in param)
                {
                    if (p is ConfigControl)
                        configControl = p as ConfigControl;
                }
            }

            var view = new ConfigControlView();
            var viewModel = new ConfigControlViewModel(configControl);
            view.DataContext = viewModel;

            return view;
        }
    }
}
