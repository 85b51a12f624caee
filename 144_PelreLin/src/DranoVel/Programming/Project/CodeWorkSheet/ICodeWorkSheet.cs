/*
 * Contract shared by code worksheets. Each one is XML-serializable and disposable, states its
 * language, carries an untyped data source and exposes a ProjectModified event. It also renames
 * variables of a given type, appends compile XML, sets a function block instance flag and produces
 * a deep copy.
 */
using System;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Utility.EventArg;

namespace PelreLin.DranoVel.Programming.Project.CodeWorkSheet
{
    public interface ICodeWorkSheet : IXMLObject, IDisposable
    {
        ProgrammingLanguage CodeLanguage { get; }        
        object DataSource { get; set; }
        
        event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        void UpdateVariableName(BaseType dataType, string oldName, string newName);
        void CleanProjectModifiedEvent();
        void AppendCompileXml(XElement source);        
        void SetFbInstanceFlag(bool isFbInstance);
        ICodeWorkSheet DeepCopy();
    }
}
