/*
 * Turns a CiA EDS text file into an EcInfoOd object dictionary. ReadEdsFile opens the stream,
 * wraps its lines in an InfParser, and Parse walks the MandatoryObjects, OptionalObjects and
 * ManufacturerObjects lists in that order. For each listed index it finds the object's section,
 * reads its keys into an EcInfoOdObject, and registers simple, complex and array data types in
 * od.DataTypes. Every lookup goes through the one InfParser: its context is saved and restored
 * around each key, and its substring-compare setting is switched on while sub-object sections are
 * read. Errors caught in ReadEdsFile are reported through Notify and turn into a null result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace EcEniEngine
{
    // ----------------------------------------------------------------------- //
    /// <summary>
    /// This class is the parser for CiA EDS files.
    /// </summary>
    // ----------------------------------------------------------------------- //
    internal class EcInfoEdsParser
    {

        // CANopen Data type encodings
        internal enum EcInfoCiaDataType
        {
            // Do not change the enumerator values
            EUnknown        = 0,

            /// <summary>
            /// These numbers are the DataType codes read from the file and cast straight into this
            /// enum, so each one must equal its file code. 0x000E and 0x0017 have no member, and
            /// those codes fall to the helpers' default branches.
            /// </summary>
            EBoolean        = 0x0001,
            EInteger8       = 0x0002,
            EInteger16      = 0x0003,
            EInteger32      = 0x0004,
            EUnsigned8      = 0x0005,
            EUnsigned16     = 0x0006,
            EUnsigned32     = 0x0007,
            EReal32         = 0x0008,
            EVisibleString  = 0x0009,
            EOctetString    = 0x000A,
            EUnicodeString  = 0x000B,
            ETimeOfDay      = 0x000C,
            ETimeDifference = 0x000D,

            EDomain         = 0x000F,

            EInteger24      = 0x0010,
            EReal64         = 0x0011,
            EInteger40      = 0x0012,
            EInteger48      = 0x0013,
            EInteger56      = 0x0014,
            EInteger64      = 0x0015,
            EUnsigned24     = 0x0016,
            EUnsigned40     = 0x0018,
            EUnsigned48     = 0x0019,
            EUnsigned56     = 0x001A,
            EUnsigned64     = 0x001B
        }


        // CANopen object type encodings
        private enum EcInfoCiaObjectType
        {
            // Do not change the enumerator values
            EDomain         = 0x0002,
            /// <summary>
            /// Values are cast directly from the ObjectType key. A code without a member, such as
            /// 0x0003, matches none of the branches in ParseObjectDesc, so the object is stored
            /// with only its name and index.
            /// </summary>
            EDeftype        = 0x0005,
            EDefStruct      = 0x0006,
            EVar            = 0x0007,
            EArray          = 0x0008,
            ERecord         = 0x0009
        }


        // INF file parser
        private readonly InfParser _parser;



        // ------------------------------------------------------------------- //
        /// <summary>
        /// Load the EDS file, parse it and return the object dictionary
        /// </summary>
        /// <param name="eniEngine">The EtherCAT Engineering instance.</param>
        /// <param name="reference">Reference of the EDS file.</param>
        // ------------------------------------------------------------------- //
        public static EcInfoOd ReadEdsFile(EcEniEngineApp eniEngine, string reference, string referer)
        {
            // The stream stays null if opening fails, and the finally block passes it to
            // ReleaseStream on every path, including that null case.
            Stream stream = null;
            try {
                // Read the EDS file from the file system
                stream = EcEniFile.GlobalIoManager.GetReadRelativeFileStream(reference, referer);
                // A missing file is turned into an exception so it takes the same Notify path as
                // any other read failure, with the exception message reported against the
                // reference.
                if (stream == null) {
                    throw new FileNotFoundException();
                }

                // Read file content
                return ReadEdsFile(eniEngine, stream, reference);
            }
            catch (Exception ex) {
                // The warning is reported and the exception swallowed, and the method falls
                // through to return null, so callers must treat null as "no dictionary".
                eniEngine.Notify(EcEniEngineCode.EWrnProcessingExtModuleFailed, reference, ex.Message);
                // NOTE: This is evil by intention.
            }
            finally {
                EcEniFile.GlobalIoManager.ReleaseStream(stream);
            }

            return null;
        }



        // ------------------------------------------------------------------- //
        /// <summary>
        /// Parse an EDS file and return the object dictionary.
        /// </summary>
        /// <param name="eniEngine">The EtherCAT Engineering instance.</param>
        /// <param name="reference">Reference of the EDS file.</param>
        // ------------------------------------------------------------------- //
        public static EcInfoOd ReadEdsFile(EcEniEngineApp eniEngine, Stream stream, string reference)
        {
            // CiaEds.Create returns null instead of throwing on read errors. Anything thrown by
            // the parser constructor or by Parse is caught here and reported against the
            // reference.
            try {
                var parser = new EcInfoEdsParser(CiaEds.Create(stream));
                return parser.Parse();
            }
            catch (Exception ex) {
                // Something went terrible wrong
                eniEngine.Notify(EcEniEngineCode.EWrnProcessingExtModuleFailed, reference, ex.Message);
            }
            return null;        // NOTE: This is evil by intention.
        }


        
        internal EcInfoEdsParser(CiaEds eds)
        {
            _parser = new InfParser(eds);
        }


        // Parse CiA EDS
        internal EcInfoOd Parse()
        {
            // The three lists are read in this order, and an object index is stored only once. An
            // index listed in more than one list therefore keeps the object built first, and data
            // types likewise keep their first definition.
            var od = new EcInfoOd();

            ParseObjectList(od, "MandatoryObjects");
            ParseObjectList(od, "OptionalObjects");
            ParseObjectList(od, "ManufacturerObjects");
            
            return od;
        }



        /// <summary>
        /// Expects the parser on the first line after the object's section header. ctxObject saves
        /// that position, and a fresh Copy of it is restored before each key lookup. Each key is
        /// therefore searched from the same line, whatever the previous lookup moved, and the saved
        /// SectionIds list is never changed.
        /// </summary>
        private void ParseObjectDesc(EcInfoOd od, ushort objIdx)
        {
            ushort value = 0;
            var objName = "";
            ParserContext ctxObject = _parser.Ctx.Copy();

            // Without a ParameterName the object is skipped and nothing is added to od.
            if (!_parser.LookupString(null, "ParameterName", ref objName)) {
                return;
            }

            // Determine object type

            var objType = EcInfoCiaObjectType.EVar;

            _parser.Ctx = ctxObject.Copy();
            // An object without ObjectType keeps the VAR default set above.
            if (_parser.LookupUint16(null, "ObjectType", ref value)) {
                objType = (EcInfoCiaObjectType)value;
            }

            // Determine data type

            var dtCias = objType == EcInfoCiaObjectType.EDomain ? EcInfoCiaDataType.EDomain : EcInfoCiaDataType.EUnknown;

            // Every known object type reads DataType. When the key is absent, a DOMAIN falls back
            // to the DOMAIN data type, while other types stay EUnknown, which later maps to
            // "Unknown" and 0 bits.
            if (objType == EcInfoCiaObjectType.EDomain || objType == EcInfoCiaObjectType.EDeftype 
                || objType == EcInfoCiaObjectType.EDefStruct || objType == EcInfoCiaObjectType.EVar 
                || objType == EcInfoCiaObjectType.EArray || objType == EcInfoCiaObjectType.ERecord) {
                _parser.Ctx = ctxObject.Copy();
                if (_parser.LookupUint16(null, "DataType", ref value)) {
                    dtCias = (EcInfoCiaDataType)value;
                }
            }

            // Determine object flags

            var accessType = (string)null;

            // Access rights are read only for DOMAIN, DEFTYPE and VAR. A DOMAIN without AccessType
            // becomes read-write, while a DEFTYPE or VAR without it gets no Flags at all rather
            // than a read-only flag.
            if (objType == EcInfoCiaObjectType.EDomain || objType == EcInfoCiaObjectType.EDeftype || objType == EcInfoCiaObjectType.EVar) {
                _parser.Ctx = ctxObject.Copy();
                if (!_parser.LookupString(null, "AccessType", ref accessType) && objType == EcInfoCiaObjectType.EDomain) {
                    accessType = "rw";
                }
            }

            // Determine object's default value

            var defaultVal = (string)null;
            if (objType == EcInfoCiaObjectType.EDomain || objType == EcInfoCiaObjectType.EDeftype 
                || objType == EcInfoCiaObjectType.EVar) {
                _parser.Ctx = ctxObject.Copy();
                _parser.LookupString(null, "DefaultValue", ref defaultVal);
            }

            // Determine PDO mapping

            ushort pdoMapping = 0;
            // Any nonzero PDOMapping, for example 1, marks the object as mappable. Records and
            // arrays get this flag only through their sub-items in ParseSubItems.
            if (objType == EcInfoCiaObjectType.EDeftype || objType == EcInfoCiaObjectType.EVar) {
                _parser.Ctx = ctxObject.Copy();
                _parser.LookupUint16(null, "PDOMapping", ref pdoMapping);
            }

            // Determine SubNumber

            byte subNumber = 0;
            // SubNumber bounds the loop in ParseSubItems. If it is absent it stays 0 and no
            // sub-items are read, which leaves an array with no registered data types.
            if (objType == EcInfoCiaObjectType.EDefStruct || objType == EcInfoCiaObjectType.ERecord 
                || objType == EcInfoCiaObjectType.EArray) {
                _parser.Ctx = ctxObject.Copy();
                _parser.LookupUint8(null, "SubNumber", ref subNumber);
            }

            // Create Object

            var obj = new EcInfoOdObject(od) { Name = objName, Index = objIdx };

            // If the index is already present, the earlier object is kept and this one is built
            // but not stored.
            if (!od.Objects.ContainsKey(objIdx)) {
                      od.Objects.Add(objIdx, obj);
            }

            // Create DataTypes / ObjectInfo

            if (objType == EcInfoCiaObjectType.EVar || objType == EcInfoCiaObjectType.EDeftype) {
                // The type is registered under its EtherCAT name, so UNSIGNED16 gives "UINT" with
                // 16 bits. Strings are sized with an element count of 0.
                obj.TypeName = LookupType(od, dtCias);
                obj.BitSize = dtCias.GetBitSize();

                if (!string.IsNullOrEmpty(accessType)) {
                    obj.Flags = new EcInfoOdFlags {
                        Access = new EcInfoOdAccess { AccessFlags = EcInfoOdAccessFlags.ERo.CiAParse(accessType) }
                    };
                }

                if (!string.IsNullOrEmpty(defaultVal)) {
                    obj.Info = new EcInfoOdObjectInfo();
                    ParseDefaultValue(obj.Info, dtCias, defaultVal);
                }

                // Flags may already exist from AccessType; they are created here only when PDO
                // mapping is the sole flag.
                if(pdoMapping != 0) {
                    if(obj.Flags == null) {
                        obj.Flags = new EcInfoOdFlags();
                    }

                    obj.Flags.PdoMapping = EcInfoOdPdoMapping.ETxOrRxPdo;
                }
            }
            else if (objType == EcInfoCiaObjectType.ERecord || objType == EcInfoCiaObjectType.EDefStruct) {
                // The name is "DT" plus the index in upper-case hex without padding, so 0x1018
                // gives "DT1018" and 0x100 gives "DT100".
                obj.TypeName = "DT" + objIdx.ToString("X");
                var dtCom = new EcInfoOdDataTypeComplex(od) { Name = obj.TypeName };
                obj.Info = new EcInfoOdObjectInfo();

                // ParseSubItems turns SubstringCompare on, so the next line switches it off before
                // any later section lookup.
                ParseSubItems(od, obj, dtCom, subNumber);

                // Calculate the entire size of the complex data type
                _parser.Cfg.SubstringCompare = false;
                var lastSubItem = dtCom.SubItems.LastOrDefault();
                // The size runs to the end of the last sub-item. For UNSIGNED8 at 0, UNSIGNED32 at
                // 16 and UNSIGNED32 at 48, the record is 48 + 32 = 80 bits. With no sub-items,
                // BitSize is left unset.
                if (lastSubItem.Value != null)
                    dtCom.BitSize = lastSubItem.Value.BitOffs + lastSubItem.Value.Type.BitSize;

                // A type already registered under this name is kept, and the new definition is
                // discarded.
                if (od.DataTypes.ContainsKey(obj.TypeName)) {
                    return;
                }

                od.DataTypes.Add(obj.TypeName, dtCom);
            }
            else if (objType == EcInfoCiaObjectType.EArray) {
                // First create complex data type: array info + elements
                // The simple data type of the elements will be created in ParseSubItem
                obj.TypeName = "DT" + objIdx.ToString("X");
                var dtCom = new EcInfoOdDataTypeComplex(od) { Name = obj.TypeName };
                // The array type holds only the elements; the complex type wraps it after the
                // sub-index 0 entry.
                var dtArr = new EcInfoOdDataTypeArray(od) { Name = obj.TypeName + "ARR" };
                obj.Info = new EcInfoOdObjectInfo();

                ParseSubItems(od, obj, dtCom, subNumber);

                // Calculate the entire size of the array
                _parser.Cfg.SubstringCompare = false;
                // Fewer than two sub-items means there is no element after sub-index 0. The object
                // keeps its TypeName, but neither data type is registered.
                if (dtCom.SubItems.Count < 2) return;
                // Only the last sub-item's type is used for every element. For example, sub-index
                // 0 UNSIGNED8 plus four UNSIGNED16 entries gives 4 elements of 16 bits, so the
                // array is 64 bits and the complex type is 16 + 64 = 80.
                var subItem = dtCom.SubItems.Last().Value;
                // This adds the element's simple type only if ParseSubItems has not already
                // registered it.
                LookupType(od, subItem.Type.Name, subItem.Type.BitSize);
                dtArr.BaseTypeName = subItem.TypeName;
                dtArr.BitSize = subItem.Type.BitSize * ((uint)dtCom.SubItems.Count - 1);
                dtArr.Dim[0].Elements = (uint)dtCom.SubItems.Count - 1;
                // Elements are indexed from 1, matching their sub-indices 1 to n.
                dtArr.Dim[0].LBound = 1;


                // Create subItem0 for complex data type
                dtCom.BitSize = 16 + dtArr.BitSize;

                // The per-element sub-items are replaced by sub-index 0 plus one "Elements" entry
                // of the array type at bit 16. Bit 16 follows the 16 bits reserved for sub-index
                // 0, whatever that entry's own type size.
                var subItem0 = dtCom.SubItems.First().Value;
                dtCom.SubItems.Clear();
                dtCom.SubItems.Add(0, subItem0);

                dtCom.SubItems.Add(1, new EcInfoOdDataTypeSubItem(dtCom) {
                    Name = "Elements",
                    SubIndex = 1,
                    TypeName = dtArr.Name,
                    BitOffs = 16
                });

                // Both types are added only if neither name exists, so the pair is never half
                // registered.
                if (od.DataTypes.ContainsKey(dtCom.Name) || od.DataTypes.ContainsKey(dtArr.Name)) {
                    return;
                }

                od.DataTypes.Add(dtCom.Name, dtCom);
                od.DataTypes.Add(dtArr.Name, dtArr);
            }
        }

        
        private string LookupType(EcInfoOd od, EcInfoCiaDataType dataType)
        {
            // No element count is passed here, so every string object shares the name "STRING(0)"
            // with 0 bits.
            var etherCatTypeName = dataType.GetEtherCatTypeName();
            LookupType(od, etherCatTypeName, dataType.GetBitSize());
            
            return etherCatTypeName;
        }

        private void LookupType(EcInfoOd od, string etherCatTypeName, uint bitSize)
        {
            // The first registration of a name wins; a later call with a different bit size under
            // the same name changes nothing.
            if (!od.DataTypes.ContainsKey(etherCatTypeName)) {
                od.DataTypes.Add(etherCatTypeName, new EcInfoOdDataTypeSimple(od) { Name = etherCatTypeName, BitSize = bitSize });
            }
        }


        private void ParseSubItems(EcInfoOd od, EcInfoOdObject obj, EcInfoOdDataTypeComplex dt, ushort subNumber)
        {
            // A zero count reads nothing and leaves SubstringCompare untouched.
            if (subNumber == 0) {
                return;
            }

            // Substring comparison lets the "<index>sub" prefix built below match the full
            // sub-section names. Callers switch it off again afterwards.
            _parser.Cfg.SubstringCompare = true;

            // For example, index 0x1A00 gives "1A00sub"; the regex then takes the sub-index from
            // the matched section id.
            var subSection = obj.Index.ToString("X") + "sub";
            byte subIndex = 0;
            ushort value = 0;
            var lastCiaType = EcInfoCiaDataType.EUnknown;

            // The loop runs at most SubNumber times. Any missing section or key ends the whole
            // loop, and the sub-items read so far are kept.
            for (int i = 0; i < subNumber; i++) {

                // Lookup sub-section and break if not found
                if (!_parser.LookupSection(subSection)) {
                    return;
                }

                // The object must not be declared in more than one section
                if (_parser.Ctx.SectionIds.Count != 1) {
                    return;
                }

                // Try to get SubIndex from section
                Match m = SubObjSecRegex.Match(_parser.Ctx.SectionIds[0]);
                // For "1018sub2" the group is "2", giving sub-index 2, and "1A00subA" gives 10. If
                // the id does not fit the pattern, subIndex keeps the previous iteration's value,
                // or 0 on the first pass.
                if (m.Success && !byte.TryParse(m.Groups["SubSection"].Value, System.Globalization.NumberStyles.AllowHexSpecifier, null, out subIndex)) {
                    return;
                }

                // The parser moves past the section header before the position is saved, as
                // ParseObjectList does for whole objects.
                _parser.NextLine();
                var ctxSubObject = _parser.Ctx.Copy();

                // Determine name

                var name = "";

                // Must have a ParameterName
                if (!_parser.LookupString(null, "ParameterName", ref name)) {
                    return;
                }

                // If this (sub) object has a DataType we add it as type of the complex tpye
                _parser.Ctx = ctxSubObject.Copy();
                // A sub-object without a DataType ends the loop, since no type name or size can be
                // derived for it.
                if (!_parser.LookupUint16(null, "DataType", ref value)) {
                    return;
                }

                var dtCiaType = (EcInfoCiaDataType)value;

                // Determine object flags

                var accessType = "";

                _parser.Ctx = ctxSubObject.Copy();
                _parser.LookupString(null, "AccessType", ref accessType);

                // Determine object's default value

                var defaultVal = "";
                _parser.Ctx = ctxSubObject.Copy();
                _parser.LookupString(null, "DefaultValue", ref defaultVal);

                // Determine PDO mapping

                ushort pdoMapping = 0;
                _parser.Ctx = ctxSubObject.Copy();
                _parser.LookupUint16(null, "PDOMapping", ref pdoMapping);
                // PDO mapping on any sub-object marks the parent object as mappable, not the
                // sub-item.
                if (pdoMapping != 0) {
                    if (obj.Flags == null) {
                        obj.Flags = new EcInfoOdFlags();
                    }

                    obj.Flags.PdoMapping = EcInfoOdPdoMapping.ETxOrRxPdo;
                }


                // Create object info
                
                var objInfoSubItem = new EcInfoOdSubItem(obj.Info) { Name = name, Info = new EcInfoOdObjectInfo() };

                // Each sub-object that gets this far adds one entry to obj.Info.SubItems, whether
                // or not it has a default.
                if (!string.IsNullOrEmpty(defaultVal)) {

                    // parse default value
                    ParseDefaultValue(objInfoSubItem.Info, dtCiaType, defaultVal);
                }
                
                obj.Info.SubItems.Add(objInfoSubItem);

                // Create dataType
                
                LookupType(od, dtCiaType);

                // The sub-item carries its own simple type instance with the same name and bit
                // size as the one registered in od.
                var subItem = new EcInfoOdDataTypeSubItem(dt) {
                    SubIndex = subIndex,
                    Name = name,
                    TypeName = dtCiaType.GetEtherCatTypeName(),
                    Type = new EcInfoOdDataTypeSimple(od){
                        BitSize = dtCiaType.GetBitSize(),
                        Name= dtCiaType.GetEtherCatTypeName()
                    }
                };

                if(!string.IsNullOrEmpty(accessType)) {
                    subItem.Flags = new EcInfoOdFlags {
                        Access = new EcInfoOdAccess { AccessFlags = EcInfoOdAccessFlags.ERo.CiAParse(accessType) }
                    };
                }

                // SubItem0 always has offset 0 (within complex data type)
                var lastSubItem = dt.SubItems.LastOrDefault();
                // Offsets chain from the previous entry. The second sub-item starts at 16, and
                // each later one adds the previous entry's size, so after an UNSIGNED32 at 16 the
                // next starts at 16 + 32 = 48.
                if(lastSubItem.Value != null) {
                    if(dt.SubItems.Count == 1) {
                       subItem.BitOffs = 16;
                    }
                    else {
                        subItem.BitOffs = lastSubItem.Value.BitOffs + lastCiaType.GetBitSize();
                    }
                }

                dt.SubItems.Add(subIndex, subItem);

                lastCiaType = dtCiaType;

            }
        }


        /// <summary>
        /// Returns true for a hex or octal value, false when the text is neither, and null for
        /// empty input or a leading "0" that is not valid octal. "0x1F" gives 31, "017" gives 15,
        /// and "0" parses as octal 0. "09", "0X1F" (upper-case X) and "0xZZ" throw inside Convert
        /// and yield null, while "123" gives false.
        /// </summary>
        private bool? ParseHexOct(string param, ref ulong value)
        {
            if (string.IsNullOrEmpty(param)) {
                return null;
            }

            param = param.Trim();

            // Try to parse hex value
            if(param.StartsWith("0x") && ulong.TryParse(param.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out value)) {
                return true;
            }

            // Try to parse oct value
            try {
                if (param.StartsWith("0")) {
                    value = Convert.ToUInt64(param, 8);
                    return true;
                }
            }
            catch (Exception) {
                return null;
            }

            return false;       // not hex nor oct
        }

        private ulong ParseUint(string param)
        {
            ulong val = 0;
            var hexOct = ParseHexOct(param, ref val);

            // Both true and null return val. For null, val is 0, so invalid octal such as "09"
            // yields 0 and is not retried as decimal.
            if(hexOct != false) {
                return val;
            }


            // Parse standard syntax

            if (!ulong.TryParse(param, out val)) {
                // Negative or non-numeric text, such as "-5", also yields 0.
                return 0;
            }

            return val;
        }

        private long ParseInt(string param)
        {
            ulong valHexOct = 0;
            var hexOct = ParseHexOct(param, ref valHexOct);

            if(hexOct != false) {
                // Hex and octal values are reinterpreted as signed, so "0xFFFFFFFFFFFFFFFF"
                // becomes -1.
                return (long)valHexOct;
            }

            // Parse standard syntax

            long val = 0;
            // Decimal accepts a sign, so "-5" gives -5. ParseDefaultValue stores that as the ulong
            // bit pattern 0xFFFFFFFFFFFFFFFB.
            if (!long.TryParse(param, out val)) {
                return 0;
            }

            return val;
        }

        /// <summary>
        /// Only the field that fits the type is filled. Integers go into DefaultValue, reals into
        /// DefaultData as raw bytes, visible strings into DefaultString, and byte-like types into
        /// DefaultData via ParseHexBinary. Time types and any unlisted code leave info untouched.
        /// </summary>
        private void ParseDefaultValue(EcInfoOdObjectInfo info, EcInfoCiaDataType dataType, string defaultValue)
        {
            if (string.IsNullOrEmpty(defaultValue)) {
                return;
            }

            switch (dataType) {
                case EcInfoCiaDataType.EInteger8:
                case EcInfoCiaDataType.EInteger16:
                case EcInfoCiaDataType.EInteger24:
                case EcInfoCiaDataType.EInteger32:
                case EcInfoCiaDataType.EInteger40:
                case EcInfoCiaDataType.EInteger48:
                case EcInfoCiaDataType.EInteger56:
                case EcInfoCiaDataType.EInteger64:
                    info.DefaultValue = (ulong)ParseInt(defaultValue);
                    break;

                case EcInfoCiaDataType.EBoolean:
                case EcInfoCiaDataType.EUnsigned8:
                case EcInfoCiaDataType.EUnsigned16:
                case EcInfoCiaDataType.EUnsigned24:
                case EcInfoCiaDataType.EUnsigned32:
                case EcInfoCiaDataType.EUnsigned40:
                case EcInfoCiaDataType.EUnsigned48:
                case EcInfoCiaDataType.EUnsigned56:
                case EcInfoCiaDataType.EUnsigned64:
                    info.DefaultValue = ParseUint(defaultValue);
                    break;

                case EcInfoCiaDataType.EReal32:
                case EcInfoCiaDataType.EReal64:
                    double val;
                    // Uses the invariant culture; text that does not parse leaves no default value.
                    if (!double.TryParse(defaultValue, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out val)) {
                        break;
                    }

                    // A REAL32 default is narrowed to float first, so "1.5" stores 4 bytes and a
                    // REAL64 stores 8, in the byte order BitConverter uses on this machine.
                    info.DefaultData = dataType == EcInfoCiaDataType.EReal32 ?
                        BitConverter.GetBytes((float)val) : BitConverter.GetBytes(val);
                    break;

                case EcInfoCiaDataType.EVisibleString:
                    info.DefaultString = defaultValue;
                    break;

                case EcInfoCiaDataType.EUnicodeString:
                case EcInfoCiaDataType.EOctetString:
                case EcInfoCiaDataType.EDomain:
                    info.DefaultData = EcXmlUtility.ParseHexBinary(defaultValue);
                    break;

                case EcInfoCiaDataType.ETimeDifference:
                case EcInfoCiaDataType.ETimeOfDay:
                    break;
            }
        }
        
        /// <summary>
        /// The list section is searched from the start of the file. Each object is then searched
        /// onward from the previous hit and, failing that, from the start again, so indexes listed
        /// out of file order are still found. An index with no section is skipped.
        /// </summary>
        private void ParseObjectList(EcInfoOd od, string listName)
        {
            // NOTE: Sometimes there is leading stuff in some EDS files before the lists (e.g. dot in the "Mandatory Object") so we search upfront.
            _parser.ResetState();

            // A null result, meaning the list section or its SupportedObjects key is missing,
            // skips only this list.
            var objIdxs = ReadObjectList(listName);
            if(objIdxs == null) {
                return;
            }

            // NOTE: Sometimes there is leading stuff in some EDS files before the objects (e.g. ctrl-M in the "6044") so we search upfront.
            _parser.ResetState();

            foreach(var objIdx in objIdxs) {
                // Find object's definition
                if (!_parser.LookupSection(objIdx.ToString("X"))) {
                    // Retry from the beginning of the file
                    _parser.ResetState();
                    if (!_parser.LookupSection(objIdx.ToString("X"))) {
                        continue;
                    }
                }

                // Parse object definition
                _parser.NextLine();
                // NextLine above moves past the header, so ParseObjectDesc saves the first line
                // inside the object's section.
                ParseObjectDesc(od, objIdx);
            }
        }


        /// <summary>
        /// Reads "SupportedObjects=n" and then the keys "1" to "n"; for n = 3 it reads keys 1, 2
        /// and 3. A numbered key that cannot be read is skipped, so the result can hold fewer than
        /// n indexes.
        /// </summary>
        private IEnumerable<ushort> ReadObjectList(string section)
        {
            // Open section containing the object list
            if (!_parser.LookupSection(section)) {
                return null;
            }

            // Read listed object indicies
            var objIdxs = new List<ushort>();

            _parser.NextLine();

            ushort cntObjs = 0;
            if (!_parser.LookupUint16(null, "SupportedObjects", ref cntObjs)) {
                return null;
            }

            for (int i = 1; i <= cntObjs; i++) {
                ushort objIdx = 0;
                if (_parser.LookupUint16(null, i.ToString(), ref objIdx)) {
                    objIdxs.Add(objIdx);
                }
            }

            return objIdxs;
        }



        // Regex to find EtherCAT sub-section: <obj idx>sub<sub section>
        private static readonly Regex SubObjSecRegex = new Regex(@"^[0-9a-fA-F]{1,4}sub(?<SubSection>[0-9a-fA-F]{1,2})$",
            RegexOptions.CultureInvariant | RegexOptions.Compiled);
    }
}
