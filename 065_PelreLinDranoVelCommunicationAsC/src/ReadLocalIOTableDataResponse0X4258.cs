using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using PelreLin.DranoVel.Communication.CommProcessUtility;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public class ReadLocalIOTableDataResponse0x4258
    {
        public ReadLocalIOTableDataResponse0x4258()
        {
            Header = new TableDataHeader();
            SlotConfigDataList = new List<SlotConfigData>();
        }
        public TableDataHeader Header { get; set; }

        public List<SlotConfigData> SlotConfigDataList { get; set; }

        /// <summary>
        /// Unpack all data within response packet.
        /// </summary>
        /// <param name="rawData">Response packet received from MPU.</param>
        internal Tuple<UInt16, List<SlotConfigData>> UnpackData(byte[] rawData, int moduleAmount)
        {
            
            var headerLength = Marshal.SizeOf(typeof(TableDataHeader));

            var temp = new byte[headerLength];
            Buffer.BlockCopy(rawData, 0, temp, 0, headerLength);
            var isLittleEndian = BitConverter.IsLittleEndian;

            Header = temp.ToStructure<TableDataHeader>(isLittleEndian);

            int restSlotListLength = rawData.Length - headerLength;
            byte[] restSlotListByteArray = new byte[restSlotListLength];
            Buffer.BlockCopy(rawData, headerLength, restSlotListByteArray, 0, restSlotListLength);

            
            int configDataSize = Marshal.SizeOf(typeof(SlotConfigData));

            foreach (byte[] configPacket in restSlotListByteArray.FragmentPacket(configDataSize))
            {
                SlotConfigData tmp = configPacket.ToStructure<SlotConfigData>(isLittleEndian);
                this.SlotConfigDataList.Add(tmp);
            }
            return Tuple.Create(Header.powerModuleID, SlotConfigDataList);
        }

        /// <summary>
        /// Header part of response packet.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class TableDataHeader
        {
            public byte slaveID;                       //  1 bytes, MPU所在Module的slaveID
            public UInt16 funCode;                     //  2 bytes, Function Code, default is 0x06          
            public UInt16 byteLength;                  //  2 bytes, Respond packet資料長度 (慢一個scan end)      
            public UInt16 areaCode;                    //  2 bytes, Code. default is 0x4258
            public UInt16 powerModuleID;               //  2 bytes, Power module type ID.
        }

        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class SlotConfigData
        {
            public UInt16 moduleID;                    //  2 bytes, Module type ID.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] version;                     //  4 bytes, Module type version，長度為 4(999.999) *目前不使用資料，先設為空值。
            public byte xStartNo;                      //  1 bytes, X device start number.
            public byte xLength;                       //  1 bytes, X device length. (in word)
            public byte yStartNo;                      //  1 bytes, Y device start number.
            public byte yLength;                       //  1 bytes, Y device length. (in word)
            public UInt16 dInStartNo;                  //  2 bytes, D device start number, D-In area.
            public byte dInLength;                     //  1 bytes, D-In data name length.(in word)
            public UInt16 dOutStartNo;                 //  2 bytes, D device start number, D-Out area.
            public byte dOutLength;                    //  1 bytes, D-Out area length.(in word)
            public UInt16 buffer1_D_StartNo;           //  2 bytes, D device start number, Buffer 1 area.
            public UInt16 buffer2_D_StartNo;           //  2 bytes, D device start number, Buffer 2 area.
        }
    }
}
