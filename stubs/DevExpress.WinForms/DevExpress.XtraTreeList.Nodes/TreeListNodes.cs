// Stand-in for DevExpress XtraTreeList.Nodes: the child nodes of a node, or the root nodes of a tree list.
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        readonly List<TreeListNode> nodes = new List<TreeListNode>();

        public TreeListNodes(TreeList treeList, TreeListNode parentNode)
        {
            TreeList = treeList;
            ParentNode = parentNode;
        }

        public TreeList TreeList { get; internal set; }
        public TreeListNode ParentNode { get; }
        public int Count => nodes.Count;
        public TreeListNode this[int index] => nodes[index];
        public TreeListNode FirstNode => nodes.Count == 0 ? null : nodes[0];

        public int IndexOf(TreeListNode node) => nodes.IndexOf(node);

        internal void AddNode(TreeListNode node)
        {
            node.Owner = this;
            nodes.Add(node);
        }

        public void Remove(TreeListNode node)
        {
            if (nodes.Remove(node)) TreeList?.OnNodesChanged();
        }

        public void Clear()
        {
            nodes.Clear();
            TreeList?.OnNodesChanged();
        }

        internal void ClearCore() => nodes.Clear();

        public IEnumerator<TreeListNode> GetEnumerator() => nodes.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => nodes.GetEnumerator();
    }
}
