/*
 * Empty serializable base for per-protocol node settings; SetNodeBaseInstance uses it for non-EIP
 * nodes.
 */
using System;

namespace SolsaVel.Network.ProjectConverter.EIP
{
    [Serializable]
    internal class NodeBase
    {
    }
}
