using DeviceSim;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Motion.Universal;
using PelreLin.DranoVel.Product.Function;
using Xunit;

namespace Communication.Tests
{
    /// <summary>
    /// A DVP-ES3's cams downloaded as its ECamService does (DVP_ES3.Initialize hands it the PLC's
    /// process manager as IECamProcessManager), the controller made from its description file and its
    /// own communication connected to the controller stand-in behind the communication manager host.
    /// </summary>
    [Collection("Communication manager port 8895")]
    public class DvpECamServiceTests
    {
        [Fact]
        public void Download_SendsTheNewCamAndTheTable_ThenTheCamsAreSynchronized()
        {
            var plc = DvpEs3.NewController();
            using (var controller = new ProgramDrive())
            using (var host = new CommgrHost())
            {
                // The controller's cam table, empty: 14-byte header (no entries of 42 bytes).
                controller.Programs[0x03FF] = new byte[] { 0, 14, 0, 0, 0, 42, 0, 0, 0, 0, 0, 0, 0, 0 };
                var communication = DvpEs3.Connect(plc, host, controller.Port);

                var service = (ECamService)plc.ECamService;
                Assert.True(service.IsSupported);
                // A cam added as the new-cam dialog adds it (the dialog itself is not opened here).
                var manager = (PelreLin.Component.Motion.ECam.Model.ECamManager)service.Package.Manager;
                var cam = manager.CreateECamData();
                cam.IdentifierName.RString = manager.GenerateNewECamNameByKeyword("ECam_");
                manager.AddNewECam(cam);
                Assert.False(service.IsSynchronized());

                service.Download("", "", new DeviceInfomation { AH_PLC_State = ControllerState.Stop }, null);

                Assert.Equal(1, controller.Programs[0x03FF][3]);
                Assert.True(controller.Programs.ContainsKey((short)(0x0300 + cam.Id.Value)));
                Assert.True(service.IsSynchronized());

                communication.Disconnect();
            }
        }
    }
}
