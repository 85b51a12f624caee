/*
 * Hosts the hardware configuration screen as a WPF user control. The constructor builds its view
 * model from the given module setting manager before loading the XAML. Disposing the control
 * disposes that view model once.
 */
using System;
using System.Windows.Controls;

using PelreLin.DranoVel.Configuration.ModuleSetting.Model;

namespace PelreLin.DranoVel.Hardware.Configuration
{
    /// <summary>
    /// HardwareConfigurationView.xaml 的互動邏輯
    /// </summary>
    public partial class HardwareConfigurationView : UserControl, IDisposable
    {
        #region [Public Properties]
        public HardwareConfigurationViewModel ViewModel { get; }
        #endregion

        #region [Private Fields]
        private bool _isDisposed;
        #endregion

        #region [Constructor]
        public HardwareConfigurationView(IModuleSettingManager iModuleSettingManager)
        {
            // ViewModel is get-only, so it can only be set here. It is created before
            // InitializeComponent, so it already exists when the XAML content loads.
            this.ViewModel = new HardwareConfigurationViewModel(iModuleSettingManager);
            this.InitializeComponent();
        }
        #endregion

        #region [Destructor]
        ~HardwareConfigurationView()
        {
            // The finalizer passes false, so only the flag is set and the view model is left
            // untouched.
            this.Dispose(false);
        }
        #endregion

        #region [Public Functions]
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region [Protected Functions]
        protected virtual void Dispose(Boolean disposing)
        {
            // Repeated calls return here, so the view model is disposed at most once.
            if (this._isDisposed)
            {
                return;
            }
            if (disposing)
            {
                this.ViewModel.Dispose();
            }
            this._isDisposed = true;
        }
        #endregion
    }
}
