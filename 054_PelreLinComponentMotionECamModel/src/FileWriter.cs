/*
 * Turns the ECamManager's content into .ecam file bytes and into XML text. CreateFileData lays out
 * the header, the GZip of the UTF-8 XML, and then the table and comm buffers produced by the
 * subclass. It sets the header's sizes and addresses so that each section starts where the
 * previous one ends. The XML comes from CreateSourceCodeXml, which fills a
 * SourceCodeXmlFormatWriter with the shared properties and one element per cam.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using SolsaVel.Common.Utility.IO;
using PelreLin.Component.Common.Utils.Interface;

namespace PelreLin.Component.Motion.ECam.Model
{
    public abstract class FileWriter : IFileWriter
    {
        protected ECamManager _Manager;

        /// <summary>
        /// 指定的ECamManager寫入到CamBuffer。
        /// </summary>
        public FileWriter(ECamManager manager)
        {
            _Manager = manager;
        }

        /// <summary>
        /// 匯出 ECam 檔內容，包含EcamHeader、XML data(zip)、二進位Data。
        /// 塞進二進位的 1. 取得ECamHeader、2. 添加ECamHeader、3. 添加ECamData zipBuffer、4. 添加ECamData tableBuffer、5. 添加ECamData commBuffer。
        /// </summary>
        public virtual byte[] CreateFileData()
        {
            var list = new List<byte>();
            var ecamFileHeader = new ECamFileHeader();
            // Version 200 together with the default dup-file flag of 0 sends FileReader down the
            // XML path, although the table and comm buffers are still written.
            ecamFileHeader.FileVersion = 200;

            string srcCode = GetSourceCodeXmlToString();
            var zipBuf = SolsaVel.Common.Utility.IO.ZipUtility.GZip(Encoding.UTF8.GetBytes(srcCode));

            var ecamDataDutBuffer = CreateDutData();

            var ecamTableBuf = CreateDutTableData();

            ecamFileHeader.ZipFileSize = (uint)(zipBuf.Length);
            // Offsets follow the 256-byte header: with a 1000-byte zip, a 40-byte table and a
            // 60-byte comm buffer, the zip starts at 256, the table at 1256 and the comm buffer at
            // 1296, and the file is 1356 bytes long.
            ecamFileHeader.ZipFileBeginAddress = (uint)(ecamFileHeader.GetByteLength());
            ecamFileHeader.TableBufSize = (uint)(ecamTableBuf.Count);
            ecamFileHeader.TableBufBeginAddress = ecamFileHeader.ZipFileBeginAddress + ecamFileHeader.ZipFileSize;
            ecamFileHeader.CommBufSize = (uint)(ecamDataDutBuffer.Count);
            ecamFileHeader.CommBufBeginAddress = ecamFileHeader.TableBufBeginAddress + ecamFileHeader.TableBufSize;

            // The header is serialized only after all sizes and addresses are set, and the
            // sections are appended in the same order the addresses assume.
            list.AddRange(ecamFileHeader.ToByteArray());
            list.AddRange(zipBuf);
            list.AddRange(ecamTableBuf.ToArray());
            list.AddRange(ecamDataDutBuffer.ToArray());

            return (list.ToArray());
        }

        protected abstract List<byte> CreateDutData();

        protected abstract List<byte> CreateDutTableData();

        /// <summary>
        /// The document holds only the root element, so the text begins with its tag and carries no
        /// XML declaration, which is the form IsECamSettingXmlFormat accepts.
        /// </summary>
        public virtual string GetSourceCodeXmlToString()
        {
            var sourceCodeXmlWriter = new SourceCodeXmlFormatWriter();
            CreateSourceCodeXml(sourceCodeXmlWriter);
            var stringWriter = new StringWriter();
            var xmlWriter = new XmlTextWriter(stringWriter);

            sourceCodeXmlWriter.GetXmlDocument().WriteContentTo(xmlWriter);

            return stringWriter.ToString();
        }

        /// <summary>
        /// Fills the writer with version, profile, device name and properties, but adds no cams.
        /// </summary>
        public void GetCopyDataFormat(SourceCodeXmlFormatWriter sourceCodeWriter)
        {
            DoCreateSourceCodeDefaultContent(sourceCodeWriter);
        }

        protected virtual void CreateSourceCodeXml(SourceCodeXmlFormatWriter sourceCodeWriter)
        {
            var manager = _Manager;
            DoCreateSourceCodeDefaultContent(sourceCodeWriter);
            var poolElement = sourceCodeWriter.GetECamDataPoolNode();
            // The count is written as text before the cam elements are appended, and each cam must
            // be an ECamData or the cast throws.
            sourceCodeWriter.SetECamNumber(manager.GetECamDatas().Count().ToString());
            foreach (var ecam in manager.GetECamDatas())
            {
                var camElement = ((ECamData)ecam).ToXmlElement(sourceCodeWriter.GetXmlDocument());
                poolElement.AppendChild(camElement);
            }
        }

        protected virtual void DoCreateSourceCodeDefaultContent(SourceCodeXmlFormatWriter sourceCodeWriter)
        {
            var manager = _Manager;
            var properties = manager.Properties as ECamProperties;
            ECamFileHeader ecamFileHearder = new ECamFileHeader();
            // The version comes from a new header, so it is always that header's default of 200.
            sourceCodeWriter.SetSourceCodeVersion(ecamFileHearder.FileVersion.ToString());
            sourceCodeWriter.SetDeviceProfile(_Manager.Profile.ToString());
            sourceCodeWriter.SetDeviceName(properties.DeviceName);
            var xmlSourceProp = sourceCodeWriter.GetPropertiesNode();
            var xmlElementProp = properties.ToXmlElement(sourceCodeWriter.GetXmlDocument());
            xmlSourceProp.AppendChild(xmlElementProp);
        }
    }
}
