using System.IO;
using DeviceSim;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.Protocol.EIPNET;
using SolsaVel.Communication.Qip;
using Xunit;

namespace StationComm.Tests
{
    public class QipTests
    {
        [Fact]
        public void RestoreStopsWhenTheDeviceRefusesRestoreMode()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ini");
            File.WriteAllText(file, "[Backup]\nProductCode=0001000002000107\nVersion=01.00\nFileSize=2\nParam=ABCD\n");
            // The device supports the parameter backup (bit 7) and answers the mode write with result 1.
            using (var device = new QipDevice { ModeResult = 1 })
            {
                device.StatusTable[0] = 0x0080;
                var comm = new ParamBackupRestoreCommunication(ModbusMaster.GetModbusTCP(0, "127.0.0.1", device.Port, 1000, 1), "127.0.0.1", "Drive");

                Assert.False(comm.DownloadRestore(new ParamBackupInfo { StationId = 1, RestorePath = file }, null));
                // Each of the three tries asks for restore mode again.
                Assert.Equal(3, device.ModeWrites);
            }
            File.Delete(file);
        }
    }
}
