/*
 * Decodes a reply that lists a product code and firmware version for each card slot. UnpackData
 * maps the first 9 bytes onto TableDataHeader and treats every remaining byte as a sequence of
 * 4-byte CardSlotConfigData records. It converts each piece returned by FragmentPacket and appends
 * it to CardSlotConfigDataList, then returns the header's cardSlotAmount together with that list.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.Tunnel.AS
{
    public class ReadLocalIOFunctionCardFWVerResponse0x4252
    {
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class TableDataHeader
        {
            public byte slaveID;
            public ushort funCode;
            public ushort byteLength;
            public ushort areaCode;
            /// <summary>
            /// cardSlotAmount is handed back to the caller but does not limit how many records are
            /// parsed; the record count comes from the buffer length.
            /// </summary>
            public ushort cardSlotAmount;
        }


        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class CardSlotConfigData
        {
            public ushort productCode;
            public ushort firmwareVersion;
        }
        public TableDataHeader Header { get; set; }
        public List<CardSlotConfigData> CardSlotConfigDataList { get; set; }

        public ReadLocalIOFunctionCardFWVerResponse0x4252()
        {
            Header = new TableDataHeader();
            CardSlotConfigDataList = new List<CardSlotConfigData>();
        }

        public Tuple<ushort, List<CardSlotConfigData>> UnpackData (byte[] rawData)
        {
            int headerByteLength = Marshal.SizeOf(typeof(TableDataHeader));
            byte[] headerByteData = new byte[headerByteLength];
            System.Buffer.BlockCopy(rawData, 0, headerByteData, 0, headerByteLength);
            var isLittleEndian = BitConverter.IsLittleEndian;
            Header = headerByteData.ToStructure<TableDataHeader>(isLittleEndian);

            // For example, a 17-byte rawData leaves an 8-byte payload, which at 4 bytes per record
            // gives two slot entries.
            int dataByteLength = rawData.Length - headerByteLength;
            byte[] dataByteData = new byte[dataByteLength];
            System.Buffer.BlockCopy(rawData, headerByteLength, dataByteData, 0, dataByteLength);
            int slotConfigByteLength = Marshal.SizeOf(typeof(CardSlotConfigData));
            var slotConfigDataList = dataByteData.FragmentPacket(slotConfigByteLength);
            foreach (var item in slotConfigDataList)
            {
                CardSlotConfigData slotConfigData = item.ToStructure<CardSlotConfigData>(isLittleEndian);
                // Records are appended to the list created in the constructor, which is never
                // cleared, so a second call on the same instance adds to the records from the
                // first call.
                CardSlotConfigDataList.Add(slotConfigData);
            }
            return Tuple.Create(Header.cardSlotAmount, CardSlotConfigDataList);
        }
    }
}
