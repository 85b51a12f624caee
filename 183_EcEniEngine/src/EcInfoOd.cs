/*
 * Reads an object dictionary from XML through XPath navigators and writes it back out with an
 * XmlWriter. EcInfoOd.DeserializeXml creates the dictionary and parses every DataType node into
 * one of four data type classes, chosen by the node's child elements. It then parses every Object
 * node into an EcInfoOdObject, keying data types by name and objects by index. Objects carry
 * optional Info, which may nest sub items, and Flags, whose short text codes the static helper
 * extension methods translate to and from enum values. Duplicate keys and a missing array base
 * type are reported through EcXmlUtility.ReportEsiError while parsing carries on.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine
{
	#region EcInfoOdFlagsHelper

    /// <summary>
    /// Helper class containing some static functions to cover exceptional behaviour, when using cast parse functions
    /// </summary>
    /// <exclude />
    public static class EcInfoOdFlagsHelper
	{
		/// <summary>
		/// Maps an access flag to its text code; any value outside the three listed yields "??",
		/// which Parse would read back as ERo.
		/// </summary>
		public static string GetName(this EcInfoOdAccessFlags input)
		{
			switch(input) {
			case EcInfoOdAccessFlags.EWo:
				return "wo";
			case EcInfoOdAccessFlags.ERw:
				return "rw";
			case EcInfoOdAccessFlags.ERo:
				return "ro";
			}
			return "??";
		}

		/// <summary>
		/// The input argument is never read; it only lets the call bind as an extension on the
		/// enum. Matching is exact and case-sensitive, and any other text, including null and "ro"
		/// itself, falls through to ERo, so for example "RW" gives ERo.
		/// </summary>
		public static EcInfoOdAccessFlags Parse(this EcInfoOdAccessFlags input, string value)
		{
			switch (value) {
			case "wo":
				return EcInfoOdAccessFlags.EWo;
			case "rw":
				return EcInfoOdAccessFlags.ERw;
			}
			return EcInfoOdAccessFlags.ERo;
		}

		/// <summary>
		/// Category codes are single letters; unlisted enum values give "??".
		/// </summary>
		public static string GetName(this EcInfoOdCategory input)
		{
			switch(input) {
			case EcInfoOdCategory.EConditional:
				return "c";
			case EcInfoOdCategory.EMandatory:
				return "m";
			case EcInfoOdCategory.EOptional:
				return "o";
			}
			return "??";
		}

		/// <summary>
		/// As with the access parse, the input argument is unused and matching is case-sensitive;
		/// anything other than "c" or "m" becomes EOptional, so "M" gives EOptional.
		/// </summary>
		public static EcInfoOdCategory Parse(this EcInfoOdCategory input, string value)
		{
			switch (value) {
			case "c":
				return EcInfoOdCategory.EConditional;
			case "m":
				return EcInfoOdCategory.EMandatory;
			}
			return EcInfoOdCategory.EOptional;
		}

		/// <summary>
		/// ENone and any unlisted value give an empty string; EcInfoOdFlags.SerializeToXml skips
		/// ENone, so no empty PdoMapping element is written for it.
		/// </summary>
		public static string GetName(this EcInfoOdPdoMapping input)
		{
			switch(input) {
			case EcInfoOdPdoMapping.ETxOrRxPdo:
				return "tr";
			case EcInfoOdPdoMapping.ERxPdo:
				return "r";
			case EcInfoOdPdoMapping.ETxPdo:
				return "t";
			}
			return "";
		}

		/// <summary>
		/// Unlike the other parsers this one accepts null, giving ENone, and lowercases first, so
		/// "T" and "t" both give ETxPdo.
		/// </summary>
		public static EcInfoOdPdoMapping Parse(this EcInfoOdPdoMapping input, string value)
		{
			if (value == null) return EcInfoOdPdoMapping.ENone;

			switch (value.ToLower()) {
			// Both "tr" and "rt" map to the same value, so an input of "rt" is written back as
			// "tr".
			case "tr": 
				return EcInfoOdPdoMapping.ETxOrRxPdo;
			case "rt": // Legacy values > rx + tx = tx OR rx > TX_OR_RX_PDO
				return EcInfoOdPdoMapping.ETxOrRxPdo;
			case "r":
				return EcInfoOdPdoMapping.ERxPdo;
			case "t":
				return EcInfoOdPdoMapping.ETxPdo;
			}
			return EcInfoOdPdoMapping.ENone;
		}

		/// <summary>
		/// Each listed value yields the same code Parse accepts, so those round-trip;
		/// ENoRestrictions and unlisted values give "No Restrictions", and the flags writer leaves
		/// the attribute out entirely for ENoRestrictions.
		/// </summary>
		public static string GetName(this EcInfoOdAccessRestrictions input)
		{
			switch(input) {
			case EcInfoOdAccessRestrictions.EPreOp:
				return "PreOP";
			case EcInfoOdAccessRestrictions.EPreOpSafeOp:
				return "PreOP_SafeOP";
			case EcInfoOdAccessRestrictions.EPreOpOp:
				return "PreOP_OP";
			case EcInfoOdAccessRestrictions.ESafeOp:
				return "SafeOP";
			case EcInfoOdAccessRestrictions.ESafeOpOp:
				return "SafeOP_OP";
			case EcInfoOdAccessRestrictions.EOp:
				return "OP";
			}
			return "No Restrictions";
		}

		/// <summary>
		/// Exact, case-sensitive match; "preop" or any unknown code gives ENoRestrictions.
		/// </summary>
		public static EcInfoOdAccessRestrictions Parse(this EcInfoOdAccessRestrictions input, string value)
		{
			switch (value) {
			case "PreOP":
				return EcInfoOdAccessRestrictions.EPreOp;
			case "PreOP_SafeOP":
				return EcInfoOdAccessRestrictions.EPreOpSafeOp;
			case "PreOP_OP":
				return EcInfoOdAccessRestrictions.EPreOpOp;
			case "SafeOP":
				return EcInfoOdAccessRestrictions.ESafeOp;
			case "SafeOP_OP":
				return EcInfoOdAccessRestrictions.ESafeOpOp;
			case "OP":
				return EcInfoOdAccessRestrictions.EOp;
			}
			return EcInfoOdAccessRestrictions.ENoRestrictions;
		}
	}

	#endregion
	#region EcInfoOd

    /// <summary>
    /// Root of a parsed dictionary: data types keyed by name and objects keyed by index, both
    /// filled by DeserializeXml and written out by SerializeToXml in the order the maps enumerate
    /// them.
    /// </summary>
    public class EcInfoOd
    {
        public EcInfoOdDataTypeMap DataTypes { get; set; }
        public EcInfoOdItemMap Objects { get; set; }

        /// <summary>
        /// Internal, so code outside this assembly cannot construct one directly; both maps start
        /// empty rather than null, which SerializeToXml relies on when it reads their Count.
        /// </summary>
        internal EcInfoOd()
        {
            DataTypes = new EcInfoOdDataTypeMap();
            Objects = new EcInfoOdItemMap();
        }

        /// <summary>
        /// Data types are read before objects, each in document order; every node is handled on its
        /// own, so a duplicate entry is reported without stopping the rest.
        /// </summary>
        private void InternalDeserializeXml(EcSerializationInfo serInfo, XPathNavigator odNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && odNode != null, "DeserializeXml: serInfo or odNode is null!"))
                return;

            XPathNodeIterator dtIt = odNode.Select("DataTypes/DataType");
            while (dtIt.MoveNext())
            {
                DeserializeDataType(serInfo, dtIt.Current);
            }

            XPathNodeIterator objIt = odNode.Select("Objects/Object");
            while (objIt.MoveNext())
            {
                // Each object gets this dictionary as Parent and is fully parsed before insertion,
                // because its Index key is only known after DeserializeXml has run.
                EcInfoOdObject obj = new EcInfoOdObject(this);
                obj.DeserializeXml(serInfo, objIt.Current);
                // A second object with the same Index makes Add throw ArgumentException; the catch
                // reports it against the offending node and the loop moves on to the next Object
                // node.
                try
                {
                    Objects.Add(obj.Index, obj);
                }
                catch (ArgumentException)
                {
                    // The index is formatted in decimal here, e.g. index 0x1000 is reported as
                    // 4096.
                    EcXmlUtility.ReportEsiError(serInfo, objIt.Current, string.Format("Duplicate Index {0} in object dictionary", obj.Index));
                }
            }
        }

        // throws
        public static EcInfoOd DeserializeXml(EcSerializationInfo serInfo, XPathNavigator odNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "DeserializeXml: serInfo is null!"))
                return null;

            // A missing dictionary node is not an error: the result is null, just as when the
            // guard above trips, so callers must check for null.
            if (odNode == null)
                return null;

            // Otherwise the dictionary is returned even when duplicates were reported during
            // parsing.
            EcInfoOd od = new EcInfoOd();
            od.InternalDeserializeXml(serInfo, odNode);
            return od;
        }

        // throws
        private void DeserializeDataType(EcSerializationInfo serInfo, XPathNavigator dtNode)
        {
            // The child elements decide the concrete class in a fixed priority: ArrayInfo first,
            // then EnumInfo, then SubItem, else simple; a DataType carrying both ArrayInfo and
            // SubItem therefore becomes an array type.
            XPathNodeIterator arrInfo = dtNode.Select("ArrayInfo");
            XPathNodeIterator enumInfo = dtNode.Select("EnumInfo");
            XPathNodeIterator complexInfo = dtNode.Select("SubItem");
            EcInfoOdDataType dataType;
            {
                if (arrInfo.Count > 0)
                {
                    dataType = new EcInfoOdDataTypeArray(this);
                }
                else if (enumInfo.Count > 0)
                {
                    dataType = new EcInfoOdDataTypeEnum(this);
                }
                else if (complexInfo.Count > 0)
                {
                    dataType = new EcInfoOdDataTypeComplex(this);
                }
                else
                {
                    dataType = new EcInfoOdDataTypeSimple(this);
                }
            }
            // The type must be parsed before insertion because its Name, the map key, is filled in
            // by DeserializeXml.
            dataType.DeserializeXml(serInfo, dtNode);
            // A repeated name makes Add throw ArgumentException; the error is reported and the
            // remaining data types are still parsed.
            try
            {
                DataTypes.Add(dataType.Name, dataType);
            }
            catch (ArgumentException)
            {
                EcXmlUtility.ReportEsiError(serInfo, dtNode, string.Format("OD Builder: Datatype {0} already defined", dataType.Name));
            }
        }

        /// <summary>
        /// Writes a Dictionary element holding DataTypes and Objects; the DataTypes wrapper appears
        /// only when the map is non-empty, while Objects is always written, so an empty dictionary
        /// gives an Objects element with no children.
        /// </summary>
        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("Dictionary");
            if (DataTypes.Count > 0)
                writer.WriteStartElement("DataTypes");
            foreach (KeyValuePair<string, EcInfoOdDataType> dt in DataTypes)
            {
                dt.Value.SerializeToXml(writer);
            }
            if (DataTypes.Count > 0)
                writer.WriteEndElement();
            writer.WriteStartElement("Objects");
            foreach (KeyValuePair<uint, EcInfoOdObject> obj in Objects)
            {
                obj.Value.SerializeToXml(writer);
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }

	#endregion
	#region EcInfoOdObject

    /// <summary>
    /// One dictionary entry identified by Index, with its type name, size in bits, optional Info
    /// and Flags set from construction on; Parent points back to the owning dictionary.
    /// </summary>
    public class EcInfoOdObject
    {
        public EcInfoOd Parent { get; private set; }
        public uint Index { get; set; }
        public bool DependOnSlot { get; set; }
        public bool DependOnSlotGroup { get; set; }
        public bool OverwrittenByModule { get; set; }
        public string Name { get; set; }
        public string TypeName { get; set; }
        public uint BitSize { get; set; }
        public EcInfoOdObjectInfo Info { get; set; }
        public EcInfoOdFlags Flags { get; set; }
        public bool CompleteAccess { get; set; }
        public List<EcInfoOdProperty> Properties { get; private set; }

        /// <summary>
        /// InitDefaults gives Flags an Access object, category EOptional and PDO mapping ENone, so
        /// an object read without a Flags element still writes a Flags element with an Access child
        /// and Category "o".
        /// </summary>
        public EcInfoOdObject(EcInfoOd parent)
        {
            this.Parent = parent;
            Properties = new List<EcInfoOdProperty>();
            Flags = new EcInfoOdFlags();
            Flags.InitDefaults();
        }

        /// <summary>
        /// Index is shown in lowercase hex without padding, e.g. Index 6656 with Name "Foo" gives
        /// "0x1a00:Foo".
        /// </summary>
        public override string ToString()
        {
            return string.Format("0x{0:x}:{1}", Index, Name);
        }

        /// <summary>
        /// MemberwiseClone copies fields one level deep: the copy gets its own Index, Name and
        /// other value fields, but shares Parent, Info, Flags and the Properties list with the
        /// source, so editing those through either object affects both.
        /// </summary>
        public EcInfoOdObject DepthCopy()
        {
            return (EcInfoOdObject)MemberwiseClone();
        }

        /// <summary>
        /// Reads Index and its three optional attributes, then Name, Type and BitSize, then
        /// optional Info and Flags, and finally Properties. The Index and Type nodes, and Name when
        /// no multi-language text is found, are dereferenced without a null check, so they must be
        /// present.
        /// </summary>
        public void DeserializeXml(EcSerializationInfo serInfo, XPathNavigator objNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && objNode != null, "DeserializeXml: serInfo or objNode is null!"))
                return;

            var nameTag = EcXmlUtility.ParseMultiLangText(serInfo, objNode, "Name");
            XPathNavigator objIndexNode = objNode.SelectSingleNode("Index");
            Index = EcXmlUtility.ParseHexInt(serInfo, objIndexNode);
            // GetAttribute returns an empty string for a missing attribute, so these checks keep
            // the false defaults unless the attribute is present.
            string dependOnSlot = objIndexNode.GetAttribute("DependOnSlot", "");
            if (dependOnSlot != string.Empty)
                DependOnSlot = EcXmlUtility.ParseBoolean(serInfo, dependOnSlot);
            string dependOnSlotGroup = objIndexNode.GetAttribute("DependOnSlotGroup", "");
            if (dependOnSlotGroup != string.Empty)
                DependOnSlotGroup = EcXmlUtility.ParseBoolean(serInfo, dependOnSlotGroup);
            string overwrittenByModule = objIndexNode.GetAttribute("OverwrittenByModule", "");
            if (overwrittenByModule != string.Empty)
                OverwrittenByModule = EcXmlUtility.ParseBoolean(serInfo, overwrittenByModule);

            // A null multi-language result falls back to the plain text of the Name element.
            if (nameTag == null)
            {
                XPathNavigator objNameNode = objNode.SelectSingleNode("Name");
                this.Name = objNameNode.Value;
            }
            else
            {
                this.Name = nameTag;
            }

            XPathNavigator objTypeNode = objNode.SelectSingleNode("Type");
            this.TypeName = objTypeNode.Value;

            XPathNavigator objBitSizeNode = objNode.SelectSingleNode("BitSize");
            BitSize = EcXmlUtility.ParseUint(serInfo, objBitSizeNode);

            // Info is created only when the element exists; otherwise it stays null and
            // SerializeToXml skips it.
            XPathNavigator objInfoNode = objNode.SelectSingleNode("Info");
            if (objInfoNode != null)
            {
                this.Info = new EcInfoOdObjectInfo();
                this.Info.DeserializeXml(serInfo, objInfoNode);
            }

            // Flags parsing updates the defaults set by the constructor; only elements present in
            // the node overwrite them.
            XPathNavigator objFlagsNode = objNode.SelectSingleNode("Flags");
            if (objFlagsNode != null)
                Flags.DeserializeXml(serInfo, objFlagsNode);

            // SdoAccess is read here rather than in EcInfoOdFlags, and only the exact text
            // "CompleteAccess" sets the flag; on output the object passes it back into
            // Flags.SerializeToXml, which writes it inside Flags again.
            XPathNavigator objAccessNode = objNode.SelectSingleNode("Flags/SdoAccess");
            if (objAccessNode != null)
                this.CompleteAccess = objAccessNode.Value.Equals("CompleteAccess");

            XPathNodeIterator propertyIt = objNode.Select("Properties/Property");
            EcInfoOdProperty.DeserializeXml(serInfo, this.Properties, propertyIt);
        }

        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("Object");
            writer.WriteStartElement("Index");

            // Each attribute is written only when true, so its value is always "1"; absent
            // attributes read back as false, so the flags round-trip. Attributes must come before
            // WriteValue because XmlWriter cannot add attributes once element content has started.
            if (DependOnSlot)
                writer.WriteAttributeString("DependOnSlot", (DependOnSlot) ? "1" : "0");
            if (DependOnSlotGroup)
                writer.WriteAttributeString("DependOnSlotGroup", (DependOnSlotGroup) ? "1" : "0");
            if (OverwrittenByModule)
                writer.WriteAttributeString("OverwrittenByModule", (OverwrittenByModule) ? "1" : "0");

            // Index goes through ToHexDec, the same helper used for Unit; Name, Type and BitSize
            // follow as plain text, BitSize in decimal.
            writer.WriteValue(EcXmlUtility.ToHexDec(Index));
            writer.WriteEndElement();
            writer.WriteElementString("Name", Name);
            writer.WriteElementString("Type", TypeName);
            writer.WriteElementString("BitSize", BitSize.ToString());
            if (Info != null)
                Info.SerializeToXml(writer);
            // Flags is non-null after construction, but the check still covers a caller that set
            // it to null; CompleteAccess is passed in so SdoAccess lands inside Flags.
            if (Flags != null)
                Flags.SerializeToXml(writer, CompleteAccess);
            // The shared helper writes a Properties wrapper only when the list has entries.
            EcInfoOdDataTypeSimple.SerializeProperties(writer, Properties);
            writer.WriteEndElement();
        }
    }

	#endregion
	#region EcInfoOdObjectInfo

    /// <summary>
    /// Optional value info for an object or a sub item; nullable numbers and null arrays mean the
    /// element was absent, letting SerializeToXml tell absent apart from zero.
    /// </summary>
    public class EcInfoOdObjectInfo
    {
        public string DefaultString { get; set; }
        public byte[] MinData { get; set; }
        public byte[] MaxData { get; set; }
        public byte[] DefaultData { get; set; }
        public UInt64? MinValue { get; set; }
        public UInt64? MaxValue { get; set; }
        public UInt64? DefaultValue { get; set; }
        public List<EcInfoOdSubItem> SubItems { get; private set; }
        public string DisplayName { get; set; }
        public UInt32? Unit { get; set; }

        public EcInfoOdObjectInfo()
        {
            SubItems = new List<EcInfoOdSubItem>();
        }

        /// <summary>
        /// Accepts signed and unsigned text: a leading minus after trimming goes through the signed
        /// parser and is cast, so with default unchecked arithmetic -1 is stored as
        /// 18446744073709551615; other text is parsed as unsigned 64-bit.
        /// </summary>
        static UInt64 Parse64(EcSerializationInfo serInfo, XPathNavigator node)
        {
            if (Logger.InternalError.AssertArgument(node != null && node.Value != null, "Parse64: node is null"))
                return Int64.MaxValue; // return impossible huge number

            if (node.Value.Trim().StartsWith("-"))
                return (UInt64)EcXmlUtility.ParseHexInt64(node.Value, serInfo, node);
            else
                return EcXmlUtility.ParseHexUInt64(node.Value, serInfo, node);
        }

        /// <summary>
        /// Each child element is optional and copied only when present, so a reused instance keeps
        /// earlier values for elements missing from a later node. Sub items are appended in
        /// document order, each with its own nested Info.
        /// </summary>
        public void DeserializeXml(EcSerializationInfo serInfo, XPathNavigator objInfoNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && objInfoNode != null, "DeserializeXml: serInfo or objInfoNode is null!"))
                return;

            XPathNavigator dvalNode = objInfoNode.SelectSingleNode("DefaultString");
            XPathNavigator minDataNode = objInfoNode.SelectSingleNode("MinData");
            XPathNavigator maxDataNode = objInfoNode.SelectSingleNode("MaxData");
            XPathNavigator defDataNode = objInfoNode.SelectSingleNode("DefaultData");
            XPathNavigator minValNode = objInfoNode.SelectSingleNode("MinValue");
            XPathNavigator maxValNode = objInfoNode.SelectSingleNode("MaxValue");
            XPathNavigator defValNode = objInfoNode.SelectSingleNode("DefaultValue");
            XPathNavigator dnameNode = objInfoNode.SelectSingleNode("DisplayName");
            XPathNavigator unitNode = objInfoNode.SelectSingleNode("Unit");
            XPathNodeIterator siItNode = objInfoNode.Select("SubItem");

            if (dvalNode != null)
            {
                this.DefaultString = dvalNode.Value;
            }
            if (minDataNode != null)
            {
                // Binary limits and the binary default are stored as raw bytes decoded from hex
                // text, and written back with ToHexBinary.
                this.MinData = EcXmlUtility.ParseHexBinary(minDataNode.Value);
            }
            if (maxDataNode != null)
            {
                this.MaxData = EcXmlUtility.ParseHexBinary(maxDataNode.Value);
            }
            if (defDataNode != null)
            {
                this.DefaultData = EcXmlUtility.ParseHexBinary(defDataNode.Value);
            }
            if (minValNode != null)
            {
                this.MinValue = Parse64(serInfo, minValNode);
            }
            if (maxValNode != null)
            {
                this.MaxValue = Parse64(serInfo, maxValNode);
            }
            if (defValNode != null)
            {
                this.DefaultValue = Parse64(serInfo, defValNode);
            }
            if (dnameNode != null)
            {
                this.DisplayName = dnameNode.Value;
            }
            if (unitNode != null)
            {
                this.Unit = EcXmlUtility.ParseHexUInt32(serInfo, unitNode);
            }
            // Sub items are added to the existing list, so calling DeserializeXml twice on one
            // instance would list them twice.
            while (siItNode.MoveNext())
            {
                EcInfoOdSubItem subItem = new EcInfoOdSubItem(this);
                subItem.DeserializeXml(serInfo, siItNode.Current);
                SubItems.Add(subItem);
            }
        }

        /// <summary>
        /// Elements appear in a fixed order. MinValue, MaxValue and DefaultValue are written with
        /// ToString of the nullable UInt64, i.e. unsigned decimal, so a value read as -1 comes back
        /// out as 18446744073709551615.
        /// </summary>
        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("Info");
            if (this.DefaultString != null)
                writer.WriteElementString("DefaultString", this.DefaultString);
            if (this.MinData != null)
                writer.WriteElementString("MinData", EcXmlUtility.ToHexBinary(this.MinData));
            if (this.MaxData != null)
                writer.WriteElementString("MaxData", EcXmlUtility.ToHexBinary(this.MaxData));
            if (this.DefaultData != null)
                writer.WriteElementString("DefaultData", EcXmlUtility.ToHexBinary(this.DefaultData));
            if (MinValue != null)
                writer.WriteElementString("MinValue", MinValue.ToString());
            if (MaxValue != null)
                writer.WriteElementString("MaxValue", MaxValue.ToString());
            if (DefaultValue != null)
                writer.WriteElementString("DefaultValue", DefaultValue.ToString());
            if (DisplayName != null)
                writer.WriteElementString("DisplayName", DisplayName);
            // Unit uses ToHexDec, unlike the plain decimal min, max and default values.
            if (Unit.HasValue)
                writer.WriteElementString("Unit", EcXmlUtility.ToHexDec(Unit.Value));
            foreach (var si in SubItems)
            {
                si.SerializeToXml(writer);
            }

            writer.WriteEndElement();
        }
    }

	#endregion
	#region EcInfoOdFlags

    /// <summary>
    /// Access type plus separate read and write state restrictions; the restrictions keep their
    /// enum default unless the matching attribute is parsed.
    /// </summary>
    public class EcInfoOdAccess
    {
        public EcInfoOdAccessFlags AccessFlags { get; set; }
        public EcInfoOdAccessRestrictions ReadRestrictions { get; set; }
        public EcInfoOdAccessRestrictions WriteRestrictions { get; set; }

        public EcInfoOdAccess()
        { }
    }

    /// <summary>
    /// Nullable members record whether an element was present; only Access, Category and PdoMapping
    /// get values from InitDefaults.
    /// </summary>
    public class EcInfoOdFlags
    {
        public EcInfoOdAccess Access { get; set; }
        public EcInfoOdCategory? Category { get; set; }
        public EcInfoOdPdoMapping? PdoMapping { get; set; }
        public uint? Attribute { get; set; }
        public bool? Backup { get; set; }
        public bool? Setting { get; set; }

        /// <summary>
        /// Called by EcInfoOdObject's constructor; a Flags instance built without it has Access and
        /// Category null, so its Flags output contains neither element.
        /// </summary>
        public void InitDefaults()
        {
            Access = new EcInfoOdAccess();
            Category = EcInfoOdCategory.EOptional;
            PdoMapping = EcInfoOdPdoMapping.ENone;
        }

		// throws
        public void DeserializeXml(EcSerializationInfo serInfo, XPathNavigator flagsNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && flagsNode != null, "DeserializeXml: serInfo or flagsNode is null!"))
                return;

            // A present Access element replaces the whole Access object, so both restrictions
            // return to the enum default before the attributes are read; unknown element text maps
            // to ERo.
            XPathNavigator flagsAccessNode = flagsNode.SelectSingleNode("Access");
            if (flagsAccessNode != null)
            {
                Access = new EcInfoOdAccess();
                Access.AccessFlags = EcInfoOdFlagsHelper.Parse(EcInfoOdAccessFlags.ERo, flagsAccessNode.Value);
                string readAttr = flagsAccessNode.GetAttribute("ReadRestrictions", "");
                if (readAttr != string.Empty)
                    Access.ReadRestrictions = EcInfoOdFlagsHelper.Parse(EcInfoOdAccessRestrictions.ENoRestrictions, readAttr);
                string writeAttr = flagsAccessNode.GetAttribute("WriteRestrictions", "");
                if (writeAttr != string.Empty)
                    Access.WriteRestrictions = EcInfoOdFlagsHelper.Parse(EcInfoOdAccessRestrictions.ENoRestrictions, writeAttr);
            }

            // Unknown category text becomes EOptional and unknown mapping text ENone, the same
            // values InitDefaults sets.
            XPathNavigator flagsCatNode = flagsNode.SelectSingleNode("Category");
            if (flagsCatNode != null)
            {
                Category = EcInfoOdFlagsHelper.Parse(EcInfoOdCategory.EOptional, flagsCatNode.Value);
            }

            XPathNavigator flagsPmapNode = flagsNode.SelectSingleNode("PdoMapping");
            if (flagsPmapNode != null)
            {
                PdoMapping = EcInfoOdFlagsHelper.Parse(EcInfoOdPdoMapping.ENone, flagsPmapNode.Value);
            }

            XPathNavigator flagsAttrNode = flagsNode.SelectSingleNode("Attribute");
            if (flagsAttrNode != null)
            {
                // Attribute is parsed with the hex-aware integer parser but written back with
                // ToString, i.e. in decimal.
                Attribute = EcXmlUtility.ParseHexInt(serInfo, flagsAttrNode);
            }

            // Backup and Setting stay null when absent, so SerializeToXml writes them only if the
            // input had them, and then as "1" or "0".
            XPathNavigator flagsBackupNode = flagsNode.SelectSingleNode("Backup");
            if (flagsBackupNode != null)
            {
                Backup = EcXmlUtility.ParseBoolean(serInfo, flagsBackupNode.Value);
            }
            XPathNavigator flagsSettingNode = flagsNode.SelectSingleNode("Setting");
            if (flagsSettingNode != null)
            {
                Setting = EcXmlUtility.ParseBoolean(serInfo, flagsSettingNode.Value);
            }
        }

        /// <summary>
        /// This public overload never writes SdoAccess; the internal overload lets EcInfoOdObject
        /// add it.
        /// </summary>
        public void SerializeToXml(XmlWriter writer)
        {
            SerializeToXml(writer, false);
        }

        internal void SerializeToXml(XmlWriter writer, bool completeAccess)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            // Child order is fixed: Access, Category, PdoMapping, Attribute, SdoAccess, Backup,
            // Setting.
            writer.WriteStartElement("Flags");
            if (this.Access != null)
            {
                writer.WriteStartElement("Access");
                // Restriction attributes are left out for ENoRestrictions and written before the
                // element value, as XmlWriter requires.
                if (Access.ReadRestrictions != EcInfoOdAccessRestrictions.ENoRestrictions)
                    writer.WriteAttributeString("ReadRestrictions", EcInfoOdFlagsHelper.GetName(Access.ReadRestrictions));
                if (Access.WriteRestrictions != EcInfoOdAccessRestrictions.ENoRestrictions)
                    writer.WriteAttributeString("WriteRestrictions", EcInfoOdFlagsHelper.GetName(Access.WriteRestrictions));
                writer.WriteValue(EcInfoOdFlagsHelper.GetName(Access.AccessFlags));
                writer.WriteEndElement();
            }
            if (this.Category.HasValue)
                writer.WriteElementString("Category", EcInfoOdFlagsHelper.GetName(this.Category.Value));
            // ENone is skipped because its name is empty text.
            if (this.PdoMapping.HasValue && this.PdoMapping.Value != EcInfoOdPdoMapping.ENone)
                writer.WriteElementString("PdoMapping", EcInfoOdFlagsHelper.GetName(this.PdoMapping.Value));
            if (this.Attribute.HasValue)
                writer.WriteElementString("Attribute", Attribute.ToString());
            if (completeAccess)
                writer.WriteElementString("SdoAccess", "CompleteAccess");
            if (this.Backup.HasValue)
                writer.WriteElementString("Backup", Backup.Value ? "1" : "0");
            if (this.Setting.HasValue)
                writer.WriteElementString("Setting", Setting.Value ? "1" : "0");
            writer.WriteEndElement();
        }
    }

	#endregion
	#region EcInfoOdProperty

	#endregion
	#region EcInfoOdSubItem

    /// <summary>
    /// Named sub item with its own Info; Parent points to the Info that lists it, giving a tree of
    /// Info and SubItem nodes of any depth.
    /// </summary>
    public class EcInfoOdSubItem
    {
        public EcInfoOdObjectInfo Parent { get; private set; }
        public string Name { get; set; }
        public EcInfoOdObjectInfo Info { get; set; }

        public EcInfoOdSubItem(EcInfoOdObjectInfo parent)
        {
            this.Parent = parent;
        }

        public void DeserializeXml(EcSerializationInfo serInfo, XPathNavigator subitemNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && subitemNode != null, "DeserializeXml: serInfo or subitemNode is null!"))
                return;

            // Name is required: a missing Name node leaves n null and n.Value throws
            // NullReferenceException. A missing Info node is passed on as null, so the new Info
            // hits its own null guard and stays empty rather than null.
            XPathNavigator n = subitemNode.SelectSingleNode("Name");
            this.Name = n.Value;
            n = subitemNode.SelectSingleNode("Info");
            this.Info = new EcInfoOdObjectInfo();
            this.Info.DeserializeXml(serInfo, n);
        }

        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("SubItem");
            writer.WriteElementString("Name", Name);
            if (Info != null)
                Info.SerializeToXml(writer);
            writer.WriteEndElement();
        }
    }

	#endregion
	#region EcInfoOdDataTypeSimple

    /// <summary>
    /// Data type described only by name, bit size and properties; its static DeserializeXml is also
    /// used by the array type to read these shared fields.
    /// </summary>
    public class EcInfoOdDataTypeSimple : EcInfoOdDataType
    {
        public EcInfoOdDataTypeSimple(EcInfoOd od) : base(od) { }

        // throws
        public static void DeserializeXml(EcSerializationInfo serInfo, EcInfoOdDataType dt, XPathNavigator dtNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && dt != null && dtNode != null, "DeserializeXml: serInfo or dt or dtNode is null!"))
                return;

            // Name is dereferenced without a check, so a DataType without a Name element throws
            // here.
            XPathNavigator dtNameNode = dtNode.SelectSingleNode("Name");
            dt.Name = dtNameNode.Value;

            XPathNavigator bsNode = dtNode.SelectSingleNode("BitSize");
            dt.BitSize = EcXmlUtility.ParseUint(serInfo, bsNode);

            XPathNodeIterator propertyIt = dtNode.Select("Properties/Property");
            EcInfoOdProperty.DeserializeXml(serInfo, dt.Properties, propertyIt);
        }

		// throws
        public override void DeserializeXml(EcSerializationInfo serInfo, XPathNavigator dtNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && dtNode != null, "DeserializeXml: serInfo or dtNode is null!"))
                return;

            // Delegates to the static overload with this instance as the target.
            DeserializeXml(serInfo, this, dtNode);
        }

        public override void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("DataType");
            writer.WriteElementString("Name", Name);
            writer.WriteElementString("BitSize", BitSize.ToString());
            SerializeProperties(writer, Properties);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Shared by simple types, arrays and objects. The Properties wrapper is written only for a
        /// non-empty list and null entries are skipped, so a list holding only nulls yields an
        /// empty Properties element.
        /// </summary>
        public static void SerializeProperties(XmlWriter writer, List<EcInfoOdProperty> properties)
        {
            if (Logger.InternalError.AssertArgument(writer != null && properties != null, "SerializeProperties: writer or properties is null!"))
                return;

            if (properties.Count > 0)
                writer.WriteStartElement("Properties");
            foreach (var property in properties)
            {
                if (property != null)
                    property.SerializeToXml(writer);
            }
            if (properties.Count > 0)
                writer.WriteEndElement();
        }
    }

	#endregion
	#region EcInfoOdDataTypeArray

    /// <summary>
    /// One array dimension: lower bound and element count, both written back as decimal text.
    /// </summary>
    public class EcInfoOdDataTypeArrayInfo
    {
        public UInt32 LBound { get; set; }
        public UInt32 Elements { get; set; }

		// throws
        public void DeserializeXml(EcSerializationInfo serInfo, XPathNavigator aiNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && aiNode != null, "DeserializeXml: serInfo or aiNode is null!"))
                return;

            XPathNavigator lboundNode = aiNode.SelectSingleNode("LBound");
            LBound = EcXmlUtility.ParseUint(serInfo, lboundNode);

            XPathNavigator elementsNode = aiNode.SelectSingleNode("Elements");
            Elements = EcXmlUtility.ParseUint(serInfo, elementsNode);
        }

        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("ArrayInfo");
            writer.WriteElementString("LBound", LBound.ToString());
            writer.WriteElementString("Elements", Elements.ToString());
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Array data type: the shared name, size and properties plus a base type name and one
    /// ArrayInfo per dimension.
    /// </summary>
    public class EcInfoOdDataTypeArray : EcInfoOdDataType
    {
        public string BaseTypeName { get; set; }
        public EcInfoOdDataTypeArrayInfo[] Dim { get; protected set; }

        /// <summary>
        /// The constructor sets up one dimension with zero bounds, so Dim is not null before
        /// parsing.
        /// </summary>
        public EcInfoOdDataTypeArray(EcInfoOd od) : base(od)
        {
            Dim = new EcInfoOdDataTypeArrayInfo[1];
            Dim[0] = new EcInfoOdDataTypeArrayInfo();
        }

        public override void DeserializeXml(EcSerializationInfo serInfo, XPathNavigator dtNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && dtNode != null, "DeserializeXml: serInfo or dtNode is null!"))
                return;

            // Name, BitSize and Properties are read first, so Name is available for the error
            // message below.
            EcInfoOdDataTypeSimple.DeserializeXml(serInfo, this, dtNode);

            XPathNavigator btNode = dtNode.SelectSingleNode("BaseType");
            // Without BaseType the method stops here: BaseTypeName stays null, Dim keeps the
            // single zero-valued dimension from the constructor, and SerializeToXml then omits
            // BaseType. The caller still adds the type to the dictionary.
            if (btNode == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, dtNode, string.Format("Missing 'BaseType' in OD Array DataType '{0}'. OD can't be build up", Name));
                return;
            }
            this.BaseTypeName = btNode.Value;

            XPathNodeIterator arrayInfo = dtNode.Select("ArrayInfo");
            // Dim is sized from the node count before iterating; Count does not consume the
            // iterator, so the loop then fills each slot in document order, e.g. two ArrayInfo
            // nodes give Dim[0] and Dim[1].
            this.Dim = new EcInfoOdDataTypeArrayInfo[arrayInfo.Count];
            int index = 0;
            while (arrayInfo.MoveNext())
            {
                EcInfoOdDataTypeArrayInfo aiNode = new EcInfoOdDataTypeArrayInfo();
                aiNode.DeserializeXml(serInfo, arrayInfo.Current);
                Dim[index] = aiNode;
                ++index;
            }
        }

        /// <summary>
        /// Output order is Name, BaseType, BitSize, the dimensions, then Properties.
        /// </summary>
        public override void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("DataType");
            writer.WriteElementString("Name", Name);
            if (BaseTypeName != null)
                writer.WriteElementString("BaseType", BaseTypeName);
            writer.WriteElementString("BitSize", BitSize.ToString());

            // Dim is non-null from the constructor onward; the check covers a subclass setting it
            // to null through the protected setter.
            if (Dim != null)
            {
                foreach (EcInfoOdDataTypeArrayInfo ai in Dim)
                {
                    ai.SerializeToXml(writer);
                }
            }
            EcInfoOdDataTypeSimple.SerializeProperties(writer, Properties);
            writer.WriteEndElement();
        }
    }

	#endregion
} // of namespace EcEniEngine
