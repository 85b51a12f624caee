/*
 * Restores an ECamManager from the bytes of an .ecam file. RestoreFileData checks and reads the
 * header, then takes one of three paths. It reads the binary comm buffer when the dup-file flag is
 * 1, the older compressed ISP text when the version is below 200, and otherwise GZip-compressed
 * UTF-8 XML, which SourceCodeXmlFormatReader splits into properties and a cam pool. Subclasses
 * supply the device-specific steps through the abstract methods. All paths put new cams into the
 * shared manager, and the XML path requires it to hold no cams yet.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using SolsaVel.Common.Utility.IO;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.Utils;

namespace PelreLin.Component.Motion.ECam.Model
{
    public abstract class FileReader : IFileReader
    {
        protected ECamManager _Manager;

        public FileReader(ECamManager manager)
        {
            _Manager = manager;
        }

        public void RestoreFileData(byte[] data)
        {
            // CheckFormat has to run before FromByteArray, while the header still holds its own
            // identifier to compare against.
            var header = new ECamFileHeader();
            try
            {
                header.CheckFormat(data);
                header.FromByteArray(data);
                header.GetByteLength();

                // The dup-file flag is tested before the version, so a flagged file takes the
                // comm-buffer path whatever its version.
                if (header.IsFromDupFile == 0x01)
                { RestoreDutData(header, data); }
                else
                {
                    if (header.FileVersion < 200)
                    { LoadIspFormat(header, data); }
                    else
                    {
                        // The header's zip address and size locate the compressed XML; CopySegment
                        // throws if they reach past the end of the data.
                        var gZipBuf = CopySegment(data, header.ZipFileBeginAddress, header.ZipFileSize);
                        var xmlBuffer = ZipUtility.UnGZip(gZipBuf);
                        string xmlStr = System.Text.Encoding.UTF8.GetString(xmlBuffer);
                        ParseSourceCodeFromXmlString(xmlStr);
                    }
                }
            }
            catch (Exception ex)
            { throw ex; }
        }

        /// <summary>
        /// Parse xml-format for ECamManager. 
        /// </summary>
        /// <param name="xml"></param>
        internal void ParseSourceCodeFromXmlString(string xml)
        {
            var manager = _Manager;
            // A manager that already has cams is refused, so cams from a file are never merged
            // with existing ones.
            if (manager.GetECamDatas().Count() != 0)
            { throw new Exception("ECam Manager should be re-new!"); }
            var sourceCodeReader = new SourceCodeXmlFormatReader(xml);
            // The file's Profile attribute must match the manager's device profile; otherwise the
            // load stops before any property or cam is changed.
            if (manager.IsSameDeviceProfile(sourceCodeReader.GetDeviceProfile()) == false)
            { throw new PLCTypeNotConsistentException(ResourceGeneral.PLCTypeNotConsistent); }
            RestoreDataFromSourceCode(sourceCodeReader);
        }

        protected virtual void RestoreDataFromSourceCode(SourceCodeXmlFormatReader sourceCodeReader)
        {
            var manager = _Manager;
            // If Properties is not an ECamProperties, the cast yields null and the FromXmlElement
            // call throws NullReferenceException.
            var properties = manager.Properties as ECamProperties;
            var xmlElementProperties = sourceCodeReader.GetPropertiesNode();
            properties.FromXmlElement(xmlElementProperties);
            var xmlElementECamPool = sourceCodeReader.GetECamDataPoolNode();
            if (xmlElementECamPool.HasChildNodes == true)
            {
                // Each child of the pool must be an element, because the foreach cast throws on
                // any other node, such as an XML comment.
                foreach (XmlElement ecamNode in xmlElementECamPool.ChildNodes)
                {
                    // The cam is added to the manager before it reads its element, so if
                    // FromXmlElement throws, a partly filled cam stays in the manager.
                    var ecamData = manager.CreateECamData() as ECamData;
                    manager.AddECam(ecamData);
                    ecamData.FromXmlElement(ecamNode);
                }
            }
        }

        protected abstract void RestoreDataFromIspParser(IRootFileNode root);

        protected abstract void RestoreECamDataFromBuffer(IECamData camData, byte[] camBuffer);

        /// <summary>
        /// Copies the basic settings of an ISP node into ecamData. Text that fails to parse becomes
        /// 0 or 0.0, so a MasterMin of "abc" sets MinMasterPosition to 0. When isImport is true,
        /// the name, id and password keep their current values.
        /// </summary>
        protected void RestoreBasicSettingProperties_ISP(ECamData ecamData, IECamNode node, bool isImport, bool isSupportResolution)
        {
            int ecamID = 0;
            int.TryParse(node.CamID, out ecamID);

            if (!isImport)
            {
                ecamData.IdentifierName.RString = node.CamName;
                ecamData.Id.Value = ecamID;
                ecamData.SecurityMgr.Password = node.Password;
            }

            int ecamCamMode = 0;
            int.TryParse(node.CamMode, out ecamCamMode);
            bool ecamPeriodic;
            BoolParseHelper.TryParse(node.Periodic, out ecamPeriodic);
            double ecamMasterMin = 0.0; double ecamMasterMax = 0.0;
            double ecamSlaveMin = 0.0; double ecamSlaveMax = 0.0;
            double.TryParse(node.MasterMin, out ecamMasterMin);
            double.TryParse(node.MasterMax, out ecamMasterMax);
            double.TryParse(node.SlaveMin, out ecamSlaveMin);
            double.TryParse(node.SlaveMax, out ecamSlaveMax);
            int ecamTotalResolution = 0;
            int.TryParse(node.TotalResolution, out ecamTotalResolution);

            // The subclass validates the values and may rewrite the mode through ref, so the mode
            // stored is the value after that check; a rejected node throws instead of storing
            // anything.
            if (IsSettingPropertyValid_ISP(node, ref ecamCamMode, ecamMasterMin, ecamMasterMax, ecamSlaveMin, ecamSlaveMax))
            {
                ecamData.ModeId.Value = ecamCamMode;
                ecamData.IsPeriodic = ecamPeriodic;
                ecamData.MinMasterPosition = ecamMasterMin;
                ecamData.MaxMasterPosition = ecamMasterMax;
                ecamData.MinSlavePosition = ecamSlaveMin;
                ecamData.MaxSlavePosition = ecamSlaveMax;
                if (isSupportResolution == true)
                    ecamData.MaxResolution = ecamTotalResolution;
            }
            else
            { throw new PLCTypeNotConsistentException(ResourceGeneral.PLCTypeNotConsistent); }
        }

        protected abstract bool IsSettingPropertyValid_ISP(IECamNode node, ref int ecamMode, double masterMin, double masterMax, double slaveMin, double slaveMax);

        private void LoadIspFormat(ECamFileHeader header, byte[] data)
        {
            var manager = _Manager;

            // The ISP path decodes with ZipBuilderCodec and ASCII text rather than GZip and UTF-8;
            // a null result from Decode restores nothing and raises no error.
            var zipBuf = CopySegment(data, header.ZipFileBeginAddress, header.ZipFileSize);
            var xmlBuffer = ZipBuilderCodec.Decode(zipBuf);

            if (xmlBuffer != null)
            {
                var xmlStr = Encoding.ASCII.GetString(xmlBuffer);
                var parser = new IspEcamFormatFileParser();
                var root = parser.Create(xmlStr);
                RestoreDataFromIspParser(root);
            }
        }

        /// <summary>
        /// The comm buffer is a run of records, each made of four leading bytes that are skipped, a
        /// 4-byte big-endian size, and then that many bytes of cam data.
        /// </summary>
        private void RestoreDutData(ECamFileHeader header, byte[] data)
        {
            // Comm Buffer
            var manager = _Manager;
            if (header.CommBufSize > 0)
            {
                var camBuffer = CopySegment(data, header.CommBufBeginAddress, header.CommBufSize);
                uint serial = 0;
                while (serial < header.CommBufSize)
                {
                    var camSizeBuf = CopySegment(camBuffer, serial + 2 + 2, 4);
                    // Reversing before ToUInt32 reads the size as big-endian on a little-endian
                    // host: bytes 00 00 01 00 give 256, so the payload covers the next 256 bytes
                    // and the next record starts 264 bytes further on.
                    var camSize = BitConverter.ToUInt32(camSizeBuf.Reverse().ToArray(), 0);

                    var cambuf = CopySegment(camBuffer, serial + 2 + 2 + 4, camSize);

                    //New Cams...
                    var ecamData = manager.CreateECamData();
                    manager.AddECam(ecamData);
                    RestoreECamDataFromBuffer(ecamData, cambuf);
                    // Even a size of 0 moves serial forward by 8, so the loop always ends; a
                    // truncated last record makes CopySegment throw.
                    serial += (camSize + 2 + 2 + 4);
                }
            }
        }

        /// <summary>
        /// Checks bounds without overflow: beginAddress is tested against the length first, so the
        /// subtraction cannot wrap. With a 300-byte source, begin 256 and size 50 fails because
        /// only 44 bytes remain; a size of 0 at the very end returns an empty array.
        /// </summary>
        private static byte[] CopySegment(byte[] source, uint beginAddress, uint size)
        {
            if (beginAddress > (uint)source.Length || size > (uint)source.Length - beginAddress)
                throw new Exception("Content of *.ecam is not correct");
            var segment = new byte[size];
            Buffer.BlockCopy(source, (int)beginAddress, segment, 0, (int)size);
            return segment;
        }
    }
}
