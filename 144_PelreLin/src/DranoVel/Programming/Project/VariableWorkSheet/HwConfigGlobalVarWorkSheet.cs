/*
 * Read-only hardware-configuration global variable sheet whose XML header can be switched off.
 */
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.VariableWorkSheet
{
    public class HwConfigGlobalVarWorkSheet : GlobalVarWorkSheet
    {
        /// <summary>
        /// Starts true; SetSaveLoadBySheet(false) makes AppendXml add nothing until it is set back
        /// to true.
        /// </summary>
        private bool saveLoadBySheet = true;

        public HwConfigGlobalVarWorkSheet()
        {
            IsReadOnly = true;
        }

        public override GlobalVarSheetType Type { get { return GlobalVarSheetType.HwConfig; } }

        public void SetSaveLoadBySheet(bool saveBySheet)
        {
            this.saveLoadBySheet = saveBySheet;
        }

        public override void AppendXml(XElement source)
        {
            if (this.saveLoadBySheet)
            {
                XElement header = GetXElement();
                header.Add(new XAttribute(PLCopenXMLTag.Type, PLCopenXMLTag.HardwareConfiguration));
                source.Add(header);
            }
        }
    }
}
