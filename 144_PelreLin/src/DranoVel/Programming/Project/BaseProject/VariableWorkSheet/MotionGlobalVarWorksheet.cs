/*
 * A read-only global variable sheet for motion variables. It writes the base sheet's element with
 * an added type attribute set to the motion tag.
 */
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.BaseProject.VariableWorkSheet
{
    public class MotionGlobalVarWorksheet : GlobalVarWorkSheet
    {
        public MotionGlobalVarWorksheet()
        {
            IsReadOnly = true;
        }

        public override GlobalVarSheetType Type
        {
            get
            {
                return GlobalVarSheetType.Motion;
            }
        }

        /// <summary>
        /// The type attribute is added after GetXElement builds the element, so it follows whatever
        /// attributes that element already has.
        /// </summary>
        public override void AppendXml(XElement source)
        {
            XElement element = GetXElement();
            element.Add(new XAttribute(PLCopenXMLTag.Type, PLCopenXMLTag.Motion));
            source.Add(element);
        }
    }
}
