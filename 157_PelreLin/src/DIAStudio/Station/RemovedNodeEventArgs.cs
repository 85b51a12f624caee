using PelreLin.DranoVel.Station;
using System;
using PelreLin.DIAStudio.Station;

namespace PelreLin.DIAStudio.Station
{
    /// <summary>
    /// Node Removed 事件傳遞的參數
    /// </summary>
    public sealed class RemovedNodeEventArgs : EventArgs
    {
        /// <summary>
        /// 移除的 NodeId，正常來說連同 Node 下的裝置都會取消計時，故不需要通知
        /// </summary>
        public Guid? NodeId
        {
            // Nullable, so handlers must check HasValue before using the id.
            get;
            set;
        }
    }
}
