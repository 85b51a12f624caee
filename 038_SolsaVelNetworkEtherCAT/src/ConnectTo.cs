/*
 * Pairs a node with the port through which a connection reaches it; the constructor sets both
 * once, without checks, and neither can change afterwards.
 */
namespace SolsaVel.Network.EtherCAT
{
    using SolsaVel.Network.EtherCAT.Structure;
    using SolsaVel.ProjectFile.V0008;

    /// <summary>
    /// 連線兩個元件
    /// </summary>
    public class ConnectTo
    {
        public ConnectTo(NodeInfo_ECAT_Base node,Port port)
        {
            Node = node;
            Port = port;
        }

        /// <summary>
        ///   連線的Node
        /// </summary>
        public NodeInfo_ECAT_Base Node { get; }

        /// <summary>
        ///   連線到Node的Port
        /// </summary>
        public Port Port { get; }

    }


}
