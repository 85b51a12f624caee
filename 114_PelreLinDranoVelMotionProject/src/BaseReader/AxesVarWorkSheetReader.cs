/*
 * Builds or extends an axis variable worksheet from one XML worksheet element and registers it
 * with an AxesVarManager. The worksheet is looked up by its name attribute. Only when none exists
 * is a new one created: its type, ID, using state and node IDs are read from attributes, and it is
 * added to the manager. In both cases the documentation text and every variable child element are
 * then applied to the worksheet, each variable parsed by the injected AxisParameterReader.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using PelreLin.DranoVel.Motion.AxesTag.Parser;
using PelreLin.DranoVel.Motion.Definition;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Motion.Project.Instance;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Motion.Project.BaseProject;

namespace PelreLin.DranoVel.Motion.Project.BaseReader
{
    /// <summary>
    /// Exported for MEF composition; NonShared means each import receives its own reader instance
    /// rather than a shared one.
    /// </summary>
    [Export(typeof(AxesVarWorkSheetReader))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AxesVarWorkSheetReader
    {
        #region member area

        private AxisParameterReader axisParameterReader;

        #endregion

        #region convert mapping definition

        /// <summary>
        /// Maps attribute text to the enum; keys come from each member's ToString, so the XML must
        /// hold the exact, case-sensitive member name to match.
        /// </summary>
        private static readonly Dictionary<string, AxesType> typeMapping = new Dictionary<string, AxesType>
        {
            {AxesType.RealAxis.ToString(),          AxesType.RealAxis},
            {AxesType.VirtualAxis.ToString(),       AxesType.VirtualAxis},
            {AxesType.CouplingGroup.ToString(),     AxesType.CouplingGroup},
        };

        /// <summary>
        /// Same scheme as typeMapping, applied to the using-state attribute.
        /// </summary>
        private static readonly Dictionary<string, AxisUsingState> usingStateMapping = new Dictionary<string, AxisUsingState>
        {
            {AxisUsingState.Used.ToString(),            AxisUsingState.Used},
            {AxisUsingState.NotUsed.ToString(),         AxisUsingState.NotUsed},
        };

        #endregion

        #region read

        [ImportingConstructor]
        public AxesVarWorkSheetReader(AxisParameterReader axisParameterReader)
        {
            this.axisParameterReader = axisParameterReader;
        }

        public void ReadAxesVarWorkSheet(AxesVarManager axesVarManager, XElement workSheetNode)
        {
            // A missing name attribute leaves the name empty, and the lookup below then runs with
            // the empty string.
            string name = string.Empty;
            if (workSheetNode.Attribute(PLCopenXMLTag.Name) != null)
                name = workSheetNode.Attribute(PLCopenXMLTag.Name).Value;

            AxesVarWorkSheet axesVarWorkSheet;
            // When a worksheet of this name already exists, its attributes are not read again; the
            // comment and variables below are applied to that existing worksheet instead.
            if (!axesVarManager.TryGetVarWorkSheetByName(name, out axesVarWorkSheet))
            {
                axesVarWorkSheet = new AxesVarWorkSheet();
                axesVarWorkSheet.Name = name;
                // Attribute - AxisType
                AxesType axistype = AxesType.RealAxis;
                // AxisType, AxisID, AxisUsingState, AxisHWNodeID and AxisDisplayNameNodeID are
                // read without null checks, so each must be present when a new worksheet is built
                // or reading throws.
                string axisTypeString = workSheetNode.Attribute(PLCopenXMLTag.AxisType).Value;
                typeMapping.TryGetValue(axisTypeString, out axistype);
                axesVarWorkSheet.AxesType = axistype;
                // Attrbute - AxisID
                int axisID;
                // If AxisID is not an integer, AxesID keeps the new worksheet's initial value;
                // otherwise the parsed ID is converted against the worksheets already held by the
                // manager.
                if(int.TryParse(workSheetNode.Attribute(PLCopenXMLTag.AxisID).Value, out axisID))
                {
                    uint logicID = MotionFactory.GetLogicAsixID(axesVarManager.AxesVarWorkSheetList, axisID);
                    axesVarWorkSheet.AxesID = logicID;
                }
                // Attrbute - AxisUsingState
                AxisUsingState axisUsingState = AxisUsingState.Used;
                string axisUsingStateString = workSheetNode.Attribute(PLCopenXMLTag.AxisUsingState).Value;
                usingStateMapping.TryGetValue(axisUsingStateString, out axisUsingState);
                axesVarWorkSheet.AxisUsingState = axisUsingState;
                // Attrbute - AxisHWNodeID
                axesVarWorkSheet.DeviceNodeID = workSheetNode.Attribute(PLCopenXMLTag.AxisHWNodeID).Value;
                // Attrbute - AxisDisplayNameNodeID
                axesVarWorkSheet.AxisDisplayNameNodeID = workSheetNode.Attribute(PLCopenXMLTag.AxisDisplayNameNodeID).Value;

                axesVarManager.AddAxesVarWorkSheet(axesVarWorkSheet);
            }

            if (axesVarWorkSheet != null)
            {
                // Node - Comment
                ReadComment(workSheetNode, axesVarWorkSheet);
                // node - var
                foreach (XElement xVariable in workSheetNode.Elements(PLCopenXMLTag.Variable))
                {
                    // Each variable element is parsed by the shared parameter reader and appended
                    // to the worksheet in document order.
                    Tag.Variable variable = axisParameterReader.ReadVariable(xVariable);
                    axesVarWorkSheet.AddVariable(variable);
                }
            }
        }

        private void ReadComment(XElement workSheetNode, AxesVarWorkSheet axesVarWorkSheet)
        {
            // Without a documentation element the worksheet's existing Comment is left unchanged.
            var commentNode = workSheetNode.Element(PLCopenXMLTag.Documentation);
            if (commentNode != null)
                axesVarWorkSheet.Comment = commentNode.Value;
        }

        #endregion

    }
}
