/*
 * Serializes the ECam buffers into the table kept on the PLC, in the layout ECamDVPTableDecoder
 * reads. The entries are laid out first in their own area so a CRC32 can be taken over them. The
 * 14-byte header is built next, and the entries are copied in after it. Multi-byte fields are
 * byte-reversed, which gives big-endian on a little-endian host.
 */
using System;
using System.Text;
using PelreLin.Component.Common.Utils;
using System.Linq;
using PelreLin.Component.Motion.ECam.Model.CommunicationStruct;
using PelreLin.Component.Motion.ECam.Model;
using System.Collections.Generic;
using System.Windows;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Common.Utility.Extension;

namespace PelreLin.Plc.DVP.Motion.ECam.Model.FileManager
{
    internal static class ECamDVPTableEncoder
    {
        internal static ECamTableBuffer CreateTableBuffer(List<ECamDataBuffer> camBufferList)
        {

            byte[] oneEntry = null;
            // Each entry takes 42 bytes: id 2, header CRC 4, raw data CRC 4 and name 32. Two ECams
            // give 84 bytes of entries and a 98-byte table; an empty list gives only the 14-byte
            // header.
            int fisrEntryBufferLength = 42 * camBufferList.Count;
            byte[] fisrEntryBuffer = new byte[fisrEntryBufferLength];
            var offset = 0;
            foreach (var camBuffObj in camBufferList)
            {
                //convert id
                oneEntry = BitConverter.GetBytes((UInt16)camBuffObj.Id).Reverse().ToArray();
                Buffer.BlockCopy(oneEntry, 0, fisrEntryBuffer, offset, oneEntry.Length);

                //convert headerChecksum
                oneEntry = BitConverter.GetBytes(camBuffObj.HeaderCheckSum).Reverse().ToArray();
                Buffer.BlockCopy(oneEntry, 0, fisrEntryBuffer, 2 + offset, oneEntry.Length);


                //convert raw data checksum
                oneEntry = BitConverter.GetBytes(camBuffObj.RawDataCheckSum).Reverse().ToArray();
                Buffer.BlockCopy(oneEntry, 0, fisrEntryBuffer, 6 + offset, oneEntry.Length);

                // The name fills the fixed 32-byte slot at offset 10 of the entry.
                oneEntry = camBuffObj.IdentifierName.ConvertToUtf8Bytes(32, false);
                Buffer.BlockCopy(oneEntry, 0, fisrEntryBuffer, 10 + offset, oneEntry.Length);
                offset = offset + 42;
            }

            // Header layout: length 14 at offset 0, entry count at 2 and entry size 42 at 4. The
            // CRC32 of bytes 0 to 5 goes at 6, and the CRC32 of the entry area at 10.
            var fullLength = fisrEntryBufferLength + 14;
            byte[] fullBuffer = new byte[fullLength];
            oneEntry = BitConverter.GetBytes((UInt16)(14)).Reverse().ToArray();
            Buffer.BlockCopy(oneEntry, 0, fullBuffer, 0, oneEntry.Length);
            oneEntry = BitConverter.GetBytes((UInt16)(camBufferList.Count)).Reverse().ToArray();
            Buffer.BlockCopy(oneEntry, 0, fullBuffer, 2, oneEntry.Length);
            oneEntry = BitConverter.GetBytes((UInt16)(42)).Reverse().ToArray();
            Buffer.BlockCopy(oneEntry, 0, fullBuffer, 4, oneEntry.Length);

            // The first CRC covers only the three size fields, so it is taken after they are
            // written and before anything else is placed.
            var tmpBuffer = new byte[6];
            Buffer.BlockCopy(fullBuffer, 0, tmpBuffer, 0, tmpBuffer.Length);

            oneEntry = BitConverter.GetBytes(CheckSum.GetCrc32(tmpBuffer)).Reverse().ToArray();
            Buffer.BlockCopy(oneEntry, 0, fullBuffer, 6, oneEntry.Length);

            oneEntry = BitConverter.GetBytes(CheckSum.GetCrc32(fisrEntryBuffer)).Reverse().ToArray();
            Buffer.BlockCopy(oneEntry, 0, fullBuffer, 10, oneEntry.Length);

            Buffer.BlockCopy(fisrEntryBuffer, 0, fullBuffer, 14, fisrEntryBuffer.Length);
            var tableCommObj = new ECamTableBuffer { CommBuffer = fullBuffer };
            return tableCommObj;
        }
    }
}
