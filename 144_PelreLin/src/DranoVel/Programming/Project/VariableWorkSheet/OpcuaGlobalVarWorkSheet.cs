/*
 * Editable global variable sheet of the Opcua type; it serializes as the base header element with
 * the Opcua type attribute, appended to the parent.
 */
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.VariableWorkSheet
{
    public class OpcuaGlobalVarWorkSheet : GlobalVarWorkSheet
    {
        public OpcuaGlobalVarWorkSheet() { }

        public override GlobalVarSheetType Type { get { return GlobalVarSheetType.Opcua; } }

        public override void AppendXml(XElement source)
        {
            XElement header = GetXElement();
            header.Add(new XAttribute(PLCopenXMLTag.Type, PLCopenXMLTag.Opcua));
            source.Add(header);
        }
    }
}
