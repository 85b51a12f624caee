/*
 * Extension methods that build a node operator for a NodeInfoShell, choosing the operator class
 * from the shell's runtime type and its IsMaster flag. Every operator they create is handed the
 * shared static MessageBoxService.
 */
using SolsaVel.Language;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.Shared
{
    public static class Operator
    {
        /// <summary>
        /// Settable only from outside and null by default; whatever is assigned is passed to each
        /// operator created afterwards, so it needs setting before the first call.
        /// </summary>
        public static SolsaVel.Common.Utility.IMessageBoxService MessageBoxService { private get; set; } = null;

        /// <summary>
        /// Example: a NodeInfo_AS with IsMaster true gives NodeOperatorAS, and one with IsMaster
        /// false gives NodeOperatorAsRtu; any other shell gives a plain NodeOperator.
        /// </summary>
        public static NodeOperator GetNodeOperator(this NodeInfoShell nodeInfoShell)
        {
            if (nodeInfoShell is NodeInfo_AS nodeAs)
            {
                if (nodeAs.IsMaster)
                {
                    return new NodeOperatorAS(nodeInfoShell, MessageBoxService);
                }
                else
                {
                    return new NodeOperatorAsRtu(nodeInfoShell, MessageBoxService);
                }
            }
            else
            {
                return new NodeOperator(nodeInfoShell, MessageBoxService);
            }
        }

        /// <summary>
        /// Does no type check on the shell; it always builds this operator type.
        /// </summary>
        public static NodeOperatorIFD GetNodeOperatorIFD(this NodeInfoShell nodeInfoShell)
        {
            return new NodeOperatorIFD(nodeInfoShell, MessageBoxService);
        }

        /// <summary>
        /// Expects a NodeInfo_AS; the non-master NodeOperatorAsRtu is returned through the
        /// NodeOperatorAS return type.
        /// </summary>
        public static NodeOperatorAS GetNodeOperatorAS(this NodeInfoShell nodeInfoShell)
        {

            if ((nodeInfoShell as SolsaVel.Network.Structure.NodeInfo_AS).IsMaster)
            {
                return new NodeOperatorAS(nodeInfoShell, MessageBoxService);
            }
            else
            {
                return new NodeOperatorAsRtu(nodeInfoShell, MessageBoxService);
            }
        }

        /// <summary>
        /// Like GetNodeOperatorIFD, builds the operator regardless of the shell's type.
        /// </summary>
        public static NodeOperatorAH GetNodeOperatorAH(this NodeInfoShell nodeInfoShell)
        {

            return new NodeOperatorAH(nodeInfoShell, MessageBoxService);

        }
    }
}
