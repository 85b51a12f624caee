/*
 * Read-only global variable sheet that serializes as the base header element from GetXElement,
 * tagged with the CanOpen type attribute and appended to the given parent.
 */
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.VariableWorkSheet
{
    public class CanOpenGlobalVarWorkSheet : GlobalVarWorkSheet
    {
        public CanOpenGlobalVarWorkSheet()
        {
            IsReadOnly = true;
        }

        public override GlobalVarSheetType Type { get { return GlobalVarSheetType.CanOpen; } }

        public override void AppendXml(XElement source)
        {
            XElement header = GetXElement();
            header.Add(new XAttribute(PLCopenXMLTag.Type, PLCopenXMLTag.CanOpen));
            source.Add(header);
        }
    }
}
