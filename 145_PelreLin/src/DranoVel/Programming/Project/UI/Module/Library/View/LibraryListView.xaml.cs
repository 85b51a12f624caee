/*
 * Code-behind for the library list. It creates its view model, reloads the tree list whenever the
 * view model raises RefreshLibraryList, and colours the text of disabled libraries gray.
 */
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.UIFramework;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library.View
{
    /// <summary>
    /// LibraryList.xaml 的互動邏輯
    /// </summary>
    public partial class LibraryListView : UserControl
    {
        
        public LibraryListView(ILibraryManager libraryManager, bool IsShowNamespace)
        {
            InitializeComponent();
            // The view model is created here, and its RefreshLibraryList event is wired so the
            // view model can make treeListControl reload its data.
            this.DataContext = new LibraryListViewModel(libraryManager, IsShowNamespace);
            (this.DataContext as LibraryListViewModel).RefreshLibraryList += RefreshLibraryList;
        }

        private void RefreshLibraryList()
        {
            this.treeListControl.RefreshData();
        }

        /// <summary>
        /// Only the foreground is set. A row that is a Library with IsEnabled false turns gray.
        /// Every other row is black, including rows that are not a Library, where value is null and
        /// the comparison is false.
        /// </summary>
        private void treeListView_CustomCellAppearance(object sender, DevExpress.Xpf.Grid.CustomCellAppearanceEventArgs e)
        {
            if (e.Property == System.Windows.Documents.TextElement.ForegroundProperty)
            {
                Programming.LibraryDeveloper.Base.Library value =
                    this.treeListView.DataControl.GetRow(e.RowHandle) as Programming.LibraryDeveloper.Base.Library;

                if (value?.IsEnabled == false)
                {
                    e.Result = new SolidColorBrush(Colors.Gray);
                    e.Handled = true;
                    return;
                }
                else
                {
                    e.Result = new SolidColorBrush(Colors.Black);
                    e.Handled = true;
                    return;
                }

            }
        }
    }
}
