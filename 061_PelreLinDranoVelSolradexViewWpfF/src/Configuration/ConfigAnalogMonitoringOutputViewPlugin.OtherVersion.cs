/*
 * Creates the analog monitoring output configuration view: GetView takes the
 * ConfigAnalogMonitoringOutput from its arguments, builds a ConfigAnalogMonitoringOutputViewModel
 * around it and returns a new ConfigAnalogMonitoringOutputView with that view model as its
 * DataContext.
 */
using System.Linq;

using PelreLin.DranoVel.Solradex.Plugin;
using PelreLin.DranoVel.Solradex.Function.Configuration;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// 模拟量监控输出视图插件
    /// </summary>
    public class ConfigAnalogMonitoringOutputViewPlugin: ISolradexPluginView
    {
        public string Name
        {
            get
            {
                return "SolradexConfigAnalogMonitoringOutput";
            }
        }

        /// <summary>
        /// 获取视图
        /// </summary>
        public object GetView(params object[] param)
        {
            ConfigAnalogMonitoringOutput configAnalogMonitoringOutput = null;
            if (param != null && param.Count() > 0)
            {
                // The last matching argument wins; if param is null, empty or holds no such
                // object, the view model receives null.
                foreach (var p in param)
                {
                    if (p is ConfigAnalogMonitoringOutput)
                        configAnalogMonitoringOutput = p as ConfigAnalogMonitoringOutput;
                }
            }

            var view = new ConfigAnalogMonitoringOutputView();
            var viewModel = new ConfigAnalogMonitoringOutputViewModel(configAnalogMonitoringOutput);
            view.DataContext = viewModel;

            return view;
        }
    }
}
