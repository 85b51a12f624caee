/*
 * Converts the flag sections of object-dictionary entries and their sub items between the
 * XSD-generated serialization types (ObjectTypeFlags, SubItemTypeFlags and their enums) and the
 * engine's EcEsiInfoOd model, in both directions. ConvertFlags and ConvertFlagsSub build an
 * EcEsiInfoOdFlags field by field and hand each value to a small per-enum helper. Optional values
 * are converted only when the matching XmlSerializer *Specified flag is set, and are otherwise
 * left null. ConvertFlags always builds Access from flags.Access, while ConvertFlagsSub builds it
 * only when Access is not null. The reverse helpers map model values back to generated enums with
 * a fixed fallback for null or unlisted input, so letter case, letter order and ENone do not
 * survive a round trip.
 */
using EcEniEngine.Xml;
using EcEniEngine.Xml.Esi;
using EcEniEngine.Xsd.Generated;
using System;
using System.Xml.Serialization;

namespace EcEniEngine.Xsd.Esi
{
	public partial class EcEsiFile
	{
		/// <summary>
		/// Converts flags.
		/// </summary>
		/// <param name="flags">The flags.</param>
		private EcEsiInfoOdFlags ConvertFlags(ObjectTypeFlags flags)
		{
			// Check param
			if (flags == null)
				return null;

			// Convert
			EcEsiInfoOdFlags objectflags = new EcEsiInfoOdFlags
			{
				Access = new EcEsiInfoOdAccess
				{
					AccessFlags = this.ConvertAccessFlags(flags.Access.Value),
					ReadRestrictions = this.ConvertReadRestrictions(flags.Access.ReadRestrictions),
					WriteRestrictions =
						 this.ConvertWriteRestrictions(flags.Access.WriteRestrictions)
				},
				Category = flags.CategorySpecified ? this.ConvertCategory(flags.Category) : null,
				PdoMapping = flags.PdoMappingSpecified ? this.ConvertPdoMapping(flags.PdoMapping) : null,
				SafetyMapping = flags.SafetyMappingSpecified ? this.ConvertSafetyMapping(flags.SafetyMapping) : null,
				Backup = flags.BackupSpecified ? Convert.ToBoolean(flags.Backup) : null,
				Setting = flags.SettingSpecified ? Convert.ToBoolean(flags.Setting) : null,
				Attribute = flags.Attribute != null ? Convert.ToUInt32(flags.Attribute) : null,
				SdoAccess = flags.SdoAccessSpecified ? this.ConvertSdoAccess(flags.SdoAccess) : null
			};

			// Done
			return objectflags;
		}

		/// <summary>
		/// Converts flags for a sub item.
		/// </summary>
		/// <param name="flags">The flags.</param>
		private EcEsiInfoOdFlags ConvertFlagsSub(SubItemTypeFlags flags)
		{
			// Check param
			if (flags == null)
				return null;

			// Convert
			EcEsiInfoOdFlags objectflags = new EcEsiInfoOdFlags
			{
				Category = flags.CategorySpecified ? ConvertCategorySub(flags.Category) : null,
				PdoMapping = flags.PdoMappingSpecified ? this.ConvertPdoMappingSub(flags.PdoMapping) : null,
				SafetyMapping = flags.SafetyMappingSpecified ? this.ConvertSafetyMappingSub(flags.SafetyMapping) : null,
				Backup = flags.BackupSpecified ? Convert.ToBoolean(flags.Backup) : null,
				Setting = flags.SettingSpecified ? Convert.ToBoolean(flags.Setting) : null,
				Attribute = flags.Attribute != null ? Convert.ToUInt32(flags.Attribute) : null
			};

			// Have access?
			if (flags.Access != null)
			{
				// Store
				objectflags.Access = new EcEsiInfoOdAccess
				{
					AccessFlags = this.ConvertAccessFlags(flags.Access.Value),
					ReadRestrictions = this.ConvertReadRestrictions(flags.Access.ReadRestrictions),
					WriteRestrictions = this.ConvertWriteRestrictions(flags.Access.WriteRestrictions)
				};
			}

			// Done
			return objectflags;
		}

