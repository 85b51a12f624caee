using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.UIFramework;
using IProject = PelreLin.DranoVel.Project.IProject;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    /// <summary>
    /// The upload page of the upload/download manager: one UploadItem per offline device (as the
    /// download page builds its DownloadItems); with no preselected device every one starts selected.
    /// </summary>
    public class UploadManagerViewModel : UIViewModelBase
    {
        private readonly List<UploadItem> uploadItems = new List<UploadItem>();
        private readonly System.Action checkIsSelectedItemStatus;

        public UploadManagerViewModel(IEnumerable<IDevice> deviceList, IProject project, IDevice selectedDevices, System.Action checkIsSelectedItemStatus)
        {
            this.checkIsSelectedItemStatus = checkIsSelectedItemStatus;
            foreach (var dev in deviceList.Where(d => !d.IsOnLine))
            {
                dev.InitialUploadItem();
                UploadItem uploadItem = dev.UploadItem;
                uploadItem.Name = dev.Name;
                uploadItem.IsSelected = selectedDevices == null || dev.Name.Equals(selectedDevices.Name);
                uploadItem.PropertyChanged += this.UploadItem_PropertyChanged;
                this.uploadItems.Add(uploadItem);
            }
        }

        public List<UploadItem> UploadItems => this.uploadItems;

        /// <summary>True while a selected, enabled item has passed its check.</summary>
        public bool ItemIsCheckedAndCheckStatusIsSuccess =>
            this.uploadItems.Any(item => item.IsEnabled && item.IsSelected != false && item.CheckStatus == CheckStatus.Success);

        /// <summary>Detaches from the device-owned items when the dialog closes.</summary>
        public void ReleasePropertyChanged(object sender, System.EventArgs e)
        {
            foreach (var item in this.uploadItems)
            {
                item.PropertyChanged -= this.UploadItem_PropertyChanged;
            }
        }

        private void UploadItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Progress" && (sender as UploadItem).Progress != UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_READY_FOR_UPLOAD"))
            {
                this.checkIsSelectedItemStatus?.Invoke();
            }
        }
    }
}
