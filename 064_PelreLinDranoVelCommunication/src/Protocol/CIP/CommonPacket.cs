using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
    /// <summary>
    /// The common packet format of EtherNet/IP: an item count, then an address item and a data item.
    /// </summary>
    public class CommonPacket
    {
        public CommonPacket()
        {
        }

        public CommonPacket(CommonPacketItem addressItem, CommonPacketItem dataItem)
        {
            AddressItem = addressItem;
            DataItem = dataItem;
        }

        public CommonPacketItem AddressItem { get; protected set; }

        public CommonPacketItem DataItem { get; protected set; }

        public byte[] ToByteArray()
        {
            var result = new List<byte>();
            result.AddRange(BitConverter.GetBytes((ushort)2));
            result.AddRange(AddressItem.ToByteArray());
            result.AddRange(DataItem.ToByteArray());
            return result.ToArray();
        }

        public void ReloadDataFromByteArray(byte[] response, int offset = 0)
        {
            offset += 2;
            AddressItem = CommonPacketItem.CreateNullAddressPacketItem();
            AddressItem.ReloadDataFromByteArray(response, offset);
            // The next item starts after the 4-byte header and the length written on the wire.
            offset += 4 + BitConverter.ToUInt16(response, offset + 2);
            DataItem = CommonPacketItem.CreateNullAddressPacketItem();
            DataItem.ReloadDataFromByteArray(response, offset);
        }
    }

    /// <summary>
    /// The EPATHs (class, instance and attribute segments) of the CIP objects that the library
    /// addresses.
    /// </summary>
    public static class CipCommonPaths
    {
        public static byte[] Router => new byte[] { 0x20, 0x02, 0x24, 0x01 };
        public static byte[] IdentityObject => new byte[] { 0x20, 0x01, 0x24, 0x01 };
        public static byte[] ConnectionManager => new byte[] { 0x20, 0x06, 0x24, 0x01 };
        public static byte[] DLRParamInst => new byte[] { 0x20, 0x47, 0x24, 0x01 };
        public static byte[] InterfaceConfiguration => new byte[] { 0x20, 0xF5, 0x24, 0x01, 0x30, 0x05 };
        public static byte[] IPMode => new byte[] { 0x20, 0xF5, 0x24, 0x01, 0x30, 0x03 };
        public static byte[] HostName => new byte[] { 0x20, 0xF5, 0x24, 0x01, 0x30, 0x06 };
        public static byte[] InterfaceSpeed => new byte[] { 0x20, 0xF6, 0x24, 0x01, 0x30, 0x01 };
        public static byte[] InterfaceFlag => new byte[] { 0x20, 0xF6, 0x24, 0x01, 0x30, 0x02 };
    }

    /// <summary>
    /// The reply data of a successful Forward Open.
    /// </summary>
    public class ForwardOpenResponsePacket
    {
        public ForwardOpenResponsePacket(byte[] responseData)
        {
            O2TConnectionId = BitConverter.ToUInt32(responseData, 0);
            T2OConnectionId = BitConverter.ToUInt32(responseData, 4);
            ConnectionSerialNumber = BitConverter.ToUInt16(responseData, 8);
            OriginatorVendorId = BitConverter.ToUInt16(responseData, 10);
            OriginatorSerialNumber = BitConverter.ToUInt32(responseData, 12);
        }

        public uint O2TConnectionId { get; }

        public uint T2OConnectionId { get; }

        public ushort ConnectionSerialNumber { get; }

        public ushort OriginatorVendorId { get; }

        public uint OriginatorSerialNumber { get; }
    }
}
