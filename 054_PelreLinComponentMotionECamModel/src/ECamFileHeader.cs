/*
 * Describes the fixed 256-byte header at the start of an .ecam file and converts it to and from
 * bytes. ToByteArray and FromByteArray walk the same field order, so every offset follows from the
 * array sizes set in the constructor. The layout is 4 identifier bytes, 8 reserved, three 4-byte
 * values, a 2-byte year, month and day bytes, 203 reserved bytes, one dup-file flag byte, then six
 * 4-byte sizes and begin addresses. FileWriter fills in the sizes and addresses and writes the
 * header first. FileReader checks the identifier, reads the header, and uses the flag, version and
 * addresses to find the sections that follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace PelreLin.Component.Motion.ECam.Model
{
    public class ECamFileHeader
    {
        /// <summary>
        /// Version a new header carries; FileReader treats versions below 200 as the older ISP
        /// layout and 200 or above as GZip XML.
        /// </summary>
        private const int ECamFileVer = 200;

        private byte[] _FileID;
        private byte[] _Reserve;
        private uint _FileCheckSum;
        private uint _FileVersion;
        private uint _ModelName;
        private ushort _Year;
        private byte _Month;
        private byte _Day;
        private byte[] _Reserve2;
        private byte _IsFromDupFile;
        private uint _CommBufSize;
        private uint _CommBufBeginAddress;
        private uint _TableBufSize;
        private uint _TableBufBeginAddress;
        private uint _ZipFileSize;
        private uint _ZipFileBeginAddress;

        public ECamFileHeader()
        {
            // Identifier that CheckFormat compares with the first four bytes of a file;
            // FromByteArray overwrites it with whatever the input holds.
            this._FileID = new byte[] { 0x43, 0x41, 0x4D, 0x31 };
            this._Reserve = new byte[8];
            this._FileCheckSum = 0;
            this._FileVersion = ECamFileVer;
            this._ModelName = 0;
            this._Year = 0;
            this._Month = 0;
            this._Day = 0;
            // Its 203-byte size places IsFromDupFile at offset 231 and the six trailing 4-byte
            // fields at offsets 232 through 255.
            this._Reserve2 = new byte[203];
            this._IsFromDupFile = 0x00;
            this._CommBufSize = 0;
            this._CommBufBeginAddress = 0;
            this._TableBufSize = 0;
            this._TableBufBeginAddress = 0;
            this._ZipFileSize = 0;
            this._ZipFileBeginAddress = 0;
        }

        public uint FileCheckSum
        {
            get { return this._FileCheckSum; }
            set { this._FileCheckSum = value; }
        }

        public uint FileVersion
        {
            get { return this._FileVersion; }
            set { this._FileVersion = value; }
        }

        public byte IsFromDupFile
        {
            get { return this._IsFromDupFile; }
            set { this._IsFromDupFile = value; }
        }

        public uint CommBufSize
        {
            get { return this._CommBufSize; }
            set { this._CommBufSize = value; }
        }

        public uint CommBufBeginAddress
        {
            get { return this._CommBufBeginAddress; }
            set { this._CommBufBeginAddress = value; }
        }

        public uint TableBufSize
        {
            get { return this._TableBufSize; }
            set { this._TableBufSize = value; }
        }

        public uint TableBufBeginAddress
        {
            get { return this._TableBufBeginAddress; }
            set { this._TableBufBeginAddress = value; }
        }

        public uint ZipFileSize
        {
            get { return this._ZipFileSize; }
            set { this._ZipFileSize = value; }
        }

        public uint ZipFileBeginAddress
        {
            get { return this._ZipFileBeginAddress; }
            set { this._ZipFileBeginAddress = value; }
        }

        /// <summary>
        /// Serializes the fields in layout order; multi-byte numbers come from BitConverter and so
        /// use the host's byte order. The result is always 256 bytes because every array has a
        /// fixed size and each number has a fixed width.
        /// </summary>
        public byte[] ToByteArray()
        {
            var byteList = new List<byte>();
            byteList.AddRange(this._FileID);
            byteList.AddRange(this._Reserve);
            byteList.AddRange(BitConverter.GetBytes(_FileCheckSum));
            byteList.AddRange(BitConverter.GetBytes(_FileVersion));
            byteList.AddRange(BitConverter.GetBytes(this._ModelName));
            byteList.AddRange(BitConverter.GetBytes(this._Year));
            byteList.Add(this._Month);
            byteList.Add(this._Day);
            byteList.AddRange(this._Reserve2);
            byteList.Add(this._IsFromDupFile);
            byteList.AddRange(BitConverter.GetBytes(this._CommBufSize));
            byteList.AddRange(BitConverter.GetBytes(this._CommBufBeginAddress));
            byteList.AddRange(BitConverter.GetBytes(this._TableBufSize));
            byteList.AddRange(BitConverter.GetBytes(this._TableBufBeginAddress));
            byteList.AddRange(BitConverter.GetBytes(this._ZipFileSize));
            byteList.AddRange(BitConverter.GetBytes(this._ZipFileBeginAddress));

            return (byteList.ToArray());
        }

        /// <summary>
        /// Reads the fields back in the same order, advancing stepLen by each field's size: the
        /// checksum is read at offset 12, the version at 16 and ZipFileBeginAddress at 252. The
        /// input must hold at least 256 bytes, or BitConverter and Buffer.BlockCopy throw.
        /// </summary>
        public void FromByteArray(byte[] byteArray)
        {
            int stepLen = 0;
            Buffer.BlockCopy(byteArray, 0, this._FileID, 0, this._FileID.Length);
            stepLen += this._FileID.Length;
            Buffer.BlockCopy(byteArray, stepLen, this._Reserve, 0, this._Reserve.Length);
            stepLen += this._Reserve.Length;
            this._FileCheckSum = BitConverter.ToUInt32(byteArray, stepLen);
            stepLen += Marshal.SizeOf(_FileCheckSum);
            this._FileVersion = BitConverter.ToUInt32(byteArray, stepLen);
            stepLen += Marshal.SizeOf(_FileVersion);
            this._ModelName = BitConverter.ToUInt32(byteArray, stepLen);
            stepLen += Marshal.SizeOf(this._ModelName);
            this._Year = BitConverter.ToUInt16(byteArray, stepLen);
            stepLen += Marshal.SizeOf(this._Year);
            // ToChar reads two bytes and the cast keeps the low one, which on a little-endian host
            // is the byte at stepLen; the offset then advances by one, the size of a byte field.
            this._Month = (byte)BitConverter.ToChar(byteArray, stepLen);
            stepLen += Marshal.SizeOf(this._Month);
            this._Day = (byte)BitConverter.ToChar(byteArray, stepLen);
            stepLen += Marshal.SizeOf(this._Day);
            Buffer.BlockCopy(byteArray, stepLen, this._Reserve2, 0, this._Reserve2.Length);
            stepLen += this._Reserve2.Length;
            this._IsFromDupFile = (byte)BitConverter.ToChar(byteArray, stepLen);
            stepLen += Marshal.SizeOf(this._IsFromDupFile);
            this._CommBufSize = BitConverter.ToUInt32(byteArray, stepLen);
            stepLen += Marshal.SizeOf(this._CommBufSize);
            this._CommBufBeginAddress = BitConverter.ToUInt32(byteArray, stepLen);
            stepLen += Marshal.SizeOf(this._CommBufBeginAddress);
            this._TableBufSize = BitConverter.ToUInt32(byteArray, stepLen);
            stepLen += Marshal.SizeOf(this._TableBufSize);
            this._TableBufBeginAddress = BitConverter.ToUInt32(byteArray, stepLen);
            stepLen += Marshal.SizeOf(this._TableBufBeginAddress);
            this._ZipFileSize = BitConverter.ToUInt32(byteArray, stepLen);
            stepLen += Marshal.SizeOf(this._ZipFileSize);
            this._ZipFileBeginAddress = BitConverter.ToUInt32(byteArray, stepLen);
            stepLen += Marshal.SizeOf(this._ZipFileBeginAddress);
        }

        /// <summary>
        /// Builds the whole array just to measure it; FileWriter uses the 256 returned as the
        /// offset where the zip section starts.
        /// </summary>
        public int GetByteLength()
        {
            return ToByteArray().Length;
        }

        /// <summary>
        /// Compares only the identifier, so call it on a fresh header before FromByteArray, which
        /// would otherwise already have copied the input's own bytes into _FileID. Input shorter
        /// than four bytes throws IndexOutOfRangeException.
        /// </summary>
        public void CheckFormat(byte[] byteArray)
        {
            if (!byteArray[0].Equals(_FileID[0]) ||
                !byteArray[1].Equals(_FileID[1]) ||
                !byteArray[2].Equals(_FileID[2]) ||
                !byteArray[3].Equals(_FileID[3]))
                throw new Exception("Header of *.ecam is not correct");
        }
    }
}
