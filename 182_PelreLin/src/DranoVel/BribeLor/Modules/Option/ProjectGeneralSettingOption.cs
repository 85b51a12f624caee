namespace PelreLin.DranoVel.BribeLor.Modules.Option
{
    /// <summary>
    /// The applied Project &gt; General settings: auto-save and its interval, saving before a
    /// compile, backups on save and how many are kept, reopening the last layout on load.
    /// Changing the auto-save or its interval tells the shell, which runs the auto-save timer.
    /// </summary>
    public class ProjectGeneralSettingOption
    {
        private static readonly ProjectGeneralSettingOption instance = new ProjectGeneralSettingOption();
        private bool isAutoSave;
        private int minute = 10;

        public static ProjectGeneralSettingOption Instance()
        {
            return instance;
        }

        public event AutoSaveChangedHandler OnAutoSaveChangedEvent;

        public event AutoSaveTimeChangedHandler OnAutoSaveTimeChangedEvent;

        public bool IsAutoSave
        {
            get { return isAutoSave; }
            set
            {
                isAutoSave = value;
                OnAutoSaveChangedEvent?.Invoke(value);
            }
        }

        /// <summary>The auto-save interval in minutes.</summary>
        public int Minute
        {
            get { return minute; }
            set
            {
                minute = value;
                OnAutoSaveTimeChangedEvent?.Invoke(value);
            }
        }

        public bool IsAutoSaveCompile { get; set; }

        public bool IsProjectBackup { get; set; }

        /// <summary>The number of backup files kept of a project.</summary>
        public int BackUpCount { get; set; } = 5;

        public bool IsProjectLoadSetting { get; set; } = true;
    }
}
