// Stand-in for DevExpress XtraTreeList.ViewInfo: the tree list's layout: header and row rectangles of the nodes now shown.
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.ViewInfo
{
    public class TreeListViewInfo : IDisposable
    {
        readonly TreeList treeList;

        public TreeListViewInfo(TreeList treeList)
        {
            this.treeList = treeList;
        }

        /// <summary>Set when cached images must be read again from the image lists.</summary>
        public ResourceInfo RC { get; } = new ResourceInfo();
        /// <summary>Set when the footer summaries must be computed again.</summary>
        public SummaryFooterInfo SummaryFooterInfo { get; } = new SummaryFooterInfo();
        public ColumnsInfo ColumnsInfo { get; } = new ColumnsInfo();
        public List<RowInfo> RowsInfo { get; } = new List<RowInfo>();
        public Rectangle ViewRect { get; private set; }
        public int RowHeight => Math.Max(treeList.RowHeight > 0 ? treeList.RowHeight : treeList.Font.Height + 4, 8);
        public int LevelWidth => treeList.TreeLevelWidth;
        /// <summary>The width of the row indicator column; 0 when it is hidden.</summary>
        public int IndicatorWidth => treeList.OptionsView.ShowIndicator ? (treeList.IndicatorWidth > 0 ? treeList.IndicatorWidth : 14) : 0;

        public void CalcViewInfo(Rectangle bounds)
        {
            ViewRect = bounds;
            ColumnsInfo.Clear();
            RowsInfo.Clear();
            int x = bounds.Left + IndicatorWidth - treeList.LeftCoord;
            int headerHeight = treeList.OptionsView.ShowColumns ? RowHeight : 0;
            foreach (TreeListColumn column in treeList.VisibleColumns)
            {
                ColumnsInfo.Add(new ColumnInfo(column, new Rectangle(x, bounds.Top, column.Width, headerHeight)));
                x += column.Width;
            }
            int y = bounds.Top + headerHeight;
            var visible = treeList.GetVisibleNodes();
            for (int i = Math.Max(0, treeList.TopVisibleNodeIndex); i < visible.Count && y < bounds.Bottom; i++)
            {
                RowsInfo.Add(new RowInfo(visible[i], new Rectangle(bounds.Left, y, bounds.Width, RowHeight)));
                y += RowHeight;
            }
            RC.NeedsRestore = false;
            SummaryFooterInfo.NeedsRecalcAll = false;
        }

        public RowInfo GetRowInfo(TreeListNode node) => RowsInfo.Find(r => r.Node == node);

        public void Dispose()
        {
            ColumnsInfo.Clear();
            RowsInfo.Clear();
        }
    }

    public class ResourceInfo
    {
        public bool NeedsRestore { get; set; }
    }

    public class SummaryFooterInfo
    {
        public bool NeedsRecalcAll { get; set; }
    }

    public class RowInfo
    {
        public RowInfo(TreeListNode node, Rectangle bounds)
        {
            Node = node;
            Bounds = bounds;
        }

        public TreeListNode Node { get; }
        public Rectangle Bounds { get; }
    }
}
