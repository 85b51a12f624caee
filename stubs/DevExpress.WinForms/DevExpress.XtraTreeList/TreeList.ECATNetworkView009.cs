// Stand-in for DevExpress XtraTreeList: what the EtherCAT network view (009) uses besides the rest: the
// tooltip controller, the event after the focus moved, sorting brackets and clearing, the check state of a
// node, best-fit of all columns, the editors the columns share, the open editor, the customization form's
// bounds and the horizontal scroll bar.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public partial class TreeList
    {
        int sortLockCount;
        bool horzScrollVisible = true;

        public DevExpress.Utils.ToolTipController ToolTipController { get; set; }

        /// <summary>Raised after the focus moved to another node.</summary>
        public event NodeEventHandler AfterFocusNode
        {
            add { FocusedNodeChanged += (s, e) => value(s, e); }
            remove { }
        }

        public DevExpress.XtraEditors.Repository.RepositoryItemCollection RepositoryItems { get; } = new DevExpress.XtraEditors.Repository.RepositoryItemCollection();

        /// <summary>The editor open in a cell, or null.</summary>
        public System.Windows.Forms.Control ActiveEditor => activeEditor;

        public Rectangle CustomizationFormBounds { get; set; }

        /// <summary>Takes the columns out of the sort order.</summary>
        public void ClearSorting()
        {
            foreach (var column in Columns) column.SortIndex = -1;
            if (sortLockCount == 0) LayoutChanged();
        }

        /// <summary>Holds back re-sorting until EndSort.</summary>
        public void BeginSort() => sortLockCount++;

        public void EndSort()
        {
            if (sortLockCount > 0 && --sortLockCount == 0) LayoutChanged();
        }

        /// <summary>Sets the check state of a node, and of its children too when asked to.</summary>
        public void SetNodeCheckState(TreeListNode node, CheckState state, bool recursive)
        {
            if (node == null) return;
            node.CheckState = state;
            if (recursive)
                foreach (TreeListNode child in node.Nodes) SetNodeCheckState(child, state, true);
        }

        public void BestFitColumns()
        {
            foreach (var column in VisibleColumns) column.BestFit();
        }

        /// <summary>Whether the horizontal scroll bar may show.</summary>
        public void SetHorzScrollVisibility(bool visible)
        {
            horzScrollVisible = visible;
            LayoutChanged();
        }
    }
}
