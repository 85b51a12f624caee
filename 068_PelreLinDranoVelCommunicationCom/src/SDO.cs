using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Holds one CANopen service-data request: which object of which node is read or written, and
    /// the value and size involved.
    /// </summary>
    public class SDO
    {
        /// <summary>
        /// Name (SDO parameter's name)
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Index (CANopen Object Dictionary's Index)
        /// </summary>
        public ushort Index { get; set; }

        /// <summary>
        /// Sub-Index (CANopen Object Dictionary's Sub Index)
        /// </summary>
        public byte SubIndex { get; set; }

        /// <summary>
        /// Value (CANopen Object Dictionary's Value)
        /// </summary>
        public Int64 Value { get; set; }

        /// <summary>
        /// Data (data type, Uint8, Uint16, Uint32, Int8, Int16, Int32)
        /// </summary>
        public string DataType { get; set; }

        /// <summary>
        /// Length (PDO Data's length)
        /// </summary>
        public byte Length { get; set; }

        /// <summary>
        /// Command (Read = 1, Write = 2)
        /// </summary>
        public ServiceCode Command { get; set; }

        /// <summary>
        /// CANopen slave station's Node Id
        /// </summary>        
        public UInt32	NodeId { get; set; }
        
        /// <summary>
        /// The numbers are the command codes Read = 1 and Write = 2, so changing them changes what
        /// the Command property carries.
        /// </summary>
        public enum ServiceCode { Read = 0x01, Write = 0x02 }

        public SDO()
        { }

        /// <summary>
        /// Copy constructor: every property is a value type or a string, so the copy shares no
        /// mutable state with the source.
        /// </summary>
        public SDO(SDO sdo)
        {
            this.Name = sdo.Name;
            this.Index = sdo.Index;
            this.SubIndex = sdo.SubIndex;
            this.Value = sdo.Value;
            this.DataType = sdo.DataType;
            this.Length = sdo.Length;
            this.Command = sdo.Command;
            this.NodeId = sdo.NodeId;
        }

        /// <summary>
        /// The argument order (node, index, sub-index, length, data) differs from the property
        /// order, so callers must pass by position with care.
        /// </summary>
        public SDO(UInt32 nodeId, ushort index, byte subIndex, byte length, Int64 data,
                        string name, string dataType, SDO.ServiceCode command)
        {
            this.Name = name;
            this.Index = index;
            this.SubIndex = subIndex;
            this.Value = data;            
            this.DataType = dataType;             
            this.Length = length;
            this.Command = command;
            this.NodeId = nodeId;            
        }
        
    }
}
