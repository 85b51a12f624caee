/*
 * Describes a reply header as a packed 23-byte layout with no parsing method. It carries an area
 * code, an mpuModuleAmount byte and a fixed 15-byte remoteModuleAmount array.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.Tunnel.AS
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadLocalIOTableHeaderResponse0x4258
    {
        public byte slaveID;
        public ushort funCode;
        public ushort byteLength;
        public ushort areaCode;
        public byte mpuModuleAmount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public byte[] remoteModuleAmount;
    }
}
