using System;
using System.IO;
using System.Xml.Linq;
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

        [Fact]
        public void DevicePathWithParentFolderResolvesOneLevelUp()
        {
            var solutionPath = Path.Combine(_folder, "Demo.diade");
            File.WriteAllText(solutionPath,
                "<Root><Solution ContentID=\"S1\"><SollaNia FileName=\"Demo\" ContentID=\"P1\" Folder=\"Demo\">" +
                "<Device ProductClass=\"06\" Name=\"M1\" ID=\"D1\" Path=\"../Shared/M1\" /></SollaNia></Solution></Root>");

            var solution = new Project_Solution();
            Assert.True(new LoadXml_Solution(solution, solutionPath).LoadXmlSolution());

            var device = Assert.Single(Assert.Single(solution.ProjectList).DeviceList);
            Assert.Equal(Path.Combine(Path.GetDirectoryName(_folder), "Shared", "M1"), device.AbsolutePath);
        }

        [Fact]
        public void LoggerChannelKeepsItsConditionCheckerOperator()
        {
            var logger = new Project_DataLogger();
            var element = XElement.Parse("<PlcDataLogger><ChannelGroup Name=\"G\"><DeviceChannel Name=\"C1\">" +
                "<ConditionChecker IsEnable=\"True\" CompareOperatorType=\"FallingEdge\" /></DeviceChannel></ChannelGroup></PlcDataLogger>");

            Assert.True(new LoadXml_DataLogger(logger, element).LoadDataLoggerXml());

            var channel = Assert.Single(Assert.Single(logger.ProjectChannelGroupList).ProjectChannelList);
            Assert.Equal(ValueCheckerOperatorType.FallingEdge, channel.ProjectConditionChecker.CompareOperatorType);
        }
    }
}
