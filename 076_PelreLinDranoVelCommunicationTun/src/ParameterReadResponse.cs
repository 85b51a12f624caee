/*
 * Parses a parameter read reply into a packed 9-byte header and a payload whose size comes from
 * the header. UnpackData copies the header bytes and converts them using the host's byte-order
 * flag. It then allocates noOfWords two-byte words, copies them from just after the header, keeps
 * both parts in private properties and returns them as a tuple.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.Tunnel.AS
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]

    public class ParameterReadResponse
    {
        public ParameterReadResponse()
        {
            Header = new ParaHeader();
        }
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class ParaHeader
        {
            public byte slaveID;
            public ushort funCode;
            public ushort byteLength;
            public ushort parameterAreaCode;
            public ushort noOfWords;
        }
        private ParaHeader Header { get; set; }
        private byte[] Data { get; set; }
        
        public Tuple<ParaHeader, byte[]> UnpackData (byte[] rawData)
        {

            int headerByteLength = Marshal.SizeOf(typeof(ParaHeader));
            byte[] headerByteData = new byte[headerByteLength];
            System.Buffer.BlockCopy(rawData, 0, headerByteData, 0, headerByteLength);
            var isLittleEndian = BitConverter.IsLittleEndian;
            Header = headerByteData.ToStructure<ParaHeader>(isLittleEndian);
            // For example, a noOfWords of 3 gives 6 data bytes, read from offsets 9 to 14 of
            // rawData.
            int dataByteLengh = Header.noOfWords * 2;
            Data = new byte[dataByteLengh];
            System.Buffer.BlockCopy(rawData, headerByteLength, Data, 0, Data.Length);

            return Tuple.Create(Header, Data);
            }

        
    }
}
