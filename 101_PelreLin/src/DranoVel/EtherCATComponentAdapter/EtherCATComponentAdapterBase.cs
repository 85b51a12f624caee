/*
 * Connects the EtherCAT adapter to the UI framework and defines the event payloads for PDO and
 * device changes. EtherCATUIProvider exposes its private handlers as delegates for the loading
 * indicator, general messages and message boxes. It writes messages into the C compiler error list
 * using the device and function names held in its two MessageArg_ properties, so those should be
 * set before a message is raised. PdoEntriesChangedArgs groups one device, one PDO and a snapshot
 * of that PDO's entries, and flattens them into one PdoEntryChangedArgs per entry.
 * PdoEntryInformation and NewStruct give the same five entry fields value equality, hashing and
 * tuple conversions.
 */
using PelreLin.DranoVel.CommonComponentAdapter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System.Windows;

namespace PelreLin.DranoVel.EtherCATComponentAdapter
{
	/// <summary>
	/// Routes each UI request to a UIFrameworkManager service; the only injected dependency is the
	/// view opener.
	/// </summary>
	public class EtherCATUIProvider : IEtherCATUIProvider
	{
		/// <summary>
		/// May be null, in which case OpenEtherCATView does nothing.
		/// </summary>
		private readonly IOpenEtherCATView _openEtherCATView;

		/// <summary>
		/// Each read wraps IsLoading in a new delegate: true starts the shared loading decorator
		/// and false stops it.
		/// </summary>
		public Action<bool> OnLoading => IsLoading;

		/// <summary>
		/// Forwards to ShowMessageLog, which adds nothing when the args are null or their item type
		/// has no entry in _errorTypeMap.
		/// </summary>
		public Action<ShowGeneralMessageArgs> ShowGeneralMessage => ShowMessageLog;

		/// <summary>
		/// Forwards to ShowDIAMessageBox; callers get DialogResult.None when the args are null or a
		/// value cannot be converted.
		/// </summary>
		public Func<MessageBoxArgs, DialogResult> ShowMessageBox => ShowDIAMessageBox;

		/// <summary>
		/// Shared by both logging paths. It is passed as the device name for every general message
		/// and for detail messages from LogSource.EtherCAT. It defaults to empty rather than null.
		/// </summary>
		public string MessageArg_DeviceName { get; set; } = string.Empty;
		/// <summary>
		/// ShowDetailMessageLog passes this value unchanged, but ShowMessageLog first passes it
		/// through LanguageManager.GetString, so there it acts as the lookup key.
		/// </summary>
		public string MessageArg_FunctionName { get; set; } = string.Empty;

		/// <summary>
		/// Only None, Info and Error are mapped; any other ComponentErrorListItemType (Warning) is shown
		/// as Warning by ShowDetailMessageLog, while ShowMessageLog checks
		/// ContainsKey and silently drops it.
		/// </summary>
		private IReadOnlyDictionary<ComponentErrorListItemType, ErrorListItemType>
			_errorTypeMap = new Dictionary<ComponentErrorListItemType, ErrorListItemType>
			{
				{ ComponentErrorListItemType.None, ErrorListItemType.None },
				{ ComponentErrorListItemType.Information, ErrorListItemType.Information },
				{ ComponentErrorListItemType.Error, ErrorListItemType.Error },
			};

		public EtherCATUIProvider(IOpenEtherCATView openEtherCATView)
		{
			_openEtherCATView = openEtherCATView;
		}

		public void OpenEtherCATView()
		{
			_openEtherCATView?.OpenEtherCATView();
		}