		/// <summary>
		/// Converts PDO mapping flags.
		/// </summary>
		/// <param name="pdoMapping">The PDO mapping.</param>
		private EcEsiInfoOdPdoMapping? ConvertPdoMapping(ObjectTypeFlagsPdoMapping pdoMapping)
		{
			// Convert
			switch (pdoMapping)
			{
				// Lower- and upper-case letters give the same model value, so case is dropped on
				// import: r and R both become ERxPdo.
				case ObjectTypeFlagsPdoMapping.r:
					return EcEsiInfoOdPdoMapping.ERxPdo;

				case ObjectTypeFlagsPdoMapping.R:
					return EcEsiInfoOdPdoMapping.ERxPdo;

				case ObjectTypeFlagsPdoMapping.t:
					return EcEsiInfoOdPdoMapping.ETxPdo;

				case ObjectTypeFlagsPdoMapping.T:
					return EcEsiInfoOdPdoMapping.ETxPdo;

				// Both letter orders in either case (tr, TR, rt, RT) collapse into the single
				// value ETxOrRxPdo.
				case ObjectTypeFlagsPdoMapping.tr:
					return EcEsiInfoOdPdoMapping.ETxOrRxPdo;

				case ObjectTypeFlagsPdoMapping.TR:
					return EcEsiInfoOdPdoMapping.ETxOrRxPdo;

				case ObjectTypeFlagsPdoMapping.rt:
					return EcEsiInfoOdPdoMapping.ETxOrRxPdo;

				case ObjectTypeFlagsPdoMapping.RT:
					return EcEsiInfoOdPdoMapping.ETxOrRxPdo;

				// Any other generated value yields ENone rather than null. Null comes only from
				// ConvertFlags, when PdoMappingSpecified is false.
				default:
					return EcEsiInfoOdPdoMapping.ENone;
			}
		}

		/// <summary>
		/// Converts PDO mapping flags.
		/// </summary>
		/// <param name="pdoMapping">The PDO mapping.</param>
		private EcEsiInfoOdPdoMapping? ConvertPdoMappingSub(SubItemTypeFlagsPdoMapping pdoMapping)
		{
			// Convert
			switch (pdoMapping)
			{
				// Same table as the object-level ConvertPdoMapping, applied to the sub-item enum,
				// so both tables give the same model values for the same letters.
				case SubItemTypeFlagsPdoMapping.r:
					return EcEsiInfoOdPdoMapping.ERxPdo;

				case SubItemTypeFlagsPdoMapping.R:
					return EcEsiInfoOdPdoMapping.ERxPdo;

				case SubItemTypeFlagsPdoMapping.t:
					return EcEsiInfoOdPdoMapping.ETxPdo;

				case SubItemTypeFlagsPdoMapping.T:
					return EcEsiInfoOdPdoMapping.ETxPdo;

				case SubItemTypeFlagsPdoMapping.tr:
					return EcEsiInfoOdPdoMapping.ETxOrRxPdo;

				case SubItemTypeFlagsPdoMapping.TR:
					return EcEsiInfoOdPdoMapping.ETxOrRxPdo;

				case SubItemTypeFlagsPdoMapping.rt:
					return EcEsiInfoOdPdoMapping.ETxOrRxPdo;

				case SubItemTypeFlagsPdoMapping.RT:
					return EcEsiInfoOdPdoMapping.ETxOrRxPdo;

				default:
					return EcEsiInfoOdPdoMapping.ENone;
			}
		}

