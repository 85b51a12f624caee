namespace PelreLin.DranoVel.SmartSensor.Ld.Language
{
    /// <summary>
    /// The resources of one smart-sensor (LD) device that its function nodes are given.
    /// </summary>
    public interface ILdResource
    {
    }
}
