/*
 * View model for a dialog that edits the trigger and recording settings of one IChannelLogical
 * channel group. The constructor copies the group's values into local properties through Init, and
 * the property setters clamp or reject out-of-range input. OK is enabled only when CanOkExecute
 * passes. OnOk writes everything back through SaveSetting and then raises CloseEvent, while Cancel
 * only raises CloseEvent, so edits never reach the group. Choosing a folder requires a write-allow
 * rule for the current user and always ends in an "Event" subfolder.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.SignalIO.Channel;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace PelreLin.DranoVel.Vfd.Function.Oscilloscope
{
    public class TriggerSettingViewModel : ViewModelBase
    {
        private const int MAX_PATH_LENGTH = 260;
        private const int DEFAULT_FILE_NAME_LENGTH = 34;

        /// <summary>
        /// Raised after OK has saved and on Cancel. With no subscriber, nothing happens.
        /// </summary>
        public event Action CloseEvent;

        private int _CurrentSampleRate;
        private int _DataPercentAfterTrigger;
        public int DataPercentAfterTrigger
        {
            get { return _DataPercentAfterTrigger; }
            set
            {
                // Out-of-range input is pulled to the nearest limit rather than rejected, so 95
                // becomes 90 and 3 becomes 10.
                if (value > 90)
                {
                    _DataPercentAfterTrigger = 90;
                }
                else if (value < 10)
                {
                    _DataPercentAfterTrigger = 10;
                }
                else
                {
                    _DataPercentAfterTrigger = value;
                }
                RaisePropertyChanged("DataPercentAfterTrigger");
            }
        }

        public int CurrentSampleRate
        {
            get { return _CurrentSampleRate; }
            set
            {
                _CurrentSampleRate = value;
                RaisePropertyChanged("CurrentSampleRate");
            }
        }

        private int _CurrentWatchTime;
        public int CurrentWatchTime
        {
            get { return _CurrentWatchTime; }
            set
            {
                _CurrentWatchTime = value;
                RaisePropertyChanged("CurrentWatchTime");
            }
        }

        private string _FilePath;
        public string FilePath
        {
            get { return _FilePath; }
            set
            {
                // A path that is not rooted, including null, is ignored and the old value stays.
                // The change notification still fires, so the view re-reads the old value. A
                // rooted "D:\Logs" is stored as "D:\Logs\Event".
                if (IsPathValid(value))
                {
                    _FilePath = EnsureEventFolder(value);
                }
                RaisePropertyChanged("FilePath");
            }
        }

        private int _SamplePoints;
        public int SamplePoints
        {
            get { return _SamplePoints; }
            set
            {
                // The limits come from the channel group in Init. While both are still 0, any
                // positive value clamps to 0.
                if (value > this.maxSamplingPoints)
                {
                    _SamplePoints = this.maxSamplingPoints;
                }
                else if (value < minSamplingPoints)
                {
                    _SamplePoints = this.minSamplingPoints;
                }
                else
                {
                    _SamplePoints = value;
                }

                RaisePropertyChanged("SamplePoints");
            }
        }

        private int _Capacity;
        public int Capacity
        {
            get { return _Capacity; }
            set
            {
                // The limits are in megabytes (10 to 100000). SaveSetting converts the value to
                // bytes for the disk-space check.
                if (value > 100000)
                {
                    _Capacity = 100000;
                }
                else if (value < 10)
                {
                    _Capacity = 10;
                }
                else
                {
                    _Capacity = value;
                }

                RaisePropertyChanged("Capacity");
            }
        }

        private bool _IsOverwriteChecked;
        public bool IsOverwriteChecked
        {
            get { return _IsOverwriteChecked; }
            set
            {
                _IsOverwriteChecked = value;
                RaisePropertyChanged("IsOverwriteChecked");
            }
        }

        private bool _IsStopChecked;
        public bool IsStopChecked
        {
            get { return _IsStopChecked; }
            set
            {
                _IsStopChecked = value;
                RaisePropertyChanged("IsStopChecked");
            }
        }

        private bool _IsTriggerEnabled;
        public bool IsTriggerEnabled
        {
            get { return _IsTriggerEnabled; }
            set
            {
                _IsTriggerEnabled = value;
                RaisePropertyChanged("IsTriggerEnabled");
            }
        }

        private bool _IsChannelRepeated;
        public bool IsChannelRepeated
        {
            get
            {
                return _IsChannelRepeated;
            }
            set
            {
                _IsChannelRepeated = value;
                RaisePropertyChanged("IsChannelRepeated");
            }
        }

        private bool _IsPathLengthExceeded;
        public bool IsPathLengthExceeded
        {
            get { return _IsPathLengthExceeded; }
            set
            {
                _IsPathLengthExceeded = value;
                RaisePropertyChanged("IsPathLengthExceeded");
            }
        }

        private List<ILogicalConditionItem<double>> _logicalConditionList = new List<ILogicalConditionItem<double>>();
        public List<ILogicalConditionItem<double>> LogicalConditionList
        {
            get
            {
                return this._logicalConditionList;
            }
            set
            {
                // The same list instance is kept, so anything already holding the getter's
                // reference sees the new contents. The list holds what each source item's Clone
                // call returns.
                this._logicalConditionList.Clear();
                foreach (var logicalCondition in value)
                {
                    this._logicalConditionList.Add((ILogicalConditionItem<double>)logicalCondition.Clone(logicalCondition));
                }
            }
        }

        private List<int> _ChannelList = new List<int>();
        public List<int> ChannelList
        {
            get
            {
                return this._ChannelList;
            }
            set
            {
                // Copies the integers into the existing list rather than keeping the caller's
                // list.
                this._ChannelList.Clear();
                this._ChannelList.AddRange(value);
            }
        }
        private ObservableCollection<EnumToMultiLanguage<PelreLin.DranoVel.ProjectFile.Latest.ConditionTriggerMode>> _SupportedTriggerModeList = new ObservableCollection<EnumToMultiLanguage<PelreLin.DranoVel.ProjectFile.Latest.ConditionTriggerMode>>();
        public ObservableCollection<EnumToMultiLanguage<PelreLin.DranoVel.ProjectFile.Latest.ConditionTriggerMode>> SupportedTriggerModeList
        {
            get { return this._SupportedTriggerModeList; }
        }
        public PelreLin.DranoVel.ProjectFile.Latest.ConditionTriggerMode TriggerMode { get; set; }

        public string FilePrefix { get; set; }
        public bool StopMonitoringAfterTrigger { get; set; }

        private ICommand cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                // The command is created on first access and then reused.
                return this.cancelCommand ?? (this.cancelCommand = DelegateCommandFactory.Create(this.OnCancel));
            }
        }

        private void OnCancel()
        {
            CloseEvent?.Invoke();
        }

        private ICommand okCommand;
        public ICommand OkCommand
        {
            get
            {
                return this.okCommand ?? (this.okCommand = DelegateCommandFactory.Create(this.OnOk, this.CanOkExecute));
            }
        }

        private bool CanOkExecute()
        {
            // The duplicate-channel check runs first and updates IsChannelRepeated each time. The
            // null test comes before IsPathTooLong because that method throws on null;
            // IsPathTooLong in turn updates IsPathLengthExceeded.
            return GetIsChannelRepeated() && FilePath != null && !IsPathTooLong(FilePath);
        }

        private void OnOk()
        {
            this.SaveSetting();
            CloseEvent?.Invoke();
        }

        private ICommand selectPathCommand;
        public ICommand SelectPathCommand
        {
            get
            {
                return this.selectPathCommand ?? (this.selectPathCommand = DelegateCommandFactory.Create(this.OnSelectPath));
            }
        }

        private void OnSelectPath()
        {
            // An empty SelectedPath leaves the dialog's start folder up to the dialog itself.
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog
            {
                SelectedPath = ""
            };

            // Cancelling the dialog or getting an empty selection leaves FilePath unchanged.
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(folderBrowserDialog.SelectedPath))
            {
                // If no write permission is found, a warning is shown and the current path is
                // kept.
                if (!CheckPathPrivilege(folderBrowserDialog.SelectedPath))
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_PATH_NEED_PRIVILEGE"), UIFrameworkManager.LanguageManager.GetString("BOP_WARNING"), null, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.Normal);
                    return;
                }
                // The setter calls EnsureEventFolder again. That second call changes nothing
                // because the last segment is already "Event".
                FilePath = EnsureEventFolder(folderBrowserDialog.SelectedPath);
            }
        }

        private bool CheckPathPrivilege(string path)
        {
            string currentUser = WindowsIdentity.GetCurrent().Name;
            try
            {
                // Both explicit and inherited rules are read, with identities given as SIDs so
                // they can be compared with the current token's group and owner SIDs.
                AuthorizationRuleCollection rules = Directory.GetAccessControl(path)
                    .GetAccessRules(true, true, typeof(SecurityIdentifier));

                
                WindowsIdentity currentIdentity = WindowsIdentity.GetCurrent();

                foreach (FileSystemAccessRule rule in rules)
                {
                    // A rule applies if its SID is one of the user's groups or the token owner.
                    if (currentIdentity.Groups.Contains(rule.IdentityReference) ||
                        currentIdentity.Owner.Equals(rule.IdentityReference))
                    {
                        
                        // Returns true on the first applicable Allow rule that includes every
                        // Write bit.
                        if ((rule.FileSystemRights & FileSystemRights.Write) == FileSystemRights.Write &&
                            rule.AccessControlType == AccessControlType.Allow)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            catch
            {
                // Any failure, such as a missing folder or access being refused while reading the
                // ACL, counts as no permission.
                return false;
            }
        }

        public TriggerSettingViewModel(IChannelLogical channelGroup, List<int> channelList)
        {
            // The group must be stored before Init runs because Init reads every value from it.
            this.channelGroup = channelGroup;
            this.ChannelList = channelList;
            Init();
        }

        private string eventFolderName = "Event";
        private string EnsureEventFolder(string folderPath)
        {
            // Path.GetFileName gives the last segment. "C:\Data\Event" is kept as is. "C:\Data"
            // and "C:\Data\" both become "C:\Data\Event", because the trailing separator gives an
            // empty last segment.
            if (Path.GetFileName(folderPath) != eventFolderName)
            {
                folderPath = Path.Combine(folderPath, eventFolderName);
            }
            return folderPath;
        }

        private bool IsPathValid(string path)
        {
            // Only checks that the path is absolute. It does not check that the folder exists or
            // can be written.
            return Path.IsPathRooted(path);
        }

        private bool IsDiskSpaceAvailable(string folderPath, long requiredSpace)
        {
            // Only the free space on the drive root is checked, not any quota on the folder
            // itself.
            // A root that is not a drive letter, such as a network share, cannot be checked and is
            // treated as having enough space.
            try
            {
                DriveInfo driveInfo = new DriveInfo(Path.GetPathRoot(folderPath));
                return driveInfo.AvailableFreeSpace >= requiredSpace;
            }
            catch (ArgumentException)
            {
                return true;
            }
        }

        private int maxSamplingPoints;
        private int minSamplingPoints;

        private IChannelLogical channelGroup;
        private void Init()
        {
            // LogicalConditionList goes through its setter, so the dialog edits cloned items.
            this.LogicalConditionList = this.channelGroup.LogicalConditionList;
            this.TriggerMode = this.channelGroup.TriggerMode;
            this.DataPercentAfterTrigger = this.channelGroup.DataRatioAfterTrigger;
            this.StopMonitoringAfterTrigger = this.channelGroup.StopMonitoringAfterTrigger;
            // Goes through the FilePath setter, so a stored folder that is not rooted leaves
            // FilePath null and OK disabled.
            this.FilePath = this.channelGroup.ChannelLogicalFolder;
            this.FilePrefix = this.channelGroup.ChannelLogicalPrefixWord;
            this.Capacity = this.channelGroup.ChannelLogicalFolderCapacityMb;
            // The bounds must be set before SamplePoints, because its setter clamps against them.
            // With this order reversed, both bounds would still be 0 and the clamp would give 0.
            this.maxSamplingPoints = this.channelGroup.MaxChannelLogicalSamplingPoints;
            this.minSamplingPoints = this.channelGroup.MinChannelLogicalSamplingPoints;
            this.SamplePoints = this.channelGroup.ChannelLogicalSamplingPoints;
            // Any overflow action other than STOP_RECORDING shows as not stopping.
            this.IsStopChecked = (this.channelGroup.ChannelLogicalFolderOverFlowAction == PelreLin.DranoVel.SignalIO.Channel.FolderOverFlowAction.STOP_RECORDING) ? true : false;
            this.IsTriggerEnabled = this.channelGroup.IsSupportChannelLogicalCondition;
            
            // The mode list is only appended to. It starts empty because Init runs once, from the
            // constructor.
            foreach (var mode in this.channelGroup.SupportedTriggerModeList)
            {
                this.SupportedTriggerModeList.Add(new EnumToMultiLanguage<PelreLin.DranoVel.ProjectFile.Latest.ConditionTriggerMode>(mode));
            }
        }

        private void SaveSetting()
        {
            // The cast to long comes before the multiplication. The maximum of 100000 MB gives
            // 104857600000 bytes, which would overflow int. A shortage only shows a warning, and
            // saving continues.
            if (!IsDiskSpaceAvailable(FilePath, (long)Capacity * 1024 * 1024))
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_RECORDER_SPACE_WARNING"), UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), "", MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.Normal);
            }
            this.channelGroup.LogicalConditionList = this.LogicalConditionList;
            // Pairs items from the group's list and the local list that have equal Index values,
            // and copies each local item's enable flag, logic operator, channel, comparison
            // operator and value onto the group's item.
            foreach (var joinItem in this.channelGroup.LogicalConditionList.Join(this.LogicalConditionList, item1 => item1.Index, item2 => item2.Index, (item1, item2) => new { item1, item2 }))
            {
                joinItem.item1.IsEnable = joinItem.item2.IsEnable;
                joinItem.item1.LogicOperator = joinItem.item2.LogicOperator;
                joinItem.item1.ChannelId = joinItem.item2.ChannelId;
                joinItem.item1.CompareOperator = joinItem.item2.CompareOperator;
                joinItem.item1.CompareValue = joinItem.item2.CompareValue;
            }
            this.channelGroup.TriggerMode = this.TriggerMode;
            this.channelGroup.DataRatioAfterTrigger = this.DataPercentAfterTrigger;
            this.channelGroup.StopMonitoringAfterTrigger = this.StopMonitoringAfterTrigger;
            this.channelGroup.ChannelLogicalFolder = this.FilePath;
            this.channelGroup.ChannelLogicalPrefixWord = this.FilePrefix;
            this.channelGroup.ChannelLogicalFolderCapacityMb = this.Capacity;
            this.channelGroup.ChannelLogicalSamplingPoints = this.SamplePoints;
            // The checkbox chooses between stopping and overwriting when the folder reaches
            // capacity.
            this.channelGroup.ChannelLogicalFolderOverFlowAction = this.IsStopChecked ? PelreLin.DranoVel.SignalIO.Channel.FolderOverFlowAction.STOP_RECORDING : PelreLin.DranoVel.SignalIO.Channel.FolderOverFlowAction.OVERWITE;
            this.channelGroup.IsSupportChannelLogicalCondition = this.IsTriggerEnabled;
        }

        public bool IsPathTooLong(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            // The budget leaves room for the prefix and a 34-character file name. A 200-character
            // path with a 30-character prefix gives 264, which is over 260 and counts as too long.
            bool isTooLong = path.Length + FilePrefix.Length + DEFAULT_FILE_NAME_LENGTH > MAX_PATH_LENGTH;
            // The result is also stored so the view can flag it. This happens whenever
            // CanOkExecute runs.
            IsPathLengthExceeded = isTooLong;
            return isTooLong;
        }

        private bool GetIsChannelRepeated()
        {
            var uniqueItems = new HashSet<int>();
            foreach (var item in LogicalConditionList)
            {
                // Disabled conditions are skipped. Enabled ones on channels 1, 2 and 1 fail at the
                // second 1, because HashSet.Add returns false for an id it already holds.
                if (item.IsEnable && !uniqueItems.Add(item.ChannelId))
                {
                    IsChannelRepeated = true;
                    return false;
                }
            }
            // A true return means no duplicate was found, which is the opposite of the flag set
            // here.
            IsChannelRepeated = false;
            return true;
        }
    }
}
