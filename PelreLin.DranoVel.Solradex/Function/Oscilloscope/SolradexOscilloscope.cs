using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Function.Oscilloscope;
using PelreLin.DranoVel.SignalIO.Oscilloscope;
using PelreLin.DranoVel.SignalIO.Sequence;
using PelreLin.DranoVel.Solradex.Function.Communication;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Solradex.Function.Oscilloscope
{
    /// <summary>
    /// The drive's oscilloscope: the channel group in use (one of the drive's default groups or
    /// of the user's), the sampling frequency and capture time, and the captured data. Start
    /// writes the sampling frequency to the drive and lets the communication stream the samples
    /// into AppendData until the capture time is full or Stop. Test mode captures without a
    /// drive (nothing is sent). Files hold the group and its data as XML.
    /// </summary>
    public class SolradexOscilloscope : SolradexNodeBase, PelreLin.DranoVel.Product.Function.Oscilloscope.IOscilloscope
    {
        public const string NODE_NAME = "SolradexOscilloscope";
        public const string FILE_EXTENSION = "solradexscope";

        private readonly SolradexChannelGroupsManager channelGroupsManager;
        private int samplingFrequency;
        private bool isCapturing;
        private bool isTestMode;
        private bool isMultiYAxis;

        public SolradexOscilloscope(ISolradexResource resource) : base(resource)
        {
            this.ToolName = NODE_NAME;
            this.Enable = true;
            this.OscilloscopeInformation = new SolradexOscilloscopeInformation(resource);
            this.channelGroupsManager = new SolradexChannelGroupsManager(this.OscilloscopeInformation);
            this.samplingFrequency = this.OscilloscopeInformation.SamplingFrequencyList.FirstOrDefault();
            this.MonitorSeconds = 1;
            this.deviceDataXyOscilloscope = new XyOscilloscope(NODE_NAME, Math.Max(1, this.OscilloscopeInformation.ChannelNumber));
            this.ChannelGroup = this.channelGroupsManager.GetChannelGroup(0);
        }

        public SolradexOscilloscopeInformation OscilloscopeInformation { get; }

        /// <summary>The chart the view shows.</summary>
        public XyOscilloscope deviceDataXyOscilloscope { get; }

        public ITreeNodeItem TreeNodeItem { get; private set; }

        public SolradexChannelGroup ChannelGroup { get; private set; }

        public IEnumerable<SolradexChannelGroup> ChannelGroups => this.channelGroupsManager.ChannelGroups;

        public int ChannelNumber => this.OscilloscopeInformation.ChannelNumber;

        public int SamplingFrequency
        {
            get { return this.samplingFrequency; }
            set
            {
                this.samplingFrequency = value;
                RaisePropertyChanged(() => this.SamplingFrequency);
            }
        }

        /// <summary>Capture time in seconds.</summary>
        public int MonitorSeconds { get; set; }

        public bool IsMultiYAxis
        {
            get { return this.isMultiYAxis; }
            set
            {
                this.isMultiYAxis = value;
                RaisePropertyChanged(() => this.IsMultiYAxis);
            }
        }

        public bool IsTestMode
        {
            get { return this.isTestMode; }
            set
            {
                this.isTestMode = value;
                RaisePropertyChanged(() => this.IsTestMode);
            }
        }

        public bool IsCapturing
        {
            get { return this.isCapturing; }
            private set
            {
                this.isCapturing = value;
                RaisePropertyChanged(() => this.IsCapturing);
            }
        }

        public bool IsStop
        {
            get { return !this.IsCapturing; }
            set { this.IsCapturing = !value; }
        }

        public bool IsShowView { get; private set; }

        public bool IsContainData => this.ChannelGroup != null && this.ChannelGroup.DeviceChannels.Any(c => c.SourceSequence != null && c.SourceSequence.Count > 0);

        public event EventHandler ScopeStarting;
        public event EventHandler ScopeStarted;
        public event EventHandler ScopeStoped;
        public override event EventHandler OnDataChanged;

        /// <summary>Samples one capture holds per channel: the capture time at the sampling frequency.</summary>
        public int GetCaptureLength(int channelIndex)
        {
            return Math.Max(1, this.MonitorSeconds * this.SamplingFrequency);
        }

        /// <summary>
        /// One sample of a channel (channels counted from 0 in the group's order). When every
        /// channel holds the capture length the capture stops by itself.
        /// </summary>
        public void AppendData(int channelIndex, TimeSpan timeSpan, double value)
        {
            if (this.ChannelGroup == null || channelIndex < 0 || channelIndex >= this.ChannelGroup.DeviceChannels.Count())
            {
                return;
            }

            SolradexDeviceChannel channel = this.ChannelGroup.GetDeviceChannel(channelIndex);
            if (channel.SourceSequence == null)
            {
                channel.SourceSequence = new XySequence<TimeSpan, double>(channel.Name, this.GetCaptureLength(channelIndex));
            }

            channel.SourceSequence.Append(timeSpan, value);
            if (this.IsCapturing && this.ChannelGroup.DeviceChannels.All(c => c.SourceSequence != null && c.SourceSequence.Count >= this.GetCaptureLength(c.Index)))
            {
                this.Stop();
            }
        }

        /// <summary>Drops the captured data.</summary>
        public void Clear()
        {
            if (this.ChannelGroup != null)
            {
                foreach (SolradexDeviceChannel channel in this.ChannelGroup.DeviceChannels)
                {
                    channel.SourceSequence = null;
                }
            }

            this.deviceDataXyOscilloscope.ClearAllChannelsData();
        }

        public void Start()
        {
            if (this.IsCapturing)
            {
                return;
            }

            this.ScopeStarting?.Invoke(this, EventArgs.Empty);
            this.Clear();
            this.IsCapturing = true;
            if (!this.IsTestMode)
            {
                ISolradexCommunication communication = this.deviceReource?.Communication;
                if (communication == null || !communication.IsConnected)
                {
                    this.IsCapturing = false;
                    return;
                }

                string frequencySetting = this.OscilloscopeInformation.GetSamplingFrequencySettingValue(this.SamplingFrequency);
                this.deviceReource.ParameterUnit?.SetValue(this.OscilloscopeInformation.SamplingFrequencyParameterGroupNum,
                    this.OscilloscopeInformation.SamplingFrequencyParameterItemNum, frequencySetting, false, false);
                try
                {
                    communication.StartOscilloscope(this);
                }
                catch (Exception ex)
                {
                    LogService.Error("[SolradexOscilloscope] Start", ex);
                    this.IsCapturing = false;
                    return;
                }
            }

            this.ScopeStarted?.Invoke(this, EventArgs.Empty);
        }

        public void Stop()
        {
            if (!this.IsCapturing)
            {
                return;
            }

            if (!this.IsTestMode && this.deviceReource?.Communication != null)
            {
                this.deviceReource.Communication.StopOscilloscope();
                this.deviceReource.Communication.DumpOscilloscopeErrorLog();
            }

            this.IsCapturing = false;
            this.ScopeStoped?.Invoke(this, EventArgs.Empty);
        }

        public void ShowYAxisOfChannel(SolradexDeviceChannel channel)
        {
            if (channel?.SourceSequence != null)
            {
                this.deviceDataXyOscilloscope.ShowYAxis(channel.SourceSequence.Name);
            }
        }

        /// <summary>The spectrum of the captured channels, made by ShowFftAnalysisWindow for the view to show.</summary>
        public FftOscilloscope FftAnalysis { get; private set; }

        /// <summary>Makes the spectrum of the captured channels (FftAnalysis) for the view to show.</summary>
        public void ShowFftAnalysisWindow()
        {
            List<Complex[]> signals = this.ChannelGroup.DeviceChannels
                .Where(c => c.SourceSequence != null && c.SourceSequence.Count > 0)
                .Select(c => c.SourceSequence.YValues.Select(y => new Complex(y, 0)).ToArray())
                .ToList();
            if (signals.Count == 0)
            {
                return;
            }

            this.FftAnalysis = new FftOscilloscope(signals, this.SamplingFrequency);
            RaisePropertyChanged(() => this.FftAnalysis);
        }

        #region Channel groups

        public bool CheckChannelGroupNameRepeat(string name) => this.channelGroupsManager.ContainChannelGroup(name);

        public string GetUnusedGroupName() => this.channelGroupsManager.GetUnusedGroupName();

        public void LoadChannelGroup(string name)
        {
            SolradexChannelGroup group = this.channelGroupsManager.GetChannelGroup(name);
            if (group != null)
            {
                this.ChannelGroup = group;
                RaisePropertyChanged(() => this.ChannelGroup);
            }
        }

        /// <summary>A new user group, a copy of the one in use under the new name, which becomes the one in use.</summary>
        public void AddChannelGroup(string name)
        {
            SolradexChannelGroup group = SolradexChannelGroupsManager.CloneChannelGroup(this.ChannelGroup);
            group = new SolradexChannelGroup(name, name, name, SolradexChannelGroup.SolradexChannelGroupType.Customize, group.DeviceChannels.ToList(), false);
            this.channelGroupsManager.Add(group);
            this.LoadChannelGroup(name);
            this.OnDataChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Keeps the edits of the group in use (user groups only).</summary>
        public void ModifyChannelGroup()
        {
            if (this.ChannelGroup != null && this.ChannelGroup.ChannelGroupType == SolradexChannelGroup.SolradexChannelGroupType.Customize)
            {
                this.channelGroupsManager.Modify(this.ChannelGroup);
                this.OnDataChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Removes the user group in use.</summary>
        public void DeleteChannelGroup()
        {
            if (this.ChannelGroup != null && this.ChannelGroup.ChannelGroupType == SolradexChannelGroup.SolradexChannelGroupType.Customize)
            {
                this.channelGroupsManager.Remove(this.ChannelGroup.Name);
                this.OnDataChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Files

        /// <summary>Saves the group in use with its captured data, the sampling frequency and the capture time.</summary>
        public void SaveToFile(string fileName)
        {
            XElement root = new XElement(NODE_NAME,
                new XAttribute("SamplingFrequency", this.SamplingFrequency),
                new XAttribute("MonitorSeconds", this.MonitorSeconds));
            XElement group = new XElement(SolradexChannelGroup.XML_NODE_NAME);
            this.ChannelGroup.AppendXml(group);
            root.Add(group);
            root.Save(fileName);
        }

        public void LoadFromFile(string fileName)
        {
            XElement root = XElement.Load(fileName);
            this.SamplingFrequency = (int?)root.Attribute("SamplingFrequency") ?? this.SamplingFrequency;
            this.MonitorSeconds = (int?)root.Attribute("MonitorSeconds") ?? this.MonitorSeconds;
            XElement group = root.Element(SolradexChannelGroup.XML_NODE_NAME);
            if (group != null)
            {
                this.ChannelGroup = SolradexChannelGroup.ParseXml(group);
                RaisePropertyChanged(() => this.ChannelGroup);
            }
        }

        /// <summary>The captured data as CSV: time in seconds, then one column per channel.</summary>
        public void ExportCSV(string fileName)
        {
            List<SolradexDeviceChannel> channels = this.ChannelGroup.DeviceChannels.Where(c => c.SourceSequence != null).ToList();
            int rows = channels.Count == 0 ? 0 : channels.Max(c => c.SourceSequence.Count);
            using (System.IO.StreamWriter writer = new System.IO.StreamWriter(fileName))
            {
                writer.WriteLine("Time(s)," + string.Join(",", channels.Select(c => c.Name)));
                for (int row = 0; row < rows; row++)
                {
                    SolradexDeviceChannel first = channels.First(c => c.SourceSequence.Count > row);
                    string time = first.SourceSequence.GetX(row).TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    IEnumerable<string> values = channels.Select(c => c.SourceSequence.Count > row
                        ? c.SourceSequence.GetY(row).ToString(System.Globalization.CultureInfo.InvariantCulture)
                        : string.Empty);
                    writer.WriteLine(time + "," + string.Join(",", values));
                }
            }
        }

        /// <summary>The user's channel groups, kept in the project.</summary>
        public override void AppendXml(XElement source)
        {
            XElement groups = new XElement(SolradexChannelGroupsManager.CHANNELGROUPS_XML_NODE_NAME);
            this.channelGroupsManager.AppendXmlCustomizeGroup(groups);
            source.Add(groups);
        }

        public override void ParserXml(XElement source)
        {
            XElement groups = source.Element(SolradexChannelGroupsManager.CHANNELGROUPS_XML_NODE_NAME);
            if (groups != null)
            {
                this.channelGroupsManager.LoadXmlCustomizeGroup(groups);
            }
        }

        #endregion

        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            this.TreeNodeItem = sourceNode;
            this.TreeNodeItem.DoubleClick = new Action(() =>
            {
                FrameworkElement view = this.GetView(NODE_NAME, this.TreeNodeItem);
                if (view != null)
                {
                    this.IsShowView = true;
                    UIFrameworkManager.LayoutManager.AddDocumentPanel(view);
                }
            });
        }
    }
}
