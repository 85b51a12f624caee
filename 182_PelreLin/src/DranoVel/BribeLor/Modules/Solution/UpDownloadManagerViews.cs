using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    /// <summary>The tree of the devices to upload (its view model's UploadItems), each ticked to take part, with its check and progress.</summary>
    public class UploadManagerView : UserControl
    {
        public UploadManagerView()
        {
            Content = ItemTree("UploadItems", new FrameworkElementFactory(typeof(StackPanel)));
        }

        /// <summary>
        /// The items of the path with their children (ChildItems): a tick (IsSelected) with the name, the check and the
        /// progress, then the row's further parts.
        /// </summary>
        internal static TreeView ItemTree(string itemsPath, FrameworkElementFactory row)
        {
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            FrameworkElementFactory check = new FrameworkElementFactory(typeof(CheckBox));
            check.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelected"));
            check.SetBinding(ContentControl.ContentProperty, new Binding("Name"));
            check.SetBinding(IsEnabledProperty, new Binding("IsEnabled"));
            row.AppendChild(check);
            foreach (string path in new[] { "Check", "Progress" })
            {
                FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
                text.SetValue(FrameworkElement.MarginProperty, new Thickness(8, 0, 0, 0));
                text.SetBinding(TextBlock.TextProperty, new Binding(path));
                row.AppendChild(text);
            }
            TreeView items = new TreeView { ItemTemplate = new HierarchicalDataTemplate { ItemsSource = new Binding("ChildItems"), VisualTree = row } };
            items.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(itemsPath));
            return items;
        }
    }

    /// <summary>
    /// The tree of the devices to download (its view model's DownloadItems), each ticked to take part, with its check
    /// and progress, and the password and after-download status buttons of a device that offers them.
    /// </summary>
    public class DownloadManagerView : UserControl
    {
        public DownloadManagerView()
        {
            FrameworkElementFactory row = new FrameworkElementFactory(typeof(StackPanel));
            TreeView items = UploadManagerView.ItemTree("DownloadItems", row);
            row.AppendChild(ItemButton("Password", "SetPasswordCommand", "IsSupportPassword"));
            row.AppendChild(ItemButton("Status after download", "SetDeviceStatusCommand", "DeviceSettingVisible"));
            Content = items;
        }

        /// <summary>A button of an item's row that runs the view model's command on the item, shown while the item's flag is set.</summary>
        private static FrameworkElementFactory ItemButton(string text, string commandPath, string visiblePath)
        {
            FrameworkElementFactory button = new FrameworkElementFactory(typeof(Button));
            button.SetValue(ContentControl.ContentProperty, text);
            button.SetBinding(Button.CommandProperty, new Binding("DataContext." + commandPath) { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(TreeView), 1) });
            button.SetBinding(Button.CommandParameterProperty, new Binding());
            button.SetBinding(VisibilityProperty, new Binding(visiblePath) { Converter = new BooleanToVisibilityConverter() });
            return button;
        }
    }
}
