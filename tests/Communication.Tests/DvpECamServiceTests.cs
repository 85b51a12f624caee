using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DeviceSim;
using PelreLin.DranoVel.Communication.AsCommProcessMgr;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Commgr;
using PelreLin.DranoVel.Motion.Universal;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.UIFramework;
using Xunit;

namespace Communication.Tests
{
    /// <summary>
    /// A DVP-ES3's cams downloaded as its ECamService does (DVP_ES3.Initialize hands it the PLC's
    /// process manager as IECamProcessManager), to the controller stand-in behind the communication manager host.
    /// </summary>
    [Collection("Communication manager port 8895")]
    public class DvpECamServiceTests
    {
        private class ControllerLink : IProcessManagerConfiguration
        {
            public ControllerLink(IModbusSetup setup) { ModbusSetup = setup; }
            public int SlaveID => 1;
            public ushort SerialNumber => 0;
            public IModbusSetup ModbusSetup { get; }
            public bool IsCommgrInstalled => true;
            public bool IsCommgrRunning => true;
            public bool IsDeviceMatched => true;
            public string CustomDeviceName => "DVP-ES3";
            public ExtMonDataTypeConfig ExtMonDataTypeConfig => null;
            public event EventHandler Connected { add { } remove { } }
            public event Action CommgrConnected { add { } remove { } }
            public event Action CommgrDisconnected { add { } remove { } }
            public event Action<bool> DeviceMatchedResultChanged { add { } remove { } }
            public bool CheckDeviceMatched() => true;
            public VerifyCommgrResultType VerifyCommgrCommunication() => VerifyCommgrResultType.VERIFY_COMM_OK;
        }

        /// <summary>The PLC as far as its cam service reads it: the description file's product.</summary>
        private class Plc : DeviceBase
        {
            public Plc(DeviceDescription ddf) : base(ddf, false) { }
            public override DownloadItem DownloadItem { get; set; }
            public override UploadItem UploadItem { get; set; }
            public override PelreLin.DIAStudio.IO.IFileInfo File => null;
            public override void Online() { }
            public override void Offline() { }
            public override void StartDownloadToDevice() { }
            public override void StopDownloadToDevice() { }
            public override void StartUploadFromDevice() { }
            public override void StopUploadFromDevice() { }
            public override void InitialUploadItem() { }
            public override void InitialDownloadItem() { }
            protected override DeviceTreeNode ConfigureTreeNodes() => null;
        }

        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        private class CommandList : PelreLin.DranoVel.UIFramework.Commands.ICommandManager
        {
            public IEnumerable<PelreLin.DranoVel.UIFramework.Commands.CommandViewModel> Commands => Enumerable.Empty<PelreLin.DranoVel.UIFramework.Commands.CommandViewModel>();
            public PelreLin.DranoVel.UIFramework.Commands.CommandViewModel GetCommand(Type commandType) => new PelreLin.DranoVel.UIFramework.Commands.CommandViewModel();
            public void Save(string fullPath) { }
            public void AppendXml(System.Xml.Linq.XElement source) { }
            public void Open(string fullPath) { }
            public void LoadXml(System.Xml.Linq.XElement xmlCommands) { }
        }

        /// <summary>A DVP-ES3's description file, in the device data folder as the program finds it.</summary>
        private static string InstallDdf()
        {
            string folder = Path.Combine(DdfManager.GetDdfFolder(), "0001");
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, DdfManager.GetDdfName(PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode.Plc, "0x00003E53") + ".ddf");
            string text = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(@"<DDF>
  <File><Content><BuilderDescr DDFContentVer=""1"" /></Content></File>
  <Product><OrigVersion FWVer=""1.00"">
    <ProdIdent VendorCode=""0x01"" ProdCate=""Controller"" ProdClass=""PLC"" ProdSeries=""DVP"" ProdSubseries=""DVP-ES3"" ProdType=""DVP32ES3"" ProdCode=""0x00003E53"" />
    <ProdDescr ProdFuncName=""PLC"" ProdDescrName=""DVP-ES3 controller"" ProdDescrName_CHS="""" ProdDescrName_CHT="""" />
  </OrigVersion></Product>
  <Parameter><OrigVersion FWVer=""1.00""><Group></Group><Param></Param></OrigVersion></Parameter>
  <Communication><OrigVersion FWVer=""1.00"" /></Communication>
  <Register><OrigVersion FWVer=""1.00"" /></Register>
  <Exception><OrigVersion FWVer=""1.00""><Error><Item-1 Code=""0x0001"" DescrName=""Error"" /></Error></OrigVersion></Exception>
</DDF>"));
            int count = text.Count(c => c == 'I' || c == 'a' || c == 'n');
            File.WriteAllText(path, "0.6\n" + text.Insert(count, count.ToString()));
            DdfManager.RefreshDeviceDbAndXml(DdfManager.GetDeviceXmlPath(), "1.0");
            return path;
        }

        [Fact]
        public void Download_SendsTheNewCamAndTheTable_ThenTheCamsAreSynchronized()
        {
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new NoTexts());
            UIFrameworkManager.LanguageManager = languageManager;
            UIFrameworkManager.CommandManager = new CommandList();
            // The series' cam settings as the service reads them (data of this test: 8 cams).
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Sys", "ECAM");
            Directory.CreateDirectory(config);
            File.WriteAllText(Path.Combine(config, "DVP_ECamConfig.xml"), "<DeviceInformation><Properties MaxNumberOfECam=\"8\"/></DeviceInformation>");

            using (var controller = new ProgramDrive())
            using (var host = new CommgrHost())
            {
                // The controller's cam table, empty: 14-byte header (no entries of 42 bytes).
                controller.Programs[0x03FF] = new byte[] { 0, 14, 0, 0, 0, 42, 0, 0, 0, 0, 0, 0, 0, 0 };
                host.AddDriver(new CommgrDriver { DriverName = "Ethernet1", DriverId = 3, DriverType = CommgrDriverType.Ethernet, TimeOutInterval = 400, RetryCount = 1 }, "127.0.0.1:" + controller.Port);
                var setup = ModbusCommgrSetup.CreateWithHelper(host);
                var data = setup.SetupData;
                data.DriverName = "Ethernet1";
                data.StationNumber = 1;
                data.CompleteIP = "127.0.0.1:" + controller.Port;
                setup.SetupData = data;
                Assert.True(setup.Apply());
                setup.ModbusComm.Connect();
                var processManager = new ASCommProcessMgr(new ControllerLink(setup));

                var service = new ECamService(new Plc(new DeviceDescription(InstallDdf())), processManager as IECamProcessManager, null);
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

                setup.Dispose();
            }
        }
    }
}
