using SolsaVel.Network.DeviceBase;
using System;

namespace SolsaVel.Network.Structure
{
    /// <summary>
    ///紀錄 Redundant Mode 改變狀態相關參數
    /// </summary>
    public sealed class RedundantModeEventArgs : EventArgs
    {
        /// <summary>
        /// Node Id
        /// </summary>
        public Guid NodeId { get; set; }
        /// <summary>
        /// Master Rack Id
        /// </summary>
        public Guid MasterRackId { get; set; }
        /// <summary>
        /// Redundant Rack Id
        /// </summary>
        public Guid RedundantRackId { get; set; }
        /// <summary>
        /// Redundant 通用封包
        /// </summary>
        public AhRedundantPacket RedundantPacket { get; set; }
    }
}
