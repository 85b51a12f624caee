using System;
using System.Linq;
using System.Runtime.InteropServices;
using PelreLin.DranoVel.Communication.CommProcessUtility;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public class ReadLocalIOConfigurationResponse0x4258
    {
        public ReadLocalIOConfigurationResponse0x4258()
        {
            Header = new ConfigHeader();
        }
        public ConfigHeader Header { get; set; }

        public byte[] ConfigData { get; set; }

        /// <summary>
        /// Unpack all data within response packet.
        /// </summary>
        /// <param name="rawData">Response packet received from MPU.</param>
        internal byte[] UnpackData(byte[] rawData)
        {

            var headerLength = Marshal.SizeOf(typeof(ConfigHeader));

            var temp = new byte[headerLength];
            Buffer.BlockCopy(rawData, 0, temp, 0, headerLength);
            var isLittleEndian = BitConverter.IsLittleEndian;

            Header = temp.ToStructure<ConfigHeader>(isLittleEndian);
            var byteLength = Header.configDataLength*2;
            this.ConfigData = new byte[byteLength];
            Buffer.BlockCopy(rawData, headerLength, this.ConfigData, 0, this.ConfigData.Length);

            return ConfigData;
        }

        /// <summary>
        /// Header part of response packet.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class ConfigHeader
        {
            public byte slaveID;                       //  1 bytes, MPU所在Module的slaveID
            public UInt16 funCode;                     //  2 bytes, Function Code, default is 0x06          
            public UInt16 byteLength;                  //  2 bytes, Respond packet資料長度 (慢一個scan end)      
            public UInt16 areaCode;                    //  2 bytes, Code. Default is 0x4258
            public byte BID;                           //  1 bytes, Master Module Base ID
            public byte SID;                           //  1 bytes, Master Module Slot ID
            public UInt16 configDataLength;            //  2 bytes, 需要設定的資料長度 (in word)
        }

    }
}
