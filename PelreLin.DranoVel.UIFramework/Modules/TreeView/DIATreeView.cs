using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.UIFramework.Modules.TreeView
{
    /// <summary>
    /// The tree view of a DIATreeViewModel: it shows the model's nodes, keeps the model's
    /// SelectedItem in step with the selection, and puts itself into the model's Content.
    /// </summary>
    public class DIATreeView : UserControl
    {
        private readonly System.Windows.Controls.TreeView tree = new System.Windows.Controls.TreeView();

        public DIATreeView(IDIATreeViewModel viewModel)
        {
            DataContext = viewModel;
            HierarchicalDataTemplate template = new HierarchicalDataTemplate { ItemsSource = new Binding("Nodes") };
            FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding("DisplayName"));
            template.VisualTree = text;
            tree.ItemTemplate = template;
            tree.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Items"));
            tree.SelectedItemChanged += Tree_SelectedItemChanged;
            Content = tree;
            viewModel.Content = this;
        }

        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            System.Reflection.PropertyInfo selected = DataContext?.GetType().GetProperty("SelectedItem");
            if (selected != null && (e.NewValue == null || selected.PropertyType.IsInstanceOfType(e.NewValue)))
            {
                selected.SetValue(DataContext, e.NewValue);
            }
        }
    }
}
