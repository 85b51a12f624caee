namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning
{
    /// <summary>
    /// The device information that the temperature program plan is given.
    /// </summary>
    public interface ITcTemperatureProgramPlanResource : ITcDeviceInfo
    {
    }
}
