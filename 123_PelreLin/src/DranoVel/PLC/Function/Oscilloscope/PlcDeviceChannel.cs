/*
 * Models one PLC oscilloscope channel that watches a device variable. It holds the monitored item,
 * the sub-item, the monitor index and the VariableItem, and turns appended samples into a live
 * NowValue. Channels are built by ParserXml from an XML element or by LoadProjectStructure from a
 * Project_Channel. They are written back by AppendXml or GetLatestProjectStructure, so each reader
 * and writer pair must keep the same attribute names and fields. Once a SourceSequence is
 * assigned, each Append on it updates NowValue and, when the inherited value checker is enabled,
 * feeds the new Y values to that checker.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.Function.Oscilloscope;
using System.Timers;
using System.Windows.Media;
using PelreLin.DranoVel.SignalIO.Sequence;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Drawing;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// Inherits the name, the enable and axis flags, the colour, the line style, the description,
    /// the channel type and the valueChecker from DeviceChannelBase; the factories below set or
    /// fill all of these.
    /// </summary>
    public class PlcDeviceChannel : DeviceChannelBase
    {
        #region 常數
        public const string XML_NODE_NAME = "DeviceChannel";
        #endregion

        #region fields
        /// <summary>
        /// Set only in the constructor; it is written as the Index attribute and copied to
        /// Project_Channel.Index.
        /// </summary>
        public int Index { get; private set; }
        int monitorItem;
        int monitorSubItem;
        VariableItem variableItem;
        int monitorIndex;
        /// <summary>
        /// Backing value for NowValue, refreshed from the newest Y value on each Append to the
        /// source sequence.
        /// </summary>
        double nowValue;
        public string displayDataType;
        PlcOscilloscopeInformation scopeInformation;
        #endregion

        #region Properties
        public override PelreLin.DranoVel.SignalIO.Sequence.XySequence<TimeSpan, double> SourceSequence
        {
            get { return sourceSequence; }
            set
            {
                // Replacing the sequence first unhooks the old one, so only the current sequence
                // can move NowValue and feed the checker. PropertyChanged is raised only when a
                // non-null sequence is assigned, so setting null raises nothing.
                if (sourceSequence != value)
                {
                    if (sourceSequence != null)
                    {
                        sourceSequence.SequenceChanged -= OnSequenceChanged;
                    }
                    sourceSequence = value;
                    if (sourceSequence != null)
                    {
                        sourceSequence.SequenceChanged += OnSequenceChanged;
                        OnPropertyChanged("SourceSequence");
                    }
                }
            }
        }

        public override PelreLin.DranoVel.ProjectFile.Latest.DeviceChannelType DeviceChannelType
        {
            // Always DeviceData for this class; GetLatestProjectStructure copies it into the
            // project record.
            get { return PelreLin.DranoVel.ProjectFile.Latest.DeviceChannelType.DeviceData; }
        }

        public int MonitorItem
        {
            get { return monitorItem; }
            set
            {
                // As in the other setters here, PropertyChanged fires only when the stored value
                // actually changes, so assigning the same value again raises nothing.
                if (monitorItem != value)
                {
                    monitorItem = value;
                    OnPropertyChanged("MonitorItem");
                }
            }
        }

        public int MonitorSubItem
        {
            get { return monitorSubItem; }

            set
            {
                if (monitorSubItem != value)
                {
                    monitorSubItem = value;
                    OnPropertyChanged("MonitorSubItem");
                }
            }
        }

        public VariableItem VariableItem
        {
            get { return variableItem; }
            set
            {

                if (variableItem != value)
                {
                    variableItem = value;
                    OnPropertyChanged("VariableItem");
                }
            }
        }

        public int MonitorIndex
        {
            get { return monitorIndex; }
            // The internal setter lets the factories' object initializers restore the stored
            // index, while code outside the assembly can only read it.
            internal set
            {
                if (monitorIndex != value)
                {
                    monitorIndex = value;
                    OnPropertyChanged("MonitorIndex");
                }
            }
        }

        public double NowValue
        {
            get { return nowValue; }
            protected set
            {
                // Because NaN never equals itself, assigning NaN raises PropertyChanged every
                // time, even when the value was already NaN.
                if (nowValue != value)
                {
                    nowValue = value;
                    OnPropertyChanged("NowValue");
                }
            }
        }
        public string YDiminish
        {
            get { return yDiminish; }
            set
            {
                if (yDiminish != value)
                {
                    yDiminish = value;
                    OnPropertyChanged("YDiminish");
                }
            }
        }
        public string DisplayDataType
        {
            get { return displayDataType; }
            set
            {
                if (displayDataType != value)
                {
                    displayDataType = value;
                    OnPropertyChanged("DisplayDataType");
                }
            }
        }
        string yDiminish = "0";
        public bool IsRowEnable
        {
            get { return isRowEnable; }

            internal set
            {
                if (isRowEnable != value)
                {
                    isRowEnable = value;
                    OnPropertyChanged("IsRowEnable");
                }
            }
        }
        bool isRowEnable = true;
        #endregion

        #region 建構子
        /// <summary>
        /// Monitor item and sub-item go straight into their fields, so construction raises no
        /// PropertyChanged for them, while VariableItem goes through its setter. IsShowYAxis starts
        /// false, and both factories then overwrite it from stored data.
        /// </summary>
        public PlcDeviceChannel(int index, string name, int monitorItem, int monitorSubItem, VariableItem variableItem) : base(name)
        {
            Index = index;
            IsShowYAxis = false;
            this.monitorItem = monitorItem;
            this.monitorSubItem = monitorSubItem;
            this.VariableItem = variableItem;
        }
        #endregion
        /// <summary>
        /// Only keeps the reference in the scopeInformation field.
        /// </summary>
        public void SetScopeInformation(PlcOscilloscopeInformation scopeInformation)
        {
            this.scopeInformation = scopeInformation;
        }
        /// <summary>
        /// Calls the base with isContainData false, so the base writes its shared attributes
        /// without data whatever the caller passes. It then adds the PLC-specific attributes and
        /// has the VariableItem write into the same element. VariableItem must not be null here,
        /// which both factories ensure.
        /// </summary>
        public override void AppendXml(XElement source, bool isContainData = true)
        {
            base.AppendXml(source, false);
            source.Add(new XAttribute("Index", Index.ToString()));
            source.Add(new XAttribute("MonitorItem", MonitorItem.ToString()));
            source.Add(new XAttribute("MonitorSubItem", MonitorSubItem.ToString()));
            // XAttribute turns the int into text itself, so this value needs no ToString.
            source.Add(new XAttribute("MonitorIndex", MonitorIndex));
            variableItem.AppendXml(source);
        }

        public static PlcDeviceChannel ParserXml(XElement source)
        {
            XAttribute indexAttr = source.Attribute("Index");
            XAttribute nameAttr = source.Attribute("Name");
            XAttribute isEnableAttr = source.Attribute("IsEnable");
            XAttribute isShowYAxisAttr = source.Attribute("IsShowYAxis");
            XAttribute colorAttr = source.Attribute("Color");
            XAttribute lineThicknessAttr = source.Attribute("LineThickness");
            XAttribute lineTypeAttr = source.Attribute("LineType");
            XAttribute descriptionAttr = source.Attribute("Description");
            XAttribute channelDataType = source.Attribute("ChannelType");

            XAttribute monitorItemAttr = source.Attribute("MonitorItem");
            XAttribute monitorSubItemAttr = source.Attribute("MonitorSubItem");
            XAttribute monitorIndexAttr = source.Attribute("MonitorIndex");

            // Convert returns 0 or false for a null string, so a missing numeric or boolean
            // attribute becomes 0 or false, and the preset defaults on the lines below are always
            // overwritten. Enum.Parse instead throws ArgumentNullException when LineType or
            // ChannelType is missing, so those two attributes are required.
            int index = Convert.ToInt32(indexAttr?.Value);
            string name = string.Empty;
            name = nameAttr?.Value;
            bool isEnable = true;
            isEnable = Convert.ToBoolean(isEnableAttr?.Value);
            bool isShowYAxis = false;
            isShowYAxis = Convert.ToBoolean(isShowYAxisAttr?.Value);
            System.Drawing.Color color = System.Drawing.Color.Green;
            // The colour is stored as a signed ARGB integer. A missing attribute yields
            // FromArgb(0), with every component zero, not green.
            color = System.Drawing.Color.FromArgb(Convert.ToInt32(colorAttr?.Value));
            int lineThickness = 0;
            lineThickness = Convert.ToInt32(lineThicknessAttr?.Value);
            PelreLin.DranoVel.ProjectFile.Latest.LineType lineType = PelreLin.DranoVel.ProjectFile.Latest.LineType.SolidLine;
            lineType = (PelreLin.DranoVel.ProjectFile.Latest.LineType)Enum.Parse(typeof(PelreLin.DranoVel.ProjectFile.Latest.LineType), lineTypeAttr?.Value);
            string description = string.Empty;
            description = descriptionAttr?.Value;
            var channelType = (PelreLin.DranoVel.ProjectFile.Latest.ChannelDataType)Enum.Parse(typeof(PelreLin.DranoVel.ProjectFile.Latest.ChannelDataType), channelDataType?.Value);

            int monitorItem = 0;
            monitorItem = Convert.ToInt32(monitorItemAttr?.Value);
            int monitorSubItem = 0;
            monitorSubItem = Convert.ToInt32(monitorSubItemAttr?.Value);
            int monitorIndex = 0;
            monitorIndex = Convert.ToInt32(monitorIndexAttr?.Value);
            #region VariableItem
            // A new reader chain is built on each call: the VariableReader gets its
            // InitialValueReader through the constructor and its VarTypeReader through the
            // property.
            PelreLin.DranoVel.Tag.Parser.InitialValueReader ivReader = new PelreLin.DranoVel.Tag.Parser.InitialValueReader();
            PelreLin.DranoVel.Tag.Parser.VarTypeReader varTypeReader = new PelreLin.DranoVel.Tag.Parser.VarTypeReader();
            PelreLin.DranoVel.Tag.Parser.VariableReader varReader = new PelreLin.DranoVel.Tag.Parser.VariableReader(ivReader)
            {
                VarTypeReader = varTypeReader
            };
            VariableItem variableItem = null;
            // Without a variable child, an empty-named VAR item is created so the channel always
            // has a VariableItem. In both cases ParseXml is then given the whole channel element.
            var varElement = source.Element("variable");
            if (varElement == null)
            {
                variableItem = new VariableItem("", null, PelreLin.DranoVel.Tag.VarScope.VAR, false, PelreLin.DranoVel.ProjectFile.Latest.MainWorkSheetType.Plc);
            }
            else
            {
                variableItem = new VariableItem(varReader.ReadVariable(varElement), false, PelreLin.DranoVel.ProjectFile.Latest.MainWorkSheetType.Plc);
            }
            variableItem.ParseXml(source);

            // The enums are cast by number between the project-file and SignalIO types, so both
            // enums must keep matching member values.
            PlcDeviceChannel plcDeviceChannel = new PlcDeviceChannel(index, name, monitorItem, monitorSubItem, variableItem)
            {
                IsEnable = isEnable,
                IsShowYAxis = isShowYAxis,
                Color = color,
                LineThickness = lineThickness,
                LineType = (PelreLin.DranoVel.SignalIO.LineType)lineType,
                Description = description,
                ChannelType = (PelreLin.DranoVel.SignalIO.ChannelDataType)channelType,
                MonitorIndex = monitorIndex
            };
            #endregion
            XElement containerElement = source.Element("ConditionChecker");
            // The value checker is filled after construction from the ConditionChecker child
            // element.
            plcDeviceChannel.valueChecker.LoadXml(containerElement);
            return plcDeviceChannel;
        }

        /// <summary>
        /// Mirrors LoadProjectStructure. It copies the base and PLC fields into a new
        /// Project_Channel, reads the checker record unconditionally, and lets the VariableItem add
        /// its part to the same record only when one is present.
        /// </summary>
        public static PelreLin.DranoVel.ProjectFile.Latest.Project_Channel GetLatestProjectStructure(PlcDeviceChannel plcDeviceChannel)
        {
            PelreLin.DranoVel.ProjectFile.Latest.Project_Channel result = new PelreLin.DranoVel.ProjectFile.Latest.Project_Channel();
            result.DeviceChannelType = plcDeviceChannel.DeviceChannelType;
            result.Name = plcDeviceChannel.Name;
            result.IsEnable = plcDeviceChannel.IsEnable;
            result.IsShowYAxis = plcDeviceChannel.IsShowYAxis;
            result.Color = plcDeviceChannel.Color;
            result.LineThickness = plcDeviceChannel.LineThickness;
            result.LineType = (PelreLin.DranoVel.ProjectFile.Latest.LineType)plcDeviceChannel.LineType;
            result.Description = plcDeviceChannel.Description;
            result.ChannelType = (PelreLin.DranoVel.ProjectFile.Latest.ChannelDataType)plcDeviceChannel.ChannelType;

            result.Index = plcDeviceChannel.Index;
            result.MonitorItem = plcDeviceChannel.MonitorItem;
            result.MonitorSubItem = plcDeviceChannel.MonitorSubItem;
            result.MonitorIndex = plcDeviceChannel.MonitorIndex;

            result.ProjectConditionChecker = plcDeviceChannel.ValueChecker.GetLatestProjectStructure();
            if (plcDeviceChannel.VariableItem != null)
            {
                plcDeviceChannel.VariableItem.GetLatestProjectStructure(result);
            }
            return result;
        }

        public static PlcDeviceChannel LoadProjectStructure(PelreLin.DranoVel.ProjectFile.Latest.Project_Channel projectChannel)
        {
            VariableItem variableItem = null;
            PelreLin.DranoVel.Tag.Parser.InitialValueReader ivReader = new PelreLin.DranoVel.Tag.Parser.InitialValueReader();
            PelreLin.DranoVel.Tag.Parser.VarTypeReader varTypeReader = new PelreLin.DranoVel.Tag.Parser.VarTypeReader();
            PelreLin.DranoVel.Tag.Parser.VariableReader varReader = new PelreLin.DranoVel.Tag.Parser.VariableReader(ivReader)
            {
                VarTypeReader = varTypeReader
            };
            // A missing ProjectVariable or Variable gives the same empty VAR item as ParserXml, so
            // a loaded channel never lacks a VariableItem.
            if (projectChannel.ProjectVariable?.Variable == null)
            {
                variableItem = new VariableItem("", null, PelreLin.DranoVel.Tag.VarScope.VAR, false, PelreLin.DranoVel.ProjectFile.Latest.MainWorkSheetType.Plc);
            }
            else
            {
                variableItem = new VariableItem(varReader.ReadVariable(projectChannel.ProjectVariable.Variable), false, PelreLin.DranoVel.ProjectFile.Latest.MainWorkSheetType.Plc);
            }
            variableItem.LoadFromProjectStructure(projectChannel);

            PlcDeviceChannel plcDeviceChannel = new PlcDeviceChannel(projectChannel.Index, projectChannel.Name, projectChannel.MonitorItem, projectChannel.MonitorSubItem, variableItem)
            {
                IsEnable = projectChannel.IsEnable,
                IsShowYAxis = projectChannel.IsShowYAxis,
                Color = projectChannel.Color,
                LineThickness = projectChannel.LineThickness,
                LineType = (PelreLin.DranoVel.SignalIO.LineType)projectChannel.LineType,
                Description = projectChannel.Description,
                ChannelType = (PelreLin.DranoVel.SignalIO.ChannelDataType)projectChannel.ChannelType,
                MonitorIndex = projectChannel.MonitorIndex
            };

            // As in ParserXml, the checker is restored only after the object initializer has run.
            plcDeviceChannel.ValueChecker.LoadProjectStructure(projectChannel.ProjectConditionChecker);
            return plcDeviceChannel;
        }

        /// <summary>
        /// Only Append actions are handled; the others are ignored. The handler is attached only to
        /// SourceSequence, so the sender is that XySequence. NowValue takes the newest Y, and when
        /// the checker is enabled each of the last ChangeCount Y values is passed to it. For
        /// example, appending 3 points makes three AppendCompareValue calls.
        /// </summary>
        private void OnSequenceChanged(object sender, PelreLin.DranoVel.SignalIO.SequenceChangedEventArgs e)
        {
            if (e.SequenceChangedAction == PelreLin.DranoVel.SignalIO.SequenceChangedAction.Append)
            {
                var xx = sender as PelreLin.DranoVel.SignalIO.Sequence.XySequence<TimeSpan, double>;
                NowValue = xx.GetLastY();
                if (valueChecker.IsEnable)
                {
                    foreach (var v in xx.GetLastYRange(e.ChangeCount))
                    {
                        valueChecker.AppendCompareValue(v);
                    }
                }
            }
        }
    }
}
