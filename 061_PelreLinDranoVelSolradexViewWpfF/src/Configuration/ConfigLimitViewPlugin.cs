/*
 * Plugin entry point that builds a ConfigLimitView and binds it to a new ConfigLimitViewModel
 * wrapping a ConfigLimit found among the call arguments.
 */
using PelreLin.DranoVel.Solradex.Plugin;
using System.Linq;
using PelreLin.DranoVel.Solradex.Function.Configuration;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigLimitViewPlugin : ISolradexPluginView
    {
        public string Name => "SolradexConfigLimit";


        public object GetView(params object[] param)
        {
            // 当前工具
            ConfigLimit configTool = null;

            // 获取数据
            if (param != null && param.Count() > 0)
            {
                // Every argument is scanned without stopping, so if several are ConfigLimit the
                // last one wins.
                foreach (object item in param)
                {
                    if (item is ConfigLimit)
                    {
                        configTool = item as ConfigLimit;
                    }
                }
            }

            // MVVM模式
            ConfigLimitView ConfigLimitView = new ConfigLimitView();
            // If no argument was a ConfigLimit, configTool is still null here, and the view-model
            // constructor dereferences it. Callers must therefore pass one.
            ConfigLimitViewModel pvm = new ConfigLimitViewModel(configTool);
            ConfigLimitView.DataContext = pvm;
            return ConfigLimitView;
        }
    }
}
