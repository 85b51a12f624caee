using System;
using System.Linq;
using PelreLin.DranoVel.Solradex.Function.Tuning;
using PelreLin.DranoVel.Solradex.Plugin;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    /// <summary>
    /// SolradexInertiaEstimationPlugin
    /// </summary>
    public class SolradexInertiaEstimationPlugin : ISolradexPluginView
    {
        /// <summary>
        /// Gets name.
        /// </summary>
        public string Name => "SolradexInertiaEstimation";

        /// <summary>
        /// Gets view.
        /// </summary>
        /// <param name="param">param.</param>
        /// <returns>object.</returns>
        public object GetView(params object[] param)
        {
            // When several SolradexInertiaEstimation objects are passed, the last one wins. When none
            // is passed, instance stays null and the view model is built with null.
            SolradexInertiaEstimation instance = null;
            if (param != null && param.Count() > 0)
            {
                foreach (var item in param)
                {
                    if (item is SolradexInertiaEstimation)
                    {
                        instance = item as SolradexInertiaEstimation;
                    }
                }
            }

            SolradexInertiaEstimationInfomView view = new SolradexInertiaEstimationInfomView();
            SolradexInertiaEstimationInfomViewModel viewModel = new SolradexInertiaEstimationInfomViewModel(instance);
            view.DataContext = viewModel;

            // Closed may fire more than once. Nulling the captured view makes later calls skip
            // Dispose. Only the view is disposed here, not the view model.
            viewModel.Closed += (sender, e) =>
            {
                if (view != null)
                {
                    view.Dispose();
                    view = null;
                }
            };

            // Cancel acts only on the shared static window, and only when it exists and is
            // enabled. This view itself is not disposed here.
            viewModel.Canceled += (s, e) =>
            {
                if (SolradexInertiaEstimation.SolradexInertiaEstimationWindow != null && SolradexInertiaEstimation.SolradexInertiaEstimationWindow.IsEnabled == true)
                {
                    SolradexInertiaEstimation.SolradexInertiaEstimationWindow.Close();
                }
            };

            return view;
        }
    }
}
