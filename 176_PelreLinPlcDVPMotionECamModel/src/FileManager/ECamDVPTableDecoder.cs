/*
 * Parses the ECam table read from the PLC into ECamVarTable rows, reading the layout
 * ECamDVPTableEncoder writes. The table has a 14-byte header with the entry count at offset 2.
 * Then come 42-byte entries of id, header checksum, raw data checksum and a 32-byte name.
 * Multi-byte fields are byte-reversed before BitConverter, which gives big-endian on a
 * little-endian host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.Component.Common.Utils;

namespace PelreLin.Plc.DVP.Motion.ECam.Model.FileManager
{
    internal static class ECamDVPTableDecoder
    {
        internal static List<ECamVarTable> RestoreTableBuffer(byte[] tableBuffer)
        {
            // A null buffer yields null rather than an empty list. CreateDownloadDataBuffers
            // handles this with ?. and treats every ECam as new.
            if (tableBuffer == null)
            {
                return null;
            }

            var uint16Buffer = new byte[2];
            var uint32Buffer = new byte[4];
            List<ECamVarTable> eCamVarTableList = new List<ECamVarTable>();

            int offset = 2;
            Buffer.BlockCopy(tableBuffer, offset, uint16Buffer, 0, uint16Buffer.Length);
            var numOfEntry = BitConverter.ToUInt16(uint16Buffer.Reverse().ToArray(), 0);

            offset = 14;
            int cachedOffset = 0;
            // Entry n starts at 14 + 42n; for n = 2 that is offset 98, with the name at 108
            // through 139.
            for (int index = 0; index < numOfEntry; index++)
            {
                ECamVarTable plcTable = new ECamVarTable();
                cachedOffset = offset;
                Buffer.BlockCopy(tableBuffer, cachedOffset, uint16Buffer, 0, uint16Buffer.Length);
                plcTable.ECamId = BitConverter.ToUInt16(uint16Buffer.Reverse().ToArray(), 0);

                cachedOffset = offset + 2;
                Buffer.BlockCopy(tableBuffer, cachedOffset, uint32Buffer, 0, uint32Buffer.Length);
                plcTable.HeaderCheckSum = BitConverter.ToUInt32(uint32Buffer.Reverse().ToArray(), 0);

                cachedOffset = offset + 6;
                Buffer.BlockCopy(tableBuffer, cachedOffset, uint32Buffer, 0, uint32Buffer.Length);
                plcTable.RawDataCheckSum = BitConverter.ToUInt32(uint32Buffer.Reverse().ToArray(), 0);

                byte[] charBuff = new byte[32];
                cachedOffset = offset + 10;
                Buffer.BlockCopy(tableBuffer, cachedOffset, charBuff, 0, charBuff.Length);
                // Trailing NUL padding is trimmed so the name can equal the encoder's
                // IdentifierName.
                plcTable.ECamName = System.Text.Encoding.UTF8.GetString(charBuff).TrimEnd('\0');
                eCamVarTableList.Add(plcTable);

                offset = offset + 42;
            }
            return eCamVarTableList;
        }
    }

    /// <summary>
    /// One decoded table row. CreateDownloadDataBuffers compares its name, id and checksums with
    /// those of a freshly encoded local ECam.
    /// </summary>
    internal class ECamVarTable
    {
        internal ECamVarTable()
        {
        }
        public uint HeaderCheckSum { get; set; }

        public uint RawDataCheckSum { get; set; }

        public string ECamName { get; set; }

        public int ECamId { get; set; }
    }

}
