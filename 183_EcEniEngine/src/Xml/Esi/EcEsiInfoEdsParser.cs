/*
 * Turns the line buffer of an EDS file into an ESI object dictionary: the three object list
 * sections are read in a fixed order, and each listed index is looked up as its own section and
 * parsed into an object plus the data types it needs. All lookups go through one shared parser
 * whose position is saved and restored around each key lookup, and whose substring mode is
 * switched on for sub-index sections and off again afterwards. Records, structures and arrays get
 * a generated complex type named after their index, with sub-item bit offsets laid out in the
 * order the sub-index sections are read. Default values are read from text as integers (decimal,
 * 0x hex or leading-zero octal), floats, strings or hex byte data, depending on the declared data
 * type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EcInfoCiaDataType = EcEniEngine.Xml.Esi.EcEsiInfoEdsParser.EcInfoCiaDataType;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Helper class converting between Cia data types and String data types
    /// </summary>
    internal static class EcEsiInfoCiaDataTypeHelper
    {
        /// <summary>
        /// Human readable, Cia compatible translation of the data type
        /// This method cannot retrieve the length of array members
        /// </summary>
        /// <param name="input">Data type to be converted</param>
        /// <returns></returns>
        public static String GetCiaTypeName(this EcInfoCiaDataType input)
        {
            // Maps each data type to its upper-case type name by a plain switch; EUnknown, and any
            // numeric value read from a file that has no enum member (for example 0x17), fall to
            // the default and give "Unknown".
            switch (input)
            {
                case EcInfoCiaDataType.EBoolean:
                    return "BOOLEAN";
                case EcInfoCiaDataType.EInteger8:
                    return "INTEGER8";
                case EcInfoCiaDataType.EInteger16:
                    return "INTEGER16";
                case EcInfoCiaDataType.EInteger32:
                    return "INTEGER32";
                case EcInfoCiaDataType.EUnsigned8:
                    return "UNSIGNED8";
                case EcInfoCiaDataType.EUnsigned16:
                    return "UNSIGNED16";
                case EcInfoCiaDataType.EUnsigned32:
                    return "UNSIGNED32";
                case EcInfoCiaDataType.EReal32:
                    return "REAL32";
                case EcInfoCiaDataType.EVisibleString:
                    return "VISIBLE_STRING";
                case EcInfoCiaDataType.EOctetString:
                    return "OCTET_STRING";
                case EcInfoCiaDataType.EUnicodeString:
                    return "UNICODE_STRING";
                case EcInfoCiaDataType.ETimeOfDay:
                    return "TIME_OF_DAY";
                case EcInfoCiaDataType.ETimeDifference:
                    return "TIME_DIFFERENCE";
                case EcInfoCiaDataType.EDomain:
                    return "DOMAIN";
                case EcInfoCiaDataType.EInteger24:
                    return "INTEGER24";
                case EcInfoCiaDataType.EReal64:
                    return "REAL64";
                case EcInfoCiaDataType.EInteger40:
                    return "INTEGER40";
                case EcInfoCiaDataType.EInteger48:
                    return "INTEGER48";
                case EcInfoCiaDataType.EInteger56:
                    return "INTEGER56";
                case EcInfoCiaDataType.EInteger64:
                    return "INTEGER64";
                case EcInfoCiaDataType.EUnsigned24:
                    return "UNSIGNED24";
                case EcInfoCiaDataType.EUnsigned40:
                    return "UNSIGNED40";
                case EcInfoCiaDataType.EUnsigned48:
                    return "UNSIGNED48";
                case EcInfoCiaDataType.EUnsigned56:
                    return "UNSIGNED56";
                case EcInfoCiaDataType.EUnsigned64:
                    return "UNSIGNED64";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Converts the data type to EtherCat compatible TYPE definitions
        /// </summary>
        /// <param name="input">Data type to be converted</param>
        /// <param name="arrayMemberCnt">Count of array members if the data type is an array datatype</param>
        /// <returns></returns>
        internal static String GetEtherCatTypeName(this EcInfoCiaDataType input, int arrayMemberCnt = 0)
        {
            // Only the string and byte-array types use arrayMemberCnt, and the count becomes the
            // upper bound, not the length: EVisibleString with 10 gives "STRING(10)", EOctetString
            // with 3 gives "ARRAY [0..3] OF BYTE", which is four bytes. ETimeOfDay and
            // ETimeDifference have no case here and, like EUnknown, return "Unknown". Called
            // without a count, the array types come out as "[0..0]".
            switch (input)
            {
                case EcInfoCiaDataType.EBoolean:
                    return "BOOL";
                case EcInfoCiaDataType.EInteger8:
                    return "SINT";
                case EcInfoCiaDataType.EInteger16:
                    return "INT";
                case EcInfoCiaDataType.EInteger32:
                    return "DINT";
                case EcInfoCiaDataType.EUnsigned8:
                    return "USINT";
                case EcInfoCiaDataType.EUnsigned16:
                    return "UINT";
                case EcInfoCiaDataType.EUnsigned32:
                    return "UDINT";
                case EcInfoCiaDataType.EReal32:
                    return "REAL";
                case EcInfoCiaDataType.EVisibleString:
                    // The count is the character count, matching GetBitSize, which gives 10
                    // characters 80 bits.
                    return "STRING(" + arrayMemberCnt + ")";
                case EcInfoCiaDataType.EOctetString:
                case EcInfoCiaDataType.EDomain:
                    // The bound 0..arrayMemberCnt holds arrayMemberCnt + 1 bytes, which is why
                    // GetBitSize adds one for these types.
                    return "ARRAY [0.." + arrayMemberCnt + "] OF BYTE";
                case EcInfoCiaDataType.EUnicodeString:
                    return "ARRAY [0.." + arrayMemberCnt + "] OF UINT";
                case EcInfoCiaDataType.EInteger24:
                    return "INT24";
                case EcInfoCiaDataType.EReal64:
                    return "LREAL";
                case EcInfoCiaDataType.EInteger40:
                    return "INT40";
                case EcInfoCiaDataType.EInteger48:
                    return "INT48";
                case EcInfoCiaDataType.EInteger56:
                    return "INT56";
                case EcInfoCiaDataType.EInteger64:
                    return "LINT";
                case EcInfoCiaDataType.EUnsigned24:
                    return "UINT24";
                case EcInfoCiaDataType.EUnsigned40:
                    return "UINT40";
                case EcInfoCiaDataType.EUnsigned48:
                    return "UINT48";
                case EcInfoCiaDataType.EUnsigned56:
                    return "UINT56";
                case EcInfoCiaDataType.EUnsigned64:
                    return "ULINT";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Calculates the memory requirement of the data type
        /// </summary>
        /// <param name="input">Data type to be calculated as C-Type</param>
        /// <param name="arrayMemberCnt">Count of array members if the data type is an array datatype</param>
        /// <returns></returns>
        internal static uint GetBitSize(this EcInfoCiaDataType input, int arrayMemberCnt = 0)
        {
            // Sizes are in bits, so EBoolean is 1. The string types scale with arrayMemberCnt:
            // EVisibleString with 10 gives 80, EOctetString with 3 gives (3 + 1) * 8 = 32,
            // EUnicodeString with 3 gives (3 + 1) * 16 = 64. With the default count of 0,
            // EVisibleString is 0 bits and EOctetString 8 bits.
            switch (input)
            {
                case EcInfoCiaDataType.EBoolean:
                    return 1;
                case EcInfoCiaDataType.EInteger8:
                    return 8;
                case EcInfoCiaDataType.EInteger16:
                    return 16;
                case EcInfoCiaDataType.EInteger32:
                    return 32;
                case EcInfoCiaDataType.EUnsigned8:
                    return 8;
                case EcInfoCiaDataType.EUnsigned16:
                    return 16;
                case EcInfoCiaDataType.EUnsigned32:
                    return 32;
                case EcInfoCiaDataType.EReal32:
                    return 32;
                case EcInfoCiaDataType.EVisibleString:
                    return (uint)(arrayMemberCnt * 8);
                case EcInfoCiaDataType.EOctetString:
                    // One more byte than the count, matching the inclusive 0..arrayMemberCnt bound
                    // of the type name.
                    return (uint)((arrayMemberCnt + 1) * 8);
                case EcInfoCiaDataType.EUnicodeString:
                    return (uint)((arrayMemberCnt + 1) * 16);
                case EcInfoCiaDataType.EInteger24:
                    return 24;
                case EcInfoCiaDataType.EReal64:
                    return 64;
                case EcInfoCiaDataType.EInteger40:
                    return 40;
                case EcInfoCiaDataType.EInteger48:
                    return 48;
                case EcInfoCiaDataType.EInteger56:
                    return 56;
                case EcInfoCiaDataType.EInteger64:
                    return 64;
                case EcInfoCiaDataType.EUnsigned24:
                    return 24;
                case EcInfoCiaDataType.EUnsigned40:
                    return 40;
                case EcInfoCiaDataType.EUnsigned48:
                    return 48;
                case EcInfoCiaDataType.EUnsigned56:
                    return 56;
                case EcInfoCiaDataType.EUnsigned64:
                    return 64;
                default:
                    // EDomain, ETimeOfDay, ETimeDifference and EUnknown have no case, so all of
                    // them report a size of 0 bits.
                    return 0;
            }
        }

        /// <summary>
        /// The result depends only on value and the match is exact and case-sensitive: "wo" gives
        /// EWo, "rw", "rwr" and "rww" give ERw, and everything else, including "ro", "const" or
        /// "RW", gives ERo.
        /// </summary>
        internal static EcEsiInfoOdAccessFlags CiAParse(this EcEsiInfoOdAccessFlags input, string value)
        {
            switch (value)
            {
                case "wo":
                    return EcEsiInfoOdAccessFlags.EWo;
                case "rw":
                case "rwr":
                case "rww":
                    return EcEsiInfoOdAccessFlags.ERw;
                default:
                    return EcEsiInfoOdAccessFlags.ERo;
            }
        }
    }

    /// <summary>
    /// Helper class to read EDS information and fill the ESI infrastructure
    /// </summary>
    internal class EcEsiInfoEdsParser
    {
        /// <summary>
        /// Enumeration for the data type of an object.
        /// </summary>
        internal enum EcInfoCiaDataType
        {
            /// <summary>
            /// No valid data type
            /// </summary>
            EUnknown = 0x0000, 

            /// <summary>
            /// Boolean 
            /// </summary>
            EBoolean = 0x0001, 

            /// <summary>
            /// 8bit signed integer
            /// </summary>
            EInteger8 = 0x0002, 

            /// <summary>
            /// 16bit signed integer
            /// </summary>
            EInteger16 = 0x0003, 

            /// <summary>
            /// 32bit signed integer
            /// </summary>
            EInteger32 = 0x0004, 

            /// <summary>
            /// 8bit unsigned integer
            /// </summary>
            EUnsigned8 = 0x0005, 
            
            /// <summary>
            /// 16bit unsigned integer
            /// </summary>
            EUnsigned16 = 0x0006,

            /// <summary>
            /// 32bit unsigned integer
            /// </summary>
            EUnsigned32 = 0x0007,

            /// <summary>
            /// 32bit floating point
            /// </summary>
            EReal32 = 0x0008,

            /// <summary>
            /// Visibile string
            /// </summary>
            EVisibleString = 0x0009,

            /// <summary>
            /// Octet string as binary string
            /// </summary>
            EOctetString = 0x000A,

            /// <summary>
            /// Unicode string
            /// </summary>
            EUnicodeString = 0x000B,

            /// <summary>
            /// 32bit unsigned integer as string
            /// </summary>
            ETimeOfDay = 0x000C,

            /// <summary>
            /// n bit unsigned integer as string
            /// </summary>
            ETimeDifference = 0x000D,

            /// <summary>
            /// Domain data type. Contains a byte array without length information.
            /// Line1: 3sub0                                                       
            /// Line2: Bits for Binary Interpreter Display=1
            /// Line3: ParameterName=Device IEC-61131 Code
            /// Line4: TargetVariable=#A0p4
            /// Line5: ObjectType=7
            /// Line6: DataType=15
            /// </summary>
            EDomain = 0x000F,

            /// <summary>
            /// 24bit signed integer
            /// </summary>
            EInteger24 = 0x0010,

            /// <summary>
            /// 64bit floating point 
            /// </summary>
            EReal64 = 0x0011,

            /// <summary>
            /// 40bit signed integer
            /// </summary>
            EInteger40 = 0x0012,

            /// <summary>
            /// 48bit signed integer
            /// </summary>
            EInteger48 = 0x0013,

            /// <summary>
            /// 56bit signed integer
            /// </summary>
            EInteger56 = 0x0014,

            /// <summary>
            /// 64bit signed integer
            /// </summary>
            EInteger64 = 0x0015,

            /// <summary>
            /// 24bit unsigned integer
            /// </summary>
            EUnsigned24 = 0x0016,

            /// <summary>
            /// 40bit unsigned integer 
            /// </summary>
            EUnsigned40 = 0x0018,

            /// <summary>
            /// 48bit unsigned integer 
            /// </summary>
            EUnsigned48 = 0x0019,

            /// <summary>
            /// 56bit unsigned integer 
            /// </summary>
            EUnsigned56 = 0x001A,

            /// <summary>
            /// 64bit unsigned integer 
            /// </summary>
            EUnsigned64 = 0x001B,
        }

        /// <summary>
        /// Base class for the Object and the SubItem.The base consists of the complete set of
        /// the data type which can be of the type EDomain, EDeftype or one of the basic data types such
        /// as EVar.The object type is used to determine the basic data type in case of a EDomain or 
        /// EDeftype.
        /// </summary>
        private enum EcInfoCiaObjectType
        {
            /// <summary>
            /// Domain data type
            /// This object contains binary data in an array. The array size is not transmitted.
            /// Type depended data exchange is also not supported. This type of declaration usually 
            /// is used for code data
            /// </summary>
            EDomain = 0x02,

            /// <summary>
            /// Name Object defines a new simple type
            /// </summary>
            EDeftype = 0x05,

            /// <summary>
            /// Complex object defines a new structure
            /// </summary>
            EDefStruct = 0x06,

            /// <summary>
            /// The object is a simple data type
            /// </summary>
            EVar = 0x07,

            /// <summary>
            /// Array of an object
            /// </summary>
            EArray = 0x08,

            /// <summary>
            /// This object is composed of multiple sub objects, which are defined in the subsequent
            /// groups with a subindex indicator.
            /// </summary>
            ERecord = 0x09
        }

        /// <summary>
        /// The single line parser over the EDS buffer; its context (position) and Cfg are shared by
        /// every parse method of this instance, so the methods must run one after another and each
        /// restores the context it relies on.
        /// </summary>
        readonly EcEsiInfParser _parser;

        /// <summary>
        /// Reads the EDS file and parses the information within.
        /// </summary>
        /// <param name="esiEngine">The ESI engine instance.</param>
        /// <param name="reference">The path of the EDS file (can be relative).</param>
        /// <param name="referer">The path of the ESI which includes EDS relative to it.</param>
        /// <returns>Returns the parsed object dictionary or null if failed.</returns>
        public static EcEsiInfoOd ReadEdsFile(EcEsiEngineApp esiEngine, 
            string reference, string referer)
        {
            // Kept outside the try so the finally block can hand back whatever stream was
            // obtained, even when parsing throws.
            Stream stream = null;
            try
            {
                // The EDS path is resolved relative to the referring ESI file through the global
                // I/O manager.
                stream = EcEsiFile.GlobalIoManager.GetReadRelativeFileStream(reference, referer);
                if (stream == null)
                {
                    // A missing file is turned into an exception so it is reported through the
                    // same Notify warning as any other failure.
                    throw new FileNotFoundException();
                }
                // The stream overload catches and reports its own parse errors, so this catch
                // mostly sees failures in opening the stream.
                return ReadEdsFile(esiEngine, stream, reference);
            }
            catch (Exception e)
            {
                // Failures are reported as a warning with the file reference and message instead
                // of propagating; the caller only sees a null result.
                esiEngine.Notify(EcEsiEngineCode.EWrnProcessingExtModuleFailed, reference, e.Message);
            }
            finally
            {
                // Runs on success and failure alike, so the manager gets the stream back in every
                // case.
                EcEsiFile.GlobalIoManager.ReleaseStream(stream);
            }
            return null;
        }

        /// <summary>
        /// Reads the EDS stream and parses the information within.
        /// </summary>
        /// <param name="esiEngine">The ESI engine instance.</param>
        /// <param name="stream">The stream containing the EDS data .</param>
        /// <param name="reference">The path of the EDS file (can be relative).</param>
        /// <returns>Returns the parsed object dictionary or null if failed.</returns>
        public static EcEsiInfoOd ReadEdsFile(EcEsiEngineApp esiEngine, Stream stream, string reference)
        {
            try
            {
                // EcEsiCiaEds.Create reads all lines first and disposes the stream through its
                // StreamReader; it returns null if reading throws.
                EcEsiInfoEdsParser parser = new EcEsiInfoEdsParser(EcEsiCiaEds.Create(stream));
                return parser.Parse();
            }
            catch (Exception e)
            {
                // Any exception from parsing is reported as the same warning as a file access
                // failure, and null is returned.
                esiEngine.Notify(EcEsiEngineCode.EWrnProcessingExtModuleFailed, reference, e.Message);
            }
            return null;
        }

        internal EcEsiInfoEdsParser(EcEsiCiaEds eds)
        {
            // All further reading goes through this parser; the EDS buffer itself is not touched
            // again.
            _parser = new EcEsiInfParser(eds);
        }

        /// <summary>
        /// Parses the EDS content into a new object dictionary.
        /// </summary>
        /// <returns>ESi object dictionary</returns>
        internal EcEsiInfoOd Parse()
        {
            // One dictionary collects the objects of all three lists; since an index already
            // present is not added again, the list parsed first keeps the object when the same
            // index is listed twice.
            EcEsiInfoOd infoOd = new EcEsiInfoOd();
            // Order matters for duplicates: MandatoryObjects wins over OptionalObjects, which wins
            // over ManufacturerObjects.
            this.ParseObjectList(infoOd, "MandatoryObjects");
            this.ParseObjectList(infoOd, "OptionalObjects");
            this.ParseObjectList(infoOd, "ManufacturerObjects");
            return infoOd;
        }

        /// <summary>
        /// Expects the parser to stand on the first line after the section header of objIdx. Every
        /// key is looked up from a copy of that saved position, so the order in which keys appear
        /// inside the section does not matter.
        /// </summary>
        void ParseObjectDesc(EcEsiInfoOd od, UInt16 objIdx)
        {
            UInt16 iObjType = 0;

            String strParameterName = "";
            // Saved before the first lookup so each following lookup can start from the same point
            // within the object section.
            EcEsiParserContext ctx = _parser.Ctx.Copy();
            // ParameterName is the only required key; without it no object is created for this
            // index.
            if (!_parser.LookupString(null, "ParameterName", ref strParameterName))
                return;
            // A section without an ObjectType key is handled as a simple variable.
            EcInfoCiaObjectType objectType = EcInfoCiaObjectType.EVar;
            _parser.Ctx = ctx.Copy();
            if (_parser.LookupUint16(null, "ObjectType", ref iObjType))
            {
                // The number is cast without a range check; a value with no matching member (for
                // example 3) passes none of the switches below, so the object is added with name
                // and index only.
                objectType = (EcInfoCiaObjectType)iObjType;
            }

            // Domain objects get the domain data type up front, so an explicit DataType key is
            // optional for them; all other types start as EUnknown until DataType is read.
            EcInfoCiaDataType dataType = (objectType == EcInfoCiaObjectType.EDomain) ?
                EcInfoCiaDataType.EDomain
                : EcInfoCiaDataType.EUnknown;
            // Every named object type reads DataType, and iObjType is reused for it; for a domain
            // object a DataType key overrides the preset EDomain.
            switch (objectType)
            {
                case EcInfoCiaObjectType.EDomain:
                case EcInfoCiaObjectType.EDeftype:
                case EcInfoCiaObjectType.EVar:
                case EcInfoCiaObjectType.EArray:
                case EcInfoCiaObjectType.ERecord:
                case EcInfoCiaObjectType.EDefStruct:
                    _parser.Ctx = ctx.Copy();
                    if (_parser.LookupUint16(null, "DataType", ref iObjType))
                    {
                        dataType = (EcInfoCiaDataType)iObjType;
                    }
                    break;
            }

            String strAccessType = null;
            // AccessType is read only for domain, deftype and variable objects; a domain without
            // the key is given "rw".
            switch (objectType)
            {
                case EcInfoCiaObjectType.EDomain:
                case EcInfoCiaObjectType.EDeftype:
                case EcInfoCiaObjectType.EVar:
                    _parser.Ctx = ctx.Copy();
                    if (!_parser.LookupString(null, "AccessType", ref strAccessType))
                    {
                        if (objectType == EcInfoCiaObjectType.EDomain)
                            strAccessType = "rw";
                    }
                    break;
            }

            String strDefaultValue = null;
            // DefaultValue is read for the same three object types; other types keep null.
            switch (objectType)
            {
                case EcInfoCiaObjectType.EDomain:
                case EcInfoCiaObjectType.EDeftype:
                case EcInfoCiaObjectType.EVar:
                    _parser.Ctx = ctx.Copy();
                    _parser.LookupString(null, "DefaultValue", ref strDefaultValue);
                    break;
            }

            UInt16 pdoMapping = 0;
            // Only deftype and variable objects read PDOMapping here; sub-items of structured
            // objects read their own in ParseSubItems.
            switch (objectType)
            {
                case EcInfoCiaObjectType.EDeftype:
                case EcInfoCiaObjectType.EVar:
                    _parser.Ctx = ctx.Copy();
                    _parser.LookupUint16(null, "PDOMapping", ref pdoMapping);
                    break;
            }

            Byte subNumber = 0;
            // SubNumber is the count of sub-index sections to read for structured objects; if the
            // key is missing it stays 0 and ParseSubItems reads none.
            switch (objectType)
            {
                case EcInfoCiaObjectType.ERecord:
                case EcInfoCiaObjectType.EArray:
                case EcInfoCiaObjectType.EDefStruct:
                    _parser.Ctx = ctx.Copy();
                    _parser.LookupUint8(null, "SubNumber", ref subNumber);
                    break;
            }
            
            // Built before the duplicate check below, so a duplicate index still has its types
            // parsed even though the object itself is not stored again.
            EcEsiInfoOdObject obj = new EcEsiInfoOdObject(od)
            {
                Name = new EcEsiText(strParameterName, 0x0409),
                Index = objIdx
            };

            // First registration of an index wins; later objects with the same index are not
            // stored.
            if (!od.Objects.ContainsKey(objIdx))
                od.Objects.Add(objIdx, obj);

            // Only these two object types get a simple type; a domain object falls through all
            // three branches and keeps just its name and index.
            if (objectType == EcInfoCiaObjectType.EVar
                || objectType == EcInfoCiaObjectType.EDeftype)
            {
                // Registers the simple type in the dictionary if it is new and stores its name on
                // the object.
                obj.TypeName = this.LookupType(od, dataType);

                // Called without a count, so a VISIBLE_STRING object reports 0 bits and an
                // OCTET_STRING object 8 bits.
                obj.BitSize = dataType.GetBitSize();

                // Access flags are set only when an access type was read; otherwise obj.Flags
                // stays unset here.
                if (!string.IsNullOrEmpty(strAccessType))
                {
                    obj.Flags = new EcEsiInfoOdFlags
                    {
                        Access = new EcEsiInfoOdAccess
                        {
                            AccessFlags = EcEsiInfoCiaDataTypeHelper.CiAParse(EcEsiInfoOdAccessFlags.ERo, strAccessType)
                        }
                    };
                }

                if (!string.IsNullOrEmpty(strDefaultValue))
                {
                    // The info is created only when a default exists, so objects without a default
                    // have no Info.
                    obj.Info = new EcEsiInfoOdObjectInfo();
                    this.ParseDefaultValue(obj.Info, dataType, strDefaultValue);
                }

                if (pdoMapping != 0)
                {
                    // Flags may already exist from the access type, so they are created only when
                    // still missing and otherwise extended.
                    if (obj.Flags == null)
                        obj.Flags = new EcEsiInfoOdFlags();
                    obj.Flags.PdoMapping = EcEsiInfoOdPdoMapping.ETxOrRxPdo;
                }
            }
            else if (objectType == EcInfoCiaObjectType.ERecord
                || objectType == EcInfoCiaObjectType.EDefStruct)
            {
                // The complex type name is "DT" plus the index in upper-case hex, for example
                // index 0x1018 gives "DT1018"; the same name always results for the same index.
                obj.TypeName = "DT" + objIdx.ToString("X");
                EcEsiInfoOdDataTypeComplex complexType = new EcEsiInfoOdDataTypeComplex(od)
                {
                    Name = obj.TypeName
                };

                // Must exist before ParseSubItems, which adds its sub-items to obj.Info.
                obj.Info = new EcEsiInfoOdObjectInfo();

                ParseSubItems(od, obj, complexType, subNumber);
                // ParseSubItems turns substring matching on and may return early from several
                // places, so it is switched off here in every case.
                _parser.Cfg.SubstringCompare = false;

                // The size of the structure is the end of the sub-item enumerated last: with
                // UNSIGNED8, UNSIGNED32 and UNSIGNED16 sub-items at offsets 16 and 48 for the last
                // two, the size is 48 + 16 = 64 bits.
                KeyValuePair<uint, EcEsiInfoOdDataTypeSubItem> lastSubItem = complexType.SubItems.LastOrDefault();
                if (lastSubItem.Value != null)
                    complexType.BitSize
                        = lastSubItem.Value.BitOffs + lastSubItem.Value.Type.BitSize;

                // A type of this name was already added for the same index, so the earlier one is
                // kept and this one dropped.
                if (od.DataTypes.ContainsKey(obj.TypeName))
                    return;
                od.DataTypes.Add(complexType);

            }
            else if (objectType == EcInfoCiaObjectType.EArray)
            {
                // Same naming as records; the element array type gets the extra suffix "ARR", for
                // example "DT1600" and "DT1600ARR".
                obj.TypeName = "DT" + objIdx.ToString("X");
                EcEsiInfoOdDataTypeComplex complexType = new EcEsiInfoOdDataTypeComplex(od)
                {
                    Name = obj.TypeName
                };
                EcEsiInfoOdDataTypeArray arrayType = new EcEsiInfoOdDataTypeArray(od)
                {
                    Name = obj.TypeName + "ARR"
                };

                obj.Info = new EcEsiInfoOdObjectInfo();

                // Reads sub-index 0 and the elements into complexType first; this layout is then
                // rebuilt below into one count entry plus one array entry.
                ParseSubItems(od, obj, complexType, subNumber);
                _parser.Cfg.SubstringCompare = false;

                // Fewer than two sub-items means sub-index 0 alone or nothing, so there are no
                // elements and no data types are registered.
                if (complexType.SubItems.Count < 2)
                    return;

                // The element type is taken from the sub-item read last; all elements are assumed
                // to share it.
                var subItem = complexType.SubItems.Last().Value;
                this.LookupType(od, subItem.Type.Name, subItem.Type.BitSize);
                arrayType.BaseTypeName = subItem.TypeName;
                // Sub-index 0 is not an element, so with sub-index 0 plus four UNSIGNED32 elements
                // the array is 32 * 4 = 128 bits.
                arrayType.BitSize = subItem.Type.BitSize * (uint)(complexType.SubItems.Count - 1);
                // This is set to the element count, sub-index 0 excluded. In the example above it
                // is 4.
                arrayType.Dim[0].Elements = (uint)(complexType.SubItems.Count - 1);
                // Elements are indexed from 1 so their array index matches their sub-index.
                arrayType.Dim[0].LBound = 1;

                // The 16 bits before the array hold sub-index 0, the same slot that ParseSubItems
                // gives the second sub-item as offset; four UNSIGNED32 elements give 16 + 128 =
                // 144.
                complexType.BitSize = 16 + arrayType.BitSize;

                // Taken before the clear below, which would otherwise discard the sub-index 0
                // entry.
                var intSubItem = complexType.SubItems.First().Value;

                complexType.SubItems.Clear();
                complexType.SubItems.Add(0, intSubItem);
                // The elements are replaced by a single entry at sub-index 1 that points to the
                // array type by name, starting right after the 16-bit count slot.
                complexType.SubItems.Add(1, new EcEsiInfoOdDataTypeSubItem(complexType)
                {
                    Name = "Elements",
                    SubIndex = 1,
                    TypeName = arrayType.Name,
                    BitOffs = 16
                });

                // Both types are added together or not at all, so a dictionary never holds one of
                // the pair without the other.
                if (od.DataTypes.ContainsKey(complexType.Name) || od.DataTypes.ContainsKey(arrayType.Name))
                    return;
                od.DataTypes.Add(complexType);
                od.DataTypes.Add(arrayType);
            }
        }

        String LookupType(EcEsiInfoOd od, EcInfoCiaDataType dataType)
        {
            // No count is passed, so string and byte-array types get a zero-count name such as
            // "STRING(0)" and the matching zero-count bit size.
            string name = dataType.GetEtherCatTypeName();
            this.LookupType(od, name, dataType.GetBitSize());
            return name;
        }

        void LookupType(EcEsiInfoOd od, string etherCatTypeName, uint bitSize)
        {
            // The first registration of a name wins; a later call with the same name and another
            // bit size changes nothing.
            if (!od.DataTypes.ContainsKey(etherCatTypeName))
            {
                od.DataTypes.Add(new EcEsiInfoOdDataTypeSimple(od)
                {
                    Name = etherCatTypeName,
                    BitSize = bitSize
                });
            }
        }

        /// <summary>
        /// Reads up to subNumber sub-index sections of obj and adds each one both as a sub-item of
        /// obj.Info and as a typed member of dt. The caller must create obj.Info first and switch
        /// substring matching off afterwards. Any missing section or required key ends the loop and
        /// keeps the sub-items read so far.
        /// </summary>
        void ParseSubItems(EcEsiInfoOd od, EcEsiInfoOdObject obj, EcEsiInfoOdDataTypeComplex dt, ushort subNumber)
        {
            // With no sub-items to read, substring mode is left untouched.
            if (subNumber == 0)
                return;

            // Set before the section searches that use the partial name secSubName, and left on
            // when this method returns; the callers reset it.
            _parser.Cfg.SubstringCompare = true;
            // For index 0x1018 the search name is "1018sub", in upper-case hex like the section
            // names built in ParseObjectList.
            String secSubName = obj.Index.ToString("X") + "sub";

            byte subIndex = 0;
            ushort iObjType = 0;
            // Holds the data type of the sub-item read in the previous pass, used to place the
            // next one after it.
            EcInfoCiaDataType prevDataType = EcInfoCiaDataType.EUnknown;

            for (int it = 0; it < subNumber; ++it)
            {
                if (!_parser.LookupSection(secSubName))
                {
                    return;
                }
                // Exactly one matching section id is required; anything else ends the sub-item
                // parsing.
                if (_parser.Ctx.SectionIds.Count != 1)
                    return;

                // Section ids look like "1018sub3": one to four hex digits, "sub", then one or two
                // hex digits for the sub-index. If the id does not match, subIndex keeps the value
                // from the previous pass.
                Match rm = SubObjSecRegex.Match(_parser.Ctx.SectionIds[0]);
                if (rm.Success)
                {
                    // For "1018sub1A" the group is "1A", which parses to sub-index 26.
                    var subSection = rm.Groups["SubSection"].Value;
                    // The sub-index digits are read as hex.
                    if (!Byte.TryParse(subSection, System.Globalization.NumberStyles.AllowHexSpecifier,
                        System.Globalization.CultureInfo.InvariantCulture, out subIndex))
                        return;
                }

                // Moves past the section header so the key lookups start inside the sub-index
                // section, as in ParseObjectList.
                _parser.NextLine();

                EcEsiParserContext ctx = _parser.Ctx.Copy();

                String strParamName = "";
                // ParameterName and DataType are required; without either the whole loop stops,
                // not just this sub-item.
                if (!_parser.LookupString(null, "ParameterName", ref strParamName))
                    return;
                _parser.Ctx = ctx.Copy();
                if (!_parser.LookupUint16(null, "DataType", ref iObjType))
                {
                    return;
                }

                var dataType = (EcInfoCiaDataType)iObjType;

                string accessType = "";
                // AccessType, DefaultValue and PDOMapping are optional; each lookup starts from
                // the saved position and a missing key leaves the preset empty value.
                _parser.Ctx = ctx.Copy();
                _parser.LookupString(null, "AccessType", ref accessType);

                string defaultValue = "";
                _parser.Ctx = ctx.Copy();
                _parser.LookupString(null, "DefaultValue", ref defaultValue);

                UInt16 pdoMapping = 0;
                _parser.Ctx = ctx.Copy();
                _parser.LookupUint16(null, "PDOMapping", ref pdoMapping);
                // A mappable sub-item marks the whole object, not the sub-item, as mappable to a
                // TX or RX PDO.
                if (pdoMapping != 0)
                {
                    if (obj.Flags == null)
                        obj.Flags = new EcEsiInfoOdFlags();
                    obj.Flags.PdoMapping = EcEsiInfoOdPdoMapping.ETxOrRxPdo;
                }

                // Every sub-item gets its own info so a default value can be stored on it.
                var subItem = new EcEsiInfoOdSubItem(obj.Info)
                {
                    Name = strParamName,
                    Info = new EcEsiInfoOdObjectInfo()
                };

                if (!String.IsNullOrEmpty(defaultValue))
                {
                    this.ParseDefaultValue(subItem.Info, dataType, defaultValue);
                }

                obj.Info.SubItems.Add(subItem);

                // Makes sure the dictionary holds the simple type that the member below refers to
                // by name.
                this.LookupType(od, dataType);

                // The member carries its own simple type instance with the same name and bit size
                // as the registered one.
                var subType = new EcEsiInfoOdDataTypeSubItem(dt)
                {
                    SubIndex = subIndex,
                    Name = strParamName,
                    TypeName = dataType.GetEtherCatTypeName(),
                    Type = new EcEsiInfoOdDataTypeSimple(od)
                    {
                        BitSize = dataType.GetBitSize(),
                        Name = dataType.GetEtherCatTypeName()
                    }
                };


                if (!string.IsNullOrEmpty(accessType))
                {
                    subType.Flags = new EcEsiInfoOdFlags
                    {
                        Access = new EcEsiInfoOdAccess
                        {
                            AccessFlags = EcEsiInfoCiaDataTypeHelper.CiAParse(EcEsiInfoOdAccessFlags.ERo, accessType)
                        }
                    };
                }

                // Offsets are chained: the first member gets no offset here, the second always
                // starts at 16 whatever size sub-index 0 has, and each later one starts at the
                // previous offset plus the previous data type's size. UNSIGNED8, UNSIGNED32,
                // UNSIGNED16 give offsets 16 and 48 for the last two.
                KeyValuePair<uint, EcEsiInfoOdDataTypeSubItem> lastSubItem = dt.SubItems.LastOrDefault();
                if (lastSubItem.Value != null)
                {
                    if (dt.SubItems.Count == 1)
                        subType.BitOffs = 16;
                    else
                        subType.BitOffs = lastSubItem.Value.BitOffs + prevDataType.GetBitSize();
                }
                dt.SubItems.Add(subIndex, subType);

                // Kept for the next pass; the offset above needs the size of the previous
                // sub-item, which the current member does not record.
                prevDataType = dataType;
            }
        }

        /// <summary>
        /// Returns true when the text was read as hex with a lowercase "0x" prefix or as octal with
        /// a leading zero, false when neither prefix applies, and null for empty text or a failed
        /// octal conversion. Examples: "0x1F" gives 31, "017" gives 15, "0" gives 0 and true, "25"
        /// gives false, "089" and "0X10" give null.
        /// </summary>
        bool? ParseHexOct(string param, ref ulong value)
        {
            if (string.IsNullOrEmpty(param))
                return null;
            param = param.Trim();
            // A failed hex parse does not return here; "0xZZ" continues to the octal branch, which
            // throws on it and yields null.
            if (param.StartsWith("0x") &&
                ulong.TryParse(param.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out value))
                return true;
            try
            {
                if (param.StartsWith("0"))
                {
                    // Any text starting with "0" that is not valid hex is taken as base 8.
                    value = Convert.ToUInt64(param, 8);
                    return true;
                }
            }
            catch (Exception)
            {
                return null;
            }
            return false;
        }

        /// <summary>
        /// Null from ParseHexOct counts as handled and returns value, which is 0 in that case; only
        /// false leads to a decimal parse. "0x10" gives 16, "42" gives 42, "-5" and "abc" give 0.
        /// </summary>
        ulong ParseUint(string param)
        {
            ulong value = 0;
            bool? parseHexError = ParseHexOct(param, ref value);
            if (parseHexError ?? true)
                return value;
            return ulong.TryParse(param, out value) ? value : 0; 
        }

        /// <summary>
        /// Same rules as ParseUint, but decimal text may be negative and hex or octal results are
        /// reinterpreted as signed, so "0xFFFFFFFFFFFFFFFF" gives -1 and "-5" gives -5.
        /// </summary>
        long ParseInt(string param)
        {
            ulong value = 0;
            bool? parseHexError = ParseHexOct(param, ref value);
            long result;
            if (parseHexError ?? true)
                return (long)value;
            return long.TryParse(param, out result) ? result : 0;
        }

        /// <summary>
        /// Stores the default in the field that fits the data type: integers and booleans in
        /// DefaultValue, floats and byte strings in DefaultData, visible strings in DefaultString.
        /// Types without a case, such as the time types or EUnknown, store nothing.
        /// </summary>
        void ParseDefaultValue(EcEsiInfoOdObjectInfo esiInfo, EcInfoCiaDataType dataType, string defaultValue)
        {
            if (String.IsNullOrEmpty(defaultValue))
                return;

            switch (dataType)
            {
                case EcInfoCiaDataType.EInteger8:
                case EcInfoCiaDataType.EInteger16:
                case EcInfoCiaDataType.EInteger32:
                case EcInfoCiaDataType.EInteger24:
                case EcInfoCiaDataType.EInteger40:
                case EcInfoCiaDataType.EInteger48:
                case EcInfoCiaDataType.EInteger56:
                case EcInfoCiaDataType.EInteger64:
                    // Signed values are kept as their two's complement bit pattern, so "-5" is
                    // stored as 0xFFFFFFFFFFFFFFFB.
                    esiInfo.DefaultValue = (ulong)this.ParseInt(defaultValue);
                    break;
                case EcInfoCiaDataType.EBoolean:
                case EcInfoCiaDataType.EUnsigned8:
                case EcInfoCiaDataType.EUnsigned16:
                case EcInfoCiaDataType.EUnsigned32:
                case EcInfoCiaDataType.EUnsigned24:
                case EcInfoCiaDataType.EUnsigned40:
                case EcInfoCiaDataType.EUnsigned48:
                case EcInfoCiaDataType.EUnsigned56:
                case EcInfoCiaDataType.EUnsigned64:
                    // Booleans are read like unsigned numbers, so "1" gives 1 and "true" gives 0.
                    esiInfo.DefaultValue = ParseUint(defaultValue);
                    break;
                case EcInfoCiaDataType.EReal32:
                case EcInfoCiaDataType.EReal64:
                    {
                        double fDefVal;
                        // Parsed with the invariant culture. Text that cannot be read leaves no
                        // default. The bytes are in host byte order, 4 bytes for REAL32 and 8 for
                        // REAL64.
                        if (Double.TryParse(defaultValue, System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture, out fDefVal))
                        {
                            esiInfo.DefaultData = dataType == EcInfoCiaDataType.EReal32 ? BitConverter.GetBytes((float)fDefVal) : BitConverter.GetBytes(fDefVal);
                        }
                        break;
                    }
                case EcInfoCiaDataType.EVisibleString:
                    // The text is stored as it stands, without any length check against the type.
                    esiInfo.DefaultString = defaultValue;
                    break;
                case EcInfoCiaDataType.EOctetString:
                case EcInfoCiaDataType.EUnicodeString:
                case EcInfoCiaDataType.EDomain:
                    // These three types share the hex text form; the text is converted to bytes by
                    // the shared XML utility.
                    esiInfo.DefaultData = EcXmlUtility.ParseHexBinary(defaultValue);
                    break;
            }
        }

        /// <summary>
        /// Parses every object named in the list section listName and adds it to od. A list section
        /// that is missing or has no SupportedObjects key is skipped without any notice.
        /// </summary>
        void ParseObjectList(EcEsiInfoOd od, string listName)
        {
            // Resets the parser so the list section is searched from the start, whatever the
            // previous list left behind.
            _parser.ResetState();
            var objList = ReadObjectList(listName);
            if (objList == null)
                return;
            // Reset again so the object sections are searched from the start and not from the end
            // of the list section.
            _parser.ResetState();
            foreach (var element in objList)
            {
                // The first search continues from the current state, which fits objects whose
                // sections follow the list order; if it fails, the state is reset and the search
                // repeated from the start, so an index is only skipped when its section does not
                // exist at all.
                if (!_parser.LookupSection(element.ToString("X")))
                {
                    _parser.ResetState();
                    if (!_parser.LookupSection(element.ToString("X")))
                    {
                        continue;
                    }
                }
                // Steps past the section header, which ParseObjectDesc expects as its starting
                // position.
                _parser.NextLine();
                ParseObjectDesc(od, element);
            }
        }

        /// <summary>
        /// Reads a section with SupportedObjects=N and the keys "1" to "N" and returns the object
        /// indexes in key order; null means the section or its count is missing.
        /// </summary>
        IEnumerable<UInt16> ReadObjectList(string section)
        {
            if (!_parser.LookupSection(section))
                return null;
            var objs = new List<UInt16>();

            _parser.NextLine();
            UInt16 nrOfObjects = 0;
            // The count is read after stepping past the header; without it the list is treated as
            // missing.
            if (!_parser.LookupUint16(null, "SupportedObjects", ref nrOfObjects))
                return null;
            // The keys are decimal numbers from 1 up to the count; a missing key is skipped, so
            // the result can hold fewer than N entries.
            for (int it = 1; it <= nrOfObjects; ++it)
            {
                UInt16 number = 0;
                if (!_parser.LookupUint16(null, it.ToString(), ref number))
                    continue;
                objs.Add(number);
            }
            return objs;
        }

        /// <summary>
        /// Shared by all instances and compiled once; it checks a whole sub-index section id and
        /// captures the sub-index digits for ParseSubItems.
        /// </summary>
        static readonly Regex SubObjSecRegex = new Regex(
            "^[0-9a-fA-F]{1,4}" +
            "sub" +
            "(?<SubSection>[0-9a-fA-F]{1,2})$",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);
    }
}
