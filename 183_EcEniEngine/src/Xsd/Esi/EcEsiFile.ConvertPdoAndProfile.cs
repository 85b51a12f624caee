/*
 * Converts PDO definitions, PDO entries, excludes, swap-data modes, profile numbers,
 * object-dictionary properties, object info and flags between the engine's EcEsiInfo model and the
 * generated XSD types. Most conversions come in pairs that are overloads by parameter type, one
 * for each direction. A nullable model value becomes a value plus a matching Specified flag in the
 * XSD type, and the reverse direction reads the value only when that flag is set. Indexes are
 * written with ToHexDec and read back with EcXmlUtility.ParseHexUInt32, and ConvertInfo calls
 * itself for nested sub items.
 */
using System;

namespace EcEniEngine.Xsd.Esi
{
	#region Usings

	using System;
	using System.Collections.Generic;
	using System.Linq;

	using EcEniEngine.Xml;
	using EcEniEngine.Xml.Esi;
	using EcEniEngine.Xsd.Generated;

	#endregion

	/// <summary>
	/// ESI File class. Implements serialization for ESI files.
	/// </summary>
	public partial class EcEsiFile
	{
		#region Private Methods

		/// <summary>
		/// The match is exact and case-sensitive, so any other text, including null, gives
		/// EUndefined.
		/// </summary>
		private static EcEsiFmmuType ConvertFmmuType(String value)
		{
			switch(value)
			{
				case "Outputs":
					return EcEsiFmmuType.EOutputs;
				case "Inputs":
					return EcEsiFmmuType.EInputs;
				case "MBoxState":
					return EcEsiFmmuType.EMboxstate;
				default:
					return EcEsiFmmuType.EUndefined;
			}
		}

		/// <summary>
		/// Any enum value not listed here, EUndefined included, is written as "Undefined".
		/// </summary>
		private static String ConvertSyncManagerType(EcEsiSyncManagerType input)
		{
			switch (input)
			{
				case EcEsiSyncManagerType.EMboxOut:
					return "MBoxOut";
				case EcEsiSyncManagerType.EMboxIn:
					return "MBoxIn";
				case EcEsiSyncManagerType.EOutputs:
					return "Outputs";
				case EcEsiSyncManagerType.EInputs:
					return "Inputs";
				default:
					return "Undefined";
			}
		}

		/// <summary>
		/// Reverse of the overload above: "Undefined", null or unknown text all give EUndefined, so
		/// an undefined type survives a round trip.
		/// </summary>
		private static EcEsiSyncManagerType ConvertSyncManagerType(String value)
		{
			switch (value)
			{
				case "MBoxOut":
					return EcEsiSyncManagerType.EMboxOut;
				case "MBoxIn":
					return EcEsiSyncManagerType.EMboxIn;
				case "Outputs":
					return EcEsiSyncManagerType.EOutputs;
				case "Inputs":
					return EcEsiSyncManagerType.EInputs;
				default:
					return EcEsiSyncManagerType.EUndefined;
			}
		}

		/// <summary>
		/// Each nullable model field sets its Specified flag and falls back to false or 0; for
		/// example, Sm null gives SmSpecified false and Sm 0, while Sm 2 gives true and 2.
		/// PdoEntries is enumerated without a null check, so it must be non-null here. ExcludedSm
		/// stays null when absent instead of becoming an empty array.
		/// </summary>
		private static PdoType ConvertPdo(EcEsiInfoPdo pdo)
		{
			var result = new PdoType
			{
				Name = ConvertNameType(pdo.Name),
				FixedSpecified = pdo.Fixed != null,
				Fixed = pdo.Fixed ?? false,
				MandatorySpecified = pdo.Mandatory != null,
				Mandatory = pdo.Mandatory ?? false,
				VirtualSpecified = pdo.Virtual != null,
				Virtual = pdo.Virtual ?? false,
				SmSpecified = pdo.Sm != null,
				Sm = pdo.Sm != null ? (Int32)pdo.Sm.Value : 0,
				SuSpecified = pdo.Su != null,
				Su = pdo.Su != null ? (Int32)pdo.Su.Value : 0,
				Index = new PdoTypeIndex
				{
					Value = pdo.Index.ToHexDec(),
					DependOnSlot = pdo.DependOnSlot,
					DependOnSlotGroup = pdo.DependOnSlotGroup
				},
				Entry = pdo.PdoEntries.Select(ConvertPdoEntry).ToArray(),
				OverwrittenByModule = pdo.OverwrittenByModule,
				Exclude = ConvertExclude(pdo.Exclude),
				OSFac = pdo.OsFac ?? 0,
				OSFacSpecified = pdo.OsFac != null,
				ExcludedSm = pdo.ExcludedSm != null ?
				pdo.ExcludedSm.Select(excludedSm => (Int32)excludedSm).ToArray() :
				null,
				OSIndexInc = pdo.OsIndexInc ?? 0,
				OSIndexIncSpecified = pdo.OsIndexInc != null
			};

			return result;
		}

