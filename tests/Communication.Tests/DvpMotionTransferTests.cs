using System.IO;
using DeviceSim;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using Xunit;

namespace Communication.Tests
{
    /// <summary>
    /// The DVP-ES3's axis block through the process manager that its AxisService gets (DVP_ES3.Initialize hands
    /// it the PLC's process manager as IAxisProcessManager), the controller made from its description file and
    /// its own communication connected to the controller stand-in behind the communication manager host.
    /// </summary>
    [Collection("Communication manager port 8895")]
    public class DvpMotionTransferTests
    {
        [Fact]
        public void ProgramIdForAControllerWithoutIdLock_IsRefusedBeforeAnythingIsWritten()
        {
            var plc = DvpEs3.NewController();
            using (var controller = new ProgramDrive())
            using (var host = new CommgrHost())
            {
                var communication = DvpEs3.Connect(plc, host, controller.Port);
                var manager = (IAxisProcessManager)plc.CommunicationProcessMgr;

                var error = Assert.Throws<InvalidDataException>(() => manager.DownloadAxis("ID1", "", new byte[64], new DeviceInfomation { AH_PLC_State = ControllerState.Stop }));

                Assert.Equal("0202.0004", error.Message);
                Assert.Empty(controller.Programs);
                communication.Disconnect();
            }
        }
    }
}
