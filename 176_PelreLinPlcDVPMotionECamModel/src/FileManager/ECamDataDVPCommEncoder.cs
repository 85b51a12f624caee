/*
 * Serializes an ECamDataDVP into the buffer downloaded to the PLC: a fixed 1092-byte header
 * followed by the sampled cam positions. The header holds the raw data length, the 32-byte name,
 * the GZip of the profile XML and a format flag. It also holds CRC32s of the header part and of
 * the raw data. CreateDownloadDataBuffers compares these checksums with the PLC table, and the
 * table encoder records them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.CommunicationStruct;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;

namespace PelreLin.Plc.DVP.Motion.ECam.Model.FileManager
{
    class ECamDataDVPCommEncoder
    {
        private ECamDataDVP _EcamData;

        internal ECamDataDVPCommEncoder(ECamDataDVP ecamData)
        {
            _EcamData = ecamData;
        }

        internal ECamDataBuffer CreateCommunicationDataFromObject()
        {
            var ecamData = _EcamData;
            byte[] oneFieldBuff = null;
            // Raw data is built first because its length goes at offset 0 and sets the total size;
            // for example, 1444 bytes of raw data give a 2536-byte buffer.
            byte[] rawDataBuff = CreateRawData();

            var fullLength = 1092 + rawDataBuff.Length;
            byte[] fullCommBuffer = null;
            fullCommBuffer = new byte[fullLength];

            //rawData length
            oneFieldBuff = BitConverter.GetBytes((UInt32)(rawDataBuff.Length)).Reverse().ToArray();
            Buffer.BlockCopy(oneFieldBuff, 0, fullCommBuffer, 0, oneFieldBuff.Length);
            //1. set name
            oneFieldBuff = ecamData.IdentifierName.RString.ConvertToUtf8Bytes(32, false);
            Buffer.BlockCopy(oneFieldBuff, 0, fullCommBuffer, 4, oneFieldBuff.Length);

            //2. set zipdata
            var xmlDoc = new XmlDocument();
            var xml = ecamData.ToXmlElement(xmlDoc);
            xmlDoc.AppendChild(xml);
            var sw = new StringWriter();
            var xtw = new XmlTextWriter(sw);
            xmlDoc.WriteTo(xtw);
            var xmlStr = sw.ToString();
            var zipBuff = ZipUtility.GZip(Encoding.UTF8.GetBytes(xmlStr));
            // The compressed XML must fit the 1024 bytes between offset 40 and the flag at 1064,
            // or the whole call throws.
            if (zipBuff.Length > 1064 - 40)
                throw new InvalidOperationException("Compressed profile data exceeds the 1024-byte zip field.");
            oneFieldBuff = BitConverter.GetBytes((UInt32)zipBuff.Length).Reverse().ToArray();
            Buffer.BlockCopy(oneFieldBuff, 0, fullCommBuffer, 36, oneFieldBuff.Length);
            Buffer.BlockCopy(zipBuff, 0, fullCommBuffer, 40, zipBuff.Length);

            //3 . zip
            fullCommBuffer[1064] = 1;

            //4. header checksum
            var headerBuff = new byte[40 + zipBuff.Length];
            Buffer.BlockCopy(fullCommBuffer, 0, headerBuff, 0, headerBuff.Length);
            var headerChecksum = CheckSum.GetCrc32(headerBuff);
            oneFieldBuff = BitConverter.GetBytes(headerChecksum).Reverse().ToArray();
            Buffer.BlockCopy(oneFieldBuff, 0, fullCommBuffer, 1084, oneFieldBuff.Length);

            //5. raw data checksum
            var rawDataChecksum = CheckSum.GetCrc32(rawDataBuff);
            oneFieldBuff = BitConverter.GetBytes(rawDataChecksum).Reverse().ToArray();
            Buffer.BlockCopy(oneFieldBuff, 0, fullCommBuffer, 1088, oneFieldBuff.Length);

            //6. raw data
            Buffer.BlockCopy(rawDataBuff, 0, fullCommBuffer, 1092, rawDataBuff.Length);

            return new ECamDataBuffer(ecamData) { CommBuffer = fullCommBuffer, HeaderCheckSum = headerChecksum, RawDataCheckSum = rawDataChecksum };

        }

        /// <summary>
        /// Samples the control-point curve through CurveCreator with 361u. Each sample's Y is
        /// floored to Int32 and stored in host byte order, unlike the reversed header fields; Y =
        /// 12.7 gives 12 and Y = -0.5 gives -1.
        /// </summary>
        internal byte[] CreateRawData()
        {
            ECamDataDVP ecamData = _EcamData;
            var rawDataList = new List<byte>();
            var pointList = CurveCreator.GeneratePointsEquallySpace(ecamData.ControlPointManager.NodeControlPointList, 361u);
            foreach (var point in pointList)
            {
                var position = Convert.ToInt32(Math.Floor(point.Y));
                rawDataList.AddRange(BitConverter.GetBytes(position));
            }
            return rawDataList.ToArray();
        }
    }
}
