// Classes of the EtherCAT slave information (ESI) XML format, read and written with XmlSerializer
// (and kept in the binary ESI cache) by EcEsiFile and EcSciFile; members are those that the callers use.
using System;
using System.Xml.Serialization;

namespace EcEniEngine.Xsd.Generated
{
    [Serializable]
    public enum AccessTypeReadRestrictions
    {
        No,
        OP,
        PreOP,
        PreOP_OP,
        PreOP_SafeOP,
        SafeOP,
        SafeOP_OP
    }

    [Serializable]
    public enum AccessTypeWriteRestrictions
    {
        No,
        OP,
        PreOP,
        PreOP_OP,
        PreOP_SafeOP,
        SafeOP,
        SafeOP_OP
    }

    [Serializable]
    public partial class ArrayInfoType
    {
        [XmlElement("Elements")]
        public string Elements { get; set; }

        [XmlElement("LBound")]
        public string LBound { get; set; }
    }

    [Serializable]
    public partial class DataTypeType
    {
        [XmlElement("BaseType")]
        public string BaseType { get; set; }

        [XmlElement("BitSize")]
        public int BitSize { get; set; }

        [XmlElement("Items")]
        public object[] Items { get; set; }

        [XmlElement("Name")]
        public string Name { get; set; }

        [XmlElement("Properties")]
        public PropertyType[] Properties { get; set; }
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
    public partial class DeviceTypeESC
    {
        [XmlElement("Reg0400")]
        public string Reg0400 { get; set; }

        [XmlElement("Reg0410")]
        public string Reg0410 { get; set; }

