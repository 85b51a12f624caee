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
using Obledex.Diagram.Shared;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The program's new-project prompt (a project named, a controller picked) opens the AS device view with
    /// its edit area, whose diagnosis page is hidden offline and kept among the pages.
    /// </summary>
    public class HwConfigEditAreaTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "HwConfigEditAreaTests", Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        private static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control) =>
            control.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Descendants(x)));

        /// <summary>The program started, a new project of the controller made through its start's prompt.</summary>
        private MainFormLoop NewProject(int cpu)
        {
            MainFormLoop.AsANewProcess();
            var program = new MainFormLoop();
            program.NewProject("Demo", Directory.CreateDirectory(Path.Combine(folder, "Demo")).FullName, cpu);
            return program;
        }

        [Fact]
        public void NewProjectOpensTheAsDeviceViewWithItsEditAreaPages()
        {
            int cpu = AsDescriptionFiles.Install(Path.Combine(folder, "ddf"), "0x3208", "AS332T", "CPU");
            using (var program = NewProject(cpu))
            {
                program.Do(() =>
                {
                    var view = Assert.IsType<UserControl_AS_DeviceView>(program.Form.DiagramControlManager.GetActiveDiagramView());
                    var protocol = Descendants(Field<Control>(view, "_userControl_EditArea")).OfType<UserControl_Protocol_HWCONFIG_AS>().Single();
                    // The diagnosis page is hidden offline and stays among the pages (shown again online).
                    var settings = Field<XtraTabControl>(protocol, "SettingTabControl");
                    var diagnosis = settings.TabPages.Cast<XtraTabPage>().Single(x => x.Controls.Contains(Field<Control>(protocol, "_ucDdfDiagnosis")));
                    Assert.False(diagnosis.PageVisible);
                });
            }
        }

        /// <summary>The general page of the CPU shows its parameter group (from the DDF) as rows that set the module's parameters.</summary>
        [Fact]
        public void ModuleParameterIsSetThroughTheGeneralPage()
        {
            int cpu = AsDescriptionFiles.Install(Path.Combine(folder, "ddf"), "0x320A", "AS324MT", "CPU", groups: @"<Group><Group-1 Name=""Basic"" ParamNo=""4"" /></Group>");
            using (var program = NewProject(cpu))
            {
                program.Do(() =>
                {
                    var stationId = UserProject.Station.GetAllStationId().Single();
                    var view = Assert.IsType<UserControl_AS_DeviceView>(program.Form.DiagramControlManager.GetActiveDiagramView());
                    var protocol = Descendants(Field<Control>(view, "_userControl_EditArea")).OfType<UserControl_Protocol_HWCONFIG_AS>().Single();
                    var general = Field<Control>(protocol, "_ucDdfGeneral");
                    var page = Assert.Single(Field<System.Collections.IEnumerable>(general, "_parameterPages").Cast<Control>());
                    var rows = (System.Collections.IEnumerable)Field<object>(page, "_viewController").GetType().GetProperty("ViewModelList").GetValue(Field<object>(page, "_viewController"));
                    var row = Assert.Single(rows.Cast<SolsaVel.ViewModel.VM_ParameterSetting>());
                    // The row edits the module's parameter as the page's cell editor writes it.
                    Assert.Equal("0", row.SetValue.ToString());
                    row.SetValue = "2";
                    Assert.Equal("2", row.SetValue.ToString());
                    var module = UserProject.Node.GetNodeOperator(UserProject.Station.GetMasterNodeId(stationId)).GetMainModuleBase();
                    Assert.Equal("0002", module.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Single(x => x.Param_N == 4).Value);
                });
            }
        }
    }
}
