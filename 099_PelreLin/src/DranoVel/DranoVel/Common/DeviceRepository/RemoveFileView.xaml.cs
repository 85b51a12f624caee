/*
 * Hosts a removal-step view: the constructor wraps the given UninstallManager in a
 * RemoveFileViewModel and makes it the data context, and Dispose releases that view model once. A
 * value converter in the same file turns a bool into a Visibility for XAML bindings.
 */
using PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository;
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    /// <summary>
    /// Interaction logic for RemoveFileView.xaml
    /// </summary>
    public partial class RemoveFileView : UserControl, IDisposable
    {
        private RemoveFileViewModel removeFileViewModel = null;
        public RemoveFileView(UninstallManager  uninstallManager)
        {
            InitializeComponent();

            this.removeFileViewModel = new RemoveFileViewModel(uninstallManager);
            this.DataContext = removeFileViewModel;
        }

        // To detect redundant calls
        private bool disposedValue = false;
        /// <summary>
        /// The disposing flag is not read; the view model is disposed and its reference cleared
        /// only on the first call, so repeated Dispose calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (this.removeFileViewModel != null)
                {
                    this.removeFileViewModel.Dispose();
                    this.removeFileViewModel = null;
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

    public class CheckBoxAvaliableConverter : IValueConverter
    {
        /// <summary>
        /// True gives Visible and false gives Collapsed; any value that is not a bool, null
        /// included, falls through to Visible, so an unbound or mistyped source leaves the element
        /// shown.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                if ((bool)value)
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    return System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                return System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Returns false whatever the input, so a two-way binding through this converter hands
        /// false back to the source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }
    }
}
