using System;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadLocalIOTableHeaderResponse0x4258
    {
        public byte slaveID;                       //  1 bytes, MPU所在Module的slaveID
        public UInt16 funCode;                     //  2 bytes, Function Code, default is 0x06          
        public UInt16 byteLength;                  //  2 bytes, Respond packet資料長度 (慢一個scan end)
        public UInt16 areaCode;                    //  2 bytes, 0x4258
        public byte mpuModuleAmount;               //  1 bytes, MPU Module數量 (包括MPU Controller)      
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public byte[] remoteModuleAmount;          //  15 bytes, Remote Module數量                 
    } 
}
