using System;
using System.IO;
using System.Linq;
using HWCONFIG.Project;
using Obledex.Diagram.AS.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The configurator's IFD device view as the main form opens it (209's CreateDeviceViewTab), and the
    /// AS device view's editable state as the form takes it.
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

        [Fact]
        public void AnIfdStationOpensInTheIfdView()
        {
            using (var form = HwConfigToolTests.Start())
            {
                var xml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(IfdDdf));
                var count = xml.Count(c => c == 'I' || c == 'a' || c == 'n');
                var path = Path.Combine(folder, "00018540.ddf");
                Directory.CreateDirectory(folder);
                File.WriteAllText(path, "0.6\n" + xml.Insert(count, count.ToString()));
                var imported = DiaReader.ImportDescriptionFromFilePath(FileTypeCode.DDF, path);
                Assert.True(imported.Result, imported.ErrorMessage);
                var ifd = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, new DdfDevice { ProdClass = "PLC", ProdCode = "0x8540" }).ReturnValue;

                UserProject.SetNameAndDirectory("Demo", Path.Combine(folder, "Demo"));
                var stationId = UserProject.Station.AddStation(ifd);
                var nodeId = UserProject.Station.GetMasterNodeId(stationId);

                var document = form.CreateDeviceViewTab(nodeId);
                var view = ((IDiagramViewContainer)document.Tag).GetDiagramViewBase();
                Assert.Equal("UserControl_IFD_DeviceView", view.GetType().Name);
                // The node holds the gateway as its main module, which reports the IFD device type.
                var main = UserProject.Node.GetNodeOperator(nodeId).GetMainModuleBase();
                Assert.IsType<Ifd8540>(main.FieldBus.HardwareConfiguration);
                Assert.Equal(DeviceType.IFD, main.FieldBus.HardwareConfiguration.ProductInfo.DeviceType);
                UserProject.Station.RemoveStation(stationId);
            }
        }

        [Fact]
        public void TheAsDeviceViewsEditStateIsTheFormsNormalState()
        {
            using (var form = HwConfigToolTests.Start())
            {
                var cpuId = AsDescriptionFiles.Install(folder, "0x3208", "AS332T", "CPU");
                UserProject.SetNameAndDirectory("Demo", Path.Combine(folder, "Demo"));
                var stationId = UserProject.Station.AddStation(cpuId);
                var document = form.CreateDeviceViewTab(UserProject.Station.GetMasterNodeId(stationId));
                var view = Assert.IsType<UserControl_AS_DeviceView>(((IDiagramViewContainer)document.Tag).GetDiagramViewBase());

                // The view starts in Edit; after adding a station the form takes the active
                // view's state (209's AddStation).
                Assert.Equal(UiState.Edit, view.UiState);
                form.SetUiState(form.DiagramControlManager.GetActiveDiagramView().UiState);
                Assert.Equal(UiState.Normal, form.GetUiState());
                UserProject.Station.RemoveStation(stationId);
            }
        }
    }
}
