using System;
using System.Linq;
using System.Runtime.InteropServices;
using PelreLin.DranoVel.Communication.CommProcessUtility;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class FactoryInformationReadResponse
    {
        public FactoryInformationReadResponse()
        {
            Header = new FactoryInformationReadHeader();
        }
        private FactoryInformationReadHeader Header { get; set; }

        private byte[] Data { get; set; }


        /// <summary>
        /// Unpack all data within response packet.
        /// </summary>
        /// <param name="rawData">Response packet received from MPU.</param>
        internal Tuple<FactoryInformationReadHeader, byte[]> UnpackData(byte[] rawData)
        {
            var headerLength = Marshal.SizeOf(typeof(FactoryInformationReadHeader));

            var temp = new byte[headerLength];
            Buffer.BlockCopy(rawData, 0, temp, 0, headerLength);
            var isLittleEndian = BitConverter.IsLittleEndian;

            Header = temp.ToStructure<FactoryInformationReadHeader>(isLittleEndian);

            this.Data = new byte[Header.length];
            Buffer.BlockCopy(rawData, headerLength, this.Data, 0, this.Data.Length);

            return Tuple.Create(Header, Data);
        }

        /// <summary>
        /// Header part of response packet.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class FactoryInformationReadHeader
        {
            public byte slaveID;                       //  1 bytes, MPU所在Module的slaveID
            public UInt16 funCode;                     //  2 bytes, Function Code, default is 0x06          
            public UInt16 byteLength;                  //  2 bytes, Respond packet資料長度 (慢一個scan end)
            public UInt16 areaNumber;                  //  2 bytes, Log area number. 
            public UInt16 areaCode;                    //  2 bytes, Code. default is 0x8002
            public UInt16 length;                       //  2 bytes, reply data length
        }
    }
}