		/// <summary>
		/// A null list returns null, so absence is kept; otherwise each exclude is copied in order,
		/// with its index written via ToHexDec.
		/// </summary>
		private static PdoTypeExclude[] ConvertExclude(List<EcEsiInfoPdoExclude> pdoExcludes)
		{
			if (pdoExcludes == null)
				return null;

			var result = new List<PdoTypeExclude>();

			foreach (EcEsiInfoPdoExclude pdoExclude in pdoExcludes)
			{
				var pdoExcludeXsd = new PdoTypeExclude
				{
					DependOnSlot = pdoExclude.DependOnSlot,
					DependOnSlotGroup = pdoExclude.DependOnSlotGroup,
					Value = pdoExclude.Index.ToHexDec()
				};

				result.Add(pdoExcludeXsd);
			}

			return result.ToArray();
		}

		/// <summary>
		/// Mirrors the overload above: a null array gives a null list, not an empty one, and each
		/// Value is parsed as hexadecimal.
		/// </summary>
		private static List<EcEsiInfoPdoExclude> ConvertExclude(PdoTypeExclude[] pdoExcludes)
		{
			if (pdoExcludes == null)
				return null;

			var result = new List<EcEsiInfoPdoExclude>();

			foreach (PdoTypeExclude pdoExclude in pdoExcludes)
			{
				var pdoExcludeXml = new EcEsiInfoPdoExclude
				{
					DependOnSlot = pdoExclude.DependOnSlot,
					DependOnSlotGroup = pdoExclude.DependOnSlotGroup,
					Index = EcXmlUtility.ParseHexUInt32(pdoExclude.Value)
				};

				result.Add(pdoExcludeXml);
			}

			return result;
		}

		/// <summary>
		/// The index and both slot flags are copied into a nested EntryTypeIndex, and a null
		/// Subindex stays null.
		/// </summary>
		private static PdoTypeEntry ConvertPdoEntry(EcEsiInfoPdoEntry pdoEntry)
		{

			PdoTypeEntry result = new PdoTypeEntry
			{
				Name = ConvertNameType(pdoEntry.Name),
				Index = new EntryTypeIndex
				{
					Value = pdoEntry.Index.ToHexDec(),
					DependOnSlot = pdoEntry.DependOnSlot,
					DependOnSlotGroup = pdoEntry.DependOnSlotGroup
				},
				SubIndex = pdoEntry.Subindex != null ? pdoEntry.Subindex.ToString() : null,
				BitLen = (int)pdoEntry.BitLen,
				Comment = pdoEntry.Comment
			};

			// The DataType element is created only for a non-empty Datatype, so an entry without
			// one also loses its DScale and SwapData.
			if (!String.IsNullOrEmpty(pdoEntry.Datatype))
			{
				// SwapData counts as specified only when its numeric value is non-zero; zero is
				// the value the reverse conversion produces when no swap is given.
				result.DataType = new EntryTypeDataType
				{
					Value = pdoEntry.Datatype,
					DScaleSpecified = pdoEntry.DScale != null,
					DScale = EnumHelper<EntryTypeDataTypeDScale>.ParseValue(pdoEntry.DScale),
					SwapDataSpecified = (uint)pdoEntry.SwapData != 0,
					SwapData = ConvertSwapDataType(pdoEntry.SwapData)
				};
			}

			return result;
		}

