using DeviceSim;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.Communication.Setup.Commgr;
using PelreLin.DranoVel.Communication.Tunnel.AS;
using Xunit;

namespace Communication.Tests
{
    [Collection("Communication manager port 8895")]
    public class DriveTunnelTests
    {
        [Fact]
        public void DriveBehindTheManager_CoilsAndRegistersAreWrittenAndReadBack()
        {
            using (var device = new ModbusTcpDevice())
            using (var host = new CommgrHost())
            {
                var address = "127.0.0.1:" + device.Port;
                host.AddDriver(new CommgrDriver { DriverName = "Ethernet1", DriverId = 3, DriverType = CommgrDriverType.Ethernet, TimeOutInterval = 400, RetryCount = 1 }, address);
                var setup = ModbusCommgrSetup.CreateWithHelper(host);
                var data = setup.SetupData;
                data.DriverName = "Ethernet1";
                data.StationNumber = 1;
                data.CompleteIP = address;
                setup.SetupData = data;
                Assert.True(setup.Apply());
                setup.ModbusComm.Connect();

                var drive = new AsCommunication(setup, null);
                Assert.True(drive.Send0x05Func(0x0500, true));
                Assert.True(drive.Send0x01Func(0x0500, out byte coil));
                Assert.Equal(1, coil);
                Assert.True(drive.Send0x05Func(0x0500, false));
                Assert.True(drive.Send0x01Func(0x0500, out coil));
                Assert.Equal(0, coil);

                // Several registers in one request, high byte first.
                Assert.True(drive.Send0x10Func(0x20, new byte[] { 0x12, 0x34, 0x56, 0x78 }));
                Assert.Equal(0x1234, device[0x20]);
                Assert.Equal(0x5678, device[0x21]);
                Assert.True(drive.Send0x03Func(0x21, out short value));
                Assert.Equal(0x5678, value);
                setup.Dispose();
            }
        }
    }
}
