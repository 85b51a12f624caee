/*
 * Keeps a named, typed group of oscilloscope device channels and relays their PropertyChanged and
 * ConditionSatisfied events while each channel is a member. Any change to the group or to a member
 * channel sets IsModified, and every time IsModified is set to true, GroupModified is raised.
 * Channels can be added, removed, reset and copied from another group, and the group is saved to
 * and built from XML or the latest project structure. When a group is built from a file, channels
 * whose data type is not supported go to a separate out list, and channels with duplicate names
 * get the first free "ChannelN" name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.SignalIO.Sequence;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// Plc channel group.
    /// </summary>
    public class PlcChannelGroup : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The xml node name.
        /// </summary>
        public const string XML_NODE_NAME = "ChannelGroup";

        /// <summary>
        /// The default name.
        /// </summary>
        public const string DEFAULT_NAME = "Default_1";

        /// <summary>
        /// Color order
        /// </summary>
        private Color[] defaultColors =
        {
            Color.Red,
            Color.Blue,
            Color.Green,
            Color.Yellow,
            Color.Purple,
            Color.Pink,
            Color.Gray,
            Color.Orange,
            Color.AliceBlue,
            Color.BlueViolet,
            Color.Brown,
            Color.BurlyWood,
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
        /// The device channel.
        /// </summary>
        protected List<PlcDeviceChannel> deviceChannels;

        /// <summary>
        /// The name in enu.
        /// </summary>
        private string name;

        /// <summary>
        /// The name in cht.
        /// </summary>
        private string nameCht;

        /// <summary>
        /// The name in chs.
        /// </summary>
        private string nameChs;

        /// <summary>
        /// The channel group type.
        /// </summary>
        private ChannelGroupType channelGroupType;
        
        /// <summary>
        /// The is modified.
        /// </summary>
        private bool isModified;

        /// <summary>
        /// Stored by SetScopeInformation and passed to the channels present at that call;
        /// AddDeviceChannel does not pass it to channels added later.
        /// </summary>
        private PlcOscilloscopeInformation scopeInformation;

        #region Property

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                // Raises PropertyChanged only when the value really changes, and OnPropertyChanged
                // then marks the group modified. NameCht, NameChs and ChannelGroupType follow the
                // same pattern.
                if (this.name != value)
                {
                    this.name = value;
                    this.OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets or sets the name cht.
        /// </summary>
        public string NameCht
        {
            get
            {
                return this.nameCht;
            }

            set
            {
                if (this.nameCht != value)
                {
                    this.nameCht = value;
                    this.OnPropertyChanged("NameCht");
                }
            }
        }

        /// <summary>
        /// Gets or sets the name chs.
        /// </summary>
        public string NameChs
        {
            get
            {
                return this.nameChs;
            }

            set
            {
                if (this.nameChs != value)
                {
                    this.nameChs = value;
                    this.OnPropertyChanged("NameChs");
                }
            }
        }

        /// <summary>
        /// Gets the channel count.
        /// </summary>
        public int ChannelNumber
        {
            get
            {
                // Returns 0 instead of throwing when the list is null. The internal constructor
                // stores whatever list it is given, so the list can be null.
                if (this.deviceChannels == null)
                {
                    return 0;
                }

                return this.deviceChannels.Count;
            }
        }

        /// <summary>
        /// Gets or sets the channel group type.
        /// </summary>
        public ChannelGroupType ChannelGroupType
        {
            get
            {
                return this.channelGroupType;
            }

            set
            {
                if (this.channelGroupType != value)
                {
                    this.channelGroupType = value;
                    this.OnPropertyChanged("ChannelGroupType");
                }
            }
        }

        /// <summary>
        /// Gets the device channels.
        /// </summary>
        public IEnumerable<PlcDeviceChannel> DeviceChannels
        {
            get
            {
                // Hands out the live list typed as IEnumerable, not a copy, so callers see later
                // adds and removes and must not enumerate it while it is being changed.
                return this.deviceChannels;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is modified.
        /// </summary>
        public bool IsModified
        {
            get
            {
                return this.isModified;
            }

            set
            {
                // The change notification fires only on a real change. OnPropertyChanged excludes
                // "IsModified", so this notification does not set the flag again.
                if (this.isModified != value)
                {
                    this.isModified = value;
                    this.OnPropertyChanged("IsModified");
                }

                // Runs on every assignment of true, even when the flag was already true, so each
                // channel change raises GroupModified again (with null EventArgs).
                if (value)
                {
                    GroupModified?.Invoke(this, null);
                }

            }
        }
        #endregion Property

        /// <summary>
        /// Occurs when monitor item group changed.
        /// </summary>
        public event EventHandler MonitorItemGroupChanged;

        /// <summary>
        /// Occurs when changed.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Occurs when channels changed.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler ChannelsPropertyChanged;

        /// <summary>
        /// Occurs when condition satisfied.
        /// </summary>
        public event EventHandler ConditionSatisfied;

        /// <summary>
        /// Occurs when group modified.
        /// </summary>
        public event EventHandler GroupModified;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcChannelGroup"/> class.
        /// </summary>
        /// <param name="name"> The name of channel group </param>
        public PlcChannelGroup(string name)
        {
            // Leaves NameCht, NameChs and ChannelGroupType at their defaults. The list starts
            // empty, so there are no channel events to wire yet.
            this.name = name;
            this.deviceChannels = new List<PlcDeviceChannel>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcChannelGroup"/> class.
        /// </summary>
        /// <param name="name"> The name of channel group </param>
        /// <param name="channelGroupType"> The channel group type </param>
        /// <param name="deviceChannels"> The device channels </param>
        /// <param name="useDefaultColor"> Indecate use default color or not </param>
        internal PlcChannelGroup(
            string name,
            ChannelGroupType channelGroupType,
            List<PlcDeviceChannel> deviceChannels,
            bool useDefaultColor)
        {
            // Name fields are written directly, so no PropertyChanged is raised for them and they
            // do not mark the group modified.
            this.name = name;
            this.nameCht = name;
            this.nameChs = name;
            // Goes through the property setter, so a type that differs from the enum's default
            // raises PropertyChanged and sets IsModified on the new group.
            this.ChannelGroupType = channelGroupType;
            // Stores the caller's list by reference; from now on the group adds and removes
            // channels in that same list.
            this.deviceChannels = deviceChannels;
            if (useDefaultColor)
            {
                // Colors channels by position before their events are wired, so these color
                // assignments are not forwarded through DeviceChannelPropertyChanged.
                this.SetupChannelColor();
            }

            // Subscribes the group to every channel in the list. This must run after the list is
            // assigned so that all initial members forward their events.
            this.SetupChannelEvent();
        }
        #endregion Constructor

        /// <summary>
        /// Stores the information and passes it to each current channel in list order.
        /// </summary>
        public void SetScopeInformation(PlcOscilloscopeInformation scopeInformation)
        {
            this.scopeInformation = scopeInformation;
            foreach (PlcDeviceChannel deviceChannel in this.deviceChannels)
            {
                deviceChannel.SetScopeInformation(scopeInformation);
            }
        }

        #region Method

        /// <summary>
        /// Setups the channel color.
        /// </summary>
        private void SetupChannelColor()
        {
            // Index wraps with modulo 20. For example, i = 20 gets Red again. The palette also
            // repeats its first eight colors at positions 12–19, so i = 12 is Red as well.
            for (int i = 0; i < this.deviceChannels.Count; i++)
            {
                this.deviceChannels[i].Color = this.defaultColors[i % this.defaultColors.Count()];
            }
        }

        /// <summary>
        /// Setups the channel event.
        /// </summary>
        private void SetupChannelEvent()
        {
            // Every channel that joins the group needs both subscriptions. The add methods and the
            // constructor repeat these two lines.
            foreach (var deviceChannel in this.deviceChannels)
            {
                deviceChannel.PropertyChanged += this.DeviceChannelPropertyChanged;
                deviceChannel.ConditionSatisfied += this.OnConditionSatisfied;
            }
        }

        /// <summary>
        /// Release the channel event.
        /// </summary>
        private void ReleaseChannelEvent()
        {
            // Mirror of SetupChannelEvent; removes the same two handlers from every current
            // channel.
            foreach (var deviceChannel in this.deviceChannels)
            {
                deviceChannel.PropertyChanged -= this.DeviceChannelPropertyChanged;
                deviceChannel.ConditionSatisfied -= this.OnConditionSatisfied;
            }
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            // Delegates to each channel's own Reset; group fields and IsModified are left
            // untouched.
            foreach (var deviceChannel in this.deviceChannels)
            {
                deviceChannel.Reset();
            }
        }

        /// <summary>
        /// Load the oscilloscope.
        /// </summary>
        /// <param name="channelGroup"> The channel group. </param>
        public void Load(PlcChannelGroup channelGroup)
        {
            // 數值搬運
            this.LoadChannelData(channelGroup);

            // 將修改通知清除.
            this.IsModified = false;

            // Runs after IsModified has been cleared. The empty name tells bindings that every
            // property may have changed, and OnPropertyChanged skips marking the group modified
            // for it, so the cleared flag stays false. Any channel PropertyChanged raised during
            // the copy would have set IsModified through DeviceChannelPropertyChanged, which is
            // why the flag is cleared afterwards.
            this.OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Loads the channel data.
        /// </summary>
        /// <param name="channelGroup"> The channel group. </param>
        private void LoadChannelData(PlcChannelGroup channelGroup)
        {
            //// Clone monitor column
            this.name = channelGroup.Name;
            // Name and type are copied straight into the fields, so neither raises
            // PropertyChanged. NameCht and NameChs are not copied.
            this.channelGroupType = channelGroup.channelGroupType;
            // Unsubscribes and empties this group's list before refilling it. If channelGroup is
            // this same instance, its list is now empty and nothing is added back.
            this.RemoveAllDeviceChannel();
            foreach (var deviceChannel in channelGroup.DeviceChannels)
            {
                // Adds the source group's channel objects by reference, not copies, so both groups
                // now hold and subscribe to the same channels.
                this.AddDeviceChannel(deviceChannel);
            }

            // Pairs channels by position up to the shorter of the two counts. For example, 3 here
            // and 5 in the source copies positions 0–2 only.
            int min = this.deviceChannels.Count < channelGroup.deviceChannels.Count
                ? this.deviceChannels.Count
                : channelGroup.deviceChannels.Count;

            //// Clone deviceChannels
            for (int i = 0; i < min; i++)
            {
                this.deviceChannels[i].VariableItem = channelGroup.deviceChannels[i].VariableItem;
                //// variableItem有設定之前是不會有monitorItem的，必須要再重設一次monitorItem的reference
                this.deviceChannels[i].MonitorItem = channelGroup.deviceChannels[i].MonitorItem;
                this.deviceChannels[i].MonitorSubItem = channelGroup.deviceChannels[i].MonitorSubItem;
                this.deviceChannels[i].IsEnable = channelGroup.deviceChannels[i].IsEnable;
                this.deviceChannels[i].IsShowYAxis = channelGroup.deviceChannels[i].IsShowYAxis;
                this.deviceChannels[i].Name = channelGroup.deviceChannels[i].Name;
                this.deviceChannels[i].Color = channelGroup.deviceChannels[i].Color;
                this.deviceChannels[i].LineThickness = channelGroup.deviceChannels[i].LineThickness;
                this.deviceChannels[i].LineType = channelGroup.deviceChannels[i].LineType;
                this.deviceChannels[i].Description = channelGroup.deviceChannels[i].Description;
                // The checker settings are copied only when this side has a ValueChecker. The
                // source channel's checker is read without a null check.
                if (this.deviceChannels[i].ValueChecker != null)
                {
                    this.deviceChannels[i].ValueChecker.CompareOperatorType = channelGroup.deviceChannels[i].ValueChecker.CompareOperatorType;
                    this.deviceChannels[i].ValueChecker.StopCondCaptureType = channelGroup.deviceChannels[i].ValueChecker.StopCondCaptureType;
                    this.deviceChannels[i].ValueChecker.CompareYValue = channelGroup.deviceChannels[i].ValueChecker.CompareYValue;
                    this.deviceChannels[i].ValueChecker.DelayCount = channelGroup.deviceChannels[i].ValueChecker.DelayCount;
                    this.deviceChannels[i].ValueChecker.DelayTime = channelGroup.deviceChannels[i].ValueChecker.DelayTime;
                    this.deviceChannels[i].ValueChecker.IsEnable = channelGroup.deviceChannels[i].ValueChecker.IsEnable;
                }
            }
        }

        /// <summary>
        /// Sets each channel's IsShowAddress from the callback applied to its variable's Address.
        /// Every channel must have a VariableItem, or this throws.
        /// </summary>
        public void UpdateShowAddress(Func<string, bool> checkaddress)
        {
            foreach (PlcDeviceChannel deviceChannel in this.deviceChannels)
            {
                deviceChannel.VariableItem.IsShowAddress = checkaddress.Invoke(deviceChannel.VariableItem.Address);
            }
        }

        /// <summary>
        /// Store to the xml.
        /// </summary>
        /// <param name="source"> The xml element. </param>
        public void AppendXml(XElement source)
        {
            // Writes the attribute names that ParseXml reads back. The type is written as its enum
            // member name so that Enum.Parse can restore it.
            source.Add(new XAttribute("Name", this.name));
            source.Add(new XAttribute("ChannelGroupType", this.ChannelGroupType.ToString()));
            // Adds one DeviceChannel child per channel, in list order, each filled by the
            // channel's own AppendXml.
            foreach (var deviceChannel in this.deviceChannels)
            {
                XElement element = new XElement("DeviceChannel");

                deviceChannel.AppendXml(element, true);

                source.Add(element);
            }
        }

        /// <summary>
        /// Parses the xml.
        /// </summary>
        /// <param name="source"> The source. </param>
        /// <param name="notSupportedItems"> The NotSupportedItems not list. </param>
        /// <returns> A PlcChannelGroup. </returns>
        public static PlcChannelGroup ParseXml(XElement source, out List<PlcDeviceChannel> notSupportedItems)
        {
            // A Name attribute must be present, because its Value is read without a null check.
            // Only an empty value falls back to DEFAULT_NAME; ChannelGroupType may be missing.
            var attribute = source.Attribute("Name");
            var attribute2 = source.Attribute("ChannelGroupType");

            string name = attribute.Value;
            if (string.IsNullOrEmpty(name))
            {
                name = PlcChannelGroup.DEFAULT_NAME;
            }

            // With no type attribute, the group is MonitorScope only when its name is
            // DEFAULT_NAME, including an empty name replaced by it. For example, "Default_1" gives
            // MonitorScope and "Trace" gives VariableScope.
            ChannelGroupType channelGroupType = ChannelGroupType.VariableScope;
            if (attribute2 == null)
            {
                if (name == PlcChannelGroup.DEFAULT_NAME)
                {
                    channelGroupType = ChannelGroupType.MonitorScope;
                }
            }
            else
            {
                // Enum.Parse is case-sensitive here and throws ArgumentException for a name that
                // is not a ChannelGroupType member.
                channelGroupType = (ChannelGroupType)Enum.Parse(typeof(ChannelGroupType), attribute2.Value);
            }

            IEnumerable<XElement> deviceChannels = source.Elements("DeviceChannel");
            List<PlcDeviceChannel> supportedItems = new List<PlcDeviceChannel>();
            List<PlcDeviceChannel> deliquescentItems = new List<PlcDeviceChannel>();
            notSupportedItems = new List<PlcDeviceChannel>();
            foreach (var element in deviceChannels)
            {
                var channel = PlcDeviceChannel.ParserXml(element);
                // Only channels already accepted as supported count as earlier names. A duplicate
                // is recorded for renaming but still goes through the type check below, so it also
                // ends up in one of the two result lists.
                if (supportedItems.Exists(x => x.Name == channel.Name))
                {
                    deliquescentItems.Add(channel);
                }

                // Derived, array, enum, string, struct and union types are set aside in
                // notSupportedItems. Those channels are never wired to the group or renamed.
                if (channel.VariableItem.DataType is DerivedType ||
                    channel.VariableItem.DataType is ArrayType ||
                    channel.VariableItem.DataType is EnumType ||
                    channel.VariableItem.DataType is StringType ||
                    channel.VariableItem.DataType is StructType ||
                    channel.VariableItem.DataType is UnionType)
                {
                    notSupportedItems.Add(channel);
                }
                else
                {
                    supportedItems.Add(channel);
                }
            }

            // Each duplicate takes the lowest "ChannelN" name not used by any supported channel,
            // testing N from 0 to the largest Index, and falls back to maxIndex + 1 if all are
            // taken. For example, names Channel0, Channel1, Channel1 with Indexes 0, 1, 1 rename
            // the duplicate to Channel2. The channel's Index is left unchanged, and each rename is
            // visible to the next duplicate's search.
            foreach (var deviceChannel in deliquescentItems)
            {
                int idx = 0;
                if (supportedItems.Count > 0)
                {
                    int maxIndex = supportedItems.Max(x => x.Index);
                    while (idx <= maxIndex)
                    {
                        if (!supportedItems.Exists(x => x.Name == "Channel" + idx.ToString()))
                        {
                            break;
                        }

                        idx++;
                    }
                }

                deviceChannel.Name = "Channel" + idx.ToString();
            }

            // useDefaultColor is false, so colors read from the file are kept. The constructor
            // wires events only for the supported channels.
            return new PlcChannelGroup(
                name,
                channelGroupType,
                supportedItems,
                false);
        }

        /// <summary>
        /// 轉為新版專案的結構
        /// </summary>
        /// <param name="plcChannelGroup"> plc channel group </param>
        /// <returns> latest structure </returns>
        public static Project_ChannelGroup GetLatestProjectStructure(
            PlcChannelGroup plcChannelGroup)
        {
            // Copies Name, type and channels in list order. NameCht and NameChs are not carried
            // into the project structure.
            Project_ChannelGroup projectChannelGroup = new Project_ChannelGroup();
            projectChannelGroup.Name = plcChannelGroup.Name;
            projectChannelGroup.ChannelGroupType = plcChannelGroup.ChannelGroupType;
            foreach (var deviceChannel in plcChannelGroup.deviceChannels)
            {
                projectChannelGroup.ProjectChannelList.Add(
                    PlcDeviceChannel.GetLatestProjectStructure(deviceChannel));
            }

            return projectChannelGroup;
        }

        /// <summary>
        /// 讀取新版本的專案結構
        /// </summary>
        /// <param name="projectChannelGroup"> Project Channel Group </param>
        /// <param name="notSupportedItems"> noteSupport item list </param>
        /// <returns> 正常 Channel Group </returns>
        public static PlcChannelGroup LoadProjectStructure(
            Project_ChannelGroup projectChannelGroup, out List<PlcDeviceChannel> notSupportedItems)
        {
            // Applies the same type filter and duplicate renaming as ParseXml, starting from
            // project-structure channels instead of XML elements.
            notSupportedItems = new List<PlcDeviceChannel>();
            List<PlcDeviceChannel> supportedItems = new List<PlcDeviceChannel>();
            List<PlcDeviceChannel> deliquescentItems = new List<PlcDeviceChannel>();
            foreach (var projectChannel in projectChannelGroup.ProjectChannelList)
            {
                var channel = PlcDeviceChannel.LoadProjectStructure(projectChannel);
                if (supportedItems.Exists(x => x.Name == channel.Name))
                {
                    deliquescentItems.Add(channel);
                }

                if (channel.VariableItem.DataType is DerivedType ||
                    channel.VariableItem.DataType is ArrayType ||
                    channel.VariableItem.DataType is EnumType ||
                    channel.VariableItem.DataType is StringType ||
                    channel.VariableItem.DataType is StructType ||
                    channel.VariableItem.DataType is UnionType)
                {
                    notSupportedItems.Add(channel);
                }
                else
                {
                    supportedItems.Add(channel);
                }
            }

            foreach (var deviceItem in deliquescentItems)
            {
                int idx = 0;
                if (supportedItems.Count > 0)
                {
                    int maxIndex = supportedItems.Max(x => x.Index);
                    while (idx <= maxIndex)
                    {
                        if (!supportedItems.Exists(x => x.Name == "Channel" + idx.ToString()))
                        {
                            break;
                        }

                        idx++;
                    }
                }

                deviceItem.Name = "Channel" + idx.ToString();
            }

            // Unlike ParseXml, the name is used as stored, with no DEFAULT_NAME fallback and no
            // type inference.
            return new PlcChannelGroup(
                projectChannelGroup.Name,
                projectChannelGroup.ChannelGroupType,
                supportedItems,
                false);
        }

        /// <summary>
        /// 取得該channelgroup的 deviceChannel.
        /// </summary>
        /// <param name="index"> index. </param>
        public PlcDeviceChannel GetDeviceChannel(int index)
        {
            // An index outside 0..Count−1 throws ArgumentOutOfRangeException from the List
            // indexer.
            return this.deviceChannels[index];
        }

        /// <summary>
        /// Adds the device channel.
        /// </summary>
        /// <param name="variableItem"> The variable item. </param>
        /// <returns> A PlcDeviceChannel. </returns>
        public PlcDeviceChannel AddDeviceChannel(VariableItem variableItem)
        {
            // A variable already used by a channel in this group (compared with ==) is rejected
            // with a warning box and null, so callers must handle a null result.
            if (this.CheckRepeatVariable(variableItem))
            {
                string Message = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_RepeatedVariable") + ": " + variableItem.Name;
                string Title = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(Message, Title, string.Empty, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation, ButtonType.Default);
                return null;
            }

            // Picks the lowest free "ChannelN" name, testing N from 0 up to the largest Index. For
            // example, channels named Channel0 and Channel2 with Indexes 0 and 2 give N = 1. N
            // also becomes the new channel's Index.
            int idx = 0;
            if (this.deviceChannels.Count > 0)
            {
                int maxIndex = this.deviceChannels.Max(x => x.Index);
                while (idx <= maxIndex)
                {
                    if (!this.deviceChannels.Exists(x => x.Name == "Channel" + idx.ToString()))
                    {
                        break;
                    }

                    idx++;
                }
            }

            PlcDeviceChannel deviceChannel = new PlcDeviceChannel(idx, "Channel" + idx.ToString(), 0, 0, variableItem);

            // 繫結事件.
            this.deviceChannels.Add(deviceChannel);
            // The new channel is subscribed as soon as it joins the list, so its later changes
            // reach ChannelsPropertyChanged and IsModified.
            deviceChannel.PropertyChanged += this.DeviceChannelPropertyChanged;
            deviceChannel.ConditionSatisfied += this.OnConditionSatisfied;

            // The color follows the channel's number, not its list position. For example, a
            // channel named Channel1 gets Blue even when it is third in the list.
            deviceChannel.Color = this.defaultColors[idx % this.defaultColors.Count()];

            return deviceChannel;
        }

        /// <summary>
        /// 將 PlcDeviceChannel 加入該channelGroup.
        /// </summary>
        /// <param name="deviceChannel"> The device channel. </param>
        public bool AddDeviceChannel(PlcDeviceChannel deviceChannel)
        {
            // Adds the channel as given, with no duplicate check, renaming or coloring, and always
            // returns true.
            this.deviceChannels.Add(deviceChannel);
            deviceChannel.PropertyChanged += this.DeviceChannelPropertyChanged;
            deviceChannel.ConditionSatisfied += this.OnConditionSatisfied;

            return true;
        }

        /// <summary>
        /// 移除該channelGroup的所有 deviceChannel.
        /// </summary>
        public void RemoveAllDeviceChannel()
        {
            // Detaches both handlers before clearing the list. The removed channels are not
            // disposed, so they stay usable by any other group sharing them.
            foreach (PlcDeviceChannel deviceChannel in this.deviceChannels)
            {
                deviceChannel.PropertyChanged -= this.DeviceChannelPropertyChanged;
                deviceChannel.ConditionSatisfied -= this.OnConditionSatisfied;
            }

            this.deviceChannels.Clear();
        }

        /// <summary>
        /// Removes the device channel.
        /// </summary>
        /// <param name="variableItem"> The variable item. </param>
        /// <returns> A string. </returns>
        public string RemoveDeviceChannel(Tag.Variable variableItem)
        {
            // CheckRepeatVariable is used here as an existence test. A variable with no channel
            // produces a warning and a null result.
            if(!this.CheckRepeatVariable(variableItem))
            {
                string Message = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_CheckNoVariable") + variableItem.Name;
                string Title = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(Message, Title, string.Empty, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation, ButtonType.Default);
                return null;
            }

            // The result is the removed channel's source sequence name, or an empty string when it
            // has none. Null means nothing was removed.
            string removedSequenceName = null;
            for (int i = 0; i < this.deviceChannels.Count; i++)
            {
                // Only the first channel holding this variable is removed.
                // AddDeviceChannel(PlcDeviceChannel) does not prevent duplicates.
                if (this.deviceChannels[i].VariableItem == variableItem)
                {
                    if (this.deviceChannels[i].SourceSequence == null)
                    {
                        removedSequenceName = string.Empty;
                    }
                    else
                    {
                        // The name is read before the next step clears SourceSequence, after which
                        // it would no longer be reachable.
                        removedSequenceName = this.deviceChannels[i].SourceSequence.Name;
                    }

                    PlcDeviceChannel removeItem = this.deviceChannels[i];
                    this.deviceChannels[i].SourceSequence = null;
                    this.deviceChannels[i].PropertyChanged -= this.DeviceChannelPropertyChanged;
                    this.deviceChannels[i].ConditionSatisfied -= this.OnConditionSatisfied;
                    // The channel is detached from both events and taken out of the list before it
                    // is disposed, so no handler of this group runs on the disposed object.
                    this.deviceChannels.Remove(this.deviceChannels[i]);
                    removeItem.Dispose();
                    return removedSequenceName;
                }
            }

            return removedSequenceName;
        }

        /// <summary>
        /// Removes the device channel.
        /// </summary>
        /// <param name="index"> The index. </param>
        /// <returns> A bool. </returns>
        public bool RemoveDeviceChannel(int index)
        {
            // Only an index past the end gets the warning box and false. A negative index reaches
            // the List indexer and throws ArgumentOutOfRangeException.
            if(index >= this.deviceChannels.Count)
            {
                string Message = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_MoreThanSequence");
                string Title = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(Message, Title, string.Empty, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation, ButtonType.Default);
                return false;
            }

            // This channel is removed and disposed.
            PlcDeviceChannel removeItem = this.deviceChannels[index];
            this.deviceChannels[index].PropertyChanged -= this.DeviceChannelPropertyChanged;
            this.deviceChannels[index].ConditionSatisfied -= this.OnConditionSatisfied;
            this.deviceChannels.RemoveAt(index);
            removeItem.Dispose();
            return true;
        }
        
        /// <summary>
        /// Cheks the repeat variable.
        /// </summary>
        /// <param name="variable"> The variable. </param>
        /// <returns> A bool. </returns>
        public bool CheckRepeatVariable(PelreLin.DranoVel.Tag.Variable variable)
        {
            // Linear scan comparing each channel's VariableItem with == and stopping at the first
            // match. An empty group returns false.
            foreach (var channel in this.deviceChannels)
            {
                if (channel.VariableItem == variable)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion Method

        #region Event triggler

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName"> The property name. </param>
        protected void OnPropertyChanged(string propertyName)
        {
            // Notifies listeners first, then marks the group modified. An empty name (full
            // refresh) is excluded so that Load can leave the flag cleared. "IsModified" is
            // excluded because otherwise setting the flag to false would immediately set it back
            // to true through this path.
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));

            if (propertyName != string.Empty && propertyName != "IsModified")
            {
                this.IsModified = true;
            }
        }

        /// <summary>
        /// The device channel menu item propertyChanged.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The event. </param>
        protected void DeviceChannelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Forwards the channel as sender, not the group, so listeners can tell which channel
            // changed. Any channel change marks the group modified and raises GroupModified.
            this.ChannelsPropertyChanged?.Invoke(sender, e);
            this.IsModified = true;
        }

        /// <summary>
        /// Called when [condition satisfied].
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The event. </param>
        private void OnConditionSatisfied(object sender, EventArgs e)
        {
            // Relays the channel's condition event unchanged, keeping the channel as sender. Only
            // member channels reach this handler.
            this.ConditionSatisfied?.Invoke(sender, e);
        }
        #endregion Event triggler
    }
}
