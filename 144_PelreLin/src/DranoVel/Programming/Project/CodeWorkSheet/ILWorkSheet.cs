/*
 * Holds Instruction List code as text and writes that text to XML. The text comes from the Text
 * property of the TextWorkSheet base class. AppendXml stores it as a CDATA child of the given
 * element. The class is exported through MEF with a NonShared policy, so each import gets its own
 * instance. CodeLanguage is fixed to IL.
 */
using System;
using System.ComponentModel.Composition;
using System.Xml.Linq;
using SolsaVel.Common.Utility;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.CodeWorkSheet
{
    /// <summary>
    /// IL代碼工作表
    /// </summary>
    [Export(typeof(ILWorkSheet)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class ILWorkSheet : TextWorkSheet, ICodeWorkSheet
    {
        /// <summary>
        /// 構造函數
        /// </summary>
        public ILWorkSheet()
        {

        }

        #region ICodeWorkSheet 成员

        public ProgrammingLanguage CodeLanguage
        {
            get
            {
                // The value is a constant, not a field, so no instance can report a different
                // language.
                return ProgrammingLanguage.IL;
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
        /// IL代碼打包為xml
        /// </summary>
        /// <param name="source"></param>
        public void AppendXml(XElement source)
        {
            // A null Text adds nothing to source. Any other value becomes a CDATA section, so
            // characters such as < and & in the code are written literally and are not read as
            // markup.
            if (this.Text != null)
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
