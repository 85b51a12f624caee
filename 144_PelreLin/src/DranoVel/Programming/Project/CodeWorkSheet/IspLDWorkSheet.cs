/*
 * Represents a mixed-language Ladder Diagram worksheet as an ordered list of LDNetwork objects.
 * Callers add networks with AddLDNetwork, and AppendXml later writes them into one XML element in
 * the order they were added. The class is exported through MEF with a NonShared policy, so each
 * import gets its own list of networks. CodeLanguage returns the private codeLanguage field.
 * ProjectModified keeps its subscribers until CleanProjectModifiedEvent clears them.
 */
using SolsaVel.Common.Utility;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.CodeWorkSheet
{
    /// <summary>
    /// 混語言 Ladder Diagram 之源碼工作表
    /// </summary>
    [Export(typeof(IspLDWorkSheet)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class IspLDWorkSheet : ICodeWorkSheet
    {
        private ProgrammingLanguage codeLanguage;

        /// <summary>
        /// Networks in the order they were added; this order is also the order of their XML.
        /// </summary>
        private List<LDNetwork> codeBody = new List<LDNetwork>();//指令序列

        #region ICodeWorkSheet 成员

        public event EventHandler<PelreLin.DranoVel.Programming.Utility.EventArg.ProjectModifiedEventArgs> ProjectModified;

        public ProgrammingLanguage CodeLanguage
        {
            get { return codeLanguage; }
        }

        /// <summary>
        /// Untyped auto-property with no logic, so the class never checks what is stored in it.
        /// </summary>
        public object DataSource
        {
            get;
            set;
        }

        /// <summary>
        /// 清除事件
        /// </summary>
        public void CleanProjectModifiedEvent()
        {
            // Assigning null drops all handlers together, not only the handler of the caller.
            this.ProjectModified = null;
        }
        #endregion

        /// <summary>
        /// 添加一个新的LDNetwork
        /// </summary>
        /// <param name="ldNetwork"></param>
        public void AddLDNetwork(LDNetwork ldNetwork)
        {
            // The method does no null or duplicate check. For example, adding network A twice and
            // then B gives the list A, A, B, and AppendXml writes three networks.
            codeBody.Add(ldNetwork);
        }

        #region IXMLObject 成员

        public void AppendCompileXml(System.Xml.Linq.XElement source)
        {
        }

        /// <summary>
        /// 將Ladder Diagram代碼打包為xml
        /// </summary>
        /// <param name="source"></param>
        public void AppendXml(XElement source)
        {
            // Each network writes its own XML into the same source element, one after another, so
            // an empty list leaves source unchanged.
            foreach (LDNetwork d in codeBody)
            {
                d.AppendXml(source);
            }
        }

        public void ParseXml(XElement source)
        {
        }
        #endregion

        #region ICodeWorkSheet 成员


        public ICodeWorkSheet DeepCopy()
        {
            throw new NotImplementedException();
        }

        public void UpdateVariableName(BaseType dataType, string oldName, string newName)
        {
           
        }

        public void SetFbInstanceFlag(bool isFbInstance)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
           
        }

        #endregion
    }
}
