/*
 * Builds and parses the 256-byte header that comes before a single exported axis setting: an
 * identifier, a version, a CRC checksum, 236 reserved bytes, then the size and start offset of the
 * gzip payload. AxisSettingFile sets the size and checksum on export and reads the header back on
 * import to find the payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace PelreLin.Component.Motion.Axis.Model.FileManager
{
    public class AxisSettingExportHeader
    {
        byte[] axisFileID = { 0x43, 0x43, 0x41, 0x31 };
        UInt32 fileVersion = 200;
        UInt32 fileCheckSum = 0;
        byte[] reserve = new byte[236];
        UInt32 zipFileSize = 0;
        /// <summary>
        /// 0x100 is 256, which is exactly the header length (4 + 4 + 4 + 236 + 4 + 4), so the
        /// payload starts right after the header.
        /// </summary>
        UInt32 zipFileBeginAddress = 0x100;

        public AxisSettingExportHeader()
        {
        }

        public uint FileVersion { get { return fileVersion; } }
        public UInt32 FileCheckSum { get { return fileCheckSum; } set { fileCheckSum = value; } }
        public UInt32 ZipFileSize { get { return zipFileSize; } set { zipFileSize = value; } }
        public UInt32 ZipFileBeginAddress { get { return zipFileBeginAddress; } }

        public byte[] ToByteArray()
        {
            List<byte> bytes = new List<byte>();
            bytes.AddRange(axisFileID);
            // Here the version comes before the checksum, the opposite of AxisFileHeader's layout.
            bytes.AddRange(BitConverter.GetBytes(FileVersion));
            bytes.AddRange(BitConverter.GetBytes(fileCheckSum));
            bytes.AddRange(reserve);
            bytes.AddRange(BitConverter.GetBytes(zipFileSize));
            bytes.AddRange(BitConverter.GetBytes(zipFileBeginAddress));
            return bytes.ToArray();
        }

        /// <summary>
        /// Overwrites every field, including the version and the start offset, from the first 256
        /// bytes of the input, so those values come from the data and not from the defaults.
        /// </summary>
        public void FromByteArray(byte[] byteArray)
        {
            int currentPoint = 0;

            Buffer.BlockCopy(byteArray, currentPoint, axisFileID, 0, axisFileID.Length);
            currentPoint += axisFileID.Length;

            fileVersion = BitConverter.ToUInt32(byteArray, currentPoint);
            currentPoint += Marshal.SizeOf(fileVersion);

            fileCheckSum = BitConverter.ToUInt32(byteArray, currentPoint);
            currentPoint += Marshal.SizeOf(fileCheckSum);

            Buffer.BlockCopy(byteArray, currentPoint, reserve, 0, reserve.Length);
            currentPoint += reserve.Length;

            zipFileSize = BitConverter.ToUInt32(byteArray, currentPoint);
            currentPoint += Marshal.SizeOf(zipFileSize);

            zipFileBeginAddress = BitConverter.ToUInt32(byteArray, currentPoint);
        }


        public int GetByteLength()
        {
            return this.ToByteArray().Length;
        }

        /// <summary>
        /// Compares only the identifier bytes that ToByteArray writes; an array of fewer than four
        /// bytes throws an index exception.
        /// </summary>
        public void CheckFormat(byte[] byteArray)
        {
            if (!byteArray[0].Equals(0x43) || !byteArray[1].Equals(0x43) || !byteArray[2].Equals(0x41) || !byteArray[3].Equals(0x31))
            {
                throw new Exception("Header is not correct");
            }
        }
    }
}
