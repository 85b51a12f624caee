// The device, module, slot, PDO, mailbox and info classes of the ESI XML format (EtherCATInfo),
// read with XmlSerializer; members are those that the parser reads.
using System;
using System.Xml.Serialization;

namespace SolsaVel.DescriptionFile.Xml.ESI
{
    [Serializable]
    public partial class SlotTypeModuleIdent
    {
        [XmlAttribute]
        public string Default { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    public partial class SlotTypeModuleClass
    {
        [XmlAttribute]
        public string Class { get; set; }

        [XmlElement("ImageData16x14", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("ImageFile16x14", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public object Item { get; set; }

        [XmlIgnore]
        public ItemChoiceType3 ItemElementName { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlAttribute]
        public string VendorId { get; set; }
    }

    [Serializable]
    public partial class SlotType
    {
        [XmlElement("ImageData16x14", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("ImageFile16x14", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public object Item { get; set; }

        [XmlIgnore]
        public ItemChoiceType4 ItemElementName { get; set; }

        [XmlElement("ModuleIdent", typeof(SlotTypeModuleIdent))]
        [XmlElement("ModuleClass", typeof(SlotTypeModuleClass))]
        public object[] Items { get; set; }

        [XmlAttribute]
        public string MaxInstances { get; set; }

        [XmlAttribute]
        public string MinInstances { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlAttribute]
        public string SlotGroup { get; set; }

        [XmlAttribute]
        public string SlotGroupIndexIncrement { get; set; }

        [XmlAttribute]
        public string SlotGroupPdoIncrement { get; set; }

        [XmlAttribute]
        public string SlotIndexIncrement { get; set; }

        [XmlAttribute]
        public string SlotPdoIncrement { get; set; }
    }

    [Serializable]
    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType4
    {
        ImageData16x14,
        ImageFile16x14,
    }

    [Serializable]
    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType3
    {
        ImageData16x14,
        ImageFile16x14,
    }

    [Serializable]
    public partial class ProfileTypeChannelInfo
    {
        [XmlElement("AddInfo")]
        public int AddInfo { get; set; }

        [XmlIgnore]
        public bool AddInfoSpecified { get; set; }

        [XmlElement("DisplayName")]
        public NameType[] DisplayName { get; set; }

        [XmlElement("ProfileNo")]
        public int ProfileNo { get; set; }

        [XmlAttribute]
        public bool OverwrittenByModule { get; set; }

        [XmlIgnore]
        public bool OverwrittenByModuleSpecified { get; set; }

        [XmlAttribute]
        public string ChannelGroup { get; set; }
    }

    [Serializable]
    public partial class PdoTypeExclude
    {
        [XmlAttribute]
        public bool DependOnSlot { get; set; }

        [XmlAttribute]
        public bool DependOnSlotGroup { get; set; }

        [XmlText]
        public string Value { get; set; }

        [XmlIgnore]
        public bool DependOnSlotSpecified { get; set; }

        [XmlIgnore]
        public bool DependOnSlotGroupSpecified { get; set; }
    }

    [Serializable]
    public partial class PdoTypeEntry
    {
        [XmlElement("BitLen")]
        public int BitLen { get; set; }

        [XmlElement("Comment")]
        public string Comment { get; set; }

        [XmlElement("DataType")]
        public EntryTypeDataType DataType { get; set; }

        [XmlElement("Index")]
        public EntryTypeIndex Index { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlElement("SubIndex")]
        public string SubIndex { get; set; }

        [XmlAttribute]
        public bool Fixed { get; set; }

        [XmlIgnore]
        public bool FixedSpecified { get; set; }

        [XmlAttribute]
        public int SafetyConnNumber { get; set; }

        [XmlIgnore]
        public bool SafetyConnNumberSpecified { get; set; }
    }

    [Serializable]
    public partial class EntryTypeDataType
    {
        [XmlIgnore]
        public EntryTypeDataTypeDScale DScale { get; set; }

        [XmlIgnore]
        public bool DScaleSpecified { get; set; }

        [XmlAttribute]
        public EntryTypeDataTypeSwapData SwapData { get; set; }

        [XmlIgnore]
        public bool SwapDataSpecified { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    public enum EntryTypeDataTypeDScale
    {
    }

    [Serializable]
    public enum EntryTypeDataTypeSwapData
    {
        BYTE,
        WORD,
        DWORD,
    }

    [Serializable]
    public partial class EntryTypeIndex
    {
        [XmlAttribute]
        public bool DependOnSlot { get; set; }

        [XmlAttribute]
        public bool DependOnSlotGroup { get; set; }

        [XmlText]
        public string Value { get; set; }

        [XmlIgnore]
        public bool DependOnSlotSpecified { get; set; }

        [XmlIgnore]
        public bool DependOnSlotGroupSpecified { get; set; }
    }

    [Serializable]
    public enum ObjectTypeFlagsPdoMapping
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

    [Serializable]
    public partial class ObjectTypeFlags
    {
        [XmlElement("Access")]
        public ObjectTypeFlagsAccess Access { get; set; }

        [XmlElement("Attribute")]
        public string Attribute { get; set; }

        [XmlElement("Backup")]
        public int Backup { get; set; }

        [XmlIgnore]
        public bool BackupSpecified { get; set; }

        [XmlElement("Category")]
        public ObjectTypeFlagsCategory Category { get; set; }

        [XmlIgnore]
        public bool CategorySpecified { get; set; }

        [XmlElement("PdoMapping")]
        public ObjectTypeFlagsPdoMapping PdoMapping { get; set; }

        [XmlIgnore]
        public bool PdoMappingSpecified { get; set; }

        [XmlElement("SafetyMapping")]
        public ObjectTypeFlagsSafetyMapping SafetyMapping { get; set; }

        [XmlIgnore]
        public bool SafetyMappingSpecified { get; set; }

        [XmlElement("SdoAccess")]
        public ObjectTypeFlagsSdoAccess SdoAccess { get; set; }

        [XmlIgnore]
        public bool SdoAccessSpecified { get; set; }

        [XmlElement("Setting")]
        public int Setting { get; set; }

        [XmlIgnore]
        public bool SettingSpecified { get; set; }
    }

    [Serializable]
    public partial class ObjectTypeFlagsAccess
    {
        [XmlAttribute]
        public AccessTypeReadRestrictions ReadRestrictions { get; set; }

        [XmlText]
        public string Value { get; set; }

        [XmlAttribute]
        public AccessTypeWriteRestrictions WriteRestrictions { get; set; }

        [XmlIgnore]
        public bool ReadRestrictionsSpecified { get; set; }

        [XmlIgnore]
        public bool WriteRestrictionsSpecified { get; set; }
    }

    [Serializable]
    public enum AccessTypeReadRestrictions
    {
        Unknown,
        N,
        No,
        SaveOP,
        PreOP,
        SafeOP,
        OP,
    }

    [Serializable]
    public enum AccessTypeWriteRestrictions
    {
        Unknown,
        N,
        No,
        SaveOP,
        PreOP,
        SafeOP,
        OP,
    }

    [Serializable]
    public enum ObjectTypeFlagsCategory
    {
        c,
        m,
        o
    }

    [Serializable]
    public enum ObjectTypeFlagsSafetyMapping
    {
        SI,
        SIO,
        SO,
        SP,
        si,
        sio,
        so,
        sp
    }

    [Serializable]
    public enum ObjectTypeFlagsSdoAccess
    {
        CompleteAccess,
        NotSet,
        SubIndexAccess
    }

    [Serializable]
    public enum ModuleTypeMailboxCoEInitCmdTransition
    {
        IP,
        PS,
        SI,
        SO,
        OP,
        OS,
    }

    [Serializable]
    public partial class ModuleTypeMailboxCoE
    {
        [XmlElement("InitCmd")]
        public ModuleTypeMailboxCoEInitCmd[] InitCmd { get; set; }

        [XmlAttribute]
        public string EdsFile { get; set; }

        [XmlAttribute]
        public bool ModuleOD { get; set; }

        [XmlIgnore]
        public bool ModuleODSpecified { get; set; }
    }

    [Serializable]
    public partial class ModuleTypeMailboxCoEInitCmd
    {
        [XmlElement("Comment")]
        public string Comment { get; set; }

        [XmlAttribute]
        public bool CompleteAccess { get; set; }

        [XmlElement("Data")]
        public ModuleTypeMailboxCoEInitCmdData Data { get; set; }

        [XmlAttribute]
        public bool Fixed { get; set; }

        [XmlElement("Index")]
        public ModuleTypeMailboxCoEInitCmdIndex Index { get; set; }

        [XmlElement("SubIndex")]
        public string SubIndex { get; set; }

        [XmlElement("Transition")]
        public ModuleTypeMailboxCoEInitCmdTransition[] Transition { get; set; }

        [XmlIgnore]
        public bool CompleteAccessSpecified { get; set; }
    }

    [Serializable]
    public partial class ModuleTypeMailboxCoEInitCmdData
    {
        [XmlElement("Value", DataType = "hexBinary")]
        public byte[] Value { get; set; }

        [XmlAttribute]
        public bool AdaptAutomatically { get; set; }

        [XmlIgnore]
        public bool AdaptAutomaticallySpecified { get; set; }
    }

    [Serializable]
    public partial class ModuleTypeMailboxCoEInitCmdIndex
    {
        [XmlAttribute]
        public bool DependOnSlot { get; set; }

        [XmlAttribute]
        public bool DependOnSlotGroup { get; set; }

        [XmlText]
        public string Value { get; set; }

        [XmlIgnore]
        public bool DependOnSlotSpecified { get; set; }

        [XmlIgnore]
        public bool DependOnSlotGroupSpecified { get; set; }
    }

    [Serializable]
    public partial class EtherCATInfoDescriptionsGroup : GroupType
    {
    }

    [Serializable]
    public partial class DeviceTypeType
    {
        [XmlAttribute]
        public DeviceTypeTypeCheckProductCode CheckProductCode { get; set; }

        [XmlIgnore]
        public bool CheckProductCodeSpecified { get; set; }

        [XmlAttribute]
        public DeviceTypeTypeCheckRevisionNo CheckRevisionNo { get; set; }

        [XmlIgnore]
        public bool CheckRevisionNoSpecified { get; set; }

        [XmlAttribute]
        public DeviceTypeTypeCheckSerialNo CheckSerialNo { get; set; }

        [XmlIgnore]
        public bool CheckSerialNoSpecified { get; set; }

        [XmlAttribute]
        public int ModulePdoGroup { get; set; }

        [XmlAttribute]
        public string ProductCode { get; set; }

        [XmlAttribute]
        public string RevisionNo { get; set; }

        [XmlAttribute]
        public string SerialNo { get; set; }

        [XmlAttribute]
        public bool UseLrdLwr { get; set; }

        [XmlIgnore]
        public bool UseLrdLwrSpecified { get; set; }

        [XmlText]
        public string Value { get; set; }

        [XmlIgnore]
        public bool ModulePdoGroupSpecified { get; set; }

        [XmlAttribute]
        public bool DownloadModuleList { get; set; }

        [XmlIgnore]
        public bool DownloadModuleListSpecified { get; set; }

        [XmlAttribute]
        public string TcSmClass { get; set; }

        [XmlAttribute]
        public bool TcCfgModeSafeOp { get; set; }

        [XmlIgnore]
        public bool TcCfgModeSafeOpSpecified { get; set; }
    }

    [Serializable]
    public enum DeviceTypeTypeCheckProductCode
    {
        EVEN,
        NOTEQUAL,
    }

    [Serializable]
    public enum DeviceTypeTypeCheckRevisionNo
    {
        NONE,
        EQUALORGREATER,
        EQUIORGREATER,
        GREATEROREQUAL,
        GREATEROREQUI,
        EVEN,
        NOTEQUAL,
    }

    [Serializable]
    public enum DeviceTypeTypeCheckSerialNo
    {
        EVEN,
        NOTEQUAL,
    }

    [Serializable]
    public partial class DeviceTypeSubDevice
    {
        [XmlAttribute]
        public int PreviousDevice { get; set; }

        [XmlIgnore]
        public bool PreviousDeviceSpecified { get; set; }

        [XmlAttribute]
        public int PreviousPortNo { get; set; }

        [XmlIgnore]
        public bool PreviousPortNoSpecified { get; set; }

        [XmlAttribute]
        public string ProductCode { get; set; }

        [XmlAttribute]
        public string RevisionNo { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeSlots
    {
        [XmlAttribute]
        public bool DownloadModuleAddressList { get; set; }

        [XmlIgnore]
        public bool DownloadModuleAddressListSpecified { get; set; }

        [XmlAttribute]
        public bool DownloadModuleIdentList { get; set; }

        [XmlAttribute]
        public string DownloadModuleListTransition { get; set; }

        [XmlAttribute]
        public string MaxSlotCount { get; set; }

        [XmlAttribute]
        public string MaxSlotGroupCount { get; set; }

        [XmlElement("ModulePdoGroup")]
        public DeviceTypeSlotsModulePdoGroup[] ModulePdoGroup { get; set; }

        [XmlElement("Slot")]
        public SlotType[] Slot { get; set; }

        [XmlAttribute]
        public string SlotGroupIndexIncrement { get; set; }

        [XmlAttribute]
        public string SlotGroupPdoIncrement { get; set; }

        [XmlAttribute]
        public string SlotIndexIncrement { get; set; }

        [XmlAttribute]
        public string SlotPdoIncrement { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeSlotsModulePdoGroup
    {
        [XmlAttribute]
        public int Alignment { get; set; }

        [XmlIgnore]
        public bool AlignmentSpecified { get; set; }

        [XmlAttribute]
        public string RxPdo { get; set; }

        [XmlAttribute]
        public string TxPdo { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeSM
    {
        [XmlAttribute]
        public string ControlByte { get; set; }

        [XmlAttribute]
        public string DefaultSize { get; set; }

        [XmlAttribute]
        public string Enable { get; set; }

        [XmlAttribute]
        public string MaxSize { get; set; }

        [XmlAttribute]
        public string MinSize { get; set; }

        [XmlAttribute]
        public bool OpOnly { get; set; }

        [XmlAttribute]
        public string StartAddress { get; set; }

        [XmlText]
        public string Value { get; set; }

        [XmlAttribute]
        public bool Virtual { get; set; }

        [XmlIgnore]
        public bool VirtualSpecified { get; set; }

        [XmlAttribute]
        public bool OneByteMode { get; set; }

        [XmlIgnore]
        public bool OneByteModeSpecified { get; set; }

        [XmlAttribute]
        public bool Watchdog { get; set; }

        [XmlIgnore]
        public bool WatchdogSpecified { get; set; }

        [XmlIgnore]
        public bool OpOnlySpecified { get; set; }

        [XmlAttribute]
        public bool FixedAssignment { get; set; }

        [XmlIgnore]
        public bool FixedAssignmentSpecified { get; set; }
    }

    [Serializable]
    public enum DeviceTypeMailboxCoEInitCmdTransition
    {
        IP,
        PS,
        SI,
        SO,
        OP,
        OS,
    }

    [Serializable]
    public partial class DeviceTypeMailbox
    {
        [XmlElement("CoE")]
        public DeviceTypeMailboxCoE CoE { get; set; }

        [XmlAttribute]
        public bool DataLinkLayer { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeMailboxCoE
    {
        [XmlAttribute]
        public bool CompleteAccess { get; set; }

        [XmlIgnore]
        public bool CompleteAccessSpecified { get; set; }

        [XmlAttribute]
        public bool DiagHistory { get; set; }

        [XmlIgnore]
        public bool DiagHistorySpecified { get; set; }

        [XmlAttribute]
        public string EdsFile { get; set; }

        [XmlElement("InitCmd")]
        public DeviceTypeMailboxCoEInitCmd[] InitCmd { get; set; }

        [XmlAttribute]
        public bool PdoAssign { get; set; }

        [XmlIgnore]
        public bool PdoAssignSpecified { get; set; }

        [XmlAttribute]
        public bool PdoConfig { get; set; }

        [XmlIgnore]
        public bool PdoConfigSpecified { get; set; }

        [XmlAttribute]
        public bool PdoUpload { get; set; }

        [XmlIgnore]
        public bool PdoUploadSpecified { get; set; }

        [XmlAttribute]
        public bool SdoInfo { get; set; }

        [XmlIgnore]
        public bool SdoInfoSpecified { get; set; }

        [XmlAttribute]
        public bool SdoUploadWithMaxLength { get; set; }

        [XmlAttribute]
        public bool SegmentedSdo { get; set; }

        [XmlIgnore]
        public bool SegmentedSdoSpecified { get; set; }

        [XmlAttribute]
        public bool TimeDistribution { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeMailboxCoEInitCmd
    {
        [XmlElement("Comment")]
        public string Comment { get; set; }

        [XmlAttribute]
        public bool CompleteAccess { get; set; }

        [XmlElement("Data")]
        public DeviceTypeMailboxCoEInitCmdData Data { get; set; }

        [XmlAttribute]
        public bool Fixed { get; set; }

        [XmlElement("Index")]
        public string Index { get; set; }

        [XmlElement("SubIndex")]
        public string SubIndex { get; set; }

        [XmlElement("Transition")]
        public DeviceTypeMailboxCoEInitCmdTransition[] Transition { get; set; }

        [XmlIgnore]
        public bool CompleteAccessSpecified { get; set; }

        [XmlAttribute]
        public bool OverwrittenByModule { get; set; }

        [XmlIgnore]
        public bool OverwrittenByModuleSpecified { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeMailboxCoEInitCmdData
    {
        [XmlElement("Value", DataType = "hexBinary")]
        public byte[] Value { get; set; }

        [XmlAttribute]
        public bool AdaptAutomatically { get; set; }

        [XmlIgnore]
        public bool AdaptAutomaticallySpecified { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeFmmu
    {
        [XmlAttribute]
        public int Sm { get; set; }

        [XmlIgnore]
        public bool SmSpecified { get; set; }

        [XmlAttribute]
        public int Su { get; set; }

        [XmlIgnore]
        public bool SuSpecified { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeDC
    {
        [XmlAttribute]
        public bool ExternalRefClock { get; set; }

        [XmlElement("OpMode")]
        public DeviceTypeDCOpMode[] OpMode { get; set; }

        [XmlAttribute]
        public bool PotentialReferenceClock { get; set; }

        [XmlIgnore]
        public bool PotentialReferenceClockSpecified { get; set; }

        [XmlAttribute]
        public bool TimeLoopControlOnly { get; set; }

        [XmlAttribute]
        public bool Unknown64Bit { get; set; }

        [XmlAttribute]
        public bool UnknownFRMW { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeDCOpMode
    {
        [XmlElement("AssignActivate")]
        public string AssignActivate { get; set; }

        [XmlElement("CycleTimeSync0")]
        public DeviceTypeDCOpModeCycleTimeSync0 CycleTimeSync0 { get; set; }

        [XmlElement("CycleTimeSync1")]
        public DeviceTypeDCOpModeCycleTimeSync1 CycleTimeSync1 { get; set; }

        [XmlElement("Desc")]
        public string Desc { get; set; }

        [XmlElement("Name")]
        public string Name { get; set; }

        [XmlElement("ShiftTimeSync0")]
        public DeviceTypeDCOpModeShiftTimeSync0 ShiftTimeSync0 { get; set; }

        [XmlElement("ShiftTimeSync1")]
        public DeviceTypeDCOpModeShiftTimeSync1 ShiftTimeSync1 { get; set; }

        [XmlElement("Sm")]
        public DeviceTypeDCOpModeSM[] Sm { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeDCOpModeCycleTimeSync0
    {
        [XmlAttribute]
        public int Factor { get; set; }

        [XmlIgnore]
        public bool FactorSpecified { get; set; }

        [XmlText]
        public int Value { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeDCOpModeCycleTimeSync1
    {
        [XmlAttribute]
        public int Factor { get; set; }

        [XmlIgnore]
        public bool FactorSpecified { get; set; }

        [XmlText]
        public int Value { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeDCOpModeShiftTimeSync0
    {
        [XmlAttribute]
        public int Factor { get; set; }

        [XmlIgnore]
        public bool FactorSpecified { get; set; }

        [XmlAttribute]
        public bool Input { get; set; }

        [XmlText]
        public int Value { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeDCOpModeShiftTimeSync1
    {
        [XmlAttribute]
        public int Factor { get; set; }

        [XmlIgnore]
        public bool FactorSpecified { get; set; }

        [XmlAttribute]
        public bool Input { get; set; }

        [XmlText]
        public int Value { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeDCOpModeSM
    {
        [XmlAttribute]
        public int No { get; set; }

        [XmlElement("Pdo")]
        public DeviceTypeDCOpModeSMPdo[] Pdo { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeDCOpModeSMPdo
    {
        [XmlAttribute]
        public int OSFac { get; set; }

        [XmlIgnore]
        public bool OSFacSpecified { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    public partial class PdoType
    {
        [XmlElement("Entry")]
        public PdoTypeEntry[] Entry { get; set; }

        [XmlElement("Exclude")]
        public PdoTypeExclude[] Exclude { get; set; }

        [XmlElement("ExcludedSm")]
        public int[] ExcludedSm { get; set; }

        [XmlAttribute]
        public bool Fixed { get; set; }

        [XmlIgnore]
        public bool FixedSpecified { get; set; }

        [XmlElement("Index")]
        public PdoTypeIndex Index { get; set; }

        [XmlAttribute]
        public bool Mandatory { get; set; }

        [XmlIgnore]
        public bool MandatorySpecified { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlAttribute]
        public int OSFac { get; set; }

        [XmlIgnore]
        public bool OSFacSpecified { get; set; }

        [XmlAttribute]
        public int OSIndexInc { get; set; }

        [XmlIgnore]
        public bool OSIndexIncSpecified { get; set; }

        [XmlAttribute]
        public bool OverwrittenByModule { get; set; }

        [XmlAttribute]
        public int Sm { get; set; }

        [XmlIgnore]
        public bool SmSpecified { get; set; }

        [XmlAttribute]
        public int Su { get; set; }

        [XmlIgnore]
        public bool SuSpecified { get; set; }

        [XmlAttribute]
        public bool Virtual { get; set; }

        [XmlIgnore]
        public bool VirtualSpecified { get; set; }

        [XmlAttribute]
        public int OSMin { get; set; }

        [XmlIgnore]
        public bool OSMinSpecified { get; set; }

        [XmlAttribute]
        public int OSMax { get; set; }

        [XmlIgnore]
        public bool OSMaxSpecified { get; set; }

        [XmlIgnore]
        public bool OverwrittenByModuleSpecified { get; set; }

        [XmlAttribute]
        public string SafetyPdoType { get; set; }

        [XmlAttribute]
        public int SafetyConnNumber { get; set; }

        [XmlIgnore]
        public bool SafetyConnNumberSpecified { get; set; }
    }

    [Serializable]
    public partial class PdoTypeIndex
    {
        [XmlAttribute]
        public bool DependOnSlot { get; set; }

        [XmlAttribute]
        public bool DependOnSlotGroup { get; set; }

        [XmlText]
        public string Value { get; set; }

        [XmlIgnore]
        public bool DependOnSlotSpecified { get; set; }

        [XmlIgnore]
        public bool DependOnSlotGroupSpecified { get; set; }
    }

    [Serializable]
    public partial class ObjectInfoTypeSubItem
    {
        [XmlElement("Info")]
        public ObjectInfoType Info { get; set; }

        [XmlElement("Name")]
        public string Name { get; set; }
    }

    [Serializable]
    public partial class ObjectInfoType
    {
        [XmlElement("DisplayName")]
        public string DisplayName { get; set; }

        [XmlElement("Items")]
        public object[] Items { get; set; }

        [XmlIgnore]
        public ItemsChoiceType1[] ItemsElementName { get; set; }

        [XmlElement("Unit")]
        public string Unit { get; set; }
    }

    [Serializable]
    public enum ItemsChoiceType1
    {
        DefaultData,
        DefaultString,
        DefaultValue,
        MaxData,
        MaxValue,
        MinData,
        MinValue,
        SubItem
    }

    [Serializable]
    public partial class InfoType
    {
        [XmlElement("IdentificationAdo")]
        public string IdentificationAdo { get; set; }

        [XmlElement("IdentificationReg134")]
        public bool IdentificationReg134 { get; set; }

        [XmlElement("Port")]
        public InfoTypePort[] Port { get; set; }

        [XmlElement("StateMachine")]
        public InfoTypeStateMachine StateMachine { get; set; }

        [XmlIgnore]
        public bool IdentificationReg134Specified { get; set; }
    }

    [Serializable]
    public partial class InfoTypePort
    {
        [XmlElement("Label")]
        public string Label { get; set; }

        [XmlElement("Type")]
        public InfoTypePortType Type { get; set; }

        [XmlElement("RxDelay")]
        public int RxDelay { get; set; }

        [XmlIgnore]
        public bool RxDelaySpecified { get; set; }

        [XmlElement("TxDelay")]
        public int TxDelay { get; set; }

        [XmlIgnore]
        public bool TxDelaySpecified { get; set; }
    }

    [Serializable]
    public enum InfoTypePortType
    {
        MII,
        Copper,
        Optical,
    }

    [Serializable]
    public partial class InfoTypeStateMachine
    {
        [XmlElement("Timeout")]
        public InfoTypeStateMachineTimeout Timeout { get; set; }

        [XmlElement("Behavior")]
        public InfoTypeStateMachineBehavior Behavior { get; set; }
    }

    [Serializable]
    public partial class InfoTypeStateMachineTimeout
    {
        [XmlElement("BackToInitTimeout")]
        public int BackToInitTimeout { get; set; }

        [XmlElement("BackToSafeopTimeout")]
        public int BackToSafeopTimeout { get; set; }

        [XmlElement("PreopTimeout")]
        public int PreopTimeout { get; set; }

        [XmlElement("SafeopOpTimeout")]
        public int SafeopOpTimeout { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeHideType
    {
        [XmlAttribute]
        public string ProductCode { get; set; }

        [XmlAttribute]
        public string RevisionNo { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    public partial class ModuleTypeType
    {
        [XmlAttribute]
        public string ModuleClass { get; set; }

        [XmlAttribute]
        public string ModuleIdent { get; set; }

        [XmlAttribute]
        public int ModulePdoGroup { get; set; }

        [XmlText]
        public string Value { get; set; }

        [XmlIgnore]
        public bool ModulePdoGroupSpecified { get; set; }

        [XmlAttribute]
        public bool SRA_ParameterSupported { get; set; }

        [XmlIgnore]
        public bool SRA_ParameterSupportedSpecified { get; set; }
    }

    [Serializable]
    public partial class ModuleTypeMailbox
    {
        [XmlElement("CoE")]
        public ModuleTypeMailboxCoE CoE { get; set; }
    }

    [Serializable]
    public partial class ObjectTypeIndex
    {
        [XmlAttribute]
        public bool DependOnSlot { get; set; }

        [XmlAttribute]
        public bool DependOnSlotGroup { get; set; }

        [XmlAttribute]
        public bool OverwrittenByModule { get; set; }

        [XmlText]
        public string Value { get; set; }
        [XmlIgnore]
        public bool DependOnSlotSpecified { get; set; }
        [XmlIgnore]
        public bool DependOnSlotGroupSpecified { get; set; }
        [XmlIgnore]
        public bool OverwrittenByModuleSpecified { get; set; }
    }

    [Serializable]
    public partial class InfoTypeStateMachineBehavior
    {
        [XmlAttribute]
        public bool StartToInit { get; set; }

        [XmlIgnore]
        public bool StartToInitSpecified { get; set; }

        [XmlAttribute]
        public bool StartToPreop { get; set; }

        [XmlIgnore]
        public bool StartToPreopSpecified { get; set; }

        [XmlAttribute]
        public bool StartToSafeop { get; set; }

        [XmlIgnore]
        public bool StartToSafeopSpecified { get; set; }

        [XmlAttribute]
        public bool StartToSafeopNoSync { get; set; }

        [XmlIgnore]
        public bool StartToSafeopNoSyncSpecified { get; set; }
    }
}
