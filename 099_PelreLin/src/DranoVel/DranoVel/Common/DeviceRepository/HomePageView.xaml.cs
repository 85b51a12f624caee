/*
 * Code-behind for the home page view. The constructor builds a HomePageViewModel from the import
 * and uninstall managers it receives and sets it as the DataContext, so the XAML binds to it.
 * Dispose passes disposal on to that view model once.
 */
using PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository;
using System.Windows.Controls;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    /// <summary>
    /// HomePageView.xaml 的互動邏輯
    /// </summary>
    public partial class HomePageView : UserControl, System.IDisposable
    {
        #region Field
        private HomePageViewModel homePageViewModel;
        private bool disposedValue;
        #endregion

        #region Constructor
        public HomePageView(ImportManager importManager, UninstallManager uninstallManager)
        {
            InitializeComponent();

            this.homePageViewModel = new HomePageViewModel(importManager, uninstallManager);
            this.DataContext = this.homePageViewModel;
        }
        #endregion

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Disposing the view model clears its manager references. Nulling the field here
                // is a second guard alongside disposedValue.
                if (homePageViewModel != null)
                {
                    this.homePageViewModel.Dispose();
                    this.homePageViewModel = null;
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
