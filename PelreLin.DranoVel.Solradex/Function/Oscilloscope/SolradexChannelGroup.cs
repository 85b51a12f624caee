using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Solradex.Function.Oscilloscope
{
    /// <summary>
    /// A named set of scope channels (the drive's defaults, or one the user made), with its names
    /// in three languages. Saved as a "ChannelGroup" element with one "DeviceChannel" per channel;
    /// the type is stored by name.
    /// </summary>
    public class SolradexChannelGroup : NotifyPropertyChangedModel
    {
        public const string XML_NODE_NAME = "ChannelGroup";

        private static readonly Color[] DefaultColors = { Color.Red, Color.Blue, Color.Green, Color.Yellow, Color.Purple, Color.Pink, Color.Gray, Color.Orange };

        private readonly List<SolradexDeviceChannel> deviceChannels;
        private bool isHighSpeed;

        public SolradexChannelGroup(string name, string nameCht, string nameChs, SolradexChannelGroupType channelGroupType,
                                    List<SolradexDeviceChannel> deviceChannels, bool useDefaultColor)
        {
            this.Name = name;
            this.NameCht = nameCht;
            this.NameChs = nameChs;
            this.ChannelGroupType = channelGroupType;
            this.deviceChannels = deviceChannels ?? new List<SolradexDeviceChannel>();
            if (useDefaultColor)
            {
                for (int i = 0; i < this.deviceChannels.Count; i++)
                {
                    this.deviceChannels[i].Color = DefaultColors[i % DefaultColors.Length];
                }
            }
        }

        public string Name { get; set; }
        public string NameCht { get; }
        public string NameChs { get; }
        public SolradexChannelGroupType ChannelGroupType { get; }

        public IEnumerable<SolradexDeviceChannel> DeviceChannels => this.deviceChannels;

        /// <summary>High-speed capture (the drive's fast sampling rates).</summary>
        public bool IsHighSpeed
        {
            get { return this.isHighSpeed; }
            set
            {
                if (this.isHighSpeed != value)
                {
                    this.isHighSpeed = value;
                    RaisePropertyChanged(() => this.IsHighSpeed);
                }
            }
        }

        public SolradexDeviceChannel GetDeviceChannel(int index)
        {
            return this.deviceChannels[index];
        }

        public void AppendXml(XElement source)
        {
            source.Add(new XAttribute("Name", this.Name ?? string.Empty),
                       new XAttribute("NameCht", this.NameCht ?? string.Empty),
                       new XAttribute("NameChs", this.NameChs ?? string.Empty),
                       new XAttribute("ChannelGroupType", this.ChannelGroupType.ToString()),
                       new XAttribute("IsHighSpeed", this.IsHighSpeed));
            foreach (SolradexDeviceChannel channel in this.deviceChannels)
            {
                XElement channelNode = new XElement(SolradexDeviceChannel.XML_NODE_NAME);
                channel.AppendXml(channelNode, true);
                source.Add(channelNode);
            }
        }

        /// <summary>Reads a group AppendXml wrote; the group keeps the channels' own colours.</summary>
        public static SolradexChannelGroup ParseXml(XElement source)
        {
            SolradexChannelGroupType type = (SolradexChannelGroupType)Enum.Parse(typeof(SolradexChannelGroupType), (string)source.Attribute("ChannelGroupType"));
            List<SolradexDeviceChannel> channels = source.Elements(SolradexDeviceChannel.XML_NODE_NAME).Select(SolradexDeviceChannel.ParserXml).ToList();
            return new SolradexChannelGroup((string)source.Attribute("Name"), (string)source.Attribute("NameCht"), (string)source.Attribute("NameChs"), type, channels, false)
            {
                IsHighSpeed = (bool?)source.Attribute("IsHighSpeed") ?? false,
            };
        }

        /// <summary>Members are persisted by name in the XML.</summary>
        public enum SolradexChannelGroupType
        {
            Default = 0,
            Customize = 1,
        }
    }
}
