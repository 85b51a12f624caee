using System;
using System.IO;
using PelreLin.DranoVel.ProjectFile.Latest;
using Xunit;

namespace Foundation.Tests
{
    public class LatestProjectFileTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "Foundation.Tests." + Guid.NewGuid().ToString("N"));

        public LatestProjectFileTests()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "NetworkTopology"));
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void SolutionFileLoadsItsProjectAndNetworkTopology()
        {
            var solutionPath = Path.Combine(_folder, "Demo.diade");
            File.WriteAllText(solutionPath,
                "<Root><Solution ContentID=\"S1\"><SollaNia FileName=\"Demo\" ContentID=\"P1\" Author=\"me\" Folder=\"Demo\" /></Solution></Root>");
            File.WriteAllText(Path.Combine(_folder, "NetworkTopology", "NetworkTopology.dianwcfg"),
                "<Root><NetworkTopology><NetworkAllocation>" +
                "<NetworkLine NetworkLineID=\"L1\" NetworkLineName=\"Line 1\" FieldbusType=\"ModbusTcp\" InterfaceType=\"Ethernet\">" +
                "<ConnectedDevice DeviceId=\"D1\" ConnectedPortId=\"2\" NetworkInfo=\"192.168.1.5\" NetworkSubnet=\"\" />" +
                "</NetworkLine></NetworkAllocation></NetworkTopology></Root>");

            var solution = new Project_Solution();
            Assert.True(new LoadXml_Solution(solution, solutionPath).LoadXmlSolution());

            Assert.Equal("S1", solution.ContentID);
            var project = Assert.Single(solution.ProjectList);
            Assert.Equal("me", project.ProjectAuthor);
            var line = Assert.Single(project.NetworkTopology.NetworkLineList);
            Assert.Equal(FieldbusType.ModbusTcp, line.FieldbusType);
            Assert.Equal(InterfaceType.Ethernet, line.InterfaceType);
            Assert.Equal("2", Assert.Single(line.ConnectedDeviceList).ConnectedPortId);

            File.WriteAllText(solutionPath, "not a project");
            Assert.False(new LoadXml_Solution(new Project_Solution(), solutionPath).LoadXmlSolution());
        }
    }
}
