using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SolsaVel.Common.Communication.Protocol.EIPNET
{
    /// <summary>
    /// A device that answered an EtherNet/IP ListIdentity request: its address and identity.
    /// </summary>
    public class ScanListEIPNode
    {
        public string DeviceIP { get; set; }

        public ushort VendCode { get; set; }

        public ushort ProdType { get; set; }

        public ushort ProdCode { get; set; }

        public byte MajRev { get; set; }

        public byte MinRev { get; set; }

        public uint SerialNumber { get; set; }

        public string ProdName { get; set; }
    }

    public static class EtherNetScanExtension
    {
        private const ushort CmdListIdentity = 0x63;
        private const ushort ItemIdentity = 0x0C;

        /// <summary>
        /// The broadcast address a scan is sent to; a setting may point it elsewhere (127.0.0.1 in tests).
        /// </summary>
        public static IPAddress ScanAddress { get; set; } = IPAddress.Broadcast;

        /// <summary>
        /// Sends a ListIdentity request from the given local address to the EtherNet/IP port and
        /// collects the identities that answer within the time-out.
        /// </summary>
        public static List<ScanListEIPNode> EtherNetScan(this EipCommunication comm, string localIp)
        {
            var nodes = new List<ScanListEIPNode>();
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Parse(localIp), 0)))
            {
                udp.EnableBroadcast = true;
                var request = new byte[24];
                BitConverter.GetBytes(CmdListIdentity).CopyTo(request, 0);
                udp.Send(request, request.Length, new IPEndPoint(ScanAddress, EipCommunication.Port));
                var end = DateTime.Now.AddMilliseconds(comm.Timeout);
                while (DateTime.Now < end)
                {
                    udp.Client.ReceiveTimeout = Math.Max(1, (int)(end - DateTime.Now).TotalMilliseconds);
                    byte[] reply;
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    try
                    {
                        reply = udp.Receive(ref from);
                    }
                    catch (SocketException)
                    {
                        break;
                    }
                    var node = ParseListIdentity(reply, from.Address.ToString());
                    if (node != null)
                    {
                        nodes.Add(node);
                    }
                }
            }
            return nodes;
        }

        /// <summary>
        /// Reads the identity item of a ListIdentity reply; null when the reply holds none.
        /// </summary>
        public static ScanListEIPNode ParseListIdentity(byte[] reply, string senderIp)
        {
            if (reply.Length < 24 + 2 + 4 + 34 || BitConverter.ToUInt16(reply, 0) != CmdListIdentity)
            {
                return null;
            }
            int offset = 24;
            int count = BitConverter.ToUInt16(reply, offset);
            offset += 2;
            for (int i = 0; i < count && offset + 4 <= reply.Length; i++)
            {
                ushort type = BitConverter.ToUInt16(reply, offset);
                ushort length = BitConverter.ToUInt16(reply, offset + 2);
                int item = offset + 4;
                offset = item + length;
                if (type != ItemIdentity || offset > reply.Length)
                {
                    continue;
                }
                // version (2), socket address (16, big-endian), then the identity
                var address = new IPAddress(new[] { reply[item + 6], reply[item + 7], reply[item + 8], reply[item + 9] });
                int p = item + 18;
                var node = new ScanListEIPNode
                {
                    DeviceIP = address.Equals(IPAddress.Any) ? senderIp : address.ToString(),
                    VendCode = BitConverter.ToUInt16(reply, p),
                    ProdType = BitConverter.ToUInt16(reply, p + 2),
                    ProdCode = BitConverter.ToUInt16(reply, p + 4),
                    MajRev = reply[p + 6],
                    MinRev = reply[p + 7],
                    SerialNumber = BitConverter.ToUInt32(reply, p + 10),
                };
                int nameLength = reply[p + 14];
                node.ProdName = Encoding.ASCII.GetString(reply, p + 15, Math.Min(nameLength, reply.Length - p - 15));
                return node;
            }
            return null;
        }
    }
}
