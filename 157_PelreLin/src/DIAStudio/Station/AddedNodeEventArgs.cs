/*
 * Carries the Guid of an added node to event handlers in a settable property.
 */
using PelreLin.DranoVel.Station;
using System;
using PelreLin.DIAStudio.Station;

namespace PelreLin.DIAStudio.Station
{
    /// <summary>
    /// Node Added 事件傳遞的參數
    /// </summary>
    public sealed class AddedNodeEventArgs : EventArgs
    {
        public Guid NodeId
        {
            get;
            set;
        }
    }
}
