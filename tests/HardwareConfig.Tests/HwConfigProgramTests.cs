using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HWCONFIG;
using HWCONFIG.Project;
using HWCONFIG.View;
using HWCONFIG.View.MainUI;
using Obledex.Diagram.Base.DeviceView.ProductList;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Network.Structure;
using SolsaVel.Define.Enum;
using Xunit;

namespace HardwareConfig.Tests
{
    public class HwConfigProgramTests
    {
        // The job as its user does it, from the program's start: the new-project prompt that the start
        // brings up makes a project of an AS controller, two I/O modules are added from the device
        // view's product list (its menu's Add Multiple), Save on the ribbon writes the project, New closes it
        // (the new project's prompt closed unanswered), and Open brings back the controller with its two modules.
        [Fact]
        public void NewProjectWithTwoModulesSavedClosedAndOpenedAgain()
        {
            string root = Path.Combine(Path.GetTempPath(), "hwc-" + Guid.NewGuid().ToString("N"));
            // Modules of types and product codes that no other test installs (the run's description files are shared, and an earlier
            // install of a code or type without a module code, as the AS device view's tests make, would be the one the list adds).
            AsDescriptionFiles.Install(root, "0x00003283", "AS08AM10N", "DIO", @"<MachineCode><Module Code=""3283"" /></MachineCode>");
            AsDescriptionFiles.Install(root, "0x00003284", "AS08AN01T", "DIO", @"<MachineCode><Module Code=""3284"" /></MachineCode>");
            int cpu = Installed(root);
            string hwc = Path.Combine(root, "Line1" + UserProject.PROJECT_FILE_SUFFIX);
            try
            {
                using (var program = new MainFormLoop())
                {
                    program.NewProject("Line1", root, cpu);

                    program.AddFromProductList("AS08AM10N");
                    program.AddFromProductList("AS08AN01T");
                    Assert.Equal(new[] { "AS332T", "AS08AM10N", "AS08AN01T" }, Products());

                    program.Click("Save");
                    program.WaitIdle(() => File.Exists(hwc));
                    Assert.True(File.Exists(hwc));

                    program.Click("New");
                    program.Do(program.WaitFor(x => x is Form_NewProject).Close);
                    program.WaitIdle();
                    Assert.Empty(UserProject.Station.GetAllStationId());
                    Assert.Empty(program.Do(() => program.Form.DiagramControlManager.GetAllDiagramViews())); // the closed project's tab is gone

                    program.Click("Open");
                    var dialog = program.WaitFor(x => x.GetType().Name == "DialogForm"); // Mono's file dialog
                    program.Do(() =>
                    {
                        MainFormLoop.Descendants(dialog).OfType<ComboBox>().Single(x => x.DropDownStyle == ComboBoxStyle.DropDown).Text = hwc;
                        ((Button)dialog.AcceptButton).PerformClick();
                    });
                    program.WaitIdle(() => UserProject.Station.GetAllStationId().Any() && Products().Length == 3); // the load pumps the loop on its way
                    Assert.Equal("Line1", UserProject.Name);
                    Assert.Equal(new[] { "AS332T", "AS08AM10N", "AS08AN01T" }, Products());
                    Assert.Empty(program.Errors);
                }
            }
            finally
            {
                Directory.Delete(root, true);
                KeepFileDialogsInTemp();
            }
        }

        /// <summary>The product types on the rack of the project's one controller, in rack order.</summary>
        private static string[] Products()
        {
            var node = UserProject.Node.GetNodeOperator(UserProject.Station.GetMasterNodeId(UserProject.Station.GetAllStationId().Single()));
            return ((NodeInfoBase)node.NodeInfoShell).GetRackInfoList().First().GetModuleBaseList()
                .Select(x => x.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdType).ToArray();
        }

        /// <summary>Mono's file dialogs open next in the folder this one closed in (kept in ~/.mono/mwf_config when the
        /// process ends), and refuse a typed path while that folder is missing: they are pointed at one that stays.</summary>
        private static void KeepFileDialogsInTemp() =>
            typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig").GetMethod("SetValue", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { "FileDialog", "LastFolder", Path.GetTempPath() });

        /// <summary>Installs the AS controller (whose description file serves its saved .ini) for a program started with no project open.</summary>
        internal static int Installed(string root)
        {
            int cpu = StationProjectTests.InstallCpu(Directory.CreateDirectory(root).FullName, StationProjectTests.CpuDdf);
            MainFormLoop.AsANewProcess();
            return cpu;
        }

