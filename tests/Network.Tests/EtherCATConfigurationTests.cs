using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Adapter;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Define.Enum;
using Xunit;
using ECATProject = PelreLin.DranoVel.Communication.AsCommProcessMgr.ECATProject;
using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;

namespace Network.Tests
{
    /// <summary>
    /// The main application's EtherCAT configuration: 010's EtherCATManager as 123's AS controller makes it
    /// (PlcEtherCAT.Initial with the RESTRICTED_AS_FECAT master), its network (120) reached as its network view
    /// reaches it, the I/O mapping and tags the host asks for, the project saved and opened (AS.4.cs), and the
    /// files the host's download asks for (PlcEtherCAT.PrepareDownloadData) made by the EniBuilder under
    /// ThirdPartyExe\ENIBuilder beside the program.
    /// </summary>
    public class EtherCATConfigurationTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "EtherCATConfigurationTests", Guid.NewGuid().ToString("N"));

        [DllImport("__Internal")]
        private static extern int mono_runtime_set_main_args(int argc, string[] argv);

        static EtherCATConfigurationTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "EtherCATConfigurationTests", "ProgramData"));
            // The program's folder (Application.StartupPath, where ThirdPartyExe\lzma.exe lies) is the tests' folder.
            mono_runtime_set_main_args(1, new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Network.Tests.dll") });
            // The shell's language manager, without its texts.
            var languages = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languages.AddResource(new NoTexts());
            languages.ChangeLanguage("en-US", false);
            PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager = languages;
            PelreLin.DranoVel.UIFramework.UIFrameworkManager.ErrorListManager = Errors = new ErrorListManager();
        }

        /// <summary>The shell's error list, where the configuration's messages go.</summary>
        private static readonly ErrorListManager Errors;

        private sealed class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        public EtherCATConfigurationTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>What 123's PlcEtherCATComponentResource gives for an AS controller.</summary>
        private sealed class Controller : IEtherCATResource
        {
            public Controller(string folder) => ProjectPath = folder;
            public EtherCATMasterModuleType EtherCATMasterModuleType { get; set; } = EtherCATMasterModuleType.RESTRICTED_AS_FECAT;
            public string DevProductCode => "00000200010B";
            public string DeviceName => "AS332T";
            public string FWVer => "0.00.0";
            public string ProjectPath { get; }
            public IEtherCATPreferences Preferences => null;
            public string UserDefineName => "PLC0";
            public IEtherCATUIProvider BasicUIProvider { get; } = new EtherCATUIProvider(null);
        }

        private const string Esi = @"<?xml version=""1.0"" encoding=""utf-8""?>
<EtherCATInfo Version=""1.6"">
  <Vendor><Id>#x1E0</Id><Name>Vendor D</Name></Vendor>
  <Descriptions>
    <Groups><Group><Type>IO</Type><Name LcId=""1033"">IO Modules</Name></Group></Groups>
    <Devices>
      <Device Physics=""YY"">
        <Type ProductCode=""#x500"" RevisionNo=""#x10001"">DI-Slave</Type>
        <Name LcId=""1033"">IO Slave 8DI</Name>
        <GroupType>IO</GroupType>
        <Fmmu>Inputs</Fmmu>
        <Sm StartAddress=""#x1000"" ControlByte=""#x00"" Enable=""1"">Inputs</Sm>
        <TxPdo Fixed=""1"" Mandatory=""1"" Sm=""0"">
          <Index>#x1a00</Index><Name>Inputs</Name>
          <Entry><Index>#x6000</Index><SubIndex>1</SubIndex><BitLen>8</BitLen><Name>DI</Name><DataType>USINT</DataType></Entry>
        </TxPdo>
        <TxPdo Sm=""0"">
          <Index>#x1a01</Index><Name>Extra</Name>
          <Entry><Index>#x6010</Index><SubIndex>1</SubIndex><BitLen>8</BitLen><Name>AI</Name><DataType>USINT</DataType></Entry>
        </TxPdo>
      </Device>
    </Devices>
  </Descriptions>
