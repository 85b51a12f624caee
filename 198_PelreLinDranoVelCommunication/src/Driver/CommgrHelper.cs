using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using PelreLin.DranoVel.Communication.Driver;

namespace PelreLin.DranoVel.Communication.Commgr
{
    /// <summary>
    /// The application's view of the communication manager: whether it runs (it listens on
    /// 127.0.0.1, port 8895, as CommgrBase connects to it) and the drivers it has reported.
    /// </summary>
    public partial class CommgrHelper : ICommgrHelper
    {
        private const string ManagerAddress = "127.0.0.1";
        private const int ManagerPort = 8895;

        private readonly List<CommgrDriver> drivers = new List<CommgrDriver>();

        public static CommgrHelper SharedInstance { get; } = new CommgrHelper();

        public event EventHandler DriverInfoChanged;

        /// <summary>The manager is known only through its port, so it counts as installed while it answers.</summary>
        public bool IsInstalled => IsRunning;

        public bool IsRunning
        {
            get
            {
                try
                {
                    using (var client = new TcpClient())
                    {
                        return client.ConnectAsync(ManagerAddress, ManagerPort).Wait(300) && client.Connected;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public bool HasMonitorDriverInfo { get; private set; }

        public string[] DriverNames => Drivers.Select(d => d.DriverName).ToArray();

        /// <summary>Starts following the manager's drivers: the list is taken afresh.</summary>
        public void InitMonitorDriverInfo()
        {
            driverFileRead = false;
            HasMonitorDriverInfo = IsRunning;
            ReadDriverFile();
        }

        public bool HasDriver(string driverName) => GetDriver(driverName, out _);

        public bool GetDriver(string driverName, out CommgrDriver driver)
        {
            driver = Drivers.Find(d => d.DriverName == driverName);
            return driver != null;
        }

        public bool GetDriverId(string driverName, out ushort driverId)
        {
            driverId = GetDriver(driverName, out CommgrDriver driver) ? driver.DriverId : (ushort)0;
            return driver != null;
        }

        public bool GetDriverType(string driverName, out CommgrDriverType driverType)
        {
            driverType = GetDriver(driverName, out CommgrDriver driver) ? driver.DriverType : CommgrDriverType.Unknow;
            return driver != null;
        }

        public bool IsEthernetDriver(string driverName) => GetDriverType(driverName, out CommgrDriverType type) && type == CommgrDriverType.Ethernet;

        public bool IsSimulator(string driverName) => GetDriverType(driverName, out CommgrDriverType type) && type == CommgrDriverType.Simulator;

        /// <summary>The IP addresses of an Ethernet driver: the one its network adaptor has.</summary>
        public bool CompleteIPGroup(string driverName, out string[] completeIPGroup)
        {
            completeIPGroup = GetDriver(driverName, out CommgrDriver driver) && driver.NetworkAdaptor != null
                ? new[] { driver.NetworkAdaptor.LocalIPAddress }
                : new string[0];
            return completeIPGroup.Length > 0;
        }
    }
}
