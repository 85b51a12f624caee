// Stand-in for DevExpress XtraTreeList: finding nodes by a condition and loading nodes without a data source.
using System;
using System.Linq;

namespace DevExpress.XtraTreeList
{
    public partial class TreeList
    {
        /// <summary>The first node (at any level) that meets the condition; null for none.</summary>
        public Nodes.TreeListNode FindNode(Predicate<Nodes.TreeListNode> match)
        {
            return GetAllNodes().FirstOrDefault(n => match(n));
        }

        /// <summary>Starts adding or clearing nodes by code; the list is drawn again at EndUnboundLoad.</summary>
        public void BeginUnboundLoad() => BeginUpdate();

        public void EndUnboundLoad() => EndUpdate();
    }
}
