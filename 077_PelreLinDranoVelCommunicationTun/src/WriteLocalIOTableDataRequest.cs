/*
 * Packs a local I/O table frame: a seven-byte header followed by one fixed-size record for each
 * entry in SlotConfigDataList, in list order. The header and each record are marshalled through
 * ToByteArray with the host's endianness flag. One PackData call builds the whole frame, which has
 * no length or checksum fields.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.Tunnel.Corner
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class WriteLocalIOTableDataRequest
    {
        public TableDataHeader Header { get; set; }      
        public List<SlotConfigData> SlotConfigDataList { get; set; }

        public WriteLocalIOTableDataRequest()
        {
            Header = new TableDataHeader();
            SlotConfigDataList = new List<SlotConfigData>();
        }

        public byte[] PackData()
        {
            IEnumerable<byte> rawData = Enumerable.Empty<byte>();

            bool isLittle = BitConverter.IsLittleEndian;

            byte[] headerData = CommProcessUtilies.ToByteArray(Header, isLittle);
            rawData = rawData.Concat(headerData);

            // moduleAmount is sent exactly as the caller set it; nothing here makes it match
            // SlotConfigDataList.Count. Three slots give 7 + 3 × 20 = 67 bytes.
            foreach (var configData in SlotConfigDataList)
            {
                byte[] configBytes = CommProcessUtilies.ToByteArray(configData, isLittle);
                rawData = rawData.Concat(configBytes);
            }
            return rawData.ToArray();
        }

        /// <summary>
        /// Seven bytes with Pack = 1: two for areaCode, one each for cpuNo and moduleNo, two for
        /// powerModuleID and one for moduleAmount.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class TableDataHeader
        {
            /// <summary>
            /// 1: Table Data
            /// </summary>
            public ushort areaCode = 1;

            /// <summary>
            /// CPU號碼 0~15
            /// </summary>
            public byte cpuNo;

            /// <summary>
            /// 模組號碼 01~16
            /// </summary>
            public byte moduleNo;

            /// <summary>
            /// 電源模組ID  0x8000:沒有 0x8010:有
            /// </summary>
            public ushort powerModuleID;

            /// <summary>
            /// 模組數量
            /// </summary>
            public byte moduleAmount;
        }

        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class SlotConfigData
        {
            public ushort moduleID;

            /// <summary>
            /// SizeConst fixes version at four bytes in the marshalled record, which gives each
            /// SlotConfigData 20 bytes in all.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] version;

            public byte xStartNo;

            public byte xLength;

            public byte yStartNo;

            public byte yLength;

            public ushort dInStartNo;

            public byte dInLength;

            public ushort dOutStartNo;

            public byte dOutLength;

            /// <summary>
            /// 緩衝區1 Device起始號碼
            /// </summary>
            public ushort buffer1_D_StartNo;

            /// <summary>
            /// 緩衝區2 Device起始號碼
            /// </summary>
            public ushort buffer2_D_StartNo;
        }
    }
}
