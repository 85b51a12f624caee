/*
 * Hosts the wizard's result page: the constructor builds a ResultPageViewModel from the import and
 * uninstall managers and binds it as the data context, and Dispose releases it. Disposing that
 * view model is what detaches its event handlers from the managers.
 */
using PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository;
using System;
using System.Windows.Controls;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    /// <summary>
    /// Interaction logic for ResultPageView.xaml
    /// </summary>
    public partial class ResultPageView : UserControl, IDisposable
    {
        private ResultPageViewModel resultPageViewModel = null;

        public ResultPageView(ImportManager importManager,UninstallManager uninstallManager)
        {
            InitializeComponent();
            this.resultPageViewModel = new ResultPageViewModel(importManager, uninstallManager);
            this.DataContext = this.resultPageViewModel;
        }

        // To detect redundant calls
        private bool disposedValue = false;

        /// <summary>
        /// Runs its body only once; later calls see disposedValue set and return.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (this.resultPageViewModel != null)
                {
                    this.resultPageViewModel.Dispose();
                    this.resultPageViewModel = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
