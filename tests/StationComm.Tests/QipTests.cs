using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DeviceSim;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.Protocol.EIPNET;
using SolsaVel.Communication.Qip;
using Xunit;

namespace StationComm.Tests
{
    public class QipTests
    {
        [Fact]
        public void RestoreStopsWhenTheDeviceRefusesRestoreMode()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ini");
            File.WriteAllText(file, "[Backup]\nProductCode=0001000002000107\nVersion=01.00\nFileSize=2\nParam=ABCD\n");
            // The device supports the parameter backup (bit 7) and answers the mode write with result 1.
            using (var device = new QipDevice { ModeResult = 1 })
            {
                device.StatusTable[0] = 0x0080;
                var comm = new ParamBackupRestoreCommunication(ModbusMaster.GetModbusTCP(0, "127.0.0.1", device.Port, 1000, 1), "127.0.0.1", "Drive");

                Assert.False(comm.DownloadRestore(new ParamBackupInfo { StationId = 1, RestorePath = file }, null));
                // Each of the three tries asks for restore mode again.
                Assert.Equal(3, device.ModeWrites);
            }
            File.Delete(file);
        }

        [Fact]
        public void ScanListsEveryDeviceThatAnswersTheBroadcast()
        {
            // Many devices answer at once, each from its own address with its own MAC.
            var addresses = Enumerable.Range(0, 200).ToDictionary(i => $"00:18:23:00:00:{i:X2}", i => $"127.0.0.{i + 2}");
            var qip = new Qip(new Broadcast(addresses.Select(a => (a.Value, Identification(a.Key))).ToList()));

            // The replies are taken at once when a scan starts; each scan of several must list them all.
            for (int scan = 0; scan < 10; scan++)
            {
                var found = qip.Scan().ToList();
                Assert.Equal(addresses.Count, found.Count);
                Assert.All(found, device => Assert.Equal(addresses[device.UniqueKey], device.NetworkInfo.Single().ip));
            }
        }

        /// <summary>A reply to the identification broadcast: nine objects, the product code first and the MAC last, both encrypted.</summary>
        private static byte[] Identification(string mac)
        {
            var reply = new List<byte> { 0x00, 0x2B, 0x0E, 0x03, 0x83, 0x00, 0x00, 9 };
            var product = QipDevice.Encrypt(Encoding.ASCII.GetBytes("0003000013070002"), 0x1234);
            reply.Add(0x80);
            reply.Add((byte)product.Length);
            reply.AddRange(product);
            for (byte tag = 0x81; tag < 0x88; tag++)
                reply.AddRange(new byte[] { tag, 0 });
            var address = QipDevice.Encrypt(Encoding.ASCII.GetBytes(mac), 0x4321);
            reply.Add(0x88);
            reply.Add((byte)address.Length);
            reply.AddRange(address);
            return reply.ToArray();
        }

        /// <summary>A broadcast link on which the replies given come back.</summary>
        private class Broadcast : IConnector
        {
            private readonly List<(string, byte[])> replies;
            private bool open;

            public Broadcast(List<(string, byte[])> replies) => this.replies = replies;

            public bool IsConnected() => open;

            public void Open() => open = true;

            public void Close() => open = false;

            public void Send(byte[] frame)
            {
            }

            public byte[] Receive() => new byte[0];

            public List<(string sourceAddress, byte[] PacketBytes)> ReceiveAll() => replies.ToList();
        }
    }
}
