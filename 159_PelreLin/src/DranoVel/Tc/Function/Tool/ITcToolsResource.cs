namespace PelreLin.DranoVel.Tc.Function.Tool
{
    /// <summary>
    /// The device information that the TC tools are given.
    /// </summary>
    public interface ITcToolsResource : TemperatureMonitor.ITcTemperatureMonitorResource, TemperatureProgramPlanning.ITcTemperatureProgramPlanResource
    {
    }
}
