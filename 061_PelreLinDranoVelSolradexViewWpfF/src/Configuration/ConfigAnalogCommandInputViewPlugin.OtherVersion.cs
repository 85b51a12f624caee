/*
 * Creates the analog command input configuration view: GetView looks through its arguments for a
 * ConfigAnalogCommandInput, wraps it in a new view model and sets that as the DataContext of a new
 * ConfigAnalogCommandInputView, which it returns.
 */
using System.Linq;

using PelreLin.DranoVel.Solradex.Plugin;
using PelreLin.DranoVel.Solradex.Function.Configuration;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// 模拟量命令输入视图插件
    /// </summary>
    public class ConfigAnalogCommandInputViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get
            {
                return "SolradexConfigAnalogCommandInput";
            }
        }

        /// <summary>
        /// 获取视图
        /// </summary>
        public object GetView(params object[] param)
        {
            ConfigAnalogCommandInput configAnalogCommandInput = null;
            if (param != null && param.Count() > 0)
            {
                // If several arguments match, the last one is kept; with null, empty or no
                // matching arguments, null goes to the view model.
                foreach (var p in param)
                {
                    if (p is ConfigAnalogCommandInput)
                        configAnalogCommandInput = p as ConfigAnalogCommandInput;
                }
            }

            var view = new ConfigAnalogCommandInputView();
            var viewModel = new ConfigAnalogCommandInputViewModel(configAnalogCommandInput);
            view.DataContext = viewModel;

            return view;
        }
    }
}
