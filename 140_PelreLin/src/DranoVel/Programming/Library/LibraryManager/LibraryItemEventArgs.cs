/*
 * Immutable event data that pairs a library item with a device information object; both are set
 * once in the constructor and exposed read-only.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using System;

namespace PelreLin.DranoVel.Programming.Library.LibraryManager
{
    public class LibraryItemEventArgs : EventArgs
    {
        public PLCLibraryItem LibraryItem { get; }
        public DeviceInfoObject deviceInfoObject { get; }
        public LibraryItemEventArgs(PLCLibraryItem item, DeviceInfoObject deviceInfoObject)
        {
            this.LibraryItem = item;
            this.deviceInfoObject = deviceInfoObject;
        }
    }
}
