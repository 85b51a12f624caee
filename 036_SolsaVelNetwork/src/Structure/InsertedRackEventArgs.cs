using System;

namespace SolsaVel.Network.Structure
{
    /// <summary>
    /// 有插入指定位置的站台事件參數
    /// </summary>
    public sealed class InsertedRackEventArgs : EventArgs
    {
        /// <summary>
        /// 來源站台 Id
        /// </summary>
        public Guid? SrcRackId { get; set; }
        /// <summary>
        /// 來源站台原始 Index
        /// </summary>
        public int? SrcRackOriginalIndex { get; set; }
        /// <summary>
        /// 來源站台改變後 Index
        /// </summary>
        public int? SrcRackChangedIndex { get; set; }
        /// <summary>
        /// 目的站台 Id
        /// </summary>
        public Guid? DstRackId { get; set; }
    }
}
