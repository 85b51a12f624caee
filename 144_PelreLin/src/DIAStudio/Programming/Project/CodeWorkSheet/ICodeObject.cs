using System.ComponentModel;
using PelreLin.DIAStudio.Programming.Project.Refactoring;
using PelreLin.DIAStudio.Programming.Project.Type;
using PelreLin.DIAStudio.Programming.Utility;
using PelreLin.DIAStudio.Programming.Utility.Language;
using PelreLin.DIAStudio.Tag.Type;

namespace PelreLin.DIAStudio.Programming.Project.CodeWorkSheet
{
    /// <summary>
    /// A program object that owns a code sheet and reports property changes.
    /// </summary>
    public interface ICodeObject : PelreLin.DIAStudio.Programming.Utility.IEditableObject, INotifyPropertyChanged
    {
        ProgrammingLanguage CodeLanguage { get; }        
        ICodeWorkSheet CodeWorkSheet { get; set; }
    }
}
