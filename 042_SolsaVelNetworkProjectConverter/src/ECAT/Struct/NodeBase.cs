/*
 * Protocol-neutral node data; NodeECAT extends it, and NodeInfo falls back to it for non-ECAT
 * protocols.
 */
using System;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct
{
    [Serializable()]
    public class NodeBase
    {
        public NodeBase()
        {
        }
    }
}
