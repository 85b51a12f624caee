/*
 * Builds and parses the fixed-size binary header at the start of a saved axis file. ToByteArray
 * lays the fields out in a fixed order, with integers in the machine's byte order from
 * BitConverter, and FromByteArray reads them back at the same offsets, so the two methods must
 * change together. FileWriter fills in the size and start offset of the compressed XML and of the
 * communication buffer before it serializes the header. CheckFormat tests only the four identifier
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace PelreLin.Component.Motion.Axis.Model.FileManager
{
    public class AxisFileHeader
    {
        private const int _AxisFileVersion = 200;
        byte[] _axisFileID;
        byte[] _reserve;
        uint _fileCheckSum;
        uint _modelName;
        ushort _year;
        Byte _month;
        Byte _day;
        byte[] _reserve2;
        Byte _isFromDupFile;
        uint _commBufSize;
        uint _commBufBeginAddress;
        uint _zipFileSize;
        uint _zipFileBeginAddress;

        public AxisFileHeader()
        {
            // These four bytes are the file identifier that CheckFormat compares against.
            _axisFileID = new Byte[] { 0x41, 0x58, 0x49, 0x53 };
            _reserve = new Byte[8];
            _fileCheckSum = 0;
            FileVersion = _AxisFileVersion;
            _modelName = 0;
            _year = 0;
            _month = 0;
            _day = 0;
            // The 211 reserved bytes bring the header to 256 bytes: 4 ID + 8 reserve + 4 checksum
            // + 4 version + 4 model + 2 year + 1 month + 1 day + 211 + 1 flag + 16 for the four
            // sizes and offsets.
            _reserve2 = new Byte[211];
            _isFromDupFile = 0;
            _commBufSize = 0;
            _commBufBeginAddress = 0;
            _zipFileSize = 0;
            _zipFileBeginAddress = 0;
        }

        public uint FileCheckSum { get { return _fileCheckSum; } set { _fileCheckSum = value; } }
        public UInt32 FileVersion { get; set; }
        public Byte IsFromDupFile { get { return _isFromDupFile; } set { _isFromDupFile = value; } }
        public uint CommBufSize { get { return _commBufSize; } set { _commBufSize = value; } }
        public uint CommBufBeginAddress { get { return _commBufBeginAddress; } set { _commBufBeginAddress = value; } }
        public uint ZipFileSize { get { return _zipFileSize; } set { _zipFileSize = value; } }
        public uint ZipFileBeginAddress { get { return _zipFileBeginAddress; } set { _zipFileBeginAddress = value; } }

        public byte[] ToByteArray()
        {
            List<byte> bytes = new List<byte>();
            bytes.AddRange(_axisFileID);
            bytes.AddRange(_reserve);
            // Here the checksum is written before the version, which is the reverse of the order
            // in the export header.
            bytes.AddRange(BitConverter.GetBytes(_fileCheckSum));
            bytes.AddRange(BitConverter.GetBytes(FileVersion));
            bytes.AddRange(BitConverter.GetBytes(_modelName));
            bytes.AddRange(BitConverter.GetBytes(_year));
            bytes.Add(_month);
            bytes.Add(_day);
            bytes.AddRange(_reserve2);
            bytes.Add(_isFromDupFile);
            bytes.AddRange(BitConverter.GetBytes(_commBufSize));
            bytes.AddRange(BitConverter.GetBytes(_commBufBeginAddress));
            bytes.AddRange(BitConverter.GetBytes(_zipFileSize));
            bytes.AddRange(BitConverter.GetBytes(_zipFileBeginAddress));
            return bytes.ToArray();
        }

        /// <summary>
        /// Reads sequentially from offset 0 into the existing arrays, so the input must hold at
        /// least the full header. Each step advances by the field's Marshal size, which equals the
        /// width ToByteArray writes: 4 for uint, 2 for ushort and 1 for byte.
        /// </summary>
        public void FromByteArray(byte[] byteArray)
        {
            int currentPoint = 0;

            Buffer.BlockCopy(byteArray, currentPoint, _axisFileID, 0, _axisFileID.Length);
            currentPoint += _axisFileID.Length;
            Buffer.BlockCopy(byteArray, currentPoint, _reserve, 0, _reserve.Length);
            currentPoint += _reserve.Length;

            _fileCheckSum = BitConverter.ToUInt32(byteArray, currentPoint);
            currentPoint += Marshal.SizeOf(_fileCheckSum);

            FileVersion = BitConverter.ToUInt32(byteArray, currentPoint);
            currentPoint += Marshal.SizeOf(FileVersion);

            _modelName = BitConverter.ToUInt32(byteArray, currentPoint);
            currentPoint += Marshal.SizeOf(_modelName);

            _year = BitConverter.ToUInt16(byteArray, currentPoint);
            currentPoint += Marshal.SizeOf(_year);

            // ToChar reads two bytes and the byte cast keeps the low one, which on a little-endian
            // machine is the byte at this offset; the offset then moves on by only one.
            _month = (byte)BitConverter.ToChar(byteArray, currentPoint);
            currentPoint += Marshal.SizeOf(_month);

            _day = (byte)BitConverter.ToChar(byteArray, currentPoint);
            currentPoint += Marshal.SizeOf(_day);

            Buffer.BlockCopy(byteArray, currentPoint, _reserve2, 0, _reserve2.Length);
            currentPoint += _reserve2.Length;

            _isFromDupFile = (byte)BitConverter.ToChar(byteArray, currentPoint);
            currentPoint += Marshal.SizeOf(_isFromDupFile);

            _commBufSize = BitConverter.ToUInt32(byteArray, currentPoint);
            currentPoint += Marshal.SizeOf(_commBufSize);

            _commBufBeginAddress = BitConverter.ToUInt32(byteArray, currentPoint);
            currentPoint += Marshal.SizeOf(_commBufBeginAddress);

            _zipFileSize = BitConverter.ToUInt32(byteArray, currentPoint);
            currentPoint += Marshal.SizeOf(_zipFileSize);

            _zipFileBeginAddress = BitConverter.ToUInt32(byteArray, currentPoint);
            currentPoint += Marshal.SizeOf(_zipFileBeginAddress);

        }

        /// <summary>
        /// The length is measured by serializing the whole header, which gives 256 with the current
        /// fields; FileWriter uses it as the start offset of the compressed data.
        /// </summary>
        public int GetByteLength()
        {
            return this.ToByteArray().Length;
        }

        /// <summary>
        /// Only the first four bytes are checked, and an array shorter than four bytes throws an
        /// index exception instead of this message.
        /// </summary>
        public void CheckFormat(byte[] byteArray)
        {
            if (!byteArray[0].Equals(0x41) || !byteArray[1].Equals(0x58) || !byteArray[2].Equals(0x49) || !byteArray[3].Equals(0x53))
            {
                throw new Exception("Header of *.axis is not correct");
            }
        }
    }
}
