using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using HWCONFIG;
using HWCONFIG.Project;
using Obledex.Diagram.AS.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The form's states reach its views: after the form changes state, an AS station's device
    /// view still takes module edits.
    /// </summary>
    public class HwConfigUiStateTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "HwConfigUiStateTests", Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void TheAsDeviceViewStillEditsModulesAfterTheFormsStateChange()
        {
            AsDescriptionFiles.Install(folder, "0x00003285", "AS16AP11R", "DIO", @"<MachineCode><Module Code=""3285"" /></MachineCode>");
            int cpu = HwConfigProgramTests.Installed(folder);
            using (var program = new MainFormLoop())
            {
                program.NewProject("Demo", Directory.CreateDirectory(Path.Combine(folder, "Demo")).FullName, cpu);
                var view = program.Do(() => Assert.IsType<UserControl_AS_DeviceView>(program.Form.DiagramControlManager.GetActiveDiagramView()));
                // The view starts in Edit; after adding the station the form takes the active view's state (209's AddStation), its Normal.
                Assert.Equal(UiState.Normal, program.Do(program.Form.GetUiState));
                Assert.Equal(UiState.Edit, program.Do(() => view.UiState));

                // The view's own module actions check its edit state: a module added from the product list is deleted through the ribbon.
                program.AddFromProductList("AS16AP11R");
                var rack = program.Do(() => ((SolsaVel.Network.Structure.NodeInfoBase)UserProject.Node.GetNodeOperator(view.MasterBuildingBlock.NodeId).NodeInfoShell).GetRackInfoList().First());
                var added = program.Do(() => rack.GetModuleBaseList().Last());
                program.Select<Obledex.Diagram.AS.DeviceView.DiagramContainer_Module_As>(x => x.GetModuleBase() == added);
                program.Click("Delete");
                var question = program.WaitFor(x => x.Text == "Confirm");
                program.Do(() => question.DialogResult = DialogResult.Yes);
                program.WaitIdle(() => rack.GetModuleBaseList().Count() == 1);
                Assert.Empty(program.Errors);
            }
        }

        /// <summary>
        /// The ribbon's online mode on an AS station whose controller (127.0.0.1, a closed port) does not answer: the view goes back
        /// offline and the form stays in its editable state (form Normal, the view's Edit), whose ribbon upload
        /// opens the action dialog for the station's controller.
        /// </summary>
        [Fact]
        public void AFailedOnlineLeavesTheAsViewEditableAndTheRibbonsUploadReachesIt()
        {
            var cpuId = AsDescriptionFiles.Install(folder, "0x01003208", "AS332T", "CPU");
            MainFormLoop.AsANewProcess();
            using (var program = new MainFormLoop())
            {
                program.NewProject("Demo", Directory.CreateDirectory(Path.Combine(folder, "Demo")).FullName, cpuId);
                var nodeId = UserProject.Station.GetMasterNodeId(UserProject.Station.GetAllStationId().Single());
                program.Do(() => UserProject.Node.GetNodeOperator(nodeId).ConnectorSetting.DataSource = new SolsaVel.Common.Communication.ConnectorSource.TcpConnectorSource("127.0.0.1") { Port = 1, TimeoutMs = 500 });
                var view = program.Do(() => Assert.IsType<UserControl_AS_DeviceView>(program.Form.DiagramControlManager.GetActiveDiagramView()));

                program.Click("Online Mode");
                program.WaitIdle(() => !((DevExpress.XtraBars.BarCheckItem)program.Item("Online Mode")).Checked); // set on the click, cleared as the online fails
                Assert.Equal(UiState.Normal, program.Do(program.Form.GetUiState));
                Assert.Equal(UiState.Edit, program.Do(() => view.UiState));

                // The view's upload asks the form for the action dialog (Notify_OpenActionDialog), whose tabs come from the
                // AS factory that the form registers for the station's controller.
                program.Click("Upload");
                var dialog = (Form_ActionDialog)program.WaitFor(x => x is Form_ActionDialog);
                Assert.Equal(SolsaVel.Define.Enum.CommunicationAction.Upload, dialog.Controller.BarAction);
                Assert.Equal(nodeId, dialog.Controller.NodeId);
                program.Do(() => ((Button)dialog.CancelButton).PerformClick());
                program.WaitIdle();
                Assert.Empty(program.Errors);
            }
        }
    }
}
