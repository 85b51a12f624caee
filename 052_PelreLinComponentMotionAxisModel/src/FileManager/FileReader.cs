/*
 * Restores axis data from a saved file image by validating and parsing its header, then choosing
 * one of three payload paths from header fields. Version 100 files carry a block decoded by
 * ZipBuilderCodec and read as ASCII INI text. Files flagged as duplicates pass a slice of the
 * communication buffer straight to the manager. All other files gunzip UTF-8 XML, which must match
 * the pool's device profile before subclasses apply it to the shared manager.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using System;
using System.IO;
using System.Linq;
using PelreLin.Component.Common.MultiLangMsg;

namespace PelreLin.Component.Motion.Axis.Model.FileManager
{
    public abstract class FileReader : IFileReader
    {
        /// <summary>
        /// Pool that every restore path writes into; subclasses reach it through this protected
        /// field.
        /// </summary>
        protected AxisPoolManager _manager;

        public FileReader(AxisPoolManager manager)
        {
            _manager = manager;
        }

        public void RestoreFileData(byte[] data)
        {
            AxisFileHeader header = new AxisFileHeader();
            try
            {
                header.CheckFormat(data);
                header.FromByteArray(data);
                header.GetByteLength();

                // Version 100 takes the INI path without looking at IsFromDupFile.
                if (header.FileVersion == 100)
                {
                    LoadIspAxisFile(header, data);
                }
                else
                {
                    if (header.IsFromDupFile == 1)
                    {
                        // The first 8 bytes of the communication buffer are skipped; with a begin
                        // address of 100 and a size of 58, bytes 108 to 157 (50 bytes) are passed
                        // on.
                        CheckRange(data, (long)header.CommBufBeginAddress + 2 + 2 + 4, (long)header.CommBufSize - 2 - 2 - 4);
                        UInt32 xmlLen = header.CommBufSize - 2 - 2 - 4;
                        Byte[] byt = new Byte[xmlLen];
                        Buffer.BlockCopy(data, (int)(header.CommBufBeginAddress) + 2 + 2 + 4, byt, 0, (int)xmlLen);
                        (_manager as ICommunicationData).RestoreCommunicationDataToObject(byt);
                    }
                    else
                    {
                        // The zip section is located by header fields alone.
                        CheckRange(data, header.ZipFileBeginAddress, header.ZipFileSize);
                        byte[] zip = new byte[header.ZipFileSize];
                        Buffer.BlockCopy(data, (int)header.ZipFileBeginAddress, zip, 0, (int)header.ZipFileSize);
                        byte[] xml = SolsaVel.Common.Utility.IO.ZipUtility.UnGZip(zip);
                        String strXML = System.Text.Encoding.UTF8.GetString(xml);
                        ParseSourceCodeFromXmlString(strXML);
                    }
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        internal void ParseSourceCodeFromXmlString(string xml)
        {
            AxisPoolManager pool = _manager;

            // When the pool supports adding axes it must hold no axes yet, or the restore is
            // refused.
            if (pool.Properties.IsSupportAddAxis && pool.GetAxes().Count() != 0)
                throw new Exception("Axis Manager should be re-new!");

            SourceCodeXmlFormatReader reader = new SourceCodeXmlFormatReader(xml);

            // A device-profile mismatch throws before any data is applied.
            if (!pool.IsSameDeviceProfile(reader.GetDeviceProfile()))
                throw new PLCTypeNotConsistentException(ResourceGeneral.PLCTypeNotConsistent);

            RestoreDataFromSourceCode(reader);
        }

        protected abstract void RestoreDataFromSourceCode(SourceCodeXmlFormatReader sourceCodeReader);

        private static void CheckRange(byte[] data, long offset, long length)
        {
            // Sums are done in long so large header values cannot wrap; an offset of 10 and a
            // length of 20 on 25 bytes gives 30 > 25 and throws.
            if (offset < 0 || length < 0 || offset + length > data.Length)
                throw new InvalidDataException("Axis file section is out of range.");
        }

        private void LoadIspAxisFile(AxisFileHeader header, byte[] data)
        {
            CheckRange(data, header.ZipFileBeginAddress, header.ZipFileSize);
            byte[] zip = new byte[header.ZipFileSize];
            Buffer.BlockCopy(data, (int)header.ZipFileBeginAddress, zip, 0, (int)header.ZipFileSize);
            var buf = ZipBuilderCodec.Decode(zip);
            // A null decode result ends the load quietly, without restoring anything.
            if (buf != null)
            {
                string dataString = System.Text.Encoding.ASCII.GetString(buf);

                RestoreDataFromSourceCodeIniFormat(dataString);
            }
        }

        protected abstract void RestoreDataFromSourceCodeIniFormat(string iniData);
    }
}
