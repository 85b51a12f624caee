/*
 * Parses a factory information read reply. The first bytes of the buffer are mapped onto a packed
 * 11-byte header, and that header's length field gives the number of payload bytes that follow it.
 * UnpackData stores both pieces in private properties and returns them together as a tuple. Each
 * call replaces the empty header made by the constructor.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.Tunnel.AS
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class FactoryInformationReadResponse
    {
        public FactoryInformationReadResponse()
        {
            Header = new FactoryInformationReadHeader();
        }
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class FactoryInformationReadHeader
        {
            public byte slaveID;
            public ushort funCode;
            public ushort byteLength;
            public ushort areaNumber;
            public ushort areaCode;
            public ushort length;
        }
        private FactoryInformationReadHeader Header { get; set; }
        private byte[] Data { get; set; }

        public Tuple<FactoryInformationReadHeader, byte[]> UnpackData(byte[] rawData)
        {

            int headerByteLength = Marshal.SizeOf(typeof(FactoryInformationReadHeader));
            byte[] headerByteData = new byte[headerByteLength];
            System.Buffer.BlockCopy(rawData, 0, headerByteData, 0, headerByteLength);
            var isLittleEndian = BitConverter.IsLittleEndian;
            Header = headerByteData.ToStructure<FactoryInformationReadHeader>(isLittleEndian);
            // Header.length counts bytes, not two-byte words as the other replies' length fields
            // do; for example, a length of 6 copies offsets 11 to 16 of rawData.
            int dataByteLengh = Header.length;
            Data = new byte[dataByteLengh];
            System.Buffer.BlockCopy(rawData, headerByteLength, Data, 0, Data.Length);

            return Tuple.Create(Header, Data);
        }
    }
}
