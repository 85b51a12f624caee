/*
 * Exports one axis setting to a byte image and imports such an image back into an existing axis
 * object. Export asks the pool manager for the axis's copy XML, gzips its UTF-8 bytes and puts an
 * AxisSettingExportHeader with the size and CRC32 in front. Import reverses these steps and
 * rejects data whose device profile differs from the manager's. It then loads the data either
 * under a newly generated copy name or under the axis's current name.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.AppFuncObjects;
using SolsaVel.Common.Utility.IO;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Xml;

namespace PelreLin.Component.Motion.Axis.Model.FileManager
{
    class AxisSettingFile
    {
        AxisPoolManager axisMgr;
        AxisSetting axisPtr;

        internal AxisSettingFile(AxisSetting axis)
        {
            axisPtr = axis;
            // The manager is taken from the axis once; Import relies on it for the profile check
            // and for the identifier lookups.
            axisMgr = axis.SuperManager;
        }

        internal byte[] Export()
        {
            List<byte> fileBytes = new List<byte>();
            AxisSettingExportHeader axisSettingExportHeader = new AxisSettingExportHeader();

            // Create xml format string
            string xmlStr = this.axisMgr.Copy(new List<IAxisSetting>() { axisPtr });

            // Compress by zip
            byte[] zipArray = ZipUtility.GZip(Encoding.UTF8.GetBytes(xmlStr));
            axisSettingExportHeader.ZipFileSize = (uint)zipArray.Length;
            axisSettingExportHeader.FileCheckSum = CheckSum.GetCrc32(zipArray);

            fileBytes.AddRange(axisSettingExportHeader.ToByteArray());
            fileBytes.AddRange(zipArray);

            return fileBytes.ToArray();
        }

        internal void Import(Byte[] data, bool isAddNew = false)
        {
            AxisSettingExportHeader axisSettingExportHeader = new AxisSettingExportHeader();
            axisSettingExportHeader.FromByteArray(data);

            // Xml UnZip
            if ((long)axisSettingExportHeader.ZipFileBeginAddress + axisSettingExportHeader.ZipFileSize > data.Length)
            {
                throw new Exception("Header is not correct");
            }
            Byte[] strZip = new byte[axisSettingExportHeader.ZipFileSize];
            Buffer.BlockCopy(data, (int)axisSettingExportHeader.ZipFileBeginAddress, strZip, 0, (int)axisSettingExportHeader.ZipFileSize);
            byte[] buzArray = ZipUtility.UnGZip(strZip);

            SourceCodeXmlFormatReader sourceCodeReader = new SourceCodeXmlFormatReader(UTF8Encoding.UTF8.GetString(buzArray));
            XmlElement axisPool = sourceCodeReader.GetPoolNode();

            // A profile mismatch throws before the axis is touched, so the axis is left unchanged.
            if (!axisMgr.IsSameDeviceProfile(sourceCodeReader.GetDeviceProfile()))
            {
                throw new PLCTypeNotConsistentException(ResourceGeneral.PLCTypeNotConsistent);
            }

            // An empty pool leaves the axis unchanged and raises no error.
            if (axisPool.HasChildNodes)
            {
                XmlElement axisSetting = (XmlElement)axisPool.FirstChild;  // 輸出必定為一軸, 因此只有一個

                if (isAddNew)     // Copy 功能
                {
                    axisPtr.FromXmlElement(axisSetting);
                    AppFuncIdentifierCheckHelper identifierChecker = (axisMgr.AppImpFuncObj as AxisAppImpFuncObject).IdentifierCheckHelper;
                    AxisAPIFuncObject apiObject = axisMgr.APIFuncObj as AxisAPIFuncObject; 

                    // The predicate returns true only when the candidate name is used neither by
                    // the API object nor by the identifier checker.
                    Func<string, bool> IsIdentifyNameRepeat = delegate (string str)
                    {
                        return !apiObject.IsIdentifierExists(str) && !identifierChecker.IsIdentifierNameRepeat(str);
                    };
                    // The new name is derived from the name just loaded from the XML, not from the
                    // axis's previous name.
                    string newIdentifierName = IdentifierUtils.GenerateNewIdentifierWithCopy(axisPtr.IdentifierName.RString, IsIdentifyNameRepeat);
                    axisPtr.IdentifierName.RString = newIdentifierName;

                    axisPtr.InitilalizeAfterPasteOrImport();
                    return;
                }
                else     // Inport 功能
                {
                    // Import keeps the target axis's own name: the name is saved before loading
                    // the XML, which overwrites it, and restored afterwards.
                    string strNameTemp = axisPtr.IdentifierName.RString;
                    axisPtr.FromXmlElement(axisSetting);

                    axisPtr.IdentifierName.RString = strNameTemp;
                    axisPtr.InitilalizeAfterPasteOrImport();
                }
            }
        }
    }
}
