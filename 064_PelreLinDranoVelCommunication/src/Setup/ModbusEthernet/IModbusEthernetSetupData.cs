/*
 * Editable Ethernet connection settings: the station number, the IP address as text, the port, a
 * receive timeout and the protocol.
 */
namespace PelreLin.DranoVel.Communication.Setup.ModbusEthernet
{
    using PelreLin.DranoVel.ProjectFile.Latest;

    public interface IModbusEthernetSetupData
    {
        byte StationNumber { get; set; }
        string IP { get; set; }
        int Port { get; set; }
        int ReceiveTimeOut { get; set; }
        ProtocolType Protocol { get; set; }
    }
}
