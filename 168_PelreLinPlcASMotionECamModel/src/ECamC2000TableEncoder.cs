/*
 * Serialises encoded cam buffers into the cam table sent to the device. The table is a 14-byte
 * header followed by one 10-byte entry per cam with its id and checksums, in the layout
 * ECamC2000TableDecoder reads back.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model.CommunicationStruct;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    internal class ECamC2000TableEncoder
    {
        internal static ECamTableBuffer CreateTableBuffer(List<ECamDataBuffer> camBufferList)
        {
            byte[] ary = null;
            int tableStructSize = 4 + 4 + 2;
            int tableSize = tableStructSize * camBufferList.Count;
            var tableBuffer = new byte[tableSize];
            var idx = 0;
            foreach (var commObj in camBufferList)
            {
                // Ids are cut to 16 bits. Each field is byte-reversed from host order, as the
                // decoder expects.
                ary = BitConverter.GetBytes((UInt16)commObj.Id).Reverse().ToArray();
                Buffer.BlockCopy(ary, 0, tableBuffer, idx, ary.Length);
                ary = BitConverter.GetBytes(commObj.HeaderCheckSum).Reverse().ToArray();
                Buffer.BlockCopy(ary, 0, tableBuffer, 2 + idx, ary.Length);
                ary = BitConverter.GetBytes(commObj.RawDataCheckSum).Reverse().ToArray();
                Buffer.BlockCopy(ary, 0, tableBuffer, 6 + idx, ary.Length);
                idx += tableStructSize;
            }
            // Header: size 14 at 0, entry count at 2, entry size 10 at 4, CRC32 of bytes 0–5 at 6,
            // CRC32 of all entries at 10. Three cams give 30 entry bytes and a 44-byte buffer.
            var fullBuffer = new byte[14 + tableSize];
            ary = BitConverter.GetBytes((UInt16)14).Reverse().ToArray();
            Buffer.BlockCopy(ary, 0, fullBuffer, 0, ary.Length);
            ary = BitConverter.GetBytes((UInt16)camBufferList.Count).Reverse().ToArray();
            Buffer.BlockCopy(ary, 0, fullBuffer, 2, ary.Length);
            ary = BitConverter.GetBytes((UInt16)tableStructSize).Reverse().ToArray();
            Buffer.BlockCopy(ary, 0, fullBuffer, 4, ary.Length);
            // The header CRC covers only the three fields already written, so it must be computed
            // before the checksum fields are filled.
            var partcial = new byte[6];
            Buffer.BlockCopy(fullBuffer, 0, partcial, 0, partcial.Length);
            ary = BitConverter.GetBytes(CheckSum.GetCrc32(partcial)).Reverse().ToArray();
            Buffer.BlockCopy(ary, 0, fullBuffer, 6, ary.Length);
            ary = BitConverter.GetBytes(CheckSum.GetCrc32(tableBuffer)).Reverse().ToArray();
            Buffer.BlockCopy(ary, 0, fullBuffer, 10, ary.Length);
            Buffer.BlockCopy(tableBuffer, 0, fullBuffer, 14, tableBuffer.Length);
            return new ECamTableBuffer { CommBuffer = fullBuffer };
        }
    }
}
