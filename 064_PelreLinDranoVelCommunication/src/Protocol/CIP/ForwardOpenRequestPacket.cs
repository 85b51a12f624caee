using System.Collections.Generic;

namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
    /// <summary>
    /// Forward Open packet to be sent.
    /// </summary>
    public class ForwardOpenRequestPacket
    {
        /// <summary>
        /// Priority and Tick Time of the Forward Open message.
        /// </summary>
        public byte PriorityTimeTick { get; protected set; }
        /// <summary>
        /// Number of Connection Path Ticks.
        /// </summary>
        public byte TimeoutTicks { get; protected set; }
        /// <summary>
        /// The identifier that the targeted device uses to reference the assembly
        /// object associated with a connection when the connection is communicating in Originator to Target direction.
        /// </summary>
        public uint O2TConnectionId { get; protected set; }
        /// <summary>
        /// The identifier that the originator device uses to reference the assembly
        /// object associated with a connection when the connection is communicating in Target to Originator direction.
        /// </summary>
        public uint T2OConnectionId { get; protected set; }
        /// <summary>
        /// A number identifying a particular connection request from a given originator.
        /// When added to the originator vendor ID and originator serial number,
        /// the connection serial number identifies the connection.
        /// </summary>
        public ushort ConnectionSerialNumber { get; protected set; }
        /// <summary>
        /// Vendor Id associated to the Forward Open message.
        /// </summary>
        public ushort OriginatorVendorId { get; protected set; }
        /// <summary>
        /// Serial Number of the Client.
        /// </summary>
        public uint OriginatorSerialNumber { get; protected set; }
        /// <summary>
        /// A value used to create a requested timeout value, by multiplying the minimum value obtainable by the connection timeout multiplier.
        /// </summary>
        public byte ConnectionTimeoutMultiplier { get; set; }
        /// <summary>
        /// Reserved.
        /// </summary>
        public byte[] Reserved { get { return new byte[3]; } }
        
        /// <summary>
        /// Requested Packet Rate of the connection of a originator to target message (in microseconds), that is, 
        /// the requested period for the production of data.
        /// </summary>
        public uint O2TRPI { get; set; }
        /// <summary>
        /// Parameters associated with the originator to target network connection.
        /// </summary>
        public short O2TConnectionParameters { get; set; }
        /// <summary>
        /// Requested Packet Rate of the connection of a target to originator message (in microseconds), that is,
        /// the requested period for the production of data.
        /// </summary>
        public uint T2ORPI { get; set; }
        /// <summary>
        /// Parameters associated with the target to originator network connection.
        /// </summary>
        public short T2OConnectionParameters { get; set; }
        /// <summary>
        /// Transport class and trigger type desired for this connection.
        /// </summary>
        public byte TransportTrigger { get; set; }
        /// <summary>
        /// The connection path size provided in the forward open message.
        /// The connection path is the tag name or path of the PCCC command.
        /// </summary>
        public byte ConnectionPathSize
        {
            get
            {
                if (ConnectionPath == null)
                {
                    return 0;
                }
                else
                {
                    // The word count is cast to a byte, so a path longer than 510 bytes would
                    // wrap.
                    return (byte)(ConnectionPath.Length / 2 + ConnectionPath.Length % 2);
                }
            }
        }
        /// <summary>
        /// The connection path provided in the CIP message.
        /// The connection path is the path of the PCCC command.
        /// </summary>
        public byte[] ConnectionPath
        {
            // Every Forward Open uses the same shared router path as Forward Close.
            get { return CipCommonPaths.Router; }
        }
        /// <summary>
        /// Constructor for a <see cref="ForwardOpenRequestPacket"/>.
        /// </summary>
        /// <param name="connectionSerialNumber">The connection serial number of the Forward Open message.</param>
        /// <param name="t2O_CID">The CID identifier that the originator device uses to reference the assembly object associated with a connection when the connection is communication in Target to Originator direction.</param>
        /// <param name="originatorVendorId">Vendor Id associated to the Forward Open message.</param>
        /// <param name="originatorSerialNumber">Serial Number of the Client.</param>
        /// <param name="priorityTimeTick">Priority and Tick Time of the Forward Open message.</param>
        /// <param name="timeoutTicks">Number of Connection Path Ticks.</param>
        /// <param name="o2T_CID">The CID identifier that the targeted device uses to reference the assembly object associated with a connection when the connection is communication in Originator to Target direction.</param>
        public ForwardOpenRequestPacket(ushort connectionSerialNumber, uint t2O_CID, ushort originatorVendorId, uint originatorSerialNumber, byte priorityTimeTick = 0x07, byte timeoutTicks = 0xF9, uint o2T_CID = 0)
        {
            // RPIs, connection parameters, timeout multiplier and transport trigger are not set
            // here. They stay 0 unless assigned before ToByteArray.
            ConnectionSerialNumber = connectionSerialNumber;
            OriginatorVendorId = originatorVendorId;

            PriorityTimeTick = priorityTimeTick;
            TimeoutTicks = timeoutTicks;
            T2OConnectionId = t2O_CID;
            // O2T defaults to 0, while T2O must be supplied by the caller.
            O2TConnectionId = o2T_CID;
           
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

            // The append order is the wire layout and must not change.
            List<byte> data = new List<byte>();

            data.Add(PriorityTimeTick);
            data.Add(TimeoutTicks);
            // Connection ids, serial numbers and RPIs are written in host byte order by
            // BitConverter.
            data.AddRange(System.BitConverter.GetBytes(O2TConnectionId));
            data.AddRange(System.BitConverter.GetBytes(T2OConnectionId));
            data.AddRange(System.BitConverter.GetBytes(ConnectionSerialNumber));
            data.AddRange(System.BitConverter.GetBytes(OriginatorVendorId));
            data.AddRange(System.BitConverter.GetBytes(OriginatorSerialNumber));

            // The multiplier sits at byte 18, after 1+1+4+4+2+2+4 bytes of header.
            data.Add(ConnectionTimeoutMultiplier);
            // These are three zero bytes, the same content the Reserved property returns.
            data.AddRange(new byte[3]);
            data.AddRange(System.BitConverter.GetBytes(O2TRPI));
            // The connection parameters are shorts, so each takes 2 bytes.
            data.AddRange(System.BitConverter.GetBytes(O2TConnectionParameters));
            data.AddRange(System.BitConverter.GetBytes(T2ORPI));
            data.AddRange(System.BitConverter.GetBytes(T2OConnectionParameters));
            data.Add(TransportTrigger);

            // The path size is a single byte here. The fixed part totals 36 bytes before the path.
            data.Add(ConnectionPathSize);
            data.AddRange(ConnectionPath);

            return data.ToArray();
        }
    }
}
