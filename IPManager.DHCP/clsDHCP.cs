using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace IPManager
{
    public enum DHCPMsgType
    {
        DHCPDISCOVER = 1,
        DHCPOFFER = 2,
        DHCPREQUEST = 3,
        DHCPDECLINE = 4,
        DHCPACK = 5,
        DHCPNAK = 6,
        DHCPRELEASE = 7,
        DHCPINFORM = 8,
        /// <summary>A plain BOOTP reply, which carries no DHCP message type.</summary>
        BOOTPREPLY = 0
    }

    /// <summary>The fields of a received BOOTP/DHCP request that a reply repeats.</summary>
    public struct cDHCPPacket
    {
        public byte HType;
        public byte HLen;
        public byte[] XID;
        public byte[] Flags;
        public byte[] GIAddr;
        public byte[] CHAddr;
    }

    /// <summary>What the reply hands out; the handlers fill it in.</summary>
    public struct cDHCPData
    {
        public string IPAddr;
        public uint LeaseTime;
        public string MyIP;
        public string SubnetMask;
        public string Router;
        public string PrimaryDNS;
        public string SecondDNS;
        public string DomainName;
    }

    public struct cDHCPStruct
    {
        public cDHCPPacket dPacket;
        public cDHCPData dData;
    }

    /// <summary>
    /// A BOOTP/DHCP server: it listens on the server port, raises Announced for a DHCPDISCOVER,
    /// Request for a DHCPREQUEST and BootpRequest for a request without a DHCP message type, and
    /// sends the reply that a handler builds. The ports and the reply address are settings
    /// (appSettings DHCPServerPort, DHCPClientPort, DHCPReplyAddress; 67, 68 and the broadcast
    /// address when unset).
    /// </summary>
    public class clsDHCP : IDisposable
    {
        public delegate void AnnouncedEventHandler(cDHCPStruct d_DHCP, string MacID);
        public delegate void RequestEventHandler(cDHCPStruct d_DHCP, string MacID);

        public event AnnouncedEventHandler Announced;
        public event RequestEventHandler Request;
        public event RequestEventHandler BootpRequest;

        public static int ServerPort = Convert.ToInt32(ConfigurationManager.AppSettings["DHCPServerPort"] ?? "67");
        public static int ClientPort = Convert.ToInt32(ConfigurationManager.AppSettings["DHCPClientPort"] ?? "68");
        public static string ReplyAddress = ConfigurationManager.AppSettings["DHCPReplyAddress"] ?? "255.255.255.255";

        private static readonly byte[] MagicCookie = { 99, 130, 83, 99 };
        private const int OptSubnetMask = 1, OptRouter = 3, OptDNS = 6, OptDomainName = 15, OptLeaseTime = 51,
            OptMsgType = 53, OptServerID = 54, OptEnd = 255;

        private UdpClient udp;

        /// <summary>
        /// serverIP is the address of the chosen interface, which the handlers hand out as the
        /// server's. The socket listens on every address: broadcast requests reach no socket bound
        /// to one address on every system.
        /// </summary>
        public clsDHCP(string serverIP)
        {
            udp = new UdpClient();
            udp.EnableBroadcast = true;
            udp.Client.Bind(new IPEndPoint(IPAddress.Any, ServerPort));
        }

        /// <summary>Receives requests until Dispose closes the socket.</summary>
        public void StartDHCPServer()
        {
            try
            {
                while (true)
                {
                    IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                    byte[] packet = udp.Receive(ref remote);
                    // 236 fixed bytes come before the options; op 1 is a BOOTREQUEST.
                    if (packet.Length < 236 || packet[0] != 1)
                        continue;
                    cDHCPStruct d = new cDHCPStruct();
                    d.dPacket.HType = packet[1];
                    d.dPacket.HLen = Math.Min(packet[2], (byte)16);
                    d.dPacket.XID = Slice(packet, 4, 4);
                    d.dPacket.Flags = Slice(packet, 10, 2);
                    d.dPacket.GIAddr = Slice(packet, 24, 4);
                    d.dPacket.CHAddr = Slice(packet, 28, 16);
                    string macID = BitConverter.ToString(packet, 28, d.dPacket.HLen).Replace("-", "");

                    int msgType = MessageType(packet);
                    if (msgType == (int)DHCPMsgType.DHCPDISCOVER)
                        Announced?.Invoke(d, macID);
                    else if (msgType == (int)DHCPMsgType.DHCPREQUEST)
                        Request?.Invoke(d, macID);
                    else if (msgType == -1)
                        BootpRequest?.Invoke(d, macID);
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// The DHCP message type option of the request, or -1 when it has none (a BOOTP request).
        /// </summary>
        private static int MessageType(byte[] packet)
        {
            if (packet.Length < 240 || packet[236] != MagicCookie[0] || packet[237] != MagicCookie[1]
                || packet[238] != MagicCookie[2] || packet[239] != MagicCookie[3])
                return -1;
            int i = 240;
            while (i < packet.Length && packet[i] != OptEnd)
            {
                if (packet[i] == 0)
                {
                    i++;
                    continue;
                }
                if (i + 2 < packet.Length && packet[i] == OptMsgType)
                    return packet[i + 2];
                i += 2 + (i + 1 < packet.Length ? packet[i + 1] : 0);
            }
            return -1;
        }

        /// <summary>
        /// Sends the reply of the given type for the request in d_DHCP, with the address, server,
        /// lease and network settings of d_DHCP.dData. A request through a relay is answered to
        /// the relay, any other to the reply address.
        /// </summary>
        public void SendDHCPMessage(DHCPMsgType msgType, cDHCPStruct d_DHCP)
        {
            List<byte> p = new List<byte>();
            p.Add(2);                                  // BOOTREPLY
            p.Add(d_DHCP.dPacket.HType);
            p.Add(d_DHCP.dPacket.HLen);
            p.Add(0);
            p.AddRange(d_DHCP.dPacket.XID);
            p.AddRange(new byte[2]);                   // secs
            p.AddRange(d_DHCP.dPacket.Flags);
            p.AddRange(new byte[4]);                   // ciaddr
            p.AddRange(Address(d_DHCP.dData.IPAddr));  // yiaddr
            p.AddRange(Address(d_DHCP.dData.MyIP));    // siaddr
            p.AddRange(d_DHCP.dPacket.GIAddr);
            p.AddRange(d_DHCP.dPacket.CHAddr);
            p.AddRange(new byte[64 + 128]);            // sname, file
            p.AddRange(MagicCookie);
            if (msgType != DHCPMsgType.BOOTPREPLY)
            {
                p.AddRange(new byte[] { OptMsgType, 1, (byte)msgType });
                p.Add(OptServerID);
                p.Add(4);
                p.AddRange(Address(d_DHCP.dData.MyIP));
                p.Add(OptLeaseTime);
                p.Add(4);
                byte[] lease = BitConverter.GetBytes(d_DHCP.dData.LeaseTime);
                Array.Reverse(lease);
                p.AddRange(lease);
            }
            AddAddressOption(p, OptSubnetMask, d_DHCP.dData.SubnetMask);
            AddAddressOption(p, OptRouter, d_DHCP.dData.Router);
            List<byte> dns = new List<byte>();
            foreach (string server in new[] { d_DHCP.dData.PrimaryDNS, d_DHCP.dData.SecondDNS })
                if (!IsUnset(server))
                    dns.AddRange(Address(server));
            if (dns.Count > 0)
            {
                p.Add(OptDNS);
                p.Add((byte)dns.Count);
                p.AddRange(dns);
            }
            if (!String.IsNullOrEmpty(d_DHCP.dData.DomainName))
            {
                byte[] name = Encoding.ASCII.GetBytes(d_DHCP.dData.DomainName);
                p.Add(OptDomainName);
                p.Add((byte)name.Length);
                p.AddRange(name);
            }
            p.Add(OptEnd);
            while (p.Count < 300)
                p.Add(0);

            IPEndPoint target = new IPAddress(d_DHCP.dPacket.GIAddr).Equals(IPAddress.Any)
                ? new IPEndPoint(IPAddress.Parse(ReplyAddress), ClientPort)
                : new IPEndPoint(new IPAddress(d_DHCP.dPacket.GIAddr), ServerPort);
            udp.Send(p.ToArray(), p.Count, target);
        }

        private static bool IsUnset(string ip)
        {
            return String.IsNullOrEmpty(ip) || ip == "0.0.0.0";
        }

        private static void AddAddressOption(List<byte> p, byte option, string ip)
        {
            if (IsUnset(ip))
                return;
            p.Add(option);
            p.Add(4);
            p.AddRange(Address(ip));
        }

        private static byte[] Address(string ip)
        {
            return IsUnset(ip) ? new byte[4] : IPAddress.Parse(ip).GetAddressBytes();
        }

        private static byte[] Slice(byte[] source, int offset, int count)
        {
            byte[] result = new byte[count];
            Array.Copy(source, offset, result, 0, count);
            return result;
        }

        public void Dispose()
        {
            if (udp != null)
                udp.Close();
            udp = null;
        }
    }
}
