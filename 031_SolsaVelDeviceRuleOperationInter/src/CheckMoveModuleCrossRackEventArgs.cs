/*
 * Describes a cross-rack move for CheckMoveModuleCrossRackEvent: the module, its destination rack
 * id and append direction.
 */
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using System;

namespace SolsaVel.DeviceRule.OperationInterface
{
    public class CheckMoveModuleCrossRackEventArgs
    {
        public Network.DeviceBase.ModuleBase ModuleBase { get; set; }
        public System.Guid DstRackId { get; set; }
        public AppendDirection AppendDirection { get; set; }
    }
}
