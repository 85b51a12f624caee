using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Caliburn.Micro;
using PelreLin.DIAStudio.BribeLor.Modules.Solution;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DranoVel.Network.Configuration;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using Xunit;

namespace ShellDevice.Tests
{
    /// <summary>
    /// A device the network scan found (119's network tree passes on the topology's scanned device) reaches the project (182's
    /// solution explorer adds it) and its trees: the project's node and the network configuration's unconnected devices.
    /// </summary>
    public class ScannedDeviceTests
    {
        // The shell's services and the drive's description file, as the new-project tests set them.
        private readonly NewProjectDeviceTests shell = new NewProjectDeviceTests();

        [Fact]
        public void AScannedDeviceReachesTheProjectAndItsNetworkTree()
        {
            var explorer = new SolutionExplorerViewModel(IoC.Get<ITreeViewManager>(), IoC.Get<ISolutionManager>());
            new NewProjectViewModel(BribeLorProject.SollaNia) { Directory = Path.Combine(Path.GetTempPath(), "ScannedDeviceTests", Guid.NewGuid().ToString("N")), Name = "Line9" }.OKCommand.Execute(null);
            IProject project = IoC.Get<ISolutionManager>().Solution.CurrentProject;
            Assert.True(DdfManager.TryGetDeviceByProdType("VFD-C2000", out var found));

            // The topology view model's scanned device, as the network tree's handler of its AddScannedDeviceEvent receives it.
            var network = (NetworkTreeNodeManager)typeof(SolutionExplorerViewModel).GetField("networkTreeNodeManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(explorer);
            typeof(NetworkTreeNodeManager).GetMethod("NetworkTopologyViewModel_AddScannedDeviceEvent", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(network, new object[] { new AddScannedDevModel { AddDeviceInfo = found, ScannedAddress = "127.0.0.1" }, "C2000" });

            var device = project.Devices.Single();
            ITreeNodeItem projectNode = IoC.Get<ITreeViewManager>().TreeNodeItems.Single(n => project.ContentID.Equals(n.ContentId));
            Assert.Contains(device.DeviceTreeNode, projectNode.Nodes);
            var unconnected = projectNode.Nodes.Single(n => n.Key == "NWC_NetworkConfiguration_Root").Nodes.Single(n => n.Key == "NWC_NetworkConfiguration_Unconnected");
            Assert.Contains(unconnected.Nodes.OfType<NetworkTreeNode>(), n => n.MappedDeviceId == device.ID.ToString());
        }
    }
}