		/// <summary>
		/// Converts PDO mapping flags.
		/// </summary>
		/// <param name="pdoMapping">The PDO mapping.</param>
		private ObjectTypeFlagsPdoMapping ConvertPdoMapping(EcEsiInfoOdPdoMapping? pdoMapping)
		{
			// Convert
			switch (pdoMapping)
			{
				// Export always writes the lower-case letter, so an entry read as R is written
				// back as r.
				case EcEsiInfoOdPdoMapping.ERxPdo:
					return ObjectTypeFlagsPdoMapping.r;

				case EcEsiInfoOdPdoMapping.ETxPdo:
					return ObjectTypeFlagsPdoMapping.t;

				// ETxOrRxPdo is written as rt and never as tr.
				case EcEsiInfoOdPdoMapping.ETxOrRxPdo:
					return ObjectTypeFlagsPdoMapping.rt;

				// ENone, null and any unlisted value also become rt. For example, an entry
				// imported with an unlisted mapping gets ENone on the way in and rt on the way
				// out.
				default:
					return ObjectTypeFlagsPdoMapping.rt;
			}
		}

		/// <summary>
		/// Converts PDO mapping flags.
		/// </summary>
		/// <param name="pdoMapping">The PDO mapping.</param>
		private SubItemTypeFlagsPdoMapping ConvertPdoMappingSub(EcEsiInfoOdPdoMapping? pdoMapping)
		{
			// Convert
			switch (pdoMapping)
			{
				// Sub-item mirror of the object-level export, with the same lower-case output and
				// the same rt fallback.
				case EcEsiInfoOdPdoMapping.ERxPdo:
					return SubItemTypeFlagsPdoMapping.r;

				case EcEsiInfoOdPdoMapping.ETxPdo:
					return SubItemTypeFlagsPdoMapping.t;

				case EcEsiInfoOdPdoMapping.ETxOrRxPdo:
					return SubItemTypeFlagsPdoMapping.rt;

				default:
					return SubItemTypeFlagsPdoMapping.rt;
			}
		}

		/// <summary>
		/// Converts safety mapping flags.
		/// </summary>
		/// <param name="safetyMapping">The safety mapping.</param>
		private EcEsiInfoOdSafetyMapping? ConvertSafetyMapping(
			 ObjectTypeFlagsSafetyMapping safetyMapping)
		{
			// Convert
			switch (safetyMapping)
			{
				// As with PDO mapping, case is dropped: si and SI both give ESafetyInputs.
				case ObjectTypeFlagsSafetyMapping.si:
					return EcEsiInfoOdSafetyMapping.ESafetyInputs;

				case ObjectTypeFlagsSafetyMapping.SI:
					return EcEsiInfoOdSafetyMapping.ESafetyInputs;

				case ObjectTypeFlagsSafetyMapping.so:
					return EcEsiInfoOdSafetyMapping.ESafetyOutputs;

				case ObjectTypeFlagsSafetyMapping.SO:
					return EcEsiInfoOdSafetyMapping.ESafetyOutputs;

				// sio/SIO is a separate value from si and so, not a combination of the two
				// results.
				case ObjectTypeFlagsSafetyMapping.sio:
					return EcEsiInfoOdSafetyMapping.ESafetyInputOrOutput;

				case ObjectTypeFlagsSafetyMapping.SIO:
					return EcEsiInfoOdSafetyMapping.ESafetyInputOrOutput;

				case ObjectTypeFlagsSafetyMapping.sp:
					return EcEsiInfoOdSafetyMapping.ESafetyParameterSet;

				case ObjectTypeFlagsSafetyMapping.SP:
					return EcEsiInfoOdSafetyMapping.ESafetyParameterSet;

				// Unlisted generated values give ENone rather than null.
				default:
					return EcEsiInfoOdSafetyMapping.ENone;
			}
		}

