/*
 * Hosts the step that chooses which description file formats to remove. The constructor wraps the
 * UninstallManager in a SelectRemovalFileFormatViewModel, whose setters push each choice into the
 * manager, and binds it as the data context; Dispose releases that view model once.
 */
using PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository;
using System;
using System.Windows.Controls;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    /// <summary>
    /// Interaction logic for SelectRemovalFileFormatView.xaml
    /// </summary>
    public partial class SelectRemovalFileFormatView : UserControl, IDisposable
    {
        private SelectRemovalFileFormatViewModel selectRemovalFileFormatViewModel = null;
        public SelectRemovalFileFormatView(UninstallManager uninstallManager)
        {
            InitializeComponent();

            this.selectRemovalFileFormatViewModel = new SelectRemovalFileFormatViewModel(uninstallManager);
            this.DataContext = this.selectRemovalFileFormatViewModel;
        }

        // To detect redundant calls
        private bool disposedValue = false;
        /// <summary>
        /// The disposing flag is not read; the guard makes a second call a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (this.selectRemovalFileFormatViewModel != null)
                {
                    this.selectRemovalFileFormatViewModel.Dispose();
                    this.selectRemovalFileFormatViewModel = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
    }
}
