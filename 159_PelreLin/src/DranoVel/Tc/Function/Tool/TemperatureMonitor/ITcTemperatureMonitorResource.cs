namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureMonitor
{
    /// <summary>
    /// The device information that the temperature monitor is given.
    /// </summary>
    public interface ITcTemperatureMonitorResource : ITcDeviceInfo
    {
    }
}
