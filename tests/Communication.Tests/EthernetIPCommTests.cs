using System;
using System.Net.Sockets;
using DeviceSim;
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.Protocol.CIP;
using PelreLin.DranoVel.Communication.Protocol.Lib;
using Xunit;

namespace Communication.Tests
{
    [Collection("EtherNet/IP port 44818")]
    public class EthernetIPCommTests
    {
        [Fact]
        public void EtherNetIP_OpensASessionAndReadsTheIdentityObject()
        {
            using (var device = new EipDevice { ProductName = "Remote IO", ProductCode = 77 })
            {
                var comm = new EthernetIPComm("127.0.0.1");
                Assert.True(comm.Connect());
                Assert.True(comm.IsConnected);

                Assert.True(comm.GetIdentityObject(out CipIdentityItem identity));
                Assert.Equal("Remote IO", identity.ProductName);
                Assert.Equal(77, identity.ProductCode);
                Assert.Equal(799, identity.VendorId);

                comm.Disconnect();
                Assert.False(comm.IsConnected);
            }
        }

        [Fact]
        public void EtherNetIP_WritesTheInterfaceConfigurationAndReadsItBack()
        {
            using (new EipDevice { ProductName = "Remote IO", ProductCode = 77 })
            {
                var comm = new EthernetIPComm("127.0.0.1");
                Assert.True(comm.Connect());
                Assert.True(comm.SetInterfaceConfig("192.168.1.20", "255.255.255.0", "192.168.1.1"));
                Assert.True(comm.GetInterfaceConfig(out string ip, out string mask, out string gateway));
                Assert.Equal(("192.168.1.20", "255.255.255.0", "192.168.1.1"), (ip, mask, gateway));
                comm.Disconnect();
            }
        }

        [Fact]
        public void EtherNetIP_TakesTheAdaptersReplyToAForwardCloseAsClosed()
        {
            using (new EipDevice())
            using (var client = new TcpClient("127.0.0.1", EthernetIPComm.ETHERNETIP_UNICATST_PORT))
            {
                var stream = client.GetStream();
                Func<byte[], byte[]> ask = request =>
                {
                    stream.Write(request, 0, request.Length);
                    var buffer = new byte[1024];
                    int length = stream.Read(buffer, 0, buffer.Length);
                    Array.Resize(ref buffer, length);
                    return buffer;
                };
                Assert.True(EipLib.TryRegisterSessionResponse(ask(EipLib.RegisterSessionRequest()), out var session));
                Assert.True(EipLib.TryForwardOpenResponse(ask(EipLib.ForwardOpenRequest(session.SessionHandle)), out _));

                Assert.True(EipLib.TryForwardCloseResponse(ask(EipLib.ForwardCloseRequest(session.SessionHandle))));
            }
        }
    }
}
