/*
 * Writes the header values of the DVP source-code file: the source-code version, the device
 * profile, the device name and the firmware version from the DDF information.
 */
using System;
using System.Xml.Serialization;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.FileManager;
using SolsaVel.Common.Utility.IO;


namespace PelreLin.Plc.DVP.Motion.Axis.Model.FileManager
{
    /// <summary>
    /// 檔案格式的寫入
    /// </summary>
    internal class FileWriterDVP : FileWriter
    {
        /// <summary>
        /// Written to the file as the version text "200".
        /// </summary>
        private Int32 SourceCodeVer = 200;

        /// <summary>
        /// FileWriterDVP
        /// </summary>
        /// <param name="manager"></param>
        public FileWriterDVP(AxisPoolManagerDVP manager)
            : base(manager)
        {

        }

        /// <summary>
        /// Values come from the manager, its DVP properties and the PLC description loader, and
        /// each one is passed to the writer as a string.
        /// </summary>
        protected override void DoCreateSourceCodeDefaultContent(SourceCodeXmlFormatWriter sourceCodeWriter)
        {
            AxisPoolManagerDVP manager = _Manager as AxisPoolManagerDVP;
            AxisPropertiesDVP motherProperites = _Manager.Properties as AxisPropertiesDVP;
            AxisDescriptionLoaderPlc descLoader = manager.DescriptionLoader as AxisDescriptionLoaderPlc;
            sourceCodeWriter.SetSourceCodeVersion(SourceCodeVer.ToString());
            sourceCodeWriter.SetDeviceProfile(manager.Profile.ToString());
            sourceCodeWriter.SetDeviceName(motherProperites.DeviceName);
            sourceCodeWriter.SetDDFVersion(descLoader.GetDdfInfo().Basic.FWVer);
            sourceCodeWriter.GetPropertiesNode();
        }

    }
}
