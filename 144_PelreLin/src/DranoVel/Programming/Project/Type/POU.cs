using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.Type
{
    /// <summary>
    /// A program organisation unit (program, function block, function, ...): its interface
    /// variables, its code body and, for SFC, its actions and transitions, written as a PLCopen
    /// pou element. Changes in any part are passed on as ProjectModified with the unit's name.
    /// </summary>
    public class POU : NotifyPropertyChanged, IXMLObject, IEditableObject, IBaseInfo, ICodeObject, IObjectOrientedPOU, IDisposable
    {
        private static readonly Dictionary<PouType, string> pouTypeXMLTagMapping = new Dictionary<PouType, string>
        {
            { PouType.PROGRAM, PLCopenXMLTag.Program },
            { PouType.FUNCTION_BLOCK, PLCopenXMLTag.FunctionBlock },
            { PouType.FUNCTION, PLCopenXMLTag.Function },
            { PouType.CLASS, PLCopenXMLTag.Class },
            { PouType.C_RESOURCE, PLCopenXMLTag.CResource },
            { PouType.C_ADDRESS_MAP, PLCopenXMLTag.CAddressMap },
            { PouType.METHOD, PLCopenXMLTag.Method },
            { PouType.INTERFACE, PLCopenXMLTag.Interface }
        };

        private bool _isDisposed;
        private Guid globalId = Guid.NewGuid();
        protected string name;
        protected string comment = string.Empty;
        protected Body codeBody;
        protected PouInterface pouInterface;
        private PouType pouType;
        private ActionManager actionManager;
        private TransitionManager transitionManager;
        private MethodManager methodManager;
        private bool active;

        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;
        public event EventHandler<NameChangedEventArgs> PouNameChanged;

        public POU(string name, PouType pouType, Body codeBody, PouInterface pouInterface)
        {
            this.name = name;
            this.pouType = pouType;
            this.codeBody = codeBody;
            this.pouInterface = pouInterface;
            if (this.codeBody != null)
            {
                this.codeBody.CodeWorkSheet.DataSource = this;
                this.codeBody.ProjectModified += ProjectModifiedEventHandler;
            }
            if (this.pouInterface?.GetVarWorkSheet() != null)
            {
                this.pouInterface.GetVarWorkSheet().ProjectModified += ProjectModifiedEventHandler;
            }
        }

        public POU(string name, PouType pouType, Body codeBody, PouInterface pouInterface, ActionManager actionManager, TransitionManager transitionManager)
            : this(name, pouType, codeBody, pouInterface)
        {
            this.actionManager = actionManager;
            this.actionManager.Owner = this;
            this.actionManager.ProjectModified += ProjectModifiedEventHandler;
            this.transitionManager = transitionManager;
            this.transitionManager.Owner = this;
            this.transitionManager.ProjectModified += ProjectModifiedEventHandler;
        }

        public POU(string name, PouType pouType, Body codeBody, PouInterface pouInterface, MethodManager methodManager)
            : this(name, pouType, codeBody, pouInterface)
        {
            this.methodManager = methodManager;
            this.methodManager.Owner = this;
            this.methodManager.ProjectModified += ProjectModifiedEventHandler;
        }

        ~POU()
        {
            Dispose(false);
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    OldName = name;
                    name = value;
                    RaisePropertyChanged("Name");
                    PouNameChanged?.Invoke(this, new NameChangedEventArgs(OldName, name));
                    var e = new ProjectModifiedEventArgs(true);
                    e.AddIntoCallStack(name);
                    ProjectModified?.Invoke(this, e);
                }
            }
        }

        public string OldName { get; set; }

        /// <summary>
        /// The name with its name space in front ("NameSpace.Name") when one is set.
        /// </summary>
        public virtual string FullName
        {
            get { return string.IsNullOrWhiteSpace(NameSpace) ? Name : NameSpace + "." + Name; }
        }

        public Guid GlobalId
        {
            get { return globalId; }
            set { globalId = value; }
        }

        public PouType PouType
        {
            get { return pouType; }
        }

        public Body CodeBody
        {
            get { return codeBody; }
        }

        public ICodeWorkSheet CodeWorkSheet
        {
            get { return codeBody?.CodeWorkSheet; }
            set
            {
                codeBody.CodeWorkSheet = value;
                RaisePropertyChanged("CodeWorkSheet");
            }
        }

        /// <summary>The POU stands for a device's DTM function: completion shows only its return type.</summary>
        public bool IsDtmPou { get; set; }

        public ProgrammingLanguage CodeLanguage
        {
            get { return codeBody.CodeLanguage; }
        }

        public PouInterface PouInterface
        {
            get { return pouInterface; }
        }

        public ActionManager ActionManager
        {
            get { return actionManager; }
        }

        public TransitionManager TransitionManager
        {
            get { return transitionManager; }
        }

        public MethodManager MethodManager
        {
            get { return methodManager; }
        }

        public POU MethodOwner { get; set; }

        public string Comment
        {
            get { return comment; }
            set
            {
                if (comment != value)
                {
                    comment = value;
                    RaisePropertyChanged("Comment");
                    var e = new ProjectModifiedEventArgs(false);
                    e.AddIntoCallStack(Name);
                    ProjectModified?.Invoke(this, e);
                }
            }
        }

        /// <summary>
        /// A program is active while it is assigned to a task.
        /// </summary>
        public bool Active
        {
            get { return active; }
            set
            {
                if (active != value)
                {
                    active = value;
                    RaisePropertyChanged("Active");
                }
            }
        }

        public string NameSpace { get; set; } = string.Empty;
        public bool IsUsedNameSpace { get; set; }
        public string Version { get; set; }
        public bool EnEno { get; set; } = true;
        public string VirtualFolder { get; set; }
        public bool ForeverLock { get; set; }
        public bool ExternalImplement { get; set; }
        public bool SourceLock { get; set; }
        /// <summary>The bookmark lines of an imported legacy POU (its BOOKMARK_MAP, one entry a line).</summary>
        public string[] BookmarkInfo { get; set; }
        public bool IsEnableRename { get; set; } = true;
        public bool IsDeltaLib { get; set; }
        public bool IsSystemDefault { get; set; }
        public bool IsHidden { get; set; }
        public AccessSpecifier AccessSpecifier { get; set; } = AccessSpecifier.PUBLIC;
        public bool IsAbstract { get; set; }
        public bool IsFinal { get; set; }
        public bool UseExtends { get; set; }
        public string Extends { get; set; }
        public bool UseImplements { get; set; }
        public string Implements { get; set; }
        public bool IsReplace { get; set; }
        public bool IsReadOnly { get; set; }
        public string LibraryVersionInfo { get; set; }
        public Security.Models.SecurityInfo SecurityInfo { get; set; } = new Security.Models.SecurityInfo();

        /// <summary>
        /// The function's return type, kept in its interface.
        /// </summary>
        public Tag.Type.BaseType ReturnType
        {
            get { return pouInterface?.ReturnType; }
            set { pouInterface.ReturnType = value; }
        }

        public void AddVariable(Variable var)
        {
            pouInterface.AddVariable(var);
        }

        public void RemoveVariable(Variable var)
        {
            GetVarWorkSheet()?.RemoveVariable(var);
        }

        /// <summary>
        /// Tells the views that the named property of the POU changed.
        /// </summary>
        public void RaiseProperty(string propertyName)
        {
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// True when an action, transition or method of the POU has that name.
        /// </summary>
        public bool CheckSubObjectNameDuplicated(string name)
        {
            return (actionManager?.IsActionExist(name) ?? false)
                || (transitionManager?.IsTransitionExist(name) ?? false)
                || (methodManager?.IsMethodExist(name) ?? false);
        }

        /// <summary>
        /// True when a variable of that name stands in the POU's own variable table.
        /// </summary>
        public bool CheckVarNameDuplicated(string name)
        {
            return TryGetVariableByName(name, out _);
        }

        /// <summary>
        /// The name for a pasted copy of a local variable: the name itself when it is free, else
        /// the name with the first free number appended (name_1, name_2, ...).
        /// </summary>
        public string GetVaildCopyLocalVarNameWithoutDuplicate(string name)
        {
            string validName = name;
            for (int i = 1; CheckVarNameDuplicated(validName); i++)
            {
                validName = name + "_" + i;
            }
            return validName;
        }

        /// <summary>
        /// The pou element that AppendXml writes.
        /// </summary>
        public XElement GetXmlElement()
        {
            XElement parent = new XElement(PLCopenXMLTag.POU);
            AppendXml(parent);
            return parent.Elements().First();
        }

        public VarWorkSheet GetVarWorkSheet()
        {
            return pouInterface?.GetVarWorkSheet();
        }

        public bool TryGetVariableByName(string varName, out Variable variable)
        {
            variable = null;
            return GetVarWorkSheet()?.TryGetVariableByName(varName, out variable) == true;
        }

        /// <summary>The first free name of the form prefix + number (FB1, FB2, ...) among the POU's variables.</summary>
        public string GetVaildSubObjNameWithoutDuplicate(string objectName)
        {
            int index = 1;
            while (TryGetVariableByName(objectName + index, out _))
            {
                index++;
            }
            return objectName + index;
        }

        /// <summary>Finds in the POU's variables, then in its code.</summary>
        public IEnumerable<PelreLin.DranoVel.UIFramework.Modules.SearchResults.IFindResultInfo> FindAll(PelreLin.DranoVel.UIFramework.Modules.SearchResults.IFindReplaceInfo info)
        {
            var results = new List<PelreLin.DranoVel.UIFramework.Modules.SearchResults.IFindResultInfo>();
            var varResults = GetVarWorkSheet()?.FindAll(info);
            if (varResults != null)
            {
                results.AddRange(varResults);
            }
            if (CodeWorkSheet is PelreLin.DranoVel.UIFramework.Modules.SearchResults.IFindReplace code)
            {
                results.AddRange(code.FindAll(info));
            }
            else if (CodeWorkSheet is SolsaVel.Programming.CFC.CFCWorkSheetEx cfc)
            {
                results.AddRange(new CfcWorkSheetExFindReplace(this, cfc).FindAll(info));
            }
            return results;
        }

        /// <summary>Replaces in the POU's variables, then in its code; returns what was replaced.</summary>
        public IEnumerable<PelreLin.DranoVel.UIFramework.Modules.SearchResults.IFindResultInfo> ReplaceAll(PelreLin.DranoVel.UIFramework.Modules.SearchResults.IFindReplaceInfo info)
        {
            var results = new List<PelreLin.DranoVel.UIFramework.Modules.SearchResults.IFindResultInfo>();
            var varResults = GetVarWorkSheet()?.ReplaceAll(info);
            if (varResults != null)
            {
                results.AddRange(varResults);
            }
            if (CodeWorkSheet is PelreLin.DranoVel.UIFramework.Modules.SearchResults.IFindReplace code)
            {
                results.AddRange(code.ReplaceAll(info));
            }
            return results;
        }

        public virtual void AppendCompileXml(XElement source)
        {
            XElement pou = CreatePouElement();
            pouInterface?.AppendCompileXml(pou);
            codeBody?.AppendCompileXml(pou);
            actionManager?.AppendCompileXml(pou);
            transitionManager?.AppendCompileXml(pou);
            methodManager?.AppendCompileXml(pou);
            source.Add(pou);
        }

        public virtual void AppendXml(XElement source)
        {
            XElement pou = CreatePouElement();
            if (!string.IsNullOrEmpty(VirtualFolder))
            {
                pou.Add(new XAttribute("VirtualFolder", VirtualFolder));
                pou.Add(new XAttribute(PLCopenXMLTag.GlobalID, Convert.ToString(globalId)));
            }
            pou.Add(new XAttribute(PLCopenXMLTag.ForeverLock, ForeverLock));
            pou.Add(new XAttribute(PLCopenXMLTag.Active, Active));
            pou.Add(new XAttribute(PLCopenXMLTag.SourceLock, SourceLock));
            pou.Add(new XAttribute(PLCopenXMLTag.IsEnableRename, IsEnableRename));
            pou.Add(new XAttribute(PLCopenXMLTag.NameSpace, NameSpace ?? string.Empty));
            pou.Add(new XAttribute(PLCopenXMLTag.IsUsedNameSpace, IsUsedNameSpace));
            if (SecurityInfo != null && SecurityInfo.HasPassword)
            {
                pou.Add(new XAttribute(PLCopenXMLTag.HasPassword, true));
                pou.Add(new XAttribute(PLCopenXMLTag.Password, SecurityInfo.Password ?? string.Empty));
            }
            pouInterface?.AppendXml(pou);
            codeBody?.AppendXml(pou);
            actionManager?.AppendXml(pou);
            transitionManager?.AppendXml(pou);
            methodManager?.AppendXml(pou);
            if (!string.IsNullOrEmpty(comment))
            {
                XElement documentation = new XElement(PLCopenXMLTag.Documentation);
                documentation.Add(new XCData(comment));
                pou.Add(documentation);
            }
            source.Add(pou);
        }

        public virtual void ParseXml(XElement source)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }
            if (disposing)
            {
                if (codeBody != null)
                {
                    codeBody.ProjectModified -= ProjectModifiedEventHandler;
                    codeBody.Dispose();
                }
                if (actionManager != null)
                {
                    actionManager.ProjectModified -= ProjectModifiedEventHandler;
                }
                if (transitionManager != null)
                {
                    transitionManager.ProjectModified -= ProjectModifiedEventHandler;
                }
                if (methodManager != null)
                {
                    methodManager.ProjectModified -= ProjectModifiedEventHandler;
                }
                ProjectModified = null;
                PouNameChanged = null;
            }
            _isDisposed = true;
        }

        protected void RaiseProjectModified(object sender, ProjectModifiedEventArgs e)
        {
            ProjectModified?.Invoke(sender, e);
        }

        private XElement CreatePouElement()
        {
            XElement pou = new XElement(PLCopenXMLTag.POU);
            pou.Add(new XAttribute(PLCopenXMLTag.Name, name));
            pou.Add(new XAttribute(PLCopenXMLTag.POUType, pouTypeXMLTagMapping[pouType]));
            if (Version != null)
            {
                pou.Add(new XAttribute(PLCopenXMLTag.P_Version, Version));
            }
            pou.Add(new XAttribute(PLCopenXMLTag.P_En_Eno, EnEno));
            pou.Add(new XAttribute(PLCopenXMLTag.AccessSpecifier, Access.XMLTagMapping[AccessSpecifier]));
            pou.Add(new XAttribute(PLCopenXMLTag.ExternalImplement, ExternalImplement));
            pou.Add(new XAttribute(PLCopenXMLTag.IsAbstract, IsAbstract));
            pou.Add(new XAttribute(PLCopenXMLTag.IsFinal, IsFinal));
            pou.Add(new XAttribute(PLCopenXMLTag.UseExtends, UseExtends));
            pou.Add(new XAttribute(PLCopenXMLTag.Extends, Extends ?? string.Empty));
            pou.Add(new XAttribute(PLCopenXMLTag.UseImplements, UseImplements));
            pou.Add(new XAttribute(PLCopenXMLTag.Implements, Implements ?? string.Empty));
            return pou;
        }

        private void ProjectModifiedEventHandler(object sender, ProjectModifiedEventArgs e)
        {
            e.AddIntoCallStack(Name);
            ProjectModified?.Invoke(sender, e);
        }
    }
}
