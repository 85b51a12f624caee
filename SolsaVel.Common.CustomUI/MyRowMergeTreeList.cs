using System;
using DevExpress.Utils;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace SolsaVel.Common.CustomUI
{
    /// <summary>
    /// A tree list that draws neighbouring cells of a row as one cell when they show the same text
    /// (OptionsView.AllowHorizontalMerge); AllowMergeRowCells lets the owner allow or forbid it per cell.
    /// </summary>
    public class MyRowMergeTreeList : TreeList
    {
        public MyRowMergeTreeList()
        {
            this.CustomDrawNodeCell += MyRowMergeTreeList_CustomDrawNodeCell;
        }

        public event AllowMergeRowCellsEventHandler AllowMergeRowCells;

        /// <summary>
        /// A cell that merges with the cell on its left is not drawn on its own: the left cell's
        /// text stands for both.
        /// </summary>
        private void MyRowMergeTreeList_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (!this.OptionsView.AllowHorizontalMerge)
            {
                return;
            }
            int index = this.VisibleColumns.IndexOf(e.Column);
            if (index <= 0)
            {
                return;
            }
            TreeListColumn previousColumn = this.VisibleColumns[index - 1];
            if (!IsMergeAllowed(e.Node, previousColumn) || !IsMergeAllowed(e.Node, e.Column))
            {
                return;
            }
            string text = e.Node.GetDisplayText(e.Column);
            if (string.IsNullOrEmpty(text) || text == e.Node.GetDisplayText(previousColumn))
            {
                if (!e.Appearance.BackColor.IsEmpty)
                {
                    using (var back = new System.Drawing.SolidBrush(e.Appearance.BackColor))
                    {
                        e.Graphics.FillRectangle(back, e.Bounds);
                    }
                }
                e.Handled = true;
            }
        }

        private bool IsMergeAllowed(TreeListNode node, TreeListColumn column)
        {
            var args = new AllowMergeRowCellsEventArgs(node, column);
            AllowMergeRowCells?.Invoke(this, args);
            return args.Merge != DefaultBoolean.False;
        }
    }

    public delegate void AllowMergeRowCellsEventHandler(object sender, AllowMergeRowCellsEventArgs e);

    public class AllowMergeRowCellsEventArgs : EventArgs
    {
        public AllowMergeRowCellsEventArgs(TreeListNode node, TreeListColumn currentColumn)
        {
            this.Node = node;
            this.CurrentColumn = currentColumn;
        }

        public TreeListNode Node { get; }

        public TreeListColumn CurrentColumn { get; }

        /// <summary>
        /// Default leaves the decision to the tree list; False keeps the cell apart.
        /// </summary>
        public DefaultBoolean Merge { get; set; } = DefaultBoolean.Default;
    }
}
