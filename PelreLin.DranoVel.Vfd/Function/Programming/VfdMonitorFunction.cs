using PelreLin.DranoVel.Programming.Monitor;

namespace PelreLin.DranoVel.Vfd.Function.Programming
{
    /// <summary>
    /// The drive's program monitoring: the monitor function the programming project shows, kept
    /// with the drive it watches.
    /// </summary>
    public class VfdMonitorFunction
    {
        public VfdMonitorFunction(IVfdResource deviceResource)
        {
            DeviceResource = deviceResource;
        }

        public IVfdResource DeviceResource { get; }

        public MonitorFunction MonitorFunction { get; set; }
    }
}
