using System;
using System.Collections;
using System.IO;
using System.Linq;
using DevExpress.XtraTreeList;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The rack information list under the device view (007's UserControl_RackInfo) for the rack of
    /// an AS controller: it lists the rack's modules and follows a module added to the rack.
    /// </summary>
    public class RackInfoTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "RackInfoTests", Guid.NewGuid().ToString("N"));


        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }



        private static string[] Rows(System.Windows.Forms.Control view)
        {
            var treeList = view.Controls.Find("treeListGroupInfoList", true).OfType<TreeList>().Single();
            return ((IEnumerable)treeList.DataSource).OfType<UserControl_RackInfo.VM_RackInfo>().Select(x => x.ModuleName).ToArray();
        }

        [Fact]
        public void RackInfoListsTheRackModulesAndAModuleAddedToTheRack()
        {
            var cpuId = AsDescriptionFiles.Install(folder, "0x3205", "AS332T", "CPU");
            var moduleId = AsDescriptionFiles.Install(folder, "0x3281", "AS16AM10N", "DI");
            var node = new NodeInfo_AS(Guid.NewGuid(), cpuId, null, true, RoughProductSeries.AS300_AH300, null);
            var rack = node.RackInfoList.First();

            using (var view = new UserControl_RackInfo())
            {
                view.AttachNodeInfoShell(node);
                view.Initialize(new BuildingBlock { NodeId = node.Id, RackId = rack.Id });
                Assert.Equal(new[] { "AS332T" }, Rows(view));

                var added = node.GetNodeOperatorAS().AddModuleToTail(rack.Id, moduleId, false);
                Assert.True(added.Result, added.ErrorMessage);
                Assert.Equal(new[] { "AS332T", "AS16AM10N" }, Rows(view));
            }
        }
    }
}
