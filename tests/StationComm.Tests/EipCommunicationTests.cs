using DeviceSim;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.Protocol.EIPNET;
using SolsaVel.Communication.Eip;
using Xunit;

namespace StationComm.Tests
{
    public class EipCommunicationTests
    {
        // vendor, product type, product code, major and minor revision of the EDS.
        private const string EdsId = "031F000C00050001" + "0002";

        [Fact]
        public void PreOnlineCompareChecksIdentityAndReadsVersionAndVerifyCodes()
        {
            using (new EipDevice { VendorId = 0x31F, DeviceType = 0x0C, ProductCode = 5, MajorRevision = 1, MinorRevision = 2, ProductName = "Scanner" })
            using (var controller = new AhDevice())
            {
                controller[1536, 0] = 0x0102;
                controller[1536, 2] = 2;
                controller[1552, 0] = 0x1234;
                controller[1552, 1] = 0x5678;
                controller[1552, 3] = 9;
                var eip = new Eip(ModbusMaster.GetModbusTCP(0, "127.0.0.1", controller.Port, 1000, 1));
                var info = new EipOnlineInfo();

                Assert.True(eip.PreOnlineCompare(EdsId, "Scanner", ref info), string.Join("; ", eip.LastErrorMessage));
                Assert.Equal(0x0102, info.Version);
                Assert.Equal(new uint[] { 0x12345678, 9 }, info.VerifyCode);
            }
        }

        [Fact]
        public void RefusedControllerConnectionFails()
        {
            int port;
            using (var controller = new AhDevice())
                port = controller.Port;
            var eip = new Eip(ModbusMaster.GetModbusTCP(0, "127.0.0.1", port, 1000, 1));
            var info = new EipOnlineInfo();

            Assert.False(eip.PreOnlineCompare(EdsId, "Scanner", ref info));
            Assert.NotEmpty(eip.LastErrorMessage);
        }

        [Fact]
        public void OtherDeviceIsRefused()
        {
            using (new EipDevice { VendorId = 0x31F, DeviceType = 0x0C, ProductCode = 6, ProductName = "Other" })
            {
                var result = new Eip().CheckDevice(EdsId, "127.0.0.1", "Scanner");

                Assert.False(result.Result);
                Assert.Contains("Other", result.ErrorMessage);
            }
        }
    }
}
