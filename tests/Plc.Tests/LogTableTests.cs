using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.LogTable;
using Xunit;

namespace Plc.Tests
{
    /// <summary>The IIoT log tables as the FFTP parameter setting saves them into the project and loads them back.</summary>
    public class LogTableTests
    {
        [Fact]
        public void LoadedRowKeepsItsRegisterAddress()
        {
            // The program's language texts, which the rows' register types read.
            AsPlc.Install();
            var logs = new LogSettingInformation(1);
            var table = logs.GetLogTable(1);
            var row = table.LogRowDataList[table.AddLogRowData() - 1];
            row.Name = "Speed";
            row.RegisterAddress.Value = 100;

            var reopened = new LogSettingInformation(1);
            reopened.LoadProjectStructure(logs.GetLatestProjectStructure());

            Assert.Equal(100, reopened.GetLogTable(1).LogRowDataList[2].RegisterAddress.Value);
        }
    }
}
