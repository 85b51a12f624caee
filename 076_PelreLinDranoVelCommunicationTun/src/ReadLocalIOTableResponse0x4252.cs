/*
 * Holds two layouts for local I/O table replies. ReadLocalIOTableHeaderResponse0x4252 is a fixed
 * 23-byte packed record with no parsing method. ReadLocalIOTableDataResponse0x4252.UnpackData
 * reads a 9-byte header, turns the rest of the buffer into 24-byte SlotConfigData records, and
 * returns the header's powerModuleID together with the accumulated list.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.Tunnel.AS
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ReadLocalIOTableHeaderResponse0x4252
    {
        public byte slaveID;
        public ushort funCode;
        public ushort byteLength;
        public ushort areaCode;
        public byte mpuModuleAmount;
        /// <summary>
        /// SizeConst 15 fixes this array at 15 bytes in the marshalled record, so the whole type
        /// takes 23 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public byte[] remoteModuleAmount;
    }


    public class ReadLocalIOTableDataResponse0x4252
    {
        public ReadLocalIOTableDataResponse0x4252()
        {
            Header = new TableDataHeader();
            SlotConfigDataList = new List<SlotConfigData>();
        }
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class TableDataHeader
        {
            public byte slaveID;
            public ushort funCode;
            public ushort byteLength;
            public ushort areaCode;
            public ushort powerModuleID;
        }
        /// <summary>
        /// With Pack = 1 each record is 24 bytes: 2 for moduleID, 4 for version, four single-byte X
        /// and Y fields, the D input and D output start and length pairs at 3 bytes each, then two
        /// buffer start numbers, the status and the error code at 2 bytes each.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class SlotConfigData
        {
            public ushort moduleID;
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
            public ushort buffer1_D_StartNo;
            public ushort buffer2_D_StartNo;
            public ushort moduleStatus;
            public ushort moduleErrorCode;
        }
        public TableDataHeader Header { get; set; }
        public List<SlotConfigData> SlotConfigDataList { get; set; }
        /// <summary>
        /// The number of records comes from the length of rawData: a 57-byte buffer leaves 48
        /// payload bytes after the 9-byte header, which gives two slot records.
        /// </summary>
        public Tuple<ushort, List<SlotConfigData>> UnpackData(byte[] rawData, int moduleAmount)
        {
            int headerByteLength = Marshal.SizeOf(typeof(TableDataHeader));
            byte[] headerByteData = new byte[headerByteLength];
            System.Buffer.BlockCopy(rawData, 0, headerByteData, 0, headerByteLength);
            var isLittleEndian = BitConverter.IsLittleEndian;
            Header = headerByteData.ToStructure<TableDataHeader>(isLittleEndian);

            int dataByteLength = rawData.Length - headerByteLength;
            byte[] dataByteData = new byte[dataByteLength];
            System.Buffer.BlockCopy(rawData, headerByteLength, dataByteData, 0, dataByteLength);
            int slotConfigByteLength = Marshal.SizeOf(typeof(SlotConfigData));
            var slotConfigDataList = dataByteData.FragmentPacket(slotConfigByteLength);
            foreach (var item in slotConfigDataList)
            {
                SlotConfigData slotConfigData = item.ToStructure<SlotConfigData>(isLittleEndian);
                // Each call appends to the list made by the constructor, so repeated calls on the
                // same instance accumulate records.
                SlotConfigDataList.Add(slotConfigData);
            }
            return Tuple.Create(Header.powerModuleID, SlotConfigDataList);

        }
    }
}
