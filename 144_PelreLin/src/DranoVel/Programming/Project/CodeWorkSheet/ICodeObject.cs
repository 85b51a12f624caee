/*
 * Contract for an editable code object that raises property change notifications, states its
 * programming language, and is attached to a code worksheet that can be reassigned.
 */
using System.ComponentModel;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.CodeWorkSheet
{
    public interface ICodeObject : PelreLin.DranoVel.Programming.Utility.IEditableObject, INotifyPropertyChanged
    {
        ProgrammingLanguage CodeLanguage { get; }        
        ICodeWorkSheet CodeWorkSheet { get; set; }
    }
}
