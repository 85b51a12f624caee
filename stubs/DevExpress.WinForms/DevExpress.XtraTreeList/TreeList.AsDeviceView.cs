// Stand-in for DevExpress XtraTreeList: the node list and the after-check event the AS device view (006) uses.
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public partial class TreeList
    {
        /// <summary>Raised after a node's check state changed.</summary>
        public event NodeEventHandler AfterCheckNode;

        /// <summary>Every node of the tree, parents before their children.</summary>
        public List<TreeListNode> GetNodeList() => GetAllNodes().ToList();

        internal void RaiseAfterCheckNode(TreeListNode node) => AfterCheckNode?.Invoke(this, new NodeEventArgs(node));
    }
}
