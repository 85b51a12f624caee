using System;
using System.IO;
using System.Xml.Serialization;
using SolsaVel.Common.Utility;

namespace ObledexEtherCAT_Library
{
    /// <summary>
    /// Reads the EtherCAT overwrite-rule files: the rule file (root ObledexEtherCAT) and the
    /// slave-setting files that its devices reference (root SlaveSetting).
    /// </summary>
    public static class ObledexEtherCATXmlHandler
    {
        public static MyResult<ObledexEtherCAT> GetObledexEtherCAT(string filePath) => Read<ObledexEtherCAT>(filePath);

        public static MyResult<SlaveSettingType> GetSlaveSetting(string filePath) => Read<SlaveSettingType>(filePath);

        private static MyResult<T> Read<T>(string filePath)
        {
            try
            {
                using (var stream = File.OpenRead(filePath))
                {
                    return MyResult<T>.OK((T)new XmlSerializer(typeof(T)).Deserialize(stream));
                }
            }
            catch (Exception e)
            {
                return MyResult<T>.Failure($"{Path.GetFileName(filePath)}: {e.InnerException?.Message ?? e.Message}");
            }
        }
    }

    [XmlRoot("ObledexEtherCAT")]
    public class ObledexEtherCAT
    {
        [XmlAttribute]
        public string Version { get; set; }

        [XmlArray("CommonRestrictions"), XmlArrayItem("Restriction")]
        public CommonRestrictionType[] CommonRestrictions { get; set; }

        [XmlElement("Master")]
        public ObledexEtherCATMaster[] Master { get; set; }
    }

    public class ObledexEtherCATMaster
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string ProdCode { get; set; }

        [XmlAttribute]
        public string CANopenBuilderProdCode { get; set; }

