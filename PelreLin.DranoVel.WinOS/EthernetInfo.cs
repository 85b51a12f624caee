using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace PelreLin.DranoVel.WinOS
{
    /// <summary>
    /// One address of a network adapter.
    /// </summary>
    public class EthernetInfo
    {
        public string Name { get; set; }
        public string MacAddress { get; set; }
        public AddressFamily AddressFamily { get; set; }
        public string IPv4 { get; set; }
        public NetworkInterface Adapter { get; set; }
    }

    public static partial class DeviceManagerInformation
    {
        /// <summary>
        /// Every unicast address of the network adapters that are up.
        /// </summary>
        public static EthernetInfo[] GetEthernetInformation()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses.Select(a => new EthernetInfo
                {
                    Name = n.Name,
                    MacAddress = n.GetPhysicalAddress().ToString(),
                    AddressFamily = a.Address.AddressFamily,
                    IPv4 = a.Address.ToString(),
                    Adapter = n,
                }))
                .ToArray();
        }
    }
}
