using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Programming.Monitor;

namespace PelreLin.DranoVel.Plc.Function.Programming
{
    /// <summary>
    /// Function node of the PLC's monitor tables (key "PlcMonitorFunction", the project file's
    /// name for it); the device creates the MonitorFunction and its managers and sets it here.
    /// </summary>
    public class PlcMonitorFunction : PlcNodeBase
    {
        public PlcMonitorFunction(IPlcResource resource) : base(resource)
        { }

        /// <summary>
        /// Monitor function; null until the device assigns it.
        /// </summary>
        public MonitorFunction MonitorFunction { get; set; }
    }
}
