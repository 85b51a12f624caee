using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Obledex.Diagram.Shared.Forms.ScanDevice;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Communication.EzConfig;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// Scan by EzConfig (014's scan dialog): a module answering on 127.0.0.1 is listed with its
    /// address, MAC and description; read-basic fills the scan info again from the module.
    /// </summary>
    public class EzConfigScanTests
    {
        private const int Port = 20116;

        [Fact]
        public void ScanListsTheAnsweringModule()
        {
            using (var device = new UdpClient(new IPEndPoint(IPAddress.Loopback, Port)))
            {
                var answering = Task.Run(() =>
                {
                    for (int i = 0; i < 2; i++)
                    {
                        IPEndPoint from = null;
                        byte[] request = device.Receive(ref from);
                        byte[] reply = new byte[50];
                        "EZCF".Select(c => (byte)c).ToArray().CopyTo(reply, 0);
                        reply[4] = (byte)(request[4] | 0x80);
                        new byte[] { 0x00, 0x18, 0x23, 0x01, 0x02, 0x03 }.CopyTo(reply, 6);
                        reply[12] = 0x58; reply[13] = 0x81;
                        new byte[] { 192, 168, 1, 5 }.CopyTo(reply, 14);
                        "AH10EN Line 1".Select(c => (byte)c).ToArray().CopyTo(reply, 18);
                        device.Send(reply, reply.Length, from);
                    }
                });

                var connector = new BroadcastUdpClientConnector("127.0.0.1", 0, Port) { RemoteAddress = IPAddress.Loopback, ReceiveTimeoutMs = 500 };
                var ezConfig = new EzConfig(connector);
                var found = ezConfig.Scan().ToList();

                Assert.Single(found);
                var deviceInfo = new Form_Scan_Device_ViewModel.DeviceInfoEzConfig(found[0]);
                Assert.Equal("192.168.1.5", deviceInfo.IPAddress);
                Assert.Equal("AH10EN Line 1", deviceInfo.Description);
                Assert.Equal(0x5881, found[0].Header.Product_Id);

                found[0].AppendedFrame_Basic.Dev_Ip_Addr = 0;
                Assert.True(ezConfig.ReadBasic(found[0]));
                Assert.Equal("192.168.1.5", deviceInfo.IPAddress);
                Assert.True(answering.Wait(TimeSpan.FromSeconds(5)));
            }
        }

        /// <summary>A description edited longer than the module's 32-byte name field is cut to fit.</summary>
        [Fact]
        public void ALongDescriptionIsCutToTheDeviceIdField()
        {
            var deviceInfo = new Form_Scan_Device_ViewModel.DeviceInfoEzConfig(new EzConfig.ScanInfo());
            deviceInfo.Description = "AH10EN Line 1";
            deviceInfo.Description = new string('A', EzConfig.DeviceIdLength + 8);
            Assert.Equal(new string('A', EzConfig.DeviceIdLength), deviceInfo.Description);
        }
    }
}
