/*
 * Groups a list of VfdDeviceChannel objects for an oscilloscope view. It forwards the channels'
 * property changes and keeps a modified flag. It also evaluates logical conditions against
 * appended samples. When a channel's SourceSequence is set, DeviceChannelPropertyChanged hooks
 * OnSequenceChanged, which stores one boolean per condition and timestamp in _tmpResult under
 * _resultLock. CheckTotalConditionResult later drains the complete timestamps, combines them, and
 * moves a small state machine from WaitForTrigger through Capturing to raising ConditionTrigger.
 * ResetConditionResult, Reset or SetConditionEnable(true) must run first, because in status None
 * incoming samples are ignored. The class also builds output file names and writes and reads the
 * group as XML in a new and a legacy layout.
 */
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Channel;
using PelreLin.DranoVel.SignalIO.Sequence;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Vfd.Function.Oscilloscope
{
    public class VfdChannelGroup : IChannelLogical, IChannelLogicalCondition, IChannelRecorder, INotifyPropertyChanged
    {
        public const string XML_NODE_NAME = "ChannelGroup";

        /// <summary>
        /// Written with ToString by AppendXml and read back with Enum.Parse, so renaming a member
        /// stops saved files from loading.
        /// </summary>
        public enum VfdChannelGroupType
        {
            Default,
            Customize
        }

        /// <summary>
        /// None ignores incoming samples. WaitForTrigger looks for a true combined result.
        /// Capturing counts drained timestamps until the post-trigger share is reached.
        /// WaitForTriggerReset waits for a false combined result before arming again.
        /// </summary>
        private enum ConditionStatus
        {
            None,
            WaitForTrigger,
            Capturing,
            WaitForTriggerReset
        }

        /// <summary>
        /// Taken only around the per-condition reset in ResetConditionResult; the sample
        /// bookkeeping in OnSequenceChanged and CheckTotalConditionResult uses _resultLock instead.
        /// </summary>
        private readonly object _operateLock = new();

        /// <summary>
        /// Four slots with indices 1 to 4, with only the first enabled. The Index is the key inside
        /// each _tmpResult entry, so enabled conditions need distinct indices or their results
        /// overwrite each other.
        /// </summary>
        private readonly List<ILogicalConditionItem<double>> _logicalConditionList = new()
            {
                new LogicalConditionItem(1){IsEnable = true},
                new LogicalConditionItem(2),
                new LogicalConditionItem(3),
                new LogicalConditionItem(4)
            };

        private ConditionStatus _conditionStatus = ConditionStatus.None;
        /// <summary>
        /// Matches the four default slots; the legacy branch of ParseXml writes
        /// LogicalConditionList by position up to this bound.
        /// </summary>
        public int MaxConditionsNumber => 4;

        public bool IsSupportChannelLogicalCondition { get; set; } = true;
        public bool IsSupportChannelRecorder { get; set; } = true;

        public ConditionTriggerMode TriggerMode { get; set; }
        /// <summary>
        /// Builds a new list of every enum value on each read.
        /// </summary>
        public IList<ConditionTriggerMode> SupportedTriggerModeList =>
            Enum.GetValues(typeof(ConditionTriggerMode)).OfType<ConditionTriggerMode>().ToList();
        /// <summary>
        /// Percentage of ChannelLogicalSamplingPoints to drain after the trigger, in integer math:
        /// 100000 points at 50 gives 100000 * 50 / 100 = 50000 timestamps.
        /// </summary>
        public int DataRatioAfterTrigger { get; set; } = 50;
        public bool StopMonitoringAfterTrigger { get; set; }
        public List<ILogicalConditionItem<double>> LogicalConditionList
        {
            get => _logicalConditionList;
            // Copies the items into the existing readonly list instead of replacing it, so the
            // same list instance stays in use by this class.
            set
            {
                _logicalConditionList.Clear();
                _logicalConditionList.AddRange(value);
            }
        }

        public string ChannelLogicalFolder { get; set; } = @"D:\Event";
        public string ChannelRecorderFolder { get; set; } = @"D:\Recorder";
        public string ChannelLogicalPrefixWord { get; set; } = "PrefixWord";
        public string ChannelRecorderPrefixWord { get; set; } = "PrefixWord";
        /// <summary>
        /// Null until UpdateChannelRecorderSubDir or LoadChannelData sets it;
        /// CreateChannelRecorderFileName passes it to Path.Combine, which throws on a null
        /// argument.
        /// </summary>
        public string ChannelRecorderSubDir { get; set; }
        public int ChannelLogicalFolderCapacityMb { get; set; } = 100;
        public int ChannelRecorderFolderCapacityMb { get; set; } = 100;
        public FolderOverFlowAction ChannelLogicalFolderOverFlowAction { get; set; }
        public FolderOverFlowAction ChannelRecorderFolderOverFlowAction { get; set; }
        public int ChannelLogicalSamplingPoints { get; set; } = 100000;

        /// <summary>
        /// These bounds are stored, copied and serialized, but this class does not clamp
        /// ChannelLogicalSamplingPoints to them.
        /// </summary>
        public int MinChannelLogicalSamplingPoints { get; set; } = 10000;


        public int MaxChannelLogicalSamplingPoints { get; set; } = 100000;

        public int ChannelRecorderSamplingPoints { get; set; } = 100000;

        public int MinChannelRecorderSamplingPoints { get; set; } = 10000;

        public int MaxChannelRecorderSamplingPoints { get; set; } = 100000;

        private readonly object _resultLock = new();
        /// <summary>
        /// Outer key is a sample timestamp and inner key is a condition Index.
        /// CheckTotalConditionResult treats First() as the next entry to handle and remove.
        /// </summary>
        private FifoDictionary<TimeSpan, Dictionary<int, bool>> _tmpResult = new();
        /// <summary>
        /// Counts the entries drained by CheckTotalConditionResult; it is zeroed on entering
        /// Capturing, so it then measures post-trigger data.
        /// </summary>
        private int _captureCount;

        public event EventHandler<TriggerEventArgs<TimeSpan>> ConditionTrigger;
        /// <summary>
        /// Arms detection and clears each condition's own state. Entries already waiting in
        /// _tmpResult are left in place.
        /// </summary>
        public void ResetConditionResult()
        {
            _captureCount = 0;
            _conditionStatus = ConditionStatus.WaitForTrigger;
            lock (_operateLock)
                LogicalConditionList.ForEach(x => x.ResetConditionResult());
        }

        /// <summary>
        /// Reached through the handler attached in DeviceChannelPropertyChanged, with channelId set
        /// to the channel's Index. Only Append changes on an XySequence&lt;TimeSpan, double&gt; are
        /// recorded, and only while detection is armed and supported.
        /// </summary>
        private void OnSequenceChanged(int channelId, object sender, SequenceChangedEventArgs e)
        {
            if (_conditionStatus == ConditionStatus.None) return;
            if (!IsSupportChannelLogicalCondition) return;
            if (sender is not XySequence<TimeSpan, double> sequence) return;
            if (e.SequenceChangedAction != SequenceChangedAction.Append) return;

            // Every enabled condition bound to this channel is evaluated. Results are keyed by
            // condition index, so each condition contributes at most one result per timestamp.
            var conditions = LogicalConditionList.Where(x => x.ChannelId == channelId && x.IsEnable).ToList();
            // Timestamps from channels with no enabled condition never enter _tmpResult, so they
            // cannot be counted or drained.
            if (conditions.Count == 0) return;

            // For ChangeStartIndex 10 and ChangeCount 3, samples 10, 11 and 12 are read. The lock
            // is taken per sample, so CheckTotalConditionResult can run between samples of one
            // batch.
            for (var i = 0; i < e.ChangeCount; i++)
                lock (_resultLock)
                {
                    var x = sequence.GetX(e.ChangeStartIndex + i);
                    // Several channels can append the same timestamp and share this entry. The
                    // entry is complete once it holds as many results as there are enabled
                    // conditions.
                    if (!_tmpResult.ContainsKey(x))
                        _tmpResult.Add(x, new Dictionary<int, bool>());

                    foreach (var condition in conditions)
                        _tmpResult[x][condition.Index] = condition.CheckCondition(sequence.GetY(e.ChangeStartIndex + i));
                }
        }

        /// <summary>
        /// Runs while any entry is complete, and consumes the oldest entry on each pass. If the
        /// oldest entry is still incomplete but a later one is complete, the oldest is removed
        /// without being combined, and it still counts toward _captureCount.
        /// </summary>
        public void CheckTotalConditionResult()
        {
            lock (_resultLock)
            {
                while (_tmpResult.Any(x => x.Value.Count == LogicalConditionList.Count(y => y.IsEnable)))
                {
                    _captureCount++;

                    if (_conditionStatus == ConditionStatus.Capturing)
                    {
                        // Fires after the target count is reached, for example on the 50000th
                        // drained entry when the target is 50000. The reported time is the key of
                        // the entry being drained at that moment, not the time the combined result
                        // turned true.
                        if (_captureCount >= (ChannelLogicalSamplingPoints * DataRatioAfterTrigger) / 100)
                        {
                            ConditionTrigger?.Invoke(this,
                                new TriggerEventArgs<TimeSpan>(_tmpResult.First().Key, TriggerMode));
                            // OneTime moves to None, so OnSequenceChanged stops recording. Any
                            // other mode waits for a false combined result before arming again, so
                            // a condition that stays true does not fire repeatedly.
                            if (TriggerMode == ConditionTriggerMode.OneTime)
                                SetConditionStatus(ConditionStatus.None);
                            else
                                SetConditionStatus(ConditionStatus.WaitForTriggerReset);
                        }
                    }
                    else if (_tmpResult.First().Value.Count == LogicalConditionList.Count(y => y.IsEnable))
                    {
                        var result = _tmpResult.First().Value;

                        // Combines left to right with no precedence. The first enabled result
                        // seeds the value, and each later condition's LogicOperator joins its
                        // result to the running value; the first condition's own operator is not
                        // used. For A true, then B false with Or, then C false with And, the
                        // result is (true | false) & false = false. An operator other than And or
                        // Or leaves the running value unchanged.
                        bool? totalResult = null;
                        foreach (var condition in LogicalConditionList.Where(y => y.IsEnable))
                            if (totalResult == null)
                                totalResult = result[condition.Index];
                            else
                                switch (condition.LogicOperator)
                                {
                                    case ConditionLogicType.And:
                                        totalResult &= result[condition.Index];
                                        break;
                                    case ConditionLogicType.Or:
                                        totalResult |= result[condition.Index];
                                        break;
                                }

                        // In WaitForTriggerReset a true result changes nothing; the group keeps
                        // waiting for a false one.
                        if (totalResult != null && totalResult.Value)
                        {
                            if (_conditionStatus == ConditionStatus.WaitForTrigger)
                            {
                                _captureCount = 0; //reset capture count
                                SetConditionStatus(ConditionStatus.Capturing);
                            }
                        }
                        else
                        {
                            // A false result in WaitForTrigger changes nothing; only
                            // WaitForTriggerReset is re-armed here.
                            if (_conditionStatus == ConditionStatus.WaitForTriggerReset)
                                SetConditionStatus(ConditionStatus.WaitForTrigger);
                        }
                    }

                    // Removal happens in every branch, so each pass shrinks _tmpResult by one
                    // entry and the loop ends when no complete entry is left.
                    _tmpResult.Remove(_tmpResult.First().Key);
                }
            }



        }

        /// <summary>
        /// Unlike ResetConditionResult, this leaves _captureCount and each condition's own state as
        /// they are.
        /// </summary>
        public void SetConditionEnable(bool enable)
        {
            _conditionStatus = enable ? ConditionStatus.WaitForTrigger : ConditionStatus.None;
        }

        private void SetConditionStatus(ConditionStatus status)
        {
            _conditionStatus = status;
        }

        /// <summary>
        /// Name pattern is prefix, local time to the millisecond, trigger mode, then ".scpapp". Two
        /// calls in the same millisecond with the same mode give the same path.
        /// </summary>
        public string CreateChannelLogicalFileName()
        {
            return Path.Combine(ChannelLogicalFolder,
                $@"{ChannelLogicalPrefixWord}_{DateTime.Now:yyyyMMdd_HHmmss_fff}_{TriggerMode}{".scpapp"}");
        }

        public string CreateChannelRecorderFileName()
        {
            // Puts the file under ChannelRecorderFolder/ChannelRecorderSubDir, with a "_Record"
            // suffix instead of the trigger mode.
            return Path.Combine(ChannelRecorderFolder, ChannelRecorderSubDir,
                $@"{ChannelRecorderPrefixWord}_{DateTime.Now:yyyyMMdd_HHmmss_fff}_Record{".scpapp"}");
        }

        public void UpdateChannelRecorderSubDir()
        {
            // The time is kept to the second, so files from one session share the folder until
            // this is called again.
            ChannelRecorderSubDir = $@"{ChannelRecorderPrefixWord}_{DateTime.Now:yyyyMMdd_HHmmss}";
        }

        /// <summary>
        /// This setter and the name and type setters below it raise PropertyChanged only on a real
        /// change; through OnPropertyChanged that also sets IsModified.
        /// </summary>
        public string Name
        {
            get => name;
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }

        public string NameCht
        {
            get => nameCht;
            set
            {
                if (nameCht != value)
                {
                    nameCht = value;
                    OnPropertyChanged(nameof(NameCht));
                }
            }
        }

        public string NameChs
        {
            get => nameChs;
            set
            {
                if (nameChs != value)
                {
                    nameChs = value;
                    OnPropertyChanged(nameof(NameChs));
                }
            }
        }

        /// <summary>
        /// Kept equal to the channel count by the constructors, AddChannel and LoadChannelData.
        /// </summary>
        public int ChannelNumber => channelNumber;

        public VfdChannelGroupType ChannelGroupType
        {
            get => channelGroupType;
            set
            {
                if (channelGroupType != value)
                {
                    channelGroupType = value;
                    OnPropertyChanged(nameof(ChannelGroupType));
                }
            }
        }

        public IEnumerable<VfdDeviceChannel> DeviceChannels => deviceChannels;

        /// <summary>
        /// PropertyChanged is raised only when the value changes, but GroupModified is raised on
        /// every assignment of true, even when the flag was already true. Assigning false never
        /// raises GroupModified.
        /// </summary>
        public bool IsModified
        {
            get => isModified;
            set
            {
                if (isModified != value)
                {
                    isModified = value;
                    OnPropertyChanged(nameof(IsModified));
                }

                if (value)
                {
                    GroupModified?.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// True only when every channel reports CanRun; an empty group gives true.
        /// </summary>
        public bool CanRun
        {
            get
            {
                var ableVali = true;
                for (var i = deviceChannels.Count - 1; i >= 0; i--)
                {
                    if (deviceChannels[i].CanRun == false)
                    {
                        ableVali = false;
                        break;
                    }
                }

                return ableVali;
            }
        }

        /// <summary>
        /// False as soon as a channel has no SelectedMNTRDefaultItem or that item's MNTRItem is
        /// null; an empty group gives true.
        /// </summary>
        public bool MNTR_Has_Addr
        {
            get
            {
                var hasAddr = true;
                for (var i = 0; i < deviceChannels.Count; ++i)
                {
                    if (deviceChannels[i].SelectedMNTRDefaultItem != null)
                    {
                        if (deviceChannels[i].SelectedMNTRDefaultItem.MNTRItem == null)
                        {
                            hasAddr = false;
                            break;
                        }
                    }
                    else
                    {
                        hasAddr = false;
                        break;
                    }
                }

                return hasAddr;
            }
        }

        public event EventHandler MonitorItemGroupChanged;
        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangedEventHandler ChannelsPropertyChanged;
        public event EventHandler ConditionSatisfied;
        public event EventHandler GroupModified;

        private string name;
        private string nameCht;
        private string nameChs;
        private int channelNumber;
        protected List<VfdDeviceChannel> deviceChannels;

        private VfdChannelGroupType channelGroupType;
        private bool isModified;

        /// <summary>
        /// Eight colours used in rotation. The public constructor gives list position i the colour
        /// i % 8, so the ninth channel (i = 8) is Red again. AddChannel uses the 1-based Index
        /// instead, so Default1 gets Blue.
        /// </summary>
        private readonly Color[] defaultColors = new[]
        {
            Color.Red,
            Color.Blue,
            Color.Green,
            Color.Yellow,
            Color.Purple,
            Color.Pink,
            Color.Gray,
            Color.Orange
        };

        /// <summary>
        /// Creates channelNumber General channels with Index 1 to n, named as the group name plus
        /// "_CH1" up to "_CHn". It then gives them the rotation colours and subscribes to their
        /// changes.
        /// </summary>
        public VfdChannelGroup(string name, string nameCht, string nameChs, int channelNumber, VfdChannelGroupType channelGroupType)
        {
            this.name = name;
            this.nameCht = nameCht;
            this.nameChs = nameChs;
            this.channelNumber = channelNumber;
            deviceChannels = new List<VfdDeviceChannel>();
            for (var i = 0; i < channelNumber; i++)
            {
                var deviceChannel = new VfdDeviceChannel(i + 1, name + "_CH" + (i + 1), VfdDeviceChannel.VfdDeviceDataType.General);
                deviceChannels.Add(deviceChannel);
            }

            SetupChannelColor();
            SetupChannelEvent();
        }

        /// <summary>
        /// Stores the caller's list itself, so later changes made through that list are seen here.
        /// Because ChannelGroupType is assigned through the property, a non-Default type makes the
        /// new group start with IsModified true.
        /// </summary>
        internal VfdChannelGroup(string name, string nameCht, string nameChs, VfdChannelGroupType channelGroupType,
            List<VfdDeviceChannel> deviceChannels, bool useDefaultColor)
        {
            this.name = name;
            this.nameCht = nameCht;
            this.nameChs = nameChs;
            this.channelNumber = deviceChannels.Count;
            ChannelGroupType = channelGroupType;
            this.deviceChannels = deviceChannels;
            // ParseXml passes false so colours read from the file are kept.
            if (useDefaultColor)
                SetupChannelColor();
            SetupChannelEvent();
        }

        public void SetScopeInformation(VfdOscilloscopeInformation scopeInformation)
        {
            foreach (var channel in deviceChannels) channel.SetScopeInformation(scopeInformation);
        }

        /// <summary>
        /// Relies on ChannelNumber equalling the list count, which both constructors ensure before
        /// this call.
        /// </summary>
        private void SetupChannelColor()
        {
            for (var i = 0; i < ChannelNumber; i++)
                deviceChannels[i].Color = defaultColors[i % defaultColors.Count()];
        }

        /// <summary>
        /// Without this subscription, setting a channel's SourceSequence would not hook
        /// OnSequenceChanged, and channel edits would not reach ChannelsPropertyChanged or
        /// IsModified.
        /// </summary>
        private void SetupChannelEvent()
        {
            foreach (var channel in deviceChannels)
                channel.PropertyChanged += DeviceChannelPropertyChanged;
        }

        /// <summary>
        /// Detaches only the channel handler; the handlers attached to channel sequences inside
        /// DeviceChannelPropertyChanged stay attached.
        /// </summary>
        private void ReleaseChannelEvent()
        {
            foreach (var channel in deviceChannels)
                channel.PropertyChanged -= DeviceChannelPropertyChanged;
        }

        #region function
        /// <summary>
        /// Besides resetting the channels, this arms condition detection, even when it was
        /// previously in None.
        /// </summary>
        public void Reset()
        {
            foreach (var channel in deviceChannels)
                channel.Reset();
            ResetConditionResult();
        }

        /// <summary>
        /// Copying raises channel change events that set IsModified, so the flag is cleared only
        /// after the copy. The empty-name notification then tells binders that every property
        /// changed, and OnPropertyChanged skips IsModified for an empty name.
        /// </summary>
        public void Load(VfdChannelGroup channelGroup)
        {
            LoadChannelData(channelGroup);

            IsModified = false;

            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Channels are copied by position for the source's channel count, so this group must hold
        /// at least that many channels. Live readings (NowValue, Max) are zeroed rather than
        /// copied. Checker settings are copied only when both this channel and the source channel
        /// have a checker.
        /// </summary>
        private void LoadChannelData(VfdChannelGroup channelGroup)
        {
            // Fields are written directly, so no change events fire for them here; the final
            // notification in Load covers them.
            name = channelGroup.Name;
            channelNumber = channelGroup.ChannelNumber;
            channelGroupType = channelGroup.channelGroupType;
            for (var i = 0; i < channelNumber; i++)
            {
                deviceChannels[i].NowValue = 0.0;
                deviceChannels[i].Max = 0;
                deviceChannels[i].DeviceDataType = channelGroup.deviceChannels[i].DeviceDataType;
                deviceChannels[i].ValueType = channelGroup.deviceChannels[i].ValueType;
                deviceChannels[i].PreAddressText = channelGroup.deviceChannels[i].PreAddressText;
                deviceChannels[i].AddressText = channelGroup.deviceChannels[i].AddressText;
                deviceChannels[i].DriverOperationName = channelGroup.deviceChannels[i].DriverOperationName;
                deviceChannels[i].ParameterItem = channelGroup.deviceChannels[i].ParameterItem;
                deviceChannels[i].ParameterSubItem = channelGroup.deviceChannels[i].ParameterSubItem;
                deviceChannels[i].IsEnable = channelGroup.deviceChannels[i].IsEnable;
                deviceChannels[i].Name = channelGroup.deviceChannels[i].Name;
                deviceChannels[i].Color = channelGroup.deviceChannels[i].Color;
                deviceChannels[i].LineThickness = channelGroup.deviceChannels[i].LineThickness;
                deviceChannels[i].LineType = channelGroup.deviceChannels[i].LineType;
                deviceChannels[i].Description = channelGroup.deviceChannels[i].Description;
                deviceChannels[i].Gain = channelGroup.deviceChannels[i].Gain;
                deviceChannels[i].SelectedMNTRDefaultItem = channelGroup.deviceChannels[i].SelectedMNTRDefaultItem;
                if (deviceChannels[i].ValueChecker != null && channelGroup.deviceChannels[i].ValueChecker != null)
                {
                    deviceChannels[i].ValueChecker.CompareOperatorType = channelGroup.deviceChannels[i].ValueChecker.CompareOperatorType;
                    deviceChannels[i].ValueChecker.StopCondCaptureType = channelGroup.deviceChannels[i].ValueChecker.StopCondCaptureType;
                    deviceChannels[i].ValueChecker.CompareYValue = channelGroup.deviceChannels[i].ValueChecker.CompareYValue;
                    deviceChannels[i].ValueChecker.CompareYValue_2 = channelGroup.deviceChannels[i].ValueChecker.CompareYValue_2;
                    deviceChannels[i].ValueChecker.DelayCount = channelGroup.deviceChannels[i].ValueChecker.DelayCount;
                    deviceChannels[i].ValueChecker.DelayTime = channelGroup.deviceChannels[i].ValueChecker.DelayTime;
                    deviceChannels[i].ValueChecker.IsEnable = channelGroup.deviceChannels[i].ValueChecker.IsEnable;
                }
            }

            ChannelLogicalFolder = channelGroup.ChannelLogicalFolder;
            ChannelLogicalPrefixWord = channelGroup.ChannelLogicalPrefixWord;
            ChannelLogicalFolderCapacityMb = channelGroup.ChannelLogicalFolderCapacityMb;
            ChannelLogicalFolderOverFlowAction = channelGroup.ChannelLogicalFolderOverFlowAction;
            ChannelLogicalSamplingPoints = channelGroup.ChannelLogicalSamplingPoints;
            MinChannelLogicalSamplingPoints = channelGroup.MinChannelLogicalSamplingPoints;
            MaxChannelLogicalSamplingPoints = channelGroup.MaxChannelLogicalSamplingPoints;
            DataRatioAfterTrigger = channelGroup.DataRatioAfterTrigger;
            ChannelRecorderFolder = channelGroup.ChannelRecorderFolder;
            ChannelRecorderSubDir = channelGroup.ChannelRecorderSubDir;
            ChannelRecorderFolderCapacityMb = channelGroup.ChannelRecorderFolderCapacityMb;
            ChannelRecorderFolderOverFlowAction = channelGroup.ChannelRecorderFolderOverFlowAction;
            ChannelRecorderSamplingPoints = channelGroup.ChannelRecorderSamplingPoints;
            IsSupportChannelLogicalCondition = channelGroup.IsSupportChannelLogicalCondition;
            TriggerMode = channelGroup.TriggerMode;
            StopMonitoringAfterTrigger = channelGroup.StopMonitoringAfterTrigger;
            // Goes through the setter, so this group's list ends up holding the same item objects
            // as the source group.
            LogicalConditionList = channelGroup.LogicalConditionList;
        }

        /// <summary>
        /// Writes the attributes that ParseXml requires, plus a Channels element with one entry per
        /// channel. ParseXml checks that the entry count against ChannelNumber.
        /// </summary>
        public void AppendXml(XElement source)
        {
            source.Add(new XAttribute("Name", Name));
            source.Add(new XAttribute("NameCht", NameCht));
            source.Add(new XAttribute("NameChs", NameChs));
            source.Add(new XAttribute("ChannelNumber", ChannelNumber));
            source.Add(new XAttribute("ChannelGroupType", ChannelGroupType.ToString()));
            var channels = new XElement("Channels");
            var vfdDeviceChannels = DeviceChannels.ToList();
            for (var i = 0; i < vfdDeviceChannels.Count; i++) channels.Add(VfdDeviceChannel.CreateChannelXml(vfdDeviceChannels[i]));
            var channelCondition = new XElement(@"ChannelLogicalCondition");
            AppendConditionXml(channelCondition);
            source.Add(channels);
            source.Add(channelCondition);
        }

        /// <summary>
        /// XAttribute writes bools and doubles in invariant XML form, which matches
        /// Convert.ToBoolean and the InvariantCulture parse in ParserConditionXml. That parser
        /// reads back IsEnable, TriggerMode, ChannelLogicalSamplingPoints, DataRatioAfterTrigger,
        /// StopMonitoringAfterTrigger and the items.
        /// </summary>
        private void AppendConditionXml(XElement source)
        {
            source.Add(new XAttribute("IsEnable", IsSupportChannelLogicalCondition));
            source.Add(new XAttribute("MaxConditionsNumber", MaxConditionsNumber));
            source.Add(new XAttribute("TriggerMode", TriggerMode));
            source.Add(new XAttribute("ChannelLogicalSamplingPoints", ChannelLogicalSamplingPoints));
            source.Add(new XAttribute("MinChannelLogicalSamplingPoints", MinChannelLogicalSamplingPoints));
            source.Add(new XAttribute("MaxChannelLogicalSamplingPoints", MaxChannelLogicalSamplingPoints));
            source.Add(new XAttribute("DataRatioAfterTrigger", DataRatioAfterTrigger));
            source.Add(new XAttribute("StopMonitoringAfterTrigger", StopMonitoringAfterTrigger));

            for (var i = 0; i < LogicalConditionList.Count; i++)
            {
                var item = new XElement("ConditionItem");
                item.Add(new XAttribute("Index", LogicalConditionList[i].Index));
                item.Add(new XAttribute("IsEnable", LogicalConditionList[i].IsEnable));
                item.Add(new XAttribute("LogicOperator", LogicalConditionList[i].LogicOperator));
                item.Add(new XAttribute("ChannelId", LogicalConditionList[i].ChannelId));
                item.Add(new XAttribute("CompareOperator", LogicalConditionList[i].CompareOperator));
                item.Add(new XAttribute("CompareValue", LogicalConditionList[i].CompareValue));
                source.Add(item);
            }
        }

        /// <summary>
        /// A Channels child selects the new layout; DeviceChannel elements directly under the
        /// source select the legacy one; with neither, the result is null. A missing Name, NameCht,
        /// NameChs, ChannelNumber or ChannelGroupType attribute throws, and so does a channel count
        /// that differs from ChannelNumber.
        /// </summary>
        public static VfdChannelGroup ParseXml(XElement source, bool isEngineeringModeFix = false)
        {
            var vfdChannelGroupName = source.Attribute("Name").Value;
            var vfdChannelGroupNameCht = source.Attribute("NameCht").Value;
            var vfdChannelGroupNameChs = source.Attribute("NameChs").Value;
            var channelNumber = Convert.ToInt32(source.Attribute("ChannelNumber").Value);
            var channelGroupType = (VfdChannelGroupType)Enum.Parse(typeof(VfdChannelGroupType), source.Attribute("ChannelGroupType").Value);
            var channels = source.Element("Channels");
            var chsInside = source.Elements("DeviceChannel");

            if (channels != null) /*New Schema*/
            {
                var channelCollection = channels.Elements("Channel");
                if (channelCollection.Count() != channelNumber) throw new Exception("Load Error");
                var deviceChannels = new List<VfdDeviceChannel>();
                foreach (var c in channelCollection)
                    deviceChannels.Add(VfdDeviceChannel.ParserChannelXml(c, false));
                var chGp = new VfdChannelGroup(vfdChannelGroupName, vfdChannelGroupNameCht, vfdChannelGroupNameChs,
                    channelGroupType, deviceChannels, false);
                // Without a condition element, the group keeps the default four slots with only
                // the first enabled.
                var cha = source.Element("ChannelLogicalCondition");

                if (cha != null)
                    ParserConditionXml(chGp, cha);

                return chGp;
            }
            else if (chsInside.Count() > 0) //legacy
            {
                var deviceChannels = new List<VfdDeviceChannel>();
                foreach (var c in chsInside)
                    deviceChannels.Add(VfdDeviceChannel.ParserXml(c, isEngineeringModeFix));

                if (deviceChannels.Count != channelNumber) throw new Exception("Load Error");

                var chGp = new VfdChannelGroup(vfdChannelGroupName, vfdChannelGroupNameCht, vfdChannelGroupNameChs,
                    channelGroupType, deviceChannels, false);

                // The legacy layout has no condition list, so one is built from the channels'
                // value checkers. Each enabled channel that has a checker fills the next slot,
                // joined with Or, up to MaxConditionsNumber; later channels are ignored. With
                // channels 1 to 3 and channel 2 disabled, slot 1 takes channel 1 and slot 2 takes
                // channel 3. Slots that are not reached keep their defaults.
                var channelConditionIdx = 0;
                foreach (var c in chGp.DeviceChannels)
                {
                    if (channelConditionIdx >= chGp.MaxConditionsNumber) break;
                    if (c.ValueChecker == null || !c.IsEnable) continue;
                    
                    chGp.LogicalConditionList[channelConditionIdx].IsEnable = c.ValueChecker.IsEnable;
                    chGp.LogicalConditionList[channelConditionIdx].ChannelId = c.Index;
                    chGp.LogicalConditionList[channelConditionIdx].LogicOperator = ConditionLogicType.Or;
                    chGp.LogicalConditionList[channelConditionIdx].CompareOperator = c.ValueChecker.CompareOperatorType;
                    chGp.LogicalConditionList[channelConditionIdx].CompareValue = c.ValueChecker.CompareYValue;
                    channelConditionIdx++;
                }
                
                return chGp;
            }

            return null;
        }

        /// <summary>
        /// Clears the default slots and adds one item per ConditionItem element, so the list can
        /// end up shorter or longer than four. A missing attribute or an unparsable value throws.
        /// </summary>
        private static void ParserConditionXml(IChannelLogical channelGroup, XElement conditionXml)
        {
            ((IChannelLogicalCondition)channelGroup).IsSupportChannelLogicalCondition = Convert.ToBoolean(conditionXml.Attribute("IsEnable").Value);
            ((IChannelLogicalCondition)channelGroup).TriggerMode = (ConditionTriggerMode)Enum.Parse(typeof(ConditionTriggerMode), conditionXml.Attribute("TriggerMode").Value);
            channelGroup.ChannelLogicalSamplingPoints = Convert.ToInt32(conditionXml.Attribute("ChannelLogicalSamplingPoints").Value);
            channelGroup.DataRatioAfterTrigger = Convert.ToInt32(conditionXml.Attribute("DataRatioAfterTrigger").Value);
            ((IChannelLogicalCondition)channelGroup).StopMonitoringAfterTrigger = Convert.ToBoolean(conditionXml.Attribute("StopMonitoringAfterTrigger").Value);
            ((IChannelLogicalCondition)channelGroup).LogicalConditionList.Clear();
            foreach (var conditionItem in conditionXml.Elements("ConditionItem"))
            {
                // Taken from the file as is; it becomes the key for this condition's results in
                // _tmpResult.
                var index = Convert.ToInt32(conditionItem.Attribute("Index").Value);
                ((IChannelLogicalCondition)channelGroup).LogicalConditionList.Add(new LogicalConditionItem(index)
                {
                    IsEnable = Convert.ToBoolean(conditionItem.Attribute("IsEnable").Value),
                    LogicOperator = (ConditionLogicType)Enum.Parse(typeof(ConditionLogicType), conditionItem.Attribute("LogicOperator").Value),
                    ChannelId = Convert.ToInt32(conditionItem.Attribute("ChannelId").Value),
                    CompareOperator = (ValueCheckerOperatorType)Enum.Parse(typeof(ValueCheckerOperatorType), conditionItem.Attribute("CompareOperator").Value),
                    CompareValue = Convert.ToDouble(conditionItem.Attribute("CompareValue").Value, CultureInfo.InvariantCulture)
                });
            }
        }

        /// <summary>
        /// Uses the lowest n from 1 up to the highest channel Index for which neither the name
        /// "Default" + n nor the Index n is used, otherwise max + 1. For example, Index 1..3 with
        /// names Default1, Default3 and X gives 4. The match is on Name and Index, while the bound
        /// comes from Index.
        /// </summary>
        public VfdDeviceChannel AddChannel()
        {
            // An empty group skips the search and uses 1.
            var index = 1;

            if (deviceChannels.Count > 0)
            {
                var max = deviceChannels.Max(x => x.Index);

                while (index <= max)
                {
                    if (!deviceChannels.Exists(x => x.Name == ("Default" + index) || x.Index == index))
                        break;
                    index++; //next try
                }
            }

            var channel = new VfdDeviceChannel(index, "Default" + index, VfdDeviceChannel.VfdDeviceDataType.MNTR_Default);
            deviceChannels.Add(channel);
            // Keeps channelNumber equal to the list count, which SetupChannelColor and
            // serialization rely on.
            channelNumber++;
            // Subscribed here because SetupChannelEvent ran only for the channels present at
            // construction.
            channel.PropertyChanged += DeviceChannelPropertyChanged;

            channel.Color = defaultColors[index % defaultColors.Count()];
            return channel;
        }



        /// <summary>
        /// Takes a 0-based list position, not a channel Index; out-of-range values throw from the
        /// list indexer.
        /// </summary>
        public VfdDeviceChannel GetDeviceChannel(int index)
        {
            return deviceChannels[index];
        }
        #endregion

        #region event
        /// <summary>
        /// Any named change except IsModified marks the group modified. Skipping IsModified
        /// prevents the setter from recursing into itself, and skipping the empty name lets Load
        /// refresh binders without setting the flag.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            if (propertyName != string.Empty && propertyName != nameof(IsModified))
                IsModified = true;
        }

        protected void DeviceChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is VfdDeviceChannel deviceChannel)
            {
                // Each SourceSequence assignment adds a new handler that captures this channel, so
                // OnSequenceChanged receives its Index. The cast throws if the sequence does not
                // derive from SequenceBase, and earlier sequences keep their handlers.
                if (e.PropertyName == nameof(VfdDeviceChannel.SourceSequence))
                {
                    ((SequenceBase)deviceChannel.SourceSequence).SequenceChanged += (s, ee) =>
                    {
                        OnSequenceChanged(deviceChannel.Index, s, ee);
                    };
                }
            }

            // Forwarded with the channel as sender, and any channel change, including a new
            // sequence, marks the group modified.
            ChannelsPropertyChanged?.Invoke(sender, e);
            IsModified = true;
        }

        #endregion
    }
}
