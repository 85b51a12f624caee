/*
 * Decodes write response frames into Header and WriteDataList. Each frame is a five-byte header
 * followed by entries of result, byteCount and byteCount data bytes. UnPackData needs the whole
 * frame starting at slaveID, because the header is taken from the buffer's first five bytes.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.Tunnel.Corner
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class IOModuleDataWriteResponse
    {
        public WriteHeader Header { get; set; }

        public List<WriteData> WriteDataList { get; set; }


        /// <summary>
        /// Header
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class WriteHeader
        {
            public byte slaveID;
            /// <summary>
            /// Function Code = 0x4653
            /// </summary>
            public ushort functionCode = 0x4653;

            /// <summary>
            /// byte Length
            /// </summary>
            public ushort byteLength;
        }

        /// <summary>
        /// result and byteCount are two bytes each; data gets its length from byteCount during
        /// decoding.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class WriteData
        {
            /// <summary>
            /// Result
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

        public IOModuleDataWriteResponse()
        {
            Header = new WriteHeader();
            WriteDataList = new List<WriteData>();
        }

        public void UnPackData(byte[] rawData)
        {
            int writeHeaderSize = Marshal.SizeOf(typeof(WriteHeader));
            // A buffer under five bytes returns without touching Header.
            if (rawData.Length < writeHeaderSize)
                return;
            byte[] headerByte = new byte[writeHeaderSize];
            Buffer.BlockCopy(rawData, 0, headerByte, 0, writeHeaderSize);

            bool isLittle = BitConverter.IsLittleEndian;

            Header = CommProcessUtilies.ToStructure<WriteHeader>(headerByte, isLittle);

            // Only a zero byteLength is acted on; the entries that follow are bounded by the
            // buffer length alone.
            if (Header.byteLength <= 0)
                return;


            int index = writeHeaderSize;
            int size = rawData.Length;

            while (index < size)
            {
                // A tail of one to three bytes cannot hold result and byteCount and is left
                // unread.
                if (size - index < 4)
                    break;

                var writeData = new WriteData();

                writeData.result = CommProcessUtilies.ReverseBytes(BitConverter.ToUInt16(rawData, index));
                index += 2;
                writeData.byteCount = CommProcessUtilies.ReverseBytes(BitConverter.ToUInt16(rawData, index));
                index += 2;
                // A byteCount larger than what remains drops the entry and ends the loop. Example:
                // a 5-byte header, then an entry with byteCount 2 and two data bytes, makes an
                // 11-byte buffer; index goes 5, 9, 11 and one entry is added.
                if (writeData.byteCount > size - index)
                    break;
                writeData.data = new byte[writeData.byteCount];
                Buffer.BlockCopy(rawData, index, writeData.data, 0, writeData.byteCount);
                index += writeData.byteCount;

                // Entries accumulate across calls because the list is never cleared here.
                WriteDataList.Add(writeData);
            }

        }

    }
}
