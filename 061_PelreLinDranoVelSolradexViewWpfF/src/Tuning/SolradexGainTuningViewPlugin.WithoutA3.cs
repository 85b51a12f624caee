/*
 * GetView builds a WPF view for the gain-tuning plugin. It takes the last SolradexGainTuning found
 * among its arguments, wraps it in a new SolradexGainTuningViewModel, sets that as the view's
 * DataContext and returns the view. When the view model raises Closed, the handler disposes both
 * the view and the view model and clears the captured references, so the pair is torn down
 * together.
 */
using System;
using System.Linq;

using PelreLin.DranoVel.Solradex.Plugin;
using PelreLin.DranoVel.Solradex.Function.Tuning;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    /// <summary>
    /// SolradexGainTuning 模組外掛類別
    /// </summary>
    public class SolradexGainTuningViewPlugin : ISolradexPluginView
    {
        #region ISolradexPlugin 成員

        /// <summary>
        /// 外掛名稱
        /// </summary>
        public string Name
        {
            get { return "SolradexGainTuning"; }
        }

        /// <summary>
        /// 該外掛對照的物件
        /// </summary>
        /// <param name="param">參數列</param>
        /// <returns>該檢視對應的物件實體</returns>
        public object GetView(params object[] param)
        {
            // Stays null when param is null, empty or holds no SolradexGainTuning; if several match,
            // the last one is used.
            SolradexGainTuning solradexGainTuning = null;
            if (param != null && param.Count() > 0)
            {
                foreach (object obj in param)
                {
                    if (obj is SolradexGainTuning)
                    {
                        solradexGainTuning = obj as SolradexGainTuning;
                    }
                }
            }

            SolradexGainTuningView view = new SolradexGainTuningView();
            // The view model is built even when no SolradexGainTuning was found among the
            // arguments, so in that case it receives null.
            SolradexGainTuningViewModel viewModel = new SolradexGainTuningViewModel(solradexGainTuning);
            
            view.DataContext = viewModel;
            if (viewModel != null)
            {
                // The lambda captures the view and viewModel locals themselves, so setting them to
                // null inside it changes what later runs of this handler see.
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
            }

            return view;
        }

        #endregion
    }
}
