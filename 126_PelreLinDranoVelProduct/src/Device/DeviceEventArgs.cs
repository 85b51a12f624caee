using PelreLin.DranoVel.Product.Function;
using System;

namespace PelreLin.DranoVel.Product.Device
{
    // for notify what is happen
    // for example : device name is change
    public class DeviceEventArgs : EventArgs
    {
        /// <summary>
        /// Text describing what changed, for example a new device name.
        /// </summary>
        public string Message { get; set; }
        public object ChangedElement { get; set; }
        public SourceId SourceId { get; set; }
    }
}
