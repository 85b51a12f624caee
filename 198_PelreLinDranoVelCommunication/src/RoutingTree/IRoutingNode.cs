namespace PelreLin.DranoVel.Communication.RoutingTree
{
    /// <summary>
    /// A device on the routing path from the communication manager to the target.
    /// </summary>
    public interface IRoutingNode
    {
        string ProductCode { get; set; }
        string FirmwareVersion { get; set; }
        string RoutingPath { get; set; }
        string ParentProductCode { get; set; }
        string ParentFirmwareVersion { get; set; }
    }
}
