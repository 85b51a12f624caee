// Stand-in for DevExpress XtraTreeList: the event data of the tree list's cell style, cell editor and context menu events.
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public class GetCustomNodeCellStyleEventArgs : NodeEventArgs
    {
        public GetCustomNodeCellStyleEventArgs(TreeListNode node, TreeListColumn column, AppearanceObject appearance) : base(node)
        {
            Column = column;
            Appearance = appearance;
        }

        public TreeListColumn Column { get; }
        public AppearanceObject Appearance { get; }
    }

    public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);

    public class GetCustomNodeCellEditEventArgs : NodeEventArgs
    {
        public GetCustomNodeCellEditEventArgs(TreeListNode node, TreeListColumn column, RepositoryItem repositoryItem) : base(node)
        {
            Column = column;
            RepositoryItem = repositoryItem;
        }

        public TreeListColumn Column { get; }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public delegate void GetCustomNodeCellEditEventHandler(object sender, GetCustomNodeCellEditEventArgs e);

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(DXPopupMenu menu, TreeListHitInfo hitInfo, Point point)
        {
            Menu = menu;
            HitInfo = hitInfo;
            Point = point;
        }

        public DXPopupMenu Menu { get; }
        public TreeListHitInfo HitInfo { get; }
        public Point Point { get; }
        public bool Allow { get; set; } = true;
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    public class CustomColumnDisplayTextEventArgs : NodeEventArgs
    {
        public CustomColumnDisplayTextEventArgs(TreeListNode node, TreeListColumn column, object value, string displayText) : base(node)
        {
            Column = column;
            Value = value;
            DisplayText = displayText;
        }

        public TreeListColumn Column { get; }
        public object Value { get; }
        public string DisplayText { get; set; }
    }

    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);
}
