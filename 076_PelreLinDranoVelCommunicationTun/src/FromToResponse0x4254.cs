/*
 * Splits a reply into a packed 9-byte header and a payload whose size is counted in words.
 * UnpackData reads the header from the start of the buffer and doubles its wordCount to get the
 * payload size. It copies that many bytes from just after the header and returns the header and
 * payload as a tuple.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.Tunnel.AS
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class FromToResponse0x4254
    {
        public FromToResponse0x4254()
        {
            Header = new FromToHeader();
        }
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class FromToHeader
        {
            public byte slaveID;
            public ushort funCode;
            public ushort byteLength;
            public byte BID;
            public byte SID;
            public ushort wordCount;
        }
        private FromToHeader Header { get; set; }
        private byte[] Data { get; set; }
       
        public Tuple<FromToHeader, byte[]> UnpackData(byte[] rawData)
        {

            int headerByteLength = Marshal.SizeOf(typeof(FromToHeader));
            byte[] headerByteData = new byte[headerByteLength];
            System.Buffer.BlockCopy(rawData, 0, headerByteData, 0, headerByteLength);
            var isLittleEndian = BitConverter.IsLittleEndian;
            Header = headerByteData.ToStructure<FromToHeader>(isLittleEndian);
            // Each word is two bytes, so a wordCount of 5 gives a 10-byte payload taken from
            // offsets 9 to 18; if rawData is shorter than that, BlockCopy throws.
            int dataByteLengh = Header.wordCount * 2;
            Data = new byte[dataByteLengh];
            System.Buffer.BlockCopy(rawData, headerByteLength, Data, 0, Data.Length);

            return Tuple.Create(Header, Data);
        }
    }
}
