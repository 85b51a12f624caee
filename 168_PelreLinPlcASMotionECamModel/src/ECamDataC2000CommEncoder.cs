/*
 * Turns one ECamDataC2000 into the buffer sent to the device. The buffer is a 22-byte header with
 * id, data offset, data length and two CRC32 checksums, followed by each control point's slave
 * position as a 4-byte integer. The checksums are also set on the ECamDataBuffer, so
 * ECamAPIFuncObjectC2000 can compare them with the device table.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.CommunicationStruct;
using System.Linq;
using System.Collections.Generic;
using System;
using PelreLin.Component.Common.MultiLangMsg;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    internal class ECamDataC2000CommEncoder
    {
        private ECamDataC2000 _EcamData;

        internal ECamDataC2000CommEncoder(ECamDataC2000 ecamData)
        {
            _EcamData = ecamData;
        }

        internal ECamDataBuffer CreateCommunicationDataFromObject()
        {
            var ecamData = _EcamData;
            var rawData = CreateRawData();
            // Header fields, all byte-reversed: size 22 at 0, id at 4, data offset 22 at 6, data
            // byte count at 10, header CRC at 14, raw CRC at 18. Six points give 24 data bytes and
            // a 46-byte buffer.
            var dataLength = 22 + rawData.Length;
            byte[] ary = null;
            var buffer = new byte[dataLength];
            ary = BitConverter.GetBytes(22).Reverse().ToArray();
            Buffer.BlockCopy(ary, 0, buffer, 0, ary.Length);
            ary = BitConverter.GetBytes((short)ecamData.Id.Value).Reverse().ToArray();
            Buffer.BlockCopy(ary, 0, buffer, 4, ary.Length);
            ary = BitConverter.GetBytes(22).Reverse().ToArray();
            Buffer.BlockCopy(ary, 0, buffer, 6, ary.Length);
            ary = BitConverter.GetBytes(rawData.Length).Reverse().ToArray();
            Buffer.BlockCopy(ary, 0, buffer, 10, ary.Length);
            // The header CRC covers bytes 0–13 only, so it is taken before offsets 14–21 are
            // written.
            var ary2 = new byte[14];
            Buffer.BlockCopy(buffer, 0, ary2, 0, ary2.Length);
            var headerCheckSum = CheckSum.GetCrc32(ary2);
            ary = BitConverter.GetBytes(headerCheckSum).Reverse().ToArray();
            Buffer.BlockCopy(ary, 0, buffer, 14, ary.Length);
            var rawDataCheckSum = CheckSum.GetCrc32(rawData);
            ary = BitConverter.GetBytes(rawDataCheckSum).Reverse().ToArray();
            Buffer.BlockCopy(ary, 0, buffer, 18, ary.Length);
            Buffer.BlockCopy(rawData, 0, buffer, 22, rawData.Length);
            return new ECamDataBuffer(ecamData)
            {
                CommBuffer = buffer,
                HeaderCheckSum = headerCheckSum,
                RawDataCheckSum = rawDataCheckSum,
            };
        }

        internal byte[] CreateRawData()
        {
            var ecamData = _EcamData;
            var resultList = new List<byte>();
            byte[] currentAry;
            foreach (var cp in ecamData.ControlPointManager.NodeControlPointList)
            {
                // Slave positions are cast to int and written in host order without reversing, as
                // ECamDataC2000CommDecoder reads them. Master positions are not sent.
                var ary = (int)cp.ControlPoint.SlavePosition;
                currentAry = BitConverter.GetBytes(ary);
                resultList.AddRange(currentAry);
            }
            return resultList.ToArray();
        }
    }
}
