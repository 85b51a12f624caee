/*
 * Packs one local I/O configuration frame: a six-byte header, the raw ConfigData bytes, and a
 * two-byte CRC computed over ConfigData alone. PackData fills configDataLength itself, so callers
 * set only areaCode, cpuNo, moduleNo and ConfigData.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.Tunnel.Corner
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class WriteLocalIOConfigurationRequest
    {
        public ConfigHeader Header { get; set; }

        public byte[] ConfigData { get; set; }

        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class ConfigHeader
        {
            /// <summary>
            /// 3:Config Data
            /// </summary>
            public ushort areaCode = 3;

            /// <summary>
            /// CPU號碼 0~15
            /// </summary>
            public byte cpuNo;

            /// <summary>
            /// 模組號碼 01~16
            /// </summary>
            public byte moduleNo;

            /// <summary>
            /// Config Data長度
            /// </summary>
            public ushort configDataLength;
        }

        public WriteLocalIOConfigurationRequest()
        {
            Header = new ConfigHeader();
        }

        public byte[] PackData()
        {
            IEnumerable<byte> rawData = Enumerable.Empty<byte>();

            // A null ConfigData is replaced by an empty array and kept in the property, which
            // gives a frame of header plus CRC.
            ConfigData = ConfigData ?? Enumerable.Empty<byte>().ToArray();

            // The length is counted in two-byte units, so an odd trailing byte is not counted: 10
            // bytes give 5, and 11 bytes also give 5. Convert.ToUInt16 throws OverflowException
            // once the quotient passes 65535.
            Header.configDataLength = Convert.ToUInt16(ConfigData.Length / 2);

            bool isLittle = BitConverter.IsLittleEndian;

            byte[] headerdata = CommProcessUtilies.ToByteArray(Header, isLittle);
            rawData = rawData.Concat(headerdata).Concat(ConfigData);

            // BitConverter.GetBytes writes the CRC in host byte order. A 10-byte ConfigData yields
            // a frame of 6 + 10 + 2 = 18 bytes.
            byte[] crcData = BitConverter.GetBytes(Convert.ToUInt16(CommProcessUtilies.CalculateCRC(ConfigData, ConfigData.Length, 0)));

            return rawData.Concat(crcData).ToArray();
        }
    }
}
