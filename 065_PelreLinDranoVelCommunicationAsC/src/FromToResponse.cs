using System;
using System.Linq;
using System.Runtime.InteropServices;
using PelreLin.DranoVel.Communication.CommProcessUtility;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class FromToResponse
    {
        public FromToResponse()
        {
            Header = new FromToHeader();
        }
        private FromToHeader Header { get; set; }

        private byte[] Data { get; set; }


        /// <summary>
        /// Unpack all data within response packet.
        /// </summary>
        /// <param name="rawData">Response packet received from MPU.</param>
        internal Tuple<FromToHeader, byte[]> UnpackData(byte[] rawData)
        {
            var headerLength = Marshal.SizeOf(typeof(FromToHeader));

            var temp = new byte[headerLength];
            Buffer.BlockCopy(rawData, 0, temp, 0, headerLength);
            var isLittleEndian = BitConverter.IsLittleEndian;

            Header = temp.ToStructure<FromToHeader>(isLittleEndian);

            var byteLength = Header.wordCount * 2;
            this.Data = new byte[byteLength];
            Buffer.BlockCopy(rawData, headerLength, this.Data, 0, this.Data.Length);

            return Tuple.Create(Header, Data);
        }

        /// <summary>
        /// Header part of response packet.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class FromToHeader
        {
            public byte slaveID;                       //  1 bytes, MPU所在Module的slaveID
            public UInt16 funCode;                     //  2 bytes, Function Code, default is 0x06          
            public UInt16 byteLength;                  //  2 bytes, Respond packet資料長度 (慢一個scan end)          
            public byte BID;                           //  1 bytes, Master Module Base ID
            public byte SID;                           //  1 bytes, Master Module Slot ID
            public UInt16 wordCount;                    //  2 bytes, 讀取Data的長度
        }
    }
}