		/// <summary>
		/// Adds one item to the C compiler error list and brings that list into view; an item type
		/// with no entry in _errorTypeMap is shown as Warning.
		/// </summary>
		public void ShowDetailMessageLog(ShowEtherCATDetailMessageArgs messageArgs)
		{
			IErrorListItem errorListItem;
			ErrorListItemType itemType = _errorTypeMap.TryGetValue(messageArgs.ItemType, out ErrorListItemType mappedType)
				? mappedType
				: ErrorListItemType.Warning;

			// Only EtherCAT-sourced messages carry the function and device names and get
			// this.OpenEtherCATView as the item's final argument. Any other LogSource produces an
			// item holding only the type and the description.
			if (messageArgs.LogSource == LogSource.EtherCAT)
			{
				errorListItem = new ErrorListItem(
					ErrorListType.CCompiler,
					itemType,
					messageArgs.Description,
					MessageArg_FunctionName,
					MessageArg_DeviceName,
					null,
					null,
					null,
					null,
					this.OpenEtherCATView);
			}
			else // Do not open EtherCAT View
			{
				errorListItem = new ErrorListItem(
					ErrorListType.CCompiler,
					itemType,
					messageArgs.Description,
					null,
					null,
					null,
					null,
					null,
					null,
					null);
			}

			errorListItem.CompilerType = ErrorListType.CCompiler;
			// The item is added before ShowLayout runs, so the list is brought into view with the
			// new item already in it.
			UIFrameworkManager.ErrorListManager.AddItem(errorListItem);
			UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.CCompiler);
		}

		private void IsLoading(bool isLoading)
		{
			// true maps to Start and false to Stop on the shared LoadingDecoratorManager; this
			// class keeps no count of the calls.
			if (isLoading)
			{
				UIFrameworkManager.LoadingDecoratorManager.Start(null, null);
			}
			else
			{
				UIFrameworkManager.LoadingDecoratorManager.Stop(null);
			}
		}

		private void ShowMessageLog(ShowGeneralMessageArgs messageArgs)
		{
			// Null args are ignored. The function name is localized through LanguageManager, while
			// the device name is used as stored.
			if (messageArgs != null)
			{
				ShowMessageLog(messageArgs.ItemType, UIFrameworkManager.LanguageManager.GetString(MessageArg_FunctionName), this.MessageArg_DeviceName, messageArgs.Description);
			}
		}

