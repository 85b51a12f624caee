using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraTab;
using HWCONFIG;
using HWCONFIG.Project;
using Obledex.Diagram.AS.DeviceView;
using Obledex.Diagram.AS.DeviceView.EditAreaPage;
using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.DataExchange;
using Obledex.Diagram.Base.DeviceView.HWCONFIG.DataExchange;
using Obledex.Diagram.Base.DeviceView.HWCONFIG.DataExchange.Modbus;
using DeviceType = SolsaVel.Define.Enum.DeviceType;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The data-exchange page of the AS controller's edit area, as the program's new-project prompt opens it:
    /// the controller's Modbus table (from its DDF) is listed, the table's page shows its connections,
    /// a connection is added and set there, and the project's module holds it. (Saving this station stops in
    /// SaveIniFile: the test DDF's controller has a 4-digit ProdCode and none of the CPU parameters, 80, 95, 106 ...,
    /// that the .ini export reads.)
    /// </summary>
    public class HwConfigDataExchangeTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "HwConfigDataExchangeTests", Guid.NewGuid().ToString("N"));

        // A COM port carrying one Modbus table, in the mode the controller takes (NormalModuleOnAHBasedBoard, Id 2).
        private const string Tables = @"<MachineCode><Module Code=""32D8"" /><CPU Code=""32D8"" /></MachineCode>
<DataExchange><Item Id=""1"" Name=""COM1"" AreaCode=""D"" Address=""0x7000"" ProtocolType=""Modbus"" Connections=""32"" /></DataExchange>
<PhysicalPort><Item Id=""1"" Type=""COM"" /></PhysicalPort>
<DataExchangeMenu><Item Id=""1"" Name=""COM1 Data Exchange"" /></DataExchangeMenu>
<Mapping><Mode Id=""2""><PhysicalPortDataExchange><Item Id=""1"" PhysicalPortId=""1"" DataExchangeId=""1"" /></PhysicalPortDataExchange><DataExchangeMenuDataExchange><Item Id=""1"" DataExchangeMenuId=""1"" DataExchangeId=""1"" /></DataExchangeMenuDataExchange></Mode></Mapping>";

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        private static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control) =>
            control.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Descendants(x)));

        /// <summary>Starts the program, makes a new project of the controller through its start's prompt.</summary>
        private MainFormLoop NewProject()
        {
            int cpu = AsDescriptionFiles.Install(Path.Combine(folder, "ddf"), "0x32D8", "AS332DX", "CPU", Tables);
            MainFormLoop.AsANewProcess();
            var program = new MainFormLoop();
            program.NewProject("Demo", Directory.CreateDirectory(Path.Combine(folder, "Demo")).FullName, cpu);
            return program;
        }

        /// <summary>Opens the controller's table page, as the overview's list does (on the form's thread).</summary>
        private static (Guid StationId, SolsaVel.Network.DeviceBase.ModuleBase Module, UserControl_ModbusDataExchangePage Page) OpenTablePage(Form_Main form)
        {
            var stationId = UserProject.Station.GetAllStationId().Single();
            var view = Assert.IsType<UserControl_AS_DeviceView>(form.DiagramControlManager.GetActiveDiagramView());
            var protocol = Descendants(Field<Control>(view, "_userControl_EditArea")).OfType<UserControl_Protocol_HWCONFIG_AS>().Single();
            var overview = Field<UserControl_DataExchangeOverview>(protocol, "_ucDdfDataExchange");
            Assert.True(Field<XtraTabPage>(protocol, "_tabDdfDataExchange").PageVisible);

            // Picking the table in the overview's list opens the Modbus page on it.
            var list = Field<ListBox>(overview, "_tables");
            list.SelectedItem = list.Items.Cast<UserControl_DataExchangeOverview_ViewModel>().Single(x => x.IsTable);
            var page = Field<UserControl_ModbusDataExchangePage>(protocol, "_ucModbusDataExchangePage");
            Assert.Equal("COM1", page.Table.Name);

            // A connection is added as the table's add does.
            var module = UserProject.Node.GetNodeOperator(UserProject.Station.GetMasterNodeId(stationId)).GetMainModuleBase();
            Assert.NotNull(module.FieldBus.HardwareConfiguration.DataExchangeBehavior.AddModbusDataExchangeInfo(page.Table.Id, 1, DeviceType.AS300, DeviceType.AS300));
            return (stationId, module, page);
        }

        [Fact]
        public void ConnectionAddedAndSetOnTheDataExchangePageIsHeldByTheModule()
        {
            using (var program = NewProject())
            {
                program.Do(() =>
                {
                    var (_, module, page) = OpenTablePage(program.Form);
                    var grid = Descendants(page).OfType<DataGridView>().Single();
                    // The grid's row is the connection; Mono's grid writes bound cells by column position
                    // (a type clash here), so the row's item is set as the cell's editor would.
                    ((SolsaVel.Network.DeviceBase.IDdfDataExchangeInfo)Assert.Single(grid.Rows.Cast<DataGridViewRow>()).DataBoundItem).SlaveAddress = 5u;
                    var connection = module.FieldBus.HardwareConfiguration.DataExchangeBehavior.ModbusDataExchangeList.Single().DdfDataExchangeInfoList.Single();
                    Assert.Equal(5u, connection.SlaveAddress);
                    Assert.Equal(2, connection.Rows.Count);
                });
            }
        }

        /// <summary>
        /// The check the form runs before a download: a table that scans automatically in block mode
        /// refuses an enabled connection that reads and writes nothing (older firmware stops on it).
        /// </summary>
        [Fact]
        public void AnEnabledEmptyConnectionOfAnAutoScanningBlockTableFailsTheDownloadCheck()
        {
            using (var program = NewProject())
            {
                program.Do(() =>
                {
                    var (stationId, _, page) = OpenTablePage(program.Form);
                    var connection = page.Table.DdfDataExchangeInfoList.Single();
                    Assert.True(UserProject.Station.CompileDataExchangeTable(stationId).Result);

                    page.Table.DataExchangeMode = SolsaVel.Define.Enum.DataExchangeMode.BlockMode;
                    page.Table.AutoScanFirstTime = true;
                    connection.IsEnabled = true;
                    connection.Rows[0].Quantity = 0;
                    connection.Rows[1].Quantity = 0;
                    var result = UserProject.Station.CompileDataExchangeTable(stationId);
                    Assert.False(result.Result);
                    Assert.StartsWith("CPU: ", result.ErrorMessage);
                });
            }
        }
    }
}
