using PelreLin.DranoVel.Station;
using System;
using PelreLin.DIAStudio.Station;

namespace PelreLin.DIAStudio.Station
{
    /// <summary>
    /// Station Removed 事件傳遞的參數
    /// </summary>
    public sealed class RemovedStationEventArgs : EventArgs
    {
        #region RemovedStationEventArgs 建構子
        /// <summary>
        /// Station 移除事件參數
        /// </summary>
        /// <param name="stationId">移除的 StationId</param>
        public RemovedStationEventArgs(Guid stationId)
        {
            // The id is fixed at construction. The property is get-only, so handlers cannot change
            // it.
            this.StationId = stationId;
        }
        #endregion RemovedStationEventArgs 建構子

        #region StationId 已移除的站台 Id
        /// <summary>
        /// 已移除的站台 Id
        /// </summary>
        public Guid StationId { get; }
        #endregion StationId 已移除的站台 Id
    }
}
