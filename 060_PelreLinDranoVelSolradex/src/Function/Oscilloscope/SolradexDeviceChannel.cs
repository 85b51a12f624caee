/*
 * Models one oscilloscope capture channel on top of DeviceChannelBase: which kind of data it
 * samples (SolradexDeviceDataType), which item and sub-item it monitors, and the latest sampled
 * value. Changing DeivceDataType resets MonitorItem through SetupMonitorItem. The MonitorItem
 * setter clamps the value through FixMonitorItem against ranges from the
 * SolradexOscilloscopeInformation given by SetScopeInformation. Samples arrive through the
 * SourceSequence's SequenceChanged event, which updates NowValue and feeds the inherited
 * valueChecker. AppendXml and ParserXml write a channel as attributes of one element and rebuild
 * it, with a ConditionChecker child loaded into valueChecker.
 */
using DeviceChannelType = PelreLin.DranoVel.ProjectFile.Latest.DeviceChannelType;
using LineType = PelreLin.DranoVel.SignalIO.LineType;
using ChannelDataType = PelreLin.DranoVel.SignalIO.ChannelDataType;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Oscilloscope;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Sequence;
using System;
using System.Drawing;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Solradex.Function.Oscilloscope
{
    public class SolradexDeviceChannel : DeviceChannelBase
    {
        public const string XML_NODE_NAME = "DeviceChannel";

        public int Index { get; private set; }

        /// <summary>
        /// Kept as a string with default "0"; nothing in this class parses it.
        /// </summary>
        private string yDiminish = "0";
        /// <summary>
        /// Default of 16 applies unless ParserXml or a caller sets CaptureLength.
        /// </summary>
        private int captureLength = 16;
        private SolradexDeviceDataType solradexDeivceDataType;
        private bool isRowEditable = true;
        private int monitorItem;
        private int monitorSubItem;
        private int monitorIndex;

        private double nowValue;
        private string unit;
        /// <summary>
        /// Stays null until SetScopeInformation is called; while it is null, FixMonitorItem and
        /// FixMonitorSubItem throw and NormalItemGain returns 1.
        /// </summary>
        private SolradexOscilloscopeInformation scopeInformation;

        /// <summary>
        /// DeivceDataType's setter runs before the monitor fields are stored. The backing field
        /// starts at Normal and the monitor fields at 0, so that setter either sees no change or
        /// assigns 0 to fields already at 0, and it never reaches the clamping checks. For example,
        /// Monitor with monitorItem 5 first sets MonitorItem to 0, which is no change, and the
        /// field then becomes 5 without clamping.
        /// </summary>
        public SolradexDeviceChannel(int index, string name, SolradexDeviceDataType solradexDeivceDataType, int monitorItem, int monitorSubItem) : base(name)
        {
            Index = index;
            DeivceDataType = solradexDeivceDataType;
            this.monitorItem = monitorItem;
            this.monitorSubItem = monitorSubItem;
        }

        public override XySequence<TimeSpan, double> SourceSequence
        {
            get
            {
                return sourceSequence;
            }
            set
            {
                // Moves the SequenceChanged subscription from the old sequence to the new one, so
                // a replaced sequence no longer updates this channel; PropertyChanged is raised
                // only when the new value is non-null.
                if (sourceSequence != value)
                {
                    if (sourceSequence != null)
                        sourceSequence.SequenceChanged -= OnSequenceChanged;

                    sourceSequence = value;

                    if (sourceSequence != null)
                    {
                        sourceSequence.SequenceChanged += OnSequenceChanged;
                        OnPropertyChanged(nameof(SourceSequence));
                    }

                }
            }
        }

        public override DeviceChannelType DeviceChannelType => DeviceChannelType.Scope;
        public SolradexDeviceDataType DeivceDataType
        {
            get
            {
                return solradexDeivceDataType;
            }
            set
            {
                // A change of type resets MonitorItem, and for Parameter and CANOpen also
                // MonitorSubItem, to that type's starting value through SetupMonitorItem.
                if (solradexDeivceDataType != value)
                {
                    solradexDeivceDataType = value;
                    OnPropertyChanged(nameof(DeivceDataType));
                    SetupMonitorItem();
                }
            }
        }
        /// <summary>
        /// Gain that the scope information reports for the current monitorItem, or 1 before
        /// SetScopeInformation is called.
        /// </summary>
        public double NormalItemGain
        {
            get
            {
                if (scopeInformation == null) return 1;
                return scopeInformation.GetNormalItemGain(monitorItem);
            }
        }
        public int MonitorItem
        {
            get
            {
                return monitorItem;
            }
            set
            {
                // The comparison uses the raw value but the clamped value is stored, so the event
                // can fire without a stored change. With MonitorMaxIndex 20 and a current value of
                // 20, setting 25 stores 20 and still raises PropertyChanged.
                if (monitorItem != value)
                {
                    int val = FixMonitorItem(value);
                    monitorItem = val;
                    OnPropertyChanged(nameof(MonitorItem));
                }
            }
        }
        public int MonitorSubItem
        {
            get
            {
                return monitorSubItem;
            }
            set
            {
                if (monitorSubItem != value)
                {
                    // Only the null scope-information check has any effect here; the value is
                    // stored as given.
                    FixMonitorSubItem(value);
                    monitorSubItem = value;
                    OnPropertyChanged(nameof(MonitorSubItem));
                }
            }
        }
        public int MonitorIndex
        {
            get
            {
                return monitorIndex;
            }
            // ParserXml restores this through the object initializer, which the internal setter
            // allows.
            internal set
            {
                if (monitorIndex != value)
                {
                    monitorIndex = value;
                    OnPropertyChanged(nameof(MonitorIndex));
                }
            }
        }
        public double NowValue
        {
            get
            {
                return nowValue;
            }
            // OnSequenceChanged sets this from the last Y value of each appended batch.
            protected set
            {
                if (nowValue != value)
                {
                    nowValue = value;
                    OnPropertyChanged(nameof(NowValue));
                }
            }
        }
        public string YDiminish
        {
            get
            {
                return yDiminish;
            }
            set
            {
                if (yDiminish != value)
                {
                    yDiminish = value;
                    OnPropertyChanged(nameof(YDiminish));
                }
            }
        }
        public string Unit
        {
            get
            {
                return unit;
            }
            protected set
            {
                if (unit != value)
                {
                    unit = value;
                    OnPropertyChanged(nameof(Unit));
                }
            }
        }
        public int CaptureLength
        {
            get
            {
                return captureLength;
            }
            set
            {
                if (captureLength != value)
                {
                    captureLength = value;
                    OnPropertyChanged(nameof(CaptureLength));
                }
            }
        }
        public bool IsRowEditable
        {
            get
            {
                return isRowEditable;
            }
            set
            {
                if (isRowEditable != value)
                {
                    isRowEditable = value;
                    OnPropertyChanged(nameof(IsRowEditable));
                }
            }
        }

        public void SetScopeInformation(SolradexOscilloscopeInformation scopeInformation)
        {
            this.scopeInformation = scopeInformation;
        }

        /// <summary>
        /// Clamps the value for the current data type: Monitor to MonitorMinIndex..MonitorMaxIndex
        /// and UserArray to UseArrayMinIndex..UseArrayMaxIndex, while other types pass through
        /// unchanged. The minimum is applied last, so it wins if a maximum is below its minimum.
        /// For example, with a Monitor range of 0..10, -3 becomes 0.
        /// </summary>
        int FixMonitorItem(int monitorItem)
        {
            if (scopeInformation == null) throw new Exception("scope information == null");
            switch (solradexDeivceDataType)
            {
                case SolradexDeviceDataType.Address:
                    if (monitorItem > Int32.MaxValue) return Int32.MaxValue;
                    if (monitorItem < Int32.MinValue) return Int32.MinValue;
                    break;
                case SolradexDeviceDataType.Monitor:
                    if (monitorItem > scopeInformation.MonitorMaxIndex) monitorItem = scopeInformation.MonitorMaxIndex;
                    if (monitorItem < scopeInformation.MonitorMinIndex) monitorItem = scopeInformation.MonitorMinIndex;
                    break;
                case SolradexDeviceDataType.UserArray:
                    if (monitorItem > scopeInformation.UseArrayMaxIndex) monitorItem = scopeInformation.UseArrayMaxIndex;
                    if (monitorItem < scopeInformation.UseArrayMinIndex) monitorItem = scopeInformation.UseArrayMinIndex;
                    break;
                default:
                    break;
            }
            return monitorItem;
        }
        /// <summary>
        /// Returns its input for every data type; its only effect is the throw when no scope
        /// information is set.
        /// </summary>
        int FixMonitorSubItem(int monitorSubItem)
        {
            if (scopeInformation == null) throw new Exception("scope information == null");
            switch (solradexDeivceDataType)
            {
                case SolradexDeviceDataType.Normal:
                    break;
                case SolradexDeviceDataType.Address:
                    break;
                case SolradexDeviceDataType.Monitor:
                    break;
                case SolradexDeviceDataType.Parameter:
                    break;
                case SolradexDeviceDataType.CANOpen:
                    break;
                case SolradexDeviceDataType.UserArray:
                    break;
                case SolradexDeviceDataType.Hidden:
                    break;
                default:
                    break;
            }
            return monitorSubItem;
        }

        /// <summary>
        /// Sets the starting MonitorItem for each type: 1 for Normal and 0 for Address, Monitor,
        /// Parameter, CANOpen and UserArray. Parameter and CANOpen also get MonitorSubItem 0, while
        /// Hidden leaves both values alone. The assignments go through the checking setters, so
        /// scope information is needed whenever they change a value.
        /// </summary>
        void SetupMonitorItem()
        {
            switch (solradexDeivceDataType)
            {
                default:
                    break;
                case SolradexDeviceDataType.Normal:
                    MonitorItem = 1;
                    break;
                case SolradexDeviceDataType.Address:
                    MonitorItem = 0;
                    break;
                case SolradexDeviceDataType.Monitor:
                    MonitorItem = 0;
                    break;
                case SolradexDeviceDataType.Parameter:
                    MonitorItem = 0;
                    MonitorSubItem = 0;
                    break;
                case SolradexDeviceDataType.CANOpen:
                    MonitorItem = 0;
                    MonitorSubItem = 0;
                    break;
                case SolradexDeviceDataType.UserArray:
                    MonitorItem = 0;
                    break;
            }
        }

        /// <summary>
        /// Always passes false as isContainData to the base, whatever the caller gives, then adds
        /// this class's attributes. The SolradexDeivceDataType attribute name is a literal that
        /// ParserXml must match.
        /// </summary>
        public override void AppendXml(XElement source, bool isContainData = true)
        {
            base.AppendXml(source, false);
            source.Add(new XAttribute(nameof(Index), Index.ToString()));
            source.Add(new XAttribute("SolradexDeivceDataType", DeivceDataType.ToString()));
            source.Add(new XAttribute(nameof(MonitorItem), MonitorItem.ToString()));
            source.Add(new XAttribute(nameof(MonitorSubItem), MonitorSubItem.ToString()));
            source.Add(new XAttribute(nameof(MonitorIndex), MonitorIndex));
            source.Add(new XAttribute(nameof(CaptureLength), CaptureLength));
        }

        /// <summary>
        /// Reads this class's attributes plus Name, IsEnable, Color and others that this AppendXml
        /// does not add itself, so a round trip relies on base.AppendXml writing them. A missing
        /// attribute throws at .Value, and a malformed number or enum name throws from Convert or
        /// Enum.Parse.
        /// </summary>
        public static SolradexDeviceChannel ParserXml(XElement source)
        {
            XAttribute xIndex = source.Attribute(nameof(Index));
            XAttribute xDeviceChannelType = source.Attribute(nameof(DeviceChannelType));
            XAttribute xName = source.Attribute(nameof(Name));
            XAttribute xIsEnable = source.Attribute(nameof(IsEnable));
            XAttribute xColor = source.Attribute(nameof(Color));
            XAttribute xLineThickness = source.Attribute(nameof(LineThickness));
            XAttribute xLineType = source.Attribute(nameof(LineType));
            XAttribute xDescription = source.Attribute(nameof(Description));
            XAttribute xChannelType = source.Attribute(nameof(ChannelType));
            XAttribute xCaptureLength = source.Attribute(nameof(CaptureLength));
            XAttribute xSolradexDeivceDataType = source.Attribute("SolradexDeivceDataType");
            XAttribute xMonitorItem = source.Attribute(nameof(MonitorItem));
            XAttribute xMonitorSubItem = source.Attribute(nameof(MonitorSubItem));
            XAttribute xMonitorIndex = source.Attribute(nameof(MonitorIndex));

            int id = Convert.ToInt32(xIndex.Value);
            DeviceChannelType deviceChannelType = (DeviceChannelType)Enum.Parse(typeof(DeviceChannelType), xDeviceChannelType.Value);
            string name = xName.Value;
            bool isEnable = Convert.ToBoolean(xIsEnable.Value);
            // The color is stored as a single ARGB integer.
            Color color = Color.FromArgb(Convert.ToInt32(xColor.Value));
            int lineThickness = Convert.ToInt32(xLineThickness.Value);
            LineType lineType = (LineType)Enum.Parse(typeof(LineType), xLineType.Value);
            string description = xDescription.Value;
            ChannelDataType channelDataType = (ChannelDataType)Enum.Parse(typeof(ChannelDataType), xChannelType.Value);
            int captureLength = Convert.ToInt32(xCaptureLength.Value);
            SolradexDeviceDataType solradexDeivceDataType = (SolradexDeviceDataType)Enum.Parse(typeof(SolradexDeviceDataType), xSolradexDeivceDataType.Value);
            int monitorItem = Convert.ToInt32(xMonitorItem.Value);
            int monitorSubItem = Convert.ToInt32(xMonitorSubItem.Value);
            int monitorIndex = Convert.ToInt32(xMonitorIndex.Value);
            // The constructor stores monitorItem and monitorSubItem without clamping, and no scope
            // information is set here, so the saved values are restored as they were written.
            SolradexDeviceChannel solradexDeviceChannel = new SolradexDeviceChannel(id, name, solradexDeivceDataType, monitorItem, monitorSubItem)
            {
                IsEnable = isEnable,
                Color = color,
                LineThickness = lineThickness,
                LineType = lineType,
                Description = description,
                ChannelType = channelDataType,
                MonitorIndex = monitorIndex,
                CaptureLength = captureLength
            };
            XElement xConditionChecker = source.Element("ConditionChecker");
            // The ConditionChecker child element is handed to the inherited valueChecker's
            // LoadXml.
            solradexDeviceChannel.valueChecker.LoadXml(xConditionChecker);
            return solradexDeviceChannel;
        }

        void OnSequenceChanged(object sender, SequenceChangedEventArgs e)
        {
            // Only appends update the channel, and other actions are ignored; sender is taken to
            // be the XySequence this channel subscribed to.
            if (e.SequenceChangedAction == SequenceChangedAction.Append)
            {
                XySequence<TimeSpan, double> seq = sender as XySequence<TimeSpan, double>;
                NowValue = seq.GetLastY();
                if (valueChecker.IsEnable)
                {
                    // Feeds each newly appended Y value to the checker only while it is enabled,
                    // so ChangeCount 3 gives the last three values; NowValue is updated either
                    // way.
                    foreach (var item in seq.GetLastYRange(e.ChangeCount))
                    {
                        valueChecker.AppendCompareValue(item);
                    }
                }
            }
        }
        /// <summary>
        /// Decides how FixMonitorItem clamps MonitorItem and what SetupMonitorItem resets it to;
        /// AppendXml stores the value's name and ParserXml parses it back with Enum.Parse.
        /// </summary>
        public enum SolradexDeviceDataType
        {
            Normal,     //可設定倍率
            Address,    //-231 ~231-1
            Monitor,    //數值固定
            Parameter,  //可設定index和subindex
            CANOpen,
            UserArray,  //資料固定
            Hidden,
        }
        public enum SolradexNormalType 
        {
            Normal1,
            Normal2,
            Normal3
        }
    }
}
