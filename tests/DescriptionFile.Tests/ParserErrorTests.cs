using System;
using System.IO;
using SolsaVel.DescriptionFile.Manager;
using Xunit;

namespace DescriptionFile.Tests
{
    /// <summary>
    /// The parsers' answers to files that they cannot read.
    /// </summary>
    [Collection("ProgramData")]
    public class ParserErrorTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "DescriptionFile." + Guid.NewGuid().ToString("N"));

        static ParserErrorTests()
        {
            // The data folders follow ProgramData; none of them exists for these tests.
            Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "DescriptionFile.NoData"));
        }

        public ParserErrorTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private string Write(string name, string text)
        {
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void EsiFile_ParsesItsDevicesOrReportsBrokenXml()
        {
            var esi = EsiReader.GetEsiInformation(Write("slave.xml", DescriptionFiles.Esi));
            Assert.True(esi.Result, esi.ErrorMessage);
            var device = Assert.Single(esi.ReturnValue.DeviceTypeList).ReturnValue;
            Assert.Equal("IO-Slave", device.Type.Value);
            Assert.Equal("#x100", device.Type.ProductCode);
            Assert.Equal("IO", Assert.Single(esi.ReturnValue.EtherCATInfo.Descriptions.Groups).Type);

            var broken = EsiReader.GetEsiInformation(Write("broken.xml", DescriptionFiles.Esi.Substring(0, 200)));
            Assert.False(broken.Result);
            Assert.False(string.IsNullOrEmpty(broken.ErrorMessage));
        }

        [Fact]
        public void EdsFile_WithoutDeviceClassification_IsRefused()
        {
            var eds = EdsReader.GetEdsInfo(Write("adapter.eds", DescriptionFiles.Eds));
            Assert.True(eds.Result, eds.ErrorMessage);

            var incomplete = EdsReader.GetEdsInfo(Write("incomplete.eds", DescriptionFiles.Eds.Replace("[Device Classification]", "[Other]")));
            Assert.False(incomplete.Result);
            Assert.Contains("[Device Classification] does not exist", incomplete.ErrorMessage);
        }

        [Fact]
        public void EdsStatement_WithABracketInItsValue_IsKept()
        {
            var eds = EdsReader.GetEdsInfo(Write("bracket.eds", DescriptionFiles.Eds.Replace("ProdTypeStr = \"Communications Adapter\";", "ProdTypeStr = \"Communications Adapter [A1]\";")));
            Assert.True(eds.Result, eds.ErrorMessage);
            Assert.Equal(5, eds.ReturnValue.Basic.Device.ProdCode);
            Assert.Equal(2, eds.ReturnValue.Basic.Device.MinRev);
        }

        [Fact]
        public void IoddFile_WithoutStandardDefinitions_IsRefused()
        {
            var result = IoddReader.GetIoddInfo(Write("sensor.xml", DescriptionFiles.Iodd));
            Assert.False(result.Result);
            Assert.Contains("IODD-StandardDefinitions1.1.xml", result.ErrorMessage);

            Assert.Contains("is invalid", IoddReader.GetIoddInfo(Path.Combine(folder, "missing.xml")).ErrorMessage);
        }
    }
}
