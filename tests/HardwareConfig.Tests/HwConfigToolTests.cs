using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using HWCONFIG;
using HWCONFIG.Project;
using HWCONFIG.View.MainUI;
using SolsaVel.Common.Interface.Plugin;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>A plug-in as the configurator finds them in a Plugins subfolder: its dialog is a window of its name.</summary>
    public class SamplePlugin : IPlugin
    {
        public string Guid => "5a0c1f7e-0000-4000-8000-000000000001";
        public string Name => "SamplePlugin";
        public Image Icon => null;
        public DialogResult ShowDialog(IWin32Window owner)
        {
            using (var form = new Form { Text = Name })
                return form.ShowDialog(owner);
        }
    }

    /// <summary>
    /// The tools the configurator's ribbon reaches, from the program started on its own loop: each item is
    /// clicked, and the window it opens is awaited and closed.
    /// </summary>
    public class HwConfigToolTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "HwConfigToolTests", Guid.NewGuid().ToString("N"));
        private readonly string cwd = Environment.CurrentDirectory;

        public void Dispose()
        {
            Environment.CurrentDirectory = cwd;
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>The program started with no project open, its start's new-project prompt closed unanswered.</summary>
        internal static MainFormLoop Started()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "HardwareConfigTests", Guid.NewGuid().ToString("N"), "ProgramData"));
            UserProject.Station.ClearAll(); // as a new process starts: an earlier test may have left a project open
            UserProject.ResetNameAndDirectory();
            var program = new MainFormLoop();
            program.Do(program.WaitFor(x => x is Form_NewProject).Close);
            program.WaitIdle();
            return program;
        }

        [Fact]
        public void PluginsOfThePluginsFolderJoinTheRibbonAndAnEmptyFolderLoadsNone()
        {
            Directory.CreateDirectory(Path.Combine(folder, "Plugins", "Sample"));
            Directory.CreateDirectory(Path.Combine(folder, "ProjectFile", "Empty"));
            File.Copy(typeof(SamplePlugin).Assembly.Location, Path.Combine(folder, "Plugins", "Sample", "Sample.dll"));
            Environment.CurrentDirectory = folder;

            using (var program = Started())
            {
                program.Click("SamplePlugin");
                var dialog = program.WaitFor(x => x.Text == "SamplePlugin");
                Assert.Same(program.Form, program.Do(() => dialog.Owner));
                program.Do(dialog.Close);
                program.WaitIdle();
                // One item for the one plug-in; the empty folder of ProjectFile adds none.
                Assert.Single(program.Do(() => program.Form.Controls.OfType<DevExpress.XtraBars.Ribbon.RibbonControl>().Single().Pages
                    .SelectMany(page => page.Groups).SelectMany(group => group.ItemLinks.Cast<DevExpress.XtraBars.BarItemLink>())
                    .Where(link => link.Item.Caption == "SamplePlugin").ToArray()));
            }
        }

        [Fact]
        public void EnvironmentSettingsOpen()
        {
            using (var program = Started())
            {
                program.Click("Environment Settings");
                program.Do(program.WaitFor(x => x.GetType().Name == "Form_EnvironmentSettings").Close);
                program.WaitIdle();
            }
        }

        [Fact]
        public void DeviceFileManagerOpensFromTheRibbonInTheSameProcess()
        {
            // The handler refuses only while more than one process of the entry assembly runs, so the
            // program is started as the entry assembly of a domain of its own (Main, as mono runs it).
            var domain = AppDomain.CreateDomain("HWCONFIG", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(ClickDevManagerOnceIdle);
                domain.ExecuteAssemblyByName(typeof(Form_Main).Assembly.FullName, new string[0]);
                Assert.Contains("FileManagerForm", (string[])domain.GetData("opened"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>Once the started form is idle (the new-project prompt closed), clicks the ribbon's device
        /// manager item, closes the manager (answering Yes to its close question) and the program.</summary>
        private static void ClickDevManagerOnceIdle()
        {
            EventHandler idle = null;
            idle = (s, e) =>
            {
                var form = Application.OpenForms.OfType<Form_Main>().FirstOrDefault();
                if (form == null || !form.Visible)
                    return;
                var prompts = Application.OpenForms.Cast<Form>().Where(x => x != form && x.Visible).ToList();
                if (prompts.Any())
                {
                    prompts.ForEach(x => x.Close());
                    return;
                }
                Application.Idle -= idle;
                var opened = new System.Collections.Generic.List<string>();
                using (var timer = new Timer { Interval = 100 })
                {
                    timer.Tick += (a, b) =>
                    {
                        var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(x => x != form && x.Visible);
                        if (dialog?.GetType().Name == "MessageBoxForm")
                            dialog.DialogResult = DialogResult.Yes;
                        else if (dialog != null)
                        {
                            opened.Add(dialog.GetType().Name);
                            // Posted: the manager asks before it closes, and a timer does not tick
                            // again while its own handler waits in that question's loop.
                            dialog.BeginInvoke(new Action(dialog.Close));
                        }
                    };
                    timer.Start();
                    form.Controls.OfType<DevExpress.XtraBars.Ribbon.RibbonControl>().Single().Pages.SelectMany(page => page.Groups)
                        .SelectMany(group => group.ItemLinks.Cast<DevExpress.XtraBars.BarItemLink>()).Select(link => link.Item).First(item => item.Caption == "Device File Manager").PerformClick();
                }
                AppDomain.CurrentDomain.SetData("opened", opened.ToArray());
                form.Dispose();
                Application.ExitThread();
            };
            Application.Idle += idle;
        }

        [Fact]
        public void TheProgramsTheRibbonStartsLieWhereTheBuildPlacesThem()
        {
            // The IP manager, ping test and EnConfig buttons start these through ExternalExecute.
            foreach (var soft in new[] { SolsaVel.Common.Utility.ExternalExecute.Soft.IpManager, SolsaVel.Common.Utility.ExternalExecute.Soft.PingTester, SolsaVel.Common.Utility.ExternalExecute.Soft.EnConfig })
            {
                Assert.True(SolsaVel.Common.Utility.ExternalExecute.IsInstalled(soft), SolsaVel.Common.Utility.ExternalExecute.GetPath(soft));
            }
        }

        /// <summary>Clicks an item of the active device view's bar of tools for the focused module and waits for the window of that type it opens;
        /// closes it and what it brings up over it (the firmware update's error at reaching no controller at the new project's unset address), topmost first.</summary>
        private static void OpensFromTheDeviceView(MainFormLoop program, string item, string window)
        {
            var click = program.Do(() => MainFormLoop.MenuItem((Control)program.Form.DiagramControlManager.GetActiveDiagramView(), item));
            program.Form.BeginInvoke(new Action(click.PerformClick));
            program.WaitFor(x => x.GetType().FullName == window);
            for (int pass = 0; pass < 3; pass++, System.Threading.Thread.Sleep(1000))
                program.Do(() => Application.OpenForms.Cast<Form>().Where(x => x != program.Form && x.Visible).Reverse().ToList().ForEach(x => x.Close()));
            program.WaitIdle();
        }

        [Fact]
        public void LcWizardOpensOnALoadCellModuleFromTheDeviceView()
        {
            // The LC wizard serves a load cell module (module code 800), added from the product list and clicked in the device view.
            string root = Path.Combine(folder, "Line1");
            AsDescriptionFiles.Install(root, "0x0320", "AS02LC-A", "DI", @"<MachineCode><Module Code=""0x0320"" /></MachineCode>");
            int cpu = HwConfigProgramTests.Installed(root);
            using (var program = new MainFormLoop())
            {
                program.NewProject("Line1", root, cpu);
                program.AddFromProductList("AS02LC-A");
                program.Select<Obledex.Diagram.AS.DeviceView.DiagramContainer_Module_As>(x => x.GetModuleBase().FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdType == "AS02LC-A");
                OpensFromTheDeviceView(program, "LC Wizard", "SolsaVel.Tools.LCWizard.View.MainUI.MainForm");
                Assert.Empty(program.Errors);
            }
        }

        [Fact]
        public void FirmwareUpdateOpensOnAnAhControllerFromTheDeviceView()
        {
            // The firmware update takes the CPU's machine code of the AH controllers it serves; the new project's view has the CPU in focus.
            string root = Path.Combine(folder, "Line1");
            AhDescriptionFiles.InstallSet(root);
            int cpu = AhDescriptionFiles.Install(root, "0x00005A74", "AHCPU501-RS2", "CPU", AhDescriptionFiles.Backplanes + @"<MachineCode><Module Code=""E008"" /><CPU Code=""E008"" /></MachineCode>");
            HwConfigProgramTests.Installed(root);
            using (var program = new MainFormLoop())
            {
                program.NewProject("Line1", root, cpu);
                OpensFromTheDeviceView(program, "Firmware Update Tool", "FirmwareUpdateTool.Form_FirmwareUpdateTool");
                Assert.Empty(program.Errors);
            }
        }
    }
}
