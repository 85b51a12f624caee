using PelreLin.DranoVel.Product.Modules.Layouts;

using System;

namespace PelreLin.DranoVel.Vfd.Function.HWConfig.GUI
{
    /// <summary>
    /// This document panel is not disposed when closed, so the same view and card view model are
    /// used again each time it opens.
    /// </summary>
    public class VfdHardwareConfigViewModel : DeviceDocumentPanel
    {
        #region CTOR

        public VfdHardwareConfigViewModel(System.Windows.FrameworkElement view)
        {
            // Keeps the panel from disposing when closed, so the view can be reopened.
            this.IsEnableDisposeWhenClosed = false;
            this.MainView = view;
            VfdCardSettingView card = this.MainView as VfdCardSettingView;
            // If the view is not a VfdCardSettingView, cardViewModel stays null and the open and
            // close syncs do nothing.
            if (card != null)
                cardViewModel = card.DataContext as VfdCardSettingViewModel;
            // Called once directly here so the combo box starts on the card in use.
            this.OnOpened();
            this.Closed += OnClosed;
        }

        #endregion


        #region Properties

        public System.Windows.FrameworkElement MainView
        {
            get;
            set;
        }

        public VfdCardSettingViewModel cardViewModel;
        #endregion

        #region override
        /// <summary>
        ///   Handle open event.
        /// </summary>
        /// 
        protected virtual void OnOpened()
        {
            /// Sync the comboBox setting back to init setting(using card), while open the view.
            cardViewModel?.SyncBackComboBoxSetting();
        }

        /// <summary>
        ///   Handle the Closed event.
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            /// Sync the comboBox setting back to init setting(using card), while close the view.
            cardViewModel?.SyncBackComboBoxSetting();
        }
        #endregion

        #region Dispose

        private bool _isDisposed;
        protected override void OnDispose()
        {
            if (_isDisposed)
                return;

            // Unsubscribes before Close so that closing here does not run the sync on a view model
            // about to be released.
            this.Closed -= OnClosed;
            this.Close();

            this.MainView = null;
            cardViewModel = null;
            _isDisposed = true;
            base.OnDispose();
        }

        #endregion


    }
}
