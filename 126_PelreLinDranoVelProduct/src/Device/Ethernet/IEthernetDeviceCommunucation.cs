/*
 * Ethernet-side communication contract. It exposes the Modbus Ethernet setup and port spec, and
 * offers bool-returning reads of host info, serial number and port ID that hand results back
 * through out parameters.
 */
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Product.Function.Communication.Data;

namespace PelreLin.DranoVel.Product.Device.Ethernet
{
    public interface IEthernetDeviceCommunucation
    {
        IModbusEthernetSetup EthernetSetup { get; }
        IEthernetDeviceSpec Spec { get; }
        bool ReadHostInfo(out string productClass, out string productCode, out string firmwareVersion);
        bool ReadSerialNumber(out string serialNumber);
        bool ReadPortID(out PorInformation porInformation);
        bool SetIpAddress(string ip);
        bool Connect();
    }
}