        [XmlElement("RestrictionByFWVer")]
        public FWVerType[] RestrictionByFWVer { get; set; }
    }

    public class RestrictionBaseType
    {
        public InfoType Info { get; set; }

        public NumberRestrictionType NumberRestriction { get; set; }

        [XmlElement("Group")]
        public RestrictionBaseTypeGroup[] Group { get; set; }

        [XmlAttribute]
        public RestrictionBaseTypeUndefinedGroup UndefinedGroup { get; set; }
    }

    public class CommonRestrictionType : RestrictionBaseType
    {
        [XmlAttribute]
        public string Name { get; set; }
    }

    public class FWVerType : RestrictionBaseType
    {
        [XmlAttribute]
        public string Version { get; set; }

        [XmlAttribute]
        public string BaseVersion { get; set; }

        [XmlAttribute]
        public string BaseCommonName { get; set; }
    }

    public enum RestrictionBaseTypeUndefinedGroup
    {
        USE_UNDEFINED_GROUP,
        USE_FALLBACK
    }

    public class InfoType
    {
        [XmlElement("CycleTimes", typeof(InfoTypeCycleTimes))]
        [XmlElement("Inherit", typeof(bool))]
        [XmlElement("Unconstrained", typeof(bool))]
        [XmlChoiceIdentifier(nameof(ItemElementName))]
        public object Item { get; set; }

        [XmlIgnore]
        public ItemChoiceType ItemElementName { get; set; }
    }

    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType
    {
        CycleTimes,
        Inherit,
        Unconstrained
    }

    public class InfoTypeCycleTimes
    {
        [XmlElement("CycleTime")]
        public int[] CycleTime { get; set; }
    }

    public class RestrictionBaseTypeGroup
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlElement("Device")]
        public DeviceOverwriteType[] Device { get; set; }
    }

    public class NumberRestrictionType
    {
        [XmlElement("Count", typeof(CountType))]
        [XmlElement("OverwriteExistingAttributes", typeof(bool))]
        [XmlElement("Unconstrained", typeof(bool))]
        [XmlElement("Group", typeof(GroupNumberRestrictionWithName))]
        [XmlElement("UndefinedGroup", typeof(NumberRestrictionTypeUndefinedGroup))]
        [XmlChoiceIdentifier(nameof(ItemsElementName))]
        public object[] Items { get; set; }

        [XmlIgnore]
        public ItemsChoiceType1[] ItemsElementName { get; set; }
    }

    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType1
    {
        Count,
        OverwriteExistingAttributes,
        Unconstrained,
        Group,
        UndefinedGroup
    }

    public class CountType
    {
        [XmlElement("MinLenAndOptMaxLen", typeof(int))]
        [XmlElement("MaxLen", typeof(int))]
        [XmlChoiceIdentifier(nameof(ItemsElementName))]
        public object[] Items { get; set; }

        [XmlIgnore]
        public ItemsChoiceType[] ItemsElementName { get; set; }
    }

    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType
    {
        MinLenAndOptMaxLen,
        MaxLen
    }

    public class IdRangeType
    {
        [XmlAttribute]
        public uint Start { get; set; }

        [XmlAttribute]
        public uint Length { get; set; }
    }

    public class NameType
    {
        [XmlAttribute]
        public int LcId { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    public class GroupNumberRestrictionWithName
    {
        [XmlElement("Count", typeof(CountType))]
        [XmlElement("IdRange", typeof(IdRangeType))]
        [XmlElement("NoConstraint", typeof(bool))]
        public object[] Items { get; set; }

        [XmlAttribute("Name")]
        public string Name1 { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlElement("DeviceGroup")]
        public string[] GroupName { get; set; }

        [XmlElement("SubGroup")]
        public GroupNumberRestrictionWithName[] SubGroup { get; set; }
    }

    public class NumberRestrictionTypeUndefinedGroup
    {
        [XmlElement("Count", typeof(CountType))]
        [XmlElement("IdRange", typeof(IdRangeType))]
        [XmlElement("NoConstraint", typeof(bool))]
        public object[] Items { get; set; }
    }

    public class DeviceOverwriteType
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string VendorID { get; set; }

        [XmlAttribute]
        public string ProductCode { get; set; }

        [XmlAttribute]
        public bool CBAxis { get; set; }

        [XmlElement("None", typeof(bool))]
        [XmlElement("Inherit", typeof(bool))]
        [XmlElement("ExternalReference", typeof(string))]
        [XmlElement("WithCustomizedSettingByRevisions", typeof(VersionType))]
        [XmlChoiceIdentifier(nameof(ItemsElementName))]
        public object[] Items { get; set; }

        [XmlIgnore]
        public ItemsChoiceType2[] ItemsElementName { get; set; }
    }

    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType2
    {
        None,
        Inherit,
        ExternalReference,
        WithCustomizedSettingByRevisions
    }

    /// <summary>
    /// The settings of one device revision (RevisionNumber) or revision range.
    /// </summary>
    public class VersionType
    {
        [XmlAttribute]
        public string RevisionNumber { get; set; }

        [XmlElement("RevisionNumberRange")]
        public RevisionNumberRangeType[] RevisionNumberRange { get; set; } = new RevisionNumberRangeType[0];

        public VersionTypeOpModes OpModes { get; set; }

        public VersionTypeInitCmds InitCmds { get; set; }

        public PdosType RxPdos { get; set; }

        public PdosType TxPdos { get; set; }

        public bool IOMapping { get; set; }
    }

    public class RevisionNumberRangeType
    {
        [XmlAttribute]
        public string MinRevisionNumber { get; set; }

        [XmlAttribute]
        public string MaxRevisionNumber { get; set; }
    }

    public class VersionTypeOpModes
    {
        [XmlAttribute]
        public string DefaultOpMode { get; set; }

        [XmlElement("UseOriginalSettingOfEsi", typeof(bool))]
        [XmlElement("OpMode", typeof(string))]
        public object[] Items { get; set; }
    }

    public class PdosType
    {
        [XmlAttribute]
        public bool Readonly { get; set; }

        [XmlElement("UseOriginalSettingOfEsi", typeof(bool))]
        [XmlElement("Pdo", typeof(ObledexPdoType))]
        public object[] Items { get; set; }
    }

    public class IndexType
    {
        [XmlAttribute]
        public string SlotIndexIncrement { get; set; }

        [XmlAttribute]
        public string SlotGroupIndexIncrement { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    public class ObledexPdoType
    {
        public IndexType Index { get; set; }

        [XmlElement("Entry")]
        public PdoEntryType[] Entry { get; set; } = new PdoEntryType[0];
    }

    public class DataTypeType
    {
        [XmlText]
        public string Value { get; set; }
    }

    public class PdoEntryType
    {
        public IndexType Index { get; set; }

        public string SubIndex { get; set; }

        public int BitLen { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; } = new NameType[0];

        public string Comment { get; set; }

        public DataTypeType DataType { get; set; }
    }

    public class VersionTypeInitCmds
    {
        [XmlAttribute]
        public bool Readonly { get; set; }

        [XmlElement("UseOriginalSettingOfEsi", typeof(bool))]
        [XmlElement("InitCmd", typeof(VersionTypeInitCmdsInitCmd))]
        public object[] Items { get; set; }
    }

    public class VersionTypeInitCmdsInitCmd
    {
        [XmlAttribute]
        public ModifiableLevel Writable { get; set; }

        [XmlAttribute]
        public ModifiableLevel Deletable { get; set; }

        [XmlElement("Transition")]
        public VersionTypeInitCmdsInitCmdTransition[] Transition { get; set; } = new VersionTypeInitCmdsInitCmdTransition[0];

        public IndexType Index { get; set; }

        public string SubIndex { get; set; }

        [XmlElement(DataType = "hexBinary")]
        public byte[] Data { get; set; }

        public string Comment { get; set; }
    }

    public enum ModifiableLevel
    {
        Allow,
        AllowWithNotication,
        Deny
    }

    public enum VersionTypeInitCmdsInitCmdTransition
    {
        IP,
        PI,
        PS,
        SP,
        SO,
        OS,
        SI,
        OP,
        OI,
        IB,
        BI
    }

    public class ModuleType
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string ModuleIdent { get; set; }

        [XmlAttribute]
        public bool CBAxis { get; set; }

        public VersionTypeInitCmds InitCmds { get; set; }

        public PdosType RxPdos { get; set; }

        public PdosType TxPdos { get; set; }
    }

    /// <summary>
    /// A slave-setting file referenced by a device: settings by revision, and its modules.
    /// </summary>
    [XmlRoot("SlaveSetting")]
    public class SlaveSettingType
    {
        [XmlElement("Version")]
        public VersionType[] Version { get; set; } = new VersionType[0];

        [XmlElement("Module")]
        public ModuleType[] Modules { get; set; }
    }
}
