/*
 * Holds Machine State Manager code as text and writes that text to XML. The text comes from the
 * Text property of the TextWorkSheet base class. AppendXml adds it to the given element as a CDATA
 * child. The class is exported through MEF with a NonShared policy, so each import gets a separate
 * instance. CodeLanguage is fixed to MSM.
 */
using System;
using System.Xml.Linq;
using System.ComponentModel.Composition;
using SolsaVel.Common.Utility;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.CodeWorkSheet
{
    /// <summary>
    /// Machine State Manager工作表
    /// </summary>
    [Export(typeof(MsmWorkSheet)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class MsmWorkSheet : TextWorkSheet, ICodeWorkSheet
    {
        /// <summary>
        /// 構造函數
        /// </summary>
        public MsmWorkSheet()
        {

        }

        #region ICodeWorkSheet 成员

        public ProgrammingLanguage CodeLanguage
        {
            get
            {
                // The language is a constant and is not stored per instance.
                return ProgrammingLanguage.MSM;
            }
        }

        /// <summary>
        /// Untyped auto-property with no logic, so the class never checks what is stored in it.
        /// </summary>
        public object DataSource
        {
            get;
            set;
        }
        #endregion

        #region IXMLObject 成员

        public void AppendCompileXml(System.Xml.Linq.XElement source)
        {
        }
        /// <summary>
        /// 将代码打包至xml
        /// </summary>
        /// <param name="source"></param>
        public void AppendXml(XElement source)
        {
            // The text is wrapped in a CDATA section and appended as a child of source. Characters
            // such as < and & are therefore written literally and are not read as markup.
            source.Add(new XCData(this.Text));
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

        public void UpdateVariableName(PelreLin.DranoVel.Tag.Type.BaseType dataType, string oldName, string newName)        {
            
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
