/*
 * Builds the CoE object dictionary that is embedded in an ENI from a slave's ESI description.
 * EcEniOdCreator.CreateOd follows the slave's configuration chain and returns null at the first
 * missing link. It then has an EcEsiOdCreator build the ESI dictionary, and ConvertsEsiOdToEniOd
 * copies each object and, through ProcessOdObject, each entry, mapping flags, values and data
 * types field by field into the ENI types. The two static MapAccessRestrictions overloads
 * translate access information between ESI restriction enums and per-state ENI access flags.
 * EcEniOd and EcEniOdObject keep their results in sorted dictionaries keyed by index and subindex,
 * so enumeration always runs in ascending numeric order.
 */
using EcEniEngine.EniGenerator;
using EcEniEngine.Xml.Esi;
using DraneZa;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace EcEniEngine
{
    /// <summary>
    /// This class is responsible for creating an CoE object dictionary (OD).
    /// </summary>
    public class EcEniOdCreator
    {
        /// <summary>
        /// Set only by the constructor and may be null, in which case CreateOd returns null instead
        /// of throwing.
        /// </summary>
        private readonly EcEniSlave _slave;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="slave">
        /// Slave to create object dictionary for.
        /// </param>
        public EcEniOdCreator(EcEniSlave slave)
        {
            // The argument is stored unchecked; CreateOd carries out all the validation when it is
            // called.
            _slave = slave;
        }

        /// <summary>
        /// Creates the embedded CoE object dictionary, used in ENI.
        /// </summary>
        /// <returns>The created object dictionary.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Arguments are checked before.")]
        public EcEniOd CreateOd(bool loadIndicesOnly = false)
        {
            // Each guard below returns null rather than throwing, so callers must treat a null
            // result as "no dictionary could be built" for any of these missing pieces.
            if (_slave == null)
            {
                return null;
            }
            if (_slave.SlaveConfig == null)
            {
                return null;
            }
            if (_slave.SlaveConfig.EsiSlave == null)
            {
                return null;
            }
            if (_slave.SlaveConfig.Settings.EsiProfile == null)
            {
                return null;
            }
            if (_slave.SlaveConfig.Settings.EsiProfile.ObjectDictionary == null)
            {
                return null;
            }
            // The engine and the profile's object dictionary are the two inputs the ESI creator
            // needs to build its dictionary.
            var engine = _slave.SlaveConfig.EsiSlave.ConfigurationDevice.EsiEngine;
            var infoOd = _slave.SlaveConfig.Settings.EsiProfile.ObjectDictionary;
            // The ESI creator is bound to this slave's ESI description, and CreateOd on it
            // produces the ESI form of the dictionary that is converted below.
            var esiOdCreator = new Xml.Esi.EcEsiOdCreator(_slave.SlaveConfig.EsiSlave);  // now the OD is created (OD as used by ENI)
            var esiOd = esiOdCreator.CreateOd(engine, infoOd);
            if (esiOd == null)
            {
                return null;
            }

            // Conversion into the ENI types happens only after the ESI dictionary has been built
            // successfully.
            return ConvertsEsiOdToEniOd(esiOd);
        }

        /// <summary>
        /// Converts an ESI object dictionary (OD) into an ENI object dictionary, i.e. as expected to be embedded in the ENI.
        /// </summary>
        /// <param name="infoOd">
        /// Object dictionary.
        /// </param>
        /// <returns>
        /// ENI object dictionary.
        /// </returns>
        public EcEniOd ConvertsEsiOdToEniOd(EcEsiOd infoOd)
        {
            // A null input gives a null result, which matches the null-on-failure convention of
            // CreateOd.
            if (infoOd == null)
            {
                return null;
            }

            // The new dictionary starts with an empty sorted Objects map, so objects come out
            // ordered by index whatever order infoOd.Objects yields them in.
            var od = new EcEniOd();

            foreach (var kvp in infoOd.Objects)
            {
                var esiOdObj = kvp.Value;

                // Index, Name, DependOnSlot and BitSize are copied over; DataType and
                // DependOnSlotGroup are not set here and keep their default values of 0 and false.
                var odObj = new EcEniOdObject
                {
                    Index = kvp.Key,
                    Name = esiOdObj.Name,
                    DependOnSlot = esiOdObj.DependOnSlot,
                    BitSize = esiOdObj.BitSize
                };
                // Fills odObj.Entries before the object is added, so the dictionary never holds an
                // object whose entries are still unfilled.
                ProcessOdObject(odObj, esiOdObj);

                // SortedDictionary.Add throws ArgumentException if an object with the same index
                // has already been added.
                od.Objects.Add(kvp.Key, odObj);
            }

            return od;
        }

        /// <summary>
        /// Convert accessor restrictions.
        /// </summary>
        /// <param name="state">
        /// Requested state.
        /// </param>
        /// <param name="esiAccess">
        /// Description of SDO access.
        /// </param>
        /// <returns>
        /// Converted flags.
        /// </returns>
        internal static EcEniOdAccessFlags MapAccessRestrictions(EcEniOdEthercatState state, EcInfoOdAccess esiAccess)
        {
            // With no access description, the entry is reported as read-only for every state.
            if (esiAccess == null)
            {
                return EcEniOdAccessFlags.EReadOnly;
            }

            // By De Morgan this is true exactly when ReadRestrictions is EPreOp, EPreOpSafeOp or
            // EPreOpOp. The five flags below follow the same pattern for the other state and
            // direction pairs.
            var preOpR = !(esiAccess.ReadRestrictions != EcInfoOdAccessRestrictions.EPreOp
                         && esiAccess.ReadRestrictions != EcInfoOdAccessRestrictions.EPreOpSafeOp)
                         || esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.EPreOpOp;

            var preOpW = !(esiAccess.WriteRestrictions != EcInfoOdAccessRestrictions.EPreOp
                         && esiAccess.WriteRestrictions != EcInfoOdAccessRestrictions.EPreOpSafeOp)
                         || esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.EPreOpOp;

            // True for EPreOpSafeOp, ESafeOp or ESafeOpOp. For example, ReadRestrictions =
            // ESafeOpOp gives preOpR false, safeOpR true and opR true.
            var safeOpR = !(esiAccess.ReadRestrictions != EcInfoOdAccessRestrictions.EPreOpSafeOp
                          && esiAccess.ReadRestrictions != EcInfoOdAccessRestrictions.ESafeOp)
                          || esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.ESafeOpOp;

            var safeOpW = !(esiAccess.WriteRestrictions != EcInfoOdAccessRestrictions.EPreOpSafeOp
                          && esiAccess.WriteRestrictions != EcInfoOdAccessRestrictions.ESafeOp)
                          || esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.ESafeOpOp;

            // True for EPreOpOp, ESafeOpOp or EOp.
            var opR = !(esiAccess.ReadRestrictions != EcInfoOdAccessRestrictions.EPreOpOp
                      && esiAccess.ReadRestrictions != EcInfoOdAccessRestrictions.ESafeOpOp)
                      || esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.EOp;

            var opW = !(esiAccess.WriteRestrictions != EcInfoOdAccessRestrictions.EPreOpOp
                      && esiAccess.WriteRestrictions != EcInfoOdAccessRestrictions.ESafeOpOp)
                      || esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.EOp;

            // default is OP.
            var canRead = opR;
            // Any state other than EPreop and ESafeop, including EOp, uses the OP permissions.
            var canWrite = opW;

            switch (state)
            {
                case EcEniOdEthercatState.EPreop:
                    canRead = preOpR;
                    canWrite = preOpW;
                    break;
                case EcEniOdEthercatState.ESafeop:
                    canRead = safeOpR;
                    canWrite = safeOpW;
                    break;
            }

            // Starts as "readable" when the ESI access flag is ERw or ERo, and is narrowed by the
            // state only when a read restriction exists.
            var isRw = esiAccess.AccessFlags == EcInfoOdAccessFlags.ERw || esiAccess.AccessFlags == EcInfoOdAccessFlags.ERo;
            // With ENoRestrictions the requested state is ignored entirely and the base access
            // flag alone decides.
            if (esiAccess.ReadRestrictions != EcInfoOdAccessRestrictions.ENoRestrictions)
            {
                isRw &= canRead;
            }

            // Starts as "writable" for ERw or EWo. For example, AccessFlags ERw with write
            // restriction EPreOp in state ESafeop gives canWrite = safeOpW = false, so isWrw
            // becomes false and the result is EReadOnly.
            var isWrw = esiAccess.AccessFlags == EcInfoOdAccessFlags.ERw || esiAccess.AccessFlags == EcInfoOdAccessFlags.EWo;
            if (esiAccess.WriteRestrictions != EcInfoOdAccessRestrictions.ENoRestrictions)
            {
                isWrw &= canWrite;
            }

            // Read-write is tested first, so the single-direction results below apply only when
            // exactly one direction is allowed.
            if (isRw && isWrw)
            {
                return EcEniOdAccessFlags.EReadWrite;
            }
            if (isRw)
            {
                return EcEniOdAccessFlags.EReadOnly;
            }
            if (isWrw)
            {
                return EcEniOdAccessFlags.EWriteOnly;
            }
            return EcEniOdAccessFlags.ENoAccess;
        }

        /// <summary>
        /// Converts flags.
        /// </summary>
        /// <param name="flags">
        /// Flags to convert.
        /// </param>
        /// <returns>
        /// Converted flags.
        /// </returns>
        internal static EcEsiInfoOdFlags MapAccessRestrictions(EcEniOdFlags flags)
        {
            // This is the reverse direction, from ENI flags back to ESI info flags. Category is
            // always EOptional, and a fresh access object is created for each call.
            var infoOdFlags = new EcEsiInfoOdFlags
            {
                Category = EcEsiInfoOdCategory.EOptional,
                Access = new Xml.Esi.EcEsiInfoOdAccess()
            };


            // Both mappings together map to ETxOrRxPdo, and neither maps to ENone.
            if (flags.RxPdoMapping && flags.TxPdoMapping)
            {
                infoOdFlags.PdoMapping = EcEsiInfoOdPdoMapping.ETxOrRxPdo;
            }
            else if (flags.RxPdoMapping)
            {
                infoOdFlags.PdoMapping = EcEsiInfoOdPdoMapping.ERxPdo;
            }
            else if (flags.TxPdoMapping)
            {
                infoOdFlags.PdoMapping = EcEsiInfoOdPdoMapping.ETxPdo;
            }
            else
            {
                infoOdFlags.PdoMapping = EcEsiInfoOdPdoMapping.ENone;
            }

            // Only two access patterns are recognised: read-write in all three states gives ERw
            // with no restriction, and read-write in PreOp with read-only in SafeOp and Op gives
            // ERw restricted to writing in PreOp. Every other combination leaves
            // Access.AccessFlags and WriteRestrictions as the new EcEsiInfoOdAccess was
            // constructed.
            if (flags.PreOpAccess == EcEniOdAccessFlags.EReadWrite && flags.OpAccess == EcEniOdAccessFlags.EReadWrite && flags.SafeOpAccess == EcEniOdAccessFlags.EReadWrite)
            {
                infoOdFlags.Access.AccessFlags = EcEsiInfoOdAccessFlags.ERw;
            }
            else if (flags.PreOpAccess == EcEniOdAccessFlags.EReadWrite && flags.OpAccess == EcEniOdAccessFlags.EReadOnly && flags.SafeOpAccess == EcEniOdAccessFlags.EReadOnly)
            {
                infoOdFlags.Access.AccessFlags = EcEsiInfoOdAccessFlags.ERw;
                infoOdFlags.Access.WriteRestrictions = EcEsiInfoOdAccessRestrictions.EPreOp;
            }
            // Backup, Setting and SdoAccess pass through unchanged whatever access pattern matched
            // above.
            infoOdFlags.Backup = flags.Backup;
            infoOdFlags.Setting = flags.Setting;
            infoOdFlags.SdoAccess = flags.SdoAccess;

            return infoOdFlags;
        }

        #region Private methods converting an ESI object dictionary into an ENI object dictionary


        /// <summary>
        /// Convert from info obj to ENI obj.
        /// </summary>
        /// <param name="odObj">
        /// Destination array of entries.
        /// </param>
        /// <param name="esiOdObject">
        /// Array of entries being processed.
        /// </param>
        private void ProcessOdObject(EcEniOdObject odObj, EcEsiOdObject esiOdObject)
        {
            // Each ESI entry becomes one ENI entry, stored under the same key in the object's
            // Entries map.
            foreach (var kvp in esiOdObject.Entries)
            {
                var infoOdEntry = kvp.Value;
                // Descriptive fields are copied directly, and the enum description is converted
                // through EcEniOdEnumDtor.Convert.
                var odEntry = new EcEniOdEntry
                {
                    SubIndex = infoOdEntry.SubIndex,
                    Name = infoOdEntry.Name,
                    DataType = infoOdEntry.DataTypeIdx,
                    EnumDescription = EcEniOdEnumDtor.Convert(infoOdEntry.OdEnumDescription),
                    BitSize = infoOdEntry.BitSize,
                    Unit = infoOdEntry.Unit
                };

                // These calls write into the Flags, Value, MinValue and MaxValue objects odEntry
                // already holds rather than replacing them.
                ProcessCoeOdFlags(infoOdEntry.Flags, odEntry.Flags);
                ProcessCoeOdValue(infoOdEntry.Value, odEntry.Value);
                ProcessCoeOdValue(infoOdEntry.MinValue, odEntry.MinValue);
                ProcessCoeOdValue(infoOdEntry.MaxValue, odEntry.MaxValue);

                // SortedDictionary.Add throws ArgumentException on a duplicate subindex key within
                // one object.
                odObj.Entries.Add(kvp.Key, odEntry);
            }
        }

        /// <summary>
        /// Converts flags.
        /// </summary>
        /// <param name="flags">
        /// Flags to convert.
        /// </param>
        /// <param name="newFlags">
        /// Actually converted flags.
        /// </param>
        private static void ProcessCoeOdFlags(EcEsiOdFlags flags, EcEniOdFlags newFlags)
        {
            // Fills the target in place. PDO mapping and the backup, setting and SDO flags are
            // copied as they are.
            newFlags.RxPdoMapping = flags.RxPdoMapping;
            newFlags.TxPdoMapping = flags.TxPdoMapping;

            // The casts convert by numeric value, so each ESI access value becomes the ENI access
            // value with the same underlying number.
            newFlags.PreOpAccess = (EcEniOdAccessFlags)flags.PreOpAccess;
            newFlags.SafeOpAccess = (EcEniOdAccessFlags)flags.SafeOpAccess;
            newFlags.OpAccess = (EcEniOdAccessFlags)flags.OpAccess;

            newFlags.Backup = flags.Backup;
            newFlags.Setting = flags.Setting;
            newFlags.SdoAccess = flags.SdoAccess;
        }

        /// <summary>
        /// Converts value.
        /// </summary>
        /// <param name="value">
        /// Value being converted.
        /// </param>
        /// <param name="newValue">
        /// Converted value.
        /// </param>
        internal static void ProcessCoeOdValue(EcEsiOdValue value, EcEniOdValue newValue)
        {
            // Only the type is translated. RawValue is assigned as it is, with no decoding or
            // conversion.
            newValue.Type = ConvertCoeOdDataType(value.Type);
            newValue.RawValue = value.RawValue;
        }

        /// <summary>
        /// Converts a byte array to the Unicode-encoded string equivalent. 
        /// </summary>
        /// <param name="text">
        /// The byte array to convert to a Unicode-encoded string. 
        /// </param>
        /// <param name="isUnicode">
        /// Flag to mark a unicode string.
        /// </param>
        /// <returns>
        /// The Unicode-encoded string.
        /// </returns>
        public static string ConvertMasterStringFromBytes(byte[] text, bool isUnicode)
        {
            // Null or empty input gives an empty string rather than null.
            if (text == null || text.Length == 0)
            {
                return "";
            }

            // Unicode input is read as UTF-16 little-endian, the default for UnicodeEncoding, and
            // re-encoded as UTF-8 before decoding. For example, bytes 41 00 42 00 become 41 42.
            if (isUnicode)
            {
                Encoding unicode = new UnicodeEncoding();
                Encoding utf8 = new UTF8Encoding();
                text = Encoding.Convert(unicode, utf8, text);
            }

            // ASCIIEncoding replaces every byte above 0x7F with '?', so non-ASCII characters,
            // including UTF-8 sequences from the branch above, do not survive.
            var chars = new ASCIIEncoding();
            var s = chars.GetString(text);
            // The text is cut at the first NUL character, so a fixed-size buffer decoding as
            // "AB\0\0x" returns "AB".
            if (s.IndexOf('\0') != -1)
            {
                return s.Substring(0, s.IndexOf('\0'));
            }
            return s;
        }

        /// <summary>
        /// Maps each ESI data type to the ENI data type with the same name.
        /// </summary>
        private static EcEniOdDataType ConvertCoeOdDataType(EcEsiOdDataType dataType)
        {
            switch (dataType)
            {
                case EcEsiOdDataType.EUnknown:
                    return EcEniOdDataType.EUnknown;
                case EcEsiOdDataType.ENoEntry:
                    return EcEniOdDataType.ENoEntry;
                case EcEsiOdDataType.EBoolean:
                    return EcEniOdDataType.EBoolean;
                case EcEsiOdDataType.EBit:
                    return EcEniOdDataType.EBit;
                case EcEsiOdDataType.EByte:
                    return EcEniOdDataType.EByte;
                case EcEsiOdDataType.EWord:
                    return EcEniOdDataType.EWord;
                case EcEsiOdDataType.EDword:
                    return EcEniOdDataType.EDword;
                case EcEsiOdDataType.EBit1:
                    return EcEniOdDataType.EBit1;
                case EcEsiOdDataType.EBit2:
                    return EcEniOdDataType.EBit2;
                case EcEsiOdDataType.EBit3:
                    return EcEniOdDataType.EBit3;
                case EcEsiOdDataType.EBit4:
                    return EcEniOdDataType.EBit4;
                case EcEsiOdDataType.EBit5:
                    return EcEniOdDataType.EBit5;
                case EcEsiOdDataType.EBit6:
                    return EcEniOdDataType.EBit6;
                case EcEsiOdDataType.EBit7:
                    return EcEniOdDataType.EBit7;
                case EcEsiOdDataType.EBit8:
                    return EcEniOdDataType.EBit8;
                case EcEsiOdDataType.EBit9:
                    return EcEniOdDataType.EBit9;
                case EcEsiOdDataType.EBit10:
                    return EcEniOdDataType.EBit10;
                case EcEsiOdDataType.EBit11:
                    return EcEniOdDataType.EBit11;
                case EcEsiOdDataType.EBit12:
                    return EcEniOdDataType.EBit12;
                case EcEsiOdDataType.EBit13:
                    return EcEniOdDataType.EBit13;
                case EcEsiOdDataType.EBit14:
                    return EcEniOdDataType.EBit14;
                case EcEsiOdDataType.EBit15:
                    return EcEniOdDataType.EBit15;
                case EcEsiOdDataType.EBit16:
                    return EcEniOdDataType.EBit16;
                case EcEsiOdDataType.EBitArr8:
                    return EcEniOdDataType.EBitArr8;
                case EcEsiOdDataType.EBitArr16:
                    return EcEniOdDataType.EBitArr16;
                case EcEsiOdDataType.EBitArr32:
                    return EcEniOdDataType.EBitArr32;
                case EcEsiOdDataType.EInteger8:
                    return EcEniOdDataType.EInteger8;
                case EcEsiOdDataType.EInteger16:
                    return EcEniOdDataType.EInteger16;
                case EcEsiOdDataType.EInteger24:
                    return EcEniOdDataType.EInteger24;
                case EcEsiOdDataType.EInteger32:
                    return EcEniOdDataType.EInteger32;
                case EcEsiOdDataType.EInteger40:
                    return EcEniOdDataType.EInteger40;
                case EcEsiOdDataType.EInteger48:
                    return EcEniOdDataType.EInteger48;
                case EcEsiOdDataType.EInteger56:
                    return EcEniOdDataType.EInteger56;
                case EcEsiOdDataType.EInteger64:
                    return EcEniOdDataType.EInteger64;
                case EcEsiOdDataType.EUnsigned8:
                    return EcEniOdDataType.EUnsigned8;
                case EcEsiOdDataType.EUnsigned16:
                    return EcEniOdDataType.EUnsigned16;
                case EcEsiOdDataType.EUnsigned24:
                    return EcEniOdDataType.EUnsigned24;
                case EcEsiOdDataType.EUnsigned32:
                    return EcEniOdDataType.EUnsigned32;
                case EcEsiOdDataType.EUnsigned40:
                    return EcEniOdDataType.EUnsigned40;
                case EcEsiOdDataType.EUnsigned48:
                    return EcEniOdDataType.EUnsigned48;
                case EcEsiOdDataType.EUnsigned56:
                    return EcEniOdDataType.EUnsigned56;
                case EcEsiOdDataType.ETimeOfDay:
                    return EcEniOdDataType.ETimeOfDay;
                case EcEsiOdDataType.ETimeDifference:
                    return EcEniOdDataType.ETimeDifference;
                case EcEsiOdDataType.EUnsigned64:
                    return EcEniOdDataType.EUnsigned64;
                case EcEsiOdDataType.EReal32:
                    return EcEniOdDataType.EReal32;
                case EcEsiOdDataType.EReal64:
                    return EcEniOdDataType.EReal64;
                case EcEsiOdDataType.EVisibleString:
                    return EcEniOdDataType.EVisibleString;
                case EcEsiOdDataType.EOctetString:
                    return EcEniOdDataType.EOctetString;
                case EcEsiOdDataType.EUnicodeString:
                    return EcEniOdDataType.EUnicodeString;
                case EcEsiOdDataType.EArrayOfInteger16:
                    return EcEniOdDataType.EArrayOfInteger16;
                case EcEsiOdDataType.EArrayOfInteger8:
                    return EcEniOdDataType.EArrayOfInteger8;
                case EcEsiOdDataType.EArrayOfInteger32:
                    return EcEniOdDataType.EArrayOfInteger32;
                case EcEsiOdDataType.EArrayOfUnsigned32:
                    return EcEniOdDataType.EArrayOfUnsigned32;
            }
            // Any ESI data type not listed in the switch, such as a newer enum value, becomes
            // EUnknown.
            return EcEniOdDataType.EUnknown;
        }
        #endregion
    }

    /// <summary>
    /// This class is responsible for providing objects (indices) and entries (subindices) in an ENI.
    /// </summary>
    public class EcEniOd
    {
        /// <summary>
        /// Objects in OD.
        /// </summary>
        public SortedDictionary<uint, EcEniOdObject> Objects { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        internal EcEniOd()
        {
            // The map starts empty and can only be replaced from inside this class, so callers
            // fill it through Objects.Add.
            Objects = new SortedDictionary<uint, EcEniOdObject>();
        }

        /// <summary>
        /// Updates listed objects from now *selected* slave. Fails if slave is not selected. All selections (indices, subindices) are updated.
        /// </summary>
        public virtual void UpdateObjectsFromSlave()
        {

        }

        /// <summary>
        /// Hook for fine grained way of updating subindices.
        /// </summary>
        /// <param name="index">Index to update.</param>
        /// <param name="onFirstRowExpandOnly">Update subindex 1 only.</param>
        /// <returns>True on success.</returns>
        public virtual bool UpdateSubIndices(uint index, bool onFirstRowExpandOnly)
        {
            // The base implementation does nothing and reports failure; derived classes override
            // it to supply real updates.
            return false;
        }
    }

    /// <summary>
    /// Describes a CoE object (index).
    /// </summary>
    public class EcEniOdObject
    {
        /// <summary>
        /// Index position in the object dictionary. 
        /// </summary>
        public uint Index { get; set; }

        /// <summary>
        /// Name of the object.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Data type is UInt16.
        /// </summary>
        public uint DataType { get; set; }

        /// <summary>
        /// Bit size is UInt32.
        /// </summary>
        public uint BitSize { get; set; }

        /// <summary>
        /// Object depends on slot. Is only set if used in profile.
        /// </summary>
        public bool DependOnSlot { get; set; }

        /// <summary>
        /// Object depends on slot group. Is set if used in profile and in module.
        /// </summary>
        public bool DependOnSlotGroup { get; set; }

        /// <summary>
        /// Entries (subindices) of the object.
        /// </summary>
        /// <value>
        /// The entries, keyed by subindex.
        /// </value>
        public SortedDictionary<uint, EcEniOdEntry> Entries { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public EcEniOdObject()
        {
            // Entries starts empty, so a newly built object has no subindices until
            // ProcessOdObject or another caller adds them.
            Entries = new SortedDictionary<uint, EcEniOdEntry>();
        }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns>
        /// Converted object.
        /// </returns>
        public override string ToString()
        {
            // Prints the index in lowercase hex without padding, then the name and the entry
            // count. For example, Index 0x1A00 with Name "Map" and 3 entries gives "0x1a00:Map
            // (3)".
            return string.Format("0x{0:x}:{1} ({2})", Index, Name, Entries.Count);
        }
    }
}
