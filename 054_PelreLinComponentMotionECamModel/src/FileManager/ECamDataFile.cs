/*
 * Packs one ECamData into a binary file image and reads such an image back into it. Export
 * serializes the cam to source text through the manager's Copy, gzips the UTF-8 bytes and puts an
 * ECamFileHeader in front that records where the compressed block starts and how long it is.
 * Import reverses this: it reads the header, bounds-checks and extracts the block, unzips it, and
 * checks the device profile. It then loads the first cam node into this same ECamData, either as a
 * new cam or over the current one.
 */
using SolsaVel.Common.Utility.IO;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model.CommunicationStruct;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.XPath;
using static PelreLin.Component.Motion.ECam.Model.ECamData;

namespace PelreLin.Component.Motion.ECam.Model.FileManager
{   
    internal class ECamDataFile
    {
        private ECamManager camMgr;
        private ECamData camPtr;
        
        internal ECamDataFile(ECamData ecamData)
        {
            camPtr = ecamData;
            camMgr = camPtr.SuperManager;
        }

        internal byte[] Export()
        {
            List<byte> fileByte = new List<byte>();
            ECamFileHeader header = new ECamFileHeader();

            // For a locked cam, IsExportXml is cleared only for the Copy call and is set to true
            // again right after it.
            if (camPtr.SecurityMgr.IsLock())
            {
                camPtr.SecurityMgr.IsExportXml = false;
            }

            string sourceCode = camMgr.Copy(new List<IECamData>() { camPtr });
                                       
            if (camPtr.SecurityMgr.IsLock())
            {
                camPtr.SecurityMgr.IsExportXml = true;
            }

            byte[] zipFileContent = ZipUtility.GZip(Encoding.UTF8.GetBytes(sourceCode));

            header.ZipFileSize = (uint)zipFileContent.Length;
            // The compressed block is written directly after the header, so its start offset is
            // the header's own byte length.
            header.ZipFileBeginAddress = (uint)header.GetByteLength();

            fileByte.AddRange(header.ToByteArray());
            fileByte.AddRange(zipFileContent);

            return fileByte.ToArray();
        }

        internal void Import(byte[] data, bool isAddNew = false)
        {
            ECamFileHeader header = new ECamFileHeader();
            header.FromByteArray(data);

            // The cast to long keeps the sum of the two uints from wrapping. For example, begin 16
            // and size 100 need at least 116 bytes of data.
            if ((long)header.ZipFileBeginAddress + header.ZipFileSize > data.Length)
                throw new ArgumentException("The compressed content lies outside the imported data.", nameof(data));

            byte[] zipFileContent = new byte[header.ZipFileSize];
            Buffer.BlockCopy(data, (int)header.ZipFileBeginAddress, zipFileContent, 0, (int)header.ZipFileSize);

            byte[] unCompressData = ZipUtility.UnGZip(zipFileContent);

            var reader = new SourceCodeXmlFormatReader(Encoding.UTF8.GetString(unCompressData));
            System.Xml.XmlElement ecamDataPoolNode = reader.GetECamDataPoolNode();
            // The file's device profile must match the manager's, or the import stops before any
            // cam field is changed.
            if (!camMgr.IsSameDeviceProfile(reader.GetDeviceProfile()))
                throw new PLCTypeNotConsistentException(Common.MultiLangMsg.ResourceGeneral.PLCTypeNotConsistent);

            // Only the pool's first child is read, and an empty pool leaves the cam untouched.
            if (ecamDataPoolNode.HasChildNodes)
            {
                System.Xml.XmlElement camDataNode = (System.Xml.XmlElement)ecamDataPoolNode.FirstChild;
                if (isAddNew)
                {
                    this.camPtr.FromXmlElement(camDataNode);
                    // The name read from the file seeds a newly generated name. The Id then
                    // becomes the first unused Id, and if none is left, the Id read from the file
                    // stays.
                    string newName = camMgr.GenerateNewECamNameByKeyword(camPtr.IdentifierName.RString, true);
                    camPtr.IdentifierName.RString = newName;
                    IEnumerable<int> remainIdList = camMgr.GetECamUnUsedIDList();
                    if (remainIdList.Count() > 0)
                    {
                        camPtr.Id.Value = remainIdList.First();
                    }
                }
                else
                {
                    // When overwriting, the current name and Id are saved before FromXmlElement
                    // and restored after it, so only the cam's content is replaced.
                    string oldName = camPtr.IdentifierName.RString;
                    int oldId = camPtr.Id.Value;
                    camPtr.FromXmlElement(camDataNode);
                    camPtr.IdentifierName.RString = oldName;
                    camPtr.Id.Value = oldId;
                }

            }
        }
        
    }
}
