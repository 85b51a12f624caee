/*
 * Parses the cam table read from the device into one ECamVarTableC2000 per entry, holding the id
 * and the two checksums used to detect changed cams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.Component.Common.MultiLangMsg;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{

    internal static class ECamC2000TableDecoder
    {
        internal static List<ECamVarTableC2000> RestoreTableBuffer(byte[] tableBuffer)
        {
            // A null buffer yields null rather than an empty list, which callers handle with
            // null-conditional checks.
            if (tableBuffer == null) return null;
            var buffer = new byte[2];
            var intBuffer = new byte[4];
            var resultList = new List<ECamVarTableC2000>();
            var head = 2;
            Buffer.BlockCopy(tableBuffer, head, buffer, 0, buffer.Length);
            // Fields are byte-reversed relative to BitConverter's host order (big-endian on a
            // little-endian host), so each slice is reversed before conversion. The entry count
            // sits at offset 2.
            var count = BitConverter.ToUInt16(buffer.Reverse().ToArray(), 0);
            head = 14;
            var idx = 0;
            // Entries follow the 14-byte header, 10 bytes each: id (2), header checksum (4), raw
            // data checksum (4). The second entry starts at 24.
            const int dataStep = 4 + 4 + 2;
            for (var i = 0; i < count; i++)
            {
                var var = new ECamVarTableC2000();
                idx = head;
                Buffer.BlockCopy(tableBuffer, idx, buffer, 0, buffer.Length);
                var.ECamId = BitConverter.ToUInt16(buffer.Reverse().ToArray(), 0);
                idx = head + 2;
                Buffer.BlockCopy(tableBuffer, idx, intBuffer, 0, intBuffer.Length);
                var.HeaderCheckSum = BitConverter.ToUInt32(intBuffer.Reverse().ToArray(), 0);
                idx = head + 6;
                Buffer.BlockCopy(tableBuffer, idx, intBuffer, 0, intBuffer.Length);
                var.RawDataCheckSum = BitConverter.ToUInt32(intBuffer.Reverse().ToArray(), 0);
                resultList.Add(var);
                head += dataStep;
            }
            return resultList;
        }
    }
}
