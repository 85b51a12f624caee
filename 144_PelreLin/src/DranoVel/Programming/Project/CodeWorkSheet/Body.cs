/*
 * Wraps one code worksheet and writes it as an XML body element, whose single child is named after
 * the worksheet's language and is filled by the worksheet itself. ProjectModified events from the
 * worksheet are forwarded to this body's subscribers. The body keeps one subscription on whichever
 * worksheet is current: it is added in the constructor, moved by the CodeWorkSheet setter and
 * removed on Dispose. Disposing the body also disposes the worksheet.
 */
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.CodeWorkSheet
{
	public class Body : NotifyPropertyChanged, IDisposable, IXMLObject
	{
		#region Events
		//--------------------------------------------------------------------------------------------------
		public event EventHandler<ProjectModifiedEventArgs> ProjectModified;
		#endregion

		#region Fields
		//--------------------------------------------------------------------------------------------------
		private bool _isDisposed;
		private string workSheetName = string.Empty;
		private ICodeWorkSheet codeWorkSheet;
		/// <summary>
		/// Each instance starts with a fresh Guid unless it is replaced through GlobalId; none of
		/// the XML methods here write it.
		/// </summary>
		private Guid globalId = Guid.NewGuid();
		#endregion

		#region Constructors
		//--------------------------------------------------------------------------------------------------
		public Body(ICodeWorkSheet codeWorkSheet)
		{
			// A null worksheet makes the subscription on the next line throw.
			this.codeWorkSheet = codeWorkSheet;
			this.codeWorkSheet.ProjectModified += ProjectModifiedEventHandler;
		}

		~Body()
		{
			this.Dispose(disposing: false);
		}
		#endregion

		#region Properties
		//--------------------------------------------------------------------------------------------------
		public string WorkSheetName
		{
			get => this.workSheetName;
			set
			{
				// Only an actual change raises a notification, so assigning the same name again is
				// silent.
				if (this.workSheetName != value)
				{
					this.workSheetName = value;
					this.RaisePropertyChanged("WorkSheetName");
				}
			}
		}

		public Guid GlobalId
		{
			get => this.globalId;
			set => this.globalId = value;
		}

		public ProgrammingLanguage CodeLanguage => this.codeWorkSheet.CodeLanguage;

		public ICodeWorkSheet CodeWorkSheet
		{
			get => this.codeWorkSheet;
			set
			{
				// The old worksheet is unhooked first so it stops relaying through this body; the
				// field is replaced before the new value is subscribed, so a null value throws
				// after the swap.
				this.codeWorkSheet.ProjectModified -= this.ProjectModifiedEventHandler;
				this.codeWorkSheet = value;
				this.codeWorkSheet.ProjectModified += this.ProjectModifiedEventHandler;
				this.RaisePropertyChanged("CodeWorkSheet");
				// CodeLanguage is read from the worksheet, so it changes with it and is announced
				// too.
				this.RaisePropertyChanged("CodeLanguage");
			}
		}
		#endregion

		#region Methods
		//--------------------------------------------------------------------------------------------------
		public void AppendCompileXml(XElement source)
		{
			XElement xElement = new XElement(PLCopenXMLTag.Body);
			// An empty name leaves the attribute out rather than writing an empty one.
			if (this.workSheetName != string.Empty)
			{
				xElement.Add(new XAttribute(PLCopenXMLTag.WorksheetName, this.workSheetName));
			}
			// The language value's text becomes the element name, so the worksheet's content sits
			// one level below a language-named element.
			XElement xElement2 = new XElement(Convert.ToString(this.CodeLanguage));
			this.codeWorkSheet.AppendCompileXml(xElement2);
			xElement.Add(xElement2);
			source.Add(xElement);
		}

		public void AppendXml(XElement source)
		{
			XElement xElement = new XElement(PLCopenXMLTag.Body);
			if (this.workSheetName != string.Empty)
			{
				xElement.Add(new XAttribute(PLCopenXMLTag.WorksheetName, this.workSheetName));
			}
			XElement xElement2 = new XElement(Convert.ToString(this.CodeLanguage));
			this.codeWorkSheet.AppendXml(xElement2);
			xElement.Add(xElement2);
			source.Add(xElement);
		}

		/// <summary>
		/// This builds the same element as the overload above but returns it unattached.
		/// </summary>
		public XElement AppendXml()
		{
			XElement xElement = new XElement(PLCopenXMLTag.Body);
			if (this.workSheetName != string.Empty)
			{
				xElement.Add(new XAttribute(PLCopenXMLTag.WorksheetName, this.workSheetName));
			}
			XElement xElement2 = new XElement(Convert.ToString(this.CodeLanguage));
			this.codeWorkSheet.AppendXml(xElement2);
			xElement.Add(xElement2);
			return xElement;
		}

		public void Dispose()
		{
			this.Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		public void ParseXml(XElement source)
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			if (this._isDisposed)
			{
				return;
			}
			// Only an explicit Dispose touches the worksheet; from the finalizer, other managed
			// objects may already be finalized.
			if (disposing)
			{
				this.CodeWorkSheet.ProjectModified -= this.ProjectModifiedEventHandler;
				this.CodeWorkSheet.Dispose();
			}
			// Setting this flag makes repeated calls do nothing.
			this._isDisposed = true;
		}
		#endregion

		#region Event Handlers
		//--------------------------------------------------------------------------------------------------
		private void ProjectModifiedEventHandler(object sender, ProjectModifiedEventArgs e)
		{
			// The original sender is passed on, so subscribers see the object that raised the
			// event, not this body.
			this.ProjectModified?.Invoke(sender, e);
		}
		#endregion
	}

}
