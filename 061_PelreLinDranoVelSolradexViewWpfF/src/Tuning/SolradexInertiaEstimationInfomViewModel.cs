/*
 * Backs an information panel shown before inertia estimation: it displays text taken from the
 * estimation object and offers OK and cancel commands. Cancel closes the panel, raises Canceled
 * and disposes the panel. OK runs the same cancel path with isOK set, so the panel closes but is
 * not disposed. It then opens a popup window that hosts the A3 view and view model for the same
 * estimation object. When that view model raises Canceled, the popup closes and this panel is
 * disposed.
 */
using PelreLin.DranoVel.Solradex.Function.Tuning;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows;
using System.Windows.Input;

using PelreLin.DranoVel.Product.Modules.Layouts;


namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    public class SolradexInertiaEstimationInfomViewModel : DeviceDocumentPanel
    {
        #region---Variables---
        SolradexInertiaEstimation solradexInertiaEstimation = null;
        ICommand cancelInfomViewCommand = null;
        ICommand okCommand = null;
        private string windowViewTitle = null;
        public SolradexInertiaEstimation SolradexInertiaEstimation { get { return solradexInertiaEstimation; } }
        /// <summary>
        /// Falls back to an empty string when no estimation object is held, for example after
        /// OnDispose has cleared it.
        /// </summary>
        public string InformParam { get { if (SolradexInertiaEstimation != null) { return SolradexInertiaEstimation.GetInformParam(); } else { return string.Empty; } } }
        /// <summary>
        /// Both commands are created on first access and cached; OnDispose clears them, so a later
        /// access builds new ones.
        /// </summary>
        public ICommand CancelInfomViewCommand { get { return cancelInfomViewCommand ?? (cancelInfomViewCommand = DelegateCommandFactory.Create(OnCancelInfomViewCommand)); } }
        public ICommand OKCommand { get { return okCommand ?? (okCommand = DelegateCommandFactory.Create(OnOKCommand)); } }
        #endregion

        #region---Override Functions--
        public event EventHandler Canceled;

        public SolradexInertiaEstimationInfomViewModel(SolradexInertiaEstimation solradexInertiaEstimation)
        {
            try
            {
                this.solradexInertiaEstimation = solradexInertiaEstimation;
            }
            catch (Exception ex)
            { SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex); }
        }

        /// <summary>
        /// Clears held references and all Canceled subscribers before the base cleanup runs.
        /// </summary>
        protected override void OnDispose()
        {
            cancelInfomViewCommand = null;
            okCommand = null;
            windowViewTitle = null;
            solradexInertiaEstimation = null;

            Canceled = null;

            base.OnDispose();
        }
        ~SolradexInertiaEstimationInfomViewModel()
        {
            OnDispose();
        }

        /// <summary>
        /// Set by OnOKCommand so that the shared cancel path keeps this panel alive; the cancel
        /// path resets it.
        /// </summary>
        bool isOK = false;
        #endregion

        #region---Command Functions---
        public void OnCancelInfomViewCommand()
        {
            Close();
            Canceled?.Invoke(this, EventArgs.Empty);
            // Only a plain cancel disposes here; during OK, disposal is deferred to the popup's
            // Canceled handler.
            if (isOK == false)
            {
                Dispose();
            }
            else
            {
                isOK = false;
            }
        }

        /// <summary>
        /// Static, so every instance shares them, and each OK overwrites the previous view and
        /// window.
        /// </summary>
        static SolradexInertiaEstimationViewA3 solradexInertiaEstimationViewA3 = null;
        static System.Windows.Window solradexInertiaEstimationDXWindow = null;

        public void OnOKCommand()
        {
            try
            {
                PopupWindowView win;
                isOK = true;
                // isOK must be set first, otherwise this call would dispose the panel and clear
                // the estimation object that the next steps pass to the A3 view model.
                OnCancelInfomViewCommand();
                windowViewTitle = UIFrameworkManager.LanguageManager.GetString("CMS_InertiaEstimation");
                SolradexInertiaEstimationViewA3 solradexInertiaEstimationViewA32 = null;

                solradexInertiaEstimationViewA3 = solradexInertiaEstimationViewA32 = new SolradexInertiaEstimationViewA3();

                SolradexInertiaEstimationViewModelA3 solradexInertiaEstimationViewModelA3 = new SolradexInertiaEstimationViewModelA3(this.SolradexInertiaEstimation);
                solradexInertiaEstimationViewA32.DataContext = solradexInertiaEstimationViewModelA3;
                // Runs after the DataContext is set, so the view is already bound to the
                // initialised model.
                solradexInertiaEstimationViewModelA3.InitialForInertiaEstimation();

                win = new PopupWindowView();

                solradexInertiaEstimationDXWindow = win;

                win.CustomContent = solradexInertiaEstimationViewA32;
                win.Width = 550;
                win.SizeToContent = SizeToContent.Height;
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                win.ResizeMode = ResizeMode.NoResize;
                win.ShowIcon = false;
                win.Title = windowViewTitle;
                // Closes the popup and disposes this panel only while the window is still enabled.
                solradexInertiaEstimationViewModelA3.Canceled += (s, e) => { if ((win != null) && (win.IsEnabled)) { win.Close(); Dispose(); } };
                win.Show();
            }
            catch (Exception ex)
            { SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", ex); }
        }

        public void OnClose()
        {
            Dispose();
        }

        /// <summary>
        /// Raises Canceled without closing or disposing anything itself.
        /// </summary>
        public void CloseWindow()
        {
            if (Canceled != null)
                Canceled(this, EventArgs.Empty);
        }

        public Action<string> SettinCanceled;
        #endregion
    }
}
