using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;

namespace PelreLin.Plc.WJ.Motion.ECam.Model
{
    /// <summary>
    /// Builds the download buffer of one cam, laid out as ECamDataCommHeader says: a 4096-byte
    /// header (name, gzip XML source, checksums; numbers big-endian) and then 361 Int32 slave
    /// positions, one per degree. The checksums are kept on the cam for the cam table.
    /// </summary>
    class ECamDataWJCommEncoder
    {
        private readonly ECamDataWJ _EcamData;

        internal ECamDataWJCommEncoder(ECamDataWJ ecamData)
        {
            _EcamData = ecamData;
        }

        internal byte[] CreateCommunicationDataFromObject()
        {
            byte[] rawData = CreateRawData();
            byte[] buffer = new byte[(int)ECamDataCommHeader.RawDataBegin + rawData.Length];

            Put(buffer, ECamDataCommHeader.DataLength, BitConverter.GetBytes((uint)rawData.Length).Reverse().ToArray());
            Put(buffer, ECamDataCommHeader.SymbolName, _EcamData.IdentifierName.RString.ConvertToUtf8Bytes(32, false));

            var xmlDoc = new XmlDocument();
            xmlDoc.AppendChild(_EcamData.ToXmlElement(xmlDoc));
            var sw = new StringWriter();
            xmlDoc.WriteTo(new XmlTextWriter(sw));
            byte[] zip = ZipUtility.GZip(Encoding.UTF8.GetBytes(sw.ToString()));
            int room = ECamDataCommHeader.SourceCodeZipMethod - ECamDataCommHeader.SourceCodeBegin;
            if (zip.Length > room)
            {
                throw new Exception("ECam source code exceeds " + room + " bytes.");
            }
            Put(buffer, ECamDataCommHeader.SourceCodeLength, BitConverter.GetBytes((uint)zip.Length).Reverse().ToArray());
            Put(buffer, ECamDataCommHeader.SourceCodeBegin, zip);
            buffer[(int)ECamDataCommHeader.SourceCodeZipMethod] = 1;

            byte[] header = new byte[(int)ECamDataCommHeader.HeaderCheckSum];
            Buffer.BlockCopy(buffer, 0, header, 0, header.Length);
            _EcamData.HeaderCheckSum = CheckSum.GetCrc32(header);
            _EcamData.RawDataCheck = CheckSum.GetCrc32(rawData);
            Put(buffer, ECamDataCommHeader.HeaderCheckSum, BitConverter.GetBytes(_EcamData.HeaderCheckSum).Reverse().ToArray());
            Put(buffer, ECamDataCommHeader.RawDataCheckSum, BitConverter.GetBytes(_EcamData.RawDataCheck).Reverse().ToArray());
            Put(buffer, ECamDataCommHeader.RawDataBegin, rawData);
            return buffer;
        }

        private static void Put(byte[] buffer, ECamDataCommHeader offset, byte[] data)
        {
            Buffer.BlockCopy(data, 0, buffer, (int)offset, data.Length);
        }

        private byte[] CreateRawData()
        {
            var raw = new List<byte>();
            foreach (var point in CurveCreator.GeneratePointsEquallySpace(_EcamData.ControlPointManager.NodeControlPointList, 361u))
            {
                raw.AddRange(BitConverter.GetBytes(Convert.ToInt32(Math.Floor(point.Y))).Reverse());
            }
            return raw.ToArray();
        }
    }
}
