/*
 * Represents one oscilloscope source channel whose samples come from a device, with a data kind of
 * Normal, PLCVariable or Axis. Its settings are change-notifying properties; AppendXml writes them
 * as attributes and ParserXml reads those same attribute names back to rebuild a channel.
 * Assigning SourceSequence subscribes OnSequenceChanged, which on appended samples sets NowValue
 * to the last Y and, if the value checker is enabled, passes each appended value to it. Setting
 * ValueType to a PLC type name also sets CaptureLength in bytes, and ValueTypeCfgStr maps the same
 * name to a sized type string. SetScopeInformation supplies the object that NowValue's sibling
 * NormalItemGain queries for the gain of the current monitor item.
 */
using System;
using ChannelDataType = PelreLin.DranoVel.SignalIO.ChannelDataType;
using LineType = PelreLin.DranoVel.SignalIO.LineType;
using System.Xml.Linq;
using System.Drawing;
using PelreLin.DranoVel.Product.Function.Oscilloscope;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Sequence;
using System.Windows.Media;
using DeviceChannelType = PelreLin.DranoVel.ProjectFile.Latest.DeviceChannelType;

namespace PelreLin.DranoVel.Quamevik.Function.Oscilloscope
{
	public class QuamevikDeviceChannel : DeviceChannelBase
	{
		/// <summary>
		/// Kinds of data a channel can carry; DeivceDataTypeStr has a string only for Normal and
		/// PLCVariable, so Axis yields an empty string there.
		/// </summary>
		public enum QuamevikDeviceDataType
		{
			Normal = 0,
			PLCVariable = 1,
			Axis = 2
		}

		public const string XML_NODE_NAME = "DeviceChannel";

		/// <summary>
		/// Strings returned by DeivceDataTypeStr for Normal and PLCVariable channels.
		/// </summary>
		private const string MON_TYPE_SERVO_NORMAL = "servo_normal";
		private const string MON_TYPE_PLC_VAR      = "plcgv";
        /// <summary>
        /// Sized type strings returned by ValueTypeCfgStr for INT, DINT and LINT; the other types
        /// use inline literals.
        /// </summary>
        private const string DATA_TYPE_INT16       = "int16";
        private const string DATA_TYPE_INT32       = "int32";
        private const string DATA_TYPE_INT64       = "int64";

		/// <summary>
		/// Changed through DeivceDataType, whose setter calls SetupMonitorItem, so a change to
		/// Normal also resets MonitorItem to 1.
		/// </summary>
		private QuamevikDeviceDataType quamevikDeivceDataType = QuamevikDeviceDataType.Normal;
		private int             monitorItem         = 0;
		private string          plcVarName          = string.Empty;
		private int             plcVarAddress       = 0;
		private double          nowValue;
		private string          yDiminish           = "0";
		private string          unit;
		/// <summary>
		/// Byte size of one captured PLC value; the ValueType setter writes this field directly, so
		/// that path raises no CaptureLength notification.
		/// </summary>
		private int             captureLength       = 0;  
		// Value Type
		private string          valueType           = String.Empty;
		private string          valueTypeCfgStr     = String.Empty;
		private bool            isRowEditable      = true;
        
		private bool            canRun              = true;


		/// <summary>
		/// Stays null until SetScopeInformation is called; NormalItemGain then falls back to a gain
		/// of 1.0.
		/// </summary>
		private QuamevikOscilloscopeInformation scopeInformation = null;


		public int Index { get; private set; }

		/// <summary>
		/// Moves the SequenceChanged handler from the old sequence to the new one. Assigning null
		/// unsubscribes and clears the reference without raising PropertyChanged.
		/// </summary>
		public override XySequence<TimeSpan, double> SourceSequence
		{
			get { return this.sourceSequence; }
			set
			{
				if (this.sourceSequence != value)
				{
					// Remove event handler
					if (this.sourceSequence != null)
					{
						// Unsubscribing keeps a replaced sequence from still updating NowValue and
						// the value checker of this channel.
						this.sourceSequence.SequenceChanged -= this.OnSequenceChanged;
					}

					this.sourceSequence = value;
					if (this.sourceSequence != null)
					{
						this.sourceSequence.SequenceChanged += this.OnSequenceChanged;
						base.OnPropertyChanged("SourceSequence");
					}
				}
			}
		}

		/// <summary>
		/// Every channel of this class reports itself as a source channel, whatever its data kind.
		/// </summary>
		public override DeviceChannelType DeviceChannelType
		{
			get { return DeviceChannelType.Source; }
		}



