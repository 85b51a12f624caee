namespace PelreLin.DranoVel.Tc
{
    /// <summary>
    /// The device information that the TC function nodes are given.
    /// </summary>
    public interface ITcResource : ITcDeviceInfo
    {
    }
}
