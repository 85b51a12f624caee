using System.Collections.Generic;
using System.Threading;
using DeviceSim;
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.Protocol.EthenetIP;
using Xunit;

namespace Communication.Tests
{
    [Collection("EtherNet/IP port 44818")]
    public class EthernetIPScanTests
    {
        [Fact]
        public void NetworkScan_ListsTheAdapterThatAnswers()
        {
            using (new EipDevice { ProductName = "Drive 7", ProductCode = 7 })
            using (var finished = new ManualResetEventSlim())
            {
                List<EipNode> found = null;
                var scan = EthernetIPScan.CreateWithIP("127.0.0.1");
                scan.OnScanFinished += (s, nodes) => { found = nodes; finished.Set(); };
                scan.StartScanEipNode(1, 500);

                Assert.True(finished.Wait(5000));
                var node = Assert.Single(found);
                Assert.Equal("Drive 7", node.ProductName);
                Assert.Equal(7, node.ProductCode);
            }
        }

        [Fact]
        public void StopBeforeAnyScan_ReportsAborted()
        {
            bool aborted = false;
            var scan = EthernetIPScan.CreateWithIP("127.0.0.1");
            scan.OnScanAborted += s => aborted = true;
            scan.StopScanEipNode();

            Assert.True(aborted);
        }
    }
}
