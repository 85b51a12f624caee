using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace PelreLin.DranoVel.Programming.Modules.General
{
    /// <summary>
    /// The picker page of the import dialogs: the DataContext's Nodes as a tree of check boxes.
    /// </summary>
    public class ImportFileView : UserControl
    {
        public ImportFileView()
        {
            var check = new FrameworkElementFactory(typeof(CheckBox));
            check.SetBinding(ContentControl.ContentProperty, new Binding("DisplayName"));
            check.SetBinding(ToggleButton.IsCheckedProperty, new Binding("NodeIsChecked"));
            check.SetBinding(UIElement.IsEnabledProperty, new Binding("NodeIsEnabled"));
            var tree = new TreeView { ItemTemplate = new HierarchicalDataTemplate { ItemsSource = new Binding("ChildNodes"), VisualTree = check } };
            tree.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Nodes"));
            this.Content = tree;
        }
    }
}
