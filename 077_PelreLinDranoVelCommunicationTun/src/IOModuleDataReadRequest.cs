/*
 * Builds and parses read request frames: a header with slave, function code, length, device and
 * type values, followed by six-byte entries that each give a starting device address and a
 * quantity. Callers fill Header, add entries with AddReadData, then call PackData. PackData splits
 * the entries over as many frames as the length and entry-count limits demand, reusing the one
 * Header object for every frame. UnPackData does the reverse for a received buffer: it replaces
 * Header and appends the decoded entries to ReadDataList.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Communication.Tunnel.Corner
{

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class IOModuleDataReadRequest
    {
        /// <summary>
        /// Shared by every frame PackData emits; only byteLength is rewritten per frame, so after
        /// packing it holds the last frame's value.
        /// </summary>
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
            /// With Pack = 1 the header takes 9 bytes: one for slaveID and two for each of the four
            /// ushort fields. UnPackData skips exactly this many bytes before reading entries.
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

            /// <summary>
            /// Device type
            /// </summary>
            public ushort deviceID;

            /// <summary>
            /// Type
            /// </summary>
            public ushort type;
        }

        /// <summary>
        /// Marshals to six bytes, four for the address and two for the quantity; PackData measures
        /// entries by this size.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class ReadData
        {
            /// <summary>
            /// Starting device address
            /// </summary>
            public uint startingDeviceAddress;

            /// <summary>
            /// Quantity
            /// </summary>
            public ushort quantity;
        }

        public IOModuleDataReadRequest()
        {
            Header = new ReadHeader();
            ReadDataList = new List<ReadData>();
        }

        public void AddReadData(uint startingDeviceAddress, ushort quantity)
        {
            var readData = new ReadData()
            {
                startingDeviceAddress = startingDeviceAddress,
                quantity = quantity
            };

            ReadDataList.Add(readData);
        }

        /// <summary>
        /// 打包封包，若超過指定長度就分封包
        /// </summary>
        public List<byte[]> PackData(int maxDataLength, int maxParaAmount)
        {
            List<byte[]> rawDataList = new List<byte[]>();

            var nowDataLength = 0;
            var index = 0;
            var nowCount = 0;
            var listCount = ReadDataList.Count;
            var needNextData = false;

            IEnumerable<byte> rawData = Enumerable.Empty<byte>();

            while (true)
            {
                if (index < listCount)
                {
                    //資料總量沒超過maxDataLength，以及資料區總量沒超過maxParaAmount，才會繼續加入
                    if (nowCount < maxParaAmount &&
                        nowDataLength + Marshal.SizeOf(ReadDataList[index]) <= maxDataLength)
                    {
                        nowDataLength += Marshal.SizeOf(ReadDataList[index]);

                        byte[] data = CommProcessUtilies.ToByteArray(ReadDataList[index], true);
                        rawData = rawData.Concat(data);
                        nowCount++;
                    }
                    else
                    {
                        needNextData = true;
                    }
                }

                // A frame is closed when the next entry did not fit, when the last entry has been
                // handled, or when there are no entries at all. In the empty case one frame
                // holding only the header, with byteLength 4, is produced.
                if (needNextData || listCount == 0 || index == listCount - 1)
                {
                    // The 4 equals the size of deviceID plus type, the header fields after
                    // byteLength. Example with maxDataLength 12 and three entries: the first two
                    // make 12 bytes and the third would reach 18, so the first frame gets
                    // byteLength 16 and the third entry goes to a second frame with byteLength 10.
                    Header.byteLength = (ushort)(4 + nowDataLength);

                    bool isLittle = BitConverter.IsLittleEndian;

                    byte[] headerdata = CommProcessUtilies.ToByteArray(Header, isLittle);

                    IEnumerable<byte> rawData2 = Enumerable.Empty<byte>();

                    rawData2 = rawData2.Concat(headerdata).Concat(rawData);

                    rawDataList.Add(rawData2.ToArray());
                    nowDataLength = 0;
                    rawData = Enumerable.Empty<byte>();
                    if (needNextData)
                    {
                        // Cancels the ++index below, so the entry that did not fit is tried again
                        // as the first entry of a fresh frame.
                        index -= 1;
                        nowCount = 0;
                        needNextData = false;
                    }
                }

                if (++index >= listCount) break;
            }

            return rawDataList;
        }

        /// <summary>
        /// 解包，回復成Object
        /// </summary>
        public void UnPackData(byte[] rawData)
        {
            int readHeaderSize = Marshal.SizeOf(typeof(ReadHeader));
            // A buffer shorter than the header is ignored, leaving Header and ReadDataList as they
            // were.
            if (rawData.Length < readHeaderSize)
                return;
            byte[] headerByte = new byte[readHeaderSize];
            Buffer.BlockCopy(rawData, 0, headerByte, 0, readHeaderSize);

            bool isLittle = BitConverter.IsLittleEndian;

            Header = CommProcessUtilies.ToStructure<ReadHeader>(headerByte, isLittle);

            // byteLength is only tested for zero; otherwise entries are read to the end of the
            // buffer, not to the length byteLength gives.
            if (Header.byteLength <= 0)
                return;

            int index = readHeaderSize;
            int size = rawData.Length;

            while (index < size)
            {
                // Fewer than six leftover bytes cannot hold an entry and are dropped.
                if (size - index < 6)
                    break;

                var readData = new ReadData();

                // BitConverter reads in host order, and each field is passed through ReverseBytes
                // before it is stored.
                readData.startingDeviceAddress = CommProcessUtilies.ReverseBytes(BitConverter.ToUInt32(rawData, index));
                index += 4;
                readData.quantity = CommProcessUtilies.ReverseBytes(BitConverter.ToUInt16(rawData, index));
                index += 2;


                // Entries are appended, so decoding into an object that already holds entries
                // keeps those ahead of the new ones.
                ReadDataList.Add(readData);
            }
        }
    }
}
