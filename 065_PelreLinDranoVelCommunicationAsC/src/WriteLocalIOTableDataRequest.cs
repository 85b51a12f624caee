using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System;


namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class WriteLocalIOTableDataRequest
    {
        public TableDataHeader Header { get; set; }

        public List<SlotConfigData> SlotConfigDataList { get; set; }

        public WriteLocalIOTableDataRequest()
        {
            this.Header = new TableDataHeader();
            SlotConfigDataList = new List<SlotConfigData>();
        }

        /// <summary>
        /// Pack all data into whole write packet.
        /// </summary>
        /// <returns>All data of write packet from MPU.</returns>
        internal byte[] PackData()
        {
            IEnumerable<byte> packetBytes = Enumerable.Empty<byte>();

            var isLittleEndian = BitConverter.IsLittleEndian;

            var headerByteArray = this.Header.ToByteArray(isLittleEndian);
            packetBytes = packetBytes.Concat(headerByteArray);

            foreach (SlotConfigData configData in SlotConfigDataList)
            {
                var configDataArray = configData.ToByteArray(isLittleEndian);
                packetBytes = packetBytes.Concat(configDataArray);
            }

            return packetBytes.ToArray();
        }
      
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class TableDataHeader
        {
            public UInt16 areaCode = 0x01;  //Table Configuration Area Code
            public byte cpuNo = 0x00;       //CPU module base ID
            public byte moduleNo = 0x00;    //CPU module slot ID
            public UInt16 powerModuleID;    //Power module type ID
            public byte moduleAmount;       //Module amount (including CPU module)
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
