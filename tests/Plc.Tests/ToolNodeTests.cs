using System.Linq;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Product.Function.Parameter;
using Xunit;

namespace Plc.Tests
{
    /// <summary>
    /// The tool nodes a PLC registers with AddToolNode, and the keys the program looks them up by:
    /// the device's own typed properties, the network configuration ("HWCONFIG", 119) and the
    /// network topology ("ParameterSetting", 093/094).
    /// </summary>
    public class ToolNodeTests
    {
        [Fact]
        public void EveryRegisteredNodeIsFoundUnderTheKeyItsLookupUses()
        {
            var plc = AsPlc.NewController();
            var nodes = plc.FunctionNode;

            Assert.Same(plc.Communication, nodes["PLCCommunication"]);
            Assert.Same(plc.ParameterSetting, nodes["ParameterSetting"]);
            Assert.IsAssignableFrom<IParametersUnit>(nodes["ParameterSetting"]);
            Assert.Same(plc.HardwareConfiguration, nodes["HWCONFIG"]);
            Assert.Same(plc.IOMappingManager, nodes["HWC_IOMAP_IOMAPPING"]);
            Assert.Same(plc.DownloadBackupParameter, nodes["DownloadBackupFile"]);
            Assert.Same(plc.SecurityManager, nodes[plc.SecurityManager.Name]);
            Assert.Same(plc.SystemInfoManger, nodes[plc.SystemInfoManger.Name]);
            // Each node is registered once: no second key holds the same node.
            Assert.Equal(nodes.Count, nodes.Values.Distinct().Count());
            Assert.Equal(HardwareConfiguration.NODE_NAME, plc.HardwareConfiguration.Name);
        }
    }
}
