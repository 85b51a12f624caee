using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.PLC;
using PelreLin.DranoVel.PLC.Function.Communication;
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
    /// The main application's EtherCAT configuration: the AS controller made from its description file
    /// (DeviceCommonFunctionManager.CreateDeviceByDDF, tests/Plc.Tests' AsPlc) with its EtherCAT function as
    /// AS.InitialPlcEtherCAT creates it (PlcEtherCAT.Initial: 010's EtherCATManager with PlcEtherCATComponentResource,
    /// the RESTRICTED_AS_FECAT master), its network (120) reached as its network view reaches it, the I/O mapping and
    /// tags the host asks for, the project saved and opened (AS.SaveLoad.cs), the files its download makes
    /// (PlcEtherCAT.PrepareDownloadData, by the EniBuilder under ThirdPartyExe\ENIBuilder beside the program), and
    /// its download, online compare and upload through the controller's own communication to the controller stand-in.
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
        }

        public EtherCATConfigurationTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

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

        /// <summary>The AS controller of a project in the test's folder with two slaves added to its EtherCAT
        /// configuration from the test's ESI, as the network view adds them to the network that the manager hands
        /// it (its GetNetwork).</summary>
        private AS NewControllerWithTwoSlaves()
        {
            var plc = NewController(folder);
            var path = Path.Combine(folder, "dislave.xml");
            File.WriteAllText(path, Esi);
            var import = DiaReader.ImportDescriptionFromFilePath(FileTypeCode.ESI, path);
            Assert.True(import.Result, import.ErrorMessage);
            var id = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, Device);
            Assert.True(id.Result, id.ErrorMessage);

            var network = NetworkOf(plc);
            var first = network.InsertSlave(network.MasterNode.Id, id.ReturnValue, SolsaVel.ProjectFile.V0008.Port.B);
            Assert.True(first.Result, first.ErrorMessage);
            Assert.True(network.InsertSlave(first.ReturnValue, id.ReturnValue, SolsaVel.ProjectFile.V0008.Port.B).Result);
            return plc;
        }

        /// <summary>An AS controller made from its description file, given its project's folder as the project gives it.</summary>
        private static AS NewController(string projectFolder)
        {
            var plc = Plc.Tests.AsPlc.NewController();
            plc.ProjectDirectory = () => projectFolder;
            Assert.True(plc.PlcEtherCAT.IsEnable);
            // Its Initial starts loading the ESI library; the manager waits for it as here (WaitUntilDbInitialized).
            Assert.True(System.Threading.SpinWait.SpinUntil(() => PelreLin.DIAStudio.EtherCATComponentAdapter.Database.DatabaseEnvironmentManager.IsInitializationComplete, 300000));
            return plc;
        }

        private static EtherCATManager ManagerOf(AS plc) => Assert.IsType<EtherCATManager>(plc.PlcEtherCAT.IEtherCATAdapter);

        private static PelreLin.DranoVel.Network.EtherCAT.Network NetworkOf(AS plc) => (PelreLin.DranoVel.Network.EtherCAT.Network)typeof(EtherCATManager)
            .GetMethod("GetNetwork", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ManagerOf(plc), null);

        [Fact]
        public void SlavesGetProcessImageAddressesAndTheSavedProjectOpensOnlyWhileTheirEsiIsThere()
        {
            var plc = NewControllerWithTwoSlaves();
            var slaves = ManagerOf(plc).DeviceStream.Select(x => x.Id).ToList();

            // The host's I/O mapping names the slaves' input entries (0x1A00 / 0x6000:1).
            plc.PlcEtherCAT.IEtherCATAdapter.SaveIoMapping(new Dictionary<Guid, List<(ulong, ulong, uint, string, string)>>
            {
                [slaves[0]] = new List<(ulong, ulong, uint, string, string)> { (0x1A00, 0x6000, 1, "Door", "") },
                [slaves[1]] = new List<(ulong, ulong, uint, string, string)> { (0x1A00, 0x6000, 1, "Lamp", "") },
            });
            var tags = plc.PlcEtherCAT.GenerateEcatTagInfosBySecName(out var message);

            Assert.True(tags != null, message);
            Assert.Equal(new[] { ("Door", "AR0"), ("Lamp", "AR2") }, tags.Values.Select(x => (x.Variable, x.Address)));
            // The first slave's optional PDO is taken out of its mapping (the PDO table's check box): the
            // second slave's input moves up by the word that PDO took.
            NetworkOf(plc).Slaves.Single(x => x.Id == slaves[0]).PdoMapping.TxPdos.Single(x => x.Index == 0x1A01).IsAssigned = false;
            Assert.Equal(new[] { ("Door", "AR0"), ("Lamp", "AR1") }, plc.PlcEtherCAT.GenerateEcatTagInfosBySecName(out message).Values.Select(x => (x.Variable, x.Address)));

            // Saved with the controller project and opened in another controller's configuration (AS.SaveLoad.cs).
            var project = Path.Combine(folder, "PLC0");
            plc.PlcEtherCAT.Save(project);
            var opened = NewController(folder);
            Assert.True(opened.PlcEtherCAT.Load(project, false, false));
            Assert.Equal(slaves, ManagerOf(opened).DeviceStream.Select(x => x.Id));

            // The slaves' ESI is taken out of the description database: the project no longer opens.
            DiaReader.RemoveRow(FileTypeCode.ESI, DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, Device).ReturnValue);
            Assert.False(NewController(folder).PlcEtherCAT.Load(project, false, false));
            var errors = (ErrorListManager)PelreLin.DranoVel.UIFramework.UIFrameworkManager.ErrorListManager;
            errors.SelectTypeData = errors.TypeSources.Single(x => x.Value == ErrorListType.CCompiler);
            Assert.Contains(errors.Items, x => x.Description.Contains("product code:0x500"));
        }

        [Fact]
        public void DownloadFilesAreMadeByThePlacedBuilder_ThenTheBuilderErrorIsReturned()
        {
            Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ThirdPartyExe", "ENIBuilder", "EniBuilder.exe")));
            var plc = NewControllerWithTwoSlaves();

            var result = plc.PlcEtherCAT.PrepareDownloadData();

            Assert.True(result.Result, result.ErrorMessage);
            var eni = System.Xml.Linq.XDocument.Load(Path.Combine(folder, "eni.xml"));
            Assert.Equal(2, eni.Descendants("Slave").Count());
            Assert.True(new FileInfo(Path.Combine(folder, "proj.ecatproj")).Length > 0);
            Assert.True(new FileInfo(Path.Combine(folder, "eni.lzma")).Length > 0);

            // The installed ESI folder holds a file of another device only: the builder answers "ERR |".
            var esiFolder = EsiReader.GetEsiDeviceFolderPath(Device).ReturnValue;
            var aside = Path.Combine(folder, "aside");
            Directory.Move(esiFolder, aside);
            try
            {
                Directory.CreateDirectory(esiFolder);
                File.WriteAllText(Path.Combine(esiFolder, "dislave.xml"), Esi.Replace("#x500", "#x501"));
                var failed = plc.PlcEtherCAT.PrepareDownloadData();

                Assert.False(failed.Result);
                Assert.Contains("ERR |", failed.ErrorMessage);
            }
            finally
            {
                Directory.Delete(esiFolder, true);
                Directory.Move(aside, esiFolder);
            }
        }

        [Fact]
        public void ADownloadWhoseFilesTheBuilderCannotMake_FailsAndLeavesTheControllerAsItWas()
        {
            var plc = NewControllerWithTwoSlaves();
            using (var controller = new DeviceSim.AsPlcController(unitId: 1) { State = 1 })
            using (var host = new DeviceSim.CommgrHost())
            {
                Connect(plc, host, controller);
                // The installed ESI folder holds a file of another device only: the builder answers "ERR |".
                var esiFolder = EsiReader.GetEsiDeviceFolderPath(Device).ReturnValue;
                var aside = Path.Combine(folder, "aside");
                Directory.Move(esiFolder, aside);
                try
                {
                    Directory.CreateDirectory(esiFolder);
                    File.WriteAllText(Path.Combine(esiFolder, "dislave.xml"), Esi.Replace("#x500", "#x501"));
                    var download = plc.PlcEtherCAT.DownloadItem;
                    Assert.True(plc.PlcEtherCAT.DownloadToDeviceAsync(download).Wait(30000));

                    Assert.Equal(PelreLin.DranoVel.Product.Function.ResultStatus.Failure, download.ResultStatus);
                    Assert.Contains("ERR |", download.Description);
                    // Nothing went to the controller: it still runs and holds no project.
                    Assert.Equal(1, controller.State);
                    Assert.Empty(controller.Program(0x0402));
                }
                finally
                {
                    Directory.Delete(esiFolder, true);
                    Directory.Move(aside, esiFolder);
                }
                ((PlcCommunication)plc.Communication).Disconnect();
            }
        }

        /// <summary>The controller's communication set to the communication manager's Ethernet driver to the
        /// controller stand-in, applied and connected, as a saved project brings it (tests/Plc.Tests' OnlineAs).</summary>
        private static void Connect(AS plc, DeviceSim.CommgrHost host, DeviceSim.AsPlcController controller)
        {
            string address = "127.0.0.1:" + controller.Port;
            var driver = new CommgrDriver
            {
                DriverName = "Ethernet1", DriverId = 3, DriverType = CommgrDriverType.Ethernet, TimeOutInterval = 400, RetryCount = 1,
                NetworkAdaptor = new NetworkAdaptor(new System.Xml.Linq.XElement("Adaptor", new System.Xml.Linq.XAttribute("MACAddr", ""), new System.Xml.Linq.XAttribute("EthCardName", "lo"), new System.Xml.Linq.XAttribute("LocalIPAddr", address))),
            };
            host.AddDriver(driver, address);
            var product = plc.DeviceDescription.Product;
            controller.Identification[1] = product.ProdClassCode + product.ProdCode.Remove(0, 2);
            var communication = (PlcCommunication)plc.Communication;
            communication.Setup.ConnectorInterface = PelreLin.DranoVel.ProjectFile.Latest.ConnectorInterfaceType.COMMGR;
            var setup = communication.Setup.CommgrSetup;
            var data = setup.SetupData;
            data.DriverName = driver.DriverName;
            data.StationNumber = 1;
            data.CompleteIP = address;
            setup.SetupData = data;
            Assert.True(setup.Apply());
            Assert.True(communication.Connect());
        }

        [Fact]
        public void ConfigurationGoesToTheControllerThroughItsCommunication_IsComparedThenUploadedBack()
        {
            var plc = NewControllerWithTwoSlaves();
            plc.PlcEtherCAT.SyncCycleTime = 1000;
            using (var controller = new DeviceSim.AsPlcController(unitId: 1) { State = 1 })
            using (var host = new DeviceSim.CommgrHost())
            {
                Connect(plc, host, controller);
                // A controller that holds no configuration refuses the read.
                Assert.Equal(("0200.0007", ResultStatus.Failure), Upload(plc));

                // The download dialog's step (DownloadToDeviceAsync: the node's files, then its process manager).
                var download = plc.PlcEtherCAT.DownloadItem;
                Assert.True(plc.PlcEtherCAT.DownloadToDeviceAsync(download).Wait(30000));
                Assert.Equal((PelreLin.DranoVel.Product.Function.ResultStatus.Success, ""), (download.ResultStatus, download.Description));
                // The running controller was stopped; it holds the project and the ENI behind their headers (the cycle time in the ENI's).
                Assert.Equal(0, controller.State);
                Assert.Equal("ECATPROJ_HW4", System.Text.Encoding.ASCII.GetString(controller.Program(0x0402), 8, 12));
                Assert.Equal(new byte[] { 0x03, 0xE8 }, controller.Program(0x0400).Skip(8).Take(2));

                Assert.True(plc.PlcEtherCAT.OnlineCompare().Result);
                plc.PlcEtherCAT.SyncCycleTime = 2000;
                var otherCycle = plc.PlcEtherCAT.OnlineCompare();
                Assert.Equal((false, "COM_I_COMMUNICATION_ETHERCAT_K_ENI_NOT_MATCH"), (otherCycle.Result, otherCycle.ErrorMessage));

                // Uploaded into another AS controller of another project, which takes the configuration and its cycle time.
                var other = NewController(Directory.CreateDirectory(Path.Combine(folder, "other")).FullName);
                Connect(other, host, controller);
                Assert.Equal(("", ResultStatus.Success), Upload(other));
                Assert.Equal(1000, other.PlcEtherCAT.SyncCycleTime);
                Assert.Equal(ManagerOf(plc).DeviceStream.Select(x => x.Id), ManagerOf(other).DeviceStream.Select(x => x.Id));
                ((PlcCommunication)plc.Communication).Disconnect();
                ((PlcCommunication)other.Communication).Disconnect();
            }
        }

        /// <summary>
        /// The node's upload (PlcEtherCAT.UploadFromDevice and UploadFromDeviceAsync) first sets its item's status
        /// through WPF's dispatcher (Dispatcher.Invoke(Action) / InvokeAsync), which Mono's WindowsBase lacks: the steps
        /// after it are taken as the node takes them, the controller's process manager reading the configuration into
        /// the project's folder and, on success, the node loading it (its OnFinishUploadECATProjectEvent).
        /// </summary>
        private static (string, ResultStatus) Upload(AS plc)
        {
            var processManager = ((PlcCommunication)plc.Communication).ProcessManager;
            var project = new ECATProject { GenerateFileDirectory = plc.ProjectDirectory() };
            var done = new System.Threading.Tasks.TaskCompletionSource<(string, ResultStatus)>();
            Action<string, ResultStatus> finished = (message, status) => done.TrySetResult((message, status));
            processManager.OnFinishUploadECATProjectEvent += finished;
            processManager.ExeUploadECATProject(project);
            Assert.True(done.Task.Wait(30000));
            processManager.OnFinishUploadECATProjectEvent -= finished;
            if (done.Task.Result.Item2 == ResultStatus.Success)
            {
                Assert.True(plc.PlcEtherCAT.Load(Path.Combine(project.GenerateFileDirectory, "proj"), true, true));
                plc.PlcEtherCAT.SyncCycleTime = project.SyncCycleTime;
            }
            return done.Task.Result;
        }
    }
}
