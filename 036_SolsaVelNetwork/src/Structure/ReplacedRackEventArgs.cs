using System;

namespace SolsaVel.Network.Structure
{
    /// <summary>
    /// 有替換指定位置的站台事件參數
    /// </summary>
    public sealed class ReplacedRackEventArgs : EventArgs
    {

        /// <summary>
        /// 來源站台 Id
        /// </summary>
        public Guid SrcRackId { get; set; }
        /// <summary>
        /// 目的站台 Id
        /// </summary>
        public Guid DstRackId { get; set; }
    }
}
