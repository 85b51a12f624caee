/*
 * Serializes one ECamDataAS into byte buffers for transfer. It builds a full cam record of a
 * 54-byte header followed by the slave positions of the control points. It also builds a servo
 * download record, which puts servo settings in front of a trimmed cam record, and a fixed 38-byte
 * servo upload request. The cam is captured in the constructor and read again on each call, so
 * every buffer reflects the cam's state at call time. The record builders call CreateRawData
 * first, because the header stores the raw data length and its checksum.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.CommunicationStruct;
using SolsaVel.Common.Utility.Extension;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    /// <summary>
    /// The ECamData Communication Encoder / Decoder.
    /// </summary>
    internal class ECamDataASCommEncoder
    {
        #region Fields

        /// <summary>
        /// Cam whose id, name, control points and transfer settings feed every buffer built here.
        /// </summary>
        private ECamDataAS _EcamData;
        #endregion

        #region Constructor

        internal ECamDataASCommEncoder(ECamDataAS ecamData)
        {
            _EcamData = ecamData;
        }
        #endregion

        #region Methods

        internal ECamDataBuffer CreateCommunicationDataFromObject()
        {
            var cam = _EcamData;
            var rawDataBuffer = CreateRawData();

            // The header is fixed at 54 bytes; for example, three control points give 12 raw bytes
            // and a 66-byte buffer.
            var datalen = 54 + rawDataBuffer.Length;

            byte[] intTemp = null;
            var commBuffer = new byte[datalen];

            // Multi-byte header fields are written through BitConverter and then reversed, which
            // puts them in big-endian order on a little-endian host; the header size 54 goes to
            // offset 0 and again to offset 38.
            intTemp = BitConverter.GetBytes(54).Reverse().ToArray();
            Buffer.BlockCopy(intTemp, 0, commBuffer, 0, intTemp.Length);

            // The id is cut to a 2-byte short at offsets 4 and 5; the name bytes then start at
            // offset 6 and run up to offset 38.
            intTemp = BitConverter.GetBytes((short)_EcamData.Id.Value).Reverse().ToArray();
            Buffer.BlockCopy(intTemp, 0, commBuffer, 4, intTemp.Length);

            intTemp = cam.IdentifierName.RString.ConvertToUtf8Bytes(32);
            Buffer.BlockCopy(intTemp, 0, commBuffer, 6, intTemp.Length);

            intTemp = BitConverter.GetBytes(54).Reverse().ToArray();
            Buffer.BlockCopy(intTemp, 0, commBuffer, 38, intTemp.Length);

            // Raw data length in bytes, four per control point, is stored at offset 42.
            intTemp = BitConverter.GetBytes(rawDataBuffer.Length).Reverse().ToArray();
            Buffer.BlockCopy(intTemp, 0, commBuffer, 42, intTemp.Length);

            // The header checksum covers only bytes 0 to 45, so every header field must be written
            // before it is taken; the checksum itself lands at offset 46 and is not part of the
            // sum.
            var camHeader = new byte[46];
            Buffer.BlockCopy(commBuffer, 0, camHeader, 0, camHeader.Length);
            uint headerChecksum = CheckSum.ToUint(camHeader, 2, false);
            intTemp = BitConverter.GetBytes(headerChecksum).Reverse().ToArray();
            Buffer.BlockCopy(intTemp, 0, commBuffer, 46, intTemp.Length);

            // The second checksum is taken over the raw data alone and stored at offset 50; both
            // checksums are also returned on the ECamDataBuffer for later table building.
            uint rawDataDummyBit = CheckSum.ToUint(rawDataBuffer, 2, false);
            intTemp = BitConverter.GetBytes(rawDataDummyBit).Reverse().ToArray();
            Buffer.BlockCopy(intTemp, 0, commBuffer, 50, intTemp.Length);

            // Raw slave data follows the header unchanged, from offset 54 to the end.
            Buffer.BlockCopy(rawDataBuffer, 0, commBuffer, 54, rawDataBuffer.Length);

            return new ECamDataBuffer(_EcamData)
            {
                CommBuffer = commBuffer,
                HeaderCheckSum = headerChecksum,
                RawDataCheckSum = rawDataDummyBit
            };
        }

        /// <summary>
        /// Uses the same layout as the parameterless overload, but encodes only the first count
        /// control points and returns a bare byte array without the checksum values.
        /// </summary>
        internal byte[] CreateCommunicationDataFromObject(int count)
        {
            var cam = _EcamData;
            var rawDataBuffer = CreateRawData(count);

            var datalen = 54 + rawDataBuffer.Length;

            byte[] intTemp = null;
            var commBuffer = new byte[datalen];

            intTemp = BitConverter.GetBytes(54).Reverse().ToArray();
            Buffer.BlockCopy(intTemp, 0, commBuffer, 0, intTemp.Length);

            intTemp = BitConverter.GetBytes((short)_EcamData.Id.Value).Reverse().ToArray();
            Buffer.BlockCopy(intTemp, 0, commBuffer, 4, intTemp.Length);

            intTemp = cam.IdentifierName.RString.ConvertToUtf8Bytes(32);
            Buffer.BlockCopy(intTemp, 0, commBuffer, 6, intTemp.Length);

            intTemp = BitConverter.GetBytes(54).Reverse().ToArray();
            Buffer.BlockCopy(intTemp, 0, commBuffer, 38, intTemp.Length);

            intTemp = BitConverter.GetBytes(rawDataBuffer.Length).Reverse().ToArray();
            Buffer.BlockCopy(intTemp, 0, commBuffer, 42, intTemp.Length);

            var camHeader = new byte[46];
            Buffer.BlockCopy(commBuffer, 0, camHeader, 0, camHeader.Length);

            intTemp = BitConverter.GetBytes(CheckSum.ToUint(camHeader, 2, false)).Reverse().ToArray();
            Buffer.BlockCopy(intTemp, 0, commBuffer, 46, intTemp.Length);

            intTemp = BitConverter.GetBytes(CheckSum.ToUint(rawDataBuffer, 2, false)).Reverse().ToArray();
            Buffer.BlockCopy(intTemp, 0, commBuffer, 50, intTemp.Length);

            Buffer.BlockCopy(rawDataBuffer, 0, commBuffer, 54, rawDataBuffer.Length);

            return commBuffer;
        }

        internal byte[] CreateRawData()
        {
            var cam = _EcamData;
            var rawData = new List<byte>();

            foreach (var cp in cam.ControlPointManager.NodeControlPointList)
            {
                // Each slave position is cast to int, which drops the fraction toward zero (12.7
                // becomes 12), and its four bytes are added in the host's native order, not
                // reversed like the header fields.
                int slavePosValue = (int)cp.ControlPoint.SlavePosition;
                rawData.AddRange(BitConverter.GetBytes(slavePosValue));
            }

            return rawData.ToArray();
        }

        internal byte[] CreateRawData(int count)
        {
            var cam = _EcamData;
            var rawData = new List<byte>();

            // Take stops at the end of the list, so a count larger than the point list encodes
            // every point.
            foreach (var cp in cam.ControlPointManager.NodeControlPointList.Take(count))
            {
                int slavePosValue = (int)cp.ControlPoint.SlavePosition;
                rawData.AddRange(BitConverter.GetBytes(slavePosValue));
            }

            return rawData.ToArray();
        }

        internal byte[] CreateServoDownloadCommunicationDataFromObject()
        {
            var transCfg = _EcamData.TransferConfig;
            // Encodes TransAreaNum + 1 points; for example, TransAreaNum 9 gives 10 points, 40 raw
            // bytes, a 94-byte cam record and a 98-byte result.
            byte[] ecamBuffer = CreateCommunicationDataFromObject((int)transCfg.TransAreaNum + 1);


            var datalen = 4 + ecamBuffer.Length;

            byte[] intTemp = null;
            var commBuffer = new byte[datalen];

            commBuffer = Enumerable.Repeat((byte)0, datalen).ToArray();


            // The four-byte prefix holds the ServoNum bytes at offset 0, then the start position
            // as a big-endian short at offsets 1 and 2, then the IsSyncToPLC flag as one byte at
            // offset 3.
            intTemp = BitConverter.GetBytes(transCfg.ServoNum);
            Buffer.BlockCopy(intTemp, 0, commBuffer, 0, intTemp.Length);

            intTemp = BitConverter.GetBytes((short)transCfg.ServoStartPos).Reverse().ToArray();
            Buffer.BlockCopy(intTemp, 0, commBuffer, 1, intTemp.Length);

            intTemp = BitConverter.GetBytes(transCfg.IsSyncToPLC);
            Buffer.BlockCopy(intTemp, 0, commBuffer, 3, intTemp.Length);

            // The cam record follows the prefix from offset 4.
            Buffer.BlockCopy(ecamBuffer, 0, commBuffer, 4, ecamBuffer.Length);

            return commBuffer;
        }

        internal byte[] CreateServoUploadCommunicationDataFromObject()
        {
            var cam = _EcamData;
            var transCfg = cam.TransferConfig;

            // The upload request carries settings and the name only, no control points: ServoNum
            // from offset 0, start position at 1–2 and area number at 3–4 (both big-endian
            // shorts), sync flag at 5, and the name from 6 to 37.
            var datalen = 38; // total length = 38

            byte[] intTemp = null;
            var commBuffer = new byte[datalen];

            commBuffer = Enumerable.Repeat((byte)0, datalen).ToArray();


            uint commbufferOffset = 0;

            // ServoNum
            commbufferOffset = 0;
            intTemp = BitConverter.GetBytes(transCfg.ServoNum);
            Buffer.BlockCopy(intTemp, 0, commBuffer, (int)commbufferOffset, intTemp.Length);

            // ServoStartPos
            commbufferOffset = 1;
            intTemp = BitConverter.GetBytes((short)transCfg.ServoStartPos).Reverse().ToArray();
            Buffer.BlockCopy(intTemp, 0, commBuffer, (int)commbufferOffset, intTemp.Length);

            // TransAreaNum
            commbufferOffset = 3;
            intTemp = BitConverter.GetBytes((short)transCfg.TransAreaNum).Reverse().ToArray();
            Buffer.BlockCopy(intTemp, 0, commBuffer, (int)commbufferOffset, intTemp.Length);

            // IsSyncToPLC
            commbufferOffset = 5;
            intTemp = BitConverter.GetBytes(transCfg.IsSyncToPLC);
            Buffer.BlockCopy(intTemp, 0, commBuffer, (int)commbufferOffset, intTemp.Length);

            // ECamName
            commbufferOffset = 6;
            intTemp = cam.IdentifierName.RString.ConvertToUtf8Bytes(32);
            Buffer.BlockCopy(intTemp, 0, commBuffer, (int)commbufferOffset, intTemp.Length);


            return commBuffer;
        }

        #endregion
    }
}
