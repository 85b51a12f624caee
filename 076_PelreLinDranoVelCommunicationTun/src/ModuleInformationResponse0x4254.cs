/*
 * Decodes a module information reply that has no variable-length part. The whole 65-byte packed
 * record, made of nine header bytes followed by fixed-size version, serial and address fields, is
 * copied from the front of the buffer and converted in one step. The result is stored in
 * ModuleInformationResponseData and also returned.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.Tunnel.AS
{
    public class ModuleInformationResponse0x4254
    {
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class ModuleInformation
        {
            public byte slaveID;
            public ushort funCode;
            public ushort byteLength;
            public byte BID;
            public byte SID;
            public ushort wordCount;

            /// <summary>
            /// SizeConst fixes the length of each array in the marshalled layout, so these four
            /// fields add 56 bytes after the header.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] firmwareVersion;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public byte[] hardwareVersion;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] serialNumber;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public byte[] macAddress;
        }
        public ModuleInformation ModuleInformationResponseData { get; set; }
        public ModuleInformation UnpackData(byte[] rawData)
        {

            // Only the first 65 bytes are read, and anything after them in rawData is ignored.
            int headerByteLength = Marshal.SizeOf(typeof(ModuleInformation));
            byte[] headerByteData = new byte[headerByteLength];
            System.Buffer.BlockCopy(rawData, 0, headerByteData, 0, headerByteLength);
            var isLittleEndian = BitConverter.IsLittleEndian;
            ModuleInformationResponseData = headerByteData.ToStructure<ModuleInformation>(isLittleEndian);

            return ModuleInformationResponseData;
        }
    }
}
