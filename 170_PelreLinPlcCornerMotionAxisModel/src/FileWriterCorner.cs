/*
 * Writes the default header of the corner axis source code: a fixed source code version, the
 * manager's profile and device name, and the FWVer value from the loader's DDF info. The manager's
 * Properties and DescriptionLoader must be the corner types for the casts to succeed.
 */
using PelreLin.Component.Motion.Axis.Model.FileManager;
using PelreLin.Component.Motion.Axis.Model;
using System.IO.Compression;
using SolsaVel.Common.Utility;

namespace PelreLin.Plc.Corner.Motion.Axis.Model
{
    internal class FileWriterCorner : FileWriter
    {
        /// <summary>
        /// Written as the text "200" by SetSourceCodeVersion.
        /// </summary>
        int SourceCodeVer = 200;
        public FileWriterCorner(AxisPoolManagerCorner manager) : base(manager) { }

        /// <summary>
        /// 建立預設的原始碼native格式
        /// </summary>
        /// <param name="sourceCodeWriter">the source code written data</param>
        protected override void DoCreateSourceCodeDefaultContent(SourceCodeXmlFormatWriter sourceCodeWriter)
        {
            var xManager = _Manager as AxisPoolManagerCorner;
            AxisPropertiesCorner xProp = _Manager.Properties as AxisPropertiesCorner;
            AxisDescriptionLoader xloader = xManager.DescriptionLoader as AxisDescriptionLoader;
            
            sourceCodeWriter.SetSourceCodeVersion(SourceCodeVer.ToString());
            sourceCodeWriter.SetDeviceProfile(xManager.Profile.ToString());
            sourceCodeWriter.SetDeviceName(xProp.DeviceName);

            sourceCodeWriter.SetDDFVersion(xloader.GetDdfInfo().Basic.FWVer);
            var xpropNode = sourceCodeWriter.GetPropertiesNode(); //新增properties區域(目前為空)
        }
    }
}
