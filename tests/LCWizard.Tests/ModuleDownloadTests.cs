using DeviceSim;
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.Connector;
using PelreLin.DranoVel.Communication.Protocol;
using PelreLin.DranoVel.LCWizard;
using PelreLin.DranoVel.LCWizard.Interface;
using Xunit;

namespace LCWizard.Tests
{
    public class ModuleDownloadTests
    {
        [Fact]
        public void DownloadWritesTheSettingsToTheModuleWhereTheyAreReadBack()
        {
            using (var device = new ModbusTcpDevice())
            using (var comm = new ModbusComm(new TcpClientConnector("127.0.0.1", device.Port), new ModbusTCP(1)))
            {
                comm.Connect();
                // The configurator's part: the wizard's request block goes to the module's CRs.
                var communication = new LCCommunication(null, info =>
                {
                    info.IsSucsessful = comm.TrySetValue(info.StartAddress, info.DownloadRowData, out byte exceptionCode, true);
                    return info;
                }, null, null, null);
                LCWizardResource wizard = LoadCellModule.Resource(communication);
                var parameters = wizard.AllLCParameterDicts;
                parameters[0][0].BufferValueText = "20";     // CH1 filter
                parameters[1][1].BufferValueText = "150000"; // CH1 first calibration weight
                parameters[2][1].BufferValueText = "-2";     // CH2 output (out of range: stays 0)

                var moduleCommunication = new ASLCCommunicationManager(wizard);
                Assert.True(moduleCommunication.Download(out bool matched, out string message));
                Assert.Equal("COM_DOWNLOAD_SUCCESS", message);

                // The settings stand in ID order, big-endian words; a 32-bit value low word first.
                int address = moduleCommunication.CRMappingInfo.CR_ADDR_MODULE_ALL_SETTING.StartAddress;
                Assert.True(comm.TryGetByteArray(address, 36, out byte[] data, out byte code, true));
                Assert.Equal(20, data[0] << 8 | data[1]);
                Assert.Equal(2, data[4] << 8 | data[5]);
                Assert.Equal(150000, (data[6] << 8 | data[7]) | (data[8] << 8 | data[9]) << 16);
                Assert.Equal(5, data[18] << 8 | data[19]);
                Assert.Equal(0, data[20] << 8 | data[21]);
            }
        }
    }
}
