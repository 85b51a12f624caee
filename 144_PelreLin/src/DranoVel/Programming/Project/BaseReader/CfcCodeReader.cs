/*
 * Fills a CFC worksheet from one PLCopen code element. It reads the element's direct Block,
 * InVariable, OutVariable and Comment children and appends the parsed objects to the sheet's
 * lists. The FBD and common object readers do the element parsing.
 */
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    public class CfcCodeReader
    {
        private CommonObjectReader commonObjectReader = new CommonObjectReader();

        private FbdObjectReader fbdObjectReader = new FbdObjectReader();

        public CfcCodeReader()
        {
        }

        /// <summary>
        /// Blocks are added in document order, and each add renumbers the execution order ids, so
        /// file order becomes execution order. Inputs go into the variable list before outputs.
        /// Existing list contents are kept.
        /// </summary>
        public void ReadCfcWorkSheet(XElement codeElement, CFCWorkSheet cfcWorkSheet)
        {
            foreach (XElement block in codeElement.Elements(PLCopenXMLTag.Block))
            {
                cfcWorkSheet.CfcBlockList.Add(fbdObjectReader.ReadBlockElement(block));
            }

            foreach (XElement variable in codeElement.Elements(PLCopenXMLTag.InVariable))
            {
                cfcWorkSheet.CfcVariableList.Add(fbdObjectReader.ReadInVarialbeElement(variable));
            }

            foreach (XElement variable in codeElement.Elements(PLCopenXMLTag.OutVariable))
            {
                cfcWorkSheet.CfcVariableList.Add(fbdObjectReader.ReadOutVarialbeElement(variable));
            }

            foreach (XElement element in codeElement.Elements(PLCopenXMLTag.Comment))
            {
                cfcWorkSheet.CfcCommentList.Add(commonObjectReader.ReadCommentElement(element));
            }
        }
    }
}
