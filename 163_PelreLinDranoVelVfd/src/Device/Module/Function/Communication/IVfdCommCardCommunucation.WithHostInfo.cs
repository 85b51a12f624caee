/*
 * Contract for a communication card: its Ethernet setup and spec, card and host identity read as
 * class, code and firmware strings, the host station number, and setting an IP address.
 */
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Vfd.Device.Module.Spec;

namespace PelreLin.DranoVel.Vfd.Device.Module.Function.Communication
{
  public interface IVfdCommCardCommunucation
  {
    IModbusEthernetSetup EthernetSetup { get; }
    IVfdCommCardSpec Spec { get; }
    bool GetCardInfo(out string productClass, out string productCode, out string firmwareVersion);
    bool GetHostInfo(out string productClass, out string productCode, out string firmwareVersion);
    bool GetHostStationNumber(out byte stationNumber);
    bool SetIpAddress(string ip);
  }
}
