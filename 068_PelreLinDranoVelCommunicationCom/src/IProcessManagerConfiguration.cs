using System;
using PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor;
using PelreLin.DranoVel.Communication.Setup;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Connection settings and communication-driver status for a process manager.
    /// </summary>
    public interface IProcessManagerConfiguration
    {
        int SlaveID { get; }

        ushort SerialNumber { get; }

        IModbusSetup ModbusSetup { get; }

        bool IsCommgrInstalled { get; }

        bool IsCommgrRunning { get; }

        bool IsDeviceMatched { get; }

        string CustomDeviceName { get; }

        /// <summary>
        /// The data types of the extended monitor that the connected controller supports.
        /// </summary>
        ExtMonDataTypeConfig ExtMonDataTypeConfig { get; }

        /// <summary>
        /// Raised when the device link connects.
        /// </summary>
        event EventHandler Connected;

        /// <summary>
        /// Raised when the driver connects or disconnects. Subscribers should not assume which
        /// thread raises it.
        /// </summary>
        event Action CommgrConnected;

        event Action CommgrDisconnected;

        /// <summary>
        /// The bool carries the new match result, matching IsDeviceMatched.
        /// </summary>
        event Action<bool> DeviceMatchedResultChanged;

        bool CheckDeviceMatched();

        VerifyCommgrResultType VerifyCommgrCommunication();
    }
}
