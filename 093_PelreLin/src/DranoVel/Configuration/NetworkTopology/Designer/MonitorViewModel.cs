namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
	using PelreLin.DranoVel.Communication.CommProcessMgr;
	using static PelreLin.DranoVel.Communication.CommProcessMgr.SDO;
	using PelreLin.DranoVel.Configuration.CommonModel;
	using PelreLin.DranoVel.Configuration.NetworkTopology.Designer.Document.ViewModels.CANopen;
	using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
	using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
	using PelreLin.DranoVel.UIFramework;
	using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
	using PelreLin.DranoVel.UIFramework.Modules.TabView;
	using PelreLin.DranoVel.UIFramework.Mvvm;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Linq;
	using System.Text;
	using System.Windows.Input;
	using System.Windows.Threading;

	/// <summary>
	/// Represents the parameter setting page view model.
	/// </summary>
	public class MonitorViewModel : UIViewModelBase, ITabItemViewModel
	{
		#region Fields

		/// <summary>
		/// The read command
		/// </summary>
		private ICommand ReadCommand;

		/// <summary>
		/// The write command
		/// </summary>
		private ICommand WriteCommand;

		/// <summary>
		/// The stop command
		/// </summary>
		private ICommand StopCommand;

		/// <summary>
		/// Save the section infomation of ini
		/// </summary>
		private List<string> section = new List<string>();

		/// <summary>
		/// Save the key infomation of ini
		/// </summary>
		private List<string> key = new List<string>();

		/// <summary>
		/// Save The value infomation of ini
		/// </summary>
		private List<string> value = new List<string>();

		/// <summary>
		/// The SDO Item List
		/// </summary>
		private ObservableCollection<SDOItem> allSDOList;

		/// <summary>
		/// The SDO Item List
		/// </summary>
		private ObservableCollection<SDOItem> sdoList = new ObservableCollection<SDOItem>();

		/// <summary>
		/// Indicates that has checked a item.
		/// </summary>
		private int IndexMsg;

		/// <summary>
		/// Indicates that has checked a item in child list.
		/// </summary>
		private int SubIndexMsg;

		/// <summary>
		/// CanOpen Name
		/// </summary>
		private readonly string CANopenDS301 = "CANopen DS301";

		/// <summary>
		/// Used to save the count of the error.
		/// </summary>
		private int ErrorCount;

		/// <summary>
		/// The index filter
		/// </summary>
		private List<string> indexFilter = new List<string>();

		/// <summary>
		/// Indicates that a request has been sent and its response has not arrived yet.
		/// </summary>
		private bool isRequestPending;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of MonitorViewModel
		/// </summary>
		/// <param name="canOpenConfigInfoModel">CANopenConfigInfoModel</param>       
		public MonitorViewModel(CANopenConfigInfoModel canOpenConfigInfoModel)
		{
			// The order here matters. The tree must be built into sdoList before allSDOList copies
			// it, and InitFilter reads SDOList to list the indexes.
			this.CANopenConfigInfoModel = canOpenConfigInfoModel;
			this.DisplayName = UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_PARAMETER_EDIT");
			this.InitTreeList("OptionalObjects");
			this.InitTreeList("ManufacturerObjects");
			this.allSDOList = new ObservableCollection<SDOItem>(this.sdoList);

			this.InitFilter();
			this.SelectedIndexRow = "All Parameters";
			this.IsSelectAll = false;
			this.IsStopBtnEnable = false;
			// A null model is tolerated while the tree is built, but the read, write and send
			// paths dereference it without checking.
			if (this.CANopenConfigInfoModel != null)
			{
				this.CANopenConfigInfoModel.PropertyChanged += this.MasterOnLineChanged;
				this.HasCommAbility = this.CANopenConfigInfoModel.IsMasterOnLine;
			}
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="MonitorViewModel"/> class.
		/// </summary>
		~MonitorViewModel()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the read command
		/// </summary>
		public ICommand ReadParamCommand
		{
			get
			{
				return ReadCommand ?? (ReadCommand = DelegateCommandFactory.Create(this.ReadParametersExecute, true));
			}
		}

		/// <summary>
		/// Gets the write command
		/// </summary>
		public ICommand WriteParamCommand
		{
			get
			{
				return WriteCommand ?? (WriteCommand = DelegateCommandFactory.Create(this.WriteParametersExecute, true));
			}
		}

		/// <summary>
		/// Gets the stop command
		/// </summary>
		public ICommand StopParamCommand
		{
			get
			{
				return StopCommand ?? (StopCommand = DelegateCommandFactory.Create(this.StopParametersExecute, true));
			}
		}

		/// <summary>
		/// Gets a value indicating whether the control is enable.
		/// </summary>
		public bool Enable
		{
			get
			{
				return this.GetProperty(() => this.Enable);
			}

			set
			{
				this.SetProperty(() => this.Enable, value);
			}
		}

		/// <summary>
		/// Gets or sets the value indicates stop box is enable or not.
		/// </summary>
		public bool IsStopBtnEnable
		{
			get
			{
				return this.GetProperty(() => this.IsStopBtnEnable);
			}

			set
			{
				this.SetProperty(() => this.IsStopBtnEnable, value, () =>
				{
					// Upload/download is allowed only with a communication path and no run in
					// progress, so both setters recompute it.
					this.IsUploadDownloadEnable = this.CanUploadDownload();
				});
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether upload/download is enable.
		/// </summary>
		public bool IsUploadDownloadEnable
		{
			get
			{
				return this.GetProperty(() => this.IsUploadDownloadEnable);
			}

			set
			{
				this.SetProperty(() => this.IsUploadDownloadEnable, value);
			}
		}

		/// <summary>
		/// Gets the investigate variable data source
		/// </summary>
		public CANopenConfigInfoModel CANopenConfigInfoModel
		{
			get { return GetProperty(() => CANopenConfigInfoModel); }
			set
			{
				SetProperty(() => CANopenConfigInfoModel, value, () =>
				{
					// Only clears HasCommAbility. It is set back to true only from
					// IsMasterOnLine.
					if (CANopenConfigInfoModel.PlcCommProcMgr == null)
					{
						HasCommAbility = false;
					}
				});
			}
		}

		/// <summary>
		/// Gets the SDO list.
		/// </summary>
		public ObservableCollection<SDOItem> SDOList
		{
			get
			{
				return this.sdoList;
			}
		}

		/// <summary>
		/// Gets or sets the selected SDO
		/// </summary>
		public SDOItem SelectSDO
		{
			get { return this.GetProperty(() => this.SelectSDO); }
			set { this.SetProperty(() => this.SelectSDO, value); }
		}

		/// <summary>
		/// Gets the indexFilter
		/// </summary>
		public List<string> IndexFilter
		{
			get
			{
				return this.indexFilter;
			}
		}

		/// <summary>
		/// Gets or sets the filter index number
		/// </summary>
		public string SelectedIndexRow
		{
			get { return this.GetProperty(() => this.SelectedIndexRow); }
			set
			{
				this.SetProperty(() => this.SelectedIndexRow, value);
				// Filtering replaces the sdoList instance rather than changing it, so SDOList
				// change notification is raised by hand. The SDOItem objects are shared with
				// allSDOList, so check marks and read data survive a change of filter.
				if (this.SelectedIndexRow == "All Parameters")
				{
					this.sdoList = new ObservableCollection<SDOItem>(this.allSDOList);
				}
				else
				{
					this.sdoList = new ObservableCollection<SDOItem>();
					// Matches on Index exactly. An index missing from the list yields an empty
					// view.
					var findResult = this.allSDOList.Where(x => x.Index == this.SelectedIndexRow);
					if (findResult.Any())
					{
						foreach (var item in findResult)
						{
							this.sdoList.Add(item);
						}
					}
				}

				this.RaisePropertyChanged("SDOList");
			}
		}

		/// <summary>
		/// Gets the max of the sdoitem
		/// </summary>
		public string Maximum
		{
			get { return this.GetProperty(() => this.Maximum); }
			set { this.SetProperty(() => this.Maximum, value); }
		}

		/// <summary>
		/// Gets the min of the sdoitem
		/// </summary>	
		public string Minimum
		{
			get { return this.GetProperty(() => this.Minimum); }
			set { this.SetProperty(() => this.Minimum, value); }
		}

		/// <summary>
		/// Gets the default of the sdoitem
		/// </summary>
		public string Default
		{
			get { return this.GetProperty(() => this.Default); }
			set { this.SetProperty(() => this.Default, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether has been select all.
		/// </summary>
		public bool? IsSelectAll
		{
			get { return this.GetProperty(() => this.IsSelectAll); }
			set { this.SetProperty(() => this.IsSelectAll, value); }
		}

		/// <summary>
		/// Gets the visual content for the panel
		/// </summary>
		public object Content
		{
			// Each read creates a new view instance.
			get { return new MonitorView(); }
		}

		/// <summary>
		/// Gets the content id for the panel
		/// </summary>
		public object ContentId
		{
			// Each read returns a new Guid, so the id is never the same twice.
			get { return Guid.NewGuid(); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether stop button is clicked or not.
		/// </summary>
		public bool StopBtnClick { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether has comm ability.
		/// </summary>
		public bool HasCommAbility
		{
			get { return this.GetProperty(() => this.HasCommAbility); }
			set { this.SetProperty(() => this.HasCommAbility, value, () => { this.IsUploadDownloadEnable = this.CanUploadDownload(); }); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Check if can upload or download parameters.
		/// </summary>
		/// <returns>if can upload or download parameters then return true else return false</returns>
		private bool CanUploadDownload()
		{
			return this.HasCommAbility && !this.IsStopBtnEnable;
		}

		/// <summary>
		/// Init the tree list from eds file
		/// </summary>
		/// <param name="type">The type is DeviceList section</param>
		private void InitTreeList(string type)
		{
			this.section.Clear();
			this.key.Clear();
			this.value.Clear();
			this.section.Add(type);
			this.key.Add("SupportedObjects");
			if (this.CANopenConfigInfoModel != null)
			{
				// First pass: reads only the count of supported objects in the given section. A
				// missing or unparsable count gives 0, and the later loops then add nothing.
				EDSManager.GetMultiKey(this.CANopenConfigInfoModel.EdsFilePath, ProjectFile.Latest.FieldbusType.CANopen, ref this.section, ref this.key, ref this.value);
			}
			else
			{
				EDSManager.GetMultiKey(string.Empty, ProjectFile.Latest.FieldbusType.CANopen, ref this.section, ref this.key, ref this.value);
			}

			string objectCount = this.value.FirstOrDefault();
			int number = this.TransFormToInt(objectCount);
			this.section.Clear();
			this.key.Clear();
			this.value.Clear();
			// Second pass: asks for keys "1".."number" of the same section. Each value is an
			// object index, which may carry a "0x" prefix.
			for (int i = 1; i <= number; i++)
			{
				this.section.Add(type);
				this.key.Add(i.ToString());
			}

			if (this.CANopenConfigInfoModel != null)
			{
				EDSManager.GetMultiKey(this.CANopenConfigInfoModel.EdsFilePath, ProjectFile.Latest.FieldbusType.CANopen, ref this.section, ref this.key, ref this.value);
			}
			else
			{
				EDSManager.GetMultiKey(string.Empty, ProjectFile.Latest.FieldbusType.CANopen, ref this.section, ref this.key, ref this.value);
			}

			this.section.Clear();
			this.key.Clear();
			// value[i] is used as a section name here, so value must have at least "number"
			// entries after the second pass.
			for (int i = 0; i < number; i++)
			{
				this.Addselection(this.value[i], ref this.section, ref this.key);
			}

			// Third pass: section and key now hold eight pairs per object, built by Addselection,
			// and value is refilled in that same order.
			this.value.Clear();
			if (this.CANopenConfigInfoModel != null)
			{
				EDSManager.GetMultiKey(this.CANopenConfigInfoModel.EdsFilePath, ProjectFile.Latest.FieldbusType.CANopen, ref this.section, ref this.key, ref this.value);
			}
			else
			{
				EDSManager.GetMultiKey(string.Empty, ProjectFile.Latest.FieldbusType.CANopen, ref this.section, ref this.key, ref this.value);
			}

			// Each object occupies eight consecutive entries in the same order Addselection adds
			// its keys: 0 SubNumber, 1 ObjectType, 2 DataType, 3 AccessType, 4 ParameterName, 5
			// DefaultValue, 6 LowLimit, 7 HighLimit. With three objects, i takes the values 0, 8
			// and 16.
			for (int i = 0; i < this.key.Count; i += 8)
			{
				// An empty SubNumber marks a single variable. A non-empty one marks an object
				// whose entries sit in separate "sub" sections.
				if (this.value[i] == string.Empty)
				{
					if (this.IsSDOItemValid(this.value[i + 1], this.value[i + 2], this.value[i + 3]))
					{
						SDOItem item = new SDOItem()
						{
							IndexAndSubIndex = this.section[i],
							ObjectName = this.value[i + 4],
							DataType = GetDataType(this.value[i + 2]),
							AccessType = this.value[i + 3].ToUpperInvariant()
						};
						item.Data = this.TransFromParse(item.DataType, this.value[i + 5]).ToString();
						string mins;
						// A bad LowLimit is reported as a warning against the EDS file name and
						// the item is still added. The same applies to HighLimit below.
						if (!EDSManager.TryParseMin(item.DataType, this.value[i + 6], out mins))
						{
							StringBuilder sb = new StringBuilder();
							sb.AppendFormat("[{0}] {1} - ", item.IndexAndSubIndex, this.key[i + 6])
								.AppendFormat(UIFrameworkManager.LanguageManager.GetString("NWC_CONVERT_STRING_TO_NUMBER_ERROR"), this.value[i + 6], item.DataType);
							UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.BuildResult, ErrorListItemType.Warning, sb.ToString(), System.IO.Path.GetFileName(this.CANopenConfigInfoModel.EdsFilePath), string.Empty, string.Empty);
							UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildResult);
						}

						item.Min = mins;
						string max;
						if (!EDSManager.TryParseMax(item.DataType, this.value[i + 7], out max))
						{
							StringBuilder sb = new StringBuilder();
							sb.AppendFormat("[{0}] {1} - ", item.IndexAndSubIndex, this.key[i + 7])
								.AppendFormat(UIFrameworkManager.LanguageManager.GetString("NWC_CONVERT_STRING_TO_NUMBER_ERROR"), this.value[i + 7], item.DataType);
							UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.BuildResult, ErrorListItemType.Warning, sb.ToString(), System.IO.Path.GetFileName(this.CANopenConfigInfoModel.EdsFilePath), string.Empty, string.Empty);
							UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildResult);
						}

						item.Max = max;
						item.Default = item.Data;
						// Any access type other than "ro", compared case-insensitively, is treated
						// as editable.
						item.CanEdit = string.Compare(item.AccessType, "ro", true) == 0 ? false : true;
						this.sdoList.Add(item);
					}
				}
				else
				{
					List<string> arraySection = new List<string>();
					List<string> arrayKey = new List<string>();
					List<string> arrayValue = new List<string>();
					int subNumber = this.TransFormToInt(this.value[i]);
					SDOItem item = new SDOItem() { IndexAndSubIndex = this.section[i], ObjectName = this.value[i + 4] };
					for (int j = 0; j < subNumber; j++)
					{
						// The sub-section names are the object section plus "sub" plus j in hex.
						// For section "1018", j = 10 gives "1018subA".
						this.Addselection(this.section[i] + "sub" + j.ToString("X"), ref arraySection, ref arrayKey);
					}

					if (this.CANopenConfigInfoModel != null)
					{
						EDSManager.GetMultiKey(this.CANopenConfigInfoModel.EdsFilePath, ProjectFile.Latest.FieldbusType.CANopen, ref arraySection, ref arrayKey, ref arrayValue);
					}
					else
					{
						EDSManager.GetMultiKey(string.Empty, ProjectFile.Latest.FieldbusType.CANopen, ref arraySection, ref arrayKey, ref arrayValue);
					}

					int subIndex = 0;
					// arrayValue again holds eight entries per sub-entry. This relies on
					// GetMultiKey filling one value for every section/key pair it is given.
					for (int j = 0; j < subNumber * 8; j += 8)
					{
						// Sub-entry 0 is never listed. subIndex still advances for every
						// sub-entry, so IndexAndSubIndex stays equal to j / 8.
						if (subIndex != 0 && this.IsSDOItemValid(arrayValue[j + 1], arrayValue[j + 2], arrayValue[j + 3]))
						{
							SDOItem subItem = new SDOItem()
							{
								ParentName = this.section[i],
								IndexAndSubIndex = subIndex.ToString(),
								ObjectName = arrayValue[j + 4],
								DataType = GetDataType(arrayValue[j + 2]),
								AccessType = arrayValue[j + 3].ToUpperInvariant(),
							};
							subItem.Data = this.TransFromParse(subItem.DataType, arrayValue[j + 5]).ToString();
							// Sub-entries take their limits from DataTypeMaxMin without warnings,
							// unlike top-level variables.
							var tuple = EDSManager.DataTypeMaxMin(subItem.DataType, arrayValue[j + 6], arrayValue[j + 7]);
							subItem.Max = tuple.Item1;
							subItem.Min = tuple.Item2;
							subItem.Default = subItem.Data;
							subItem.CanEdit = string.Compare(subItem.AccessType, "ro", true) == 0 ? false : true;

							item.ChildTable.Add(subItem);
						}

						subIndex++;
					}

					// The parent is added even when none of its sub-entries passed validation. Its
					// ChildTable can then be empty, and the send loop treats such an entry as a
					// plain variable.
					this.sdoList.Add(item);
				}
			}
		}

		/// <summary>
		/// Initializes the filter
		/// </summary>
		private void InitFilter()
		{
			// One filter entry per top-level object. Duplicate indexes would appear twice.
			this.indexFilter.Add("All Parameters");
			foreach (SDOItem item in this.SDOList)
			{
				this.indexFilter.Add(item.Index);
			}
		}

		/// <summary>
		/// To add section to read eds file
		/// </summary>
		/// <param name="sectionString">target section string</param>
		/// <param name="section">section classification</param>
		/// <param name="key">key classification</param>
		private void Addselection(string sectionString, ref List<string> section, ref List<string> key)
		{
			// Any string containing "0x" has its first two characters dropped, so a prefix such as
			// "0x1000" becomes the section "1000". The eight keys below must stay in the order
			// InitTreeList and the sub-entry loop index into.
			if (sectionString.Contains("0x"))
			{
				section.Add(sectionString.Remove(0, 2));
				key.Add("SubNumber");
				section.Add(sectionString.Remove(0, 2));
				key.Add("ObjectType");
				section.Add(sectionString.Remove(0, 2));
				key.Add("DataType");
				section.Add(sectionString.Remove(0, 2));
				key.Add("AccessType");
				section.Add(sectionString.Remove(0, 2));
				key.Add("ParameterName");
				section.Add(sectionString.Remove(0, 2));
				key.Add("DefaultValue");
				section.Add(sectionString.Remove(0, 2));
				key.Add("LowLimit");
				section.Add(sectionString.Remove(0, 2));
				key.Add("HighLimit");
			}
			else
			{
				section.Add(sectionString);
				key.Add("SubNumber");
				section.Add(sectionString);
				key.Add("ObjectType");
				section.Add(sectionString);
				key.Add("DataType");
				section.Add(sectionString);
				key.Add("AccessType");
				section.Add(sectionString);
				key.Add("ParameterName");
				section.Add(sectionString);
				key.Add("DefaultValue");
				section.Add(sectionString);
				key.Add("LowLimit");
				section.Add(sectionString);
				key.Add("HighLimit");
			}
		}

		/// <summary>
		/// Valid the SDO Item to be add on parameter tree list.
		/// </summary>
		/// <param name="objectTypeStr">The Object Type</param>
		/// <param name="dataTypeStr">The Data Type</param>
		/// <param name="accessType">Then Access Type</param>
		/// <returns>Return true if valid item. Otherwise, return false.</returns>
		private bool IsSDOItemValid(string objectTypeStr, string dataTypeStr, string accessType)
		{
			int object_type = this.TransFormToInt(objectTypeStr);
			int data_type = this.TransFormToInt(dataTypeStr);

			// If the object type is not VAR.
			if (object_type != 7)
			{
				return false;
			}

			// If the data type is not one of the supported data types.
			if (data_type != 2 && data_type != 3 && data_type != 4 && data_type != 5 && data_type != 6 && data_type != 7 && data_type != 8 &&
				data_type != 17 && data_type != 21 && data_type != 27)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The data type conver
		/// </summary>
		/// <param name="dataType">original data type</param>
		/// <returns>the trueful data type</returns>
		internal static string GetDataType(string dataType)
		{
			string Value = dataType.ToUpper();
			string newDataType = string.Empty;
			// A hex code keeps no leading zeros, e.g. "0x0007" gives "7" and "0x001B" gives "1B".
			// Decimal text is matched as written, and anything unmatched maps to "reserved".
			if (Value.Contains('X'))
			{
				newDataType = dataType.Remove(0, 2).TrimStart('0');
			}
			else
			{
				newDataType = dataType;
			}

			switch (newDataType)
			{
				case "1":
					return "Boolean";
				case "2":
					return "Int8";
				case "3":
					return "Int16";
				case "4":
					return "Int32";
				case "5":
					return "UInt8";
				case "6":
					return "UInt16";
				case "7":
					return "UInt32";
				case "15":
					return "Int64";
				case "1B":
					return "UInt64";
				default:
					return "reserved";
			}
		}

		/// <summary>
		/// Trans the From Parse
		/// </summary>
		/// <param name="valueType">Value type</param>
		/// <param name="value">target value</param>
		/// <returns>the trasform object</returns>
		private object TransFromParse(string valueType, string value)
		{
			// Types with no case return a boxed 0. Decimal text that does not parse also returns
			// 0, while bad hex text throws from Parse.
			object returnObject = 0;
			bool ishex = false;
			if (value.StartsWith("0x"))
			{
				value = value.Remove(0, 2);
				ishex = true;
			}

			switch (valueType)
			{
				case "Int8":
				case "SByte":
					if (ishex)
					{
						returnObject = sbyte.Parse(value, System.Globalization.NumberStyles.HexNumber);
						break;
					}

					sbyte b;
					if (sbyte.TryParse(value, out b))
					{
						returnObject = b;
					}

					break;
				case "Int16":
					if (ishex)
					{
						returnObject = short.Parse(value, System.Globalization.NumberStyles.HexNumber);
						break;
					}

					short s;
					if (short.TryParse(value, out s))
					{
						returnObject = s;
					}

					break;
				case "Int32":
					if (ishex)
					{
						returnObject = int.Parse(value, System.Globalization.NumberStyles.HexNumber);
						break;
					}

					int i;
					if (int.TryParse(value, out i))
					{
						returnObject = i;
					}

					break;
				case "Int64":
					if (ishex)
					{
						returnObject = long.Parse(value, System.Globalization.NumberStyles.HexNumber);
						break;
					}

					long l;
					if (long.TryParse(value, out l))
					{
						returnObject = l;
					}

					break;
				case "UInt8":
				case "Byte":
					if (ishex)
					{
						returnObject = byte.Parse(value, System.Globalization.NumberStyles.HexNumber);
						break;
					}

					byte i8;
					if (byte.TryParse(value, out i8))
					{
						returnObject = i8;
					}

					break;
				case "UInt16":
					if (ishex)
					{
						returnObject = ushort.Parse(value, System.Globalization.NumberStyles.HexNumber);
						break;
					}

					ushort i16;
					if (ushort.TryParse(value, out i16))
					{
						returnObject = i16;
					}

					break;

				case "UInt32":
					if (ishex)
					{
						returnObject = uint.Parse(value, System.Globalization.NumberStyles.HexNumber);
						break;
					}

					uint i32;
					if (uint.TryParse(value, out i32))
					{
						returnObject = i32;
					}

					break;

				case "UInt64":
					if (ishex)
					{
						returnObject = ulong.Parse(value, System.Globalization.NumberStyles.HexNumber);
						break;
					}

					ulong i64;
					if (ulong.TryParse(value, out i64))
					{
						returnObject = i64;
					}

					break;
			}

			return returnObject;
		}

		/// <summary>
		/// Transform the string value to int number
		/// </summary>
		/// <param name="defaultValue">The string value</param>
		/// <returns>return the int of value</returns>
		private int TransFormToInt(string defaultValue)
		{
			if (defaultValue != null)
			{
				// Hex text after "0x" is parsed with Parse and throws when malformed. Decimal
				// failures and null return 0.
				if (defaultValue.StartsWith("0x"))
				{
					defaultValue = defaultValue.Remove(0, 2);
					return int.Parse(defaultValue, System.Globalization.NumberStyles.HexNumber);
				}

				int i;
				if (int.TryParse(defaultValue, out i))
				{
					return i;
				}
				else
				{
					return 0;
				}
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// To parsing the command to read the parameter of sdo item.
		/// </summary>
		private void ReadParametersExecute()
		{
			if (this.CANopenConfigInfoModel.PlcCommProcMgr == null || this.isRequestPending)
			{
				return;
			}

			// The handler is attached once per run and detached at the end, on Stop or on dispose.
			// A new run does not start while a response is still pending.
			this.CANopenConfigInfoModel.PlcCommProcMgr.OnFinishSendSdoParamEvent += this.PlcCommProcMgr_OnSendSingleSdoEvent;
			this.IsStopBtnEnable = true;
			// Resets the cursor and the error count before the first request of the run.
			this.InitRequestParamers();
			this.SendSdo(ServiceCode.Read);
		}

		/// <summary>
		/// To parsing the command to write the parameter of sdo item.
		/// </summary>
		private void WriteParametersExecute()
		{
			if (this.CANopenConfigInfoModel.PlcCommProcMgr == null || this.isRequestPending)
			{
				return;
			}

			this.CANopenConfigInfoModel.PlcCommProcMgr.OnFinishSendSdoParamEvent += this.PlcCommProcMgr_OnSendSingleSdoEvent;
			this.IsStopBtnEnable = true;
			this.InitRequestParamers();
			this.SendSdo(ServiceCode.Write);
		}

		/// <summary>
		/// To parsing the command to stop the trigger command.
		/// </summary>
		private void StopParametersExecute()
		{
			this.IsStopBtnEnable = false;
		}

		/// <summary>
		/// Initialize the request paramers.
		/// </summary>
		private void InitRequestParamers()
		{
			this.IndexMsg = 0;
			this.SubIndexMsg = 0;
			this.ErrorCount = 0;
		}

		/// <summary>
		/// Get the index of next checked SDO.
		/// </summary>
		/// <param name="command">Use ReadParametersExecute or WriteParametersExecute</param>
		private void GetNextCheckedParam(ServiceCode command)
		{
			// IndexMsg and SubIndexMsg form a cursor that persists across calls. On return it
			// points at the next item to send, or IndexMsg equals SDOList.Count when nothing is
			// left.
			while (this.IndexMsg < this.SDOList.Count)
			{
				// IsChecked is nullable; null counts as checked here. A leaf is only sent when it
				// is exactly true.
				if (this.SDOList[this.IndexMsg].IsChecked != false)
				{
					if (this.SDOList[this.IndexMsg].IsChecked == true && this.SDOList[this.IndexMsg].ChildTable.Count == 0)
					{
						if (this.CheckAsscessible(command))
						{
							break;
						}
						else
						{
							// Writing to a read-only leaf is reported as a warning, and the search
							// continues with the next item.
							this.RefreshWarningResult(UIFrameworkManager.LanguageManager.GetString("COM_E_SDO_WRITE_TO_READONLY_OBJECT"));
						}
					}
					else if (this.SDOList[this.IndexMsg].ChildTable.Count > 0)
					{
						// For a parent, each child with IsChecked not false is a candidate.
						// Children that cannot be written are reported and skipped.
						while (this.SubIndexMsg < this.SDOList[this.IndexMsg].ChildTable.Count)
						{
							if (this.SDOList[this.IndexMsg].ChildTable[this.SubIndexMsg].IsChecked != false)
							{
								if (this.CheckAsscessible(command))
								{
									break;
								}
								else
								{
									this.RefreshWarningResult(UIFrameworkManager.LanguageManager.GetString("COM_E_SDO_WRITE_TO_READONLY_OBJECT"));
								}
							}

							this.SubIndexMsg++;
						}

						if (this.SubIndexMsg < this.SDOList[this.IndexMsg].ChildTable.Count)
						{
							break;
						}
						else
						{
							// The children are exhausted, so SubIndexMsg is reset before the next
							// parent is scanned.
							this.SubIndexMsg = 0;
						}
					}
				}

				this.IndexMsg++;
			}
		}

		/// <summary>
		/// to check asscessible
		/// </summary>
		/// <param name="command">command parameter</param>
		/// <returns>true or false</returns>
		private bool CheckAsscessible(ServiceCode command)
		{
			// Reads are allowed on every item; only writes are limited to entries with CanEdit.
			if (command == ServiceCode.Read)
			{
				return true;
			}

			SDOItem currentSdoItem;
			if (this.SDOList[this.IndexMsg].ChildTable.Count == 0)
			{
				currentSdoItem = this.SDOList[this.IndexMsg];
			}
			else
			{
				currentSdoItem = this.SDOList[this.IndexMsg].ChildTable[this.SubIndexMsg];
			}

			return currentSdoItem.CanEdit;
		}

		/// <summary>
		/// To sent the sdo.
		/// </summary>
		/// <param name="command">Set the target command</param>
		private void SendSdo(ServiceCode command)
		{
			// SDOList is the filtered list, so only checked items that are visible under the
			// current filter are sent.
			this.GetNextCheckedParam(command);

			// If all item have been checked.
			if (this.IndexMsg >= this.SDOList.Count)
			{
				// This is reached only when the cursor runs past the end of the list. It posts the
				// summary, detaches the handler and resets the cursor.
				this.RefrsehSdoResult(command, string.Empty, string.Empty, ResultStatus.Success);
				if (this.CANopenConfigInfoModel.PlcCommProcMgr != null)
				{
					this.CANopenConfigInfoModel.PlcCommProcMgr.OnFinishSendSdoParamEvent -= this.PlcCommProcMgr_OnSendSingleSdoEvent;
				}

				this.IsStopBtnEnable = false;
				this.IndexMsg = this.SubIndexMsg = 0;
				return;
			}

			SDO sdo;
			if (this.SDOList[this.IndexMsg].ChildTable.Count == 0)
			{
				sdo = this.SDOList[this.IndexMsg].SDO;
			}
			else
			{
				sdo = this.SDOList[this.IndexMsg].ChildTable[this.SubIndexMsg].SDO;
			}

			sdo.NodeId = this.CANopenConfigInfoModel.CurCANopenSlave.NodeId;
			sdo.Command = command;
			// Length is divided by 8 before sending, e.g. 32 becomes 4. The completion handler
			// multiplies it back by 8. Each send must reach the handler exactly once, or the item
			// keeps the divided length.
			sdo.Length /= 8;
			if (this.CANopenConfigInfoModel.PlcCommProcMgr != null)
			{
				ErrorProcessor.Record("[MonitorViewModel, SendSdo], (Going to send request) Index: " + string.Format("{0:X}", sdo.Index) + ", SubIndex: " + string.Format("{0:X}", sdo.SubIndex) + ", Node ID: " + sdo.NodeId.ToString()); // Add recorder to record current Index
				this.isRequestPending = true;
				this.CANopenConfigInfoModel.PlcCommProcMgr.ExeSendParamSDO(ref sdo);
				// Moves the selection to the parent row of the item being sent.
				Dispatcher.CurrentDispatcher.Invoke(() =>
				{
					// Select item navigates to current variable
					this.SelectSDO = this.SDOList[this.IndexMsg];
				});
			}
		}

		/// <summary>
		/// Masters the on line changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
		private void MasterOnLineChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsMasterOnLine")
			{
				this.HasCommAbility = this.CANopenConfigInfoModel.IsMasterOnLine;
			}
		}

		/// <summary>
		/// Called when [language changed].
		/// </summary>
		protected override void OnLanguageChanged()
		{
			this.DisplayName = UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_PARAMETER_EDIT");

			base.OnLanguageChanged();
		}

		/// <summary>
		/// Plc has read the slave data event.
		/// </summary>
		/// <param name="slaveId">Slave Id</param>
		/// <param name="responseMessage">Response messsage</param>
		/// <param name="status">Response status</param>
		private void PlcCommProcMgr_OnSendSingleSdoEvent(uint slaveId, string responseMessage, ResultStatus status)
		{
			// Completions for other slave nodes are ignored. The cursor only moves on a response
			// from this page's slave.
			if (slaveId != this.CANopenConfigInfoModel.CurCANopenSlave.NodeId)
			{
				return;
			}

			this.isRequestPending = false;
			ServiceCode command = ServiceCode.Read;
			bool subScript = false;
			string parameter = string.Empty;
			if (this.SDOList[this.IndexMsg].ChildTable.Count == 0)
			{
				subScript = false;

				// Restores the length divided in SendSdo, e.g. 4 back to 32, for the item the
				// cursor still points at.
				this.SDOList[this.IndexMsg].SDO.Length *= 8;
				command = this.SDOList[this.IndexMsg].SDO.Command;
				parameter = this.SDOList[this.IndexMsg].ObjectName + "(" + this.SDOList[this.IndexMsg].Index + ")";
			}
			else
			{
				subScript = true;
				this.SDOList[this.IndexMsg].ChildTable[this.SubIndexMsg].SDO.Length *= 8;
				command = this.SDOList[this.IndexMsg].ChildTable[this.SubIndexMsg].SDO.Command;
				parameter = this.SDOList[this.IndexMsg].ChildTable[this.SubIndexMsg].ObjectName + "(" + this.SDOList[this.IndexMsg].Index + "/" + this.SDOList[this.IndexMsg].ChildTable[this.SubIndexMsg].IndexAndSubIndex + ")";
			}

			if (status != ResultStatus.Success)
			{
				this.RefrsehSdoResult(command, parameter, responseMessage, status);
			}
			else
			{
				// A successful read stores the returned text in Data. A successful write leaves
				// Data as it is.
				if (!subScript && command == ServiceCode.Read)
				{
					this.SDOList[this.IndexMsg].Data = responseMessage;
				}
				else if (subScript && command == ServiceCode.Read)
				{
					this.SDOList[this.IndexMsg].ChildTable[this.SubIndexMsg].Data = responseMessage;
				}
			}

			// Stop only takes effect here, after the request in flight has answered. The handler
			// unsubscribes without sending further requests and without posting the completion
			// summary.
			if (!this.IsStopBtnEnable)
			{
				if (this.CANopenConfigInfoModel.PlcCommProcMgr != null)
				{
					this.CANopenConfigInfoModel.PlcCommProcMgr.OnFinishSendSdoParamEvent -= this.PlcCommProcMgr_OnSendSingleSdoEvent;
				}

				return;
			}

			// Advance past the item just answered, then let SendSdo search for the next checked
			// one. The read/write run is this chain of one request per completion.
			if (!subScript)
			{
				this.IndexMsg++;
			}
			else
			{
				this.SubIndexMsg++;
			}

			this.SendSdo(command);
		}

		/// <summary>
		/// To refresh sdo result.
		/// </summary>
		/// <param name="command">Command value</param>
		/// <param name="parameter">Parameter value</param>
		/// <param name="responseMessage">Response message</param>
		/// <param name="resultStatus">Result status</param>
		private void RefrsehSdoResult(ServiceCode command, string parameter, string responseMessage, ResultStatus resultStatus)
		{
			string writeResult = string.Empty;
			// Only a Cancelled status increments ErrorCount and adds an error entry. Success adds
			// an info entry. Any other status adds no entry.
			if (resultStatus != ResultStatus.Cancelled)
			{
				if (resultStatus == ResultStatus.Success)
				{
					// A final Success after earlier errors reports "complete" rather than
					// "successful", and clears the count.
					if (this.ErrorCount > 0)
					{
						this.ErrorCount = 0;
						writeResult = command == ServiceCode.Read ? UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_READ_PARAMETER_COMPLETE") : UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_WRITE_PARAMETER_COMPLETE");
					}
					else
					{
						writeResult = command == ServiceCode.Read ? UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_READ_PARAMETER_SUCCESSFUL") : UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_WRITE_PARAMETER_SUCCESSFUL");
					}

					UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.BuildResult, ErrorListItemType.Info, writeResult, this.CANopenDS301 + "/" + this.DisplayName, this.CANopenConfigInfoModel.DeviceName, string.Empty));
				}
			}
			else
			{
				this.ErrorCount++;
				string sourceError = string.Empty;
				// Known response codes map to localized texts. Any unknown code falls back to the
				// unknown-error text, and the raw code is kept in the error entry.
				if (responseMessage == "0200.0007")
				{
					sourceError = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
				}
				else if (responseMessage == "0200.0012")
				{
					sourceError = UIFrameworkManager.LanguageManager.GetString("COM_E_DEBUG_INVALID_RESPONSE");
				}
				else if (responseMessage == "0200.0018")
				{
					sourceError = UIFrameworkManager.LanguageManager.GetString("COM_E_UNKNOWN_ERROR");
				}
				else if (responseMessage == "0200.0019")
				{
					sourceError = UIFrameworkManager.LanguageManager.GetString("COM_E_NO_RESPONSE");
				}
				else if (responseMessage == "0200.0020")
				{
					sourceError = UIFrameworkManager.LanguageManager.GetString("COM_E_DESTINATION_NOT_EXIST");
				}
				else if (responseMessage == "0200.0017")
				{
					sourceError = UIFrameworkManager.LanguageManager.GetString("COM_E_MASTER_IN_SLAVE_MODE");
				}
				else if (responseMessage == "0200.0031")
				{
					sourceError = UIFrameworkManager.LanguageManager.GetString("COM_E_SDO_INVALID_DATA_LENGTH");
				}
				else
				{
					sourceError = UIFrameworkManager.LanguageManager.GetString("COM_E_UNKNOWN_ERROR");
				}

				writeResult = parameter + (command == ServiceCode.Read ? UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_READ_PARAMETER_FAILED") : UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_WRITE_PARAMETER_FAILED")) + " - " + sourceError;
				UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.BuildResult, ErrorListItemType.Error, writeResult, this.CANopenDS301 + "/" + this.DisplayName, this.CANopenConfigInfoModel.DeviceName, responseMessage));
			}

			UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildResult);
		}

		/// <summary>
		/// Adds the warning message to the error list
		/// </summary>
		/// <param name="message">Message text</param>
		private void RefreshWarningResult(string message)
		{
			string writeResult = string.Empty;

			if (this.SDOList[this.IndexMsg].ChildTable.Count == 0)
			{
				writeResult = this.SDOList[this.IndexMsg].ObjectName + "(" + this.SDOList[this.IndexMsg].Index + ")";
			}
			else
			{
				writeResult = this.SDOList[this.IndexMsg].ChildTable[this.SubIndexMsg].ObjectName + "(" + this.SDOList[this.IndexMsg].Index + "/" + this.SDOList[this.IndexMsg].ChildTable[this.SubIndexMsg].IndexAndSubIndex + ")";
			}

			UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.BuildResult, ErrorListItemType.Warning, writeResult + ": " + message));
			UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildResult);
		}
		#endregion

		#region Dispose

		/// <summary>
		/// Called when [dispose].
		/// </summary>
		protected override void OnDispose()
		{
			base.OnDispose();
			this.section = null;
			this.key = null;
			this.value = null;
			// Items are disposed through a copy, so the list being disposed is not enumerated.
			this.sdoList.ToList().ForEach(sdoItem =>
			{
				sdoItem.Dispose();
				sdoItem = null;
			});
			this.sdoList = null;
			if (this.CANopenConfigInfoModel != null)
			{
				// Detaches from both event sources so a late completion does not reach a disposed
				// page.
				this.CANopenConfigInfoModel.PropertyChanged -= this.MasterOnLineChanged;
				if (this.CANopenConfigInfoModel.PlcCommProcMgr != null)
				{
					this.CANopenConfigInfoModel.PlcCommProcMgr.OnFinishSendSdoParamEvent -= this.PlcCommProcMgr_OnSendSingleSdoEvent;
				}
			}
		}
		#endregion
	}
}
