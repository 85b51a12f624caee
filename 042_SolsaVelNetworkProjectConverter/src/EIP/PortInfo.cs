/*
 * Stores one port's IP mode, address, subnet mask, gateway and host name, with the addresses held
 * as uint values. Set and Get methods convert dotted strings through extension methods. Pack and
 * Expand methods turn the fields into raw bytes and back, in BitConverter's machine byte order.
 * ExpandIPMode and ExpandIPSetting return false and leave fields unchanged when the array is too
 * short. ScanIPAddress takes part in no pack or expand.
 */
namespace SolsaVel.Network.ProjectConverter.EIP
{
    using System;
    using SolsaVel.Common.Utility.Extension;

    [Serializable]

    internal class PortInfo
    {
        /// <summary>
        /// Three 4-byte values make up the block built by PackIPSetting.
        /// </summary>
        public const int IPSettingLen = 12;

        public PortInfo()
        {
            this.IPMode = 1;
            this.IPAddr = 3232235521;
            this.ScanIPAddress = 3232235521;
            this.SubnetMask = 0xFFFFFF00;
            this.GatewayAddr = 3232235777;
            this.HostName = string.Empty;
        }

        public uint IPMode { get; set; }

        public uint IPAddr { get; set; }
        
        public uint ScanIPAddress { get; set; }

        public uint SubnetMask { get; set; }

        public uint GatewayAddr { get; set; }

        public string HostName { get; set; }

        public void SetIPAddr(string ip)
        {
            IPAddr = ip.IpAddressStringToUint();
        }

        public string GetIPAddrStr()
        {
            return IPAddr.ToIpAddressString();
        }

        public void SetSubnetMask(string ip)
        {
            SubnetMask = ip.IpAddressStringToUint();
        }

        public string GetSubnetMaskStr()
        {
            return SubnetMask.ToIpAddressString();
        }

        public void SetGatewayAddr(string ip)
        {
            GatewayAddr = ip.IpAddressStringToUint();
        }

        public string GetGatewayAddr()
        {
            return GatewayAddr.ToIpAddressString();
        }

        public byte[] PackIPMode()
        {
            byte[] ret = new byte[4];

            Buffer.BlockCopy(BitConverter.GetBytes(IPMode), 0, ret, 0, 4);

            return ret;
        }

        public bool ExpandIPMode(byte[] dataArray)
        {
            if (dataArray.Length < 4)
            {
                return false;
            }

            IPMode = BitConverter.ToUInt32(dataArray , 0);

            return true;
        }

        /// <summary>
        /// IPAddr goes in bytes 0–3, SubnetMask in 4–7 and GatewayAddr in 8–11, the same offsets
        /// ExpandIPSetting reads back; bytes past 12 are ignored there.
        /// </summary>
        public byte[] PackIPSetting()
        {
            byte[] ret = new byte[IPSettingLen];

            Buffer.BlockCopy(BitConverter.GetBytes(IPAddr), 0, ret, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(SubnetMask), 0, ret, 4, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(GatewayAddr), 0, ret, 8, 4);

            return ret;
        }

        public bool ExpandIPSetting(byte[] dataArray)
        {
            if (dataArray.Length < IPSettingLen)
            {
                return false;
            }

            IPAddr = BitConverter.ToUInt32(dataArray, 0);
            SubnetMask = BitConverter.ToUInt32(dataArray, 4);
            GatewayAddr = BitConverter.ToUInt32(dataArray, 8);

            return true;
        }

        public byte[] PackHostName()
        {
            // The bytes carry no length prefix or terminator, and any character outside ASCII
            // becomes '?'.
            return System.Text.Encoding.ASCII.GetBytes(HostName);
        }

        public bool ExpandHostName(byte[] dataArray)
        {
            if (dataArray.Length <  0)
            {
                return false;
            }

            // The whole array becomes the host name, so any padding bytes it holds are kept as
            // characters.
            HostName = System.Text.Encoding.ASCII.GetString(dataArray);

            return true;
        }
    }
}