		/// <summary>
		/// Converts safety mapping flags.
		/// </summary>
		/// <param name="safetyMapping">The safety mapping.</param>
		private EcEsiInfoOdSafetyMapping? ConvertSafetyMappingSub(
			 SubItemTypeFlagsSafetyMapping safetyMapping)
		{
			// Convert
			switch (safetyMapping)
			{
				// Sub-item copy of the object-level safety table, giving the same model values for
				// the same letters.
				case SubItemTypeFlagsSafetyMapping.si:
					return EcEsiInfoOdSafetyMapping.ESafetyInputs;

				case SubItemTypeFlagsSafetyMapping.SI:
					return EcEsiInfoOdSafetyMapping.ESafetyInputs;

				case SubItemTypeFlagsSafetyMapping.so:
					return EcEsiInfoOdSafetyMapping.ESafetyOutputs;

				case SubItemTypeFlagsSafetyMapping.SO:
					return EcEsiInfoOdSafetyMapping.ESafetyOutputs;

				case SubItemTypeFlagsSafetyMapping.sio:
					return EcEsiInfoOdSafetyMapping.ESafetyInputOrOutput;

				case SubItemTypeFlagsSafetyMapping.SIO:
					return EcEsiInfoOdSafetyMapping.ESafetyInputOrOutput;

				case SubItemTypeFlagsSafetyMapping.sp:
					return EcEsiInfoOdSafetyMapping.ESafetyParameterSet;

				case SubItemTypeFlagsSafetyMapping.SP:
					return EcEsiInfoOdSafetyMapping.ESafetyParameterSet;

				default:
					return EcEsiInfoOdSafetyMapping.ENone;
			}
		}

		/// <summary>
		/// Converts safety mapping flags.
		/// </summary>
		/// <param name="safetyMapping">The safety mapping.</param>
		internal static ObjectTypeFlagsSafetyMapping ConvertSafetyMapping(
			 EcEsiInfoOdSafetyMapping? safetyMapping)
		{
			// Convert
			switch (safetyMapping)
			{
				// Being internal static, this export can be called without an EcEsiFile instance
				// by other types in the assembly. It always writes the lower-case form.
				case EcEsiInfoOdSafetyMapping.ESafetyInputs:
					return ObjectTypeFlagsSafetyMapping.si;

				case EcEsiInfoOdSafetyMapping.ESafetyOutputs:
					return ObjectTypeFlagsSafetyMapping.so;

				case EcEsiInfoOdSafetyMapping.ESafetyInputOrOutput:
					return ObjectTypeFlagsSafetyMapping.sio;

				case EcEsiInfoOdSafetyMapping.ESafetyParameterSet:
					return ObjectTypeFlagsSafetyMapping.sp;

				// ENone, null and unlisted values all fall back to si, so an entry without a
				// safety mapping would be written as safety inputs.
				default:
					return ObjectTypeFlagsSafetyMapping.si;
			}
		}

		/// <summary>
		/// Converts safety mapping flags.
		/// </summary>
		/// <param name="safetyMapping">The safety mapping.</param>
		internal static SubItemTypeFlagsSafetyMapping ConvertSafetyMappingSub(
			 EcEsiInfoOdSafetyMapping? safetyMapping)
		{
			// Convert
			switch (safetyMapping)
			{
				// Sub-item mirror of the export above, with the same si fallback.
				case EcEsiInfoOdSafetyMapping.ESafetyInputs:
					return SubItemTypeFlagsSafetyMapping.si;

				case EcEsiInfoOdSafetyMapping.ESafetyOutputs:
					return SubItemTypeFlagsSafetyMapping.so;

				case EcEsiInfoOdSafetyMapping.ESafetyInputOrOutput:
					return SubItemTypeFlagsSafetyMapping.sio;

				case EcEsiInfoOdSafetyMapping.ESafetyParameterSet:
					return SubItemTypeFlagsSafetyMapping.sp;

				default:
					return SubItemTypeFlagsSafetyMapping.si;
			}
		}

