// Stand-in for DevExpress XtraTreeList.Nodes.Operations: walks every node of a tree list, parents before children.
using System;

namespace DevExpress.XtraTreeList.Nodes.Operations
{
    public class TreeListNodesIterator
    {
        readonly TreeList treeList;

        public TreeListNodesIterator(TreeList treeList)
        {
            this.treeList = treeList;
        }

        public void DoOperation(Action<TreeListNode> operation)
        {
            DoOperation(treeList.Nodes, operation);
        }

        static void DoOperation(TreeListNodes nodes, Action<TreeListNode> operation)
        {
            foreach (TreeListNode node in nodes)
            {
                operation(node);
                DoOperation(node.Nodes, operation);
            }
        }
    }
}
