using System;
using System.IO;
using EcEniEngine.Xml.Ebi;
using Xunit;

namespace EniBuilder.Tests
{
    /// <summary>
    /// Saves a loaded EniBuilder configuration and loads it again.
    /// </summary>
    public class EcEniBuilderConfigTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "EcEniBuilderConfigTests_" + Guid.NewGuid().ToString("N"));

        public EcEniBuilderConfigTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        [Fact]
        public void Saving_keeps_the_slot_numbers_and_sorting_of_pdos_and_the_type_specific_inputs_and_outputs()
        {
            string configFile = Path.Combine(_dir, "config.xml");
            File.WriteAllText(configFile, "<?xml version=\"1.0\" encoding=\"utf-8\"?><Config>" +
                "<Info><FileFormatVersion>1.0</FileFormatVersion><EniFileName>eni.xml</EniFileName></Info>" +
                "<Master Name=\"TestMaster\"><CycleTime>1000</CycleTime></Master>" +
                "<Slave PhysAddr=\"1001\" Name=\"GW\"><Description><VendorId>#x00000999</VendorId>" +
                "<ProductCode>#x00001001</ProductCode><RevisionNo>#x00010000</RevisionNo></Description>" +
                "<Pdo Sorting=\"1\"><Add><Entry Index=\"#x1a01\" SlotNr=\"2\"/></Add><Remove><Entry Index=\"#x1a02\" SlotNr=\"3\"/></Remove></Pdo>" +
                "<TypeSpecific><Inputs><Entry Name=\"Variable 0\" Type=\"IN8\" Count=\"4\"/></Inputs>" +
                "<Outputs><Entry Name=\"Variable 1\" Type=\"OUT8\"/></Outputs></TypeSpecific></Slave></Config>");
            var loaded = new EcEniBuilderConfig();
            Assert.True(loaded.LoadConfiguration(configFile));

            string savedFile = Path.Combine(_dir, "saved.xml");
            loaded.SaveConfiguration(savedFile);
            var reloaded = new EcEniBuilderConfig();
            Assert.True(reloaded.LoadConfiguration(savedFile));

            var slave = Assert.Single(reloaded.Slaves);
            Assert.Equal("1", slave.Pdos.Settings["Sorting"]);
            Assert.Equal("2", Assert.Single(slave.Pdos.DataToAdd)["SlotNr"]);
            Assert.Equal("3", Assert.Single(slave.Pdos.DataToRemove)["SlotNr"]);
            var input = Assert.Single(slave.TypeSpecific.Inputs);
            Assert.Equal("IN8", input["Type"]);
            Assert.Equal("4", input["Count"]);
            Assert.Equal("OUT8", Assert.Single(slave.TypeSpecific.Outputs)["Type"]);
        }
    }
}
