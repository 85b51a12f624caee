namespace PelreLin.DranoVel.Programming.Project.GraphObject.FBD
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using PelreLin.DranoVel.Programming.Model;
    using PelreLin.DranoVel.Programming.Utility;
    using PelreLin.DranoVel.Programming.Utility.Xml;

    /// <summary>
    /// The out variables marco.
    /// </summary>
    public class OutVariablesMarco : BaseGraphObject, IGraphicLangAddressUsages, ILDObject, IFBDObject, ISFCObject
    {
        /// <summary>
        /// The register usage list.
        /// </summary>
        public List<IGraphicLangAddressUsageInfo> AllRegisterUsageList
        {
            get
            {
                // Usages are gathered from each output variable in list order. An empty group
                // yields an empty list, never null.
                List<IGraphicLangAddressUsageInfo> result = new List<IGraphicLangAddressUsageInfo>();
                foreach (var outVariable in this.outVarList)
                {
                    result.AddRange(outVariable.AllRegisterUsageList);
                }

                return result;
            }
        }

        #region 私有成员

        /// <summary>
        /// The out var list.
        /// </summary>
        private List<OutVariable> outVarList = new List<OutVariable>();

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="OutVariablesMarco"/> class.
        /// </summary>
        public OutVariablesMarco()
        {

        }

        /// <summary>
        /// Gets the var list.
        /// </summary>
        public List<OutVariable> VarList
        {
            get
            {
                // The live list is returned, so callers can change membership directly without
                // going through AddOutVariable.
                return this.outVarList;
            }
        }

        /// <summary>
        /// The add out variable.
        /// </summary>
        /// <param name="var">
        /// The var.
        /// </param>
        public void AddOutVariable(OutVariable var)
        {
            // Null and duplicate entries are not checked. A variable added twice is written twice.
            this.outVarList.Add(var);
        }

        /// <summary>
        /// Append Xml information
        /// </summary>
        /// <param name="source">parent Xml Node</param>
        public override void AppendXml(XElement source)
        {
            XElement variableMarco = new XElement(PLCopenXMLTag.OutVariablesMarco);

            // add all out variable elements information
            if (this.outVarList.Any())
            {
                foreach (OutVariable output in this.outVarList)
                {
                    // Each child takes the group's IsUseGlobalId before it is written, so the
                    // group's id mode applies to every member. This overwrites the child's
                    // previous value.
                    output.IsUseGlobalId = this.IsUseGlobalId;
                    output.AppendXml(variableMarco);
                }

            }

            // The group element is always added, even when it has no variables.
            source.Add(variableMarco);
        }

        /// <summary>
        /// Parse Xml information
        /// </summary>
        /// <param name="source">Parent Xml Node</param>
        public override void ParseXml(XElement source)
        {

        }
    }
}
