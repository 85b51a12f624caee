/*
 * Requires only a settable Guid identifier for a field bus node.
 */
using SolsaVel.Network.DeviceBase;
using System;

namespace SolsaVel.Network.Structure.Node
{
    public interface IFieldBusNode
    {
        Guid Id { get; set; }
    }
}
