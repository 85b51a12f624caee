/*
 * Models one EtherNetIP data exchange with an adapter described by an EDS: it picks one of the EDS
 * connection entries, derives the instance, RPI and config-size settings and a flat list of config
 * values from it, and builds one Input and one Output row. Construction and each connection change
 * run the same sequence: classify RemoteRowType, build the property ConfigData objects, fill
 * ConfigDataList, reset to defaults, then add the rows. The order matters because later steps
 * branch on RemoteRowType and the PLC and VFD rows receive ConfigDataList itself.
 * SetDataExchangeInfo lays a saved project entry over that result, falling back and logging where
 * a saved choice is not supported. ImplementConfigData unpacks uploaded config bytes into
 * ConfigDataList and PacketConfigData packs them back, both walking the EDS config format in the
 * order InitialConfigData used, so a running index lines up with the list entries.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace SolsaVel.Network.EtherNetIP.Structure
{
	/// <summary>
	/// The property setters below call OnPropertyChanged with their own name so bound views
	/// refresh; fields written directly, as the first constructor does for the adapter name and IP
	/// address, raise no notification.
	/// </summary>
	public class DataExchangeInfo : PropertyObservable, IDataExchangeInfo, INotifyPropertyChanged
	{
		public static readonly int AsPpsWaringBoundary = 4000;

		private OnlineStatus _onlineState;

		private string _errorCode = "Test";

		/// <summary>
		/// Set by ChangeToTagConnection and passed by AddNewRow to each new tag row; it stays null
		/// until that method runs, so tag rows built earlier receive null.
		/// </summary>
		private Func<Guid, string, MyResult> _checkEipTagNamelegal;

		public bool UseIecAliasName { get; private set; }

		/// <summary>
		/// Each method here that rebuilds the rows clears this list and adds one Input row followed
		/// by one Output row; SetDataExchangeInfo later finds them again by RowType.
		/// </summary>
		public BindingList<IDataExchangeInfoRow> Rows { get; }
		public OnlineStatus OnlineStatus
		{
			get { return _onlineState; }
			set
			{
				_onlineState = value;
				OnPropertyChanged(nameof(OnlineStatus));
			}
		}

		public string ErrorCode
		{
			get { return _errorCode; }
			set
			{
				_errorCode = value;
				OnPropertyChanged(nameof(ErrorCode));
			}
		}

		private bool _isEnabled;

		private EdsCompareRule _edsCompareRule;

		private string _adapterUserDefineName;

		private uint _adapterIpAddress;

		private Multicast _multicast;

		private Timeout _timeout;

		private TriggerMode _triggerMode;

		private PortSegementEnable _portSegementEnable;

		private int _portNumber;

		private int _linkAddress;

		public bool IsEnabled
		{
			get { return _isEnabled; }
			set
			{
				_isEnabled = value;
				OnPropertyChanged(nameof(IsEnabled));
			}
		}

		public EdsCompareRule EdsCompareRule
		{
			get
			{
				return _edsCompareRule;
			}
			set
			{
				_edsCompareRule = value;
				OnPropertyChanged(nameof(EdsCompareRule));
			}
		}

		/// <summary>
		/// The EDS connection entry in use; instances, RPI, config size, config format, trigger,
		/// multicast and port defaults and the rows are all read from it, so replacing it needs the
		/// full rebuild done in ChangeConnection.
		/// </summary>
		public IConnectionNBase SelectConnection { get; private set; }
		public IEdsInfo EdsInfo { get; private set; }
		public BuildingBlock BuildingBlock { get; private set; }
		public string AdapterName { get; private set; }

		public string AdapterUserDefineName
		{
			get { return _adapterUserDefineName; }
			set
			{
				_adapterUserDefineName = value;
				OnPropertyChanged(nameof(AdapterUserDefineName));
			}
		}

		public uint AdapterIpAddress
		{
			get { return _adapterIpAddress; }
			set
			{
				_adapterIpAddress = value;
				OnPropertyChanged(nameof(AdapterIpAddress));
			}
		}

		/// <summary>
		/// InitialProperty replaces these five with new objects on each rebuild, so a reference
		/// held from before a connection change no longer reflects this entry.
		/// </summary>
		public ConfigData ConfigInstance { get; private set; }
		public ConfigData InputInstance { get; private set; }
		public ConfigData OutputInstance { get; private set; }
		public ConfigData Rpi { get; private set; }
		public ConfigData ConfigSize { get; private set; }

		public Multicast Multicast
		{
			get { return _multicast; }
			set
			{
				_multicast = value;
				OnPropertyChanged(nameof(Multicast));
			}
		}

		public Timeout Timeout
		{
			get { return _timeout; }
			set
			{
				_timeout = value;
				OnPropertyChanged(nameof(Timeout));
			}
		}

		public TriggerMode TriggerMode
		{
			get { return _triggerMode; }
			set
			{
				_triggerMode = value;
				OnPropertyChanged(nameof(TriggerMode));
			}
		}

		public PortSegementEnable PortSegmentEnable
		{
			get { return _portSegementEnable; }
			set
			{
				_portSegementEnable = value;
				OnPropertyChanged(nameof(PortSegmentEnable));
			}
		}

		public int PortNumber
		{
			get { return _portNumber; }
			set
			{
				_portNumber = value;
				OnPropertyChanged(nameof(PortNumber));
			}
		}

		public int LinkAddress
		{
			get { return _linkAddress; }
			set
			{
				_linkAddress = value;
				OnPropertyChanged(nameof(LinkAddress));
			}
		}

		/// <summary>
		/// Returns the same value as Id, so it follows any later change of Id.
		/// </summary>
		public Guid ParentId
		{
			get
			{
				return Id;
			}
		}

		/// <summary>
		/// A new Guid in the first constructor, the given id when cloning, and the saved id in
		/// SetDataExchangeInfo; tag rows take its value at creation in AddNewRow.
		/// </summary>
		public Guid Id { get; private set; }

		/// <summary>
		/// Derived by SetDataExchangeRemoteRowType, but CloneDataExchangeInfo and
		/// SetDataExchangeInfo overwrite it with the source or saved value.
		/// </summary>
		public DataExchangeRemoteRowType RemoteRowType { get; private set; }

		public bool IsSupportTag
		{
			get
			{
				// A VFD is ruled out before the EDS is searched for a tag connection at all.
				if (EdsInfo.IsVfd() == true)
				{
					return false;
				}

				// 如果PLC沒有偵測到支援TAG Connection
				if (EdsReader.GetTagConnection(EdsInfo) == null)
				{
					return false;
				}

				// d2000PLC後續會新增有支援TAG Connection但是EDS又有Type=Data的Instance Config(數字開頭)
				// 此時雖然EDS有標示Type=Data的Instance Config為必需要填的值
				// 但實際上必須要走TAG Connection
				// 所以此處不能判斷是否有開頭為數字的Instance Config項目
				return true;
			}
		}

		/// <summary>
		/// Flat list of config values in the walk order of InitialConfigData; ImplementConfigData
		/// and PacketConfigData address it by running index, and PLC and VFD rows are handed this
		/// same instance. Rebuilds clear and refill it in place, while cloning replaces it with a
		/// new list.
		/// </summary>
		public BindingListEx<ConfigData> ConfigDataList { get; private set; }

		public bool IsUpdateTimeoutApplyToAll { get; set; }

		public bool IsRpiApplyToAll { get; set; }

		/// <summary>
		/// Builds a new entry with defaults for the given connection; unlike ChangeConnection it
		/// takes the connection object directly instead of looking up a number.
		/// </summary>
		public DataExchangeInfo(BuildingBlock buildingBlock, string adapterName, string adapterUserDefineName, uint adapterIpAddress, IEdsInfo edsInfo, IConnectionNBase connectionNBase)
		{
			this.UseIecAliasName = false;
			this.BuildingBlock = buildingBlock;
			this.AdapterName = adapterName;
			this._adapterUserDefineName = adapterUserDefineName;
			this._adapterIpAddress = adapterIpAddress;
			// A fresh id; SetDataExchangeInfo may replace it with the saved one.
			this.Id = Guid.NewGuid();
			this.EdsInfo = edsInfo;
			this.SelectConnection = connectionNBase;
			this.Rows = new BindingList<IDataExchangeInfoRow>();
			this.ConfigDataList = new BindingListEx<ConfigData>();
			// Must run before InitialProperty and InitialConfigData, which branch on RemoteRowType
			// (Tag, AsRtu, Vfd), and before the compare rule choice below.
			this.SetDataExchangeRemoteRowType();
			this.IsEnabled = true;
			// General devices start with the EDS comparison disabled; every other row type
			// compares with BothNonZero.
			if (this.RemoteRowType == DataExchangeRemoteRowType.GeneralDevice)
			{
				this.EdsCompareRule = EdsCompareRule.Disable;
			}
			else
			{
				this.EdsCompareRule = EdsCompareRule.BothNonZero;
			}

			// InitialProperty creates the objects that SetConfigDataAndPropertyToDefault resets;
			// reversing these calls would hit null inside the reset, which is caught and only
			// reported as false.
			this.InitialProperty();
			this.InitialConfigData();
			this.SetConfigDataAndPropertyToDefault();
			// Rows come last because AddNewRow switches on RemoteRowType and gives PLC and VFD
			// rows the ConfigDataList just filled.
			this.AddNewRow(DataExchangeInfoRowTypeOptions.Input);
			this.AddNewRow(DataExchangeInfoRowTypeOptions.Output);
		}

		/// <summary>
		/// Rows is created here because CloneDataExchangeInfo clears it before adding the copied
		/// rows.
		/// </summary>
		public DataExchangeInfo(IDataExchangeInfo dataExchangeInfo, Guid newConnectionId)
		{
			// Rows must exist before the clone runs, as CloneDataExchangeInfo calls Rows.Clear
			// first.
			this.Rows = new BindingList<IDataExchangeInfoRow>();
			CloneDataExchangeInfo(dataExchangeInfo, newConnectionId);
		}

		/// <summary>
		/// Switches to the connection with the given number and rebuilds everything from it; on
		/// false nothing is changed. The user's row settings are lost because the rows are replaced
		/// with default ones.
		/// </summary>
		public bool ChangeConnection(uint number)
		{
			// If several connections share a number, the first in ConnectionList wins.
			IConnectionN connection = this.EdsInfo.ConnectionManager.ConnectionList.FirstOrDefault((IConnectionN x) => x.Number.Equals(number));
			if (connection == null)
			{
				return false;
			}

			this.SelectConnection = connection;
			this.SetDataExchangeRemoteRowType();
			this.InitialProperty();
			this.InitialConfigData();
			this.SetConfigDataAndPropertyToDefault();
			// Old rows are dropped only after the new config list exists, since the new rows take
			// ConfigDataList.
			this.Rows.Clear();
			this.AddNewRow(DataExchangeInfoRowTypeOptions.Input);
			this.AddNewRow(DataExchangeInfoRowTypeOptions.Output);
			return true;
		}

		/// <summary>
		/// Like ChangeConnection, but also fills both new rows with tagList. The callback is stored
		/// before the lookup, so it is kept even when false is returned.
		/// </summary>
		public bool ChangeToTagConnection(List<DataExchangeTag> tagList, uint number, Func<Guid, string, MyResult> checkEipTagNamelegal)
		{
			this._checkEipTagNamelegal = checkEipTagNamelegal;

			IConnectionN connection = this.EdsInfo.ConnectionManager.ConnectionList.FirstOrDefault((IConnectionN x) => x.Number.Equals(number));
			if (connection == null)
			{
				return false;
			}

			this.SelectConnection = connection;
			this.SetDataExchangeRemoteRowType();
			this.InitialProperty();
			this.InitialConfigData();
			this.SetConfigDataAndPropertyToDefault();
			this.Rows.Clear();
			// Callers pass the number of a tag connection; only then does
			// SetDataExchangeRemoteRowType give Tag and AddNewRow return a DataExchangeInfoRow_TAG
			// for this cast to succeed.
			DataExchangeInfoRow_TAG input = this.AddNewRow(DataExchangeInfoRowTypeOptions.Input) as DataExchangeInfoRow_TAG;
			input.InitialTagList(tagList);
			DataExchangeInfoRow_TAG output = this.AddNewRow(DataExchangeInfoRowTypeOptions.Output) as DataExchangeInfoRow_TAG;
			output.InitialTagList(tagList);
			return true;
		}

		/// <summary>
		/// Resets the five property values, timeout, trigger, port and multicast, then each config
		/// value. Any exception is swallowed and reported as false, possibly after the properties
		/// were reset but before the config list was.
		/// </summary>
		public bool SetConfigDataAndPropertyToDefault()
		{
			try
			{
				SetPropertyDefaultValue();
				SetDefaultConfigData();

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Copies another entry under a new id. BuildingBlock is rebuilt through its copy
		/// constructor, while SelectConnection and EdsInfo take the source's references as they
		/// are; the setters used here do raise change notifications.
		/// </summary>
		public void CloneDataExchangeInfo(IDataExchangeInfo dataExchangeInfo, Guid newConnectionId)
		{
			this.Id = newConnectionId;
			this.BuildingBlock = new BuildingBlock(dataExchangeInfo.BuildingBlock);
			this.IsRpiApplyToAll = dataExchangeInfo.IsRpiApplyToAll;
			this.IsUpdateTimeoutApplyToAll = dataExchangeInfo.IsUpdateTimeoutApplyToAll;
			this.UseIecAliasName = dataExchangeInfo.UseIecAliasName;
			this.AdapterName = dataExchangeInfo.AdapterName;
			this.AdapterUserDefineName = dataExchangeInfo.AdapterUserDefineName;
			this.AdapterIpAddress = dataExchangeInfo.AdapterIpAddress;
			this.SelectConnection = dataExchangeInfo.SelectConnection;
			this.IsEnabled = dataExchangeInfo.IsEnabled;
			this.Multicast = dataExchangeInfo.Multicast;
			this.Timeout = dataExchangeInfo.Timeout;
			this.TriggerMode = dataExchangeInfo.TriggerMode;
			this.PortSegmentEnable = dataExchangeInfo.PortSegmentEnable;
			this.PortNumber = dataExchangeInfo.PortNumber;
			this.LinkAddress = dataExchangeInfo.LinkAddress;
			this.EdsCompareRule = dataExchangeInfo.EdsCompareRule;
			// EdsInfo and SelectConnection must both be set before InitialProperty, which reads
			// them to build the property objects.
			this.EdsInfo = dataExchangeInfo.EdsInfo;
			this.InitialProperty();
			// Clone property
			this.ConfigInstance.UpdateValueAndRange(dataExchangeInfo.ConfigInstance.Value, dataExchangeInfo.ConfigInstance.Max, dataExchangeInfo.ConfigInstance.Min);
			this.InputInstance.UpdateValueAndRange(dataExchangeInfo.InputInstance.Value, dataExchangeInfo.InputInstance.Max, dataExchangeInfo.InputInstance.Min);
			this.OutputInstance.UpdateValueAndRange(dataExchangeInfo.OutputInstance.Value, dataExchangeInfo.OutputInstance.Max, dataExchangeInfo.OutputInstance.Min);
			this.Rpi.UpdateValueAndRange(dataExchangeInfo.Rpi.Value, dataExchangeInfo.Rpi.Max, dataExchangeInfo.Rpi.Min);
			this.ConfigSize.UpdateValueAndRange(dataExchangeInfo.ConfigSize.Value, dataExchangeInfo.ConfigSize.Max, dataExchangeInfo.ConfigSize.Min);
			// A new list instead of clearing the old one; entries backed by a parameter are
			// rebuilt from it, the rest from the source's default, max and min, and in both cases
			// the current value is copied afterwards.
			this.ConfigDataList = new BindingListEx<ConfigData>();
			foreach (ConfigData configData in dataExchangeInfo.ConfigDataList)
			{
				ConfigData newConfigData = null;
				if (configData.IParamN == null)
				{
					newConfigData = new ConfigData(ConfigDataType.Data, configData.DefaultValue, configData.Max, configData.Min, ShowConfigDataLog);
				}
				else
				{
					newConfigData = new ConfigData(ConfigDataType.Data, configData.IParamN, ShowConfigDataLog);
				}
				newConfigData.Value = configData.Value;
				this.ConfigDataList.Add(newConfigData);
			}

			// Clone Row
			this.Rows.Clear();
			this.RemoteRowType = dataExchangeInfo.RemoteRowType;
			// If the source has no Input or Output row, null is passed and AddNewRow builds a
			// default row of that type.
			IDataExchangeInfoRow oldInput = dataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == DataExchangeInfoRowTypeOptions.Input);
			this.AddNewRow(DataExchangeInfoRowTypeOptions.Input, oldInput);
			IDataExchangeInfoRow oldOutput = dataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == DataExchangeInfoRowTypeOptions.Output);
			this.AddNewRow(DataExchangeInfoRowTypeOptions.Output, oldOutput);
		}

		/// <summary>
		/// Restores a saved project entry on top of the current one. The connection is found by its
		/// saved number, the rebuild goes through ChangeConnection or ChangeToTagConnection, then
		/// saved values are applied with CheckAndSetValue against the ranges just derived.
		/// Unsupported multicast, trigger and transfer format values are replaced and logged.
		/// </summary>
		public void SetDataExchangeInfo(ProjectEipDataExchangeInfo projectEipDataExchangeInfo, Func<Guid, string, MyResult> checkEipTagNamelegal, List<DataExchangeTag> tagList = null)
		{
			// Set first so tag rows created by ChangeToTagConnection below receive the saved id.
			this.Id = projectEipDataExchangeInfo.Id;
			this.UseIecAliasName = projectEipDataExchangeInfo.UseIecAliasName;
			this.IsEnabled = projectEipDataExchangeInfo.IsEnabled;
			IConnectionN connection = this.EdsInfo.ConnectionManager.ConnectionList.FirstOrDefault((IConnectionN x) => x.Number.Equals(projectEipDataExchangeInfo.SelectConnection));
			if (connection == null)
			{
				// When the saved number no longer exists in the EDS, the first connection from
				// GetAllConnection is used instead; First throws if that list is empty.
				connection = EdsReader.GetAllConnection(EdsInfo, true).First();
			}

			// tagList is only read in this branch, so a caller may leave it null unless the chosen
			// connection is a tag connection.
			if (EdsReader.IsTagConnection(connection))
			{
				bool isFind = false;
				foreach (ProjectEipDataExchangeInfoRow projectEipDataExchangeInfoRow in projectEipDataExchangeInfo.Rows)
				{
					if (projectEipDataExchangeInfoRow.RowType == DataExchangeInfoRowTypeOptions.Input)
					{
						// 確認TAG是否還有相同位置,沒有的話就不採用此連線
						string address = projectEipDataExchangeInfoRow.LocalStartAddressType.GetDisplayName() + projectEipDataExchangeInfoRow.LocalStartAddressInteger;
						if (tagList.Any(x => x.TotalAddress == address))
						{
							isFind = true;
							break;
						}
					}
				}

				if (isFind)
				{
					this.ChangeToTagConnection(tagList, connection.Number, checkEipTagNamelegal);
					// Saved row type overrides the one ChangeToTagConnection just derived.
					this.RemoteRowType = projectEipDataExchangeInfo.RemoteRowType;
					// Saved values are applied by position up to the shorter list and floored
					// first, so 3.7 becomes 3; extra saved values are ignored and missing ones
					// keep their defaults.
					for (int i = 0; i < ConfigDataList.Count; i++)
					{
						if (i < projectEipDataExchangeInfo.ConfigDataList.Count)
						{
							decimal value = Math.Floor(projectEipDataExchangeInfo.ConfigDataList[i]);
							this.ConfigDataList[i].CheckAndSetValue(value);
						}
					}
				}
				else
				{
					// Without a matching tag the entry falls back to the first connection in
					// ConnectionList and logs a warning; connection is reassigned, so the
					// multicast and trigger lists below come from this fallback.
					connection = this.EdsInfo.ConnectionManager.ConnectionList.First();
					this.ChangeConnection(connection.Number);
					this.RemoteRowType = projectEipDataExchangeInfo.RemoteRowType;
					string message = Language.Message.CannotFindEIPTagFromIsp;
					Common.Logger.Log.Write(Define.Enum.Level.Warning, message);
				}

				this.EdsCompareRule = projectEipDataExchangeInfo.EdsCompareRule;
			}
			else if (this.EdsInfo.IsGeneralDevice() == true)
			{
				this.RemoteRowType = DataExchangeRemoteRowType.GeneralDevice;
				this.EdsCompareRule = EdsCompareRule.Disable;
			}
			else
			{
				// Rebuild from the saved connection, then restore its saved row type and floored
				// config values by position, as in the tag branch.
				this.ChangeConnection(connection.Number);
				this.RemoteRowType = projectEipDataExchangeInfo.RemoteRowType;
				for (int i = 0; i < ConfigDataList.Count; i++)
				{
					if (i < projectEipDataExchangeInfo.ConfigDataList.Count)
					{
						decimal value = Math.Floor(projectEipDataExchangeInfo.ConfigDataList[i]);
						this.ConfigDataList[i].CheckAndSetValue(value);
					}
				}

				this.EdsCompareRule = projectEipDataExchangeInfo.EdsCompareRule;
			}

			// These go through CheckAndSetValue against the ranges the rebuild derived from the
			// connection, rather than being written directly.
			this.InputInstance.CheckAndSetValue(projectEipDataExchangeInfo.InputInstance);
			this.OutputInstance.CheckAndSetValue(projectEipDataExchangeInfo.OutputInstance);
			this.ConfigInstance.CheckAndSetValue(projectEipDataExchangeInfo.ConfigInstance);
			this.Rpi.CheckAndSetValue(projectEipDataExchangeInfo.Rpi);
			this.ConfigSize.CheckAndSetValue(projectEipDataExchangeInfo.ConfigSize);
			// The saved multicast mode is kept when the connection lists it; otherwise the first
			// supported mode is used and an Info message names the saved and the new value.
			var multicastList = EdsReader.GetSupportMulticast(connection);
			Multicast multicast = multicastList.FirstOrDefault(x => x == projectEipDataExchangeInfo.Multicast);
			if (multicast != projectEipDataExchangeInfo.Multicast)
			{
				multicast = multicastList.First();
				string leadingMessage = AdapterUserDefineName + " " + Language.UserInterface.IpAddress + ":" +
										AdapterIpAddress.ToIpAddressString() + " " +
										Language.UserInterface.DataExchange + " " +
										Language.UserInterface.Multicast + ": ";
				string message = string.Format(Language.Message.NotSupportChangedValue, projectEipDataExchangeInfo.Multicast.GetDisplayName(),
															multicast.GetDisplayName());
				Common.Logger.Log.Write(Define.Enum.Level.Info, leadingMessage + message);
			}

			this.Multicast = multicast;
			// The saved timeout is applied without checking it against the connection.
			this.Timeout = projectEipDataExchangeInfo.Timeout;
			// Same fallback as multicast, except that an empty trigger list falls back to
			// CyclicTransfer.
			var triggerList = EdsReader.GetSupportTrigger(connection);
			TriggerMode trriger = triggerList.FirstOrDefault(x => x == projectEipDataExchangeInfo.TriggerMode);
			if (trriger != projectEipDataExchangeInfo.TriggerMode)
			{
				if (triggerList.Any())
				{
					trriger = triggerList.First();
				}
				else
				{
					trriger = TriggerMode.CyclicTransfer;
				}

				string leadingMessage = AdapterUserDefineName + " " + Language.UserInterface.IpAddress + ":" +
										AdapterIpAddress.ToIpAddressString() +
										 " " + Language.UserInterface.DataExchange + " " +
										  Language.UserInterface.TriggerMode + ": ";
				string message = string.Format(Language.Message.NotSupportChangedValue, projectEipDataExchangeInfo.TriggerMode.GetDisplayName(),
															trriger.GetDisplayName());
				Common.Logger.Log.Write(Define.Enum.Level.Info, leadingMessage + message);
			}

			this.TriggerMode = trriger;
			this.PortSegmentEnable = projectEipDataExchangeInfo.PortSegementEnable;
			this.PortNumber = projectEipDataExchangeInfo.PortNumber;
			this.LinkAddress = projectEipDataExchangeInfo.LinkAddress;
			foreach (ProjectEipDataExchangeInfoRow projectDataExchangeInfoRow in projectEipDataExchangeInfo.Rows)
			{
				// Rows are matched by RowType, so each saved Input or Output setting lands on the
				// row of the same type.
				IDataExchangeInfoRow row = Rows.FirstOrDefault(x => x.RowType == projectDataExchangeInfoRow.RowType);
				row.LocalStartAddressType = projectDataExchangeInfoRow.LocalStartAddressType;
				row.LocalStartAddressInteger = projectDataExchangeInfoRow.LocalStartAddressInteger;

				// A saved NativeSigned format is replaced by Unsigned and logged; any other format
				// is kept.
				if (projectDataExchangeInfoRow.TransferFormat == TransferFormat.NativeSigned)
				{
					row.TransferFormat = TransferFormat.Unsigned;
					string leadingMessage = AdapterUserDefineName + " " + Language.UserInterface.IpAddress + ":" +
										  AdapterIpAddress.ToIpAddressString() + " " +
										  Language.UserInterface.DataExchange + " " +
										   Language.UserInterface.TransferFormat + ": ";
					string message = string.Format(Language.Message.NotSupportChangedValue, TransferFormat.NativeSigned.GetDisplayName(),
														TransferFormat.Unsigned.GetDisplayName());
					Common.Logger.Log.Write(Define.Enum.Level.Info, leadingMessage + message);
				}
				else
				{
					row.TransferFormat = projectDataExchangeInfoRow.TransferFormat;
				}

				// Truncates the saved quantity in the caller's project row itself, so 12.9 becomes
				// 12 there as well.
				projectDataExchangeInfoRow.Quantity = decimal.Truncate(projectDataExchangeInfoRow.Quantity);
				// The switch uses the row's own RemoteRowType, which was fixed when AddNewRow
				// built it.
				switch (row.RemoteRowType)
				{
					case DataExchangeRemoteRowType.Plc:
						// On the EDS models IsAhSeries5X1And560 accepts, quantity is twice config
						// entry 1 for input or entry 4 for output, so an entry value of 8 gives
						// 16; if the list is too short the exception falls back to the saved
						// quantity. Other PLC rows keep their quantity.
						if (this.EdsInfo.IsAhSeries5X1And560() == true)
						{
							try
							{
								decimal quantity;
								if (row.RowType == DataExchangeInfoRowTypeOptions.Input)
								{
									quantity = this.ConfigDataList[1].Value * 2;
								}
								else
								{
									quantity = this.ConfigDataList[4].Value * 2;
								}

								if (quantity != row.Quantity.Value)
								{
									row.Quantity.CheckAndSetValue(quantity);
								}
							}
							catch
							{
								row.Quantity.CheckAndSetValue(projectDataExchangeInfoRow.Quantity);
							}
						}

						break;
					case DataExchangeRemoteRowType.Default:
					case DataExchangeRemoteRowType.GeneralDevice:
						row.Quantity.CheckAndSetValue(projectDataExchangeInfoRow.Quantity);
						break;
					case DataExchangeRemoteRowType.AsRtu:
						// Value, max and min are all set to the floored saved quantity, pinning
						// the range to that one value.
						row.Quantity.UpdateValueAndRange(Math.Floor(projectDataExchangeInfoRow.Quantity), Math.Floor(projectDataExchangeInfoRow.Quantity), Math.Floor(projectDataExchangeInfoRow.Quantity));
						break;
					case DataExchangeRemoteRowType.Tag:
						// Only the Input tag row takes the saved user tag name.
						if (row is DataExchangeInfoRow_TAG tag)
						{
							if (row.RowType == DataExchangeInfoRowTypeOptions.Input)
							{
								tag.UserDefineTagName = projectDataExchangeInfoRow.UserDefineTagName;
							}
						}

						break;
				}
			}
		}

		/// <summary>
		/// 上傳時才有需要改ConfigData
		/// </summary>
		public MyResult ImplementConfigData(List<byte> uploadData)
		{
			// Walks the assembly depth first, in the order CreateConfigData used. bitOffset is the
			// bit position in uploadData, bitStartIndex the bit position inside the current byte
			// for members shorter than a byte, and configCount the index into ConfigDataList.
			void ImplementConfigData(IAssemN assembly)
			{
				int bitStartIndex = 0;
				int configCount = 0;
				int bitOffset = 0;
				foreach (IAssemNMember member in assembly.MemberList)
				{
					Assembly_Assem_MemberReference target = member.ReferenceField;
					switch (target)
					{
						case Assembly_Assem_MemberReference.AssemN:
							ImplementConfigData(member.Reference as IAssemN);
							break;
						case Assembly_Assem_MemberReference.ParamN:
							IParamN iParam = member.Reference as IParamN;
							// Size in bits comes from the member; iParam.DataSize is used when the
							// member gives none.
							int size = member.Size ?? iParam.DataSize;
							// For example, a 16-bit member after 24 bits of earlier members gives
							// dataIndex 3 and countByte 2, reading bytes 3 and 4; a range past the
							// end of uploadData throws and is caught by the caller's handler.
							int dataIndex = bitOffset / 8;
							int countByte = (size < 8) ? 1 : size / 8;
							List<byte> data = uploadData.GetRange(dataIndex, countByte);
							if (size >= 8)
							{
								// The bytes are fitted into a buffer of iParam.DataSize, truncated
								// when longer and zero-padded when shorter, before being decoded
								// for the parameter's data type.
								byte[] uploadByte = new byte[iParam.DataSize];
								if (countByte > iParam.DataSize)
								{
									Array.Copy(data.ToArray(), 0, uploadByte, 0, iParam.DataSize);
								}
								else if (iParam.DataSize > countByte)
								{
									Array.Copy(data.ToArray(), 0, uploadByte, 0, countByte);
								}
								else if (iParam.DataSize == countByte)
								{
									Array.Copy(data.ToArray(), 0, uploadByte, 0, countByte);
								}

								decimal value = EdsReader.GetConfigValueByByteArray(iParam.DataType, uploadByte);
								ConfigDataList[configCount].Value = value;
								// A whole-byte member ends any partial byte, so the next sub-byte
								// member starts at bit 0.
								bitStartIndex = 0;
							}
							else
							{
								// Sub-byte members read bits bitStartIndex through bitStartIndex +
								// size - 1 of one byte; two 4-bit members take bits 0 to 3 and
								// then, with bitOffset 4 still in byte 0, bits 4 to 7.
								int value = Convert.ToUInt32(data[0])
									.GetBitRangeValue(bitStartIndex, bitStartIndex + size - 1);

								ConfigDataList[configCount].Value = value;
								bitStartIndex += size;
							}

							bitOffset += size;
							configCount++;

							break;
						case Assembly_Assem_MemberReference.DWord:
						case Assembly_Assem_MemberReference.Null:
							// DWord and Null members are skipped in the data but still advance
							// configCount, because CreateConfigData also gave each of them a list
							// entry.
							int byteSize = member.Size ?? 0;
							bitOffset += byteSize;
							bitStartIndex += byteSize;
							// bitStartIndex returns to 0 once the skipped bits end exactly on a
							// byte boundary.
							if (bitStartIndex % 8 == 0)
							{
								bitStartIndex = 0;
							}

							configCount++;
							break;
					}
				}
			}

			try
			{
				// Only uploads need this. A numeric Param format decodes the whole upload into the
				// first entry; a Raw one copies byte i into entry i, throwing if the upload is
				// shorter than the list.
				switch (this.SelectConnection.TargetConfigFormatField)
				{
					case ConnectionManager_ConnectionN_Format.Param:
						{
							var iparam = this.SelectConnection.TargetConfigFormat as IParamN;
							if (EdsReader.IsNumericDataType(iparam.DataType))
							{
								decimal value = EdsReader.GetConfigValueByByteArray(iparam.DataType, uploadData.ToArray());
								this.ConfigDataList.First().Value = value;
							}
							else if (iparam.DataType == DataType.Raw)
							{
								for (int i = 0; i < this.ConfigDataList.Count; i++)
								{
									this.ConfigDataList[i].Value = uploadData[i];
								}
							}
						}
						break;
					case ConnectionManager_ConnectionN_Format.Assem:
						{
							var iassem = this.SelectConnection.TargetConfigFormat as IAssemN;
							// Assem formats are unpacked member by member by the local function
							// above.
							ImplementConfigData(iassem);
						}
						break;
					case ConnectionManager_ConnectionN_Format.Empty:
						//無設定就不用做事
						break;
				}
			}
			catch (Exception)
			{
				// On any failure the error is logged and every config value is reset to its
				// default; the method still returns OK.
				string leadingMessage = AdapterUserDefineName + " " + Language.UserInterface.IpAddress + ":" +
						AdapterIpAddress.ToIpAddressString() +
						 " " + Language.UserInterface.DataExchange + " fail to implement config data.";
				Common.Logger.Log.Write(Define.Enum.Level.Error, leadingMessage);
				this.ConfigDataList.ForEach(x => x.SetDefaultValue());
			}

			return MyResult.OK();
		}

		/// <summary>
		/// Packs ConfigDataList into the config bytes in the same walk order used to build it.
		/// configCount indexes the list, and count and tempValue hold sub-byte bits not yet
		/// written; the local function shares all three. AsRtu returns an empty list, and any
		/// exception becomes a Failure result carrying its text.
		/// </summary>
		public MyResult<List<byte>> PacketConfigData()
		{
			int configCount = 0, count = 0;
			long tempValue = 0;
			List<byte> dataList = new List<byte>();
			try
			{
				if (this.RemoteRowType == DataExchangeRemoteRowType.AsRtu)
				{
					return MyResult<List<byte>>.OK(dataList);
				}

				switch (this.SelectConnection.TargetConfigFormatField)
				{
					case ConnectionManager_ConnectionN_Format.Param:
						{
							var iparam = this.SelectConnection.TargetConfigFormat as IParamN;
							if (EdsReader.IsNumericDataType(iparam.DataType))
							{
								// The value is converted to UInt64 and its eight bytes go through
								// ByteArraySwap, then only the first DataSize bytes are kept, so
								// DataSize 2 keeps two of eight; a negative value makes
								// Convert.ToUInt64 throw, giving a Failure.
								byte[] data = new byte[iparam.DataSize]; //type使用參數宣告型態來作為長度宣告.
								byte[] configValue = BitConverter.GetBytes(Convert.ToUInt64(this.ConfigDataList[0].Value));
								configValue.ByteArraySwap();
								Array.Copy(configValue, 0, data, 0, data.Length);
								foreach (byte dataByte in data)
								{
									dataList.Add(dataByte);
								}
							}
							else if (iparam.DataType == DataType.Raw)
							{
								foreach (ConfigData configData in this.ConfigDataList)
								{
									// Raw format writes one byte per entry; a value above 255
									// makes Convert.ToByte throw, giving a Failure.
									byte data = Convert.ToByte(configData.Value);
									dataList.Add(data);
								}
							}
						}
						break;
					case ConnectionManager_ConnectionN_Format.Assem:
						{
							var iassem = this.SelectConnection.TargetConfigFormat as IAssemN;
							RecursivePacketConfigData(iassem);
						}
						break;
					case ConnectionManager_ConnectionN_Format.Empty:
						//當TargetConfigFormat為FORMAT=NONE,若Row的類型為RemoteRowType_VFD時需依照TtoO及OtoT Format展開成為Config Data.
						if (this.RemoteRowType == DataExchangeRemoteRowType.Vfd)
						{
							var toIAssem = this.SelectConnection.TtoOFormat as IAssemN;
							if (toIAssem != null)
							{
								foreach (IAssemNMember item in toIAssem.MemberList)
								{
									var data = new byte[item.Size.Value / 8];
									var configValue = BitConverter.GetBytes(Convert.ToUInt64(this.ConfigDataList[configCount].Value));
									configValue.ByteArraySwap();
									Array.Copy(configValue, 0, data, 0, data.Length);
									foreach (byte dataByte in data)
									{
										dataList.Add(dataByte);
									}

									configCount++;
								}

								foreach (IAssemNMember item in toIAssem.MemberList)
								{
									var data = new byte[item.Size.Value / 8];
									var configValue = BitConverter.GetBytes(Convert.ToUInt64(this.ConfigDataList[configCount].Value));
									configValue.ByteArraySwap();
									Array.Copy(configValue, 0, data, 0, data.Length);
									foreach (byte dataByte in data)
									{
										dataList.Add(dataByte);
									}

									configCount++;
								}
							}

							var otoIAssem = this.SelectConnection.OtoTFormat as IAssemN;
							if (otoIAssem != null)
							{
								foreach (IAssemNMember item in otoIAssem.MemberList)
								{
									var data = new byte[item.Size.Value / 8];
									var configValue = BitConverter.GetBytes(Convert.ToUInt64(this.ConfigDataList[configCount].Value));
									configValue.ByteArraySwap();
									Array.Copy(configValue, 0, data, 0, data.Length);
									foreach (byte dataByte in data)
									{
										dataList.Add(dataByte);
									}

									configCount++;
								}

								foreach (IAssemNMember item in otoIAssem.MemberList)
								{
									var data = new byte[item.Size.Value / 8];
									var configValue = BitConverter.GetBytes(Convert.ToUInt64(this.ConfigDataList[configCount].Value));
									configValue.ByteArraySwap();
									Array.Copy(configValue, 0, data, 0, data.Length);
									foreach (byte dataByte in data)
									{
										dataList.Add(dataByte);
									}

									configCount++;
								}
							}
						}

						break;
				}

				return MyResult<List<byte>>.OK(dataList);
			}
			catch (Exception ex)
			{
				return MyResult<List<byte>>.Failure("Failed to packet config data. " + ex.ToString());
			}

			// Depth-first over the same members as CreateConfigData, advancing configCount once
			// per ParamN, DWord or Null member. Members of a byte or more are written at once;
			// shorter ones are shifted into tempValue at bit position count and written when count
			// reaches a byte boundary.
			void RecursivePacketConfigData(IAssemN assembly)
			{
				foreach (IAssemNMember member in assembly.MemberList)
				{
					Assembly_Assem_MemberReference target = member.ReferenceField;
					switch (target)
					{
						case Assembly_Assem_MemberReference.AssemN:
							RecursivePacketConfigData(member.Reference as IAssemN);
							break;
						case Assembly_Assem_MemberReference.ParamN:
							var iParam = member.Reference as IParamN;
							// Raw parameters write nothing here but still use up their entry index
							// below.
							if (iParam.DataType != DataType.Raw)
							{
								//1.如果大於8bytes則存與Data存入dataList
								//2.如果小於8bytes則暫時存與tempValue並利用count判斷是否可以成為8byte
								int bits = 0;
								if (member.Size == null)
								{
									// DataSize is in bytes here, so the fallback bit count is
									// DataSize * 8.
									bits = iParam.DataSize * 8;
								}
								else
								{
									bits = (int)member.Size;
								}

								if (bits >= 8)
								{
									// Bytes from GetConfigDataByDataType are fitted into bits / 8
									// bytes, cut when longer and zero-padded when shorter.
									byte[] data = new byte[bits / 8];
									byte[] configData = EdsReader.GetConfigDataByDataType(iParam.DataType,
										this.ConfigDataList[configCount].Value);
									if (configData.Length == data.Length)
									{
										Array.Copy(configData, 0, data, 0, configData.Length);
									}
									else
									{
										int length = (configData.Length <= data.Length)
											? configData.Length
											: data.Length;
										Array.Copy(configData, 0, data, 0, length);
									}

									foreach (byte dataByte in data)
									{
										dataList.Add(dataByte);
									}
								}
								else
								{
									// Example: members of 2, 2 and 4 bits with values 1, 2 and 3
									// give tempValue 1, then 1 + (2 << 2) = 9, then 9 + (3 << 4) =
									// 57; count reaches 8 and one byte is written from tempValue
									// before both reset to 0.
									int offset = count;
									long moveValue = Convert.ToInt64(this.ConfigDataList[configCount].Value) << offset;
									tempValue += moveValue;
									count += bits;
									if (count % 8 == 0)
									{
										byte[] data = new byte[count / 8];
										byte[] tempBytes = BitConverter.GetBytes(tempValue);
										tempBytes.ByteArraySwap();
										int length = 0;
										if (tempBytes.Length > data.Length)
										{
											length = data.Length;
										}
										else if (data.Length > tempBytes.Length)
										{
											length = tempBytes.Length;
										}
										else if (data.Length == tempBytes.Length)
										{
											length = tempBytes.Length;
										}

										Array.Copy(tempBytes, 0, data, 0, length);
										foreach (byte dataByte in data)
										{
											dataList.Add(dataByte);
										}

										tempValue = 0;
										count = 0;
									}
								}
							}

							configCount++;
							break;
						case Assembly_Assem_MemberReference.DWord:
							{
								int bits = 0;
								if (member.Size == null)
								{
									// Without a member size, member.Reference cast to int is used
									// as the bit count.
									bits = (int)member.Reference;
								}
								else
								{
									bits = (int)member.Size;
								}

								if (bits >= 8)
								{
									byte[] data = new byte[bits / 8];
									// Same byte handling as numeric parameters: UInt64 bytes,
									// ByteArraySwap, then the first bits / 8 bytes.
									byte[] configValue = BitConverter.GetBytes(Convert.ToUInt64(this.ConfigDataList[configCount].Value));
									configValue.ByteArraySwap();
									int length = 0;
									if (configValue.Length > data.Length)
									{
										length = data.Length;
									}
									else if (data.Length > configValue.Length)
									{
										length = configValue.Length;
									}
									else if (data.Length == configValue.Length)
									{
										length = configValue.Length;
									}

									Array.Copy(configValue, 0, data, 0, length);
									foreach (byte dataByte in data)
									{
										dataList.Add(dataByte);
									}
								}
								else
								{
									// DWord members shorter than a byte share the same
									// pending-bits buffer as short parameters.
									int offset = count;
									long moveValue = Convert.ToInt64(this.ConfigDataList[configCount].Value) << offset;
									tempValue += moveValue;
									count += bits;
									if (count % 8 == 0)
									{
										byte[] data = new byte[count / 8];
										byte[] tempBytes = BitConverter.GetBytes(tempValue);
										tempBytes.ByteArraySwap();
										int length = 0;
										if (tempBytes.Length > data.Length)
										{
											length = data.Length;
										}
										else if (data.Length > tempBytes.Length)
										{
											length = tempBytes.Length;
										}
										else if (data.Length == tempBytes.Length)
										{
											length = tempBytes.Length;
										}

										Array.Copy(tempBytes, 0, data, 0, length);
										foreach (byte dataByte in data)
										{
											dataList.Add(dataByte);
										}

										tempValue = 0;
										count = 0;
									}
								}

								configCount++;
							}

							break;
						case Assembly_Assem_MemberReference.Null:
							// Null members add padding bits; if they complete a byte boundary the
							// pending bits are written, so a 16-bit Null with nothing pending
							// writes two zero bytes.
							count += member.Size.Value;
							if (count % 8 == 0)
							{
								byte[] data = new byte[count / 8];
								byte[] tempBytes = BitConverter.GetBytes(tempValue);
								tempBytes.ByteArraySwap();
								int length = 0;
								if (tempBytes.Length > data.Length)
								{
									length = data.Length;
								}
								else if (data.Length > tempBytes.Length)
								{
									length = tempBytes.Length;
								}
								else if (data.Length == tempBytes.Length)
								{
									length = tempBytes.Length;
								}

								Array.Copy(tempBytes, 0, data, 0, length);
								foreach (byte dataByte in data)
								{
									dataList.Add(dataByte);
								}

								tempValue = 0;
								count = 0;
							}

							configCount++;
							break;
					}
				}
			}
		}

		/// <summary>
		/// A path naming parameters is resolved into CIP bytes, using the same matches as
		/// InitialProperty: the second connection point for input, the first for output and the
		/// first instance ID for config. Failure, or an EDS without parameters, gives an empty
		/// array.
		/// </summary>
		public byte[] GetConnectionPath()
		{
			string connectionPath = string.Empty;
			if (SelectConnection.Path.Contains("Param"))
			{
				// 找出MonitorValue要顯示的Input標籤相對應的Data,並轉換成可以使用在PLC CIP上的型態
				List<(LogicalType type, int val, decimal quantity)> tuples = new List<(LogicalType type, int val, decimal quantity)>()
				{
				   (LogicalType.ConnectionPoint, 2, InputInstance.Value),
				   (LogicalType.ConnectionPoint, 1, OutputInstance.Value),
				   (LogicalType.InstanceID, 1, ConfigInstance.Value)
				};

				if (EdsInfo.Params == null)
				{
					return new byte[] { };
				}

				MyResult<byte[]> parsePathResult = EdsReader.GetLogicSegmentTagCommunicationData(SelectConnection.Path, tuples, EdsInfo.Params.ParameterList);
				if (parsePathResult.Result == true)
				{
					return parsePathResult.ReturnValue;
				}

				return new byte[] { };
			}
			else
			{
				// 有些Path含有空格
				// e.g VDF B Produet,to remove the space.
				connectionPath = SelectConnection.Path.Replace(" ", string.Empty);
				//將Path轉為byte array
				return System.Text.Encoding.Default.GetBytes(connectionPath);
			}
		}

		/// <summary>
		/// Clears and refills ConfigDataList in place, so rows holding the list see the new
		/// entries. AsRtu leaves it empty, which PacketConfigData matches by sending no config
		/// bytes.
		/// </summary>
		private void InitialConfigData()
		{
			this.ConfigDataList.Clear();
			if (this.RemoteRowType == DataExchangeRemoteRowType.AsRtu)
			{
				return;
			}

			switch (this.SelectConnection.TargetConfigFormatField)
			{
				case ConnectionManager_ConnectionN_Format.Param:
					{
						var iparam = this.SelectConnection.TargetConfigFormat as IParamN;
						if (EdsReader.IsNumericDataType(iparam.DataType))
						{
							var data = new ConfigData(ConfigDataType.Data, iparam, this.ShowConfigDataLog);
							this.ConfigDataList.Add(data);
						}
						else if (iparam.DataType == DataType.Raw)
						{
							// The default is read as a hex string; for example "01 02" with
							// MaximumValue 4 gives bytes 01 02 00 00 and four entries 1, 2, 0 and
							// 0, each limited to 0 to 255.
							byte[] temp = null;
							string value = iparam.DefaultValue.ToString();
							// A blank or unparseable default leaves no bytes, so every entry is 0
							// when a maximum is given and the list is empty when none is.
							if (string.IsNullOrWhiteSpace(value))
							{
								temp = new byte[] { };
							}
							else
							{
								try
								{
									value = value.Replace(" ", string.Empty);
									temp = value.ConvertHexStringToBytes();
								}
								catch
								{
									temp = new byte[] { };
								}
							}

							int count = 0;
							if (iparam.MaximumValue == null)
							{
								count = temp.Length;
							}
							else
							{
								count = Convert.ToInt32(iparam.MaximumValue);
							}

							byte[] data = new byte[count];
							Array.Copy(temp, 0, data, 0, temp.Length);
							for (int i = 0; i < count; i++)
							{
								var data2 = new ConfigData(ConfigDataType.Data, data[i], 255, 0, this.ShowConfigDataLog);
								this.ConfigDataList.Add(data2);
							}
						}
					}
					break;
				case ConnectionManager_ConnectionN_Format.Assem:
					{
						var iassem = this.SelectConnection.TargetConfigFormat as IAssemN;
						this.CreateConfigData(iassem);
					}
					break;
				case ConnectionManager_ConnectionN_Format.Empty:
					// Without a config format a VFD gets, for each of the TtoO and OtoT formats,
					// one entry per member from its parameter followed by one fixed entry per
					// member whose value, max and min all equal the parameter default.
					if (this.RemoteRowType == DataExchangeRemoteRowType.Vfd)
					{
						var toIAssem = this.SelectConnection.TtoOFormat as IAssemN;
						if (toIAssem != null)
						{
							foreach (IAssemNMember item in toIAssem.MemberList)
							{
								var param = item.Reference as IParamN;
								var data = new ConfigData(ConfigDataType.Data, param, this.ShowConfigDataLog);
								this.ConfigDataList.Add(data);
							}

							foreach (IAssemNMember item in toIAssem.MemberList)
							{
								var param = item.Reference as IParamN;
								var data = new ConfigData(ConfigDataType.Data,
									EdsReader.GetParamDefaultValue(param),
									EdsReader.GetParamDefaultValue(param),
									EdsReader.GetParamDefaultValue(param),
									this.ShowConfigDataLog);
								this.ConfigDataList.Add(data);
							}
						}

						var otoIAssem = this.SelectConnection.OtoTFormat as IAssemN;
						if (otoIAssem != null)
						{
							foreach (IAssemNMember item in otoIAssem.MemberList)
							{
								var param = item.Reference as IParamN;
								var data = new ConfigData(ConfigDataType.Data, param, this.ShowConfigDataLog);
								this.ConfigDataList.Add(data);
							}

							foreach (IAssemNMember item in otoIAssem.MemberList)
							{
								var param = item.Reference as IParamN;
								var data = new ConfigData(ConfigDataType.Data,
									EdsReader.GetParamDefaultValue(param),
									EdsReader.GetParamDefaultValue(param),
									EdsReader.GetParamDefaultValue(param),
									this.ShowConfigDataLog);
								this.ConfigDataList.Add(data);
							}
						}
					}

					break;
			}
		}

		/// <summary>
		/// Adds one entry per ParamN, DWord or Null member, recursing into nested assemblies; the
		/// order and count must stay in step with ImplementConfigData and PacketConfigData.
		/// </summary>
		private void CreateConfigData(IAssemN assembly)
		{
			foreach (IAssemNMember member in assembly.MemberList)
			{
				Assembly_Assem_MemberReference target = member.ReferenceField;
				switch (target)
				{
					case Assembly_Assem_MemberReference.AssemN:
						CreateConfigData(member.Reference as IAssemN);
						break;
					case Assembly_Assem_MemberReference.ParamN:
						var param = member.Reference as IParamN;
						var data = new ConfigData(ConfigDataType.Data, param, this.ShowConfigDataLog);
						this.ConfigDataList.Add(data);
						break;
					case Assembly_Assem_MemberReference.DWord:
						// A DWord entry is fixed to member.Reference, with value, max and min all
						// equal to it.
						var data2 = new ConfigData(ConfigDataType.Data, Convert.ToDecimal(member.Reference),
							Convert.ToDecimal(member.Reference), Convert.ToDecimal(member.Reference),
							this.ShowConfigDataLog);

						this.ConfigDataList.Add(data2);
						break;
					case Assembly_Assem_MemberReference.Null:
						// Null members get a fixed 0 entry so later indices stay aligned.
						var data3 = new ConfigData(ConfigDataType.Data, 0, 0, 0,
							this.ShowConfigDataLog);

						this.ConfigDataList.Add(data3);
						break;
				}
			}
		}

		/// <summary>
		/// Precedence matters: a tag connection wins over the EDS kind. A PLC EDS whose connection
		/// has no config format becomes Default rather than Plc, and an EDS matching none of the
		/// kinds is Default.
		/// </summary>
		private void SetDataExchangeRemoteRowType()
		{
			if (EdsReader.IsTagConnection(this.SelectConnection) == true)
			{
				this.RemoteRowType = DataExchangeRemoteRowType.Tag;
				return;
			}

			if (EdsInfo.IsPlc() == true)
			{
				if (this.IsConfigDataZero() == true)
				{
					this.RemoteRowType = DataExchangeRemoteRowType.Default;
				}
				else
				{
					this.RemoteRowType = DataExchangeRemoteRowType.Plc;
				}
			}
			else if (EdsInfo.IsVfd() == true)
			{
				this.RemoteRowType = DataExchangeRemoteRowType.Vfd;
			}
			else if (EdsInfo.IsAsRtu() == true)
			{
				this.RemoteRowType = DataExchangeRemoteRowType.AsRtu;
			}
			else if (EdsInfo.IsGeneralDevice() == true)
			{
				this.RemoteRowType = DataExchangeRemoteRowType.GeneralDevice;
			}
			else
			{
				this.RemoteRowType = DataExchangeRemoteRowType.Default;
			}
		}

		/// <summary>
		/// Builds the five property objects. Without an EDS, fixed ranges are used and the
		/// connection is not read. Tag connections pin the three instances to 0; otherwise they
		/// come from the connection path.
		/// </summary>
		private void InitialProperty()
		{
			if (EdsInfo == null)
			{
				this.InputInstance = new ConfigData(ConfigDataType.InputInstance, 0, 1000, 0, this.ShowConfigDataLog);
				this.OutputInstance = new ConfigData(ConfigDataType.OutputInstance, 0, 1000, 0, this.ShowConfigDataLog);
				this.ConfigInstance = new ConfigData(ConfigDataType.ConfigInstance, 0, 1000, 0, this.ShowConfigDataLog);
				this.Rpi = new ConfigData(ConfigDataType.ConfigInstance, 20000, 1000, 10000000, this.ShowConfigDataLog);
				this.ConfigSize = new ConfigData(ConfigDataType.ConfigSize, 0, 500, 0, this.ShowConfigDataLog);
				return;
			}

			if (this.RemoteRowType == DataExchangeRemoteRowType.Tag)
			{
				this.InputInstance = new ConfigData(ConfigDataType.InputInstance, 0, 0, 0, this.ShowConfigDataLog);
				this.OutputInstance = new ConfigData(ConfigDataType.OutputInstance, 0, 0, 0, this.ShowConfigDataLog);
				this.ConfigInstance = new ConfigData(ConfigDataType.ConfigInstance, 0, 0, 0, this.ShowConfigDataLog);
			}
			else
			{
				InputInstance = this.InitialInstance(ConfigDataType.InputInstance, LogicalType.ConnectionPoint, 2);
				OutputInstance = this.InitialInstance(ConfigDataType.OutputInstance, LogicalType.ConnectionPoint, 1);
				ConfigInstance = this.InitialInstance(ConfigDataType.ConfigInstance, LogicalType.InstanceID, 1);
			}

			// The O-to-T RPI is preferred; the T-to-O one is used only when O-to-T is empty. A
			// UDINT entry pins value, max and min to that number, a ParamN takes the parameter's
			// range, and anything else gets 20000 with fixed bounds.
			if (this.SelectConnection.OtoTRPIField == ConnectionManager_ConnectionN_RPI.Empty)
			{
				if (this.SelectConnection.TtoORPIField == ConnectionManager_ConnectionN_RPI.UDINT)
				{
					this.Rpi = new ConfigData(ConfigDataType.ConfigInstance, Convert.ToDecimal(this.SelectConnection.TtoORPI),
						Convert.ToDecimal(this.SelectConnection.TtoORPI), Convert.ToDecimal(this.SelectConnection.TtoORPI),
						this.ShowConfigDataLog);
				}
				else if (this.SelectConnection.TtoORPIField == ConnectionManager_ConnectionN_RPI.ParamN)
				{
					this.Rpi = new ConfigData(ConfigDataType.ConfigInstance, this.SelectConnection.TtoORPI as IParamN,
										this.ShowConfigDataLog);
				}
				else
				{
					this.Rpi = new ConfigData(ConfigDataType.ConfigInstance, 20000, 10000000, 1000, this.ShowConfigDataLog);
				}
			}
			else if (this.SelectConnection.OtoTRPIField == ConnectionManager_ConnectionN_RPI.UDINT)
			{
				this.Rpi = new ConfigData(ConfigDataType.ConfigInstance, Convert.ToDecimal(this.SelectConnection.OtoTRPI),
					Convert.ToDecimal(this.SelectConnection.OtoTRPI), Convert.ToDecimal(this.SelectConnection.OtoTRPI),
					this.ShowConfigDataLog);
			}
			else if (this.SelectConnection.OtoTRPIField == ConnectionManager_ConnectionN_RPI.ParamN)
			{
				this.Rpi = new ConfigData(ConfigDataType.ConfigInstance, this.SelectConnection.OtoTRPI as IParamN,
							   this.ShowConfigDataLog);
			}
			else
			{
				this.Rpi = new ConfigData(ConfigDataType.ConfigInstance, 20000, 10000000, 1000, this.ShowConfigDataLog);
			}

			switch (this.SelectConnection.TargetConfigSizeField)
			{
				// Without a size entry an Assem format's size is the sum of member sizes in bits
				// divided by 8, so members of 16, 8 and 8 bits give 4; members without a size
				// count as 0 and integer division drops leftover bits.
				case ConnectionManager_ConnectionN_Size.None:
					uint defaultValue = 0;
					if (this.SelectConnection.TargetConfigFormatField == ConnectionManager_ConnectionN_Format.Assem)
					{
						var iAssem = this.SelectConnection.TargetConfigFormat as IAssemN;
						uint totalBits = 0;
						foreach (IAssemNMember memrber in iAssem.MemberList)
						{
							if (memrber.Size.HasValue)
							{
								totalBits += memrber.Size.Value;
							}
						}

						defaultValue = totalBits / 8;
					}
					else
					{
						defaultValue = 0;
					}

					this.ConfigSize = new ConfigData(ConfigDataType.ConfigSize, defaultValue, defaultValue, defaultValue, this.ShowConfigDataLog);
					break;
				case ConnectionManager_ConnectionN_Size.UINT:
					// A fixed UINT size pins value, max and min to that size.
					this.ConfigSize = new ConfigData(ConfigDataType.ConfigSize,
						Convert.ToDecimal(this.SelectConnection.TargetConfigSize),
						Convert.ToDecimal(this.SelectConnection.TargetConfigSize),
						Convert.ToDecimal(this.SelectConnection.TargetConfigSize),
						this.ShowConfigDataLog);
					break;
				case ConnectionManager_ConnectionN_Size.Param:
					this.ConfigSize = new ConfigData(ConfigDataType.ConfigSize, this.SelectConnection.TargetConfigSize as IParamN,
						this.ShowConfigDataLog);
					break;
				default:
					this.ConfigSize = new ConfigData(ConfigDataType.ConfigSize, 0, 0, 0,
						this.ShowConfigDataLog);
					break;
			}
		}

		/// <summary>
		/// The property objects must exist, so InitialProperty has to have run before this.
		/// </summary>
		private void SetPropertyDefaultValue()
		{
			this.InputInstance.SetDefaultValue();
			this.OutputInstance.SetDefaultValue();
			this.ConfigInstance.SetDefaultValue();
			this.Rpi.SetDefaultValue();
			this.ConfigSize.SetDefaultValue();

			this.Timeout = SolsaVel.ProjectFile.V0008.Timeout.Frames_1;
			// Bits 16 to 18 of TriggerAndTransport become a three-character binary string, and its
			// last character is checked first: "010" gives ChangeBaseTheDataTransmission, "101"
			// gives CyclicTransfer, and "000" falls back to CyclicTransfer.
			var bitList = Convert.ToString(this.SelectConnection.TriggerAndTransport.GetBitRangeValue(16, 18), 2).PadLeft(3, '0');
			if (bitList.Substring(2, 1) == "1")
			{
				this.TriggerMode = SolsaVel.ProjectFile.V0008.TriggerMode.CyclicTransfer;
			}
			else if (bitList.Substring(1, 1) == "1")
			{
				this.TriggerMode = SolsaVel.ProjectFile.V0008.TriggerMode.ChangeBaseTheDataTransmission;
			}
			else if (bitList.Substring(0, 1) == "1")
			{
				this.TriggerMode = SolsaVel.ProjectFile.V0008.TriggerMode.StateChange;
			}
			else
			{
				//Default setting
				this.TriggerMode = SolsaVel.ProjectFile.V0008.TriggerMode.CyclicTransfer;
			}

			// General devices always use port segment with port 1 and link address 0; other
			// devices read port use and number from the EDS.
			if (EdsInfo.IsGeneralDevice() == true)
			{
				this.PortSegmentEnable = PortSegementEnable.Segement;
				this.PortNumber = 1;
				this.LinkAddress = 0;
			}
			else
			{
				this.PortSegmentEnable = EdsReader.GetPortUsed(SelectConnection).ChangeToEnum<PortSegementEnable>();
				this.PortNumber = EdsReader.GetPortNumber(EdsInfo);
				this.LinkAddress = 0;
			}

			// Bits 21 and 22 of ConnectionParameters give MulticastOnly only for 1; 2, 3 and any
			// other value give PointToPointOnly.
			switch (this.SelectConnection.ConnectionParameters.GetBitRangeValue(21, 22))
			{
				case 0x01:
					this.Multicast = Multicast.MulticastOnly;
					break;
				case 0x02:
					this.Multicast = Multicast.PointToPointOnly;
					break;
				case 0x03:
					this.Multicast = Multicast.PointToPointOnly;
					break;
				default:
					this.Multicast = Multicast.PointToPointOnly;
					break;
			}
		}

		private void SetDefaultConfigData()
		{
			foreach (var item in this.ConfigDataList)
			{
				item.SetDefaultValue();
			}
		}

		/// <summary>
		/// Builds a row for this entry's RemoteRowType and appends it to Rows. With oldRow, the
		/// local start address is copied for every type, and quantity, format or tag details are
		/// copied only where the type's case does so; PLC and VFD rows copy no quantity.
		/// </summary>
		private DataExchangeInfoRowBase AddNewRow(DataExchangeInfoRowTypeOptions rowType, IDataExchangeInfoRow oldRow = null)
		{
			DataExchangeInfoRowBase row = null;
			switch (this.RemoteRowType)
			{
				case DataExchangeRemoteRowType.Plc:
					// PLC rows receive the shared ConfigDataList and a flag from
					// IsAhSeries5X1And560.
					if (this.EdsInfo.IsAhSeries5X1And560() == true)
					{
						row = new DataExchangeInfoRow_PLC(true, this.ConfigDataList, rowType, SelectConnection, this.ShowConfigDataLog);
					}
					else
					{
						row = new DataExchangeInfoRow_PLC(false, this.ConfigDataList, rowType, SelectConnection, this.ShowConfigDataLog);
					}

					break;
				case DataExchangeRemoteRowType.Vfd:
					Common.Interface.DescriptionFile.EDS.IParamN paramNN;
					// VFD rows get their quantities from the T-to-O and O-to-T size and format
					// entries, plus a flag when the connection is listen-only.
					var toQuantity = EdsReader.GetQuantity(this.SelectConnection.TtoOSizeField, this.SelectConnection.TtoOSize,
										 this.SelectConnection.TtoOFormatField, this.SelectConnection.TtoOFormat, out paramNN);
					Common.Interface.DescriptionFile.EDS.IParamN paramN;
					var ortoQuantity = EdsReader.GetQuantity(this.SelectConnection.OtoTSizeField, this.SelectConnection.OtoTSize,
							this.SelectConnection.OtoTFormatField, this.SelectConnection.OtoTFormat, out paramN);

					// 當連線模式是listen only, 不允許我修改輸出的長度
					if (EdsReader.IsConnectionListenOnly(this.SelectConnection) == true)
					{
						row = new DataExchangeInfoRow_VFD(true, toQuantity, ortoQuantity, this.ConfigDataList, rowType, SelectConnection, this.ShowConfigDataLog);
					}
					else
					{
						row = new DataExchangeInfoRow_VFD(false, toQuantity, ortoQuantity, this.ConfigDataList, rowType, SelectConnection, this.ShowConfigDataLog);
					}

					break;
				case DataExchangeRemoteRowType.GeneralDevice:
					row = new DataExchangeInfoRow_GeneralDevice(rowType, this.SelectConnection, this.ShowConfigDataLog);
					if (oldRow != null)
					{
						var temp = oldRow as IDataExchangeInfoRow_GeneralDevice;
						(row as IDataExchangeInfoRow_GeneralDevice).TransferFormat = temp.TransferFormat;
						row.Quantity.UpdateValueAndRange(oldRow.Quantity.Value, oldRow.Quantity.Max, oldRow.Quantity.Min);
					}

					break;
				case DataExchangeRemoteRowType.Default:
					row = new DataExchangeInfoRow_Other(rowType, this.SelectConnection, this.ShowConfigDataLog);
					if (oldRow != null)
					{
						row.Quantity.UpdateValueAndRange(oldRow.Quantity.Value, oldRow.Quantity.Max, oldRow.Quantity.Min);
					}

					break;
				case DataExchangeRemoteRowType.Tag:
					// Tag rows take this entry's Id and stored callback; with oldRow, the old
					// row's tag list, callback and user tag name replace them.
					row = new DataExchangeInfoRow_TAG(rowType, this.SelectConnection, this.ShowConfigDataLog, this.Id, this._checkEipTagNamelegal);
					if (oldRow != null)
					{
						var temp = oldRow as IDataExchangeInfoRow_TAG;
						(row as IDataExchangeInfoRow_TAG).InitialTagList(temp.TagList);
						(row as IDataExchangeInfoRow_TAG).CheckEipTagNamelegal = temp.CheckEipTagNamelegal;
						(row as IDataExchangeInfoRow_TAG).UserDefineTagName = temp.UserDefineTagName;
					}

					break;
				case DataExchangeRemoteRowType.AsRtu:
					row = new DataExchangeInfoRow_AsRtu(rowType, this.SelectConnection, this.ShowConfigDataLog);
					if (oldRow != null)
					{
						row.Quantity.UpdateValueAndRange(oldRow.Quantity.Value, oldRow.Quantity.Max, oldRow.Quantity.Min);
					}

					break;
			}

			if (oldRow != null)
			{
				row.LocalStartAddressInteger = oldRow.LocalStartAddressInteger;
				row.LocalStartAddressType = oldRow.LocalStartAddressType;
			}

			this.Rows.Add(row);

			return row;
		}

		/// <summary>
		/// True when the connection has no target config format; SetDataExchangeRemoteRowType then
		/// treats a PLC as Default.
		/// </summary>
		private bool IsConfigDataZero()
		{
			if (this.SelectConnection.TargetConfigFormatField == Common.Interface.DescriptionFile.EDS.ConnectionManager_ConnectionN_Format.Empty)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Reads the specificMatchNumber-th segment of logicalType in the connection path,
		/// resolving parameter references through the EDS parameter list, or an empty list when the
		/// EDS has none. The result's value, max and min become the new ConfigData.
		/// </summary>
		private ConfigData InitialInstance(ConfigDataType configDataType, LogicalType logicalType, int specificMatchNumber = 1)
		{
			List<IParamNBase> paramList = new List<IParamNBase>();
			if (EdsInfo.Params != null)
			{
				paramList = EdsInfo.Params.ParameterList;
			}

			// 輸出的對應的值
			MyResult<(uint tempValueLogSegment, uint tempMinValue, uint tempMaxValue)> result = EdsReader.GetLogicSegmentValue(SelectConnection.Path, logicalType, paramList, specificMatchNumber);
			return new ConfigData(configDataType, result.ReturnValue.tempValueLogSegment, result.ReturnValue.tempMaxValue, result.ReturnValue.tempMinValue, this.ShowConfigDataLog);
		}

		/// <summary>
		/// Handed to each ConfigData as its callback; it logs a Warning naming the adapter, its IP
		/// address, the parameter, the rejected value and the allowed min and max.
		/// </summary>
		private void ShowConfigDataLog(string parameterName, string value, string max, string min)
		{
			string leadingMessage =
				AdapterUserDefineName + " " + Language.UserInterface.IpAddress + ":" +
				AdapterIpAddress.ToIpAddressString() + " " +
				Language.UserInterface.DataExchange + " " +
				parameterName + " " + Language.UserInterface.Value + ": " + value + " " +
				Language.Message.OutOfRange + " " + Language.UserInterface.Min + ": " + min + " " + Language.UserInterface.Max + ": " + max;

			Common.Logger.Log.Write(Define.Enum.Level.Warning, leadingMessage);
		}
	}
}
