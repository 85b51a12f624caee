/*
 * Code-behind for a WPF library tree view that loads its XAML and, on double-click, runs the
 * DoubleClick action of the selected entry.
 */
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library.View
{
    /// <summary>
    /// LibraryView.xaml 的互動邏輯
    /// </summary>
    public partial class LibraryView : UserControl
    {
        public LibraryView()
        {
            InitializeComponent();
        }

        private void treeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The action comes from the tree's current selection, not from the element under the
            // pointer.
            var item = (sender as TreeView).SelectedItem;
            // A layout node forwards to its wrapped LibraryItem; other item types, or a missing
            // action, do nothing.
            if (item is LibraryItem)
            {
                (item as LibraryItem)?.DoubleClick?.Invoke();
            }
            else if (item is LibraryItemLayout)
            {
                ((item as LibraryItemLayout).LibraryItem as LibraryItem)?.DoubleClick?.Invoke();
            }
        }
    }
}