		/// <summary>
		/// ENoSwap and any unlisted value fall through to Swap_HB_LB, which matters only when
		/// SwapDataSpecified is true.
		/// </summary>
		private static EntryTypeDataTypeSwapData ConvertSwapDataType(EcEsiPdoEntrySwapDataType swapData)
		{
			switch (swapData)
			{
				case EcEsiPdoEntrySwapDataType.ESwapHbLb:
					return EntryTypeDataTypeSwapData.Swap_HB_LB;
				case EcEsiPdoEntrySwapDataType.ESwapHwLw:
					return EntryTypeDataTypeSwapData.Swap_HW_LW;
				case EcEsiPdoEntrySwapDataType.ESwapBoth:
					return EntryTypeDataTypeSwapData.Swap_HB_LB_HW_LW;
			}

			return EntryTypeDataTypeSwapData.Swap_HB_LB;
		}

		/// <summary>
		/// The PDO type is not carried by PdoType, so the caller supplies it to the constructor.
		/// Each Specified flag that is false yields null, and a missing Index yields index 0 with
		/// both slot flags false.
		/// </summary>
		private static EcEsiInfoPdo ConvertPdo(PdoType pdo, EcEsiPdoType type)
		{
			EcEsiInfoPdo result = new EcEsiInfoPdo(type)
			{
				Name = ConvertNameType(pdo.Name),
				Fixed = pdo.FixedSpecified ? pdo.Fixed : null,
				Mandatory = pdo.MandatorySpecified ? pdo.Mandatory : null,
				Virtual = pdo.VirtualSpecified ? pdo.Virtual : null,
				Sm = pdo.SmSpecified ? (UInt32?)pdo.Sm : null,
				Su = pdo.SuSpecified ? (UInt32?)pdo.Su : null,
				Index = pdo.Index != null ? EcXmlUtility.ParseHexUInt32(pdo.Index.Value) : 0,
				DependOnSlot = (pdo.Index != null) && pdo.Index.DependOnSlot,
				DependOnSlotGroup = (pdo.Index != null) && pdo.Index.DependOnSlotGroup,
				OverwrittenByModule = pdo.OverwrittenByModule,
				Exclude = ConvertExclude(pdo.Exclude),
				OsFac = pdo.OSFacSpecified ? pdo.OSFac : null,
				ExcludedSm = pdo.ExcludedSm != null ? pdo.ExcludedSm.Select(excludedSm => (UInt32)excludedSm).ToList() : null,
				OsIndexInc = pdo.OSIndexIncSpecified ? pdo.OSIndexInc : null,
			};

			// When Entry is null, PdoEntries is left as the constructor set it.
			if (pdo.Entry != null)
				result.PdoEntries = pdo.Entry.Select(ConvertPdoEntry).ToList();

			return result;
		}

		/// <summary>
		/// SubIndex is parsed as hexadecimal and a missing Index gives 0. Without a DataType,
		/// Datatype and DScale are null and SwapData is numeric 0.
		/// </summary>
		private static EcEsiInfoPdoEntry ConvertPdoEntry(PdoTypeEntry pdoEntry)
		{
			var result = new EcEsiInfoPdoEntry
			{
				Name = ConvertNameType(pdoEntry.Name),
				Index = pdoEntry.Index != null ? EcXmlUtility.ParseHexUInt32(pdoEntry.Index.Value) : 0,
				DependOnSlot = (pdoEntry.Index != null) && pdoEntry.Index.DependOnSlot,
				DependOnSlotGroup = (pdoEntry.Index != null) && pdoEntry.Index.DependOnSlotGroup,
				Subindex = pdoEntry.SubIndex == null ? null : EcXmlUtility.ParseHexUInt32(pdoEntry.SubIndex),
				BitLen = (uint)pdoEntry.BitLen,
				Datatype = (pdoEntry.DataType != null) ? pdoEntry.DataType.Value : null,
				DScale = ((pdoEntry.DataType != null) && pdoEntry.DataType.DScaleSpecified) ?
				EnumHelper<EntryTypeDataTypeDScale>.GetValue(pdoEntry.DataType.DScale) : null,

				SwapData = (EcEsiPdoEntrySwapDataType)
				((pdoEntry.DataType != null) && pdoEntry.DataType.SwapDataSpecified ?
				(UInt32)ConvertSwapDataType(pdoEntry.DataType.SwapData) : 0u),
				Comment = pdoEntry.Comment
			};

			return result;
		}

