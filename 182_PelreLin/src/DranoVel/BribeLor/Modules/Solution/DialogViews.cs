using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Caliburn.Micro;
using PelreLin.DranoVel.Project;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    // The pages of these dialogs are not in the tree: each view is a plain control on its view
    // model; the ones the shell opens without a view model make their own.

    /// <summary>The project protection dialog, on the current project.</summary>
    public class ProjectProtectView : UserControl
    {
        public ProjectProtectView()
        {
            DataContext = new ProjectProtectViewModel(IoC.Get<ISolutionManager>().Solution?.CurrentProject);
        }
    }

    /// <summary>The purchasing list of the project's devices (DevicesInfo), with export, OK and cancel.</summary>
    public class PurchasingListView : UserControl
    {
        public PurchasingListView()
        {
            DataContext = new PurchasingListViewModel();
            DataGrid devices = new DataGrid { IsReadOnly = true, AutoGenerateColumns = false, Height = 200 };
            foreach (string path in new[] { "Name", "DeviceDescription.Product.ProdCate", "DeviceDescription.Product.ProdType", "DeviceDescription.Product.ProdDescrName" })
            {
                devices.Columns.Add(new DataGridTextColumn { Header = path.Substring(path.LastIndexOf('.') + 1), Binding = new Binding(path) });
            }
            devices.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("DevicesInfo"));
            DockPanel panel = new DockPanel();
            StackPanel buttons = CommandButtons("ExportCommand", "OKCommand", "CancelCommand");
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(devices);
            Content = panel;
        }

        /// <summary>A row of buttons, each bound to the view model's command of that path.</summary>
        internal static StackPanel CommandButtons(params string[] paths)
        {
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            foreach (string path in paths)
            {
                Button button = new Button { Content = path.Replace("Command", string.Empty) };
                button.SetBinding(Button.CommandProperty, new Binding(path));
                buttons.Children.Add(button);
            }
            return buttons;
        }
    }

    /// <summary>The comparison of two project files.</summary>
    public class OfflineCompareProjectView : UserControl
    {
        public OfflineCompareProjectView()
        {
            DataContext = new OfflineCompareProjectViewModel();
        }
    }

    /// <summary>The comparison of the project with the device.</summary>
    public class OnlineCompareProjectView : UserControl
    {
        public OnlineCompareProjectView()
        {
            DataContext = new OnlineCompareProjectViewModel();
        }
    }

    /// <summary>The download password of one download item (its view model's Password).</summary>
    public class DevicePasswordMainView : UserControl
    {
        public DevicePasswordMainView()
        {
            TextBox password = new TextBox();
            password.SetBinding(TextBox.TextProperty, new Binding("Password"));
            Content = password;
        }
    }

    /// <summary>The controller state after the download (its view model's Status).</summary>
    public class DeviceStatusAfterDownloadView : UserControl
    {
        public DeviceStatusAfterDownloadView()
        {
            ComboBox status = new ComboBox();
            status.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("DownloadItem.DeviceStatusAfterDownloadSources"));
            Content = status;
        }
    }
}

namespace PelreLin.DranoVel.BribeLor.Modules.Solution.OnlineManager
{
    /// <summary>
    /// The backup and restore list of the devices (its view model's items, each ticked to take part),
    /// the backup and restore folders with their browse and assign buttons, and the backup and restore buttons.
    /// </summary>
    public class BackupRestoreManagerView : UserControl
    {
        public BackupRestoreManagerView()
        {
            FrameworkElementFactory row = new FrameworkElementFactory(typeof(StackPanel));
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            FrameworkElementFactory check = new FrameworkElementFactory(typeof(CheckBox));
            check.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelected"));
            check.SetBinding(ContentControl.ContentProperty, new Binding("Name"));
            row.AppendChild(check);
            foreach (string path in new[] { "ResultStatus", "RestoreFileName", "Description" })
            {
                FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
                text.SetValue(FrameworkElement.MarginProperty, new Thickness(8, 0, 0, 0));
                text.SetBinding(TextBlock.TextProperty, new Binding(path));
                row.AppendChild(text);
            }
            TreeView items = new TreeView { Height = 200, ItemTemplate = new HierarchicalDataTemplate { ItemsSource = new Binding("ChildItems"), VisualTree = row } };
            items.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("BackupRestoreItemsList"));

            StackPanel panel = new StackPanel();
            panel.Children.Add(items);
            panel.Children.Add(PathRow("BackupPath", "BackupPathCommand", "SetDeviceBackupPathCommand"));
            panel.Children.Add(PathRow("RestorePath", "RestorePathCommand", "SetDeviceRestorePathCommand"));
            CheckBox downloadBackupParameter = new CheckBox { Content = "Download backup parameters" };
            downloadBackupParameter.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsDownloadBackupParameterFunction"));
            panel.Children.Add(downloadBackupParameter);
            panel.Children.Add(PurchasingListView.CommandButtons("BackupCommand", "RestoreCommand"));
            Content = panel;
        }

        /// <summary>A folder's text box, its browse button and the button that gives it to the ticked devices.</summary>
        private static DockPanel PathRow(string pathPath, string browseCommand, string assignCommand)
        {
            DockPanel row = new DockPanel();
            StackPanel buttons = PurchasingListView.CommandButtons(browseCommand, assignCommand);
            DockPanel.SetDock(buttons, Dock.Right);
            row.Children.Add(buttons);
            Label label = new Label { Content = pathPath };
            DockPanel.SetDock(label, Dock.Left);
            row.Children.Add(label);
            TextBox path = new TextBox();
            path.SetBinding(TextBox.TextProperty, new Binding(pathPath));
            row.Children.Add(path);
            return row;
        }
    }
}
