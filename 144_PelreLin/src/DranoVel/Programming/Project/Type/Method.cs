/*
 * Models a method as a POU of type METHOD, building qualified names from its owner or namespace
 * and writing itself to PLCopen XML in two forms. The constructor hooks the variable worksheet of
 * the method's interface so that variable edits bubble up as ProjectModified with this method's
 * name on the call stack; Dispose removes that hook again. The compile form carries only the
 * attributes and the code body, while the project form also includes the interface and any
 * comment.
 */
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;

namespace PelreLin.DranoVel.Programming.Project.Type
{
    public class Method : POU, IXMLObject, ICodeObject
    {
        private bool _isDisposed;
        public event EventHandler<Utility.EventArg.NameChangedEventArgs> NameChanged;

        public Method(string name, Body codeBody, PouInterface pouInterface) : base(name, PouType.METHOD, codeBody, pouInterface)
        {
            // pouInterface is assigned by the base constructor, so it is usable here; it must be
            // non-null or this line throws.
            this.pouInterface.GetVarWorkSheet().ProjectModified += new EventHandler<Utility.EventArg.ProjectModifiedEventArgs>(ProjectModifiedEventHandler);
            IsSystemDefault = false;
        }

        /// <summary>
        /// With owner full name "Ns.FB1" and Name "Run" this yields "Ns.FB1.Run"; without an owner
        /// but with namespace "Ns" it yields "Ns.Run"; otherwise just "Run".
        /// </summary>
        public override string FullName
        {
            get
            {
                if (MethodOwner != null)
                    return MethodOwner.FullName + "." + Name;
                else
                    if (!string.IsNullOrWhiteSpace(NameSpace))
                        return NameSpace + "." + Name;
                    else
                        return Name;
            }
        }

        /// <summary>
        /// Joins without a separator: owner name "FB1" and Name "Run" give "FB1Run".
        /// </summary>
        public string FullNameWithoutNameSpace
        {
            get
            {
                if (MethodOwner != null)
                    return MethodOwner.Name + Name;
                else
                    return Name;
            }
        }

        /// <summary>
        /// Leaves out the interface and documentation that AppendXml writes; a null code body just
        /// omits the body element.
        /// </summary>
        public override void AppendCompileXml(XElement source)
        {
            XElement method = new XElement(PLCopenXMLTag.Method);

            method.Add(new XAttribute(PLCopenXMLTag.Name, this.name));
            method.Add(new XAttribute(PLCopenXMLTag.AccessSpecifier, Access.XMLTagMapping[this.AccessSpecifier]));
            method.Add(new XAttribute(PLCopenXMLTag.ExternalImplement, this.ExternalImplement));
            method.Add(new XAttribute(PLCopenXMLTag.IsAbstract, this.IsAbstract));

            this.codeBody?.AppendCompileXml(method);

            source.Add(method);
        }

        public override void AppendXml(XElement source)
        {
            XElement method = new XElement(PLCopenXMLTag.Method);


            method.Add(new XAttribute(PLCopenXMLTag.Name, this.name));
            method.Add(new XAttribute(PLCopenXMLTag.AccessSpecifier, Access.XMLTagMapping[this.AccessSpecifier]));
            method.Add(new XAttribute(PLCopenXMLTag.ExternalImplement, this.ExternalImplement));
            method.Add(new XAttribute(PLCopenXMLTag.IsAbstract, this.IsAbstract));

            this.pouInterface?.AppendXml(method);

            this.codeBody?.AppendXml(method);

            // Documentation is written as CDATA only for a non-empty comment, so the comment text
            // needs no escaping.
            if (!string.IsNullOrEmpty(comment))
            {
                XElement documentation = new XElement(PLCopenXMLTag.Documentation);
                documentation?.Add(new XCData(comment));
                method.Add(documentation);
            }
            source.Add(method);
        }

        public override void ParseXml(XElement source)
        {

        }

        protected override void Dispose(bool disposing)
        {
            // Guards against repeated calls, so handlers are detached and base disposal runs at
            // most once.
            if (_isDisposed)
            {
                return;
            }
            if (disposing)
            {
                // Clears every NameChanged subscriber so disposed methods hold no references to
                // listeners.
                NameChanged = null;

                var workSheet = pouInterface?.GetVarWorkSheet();

                if (workSheet != null)
                {
                    workSheet.ProjectModified -= ProjectModifiedEventHandler;
                }
            }
            // The flag is set before base disposal, so a re-entrant Dispose from the base returns
            // early.
            _isDisposed = true;
            base.Dispose(disposing);
        }

        #region Event handler

        /// <summary>
        /// Adds this method's name before passing the event up through the base class's raise
        /// method.
        /// </summary>
        private void ProjectModifiedEventHandler(object sender, Utility.EventArg.ProjectModifiedEventArgs e)
        {
            e.AddIntoCallStack(Name);
            RaiseProjectModified(sender, e);
        }

        #endregion
    }
}
