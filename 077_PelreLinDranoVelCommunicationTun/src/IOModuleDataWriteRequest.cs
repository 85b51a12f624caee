/*
 * Builds and parses write request frames. Each frame is a nine-byte header of slaveID, function
 * code, byteLength, deviceID and type, followed by entries that hold a starting device address, a
 * quantity and a data block. PackData groups entries into frames under a byte limit and an
 * entry-count limit and reuses the one Header for every frame. It writes each entry's address and
 * quantity through ReverseBytes, then its data bytes. UnPackData reverses this for one frame,
 * taking quantity as the number of data bytes to copy for each entry.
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
    public class IOModuleDataWriteRequest
    {
        /// <summary>
        /// Every frame from PackData carries these header values; only byteLength is rewritten per
        /// frame, so it ends up holding the last frame's length.
        /// </summary>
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
        /// Not marshalled as a whole, because data has no fixed size; PackData and UnPackData
        /// handle the address, quantity and data fields one by one.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class WriteData
        {
            /// <summary>
            /// Starting device address
            /// </summary>
            public uint startingDeviceAddress;

            /// <summary>
            /// Quantity
            /// </summary>
            public ushort quantity;

            /// <summary>
            /// Data
            /// </summary>
            public byte[] data;
        }

        public IOModuleDataWriteRequest()
        {
            Header = new WriteHeader();
            WriteDataList = new List<WriteData>();
        }

        /// <summary>
        /// data is stored by reference, not copied, so changes made to the array before PackData
        /// show up in the frame.
        /// </summary>
        public void AddWriteData(uint startingDeviceAddress, ushort quantity, byte[] data)
        {
            var writeData = new WriteData()
            {
                startingDeviceAddress = startingDeviceAddress,
                quantity = quantity,
                data = data
            };

            WriteDataList.Add(writeData);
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
            var listCount = WriteDataList.Count;
            var needNextData = false;
            IEnumerable<byte> rawData = Enumerable.Empty<byte>();

            while (true)
            {
                if (index < listCount)
                {
                    // The 6 counts the address and quantity fields, and quantity is taken as the
                    // data length, so byteLength is right only while data.Length equals quantity.
                    // Example with maxDataLength 20, maxParaAmount 2 and quantities 4, 4, 30: the
                    // first two entries fill 20 bytes and close a frame with byteLength 24, then
                    // the 36-byte third entry goes alone into a frame with byteLength 40.
                    var dataCount = WriteDataList[index].quantity + 6;
                    //資料總量沒超過maxDataLength，以及資料區總量沒超過maxParaAmount，才會繼續加入
                    // An entry that does not fit even alone is placed by itself in its own packet.
                    if (nowCount == 0 || (nowCount < maxParaAmount &&
                         nowDataLength + dataCount <= maxDataLength))
                    {
                        nowDataLength += dataCount;

                        //Device位置
                        byte[] startingDeviceAddress = BitConverter.GetBytes(CommProcessUtilies.ReverseBytes(WriteDataList[index].startingDeviceAddress));
                        byte[] quantity = BitConverter.GetBytes(CommProcessUtilies.ReverseBytes(WriteDataList[index].quantity));
                        // Enumerable.Concat throws ArgumentNullException at once if data is null.
                        rawData = rawData.Concat(startingDeviceAddress).Concat(quantity).Concat(WriteDataList[index].data);
                        nowCount++;
                    }
                    else
                    {
                        needNextData = true;
                    }
                }

                // With no entries, one header-only frame with byteLength 4 is still produced.
                if (needNextData || listCount == 0 || index == listCount - 1)
                {
                    // The 4 covers deviceID and type, the header fields after byteLength. The
                    // ushort cast wraps if the sum passes 65535, which a single entry can reach
                    // because quantity alone may be 65535.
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
                        // Step back so the same entry is retried in the next packet. An entry
                        // larger than maxDataLength alone is then sent by itself in that packet.
                        index -= 1;
                        nowCount = 0;
                        needNextData = false;
                    }
                }

                // The nowCount == 0 case always accepts an entry, so each frame takes at least one
                // entry and the loop ends after at most listCount frames.
                if (++index >= listCount) break;
            }


            return rawDataList;
        }

        /// <summary>
        /// 解包，回復成Object
        /// </summary>
        public void UnPackData(byte[] rawData)
        {
            int writeHeaderSize = Marshal.SizeOf(typeof(WriteHeader));
            // Shorter buffers are ignored and leave the object as it was.
            if (rawData.Length < writeHeaderSize)
                return;
            byte[] headerByte = new byte[writeHeaderSize];
            Buffer.BlockCopy(rawData, 0, headerByte, 0, writeHeaderSize);

            bool isLittle = BitConverter.IsLittleEndian;

            Header = CommProcessUtilies.ToStructure<WriteHeader>(headerByte, isLittle);

            // byteLength is only tested for zero; otherwise entries are read until the buffer runs
            // out.
            if (Header.byteLength <= 0)
                return;

            int index = writeHeaderSize;
            int size = rawData.Length;

            while (index < size)
            {
                if (size - index < 6)
                    break;

                var writeData = new WriteData();

                writeData.startingDeviceAddress = CommProcessUtilies.ReverseBytes(BitConverter.ToUInt32(rawData, index));
                index += 4;
                writeData.quantity = CommProcessUtilies.ReverseBytes(BitConverter.ToUInt16(rawData, index));
                index += 2;
                // An entry whose quantity exceeds the remaining bytes is dropped and decoding
                // stops, so a truncated frame yields only its complete entries.
                if (writeData.quantity > size - index)
                    break;
                writeData.data = new byte[writeData.quantity];
                Buffer.BlockCopy(rawData, index, writeData.data, 0, writeData.quantity);
                index += writeData.quantity;

                // Appended to any entries already present.
                WriteDataList.Add(writeData);
            }

        }

    }

}
