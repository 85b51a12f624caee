using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Communication.Setup.Modbus;

namespace PelreLin.DranoVel.Communication.Setup
{
    public interface IDeviceCommunicationSpec
    {
        /// <summary>
        /// 是否有Ethernet通訊埠.
        /// </summary>
        bool HasEthernetPort { get; }

        /// <summary>
        /// 是否有RS-232通訊埠.
        /// </summary>
        bool HasSerialPort { get; }

        /// <summary>
        /// 是否有USB通訊埠.
        /// </summary>
        bool HasUsbPort { get; }

        IModbusEthernetSpec DefaultEthernetSpec { get; }

        IModbusSerialPortSpec DefaultSerialPortSpec { get; }

        /// <summary>
        /// 開放所有選項的EthernetSpecs.
        /// </summary>
        List<IModbusEthernetSpec> EthernetSpecs { get; }

        /// <summary>
        /// 開放所有選項的SerialPortSpecs.
        /// </summary>
        List<IModbusSerialPortSpec> SerialPortSpecs { get; }

        /// <summary>
        /// 當DefaultEthernetSpec變更時會觸發此事件.
        /// </summary>
        event Action<IDeviceCommunicationSpec> DefaultEthernetSpecChanged;

        /// <summary>
        /// 當DefaultSerialSpec變更時會觸發此事件.
        /// </summary>
        event Action<IDeviceCommunicationSpec> DefaultSerialPortSpecChanged;

        /// <summary>
        /// Try-style lookup: the spec comes back through the out parameter and the bool tells
        /// whether the port name matched.
        /// </summary>
        bool SerialPortSpecByPortName(string portName, out IModbusSerialPortSpec spec);

        /// <summary>
        /// Try-style lookup, as the serial one: the spec comes back through the out parameter and
        /// the bool tells whether the port name matched.
        /// </summary>
        bool EthernetSpecByPortName(string portName, out IModbusEthernetSpec spec);
    }
}
