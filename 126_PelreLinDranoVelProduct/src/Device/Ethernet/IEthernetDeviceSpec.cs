/*
 * Describes a device's Ethernet ports: whether it has any, a default Modbus Ethernet spec and the
 * full list.
 */
using System.Collections.Generic;

using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;

namespace PelreLin.DranoVel.Product.Device.Ethernet
{
    public interface IEthernetDeviceSpec
    {
        bool HasEthernetPort { get; }
        IModbusEthernetSpec DefaultEthernetSpec { get; }
        List<IModbusEthernetSpec> EthernetSpecs { get; }
        /// <summary>
        /// Try-style lookup: the bool says whether portName matched, and spec carries the match.
        /// </summary>
        bool EthernetSpecByPortName(string portName, out IModbusEthernetSpec spec);
    }
}
