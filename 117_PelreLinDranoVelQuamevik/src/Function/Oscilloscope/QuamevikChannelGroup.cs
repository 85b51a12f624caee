/*
 * Keeps an ordered list of oscilloscope device channels, relays their property-change and
 * condition events upward, and tracks whether the group has unsaved edits. Every path that puts a
 * channel into the list (constructor, AddChannel, LoadChannelData) subscribes the group's two
 * handlers, and every removal path unsubscribes them before disposing the channel. Any named
 * property change, or any change on a channel, sets IsModified, which in turn raises
 * GroupModified. AppendXml and ParseXml use the same attribute and element names, so a group can
 * be written out and rebuilt. Load copies another group's channels into fresh replicas rather than
 * sharing them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Xml.Linq;


using PelreLin.DranoVel.SignalIO.Sequence;
using PelreLin.DranoVel.Programming.Monitor;
using PelreLin.DranoVel.Product;
using System.Windows;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Quamevik.Function.Oscilloscope
{
    /// <summary>
    /// Raises PropertyChanged for its own properties and ChannelsPropertyChanged for changes
    /// relayed from its channels.
    /// </summary>
    public class QuamevikChannelGroup : INotifyPropertyChanged
    {
        public const string XML_NODE_NAME = "ChannelGroup";

        /// <summary>
        /// Shared by all members; list position, not the channel's Index property, is what
        /// GetDeviceChannel and SetupChannelColor use.
        /// </summary>
        protected List<QuamevikDeviceChannel> deviceChannels;

        private string name;
        private string nameCht;
        private string nameChs;
        private QuamevikChannelGroupType channelGroupType;
        private bool isModified;
        public bool isHighSpeed;

        private QuamevikOscilloscopeInformation scopeInformation;

        public string Name
        {
            get { return name; }

            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public string NameCht
        {
            get { return nameCht; }

            set
            {
                if (nameCht != value)
                {
                    nameCht = value;
                    OnPropertyChanged("NameCht");
                }
            }
        }

        public string NameChs
        {
            get { return nameChs; }

            set
            {
                if (nameChs != value)
                {
                    nameChs = value;
                    OnPropertyChanged("NameChs");
                }
            }
        }

        /// <summary>
        /// Returns 0 when the list has not been assigned, so it is usable before construction has
        /// set it.
        /// </summary>
        public int ChannelNumber
        {
            get
            {
                if (deviceChannels == null) return 0;
                return deviceChannels.Count;
            }
        }

        public QuamevikChannelGroupType ChannelGroupType
        {
            get { return channelGroupType; }

            set
            {
                if (channelGroupType != value)
                {
                    channelGroupType = value;
                    OnPropertyChanged("ChannelGroupType");
                }
            }
        }

        public IEnumerable<QuamevikDeviceChannel> DeviceChannels
        {
            get { return deviceChannels; }
        }

        /// <summary>
        /// GroupModified fires on every assignment of true, even when the flag is already true, so
        /// each channel edit raises it again.
        /// </summary>
        public bool IsModified
        {
            get { return isModified; }

            set
            {
                if (isModified != value)
                {
                    isModified = value;
                    OnPropertyChanged("IsModified");
                }

                if (value)
                    GroupModified?.Invoke(this, null);
            }
        }

        /// <summary>
        /// The refresh runs before PropertyChanged, so listeners see the state after the refresh
        /// has been applied.
        /// </summary>
        public bool IsHighSpeed
        {
            get { return isHighSpeed; }
            set
            {
                if (isHighSpeed != value)
                {
                    isHighSpeed = value;
                    RefreshWithCaprureLengthAndIsHighSpeed();
                    OnPropertyChanged("IsHighSpeed");
                }
            }
        }

        /// <summary>
        /// True for an empty group; otherwise false as soon as any channel reports it cannot run.
        /// </summary>
        public bool CanRun
        {
            get
            {
                bool result = true;
                for (int i = deviceChannels.Count - 1; i >= 0; i--)
                {
                    if (deviceChannels[i].CanRun == false)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
        }

        #region event
        public event EventHandler MonitorItemGroupChanged;
        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangedEventHandler ChannelsPropertyChanged;

        public event EventHandler ConditionSatisfied;

        public event EventHandler GroupModified;

        #endregion


        #region 

        /// <summary>
        /// Twenty entries, picked by modulo, so channel 21 gets entry 1 (Blue) and the first eight
        /// colours repeat from entry 12 onward.
        /// </summary>
        Color[] defaultColors = new Color[] { Color.Red, Color.Blue, Color.Green,
            Color.Yellow, Color.Purple, Color.Pink, Color.Gray, Color.Orange

            , Color.AliceBlue
            , Color.BlueViolet
            , Color.Brown
            , Color.BurlyWood

            , Color.Red, Color.Blue, Color.Green,
            Color.Yellow, Color.Purple, Color.Pink, Color.Gray, Color.Orange
        };


        /// <summary>
        /// Channels are assigned first because colouring and event wiring both walk the list.
        /// </summary>
        internal QuamevikChannelGroup(string name, string nameCht, string nameChs,
                                  QuamevikChannelGroupType channelGroupType,
                                  List<QuamevikDeviceChannel> deviceChannels, bool useDefaultColor)
        {
            this.name = name;
            this.nameCht = nameCht;
            this.nameChs = nameChs;
            // Goes through the property, so a type other than Default raises PropertyChanged and
            // marks the new group modified during construction.
            this.ChannelGroupType = channelGroupType;
            this.deviceChannels = deviceChannels;
            // ParseXml passes false here so colours read from XML are kept.
            if (useDefaultColor)
                SetupChannelColor();
            SetupChannelEvent();
            RefreshWithCaprureLengthAndIsHighSpeed();
        }


        /// <summary>
        /// Stores the information and hands the same object to each channel currently in the list.
        /// </summary>
        public void SetScopeInformation( QuamevikOscilloscopeInformation scopeInformation )
        {
            this.scopeInformation = scopeInformation;

            foreach ( var deviceChannel in deviceChannels )
            {
                deviceChannel.SetScopeInformation( scopeInformation );
            }
        }


        #endregion


        #region internal method

        /// <summary>
        /// Colour is chosen by list position, so a group whose channel Index values have gaps still
        /// gets consecutive colours.
        /// </summary>
        private void SetupChannelColor()
        {
            for (int i = 0; i < ChannelNumber; i++)
            {
                deviceChannels[i].Color = defaultColors[i % defaultColors.Count()];
            }
        }

        private void SetupChannelEvent()
        {
            foreach (QuamevikDeviceChannel deviceChannel in deviceChannels)
            {
                deviceChannel.PropertyChanged += DeviceChannelPropertyChanged;
                deviceChannel.ConditionSatisfied += OnConditionSatisfied;
            }
        }

        private void ReleaseChannelEvent()
        {
            foreach (QuamevikDeviceChannel deviceChannel in deviceChannels)
            {
                deviceChannel.PropertyChanged -= DeviceChannelPropertyChanged;
                deviceChannel.ConditionSatisfied -= OnConditionSatisfied;
            }
        }

        #endregion


        #region public method


        /// <summary>
        /// Only delegates to each channel; group-level flags and names are left as they are.
        /// </summary>
        public void Reset()
        {
            foreach (QuamevikDeviceChannel deviceChannel in deviceChannels)
            {
                deviceChannel.Reset();
            }

        }

        /// <summary>
        /// The replicas' setters fire while they are already subscribed, which sets IsModified;
        /// clearing it afterwards makes the loaded group start unmodified.
        /// </summary>
        public void Load(QuamevikChannelGroup channelGroup)
        {
            LoadChannelData(channelGroup);

            IsModified = false;
            // An empty property name tells bindings that every property changed, and
            // OnPropertyChanged skips setting IsModified for it.
            OnPropertyChanged(String.Empty);
        }

        /// <summary>
        /// Writes the name and type fields directly, so no notifications fire here; the caller
        /// sends one refresh afterwards.
        /// </summary>
        private void LoadChannelData(QuamevikChannelGroup channelGroup)
        {
            name = channelGroup.Name;
            channelGroupType = channelGroup.channelGroupType;

            // Existing channels are unsubscribed and disposed before the replicas are built, so
            // none of the old channels remain in the list.
            RemoveAllDeviceChannel();

            for (int i = 0; i < channelGroup.deviceChannels.Count; i++)
            {
                // Each replica is a new object built from the source channel's Index and Name, so
                // later edits to one group do not reach the other.
                QuamevikDeviceChannel deviceChannelReplica = new QuamevikDeviceChannel(channelGroup.deviceChannels[i].Index,
                    channelGroup.deviceChannels[i].Name, string.Empty);

                // Subscribing before copying properties means every copied value reports a channel
                // change and marks this group modified.
                deviceChannelReplica.PropertyChanged += DeviceChannelPropertyChanged;
                deviceChannelReplica.ConditionSatisfied += OnConditionSatisfied;

                deviceChannelReplica.DeivceDataType = channelGroup.deviceChannels[i].DeivceDataType;
                deviceChannelReplica.MonitorItem = channelGroup.deviceChannels[i].MonitorItem;
                deviceChannelReplica.PlcVarName = channelGroup.deviceChannels[i].PlcVarName;
                deviceChannelReplica.PlcVarAddress = channelGroup.deviceChannels[i].PlcVarAddress;
                deviceChannelReplica.CaptureLength = channelGroup.deviceChannels[i].CaptureLength;

                deviceChannelReplica.ValueType = channelGroup.deviceChannels[i].ValueType;
                deviceChannelReplica.IsEnable = channelGroup.deviceChannels[i].IsEnable;
                deviceChannelReplica.IsShowYAxis = channelGroup.deviceChannels[i].IsShowYAxis;
                deviceChannelReplica.Name = channelGroup.deviceChannels[i].Name;

                deviceChannelReplica.Color = channelGroup.deviceChannels[i].Color;
                deviceChannelReplica.LineThickness = channelGroup.deviceChannels[i].LineThickness;

                deviceChannelReplica.LineType= channelGroup.deviceChannels[i].LineType;

                deviceChannelReplica.Description = 
                    channelGroup.deviceChannels[i].Description;


                // Checker settings are copied only when the new channel has created a checker of
                // its own.
                if (deviceChannelReplica.ValueChecker != null)
                {
                    deviceChannelReplica.ValueChecker.CompareOperatorType = channelGroup.deviceChannels[i].ValueChecker.CompareOperatorType;
                    deviceChannelReplica.ValueChecker.StopCondCaptureType = channelGroup.deviceChannels[i].ValueChecker.StopCondCaptureType;
                    deviceChannelReplica.ValueChecker.CompareYValue = channelGroup.deviceChannels[i].ValueChecker.CompareYValue;
                    deviceChannelReplica.ValueChecker.CompareYValue_2 = channelGroup.deviceChannels[i].ValueChecker.CompareYValue_2;
                    deviceChannelReplica.ValueChecker.DelayCount = channelGroup.deviceChannels[i].ValueChecker.DelayCount;
                    deviceChannelReplica.ValueChecker.DelayTime = channelGroup.deviceChannels[i].ValueChecker.DelayTime;
                    deviceChannelReplica.ValueChecker.IsEnable = channelGroup.deviceChannels[i].ValueChecker.IsEnable;
                }

                deviceChannels.Add(deviceChannelReplica);
            }


        }


        /// <summary>
        /// Writes the group's attributes onto the caller's element, then one DeviceChannel child
        /// per channel in list order.
        /// </summary>
        public void AppendXml(XElement source)
        {
            source.Add(new XAttribute("Name", name));
            source.Add(new XAttribute("NameCht", nameCht));
            source.Add(new XAttribute("NameChs", nameChs));
            source.Add(new XAttribute("ChannelGroupType", ChannelGroupType.ToString()));

            foreach (var item in deviceChannels)
            {
                XElement deviceChannel = new XElement("DeviceChannel");
                item.AppendXml(deviceChannel, true);
                source.Add(deviceChannel);
            }
        }


        /// <summary>
        /// Each of the four attributes is read without a null check, and the type text must name an
        /// enum member for Enum.Parse to succeed.
        /// </summary>
        public static QuamevikChannelGroup ParseXml(XElement source)
        {
            // name
            XAttribute nameAttr = source.Attribute("Name");
            XAttribute nameChtAttr = source.Attribute("NameCht");
            XAttribute nameChsAttr = source.Attribute("NameChs");
            XAttribute channelGroupTypeAttr = source.Attribute("ChannelGroupType");
            string name = nameAttr.Value;
            string nameCht = nameChtAttr.Value;
            string nameChs = nameChsAttr.Value;
            QuamevikChannelGroupType channelGroupType = (QuamevikChannelGroupType)Enum.Parse(typeof(QuamevikChannelGroupType), channelGroupTypeAttr.Value);

            // Children are parsed in document order, which becomes the list order and therefore
            // the colour and GetDeviceChannel order.
            IEnumerable<XElement> deviceChannel = source.Elements("DeviceChannel");
            List<QuamevikDeviceChannel> deviceChannels = new List<QuamevikDeviceChannel>();
            foreach (var item in deviceChannel)
            {
                deviceChannels.Add(QuamevikDeviceChannel.ParserXml(item));
            }

            return new QuamevikChannelGroup(name, nameCht, nameChs, channelGroupType, deviceChannels,false);
        }

        /// <summary>
        /// The index is a list position; a value outside the list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public QuamevikDeviceChannel GetDeviceChannel(int index)
        {
            return deviceChannels[index];
        }

        /// <summary>
        /// Finds the lowest number from 0 up to the highest Index whose name "ChannelN" is unused,
        /// else max+1.
        /// </summary>
        public QuamevikDeviceChannel AddChannel()
        {
            int index = 0;
            if (deviceChannels.Count > 0)
            {
                // Example: channels named Channel0 and Channel2 with Index 0 and 2 give max 2;
                // Channel1 is missing, so the new channel is Channel1 with index 1. With Channel0
                // and Channel1 (max 1) the loop ends at index 2.
                int max = deviceChannels.Max(x => x.Index);

                while (index <= max)
                {
                    if (!deviceChannels.Exists(x => x.Name == "Channel" + index.ToString()))
                        break;
                    index++;
                }
            }

            QuamevikDeviceChannel deviceChannel = new QuamevikDeviceChannel(index,
                "Channel" + index.ToString(), string.Empty);

            deviceChannels.Add(deviceChannel);
            deviceChannel.PropertyChanged += DeviceChannelPropertyChanged;
            deviceChannel.ConditionSatisfied += OnConditionSatisfied;
            // Colour follows the chosen index, so a reused gap number gets the colour that number
            // would have had.
            deviceChannel.Color = defaultColors[index % defaultColors.Count()];

            return deviceChannel;
        }

        /// <summary>
        /// Returns the removed channel's source sequence name, an empty string when it had none, or
        /// null after the warning when no channel has that name.
        /// </summary>
        public string RemoveDeviceChannel(string channel)
        {
            string removeSourceName = null;

            for (int i = 0; i < deviceChannels.Count; i++)
            {
                // Only the first channel with a matching name is removed; the method returns
                // straight away.
                if (deviceChannels[i].Name == channel)
                {
                    if (deviceChannels[i].SourceSequence == null)
                    {
                        removeSourceName = String.Empty;
                    }
                    else
                    {
                        removeSourceName = deviceChannels[i].SourceSequence.Name;
                    }

                    // The reference is kept because Dispose must run after the channel has left
                    // the list.
                    QuamevikDeviceChannel rev = deviceChannels[i];
                    deviceChannels[i].SourceSequence = null;
                    deviceChannels[i].PropertyChanged -= DeviceChannelPropertyChanged;
                    deviceChannels[i].ConditionSatisfied -= OnConditionSatisfied;
                    deviceChannels.Remove(deviceChannels[i]);
                    rev.Dispose();
                    return removeSourceName;
                }
            }

            MessageBoxService.Show(
                UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_CheckNoVariable")+channel,
                "Warning", string.Empty, MessageBoxButton.OK,
                MessageBoxImage.Warning, PelreLin.DranoVel.UIFramework.Modules.MessageBox.ButtonType.Default);


            return removeSourceName;
        }

        /// <summary>
        /// Channels are detached and disposed inside the loop, but the list is cleared only
        /// afterwards, since removing items during foreach would throw.
        /// </summary>
        public void RemoveAllDeviceChannel()
        {
            foreach (var item in deviceChannels)
            {


                QuamevikDeviceChannel rev = item;

                //先截斷 再去Dispose 
                item.SourceSequence = null;
                item.PropertyChanged -= DeviceChannelPropertyChanged;
                item.ConditionSatisfied -= OnConditionSatisfied;

                rev.Dispose();
            }

            deviceChannels.Clear();
        }

        #endregion


        private void RefreshWithCaprureLengthAndIsHighSpeed()
        {

        }




        #region Event Handler
        /// <summary>
        /// Any named change except IsModified itself marks the group modified, which avoids the
        /// setter calling back into this method endlessly.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

            if (propertyName != string.Empty && propertyName != "IsModified")
                IsModified = true;
        }

        /// <summary>
        /// A channel's CaptureLength change triggers the same refresh as IsHighSpeed.
        /// </summary>
        protected void DeviceChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CaptureLength")
            {
                RefreshWithCaprureLengthAndIsHighSpeed();
            }

            // The channel, not the group, is passed as sender, so listeners can tell which channel
            // changed.
            ChannelsPropertyChanged?.Invoke(sender, e);

            IsModified = true;
        }

        /// <summary>
        /// Relays a channel's event with the channel kept as sender.
        /// </summary>
        private void OnConditionSatisfied(object sender, EventArgs e)
        {
            ConditionSatisfied?.Invoke(sender, e);
        }
        #endregion

        /// <summary>
        /// ParseXml and AppendXml use these member names as text, so renaming one changes the saved
        /// form.
        /// </summary>
        public enum QuamevikChannelGroupType
        {
            Default = 0,
            Customize = 1,
            Oscilloscope = 2,
        }
    }
}
