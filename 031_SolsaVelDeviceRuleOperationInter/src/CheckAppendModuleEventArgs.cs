/*
 * Carries the module, destination rack id and append direction that CheckAppendModuleEvent
 * receives for validation.
 */
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using System;

namespace SolsaVel.DeviceRule.OperationInterface
{
    public class CheckAppendModuleEventArgs
    {
        public ModuleInfo ModuleInfo { get; set; }
        public Guid DstRackId { get; set; }

        public AppendDirection AppendDirection { get; set; }
    }
}
