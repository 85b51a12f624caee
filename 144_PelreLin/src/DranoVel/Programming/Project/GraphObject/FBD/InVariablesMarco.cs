namespace PelreLin.DranoVel.Programming.Project.GraphObject.FBD
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using PelreLin.DranoVel.Programming.GraphicLangModel;
    using PelreLin.DranoVel.Programming.Model;
    using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
    using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
    using PelreLin.DranoVel.Programming.Utility;
    using PelreLin.DranoVel.Programming.Utility.Xml;

    /// <summary>
    /// In variable marco object
    /// </summary>
    public class InVariablesMarco : BaseGraphObject, IGraphicLangAddressUsages, ILDObject, IFBDObject, ISFCObject
    {
        /// <summary>
        /// The register usage list.
        /// </summary>
        public List<IGraphicLangAddressUsageInfo> AllRegisterUsageList
        {
            get
            {
                // Usages are gathered from each input variable in list order. An empty group
                // yields an empty list, never null.
                List<IGraphicLangAddressUsageInfo> result = new List<IGraphicLangAddressUsageInfo>();
                foreach (var inVariable in this.inVarList)
                {
                    result.AddRange(inVariable.AllRegisterUsageList);
                }

                return result;
            }
        }

        #region 私有成员

        /// <summary>
        /// The in var list.
        /// </summary>
        private List<InVariable> inVarList = new List<InVariable>();

        #endregion

        /// <summary>
        /// 初始化 <see cref="InVariablesMarco"/> 类的新实例。
        /// </summary>
        public InVariablesMarco()
        {
            
        }

        /// <summary>
        /// Gets the var list.
        /// </summary>
        public List<InVariable> VarList
        {
            get
            {
                // The live list is returned, so callers can add or remove variables directly,
                // bypassing AddInVariable.
                return this.inVarList;
            }
        }

        /// <summary>
        /// The add in variable.
        /// </summary>
        /// <param name="var">
        /// The var.
        /// </param>
        public void AddInVariable(InVariable var)
        {
            // Null and duplicate entries are not checked. A variable added twice is written twice
            // and reports its usages twice.
            this.inVarList.Add(var);
        }

        /// <summary>
        /// Append Xml information
        /// </summary>
        /// <param name="source">Parent Xml Node</param>
        public override void AppendXml(XElement source)
        {
            XElement variablesMarco = new XElement(PLCopenXMLTag.InVariablesMarco);

            // add all in variable elements information
            if (this.inVarList.Any())
            {
                foreach (InVariable input in this.inVarList)
                {
                    // Each child takes the group's IsUseGlobalId before it is written, so all
                    // members use the same id mode as their group. This permanently overwrites
                    // each child's own setting.
                    input.IsUseGlobalId = this.IsUseGlobalId;
                    input.AppendXml(variablesMarco);
                }
            }

            // The group element is added even when it has no variables, so an empty group still
            // appears as an empty element.
            source.Add(variablesMarco);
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
