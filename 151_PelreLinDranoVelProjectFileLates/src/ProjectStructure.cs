using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Xml.Linq;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    /// <summary>
    /// The structure of a loaded solution: the classes that the LoadXml_ loaders fill, one per
    /// part of the project files.
    /// </summary>
    public class Project_Solution
    {
        public string ContentID { get; set; }
        public List<Project_Project> ProjectList { get; set; } = new List<Project_Project>();
    }

    public class Project_Project
    {
        public string ContentID { get; set; }
        public string FileName { get; set; }
        public string ProjectAuthor { get; set; }
        public string ProjectCompany { get; set; }
        public string ProjectDescription { get; set; }
        public string RelativeDir { get; set; }
        public List<Project_Device> DeviceList { get; set; } = new List<Project_Device>();
        public Project_NetworkTopology NetworkTopology { get; set; }
    }

    public class Project_Device
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string ProductCode { get; set; }
        public ProductClassCode ProductClass { get; set; }
        public string CurrentVersion { get; set; }
        public string RelativePath { get; set; }
        public string AbsolutePath { get; set; }
        public bool IsNotLoadFromXML { get; set; }
        public bool IsProgrammingNotLoadFromXML { get; set; }
        public Project_Communication Communication { get; set; }
        public Project_HardwareConfiguration HardwareConfiguration { get; set; }
        public Project_ParameterSetting ParameterSetting { get; set; }
        public Project_DataTracer DataTracer { get; set; }
        public Project_DataLogger DataLogger { get; set; }
    }

    #region Communication
    public class Project_Communication
    {
        public ConnectorInterfaceType LastSavedConnectorInterface { get; set; }
        public Project_ModbusCommgr Commgr { get; set; }
        public Project_ModbusEthernet Ethernet { get; set; }
        public Project_ModbusSerialPort SerialPort { get; set; }
    }

    public class Project_ModbusCommgr
    {
        public string DriverName { get; set; }
        public int StationNumber { get; set; }
        public string CompleteIP { get; set; }
        public int ReceiveTimeout { get; set; }
        public bool EnableBypass { get; set; }
        public string RoutingPath { get; set; }
        public Project_RoutingNode RoutingNode { get; set; }
    }

    public class Project_RoutingNode
    {
        public string ProductCode { get; set; }
        public string FirmwareVersion { get; set; }
        public string RoutingPath { get; set; }
        public string ParentProductCode { get; set; }
        public string ParentFirmwareVersion { get; set; }
    }

    public class Project_ModbusEthernet
    {
        public string IP { get; set; }
        public int Port { get; set; }
        public ProtocolType Protocol { get; set; }
        public byte StationNumber { get; set; }
        public int ReceiveTimeOut { get; set; }
    }

    public class Project_ModbusSerialPort
    {
        public string PortName { get; set; }
        public byte StationNumber { get; set; }
        public int Baudrate { get; set; }
        public int DataBits { get; set; }
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; }
        public ProtocolType Protocol { get; set; }
        public int ReceiveTimeOut { get; set; }
    }
    #endregion

    #region Hardware configuration
    public class Project_HardwareConfiguration
    {
        public Project_VirtualRack VirtualRack { get; set; }
        // The IIoT card's settings (123).
        public Project_IOT IOT { get; set; }
    }

    public class Project_VirtualRack
    {
        public Project_MainRack MainRack { get; set; }
        public List<Project_RemoteRack> RemoteRackList { get; set; } = new List<Project_RemoteRack>();
    }

    public class Project_MainRack
    {
        public List<Project_CfgModule> ModuleList { get; set; } = new List<Project_CfgModule>();
    }

    public class Project_RemoteRack
    {
        public CfgFieldbusType FieldbusType { get; set; }
        public List<Project_RemoteRackItem> RackItemList { get; set; } = new List<Project_RemoteRackItem>();
    }

    public class Project_RemoteRackItem
    {
        public int Index { get; set; }
        public string PartNumber { get; set; }
        public List<Project_CfgModule> ModuleList { get; set; } = new List<Project_CfgModule>();
    }

    public class Project_CfgModule
    {
        public int Index { get; set; }
        public string PartNumber { get; set; }
        public bool IsDummy { get; set; }
        public DUMMY_MODULE_TYPE DummyType { get; set; }
        public string DDFVersion { get; set; }
        public string InputRegRange { get; set; }
        public string OutputRegRange { get; set; }
        public string Comment { get; set; }
        public string ModuleID { get; set; }
        public HWProductFunction ModuleType { get; set; }
        public bool IsSupFuncCard { get; set; }
        public Project_IOMappingTable IOMappingInfo { get; set; }
        public List<Project_ModuleFunctionCard> FunctionCardList { get; set; } = new List<Project_ModuleFunctionCard>();
        public Project_ParameterSetting ParameterSetting { get; set; }
        public string SelectedDeviceModelName { get; set; }
        public bool ModuleEnable { get; set; }
    }

    public class Project_ModuleFunctionCard
    {
        public int Index { get; set; }
        public string PartNumber { get; set; }
        public bool IsDummy { get; set; }
        public bool IsEmpty { get; set; }
        public string DDFVersion { get; set; }
        public string Comment { get; set; }
    }

    public class Project_IOMappingTable
    {
        public List<Project_RegisterUnit> RegisterUnitList { get; set; } = new List<Project_RegisterUnit>();
    }

    public class Project_RegisterUnit
    {
        public string Address { get; set; }
        public string VarSheet { get; set; }
        public string Variable { get; set; }
        public string Comment { get; set; }
        public List<Project_RegisterUnit> SubRegisterUnitList { get; set; } = new List<Project_RegisterUnit>();
    }
    #endregion

    #region Parameter setting
    public class Project_ParameterSetting
    {
        public List<Project_ParameterGroup> ParameterGroupList { get; set; } = new List<Project_ParameterGroup>();
        public List<Project_CustomerParameterGroup> CustomerParameterGroupList { get; set; } = new List<Project_CustomerParameterGroup>();
        public Project_CustomerParameterGroup SelectedParameterGroup { get; set; }
    }

    public class Project_ParameterGroup
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<Project_Parameter> ParameterList { get; set; } = new List<Project_Parameter>();
    }

    public class Project_CustomerParameterGroup
    {
        public string Name { get; set; }
        public List<Project_Parameter> ParameterList { get; set; } = new List<Project_Parameter>();
    }

    public class Project_Parameter
    {
        public string Id { get; set; }
        public string BufferValue { get; set; }
        public string BufferValueText { get; set; }
        // used by the FFTP parameter setting (123): content of a file-type parameter
        public byte[] FileContentByteArray { get; set; }
    }
    #endregion

    #region Data tracer and data logger
    public class Project_DataTracer
    {
        public PlcDataTracerMode OscilloscopeMode { get; set; }
        public string ChannelGroupName { get; set; }
        public List<Project_ChannelGroup> ProjectChannelGroupList { get; set; } = new List<Project_ChannelGroup>();
    }

    public class Project_DataLogger
    {
        public PlcDataLoggerMode OscilloscopeMode { get; set; }
        public string ChannelGroupName { get; set; }
        public List<Project_ChannelGroup> ProjectChannelGroupList { get; set; } = new List<Project_ChannelGroup>();
    }

    public class Project_ChannelGroup
    {
        public string Name { get; set; }
        public ChannelGroupType ChannelGroupType { get; set; }
        public Project_TracerData ProjectTracerData { get; set; }
        public Project_LoggerData ProjectLoggerData { get; set; }
        public List<Project_Channel> ProjectChannelList { get; set; } = new List<Project_Channel>();
    }

    public class Project_Channel
    {
        public int Index { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsEnable { get; set; }
        public bool IsSelected { get; set; }
        public bool IsShowYAxis { get; set; }
        public Color Color { get; set; }
        public int LineThickness { get; set; }
        public LineType LineType { get; set; }
        public ChannelDataType ChannelType { get; set; }
        public DeviceChannelType DeviceChannelType { get; set; }
        public MainWorkSheetType MainWorkSheetType { get; set; }
        public string SourcePath { get; set; }
        public string SizeUnit { get; set; }
        public int MonitorIndex { get; set; }
        public int MonitorItem { get; set; }
        public int MonitorSubItem { get; set; }
        public BitType BitType { get; set; }
        public BitWordType BitWordType { get; set; }
        public BitDwordType BitDwordType { get; set; }
        public WordType WordType { get; set; }
        public Project_ConditionChecker ProjectConditionChecker { get; set; }
        public Project_Variable ProjectVariable { get; set; }
    }

    public class Project_ConditionChecker
    {
        public bool IsEnable { get; set; }
        public int DelayTime { get; set; }
        public int DelayCount { get; set; }
        public string CompareYValue { get; set; }
        public string CompareYValue_2 { get; set; }
        public string YType { get; set; }
        public ValueCheckerOperatorType CompareOperatorType { get; set; }
        public StopCondCaptureType StopCondCaptureType { get; set; }
    }

    /// <summary>
    /// The saved debug variable element, kept as it stands in the file.
    /// </summary>
    public class Project_Variable
    {
        public XElement Variable { get; set; }
    }

    public class Project_TracerData
    {
        public OscilloscopeSamplingType SamplingType { get; set; }
        public double SamplingPeriod { get; set; }
        public int TriggerPosition { get; set; }
        public OscilloscopeCompareType CompareType { get; set; }
        public OscilloscopeCompareValueType CompareValueType { get; set; }
        public CompareOperatorType CompareOperatorType { get; set; }
        public BoolStatus CompareBool { get; set; }
        public double CompareValue { get; set; }
        public double SourceValue { get; set; }
        public bool IsSelected { get; set; }
        public string SourcePath { get; set; }
        public string SizeUnit { get; set; }
        public MainWorkSheetType MainWorkSheetType { get; set; }
        public BitType BitType { get; set; }
        public BitWordType BitWordType { get; set; }
        public BitDwordType BitDwordType { get; set; }
        public WordType WordType { get; set; }
        public Project_Variable ProjectVariable { get; set; }
    }

    public class Project_LoggerData
    {
        public LoggerSamplingType SamplingType { get; set; }
        public LoggerSampledMode SampledMode { get; set; }
        public int SamplingPeriod { get; set; }
        public string SamplingPeriodRangeText { get; set; }
        public int SamplingNumber { get; set; }
        public string SamplingNumberRangeText { get; set; }
        public int PerChannelMaxSamplingNumber { get; set; }
        public int TriggerAddress { get; set; }
        public string TriggerAddressRangeText { get; set; }
    }
    #endregion

    #region Network topology
    public class Project_NetworkTopology
    {
        public List<Project_NetworkDevice> NetworkDeviceList { get; set; } = new List<Project_NetworkDevice>();
        public List<Project_NetworkLine> NetworkLineList { get; set; } = new List<Project_NetworkLine>();
        public Project_CANopenNetwork CANopenNetwork { get; set; }
        public Project_DataExchange DataExchangeTable { get; set; }
    }

    public class Project_NetworkDevice
    {
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string PartNumber { get; set; }
        public string ProductCode { get; set; }
        public string ProductClassCode { get; set; }
        public string Position { get; set; }
        public string Annotation { get; set; }
        public string AddressIP { get; set; }
        public string MasterDevId { get; set; }
        public string EIPEdsName { get; set; }
        public string CANopenEdsName { get; set; }
        public string CANopenId { get; set; }
        public string CANopenDevType { get; set; }
        public Project_EIPParameterGroup EIPParaGroup { get; set; }
        public List<Project_FunctionCardNetworkInfo> FunctionCardNetworkInfoList { get; set; } = new List<Project_FunctionCardNetworkInfo>();
    }

    public class Project_FunctionCardNetworkInfo
    {
        public int SlotId { get; set; }
        public int PortId { get; set; }
        public string FunctionCardName { get; set; }
        public string FirmwareVersion { get; set; }
        public FieldbusType FieldbusType { get; set; }
        public InterfaceType InterfaceType { get; set; }
        public bool IsMaster { get; set; }
        public string IPAddress { get; set; }
        public string StationInfo { get; set; }
        public string StationSubInfo { get; set; }
    }

    public class Project_EIPParameterGroup
    {
        public List<Project_EIPParameter> EIPParameterList { get; set; } = new List<Project_EIPParameter>();
    }

    public class Project_EIPParameter
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ModifyValue { get; set; }
    }

    public class Project_NetworkLine
    {
        public string NetworkLineID { get; set; }
        public string NetworkLineName { get; set; }
        public FieldbusType FieldbusType { get; set; }
        public InterfaceType? InterfaceType { get; set; }
        public List<Project_ConnectedDevice> ConnectedDeviceList { get; set; } = new List<Project_ConnectedDevice>();
    }

    /// <summary>
    /// A device on a network line: the port it is linked at and its station or IP address there.
    /// </summary>
    public class Project_ConnectedDevice
    {
        public string DeviceId { get; set; }
        public string ConnectedPortId { get; set; }
        public string NetworkInfo { get; set; }
        public string NetworkSubnet { get; set; }
    }

    public class Project_CANopenNetwork
    {
        public Project_CANopenMaster CANopenMaster { get; set; }
        public List<Project_CANopenSlave> CANopenSlaveList { get; set; }
    }

    public class Project_CANopenMaster
    {
        public uint ID { get; set; }
        public uint Baudrate { get; set; }
        public string DeviceID { get; set; }
        public string DeviceName { get; set; }
        public Project_IdentityObject IdentityObject { get; set; }
        public Project_SyncObject SyncObject { get; set; }
        public Project_Heartbeat Heartbeat { get; set; }
    }
    #endregion

    #region Data exchange
    public class Project_DataExchange
    {
        public List<Project_exNetworkDevice> NetworkDeviceList { get; set; } = new List<Project_exNetworkDevice>();
    }

    public class Project_exNetworkDevice
    {
        public string DeviceName { get; set; }
        public string DeviceId { get; set; }
        public string PortID { get; set; }
        public FieldbusType FieldbusType { get; set; }
        public StartMode StartMode { get; set; }
        public List<Project_exItem> ItemList { get; set; } = new List<Project_exItem>();
    }

    public class Project_exItem
    {
        public int No { get; set; }
        public bool Enable { get; set; }
        public string IPAddress { get; set; }
        public string SelectedDeviceName { get; set; }
        public string DeviceId { get; set; }
        public uint StationAddress { get; set; }
        public string UpdateCycle { get; set; }
        public string ConnectionTimeout { get; set; }
        public bool IsSyncReadWrite { get; set; }
        public bool IsTagEnable { get; set; }
        public string SlaveEdsFileName { get; set; }
        public Project_exSlaveProductClass SlaveProductClass { get; set; }
        public Project_exReadWrite Read { get; set; }
        public Project_exReadWrite Write { get; set; }
    }

    public class Project_exSlaveProductClass
    {
        public ProductClassCode ProductClass { get; set; }
        public string Connection { get; set; }
        public Project_exReadWrite Read { get; set; }
        public Project_exReadWrite Write { get; set; }
        public Project_exIO_ParameterSetting IO_ParameterSetting { get; set; }
        public Project_exConnectionPathParameter ConnectionPathParameter { get; set; }
        public Project_exConfigure Configure { get; set; }
    }

    public class Project_exReadWrite
    {
        public string Type { get; set; }
        public uint Length { get; set; }
        public string IsEnableDownloadParameters { get; set; }
        public TransferFormat TransferFormat { get; set; }
        public Project_exRegister LocalRegister { get; set; }
        public Project_exRegister RemoteRegister { get; set; }
    }

    public class Project_exRegister
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string Tag { get; set; }
        public List<Project_exConfigItem> ItemList { get; set; } = new List<Project_exConfigItem>();
    }

    public class Project_exIO_ParameterSetting
    {
        public uint PRI { get; set; }
        public string TimeOut { get; set; }
        public Multicast Multicast { get; set; }
        public ElectronicKeying ElectronicKeying { get; set; }
        public TransportType TransportType { get; set; }
        public TriggerMode TriggerMode { get; set; }
    }

    public class Project_exConnectionPathParameter
    {
        public int InputInstance { get; set; }
        public int OutputInstance { get; set; }
        public int ConfigureInstance { get; set; }
        public int PortNumber { get; set; }
        public int LinkAddress { get; set; }
        public PortSegmentStatus PortSegment { get; set; }
    }

    public class Project_exConfigure
    {
        public int ConfigureSize { get; set; }
        public ConfigureDataType ConfigureType { get; set; }
        public List<Project_exConfigItem> ConfigItemList { get; set; } = new List<Project_exConfigItem>();
    }

    public class Project_exConfigItem
    {
        public int No { get; set; }
        public string ConfigName { get; set; }
        public string ConfigValue { get; set; }
        public string ConfigValueByteNumber { get; set; }
        public ConfigureDataType ConfigureType { get; set; }
        // used by the data exchange tables (084): the item's id and, for a parameter item, the
        // parameter address value and the name of the chosen value
        public int Id { get; set; }
        public string ConfigName_Value { get; set; }
        public string ConfigValue_Name { get; set; }
    }
    #endregion

    public class Project_Bookmark
    {
        public List<Project_BookmarkItem> BookmarkItemList { get; set; } = new List<Project_BookmarkItem>();
    }

    public class Project_BookmarkItem
    {
        public string ContentId { get; set; }
        public string Location { get; set; }
        public string Comment { get; set; }
        public int Line { get; set; }
        public bool IsExpanded { get; set; }
        public bool IsVisible { get; set; }
        public bool IsEnable { get; set; }
        public List<Project_BookmarkItem> BookmarkItemList { get; set; } = new List<Project_BookmarkItem>();
    }
}
