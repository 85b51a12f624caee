/*
 * Holds a tree list column's on/off behavior options and the three-state Printable option. Each
 * setter ignores a value equal to the current one. Otherwise it stores the new value and reports
 * the change: through BooleanChanged with the option's name constant for the bool options, or
 * through OnChanged with old and new values for Printable. Assign copies another instance's
 * settings inside a BeginUpdate/EndUpdate bracket.
 */
using System.ComponentModel;
using DevExpress.XtraTreeList;
using DevExpress.Utils;
using DevExpress.Utils.Controls;
using DevExpress.Utils.Serializing;
using DevExpress.XtraTreeList.Localization;
using DevExpress.XtraTreeList.Registrator;
namespace DevExpress.XtraTreeList.Columns
{
	#region TreeListOptionsColumn
	public class TreeListOptionsColumn : BaseTreeListOptions
	{
		/// <summary>
		/// The setters pass these names along with each change notification, so a listener can tell
		/// which option changed without comparing objects.
		/// </summary>
		protected internal const string AllowMoveName = "AllowMove";
		protected internal const string ShowInCustomizationFormName = "ShowInCustomizationForm";
		protected internal const string AllowSortName = "AllowSort";
		protected internal const string AllowFilterName = "AllowFilter";
		protected internal const string AllowSizeName = "AllowSize";
		protected internal const string AllowFocusName = "AllowFocus";
		protected internal const string AllowMoveToCustomizationFormName = "AllowMoveToCustomizationForm";
		protected internal const string ReadOnlyName = "ReadOnly";
		protected internal const string FixedWidthName = "FixedWidth";
		protected internal const string AllowEditName = "AllowEdit";
		protected internal const string ShowInExpressionEditorName = "ShowInExpressionEditor";
		protected internal const string PrintableName = "Printable";
		private bool allowMove;
		private bool allowSize;
		private bool allowSort;
		private bool readOnly;
		private bool fixedWidth;
		private bool allowFocus;
		private bool showInCustomizationForm;
		private bool allowMoveToCustomizationForm;
		private bool allowEdit;
		private bool showInExpressionEditor;
		private DefaultBoolean printable;
		/// <summary>
		/// The starting values match the DefaultValue attributes on the properties: the eight
		/// permission and visibility switches start on, ReadOnly and FixedWidth start off, and
		/// Printable starts at DefaultBoolean.Default.
		/// </summary>
		public TreeListOptionsColumn()
		{
			this.allowMove = this.showInCustomizationForm = this.allowSort = this.allowEdit = this.allowSize = this.allowFocus = this.allowMoveToCustomizationForm = this.showInExpressionEditor = true;
			this.readOnly = this.fixedWidth = false;
			this.printable = DefaultBoolean.Default;
		}
		[XtraSerializableProperty, DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnAllowMove"), DefaultValue(true)]
		public virtual bool AllowMove
		{
			get { return allowMove; }
			set
			{
				// Returning on an equal value means assigning the same value again raises no
				// notification; the same guard appears in every setter of this class.
				if(AllowMove == value)
					return;
				allowMove = value;
				BooleanChanged(AllowMoveName, AllowMove);
			}
		}
		[XtraSerializableProperty, DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnShowInCustomizationForm"), DefaultValue(true)]
		public virtual bool ShowInCustomizationForm
		{
			get { return showInCustomizationForm; }
			set
			{
				if(ShowInCustomizationForm == value)
					return;
				showInCustomizationForm = value;
				BooleanChanged(ShowInCustomizationFormName, ShowInCustomizationForm);
			}
		}
		[XtraSerializableProperty, DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnAllowSort"), DefaultValue(true)]
		public virtual bool AllowSort
		{
			get { return allowSort; }
			set
			{
				if(AllowSort == value)
					return;
				allowSort = value;
				BooleanChanged(AllowSortName, AllowSort);
			}
		}
		[XtraSerializableProperty, DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnAllowSize"), DefaultValue(true)]
		public virtual bool AllowSize
		{
			get { return allowSize; }
			set
			{
				if(AllowSize == value)
					return;
				allowSize = value;
				BooleanChanged(AllowSizeName, AllowSize);
			}
		}
		[XtraSerializableProperty, DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnAllowFocus"), DefaultValue(true)]
		public virtual bool AllowFocus
		{
			get { return allowFocus; }
			set
			{
				if(AllowFocus == value)
					return;
				allowFocus = value;
				BooleanChanged(AllowFocusName, AllowFocus);
			}
		}
		[XtraSerializableProperty, DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnAllowMoveToCustomizationForm"), DefaultValue(true)]
		public virtual bool AllowMoveToCustomizationForm
		{
			get { return allowMoveToCustomizationForm; }
			set
			{
				if(AllowMoveToCustomizationForm == value)
					return;
				allowMoveToCustomizationForm = value;
				BooleanChanged(AllowMoveToCustomizationFormName, AllowMoveToCustomizationForm);
			}
		}
		[XtraSerializableProperty, DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnReadOnly"), DefaultValue(false)]
		public virtual bool ReadOnly
		{
			get { return readOnly; }
			set
			{
				// ReadOnly is stored independently of AllowEdit; this class does not tie the two
				// together, so both can be true at once.
				if(ReadOnly == value)
					return;
				readOnly = value;
				BooleanChanged(ReadOnlyName, ReadOnly);
			}
		}
		[XtraSerializableProperty, DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnFixedWidth"), DefaultValue(false)]
		public virtual bool FixedWidth
		{
			get { return fixedWidth; }
			set
			{
				if(FixedWidth == value)
					return;
				fixedWidth = value;
				BooleanChanged(FixedWidthName, FixedWidth);
			}
		}
		[XtraSerializableProperty, DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnAllowEdit"), DefaultValue(true)]
		public virtual bool AllowEdit
		{
			get { return allowEdit; }
			set
			{
				if(AllowEdit == value)
					return;
				allowEdit = value;
				BooleanChanged(AllowEditName, AllowEdit);
			}
		}
		/// <summary>
		/// Unlike the options above, this property and Printable are not virtual, so a derived
		/// options class cannot override them.
		/// </summary>
		[XtraSerializableProperty, DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnShowInExpressionEditor"), DefaultValue(true)]
		public bool ShowInExpressionEditor
		{
			get { return showInExpressionEditor; }
			set
			{
				if (ShowInExpressionEditor == value)
					return;
				showInExpressionEditor = value;
				BooleanChanged(ShowInExpressionEditorName, ShowInExpressionEditor);
			}
		}
		/// <summary>
		/// Printable has three states, so a plain bool notification cannot carry it; the setter
		/// builds the change arguments itself.
		/// </summary>
		[XtraSerializableProperty, DevExpressXtraTreeListLocalizedDescription("TreeListOptionsColumnPrintable"), DefaultValue(DefaultBoolean.Default)]
		public DefaultBoolean Printable
		{
			get { return printable; }
			set
			{
				if (Printable == value)
					return;
				// The old value is read before the field is overwritten, so the event arguments
				// carry both sides, for example Default then False.
				DefaultBoolean prevValue = Printable;
				printable = value;
				OnChanged(new BaseOptionChangedEventArgs(PrintableName, prevValue, Printable));
			}
		}
		/// <summary>
		/// Copies settings from another options object; the copy runs between BeginUpdate and
		/// EndUpdate, and the finally block guarantees EndUpdate runs even if base.Assign throws.
		/// </summary>
		public override void Assign(BaseOptions options)
		{
			BeginUpdate();
			try
			{
				base.Assign(options);
				TreeListOptionsColumn val = options as TreeListOptionsColumn;
				// When the source is some other options type, only the base part is copied; the
				// early return still passes through the finally block.
				if(val == null)
					return;
				// Most values are written straight to the fields, which skips the setters'
				// equality check and their per-option BooleanChanged calls.
				this.allowMove = val.AllowMove;
				this.showInCustomizationForm = val.ShowInCustomizationForm;
				this.allowSort = val.AllowSort;
				this.allowSize = val.AllowSize;
				this.allowFocus = val.AllowFocus;
				this.AllowMoveToCustomizationForm = val.AllowMoveToCustomizationForm;
				this.readOnly = val.ReadOnly;
				this.fixedWidth = val.FixedWidth;
				this.allowEdit = val.AllowEdit;
				this.showInExpressionEditor = val.ShowInExpressionEditor;
				this.printable = val.Printable;
			}
			finally
			{
				EndUpdate();
			}
		}
	}
	#endregion TreeListOptionsColumn
}
