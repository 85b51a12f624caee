/*
 * Produces the saved axis file: a 256-byte AxisFileHeader, then the gzipped source-code XML of
 * every axis in the pool, then an optional communication buffer. Subclasses supply the information
 * part of the XML through DoCreateSourceCodeDefaultContent, which is used both by the full file
 * and by the copy format.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.Axis.Model;
using SolsaVel.Common.Utility.IO;
using System.IO.Compression;

namespace PelreLin.Component.Motion.Axis.Model.FileManager
{
    public abstract class FileWriter : IFileWriter
    {
        protected AxisPoolManager _Manager;
        public FileWriter(AxisPoolManager manager)
        {
            _Manager = manager;
        }


        /// <summary>
        /// Layout example: with a 1000-byte zip and a 40-byte buffer, the zip starts at offset 256,
        /// the communication block starts at 1256, and CommBufSize is 48 (8 bytes of prefix,
        /// checksum and length plus the 40 bytes of buffer).
        /// </summary>
        public virtual byte[] CreateFileData()
        {
            List<byte> bFileData = new List<byte>();
            AxisFileHeader axisFileHeader = new AxisFileHeader();
            string sXml = this.GetSourceCodeXmlToString();
            byte[] zipArray = ZipUtility.GZip(Encoding.UTF8.GetBytes(sXml));
            byte[] buffer = _Manager is ICommunicationData ? (_Manager as ICommunicationData).CreateCommunicationDataFromObject() : null;
            List<byte> bCommBuffer = new List<byte>();

            // Managers without communication data leave the block empty, so CommBufSize is 0 and
            // nothing follows the zip.
            if (buffer != null)
            {
                // The block holds two fixed bytes, a 2-byte checksum and a 4-byte length, then the
                // raw buffer. The checksum and length are each reversed from BitConverter's order,
                // so on a little-endian machine they are stored big-endian.
                bCommBuffer.AddRange(new List<byte>() { 0x01, 0x03 });

                UInt16 csArray = CheckSum.To2ByteUShort(buffer);
                bCommBuffer.AddRange(BitConverter.GetBytes(csArray).Reverse());

                Int32 length = buffer.Length;
                bCommBuffer.AddRange(BitConverter.GetBytes(length).Reverse());
                bCommBuffer.AddRange(buffer);
            }

            axisFileHeader.ZipFileSize = (uint)zipArray.Length;
            // The offsets must be set before ToByteArray, because the header is serialized with
            // them; the header's length does not depend on their values.
            axisFileHeader.ZipFileBeginAddress = (uint)axisFileHeader.GetByteLength();
            axisFileHeader.CommBufSize = (uint)bCommBuffer.Count;
            axisFileHeader.CommBufBeginAddress = axisFileHeader.ZipFileBeginAddress + axisFileHeader.ZipFileSize;

            bFileData.AddRange(axisFileHeader.ToByteArray());
            bFileData.AddRange(zipArray);
            bFileData.AddRange(bCommBuffer.ToArray());
            return bFileData.ToArray();
        }

        public virtual string GetSourceCodeXmlToString()
        {
            // Create source code xml
            SourceCodeXmlFormatWriter formatWriter = new SourceCodeXmlFormatWriter();
            CreateSourceCodeXml(formatWriter);

            //Translate XmlDoc to String
            StringWriter sw = new StringWriter();
            XmlTextWriter xw = new XmlTextWriter(sw);
            formatWriter.GetXmlDocument().WriteContentTo(xw);
            return sw.ToString();
        }

        /// <summary>
        /// Writes only the default content, without the axis pool entries or their count.
        /// </summary>
        public void GetCopyDataFormat(SourceCodeXmlFormatWriter sourceCodeWriter)
        {
            DoCreateSourceCodeDefaultContent(sourceCodeWriter);
        }


        protected virtual void CreateSourceCodeXml(SourceCodeXmlFormatWriter sourceCodeWriter)
        {
            var mgr = _Manager;

            DoCreateSourceCodeDefaultContent(sourceCodeWriter);

            XmlElement poolNode = sourceCodeWriter.GetPoolNode();
            sourceCodeWriter.SetNumber(mgr.GetAxes().Count().ToString());

            // Each axis must be an AxisSetting, because the result of the cast is used directly.
            foreach (IAxisSetting axis in mgr.GetAxes())
            {
                XmlElement axisSourceNode = (axis as AxisSetting).ToXmlElement(sourceCodeWriter.GetXmlDocument());
                poolNode.AppendChild(axisSourceNode);
            }
        }

        protected abstract void DoCreateSourceCodeDefaultContent(SourceCodeXmlFormatWriter sourceCodeWriter);
    }
}
