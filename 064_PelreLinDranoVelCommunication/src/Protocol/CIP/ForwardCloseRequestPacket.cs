using System.Collections.Generic;

namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
    /// <summary>
    /// Forward Close packet to be sent.
    /// </summary>
    public class ForwardCloseRequestPacket
    {
        /// <summary>
        /// Priority and Tick Time of the Forward Close message.
        /// </summary>
        public byte PriorityTimeTick { get; protected set; }
        /// <summary>
        /// Number of Connection Path Ticks.
        /// </summary>
        public byte TimeoutTicks { get; protected set; }
        /// <summary>
        /// Connection serial number of the Forward Close message.
        /// </summary>
        public ushort ConnectionSerialNumber { get; protected set; }
        /// <summary>
        /// Vendor Id associated to the Forward Close message.
        /// </summary>
        public ushort OriginatorVendorId { get; protected set; }
        /// <summary>
        /// Serial Number of the Client.
        /// </summary>
        public uint OriginatorSerialNumber { get; protected set; }
        /// <summary>
        /// The connection path size provided in the forward close message.
        ///  The connection path is the tag name or path of the PCCC command.
        /// </summary>
        public ushort ConnectionPathSize
        {
            get
            {
                if (ConnectionPath == null)
                {
                    return 0;
                }
                else
                {
                    // The size is counted in 16-bit words, rounded up, e.g. a 5-byte path gives 3.
                    return (ushort)(ConnectionPath.Length / 2 + ConnectionPath.Length % 2);
                }
            }
        }

        /// <summary>
        /// The connection path provided in the CIP message.
        ///  The connection path is the path of the PCCC command.
        /// </summary>
        public byte[] ConnectionPath
        {
            // Every Forward Close uses the shared router path from CipCommonPaths.
            get { return CipCommonPaths.Router; }
        }

        /// <summary>
        /// Constructor for a <see cref="ForwardCloseRequestPacket"/>.
        /// </summary>
        /// <param name="connectionSerialNumber">Connection serial number of the Forward Close message.</param>
        /// <param name="originatorVendorId">Vendor Id associated to the Forward Close message.</param>
        /// <param name="originatorSerialNumber">Serial Number of the Client.</param>
        /// <param name="priorityTimeTick">Priority and Tick Time of the Forward Close message.</param>
        /// <param name="timeoutTicks">Number of Connection Path Ticks.</param>
        public ForwardCloseRequestPacket(ushort connectionSerialNumber, ushort originatorVendorId, uint originatorSerialNumber, byte priorityTimeTick = 0x00, byte timeoutTicks = 0xF9)
        {
            ConnectionSerialNumber = connectionSerialNumber;
            OriginatorVendorId = originatorVendorId;

            PriorityTimeTick = priorityTimeTick;
            TimeoutTicks = timeoutTicks;

            // The originator serial, the vendor id and the connection serial number together
            // identify the connection being closed.
            OriginatorSerialNumber = originatorSerialNumber;
        }
        /// <summary>
        /// Convert the packet to an array of bytes.
        /// </summary>
        /// <returns>An array of byte.</returns>
        public byte[] ToByteArray()
        {
            if (ConnectionPath == null)
            {
                throw new System.NullReferenceException("Connection_Path cannot be null");
            }

            // The field order is the wire layout. The fixed part is 1+1+2+2+4+2 = 12 bytes,
            // followed by the path bytes.
            List<byte> data = new List<byte>{
                PriorityTimeTick,
                TimeoutTicks,
            };
            // Multi-byte fields come from BitConverter, so they are in host byte order.
            data.AddRange(System.BitConverter.GetBytes(ConnectionSerialNumber));
            data.AddRange(System.BitConverter.GetBytes(OriginatorVendorId));
            data.AddRange(System.BitConverter.GetBytes(OriginatorSerialNumber));
            // Here the path size is a ushort, so it takes 2 bytes, unlike the single byte used in
            // Forward Open.
            data.AddRange(System.BitConverter.GetBytes(ConnectionPathSize));
            // The path is appended as is, without padding to the word count written above.
            data.AddRange(ConnectionPath);

            return data.ToArray();
        }
    }
}
