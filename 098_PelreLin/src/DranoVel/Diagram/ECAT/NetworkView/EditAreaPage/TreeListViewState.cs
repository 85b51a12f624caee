// Adapted from 009 (./EditAreaPage/TreeListViewState.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System.Collections.Generic;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage
{
    /// <summary>
    /// Keeps which nodes of a tree list are expanded, the focused node and the top row across a
    /// reload of its data source. Nodes are known by their key field value.
    /// </summary>
    internal sealed class TreeListViewState
    {
        private readonly TreeList _treeList;
        private readonly HashSet<object> _expanded = new HashSet<object>();
        private object _focused;
        private int _topVisibleNodeIndex;

        public TreeListViewState(TreeList treeList)
        {
            _treeList = treeList;
        }

        private object Key(TreeListNode node) => node?.GetValue(_treeList.KeyFieldName);

        public void SaveState()
        {
            _expanded.Clear();
            _treeList.FindNode(node => { if (node.Expanded && Key(node) != null) _expanded.Add(Key(node)); return false; });
            _focused = Key(_treeList.FocusedNode);
            _topVisibleNodeIndex = _treeList.TopVisibleNodeIndex;
        }

        public void LoadState()
        {
            _treeList.BeginUpdate();
            try
            {
                _treeList.FindNode(node => { var key = Key(node); node.Expanded = key != null && _expanded.Contains(key); return false; });
                if (_focused != null)
                {
                    var focused = _treeList.FindNode(node => Equals(Key(node), _focused));
                    if (focused != null) _treeList.FocusedNode = focused;
                }
                _treeList.TopVisibleNodeIndex = _topVisibleNodeIndex;
            }
            finally
            {
                _treeList.EndUpdate();
            }
        }
    }
}
