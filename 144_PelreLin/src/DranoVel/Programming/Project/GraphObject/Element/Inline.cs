/*
 * Wraps a code worksheet placed inline in a graph, with an optional worksheet name. CodeLanguage
 * reads the language from the worksheet, and DeepCopy copies the worksheet through its own
 * DeepCopy. AppendXml writes an inline element holding the worksheet name, when set, and whatever
 * the worksheet appends inside it.
 */
using System;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.Element
{
    public class Inline : IXMLObject
    {
        #region Private Members
        private ICodeWorkSheet codeWorkSheet;
        private string workSheetName = string.Empty;
        private Guid globalId = Guid.NewGuid();
        #endregion Private Members
        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="Inline"/> class.
        /// </summary>
        /// <param name="codeWorkSheet">The code work sheet.</param>
        public Inline(ICodeWorkSheet codeWorkSheet)
        {
            this.codeWorkSheet = codeWorkSheet;
        }

        /// <summary>
        /// copy.CodeWorkSheet must be non-null, because it is dereferenced here. The copy gets a
        /// new GlobalId.
        /// </summary>
        public Inline(Inline copy)
        {
            codeWorkSheet = copy.codeWorkSheet.DeepCopy();
            workSheetName = copy.workSheetName;
        }

        #endregion ctor

        #region Public Properties
        public string WorkSheetName
        {
            get { return workSheetName; }
            set { workSheetName = value; }
        }

        public Guid GlobalId
        {
            get { return globalId; }
            set { globalId = value; }
        }

        public ProgrammingLanguage CodeLanguage
        {
            // This dereferences the worksheet, so a null worksheet makes it throw
            // NullReferenceException.
            get { return codeWorkSheet.CodeLanguage; }
        }

        public ICodeWorkSheet CodeWorkSheet
        {
            get { return codeWorkSheet; }
            set { codeWorkSheet = value; }
        }
        #endregion Public Properties

        #region IXMLObject
        public void AppendXml(XElement source)
        {
            XElement xInline=new XElement(PLCopenXMLTag.Inline);
            // Skipped when null or empty, so an unnamed worksheet produces an inline element with
            // no name attribute.
            if (!string.IsNullOrEmpty(workSheetName))
            {
                xInline.Add(new XAttribute(PLCopenXMLTag.WorksheetName, workSheetName));
            }
            // The worksheet writes its own content into the inline element. GlobalId is not
            // written.
            codeWorkSheet.AppendXml(xInline);
            source.Add(xInline);
        }

        public void ParseXml(XElement source)
        {
        }
        #endregion IXMLOBject

        public Inline DeepCopy()
        {
            return new Inline(this);
        }
    }
}
