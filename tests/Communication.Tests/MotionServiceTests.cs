using System;
using System.Linq;
using DeviceSim;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Motion.Universal;
using PelreLin.Plc.DVP.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model;
using Xunit;

namespace Communication.Tests
{
    /// <summary>
    /// A DVP-ES3's axes and cams through its AxisService and ECamService as DVP_ES3.Initialize makes them
    /// (the PLC's process manager), and a C2000 Plus drive's cams through the ECamService VfdDevice makes
    /// (the drive's process manager), with the series settings the program's build places in
    /// Data/Sys/Axis and Data/Sys/ECAM; the axis block and the cams downloaded to the device stand-in.
    /// The DVP-ES3 and the drive are the ones the project makes from their description files, each with its own communication.
    /// </summary>
    [Collection("Communication manager port 8895")]
    public class MotionServiceTests
    {
        [Fact]
        public void AxesCreatedEditedSavedLoadedDeletedDownloadedAndUploaded()
        {
            var plc = DvpEs3.NewController();
            using (var controller = new ProgramDrive())
            using (var host = new CommgrHost())
            {
                var communication = DvpEs3.Connect(plc, host, controller.Port);
                var service = (AxisService)plc.AxisService;
                Assert.True(service.IsSupported);
                Assert.Equal(8, service.Package.Manager.Properties.SupportMaxGroupNumber);
                // The series has no new-axis dialog (056 PackageFactory.CreateViewModel_NewAxisForm): the add command makes nothing.
                Assert.Null(service.Create());

                // An axis made as the new-axis dialogs make theirs (the add command then gives its item a tree node).
                var manager = (AxisPoolManagerDVP)service.Package.Manager;
                var axis = (AxisSettingDVP)manager.CreateAxis();
                axis.IdentifierName.RString = "X";
                manager.AddNewAxis(axis);
                var item = service.Create(axis);
                axis.GroupItemBinding.Para_MotorPulsePerRound.SetValidValue("10000");
                byte[] saved = service.Save();

                // A pasted copy, then deleted as its node's delete command does (the node disposes its item).
                var copy = service.CopyFrom(item);
                Assert.Equal(2, manager.GetAxes().Count());
                copy.Dispose();
                Assert.Single(manager.GetAxes());

                service.Download("", "", new DeviceInfomation { AH_PLC_State = ControllerState.Stop }, null);
                Assert.Equal(manager.CreateCommunicationDataFromObject(), controller.Programs[0x0103]);

                // The project opened again: a new controller's service loads the saved axes (a pool that adds axes loads only when empty).
                var opened = (AxisService)DvpEs3.NewController().AxisService;
                opened.Load(saved);
                var loaded = (AxisSettingDVP)Assert.Single(opened.Package.Manager.GetAxes());
                Assert.Equal("10000", loaded.GroupItemBinding.Para_MotorPulsePerRound.GetValue());
                Assert.Single(opened.MainNode.Nodes);

                // A new project's axes: with no new-axis dialog, they come up from the controller (123's UploadManager calls
                // AxisService.Upload, which restores them on the UI dispatcher through Dispatcher.Invoke with a cancellation
                // token, a member Mono's WindowsBase lacks: the test takes that hop itself).
                var uploaded = (AxisService)DvpEs3.NewController().AxisService;
                byte[] block = ((IAxisProcessManager)plc.CommunicationProcessMgr).UploadAxis("", "", new DeviceInfomation { AH_PLC_State = ControllerState.Stop }, null);
                ((AxisPoolManagerDVP)uploaded.Package.Manager).RestoreCommunicationDataToObject(block);
                var up = (AxisSettingDVP)Assert.Single(uploaded.Package.Manager.GetAxes());
                Assert.Equal("X", up.IdentifierName.RString);
                Assert.Equal("10000", up.GroupItemBinding.Para_MotorPulsePerRound.GetValue());
                communication.Disconnect();
            }
        }

