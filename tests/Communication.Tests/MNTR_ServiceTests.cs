using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using DeviceSim;
using MNTR_Library;
using PelreLin.CYVORA.Communication;
using ErrorState = MNTR_Library.ErrorState;
using Xunit;

namespace Communication.Tests
{
    /// <summary>The VFD monitor service moved to another port, where a drive's monitor speaks MNTR 2.0.</summary>
    public class MNTR_ServiceTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "mntr-" + Guid.NewGuid().ToString("N"));
        private readonly MntrDrive drive;

        public MNTR_ServiceTests()
        {
            drive = new MntrDrive(Path.Combine(folder, "COM7"));
            drive.Tables.Add(new KeyValuePair<string, List<MntrDrive.Variable>>("Drive status", new List<MntrDrive.Variable>
            {
                new MntrDrive.Variable { Address = 0x2103, Cpu = 0, Description = "Output frequency", TypeCode = 0x03 },
            }));
        }

        public void Dispose()
        {
            drive.Dispose();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SetConnector_TheTablesAreReadThroughTheNewPort()
        {
            var service = new MNTR_Service(new VFDUartConnector("COM8", 19200, 8, Parity.None, StopBits.Two, 12000, 1024, 300, 500, "Drive"), ModbusType.RTU);
            service.SetLogPath(folder);
            var connector = new VFDUartConnector("COM7", 19200, 8, Parity.None, StopBits.Two, 12000, 1024, 300, 500, "Drive");
            connector.Open();

            Assert.True(service.SetConnector(connector, out ErrorState error));
            Assert.True(service.GetDefaultTables(out List<DefaultTable> tables, out error), error.ToString());
            Assert.Equal("Drive status", Assert.Single(tables).TableName);
            connector.Close();
        }
    }
}