		public QuamevikDeviceDataType DeivceDataType
		{
			get
			{
				return this.quamevikDeivceDataType;
			}

			set
			{
				if (this.quamevikDeivceDataType != value)
				{
					this.quamevikDeivceDataType = value;
					base.OnPropertyChanged("DeivceDataType");
                    // Runs after the notification, so listeners first see the new data kind and
                    // then, for Normal, a separate MonitorItem change.
                    this.SetupMonitorItem();
				}
			}
		}

		public string DeivceDataTypeStr
		{
			get
			{
			    string result = string.Empty;

			    switch( this.DeivceDataType )
			    {
			        case QuamevikDeviceDataType.Normal:
			            result = MON_TYPE_SERVO_NORMAL;
			            break;

                    case QuamevikDeviceDataType.PLCVariable:
			            result = MON_TYPE_PLC_VAR;
			            break;

                    default:
			            break;
			    }

			    return result;
			}
		}

        /// <summary>
        /// Looks up the gain for the current monitor item on each read, so it follows later changes
        /// to MonitorItem or to the scope information.
        /// </summary>
        public double NormalItemGain
        {
            get
            {
                if( this.scopeInformation != null )
                {
                    return this.scopeInformation.GetNormalItemGain(this.monitorItem);
                }

                return 1.0;
            }
        }

		public int MonitorItem
		{
			get { return this.monitorItem; }
			set
			{
				if (this.monitorItem != value)
				{
					this.monitorItem = value;
					base.OnPropertyChanged("MonitorItem");
				}
			}
		}

		public string PlcVarName {
			get {
				return plcVarName;
			}
			set {
				if ( plcVarName != value )
				{
					plcVarName = value;
                    base.OnPropertyChanged("PlcVarName");
				}
			}
		}

		public int PlcVarAddress {
			get {
				return plcVarAddress;
			}
			set {
				if ( plcVarAddress != value )
				{
					plcVarAddress = value;
					base.OnPropertyChanged("PlcVarAddress");
				}
			}
		}

		public double NowValue
		{
			get { return this.nowValue; }
			// Only this class and subclasses set it; OnSequenceChanged writes the last appended Y
			// here.
			protected set
			{
				if (this.nowValue != value)
				{
					this.nowValue = value;
					base.OnPropertyChanged("NowValue");
				}
			}
		}

		public bool CanRun
		{
			get { return this.canRun; }
			set
			{
				if (this.canRun != value)
				{
					this.canRun = value;
					base.OnPropertyChanged("CanRun");
				}
			}
		}

		public string YDiminish
		{
			get { return this.yDiminish; }
			set
			{
				if (this.yDiminish != value)
				{
					this.yDiminish = value;
					base.OnPropertyChanged("YDiminish");
				}
			}
		}

		public string Unit
		{
			get { return this.unit; }
			protected set
			{
				if (this.unit != value)
				{
					this.unit = value;
					base.OnPropertyChanged("Unit");
				}
			}
		}

		public int CaptureLength
		{
			get { return this.captureLength; }
			set
			{
				if (this.captureLength != value)
				{
					this.captureLength = value;
					base.OnPropertyChanged("CaptureLength");
				}
			}
		}

		#region Value Type
		/// <summary>
		/// Maps a PLC type name to a byte count, for example "DINT" gives 4 and "LREAL" gives 8. An
		/// empty name gives 0, and any unlisted name leaves captureLength unchanged.
		/// </summary>
		public string ValueType
		{
			get { return this.valueType; }
			set
			{
				if ( this.valueType != value )
				{
					this.valueType = value;

					switch ( valueType )
					{
						case "":
							this.captureLength = 0;
							break;

						case "BOOL":
						case "SINT":
						case "USINT":
						case "BYTE":
							this.captureLength = 1;
							break;

						case "INT":
						case "UINT":
						case "WORD":
							this.captureLength = 2;
							break;

						case "DINT":
						case "UDINT":
                        case "REAL":
                        case "TIME":
                        case "DATE":
                        case "TOD":
                        case "DT":
                        case "DWORD":
							this.captureLength = 4;
							break;

						case "LINT":
						case "ULINT":
                        case "LREAL":
                        case "LTIME":
                        case "LDATE":
                        case "LTOD":
                        case "LDT":
                        case "LWORD":
							this.captureLength = 8;
							break;
					}

					base.OnPropertyChanged("ValueType");
				}
			}
		}


