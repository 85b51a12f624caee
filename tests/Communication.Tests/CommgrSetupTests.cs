using System.Xml.Linq;
using DeviceSim;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.Communication.Setup.Commgr;
using Xunit;

namespace Communication.Tests
{
    [Collection("Communication manager port 8895")]
    public class CommgrSetupTests
    {
        [Fact]
        public void CommunicationSetting_IsSavedReadBackAndTalksThroughTheChosenDriver()
        {
            using (var device = new ModbusTcpDevice())
            using (var host = new CommgrHost())
            {
                var address = "127.0.0.1:" + device.Port;
                host.AddDriver(new CommgrDriver { DriverName = "Ethernet1", DriverId = 3, DriverType = CommgrDriverType.Ethernet, TimeOutInterval = 400, RetryCount = 1 }, address);
                host.AddDriver(new CommgrDriver { DriverName = "COM3", DriverId = 4, DriverType = CommgrDriverType.Serial, TimeOutInterval = 100 });

                var setup = ModbusCommgrSetup.CreateWithHelper(host);
                var data = setup.SetupData;
                data.DriverName = "Ethernet1";
                data.StationNumber = 1;
                data.CompleteIP = address;
                data.ReceiveTimeout = 1300;
                setup.SetupData = data;
                Assert.True(setup.ValidateSetupData(setup.SetupData, out string message), message);
                Assert.True(setup.Apply());
                Assert.True(setup.Save());
                Assert.False(setup.NeedSave());

                var project = new XElement("Commgr");
                Assert.True(setup.AppendXml(project));
                var readBack = ModbusCommgrSetup.CreateWithHelper(host);
                readBack.ParserXml(XElement.Parse(project.ToString()));
                var read = readBack.SetupData;
                Assert.Equal("Ethernet1", read.DriverName);
                Assert.Equal(1, read.StationNumber);
                Assert.Equal(1300, read.ReceiveTimeout);
                Assert.Equal("127.0.0.1", readBack.SetupData.IP);
                Assert.Equal(device.Port, readBack.SetupData.Port);
                Assert.Equal("Ethernet1", readBack.GetLatestProjectModbusCommgr().DriverName);

                // The applied link goes through the manager to the device; its timeout follows
                // the driver's retries.
                var comm = setup.ModbusComm;
                Assert.Equal(400 * 2 + 500, comm.ReceiveTimeout);
                device[10] = 42;
                comm.Connect();
                Assert.True(comm.TryGetWord(10, out short value, out byte exceptionCode));
                Assert.Equal(42, value);
                Assert.True(comm.TrySetValue(11, 7, out exceptionCode));
                Assert.Equal(7, device[11]);
                setup.Dispose();
                readBack.Dispose();
            }
        }
    }
}
