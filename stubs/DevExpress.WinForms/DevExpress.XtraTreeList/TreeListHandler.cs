// Stand-in for DevExpress XtraTreeList: turns mouse clicks and keys into focus moves and expanding or collapsing;
// a click on a check editor's cell toggles it.
using System;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList
{
    public class TreeListHandler : IDisposable
    {
        readonly TreeList treeList;

        public TreeListHandler(TreeList treeList)
        {
            this.treeList = treeList;
        }

        public void OnMouseDown(MouseEventArgs e)
        {
            TreeListHitInfo hit = treeList.CalcHitInfo(e.Location);
            if (hit.Node == null) return;
            if (hit.HitInfoType == HitInfoType.Button) hit.Node.Expanded = !hit.Node.Expanded;
            treeList.FocusedNode = hit.Node;
            if (hit.Column != null) treeList.FocusedColumn = hit.Column;
            if (e.Button != MouseButtons.Left || hit.HitInfoType != HitInfoType.Cell || hit.Column == null) return;
            // In the first column the cell's content starts after the node's indent and expand button.
            ColumnInfo column = treeList.ViewInfo.ColumnsInfo[hit.Column];
            int content = column.Bounds.X + (column == treeList.ViewInfo.ColumnsInfo[0] ? (hit.Node.Level + 1) * treeList.ViewInfo.LevelWidth : 0);
            if (e.X >= content && treeList.GetCellEditor(hit.Node, hit.Column) is DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit) treeList.ToggleCheckCell();
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            TreeListNode node = treeList.FocusedNode;
            var visible = treeList.GetVisibleNodes();
            int index = node == null ? -1 : visible.IndexOf(node);
            switch (e.KeyCode)
            {
                case Keys.Up:
                    if (index > 0) treeList.FocusedNode = visible[index - 1];
                    break;
                case Keys.Down:
                    if (index + 1 < visible.Count) treeList.FocusedNode = visible[index + 1];
                    break;
                case Keys.Right:
                    if (node != null) node.Expanded = true;
                    break;
                case Keys.Left:
                    if (node != null && node.Expanded) node.Expanded = false;
                    else if (node?.ParentNode != null) treeList.FocusedNode = node.ParentNode;
                    break;
                default:
                    return;
            }
            e.Handled = true;
        }

        public void Dispose()
        {
        }
    }
}
