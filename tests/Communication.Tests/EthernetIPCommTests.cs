using DeviceSim;
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.Protocol.CIP;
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
    }
}
