/*
 * Reads the content of a sequential function chart body into SFC objects and adds them to a
 * worksheet. ReadSfcObject accepts either a body element, from which it steps into the first
 * child, or that child directly. It collects objects grouped by kind: steps, transitions, jump
 * steps, action blocks, the two convergence and two divergence kinds, then comments. The result
 * therefore follows this kind order, not document order. A null element gives an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    public class SfcCodeReader
    {
        private SfcObjectReader sfcObjectReader = new SfcObjectReader();

        private CommonObjectReader commonObjecyReader = new CommonObjectReader();

        public SfcCodeReader() 
        {
        }

        /// <summary>
        /// Objects are added to the worksheet in the order ReadSfcObject returns them.
        /// </summary>
        public void ReadSfcWorkSheet(XElement codeElement, SFCWorkSheet sfcWorkSheet)
        {
            foreach (var sfcObject in this.ReadSfcObject(codeElement))
            {
                sfcWorkSheet.AddSfcObject(sfcObject);
            }
        }

        private XElement GetBodyContent(XElement codeElement)
        {
            // Only the first child of a body is taken as the chart content; a body with no
            // children makes First throw InvalidOperationException.
            if (codeElement.Name == PLCopenXMLTag.Body)
            {
                return codeElement.Elements().First();
            }

            return codeElement;
        }

        public IEnumerable<ISFCObject> ReadSfcObject(XElement codeElement)
        {
            var sfcObjectList = new List<ISFCObject>();
            if (codeElement == null)
            {
                return sfcObjectList;
            }

            codeElement = this.GetBodyContent(codeElement);

            // Elements reads direct children only, so matching elements nested deeper are not
            // collected.
            foreach (var stepElement in codeElement.Elements(PLCopenXMLTag.Step))
            {
                sfcObjectList.Add(this.sfcObjectReader.ReadStep(stepElement));
            }

            foreach (var transitionElement in codeElement.Elements(PLCopenXMLTag.Transition))
            {
                sfcObjectList.Add(this.sfcObjectReader.ReadTransition(transitionElement));
            }

            foreach (var jumpStepElement in codeElement.Elements(PLCopenXMLTag.JumpStep))
            {
                sfcObjectList.Add(this.sfcObjectReader.ReadJumpStep(jumpStepElement));
            }

            foreach (var actionBlockElement in codeElement.Elements(PLCopenXMLTag.ActionBlock))
            {
                sfcObjectList.Add(this.sfcObjectReader.ReadActionBlock(actionBlockElement));
            }

            foreach (var simultaneousConvergenceElement in codeElement.Elements(PLCopenXMLTag.SimultaneousConvergence))
            {
                sfcObjectList.Add(this.sfcObjectReader.ReadSimultaneousConvergence(simultaneousConvergenceElement));
            }

            foreach (var simultaneousDivergenceElement in codeElement.Elements(PLCopenXMLTag.SimultaneousDivergence))
            {
                sfcObjectList.Add(this.sfcObjectReader.ReadSimultaneousDivergence(simultaneousDivergenceElement));
            }

            foreach (var selectionConvergenceElement in codeElement.Elements(PLCopenXMLTag.SelectionConvergence))
            {
                sfcObjectList.Add(this.sfcObjectReader.ReadSelectionConvergence(selectionConvergenceElement));
            }

            foreach (var selectionDivergenceElement in codeElement.Elements(PLCopenXMLTag.SelectionDivergence))
            {
                sfcObjectList.Add(this.sfcObjectReader.ReadSelectionDivergence(selectionDivergenceElement));
            }

            // Comment elements are read by CommonObjectReader, and its result is stored in the
            // same list as the other SFC objects.
            foreach (var commentElement in codeElement.Elements(PLCopenXMLTag.Comment))
            {
                sfcObjectList.Add(this.commonObjecyReader.ReadCommentElement(commentElement));
            }

            return sfcObjectList;
        }
    }
}
