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

    /// <summary>The purchasing list of the project's devices.</summary>
    public class PurchasingListView : UserControl
    {
        public PurchasingListView()
        {
            DataContext = new PurchasingListViewModel();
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
    /// <summary>The backup and restore list of the devices (its view model's items).</summary>
    public class BackupRestoreManagerView : UserControl
    {
    }
}
