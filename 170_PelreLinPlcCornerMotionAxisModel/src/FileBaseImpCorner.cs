/*
 * Serializes every axis in the pool manager into a FileBase XML string. Each axis becomes one
 * Device element with a sequential id, holding a Parameter element per communication parameter
 * whose value is hex text. The description loader supplies which parameter numbers to emit. The
 * app function object supplies drive ids keyed by device GUID and encoder addresses. Both are cast
 * to their corner types, so the manager must hold those.
 */
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
using SolsaVel.Common.Utility.Extension;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;

namespace PelreLin.Plc.Corner.Motion.Axis.Model
{
    public class FileBaseImpCorner
    {
        private AxisPoolManagerCorner _Manager;
        public FileBaseImpCorner(AxisPoolManagerCorner manager)
        {
            _Manager = manager;
        }

        public string GetXmlStr()
        {
            var xManager = _Manager;

            AxisDescriptionLoader xLoader = xManager.DescriptionLoader as AxisDescriptionLoader;
            AxisAppImpFuncObjectCorner xAppImpFuncObj = xManager.AppImpFuncObj as AxisAppImpFuncObjectCorner;

            //伺服ID與Address
            List<string> xServoIdList = xAppImpFuncObj.ServoDeviceInfoHelper.GetServoeDeviceIoMapping().Select(x => { return x.GuidCode.ToString(); }).ToList();
            // Builds the GUID-to-drive-id lookup once, so each axis's parameter 1 needs only a
            // dictionary probe.
            var xServoDeviceDic = xAppImpFuncObj.GetDeviceGuidMappingDeviceIdDictionary(xServoIdList);


            var xCommunicationParameterNoList = xLoader.GetCommunicationParameterNoList();
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement xRoot = xmlDoc.CreateElement("FileBase");
            xmlDoc.AppendChild(xRoot);
            // Device ids start at 4097 and rise by one per axis in GetAxes order, so the third
            // axis gets 4099.
            int xId = 4097;

            //伺服
            foreach (IAxisSetting xAxis in xManager.GetAxes())
            {
                var xAxisSetting = xAxis as AxisSettingCorner;
                var xPara = xAxisSetting.ParameterItemsMgr.GetParameterListByParaNo(xCommunicationParameterNoList);

                XmlElement xDevice = xmlDoc.CreateElement("Device");
                xRoot.AppendChild(xDevice);
                xDevice.SetAttribute("Id", xId.ToString());
                xDevice.SetAttribute("Name", xAxisSetting.IdentifierName.RString);
                xDevice.SetAttribute("CheckSum", string.Empty);

                XmlElement xParameterSet = xmlDoc.CreateElement("ParameterSet");
                xDevice.AppendChild(xParameterSet);

                foreach (var xPara1 in xPara)
                {
                    var xPara2 = xPara1 as SolsaVel.DescriptionFile.DdfParameter.DdfParameterValue;
                    // Parameters that are not DdfParameterValue are skipped and get no element.
                    if (xPara2 != null)
                    {
                        XmlElement XmlPara = xmlDoc.CreateElement("Parameter");
                        XmlPara.SetAttribute("Id", xPara1.Param_N.ToString());
                        // The width comes from the type string. An unrecognized type yields 0, and
                        // parameter 58 overrides it below.
                        XmlPara.SetAttribute("BitSize", GetBitSize(xPara1.Type).ToString());

                        XmlPara.SetAttribute("BitOffset", "0");
                        byte[] xByteValue = null;
                        string xHEXStr = string.Empty;

                        //若該軸有對應的伺服裝置則帶入其驅動ID
                        if (xPara1.Param_N.Equals(1u))
                        {
                            UInt16 xServoId = 0;
                            // An axis whose GuidCode is not in the dictionary gets 65535, the
                            // largest ushort, so the value is always two bytes.
                            if (xAxisSetting.GuidCode != string.Empty && xServoDeviceDic.TryGetValue(xAxisSetting.GuidCode, out xServoId))
                            {
                                xByteValue = BitConverter.GetBytes(xServoId);
                            }
                            else
                            {
                                xByteValue = BitConverter.GetBytes((ushort)65535);
                            }

                            // Bytes are appended in BitConverter order, so on a little-endian
                            // machine id 0x0102 becomes "0201".
                            foreach (var xByte in xByteValue) { xHEXStr = xHEXStr + xByte.ToString("X2"); }

                        }

                        //計算編碼器軸位置
                        else if (xPara1.Param_N.Equals(58u))
                        {
                            string xAddress = xAppImpFuncObj.EncoderDataSourceIdengifierSelectionObj.GetAddresAsciiByIdentifierFullName(xAxisSetting.DataSourceIdentifier.Identifier.RString);
                            // The width is two hex characters per byte, so an 8-character address
                            // gives 32 bits. Integer division drops an odd trailing character, so
                            // 7 characters give 24.
                            var xBitSize = (xAddress.Length / 2) * 8;
                            XmlPara.SetAttribute("BitSize", xBitSize.ToString());
                            xHEXStr = xAddress;
                        }
                        else
                        {
                            xByteValue = xPara2.GetCommunicationValue(false).ConvertHexStringToBytes();
                            // Each byte is prepended, so the hex text reverses the array order:
                            // bytes 0A 0B become "0B0A".
                            foreach (var xByte in xByteValue) { xHEXStr = xByte.ToString("X2") + xHEXStr; }
                        }

                        XmlPara.InnerText = xHEXStr;
                        xParameterSet.AppendChild(XmlPara);
                    }
                }
                xId++;
            }

            StringWriter stringWriter = new StringWriter();
            XmlTextWriter xml = new XmlTextWriter(stringWriter);
            // WriteTo emits the document's nodes as they stand, without adding an XML declaration.
            xmlDoc.WriteTo(xml);
            return stringWriter.ToString();
        }

        /// <summary>
        /// Maps type names to widths in bits. Any other string, including null, returns 0.
        /// </summary>
        private int GetBitSize(string type)
        {
            if (type == "u8" || type == "s8")
                return 8;
            else if (type == "u16" || type == "s16")
                return 16;
            else if (type == "u32" || type == "s32" ||
                  type == "fl32")
                return 32;
            else if (type == "fl64")
                return 64;
            else return 0;
        }
    }
}
