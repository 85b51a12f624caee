using System;

namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
    /// <summary>
    /// Represents the Items (0 to n) sent by the Client in the Common Packet Section of the UDP SendRRData Command Request.
    /// </summary>
    public class CommonPacketItem
    {
        /// <summary>
        /// Type Id of the Common Packet element.
        /// </summary>
        public CommonPacketTypeId TypeId { get; protected set; }
        /// <summary>
        /// Length of Data contained in this element of the Common Packet section.
        /// </summary>
        public ushort Length { get { return (ushort)(Data == null ? 0 : Data.Length); } }
        /// <summary>
        /// Content of this element of the Common Packet section.
        /// </summary>
        public byte[] Data { get; protected set; }

        /// <summary>
        /// Create the Common Packet element sent in the case of an Unconnected EIP Communication.
        /// </summary>
        /// <returns>The created Common Packet element.</returns>
        public static CommonPacketItem CreateNullAddressPacketItem()
        {
            // An unconnected item carries no data, so Length is 0 and ToByteArray emits only the
            // 4-byte type and length header.
            return new CommonPacketItem(CommonPacketTypeId.NullAddress);
        }
        /// <summary>
        /// Create the Common Packet element sent in the case of a Connected EIP Communication.
        /// </summary>
        /// <param name="ConnectionId">Session Id that represents the Connection Id of this EIP Communication.</param>
        /// <returns>The created Common Packet element.</returns>
        public static CommonPacketItem CreateConnectedAddressPacketItem(uint ConnectionId)
        {
            // The connection id becomes 4 bytes in host byte order, little-endian on x86, so this
            // item serializes to 8 bytes.
            return new CommonPacketItem(CommonPacketTypeId.ConnectionBased, BitConverter.GetBytes(ConnectionId));
        }
        /// <summary>
        /// Create the Common Packet element containing the CIP Message data if any.
        /// </summary>
        /// <param name="message">CIP Message data if any.</param>
        /// <returns>The created Common Packet element.</returns>
        public static CommonPacketItem CreateUnconnectedMessagePacketItem(byte[] message = null)
        {
            // Message may be null; the item then serializes as a bare 4-byte header with length 0.
            return new CommonPacketItem(CommonPacketTypeId.UnconnectedMessage, message);
        }
        /// <summary>
        /// Create the Common Packet element containing the CIP Implicit Message data.
        /// </summary>
        /// <param name="SequenceCount">Sequence Count Id associated to the CIP Implicit message.</param>
        /// <param name="message">CIP Implicit Message data.</param>
        /// <returns>The created Common Packet element.</returns>
        public static CommonPacketItem CreateConnectedDataPacketItem(ushort SequenceCount, byte[] message)
        {
            // The data is a 2-byte sequence count followed by the message, e.g. a 10-byte message
            // gives 12 bytes. A null message throws here.
            byte[] Data = new byte[2 + message.Length];

            Array.Copy(BitConverter.GetBytes(SequenceCount), 0, Data, 0, 2);
            Array.Copy(message, 0, Data, 2, message.Length);
            return new CommonPacketItem(CommonPacketTypeId.ConnectedTransportPacket, Data);
        }
        /// <summary>
        /// Private constructor for the Common Packet element.
        /// </summary>
        /// <param name="typeId">Type Id of the Common Packet element.</param>
        /// <param name="data">Data associated to the Common Packet element.</param>
        private CommonPacketItem(CommonPacketTypeId typeId, byte[] data = null)
        {
            TypeId = typeId;
            Data = data;
        }
        /// <summary>
        /// Reload the data from an array of byte that was retrieved from the network.
        /// </summary>
        /// <param name="response">The array of byte received from network.</param>
        /// <param name="offset">Index to retrieve the message from.</param>
        public void ReloadDataFromByteArray(byte[] response, int offset = 0)
        {
            // Enum.ToObject accepts values that are not defined in CommonPacketTypeId, so an
            // unknown type id is stored without error.
            TypeId = (CommonPacketTypeId)Enum.ToObject(typeof(CommonPacketTypeId), BitConverter.ToUInt16(response, offset));

            // This local hides the Length property. It counts only the bytes after the 4-byte type
            // and length header.
            ushort Length = BitConverter.ToUInt16(response, offset + 2);

            // With a zero length, Data keeps whatever it held before the reload.
            if (Length > 0)
            {
                if (TypeId.Equals(CommonPacketTypeId.ConnectedTransportPacket))
                {
                    // For a connected transport item, the 2-byte sequence count is skipped so that
                    // Data holds only the message. The length must then be at least 2.
                    offset += 2;
                    Length -= 2;
                }
                byte[] logixData = new byte[Length];
                // Data begins 4 bytes past offset. E.g. offset 0 and length 8 on a connected
                // transport item copies 6 bytes starting at index 6.
                Array.Copy(response, offset + 4, logixData, 0, Length);
                Data = logixData;
            }
        }
        /// <summary>
        /// Convert the Common Packet element to an array of bytes.
        /// </summary>
        /// <returns>An array of bytes.</returns>
        public byte[] ToByteArray()
        {
            // The result is the 4-byte header plus the data, e.g. 4 + 4 = 8 bytes for a connected
            // address item.
            byte[] data = new byte[4 + Length];
            Array.Copy(BitConverter.GetBytes((ushort)TypeId), 0, data, 0, 2);
            Array.Copy(BitConverter.GetBytes(Length), 0, data, 2, 2);

            // Data is null when Length is 0, so the copy is skipped.
            if (Length > 0)
            {
                Array.Copy(Data, 0, data, 4, Length);
            }
            return data;
        }
    }
}
