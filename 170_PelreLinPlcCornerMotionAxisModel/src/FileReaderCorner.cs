using PelreLin.Component.Motion.Axis.Model.FileManager;
using System.Xml;
using PelreLin.Component.Motion.Axis.Model;

namespace PelreLin.Plc.Corner.Motion.Axis.Model
{
    /// <summary>
    /// A FileReader used for reading every content of source code. 
    /// </summary>
    internal class FileReaderCorner : FileReader
    {
        /// <summary>
        /// Restores axis settings from a project source file into the AxisPoolManagerCorner.
        /// </summary>
        public FileReaderCorner(AxisPoolManagerCorner manager) : base(manager) { }

        /// <summary>
        /// restore Axis management information from source code
        /// </summary>
        /// <param name="sourceCodeReader">the source code restored</param>
        protected override void RestoreDataFromSourceCode(SourceCodeXmlFormatReader sourceCodeReader)
        {
            var xManager = _manager as AxisPoolManagerCorner;
            var xXmlEleProperties = xManager.Properties;
            var xProperties = sourceCodeReader.GetPropertiesNode();
            XmlElement xPoolNode = sourceCodeReader.GetPoolNode();
            // Each child element of the pool node becomes one axis, in file order.
            if (xPoolNode.HasChildNodes)
            {
                foreach (XmlElement xNode in xPoolNode.ChildNodes)
                {
                    AxisSettingCorner xAxisSetting = _manager.CreateAxis() as AxisSettingCorner;
                    if (xAxisSetting != null)
                    {
                        // The axis is added to the manager before FromXmlElement fills it.
                        // Settings that depend on pool membership rely on this order. If
                        // CreateAxis does not give an AxisSettingCorner, that node is skipped.
                        xManager.AddAxis(xAxisSetting);
                        xAxisSetting.FromXmlElement(xNode);
                    }
                }
            }
        }

        /// <summary>
        /// 還原Ini格式的原始碼
        /// </summary>
        /// <param name="iniData"></param>
        protected override void RestoreDataFromSourceCodeIniFormat(string iniData)
        {
            
        }
    } 
}
