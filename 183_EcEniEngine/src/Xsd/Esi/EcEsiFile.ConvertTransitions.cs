/*
 * Translates between the schema-generated XML classes and the engine's own ESI model in both
 * directions. It reads EoE, CoE and SoE mailbox init commands into model lists, converts
 * transition sets each way, writes object dictionary data types and language texts back into
 * schema form, and maps the revision-check and FMMU enums. Each init-command reader hands its
 * command's transition array to the matching array-to-list overload, while the list-to-array
 * overloads go the other way. None of the shown methods reads or writes instance state, so they
 * can be called in any order. Where a value has no match, transition lists drop it and the enum
 * switches fall back to a default.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using EcEniEngine.Xml.Esi;
using EcEniEngine.Xsd.Generated;

// ReSharper disable once CheckNamespace
namespace EcEniEngine.Xsd.Esi
{
	public partial class EcEsiFile
	{
		#region Init command and transition conversions

		/// <summary>
		/// Returns null for a null input but an empty list for an empty array, so callers can tell
		/// a missing element from an empty one. Output order follows the input array one to one.
		/// </summary>
		private List<EcEsiInfoEoeInitCommand> ConvertEoeInitCmds(DeviceTypeMailboxEoEInitCmd[] initCmds)
		{
			if (initCmds == null)
				return null;

			var cmds = new List<EcEsiInfoEoeInitCommand>();
			foreach (var c in initCmds)
			{
				// The frame type is a plain numeric cast, so both enums must keep matching
				// underlying values. The transition array is passed straight to the array-to-list
				// overload, which loops over it.
				var cmd = new EcEsiInfoEoeInitCommand
				{
					Comment = c.Comment,
					Data = c.Data,
					EsiEoeFrameType = (EEsiEoeFrameType)c.Type,
					Transition = ConvertTransitionEoe(c.Transition),
				};
				cmds.Add(cmd);
			}
			return cmds;
		}

		/// <summary>
		/// Handles null and order like the EoE reader. Index and SubIndex arrive as strings and are
		/// turned into numbers with EcXmlUtility.ParseHexUInt32.
		/// </summary>
		private List <EcEsiInfoCoeInitCommand> ConvertCoeInitCmds(DeviceTypeMailboxCoEInitCmd[] initCmds)
		{
			if (initCmds == null)
				return null;

			var cmds = new List<EcEsiInfoCoeInitCommand>();
			foreach (var c in initCmds)
			{
				// Data is read through its Value member, so the schema's Data element must be
				// present on every CoE command.
				var cmd = new EcEsiInfoCoeInitCommand
				{
					Index = EcXmlUtility.ParseHexUInt32(c.Index),
					SubIndex = EcXmlUtility.ParseHexUInt32(c.SubIndex),
					CompleteAccess = c.CompleteAccess,
					Comment = c.Comment,
					Data = c.Data.Value,
					Fixed = c.Fixed,
					Transition = ConvertTransitionCoe(c.Transition),
				};
				cmds.Add(cmd);
			}
			return cmds;
		}

		/// <summary>
		/// Handles null and order like the EoE reader. Channel and IDN are widened with unchecked
		/// casts to uint.
		/// </summary>
		private List<EcEsiInfoSoeInitCommand> ConvertSoeInitCmds(DeviceTypeMailboxSoEInitCmd[] initCmds)
		{
			if (initCmds == null)
				return null;

			var cmds = new List<EcEsiInfoSoeInitCommand>();
			foreach (var c in initCmds)
			{
				var cmd = new EcEsiInfoSoeInitCommand
				{
					Comment = c.Comment,
					Data = c.Data,
					Chn = (uint)c.Chn,
					Idn = (uint)c.IDN,
					Transition = ConvertTransitionSoe(c.Transition),
				};
				cmds.Add(cmd);
			}

			return cmds;
		}

		// ---------------------------------------------------------------------------------------------

		private DeviceTypeMailboxEoEInitCmdTransition[] ConvertTransitionEoe(List<EcEsiTransitionType> transistions)
		{
			// Maps the six model transitions by name (IP, PS, SO, SP, OP, OS) into the schema
			// enum. Any other model value matches no case and is left out, so the result can be
			// shorter than the input. Order and duplicates are kept, so [EPs, ESo, EPs] becomes
			// [PS, SO, PS].
			var trs = new List<DeviceTypeMailboxEoEInitCmdTransition>();
			foreach (var t in transistions)
			{
				switch (t)
				{
					case EcEsiTransitionType.EIp:
						trs.Add(DeviceTypeMailboxEoEInitCmdTransition.IP);
						break;
					case EcEsiTransitionType.EPs:
						trs.Add(DeviceTypeMailboxEoEInitCmdTransition.PS);
						break;
					case EcEsiTransitionType.ESo:
						trs.Add(DeviceTypeMailboxEoEInitCmdTransition.SO);
						break;
					case EcEsiTransitionType.ESp:
						trs.Add(DeviceTypeMailboxEoEInitCmdTransition.SP);
						break;
					case EcEsiTransitionType.EOp:
						trs.Add(DeviceTypeMailboxEoEInitCmdTransition.OP);
						break;
					case EcEsiTransitionType.EOs:
						trs.Add(DeviceTypeMailboxEoEInitCmdTransition.OS);
						break;
				}
			}
			return trs.ToArray();
		}

		private DeviceTypeMailboxSoEInitCmdTransition[] ConvertTransitionSoe(List<EcEsiTransitionType> transistions)
		{
			// Same one-to-one mapping as the EoE version, but into the SoE schema enum. Values
			// outside the six named cases are dropped.
			var trs = new List<DeviceTypeMailboxSoEInitCmdTransition>();
			foreach (var t in transistions)
			{
				switch (t)
				{
					case EcEsiTransitionType.EIp:
						trs.Add(DeviceTypeMailboxSoEInitCmdTransition.IP);
						break;
					case EcEsiTransitionType.EPs:
						trs.Add(DeviceTypeMailboxSoEInitCmdTransition.PS);
						break;
					case EcEsiTransitionType.ESo:
						trs.Add(DeviceTypeMailboxSoEInitCmdTransition.SO);
						break;
					case EcEsiTransitionType.ESp:
						trs.Add(DeviceTypeMailboxSoEInitCmdTransition.SP);
						break;
					case EcEsiTransitionType.EOp:
						trs.Add(DeviceTypeMailboxSoEInitCmdTransition.OP);
						break;
					case EcEsiTransitionType.EOs:
						trs.Add(DeviceTypeMailboxSoEInitCmdTransition.OS);
						break;
				}
			}
			return trs.ToArray();
		}

		private static DeviceTypeMailboxCoEInitCmdTransition[] ConvertTransitionCoe(List<EcEsiTransitionType> transistions)
		{
			// CoE device variant. It is static, unlike the EoE, SoE and module versions, so it can
			// be called from static contexts.
			var trs = new List<DeviceTypeMailboxCoEInitCmdTransition>();
			foreach (var t in transistions)
			{
				switch (t)
				{
					case EcEsiTransitionType.EIp:
						trs.Add(DeviceTypeMailboxCoEInitCmdTransition.IP);
						break;
					case EcEsiTransitionType.EPs:
						trs.Add(DeviceTypeMailboxCoEInitCmdTransition.PS);
						break;
					case EcEsiTransitionType.ESo:
						trs.Add(DeviceTypeMailboxCoEInitCmdTransition.SO);
						break;
					case EcEsiTransitionType.ESp:
						trs.Add(DeviceTypeMailboxCoEInitCmdTransition.SP);
						break;
					case EcEsiTransitionType.EOp:
						trs.Add(DeviceTypeMailboxCoEInitCmdTransition.OP);
						break;
					case EcEsiTransitionType.EOs:
						trs.Add(DeviceTypeMailboxCoEInitCmdTransition.OS);
						break;
				}
			}
			return trs.ToArray();
		}

		private ModuleTypeMailboxCoEInitCmdTransition[] ConvertTransitionCoeModule(List<EcEsiTransitionType> transistions)
		{
			// Module-level CoE variant. It writes the separate ModuleType transition enum that the
			// schema uses for module mailboxes.
			var trs = new List<ModuleTypeMailboxCoEInitCmdTransition>();
			foreach (EcEsiTransitionType t in transistions)
			{
				switch (t)
				{
					case EcEsiTransitionType.EIp:
						trs.Add(ModuleTypeMailboxCoEInitCmdTransition.IP);
						break;
					case EcEsiTransitionType.EPs:
						trs.Add(ModuleTypeMailboxCoEInitCmdTransition.PS);
						break;
					case EcEsiTransitionType.ESo:
						trs.Add(ModuleTypeMailboxCoEInitCmdTransition.SO);
						break;
					case EcEsiTransitionType.ESp:
						trs.Add(ModuleTypeMailboxCoEInitCmdTransition.SP);
						break;
					case EcEsiTransitionType.EOp:
						trs.Add(ModuleTypeMailboxCoEInitCmdTransition.OP);
						break;
					case EcEsiTransitionType.EOs:
						trs.Add(ModuleTypeMailboxCoEInitCmdTransition.OS);
						break;
				}
			}
			return trs.ToArray();
		}

		private static DeviceTypeMailboxAoEInitCmdTransition[] ConvertTransitionAoe(List<EcEsiTransitionType> transistions)
		{
			// AoE variant. No AoE init-command reader appears alongside it, but it follows the
			// same drop-unknown rule.
			var trs = new List<DeviceTypeMailboxAoEInitCmdTransition>();
			foreach (var t in transistions)
			{
				switch (t)
				{
					case EcEsiTransitionType.EIp:
						trs.Add(DeviceTypeMailboxAoEInitCmdTransition.IP);
						break;
					case EcEsiTransitionType.EPs:
						trs.Add(DeviceTypeMailboxAoEInitCmdTransition.PS);
						break;
					case EcEsiTransitionType.ESo:
						trs.Add(DeviceTypeMailboxAoEInitCmdTransition.SO);
						break;
					case EcEsiTransitionType.ESp:
						trs.Add(DeviceTypeMailboxAoEInitCmdTransition.SP);
						break;
					case EcEsiTransitionType.EOp:
						trs.Add(DeviceTypeMailboxAoEInitCmdTransition.OP);
						break;
					case EcEsiTransitionType.EOs:
						trs.Add(DeviceTypeMailboxAoEInitCmdTransition.OS);
						break;
				}
			}
			return trs.ToArray();
		}
		#endregion

		#region Transition, data type and name conversions

		private static List<EcEsiTransitionType> ConvertTransitionCoe(DeviceTypeMailboxCoEInitCmdTransition[] transistions)
		{
			// Reverse direction: schema CoE transitions go into a model list. It shares its name
			// with the list-to-array method and is chosen by parameter type. Unmatched values are
			// skipped, and the returned list is never null for a non-null input.
			var lst = new List<EcEsiTransitionType>();
			foreach (var t in transistions)
			{
				switch (t)
				{
					case DeviceTypeMailboxCoEInitCmdTransition.IP:
						lst.Add(EcEsiTransitionType.EIp);
						break;
					case DeviceTypeMailboxCoEInitCmdTransition.PS:
						lst.Add(EcEsiTransitionType.EPs);
						break;
					case DeviceTypeMailboxCoEInitCmdTransition.SO:
						lst.Add(EcEsiTransitionType.ESo);
						break;
					case DeviceTypeMailboxCoEInitCmdTransition.SP:
						lst.Add(EcEsiTransitionType.ESp);
						break;
					case DeviceTypeMailboxCoEInitCmdTransition.OP:
						lst.Add(EcEsiTransitionType.EOp);
						break;
					case DeviceTypeMailboxCoEInitCmdTransition.OS:
						lst.Add(EcEsiTransitionType.EOs);
						break;
				}
			}
			return lst;
		}

		private List<EcEsiTransitionType> ConvertTransitionCoeModule(ModuleTypeMailboxCoEInitCmdTransition[] transistions)
		{
			// Module CoE counterpart of the method above. It keeps input order and duplicates.
			var lst = new List<EcEsiTransitionType>();
			foreach (var t in transistions)
			{
				switch (t)
				{
					case ModuleTypeMailboxCoEInitCmdTransition.IP:
						lst.Add(EcEsiTransitionType.EIp);
						break;
					case ModuleTypeMailboxCoEInitCmdTransition.PS:
						lst.Add(EcEsiTransitionType.EPs);
						break;
					case ModuleTypeMailboxCoEInitCmdTransition.SO:
						lst.Add(EcEsiTransitionType.ESo);
						break;
					case ModuleTypeMailboxCoEInitCmdTransition.SP:
						lst.Add(EcEsiTransitionType.ESp);
						break;
					case ModuleTypeMailboxCoEInitCmdTransition.OP:
						lst.Add(EcEsiTransitionType.EOp);
						break;
					case ModuleTypeMailboxCoEInitCmdTransition.OS:
						lst.Add(EcEsiTransitionType.EOs);
						break;
				}
			}
			return lst;
		}

		private List<EcEsiTransitionType> ConvertTransitionSoe(DeviceTypeMailboxSoEInitCmdTransition[] transistions)
		{
			// Reverse SoE mapping. ConvertSoeInitCmds uses it to fill each command's Transition
			// list.
			var lst = new List<EcEsiTransitionType>();
			foreach (var t in transistions)
			{
				switch (t)
				{
					case DeviceTypeMailboxSoEInitCmdTransition.IP:
						lst.Add(EcEsiTransitionType.EIp);
						break;
					case DeviceTypeMailboxSoEInitCmdTransition.PS:
						lst.Add(EcEsiTransitionType.EPs);
						break;
					case DeviceTypeMailboxSoEInitCmdTransition.SO:
						lst.Add(EcEsiTransitionType.ESo);
						break;
					case DeviceTypeMailboxSoEInitCmdTransition.SP:
						lst.Add(EcEsiTransitionType.ESp);
						break;
					case DeviceTypeMailboxSoEInitCmdTransition.OP:
						lst.Add(EcEsiTransitionType.EOp);
						break;
					case DeviceTypeMailboxSoEInitCmdTransition.OS:
						lst.Add(EcEsiTransitionType.EOs);
						break;
				}
			}
			return lst;
		}

		private List<EcEsiTransitionType> ConvertTransitionEoe(DeviceTypeMailboxEoEInitCmdTransition[] transistions)
		{
			// Reverse EoE mapping. ConvertEoeInitCmds uses it to fill each command's Transition
			// list.
			var lst = new List<EcEsiTransitionType>();
			foreach (var t in transistions)
			{
				switch (t)
				{
					case DeviceTypeMailboxEoEInitCmdTransition.IP:
						lst.Add(EcEsiTransitionType.EIp);
						break;
					case DeviceTypeMailboxEoEInitCmdTransition.PS:
						lst.Add(EcEsiTransitionType.EPs);
						break;
					case DeviceTypeMailboxEoEInitCmdTransition.SO:
						lst.Add(EcEsiTransitionType.ESo);
						break;
					case DeviceTypeMailboxEoEInitCmdTransition.SP:
						lst.Add(EcEsiTransitionType.ESp);
						break;
					case DeviceTypeMailboxEoEInitCmdTransition.OP:
						lst.Add(EcEsiTransitionType.EOp);
						break;
					case DeviceTypeMailboxEoEInitCmdTransition.OS:
						lst.Add(EcEsiTransitionType.EOs);
						break;
				}
			}
			return lst;
		}

		private static List<EcEsiTransitionType> ConvertTransitionAoe(DeviceTypeMailboxAoEInitCmdTransition[] transistions)
		{
			// Reverse AoE mapping with the same six cases. Any other value is ignored.
			var lst = new List<EcEsiTransitionType>();
			foreach (var t in transistions)
			{
				switch (t)
				{
					case DeviceTypeMailboxAoEInitCmdTransition.IP:
						lst.Add(EcEsiTransitionType.EIp);
						break;
					case DeviceTypeMailboxAoEInitCmdTransition.PS:
						lst.Add(EcEsiTransitionType.EPs);
						break;
					case DeviceTypeMailboxAoEInitCmdTransition.SO:
						lst.Add(EcEsiTransitionType.ESo);
						break;
					case DeviceTypeMailboxAoEInitCmdTransition.SP:
						lst.Add(EcEsiTransitionType.ESp);
						break;
					case DeviceTypeMailboxAoEInitCmdTransition.OP:
						lst.Add(EcEsiTransitionType.EOp);
						break;
					case DeviceTypeMailboxAoEInitCmdTransition.OS:
						lst.Add(EcEsiTransitionType.EOs);
						break;
				}
			}
			return lst;
		}

		// --------------------------------------------------------------------------------------------------------------

		private DataTypeType ConvertDataType(EcEsiInfoOdDataType dataType)
		{
			// Builds the schema DataTypeType shared by every kind of data type. Convert.ToInt32
			// throws OverflowException if BitSize is outside the int range.
			var dt = new DataTypeType
			{
				BitSize = System.Convert.ToInt32(dataType.BitSize),
				Name = dataType.Name,
				Properties = ConvertProperties(dataType.Properties),
			};

			// An array
			var arr = dataType as EcEsiInfoOdDataTypeArray;
			// The array, enum and complex checks are separate ifs, not else-ifs. If a type matched
			// more than one, the last matching block would overwrite Items.
			if (arr != null)
			{
				dt.BaseType = arr.BaseTypeName;
				var dims = new List<object>();
				// Each dimension becomes an ArrayInfoType with element count and lower bound
				// written as strings. An array with two dimensions yields two entries in Items.
				foreach (var d in arr.Dim)
				{
					var ai = new ArrayInfoType
					{
						Elements = d.Elements.ToString(),
						LBound = d.LBound.ToString(),
					};
					dims.Add(ai);
				}

				// Items is an object array because the schema lets it hold array, enum or subitem
				// entries.
				dt.Items = dims.ToArray();
			}

			// An enum
			var en = dataType as EcEsiInfoOdDataTypeEnum;
			// Enum constants carry their multilingual text through ConvertNameType and their
			// numeric value as a string.
			if (en != null)
			{
				dt.BaseType = en.BaseTypeName;
				var dims = new List<object>();
				foreach (var c in en.Constants)
				{
					var ei = new EnumInfoType
					{
						Text = ConvertNameType(c.Text),
						Enum = c.Enum.ToString(),
					};
					dims.Add(ei);
				}

				dt.Items = dims.ToArray();
			}

			var comp = dataType as EcEsiInfoOdDataTypeComplex;
			// Unlike arrays and enums, complex types set no BaseType and only fill Items with
			// subitems.
			if (comp != null)
			{
				// A complex type, so fill the subitems
				var subs = new List<object>();
				// SubItems is iterated as key-value pairs, and only each Value is used, so the
				// output follows the collection's enumeration order.
				foreach (var subitem in comp.SubItems)
				{
					// A missing SubIndex is written as null so the attribute can be left out.
					// BitSize and BitOffs are narrowed with unchecked casts to int.
					var si = new SubItemType
					{
						SubIdx = (subitem.Value.SubIndex.HasValue == false) ? null : subitem.Value.SubIndex.Value.ToString(),
						Name = subitem.Value.Name,
						Type = subitem.Value.TypeName,
						BitSize = (int)subitem.Value.BitSize,
						BitOffs = (int)subitem.Value.BitOffs,
						Flags = ConvertFlagsSub(subitem.Value.Flags),
					};
					subs.Add(si);
				}
				dt.Items = subs.ToArray();
			}
			return dt;
		}

		/// <summary>
		/// Returns null for both null and empty input, so an empty name list does not become an
		/// empty text object. Each entry is stored in the text under its LcId.
		/// </summary>
		private static EcEsiText ConvertNameType(NameType[] nameTypes)
		{
			if ( nameTypes == null || nameTypes.Length == 0)
				return null;

			var txt = new EcEsiText();
			foreach (var nt in nameTypes)
			{
				txt.Set(nt.Value, nt.LcId);
			}

			return txt;
		}

		/// <summary>
		/// Writes one NameType per language in text.Languages, with the locale id turned into a
		/// string. A null text gives null, not an empty array.
		/// </summary>
		private static NameType[] ConvertNameType(EcEsiText text)
		{
			if (text == null)
				return null;

			var nts = new List<NameType>();
			foreach (var l in text.Languages)
			{
				var nt = new NameType
				{
					LcId = l.LcId.ToString(),
					Value = l.Text,
				};
				nts.Add(nt);
			}
			return nts.ToArray();
		}

		#endregion

		#region General conversions

		/// <summary>
		/// Maps each of the six schema revision-check values to its model counterpart. Anything
		/// else, including NONE, becomes ENone.
		/// </summary>
		internal static EcEsiVersionCheckType ConvertCheckType(DeviceTypeTypeCheckRevisionNo checkType)
		{
			switch (checkType)
			{
				case DeviceTypeTypeCheckRevisionNo.EQ: return EcEsiVersionCheckType.EEq;
				case DeviceTypeTypeCheckRevisionNo.HW_EQ: return EcEsiVersionCheckType.EHwEq;
				case DeviceTypeTypeCheckRevisionNo.LW_EQ: return EcEsiVersionCheckType.ELwEq;
				case DeviceTypeTypeCheckRevisionNo.EQ_OR_G: return EcEsiVersionCheckType.EEqOrG;
				case DeviceTypeTypeCheckRevisionNo.LW_EQ_HW_EQ_OR_G: return EcEsiVersionCheckType.ELwEqHwEqOrG;
				case DeviceTypeTypeCheckRevisionNo.HW_EQ_LW_EQ_OR_G: return EcEsiVersionCheckType.EHwEqLwEqOrG;
				default:
					return EcEsiVersionCheckType.ENone;
			}
		}

		/// <summary>
		/// Inverse of the method above. ENone and any value not listed become NONE, so the round
		/// trip keeps all seven values.
		/// </summary>
		internal static DeviceTypeTypeCheckRevisionNo ConvertCheckType(EcEsiVersionCheckType checkType)
		{
			switch (checkType)
			{
				case EcEsiVersionCheckType.EEq: return DeviceTypeTypeCheckRevisionNo.EQ;
				case EcEsiVersionCheckType.EHwEq: return DeviceTypeTypeCheckRevisionNo.HW_EQ;
				case EcEsiVersionCheckType.ELwEq: return DeviceTypeTypeCheckRevisionNo.LW_EQ;
				case EcEsiVersionCheckType.EEqOrG: return DeviceTypeTypeCheckRevisionNo.EQ_OR_G;
				case EcEsiVersionCheckType.ELwEqHwEqOrG: return DeviceTypeTypeCheckRevisionNo.LW_EQ_HW_EQ_OR_G;
				case EcEsiVersionCheckType.EHwEqLwEqOrG: return DeviceTypeTypeCheckRevisionNo.HW_EQ_LW_EQ_OR_G;
				default:
					return DeviceTypeTypeCheckRevisionNo.NONE;
			}
		}

		/// <summary>
		/// Produces the FMMU type string for output. Any value other than the three listed gives
		/// "Undefined". Note the mixed casing of "MBoxState", which differs from the enum name.
		/// </summary>
		private static string ConvertFmmuType(EcEsiFmmuType input)
		{
			switch (input)
			{
				case EcEsiFmmuType.EOutputs:  return ("Outputs");
				case EcEsiFmmuType.EInputs:   return ("Inputs");
				case EcEsiFmmuType.EMboxstate: return ("MBoxState");
				default:
					return ("Undefined");
			}
		}
		#endregion

	}
}
