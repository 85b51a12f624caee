/*
 * Rebuilds an ECamDataDVP from one buffer uploaded from the PLC, using the layout
 * ECamDataDVPCommEncoder writes: payload length at 36, payload from 40 and a format flag at 1064.
 * Flag 1 means GZip of the profile XML, which is loaded through FromXmlElement. Flag 0 means a
 * ZipBuilderCodec block of ISP-style INI text, which FileReaderDVP restores without forcing.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.CommunicationStruct;
using SolsaVel.Common.Utility.IO;
using System;
using System.Linq;
using System.Text;
using System.Xml;

namespace PelreLin.Plc.DVP.Motion.ECam.Model.FileManager
{
    class ECamDataDVPCommDecoder
    {
        private ECamDataDVP _EcamData;
        public ECamDataDVPCommDecoder(ECamDataDVP ecamData)
        {
            _EcamData = ecamData;
        }
        internal void RestoreCommunicationDataToObject(byte[] commData)
        {
            var ecamData = _EcamData;
            var tmpBuffer = new byte[4];
            Buffer.BlockCopy(commData, 36, tmpBuffer, 0, tmpBuffer.Length);
            var length = BitConverter.ToUInt32(tmpBuffer.Reverse().ToArray(), 0);
            // Rejects a declared length that is longer than the bytes after offset 40; for
            // example, a 1500-byte buffer allows at most 1460.
            if (length > commData.Length - 40)
            {
                throw new ArgumentOutOfRangeException(nameof(commData));
            }
            byte[] dataBuffer = new byte[length];
            Buffer.BlockCopy(commData, 40, dataBuffer, 0, dataBuffer.Length);
            bool isZip = commData[1064] == 1;

            if (isZip)
            {
                var unZipBuffer = ZipUtility.UnGZip(dataBuffer);
                var xmlStr = Encoding.UTF8.GetString(unZipBuffer);
                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlStr);
                var xml = xmlDoc.DocumentElement;

                ecamData.FromXmlElement(xml);
                return;
            }
            else if (commData[1064] == 0)
            {
                var uncompressBuffer = ZipBuilderCodec.Decode(dataBuffer);
                if (uncompressBuffer != null)
                {
                    var sourceCodeStr = Encoding.ASCII.GetString(uncompressBuffer);
                    RestoreDataFromSourceCodeIniFormat(sourceCodeStr);
                }
            }
        }

        /// <summary>
        /// Only the first ECam node parsed from the text is applied.
        /// </summary>
        private void RestoreDataFromSourceCodeIniFormat(string iniData)
        {
            var root = new IspEcamFormatFileParser().Create(iniData);
            var node = root.GetECamNodes().FirstOrDefault();
            FileReaderDVP fileReader = new FileReaderDVP(_EcamData.SuperManager as ECamManagerDVP);
            fileReader.ResotreECamData(_EcamData, node, isForceRestore: false);
        }
    }
}