		/// <summary>
		/// Maps the PLC type name to a sized type string, for example "UDINT" gives "uint32" and
		/// "BOOL" gives "uint8". An empty or unlisted name gives an empty string.
		/// </summary>
		public string ValueTypeCfgStr
		{
			get
			{
				string result = string.Empty;

                switch( this.valueType )
				{
                    case "BOOL":
						result = "uint8";
						break;

					case "SINT":
                        result = "int8";
                        break;

                    case "USINT":
                    case "BYTE":
                        result = "uint8";
                        break;

                    case "INT":
                        result = DATA_TYPE_INT16;
                        break;

                    case "UINT":
                    case "WORD":
                        result = "uint16";
                        break;

                    case "DINT":
                        result = DATA_TYPE_INT32;
                        break;

                    case "UDINT":
                    case "TIME":
                    case "DATE":
                    case "TOD":
                    case "DT":
                    case "DWORD":
                        result = "uint32";
						break;

					case "REAL":
                        result = "float32";
						break;

					case "LINT":
                        result = DATA_TYPE_INT64;
						break;

					case "ULINT":
                    case "LTIME":
                    case "LDATE":
                    case "LTOD":
                    case "LDT":
                    case "LWORD":
                        result = "uint64";
						break;

					case "LREAL":
                        result = "float64";
						break;

				}
				return result;
			}
		}
		#endregion

		public bool IsRowEditable
		{
			get { return this.isRowEditable; }
			set
			{
				if (this.isRowEditable != value)
				{
					this.isRowEditable = value;
					base.OnPropertyChanged("IsRowEditable");
				}
			}
		}

		/// <summary>
		/// The field default is already Normal, so passing Normal does not run the DeivceDataType
		/// setter; other kinds do, and SetupMonitorItem leaves them alone.
		/// </summary>
		public QuamevikDeviceChannel(int index, string name, QuamevikDeviceDataType quamevikDeivceDataType, int monitorItem)
			: base(name)
		{
			this.Index = index;
			this.IsShowYAxis = false;
			this.DeivceDataType = quamevikDeivceDataType;
			// Assigned after DeivceDataType, and straight to the field, so the argument wins over
			// anything SetupMonitorItem set and no notification is raised.
			this.monitorItem = monitorItem;
		}

		/// <summary>
		/// Channel for a named PLC variable; its monitor item is always 1.
		/// </summary>
		public QuamevikDeviceChannel(int index, string name, string plcVarName)
			: base(name)
		{
			this.Index = index;
			this.IsShowYAxis = false;
			this.DeivceDataType = QuamevikDeviceDataType.PLCVariable;
			this.PlcVarName = plcVarName;
			this.monitorItem = 1;
		}

		public void SetScopeInformation(QuamevikOscilloscopeInformation scopeInformation)
		{
			this.scopeInformation = scopeInformation;
		}

        /// <summary>
        /// Only the Normal kind resets the monitor item, to 1; PLCVariable and Axis keep their
        /// current MonitorItem.
        /// </summary>
        private void SetupMonitorItem()
        {
            switch( this.quamevikDeivceDataType )
            {
                case QuamevikDeviceDataType.Normal:
                    this.MonitorItem = 1;
                    break;
            }
        }


		/// <summary>
		/// isContainData is not forwarded; the base always receives false. Attribute names here,
		/// including the spelling QuamevikDeivceDataType, must stay identical to those ParserXml
		/// reads.
		/// </summary>
		public override void AppendXml(XElement source, bool isContainData = true)
		{
			base.AppendXml(source, false);
			source.Add(new XAttribute("Index", this.Index.ToString()));
			source.Add(new XAttribute("QuamevikDeivceDataType", this.DeivceDataType.ToString()));
			source.Add(new XAttribute("MonitorItem", this.MonitorItem.ToString()));
			source.Add(new XAttribute("PlcVarName", this.PlcVarName));
			source.Add(new XAttribute("PlcVarAddress", this.PlcVarAddress));
			source.Add(new XAttribute("CaptureLength", this.CaptureLength));
			source.Add(new XAttribute("ValueType", this.ValueType));
		}

