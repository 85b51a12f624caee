using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Auxiliary
{
    /// <summary>
    /// The device's "auxiliary functions" tree node, under which the register comment, usage and
    /// address-edit nodes and the PLC reset node are placed. NODE_NAME is also the key the device
    /// registers its auxiliary manager under.
    /// </summary>
    public class AuxiliaryTreeNode
    {
        public const string NODE_NAME = "AuxiliaryFunction";

        public ITreeNodeItem Node { get; private set; }

        /// <summary>Adds the auxiliary node under the source node and returns it.</summary>
        public ITreeNodeItem AppendAuxiliaryNode(ITreeNodeItem sourceNode)
        {
            Node = TreeNodeItem.Create(NODE_NAME, string.Empty);
            Node.Key = NODE_NAME;
            sourceNode?.Nodes.Add(Node);
            return Node;
        }
    }
}
