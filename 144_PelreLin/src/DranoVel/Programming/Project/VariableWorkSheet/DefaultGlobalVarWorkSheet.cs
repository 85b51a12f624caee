/*
 * Editable global variable sheet of the Default type; it serializes as the base header element
 * with the Default type attribute, appended to the parent.
 */
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.VariableWorkSheet
{
    public class DefaultGlobalVarWorkSheet : GlobalVarWorkSheet
    {
        public DefaultGlobalVarWorkSheet() { }

        public override GlobalVarSheetType Type { get { return GlobalVarSheetType.Default; } }

        public override void AppendXml(XElement source)
        {
            XElement header = GetXElement();
            header.Add(new XAttribute(PLCopenXMLTag.Type, PLCopenXMLTag.Default));
            source.Add(header);
        }
    }
}
