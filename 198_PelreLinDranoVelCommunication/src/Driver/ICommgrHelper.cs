using System;
using System.ComponentModel;
using PelreLin.DranoVel.Communication.Driver;

namespace PelreLin.DranoVel.Communication.Commgr
{
    /// <summary>
    /// The kinds of communication manager drivers.
    /// </summary>
    public enum CommgrDriverType
    {
        [Description("Unknown")]
        Unknow,
        [Description("RS-232/RS-485")]
        Serial,
        [Description("Ethernet")]
        Ethernet,
        [Description("USB")]
        USB,
        [Description("Simulator")]
        Simulator,
        // Members the motion controller (117) uses, beside the ones above.
        QUAMEVIK_DRIVER, DVP_QUAMEVIK_SIMULATOR, AH_500_QUAMEVIK_SIMULATOR, AH_501_QUAMEVIK_SIMULATOR, AS_200_QUAMEVIK_SIMULATOR, AS_300_QUAMEVIK_SIMULATOR, AS_200_QUAMEVIK_QIP_SIMULATOR, AS_300_QUAMEVIK_QIP_SIMULATOR,
        // used by the PLC device (123)
        AS100_Simulator,
        VirtualCOM
    }

    /// <summary>
    /// The communication manager as the program that loads the communication layer hands it in:
    /// its drivers and their state.
    /// </summary>
    public interface ICommgrHelper
    {
        bool IsInstalled { get; }
        bool IsRunning { get; }
        bool HasMonitorDriverInfo { get; }
        string[] DriverNames { get; }
        event EventHandler DriverInfoChanged;
        void InitMonitorDriverInfo();
        bool HasDriver(string driverName);
        bool GetDriver(string driverName, out CommgrDriver driver);
        bool GetDriverId(string driverName, out ushort driverId);
        bool GetDriverType(string driverName, out CommgrDriverType driverType);
        bool IsEthernetDriver(string driverName);
        bool IsSimulator(string driverName);
        bool CompleteIPGroup(string driverName, out string[] completeIPGroup);
    }
}

namespace PelreLin.DranoVel.Communication.Driver
{
    using PelreLin.DranoVel.Communication.Commgr;

    /// <summary>
    /// A driver that the communication manager runs: the line it uses and how it retries.
    /// </summary>
    public class CommgrDriver
    {
        public string DriverName { get; set; }
        public ushort DriverId { get; set; }
        public CommgrDriverType DriverType { get; set; }
        public CommgrDriverStatus DeviceStatus { get; set; }
        public int TimeOutInterval { get; set; }
        public int RetryCount { get; set; }
        public ComPortInfo ComPortInfo { get; set; }
        public NetworkAdaptor NetworkAdaptor { get; set; }
        /// <summary>The protocol the driver speaks on its port (the device family's own numbering).</summary>
        public int ProtocolType { get; set; }
    }
}

namespace PelreLin.DranoVel.Communication.Protocol
{
    /// <summary>
    /// The request functions of the communication manager, written big-endian in front of a
    /// frame; its answers carry 0x01 in the high byte.
    /// </summary>
    public enum CommgrFunction : ushort
    {
        SendDataToDevice = 0x0000,
        BypassRequest = 0x0002,
    }
}
