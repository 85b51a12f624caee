/*
 * Models one named action of an SFC POU: its code body, a variable of derived type "Action" named
 * after it, a reset-disable flag and a comment. The constructor makes the action the data source
 * of the body's worksheet and subscribes to the body's ProjectModified. Later body edits are
 * re-raised from here with the action's name added to the call stack. The action's own setters
 * raise the same event. Assigning Owner keeps the action variable's worksheet name equal to the
 * owning POU's name, including after POU renames. The action can be written to XML, searched
 * through its worksheets, and disposed to detach it from its body.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Debug;

namespace PelreLin.DranoVel.Programming.Project.Type
{
	public class SfcAction : NotifyPropertyChanged, IDisposable, IXMLObject, IEditableObject, IBaseInfo, ICodeObject
	{
		private bool _isDisposed;

		private string name;

		private Body codeBody;

		private POU owner;

		private bool resetDisable;

		/// <summary>
		/// A fresh identifier is created for each instance; the setter lets a caller replace it.
		/// </summary>
		private Guid globalId = Guid.NewGuid();

		private string comment = string.Empty;

		private Variable actionVar;

		public bool IsEnableRename { get; set; } = true;

		public event EventHandler<NameChangedEventArgs> NameChanged;

		public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

		/// <summary>
		/// Expects a non-null body, because its worksheet and event are used at once. The action
		/// variable is created with the same name, and the Name setter keeps the two names in step.
		/// </summary>
		public SfcAction(string name, Body codeBody)
		{
			this.name = name;
			this.codeBody = codeBody;
			this.codeBody.CodeWorkSheet.DataSource = this;
			this.codeBody.ProjectModified += ProjectModifiedEventHandler;
			actionVar = new Variable(name, new DerivedType("Action"), VarScope.VAR);
			IsSystemDefault = false;
		}
		~SfcAction()
		{
			Dispose(false);
		}
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				// Only a real change does anything. Renaming "A1" to "A2" sets OldName to "A1",
				// renames the action variable, and raises NameChanged with ("A1", "A2"). It then
				// raises ProjectModified with a call stack that starts at "A2".
				if (name != value)
				{
					OldName = name;
					name = value;
					actionVar.Name = value;
					RaisePropertyChanged("Name");
					NameChanged?.Invoke(this, new NameChangedEventArgs(OldName, name));
					// Renames and ResetDisable changes pass true to ProjectModifiedEventArgs,
					// while Comment changes pass false.
					ProjectModifiedEventArgs projectModifiedEventArgs = new ProjectModifiedEventArgs(true);
					projectModifiedEventArgs.AddIntoCallStack(Name);
					ProjectModified?.Invoke(this, projectModifiedEventArgs);
				}
			}
		}

		public Variable ActionVar
		{
			get
			{
				return actionVar;
			}
		}

		public POU Owner
		{
			get
			{
				return owner;
			}
			set
			{
				// A null owner is stored without subscribing and without updating the variable's
				// worksheet name.
				owner = value;
				if (owner != null)
				{
					// Subscribes through the framework's weak event manager to the owner's
					// PouNameChanged, then syncs the name once immediately.
					UIFrameworkManager.WeakEventHandlerManager?.AddEventHandler<NameChangedEventArgs>(owner, "PouNameChanged", OwnerNameChange);
					VarSetName();
				}
			}
		}

		public Guid GlobalId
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
				// The getter returns null when there is no body, for example after Dispose, but
				// the setter below needs a body.
				return codeBody?.CodeWorkSheet;
			}
			set
			{
				codeBody.CodeWorkSheet = value;
				RaisePropertyChanged("CodeWorkSheet");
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
			get
			{
				return codeBody;
			}
		}

		public bool ResetDisable
		{
			get
			{
				return resetDisable;
			}
			set
			{
				if (resetDisable != value)
				{
					resetDisable = value;
					RaisePropertyChanged("ResetDisable");
					ProjectModifiedEventArgs projectModifiedEventArgs = new ProjectModifiedEventArgs(true);
					projectModifiedEventArgs.AddIntoCallStack(Name);
					ProjectModified?.Invoke(this, projectModifiedEventArgs);
				}
			}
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
					RaisePropertyChanged("Comment");
					ProjectModifiedEventArgs projectModifiedEventArgs = new ProjectModifiedEventArgs(false);
					projectModifiedEventArgs.AddIntoCallStack(Name);
					ProjectModified?.Invoke(this, projectModifiedEventArgs);
				}
			}
		}

		public string[] BookmarkInfo { get; set; }

		public bool IsSystemDefault { get; set; }

		public bool IsHidden { get; set; }

		public string OldName { get; set; }

		/// <summary>
		/// Writes an Action element with the name, a Parameter element whose ResetDisable is "true"
		/// or "false", the variable and the body. Unlike AppendXml, it uses the compile forms of
		/// the variable and body and omits the comment.
		/// </summary>
		public void AppendCompileXml(XElement source)
		{
			XElement xElement = new XElement(PLCopenXMLTag.Action);
			xElement.Add(new XAttribute(PLCopenXMLTag.Name, name));
			XElement xElement2 = new XElement(PLCopenXMLTag.Parameter);
			xElement2.Add(new XAttribute(PLCopenXMLTag.ResetDisable, resetDisable.ToString().ToLower()));
			xElement.Add(xElement2);
			actionVar.AppendCompileXml(xElement);
			codeBody.AppendCompileXml(xElement);
			source.Add(xElement);
		}

		public void AppendXml(XElement source)
		{
			XElement xElement = new XElement(PLCopenXMLTag.Action);
			xElement.Add(new XAttribute(PLCopenXMLTag.Name, name));
			XElement xElement2 = new XElement(PLCopenXMLTag.Parameter);
			xElement2.Add(new XAttribute(PLCopenXMLTag.ResetDisable, resetDisable.ToString().ToLower()));
			xElement.Add(xElement2);
			actionVar.AppendXml(xElement);
			codeBody.AppendXml(xElement);
			// The comment is stored as CDATA inside Documentation, and only when it is not empty.
			if (!string.IsNullOrEmpty(comment))
			{
				XElement xElement3 = new XElement(PLCopenXMLTag.Documentation);
				xElement3?.Add(new XCData(comment));
				xElement.Add(xElement3);
			}
			source.Add(xElement);
		}

		public void Dispose()
		{
			Dispose(true);
			// Resources are already released, so the finalizer is not needed.
			GC.SuppressFinalize(this);
		}

		public void ParseXml(XElement source)
		{
		}

		private void ProjectModifiedEventHandler(object sender, ProjectModifiedEventArgs e)
		{
			// Keeps the original sender and adds this action's name, so listeners see the path
			// through nested objects.
			e.AddIntoCallStack(Name);
			ProjectModified?.Invoke(sender, e);
		}

		private void VarSetName()
		{
			if (ActionVar != null)
			{
				// Becomes null when there is no owner.
				ActionVar.VarWorkSheetName = owner?.Name;
			}
		}

		private void OwnerNameChange(object sender, NameChangedEventArgs e)
		{
			VarSetName();
		}

		/// <summary>
		/// Returns an empty list when there is no search text. Otherwise it collects hits from the
		/// owner's local variable worksheet, for CurrentWorkSheet or AssociatedWorkSheets mode
		/// only. It then searches the body's worksheet, chosen by language: ST, C or LD.
		/// </summary>
		public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
		{
			List<ProgrammingFindResultInfo> list = new List<ProgrammingFindResultInfo>();
			if (string.IsNullOrEmpty(info?.FindEditorValue))
			{
				return list;
			}
			string member = info.CurrentDevice + " " + Name;
			string matchPattern = StringMatch.GetRegEx(info, false, "").ToString();
			if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.CurrentWorkSheet || info.ProgrammingLookAtMode == ProgrammingLookAtMode.AssociatedWorkSheets)
			{
				LocalVarWorkSheet localVarWorkSheet = owner.PouInterface?.GetVarWorkSheet() as LocalVarWorkSheet;
				if (localVarWorkSheet != null)
				{
					list.AddRange(localVarWorkSheet.FindAll(info)?.OfType<ProgrammingFindResultInfo>());
				}
			}
			if (codeBody?.CodeWorkSheet != null)
			{
				if (codeBody?.CodeLanguage == ProgrammingLanguage.ST)
				{
					STWorkSheet sTWorkSheet = codeBody?.CodeWorkSheet as STWorkSheet;
					IEnumerable<ProgrammingFindResultInfo> enumerable = sTWorkSheet.FindAll(info)?.OfType<ProgrammingFindResultInfo>();
					if (enumerable != null)
						enumerable.Where((ProgrammingFindResultInfo x) => x.ProgrammingViewManagerType == ProgrammingViewManagerType.LoalVarWorkSheet);
					list.AddRange(enumerable);
				}
				if (codeBody?.CodeLanguage == ProgrammingLanguage.C)
				{
					list.AddRange((codeBody?.CodeWorkSheet as CWorkSheet)?.FindAll(info)?.OfType<ProgrammingFindResultInfo>());
				}
				if (codeBody.CodeLanguage == ProgrammingLanguage.LD)
				{
					LDWorkSheet lDWorkSheet = codeBody?.CodeWorkSheet as LDWorkSheet;
					IEnumerable<ProgrammingFindResultInfo> enumerable4 = lDWorkSheet.FindAll(info)?.OfType<ProgrammingFindResultInfo>();
					IEnumerable<ProgrammingFindResultInfo> obj = ((enumerable4 != null) ? enumerable4.Where((ProgrammingFindResultInfo x) => x.ProgrammingViewManagerType == ProgrammingViewManagerType.LoalVarWorkSheet) : null);
					// For LD, the member names of hits in the local variable worksheet are added
					// to the caller's info.ProgrammingLookAtInfo.LocalVariableNames, so the search
					// info passed in is changed as well as the result list.
					info.ProgrammingLookAtInfo.LocalVariableNames.AddRange(((obj != null) ? obj.Select((ProgrammingFindResultInfo x) => x.ProgramLocation.MemberName) : null));
					list.AddRange(enumerable4);
				}
			}
			return list;
		}

		public bool FindNext(IFindReplaceInfo info)
		{
			return false;
		}

		public bool Replace(IFindReplaceInfo info)
		{
			return false;
		}

		public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
		{
			return new List<ProgrammingFindResultInfo>();
		}

		/// <summary>
		/// Runs only once because of _isDisposed. From the finalizer (disposing false) it only sets
		/// the flag.
		/// </summary>
		protected virtual void Dispose(bool disposing)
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
					ICodeWorkSheet codeWorkSheet = codeBody.CodeWorkSheet;
					// The worksheet's DataSource is cleared only if it still points to this
					// action, so a worksheet that was assigned to another owner keeps its new
					// source.
					if (codeWorkSheet != null && codeWorkSheet.DataSource == this)
					{
						codeWorkSheet.DataSource = null;
					}
					// Unsubscribes before disposing the body and dropping it, so the body no
					// longer calls back into this action.
					codeBody.ProjectModified -= ProjectModifiedEventHandler;
					codeBody.Dispose();
					codeBody = null;
				}
			}
			_isDisposed = true;
		}
	}
}
