using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using DeviceSim;
using MNTR_Library;
using PelreLin.CYVORA.Communication;
using ErrorState = MNTR_Library.ErrorState;
using Xunit;

namespace Communication.Tests
{
    /// <summary>
    /// The VFD monitor (212) over the drive's UART: the connector the VFD part creates for a COM port,
    /// the monitor service on it, and a drive whose monitor speaks MNTR 2.0 on a pseudo-terminal.
    /// </summary>
    public class VfdMonitorTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "mntr-" + Guid.NewGuid().ToString("N"));
        private readonly MntrDrive drive;

        public VfdMonitorTests()
        {
            drive = new MntrDrive(Path.Combine(folder, "COM7"));
            drive.Tables.Add(new KeyValuePair<string, List<MntrDrive.Variable>>("Drive status", new List<MntrDrive.Variable>
            {
                new MntrDrive.Variable { Address = 0x2103, Cpu = 0, Description = "Output frequency", TypeCode = 0x03 },
                new MntrDrive.Variable { Address = 0x80000110, Cpu = 0x80, Description = "DC bus voltage", TypeCode = 0x07 },
            }));
        }

        public void Dispose()
        {
            drive.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>The connector as the VFD part makes it for a port (VfdCommunicationHelper), opened.</summary>
        private MNTR_Service Monitor(string port, out VFDUartConnector connector)
        {
            connector = new VFDUartConnector(port, 19200, 8, Parity.None, StopBits.Two, 12000, 1024, 300, 500, "Drive");
            connector.Open();
            var service = new MNTR_Service(connector, ModbusType.RTU);
            service.SetLogPath(folder);
            return service;
        }

        [Fact]
        public void Monitor_ShakesHandsAtTheHighSpeedAndReadsTheDrivesTables()
        {
            var service = Monitor("COM7", out var connector);
            Assert.True(connector.IsConnected);

            Assert.True(service.GetDefaultTables(out List<DefaultTable> tables, out ErrorState error), error.ToString());
            Assert.Equal(ErrorState.None, error);
            var table = Assert.Single(tables);
            Assert.Equal("Drive status", table.TableName);
            Assert.Equal(2, table.ListDefaultVariableInfo.Count);
            var voltage = table.ListDefaultVariableInfo[1];
            Assert.Equal(0x80000110u, voltage.Address);
            Assert.Equal(0x80, voltage.CPU);
            Assert.Equal(MntrDrive.Station, voltage.MultiTransportStation);
            Assert.Equal("DC bus voltage", voltage.Description);
            Assert.Equal(typeof(float), voltage.VariableType);
            Assert.Equal(typeof(ushort), table.ListDefaultVariableInfo[0].VariableType);

            // Info, high speed, link test, checksum type, names, variables, back to the plain speed.
            Assert.Equal(new[] { "76", "70", "08", "74", "77", "77" }, drive.Log.GetRange(0, 6));
            Assert.Equal("72", drive.Log[drive.Log.Count - 1]);
            Assert.False(service.IsScopeMode);
            Assert.Equal(19200, connector.Baudrate);
            Assert.Equal(StopBits.Two, connector.StopBits);
            connector.Close();
        }

        [Fact]
        public void Monitor_SamplesTheChosenVariablesOfTheDrive()
        {
            drive[0, 0x2103] = 5000;
            uint volts = BitConverter.ToUInt32(BitConverter.GetBytes(311.5f), 0);
            drive[0x80, 0x80000110] = (ushort)volts;   // low word first; this CPU steps by one per word
            drive[0x80, 0x80000111] = (ushort)(volts >> 16);
            var service = Monitor("COM7", out var connector);
            Assert.True(service.GetDefaultTables(out List<DefaultTable> tables, out ErrorState error), error.ToString());
            var frequency = tables[0].ListDefaultVariableInfo[0];
            var voltage = tables[0].ListDefaultVariableInfo[1];
            frequency.TargetChannel = 1;
            voltage.TargetChannel = 2;
            Assert.True(service.SetDefaultVariable(new List<DefaultVariableInfo> { frequency, voltage }, out error));

            Assert.True(service.StartMonitor(out error), error.ToString());
            Assert.True(SpinWait.SpinUntil(() => service.IsScopeMode, 5000));
            var samples = new List<PCSampleOnceScopeData>();
            Assert.True(SpinWait.SpinUntil(() =>
            {
                Assert.True(service.GetChannelData(out List<PCSampleOnceScopeData> batch, out error), error.ToString());
                samples.AddRange(batch);
                return samples.Any(s => s.Status == AckStatus.Pass);
            }, 5000));
            var sample = samples.First(s => s.Status == AckStatus.Pass);
            Assert.Equal((ushort)5000, sample.ChannelData[0, 0]);
            Assert.Equal(311.5f, sample.ChannelData[1, 0]);
            Assert.True(service.GetSampleTime(out int refresh));
            Assert.Equal(200, refresh);   // 4 channels at a 20 ms cycle

            Assert.True(service.QuitMNTR(out error));
            Assert.False(service.IsScopeMode);
            Assert.Contains("72", drive.Log);
            connector.Close();
        }

        [Fact]
        public void PortThatDoesNotExist_TheConnectorStaysClosedAndTheInfoRequestFails()
        {
            var service = Monitor("COM8", out var connector);
            Assert.False(connector.IsConnected);

            Assert.False(service.GetDefaultTables(out List<DefaultTable> tables, out ErrorState error));
            Assert.Null(tables);
            Assert.Equal(ErrorState.Cmd0x76, error);
            Assert.Empty(drive.Log);
            // The failure is logged in the background, in the log folder set.
            string logs = Path.Combine(folder, "MNTR_LogFiles");
            Assert.True(SpinWait.SpinUntil(() => Directory.Exists(logs) && Directory.GetFiles(logs).Any(f => new FileInfo(f).Length > 0), 5000));
            Assert.Contains("Cmd0x76", File.ReadAllText(Directory.GetFiles(logs).Single()));
        }
    }
}
