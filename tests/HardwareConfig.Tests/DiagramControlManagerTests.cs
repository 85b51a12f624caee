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
            var cpuId = AsDescriptionFiles.Install(folder, "0x3206", "AS324MT", "CPU");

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
