using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;
using Obledex.Diagram.ControlManager;
using Obledex.Diagram.PlcTagView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Station;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The configurator's diagram control manager (008) on an AS station: it opens the station's tag
    /// view (013) as a tab once and activates it. (The AS device view's designer resources are not in
    /// the tree, so its tab is left out here.)
    /// </summary>
    public class DiagramControlManagerTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "DiagramControlManagerTests", Guid.NewGuid().ToString("N"));

        static DiagramControlManagerTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "DiagramControlManagerTests", Guid.NewGuid().ToString("N"), "ProgramData"));
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>The tabs as the main form makes them (209's Form_Main); the station has no tag table yet.</summary>
        private class Tabs : ICreateDocument, IStationTag
        {
            public DocumentManager Manager;
            public StationBase Station;

            public BaseDocument CreateTagViewTab(Guid stationId)
            {
                var document = Manager.View.AddDocument(new UserControl_PlcTagView(stationId, Station.MasterNodeId, this), "Tags");
                document.Tag = document.Control;
                return document;
            }

            public BaseDocument CreateNetworkViewTab(NetworkBase networkBase) => throw new NotSupportedException();
            public BaseDocument CreateDeviceViewTab(Guid nodeId) => throw new NotSupportedException();
            public BaseDocument CreateGenericViewTab(UserControl userControl) => throw new NotSupportedException();
            public bool SetDefaultTagName(TagType tagType, bool skipAlreadyExist) => false;
            public void ClearAllTag(TagType tagType) { }
            public BindingList<VM_PLCTag> GetPLCTagViewModel() => new BindingList<VM_PLCTag>();
        }

        [Fact]
        public void ShowsTheStationTagViewOnce()
        {
            string ddf = @"<DDF>
  <Product><OrigVersion FWVer=""1.00""><ProdIdent VendorCode=""0x01"" ProdClass=""PLC"" ProdSeries=""AS"" ProdType=""AS324MT"" ProdCode=""0x3206"" CheckUnit=""0"" ProdaliasLen=""0"" /><ProdDescr ProdFuncName=""CPU"" ProdDescrName=""CPU"" ProdBriefName=""CPU"" /><ProdAppear ProdWidth=""1"" /><DataExch MaxParamToD=""0"" /></OrigVersion></Product>
  <Parameter><OrigVersion FWVer=""1.00""><Param><Param-615 Name=""CAN port working mode"" Type=""u16"" Size=""1"" Field=""3"" Max=""0x0003"" Min=""0x0000"" Default=""0x0000"" Address=""0x0000"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /></Param></OrigVersion></Parameter>
  <UserDefine><PLC><OrigVersion FWVer=""1.00""><MachineCode /><Mode><Item Id=""1"" Name=""MainModuleOnAS200"" GroupAttr="""" /><Item Id=""2"" Name=""NormalModuleOnAHBasedBoard"" GroupAttr="""" /><Item Id=""3"" Name=""NormalModule"" GroupAttr="""" /></Mode></OrigVersion></PLC></UserDefine>
</DDF>";
            var xml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ddf));
            var count = xml.Count(c => c == 'I' || c == 'a' || c == 'n');
            var path = Path.Combine(folder, "00013206.ddf");
            Directory.CreateDirectory(folder);
            File.WriteAllText(path, "0.6\n" + xml.Insert(count, count.ToString()));
            Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.DDF, path).Result);
            var cpuId = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, new DdfDevice { ProdClass = "PLC", ProdCode = "0x3206" }).ReturnValue;

            var station = new Station_AS(Guid.NewGuid(), cpuId, null, (id, buffered) => (folder, folder), new BindingListEx<ProjectTreeCustomNodeBase>(), default);
            using (var form = new Form())
            {
                var tabs = new Tabs { Manager = new DocumentManager { ContainerControl = form, View = new TabbedView() }, Station = station };
                form.Show();
                var manager = new DiagramControlManager(tabs.Manager, new ObservableCollectionEx<StationBase> { station }, () => UiState.Normal, tabs);

                manager.ShowPLCTagView(new ShowPLCTagViewEventArgs(station.Id));
                manager.ShowPLCTagView(new ShowPLCTagViewEventArgs(station.Id));
                Assert.Single(manager.GetAllDocuments());
                Assert.Equal(station.Id, Assert.IsType<UserControl_PlcTagView>(manager.GetActiveDocument().Control).StationId);
            }
        }
    }
}
