// Stand-in for DevExpress XtraTreeList.Columns: a column of the tree list, bound to a field of the node records.
using System;
using System.ComponentModel;
using DevExpress.Utils;

namespace DevExpress.XtraTreeList.Columns
{
    public partial class TreeListColumn : Component
    {
        string caption = string.Empty;
        string fieldName = string.Empty;
        int visibleIndex = -1;
        int width = 75;

        public TreeListColumn()
        {
            OptionsColumn.Changed += (s, e) => TreeList?.LayoutChanged();
            OptionsFilter.Changed += (s, e) => TreeList?.LayoutChanged();
        }

        [Browsable(false)]
        public TreeList TreeList { get; internal set; }
        public string Name { get; set; } = string.Empty;
        /// <summary>Whether the column filters by value or by display text.</summary>
        public DevExpress.XtraGrid.ColumnFilterMode FilterMode { get; set; }
        public object Tag { get; set; }
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
        public TreeListOptionsColumnFilter OptionsFilter { get; } = new TreeListOptionsColumnFilter();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public ShowButtonModeEnum ShowButtonMode { get; set; }
        public DevExpress.XtraEditors.Repository.RepositoryItem ColumnEdit { get; set; }

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? string.Empty; TreeList?.LayoutChanged(); }
        }

        /// <summary>The text shown in the header: the caption, else the field name.</summary>
        internal string GetCaption() => caption.Length > 0 ? caption : fieldName;

        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value ?? string.Empty; TreeList?.LayoutChanged(); }
        }

        public int Width
        {
            get { return width; }
            set { width = Math.Max(value, minWidth); TreeList?.LayoutChanged(); }
        }

        int minWidth;

        /// <summary>The narrowest the column may be; a narrower column is widened to it.</summary>
        public int MinWidth
        {
            get { return minWidth; }
            set { minWidth = value < 0 ? 0 : value; if (width < minWidth) Width = minWidth; }
        }

        public bool Visible
        {
            get { return visibleIndex >= 0; }
            set
            {
                if (Visible == value) return;
                VisibleIndex = value ? int.MaxValue : -1;
            }
        }

        public int VisibleIndex
        {
            get { return visibleIndex; }
            set
            {
                if (TreeList == null) { visibleIndex = value < 0 ? -1 : value; return; }
                TreeList.SetColumnVisibleIndex(this, value);
            }
        }

        internal void SetVisibleIndexCore(int index) => visibleIndex = index;

        protected override void Dispose(bool disposing)
        {
            if (disposing) TreeList?.Columns.Remove(this);
            base.Dispose(disposing);
        }

        /// <summary>Makes the column as wide as its header and the widest text of the shown rows.</summary>
        public void BestFit()
        {
            if (TreeList == null) return;
            int best = System.Windows.Forms.TextRenderer.MeasureText(GetCaption(), TreeList.Font).Width;
            foreach (var node in TreeList.GetVisibleNodes())
                best = Math.Max(best, System.Windows.Forms.TextRenderer.MeasureText(TreeList.GetNodeDisplayText(node, this) ?? string.Empty, TreeList.Font).Width);
            Width = best + 12;
        }
        public int SortIndex { get; set; } = -1;
        public DevExpress.XtraGrid.ColumnSortMode SortMode { get; set; }
    }
}
