using System.Net;
using System.Net.Sockets;
using DeviceSim;
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.Connector;
using PelreLin.DranoVel.Communication.Protocol;
using Xunit;

namespace Communication.Tests
{
    public class QipCommTests
    {
        [Fact]
        public void Qip_WritesParameterMemoryReadsStatusAndDecryptsIdentity()
        {
            using (var device = new QipDevice())
            using (var comm = new ModbusComm(new TcpClientConnector("127.0.0.1", device.Port), new ModbusTCP(1)))
            {
                device.StatusTable[2] = 0x1234;
                device.StatusTable[3] = 0xABCD;
                device.Identification[(byte)QipLib.ObjectIdCode.ProductSerialNumber] = "SN-0042";
                comm.Connect();

                Assert.True(comm.TryWriteDeviceParameterFile(4, 0x10, new byte[] { 1, 2, 3, 4 }, out int written, out byte exceptionCode));
                Assert.Equal(4, written);
                Assert.Equal(new byte[] { 1, 2, 3, 4 }, new[] { device.ParameterFile[0x10], device.ParameterFile[0x11], device.ParameterFile[0x12], device.ParameterFile[0x13] });

                // The status words come back low byte first.
                Assert.True(comm.TryReadDeviceStatus(2, 4, out byte[] status, out exceptionCode));
                Assert.Equal(new byte[] { 0x34, 0x12, 0xCD, 0xAB }, status);

                Assert.True(comm.TryDeviceIdentify(QipLib.DeviceIdCode.ReadExtraInformation, QipLib.ObjectIdCode.ProductSerialNumber, out var identity, out _));
                Assert.Equal("SN-0042", identity["132"]);
            }
        }

        [Fact]
        public void Qip_ControllerThatDoesNotAnswer_Fails()
        {
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                var port = ((IPEndPoint)silent.LocalEndpoint).Port;
                using (var comm = new ModbusComm(new TcpClientConnector("127.0.0.1", port), new ModbusTCP(1)) { ReceiveTimeout = 300 })
                {
                    comm.Connect();
                    Assert.False(comm.TryReadDeviceStatus(0, 2, out byte[] status, out _));
                    Assert.Null(status);
                }
            }
            finally
            {
                silent.Stop();
            }
        }
    }
}
