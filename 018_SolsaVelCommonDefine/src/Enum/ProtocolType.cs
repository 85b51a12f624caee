using SolsaVel.Define.Language;
using System;
using SolsaVel.Common.Utility.Extension;
using static SolsaVel.Common.Utility.Extension.EnumExtension;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Display names have no ResourceType, so each name is used as literal text. The PrimaryKeyword
    /// strings here match the display names.
    /// </summary>
    public enum ProtocolType
    {
        [Display(Name = "Unknown")]
        [PrimaryKeyword("Unknown")]
        Unknown = 0,
        [Display(Name = "Modbus")]
        [PrimaryKeyword("Modbus")]
        Modbus = 1,
        [Display(Name = "Modbus TCP")]
        [PrimaryKeyword("Modbus TCP")]
        ModbusTCP = 2,
        [Display(Name = "EtherNet/IP")]
        [PrimaryKeyword("EtherNet/IP")]
        EtherNetIp = 3,
        [Display(Name = "EtherCAT")]
        [PrimaryKeyword("EtherCAT")]
        EtherCAT = 4,
        [Display(Name = "CANopen")]
        [PrimaryKeyword("CANopen")]
        CANopen = 5,
        [Display(Name = "DeviceNet")]
        [PrimaryKeyword("DeviceNet")]
        DeviceNet = 6,
        /// <summary>
        /// IO_Link is 7. A new protocol needs the next free number to avoid a duplicate value.
        /// </summary>
        [Display(Name = "IO-Link")]
        [PrimaryKeyword("IO-Link")]
        IO_Link =7,
        // The roles of the data exchange tables of the older project files.
        Master,
        Ethernet,
        ModbusMaster,
        ModbusTcpMaster,
        // Members that the network device model names.
        AS = 12,
        ASCII = 13,
        Ascii = 14,
        COMMON = 15,
        DNP3Master = 16,
        Dnp3 = 17,
        Modbus_RTU = 18,
        ObledexConfig = 19,
        RTU = 20,
        Rs485 = 21,
        Rtu = 22,
        Normal = 23,
        EIP_MODBUS_TCP,
        EIP_MODBUS_RTU,
        DNP3,
        FunctionCard,
        // The DeviceNet and Modbus TCP slave exchanges that the project converter (042) names.
        DeviceNetMaster,
        DeviceNetSlave,
        ModbusTcpSlave,
        // Members that the network model (036) names.
        CoreSeries = 100,
        ManagementInformationSeries = 101,
        HoneywellFlowd = 103,
        // Members that the AS device view (006) names.
        AsSeries,
        Ethernet_IP_Telegram_Level,
        HWCONFIG,
        SafetyProtocol,
        SingleIo,
        Undefined,
        // Members that the AH device view (005) names.
        Dnp3SlaveTCP_UDP = 110,
        ModbusRtuMaster,
        AhSoft,
        FixedFormat,
        // Every protocol: what the EtherCAT network view (009) clears its focus to.
        ALL = 200,
        // Named by the configurator (209 HWCONFIG).
        EIP_Master,
    }
}
