/*
 * Describes one file as a view-model row: its path, names, images, format, selection state and
 * error type. The error type's display text is looked up again in the current language on every
 * read of FileErrorTypeString.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Product.FileManager
{
    public class FileInfo : ViewModelBase
    {
        /// <summary>
        /// Backs IsSelected through the ref overload of SetProperty; the other properties keep
        /// their values in ViewModelBase's own storage.
        /// </summary>
        private bool isSelected = false;

        /// <summary>
        /// Gets or sets a value indicating whether file is selected
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set { this.SetProperty(ref this.isSelected, value, () => this.IsSelected); }
        }

        public string FilePath
        {
            get { return this.GetProperty(() => this.FilePath); }
            set { this.SetProperty(() => this.FilePath, value); }
        }

        public string SafeName
        {
            get { return this.GetProperty(() => this.SafeName); }
            set { this.SetProperty(() => this.SafeName, value); }
        }

        public string ModSafeName
        {
            get { return this.GetProperty(() => this.ModSafeName); }
            set { this.SetProperty(() => this.ModSafeName, value); }
        }

        public string DeviceName
        {
            get { return this.GetProperty(() => this.DeviceName); }
            set { this.SetProperty(() => this.DeviceName, value); }
        }

        public string FileImageSV
        {
            get { return this.GetProperty(() => this.FileImageSV); }
            set { this.SetProperty(() => this.FileImageSV, value); }
        }

        public string FileImageIcon
        {
            get { return this.GetProperty(() => this.FileImageIcon); }
            set { this.SetProperty(() => this.FileImageIcon, value); }
        }

        public FileFormat FileFormat
        {
            get { return this.GetProperty(() => this.FileFormat); }
            set { this.SetProperty(() => this.FileFormat, value); }
        }
        /// <summary>
        /// A plain auto-property, so it is not set through SetProperty, unlike the properties
        /// above.
        /// </summary>
        public DeviceErrorType FileErrorType { get; set; }

        public string FileErrorTypeString
        {
            // Maps the error type to a language key and looks it up each time it is read; nothing
            // is cached, so the text follows the current language.
            get { return UIFrameworkManager.LanguageManager.GetString(this.FileErrorType.GetLanguageKey()); }
        }
    }
  }
