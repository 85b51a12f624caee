using System.Collections.Generic;
using System.Threading;
using System.Xml.Linq;
using DeviceSim;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.Communication.Protocol.EthenetIP;
using PelreLin.DranoVel.Communication.Setup.EthernetIP;
using Xunit;

namespace Communication.Tests
{
    /// <summary>Takes both the manager's port (8895) and the EtherNet/IP port (44818): run alone.</summary>
    [CollectionDefinition("Manager and EtherNet/IP ports", DisableParallelization = true)]
    public class ManagerAndEipPorts
    {
    }

    /// <summary>
    /// The network scan as the scan setup (198) joins it: the manager's Ethernet driver names the
    /// adapter, whose address (here 127.0.0.1) the UDP broadcast of List Identity goes out from.
    /// </summary>
    [Collection("Manager and EtherNet/IP ports")]
    public class CommgrEipScanTests
    {
        private static CommgrDriver Ethernet(string localIp) => new CommgrDriver
        {
            DriverName = "Ethernet1", DriverId = 3, DriverType = CommgrDriverType.Ethernet,
            NetworkAdaptor = new NetworkAdaptor(new XElement("Adaptor", new XAttribute("MACAddr", "00-00-00-00-00-00"), new XAttribute("EthCardName", "lo"), new XAttribute("LocalIPAddr", localIp))),
        };

        [Fact]
        public void ScanOnTheDriversAdapter_ListsTheAdapterThatAnswers()
        {
            using (new EipDevice { ProductName = "Drive 9", ProductCode = 9 })
            using (var host = new CommgrHost())
            using (var finished = new ManualResetEventSlim())
            {
                host.AddDriver(Ethernet("127.0.0.1"));
                var setup = EthernetIPScanCommgrSetup.CreateWithHelper(host);
                setup.DriverName = "Ethernet1";
                Assert.True(setup.HasChanged());
                Assert.True(setup.Apply());
                Assert.False(setup.HasChanged());

                List<EipNode> found = null;
                setup.EipScan.OnScanFinished += (s, nodes) => { found = nodes; finished.Set(); };
                setup.EipScan.StartScanEipNode(2, 300);
                Assert.True(finished.Wait(5000));
                var node = Assert.Single(found);
                Assert.Equal("Drive 9", node.ProductName);
                Assert.Equal("127.0.0.1", node.DeviceIP);
            }
        }

        [Fact]
        public void DriverTheManagerDoesNotHave_NothingIsApplied()
        {
            using (var host = new CommgrHost())
            {
                host.AddDriver(Ethernet("127.0.0.1"));
                var setup = EthernetIPScanCommgrSetup.CreateWithHelper(host);
                setup.DriverName = "Ethernet2";
                Assert.False(setup.Apply());
                Assert.Null(setup.EipScan);
                Assert.True(setup.HasChanged());
            }
        }

        [Fact]
        public void NothingAnswers_TheScanFinishesWithAnEmptyList()
        {
            using (var host = new CommgrHost())
            using (var finished = new ManualResetEventSlim())
            {
                host.AddDriver(Ethernet("127.0.0.1"));
                var setup = EthernetIPScanCommgrSetup.CreateWithHelper(host);
                setup.DriverName = "Ethernet1";
                Assert.True(setup.Apply());
                List<EipNode> found = null;
                setup.EipScan.OnScanFinished += (s, nodes) => { found = nodes; finished.Set(); };
                setup.EipScan.StartScanEipNode(1, 200);
                Assert.True(finished.Wait(5000));
                Assert.Empty(found);
            }
        }
    }
}
