using System;
using System.Collections.Generic;
using System.Linq;

using SolsaVel.Common.Utility;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// The IO-Link master of a module: one device per port (a default device until a sensor is
    /// set), and the process data of all ports laid out one after the other from the start
    /// addresses of the module.
    /// </summary>
    public sealed class IOLinkMaster : PropertyObservable
    {
        private ushort _processDataInputWordLength;
        private ushort _processDataOutputWordLength;
        private uint _inputStartValue;
        private uint _outputStartValue;

        public IOLinkMaster(uint portCount)
        {
            PortCount = portCount;
            DeviceList = new List<IOLinkDeviceBase>();
            for (uint portIndex = 0; portIndex < portCount; portIndex++)
            {
                DeviceList.Add(new IOLinkDeviceIsDefault(portIndex));
            }
        }

        public IOLinkMaster(IOLinkMaster source)
        {
            PortCount = source.PortCount;
            DeviceList = source.DeviceList.Select(x => x.Clone()).ToList();
            _inputStartValue = source._inputStartValue;
            _outputStartValue = source._outputStartValue;
            _processDataInputWordLength = source._processDataInputWordLength;
            _processDataOutputWordLength = source._processDataOutputWordLength;
        }

        public uint PortCount { get; }

        /// <summary>
        /// The device of each port, by port index.
        /// </summary>
        public List<IOLinkDeviceBase> DeviceList { get; }

        public ushort ProcessDataInputWordLength
        {
            get { return _processDataInputWordLength; }
            private set
            {
                if (_processDataInputWordLength == value)
                    return;
                _processDataInputWordLength = value;
                OnPropertyChanged(nameof(ProcessDataInputWordLength));
            }
        }

        public ushort ProcessDataOutputWordLength
        {
            get { return _processDataOutputWordLength; }
            private set
            {
                if (_processDataOutputWordLength == value)
                    return;
                _processDataOutputWordLength = value;
                OnPropertyChanged(nameof(ProcessDataOutputWordLength));
            }
        }

        /// <summary>
        /// The sum of the checksums of all port devices.
        /// </summary>
        public ushort TotalDeviceChecksum => (ushort)DeviceList.Sum(x => x.GetChecksum());

        /// <summary>
        /// Raised after the process data addresses were laid out again.
        /// </summary>
        public Action ProcessDataUpdateNotify { get; set; }

        /// <summary>
        /// Raised with the new device when the device of a port is replaced.
        /// </summary>
        public Action<IOLinkDeviceBase> DeviceChangedNotify { get; set; }

        /// <summary>
        /// Puts the device on its port in place of the one there, then lays out the process data
        /// again.
        /// </summary>
        public void AddIOLinkDevice(IOLinkDeviceBase device)
        {
            DeviceList[device.PortIndex] = device;
            UpdateProcessData();
            DeviceChangedNotify?.Invoke(device);
        }

        /// <summary>
        /// Lays out the process data of the ports from these input and output start words: each
        /// port's data follows the data of the port before it.
        /// </summary>
        public void InitializateProcessDataAddressAndUpdateProcessData(uint inputStartValue, uint outputStartValue)
        {
            _inputStartValue = inputStartValue;
            _outputStartValue = outputStartValue;
            UpdateProcessData();
        }

        private void UpdateProcessData()
        {
            uint inputStart = _inputStartValue;
            uint outputStart = _outputStartValue;
            foreach (var device in DeviceList.OfType<IIOLinkDeviceProcessData>())
            {
                device.Input.SetProcessDataAddress(inputStart);
                inputStart += device.Input.AddressByteFromSort.Length;
                device.Output.SetProcessDataAddress(outputStart);
                outputStart += device.Output.AddressByteFromSort.Length;
                device.SetTagInfo();
            }

            ProcessDataInputWordLength = (ushort)(inputStart - _inputStartValue);
            ProcessDataOutputWordLength = (ushort)(outputStart - _outputStartValue);
            ProcessDataUpdateNotify?.Invoke();
        }
    }
}
