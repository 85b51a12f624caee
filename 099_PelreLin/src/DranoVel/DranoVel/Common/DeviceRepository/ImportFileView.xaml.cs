/*
 * Code-behind for the import step's view. It creates an ImportFileViewModel over the given
 * ImportManager and sets it as the DataContext. Dispose hands disposal to that view model, which
 * unsubscribes from the manager's events.
 */
using PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository;
using PelreLin.DranoVel.Product.FileManager;
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    /// <summary>
    /// ImportFileView.xaml 的互動邏輯
    /// </summary>
    public partial class ImportFileView : UserControl, System.IDisposable
    {
        #region Field
        private ImportFileViewModel importFileViewModel;
        private bool disposedValue;
        #endregion

        #region Constructor
        public ImportFileView(ImportManager importManager)
        {
            InitializeComponent();

            this.importFileViewModel = new ImportFileViewModel(importManager);
            this.DataContext = this.importFileViewModel;
        }
        #endregion

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Disposing the view model detaches its ImportManager handlers. Clearing the field
                // stops a second call from disposing it again.
                if (importFileViewModel != null)
                {
                    this.importFileViewModel.Dispose();
                    this.importFileViewModel = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
