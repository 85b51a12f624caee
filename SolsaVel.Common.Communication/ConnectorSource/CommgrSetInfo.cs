using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SolsaVel.Define.Project;

namespace SolsaVel.Common.Communication.ConnectorSource
{
    /// <summary>
    /// The drivers set up in the communication manager (COMMGR), read from its driver file
    /// (COMMGR/DriverInfo.ini beside the configurator's data folder). One section a driver:
    /// <code>
    /// [Driver 1]
    /// Name=Ethernet
    /// Interface=IP            (IP, Serial or USB)
    /// Remote=127.0.0.1:502|comment|device type   (one line each remote device)
    /// </code>
    /// </summary>
    public static class CommgrSetInfo
    {
        public enum DriverInterface
        {
            IPType,
            SerialType,
            USBType,
            // A driver on EtherNet/IP (Interface=EtherNetIP); the configurator (209) picks its protocol stack by it.
            ETHERNETIP,
        }

        public class DriverNameIdPair
        {
            public string DriverName { get; set; }
            public string DriverID { get; set; }

            /// <summary>The driver's name, as a driver list shows the pair.</summary>
            public override string ToString() => DriverName;
        }

        private sealed class Driver
        {
            public int Id;
            public string Name = string.Empty;
            public DriverInterface Interface = DriverInterface.IPType;
            public List<(IpAddressInfo Address, string Comment, string DeviceType)> Remotes = new List<(IpAddressInfo, string, string)>();
        }

        /// <summary>
        /// The manager's driver file; empty when the data folder has no parent.
        /// </summary>
        public static string GetDriverInfoPath()
        {
            string vendorFolder = Path.GetDirectoryName(ProjectInfo.PROJECT_DATA_PATH);
            return string.IsNullOrEmpty(vendorFolder) ? string.Empty : Path.Combine(vendorFolder, "COMMGR", "DriverInfo.ini");
        }

        public static void GetDriverNameList(ref List<string> list)
        {
            list.AddRange(ReadDrivers().Select(x => x.Name));
        }

        public static void GetDriverNameAndIdList(ref List<DriverNameIdPair> list)
        {
            list.AddRange(ReadDrivers().Select(x => new DriverNameIdPair { DriverName = x.Name, DriverID = x.Id.ToString() }));
        }

        /// <summary>
        /// Adds the remote addresses of the driver; false when the driver is not set up.
        /// With distinct, an address is listed once.
        /// </summary>
        public static bool GetIpList(int driverId, List<IpAddressInfo> list, bool distinct)
        {
            var driver = ReadDrivers().FirstOrDefault(x => x.Id == driverId);
            if (driver == null)
            {
                return false;
            }
            foreach (var remote in driver.Remotes)
            {
                if (distinct && list.Any(x => x.DisplayName == remote.Address.DisplayName))
                {
                    continue;
                }
                list.Add(remote.Address);
            }
            return true;
        }

        /// <summary>
        /// The driver's interface; false (and IP) when the driver is not set up.
        /// </summary>
        /// <summary>The id of the driver of that name; id is left as it is when there is none.</summary>
        public static bool GetDriverIdByDriverName(string driverName, ref int driverId)
        {
            var driver = ReadDrivers().FirstOrDefault(x => x.Name == driverName);
            if (driver == null)
            {
                return false;
            }
            driverId = driver.Id;
            return true;
        }

        public static bool GetDriverType(int driverId, out DriverInterface driverInterface)
        {
            var driver = ReadDrivers().FirstOrDefault(x => x.Id == driverId);
            driverInterface = driver?.Interface ?? DriverInterface.IPType;
            return driver != null;
        }

        /// <summary>
        /// Whether the driver of that name is set up and reaches its devices over IP (Ethernet).
        /// </summary>
        public static bool IsEthernetDriver(string driverName)
        {
            var driver = ReadDrivers().FirstOrDefault(x => x.Name == driverName);
            return driver != null && driver.Interface == DriverInterface.IPType;
        }

        public static string GetRemoteComment(int driverId, IpAddressInfo ipAddressInfo)
        {
            return FindRemote(driverId, ipAddressInfo)?.Comment ?? string.Empty;
        }

        public static string GetRemoteDeviceTypeStr(int driverId, IpAddressInfo ipAddressInfo)
        {
            return FindRemote(driverId, ipAddressInfo)?.DeviceType ?? string.Empty;
        }

        /// <summary>
        /// Starts the manager program (COMMGR.exe beside its driver file); false when it is not
        /// installed or does not start.
        /// </summary>
        public static bool Start()
        {
            string driverInfoPath = GetDriverInfoPath();
            if (driverInfoPath == string.Empty)
            {
                return false;
            }
            string exePath = Path.Combine(Path.GetDirectoryName(driverInfoPath), "COMMGR.exe");
            if (!File.Exists(exePath))
            {
                return false;
            }
            if (Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exePath)).Any())
            {
                return true;
            }
            try
            {
                return Process.Start(exePath) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static (IpAddressInfo Address, string Comment, string DeviceType)? FindRemote(int driverId, IpAddressInfo ipAddressInfo)
        {
            var driver = ReadDrivers().FirstOrDefault(x => x.Id == driverId);
            var match = driver?.Remotes.Where(x => x.Address.DisplayName == ipAddressInfo.DisplayName).ToList();
            return match != null && match.Count > 0 ? match[0] : ((IpAddressInfo, string, string)?)null;
        }

        private static List<Driver> ReadDrivers()
        {
            var drivers = new List<Driver>();
            string path = GetDriverInfoPath();
            if (path == string.Empty || !File.Exists(path))
            {
                return drivers;
            }
            Driver current = null;
            foreach (string rawLine in File.ReadAllLines(path))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string idText = new string(line.Where(char.IsDigit).ToArray());
                    current = int.TryParse(idText, out int id) ? new Driver { Id = id } : null;
                    if (current != null)
                    {
                        drivers.Add(current);
                    }
                    continue;
                }
                int equal = line.IndexOf('=');
                if (current == null || equal <= 0)
                {
                    continue;
                }
                string key = line.Substring(0, equal).Trim();
                string value = line.Substring(equal + 1).Trim();
                if (key.Equals("Name", StringComparison.OrdinalIgnoreCase))
                {
                    current.Name = value;
                }
                else if (key.Equals("Interface", StringComparison.OrdinalIgnoreCase))
                {
                    current.Interface = value.StartsWith("EtherNetIP", StringComparison.OrdinalIgnoreCase) ? DriverInterface.ETHERNETIP
                        : value.StartsWith("Serial", StringComparison.OrdinalIgnoreCase) ? DriverInterface.SerialType
                        : value.StartsWith("USB", StringComparison.OrdinalIgnoreCase) ? DriverInterface.USBType
                        : DriverInterface.IPType;
                }
                else if (key.Equals("Remote", StringComparison.OrdinalIgnoreCase))
                {
                    var parts = value.Split('|');
                    current.Remotes.Add((new IpAddressInfo(parts[0].Trim()),
                        parts.Length > 1 ? parts[1].Trim() : string.Empty,
                        parts.Length > 2 ? parts[2].Trim() : string.Empty));
                }
            }
            return drivers;
        }
    }
}
