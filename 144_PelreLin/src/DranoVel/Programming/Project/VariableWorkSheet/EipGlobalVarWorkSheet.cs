/*
 * Global variable sheet whose Type and XML type attribute both follow EipModel.
 */
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.VariableWorkSheet
{
    public class EipGlobalVarWorkSheet : GlobalVarWorkSheet
    {
        public EipGlobalVarWorkSheet() { }

        /// <summary>
        /// Produced maps to EipProduced; any other value, the default included, maps to
        /// EipConsumed, so changing EipModel changes Type.
        /// </summary>
        public override GlobalVarSheetType Type { get { return this.EipModel == EipModel.Produced ? GlobalVarSheetType.EipProduced : GlobalVarSheetType.EipConsumed; } }

        public EipModel EipModel { get; set; }

        public override void AppendXml(XElement source)
        {
            XElement header = GetXElement();

            if (this.EipModel == EipModel.Produced)
            {
                header.Add(new XAttribute(PLCopenXMLTag.Type, PLCopenXMLTag.EipProduced));
            }
            else
            {
                header.Add(new XAttribute(PLCopenXMLTag.Type, PLCopenXMLTag.EipConsumed));
            }

            source.Add(header);
        }
    }
}
