/*
 * Decodes read response frames. Each frame is a five-byte header of slaveID, function code and
 * byteLength, followed by entries that each carry a result, a byte count and that many data bytes.
 * UnPackData replaces Header from the buffer's first bytes, then walks the rest and appends one
 * ReadData for each complete entry.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.Tunnel.Corner
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class IOModuleDataReadResponse
    {
        public ReadHeader Header { get; set; }

        public List<ReadData> ReadDataList { get; set; }


        /// <summary>
        /// Header
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class ReadHeader
        {
            /// <summary>
            /// Packed to 5 bytes: one for slaveID and two each for functionCode and byteLength.
            /// </summary>
            public byte slaveID;
            /// <summary>
            /// Function Code = 0x4654
            /// </summary>
            public ushort functionCode = 0x4654;

            /// <summary>
            /// byte Length
            /// </summary>
            public ushort byteLength;
        }

        /// <summary>
        /// Only result and byteCount have a fixed size; UnPackData sizes data for each entry from
        /// byteCount.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class ReadData
        {
            /// <summary>
            /// result
            /// </summary>
            public ushort result;

            /// <summary>
            /// Byte count
            /// </summary>
            public ushort byteCount;

            /// <summary>
            /// Data
            /// </summary>
            public byte[] data;
        }

        public IOModuleDataReadResponse()
        {
            Header = new ReadHeader();
            ReadDataList = new List<ReadData>();
        }

        public void UnPackData(byte[] rawData)
        {
            int readHeaderSize = Marshal.SizeOf(typeof(ReadHeader));
            if (rawData.Length < readHeaderSize)
                return;
            byte[] headerByte = new byte[readHeaderSize];
            Buffer.BlockCopy(rawData, 0, headerByte, 0, readHeaderSize);

            bool isLittle = BitConverter.IsLittleEndian;

            Header = CommProcessUtilies.ToStructure<ReadHeader>(headerByte, isLittle);

            // A zero byteLength ends decoding after the header and leaves ReadDataList untouched.
            if (Header.byteLength <= 0)
                return;


            int index = readHeaderSize;
            int size = rawData.Length;

            while (index < size)
            {
                // Four bytes are needed for result and byteCount; a shorter tail is ignored.
                if (size - index < 4)
                    break;

                var readData = new ReadData();

                readData.result = CommProcessUtilies.ReverseBytes(BitConverter.ToUInt16(rawData, index));
                index += 2;
                readData.byteCount = CommProcessUtilies.ReverseBytes(BitConverter.ToUInt16(rawData, index));
                index += 2;
                // An entry whose byteCount runs past the end of the buffer is discarded and
                // decoding stops. Example: with 10 bytes left, an entry with byteCount 6 is copied
                // and moves index by 10, ending the loop, while byteCount 7 would leave that entry
                // out.
                if (readData.byteCount > size - index)
                    break;
                readData.data = new byte[readData.byteCount];
                Buffer.BlockCopy(rawData, index, readData.data, 0, readData.byteCount);
                index += readData.byteCount;

                ReadDataList.Add(readData);
            }

        }

    }
}
