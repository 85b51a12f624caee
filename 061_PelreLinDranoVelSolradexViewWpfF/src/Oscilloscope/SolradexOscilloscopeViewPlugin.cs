using System.Linq;
using System.Windows;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Service;
using PelreLin.DranoVel.Solradex.Function.Oscilloscope;
using PelreLin.DranoVel.Solradex.Plugin;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Oscilloscope
{
    /// <summary>
    /// The view of the oscilloscope node (SolradexOscilloscope asks for the plug-in named like the
    /// node): the chart canvas over the node's view model, whose Oscilloscope and tool switches the
    /// canvas binds.
    /// </summary>
    public class SolradexOscilloscopeViewPlugin : ISolradexPluginView
    {
        public string Name => SolradexOscilloscope.NODE_NAME;

        public object GetView(params object[] param)
        {
            SolradexOscilloscope instance = param?.OfType<SolradexOscilloscope>().LastOrDefault();
            if (instance == null)
                return null;

            ICanvasControl view = ViewService.CreateView();
            SolradexOscilloscopeViewModel viewModel = new SolradexOscilloscopeViewModel(instance);
            ((FrameworkElement)view).DataContext = viewModel;

            viewModel.Closed += (sender, e) =>
            {
                if (view != null)
                {
                    view.Dispose();
                    view = null;
                }

                viewModel?.Dispose();
                viewModel = null;
            };

            return view;
        }
    }
}
