using System.Collections.Generic;
using System.Linq;
using PelreLin.DIAStudio.BribeLor.Commands;
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using Xunit;

namespace Plc.Tests
{
    /// <summary>
    /// The shell's export command (182's ExportCommandHandler) on a project tree with the
    /// controller: the nodes checked in its dialog go to the controller's export with the password.
    /// Its Run shows the dialog as a modal WPF window (PopupWindowView.ShowDialog), so the test
    /// calls the Export its confirm calls; and the AS controller's own export asks for the file in a
    /// modal save dialog, so the test's AS takes the nodes and password in its place.
    /// </summary>
    public class ExportTests
    {
        private class Exporting : PelreLin.DranoVel.PLC.AS
        {
            public Exporting() : base(AsPlc.Ddf())
            {
            }

            public List<Node> Exported;
            public string Password;

            public override void ExportInProjectTree(IEnumerable<Node> exportList, string passowrd)
            {
                Exported = exportList.ToList();
                Password = passowrd;
            }
        }

        [Fact]
        public void TheCheckedNodesGoToTheControllersExport()
        {
            AsPlc.NewController();
            var controller = new Exporting();
            var tree = new TreeViewManager();
            tree.TreeNodeItems.Add(controller.DeviceTreeNode);
            controller.DeviceTreeNode.Nodes.Add(new TreeNodeItem { DisplayName = "Programs" });
            var dialog = new ExportViewModel(tree) { Password = "abcd" };
            Node device = dialog.Nodes.Single();
            Node first = device.ChildNodes.First();
            first.NodeIsChecked = true;

            new ExportCommandHandler(tree, null).Export(dialog);

            Assert.Contains(first, controller.Exported);
            Assert.DoesNotContain(device, controller.Exported);
            Assert.Equal("abcd", controller.Password);
        }
    }
}
