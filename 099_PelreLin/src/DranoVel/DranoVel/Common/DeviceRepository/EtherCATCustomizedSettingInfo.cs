/*
 * Describes one customized EtherCAT setting file as an IDeviceInfo entry, so it can sit in the
 * same device lists as other repository files. The constructor fills the path, the two file names,
 * the device name and the version from its arguments. It fixes the format to
 * CUSTOMIZED_SETTING_ETHERCAT and starts with an empty vendor, an empty device list and IsSelected
 * false. Nearly every property has a setter that ignores equal values and raises PropertyChanged,
 * so bound views refresh only on a real change. After construction, SetDeviceStatusInfo and
 * SetDeviceName are the public ways to change the status and the name.
 */
using PelreLin.DranoVel.Product.FileManager;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    public class EtherCATCustomizedSettingInfo : ViewModelBase, IDeviceInfo
    {
        #region Field
        /// <summary>
        /// Only Dispose(bool) reads and writes this flag; once it is true, repeated disposal does
        /// nothing.
        /// </summary>
        private bool disposedValue;

        private string _name;
        private string _deviceStatusIconPath;
        private string deviceStatusMessage;
        /// <summary>
        /// Typed as object, so the setter's == is a reference comparison. A different string
        /// instance with the same text still counts as a change and raises PropertyChanged.
        /// </summary>
        private object externalImagePath_FrontView;
        private object externalImagePath_SideView;
        private FileFormat fileFormat;
        private string _fileName;
        private string outerFileName;
        private string imagePath_FrontView;
        private string imagePath_SideView;
        /// <summary>
        /// Nullable, so a third, undetermined state exists besides true and false. The constructor
        /// sets it to false.
        /// </summary>
        private bool? isSelected;
        private bool isSupportedFile;
                
        private string productCategory;
        private string productSeriesName;
        private string productSubseriesName;
        
        private string vendorName;
        private string versions;

        /// <summary>
        /// Pack URIs into the PelreLin.DranoVel.PI assembly. SetDeviceStatusInfo chooses among
        /// these status icons.
        /// </summary>
        private readonly string IconPath_Correct = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Check.png";
        private readonly string IconPath_Error = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Error_16x16.png";
        private readonly string IconPath_Warning = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Warning_16x16.png";
        private readonly string ESINoImagePath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/noimg.png";
        #endregion

        #region Constructor
        /// <summary>
        /// No argument is validated. A null filePath gives null file names, and null deviceName or
        /// version are stored as they are.
        /// </summary>
        public EtherCATCustomizedSettingInfo(string filePath, string deviceName, string version)
        {
            // FilePath has a private setter and this is its only assignment, so it stays fixed for
            // the object's lifetime.
            this.FilePath = filePath;
            // Path.GetFileName keeps only the part after the last directory separator. For
            // example, "C:\Dev\a.xml" becomes "a.xml", and this value seeds both OuterFileName and
            // FileName.
            var fileName = System.IO.Path.GetFileName(filePath);
            this.OuterFileName = fileName;
            this.FileName = fileName;

            this.Name = deviceName;
            // The vendor starts as an empty string rather than null, and this class has no other
            // call to its private setter.
            this.VendorName = string.Empty;
            this.Versions = version;
            // The format is set once here; FileFormat's private setter offers no other way to
            // change it from outside.
            this.FileFormat = FileFormat.CUSTOMIZED_SETTING_ETHERCAT;

            // Starts as an empty list, so callers can add devices without a null check. The setter
            // is public, so a caller may replace the whole list.
            this.Devices = new List<IDeviceInfo>();
            // isSelected begins as null, and null == false is false in C#. So this assignment is a
            // real change and raises PropertyChanged during construction.
            this.IsSelected = false;
        }
        #endregion

        #region Property
        /// <summary>
        /// 檔案路徑(包括檔名)
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// 檔案屬性訊息
        /// </summary>
        public Dictionary<string, string> AttrDict { get; set; }

        /// <summary>
        /// 設備名稱
        /// </summary>
        public string Name
        {
            get { return _name; }
            private set
            {
                // Equal values return early without raising PropertyChanged. Every notifying
                // setter in this class uses the same guard, except Series and Subseries.
                if (_name == value) return;

                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// 設備狀態
        /// </summary>
        public DeviceErrorType DeviceStatus { get; private set; }

        /// <summary>
        /// 設備狀態的Icon路徑
        /// </summary>
        public string DeviceStatusIconPath
        {
            get { return _deviceStatusIconPath; }
            private set
            {
                // Only SetDeviceStatusInfo assigns this property, choosing from the icon pack URIs
                // declared above.
                if (_deviceStatusIconPath == value) return;

                _deviceStatusIconPath = value;
                RaisePropertyChanged(nameof(DeviceStatusIconPath));
            }
        }

        /// <summary>
        /// 設備狀態訊息
        /// </summary>
        public string DeviceStatusMessage
        {
            get { return deviceStatusMessage; }
            private set
            {
                if (deviceStatusMessage == value) return;

                deviceStatusMessage = value;
                RaisePropertyChanged(nameof(DeviceStatusMessage));
            }
        }

        /// <summary>
        /// 正面外部圖片路徑/原始碼
        /// </summary>
        public object ExternalImagePath_FrontView
        {
            get { return externalImagePath_FrontView; }
            set
            {
                // With object on both sides, == compares references. Passing the very same
                // instance does nothing, but any other instance raises a notification.
                if (externalImagePath_FrontView == value) return;

                externalImagePath_FrontView = value;
                RaisePropertyChanged(nameof(ExternalImagePath_FrontView));
            }
        }

        /// <summary>
        /// 側面外部圖片路徑/原始碼
        /// </summary>
        public object ExternalImagePath_SideView
        {
            get { return externalImagePath_SideView; }
            set
            {
                if (externalImagePath_SideView == value) return;

                externalImagePath_SideView = value;
                RaisePropertyChanged(nameof(ExternalImagePath_SideView));
            }
        }

        /// <summary>
        /// 檔案格式
        /// </summary>
        public FileFormat FileFormat
        {
            get { return fileFormat; }
            private set
            {
                if (fileFormat == value) return;

                fileFormat = value;
                RaisePropertyChanged(nameof(FileFormat));
            }
        }

        /// <summary>
        /// 檔案名稱(自動分類後可能會修改)
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            private set
            {
                if (_fileName == value) return;

                _fileName = value;
                RaisePropertyChanged(nameof(FileName));
            }
        }

        /// <summary>
        /// 外部檔案名稱
        /// </summary>
        public string OuterFileName
        {
            get { return outerFileName; }
            private set
            {
                if (outerFileName == value) return;

                outerFileName = value;
                RaisePropertyChanged(nameof(OuterFileName));
            }
        }

        /// <summary>
        ///正面圖片的儲存位置路徑
        /// </summary>
        public string ImagePath_FrontView
        {
            get { return imagePath_FrontView; }
            set
            {
                // This setter and the side-view one are public, so other code can point the stored
                // image paths elsewhere; each real change raises PropertyChanged.
                if (imagePath_FrontView == value) return;

                imagePath_FrontView = value;
                RaisePropertyChanged(nameof(ImagePath_FrontView));
            }
        }

        /// <summary>
        ///側面圖片的儲存位置路徑
        /// </summary>
        public string ImagePath_SideView
        {
            get { return imagePath_SideView; }
            set
            {
                if (imagePath_SideView == value) return;

                imagePath_SideView = value;
                RaisePropertyChanged(nameof(ImagePath_SideView));
            }
        }

        /// <summary>
        /// 是否被選取
        /// </summary>
        public bool? IsSelected
        {
            get { return isSelected; }
            set
            {
                // On bool?, == treats null as equal only to null. Moving between null and false is
                // therefore a change and raises PropertyChanged.
                if (this.isSelected == value) return;

                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// 是否可被刪除的
        /// </summary>
        public bool CanBeSelectedToUninstall { get { return true; } }

        /// <summary>
        /// 檔案格式是否支援(判斷檔案格式為DDF/EDS/IODD/ESI)
        /// </summary>
        public bool IsSupportedFile
        {
            get { return isSupportedFile; }
            private set
            {
                if (isSupportedFile == value) return;

                isSupportedFile = value;
                RaisePropertyChanged(nameof(IsSupportedFile));
            }
        }

        /// <summary>
        /// 產品類別名稱
        /// </summary>
        public string ProductCategory
        {
            get { return productCategory; }
            private set
            {
                if (productCategory == value) return;

                productCategory = value;
                RaisePropertyChanged(nameof(ProductCategory));
            }
        }

        /// <summary>
        /// 產品系列名稱
        /// </summary>
        public string ProductSeriesName
        {
            get { return productSeriesName; }
            private set
            {
                if (productSeriesName == value) return;

                productSeriesName = value;
                RaisePropertyChanged(nameof(ProductSeriesName));
            }
        }

        /// <summary>
        /// 產品子系列名稱
        /// </summary>
        public string ProductSubseriesName
        {
            get { return productSubseriesName; }
            private set
            {
                if (productSubseriesName == value) return;

                productSubseriesName = value;
                RaisePropertyChanged(nameof(ProductSubseriesName));
            }
        }
        #region set Category
        /// <summary>
        /// 此設備匯入時及匯入後所屬的Series
        /// </summary>
        public Series Series
        {
            get { return series; }
            set
            {
                // There is no equality guard here, unlike the other setters. Assigning the same
                // Series again still raises PropertyChanged. Subseries behaves the same way.
                series = value;
                RaisePropertyChanged(nameof(Series));
            }
        }

        /// <summary>
        /// 此設備匯入時及匯入後所屬的Subseries
        /// </summary>
        public Subseries Subseries
        {
            get { return subseries; }
            set
            {
                subseries = value;
                RaisePropertyChanged(nameof(Subseries));
            }
        }

        #endregion set Category

        /// <summary>
        /// 廠商名稱
        /// </summary>
        public string VendorName
        {
            get { return vendorName; }
            private set
            {
                if (vendorName == value) return;

                vendorName = value;
                RaisePropertyChanged(nameof(VendorName));
            }
        }

        /// <summary>
        /// 版本
        /// </summary>
        public string Versions
        {
            get { return versions; }
            private set
            {
                if (versions == value) return;

                versions = value;
                RaisePropertyChanged(nameof(Versions));
            }
        }

        /// <summary>
        /// 是否為使用者匯入(手動):True;以一個或多個，資料夾/檔案路徑(自動):False
        /// </summary>
        public bool UserImport { get; set; }

        private Series series;
        private Subseries subseries;

        /// <summary>
        /// 檔案所包含的設備列表
        /// </summary>
        public List<IDeviceInfo> Devices { get; set; }

        #endregion

        #region Method
        /// <summary>
        /// Records the status, then picks a message and an icon for it. The message is msg when msg
        /// is non-empty, and otherwise the Description that EnumToMultiLanguage gives for the
        /// status value.
        /// </summary>
        public void SetDeviceStatusInfo(DeviceErrorType deviceStatus, string msg = null)
        {
            // DeviceStatus is an auto-property without change notification. Bindings learn of the
            // change only through DeviceStatusMessage and DeviceStatusIconPath.
            this.DeviceStatus = deviceStatus;

            // Both null and "" take the fallback. SetDeviceStatusInfo(DeviceErrorType.ERR_ID) and
            // SetDeviceStatusInfo(DeviceErrorType.ERR_ID, "") both show the enum's description.
            if (string.IsNullOrEmpty(msg))
            {
                EnumToMultiLanguage<DeviceErrorType> obj = new EnumToMultiLanguage<DeviceErrorType>(deviceStatus);
                this.DeviceStatusMessage = obj.Description;
            }
            else
            {
                this.DeviceStatusMessage = msg;
            }

            // CORRECT gets the check icon. ERR_NOT_SUPPORTED, ERR_ID and ERR_CONTENT share the
            // error icon, and WARN_MUTIPLE_FILES gets the warning icon. Any other status leaves
            // the previous icon in place while the message still changes.
            switch (deviceStatus)
            {
                case DeviceErrorType.CORRECT:
                    this.DeviceStatusIconPath = IconPath_Correct;
                    break;

                case DeviceErrorType.ERR_NOT_SUPPORTED:
                case DeviceErrorType.ERR_ID:
                case DeviceErrorType.ERR_CONTENT:
                    this.DeviceStatusIconPath = IconPath_Error;
                    break;

                case DeviceErrorType.WARN_MUTIPLE_FILES:
                    this.DeviceStatusIconPath = IconPath_Warning;
                    break;
            }
        }

        /// <summary>
        /// Public route to Name's private setter. Passing the current name raises nothing.
        /// </summary>
        public void SetDeviceName(string name)
        {
            this.Name = name;
        }
        #endregion

        #region IDisposable Support
        /// <summary>
        /// Only marks the object as disposed. No field is cleared and the disposing flag is not
        /// read.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        // 加入這個程式碼的目的在正確實作可處置的模式。
        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(true);
        }
        #endregion
    }
}
