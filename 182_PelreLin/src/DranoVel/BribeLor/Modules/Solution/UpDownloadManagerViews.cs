using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    /// <summary>The list of the devices to upload (its view model's UploadItems).</summary>
    public class UploadManagerView : UserControl
    {
        public UploadManagerView()
        {
            ListBox list = new ListBox();
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("UploadItems"));
            Content = list;
        }
    }

    /// <summary>The list of the devices to download (its view model's DownloadItems).</summary>
    public class DownloadManagerView : UserControl
    {
        public DownloadManagerView()
        {
            ListBox list = new ListBox();
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("DownloadItems"));
            Content = list;
        }
    }
}