		/// <summary>
		/// Inverse of the swap mapping above; each of the three XSD values has a case.
		/// </summary>
		private static EcEsiPdoEntrySwapDataType ConvertSwapDataType(EntryTypeDataTypeSwapData swapData)
		{
			switch (swapData)
			{
				case EntryTypeDataTypeSwapData.Swap_HB_LB:
					return EcEsiPdoEntrySwapDataType.ESwapHbLb;
				case EntryTypeDataTypeSwapData.Swap_HW_LW:
					return EcEsiPdoEntrySwapDataType.ESwapHwLw;
				case EntryTypeDataTypeSwapData.Swap_HB_LB_HW_LW:
					return EcEsiPdoEntrySwapDataType.ESwapBoth;
			}

			return EcEsiPdoEntrySwapDataType.ENoSwap; // this can never happen, see above
		}

		/// <summary>
		/// The helper's name for the profile must be integer text, because Int32.Parse throws
		/// FormatException on anything else.
		/// </summary>
		private static Int32 GetProfileIdName(EcEsiInfoProfileNo input)
		{
			return Int32.Parse(EcEsiInfoProfileNoHelper.GetName(input));
		}

		/// <summary>
		/// The number is turned into decimal text and resolved by the helper, with ENoProfile
		/// passed as the starting value.
		/// </summary>
		private static EcEsiInfoProfileNo ConvertEcEsiInfoProfileNo(Int32 value)
		{
			var input = EcEsiInfoProfileNo.ENoProfile;
			return EcEsiInfoProfileNoHelper.Parse(input, value.ToString());
		}

		/// <summary>
		/// The list is enumerated without a null check, so it must be non-null. Only the first
		/// converted Desc name is kept.
		/// </summary>
		private static PropertyType[] ConvertProperties(List<EcEsiInfoOdProperty> properties)
		{
			var result = new List<PropertyType>();

			foreach (EcEsiInfoOdProperty property in properties)
			{
				// A non-null Desc is wrapped in an EcEsiText so the shared ConvertNameType
				// overload can turn it into a NameType array.
				NameType[] tmp = property.Desc != null ? ConvertNameType(new EcEsiText(property.Desc)) : null;

				var item = new PropertyType
				{
					Value = property.Value,
					Desc = (tmp != null) && (tmp.Length != 0) ? tmp[0] : null,
					Name = property.Name
				};

				result.Add(item);
			}

			// An empty list yields null rather than an empty array.
			return result.Count > 0 ? result.ToArray() : null;
		}

		/// <summary>
		/// Unlike the opposite direction, a null array gives an empty list, not null.
		/// </summary>
		private static List<EcEsiInfoOdProperty> ConvertProperties(PropertyType[] properties)
		{
			var result = new List<EcEsiInfoOdProperty>();

			if (properties == null)
				return result;

			foreach (PropertyType property in properties)
			{
				// The single Desc is wrapped in a one-element array so the array-based name
				// conversion can be reused.
				EcEsiText tmp = property.Desc != null ? ConvertNameType(new[] { property.Desc }) : null;

				EcEsiInfoOdProperty item = new EcEsiInfoOdProperty()
				{
					Value = property.Value,
					Desc = EcEsiText.Get(tmp),
					Name = property.Name
				};

				result.Add(item);
			}

			return result;
		}

