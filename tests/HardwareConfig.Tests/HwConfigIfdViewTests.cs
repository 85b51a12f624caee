using System;
using System.IO;
using System.Linq;
using HWCONFIG.Project;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The configurator's IFD device view as the program's new-project prompt opens it.
    /// </summary>
    public class HwConfigIfdViewTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "HwConfigIfdViewTests", Guid.NewGuid().ToString("N"));

        static HwConfigIfdViewTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "HwConfigIfdViewTests", Guid.NewGuid().ToString("N"), "ProgramData"));
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        private const string IfdDdf = @"<DDF>
  <Product>
    <OrigVersion FWVer=""1.00"">
      <ProdIdent VendorCode=""0x01"" ProdClass=""PLC"" ProdSeries=""IFD"" ProdType=""IFD8540"" ProdCode=""0x8540"" CheckUnit=""0"" ProdaliasLen=""0"" />
      <ProdDescr ProdFuncName=""CPU"" ProdDescrName=""IFD8540"" ProdBriefName=""IFD8540"" />
      <ProdAppear ProdWidth=""1"" />
      <DataExch MaxParamToD=""0"" />
    </OrigVersion>
  </Product>
  <Parameter><OrigVersion FWVer=""1.00""><Param><Param-1 Name=""Station"" Type=""u16"" Size=""1"" Field=""3"" Max=""0x00F7"" Min=""0x0001"" Default=""0x0001"" Address=""0x0000"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /></Param></OrigVersion></Parameter>
  <UserDefine><PLC><OrigVersion FWVer=""1.00""><InstallRestrictions><CPU RSlotCount=""0"" LSlotCount=""0"" /></InstallRestrictions><MachineCode><Module Code=""0x8540"" /><CPU Code=""0x8540"" /></MachineCode><Mode><Item Id=""1"" Name=""NormalModuleOnAHBasedBoard"" GroupAttr="""" /></Mode></OrigVersion></PLC></UserDefine>
</DDF>";

        private int InstallIfd()
        {
            var xml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(IfdDdf));
            var count = xml.Count(c => c == 'I' || c == 'a' || c == 'n');
            var path = Path.Combine(folder, "00018540.ddf");
            Directory.CreateDirectory(folder);
            File.WriteAllText(path, "0.6\n" + xml.Insert(count, count.ToString()));
            var imported = DiaReader.ImportDescriptionFromFilePath(FileTypeCode.DDF, path);
            Assert.True(imported.Result, imported.ErrorMessage);
            return DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, new DdfDevice { ProdClass = "PLC", ProdCode = "0x8540" }).ReturnValue;
        }

        [Fact]
        public void AnIfdStationOpensInTheIfdView()
        {
            var ifd = InstallIfd();
            MainFormLoop.AsANewProcess();
            using (var program = new MainFormLoop())
            {
                program.NewProject("Demo", Directory.CreateDirectory(Path.Combine(folder, "Demo")).FullName, ifd);
                Assert.Equal("UserControl_IFD_DeviceView", program.Do(() => program.Form.DiagramControlManager.GetActiveDiagramView().GetType().Name));
                // The node holds the gateway as its main module, which reports the IFD device type.
                var main = UserProject.Node.GetNodeOperator(UserProject.Station.GetMasterNodeId(UserProject.Station.GetAllStationId().Single())).GetMainModuleBase();
                Assert.IsType<Ifd8540>(main.FieldBus.HardwareConfiguration);
                Assert.Equal(DeviceType.IFD, main.FieldBus.HardwareConfiguration.ProductInfo.DeviceType);
                Assert.Empty(program.Errors);
            }
        }

        /// <summary>
        /// The ribbon's online mode on an IFD station whose gateway (127.0.0.1, a closed port) does not answer: the view goes
        /// back to Normal and the gateway's parameters, locked while online, can be edited again.
        /// </summary>
        [Fact]
        public void AnUnansweredOnlineUnlocksTheParameters()
        {
            var ifd = InstallIfd();
            MainFormLoop.AsANewProcess();
            using (var program = new MainFormLoop())
            {
                program.NewProject("Demo", Directory.CreateDirectory(Path.Combine(folder, "Demo")).FullName, ifd);
                var op = UserProject.Node.GetNodeOperator(UserProject.Station.GetMasterNodeId(UserProject.Station.GetAllStationId().Single()));
                program.Do(() => op.ConnectorSetting.DataSource = new SolsaVel.Common.Communication.ConnectorSource.TcpConnectorSource("127.0.0.1") { Port = 1, TimeoutMs = 500 });
                var view = program.Do(() => Assert.IsType<Obledex.Diagram.IFD.DeviceView.UserControl_IFD_DeviceView>(program.Form.DiagramControlManager.GetActiveDiagramView()));
                var station = op.GetMainModuleBase().FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Single(x => x.Param_N == 1);

                program.Click("Online Mode");
                program.WaitIdle(() => view.UiState == SolsaVel.Common.Utility.UiState.Normal && !op.IsOnlineMode());
                Assert.True(program.Do(() => station.Enabled));
                Assert.Empty(program.Errors);
            }
        }
    }
}