        [Fact]
        public void CamCreatedEditedSavedAndLoaded()
        {
            var service = (ECamService)DvpEs3.NewController().ECamService;
            Assert.True(service.IsSupported);
            var manager = (PelreLin.Component.Motion.ECam.Model.ECamManager)service.Package.Manager;
            Assert.Equal(8, manager.Properties.MaxSupportECamNumber);
            // A cam added as the new-cam dialog adds it.
            var cam = (PelreLin.Component.Motion.ECam.Model.ECamData)manager.CreateECamData();
            cam.IdentifierName.RString = manager.GenerateNewECamNameByKeyword("ECam_");
            manager.AddNewECam(cam);
            cam.ControlPointManager.InsertNodeControlPoint(new System.Windows.Vector(36, 90));
            int points = cam.ControlPointManager.NodeControlPointList.Count;
            byte[] saved = service.Save();

            manager.DeleteECam(cam);
            service.Load(saved);

            var loaded = (PelreLin.Component.Motion.ECam.Model.ECamData)Assert.Single(manager.GetECamDatas());
            Assert.Equal(cam.IdentifierName.RString, loaded.IdentifierName.RString);
            Assert.Equal(points, loaded.ControlPointManager.NodeControlPointList.Count);
        }

        /// <summary>A C2000 Plus drive's description file: the subseries the cam service knows; the drive finds its
        /// series (C2000, 0x14) in characters 10-11 of the file's name, class and product code.</summary>
        private const string DriveCode = "0x000000140000";
        private const string DriveDdf = @"<DDF>
  <File><Content><BuilderDescr DDFContentVer=""1"" /></Content></File>
  <Product><OrigVersion FWVer=""1.00"">
    <ProdIdent VendorCode=""0x01"" ProdCate=""Drive"" ProdClass=""VFD"" ProdSeries=""C"" ProdSubseries=""C2000 Plus"" ProdType=""VFD-C2000 Plus"" ProdCode=""" + DriveCode + @""" />
    <ProdDescr ProdFuncName=""VFD"" ProdDescrName=""C2000 Plus drive"" ProdDescrName_CHS="""" ProdDescrName_CHT="""" />
  </OrigVersion></Product>
  <Parameter><OrigVersion FWVer=""1.00""><Group /><Param /></OrigVersion></Parameter>
  <Communication><OrigVersion FWVer=""1.00"">
    <Port DefPCCommPortId=""1""><Port-1 Id=""1"" Name=""LAN"" DefItemNum=""1"" IsFwdEnb=""0"" IsPortScanEnb=""0"">
      <Item-1 InterfaceType=""Ethernet"" ProtocolType=""ModbusTcp"" DefIPNum=""127.0.0.1"" DefPortNum=""502"" DefStationNum=""1"" /></Port-1></Port>
    <Baudrate><Baud-1 bps=""38400"" /></Baudrate><Format><Format-1 Type=""8,E,1"" /></Format><ProtocolMode><Mode-1 Mode=""RTU"" /></ProtocolMode>
  </OrigVersion></Communication>
  <Register><OrigVersion FWVer=""1.00"" /></Register>
  <Exception><OrigVersion FWVer=""1.00""><Error><Item-1 Code=""0x0007"" DescrName=""Over-voltage during acceleration"" /></Error></OrigVersion></Exception>
</DDF>";

        [Fact]
        public void DriveCamDownloadedThroughTheDrivesProcessManager()
        {
            using (var drive = new VfdProgramDrive())
            using (var host = new CommgrHost())
            {
                // Made while the communication manager runs, as the project makes a drive from its description file:
                // its communication starts on the manager, and the process manager it makes the cam service on keeps that setup.
                DvpEs3.Install(PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode.Vfd, DriveCode, DriveDdf);
                var device = Assert.IsType<PelreLin.DranoVel.Vfd.Device.VfdDevice>(global::Plc.Tests.AsPlc.NewDevice(DriveCode, "1.00", "0006"));
                var communication = DvpEs3.Connect(device, host, drive.Port);
                // The drive's cam table, empty: 14-byte header (no entries of 42 bytes).
                drive.Programs[0x03FF] = new byte[] { 0, 14, 0, 0, 0, 42, 0, 0, 0, 0, 0, 0, 0, 0 };
                var service = (ECamService)device.ECamService;
                Assert.True(service.IsSupported);
                var manager = (PelreLin.Component.Motion.ECam.Model.ECamManager)service.Package.Manager;
                var cam = manager.CreateECamData();
                cam.IdentifierName.RString = manager.GenerateNewECamNameByKeyword("ECam_");
                manager.AddNewECam(cam);

                service.Download("", "", new DeviceInfomation { AH_PLC_State = ControllerState.Stop }, null);

                Assert.Equal(1, drive.Programs[0x03FF][3]);
                Assert.True(drive.Programs.ContainsKey((short)(0x0300 + cam.Id.Value)));
                communication.Disconnect();
            }
        }
    }
}