        [XmlElement("Reg0420")]
        public string Reg0420 { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeEeprom
    {
        [XmlAttribute]
        public bool AssignToPdi { get; set; }

        [XmlElement("Items")]
        public object[] Items { get; set; }

        [XmlIgnore]
        public ItemsChoiceType2[] ItemsElementName { get; set; }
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
    public partial class DeviceTypeMailbox
    {
        [XmlElement("AoE")]
        public DeviceTypeMailboxAoE AoE { get; set; }

        [XmlElement("CoE")]
        public DeviceTypeMailboxCoE CoE { get; set; }

        [XmlAttribute]
        public bool DataLinkLayer { get; set; }

        [XmlElement("EoE")]
        public DeviceTypeMailboxEoE EoE { get; set; }

        [XmlElement("FoE")]
        public DeviceTypeMailboxFoE FoE { get; set; }

        [XmlElement("SoE")]
        public DeviceTypeMailboxSoE SoE { get; set; }

        [XmlElement("VoE")]
        public DeviceTypeMailboxVoE VoE { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeMailboxAoE
    {
        [XmlAttribute]
        public bool AdsRouter { get; set; }

        [XmlAttribute]
        public bool GenerateOwnNetId { get; set; }

        [XmlElement("InitCmd")]
        public DeviceTypeMailboxAoEInitCmd[] InitCmd { get; set; }

        [XmlAttribute]
        public bool InitializeOwnNetId { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeMailboxAoEInitCmd
    {
        [XmlElement("Comment")]
        public string Comment { get; set; }

        [XmlElement("Data", DataType = "hexBinary")]
        public byte[] Data { get; set; }

        [XmlElement("Transition")]
        public DeviceTypeMailboxAoEInitCmdTransition[] Transition { get; set; }
    }

    [Serializable]
    public enum DeviceTypeMailboxAoEInitCmdTransition
    {
        IP,
        OP,
        OS,
        PS,
        SO,
        SP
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
    }

    [Serializable]
    public partial class DeviceTypeMailboxCoEInitCmdData
    {
        [XmlElement("Value", DataType = "hexBinary")]
        public byte[] Value { get; set; }
    }

    [Serializable]
    public enum DeviceTypeMailboxCoEInitCmdTransition
    {
        IP,
        OP,
        OS,
        PS,
        SO,
        SP
    }

    [Serializable]
    public partial class DeviceTypeMailboxEoE
    {
        [XmlAttribute]
        public bool IP { get; set; }

        [XmlElement("InitCmd")]
        public DeviceTypeMailboxEoEInitCmd[] InitCmd { get; set; }

        [XmlAttribute]
        public bool MAC { get; set; }

        [XmlAttribute]
        public bool TimeStamp { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeMailboxEoEInitCmd
    {
        [XmlElement("Comment")]
        public string Comment { get; set; }

        [XmlElement("Data", DataType = "hexBinary")]
        public byte[] Data { get; set; }

        [XmlElement("Transition")]
        public DeviceTypeMailboxEoEInitCmdTransition[] Transition { get; set; }

        [XmlElement("Type")]
        public int Type { get; set; }
    }

    [Serializable]
    public enum DeviceTypeMailboxEoEInitCmdTransition
    {
        IP,
        OP,
        OS,
        PS,
        SO,
        SP
    }

    [Serializable]
    public partial class DeviceTypeMailboxFoE
    {
    }

    [Serializable]
    public partial class DeviceTypeMailboxSoE
    {
        [XmlAttribute]
        public int ChannelCount { get; set; }

        [XmlElement("InitCmd")]
        public DeviceTypeMailboxSoEInitCmd[] InitCmd { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeMailboxSoEInitCmd
    {
        [XmlElement("Chn")]
        public int Chn { get; set; }

        [XmlElement("Comment")]
        public string Comment { get; set; }

        [XmlElement("Data", DataType = "hexBinary")]
        public byte[] Data { get; set; }

        [XmlElement("IDN")]
        public int IDN { get; set; }

        [XmlElement("Transition")]
        public DeviceTypeMailboxSoEInitCmdTransition[] Transition { get; set; }
    }

    [Serializable]
    public enum DeviceTypeMailboxSoEInitCmdTransition
    {
        IP,
        OP,
        OS,
        PS,
        SO,
        SP
    }

    [Serializable]
    public partial class DeviceTypeMailboxVoE
    {
    }

    [Serializable]
    public partial class DeviceTypeProfile : ProfileType
    {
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
    }

    [Serializable]
    public partial class DeviceTypeSU
    {
        [XmlAttribute]
        public bool SeparateFrame { get; set; }

        [XmlIgnore]
        public bool SeparateFrameSpecified { get; set; }

        [XmlAttribute]
        public bool SeparateSu { get; set; }

        [XmlIgnore]
        public bool SeparateSuSpecified { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeSci
    {
        [XmlElement("CreatedBy")]
        public DeviceTypeSciCreatedBy CreatedBy { get; set; }

        [XmlElement("Guid")]
        public string Guid { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeSciCreatedBy
    {
        [XmlElement("Company")]
        public string Company { get; set; }

        [XmlElement("Tool")]
        public DeviceTypeSciCreatedByTool Tool { get; set; }

        [XmlElement("VendorId")]
        public string VendorId { get; set; }
    }

    [Serializable]
    public partial class DeviceTypeSciCreatedByTool
    {
        [XmlText]
        public string Value { get; set; }

        [XmlAttribute]
        public string Version { get; set; }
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

        [XmlElement("SlotGroupData")]
        public DeviceTypeSlotsSlotGroupData[] SlotGroupData { get; set; }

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
    public partial class DeviceTypeSlotsSlotGroupData
    {
        [XmlElement("Item", DataType = "hexBinary")]
        public byte[] Item { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlElement("SlotGroup")]
        public string SlotGroup { get; set; }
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
    }

    [Serializable]
    public enum DeviceTypeTypeCheckProductCode
    {
        EQ
    }

    [Serializable]
    public enum DeviceTypeTypeCheckRevisionNo
    {
        EQ,
        EQ_OR_G,
        HW_EQ,
        HW_EQ_LW_EQ_OR_G,
        LW_EQ,
        LW_EQ_HW_EQ_OR_G,
        NONE
    }

    [Serializable]
    public enum DeviceTypeTypeCheckSerialNo
    {
        EQ
    }

    [Serializable]
    public partial class DiagnosticsType
    {
        [XmlElement("DiagMessage")]
        public DiagnosticsTypeDiagMessage[] DiagMessage { get; set; }
    }

    [Serializable]
    public partial class DiagnosticsTypeDiagMessage
    {
        [XmlElement("MessageText")]
        public NameType[] MessageText { get; set; }

        [XmlElement("TextId")]
        public string TextId { get; set; }
    }

    [Serializable]
    public partial class DictionaryType
    {
        [XmlArrayItem("DataType", IsNullable = false)]
        public DataTypeType[] DataTypes { get; set; }

        [XmlArrayItem("Object", IsNullable = false)]
        public ObjectType[] Objects { get; set; }
    }

    [Serializable]
    public partial class EepromTypeCategory
    {
        [XmlElement("CatNo")]
        public EepromTypeCategoryCatNo CatNo { get; set; }

        [XmlIgnore]
        public object Item { get; set; }

        [XmlIgnore]
        public ItemChoiceType5 ItemElementName { get; set; }
    }

    [Serializable]
    public partial class EepromTypeCategoryCatNo
    {
        [XmlText]
        public int Value { get; set; }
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
        Swap_HB_LB,
        Swap_HB_LB_HW_LW,
        Swap_HW_LW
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
    }

    [Serializable]
    public partial class EnumInfoType
    {
        [XmlElement("Enum")]
        public string Enum { get; set; }

        [XmlElement("Text")]
        public NameType[] Text { get; set; }
    }

    [Serializable]
    [XmlRoot("EtherCATInfo", Namespace = "", IsNullable = false)]
    public partial class EtherCATInfo
    {
        [XmlElement("Descriptions")]
        public EtherCATInfoDescriptions Descriptions { get; set; }

        [XmlElement("InfoReference")]
        public string[] InfoReference { get; set; }

        [XmlElement("Vendor")]
        public EtherCATInfoVendor Vendor { get; set; }
    }

    [Serializable]
    public partial class EtherCATInfoDescriptions
    {
        [XmlArrayItem("Device", IsNullable = false)]
        public EtherCATInfoDescriptionsDevice[] Devices { get; set; }

        [XmlArrayItem("Group", IsNullable = false)]
        public EtherCATInfoDescriptionsGroup[] Groups { get; set; }

        [XmlArrayItem("Module", IsNullable = false)]
        public EtherCATInfoDescriptionsModule[] Modules { get; set; }
    }

    [Serializable]
    public partial class EtherCATInfoDescriptionsDevice
    {
        [XmlAttribute]
        public string Crc32 { get; set; }

        [XmlElement("Dc")]
        public DeviceTypeDC Dc { get; set; }

        [XmlElement("ESC")]
        public DeviceTypeESC ESC { get; set; }

        [XmlElement("Eeprom")]
        public DeviceTypeEeprom Eeprom { get; set; }

        [XmlElement("Fmmu")]
        public DeviceTypeFmmu[] Fmmu { get; set; }

        [XmlElement("GroupType")]
        public string GroupType { get; set; }

        [XmlElement("Info")]
        public InfoType Info { get; set; }

        [XmlAttribute]
        public bool Invisible { get; set; }

        [XmlElement("Item", DataType = "hexBinary")]
        public byte[] Item { get; set; }

        [XmlIgnore]
        public ItemChoiceType6 ItemElementName { get; set; }

        [XmlElement("Mailbox")]
        public DeviceTypeMailbox Mailbox { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlAttribute]
        public string Physics { get; set; }

        [XmlElement("Profile")]
        public DeviceTypeProfile[] Profile { get; set; }

        [XmlElement("RxPdo")]
        public PdoType[] RxPdo { get; set; }

        [XmlElement("Sci")]
        public DeviceTypeSci Sci { get; set; }

        [XmlElement("Slots")]
        public DeviceTypeSlots Slots { get; set; }

        [XmlElement("Sm")]
        public DeviceTypeSM[] Sm { get; set; }

        [XmlElement("Su")]
        public DeviceTypeSU[] Su { get; set; }

        [XmlElement("SubDevice")]
        public DeviceTypeSubDevice[] SubDevice { get; set; }

        [XmlElement("TxPdo")]
        public PdoType[] TxPdo { get; set; }

        [XmlElement("Type")]
        public DeviceTypeType Type { get; set; }

        [XmlElement("URL")]
        public NameType[] URL { get; set; }

        [XmlIgnore]
        public object VendorSpecific { get; set; }
    }

    [Serializable]
    public partial class EtherCATInfoDescriptionsGroup
    {
        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlElement("Type")]
        public string Type { get; set; }
    }

    [Serializable]
    public partial class EtherCATInfoDescriptionsModule
    {
        [XmlAttribute]
        public string Crc32 { get; set; }

        [XmlElement("DcOpModeName")]
        public string DcOpModeName { get; set; }

        [XmlElement("Item", DataType = "hexBinary")]
        public byte[] Item { get; set; }

        [XmlElement("Mailbox")]
        public ModuleTypeMailbox Mailbox { get; set; }

        [XmlElement("ModulesFilename")]
        public string ModulesFilename { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlElement("Profile")]
        public ProfileType Profile { get; set; }

        [XmlElement("RxPdo")]
        public PdoType[] RxPdo { get; set; }

        [XmlElement("SafetyParaMapping")]
        public PdoType[] SafetyParaMapping { get; set; }

        [XmlElement("TxPdo")]
        public PdoType[] TxPdo { get; set; }

        [XmlElement("Type")]
        public ModuleTypeType Type { get; set; }
    }

    [Serializable]
    public partial class EtherCATInfoVendor
    {
        [XmlElement("FileName")]
        public string FileName { get; set; }

        [XmlElement("Id")]
        public string Id { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }
    }

    [Serializable]
    public enum EtherCATPLoadType
    {
        LowDropoutRegulator,
        Resistor,
        SwitchingRegulator
    }

    [Serializable]
    public partial class InfoType
    {
        [XmlElement("Electrical")]
        public InfoTypeElectrical Electrical { get; set; }

        [XmlElement("IdentificationAdo")]
        public string IdentificationAdo { get; set; }

        [XmlElement("IdentificationReg134")]
        public bool IdentificationReg134 { get; set; }

        [XmlElement("Port")]
        public InfoTypePort[] Port { get; set; }

        [XmlElement("StateMachine")]
        public InfoTypeStateMachine StateMachine { get; set; }
    }

    [Serializable]
    public partial class InfoTypeElectrical
    {
        [XmlElement("EBusCurrent")]
        public int EBusCurrent { get; set; }

        [XmlElement("EtherCATp")]
        public InfoTypeElectricalEtherCATp EtherCATp { get; set; }
    }

    [Serializable]
    public partial class InfoTypeElectricalEtherCATp
    {
        [XmlElement("Device")]
        public InfoTypeElectricalEtherCATpDevice Device { get; set; }

        [XmlElement("PowerSupply")]
        public InfoTypeElectricalEtherCATpPowerSupply PowerSupply { get; set; }
    }

    [Serializable]
    public partial class InfoTypeElectricalEtherCATpDevice
    {
        [XmlElement("Up")]
        public InfoTypeElectricalEtherCATpDeviceUP Up { get; set; }

        [XmlElement("Us")]
        public InfoTypeElectricalEtherCATpDeviceUS Us { get; set; }
    }

    [Serializable]
    public partial class InfoTypeElectricalEtherCATpDeviceUP
    {
        [XmlElement("Current")]
        public InfoTypeElectricalEtherCATpDeviceUPCurrent Current { get; set; }

        [XmlElement("External")]
        public InfoTypeElectricalEtherCATpDeviceUPChannel[] External { get; set; }

        [XmlElement("MinVoltage")]
        public float MinVoltage { get; set; }

        [XmlElement("PowerSupply")]
        public bool PowerSupply { get; set; }
    }

    [Serializable]
    public partial class InfoTypeElectricalEtherCATpDeviceUPChannel
    {
    }

    [Serializable]
    public partial class InfoTypeElectricalEtherCATpDeviceUPCurrent
    {
        [XmlAttribute]
        public EtherCATPLoadType Type { get; set; }

        [XmlText]
        public float Value { get; set; }
    }

    [Serializable]
    public partial class InfoTypeElectricalEtherCATpDeviceUS
    {
        [XmlElement("Current")]
        public InfoTypeElectricalEtherCATpDeviceUSCurrent Current { get; set; }

        [XmlElement("External")]
        public InfoTypeElectricalEtherCATpDeviceUSChannel[] External { get; set; }

        [XmlElement("MinVoltage")]
        public float MinVoltage { get; set; }

        [XmlElement("PowerSupply")]
        public bool PowerSupply { get; set; }
    }

    [Serializable]
    public partial class InfoTypeElectricalEtherCATpDeviceUSChannel
    {
    }

    [Serializable]
    public partial class InfoTypeElectricalEtherCATpDeviceUSCurrent
    {
        [XmlAttribute]
        public EtherCATPLoadType Type { get; set; }

        [XmlText]
        public float Value { get; set; }
    }

    [Serializable]
    public partial class InfoTypeElectricalEtherCATpPowerSupply
    {
        [XmlElement("Up")]
        public InfoTypeElectricalEtherCATpPowerSupplyUP Up { get; set; }

        [XmlElement("Us")]
        public InfoTypeElectricalEtherCATpPowerSupplyUS Us { get; set; }
    }

    [Serializable]
    public partial class InfoTypeElectricalEtherCATpPowerSupplyUP
    {
        [XmlElement("MaxCurrent")]
        public float MaxCurrent { get; set; }
    }

    [Serializable]
    public partial class InfoTypeElectricalEtherCATpPowerSupplyUS
    {
        [XmlElement("MaxCurrent")]
        public float MaxCurrent { get; set; }
    }

    [Serializable]
    public partial class InfoTypePort
    {
        [XmlElement("EtherCATp")]
        public InfoTypePortEtherCATp EtherCATp { get; set; }

        [XmlElement("Label")]
        public string Label { get; set; }

        [XmlElement("Type")]
        public InfoTypePortType Type { get; set; }
    }

    [Serializable]
    public partial class InfoTypePortEtherCATp
    {
        [XmlElement("Up")]
        public InfoTypePortEtherCATpUP Up { get; set; }

        [XmlElement("Us")]
        public InfoTypePortEtherCATpUS Us { get; set; }
    }

    [Serializable]
    public partial class InfoTypePortEtherCATpUP
    {
        [XmlElement("MaxCurrent")]
        public float MaxCurrent { get; set; }

        [XmlElement("Resistance")]
        public float Resistance { get; set; }
    }

    [Serializable]
    public partial class InfoTypePortEtherCATpUS
    {
        [XmlElement("MaxCurrent")]
        public float MaxCurrent { get; set; }

        [XmlElement("Resistance")]
        public float Resistance { get; set; }
    }

    [Serializable]
    public enum InfoTypePortType
    {
        EBUS,
        MII,
        NONE
    }

    [Serializable]
    public partial class InfoTypeStateMachine
    {
        [XmlElement("Timeout")]
        public InfoTypeStateMachineTimeout Timeout { get; set; }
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
    public enum ItemChoiceType4
    {
        ImageData16x14
    }

    [Serializable]
    public enum ItemChoiceType5
    {
        Data,
        DataString,
        DataUDINT,
        DataUINT
    }

    [Serializable]
    public enum ItemChoiceType6
    {
        ImageData16x14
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
    public enum ItemsChoiceType2
    {
        BootStrap,
        ByteSize,
        Category,
        ConfigData,
        Data
    }

    [Serializable]
    public partial class ModuleTypeMailbox
    {
        [XmlElement("CoE")]
        public ModuleTypeMailboxCoE CoE { get; set; }
    }

    [Serializable]
    public partial class ModuleTypeMailboxCoE
    {
        [XmlElement("InitCmd")]
        public ModuleTypeMailboxCoEInitCmd[] InitCmd { get; set; }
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
    }

    [Serializable]
    public partial class ModuleTypeMailboxCoEInitCmdData
    {
        [XmlElement("Value", DataType = "hexBinary")]
        public byte[] Value { get; set; }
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
    }

    [Serializable]
    public enum ModuleTypeMailboxCoEInitCmdTransition
    {
        IP,
        OP,
        OS,
        PS,
        SO,
        SP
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
    }

    [Serializable]
    public partial class NameType
    {
        [XmlAttribute]
        public string LcId { get; set; }

        [XmlText]
        public string Value { get; set; }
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
    public partial class ObjectInfoTypeSubItem
    {
        [XmlElement("Info")]
        public ObjectInfoType Info { get; set; }

        [XmlElement("Name")]
        public string Name { get; set; }
    }

    [Serializable]
    public partial class ObjectType
    {
        [XmlElement("BitSize")]
        public int BitSize { get; set; }

        [XmlElement("Flags")]
        public ObjectTypeFlags Flags { get; set; }

        [XmlElement("Index")]
        public ObjectTypeIndex Index { get; set; }

        [XmlElement("Info")]
        public ObjectInfoType Info { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlElement("Type")]
        public string Type { get; set; }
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
    }

    [Serializable]
    public enum ObjectTypeFlagsCategory
    {
        c,
        m,
        o
    }

    [Serializable]
    public enum ObjectTypeFlagsPdoMapping
    {
        No,
        R,
        RT,
        T,
        TR,
        r,
        rt,
        t,
        tr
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
    }

    [Serializable]
    public partial class ProfileType
    {
        [XmlElement("AddInfo")]
        public int AddInfo { get; set; }

        [XmlIgnore]
        public bool AddInfoSpecified { get; set; }

        [XmlElement("Item")]
        public DictionaryType Item { get; set; }

        [XmlElement("Items")]
        public object[] Items { get; set; }

        [XmlElement("Items1")]
        public object[] Items1 { get; set; }

        [XmlElement("ProfileNo")]
        public int ProfileNo { get; set; }

        [XmlIgnore]
        public bool ProfileNoSpecified { get; set; }

        [XmlIgnore]
        public object ProfileXml { get; set; }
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
    }

    [Serializable]
    public partial class PropertyType
    {
        [XmlElement("Desc")]
        public NameType Desc { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    public partial class SlotType
    {
        [XmlElement("Item", DataType = "hexBinary")]
        public byte[] Item { get; set; }

        [XmlIgnore]
        public ItemChoiceType4 ItemElementName { get; set; }

        [XmlElement("Items")]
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

        [XmlAttribute]
        public SlotTypeTreeView TreeView { get; set; }
    }

    [Serializable]
    public partial class SlotTypeModuleClass
    {
        [XmlAttribute]
        public string Class { get; set; }

        [XmlElement("Item", DataType = "hexBinary")]
        public byte[] Item { get; set; }

        [XmlElement("Name")]
        public NameType[] Name { get; set; }

        [XmlAttribute]
        public string VendorId { get; set; }
    }

    [Serializable]
    public partial class SlotTypeModuleIdent
    {
        [XmlAttribute]
        public string Default { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    public enum SlotTypeTreeView
    {
        PDO,
        SLOT,
        SLOTGROUP
    }

    [Serializable]
    public partial class SubItemType
    {
        [XmlElement("BitOffs")]
        public int BitOffs { get; set; }

        [XmlElement("BitSize")]
        public int BitSize { get; set; }

        [XmlElement("Flags")]
        public SubItemTypeFlags Flags { get; set; }

        [XmlElement("Name")]
        public string Name { get; set; }

        [XmlElement("SubIdx")]
        public string SubIdx { get; set; }

        [XmlElement("Type")]
        public string Type { get; set; }
    }

    [Serializable]
    public partial class SubItemTypeFlags
    {
        [XmlElement("Access")]
        public SubItemTypeFlagsAccess Access { get; set; }

        [XmlElement("Attribute")]
        public string Attribute { get; set; }

        [XmlElement("Backup")]
        public int Backup { get; set; }

        [XmlIgnore]
        public bool BackupSpecified { get; set; }

        [XmlElement("Category")]
        public SubItemTypeFlagsCategory Category { get; set; }

        [XmlIgnore]
        public bool CategorySpecified { get; set; }

        [XmlElement("PdoMapping")]
        public SubItemTypeFlagsPdoMapping PdoMapping { get; set; }

        [XmlIgnore]
        public bool PdoMappingSpecified { get; set; }

        [XmlElement("SafetyMapping")]
        public SubItemTypeFlagsSafetyMapping SafetyMapping { get; set; }

        [XmlIgnore]
        public bool SafetyMappingSpecified { get; set; }

        [XmlElement("Setting")]
        public int Setting { get; set; }

        [XmlIgnore]
        public bool SettingSpecified { get; set; }
    }

    [Serializable]
    public partial class SubItemTypeFlagsAccess
    {
        [XmlAttribute]
        public AccessTypeReadRestrictions ReadRestrictions { get; set; }

        [XmlText]
        public string Value { get; set; }

        [XmlAttribute]
        public AccessTypeWriteRestrictions WriteRestrictions { get; set; }
    }

    [Serializable]
    public enum SubItemTypeFlagsCategory
    {
        c,
        m,
        o
    }

    [Serializable]
    public enum SubItemTypeFlagsPdoMapping
    {
        No,
        R,
        RT,
        T,
        TR,
        r,
        rt,
        t,
        tr
    }

    [Serializable]
    public enum SubItemTypeFlagsSafetyMapping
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

}
