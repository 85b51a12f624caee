/*
 * Decodes a local I/O configuration reply: an 11-byte packed header, whose configDataLength gives
 * the payload size in words, followed by the configuration bytes. UnpackData fills the public
 * Header and ConfigData properties but returns only the payload. Callers that need header fields
 * read Header after the call.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.Tunnel.AS
{
    public class ReadLocalIOConfigurationResponse0x4252
    {
        public ReadLocalIOConfigurationResponse0x4252()
        {
            Header = new ConfigHeader();
        }
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class ConfigHeader
        {
            public byte slaveID;
            public ushort funCode;
            public ushort byteLength;
            public ushort areaCode;
            public byte BID;
            public byte SID;
            public ushort configDataLength;
        }

        public ConfigHeader Header { get; set; }
        public byte[] ConfigData { get; set; }

        public byte[] UnpackData (byte[] rawData)
        {
            int headerByteLength = Marshal.SizeOf(typeof(ConfigHeader));
            byte[] headerByteData = new byte[headerByteLength];
            System.Buffer.BlockCopy(rawData, 0, headerByteData, 0, headerByteLength);
            var isLittleEndian = BitConverter.IsLittleEndian;
            Header = headerByteData.ToStructure<ConfigHeader>(isLittleEndian);
            // configDataLength is a word count, so a value of 4 copies 8 bytes starting at offset
            // 11; if rawData ends sooner, BlockCopy throws.
            int dataByteLength = Header.configDataLength * 2;
            ConfigData = new byte[dataByteLength];
            System.Buffer.BlockCopy(rawData, headerByteLength, ConfigData, 0, ConfigData.Length);
            return ConfigData;

        }
    }
}
