// Stand-in for DevExpress XtraTreeList: what the tree list shows.
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.Utils.Controls;

namespace DevExpress.XtraTreeList
{
    public class TreeListOptionsView : BaseTreeListOptions
    {
        public bool ShowFirstLines { get; set; } = true;
        /// <summary>How the nodes' check boxes look.</summary>
        public DefaultNodeCheckBoxStyle CheckBoxStyle { get; set; }

        bool showColumns = true;

        [DefaultValue(true)]
        public bool ShowColumns
        {
            get { return showColumns; }
            set { if (showColumns == value) return; showColumns = value; BooleanChanged(nameof(ShowColumns), value); }
        }
        bool showRoot = true;

        [DefaultValue(true)]
        public bool ShowRoot
        {
            get { return showRoot; }
            set { if (showRoot == value) return; showRoot = value; BooleanChanged(nameof(ShowRoot), value); }
        }

        bool showIndicator = true;

        [DefaultValue(true)]
        public bool ShowIndicator
        {
            get { return showIndicator; }
            set { if (showIndicator == value) return; showIndicator = value; BooleanChanged(nameof(ShowIndicator), value); }
        }

        bool showVertLines = true;

        [DefaultValue(true)]
        public bool ShowVertLines
        {
            get { return showVertLines; }
            set { if (showVertLines == value) return; showVertLines = value; BooleanChanged(nameof(ShowVertLines), value); }
        }

        bool showHorzLines = true;

        [DefaultValue(true)]
        public bool ShowHorzLines
        {
            get { return showHorzLines; }
            set { if (showHorzLines == value) return; showHorzLines = value; BooleanChanged(nameof(ShowHorzLines), value); }
        }

        DrawFocusRectStyle focusRectStyle = DrawFocusRectStyle.CellFocus;

        [DefaultValue(DrawFocusRectStyle.CellFocus)]
        public DrawFocusRectStyle FocusRectStyle
        {
            get { return focusRectStyle; }
            set { if (focusRectStyle == value) return; var old = focusRectStyle; focusRectStyle = value; OnChanged(new DevExpress.Utils.BaseOptionChangedEventArgs(nameof(FocusRectStyle), old, value)); }
        }

        DefaultBoolean showTreeLines = DefaultBoolean.Default;

        [DefaultValue(DefaultBoolean.Default)]
        public DefaultBoolean ShowTreeLines
        {
            get { return showTreeLines; }
            set { if (showTreeLines == value) return; var old = showTreeLines; showTreeLines = value; OnChanged(new DevExpress.Utils.BaseOptionChangedEventArgs(nameof(ShowTreeLines), old, value)); }
        }

        LineStyle treeLineStyle = LineStyle.Percent50;

        [DefaultValue(LineStyle.Percent50)]
        public LineStyle TreeLineStyle
        {
            get { return treeLineStyle; }
            set { if (treeLineStyle == value) return; var old = treeLineStyle; treeLineStyle = value; OnChanged(new DevExpress.Utils.BaseOptionChangedEventArgs(nameof(TreeLineStyle), old, value)); }
        }

        bool allowHorizontalMerge;

        /// <summary>Lets neighbouring cells of a row that show the same text be drawn as one.</summary>
        [DefaultValue(false)]
        public bool AllowHorizontalMerge
        {
            get { return allowHorizontalMerge; }
            set { if (allowHorizontalMerge == value) return; allowHorizontalMerge = value; BooleanChanged(nameof(AllowHorizontalMerge), value); }
        }

        bool autoWidth = true;

        [DefaultValue(true)]
        public bool AutoWidth
        {
            get { return autoWidth; }
            set { if (autoWidth == value) return; autoWidth = value; BooleanChanged(nameof(AutoWidth), value); }
        }

        bool showButtons = true;

        /// <summary>Whether the expand buttons of the nodes are shown.</summary>
        [DefaultValue(true)]
        public bool ShowButtons
        {
            get { return showButtons; }
            set { if (showButtons == value) return; showButtons = value; BooleanChanged(nameof(ShowButtons), value); }
        }
        public NodeCheckBoxStyle RootCheckBoxStyle { get; set; }
    }
}
