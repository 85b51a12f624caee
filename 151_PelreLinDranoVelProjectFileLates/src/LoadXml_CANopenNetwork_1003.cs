/*
 * Plain data classes that hold a CANopen slave's settings as read from a project.
 * Project_CANopenSlave groups an identity object, check options, node guarding, heartbeat,
 * emergency, PDO data exchange and a list of initial SDO entries. The types hold no logic: only
 * the constructors that create lists do any work. Every other reference-type member starts as null
 * and every number at zero until a loader assigns it.
 */
using System;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    /// <summary>
    /// All four Chk flags default to true, so a new instance has every check switched on until a
    /// loader clears them.
    /// </summary>
    public class Project_CheckOptions
    {
        public bool ChkVendorID { get; set; } = true;
        public bool ChkDeviceType { get; set; } = true;
        public bool ChkProdcutCode { get; set; } = true;
        public bool ChkRevision { get; set; } = true;
    }

    public class Project_SyncObject
    {
        public uint Period { get; set; }
        public uint CobId { get; set; }
        public bool CobIdOffset { get; set; }
    }
    /// <summary>
    /// Index is 16-bit and SubIndex 8-bit, so together they range from 0x0000/0 to 0xFFFF/255.
    /// Value is a signed 64-bit number stored apart from Length, and the class does not check one
    /// against the other.
    /// </summary>
    public class Project_SDO
    {
        public string Name { get; set; }
        public UInt16 Index { get; set; }
        public byte SubIndex { get; set; }
        public Int64 Value { get; set; }
        public byte Length { get; set; }
        public string DataType { get; set; }
    }
    public class Project_MonitoredNode
    {
        /// <summary>
        /// DeviceID is typed object, so a value of any type can be stored in it. ID is a byte,
        /// limited to 0 to 255.
        /// </summary>
        public object DeviceID { get; set; }
        public byte ID { get; set; }
        public ushort Timeout { get; set; }
    }
    public class Project_PdoMapping
    {
        public string Name { get; set; }
        public UInt16 Index { get; set; }
        public byte SubIndex { get; set; }
        public byte Length { get; set; }
        public string TagName { get; set; }
    }
    public class Project_PDO
    {
        public Project_PDO()
        {
            // The mapping list is created here so loaders can Add to it at once. The public setter
            // can still replace it, including with null.
            PdoMappingList = new System.Collections.Generic.List<Project_PdoMapping>();
        }
        public UInt32 CobId { get; set; }
        public bool CobIdOffset { get; set; }
        public string Name { get; set; }
        public UInt16 Index { get; set; }
        public byte TransmittedType { get; set; }
        public ushort EventTime { get; set; }
        public ushort InhibitTime { get; set; }
        public bool Enable { get; set; }
        public byte Length { get; set; }
        public System.Collections.Generic.List<Project_PdoMapping> PdoMappingList { get; set; }
    }

    public class Project_Heartbeat
    {
        public Project_Heartbeat()
        {
            MonitoredNodeList = new System.Collections.Generic.List<Project_MonitoredNode>();
        }
        public bool Checked { get; set; }
        public UInt16 ProducerTime { get; set; }
        public bool Support { get; set; }
        public UInt16 MasterConsumTimeout { get; set; }
        public UInt16 MaxConsumerCount { get; set; }
        /// <summary>
        /// ConsumerCount is stored on its own; it is not kept equal to MonitoredNodeList.Count or
        /// bounded by MaxConsumerCount.
        /// </summary>
        public Int32 ConsumerCount { get; set; }
        public System.Collections.Generic.List<Project_MonitoredNode> MonitoredNodeList { get; set; }
    }
    public class Project_CANDataExchange
    {
        public Project_CANDataExchange()
        {
            // Both PDO lists start empty here, so transmit and receive PDOs can be added without
            // null checks.
            TxPDOList = new System.Collections.Generic.List<Project_PDO>();
            RxPDOList = new System.Collections.Generic.List<Project_PDO>();
        }
        public int TxPdoStartOffset { get; set; }
        public int RxPdoStartOffset { get; set; }
        public bool EnableDataExchangement { get; set; }
        public System.Collections.Generic.List<Project_PDO> TxPDOList { get; set; }
        public System.Collections.Generic.List<Project_PDO> RxPDOList { get; set; }
    }

    public class Project_Emergency
    {
        public uint CobId { get; set; }
        public bool CobIdOffset { get; set; }
    }

    public class Project_NodeGuarding
    {
        public bool Support { get; set; }
        public bool Checked { get; set; }
        public uint CobId { get; set; }
        public bool CobIdOffset { get; set; }
        public UInt16 GuardTime { get; set; }
        public byte LifeTimeFactor { get; set; }
    }

    public class Project_IdentityObject
    {
        public uint VendorID { get; set; }
        public uint DeviceType { get; set; }
        public uint ProductCode { get; set; }
        public uint Revision { get; set; }
    }
    public class Project_CANopenSlave
    {
        public Project_CANopenSlave()
        {
            // Only InitSDOList is created here. IdentityObject, CompatibilityOptions,
            // NodeGuarding, Heartbeat, Emergency and DataExchange stay null until assigned.
            InitSDOList = new System.Collections.Generic.List<Project_SDO>();
        }
        public uint ID { get; set; }
        public string DeviceID { get; set; }
        public string DeviceName { get; set; }
        public Project_IdentityObject IdentityObject { get; set; }
        public Project_CheckOptions CompatibilityOptions { get; set; }
        public Project_NodeGuarding NodeGuarding { get; set; }
        public Project_Heartbeat Heartbeat { get; set; }
        public Project_Emergency Emergency { get; set; }
        public Project_CANDataExchange DataExchange { get; set; }
        public System.Collections.Generic.List<Project_SDO> InitSDOList { get; set; }
    }
}
