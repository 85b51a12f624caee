namespace SolsaVel.DescriptionFile.Xml.ESI
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;

    // The classes of the ESI schema (EtherCATInfo, EtherCATModule, their vendor, group, device and
    // module types, and the dictionary types) that ESI.cs refers to, with the members that the
    // code reads.

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class EtherCATInfo
    {
        [XmlElement("InfoReference")]
        public string[] InfoReference { get; set; }

        public EtherCATInfoVendor Vendor { get; set; }

        public EtherCATInfoDescriptions Descriptions { get; set; }
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class EtherCATInfoVendor : VendorType
    {
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class VendorType
    {
        [XmlElement("Id")]
        public string Id { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlElement("ImageData16x14", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("ImageFile16x14", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public object Item { get; set; }

        [XmlIgnore()]
        public ItemChoiceType ItemElementName { get; set; }
    }

    [Serializable()]
    [XmlType(IncludeInSchema = false)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public enum ItemChoiceType
    {
        ImageData16x14,
        ImageFile16x14,
        // The names the parser (ImageFile) and the database operator (Image, ImageData, Type) use.
        Type,
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class EtherCATInfoDescriptions
    {
        [XmlArrayItem("Group", IsNullable = false)]
        public EtherCATInfoDescriptionsGroup[] Groups { get; set; }

        [XmlArrayItem("Device", IsNullable = false)]
        public EtherCATInfoDescriptionsDevice[] Devices { get; set; }

        [XmlArrayItem("Module", IsNullable = false)]
        public EtherCATInfoDescriptionsModule[] Modules { get; set; }
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class GroupType
    {
        [XmlElement("Type")]
        public string Type { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlElement("Comment")]
        public NameType[] Comment { get; set; }

        [XmlElement("ImageData16x14", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("ImageFile16x14", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public object Item { get; set; }

        [XmlIgnore()]
        public ItemChoiceType2 ItemElementName { get; set; }
    }

    [Serializable()]
    [XmlType(IncludeInSchema = false)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public enum ItemChoiceType2
    {
        ImageData16x14,
        ImageFile16x14,
        // The names the parser (ImageFile) and the database operator (Image, ImageData, Type) use.
        Type,
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class EtherCATInfoDescriptionsDevice : DeviceType
    {
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class DeviceType
    {
        [XmlAttribute("Crc32")]
        public string Crc32 { get; set; }

        [XmlAttribute("Physics")]
        public string Physics { get; set; }

        [XmlAttribute("Invisible")]
        public bool Invisible { get; set; }

        [XmlIgnore]
        public bool InvisibleSpecified { get; set; }

        [XmlElement("Type")]
        public DeviceTypeType Type { get; set; }

        [XmlElement("HideType")]
        public DeviceTypeHideType[] HideType { get; set; }

        [XmlElement("SubDevice")]
        public DeviceTypeSubDevice[] SubDevice { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlElement("URL")]
        public NameType[] URL { get; set; }

        [XmlElement("GroupType")]
        public string GroupType { get; set; }

        [XmlElement("Fmmu")]
        public DeviceTypeFmmu[] Fmmu { get; set; }

        [XmlElement("Sm")]
        public DeviceTypeSM[] Sm { get; set; }

        [XmlElement("RxPdo")]
        public PdoType[] RxPdo { get; set; }

        [XmlElement("TxPdo")]
        public PdoType[] TxPdo { get; set; }

        [XmlElement("Mailbox")]
        public DeviceTypeMailbox Mailbox { get; set; }

        [XmlElement("Dc")]
        public DeviceTypeDC Dc { get; set; }

        [XmlElement("Slots")]
        public DeviceTypeSlots Slots { get; set; }

        [XmlElement("Info")]
        public InfoType Info { get; set; }

        [XmlElement("ImageData16x14", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("ImageFile16x14", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public object Item { get; set; }

        [XmlIgnore()]
        public ItemChoiceType6 ItemElementName { get; set; }

        [XmlElement("Profile")]
        public DeviceTypeProfile[] Profile { get; set; }
    }

    [Serializable()]
    [XmlType(IncludeInSchema = false)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public enum ItemChoiceType6
    {
        ImageData16x14,
        ImageFile16x14,
        // The names the parser (ImageFile) and the database operator (Image, ImageData, Type) use.
        Type,
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class DeviceTypeProfile : ProfileType
    {
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class EtherCATInfoDescriptionsModule : ModuleType
    {
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class EtherCATModule
    {
        [XmlArrayItem("Module", IsNullable = false)]
        public EtherCATModuleModule[] Modules { get; set; }
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class EtherCATModuleModule : ModuleType
    {
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class ModuleType
    {
        [XmlElement("Type")]
        public ModuleTypeType Type { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlElement("RxPdo")]
        public PdoType[] RxPdo { get; set; }

        [XmlElement("TxPdo")]
        public PdoType[] TxPdo { get; set; }

        [XmlElement("SafetyParaMapping")]
        public PdoType[] SafetyParaMapping { get; set; }

        [XmlElement("Mailbox")]
        public ModuleTypeMailbox Mailbox { get; set; }

        [XmlElement("DcOpModeName")]
        public string DcOpModeName { get; set; }

        [XmlElement("ImageData16x14", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("ImageFile16x14", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public object Item { get; set; }

        [XmlIgnore()]
        public ItemChoiceType1 ItemElementName { get; set; }

        public ProfileType Profile { get; set; }
    }

    [Serializable()]
    [XmlType(IncludeInSchema = false)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public enum ItemChoiceType1
    {
        ImageData16x14,
        ImageFile16x14,
    }

    /// <summary>
    /// A device profile: its object dictionary, as a file name or inline, and its diagnosis
    /// files or messages.
    /// </summary>
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class ProfileType
    {
        [XmlElement("Dictionary", typeof(DictionaryType))]
        [XmlElement("DictionaryFile", typeof(string))]
        public object Item { get; set; }

        [XmlElement("DiagFile", typeof(string))]
        [XmlElement("DiagMessages", typeof(DiagnosticsType))]
        public object[] Items1 { get; set; }

        [XmlElement("ProfileNo")]
        public int ProfileNo { get; set; }

        [XmlIgnore]
        public bool ProfileNoSpecified { get; set; }

        [XmlElement("AddInfo")]
        public int AddInfo { get; set; }

        [XmlIgnore]
        public bool AddInfoSpecified { get; set; }

        [XmlElement("ChannelInfo")]
        public ProfileTypeChannelInfo[] Items { get; set; }
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class ObjectType
    {
        [XmlElement("Index")]
        public ObjectTypeIndex Index { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlElement("Comment")]
        public NameType[] Comment { get; set; }

        [XmlElement("Type")]
        public string Type { get; set; }

        [XmlElement("BitSize")]
        public int BitSize { get; set; }

        [XmlElement("Info")]
        public ObjectInfoType Info { get; set; }

        [XmlElement("Flags")]
        public ObjectTypeFlags Flags { get; set; }
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class PropertyType
    {
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class DataTypeTypeXml
    {
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class SubItemTypeXml
    {
    }

    [Serializable()]
    [XmlType(IncludeInSchema = false)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public enum ItemsChoiceType
    {
        DefaultData,
        DefaultString,
        DefaultValue,
        MaxValue,
        MinValue,
    }

    /// <summary>
    /// ro, rw or wo, with the restrictions that apply to reading and writing.
    /// </summary>
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class SubItemTypeFlagsAccess
    {
        [XmlAttribute()]
        public AccessTypeReadRestrictions ReadRestrictions { get; set; }

        [XmlAttribute()]
        public AccessTypeWriteRestrictions WriteRestrictions { get; set; }

        [XmlText()]
        public string Value { get; set; }

        [XmlIgnore]
        public bool ReadRestrictionsSpecified { get; set; }

        [XmlIgnore]
        public bool WriteRestrictionsSpecified { get; set; }
    }

    [Serializable()]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public enum SubItemTypeFlagsCategory
    {
        m,
        o,
        c,
    }

    [Serializable()]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public enum SubItemTypeFlagsPdoMapping
    {
        None,
        R,
        RX,
        X,
        RW,
        rw,
        rWX,
        rwX,
        T,
        TR,
        RT,
        t,
        r,
        tr,
        rt,
    }

    [Serializable()]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public enum SubItemTypeFlagsSafetyMapping
    {
        si,
        SI,
        so,
        SO,
        sio,
        SIO,
        sp,
        SP,
    }

    [Serializable()]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public enum DiagnosticsTypeDiagMessageFlagsDiagClass
    {
        MESSAGE,
        WARNING,
        EVENT,
    }
}
