using System;
using System.Drawing;
using System.Xml.Linq;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Channel;
using PelreLin.DranoVel.SignalIO.Sequence;

namespace PelreLin.DranoVel.Product.Function.Oscilloscope
{
    /// <summary>
    /// An oscilloscope channel of a device: its display settings, the sequence it draws and the
    /// condition that its values are checked against.
    /// </summary>
    public abstract class DeviceChannelBase : ChannelBase
    {
        protected ValueChecker<double> valueChecker = new ValueChecker<double>();

        /// <summary>The sequence the channel draws; subclasses hook its changes in their SourceSequence setter.</summary>
        protected XySequence<TimeSpan, double> sourceSequence;

        private Color color;
        private int lineThickness = 1;
        private LineType lineType;
        private ChannelDataType channelType;

        private bool isShowYAxis;

        protected DeviceChannelBase(string name)
        {
            Name = name;
            valueChecker.ConditionSatisfied += (sender, e) => ConditionSatisfied?.Invoke(this, e);
        }

        /// <summary>Raised when the channel's stop condition (its value checker) is met.</summary>
        public event EventHandler ConditionSatisfied;

        /// <summary>The stop condition checked against the channel's values.</summary>
        public ValueChecker<double> ValueChecker => valueChecker;

        public bool IsShowYAxis
        {
            get => isShowYAxis;
            set { isShowYAxis = value; OnPropertyChanged(nameof(IsShowYAxis)); }
        }

        /// <summary>Re-arms the stop condition for a new capture.</summary>
        public virtual void Reset()
        {
            valueChecker.Reset();
        }

        public abstract PelreLin.DranoVel.ProjectFile.Latest.DeviceChannelType DeviceChannelType { get; }

        public virtual XySequence<TimeSpan, double> SourceSequence
        {
            get => sourceSequence;
            set => sourceSequence = value;
        }

        public Color Color
        {
            get => color;
            set { color = value; OnPropertyChanged(nameof(Color)); }
        }

        public int LineThickness
        {
            get => lineThickness;
            set { lineThickness = value; OnPropertyChanged(nameof(LineThickness)); }
        }

        public LineType LineType
        {
            get => lineType;
            set { lineType = value; OnPropertyChanged(nameof(LineType)); }
        }

        public ChannelDataType ChannelType
        {
            get => channelType;
            set { channelType = value; OnPropertyChanged(nameof(ChannelType)); }
        }

        /// <summary>
        /// Writes the channel's settings and its condition checker as the subclasses' ParserXml
        /// reads them; the callers save no samples (isContainData false).
        /// </summary>
        public virtual void AppendXml(XElement source, bool isContainData = true)
        {
            source.Add(new XAttribute(nameof(DeviceChannelType), DeviceChannelType.ToString()));
            source.Add(new XAttribute(nameof(Name), Name ?? string.Empty));
            source.Add(new XAttribute(nameof(IsEnable), IsEnable.ToString()));
            source.Add(new XAttribute(nameof(Color), Color.ToArgb().ToString()));
            source.Add(new XAttribute(nameof(LineThickness), LineThickness.ToString()));
            source.Add(new XAttribute(nameof(LineType), LineType.ToString()));
            source.Add(new XAttribute(nameof(Description), Description ?? string.Empty));
            source.Add(new XAttribute(nameof(ChannelType), ChannelType.ToString()));
            XElement checker = new XElement(ValueChecker<double>.XML_NODE_NAME);
            valueChecker.AppendXml(checker);
            source.Add(checker);
        }
    }
}
