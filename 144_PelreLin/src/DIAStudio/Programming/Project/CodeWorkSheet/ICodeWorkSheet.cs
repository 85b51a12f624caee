using System;
using System.Xml.Linq;
using PelreLin.DIAStudio.Programming.Project.Fbd.GraphLangModel;
using PelreLin.DIAStudio.Programming.Project.Function.JumpLogic;
using PelreLin.DIAStudio.Programming.Project.Il;
using PelreLin.DIAStudio.Programming.Project.Ld.GraphLangModel;
using PelreLin.DIAStudio.Programming.Project.Sfc;
using PelreLin.DIAStudio.Programming.Project.Type;
using PelreLin.DIAStudio.Programming.Utility.Xml;
using PelreLin.DIAStudio.Programming.Utility.Debug;
using PelreLin.DIAStudio.Programming.Utility;
using PelreLin.DIAStudio.Programming.Utility.Language;
using PelreLin.DIAStudio.Tag.Type;
using PelreLin.DIAStudio.Programming.Utility.EventArg;

namespace PelreLin.DIAStudio.Programming.Project.CodeWorkSheet
{
    /// <summary>
    /// A code sheet that can be saved to XML, disposed, and that reports edits through
    /// ProjectModified.
    /// </summary>
    public interface ICodeWorkSheet : IXMLObject, IDisposable
    {
        ProgrammingLanguage CodeLanguage { get; }        
        object DataSource { get; set; }
        
        event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        /// <summary>
        /// Applies a variable rename of the given type inside the sheet.
        /// </summary>
        void UpdateVariableName(BaseType dataType, string oldName, string newName);
        void CleanProjectModifiedEvent();
        /// <summary>
        /// Adds the sheet content to the XML used for compiling, which may differ from the saved
        /// project XML.
        /// </summary>
        void AppendCompileXml(XElement source);        
        void SetFbInstanceFlag(bool isFbInstance);
        ICodeWorkSheet DeepCopy();
    }
}
