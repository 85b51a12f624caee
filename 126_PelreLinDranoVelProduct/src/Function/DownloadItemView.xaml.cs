/*
 * Code-behind for a control that creates its DownloadItemViewModel in the constructor, optionally
 * fills it with download items, and when loaded expands the tree list to its first level and puts
 * keyboard focus on the cancel button.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Product.Function
{
    /// <summary>
    /// DownloadItemView.xaml 的交互逻辑
    /// </summary>
    public partial class DownloadItemView : UserControl
    {
        public DownloadItemViewModel ViewModel
        {
            get; private set;
        }
        public DownloadItemView()
        {
            // The view model is assigned before InitializeComponent, so it is never null while the
            // XAML is being loaded.
            this.ViewModel = new DownloadItemViewModel();
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the items go onto the view model it has
        /// already created.
        /// </summary>
        public DownloadItemView(IList<DownloadItem> downloadItems) : this()
        {
            this.ViewModel.DownloadItems = downloadItems;
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            ItemsTreeListView.ExpandToLevel(0);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            CancelButton.Focus();
        }
    }
}
