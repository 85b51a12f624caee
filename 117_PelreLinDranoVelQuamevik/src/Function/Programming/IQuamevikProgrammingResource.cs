namespace PelreLin.DranoVel.Quamevik.Function.Programming
{
    /// <summary>
    /// The controller as the programming module reaches it.
    /// </summary>
    public interface IQuamevikProgrammingResource : IQuamevikDeviceInfo
    {
    }
}
