/*
 * Default values for an Ethernet Modbus connection, without the lists of supported values that the
 * serial spec has.
 */
namespace PelreLin.DranoVel.Communication.Setup.ModbusEthernet
{
    using PelreLin.DranoVel.ProjectFile.Latest;

    public interface IModbusEthernetSpec
    {
        byte DefaultStationNumber { get; }
        string DefaultIP { get; }
        int DefaultPort { get; }
        ProtocolType DefaultProtocol { get; }
    }
}