</EtherCATInfo>";

        private static readonly EsiDevice Device = new EsiDevice { VendorId = 0x1E0, ProductCode = 0x500, RevisionNo = 0x10001 };

        /// <summary>The AS controller's EtherCAT configuration with two slaves added from the test's ESI, as the
        /// network view adds them to the network that the manager hands it (its GetNetwork).</summary>
        private EtherCATManager NewConfigurationWithTwoSlaves()
        {
            var path = Path.Combine(folder, "dislave.xml");
            File.WriteAllText(path, Esi);
            var import = DiaReader.ImportDescriptionFromFilePath(FileTypeCode.ESI, path);
            Assert.True(import.Result, import.ErrorMessage);
            var id = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, Device);
            Assert.True(id.Result, id.ErrorMessage);

            var manager = new EtherCATManager(new Controller(folder));
            var network = NetworkOf(manager);
            var first = network.InsertSlave(network.MasterNode.Id, id.ReturnValue, SolsaVel.ProjectFile.V0008.Port.B);
            Assert.True(first.Result, first.ErrorMessage);
            Assert.True(network.InsertSlave(first.ReturnValue, id.ReturnValue, SolsaVel.ProjectFile.V0008.Port.B).Result);
            return manager;
        }

        private static PelreLin.DranoVel.Network.EtherCAT.Network NetworkOf(EtherCATManager manager) => (PelreLin.DranoVel.Network.EtherCAT.Network)typeof(EtherCATManager)
            .GetMethod("GetNetwork", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, null);

        [Fact]
        public void SlavesGetProcessImageAddressesAndTheSavedProjectOpensOnlyWhileTheirEsiIsThere()
        {
            var manager = NewConfigurationWithTwoSlaves();
            var slaves = manager.DeviceStream.Select(x => x.Id).ToList();

            // The host's I/O mapping names the slaves' input entries (0x1A00 / 0x6000:1).
            manager.SaveIoMapping(new Dictionary<Guid, List<(ulong, ulong, uint, string, string)>>
            {
                [slaves[0]] = new List<(ulong, ulong, uint, string, string)> { (0x1A00, 0x6000, 1, "Door", "") },
                [slaves[1]] = new List<(ulong, ulong, uint, string, string)> { (0x1A00, 0x6000, 1, "Lamp", "") },
            });
            var tags = manager.GenerateEcatTagInfosBySecName(out var message);

            Assert.True(tags != null, message);
            Assert.Equal(new[] { ("Door", "AR0"), ("Lamp", "AR2") }, tags.Values.Select(x => (x.Variable, x.Address)));
            // The first slave's optional PDO is taken out of its mapping (the PDO table's check box): the
            // second slave's input moves up by the word that PDO took.
            NetworkOf(manager).Slaves.Single(x => x.Id == slaves[0]).PdoMapping.TxPdos.Single(x => x.Index == 0x1A01).IsAssigned = false;
            Assert.Equal(new[] { ("Door", "AR0"), ("Lamp", "AR1") }, manager.GenerateEcatTagInfosBySecName(out message).Values.Select(x => (x.Variable, x.Address)));

            // Saved with the controller project and opened in another controller's configuration.
            var project = Path.Combine(folder, "PLC0");
            Assert.True(manager.Save(project));
            var opened = new EtherCATManager(new Controller(folder));
            Assert.True(opened.Load(project, false, false));
            Assert.Equal(slaves, opened.DeviceStream.Select(x => x.Id));

            // The slaves' ESI is taken out of the description database: the project no longer opens.
            DiaReader.RemoveRow(FileTypeCode.ESI, DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, Device).ReturnValue);
            Assert.False(new EtherCATManager(new Controller(folder)).Load(project, false, false));
            Errors.SelectTypeData = Errors.TypeSources.Single(x => x.Value == ErrorListType.CCompiler);
            Assert.Contains(Errors.Items, x => x.Description.Contains("product code:0x500"));
        }

        [Fact]
        public void DownloadFilesAreMadeByThePlacedBuilder_ThenTheBuilderErrorIsReturned()
        {
            Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ThirdPartyExe", "ENIBuilder", "EniBuilder.exe")));
            var manager = NewConfigurationWithTwoSlaves();
            var files = Path.Combine(folder, "download");
            Directory.CreateDirectory(files);

            var result = manager.Communication.Download(files);

            Assert.True(result.Result, result.ErrorMessage);
            var eni = System.Xml.Linq.XDocument.Load(Path.Combine(files, "eni.xml"));
            Assert.Equal(2, eni.Descendants("Slave").Count());
            Assert.True(new FileInfo(Path.Combine(files, "proj.ecatproj")).Length > 0);

            // The installed ESI folder holds a file of another device only: the builder answers "ERR |".
            var esiFolder = EsiReader.GetEsiDeviceFolderPath(Device).ReturnValue;
            var aside = Path.Combine(folder, "aside");
            Directory.Move(esiFolder, aside);
            try
            {
                Directory.CreateDirectory(esiFolder);
                File.WriteAllText(Path.Combine(esiFolder, "dislave.xml"), Esi.Replace("#x500", "#x501"));
                var failed = manager.Communication.Download(Path.Combine(folder, "download"));

                Assert.False(failed.Result);
                Assert.Contains("ERR |", failed.ErrorMessage);
            }
            finally
            {
                Directory.Delete(esiFolder, true);
                Directory.Move(aside, esiFolder);
            }
        }
    

        /// <summary>The controller's link behind the communication manager stand-in, as 123's PlcCommunication gives it.</summary>
        private sealed class ControllerLink : PelreLin.DranoVel.Communication.CommProcessMgr.IProcessManagerConfiguration
        {
            public ControllerLink(PelreLin.DranoVel.Communication.Setup.IModbusSetup setup) { ModbusSetup = setup; }
            public int SlaveID => 1;
            public ushort SerialNumber => 0;
            public PelreLin.DranoVel.Communication.Setup.IModbusSetup ModbusSetup { get; }
            public bool IsCommgrInstalled => true;
            public bool IsCommgrRunning => true;
            public bool IsDeviceMatched => true;
            public string CustomDeviceName => "AS332T";
            public PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor.ExtMonDataTypeConfig ExtMonDataTypeConfig => null;
            public event EventHandler Connected { add { } remove { } }
            public event Action CommgrConnected { add { } remove { } }
            public event Action CommgrDisconnected { add { } remove { } }
            public event Action<bool> DeviceMatchedResultChanged { add { } remove { } }
            public bool CheckDeviceMatched() => true;
            public PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType VerifyCommgrCommunication() => PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType.VERIFY_COMM_OK;
        }

        [Fact]
        public void ConfigurationGoesToTheControllerThroughItsProcessManager_IsComparedThenUploadedBack()
        {
            // The files PlcEtherCAT.PrepareDownloadData makes: the manager's download, then eni.xml packed by lzma.exe.
            var manager = NewConfigurationWithTwoSlaves();
            Assert.True(manager.Communication.Download(folder).Result);
            System.Diagnostics.Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ThirdPartyExe", "lzma.exe"),
                $"e \"{Path.Combine(folder, "eni.xml")}\" \"{Path.Combine(folder, "eni.lzma")}\" -mt2").WaitForExit();
            using (var controller = new DeviceSim.EcatProgramDrive { State = 1 })
            using (var host = new DeviceSim.CommgrHost())
            {
                host.AddDriver(new PelreLin.DranoVel.Communication.Driver.CommgrDriver { DriverName = "Ethernet1", DriverId = 3, DriverType = PelreLin.DranoVel.Communication.Commgr.CommgrDriverType.Ethernet, TimeOutInterval = 400, RetryCount = 1 }, "127.0.0.1:" + controller.Port);
                var setup = PelreLin.DranoVel.Communication.Setup.Commgr.ModbusCommgrSetup.CreateWithHelper(host);
                var data = setup.SetupData;
                data.DriverName = "Ethernet1";
                data.StationNumber = 1;
                data.CompleteIP = "127.0.0.1:" + controller.Port;
                setup.SetupData = data;
                Assert.True(setup.Apply());
                setup.ModbusComm.Connect();
                var processManager = new PelreLin.DranoVel.Communication.AsCommProcessMgr.ASCommProcessMgr(new ControllerLink(setup));
                System.Threading.Tasks.TaskCompletionSource<(string, ResultStatus)> done = null;
                Action<string, ResultStatus> finished = (message, status) => done.TrySetResult((message, status));
                processManager.OnFinishDownloadECATProjectEvent += finished;
                processManager.OnFinishECATOnlineCompare += finished;
                processManager.OnFinishUploadECATProjectEvent += finished;
                (string, ResultStatus) Run(Action<object> exe, ECATProject project)
                {
                    done = new System.Threading.Tasks.TaskCompletionSource<(string, ResultStatus)>();
                    exe(project);
                    Assert.True(done.Task.Wait(30000));
                    return done.Task.Result;
                }
                var success = ("", ResultStatus.Success);
                var configured = new ECATProject { GenerateFileDirectory = folder, SyncCycleTime = 1000 };
                var uploaded = new ECATProject { GenerateFileDirectory = Directory.CreateDirectory(Path.Combine(folder, "upload")).FullName };
                // A controller that holds no configuration refuses the read.
                Assert.Equal(("0200.0007", ResultStatus.Failure), Run(processManager.ExeUploadECATProject, uploaded));

                Assert.Equal(success, Run(processManager.ExeDownloadECATProject, configured));
                // The running controller was stopped; it holds the project and the ENI behind their headers.
                Assert.Equal(0, controller.State);
                Assert.Equal(File.ReadAllBytes(Path.Combine(folder, "proj.ecatproj")), controller.Programs[0x0402].Skip(32));
                Assert.Equal("ECATPROJ_HW4", System.Text.Encoding.ASCII.GetString(controller.Programs[0x0402], 8, 12));
                Assert.Equal(File.ReadAllBytes(Path.Combine(folder, "eni.lzma")), controller.Programs[0x0400].Skip(32));

                Assert.Equal(success, Run(processManager.ExeECATOnlineCompare, configured));
                var otherCycle = new ECATProject { GenerateFileDirectory = folder, SyncCycleTime = 2000 };
                Assert.Equal(("COM_I_COMMUNICATION_ETHERCAT_K_ENI_NOT_MATCH", ResultStatus.Failure), Run(processManager.ExeECATOnlineCompare, otherCycle));

                // Uploaded into another folder and opened as PlcEtherCAT opens it, here in a DVP-ES3's configuration
                // (its master's network, Network_DVPTEC), which takes an AS one as DVP.LoadTempEtherCAT does.
                Assert.Equal(success, Run(processManager.ExeUploadECATProject, uploaded));
                Assert.Equal(1000, uploaded.SyncCycleTime);
                var opened = new EtherCATManager(new Controller(folder) { EtherCATMasterModuleType = EtherCATMasterModuleType.RESTRICTED_DVP_TEC });
                Assert.True(opened.Load(Path.Combine(uploaded.GenerateFileDirectory, "proj"), true, true));
                Assert.Equal(manager.DeviceStream.Select(x => x.Id), opened.DeviceStream.Select(x => x.Id));
                processManager.Dispose();
                setup.Dispose();
            }
        }
    }
}
