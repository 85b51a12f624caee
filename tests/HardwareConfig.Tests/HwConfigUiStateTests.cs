using System;
using System.IO;
using System.Linq;
using System.Reflection;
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
            using (var form = HwConfigToolTests.Start())
            {
                var cpuId = AsDescriptionFiles.Install(folder, "0x3208", "AS332T", "CPU");
                var moduleId = AsDescriptionFiles.Install(folder, "0x3282", "AS16AM10N", "DI");

                UserProject.SetNameAndDirectory("Demo", Path.Combine(folder, "Demo"));
                var stationId = UserProject.Station.AddStation(cpuId);
                var document = form.CreateDeviceViewTab(UserProject.Station.GetMasterNodeId(stationId));
                var view = Assert.IsType<UserControl_AS_DeviceView>(((IDiagramViewContainer)document.Tag).GetDiagramViewBase());

                // A loaded project with no active view (209's LoadProject) is the form's Normal, which
                // the form passes to every view.
                form.SetUiState(UiState.OpenDevice);
                Assert.Equal(UiState.Normal, form.GetUiState());
                Assert.Equal(UiState.Edit, view.UiState);

                // The view's own module actions check its edit state: a module put on the controller's
                // rack (the diagram that offers drop spots is drawn only on a shown form) is deleted
                // through the view.
                var node = UserProject.Node.GetNodeOperator(UserProject.Station.GetMasterNodeId(stationId));
                var rackId = node.GetRackIdByRackIndex(0);
                var added = Operator.GetNodeOperatorAS(node.NodeInfoShell).AddModuleToTail(rackId, moduleId, false);
                Assert.True(added.Result, added.ErrorMessage);
                // The removal confirmation is skipped as the form's batch adds skip their dialogs.
                SolsaVel.Common.CustomUI.MyRestrictMessageBox.IsSkipDialogAsk = true;
                try { Assert.True(view.DeleteModule(rackId, added.ReturnValue)); }
                finally { SolsaVel.Common.CustomUI.MyRestrictMessageBox.IsSkipDialogAsk = false; }
                Assert.Null(node.GetModuleBase(rackId, added.ReturnValue));
                UserProject.Station.RemoveStation(stationId);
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
