/*
 * Hosts the basic result page: the constructor passes both managers to a new
 * ResultPageBasicViewModel and sets it as the data context, and Dispose calls that view model's
 * Dispose and then forgets it.
 */
using PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository;
using System;
using System.Windows.Controls;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    /// <summary>
    /// Interaction logic for ResultPageBasicView.xaml
    /// </summary>
    public partial class ResultPageBasicView : UserControl, IDisposable
    {
        private ResultPageBasicViewModel resultPageBasicViewModel = null;

        public ResultPageBasicView(ImportManager importManager, UninstallManager uninstallManager)
        {
            InitializeComponent();
            this.resultPageBasicViewModel = new ResultPageBasicViewModel(importManager, uninstallManager);
            this.DataContext = this.resultPageBasicViewModel;
        }

        // To detect redundant calls
        private bool disposedValue = false;

        /// <summary>
        /// Guarded by disposedValue so the view model is disposed at most once; the disposing
        /// argument is not read.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (this.resultPageBasicViewModel != null)
                {
                    this.resultPageBasicViewModel.Dispose();
                    this.resultPageBasicViewModel = null;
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
