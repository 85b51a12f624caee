/*
 * Carries the Guid of a removed network to event handlers in a settable property.
 */
using PelreLin.DranoVel.Station;
using System;
using PelreLin.DIAStudio.Station;

namespace PelreLin.DIAStudio.Station
{
    /// <summary>
    /// Network Removed 事件傳遞的參數
    /// </summary>
    public sealed class RemovedNetworkEventArgs : EventArgs
    {
        public Guid NetworkId
        {
            get;
            set;
        }
    }
}
