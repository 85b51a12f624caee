/*
 * Describes one EtherCAT device by name, station address, position code, bound variable and its
 * type, and master flag; only Variable is settable.
 */
namespace PelreLin.DranoVel.Quamevik.Function.EtherCAT.Definition
{
    public interface IEtheCATDevice
    {
        string DeviceName { get; }
        uint StationAddress { get; }
        uint PositionCode { get; }
        string Variable { get; set; }
        string VariableType { get; }
        bool IsMaster { get; }

    }
}
