using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace SolsaVel.Common.Communication
{
    /// <summary>
    /// The computer's Ethernet adapters as the scans use them.
    /// </summary>
    public static class EthernetCardInfo
    {
        /// <summary>
        /// Whether an adapter that is up holds the given IPv4 address.
        /// </summary>
        public static bool CheckIPWork(string ipAddress)
        {
            if (!IPAddress.TryParse(ipAddress, out var address))
            {
                return false;
            }
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(x => x.OperationalStatus == OperationalStatus.Up)
                .SelectMany(x => x.GetIPProperties().UnicastAddresses)
                .Any(x => x.Address.Equals(address));
        }
    }
}