		/// <summary>
		/// Items and ItemsElementName are parallel arrays: ItemsElementName[i] names the kind of
		/// Items[i]. Data items are cast to byte arrays, and value items are parsed from their text
		/// with ParseHexUInt64. A kind that appears twice overwrites the earlier value, and
		/// unlisted kinds are ignored. Unit is parsed with ParseHexUInt32B.
		/// </summary>
		private EcEsiInfoOdObjectInfo ConvertInfo(ObjectInfoType info)
		{
			var result = new EcEsiInfoOdObjectInfo
			{
				DisplayName = info.DisplayName,
				Unit = EcXmlUtility.ParseHexUInt32B(info.Unit)
			};

			if (info.Items != null)
			{
				for (int i = 0; i < info.Items.Length; i++)
				{
					// Indexing ItemsElementName with the same i assumes it is at least as long as
					// Items.
					switch (info.ItemsElementName[i])
					{
						case ItemsChoiceType1.DefaultData:
							result.DefaultData = (byte[])info.Items[i];
							break;

						case ItemsChoiceType1.DefaultString:
							result.DefaultString = info.Items[i].ToString();
							break;

						case ItemsChoiceType1.DefaultValue:
							result.DefaultValue = EcXmlUtility.ParseHexUInt64(info.Items[i].ToString());
							break;

						case ItemsChoiceType1.MaxData:
							result.MaxData = (byte[])info.Items[i];
							break;

						case ItemsChoiceType1.MaxValue:
							result.MaxValue = EcXmlUtility.ParseHexUInt64(info.Items[i].ToString());
							break;

						case ItemsChoiceType1.MinData:
							result.MinData = (byte[])info.Items[i];
							break;

						case ItemsChoiceType1.MinValue:
							result.MinValue = EcXmlUtility.ParseHexUInt64(info.Items[i].ToString());
							break;

						case ItemsChoiceType1.SubItem:
							var item = info.Items[i] as ObjectInfoTypeSubItem;

							// Inside the for loop, continue moves to the next item, so a SubItem
							// slot holding another object type is skipped.
							if (item == null) continue;

							// The sub item gets the parent info in its constructor, and its own
							// Info is converted by recursion.
							EcEsiInfoOdSubItem subItem = new EcEsiInfoOdSubItem(result)
							{
								Name = item.Name,
								Info = ConvertInfo(item.Info)
							};

							result.SubItems.Add(subItem);
							break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Items are emitted in a fixed order, no matter the order they were read in:
		/// DefaultString, MinData, MaxData, DefaultData, MinValue, MaxValue, DefaultValue, then one
		/// entry per sub item. Numbers are written with ToHexDec, and Unit uses ToString.
		/// </summary>
		private static ObjectInfoType ConvertInfo(EcEsiInfoOdObjectInfo info)
		{
			var result = new ObjectInfoType
			{
				DisplayName = info.DisplayName,

				Unit = info.Unit != null ? info.Unit.ToString() : null
			};

			// Adding to both lists at the same time keeps each choice tag at the same position as
			// its item.
			var choiceTypes = new List<ItemsChoiceType1>();
			var items = new List<object>();

			if (info.DefaultString != null)
			{
				choiceTypes.Add(ItemsChoiceType1.DefaultString);
				items.Add(info.DefaultString);
			}

			if (info.MinData != null)
			{
				choiceTypes.Add(ItemsChoiceType1.MinData);
				items.Add(info.MinData);
			}

			if (info.MaxData != null)
			{
				choiceTypes.Add(ItemsChoiceType1.MaxData);
				items.Add(info.MaxData);
			}

			if (info.DefaultData != null)
			{
				choiceTypes.Add(ItemsChoiceType1.DefaultData);
				items.Add(info.DefaultData);
			}

			if (info.MinValue != null)
			{
				choiceTypes.Add(ItemsChoiceType1.MinValue);
				items.Add(((UInt64)info.MinValue).ToHexDec());
			}

			if (info.MaxValue != null)
			{
				choiceTypes.Add(ItemsChoiceType1.MaxValue);
				items.Add(((UInt64)info.MaxValue).ToHexDec());
			}

			if (info.DefaultValue != null)
			{
				choiceTypes.Add(ItemsChoiceType1.DefaultValue);
				items.Add(((UInt64)info.DefaultValue).ToHexDec());
			}

			// SubItems is enumerated without a null check, so it must be non-null, and each sub
			// item's info is converted by recursion.
			foreach (var subItem in info.SubItems)
			{
				var tmp = new ObjectInfoTypeSubItem
				{
					Name = subItem.Name,
					Info = ConvertInfo(subItem.Info)
				};

				choiceTypes.Add(ItemsChoiceType1.SubItem);
				items.Add(tmp);
			}

			// Both arrays are set even when empty, and they always have equal length.
			result.Items = items.ToArray();
			result.ItemsElementName = choiceTypes.ToArray();

			return result;
		}

		/// <summary>
		/// Returns null for null flags. flags.Access is dereferenced here without a check, so
		/// object flags must carry an Access value. PdoMapping and SafetyMapping count as specified
		/// only when they are non-null and non-zero.
		/// </summary>
		private ObjectTypeFlags ConvertFlags(EcEsiInfoOdFlags flags)
		{
			if (flags == null) return null;

			ObjectTypeFlags result = new ObjectTypeFlags
			{
				Access = new ObjectTypeFlagsAccess
				{
					Value = ConvertAccessFlags(flags.Access.AccessFlags),
					ReadRestrictions = ConvertReadRestrictions(flags.Access.ReadRestrictions),
					WriteRestrictions = ConvertWriteRestrictions(flags.Access.WriteRestrictions)
				},

				Attribute = flags.Attribute != null ? flags.Attribute.ToString() : null,

				Category = ConvertCategory(flags.Category),
				CategorySpecified = flags.Category != null,

				PdoMapping = ConvertPdoMapping(flags.PdoMapping),
				PdoMappingSpecified = flags.PdoMapping != null ? flags.PdoMapping != 0 : false,

				SafetyMapping = ConvertSafetyMapping(flags.SafetyMapping),
				SafetyMappingSpecified = flags.SafetyMapping != null ? flags.SafetyMapping != 0 : false,

				Backup = flags.Backup != null ? Convert.ToInt32(flags.Backup.Value) : 0,
				BackupSpecified = flags.Backup != null,

				SdoAccess = ConvertSdoAccess(flags.SdoAccess),
				SdoAccessSpecified = flags.SdoAccess != null,

				Setting = flags.Setting != null ? Convert.ToInt32(flags.Setting.Value) : 0,
				SettingSpecified = flags.Setting != null
			};

			return result;
		}

		/// <summary>
		/// Same mapping as ConvertFlags but into the sub-item XSD type, with no SdoAccess. The
		/// Access element is created only when flags.Access is non-null.
		/// </summary>
		private SubItemTypeFlags ConvertFlagsSub(EcEsiInfoOdFlags flags)
		{
			if (flags == null) return null;

			SubItemTypeFlags result = new SubItemTypeFlags()
			{
				Attribute = flags.Attribute != null ? flags.Attribute.ToString() : null,
				Category = ConvertCategorySub(flags.Category),
				CategorySpecified = flags.Category != null,
				PdoMapping = ConvertPdoMappingSub(flags.PdoMapping),
				PdoMappingSpecified = flags.PdoMapping != null ? flags.PdoMapping != 0 : false,
				SafetyMapping = ConvertSafetyMappingSub(flags.SafetyMapping),
				SafetyMappingSpecified = flags.SafetyMapping != null ? flags.SafetyMapping != 0 : false,
				Backup = flags.Backup != null ? Convert.ToInt32(flags.Backup.Value) : 0,
				BackupSpecified = flags.Backup != null,
				Setting = flags.Setting != null ? Convert.ToInt32(flags.Setting.Value) : 0,
				SettingSpecified = flags.Setting != null
			};

			if (flags.Access != null)
			{
				result.Access = new SubItemTypeFlagsAccess
				{
					Value = ConvertAccessFlags(flags.Access.AccessFlags),
					ReadRestrictions = ConvertReadRestrictions(flags.Access.ReadRestrictions),
					WriteRestrictions = ConvertWriteRestrictions(flags.Access.WriteRestrictions)
				};
			}

			return result;
		}

		#endregion
	}
}
