// Stand-in for DevExpress XtraTreeList.ViewInfo: the tree list's layout: header and row rectangles of the nodes now shown;
// with OptionsView.AutoWidth the columns fill the list's width.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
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
            bool autoWidth = treeList.OptionsView.AutoWidth;
            int x = bounds.Left + IndicatorWidth - (autoWidth ? 0 : treeList.LeftCoord);
            int headerHeight = treeList.OptionsView.ShowColumns ? RowHeight : 0;
            int[] widths = autoWidth ? FillWidths(bounds.Width - IndicatorWidth) : treeList.VisibleColumns.Select(c => c.Width).ToArray();
            for (int i = 0; i < widths.Length; i++)
            {
                ColumnsInfo.Add(new ColumnInfo(treeList.VisibleColumns[i], new Rectangle(x, bounds.Top, widths[i], headerHeight)));
                x += widths[i];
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

        /// <summary>
        /// The widths of the visible columns stretched or shrunk in proportion to their Width to fill the
        /// given width, none below its MinWidth; the last column takes what rounding leaves.
        /// </summary>
        int[] FillWidths(int width)
        {
            var columns = treeList.VisibleColumns;
            int total = columns.Sum(c => c.Width);
            var widths = new int[columns.Count];
            int used = 0;
            for (int i = 0; i < columns.Count; i++)
            {
                widths[i] = total <= 0 ? 0 : (int)((long)columns[i].Width * width / total);
                if (i == columns.Count - 1) widths[i] = width - used;
                widths[i] = Math.Max(widths[i], Math.Max(columns[i].MinWidth, 1));
                used += widths[i];
            }
            return widths;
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
