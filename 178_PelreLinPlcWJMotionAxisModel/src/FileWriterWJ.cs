/*
 * Writes the header and master properties of an AxisPoolManagerWJ into the XML source code format.
 * The header holds source code version 200, device profile, device name and DDF firmware version.
 * MasterID, BaudRate, SyncProcuderTime and WorkMode become attributes of the properties node,
 * under the same names FileReaderWJ reads back.
 */
using System.Xml;

using SolsaVel.Common.Interface.DeviceBase;

namespace PelreLin.Plc.WJ.Motion.Axis.Model {
    using PelreLin.Component.Motion.Axis.Model;
    using PelreLin.Component.Motion.Axis.Model.FileManager;

    internal class FileWriterWJ : FileWriter {
        // 定義特定Source Code轉換檔的版本號。
        private int SourceCodeVer = 200;

        public FileWriterWJ(AxisPoolManagerWJ manager) : base(manager) { }

        protected override void DoCreateSourceCodeDefaultContent(SourceCodeXmlFormatWriter sourceCodeWriter) {
            AxisPoolManagerWJ aMgr = _Manager as AxisPoolManagerWJ; // 儲放軸動作池管理者
            AxisPropertiesWJ aProps = _Manager.Properties as AxisPropertiesWJ;
            AxisDescriptionLoader aDdfInfo = aMgr.DescriptionLoader as AxisDescriptionLoader;

            sourceCodeWriter.SetSourceCodeVersion(SourceCodeVer.ToString());
            sourceCodeWriter.SetDeviceProfile(aMgr.Profile.ToString());
            sourceCodeWriter.SetDeviceName(aProps.DeviceName);
            sourceCodeWriter.SetDDFVersion(aDdfInfo.GetDdfInfo().Basic.FWVer);

            // '基本屬性'寫入
            XmlElement propNode = sourceCodeWriter.GetPropertiesNode();
            // Values are written as decimal strings, the form the reader's TryParse calls accept.
            propNode.SetAttribute("MasterID", aProps.MasterID.ToString());
            propNode.SetAttribute("BaudRate", aProps.BaudRate.ToString());
            propNode.SetAttribute("SyncProcuderTime", aProps.SyncProcuderTime.ToString());
            propNode.SetAttribute("WorkMode", aProps.WorkMode.ToString());
        }
    }
}
