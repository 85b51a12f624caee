using SolsaVel.Define.Enum;
using System.Net;

namespace SolsaVel.Common.Interface.ProjectConverter
{
    /// <summary>
    /// Holds one exchange block. All values are kept in host byte order; HwEx swaps the bytes only
    /// when reading or writing the file.
    /// </summary>
    public sealed class HwExBlockInfo
    {
        public bool Enabled { get; set; }

        /// <summary>
        /// Reads and writes in one request.
        /// </summary>
        public bool RwEnabled { get; set; }

        public uint IntervalTime { get; set; }

        public ushort Timeout { get; set; }

        /// <summary>
        /// Stored as a uint, but only the low 16 bits survive a save and load.
        /// </summary>
        public uint StationAddr { get; set; }

        /// <summary>
        /// Used only when the port protocol is Modbus TCP master; otherwise it stays null.
        /// </summary>
        public IPAddress RemoteIp { get; set; }

        public DeviceType DeviceTypeCode { get; set; }

        public uint InAddress { get; set; }

        public uint ReadAddress { get; set; }

        public ushort ReadAmount { get; set; }

        public ushort ReadFunctionCode { get; set; }

        public uint OutAddress { get; set; }

        public uint WriteAddress { get; set; }

        public ushort WriteAmount { get; set; }

        public ushort WriteFunctionCode { get; set; }

        public ushort AddrType { get; set; }

        /// <summary>
        /// The address types of the read and the write side, where a CPU keeps them apart.
        /// </summary>
        public ushort ReadType { get; set; }

        public ushort WriteType { get; set; }
    }
}
