using System;
using System.Collections.Generic;
using System.Windows.Input;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    /// <summary>
    /// Base of the download manager's small dialogs: OK writes the edited value into the download
    /// item and raises Confirmed, Cancel only raises Cancel; Enter and Escape do the same.
    /// </summary>
    public abstract class DownloadItemDialogViewModel : UIViewModelBase
    {
        protected DownloadItemDialogViewModel(DownloadItem downloadItem, IEnumerable<IDevice> deviceList)
        {
            DownloadItem = downloadItem;
            DeviceList = deviceList;
            OKCommand = DelegateCommandFactory.Create(OnOK);
            CancelCommand = DelegateCommandFactory.Create(OnCancel);
        }

        public event EventHandler Confirmed;

        public event EventHandler Cancel;

        public DownloadItem DownloadItem { get; }

        public IEnumerable<IDevice> DeviceList { get; }

        public ICommand OKCommand { get; }

        public ICommand CancelCommand { get; }

        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                OnOK();
            }
            else if (e.Key == System.Windows.Input.Key.Escape)
            {
                OnCancel();
            }
        }

        protected abstract void Apply();

        private void OnOK()
        {
            Apply();
            Confirmed?.Invoke(this, EventArgs.Empty);
        }

        private void OnCancel()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>The password the download item sends to the device; the download manager stores it in the device when remembered.</summary>
    public class DevicePasswordMainViewModel : DownloadItemDialogViewModel
    {
        public DevicePasswordMainViewModel(DownloadItem downloadItem, IEnumerable<IDevice> deviceList)
            : base(downloadItem, deviceList)
        {
            Password = downloadItem.Password?.ToString() ?? string.Empty;
        }

        public string Password { get; set; }

        protected override void Apply()
        {
            DownloadItem.Password = Password;
        }
    }

    /// <summary>The controller state (run or stop) that the download item leaves the device in.</summary>
    public class DeviceStatusAfterDownloadViewModel : DownloadItemDialogViewModel
    {
        public DeviceStatusAfterDownloadViewModel(DownloadItem downloadItem, IEnumerable<IDevice> deviceList)
            : base(downloadItem, deviceList)
        {
            Status = downloadItem.DeviceStatusAfterDownload;
        }

        public DeviceStatusAfterDownload Status { get; set; }

        protected override void Apply()
        {
            DownloadItem.DeviceStatusAfterDownload = Status;
        }
    }
}
