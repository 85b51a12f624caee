using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using DeviceSim;
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.Connector;
using PelreLin.DranoVel.Communication.Protocol;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using Xunit;
using LatestProtocolType = PelreLin.DranoVel.ProjectFile.Latest.ProtocolType;

namespace Communication.Tests
{
    public class ModbusCommTests
    {
        [Fact]
        public void ModbusTcp_WritesAndReadsARegisterOfTheController()
        {
            using (var device = new ModbusTcpDevice())
            using (var comm = new ModbusComm(new TcpClientConnector("127.0.0.1", device.Port), new ModbusTCP(1)))
            {
                device[0x0100] = 0x1234;
                comm.Connect();

                Assert.True(comm.TryGetWord(0x0100, out short value, out byte exceptionCode));
                Assert.Equal(0x1234, value);

                Assert.True(comm.TrySetValue(0x0101, -2, out exceptionCode));
                Assert.Equal(0xFFFE, device[0x0101]);
                Assert.True(comm.TryGetWord(0x0101, out value, out exceptionCode));
                Assert.Equal(-2, value);

                // A function the controller does not know comes back as its exception code.
                Assert.False(comm.TryReadDeviceId(out _, out _, out _, out _, out _, out _));
            }
        }

        [Fact]
        public void ModbusTcp_ControllerThatDoesNotAnswer_TimesOut()
        {
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                var port = ((IPEndPoint)silent.LocalEndpoint).Port;
                using (var comm = new ModbusComm(new TcpClientConnector("127.0.0.1", port), new ModbusTCP(1)) { ReceiveTimeout = 300 })
                {
                    comm.Connect();
                    var watch = Stopwatch.StartNew();
                    Assert.False(comm.TryGetWord(0, out _, out byte exceptionCode));
                    Assert.InRange(watch.ElapsedMilliseconds, 250, 3000);
                }
            }
            finally
            {
                silent.Stop();
            }
        }

        [Fact]
        public void ModbusTcp_RefusedConnection_Throws()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            var comm = new ModbusComm(new TcpClientConnector("127.0.0.1", port), new ModbusTCP(1));
            Assert.ThrowsAny<SocketException>(() => comm.Connect());
            Assert.False(comm.IsConnected);
        }

        [Fact]
        public void SerialSetting_IsSavedAndReadBack()
        {
            var setup = ModbusSerialPortSetup.CreateWithSpec(new ModbusSerialPortScanSpec());
            setup.SetupData = new ModbusSerialPortSetupData(19200, Parity.Even, 7, StopBits.One, 5, "COM7", LatestProtocolType.Modbus_ASCII);
            setup.ReceiveTimeout = 1500;
            var project = new XElement("Communication");
            Assert.True(setup.AppendXml(project));

            var readBack = ModbusSerialPortSetup.CreateWithSpec(new ModbusSerialPortScanSpec());
            readBack.ParserXml(XElement.Parse(project.ToString()));

            Assert.Equal("COM7", readBack.SetupData.PortName);
            Assert.Equal(19200, readBack.SetupData.Baudrate);
            Assert.Equal(Parity.Even, readBack.SetupData.Parity);
            Assert.Equal(7, readBack.SetupData.DataBits);
            Assert.Equal((byte)5, readBack.SetupData.StationNumber);
            Assert.Equal(LatestProtocolType.Modbus_ASCII, readBack.SetupData.Protocol);
            Assert.Equal(1500, readBack.ReceiveTimeout);
            Assert.False(readBack.NeedSave());

            // Applying makes the Modbus link of the settings; a setting outside the spec is refused.
            Assert.True(readBack.Apply());
            Assert.IsType<ModbusASCII>(readBack.ModbusComm.Protocol);
            Assert.Equal(5, readBack.ModbusComm.Protocol.StationNumber);
            readBack.SetupData.Baudrate = 1234;
            Assert.False(readBack.Apply());
        }
    }
}
