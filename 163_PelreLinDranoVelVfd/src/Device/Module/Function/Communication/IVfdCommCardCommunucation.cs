/*
 * Contract for reaching a communication card: its Ethernet setup and spec, whether a connection
 * object exists, setting its IP address and reading the card's identity.
 */
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Vfd.Device.Module.Spec;

namespace PelreLin.DranoVel.Vfd.Device.Module.Function.Communication
{
    public interface IVfdCommCardCommunucation
    {
        IModbusEthernetSetup EthernetSetup { get; }
        IVfdCommCardSpec Spec { get; }
        bool CanConnect { get; }

        bool SetIpAddress(string ip);

        bool GetCardInfo(out string productClass, out string productCode, out string firmwareVersion);
    }
}
