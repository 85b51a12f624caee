/*
 * Abstract observable base that gives each protocol object a settable Guid Id.
 */
using System;
using SolsaVel.Common.Utility;

namespace SolsaVel.Network.DeviceBase
{
    public abstract class ProtocolBase : PropertyObservable
    {
        public Guid Id { get; set; }
    }
}
