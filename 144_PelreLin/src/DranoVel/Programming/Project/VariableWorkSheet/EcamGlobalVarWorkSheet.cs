/*
 * Read-only global variable sheet that serializes as the base header element from GetXElement,
 * tagged with the Ecam type attribute and appended to the parent.
 */
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.VariableWorkSheet
{
    public class EcamGlobalVarWorksheet : GlobalVarWorkSheet
    {
        public EcamGlobalVarWorksheet()
        {
            IsReadOnly = true;
        }

        public override GlobalVarSheetType Type { get { return GlobalVarSheetType.Ecam; } }

        public override void AppendXml(XElement source)
        {
            XElement header = GetXElement();
            header.Add(new XAttribute(PLCopenXMLTag.Type, PLCopenXMLTag.Ecam));
            source.Add(header);
        }
    }
}
