using PelreLin.DranoVel.Product.FileManager;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.Generic;
using System.Drawing;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    /// <summary>
    /// IDeviceInfo entry of an EtherCAT ESI device: a device read from a file picked for import, an
    /// installed device (with its database id) in the uninstall tree, or a named node of the
    /// vendor, group, product and revision tree.
    /// </summary>
    public class ESIDeviceInfo : ViewModelBase, IDeviceInfo
    {
        private const string IconPath_Correct = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Check.png";
        private const string IconPath_Error = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Error_16x16.png";
        private const string IconPath_Warning = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Warning_16x16.png";
        private const string ESINoImagePath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/noimg.png";

        private bool? isSelected;

        /// <summary>
        /// A node of the device tree that holds only its name.
        /// </summary>
        public ESIDeviceInfo(string name)
        {
            this.Name = name;
            this.FileFormat = FileFormat.ESI;
            this.Devices = new List<IDeviceInfo>();
        }

        /// <summary>
        /// A device of an ESI file picked for import; a device without an image shows the no-image picture.
        /// </summary>
        public ESIDeviceInfo(string filePath, string productName, string vendorName, string vendorId, string productCode, string revisionNo, Bitmap image)
            : this(productName)
        {
            this.FilePath = filePath;
            this.OuterFileName = System.IO.Path.GetFileName(filePath);
            this.FileName = this.OuterFileName;
            this.VendorName = vendorName;
            this.VendorId = vendorId;
            this.ProductCode = productCode;
            this.RevisionNo = revisionNo;
            this.Versions = revisionNo;
            this.ExternalImagePath_FrontView = (object)image ?? ESINoImagePath;
            this.IsSelected = false;
        }

        /// <summary>
        /// An installed device of the uninstall tree, known by its file and database id.
        /// </summary>
        public ESIDeviceInfo(string fileName, string productName, int deviceId, string productCode, string revisionNo, string vendorId, bool isSelected)
            : this(productName)
        {
            this.FilePath = fileName;
            this.OuterFileName = fileName;
            this.FileName = fileName;
            this.DeviceId = deviceId;
            this.ProductCode = productCode;
            this.RevisionNo = revisionNo;
            this.Versions = revisionNo;
            this.VendorId = vendorId;
            this.IsSelected = isSelected;
        }

        /// <summary>
        /// Id of the installed device in the description database.
        /// </summary>
        public int DeviceId { get; private set; }
        public string VendorId { get; private set; }
        public string ProductCode { get; private set; }
        public string RevisionNo { get; private set; }

        public string FilePath { get; private set; }
        public string OuterFileName { get; private set; }
        public string FileName { get; private set; }
        public string Name { get; private set; }
        public string VendorName { get; private set; }
        public bool UserImport { get; set; }
        public string ProductCategory { get; private set; }
        public string ProductSeriesName { get; private set; }
        public string ProductSubseriesName { get; private set; }
        public object ExternalImagePath_FrontView { get; set; }
        public object ExternalImagePath_SideView { get; set; }
        public string ImagePath_FrontView { get; set; }
        public string ImagePath_SideView { get; set; }
        public FileFormat FileFormat { get; private set; }

        /// <summary>
        /// Only a device without error is installed.
        /// </summary>
        public bool IsSupportedFile { get { return this.DeviceStatus == DeviceErrorType.CORRECT; } }

        public bool? IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected == value) return;

                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public bool CanBeSelectedToUninstall { get { return true; } }
        public string Versions { get; private set; }
        public Dictionary<string, string> AttrDict { get; set; }
        public Series Series { get; set; }
        public Subseries Subseries { get; set; }
        public DeviceErrorType DeviceStatus { get; private set; }
        public string DeviceStatusIconPath { get; private set; }
        public string DeviceStatusMessage { get; private set; }
        public List<IDeviceInfo> Devices { get; private set; }

        /// <summary>
        /// Records the status with its message (the status's own text when msg is empty) and icon.
        /// </summary>
        public void SetDeviceStatusInfo(DeviceErrorType deviceStatus, string msg = null)
        {
            this.DeviceStatus = deviceStatus;
            this.DeviceStatusMessage = string.IsNullOrEmpty(msg) ? new EnumToMultiLanguage<DeviceErrorType>(deviceStatus).Description : msg;
            switch (deviceStatus)
            {
                case DeviceErrorType.CORRECT:
                    this.DeviceStatusIconPath = IconPath_Correct;
                    break;
                case DeviceErrorType.WARN_LACKCONTENT:
                case DeviceErrorType.WARN_MUTIPLE_FILES:
                    this.DeviceStatusIconPath = IconPath_Warning;
                    break;
                default:
                    this.DeviceStatusIconPath = IconPath_Error;
                    break;
            }
        }

        public void SetDeviceName(string name)
        {
            this.Name = name;
        }
    }
}
