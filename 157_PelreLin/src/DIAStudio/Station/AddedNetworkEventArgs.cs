/*
 * Carries the identifiers of an added network to event handlers: its Guid, an integer UI id and a
 * display-module Guid, all settable after construction.
 */
using PelreLin.DranoVel.Station;
using System;
using PelreLin.DIAStudio.Station;

namespace PelreLin.DIAStudio.Station
{
    /// <summary>
    /// Network Added 事件傳遞的參數
    /// </summary>
    public sealed class AddedNetworkEventArgs : EventArgs
    {
        public Guid NetworkId
        {
            get;
            set;
        }

        public int NetworkUiId
        {
            get;
            set;
        }

        public Guid DisplayModuleId
        {
            get;
            set;
        }
    }
}