		private void ShowMessageLog(
			ComponentErrorListItemType errorListItemType,
			string functionName,
			string deviceName,
			string errMessage)
		{
			// The indexer below runs only after ContainsKey succeeds, so it cannot throw
			// KeyNotFoundException. Unlike ShowDetailMessageLog, the sixth argument here is an
			// empty string rather than null, and no view action is passed.
			if (_errorTypeMap.ContainsKey(errorListItemType))
			{
				IErrorListItem errorListItem = new ErrorListItem(
					ErrorListType.CCompiler,
					this._errorTypeMap[errorListItemType],
					errMessage,
					functionName,
					deviceName,
					string.Empty,
					null,
					null,
					null,
					null);

				UIFrameworkManager.ErrorListManager.AddItem(errorListItem);
				UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.CCompiler);
			}
		}

		/// <summary>
		/// Converts the argument's button and icon values by enum name into MessageBoxButton and
		/// MessageBoxImage. It then shows the box through MessageBoxService and parses the name of
		/// the returned value back into a DialogResult.
		/// </summary>
		private DialogResult ShowDIAMessageBox(MessageBoxArgs messageBoxArgs)
		{
			DialogResult result = DialogResult.None;

			// The && chain stops at the first failed parse, so the box is not shown when the
			// button or icon has no matching name. A failed parse leaves result at
			// default(DialogResult), which is None. For example, a button value named OKCancel
			// parses only if MessageBoxButton also has a member named OKCancel.
			if (messageBoxArgs != null
				&& Enum.TryParse(messageBoxArgs.MessageBoxButton.ToString(), out MessageBoxButton messageBoxButton)
				&& Enum.TryParse(messageBoxArgs.MessageBoxIcon.ToString(), out MessageBoxImage messageBoxIcon)
				&& Enum.TryParse(MessageBoxService.Show(messageBoxArgs.MessageBoxText, messageBoxArgs.Caption, messageBoxArgs.Topic, messageBoxButton, messageBoxIcon, ButtonType.None).ToString(), out result))
			{
			}

			return result;
		}
	}

	/// <summary>
	/// Describes a change to the entries of one PDO on one device. The constructor copies the
	/// entries with ToList, so later changes to the caller's sequence are not seen, and a null
	/// sequence throws ArgumentNullException.
	/// </summary>
	public class PdoEntriesChangedArgs : EventArgs
	{
		public PdoEntriesChangedArgs(
			PdoEntriesChangedType changedType,
			Guid deviceId,
			string deviceName,
			uint stationAddress,
			PdoMappingType pdoMappingType,
			ulong pdoIndex,
			string pdoName,
			uint slot,
			IEnumerable<PdoEntryInformation> pdoEntryInformations)
		{
			this.ChangedType = changedType;
			this.Device = new DeviceInformation(deviceId, deviceName, stationAddress);
			this.Pdo = new PdoInformation(pdoMappingType, pdoIndex, pdoName, slot);
			this.PdoEntryInformations = pdoEntryInformations.ToList();
		}

		public PdoEntriesChangedType ChangedType { get; }

		public DeviceInformation Device { get; }

		public PdoInformation Pdo { get; }

		public IEnumerable<PdoEntryInformation> PdoEntryInformations { get; }

		/// <summary>
		/// Builds the flat record for one entry by combining this object's device and PDO fields
		/// with the entry's own fields. PdoEntryChangedType is set to None rather than derived from
		/// ChangedType.
		/// </summary>
		public PdoEntryChangedArgs ConvertToPdoEntryChangedArgs(PdoEntryInformation entry)
		{
			return new PdoEntryChangedArgs
			{
				Id = this.Device.Id,
				PdoIndex = this.Pdo.Index,
				PdoEntryChangedType = PdoEntryChangedType.None,
				DeviceName = this.Device.DeviceName,
				StationAddress = this.Device.StationAddress,
				PdoName = this.Pdo.Name,
				PdoEntryName = entry.Name,
				EntryIndex = entry.Index,
				EntrySubindex = entry.Subindex,
				BitLen = entry.BitLen,
				Datatype = entry.Datatype,
				PdoMappingType = this.Pdo.PdoMappingType,
				Slot = this.Pdo.Slot
			};
		}

		/// <summary>
		/// Produces one PdoEntryChangedArgs per stored entry, in stored order, using the same field
		/// mapping as ConvertToPdoEntryChangedArgs; an empty entry list yields an empty list. For
		/// example, two entries give two records that share Id, PdoIndex and Slot but carry their
		/// own EntryIndex and EntrySubindex.
		/// </summary>
		public IEnumerable<PdoEntryChangedArgs> GetPdoEntryChangedArgs()
		{
			List<PdoEntryChangedArgs> pdoEntryChangedArgs = new List<PdoEntryChangedArgs>();

			foreach (var entry in this.PdoEntryInformations)
			{
				pdoEntryChangedArgs.Add(new PdoEntryChangedArgs
				{
					Id = this.Device.Id,
					PdoIndex = this.Pdo.Index,
					PdoEntryChangedType = PdoEntryChangedType.None,
					DeviceName = this.Device.DeviceName,
					StationAddress = this.Device.StationAddress,
					PdoName = this.Pdo.Name,
					PdoEntryName = entry.Name,
					EntryIndex = entry.Index,
					EntrySubindex = entry.Subindex,
					BitLen = entry.BitLen,
					Datatype = entry.Datatype,
					PdoMappingType = this.Pdo.PdoMappingType,
					Slot = this.Pdo.Slot
				});
			}

			return pdoEntryChangedArgs;
		}

		/// <summary>
		/// Its setters are public, so the device values can be changed even though the Device
		/// property itself is get-only.
		/// </summary>
		public class DeviceInformation
		{
			public DeviceInformation(Guid id, string deviceName, uint stationAddress)
			{
				this.Id = id;
				this.DeviceName = deviceName;
				this.StationAddress = stationAddress;
			}

			public Guid Id { get; set; }

			public string DeviceName { get; set; }

			public uint StationAddress { get; set; }
		}

		/// <summary>
		/// Immutable entry description with value equality over all five fields. Because it is also
		/// its own IEqualityComparer, any instance can be passed as the comparer to Distinct or to
		/// a HashSet.
		/// </summary>
		public class PdoEntryInformation : IEqualityComparer<PdoEntryInformation>
		{
			public PdoEntryInformation(
				string entryName,
				ulong entryIndex,
				uint entrySubindex,
				int entryBitLen,
				string entryDatatype)
			{
				this.Name = entryName;
				this.Index = entryIndex;
				this.Subindex = entrySubindex;
				this.BitLen = entryBitLen;
				this.Datatype = entryDatatype;
			}

			public string Name { get; }

			public ulong Index { get; }

			public uint Subindex { get; }

			public int BitLen { get; }

			public string Datatype { get; }

			/// <summary>
			/// Strings are compared with ==, which is ordinal, so names that differ only in case
			/// are not equal.
			/// </summary>
			public bool Equals(PdoEntryInformation x, PdoEntryInformation y)
			{
				return x.Name == y.Name
					&& x.Index == y.Index
					&& x.Subindex == y.Subindex
					&& x.BitLen == y.BitLen
					&& x.Datatype == y.Datatype;
			}

			public int GetHashCode(PdoEntryInformation obj)
			{
				return GetObjHashCode(obj);
			}

			/// <summary>
			/// Returns false for null or for any other type. It agrees with the comparer Equals and
			/// with GetHashCode, which hashes the same five fields.
			/// </summary>
			public override bool Equals(object obj)
			{
				PdoEntryInformation pdoEntryInformation = obj as PdoEntryInformation;
				return pdoEntryInformation != null
					&& this.Name == pdoEntryInformation.Name
					&& this.Index == pdoEntryInformation.Index
					&& this.Subindex == pdoEntryInformation.Subindex
					&& this.BitLen == pdoEntryInformation.BitLen
					&& this.Datatype == pdoEntryInformation.Datatype;
			}

			public override int GetHashCode()
			{
				return GetObjHashCode(this);
			}

			public void Deconstruct(out string name, out ulong index, out uint subindex, out int bitLen, out string datatype)
			{
				name = this.Name;
				index = this.Index;
				subindex = this.Subindex;
				bitLen = this.BitLen;
				datatype = this.Datatype;
			}

			/// <summary>
			/// For example, an entry with Name "A", Index 1, Subindex 2, BitLen 16 and Datatype "T"
			/// converts to ("A", 1, 2, 16, "T"), and that tuple converts back to an equal entry.
			/// </summary>
			public static implicit operator (string name, ulong index, uint subindex, int bitLen, string datatype)(PdoEntryInformation value)
			{
				return (value.Name, value.Index, value.Subindex, value.BitLen, value.Datatype);
			}

			public static implicit operator PdoEntryInformation((string name, ulong index, uint subindex, int bitLen, string datatype) value)
			{
				return new PdoEntryInformation(value.name, value.index, value.subindex, value.bitLen, value.datatype);
			}

			/// <summary>
			/// Combines the five fields in a fixed order with an unchecked multiply-add, so
			/// overflow wraps instead of throwing. Null strings hash as 0 through
			/// EqualityComparer&lt;string&gt;.Default.
			/// </summary>
			private static int GetObjHashCode(PdoEntryInformation obj)
			{
				unchecked
				{
					int hashCode = -1000858720;
					hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(obj.Name);
					hashCode = hashCode * -1521134295 + obj.Index.GetHashCode();
					hashCode = hashCode * -1521134295 + obj.Subindex.GetHashCode();
					hashCode = hashCode * -1521134295 + obj.BitLen.GetHashCode();
					hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(obj.Datatype);
					return hashCode;
				}
			}
		}

		/// <summary>
		/// PDO identity for PdoEntriesChangedArgs, read-only after construction.
		/// </summary>
		public class PdoInformation
		{
			public PdoInformation(
				PdoMappingType pdoMappingType,
				ulong pdoIndex,
				string pdoName,
				uint slot)
			{
				this.PdoMappingType = pdoMappingType;
				this.Index = pdoIndex;
				this.Name = pdoName;
				this.Slot = slot;
			}

			public PdoMappingType PdoMappingType { get; }

			public ulong Index { get; }

			public string Name { get; }

			public uint Slot { get; }
		}
	}

	/// <summary>
	/// Payload for a device change; RightModules carries modules that each have their own Id,
	/// Index, Name and axis flag.
	/// </summary>
	public class DeviceInfoChangedArgs : EventArgs
	{
		public DeviceInfoChangeAction DeviceInfoChangedAction { get; set; }

		public Guid Id { get; set; }

		public uint StationAddress { get; set; }

		public string DeviceName { get; set; }

		public bool HasSupportedAxis { get; set; }

		public IEnumerable<ModuleInfo> RightModules { get; set; }
	}

	public class ModuleInfo
	{
		public Guid Id { get; set; }

		public uint Index { get; set; }

		public string Name { get; set; }

		public bool HasSupportedAxis { get; set; }
	}

	/// <summary>
	/// Flat per-entry record, as built by PdoEntriesChangedArgs, carrying the device, PDO and entry
	/// fields together.
	/// </summary>
	public class PdoEntryChangedArgs : EventArgs
	{
		public PdoEntryChangedType PdoEntryChangedType { get; set; }

		public Guid Id { get; set; }
		public uint Slot { get; set; }

		public string DeviceName { get; set; }

		public uint StationAddress { get; set; }

		public string PdoName { get; set; }

		public string PdoEntryName { get; set; }

		public ulong PdoIndex { get; set; }

		public ulong EntryIndex { get; set; }

		public uint EntrySubindex { get; set; }

		public int BitLen { get; set; }

		public string Datatype { get; set; }

		public PdoMappingType PdoMappingType { get; set; }
	}

	/// <summary>
	/// Value-type counterpart of PdoEntryInformation, with the same five fields, the same equality,
	/// hash seed and multiplier, and the same tuple conversions. A default instance has null
	/// strings and zero numbers, and it still hashes without throwing.
	/// </summary>
	internal struct NewStruct
	{
		public string Name;
		public ulong Index;
		public uint Subindex;
		public int BitLen;
		public string Datatype;

		public NewStruct(string name, ulong index, uint subindex, int bitLen, string datatype)
		{
			this.Name = name;
			this.Index = index;
			this.Subindex = subindex;
			this.BitLen = bitLen;
			this.Datatype = datatype;
		}

		public override bool Equals(object obj)
		{
			// The type pattern rejects null and every other type, including a PdoEntryInformation
			// that holds the same values.
			return obj is NewStruct other
				&& this.Name == other.Name
				&& this.Index == other.Index
				&& this.Subindex == other.Subindex
				&& this.BitLen == other.BitLen
				&& this.Datatype == other.Datatype;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = -1000858720;
				hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Name);
				hashCode = hashCode * -1521134295 + this.Index.GetHashCode();
				hashCode = hashCode * -1521134295 + this.Subindex.GetHashCode();
				hashCode = hashCode * -1521134295 + this.BitLen.GetHashCode();
				hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Datatype);
				return hashCode;
			}
		}

		public void Deconstruct(out string name, out ulong index, out uint subindex, out int bitLen, out string datatype)
		{
			name = this.Name;
			index = this.Index;
			subindex = this.Subindex;
			bitLen = this.BitLen;
			datatype = this.Datatype;
		}

		public static implicit operator (string name, ulong index, uint subindex, int bitLen, string datatype)(NewStruct value)
		{
			return (value.Name, value.Index, value.Subindex, value.BitLen, value.Datatype);
		}

		public static implicit operator NewStruct((string name, ulong index, uint subindex, int bitLen, string datatype) value)
		{
			return new NewStruct(value.name, value.index, value.subindex, value.bitLen, value.datatype);
		}
	}
}
