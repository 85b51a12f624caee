// Stand-in for DevExpress WinForms: what the EtherCAT network view (009) uses of the editors, tooltips,
// tree list and dock manager besides the rest: per-control tooltip texts, super-tooltip setup, the
// look-up editor's columns and popup, radio items with tags, sorting and best-fit of tree lists, hidden
// dock panels and the layout panel base.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.Utils
{
    public partial class ToolTipController
    {
        readonly Dictionary<Control, string> titles = new Dictionary<Control, string>();
        readonly Dictionary<Control, string> toolTips = new Dictionary<Control, string>();

        public bool AllowHtmlText { get; set; }

        public void SetAllowHtmlText(Control control, DefaultBoolean value) { }

        public void SetTitle(Control control, string value) => titles[control] = value;

        /// <summary>The text shown as the hint of the control when the mouse rests on it.</summary>
        public void SetToolTip(Control control, string value)
        {
            toolTips[control] = value;
            control.MouseHover -= ShowControlToolTip;
            control.MouseLeave -= HideControlToolTip;
            if (string.IsNullOrEmpty(value)) return;
            control.MouseHover += ShowControlToolTip;
            control.MouseLeave += HideControlToolTip;
        }

        void ShowControlToolTip(object sender, EventArgs e)
        {
            var control = (Control)sender;
            titles.TryGetValue(control, out var title);
            ShowHint(string.IsNullOrEmpty(title) ? toolTips[control] : title + Environment.NewLine + toolTips[control], Cursor.Position);
        }

        void HideControlToolTip(object sender, EventArgs e) => HideHint();
    }

    public partial class ToolTipControlInfo
    {
        public ToolTipControlInfo(object obj, string text, ToolTipIconType iconType) : this(obj, text) { IconType = iconType; }

        public ToolTipIconType IconType { get; set; }
        public SuperToolTip SuperTip { get; set; }
    }

    public class ToolTipTitleItemImageOptions
    {
        public Image Image { get; set; }
    }

    public partial class ToolTipTitleItem
    {
        public ToolTipTitleItemImageOptions ImageOptions { get; } = new ToolTipTitleItemImageOptions();
    }

    public class ToolTipSeparatorItem : BaseToolTipItem
    {
    }

    public static class ToolTipItemListExtensions
    {
        public static void AddSeparator(this List<BaseToolTipItem> items) => items.Add(new ToolTipSeparatorItem());
    }

    /// <summary>What a super tooltip is made of: a title, the contents and a footer.</summary>
    public class SuperToolTipSetupArgs
    {
        public ToolTipTitleItem Title { get; } = new ToolTipTitleItem();
        public ToolTipItem Contents { get; } = new ToolTipItem();
        public ToolTipTitleItem Footer { get; } = new ToolTipTitleItem();
    }

    public partial class SuperToolTip
    {
        /// <summary>Replaces the items by the title, contents and footer that have text.</summary>
        public void Setup(SuperToolTipSetupArgs args)
        {
            Items.Clear();
            foreach (var item in new BaseToolTipItem[] { args.Title, args.Contents, args.Footer })
                if (!string.IsNullOrEmpty(item.Text)) Items.Add(item);
        }
    }

    public partial class AppearanceObject
    {
        AppearanceObject headerPanel;

        /// <summary>The change of font style that the drawing adds to the font.</summary>
        public FontStyle FontStyleDelta { get; set; }

        /// <summary>The appearance of the column headers of the control this appearance belongs to.</summary>
        public AppearanceObject HeaderPanel => headerPanel ?? (headerPanel = new AppearanceObject());
    }
}

namespace DevExpress.Utils.Layout
{
    /// <summary>The base of the layout panels.</summary>
    public class XtraLayoutPanelBase : Panel
    {
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public partial class RadioGroupItem
    {
        public RadioGroupItem(object value, string description, bool enabled, object tag) : this(value, description)
        {
            Enabled = enabled;
            Tag = tag;
        }

        public object Tag { get; set; }
    }

    /// <summary>A column of the look-up editor's drop-down list.</summary>
    public class LookUpColumnInfo
    {
        public LookUpColumnInfo(string fieldName) { FieldName = fieldName; }

        public string FieldName { get; }
        public bool Visible { get; set; } = true;
    }

    public class LookUpColumnInfoCollection : Collection<LookUpColumnInfo>
    {
        public LookUpColumnInfo this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);
    }
}

namespace DevExpress.XtraEditors.Popup
{
    /// <summary>The drop-down window of a look-up editor.</summary>
    public class PopupLookUpEditForm : Form
    {
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItemLookUpEdit
    {
        public DevExpress.XtraEditors.Controls.LookUpColumnInfoCollection Columns { get; } = new DevExpress.XtraEditors.Controls.LookUpColumnInfoCollection();
        public int DropDownRows { get; set; } = 7;
        public event EventHandler Popup;

        public void ForceInitialize() { }

        /// <summary>One column per public property of the data source's items.</summary>
        public void PopulateColumns()
        {
            Columns.Clear();
            var items = DataSource as System.Collections.IEnumerable;
            var first = items?.Cast<object>().FirstOrDefault();
            if (first == null) return;
            foreach (var property in first.GetType().GetProperties())
                Columns.Add(new DevExpress.XtraEditors.Controls.LookUpColumnInfo(property.Name));
        }

        internal void RaisePopup(object sender) => Popup?.Invoke(sender, EventArgs.Empty);
    }
}

namespace DevExpress.XtraEditors
{
    public partial class LookUpEdit
    {
        /// <summary>The stand-in drops down the combo box's own list, which is no separate form.</summary>
        public Form PopupWindow => null;

        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            Properties.RaisePopup(this);
        }
    }

    public partial class SpinEdit
    {
        /// <summary>The value before the edit that is going on.</summary>
        public object OldEditValue { get; private set; }

        protected override void OnEnter(EventArgs e)
        {
            OldEditValue = EditValue;
            base.OnEnter(e);
        }
    }

    public partial class TextEdit
    {
        /// <summary>The box the text is typed into: the stand-in's own text box.</summary>
        public TextBox MaskBox => this;
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public partial class TreeListColumn
    {
        public int GetHeaderBestWidth() => TreeList == null ? Width : TextRenderer.MeasureText(GetCaption(), TreeList.Font).Width + 12;
    }

    public partial class TreeListColumnCollection
    {
        public void ForEach(Action<TreeListColumn> action)
        {
            foreach (var column in this.ToList()) action(column);
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public partial class TreeListNode
    {
        /// <summary>The next node on the same level, or null for the last.</summary>
        public TreeListNode NextNode
        {
            get
            {
                if (Owner == null) return null;
                int index = Owner.IndexOf(this);
                return index >= 0 && index + 1 < Owner.Count ? Owner[index + 1] : null;
            }
        }
    }
}

namespace DevExpress.XtraBars.Docking
{
    public partial class DockManager
    {
        public DockPanelCollection HiddenPanels { get; } = new DockPanelCollection();

        /// <summary>The stand-in does not drag panels, so docking never starts.</summary>
        public event DockPanelCancelEventHandler StartDocking { add { } remove { } }
    }
}

namespace DevExpress.XtraBars
{
    public partial class BarItemLink
    {
        /// <summary>The caption of the linked item (the EtherCAT tree's menus, 032, find items by it).</summary>
        public string Caption => Item?.Caption;
    }
}
