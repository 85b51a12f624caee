/*
 * Builds the WPF view for gain tuning. GetView takes the last SolradexGainTuning among its
 * arguments and picks the A2 or A3 view and view-model pair from its device type code. It then
 * binds the view-model as the view's DataContext and returns the view. Closing the view-model
 * disposes both objects, so nothing else has to tear them down.
 */
using System;
using System.Linq;
using PelreLin.DranoVel.Solradex.Function.Tuning;
using PelreLin.DranoVel.Solradex.Plugin;
using PelreLin.DranoVel.Solradex.Product;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    /// <summary>
    /// SolradexGainTuningViewPlugin
    /// </summary>
    public class SolradexGainTuningViewPlugin : ISolradexPluginView
    {
        /// <summary>
        /// Gets name.
        /// </summary>
        public string Name => "SolradexGainTuning";

        /// <summary>
        /// Gets view.
        /// </summary>
        /// <param name="param">param.</param>
        /// <returns>object.</returns>
        public object GetView(params object[] param)
        {
            // When several SolradexGainTuning objects are passed, the last one wins.
            SolradexGainTuning instance = null;
            // An empty params call has Count() 0 and skips the scan, so instance stays null and
            // the method returns null.
            if (param != null && param.Count() > 0)
            {
                foreach (var item in param)
                {
                    if (item is SolradexGainTuning)
                    {
                        instance = item as SolradexGainTuning;
                    }
                }
            }

            // A2
            if (instance?.Tuning?.DeviceTypeCode == SolradexDeviceTypeCode.A2)
            {
                SolradexGainTuningView view = new SolradexGainTuningView();
                SolradexGainTuningViewModel viewModel = new SolradexGainTuningViewModel(instance);
                view.DataContext = viewModel;

                // The handler captures the view local, so setting it to null inside means a
                // repeated Closed event skips view.Dispose.
                viewModel.Closed += (sender, e) =>
                {
                    if (view != null)
                    {
                        view.Dispose();
                        view = null;
                    }

                    viewModel.Dispose();
                    viewModel = null;
                };

                return view;
            }

            // A3
            if (instance?.Tuning?.DeviceTypeCode == SolradexDeviceTypeCode.A3)
            {
                SolradexGainTuningViewA3 view = new SolradexGainTuningViewA3();
                SolradexGainTuningViewModelA3 viewModel = new SolradexGainTuningViewModelA3(instance);
                view.DataContext = viewModel;

                viewModel.Closed += (sender, e) =>
                {
                    if (view != null)
                    {
                        view.Dispose();
                        view = null;
                    }

                    viewModel.Dispose();
                    viewModel = null;
                };

                return view;
            }

            // Reached when no SolradexGainTuning was passed, its Tuning is null, or the device
            // type code is neither A2 nor A3.
            return null;
        }
    }
}
