/*
 * Reads and writes the object-dictionary part of an ESI description: object flags, object sub
 * items, and the simple, array, enum and structured data types. Each one is built from an
 * XPathNavigator node and written back through an XmlWriter. Every class pairs a DeserializeXml,
 * which looks up child elements by name, with a SerializeToXml that writes them in a fixed order,
 * so the order of elements in the input does not matter when reading. The array, enum and complex
 * types first call the static EcEsiInfoOdDataTypeSimple.DeserializeXml for Name, BitSize and
 * Properties, then read their own elements. All of them write properties through
 * SerializeProperties. Parse problems are passed, together with the shared serInfo, to
 * EcXmlUtility helpers such as ReportEsiError.
 */
namespace EcEniEngine.Xml.Esi
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Xml;
    using System.Xml.XPath;
    
    using DraneZa.Logger;
    
    /// <summary>
    /// Object Access Flags
    /// </summary>
    public class EcEsiInfoOdFlags
    {
        /// <summary>
        /// 1/4
        /// </summary>
        public EcEsiInfoOdAccess Access { get; set; }

        /// <summary>
        /// 0-1
        /// </summary>
        public EcEsiInfoOdCategory? Category { get; set; }

        /// <summary>
        /// 0-3
        /// </summary>
        public EcEsiInfoOdPdoMapping? PdoMapping { get; set; }

        /// <summary>
        /// 0-2
        /// </summary>
        public EcEsiInfoOdSafetyMapping? SafetyMapping { get; set; }

        /// <summary>
        /// 32 Bit hexadecimal
        /// </summary>
        public uint? Attribute { get; set; }

        /// <summary>
        /// 0-2
        /// </summary>
        public EcEsiInfoOdSdoAccess? SdoAccess { get; set; }

        /// <summary>
        /// 0-1
        /// </summary>
        public bool? Backup { get; set; }

        /// <summary>
        /// 0-1
        /// </summary>
        public bool? Setting { get; set; }

        /// <summary>
        /// Gives a new flags object a fresh Access and a PdoMapping of ENone, while the other
        /// nullable flags stay null. DeserializeXml overwrites only values whose element is
        /// present, so calling this first keeps these two defaults for elements the XML leaves out.
        /// </summary>
        public void InitDefaults()
        {
            this.Access = new EcEsiInfoOdAccess();
            this.PdoMapping = EcEsiInfoOdPdoMapping.ENone;
        }

        /// <summary>
        /// Every child of the Flags node is optional, and a missing element leaves the matching
        /// property unchanged. Enumerated values are parsed through the EcEsiInfoOdFlagsHelper
        /// overload chosen by the enum type of the first argument. Attribute is parsed with
        /// ParseHexInt, and Backup and Setting are parsed as booleans.
        /// </summary>
        public void DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator flagsNode)
        {
            // check preconditions
            if(InternalError.AssertArgument((serInfo != null) && (flagsNode != null), "DeserializeXml: serInfo or flagsNode is null!"))
                return;

            XPathNavigator subnode = flagsNode.SelectSingleNode("Access");
            if(subnode != null)
            {
                // A present Access element replaces any Access set by InitDefaults, so
                // restrictions not named in the attributes keep whatever value a new
                // EcEsiInfoOdAccess starts with.
                this.Access = new EcEsiInfoOdAccess();
                this.Access.AccessFlags = EcEsiInfoOdFlagsHelper.Parse(EcEsiInfoOdAccessFlags.ERo, subnode.Value);
                // GetAttribute returns an empty string when the attribute is absent, which is why
                // the code tests for emptiness and not for null.
                var attribValue = subnode.GetAttribute("ReadRestrictions", string.Empty);
                if(attribValue != string.Empty)
                {
                    this.Access.ReadRestrictions = EcEsiInfoOdFlagsHelper.Parse(EcEsiInfoOdAccessRestrictions.ENoRestrictions, attribValue);
                }

                attribValue = subnode.GetAttribute("WriteRestrictions", string.Empty);
                if(attribValue != string.Empty)
                {
                    this.Access.WriteRestrictions = EcEsiInfoOdFlagsHelper.Parse(EcEsiInfoOdAccessRestrictions.ENoRestrictions, attribValue);
                }
            }

            // Category, PdoMapping, SafetyMapping and SdoAccess get a value only when their
            // element exists, and SerializeToXml later relies on HasValue to tell present from
            // absent.
            subnode = flagsNode.SelectSingleNode("Category");
            if(subnode != null)
            {
                this.Category = EcEsiInfoOdFlagsHelper.Parse(EcEsiInfoOdCategory.EOptional, subnode.Value);
            }

            subnode = flagsNode.SelectSingleNode("PdoMapping");
            if(subnode != null)
            {
                this.PdoMapping = EcEsiInfoOdFlagsHelper.Parse(EcEsiInfoOdPdoMapping.ENone, subnode.Value);
            }

            subnode = flagsNode.SelectSingleNode("SafetyMapping");
            if(subnode != null)
            {
                this.SafetyMapping = EcEsiInfoOdFlagsHelper.Parse(EcEsiInfoOdSafetyMapping.ENone, subnode.Value);
            }

            subnode = flagsNode.SelectSingleNode("Attribute");
            if(subnode != null)
            {
                this.Attribute = EcXmlUtility.ParseHexInt(serInfo, subnode);
            }

            subnode = flagsNode.SelectSingleNode("SdoAccess");
            if(subnode != null)
            {
                this.SdoAccess = EcEsiInfoOdFlagsHelper.Parse(EcEsiInfoOdSdoAccess.ECompleteAccess, subnode.Value);
            }

            subnode = flagsNode.SelectSingleNode("Backup");
            if(subnode != null)
            {
                this.Backup = EcXmlUtility.ParseBoolean(serInfo, subnode.Value);
            }

            subnode = flagsNode.SelectSingleNode("Setting");
            if(subnode != null)
            {
                this.Setting = EcXmlUtility.ParseBoolean(serInfo, subnode.Value);
            }
        }

        /// <summary>
        /// Writes a Flags element whose children always follow this order. Null values produce no
        /// element, and neither does a PdoMapping or SafetyMapping of ENone, so an object that only
        /// had InitDefaults run writes just Access.
        /// </summary>
        public void SerializeToXml(XmlWriter writer)
        {
            // check preconditions
            if(InternalError.AssertArgument((writer != null), "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("Flags");
            if(this.Access != null)
            {
                writer.WriteStartElement("Access");
                // Both restriction attributes must be written before WriteValue adds text content,
                // because XmlWriter cannot add attributes to an element once its content has
                // begun. Restrictions equal to ENoRestrictions are left out.
                if(this.Access.ReadRestrictions != EcEsiInfoOdAccessRestrictions.ENoRestrictions)
                {
                    writer.WriteAttributeString("ReadRestrictions", EcEsiInfoOdFlagsHelper.GetName(this.Access.ReadRestrictions));
                }
                if(this.Access.WriteRestrictions != EcEsiInfoOdAccessRestrictions.ENoRestrictions)
                {
                    writer.WriteAttributeString("WriteRestrictions", EcEsiInfoOdFlagsHelper.GetName(this.Access.WriteRestrictions));
                }

                writer.WriteValue(EcEsiInfoOdFlagsHelper.GetName(this.Access.AccessFlags));
                writer.WriteEndElement();
            }

            if(this.Category.HasValue)
            {
                writer.WriteElementString("Category", EcEsiInfoOdFlagsHelper.GetName(this.Category.Value));
            }
            if(this.PdoMapping.HasValue && (this.PdoMapping != EcEsiInfoOdPdoMapping.ENone))
            {
                writer.WriteElementString("PdoMapping", EcEsiInfoOdFlagsHelper.GetName(this.PdoMapping.Value));
            }
            if(this.SafetyMapping.HasValue && (this.SafetyMapping != EcEsiInfoOdSafetyMapping.ENone))
            {
                writer.WriteElementString("SafetyMapping", EcEsiInfoOdFlagsHelper.GetName(this.SafetyMapping.Value));
            }
            // Unlike the two mappings, Attribute, SdoAccess, Backup and Setting are written
            // whenever they hold any value.
            if(this.Attribute.HasValue)
            {
                writer.WriteElementString("Attribute", this.Attribute.ToString());
            }
            if(this.SdoAccess.HasValue)
            {
                writer.WriteElementString("SdoAccess", EcEsiInfoOdFlagsHelper.GetName(this.SdoAccess.Value));
            }
            // Booleans are written as the text 1 or 0.
            if(this.Backup.HasValue)
            {
                writer.WriteElementString("Backup", this.Backup.Value ? "1" : "0");
            }
            if(this.Setting.HasValue)
            {
                writer.WriteElementString("Setting", this.Setting.Value ? "1" : "0");
            }

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Object sub items (entries)
    /// </summary>
    public class EcEsiInfoOdSubItem
    {
        /// <summary>
        /// Set only by the constructor; DeserializeXml does not change it.
        /// </summary>
        public EcEsiInfoOdObjectInfo Parent { get; private set; }

        /// <summary>
        /// Name of the dictionary entry (mandatory).
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Sub item info
        /// </summary>
        public EcEsiInfoOdObjectInfo Info { get; set; }

        /// <summary>
        /// Ties the sub item to its owning object info; Name and Info stay null until
        /// DeserializeXml runs.
        /// </summary>
        public EcEsiInfoOdSubItem(EcEsiInfoOdObjectInfo parent)
        {
            this.Parent = parent;
        }

        /// <summary>
        /// Name and Info are both required children. Info is parsed into a new
        /// EcEsiInfoOdObjectInfo that replaces any earlier one.
        /// </summary>
        public void DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator subitemNode)
        {
            // check preconditions
            if(InternalError.AssertArgument((serInfo != null) && (subitemNode != null), "DeserializeXml: serInfo or subitemNode is null!"))
                return;

            XPathNavigator subitemSubNode = subitemNode.SelectSingleNode("Name");
            // Debug.Assert is evaluated only in debug builds.
            Debug.Assert(subitemSubNode != null);
            this.Name = subitemSubNode.Value;

                // load subitem info
            subitemSubNode = subitemNode.SelectSingleNode("Info");
            Debug.Assert(subitemSubNode != null);
            this.Info = new EcEsiInfoOdObjectInfo();
            this.Info.DeserializeXml(serInfo, subitemSubNode);
        }

        /// <summary>
        /// Serialize this object to XML stream
        /// </summary>
        public void SerializeToXml(XmlWriter writer)
        {
            // check preconditions
            if(InternalError.AssertArgument((writer != null), "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("SubItem");

            // Name is written even when Info is null, so the SubItem element always has a Name
            // child.
            writer.WriteElementString("Name", this.Name);

            if(this.Info != null)
            {
                this.Info.SerializeToXml(writer);
            }

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// DataType Class for simple DataTypes like "Float" or "Integer"
    /// </summary>
    public class EcEsiInfoOdDataTypeSimple : EcEsiInfoOdDataType
    {
        public EcEsiInfoOdDataTypeSimple(EcEsiInfoOd od)
            : base(od)
        {
        }

        /// <summary>
        /// Haelt die gemeinsamen Deserialisierungs-Methoden vor.
        /// </summary>
        public static void DeserializeXml(EcEsiSerializationInfo serInfo, EcEsiInfoOdDataType dt, XPathNavigator dtNode)
        {
            // check preconditions
            if(InternalError.AssertArgument((serInfo != null) && (dt != null) && (dtNode != null), "DeserializeXml: serInfo or dt or dtNode is null!"))
                return;

            // each DataType MUST have a name and BitSize
            XPathNavigator typeNameNode = dtNode.SelectSingleNode("Name");
            Debug.Assert(typeNameNode != null);
            dt.Name = typeNameNode.Value;

            XPathNavigator bitsizeNode = dtNode.SelectSingleNode("BitSize");
            Debug.Assert(bitsizeNode != null);
            dt.BitSize = EcXmlUtility.ParseUint(serInfo, bitsizeNode);

            // load all possible "Property" elements
            XPathNodeIterator propItNodes = dtNode.Select("Properties/Property");
            EcEsiInfoOdProperty.DeserializeXml(serInfo, dt.Properties, propItNodes);
        }

        /// <summary>
        /// Deserialize this object from XML stream
        /// </summary>
        public override void DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator dtNode)
        {
            // check preconditions
            if(InternalError.AssertArgument((serInfo != null) && (dtNode != null), "DeserializeXml: serInfo or dtNode is null!"))
                return;

            // Delegates to the static overload, passing this instance as dt.
            DeserializeXml(serInfo, this, dtNode);
        }

        /// <summary>
        /// Serialize this object to XML stream
        /// </summary>
        public override void SerializeToXml(XmlWriter writer)
        {
            // check preconditions
            if(InternalError.AssertArgument((writer != null), "SerializeToXml: writer is null!"))
                return;

            // Writes Name, BitSize and then Properties; this variant has no BaseType element.
            writer.WriteStartElement("DataType");

            writer.WriteElementString("Name", this.Name);
            writer.WriteElementString("BitSize", this.BitSize.ToString());

            // Properties
            EcEsiInfoOdDataTypeSimple.SerializeProperties(writer, this.Properties);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Haelt die gemeinsamen Serialisierungs-Methoden vor.
        /// </summary>
        public static void SerializeProperties(XmlWriter writer, List<EcEsiInfoOdProperty> properties)
        {
            // check preconditions
            if(InternalError.AssertArgument((writer != null) && (properties != null), "SerializeProperties: writer or properties is null!"))
                return;

            if(properties.Count > 0)
                writer.WriteStartElement("Properties");

            foreach(var p in properties)
            {
                if(p == null)
                {
                    // this should never happen
                    continue;
                }

                p.SerializeToXml(writer);
            }

            if(properties.Count > 0)
                writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Beschreibt die Array-Bereiche einer Array-Detailierung
    /// </summary>
    public class EcEsiInfoOdDataTypeArrayInfo
    {
        /// <summary>
        /// Anfangsindex des Arrays
        /// </summary>
        public uint LBound { get; set; }

        /// <summary>
        /// Anzahl der Array-Elemente
        /// </summary>
        public uint Elements { get; set; }

        /// <summary>
        /// Deserialize this object from XML stream
        /// </summary>
        public void DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator aiNode)
        {
            if(InternalError.AssertArgument((serInfo != null) && (aiNode != null), "DeserializeXml: serInfo or aiNode is null!"))
                return;

            // Both LBound and Elements are required and are read as unsigned integers.
            XPathNavigator subNode = aiNode.SelectSingleNode("LBound");
            Debug.Assert(subNode != null);
            this.LBound = EcXmlUtility.ParseUint(serInfo, subNode);

            subNode = aiNode.SelectSingleNode("Elements");
            Debug.Assert(subNode != null);
            this.Elements = EcXmlUtility.ParseUint(serInfo, subNode);
        }

        /// <summary>
        /// Serialize this object to XML stream
        /// </summary>
        public void SerializeToXml(XmlWriter writer)
        {
            // check preconditions
            if(InternalError.AssertArgument((writer != null), "SerializeToXml: writer is null!"))
                return;

            // Writes LBound and then Elements as decimal text inside one ArrayInfo element.
            writer.WriteStartElement("ArrayInfo");

            writer.WriteElementString("LBound", this.LBound.ToString());
            writer.WriteElementString("Elements", this.Elements.ToString());

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// DataType Class for Arrays
    /// </summary>
    public class EcEsiInfoOdDataTypeArray : EcEsiInfoOdDataType
    {
        /// <summary>
        /// Name of BaseType, this Field references to
        /// </summary>
        public string BaseTypeName { get; set; }

        /// <summary>
        /// Array Details
        /// </summary>
        public EcEsiInfoOdDataTypeArrayInfo[] Dim { get; protected set; }

        /// <summary>
        /// Starts with a single default dimension so Dim is not null before deserialization;
        /// DeserializeXml replaces it.
        /// </summary>
        public EcEsiInfoOdDataTypeArray(EcEsiInfoOd od)
            : base(od)
        {
            this.Dim = new EcEsiInfoOdDataTypeArrayInfo[1];
            this.Dim[0] = new EcEsiInfoOdDataTypeArrayInfo();
        }

        /// <summary>
        /// Deserialize this object from XML stream
        /// </summary>
        public override void DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator dtNode)
        {
            // check preconditions
            if(InternalError.AssertArgument((serInfo != null) && (dtNode != null), "DeserializeXml: serInfo or dtNode is null!"))
                return;

            // Name, BitSize and Properties are loaded first, so they stay set even when the
            // BaseType check below returns early.
            EcEsiInfoOdDataTypeSimple.DeserializeXml(serInfo, this, dtNode);

            // each Array MUST have a BaseType
            XPathNavigator basetypeNode = dtNode.SelectSingleNode("BaseType");
            // Without a BaseType the error is reported and the method stops, so Dim keeps the one
            // default entry from the constructor.
            if(basetypeNode == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, dtNode, string.Format("Missing 'BaseType' in OD Array DataType '{0}'. OD can't be build up", this.Name));
                return;
            }
            else
            {
                this.BaseTypeName = basetypeNode.Value;
            }

            // Array-Dimensionen ermitteln
            XPathNodeIterator aiNodeIt = dtNode.Select("ArrayInfo");
            // Count works on a clone of the iterator, so the MoveNext loop below still starts at
            // the first ArrayInfo. The array is sized exactly, and with no ArrayInfo elements Dim
            // becomes empty. For example, two ArrayInfo elements fill Dim[0] and Dim[1] in
            // document order.
            this.Dim = new EcEsiInfoOdDataTypeArrayInfo[aiNodeIt.Count];
            for(int i = 0; aiNodeIt.MoveNext(); ++i)
            {
                Debug.Assert(aiNodeIt.Current != null, "aiNodeIt.Current != null");
                EcEsiInfoOdDataTypeArrayInfo dtai = new EcEsiInfoOdDataTypeArrayInfo();
                dtai.DeserializeXml(serInfo, aiNodeIt.Current);
                this.Dim[i] = dtai;
            }
        }

        /// <summary>
        /// Serialize this object to XML stream
        /// </summary>
        public override void SerializeToXml(XmlWriter writer)
        {
            // check preconditions
            if(InternalError.AssertArgument((writer != null), "SerializeToXml: writer is null!"))
                return;

            // The order written is Name, BaseType when set, BitSize, one ArrayInfo per dimension,
            // and then Properties.
            writer.WriteStartElement("DataType");

            writer.WriteElementString("Name", this.Name);
            if(this.BaseTypeName != null)
            {
                writer.WriteElementString("BaseType", this.BaseTypeName);
            }
            writer.WriteElementString("BitSize", this.BitSize.ToString());

            // as many as specified
            if(this.Dim != null)
            {
                foreach(var ai in this.Dim)
                {
                    ai.SerializeToXml(writer);
                }
            }

            // Properties
            EcEsiInfoOdDataTypeSimple.SerializeProperties(writer, this.Properties);

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// EnumConstant is used to eliminate FixedConstants in a list
    /// </summary>
    public class EcEsiInfoOdDataTypeEnumConstant
    {
        public EcEsiText Text;
        public int Enum;

        /// <summary>
        /// Returns the text stored for id 1033, or an empty string when Text is null.
        /// </summary>
        public override string ToString()
        {
            return this.Text != null ? this.Text.Get(1033) : "";
        }

        /// <summary>
        /// Text is read as multi-language text from the Text children. Enum is required and parsed
        /// as a signed integer.
        /// </summary>
        public void DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator eiNode)
        {
            // check preconditions
            if(InternalError.AssertArgument((serInfo != null) && (eiNode != null), "DeserializeXml: serInfo or eiNode is null!"))
                return;

            this.Text = EcXmlUtility.ParseMultiLangText(eiNode, "Text");
            XPathNavigator subNode = eiNode.SelectSingleNode("Enum");
            Debug.Assert(subNode != null);
            this.Enum = EcXmlUtility.ParseInt(serInfo, subNode);
        }

        /// <summary>
        /// Serialize this object to XML stream
        /// </summary>
        public void SerializeToXml(XmlWriter writer)
        {
            // check preconditions
            if(InternalError.AssertArgument((writer != null), "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("EnumInfo");

            EcXmlUtility.WriteMultiLangText(writer, "Text", this.Text);
            writer.WriteElementString("Enum", this.Enum.ToString(CultureInfo.CurrentCulture));

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// DataType Class for Enums
    /// </summary>
    public class EcEsiInfoOdDataTypeEnum : EcEsiInfoOdDataType
    {
        /// <summary>
        /// Name of BaseType, this Field references to (optional)
        /// </summary>
        public string BaseTypeName { get; set; }

        /// <summary>
        /// Filled only by appending in DeserializeXml. The list is not cleared first, so a second
        /// call adds the constants again.
        /// </summary>
        public List<EcEsiInfoOdDataTypeEnumConstant> Constants { get; private set; }

        public EcEsiInfoOdDataTypeEnum(EcEsiInfoOd od)
            : base(od)
        {
            this.Constants = new List<EcEsiInfoOdDataTypeEnumConstant>();
        }

        /// <summary>
        /// Deserialize this object from XML stream
        /// </summary>
        public override void DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator dtNode)
        {
            // check preconditions
            if(InternalError.AssertArgument((serInfo != null) && (dtNode != null), "DeserializeXml: serInfo or dtNode is null!"))
                return;

            // Name, BitSize and Properties come from the shared reader. BaseType is optional here
            // and stays null when it is absent.
            EcEsiInfoOdDataTypeSimple.DeserializeXml(serInfo, this, dtNode);

            // no BaseType for Enums ...
            XPathNavigator basetypeNode = dtNode.SelectSingleNode("BaseType");
            if(basetypeNode != null)
            {
                // but if one is given, we try even to handle it
                this.BaseTypeName = basetypeNode.Value;
            }

            // get the "Enums"
            XPathNodeIterator eiIteratorIt = dtNode.Select("EnumInfo");

            // Constants are appended in document order, and SerializeToXml keeps that order when
            // writing them back.
            while(eiIteratorIt.MoveNext())
            {
                Debug.Assert(eiIteratorIt.Current != null, "eiNodeIt.Current != null");
                EcEsiInfoOdDataTypeEnumConstant ec = new EcEsiInfoOdDataTypeEnumConstant();
                ec.DeserializeXml(serInfo, eiIteratorIt.Current);
                this.Constants.Add(ec);
            }
        }

        /// <summary>
        /// Serialize this object to XML stream
        /// </summary>
        public override void SerializeToXml(XmlWriter writer)
        {
            // check preconditions
            if(InternalError.AssertArgument((writer != null), "SerializeToXml: writer is null!"))
                return;

            // The order written is Name, BaseType when set, BitSize, the EnumInfo entries, and
            // then Properties.
            writer.WriteStartElement("DataType");

            writer.WriteElementString("Name", this.Name);
            if(this.BaseTypeName != null)
            {
                writer.WriteElementString("BaseType", this.BaseTypeName);
            }
            writer.WriteElementString("BitSize", this.BitSize.ToString(CultureInfo.CurrentCulture));

            foreach(var c in this.Constants)
            {
                c.SerializeToXml(writer);
            }

            // Properties
            EcEsiInfoOdDataTypeSimple.SerializeProperties(writer, this.Properties);

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Multiple EcEsiInfoOdDataTypeSubItem rows in a list
    /// </summary>
    public class EcEsiInfoOdDataTypeSubItemMap : SortedDictionary<uint, EcEsiInfoOdDataTypeSubItem>
    {
    }

    /// <summary>
    /// DataType Class for DataTypes Normal, Buffered or Structured
    /// </summary>
    public class EcEsiInfoOdDataTypeComplex : EcEsiInfoOdDataType
    {
        /// <summary>
        /// List of SubItems
        /// </summary>
        public EcEsiInfoOdDataTypeSubItemMap SubItems { get; private set; }

        public EcEsiInfoOdDataTypeComplex(EcEsiInfoOd od)
            : base(od)
        {
            // A SortedDictionary keyed by subindex, so iterating it always yields ascending keys.
            this.SubItems = new EcEsiInfoOdDataTypeSubItemMap();
        }

        /// <summary>
        /// Deserialize this object from XML stream
        /// </summary>
        public override void DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator dtNode)
        {
            // check preconditions
            if(InternalError.AssertArgument((serInfo != null) && (dtNode != null), "DeserializeXml: serInfo or dtNode is null!"))
                return;

            EcEsiInfoOdDataTypeSimple.DeserializeXml(serInfo, this, dtNode);

            // struct DataTypes don't have their own BaseTypes.
            // they reference implicitely to UINT, USINT etc.
            XPathNodeIterator subitemNodeIt = dtNode.Select("SubItem");
            // Sub items without a SubIndex take their key from this counter, which starts at
            // 0x10000 and rises by one for every sub item read, whether or not it has a SubIndex.
            // For example, sub items with SubIndex 1, none and none get the keys 1, 0x10001 and
            // 0x10002.
            uint index = 0x10000;

            while(subitemNodeIt.MoveNext())
            {
                Debug.Assert(subitemNodeIt.Current != null, "subitemNodeIt.Current != null");
                // check for double subindices
                EcEsiInfoOdDataTypeSubItem subItem = new EcEsiInfoOdDataTypeSubItem(this);
                subItem.DeserializeXml(serInfo, subitemNodeIt.Current);

                uint key = subItem.SubIndex.HasValue ? subItem.SubIndex.Value : index;
                // A repeated key reports the error and ends the loop. Sub items already added are
                // kept, and the remaining ones are not read.
                if(this.SubItems.ContainsKey(key))
                {
                    EcXmlUtility.ReportEsiError(serInfo, subitemNodeIt.Current, "Dictionary.DataTypes.DataType.SubIdx");
                    return;
                }

                this.SubItems.Add(key, subItem);
                ++index;
            }
        }

        /// <summary>
        /// Serialize this object to XML stream
        /// </summary>
        public override void SerializeToXml(XmlWriter writer)
        {
            // check preconditions
            if(InternalError.AssertArgument((writer != null), "SerializeToXml: writer is null!"))
                return;

            // Writes Name and BitSize, then the sub items, then Properties; there is no BaseType
            // element.
            writer.WriteStartElement("DataType");

            writer.WriteElementString("Name", this.Name);
            writer.WriteElementString("BitSize", this.BitSize.ToString());

            // Because SubItems is sorted by key, sub items are written in ascending key order, not
            // in the order they were read.
            foreach(var si in this.SubItems)
            {
                var subItem = si.Value;
                subItem.SerializeToXml(writer);
            }

            // Properties
            EcEsiInfoOdDataTypeSimple.SerializeProperties(writer, this.Properties);

            writer.WriteEndElement();
        }
    }
}
