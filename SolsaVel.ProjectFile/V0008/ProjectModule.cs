using System;
using System.Collections.Generic;
using SolsaVel.Define.Enum;
using static SolsaVel.ProjectFile.V0008.Dnp3;

namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// One module of a node as the project file keeps it: its hardware configuration and, for an
    /// EtherNet/IP device, its EtherNet/IP settings.
    /// </summary>
    public class ProjectModule
    {
        public Guid Guid { get; set; }

        public SolsaVel.Common.Utility.ReferenceInt SyncId { get; set; }

        public ProjectHardwareConfguration ProjectHardwareConfiguration { get; set; }

        public ProjectEtherNetIp ProjectEtherNetIp { get; set; }
    }

    /// <summary>
    /// The hardware configuration of a module: what it is, where it stands and the values that
    /// differ from its description file.
    /// </summary>
    public class ProjectHardwareConfguration
    {
        public bool IsGroupMaster { get; set; }

        public bool IsMainModule { get; set; }

        public bool IsMasterNode { get; set; }

        public RoughProductSeries HostDevice { get; set; }

        public string Name { get; set; }

        public string Comment { get; set; }

        public string DdfVersion { get; set; }

        public string ProdCode { get; set; }

        public ProjectDeviceRange DeviceRange { get; set; } = new ProjectDeviceRange();

        public ProjectIoLinkMaster IoLinkMaster { get; set; } = new ProjectIoLinkMaster();

        public bool? Enable { get; set; }

        public bool IsPowerModule { get; set; }

        public List<ProjectDdfParameterValue> DdfParameterValues { get; set; } = new List<ProjectDdfParameterValue>();

        public List<ProjectDdfDataExchange> DdfDataExchangeList { get; set; } = new List<ProjectDdfDataExchange>();

        public List<ProjectDnp3DataExchangeTable> Dnp3DataExchangeTableList { get; set; } = new List<ProjectDnp3DataExchangeTable>();

        public ProjectFunctionCardBox FunctionCardBox { get; set; } = new ProjectFunctionCardBox();
    }

    public class ProjectDdfParameterValue
    {
        public uint Param_N { get; set; }

        public string Value { get; set; }

        public string[] UserComments { get; set; }

        public string DMappingStartAddress { get; set; }
    }

    public class ProjectDdfCertificate
    {
        public uint Param_N { get; set; }

        public string FileName { get; set; }

        public string Extension { get; set; }

        public byte[] FileDataByteArray { get; set; }
    }

    public class ProjectDeviceRange
    {
        public ProjectDeviceRangeInformation Input { get; set; } = new ProjectDeviceRangeInformation();

        public ProjectDeviceRangeInformation Output { get; set; } = new ProjectDeviceRangeInformation();
    }

    public class ProjectDeviceRangeInformation
    {
        public uint StartValue { get; set; }
    }

    public class ProjectDdfDataExchange
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public ProtocolType ProtocolType { get; set; }

        public DataExchangeMode DataExchangeMode { get; set; }

        public bool AutonScanFirstTime { get; set; }

        public bool UpdateCycleApplyToAll { get; set; }

        public bool ConnectionTimeoutApplyToAll { get; set; }

        public List<ProjectDdfDataExchangeInfo> DdfDataExchangeInfoList { get; set; } = new List<ProjectDdfDataExchangeInfo>();
    }

    public class ProjectDdfDataExchangeInfo
    {
        public List<ProjectDdfDataExchangeInfoRow> Rows { get; set; } = new List<ProjectDdfDataExchangeInfoRow>();

        public bool IsEnabled { get; set; }

        public uint UpdateCycle { get; set; }

        public uint ConnectionTimeout { get; set; }

        public bool IsSupportReadWriteSynchronization { get; set; }

        public uint SlaveAddress { get; set; }

        public string IpAddress { get; set; }

        public DeviceType RemoteDeviceType { get; set; }

        public int IdCellMerge { get; set; }
    }

    public class ProjectDdfDataExchangeInfoRow
    {
        public SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions RowType { get; set; }

        /// <summary>
        /// The primary keyword of the local register type.
        /// </summary>
        public string LocalStartAddressType { get; set; }

        public uint LocalStartAddressInteger { get; set; }

        public uint LocalStartAddressDecimalPoint { get; set; }

        /// <summary>
        /// The primary keyword of the remote register type.
        /// </summary>
        public string RemoteStartAddressType { get; set; }

        public uint RemoteStartAddressInteger { get; set; }

        public uint RemoteStartAddressDecimalPoint { get; set; }

        public ushort Quantity { get; set; }

        public ushort FunctionCode { get; set; }
    }

    public class ProjectDnp3DataExchangeTable
    {
        public int Id { get; set; }

        public DataExchangeMode DataExchangeMode { get; set; }

        public string Name { get; set; }

        public uint MaxConnections { get; set; }

        public uint MaxQuantityPerRow { get; set; }

        public uint MaxSessionNumber { get; set; }

        public uint MaxRemoteNodeNumber { get; set; }

        public uint MaxLocalStartAddress { get; set; }

        public List<ProjectDnp3DataExchangeInfo> Rows { get; set; } = new List<ProjectDnp3DataExchangeInfo>();
    }

    public class ProjectDnp3DataExchangeInfo
    {
        public int Id { get; set; }

        public bool IsEnabled { get; set; }

        public ushort RemoteSessionNumber { get; set; }

        public Dnp3RegisterType LocalDeviceType { get; set; }

        public uint LocalStartAddress { get; set; }

        public RemoteDataType RemoteDataType { get; set; }

        public RemoteDataFormat RemoteDataFormat { get; set; }

        public uint RemoteNodeNumber { get; set; }

        public ushort RemoteNodeQuantity { get; set; }
    }

    /// <summary>
    /// The function card box of a module; an AS FFTP01 card is kept as <see cref="ProjectAsFFTP01"/>.
    /// </summary>
    public class ProjectFunctionCardBox
    {
    }

    public class ProjectAsFFTP01 : ProjectFunctionCardBox
    {
        public string DdfVersion { get; set; }

        public List<ProjectDdfParameterValue> DdfParameterValues { get; set; } = new List<ProjectDdfParameterValue>();

        public List<ProjectDdfCertificate> DdfCertificates { get; set; } = new List<ProjectDdfCertificate>();

        public ProjectServerCertification ProjectServerCertification { get; set; } = new ProjectServerCertification();

        public ProjectLogInformation ProjectLogInformations { get; set; } = new ProjectLogInformation();
    }

    public class ProjectServerCertification
    {
        public List<ProjectCertificationItem> ProjectTrustList { get; set; } = new List<ProjectCertificationItem>();

        public List<ProjectCertificationItem> ProjectOptionalList { get; set; } = new List<ProjectCertificationItem>();
    }

    public class ProjectCertificationItem
    {
        public string CertificateFileName { get; set; }

        public string CommonName { get; set; }

        public string L { get; set; }

        public string Organization { get; set; }

        public string OU { get; set; }

        public string ST { get; set; }

        public bool IsKnown { get; set; }
    }

    public class ProjectLogInformation
    {
        public List<ProjectLogTable> ProjectLogTables { get; set; } = new List<ProjectLogTable>();
    }

    public class ProjectLogTable
    {
        public byte ID { get; set; }

        public List<ProjectLogRowData> ProjectLogRowDatas { get; set; } = new List<ProjectLogRowData>();
    }

    public class ProjectLogRowData
    {
        public byte ID { get; set; }

        public string Name { get; set; }

        public RegisterType RegisterType { get; set; }

        public ushort RegisterAddress { get; set; }

        public Format DataType { get; set; }

        public ushort DecimalPlaces { get; set; }
    }

    public class ProjectIoLinkMaster
    {
        public List<ProjectIoLinkDevice> IoLinkDevices { get; set; } = new List<ProjectIoLinkDevice>();
    }

    /// <summary>
    /// The settings of one IO-Link port and, when a sensor is set on it, the sensor's identity and
    /// the parameters the user changed.
    /// </summary>
    public class ProjectIoLinkDevice
    {
        public ProjectIoLinkDevice()
        {
        }

        public ProjectIoLinkDevice(byte portIndex)
        {
            PortIndex = portIndex;
        }

        public byte PortIndex { get; set; }

        public string DeviceName { get; set; }

        public OperatingMode OperatingMode { get; set; }

        public PortCycle PortCycle { get; set; }

        public InspectionLevel InspectionLevel { get; set; }

        public DataStorage DataStorage { get; set; }

        public uint CycleTimeUs { get; set; }

        public DIDOType DiDoType { get; set; }

        public bool HasSensor { get; set; }

        public Guid Guid { get; set; }

        public string Comment { get; set; }

        public uint DeviceId { get; set; }

        public byte RevisionId { get; set; }

        public string ProductId { get; set; }

        public uint VendorId { get; set; }

        public List<ProjectIoLinkIoddParameter> ModifiedParameterList { get; set; } = new List<ProjectIoLinkIoddParameter>();
    }

    public class ProjectIoLinkIoddParameter
    {
        public ushort Index { get; set; }

        public byte SubIndex { get; set; }

        public string Value { get; set; }

        public bool IsProcessDataCondition { get; set; }
    }

    /// <summary>
    /// The EtherNet/IP settings of a device: its EDS identity, ports, parameters and data exchange
    /// tables.
    /// </summary>
    public class ProjectEtherNetIp
    {
        public ushort VendCode { get; set; }

        public ushort ProdType { get; set; }

        public ushort ProdCode { get; set; }

        public byte MinRev { get; set; }

        public byte MajRev { get; set; }

        public string UserDefineName { get; set; }

        public string EdsVersion { get; set; }

        public List<ProjectPortEtherNetIp> ProjectPortEtherNetIpList { get; set; } = new List<ProjectPortEtherNetIp>();

        public List<ProjectEipDeviceParameter> ProjectEipDeviceParameterList { get; set; } = new List<ProjectEipDeviceParameter>();

        public List<ProjectEipDataExchangeTable> ProjectEipDataExchangeTableList { get; set; } = new List<ProjectEipDataExchangeTable>();
    }

    public class ProjectPortEtherNetIp
    {
        public ProjectPortEtherNetIp()
        {
        }

        public ProjectPortEtherNetIp(int id, uint ipAddress)
        {
            Id = id;
            IpAddress = ipAddress;
        }

        public int Id { get; set; }

        public uint IpAddress { get; set; }
    }

    public class ProjectEipDeviceParameter
    {
        public string No { get; set; }

        public string Name { get; set; }

        public string SetValue { get; set; }
    }

    public class ProjectEipDataExchangeTable
    {
        public Guid BusId { get; set; }

        public int PortId { get; set; }

        public int AssumeScanTime { get; set; }

        public List<ProjectEipDataExchangeInfo> DataExchangeInfoList { get; set; } = new List<ProjectEipDataExchangeInfo>();
    }
}