		/// <summary>
		/// Converts category.
		/// </summary>
		/// <param name="category">The category.</param>
		private EcEsiInfoOdCategory? ConvertCategory(ObjectTypeFlagsCategory category)
		{
			// Convert
			switch (category)
			{
				// The single letters o, m and c map to optional, mandatory and conditional.
				case ObjectTypeFlagsCategory.o:
					return EcEsiInfoOdCategory.EOptional;

				case ObjectTypeFlagsCategory.m:
					return EcEsiInfoOdCategory.EMandatory;

				case ObjectTypeFlagsCategory.c:
					return EcEsiInfoOdCategory.EConditional;

				// Unlisted values fall back to EOptional, the same result as o, so the two cannot
				// be told apart afterwards.
				default:
					return EcEsiInfoOdCategory.EOptional;
			}
		}

		/// <summary>
		/// Converts SDO access.
		/// </summary>
		/// <param name="sdoAccess">The SDO access.</param>
		private EcEsiInfoOdSdoAccess? ConvertSdoAccess(
			 ObjectTypeFlagsSdoAccess sdoAccess)
		{
			// Convert
			switch (sdoAccess)
			{
				// Only the two named access modes pass through. Every other value, including the
				// generated NotSet, becomes ENotSet.
				case ObjectTypeFlagsSdoAccess.CompleteAccess:
					 return EcEsiInfoOdSdoAccess.ECompleteAccess;

				case ObjectTypeFlagsSdoAccess.SubIndexAccess:
					 return EcEsiInfoOdSdoAccess.ESubIndexAccess;

				default:
					 return EcEsiInfoOdSdoAccess.ENotSet;
			}
		}

		/// <summary>
		/// Converts category for a sub item.
		/// </summary>
		/// <param name="category">The category.</param>
		private EcEsiInfoOdCategory? ConvertCategorySub(
			 SubItemTypeFlagsCategory category)
		{
			// Convert
			switch (category)
			{
				// Sub-item copy of the category table, with the same EOptional fallback.
				case SubItemTypeFlagsCategory.o:
					return EcEsiInfoOdCategory.EOptional;

				case SubItemTypeFlagsCategory.m:
					return EcEsiInfoOdCategory.EMandatory;

				case SubItemTypeFlagsCategory.c:
					return EcEsiInfoOdCategory.EConditional;

				default:
					return EcEsiInfoOdCategory.EOptional;
			}
		}

		/// <summary>
		/// Converts category.
		/// </summary>
		/// <param name="category">The category.</param>
		private ObjectTypeFlagsCategory ConvertCategory(EcEsiInfoOdCategory? category)
		{
			// Convert
			switch (category)
			{
				// Export direction. A null category falls into default and is written as o.
				case EcEsiInfoOdCategory.EOptional:
					return ObjectTypeFlagsCategory.o;

				case EcEsiInfoOdCategory.EMandatory:
					return ObjectTypeFlagsCategory.m;

				case EcEsiInfoOdCategory.EConditional:
					return ObjectTypeFlagsCategory.c;

				default:
					return ObjectTypeFlagsCategory.o;
			}
		}

		/// <summary>
		/// Converts SDO access.
		/// </summary>
		/// <param name="sdoAccess">The SDO access.</param>
		private ObjectTypeFlagsSdoAccess ConvertSdoAccess(
			 EcEsiInfoOdSdoAccess? sdoAccess)
		{
			// Convert
			switch (sdoAccess)
			{
				// The two model access modes map one-to-one back to the generated names.
				case EcEsiInfoOdSdoAccess.ECompleteAccess:
					return ObjectTypeFlagsSdoAccess.CompleteAccess;

				case EcEsiInfoOdSdoAccess.ESubIndexAccess:
					return ObjectTypeFlagsSdoAccess.SubIndexAccess;

				// ENotSet, null and any unlisted value become NotSet, so the round trip keeps
				// NotSet stable.
				default:
					return ObjectTypeFlagsSdoAccess.NotSet;
			}
		}

