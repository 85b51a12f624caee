namespace FileManager.Properties
{
    /// <summary>
    /// The user's settings: the file and folder last chosen for each file type.
    /// </summary>
    internal sealed partial class Settings : System.Configuration.ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string DDF_FILE_PATH
        {
            get { return (string)this[nameof(DDF_FILE_PATH)]; }
            set { this[nameof(DDF_FILE_PATH)] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string DDF_FOLDER_PATH
        {
            get { return (string)this[nameof(DDF_FOLDER_PATH)]; }
            set { this[nameof(DDF_FOLDER_PATH)] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string EDS_FILE_PATH
        {
            get { return (string)this[nameof(EDS_FILE_PATH)]; }
            set { this[nameof(EDS_FILE_PATH)] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string EDS_FOLDER_PATH
        {
            get { return (string)this[nameof(EDS_FOLDER_PATH)]; }
            set { this[nameof(EDS_FOLDER_PATH)] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string ESI_FILE_PATH
        {
            get { return (string)this[nameof(ESI_FILE_PATH)]; }
            set { this[nameof(ESI_FILE_PATH)] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string ESI_FOLDER_PATH
        {
            get { return (string)this[nameof(ESI_FOLDER_PATH)]; }
            set { this[nameof(ESI_FOLDER_PATH)] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string IODD_FILE_PATH
        {
            get { return (string)this[nameof(IODD_FILE_PATH)]; }
            set { this[nameof(IODD_FILE_PATH)] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string IODD_FOLDER_PATH
        {
            get { return (string)this[nameof(IODD_FOLDER_PATH)]; }
            set { this[nameof(IODD_FOLDER_PATH)] = value; }
        }
    }
}
