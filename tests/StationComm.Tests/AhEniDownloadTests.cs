using System.Linq;
using DeviceSim;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.AhSeries;
using Xunit;

namespace StationComm.Tests
{
    /// <summary>
    /// The configurator's ENI download to an AH controller (209's ENI download button): the file is
    /// written to program 1024 in blocks under the write access code, put in the flash and checked
    /// by the words the controller restored; the controller stand-in keeps what it was sent.
    /// </summary>
    public class AhEniDownloadTests
    {
        [Fact]
        public void EniFileIsWrittenToTheController()
        {
            using (var controller = new AhStation())
            {
                // An odd length over two blocks of 750 bytes, as a compressed ENI with its header.
                var eni = Enumerable.Range(0, 1601).Select(i => (byte)(i * 7)).ToArray();
                var ah = new AhSeries(new TcpConnectorSource("127.0.0.1") { Port = controller.Port, TimeoutMs = 2000 }.CreateConnector());

                Assert.True(ah.DownloadEcatEniFile(0, 1, 0, null, eni, new ReferenceBool(false), null), ah.LastErrorMessage);
                Assert.Equal(eni, controller.Program(1024));
            }
        }
    }
}