		/// <summary>
		/// Converts category for a sub item.
		/// </summary>
		/// <param name="category">The category.</param>
		private SubItemTypeFlagsCategory ConvertCategorySub(
			 EcEsiInfoOdCategory? category)
		{
			// Convert
			switch (category)
			{
				// Sub-item mirror of the category export, with the same o fallback for null.
				case EcEsiInfoOdCategory.EOptional:
					return SubItemTypeFlagsCategory.o;

				case EcEsiInfoOdCategory.EMandatory:
					return SubItemTypeFlagsCategory.m;

				case EcEsiInfoOdCategory.EConditional:
					return SubItemTypeFlagsCategory.c;

				default:
					return SubItemTypeFlagsCategory.o;
			}
		}

	
		/// <summary>
		/// Reads the textual access attribute. Only the exact lower-case strings wo and rw are
		/// recognized. Any other text, including ro, a differently cased string or null, yields
		/// ERo, since a null string in a C# switch reaches default.
		/// </summary>
		private EcEsiInfoOdAccessFlags ConvertAccessFlags(string accessFlags)
		{
			switch (accessFlags)
			{
				case "wo":
					return EcEsiInfoOdAccessFlags.EWo;
				case "rw":
					return EcEsiInfoOdAccessFlags.ERw;
				default:
					return EcEsiInfoOdAccessFlags.ERo;
			}
		}

		/// <summary>
		/// Export of access data is delegated to EcSciFile. These static overloads take model
		/// types, while the instance overloads take string or generated types, so overload
		/// resolution on the argument type picks the direction.
		/// </summary>
		private static string ConvertAccessFlags(EcEsiInfoOdAccessFlags accessFlags) => EcSciFile.ConvertAccessFlags(accessFlags);

		/// <summary>
		/// Read restrictions on export also go through EcSciFile, keeping ESI and SCI output
		/// identical for the same model value.
		/// </summary>
		private static AccessTypeReadRestrictions ConvertReadRestrictions(EcEsiInfoOdAccessRestrictions restrictions) => EcSciFile.ConvertReadRestrictions(restrictions);

		/// <summary>
		/// Write restrictions are delegated the same way as read restrictions.
		/// </summary>
		private static AccessTypeWriteRestrictions ConvertWriteRestrictions(EcEsiInfoOdAccessRestrictions restrictions) => EcSciFile.ConvertWriteRestrictions(restrictions);

		/// <summary>
		/// Turns the generated enum into its member name with ToString and matches that text, so
		/// the generated and model enums are linked by member names and not by numeric values.
		/// </summary>
		private EcEsiInfoOdAccessRestrictions ConvertReadRestrictions(AccessTypeReadRestrictions restrictions)
		{
			return ConvertRestrictions(restrictions.ToString());
		}

		/// <summary>
		/// Uses the same name table as read restrictions, so both generated enums must spell their
		/// members identically for a value to be recognized.
		/// </summary>
		private EcEsiInfoOdAccessRestrictions ConvertWriteRestrictions(AccessTypeWriteRestrictions restrictions)
		{
			return ConvertRestrictions(restrictions.ToString());
		}

		/// <summary>
		/// Matching is exact and case-sensitive. For example, the name PreOP_SafeOP gives
		/// EPreOpSafeOp, while PreOp_SafeOp would fall to default.
		/// </summary>
		private static EcEsiInfoOdAccessRestrictions ConvertRestrictions(string restrictions)
		{
			switch (restrictions)
			{
				case "PreOP":
					return EcEsiInfoOdAccessRestrictions.EPreOp;
				case "PreOP_SafeOP":
					return EcEsiInfoOdAccessRestrictions.EPreOpSafeOp;
				case "PreOP_OP":
					return EcEsiInfoOdAccessRestrictions.EPreOpOp;
				case "SafeOP":
					return EcEsiInfoOdAccessRestrictions.ESafeOp;
				case "SafeOP_OP":
					return EcEsiInfoOdAccessRestrictions.ESafeOpOp;
				case "OP":
					return EcEsiInfoOdAccessRestrictions.EOp;
				// Any other text gives ENoRestrictions. This includes an unlisted member name, or
				// the numeric string that Enum.ToString returns for an undefined value.
				default:
					return EcEsiInfoOdAccessRestrictions.ENoRestrictions;
			}
		}
	}
}
