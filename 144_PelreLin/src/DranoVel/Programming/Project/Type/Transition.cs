/*
 * Models a transition owned by a POU by pairing a code body with a Variable of derived type
 * "Transition" that carries the same name. Renaming updates that variable, notifies listeners
 * through PropertyChanged, NameChanged and ProjectModified, and adjusts the coil in LD worksheets.
 * ProjectModified raised by the code body is re-raised after the transition's name is added to its
 * call stack. Setting Owner subscribes to the POU's rename event so the variable's worksheet name
 * follows the POU name. Dispose detaches from the body, clears the worksheet's back reference to
 * this object and disposes the body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using UtilityEventArg = PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Language;

namespace PelreLin.DranoVel.Programming.Project.Type
{
    public class Transition : NotifyPropertyChanged, IXMLObject, IEditableObject, IBaseInfo, ICodeObject
    {
        /// <summary>
        /// Set by Dispose(bool) on every path, so a second Dispose call returns immediately.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// A new Guid is generated for each instance; the GlobalId setter can overwrite it.
        /// </summary>
        private Guid globalId = Guid.NewGuid();
        private string name;
        private string comment = string.Empty;
        private CodeWorkSheet.Body codeBody;
        private POU owner;
        /// <summary>
        /// The variable that represents this transition. It is created in the constructor with the
        /// transition's name and renamed whenever Name changes.
        /// </summary>
        private Variable transVar;
        public bool IsEnableRename { get; set; } = true;
        public event EventHandler<UtilityEventArg.NameChangedEventArgs> NameChanged;
        public event EventHandler<UtilityEventArg.ProjectModifiedEventArgs> ProjectModified;
        /// <summary>
        /// constructor of transition class
        /// </summary>
        /// <param name="name">transition name</param>
        /// <param name="codeBody">body of the Transition</param>
        public Transition(string name, CodeWorkSheet.Body codeBody)
        {
            this.name = name;
            // The variable starts with the same name as the transition, in VAR scope, and its
            // derived type is "Transition".
            this.transVar = new Variable(name, new DerivedType("Transition"), VarScope.VAR);

            this.codeBody = codeBody;
            // Points the worksheet back at this transition. codeBody and its worksheet must be
            // non-null here, or the constructor throws.
            this.codeBody.CodeWorkSheet.DataSource = this;
            // Dispose removes this subscription again.
            this.codeBody.ProjectModified += new EventHandler<UtilityEventArg.ProjectModifiedEventArgs>(this.ProjectModifiedEventHandler);
            this.IsSystemDefault = false;
        }

        /// <summary>
        /// The finalizer path passes false, so it only sets _isDisposed and skips the event and
        /// body cleanup.
        /// </summary>
        ~Transition()
        {
            Dispose(false);
        }

        /// <summary>
        /// property of transition name
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                // Assigning the current name does nothing, so no events fire and the LD coil is
                // left unchanged.
                if (name != value)
                {
                    // Records the previous name before it is overwritten, so NameChangedEventArgs
                    // and ModifyCoilName receive both the old and the new name.
                    OldName = name;
                    name = value;
                    transVar.Name = value;
                    this.RaisePropertyChanged("Name");
                    NameChanged?.Invoke(this, new UtilityEventArg.NameChangedEventArgs(OldName, name));

                    // Runs after the NameChanged listeners, so they see the new name before the
                    // coil is updated.
                    ModifyCoilName(OldName, name);

                    // A rename passes true, whereas a Comment edit passes false.
                    var projectEventArgs = new UtilityEventArg.ProjectModifiedEventArgs(true);
                    // Name already holds the new value at this point, so the call stack records
                    // the new name. For example, renaming T1 to T2 pushes T2.
                    projectEventArgs.AddIntoCallStack(Name);
                    ProjectModified?.Invoke(this, projectEventArgs);
                }
            }
        }

        /// <summary>
        /// property of transition variable
        /// </summary>
        public Variable TransVar
        {
            get { return transVar; }
        }

        /// <summary>
        /// property of transition owner POU
        /// </summary>
        public POU Owner
        {
            get { return owner; }
            set
            {
                // A null owner is stored without unsubscribing from the previous owner and without
                // changing the variable's VarWorkSheetName.
                owner = value;
                if (owner != null)
                {
                    // OwnerNameChange is hooked to the owner's PouNameChanged event through the
                    // manager. If the manager is null, no subscription is made.
                    UIFrameworkManager.WeakEventHandlerManager?.AddEventHandler<UtilityEventArg.NameChangedEventArgs>(owner, "PouNameChanged", this.OwnerNameChange);
                    // Copies the owner's current name right away instead of waiting for the next
                    // rename.
                    VarSetName();
                }
            }
        }

        public System.Guid GlobalId
        {
            get
            {
                return globalId;
            }
            set
            {
                globalId = value;
            }
        }

        public ICodeWorkSheet CodeWorkSheet
        {
            get
            {
                // Returns null after Dispose has set codeBody to null.
                return codeBody?.CodeWorkSheet;
            }
            set
            {
                codeBody.CodeWorkSheet = value;
                this.RaisePropertyChanged("CodeWorkSheet");
            }
        }

        public ProgrammingLanguage CodeLanguage
        {
            get
            {
                return codeBody.CodeLanguage;
            }
        }

        public Body CodeBody
        {
            get { return codeBody; }
        }

        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                if (comment != value)
                {
                    comment = value;
                    this.RaisePropertyChanged("Comment");

                    var eventArgs = new UtilityEventArg.ProjectModifiedEventArgs(false);
                    eventArgs.AddIntoCallStack(Name);
                    ProjectModified?.Invoke(this, eventArgs);
                }
            }
        }

        public string OldName { get; set; }

        public string[] BookmarkInfo { get; set; }

        public bool IsSystemDefault { get; set; }

        public bool IsHidden { get; set; }

        /// <summary>
        /// transition's XML format
        /// </summary>
        /// <param name="source">xml parent element</param>
        public void AppendCompileXml(XElement source)
        {
            // The compile form writes the name, the variable and the body, but never the
            // Documentation element that AppendXml adds.
            var transition = new XElement(PLCopenXMLTag.Transition);  //Transition
            transition.Add(new XAttribute(PLCopenXMLTag.Name, name)); //Transition - Name
            this.transVar.AppendCompileXml(transition);
            codeBody.AppendCompileXml(transition);
            source.Add(transition);
        }

        /// <summary>
        /// transition's XML format
        /// </summary>
        /// <param name="source">parent element</param>
        public void AppendXml(XElement source)
        {
            var transition = new XElement(PLCopenXMLTag.Transition); //Transition
            transition.Add(new XAttribute(PLCopenXMLTag.Name, name)); //Transition - Name

            this.transVar.AppendXml(transition);
            codeBody.AppendXml(transition);
            // The Documentation element is written only for a non-empty comment. CDATA keeps the
            // comment text literal.
            if (!string.IsNullOrEmpty(comment))
            {
                var doc = new XElement(PLCopenXMLTag.Documentation); //Add comments
                doc?.Add(new XCData(comment));
                transition.Add(doc);
            }
            source.Add(transition);
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because managed cleanup has already run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// empty interface
        /// </summary>
        /// <param name="source">xml element</param>
        public void ParseXml(XElement source)
        {
        }

        /// <summary>
        /// Passes on the original sender unchanged and only adds this transition's name to the call
        /// stack before re-raising.
        /// </summary>
        private void ProjectModifiedEventHandler(object sender, UtilityEventArg.ProjectModifiedEventArgs e)
        {
            e.AddIntoCallStack(Name);
            ProjectModified?.Invoke(sender, e);
        }
        /// <summary>
        /// delete and add coil when Transition name is changed
        /// </summary>
        /// <param name="oldName">old transition name</param>
        /// <param name="name">new transition name</param>
        private void ModifyCoilName(string oldName, string name)
        {
            // Only LD worksheets have transition coils to rename. ModifyTransitionCoil receives
            // just the new name.
            if (codeBody.CodeWorkSheet is LDWorkSheet && oldName != name)
            {
                (codeBody.CodeWorkSheet as LDWorkSheet).ProgrammingDataLoader.ModifyTransitionCoil(name);
            }
        }

        private void VarSetName()
        {
            if (TransVar != null)
            {
                // With no owner this sets VarWorkSheetName to null.
                TransVar.VarWorkSheetName = owner?.Name;
            }
        }

        private void OwnerNameChange(object sender, UtilityEventArg.NameChangedEventArgs e)
        {
            this.VarSetName();
        }

        /// <summary>
        /// With disposing true, the handlers subscribed to this object are dropped and the body is
        /// unhooked and disposed.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                NameChanged = null;
                ProjectModified = null;

                if (codeBody != null)
                {
                    // The DataSource is cleared only while it still refers to this transition, so
                    // a worksheet reassigned elsewhere is left alone.
                    if (codeBody.CodeWorkSheet?.DataSource == this)
                    {
                        codeBody.CodeWorkSheet.DataSource = null;
                    }

                    // A new delegate for the same target and method compares equal, so this
                    // removes the handler added in the constructor.
                    codeBody.ProjectModified -= new EventHandler<UtilityEventArg.ProjectModifiedEventArgs>(this.ProjectModifiedEventHandler);

                    codeBody.Dispose();
                    codeBody = null;
                }
            }

            _isDisposed = true;
        }

        public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            var searchResultInfos = new List<ProgrammingFindResultInfo>();
            // A null info or empty search text returns an empty list before anything else is
            // touched.
            if (string.IsNullOrEmpty(info?.FindEditorValue))
            {
                return searchResultInfos;
            }

            Utility.StringMatch.GetRegEx(info, false, "");

            // The owner's local variables are searched only in Global or Local mode. owner must be
            // set for this branch.
            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.Global ||
                info.ProgrammingLookAtMode == ProgrammingLookAtMode.Local)  //search Dynamic variable
            {
                //在transtion内搜索local variable和code
                LocalVarWorkSheet local = owner.PouInterface?.GetVarWorkSheet() as LocalVarWorkSheet;
                if (local != null)
                {
                    searchResultInfos.AddRange(local.FindAll(info)?.OfType<ProgrammingFindResultInfo>());
                }
            }

            if (codeBody?.CodeWorkSheet != null)
            {
                // ST and LD results are narrowed to VariableTableView entries, while C results are
                // kept whole.
                if (codeBody?.CodeLanguage == ProgrammingLanguage.ST)
                {
                    var stResult = (codeBody?.CodeWorkSheet as STWorkSheet)?.FindAll(info)?.OfType<ProgrammingFindResultInfo>()?.Where(x => x.ProgrammingViewManagerType == ProgrammingViewManagerType.VariableTableView);
                    searchResultInfos.AddRange(stResult);
                }

                if (codeBody?.CodeLanguage == ProgrammingLanguage.C)
                {
                    var cResult = (codeBody?.CodeWorkSheet as CWorkSheet)?.FindAll(info)?.OfType<ProgrammingFindResultInfo>();
                    searchResultInfos.AddRange(cResult);
                }

                if (codeBody.CodeLanguage == ProgrammingLanguage.LD)
                {
                    var ldResult = (codeBody?.CodeWorkSheet as LDWorkSheet)?.FindAll(info)?.OfType<ProgrammingFindResultInfo>()?.Where(x => x.ProgrammingViewManagerType == ProgrammingViewManagerType.VariableTableView);
                    // Each LD match's member name is appended to
                    // info.ProgrammingLookAtInfo.LocalVariableNames, so the search modifies the
                    // info object passed in.
                    info.ProgrammingLookAtInfo.LocalVariableNames.AddRange(ldResult?.Select(x => x.ProgramLocation.MemberName));
                    searchResultInfos.AddRange(ldResult);
                }
            }
            return searchResultInfos;
        }

        /// <summary>
        /// FindNext returns false and leaves info unchanged.
        /// </summary>
        public bool FindNext(IFindReplaceInfo info)
        {
            return false;
        }

        public bool Replace(IFindReplaceInfo info)
        {
            // Replace returns false and makes no changes.
            return false;
        }

        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            // ReplaceAll returns a new empty list and replaces nothing.
            return new List<ProgrammingFindResultInfo>();
        }
    }
}
