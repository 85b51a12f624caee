// Stand-in for DevExpress XtraTreeList: the event data of the tree list's custom-draw, drag and column focus events.
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public class CustomDrawEventArgs : EventArgs
    {
        public CustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance)
        {
            Cache = cache;
            Bounds = bounds;
            Appearance = appearance;
        }

        public GraphicsCache Cache { get; }
        public Graphics Graphics => Cache.Graphics;
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        /// <summary>Set by a handler that drew the element itself.</summary>
        public bool Handled { get; set; }
    }

    public class CustomDrawNodeCellEventArgs : CustomDrawEventArgs
    {
        public CustomDrawNodeCellEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListNode node, TreeListColumn column, string cellText)
            : base(cache, bounds, appearance)
        {
            Node = node;
            Column = column;
            CellText = cellText;
        }

        public TreeListNode Node { get; }
        public TreeListColumn Column { get; }
        public string CellText { get; set; }
    }

    public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawNodeCellEventArgs e);

    public class CustomDrawNodeButtonEventArgs : CustomDrawEventArgs
    {
        public CustomDrawNodeButtonEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListNode node)
            : base(cache, bounds, appearance)
        {
            Node = node;
        }

        public TreeListNode Node { get; }
        public bool Expanded => Node.Expanded;
    }

    public delegate void CustomDrawNodeButtonEventHandler(object sender, CustomDrawNodeButtonEventArgs e);

    /// <summary>What the row indicator shows.</summary>
    public class IndicatorObjectInfoArgs
    {
        public string DisplayText { get; set; } = string.Empty;
    }

    public class CustomDrawNodeIndicatorEventArgs : CustomDrawEventArgs
    {
        public CustomDrawNodeIndicatorEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListNode node)
            : base(cache, bounds, appearance)
        {
            Node = node;
        }

        public TreeListNode Node { get; }
        public IndicatorObjectInfoArgs Info { get; } = new IndicatorObjectInfoArgs();
    }

    public delegate void CustomDrawNodeIndicatorEventHandler(object sender, CustomDrawNodeIndicatorEventArgs e);

    public class BeforeDragNodeEventArgs : NodeEventArgs
    {
        public BeforeDragNodeEventArgs(TreeListNode node) : base(node) { }

        public bool CanDrag { get; set; } = true;
    }

    public delegate void BeforeDragNodeEventHandler(object sender, BeforeDragNodeEventArgs e);

    /// <summary>The node a dragged node is over; an ImageIndex of -1 means it may not be dropped there.</summary>
    public class CalcNodeDragImageIndexEventArgs : NodeEventArgs
    {
        public CalcNodeDragImageIndexEventArgs(TreeListNode node, int imageIndex) : base(node)
        {
            ImageIndex = imageIndex;
        }

        public int ImageIndex { get; set; }
    }

    public delegate void CalcNodeDragImageIndexEventHandler(object sender, CalcNodeDragImageIndexEventArgs e);

    public class FocusedColumnChangedEventArgs : EventArgs
    {
        public FocusedColumnChangedEventArgs(TreeListColumn oldColumn, TreeListColumn column)
        {
            OldColumn = oldColumn;
            Column = column;
        }

        public TreeListColumn OldColumn { get; }
        public TreeListColumn Column { get; }
    }

    public delegate void FocusedColumnChangedEventHandler(object sender, FocusedColumnChangedEventArgs e);

    public class ColumnHeaderCustomDrawEventArgs : CustomDrawEventArgs
    {
        public ColumnHeaderCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListColumn column)
            : base(cache, bounds, appearance)
        {
            Column = column;
        }

        public TreeListColumn Column { get; }
    }

    public delegate void CustomDrawColumnHeaderEventHandler(object sender, ColumnHeaderCustomDrawEventArgs e);
}
