/*
 * Holds one device file entry for a bindable list: its selection, path, file name, display name,
 * two image paths, format and an error type whose text is localized on read. IsSelected keeps its
 * own backing field and uses the ref overload of SetProperty, while the other settable members go
 * through the ViewModelBase property store.
 */
#region

using PelreLin.DIAStudio.Core.Helper;
using PelreLin.DranoVel.Core.IO;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;

#endregion

namespace PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository
{
    public class FileInfo : ViewModelBase
    {
        #region Fields

        private bool isSelected;

        #endregion Fields

        #region Properties

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                SetProperty(ref isSelected, value, () => IsSelected);
            }
        }

        public string FilePath
        {
            get
            {
                return GetProperty(() => FilePath);
            }
            set
            {
                SetProperty(() => FilePath, value);
            }
        }

        /// <summary>
        /// SafeName為FileName + FileExtension，獨立儲存每個檔案的變數
        /// </summary>
        public string SafeName
        {
            get
            {
                return GetProperty(() => SafeName);
            }
            set
            {
                SetProperty(() => SafeName, value);
            }
        }

        /// <summary>
        /// DeviceName等同於XML變數的Title
        /// </summary>
        public string DeviceName
        {
            get
            {
                return GetProperty(() => DeviceName);
            }
            set
            {
                SetProperty(() => DeviceName, value);
            }
        }

        /// <summary>
        /// SV圖示－選取裝置時顯示在UcAttributes畫面上
        /// </summary>
        public string FileImageSV
        {
            get
            {
                return GetProperty(() => FileImageSV);
            }
            set
            {
                SetProperty(() => FileImageSV, value);
            }
        }

        /// <summary>
        /// Icon圖示－選取裝置時顯示在UcProperty畫面上
        /// </summary>
        public string FileImageIcon
        {
            get
            {
                return GetProperty(() => FileImageIcon);
            }
            set
            {
                SetProperty(() => FileImageIcon, value);
            }
        }

        public FileFormat FileFormat
        {
            get
            {
                return GetProperty(() => this.FileFormat);
            }
            set
            {
                SetProperty(() => this.FileFormat, value);
            }
        }

        /// <summary>
        /// A plain auto-property, so assigning it raises no change for itself or for
        /// FileErrorTypeString.
        /// </summary>
        public FileErrorType FileErrorType { get; set; }

        public string FileErrorTypeString
        {
            get
            {
                // The result of EnumHelper.GetDescription for the current error type is used as
                // the key into the language manager, so the text is looked up again in the current
                // UI language on every read.
                return UIFrameworkManager.LanguageManager.GetString(EnumHelper.GetDescription(this.FileErrorType));
            }
        }

        #endregion Properties

    }
}
