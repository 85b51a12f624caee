/*
 * WPF user control that creates its own wizard view model when constructed, uses it as the
 * DataContext for its bindings, and disposes that view model when the control itself is disposed.
 */
using PelreLin.DranoVel.DranoVel.Common.DeviceRepository;
using System.Windows.Controls;

namespace PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository
{
    public partial class DevReposWizardUserControlView : UserControl, System.IDisposable
    {
        private DevReposWizardUserControlViewModel devReposWizardUserControlViewModel;

        public DevReposWizardUserControlView()
        {
            InitializeComponent();
            this.devReposWizardUserControlViewModel = new DevReposWizardUserControlViewModel();
            this.DataContext = this.devReposWizardUserControlViewModel;
        }        

        #region IDisposable Support
        private bool disposedValue = false; // 偵測多餘的呼叫

        /// <summary>
        /// The view model is released only on the first call, and its field is set to null, so
        /// later Dispose calls do nothing. The disposing argument does not change what gets
        /// released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (this.devReposWizardUserControlViewModel != null)
                {
                    this.devReposWizardUserControlViewModel.Dispose();
                    this.devReposWizardUserControlViewModel = null;
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }
        #endregion
    }
}
