/*
 * Serializes a list of cam data buffers into the AS cam table format: a 14-byte header followed by
 * one 38-byte item per cam. Each item holds the cam id, its raw-data checksum and its identifier
 * name. The header holds the header length, item count, item size, a checksum over those six bytes
 * and a checksum over the whole item area. Numbers are reversed after BitConverter, which gives
 * big-endian bytes on a little-endian host.
 */
namespace PelreLin.Plc.AS.Motion.ECam.Model.FileManager
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using SolsaVel.Common.Utility.Extension;
    using PelreLin.Component.Common.Utils;
    using PelreLin.Component.Motion.ECam.Model.CommunicationStruct;

    internal static class ECamASTableEncoder
    {
        internal static ECamTableBuffer CreateTableBuffer(List<ECamDataBuffer> camBufferList)
        {
            byte[] tmpArray = null;
            // The item area is sized before anything is written; an empty list gives zero items
            // and a result made only of the 14-byte header.
            int tableLen = (int)ECamTableItemAS.ItemEnd * camBufferList.Count;
            byte[] tableDataArray = new byte[tableLen];
            int DataIndex = 0;
            foreach (var camBuffer in camBufferList)
            {
                // The id is cast to ushort, so only its low 16 bits are written.
                tmpArray = BitConverter.GetBytes((ushort)camBuffer.Id).Reverse().ToArray();
                Buffer.BlockCopy(tmpArray, 0, tableDataArray, (0 + DataIndex), tmpArray.Length);
                tmpArray = BitConverter.GetBytes(camBuffer.RawDataCheckSum).Reverse().ToArray();
                Buffer.BlockCopy(tmpArray, 0, tableDataArray, (2 + DataIndex), tmpArray.Length);
                // The name is requested at 32 bytes (ItemEnd minus Identifier) to match its slot
                // at offset 6.
                tmpArray = camBuffer.IdentifierName.ConvertToUtf8Bytes((int)ECamTableItemAS.ItemEnd - (int)ECamTableItemAS.Identifier, false);
                Buffer.BlockCopy(tmpArray, 0, tableDataArray, (6 + DataIndex), tmpArray.Length);

                //每个Item大小为38bytes
                DataIndex += (int)ECamTableItemAS.ItemEnd;
            }

            byte[] tableBytes = new byte[14 + tableLen];
            tmpArray = BitConverter.GetBytes((ushort)14).Reverse().ToArray();
            Buffer.BlockCopy(tmpArray, 0, tableBytes, 0, tmpArray.Length);
            tmpArray = BitConverter.GetBytes((ushort)camBufferList.Count).Reverse().ToArray();
            Buffer.BlockCopy(tmpArray, 0, tableBytes, 2, tmpArray.Length);
            tmpArray = BitConverter.GetBytes((ushort)ECamTableItemAS.ItemEnd).Reverse().ToArray();
            Buffer.BlockCopy(tmpArray, 0, tableBytes, 4, tmpArray.Length);
            byte[] sliceArray = new byte[6];
            Buffer.BlockCopy(tableBytes, 0, sliceArray, 0, sliceArray.Length);
            // This checksum covers only the first six header bytes, so it can only be computed
            // after the length, count and item size have been written.
            tmpArray = BitConverter.GetBytes(CheckSum.ToUint(sliceArray, 2, false)).Reverse().ToArray();
            Buffer.BlockCopy(tmpArray, 0, tableBytes, 6, tmpArray.Length);
            tmpArray = BitConverter.GetBytes(CheckSum.ToUint(tableDataArray, 2, false)).Reverse().ToArray();
            Buffer.BlockCopy(tmpArray, 0, tableBytes, 10, tmpArray.Length);
            //复制表数据
            Buffer.BlockCopy(tableDataArray, 0, tableBytes, 14, tableDataArray.Length);

            return new ECamTableBuffer()
            {
                CommBuffer = tableBytes,
            };
        }
    }
}
