using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Utility;

namespace SolsaVel.Communication.EzConfig
{
    /// <summary>
    /// The EzConfig scan protocol: a broadcast on UDP (port 20006) that every module answering to
    /// it replies to with its MAC address, product id, IP address and device id.
    /// A request is "EZCF", a command byte (0x01 scan, 0x02 read basic data) and the target MAC
    /// (six zero bytes: every device). A reply is "EZCF", the command | 0x80, a status byte (0: good),
    /// the MAC (6), the product id (2, big endian), the IP address (4, big endian) and the device
    /// id (32 bytes, NUL padded).
    /// </summary>
    public class EzConfig
    {
        public const int DeviceIdLength = 32;
        public const byte CommandScan = 0x01;
        public const byte CommandReadBasic = 0x02;

        private static readonly byte[] Magic = { (byte)'E', (byte)'Z', (byte)'C', (byte)'F' };
        private const int ReplyLength = 4 + 1 + 1 + 6 + 2 + 4 + DeviceIdLength;

        private readonly IConnector _connector;

        public EzConfig(IConnector connector)
        {
            _connector = connector;
        }

        public class HeaderFrame
        {
            public byte[] Mac_Address = new byte[6];
            public ushort Product_Id;
        }

        public class BasicFrame
        {
            public uint Dev_Ip_Addr;
            public byte[] Device_Id = new byte[DeviceIdLength];
        }

        /// <summary>
        /// One device's answer to a scan.
        /// </summary>
        public class ScanInfo
        {
            public HeaderFrame Header = new HeaderFrame();
            public BasicFrame AppendedFrame_Basic = new BasicFrame();

            public string Comment { get; set; } = string.Empty;
        }

        /// <summary>
        /// Broadcasts a scan and returns every device that answered, once per MAC address.
        /// </summary>
        public IEnumerable<ScanInfo> Scan()
        {
            var replies = Exchange(BuildRequest(CommandScan, new byte[6]));
            return replies.GroupBy(x => BitConverter.ToString(x.Header.Mac_Address)).Select(x => x.First()).ToList();
        }

        /// <summary>
        /// Reads the basic data of the device with the scan info's MAC address into the scan info.
        /// </summary>
        public MyResult ReadBasic(ScanInfo scanInfo)
        {
            var reply = Exchange(BuildRequest(CommandReadBasic, scanInfo.Header.Mac_Address))
                .FirstOrDefault(x => x.Header.Mac_Address.SequenceEqual(scanInfo.Header.Mac_Address));
            if (reply == null)
            {
                return MyResult.Failure("EzConfig: no reply from " + BitConverter.ToString(scanInfo.Header.Mac_Address));
            }
            scanInfo.Header.Product_Id = reply.Header.Product_Id;
            scanInfo.AppendedFrame_Basic = reply.AppendedFrame_Basic;
            return MyResult.OK();
        }

        public static byte[] BuildRequest(byte command, byte[] targetMac)
        {
            return Magic.Concat(new[] { command }).Concat(targetMac).ToArray();
        }

        /// <summary>
        /// Reads a reply frame; a frame that is not a good EzConfig reply gives null.
        /// </summary>
        public static ScanInfo ParseReply(byte[] frame)
        {
            if (frame == null || frame.Length < ReplyLength || !frame.Take(4).SequenceEqual(Magic)
                || (frame[4] & 0x80) == 0 || frame[5] != 0)
            {
                return null;
            }
            var info = new ScanInfo();
            Buffer.BlockCopy(frame, 6, info.Header.Mac_Address, 0, 6);
            info.Header.Product_Id = (ushort)((frame[12] << 8) | frame[13]);
            info.AppendedFrame_Basic.Dev_Ip_Addr = (uint)((frame[14] << 24) | (frame[15] << 16) | (frame[16] << 8) | frame[17]);
            Buffer.BlockCopy(frame, 18, info.AppendedFrame_Basic.Device_Id, 0, DeviceIdLength);
            return info;
        }

        private List<ScanInfo> Exchange(byte[] request)
        {
            try
            {
                if (!_connector.IsConnected())
                {
                    _connector.Open();
                }
                _connector.Send(request);
                // Only answers to this command count.
                return _connector.ReceiveAll()
                    .Where(x => x.PacketBytes.Length > 4 && x.PacketBytes[4] == (request[4] | 0x80))
                    .Select(x => ParseReply(x.PacketBytes))
                    .Where(x => x != null)
                    .ToList();
            }
            finally
            {
                _connector.Close();
            }
        }
    }
}
