using System;
using System.Drawing;
using System.Xml.Linq;
using PelreLin.DranoVel.SignalIO.Sequence;

namespace PelreLin.DranoVel.SignalIO.Channel
{
    /// <summary>
    /// One channel of an XyOscilloscope: the XY sequence it shows and how its curve is drawn.
    /// The sequence's changes are passed on through SequenceChanged and SequencePropertyChanged.
    /// </summary>
    public class XyChannel : ChannelBase
    {
        public const string NODE_NAME = "XyChannel";

        private IXySequence sequence;
        private Color color = Color.Black;
        private int lineThickness = 1;
        private bool isSelected;
        private bool isShowYAxis = true;
        private bool isPointMarker;
        private bool isShowArrow;
        private CurveMode curveMode = CurveMode.Linear;

        public event EventHandler<SequenceChangedEventArgs> SequenceChanged;

        public XyChannel(string name)
        {
            Name = name;
        }

        public XyChannel(string name, int capacity) : this(name)
        {
            Sequence = new XyPointSequence(name, capacity);
        }

        public IXySequence Sequence
        {
            get => sequence;
            set
            {
                if (sequence == value)
                    return;

                if (sequence != null)
                {
                    sequence.SequenceChanged -= OnSequenceChanged;
                    sequence.PropertyChanged -= OnSequencePropertyChanged;
                }

                sequence = value;

                if (sequence != null)
                {
                    sequence.SequenceChanged += OnSequenceChanged;
                    sequence.PropertyChanged += OnSequencePropertyChanged;
                }

                OnPropertyChanged("Sequence");
            }
        }

        public Color Color
        {
            get => color;
            set { if (color != value) { color = value; OnPropertyChanged("Color"); } }
        }

        public int LineThickness
        {
            get => lineThickness;
            set { if (lineThickness != value) { lineThickness = value; OnPropertyChanged("LineThickness"); } }
        }

        private LineType lineType;

        // added for 117 (the oscilloscope's line style per channel)
        public LineType LineType
        {
            get => lineType;
            set { if (lineType != value) { lineType = value; OnPropertyChanged("LineType"); } }
        }

        public bool IsSelected
        {
            get => isSelected;
            set { if (isSelected != value) { isSelected = value; OnPropertyChanged("IsSelected"); } }
        }

        public bool IsShowYAxis
        {
            get => isShowYAxis;
            set { if (isShowYAxis != value) { isShowYAxis = value; OnPropertyChanged("IsShowYAxis"); } }
        }

        public bool IsPointMarker
        {
            get => isPointMarker;
            set { if (isPointMarker != value) { isPointMarker = value; OnPropertyChanged("IsPointMarker"); } }
        }

        public bool IsShowArrow
        {
            get => isShowArrow;
            set { if (isShowArrow != value) { isShowArrow = value; OnPropertyChanged("IsShowArrow"); } }
        }

        public CurveMode CurveMode
        {
            get => curveMode;
            set { if (curveMode != value) { curveMode = value; OnPropertyChanged("CurveMode"); } }
        }

        private void OnSequenceChanged(object sender, SequenceChangedEventArgs e)
        {
            SequenceChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Writes the channel's settings as attributes of source and, with withSequence, its
        /// sequence as a child element.
        /// </summary>
        public void AppendXml(XElement source, bool withSequence)
        {
            source.Add(new XAttribute("Name", Name));
            source.Add(new XAttribute("Description", Description ?? string.Empty));
            source.Add(new XAttribute("IsEnable", IsEnable));
            source.Add(new XAttribute("Color", Color.ToArgb()));
            source.Add(new XAttribute("LineThickness", LineThickness));
            source.Add(new XAttribute("IsShowYAxis", IsShowYAxis));
            source.Add(new XAttribute("IsPointMarker", IsPointMarker));
            source.Add(new XAttribute("CurveMode", CurveMode));

            if (withSequence && Sequence != null)
                Sequence.AppendXml(source);
        }

        public static XyChannel ParseXml(XElement source, bool withSequence)
        {
            XAttribute name = source.Attribute("Name");
            if (name == null)
                throw new Exception("Xml dosen't contain matched information");

            XyChannel channel = new XyChannel(name.Value);
            channel.Description = (string)source.Attribute("Description") ?? string.Empty;
            channel.IsEnable = (bool?)source.Attribute("IsEnable") ?? true;
            channel.Color = Color.FromArgb((int?)source.Attribute("Color") ?? Color.Black.ToArgb());
            channel.LineThickness = (int?)source.Attribute("LineThickness") ?? 1;
            channel.IsShowYAxis = (bool?)source.Attribute("IsShowYAxis") ?? true;
            channel.IsPointMarker = (bool?)source.Attribute("IsPointMarker") ?? false;
            if (source.Attribute("CurveMode") != null)
                channel.CurveMode = (CurveMode)Enum.Parse(typeof(CurveMode), source.Attribute("CurveMode").Value);

            XElement sequenceElement = source.Element("Sequence");
            if (withSequence && sequenceElement != null)
                channel.Sequence = XySequence<double, double>.ParseXml(sequenceElement);

            return channel;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                Sequence = null;
                SequenceChanged = null;
            }
        }
    }
}