        // The start that an ISP project makes, with its project file, the project's folder and its .hwc: the configurator
        // opens standalone on the saved project, titled with its name, on the controller's device view with its modules.
        [Fact]
        public void StandaloneStartOpensTheProjectOnItsDeviceView()
        {
            string root = Path.Combine(Path.GetTempPath(), "hwc-" + Guid.NewGuid().ToString("N"));
            AsDescriptionFiles.Install(root, "0x00003283", "AS08AM10N", "DIO", @"<MachineCode><Module Code=""3283"" /></MachineCode>");
            AsDescriptionFiles.Install(root, "0x00003284", "AS08AN01T", "DIO", @"<MachineCode><Module Code=""3284"" /></MachineCode>");
            int cpu = Installed(root);
            string hwc = Path.Combine(root, "Line3" + UserProject.PROJECT_FILE_SUFFIX), isp = Path.Combine(root, "Line3.isp");
            try
            {
                using (var program = new MainFormLoop())
                {
                    program.NewProject("Line3", root, cpu);
                    program.AddFromProductList("AS08AM10N");
                    program.AddFromProductList("AS08AN01T");
                    program.Click("Save");
                    program.WaitIdle(() => File.Exists(hwc));
                }
                File.WriteAllText(isp, "[PRJ_DATA]\r\nLANG=ENG\r\nCPU=E005\r\n");
                MainFormLoop.AsANewProcess();

                using (var program = new MainFormLoop(isp, root, hwc))
                {
                    program.WaitIdle(() => program.Form.DiagramControlManager?.GetActiveDiagramView() != null);
                    Assert.Equal("Line3 - HWCONFIG", program.Do(() => program.Form.Text));
                    Assert.Equal(new[] { "AS08AM10N", "AS08AN01T", "AS332T" }, program.Drawn<Obledex.Diagram.AS.DeviceView.DiagramContainer_Module_As>()
                        .Select(x => x.GetModuleBase().FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdType).OrderBy(x => x));
                    Assert.Empty(program.Errors);
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        // Save-as from the ribbon: the name typed in the save dialog becomes a new folder beside the
        // project's, holding the project under that name, and the form goes on with that project.
        [Fact]
        public void SaveAsPutsTheProjectInANewFolderOfTheChosenName()
        {
            string root = Path.Combine(Path.GetTempPath(), "hwc-" + Guid.NewGuid().ToString("N"));
            try
            {
                int cpu = Installed(root);
                using (var program = new MainFormLoop())
                {
                    program.NewProject("Demo", Directory.CreateDirectory(Path.Combine(root, "Demo")).FullName, cpu);
                    program.Click("Save As");
                    var dialog = program.WaitFor(x => x.GetType().Name == "DialogForm"); // Mono's file dialog
                    program.Do(() =>
                    {
                        dialog.Controls.OfType<ComboBox>().Single(x => x.Text == "Demo").Text = "Line2";
                        ((Button)dialog.AcceptButton).PerformClick();
                    });
                    string hwc = Path.Combine(root, "Line2", "Line2" + UserProject.PROJECT_FILE_SUFFIX);
                    program.WaitIdle(() => File.Exists(hwc) && UserProject.Name == "Line2");

                    Assert.Equal(Path.Combine(root, "Line2"), UserProject.RootDirectory);
                    Assert.False(program.Do(() => UserProject.State.NeedToSaveProject()));
                }
            }
            finally
            {
                Directory.Delete(root, true);
                KeepFileDialogsInTemp();
            }
        }

        // The packet window, for developers: with developer mode switched on in About, the status bar's communication
        // item opens it on a thread of its own, and it tracks the communication at once (its switch offers Stop).
        [Fact]
        public void PacketWindowOpensFromTheStatusBarInDeveloperMode()
        {
            string root = Path.Combine(Path.GetTempPath(), "hwc-" + Guid.NewGuid().ToString("N"));
            try
            {
                Installed(root);
                using (var program = new MainFormLoop())
                {
                    program.Do(program.WaitFor(x => x is Form_NewProject).Close);
                    program.WaitIdle();
                    program.Click("About");
                    var about = program.WaitFor(x => x is Form_About);
                    program.Do(() => { about.Controls.OfType<CheckBox>().Single().Checked = true; about.Close(); });
                    program.WaitIdle();

                    program.Do(() => program.Form.Controls.OfType<DevExpress.XtraBars.Ribbon.RibbonStatusBar>().Single().ItemLinks.Cast<DevExpress.XtraBars.BarItemLink>()
                        .Select(link => link.Item).OfType<DevExpress.XtraBars.BarButtonGroup>().Single().ItemLinks.Cast<DevExpress.XtraBars.BarItemLink>().Single().Item.PerformClick());
                    var packet = program.WaitFor(x => x is HWCONFIG.View.ToolBar.Packet.Form_Packet);
                    Assert.Equal("Stop", (string)packet.Invoke(new Func<string>(() => MainFormLoop.Descendants(packet).OfType<DevExpress.XtraEditors.CheckButton>().Single().Text)));
                    packet.Invoke(new Action(packet.Close));
                    Assert.Empty(program.Errors);
                }
            }
            finally
            {
                SolsaVel.Define.Project.ProjectInfo.IsDeveloperMode = false;
                Directory.Delete(root, true);
            }
        }

        private class Answer : SolsaVel.Common.CustomUI.IMessageBoxProvider
        {
            public DialogResult Result;
            public int Asked;
            public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) { Asked++; return Result; }
        }

        // Exit from the ribbon with an unsaved project asks to save: Cancel keeps the form open, Yes
        // saves the project in its folder and closes the form.
        [Fact]
        public void ExitAsksToSaveAModifiedProject()
        {
            string root = Path.Combine(Path.GetTempPath(), "hwc-" + Guid.NewGuid().ToString("N"));
            var answer = new Answer { Result = DialogResult.Cancel };
            SolsaVel.Common.CustomUI.MyRestrictMessageBox.SetProvider(answer);
            try
            {
                int cpu = Installed(root);
                using (var program = new MainFormLoop())
                {
                    program.NewProject("Demo", Directory.CreateDirectory(Path.Combine(root, "Demo")).FullName, cpu);
                    program.Do(() => program.Item("Exit").PerformClick());
                    Assert.Equal(1, answer.Asked);
                    Assert.False(program.Do(() => program.Form.IsDisposed));

                    answer.Result = DialogResult.Yes;
                    program.Do(() => program.Item("Exit").PerformClick());
                    Assert.Equal(2, answer.Asked);
                    Assert.True(program.Ended);
                    Assert.True(File.Exists(Path.Combine(root, "Demo", "Demo" + UserProject.PROJECT_FILE_SUFFIX)));
                }
            }
            finally
            {
                SolsaVel.Common.CustomUI.MyRestrictMessageBox.SetProvider(null);
                Directory.Delete(root, true);
            }
        }
    }
}
