using System.Net;

namespace PelreLin.DranoVel.Common.Utility.Extension
{
    /// <summary>
    /// IPv4 checks of the controller's Ethernet parameters (address, mask, gateway).
    /// </summary>
    public static class IPAddressExtension
    {
        /// <summary>A host address: not 0.x.x.x, not loopback, not multicast or reserved (224 and above).</summary>
        public static bool IsIPValid(this IPAddress address)
        {
            byte[] b = address.GetAddressBytes();
            return b.Length == 4 && b[0] != 0 && b[0] != 127 && b[0] < 224;
        }

        /// <summary>A mask of leading ones then only zeros, neither all zeros nor all ones.</summary>
        public static bool IsNetmaskValid(this IPAddress mask)
        {
            if (mask.GetAddressBytes().Length != 4) return false;
            uint m = ToUInt(mask);
            if (m == 0 || m == uint.MaxValue) return false;
            uint inverted = ~m;
            return (inverted & (inverted + 1)) == 0;
        }

        /// <summary>The network part of the address under the mask, as a number.</summary>
        public static uint GetSubnet(this IPAddress address, IPAddress mask)
        {
            return ToUInt(address) & ToUInt(mask);
        }

        /// <summary>True when this address lies in the network of the other address under the mask.</summary>
        public static bool IsSameSubnet(this IPAddress address, IPAddress other, IPAddress mask)
        {
            return address.GetSubnet(mask) == other.GetSubnet(mask);
        }

        private static uint ToUInt(IPAddress address)
        {
            byte[] b = address.GetAddressBytes();
            return ((uint)b[0] << 24) | ((uint)b[1] << 16) | ((uint)b[2] << 8) | b[3];
        }
    }
}
