using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using PelreLin.DranoVel.Communication.CommProcessUtility;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class WriteLocalIOConfigurationRequest
    {
        public ConfigHeader Header { get; set; }

        public byte[] ConfigData { get; set; }

        public WriteLocalIOConfigurationRequest()
        {
            this.Header = new ConfigHeader();
        }

        /// <summary>
        /// Pack all data into whole write packet.
        /// </summary>
        /// <returns>All data of write packet from MPU.</returns>
        internal byte[] PackData()
        {
            IEnumerable<byte> packetBytes = Enumerable.Empty<byte>();

            this.ConfigData = this.ConfigData ?? Enumerable.Empty<byte>().ToArray();
            this.Header.configDataLength = Convert.ToUInt16(this.ConfigData.Length / 2);

            var isLittleEndian = BitConverter.IsLittleEndian;

            var headerByteArray = this.Header.ToByteArray(isLittleEndian);
            packetBytes = packetBytes.Concat(headerByteArray).Concat(ConfigData);

            var CRC = BitConverter.GetBytes(Convert.ToUInt16(ConfigData.CalculateCRC(ConfigData.Length, 0)));

            return packetBytes.Concat(CRC).ToArray();
        }

        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class ConfigHeader
        {
            public UInt16 areaCode = 0x03;  //Table Configuration Local IO Area Setting Area Code.
            public byte cpuNo = 0x00;       //CPU module base ID
            public byte moduleNo = 0x00;    //CPU module slot ID
            public UInt16 configDataLength; //Number of configuration data of Local IO Module Area Setting Data. 
        }
    }
}