		/// <summary>
		/// Rebuilds a channel from its saved XML. Index, DeviceChannelType, Name, IsEnable,
		/// IsShowYAxis, Color, LineThickness, LineType, Description, ChannelType, CaptureLength,
		/// QuamevikDeivceDataType and MonitorItem must be present, because their .Value is read without
		/// a null check. ValueType, PlcVarName and PlcVarAddress may be missing.
		/// </summary>
		public static QuamevikDeviceChannel ParserXml(XElement source)
		{
			var index            = source.Attribute("Index");
			var channelType      = source.Attribute("DeviceChannelType");
			var name             = source.Attribute("Name");
			var enable           = source.Attribute("IsEnable");
			var isShowYAis       = source.Attribute("IsShowYAxis");
			var color            = source.Attribute("Color");
			var thickness        = source.Attribute("LineThickness");
			var lineType         = source.Attribute("LineType");
			var description      = source.Attribute("Description");
			var dataType         = source.Attribute("ChannelType");    
            var captureLength    = source.Attribute("CaptureLength");
            var valueType        = source.Attribute("ValueType"); 
            var plcVarName       = source.Attribute("PlcVarName");
			var plcVarAddress    = source.Attribute("PlcVarAddress");
			var quamevikDeivceDataType= source.Attribute("QuamevikDeivceDataType");
			var monitorItem      = source.Attribute("MonitorItem");

			// Convert 
			var a_index          = Convert.ToInt32(index.Value);
		    // Enum.Parse throws on a name that is not a member of the enum, so a bad attribute
		    // value aborts the whole load.
		    var a_channelType    = (DeviceChannelType) Enum.Parse( typeof(DeviceChannelType), channelType.Value );
			var a_name           = name.Value;
			var a_enable         = Convert.ToBoolean(enable.Value);
			var a_isShowYAis     = Convert.ToBoolean(isShowYAis.Value);
			var a_color          = System.Drawing.Color.FromArgb(Convert.ToInt32(color.Value));
			var a_thickness      = Convert.ToInt32(thickness.Value);
			var a_lineType       = (LineType) Enum.Parse(typeof(LineType), lineType.Value);
			var a_description    = description.Value;
			var a_dataType       = (ChannelDataType) Enum.Parse(typeof(ChannelDataType), dataType.Value);
			// In the initializer CaptureLength is assigned before ValueType, so a known type name
			// overrides the saved length: CaptureLength "2" with ValueType "DINT" ends as 4. With
			// an empty ValueType the setter sees no change and the saved length stays.
			var a_captureLength  = Convert.ToInt32(captureLength.Value);
			var a_valueType      = valueType?.Value ?? string.Empty;
			var a_plcVarName     = plcVarName?.Value ?? string.Empty;
			// Convert.ToInt32 of a null string returns 0, so a missing PlcVarAddress attribute
			// loads as address 0.
			var a_plcVarAddress  = Convert.ToInt32(plcVarAddress?.Value);
			// Reads the name AppendXml wrote with ToString; the constructor then applies it before
			// the saved monitor item.
			var a_quamevikDeivceDataType = (QuamevikDeviceDataType) Enum.Parse(typeof(QuamevikDeviceDataType), quamevikDeivceDataType.Value);
			var a_monitorItem    = Convert.ToInt32(monitorItem.Value);

			// Build
			var result = new QuamevikDeviceChannel(a_index, a_name, a_quamevikDeivceDataType, a_monitorItem)
			{
				IsEnable        = a_enable,
				IsShowYAxis     = a_isShowYAis,
				Color           = a_color,
				LineThickness   = a_thickness,
				LineType        = a_lineType,
				Description     = a_description,
				ChannelType     = a_dataType,
                CaptureLength   = a_captureLength,
                ValueType       = a_valueType,
                PlcVarName      = a_plcVarName,
				PlcVarAddress   = a_plcVarAddress
			};

			// Condition  Checker
			var  cond = source.Element("ConditionChecker");
			// The ConditionChecker child element is handed to the value checker as read, so a
			// missing element passes null to LoadXml.
			result.valueChecker.LoadXml(cond);
			return result;
		}

		/// <summary>
		/// Only appended samples are handled; any other SequenceChangedAction leaves NowValue and
		/// the checker unchanged.
		/// </summary>
		private void OnSequenceChanged(object sender, SequenceChangedEventArgs e)
		{
			if (e.SequenceChangedAction == SequenceChangedAction.Append)
			{
				var seq = sender as XySequence<TimeSpan, double>;

				// NowValue tracks the newest sample whether or not the value checker is enabled.
				this.NowValue = seq.GetLastY();

				//Value Checker
				if (this.valueChecker.IsEnable)
				{
					// Feeds the last ChangeCount Y values in order; an append of 3 samples passes
					// 3 values to the checker.
					foreach (var d in seq.GetLastYRange(e.ChangeCount))
					{
						this.valueChecker.AppendCompareValue(d);
					}
				}
			}
		}
	}
}
