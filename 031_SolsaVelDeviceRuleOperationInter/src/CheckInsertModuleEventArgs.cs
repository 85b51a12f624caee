/*
 * Holds the source and destination modules, target rack and direction for an insert check;
 * CheckPasteModule reuses this type.
 */
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using System;

namespace SolsaVel.DeviceRule.OperationInterface
{
    public class CheckInsertModuleEventArgs
    {
        public ModuleInfo SrcModule { get; set; }            
        public ModuleInfo DstModule { get; set; }
        public Guid DstRackId { get; set; }
        public AppendDirection Direction { get; set; }
    }
}
