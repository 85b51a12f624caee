using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HWCONFIG;
using SolsaVel.Common.Interface.Plugin;
using SolsaVel.Define.Enum;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>A plug-in as the configurator finds them in a Plugins subfolder.</summary>
    public class SamplePlugin : IPlugin
    {
        public static int Shown;
        public string Guid => "5a0c1f7e-0000-4000-8000-000000000001";
        public string Name => "SamplePlugin";
        public Image Icon => null;
        public DialogResult ShowDialog(IWin32Window owner) { Shown++; return DialogResult.OK; }
    }

    /// <summary>
    /// The tools the configurator's ribbon reaches: each handler is run as a click runs it, and the
    /// window it opens is found and closed.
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

        /// <summary>The main form as Show loads it (Show itself blocks under Xvfb).</summary>
        internal static Form_Main Start()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "HardwareConfigTests", Guid.NewGuid().ToString("N"), "ProgramData"));
            var form = new Form_Main(AppStartupMethod.NO_PROJECT_LOADED);
            // No project is open at this start (an earlier test may have left one in the program's state).
            HWCONFIG.Project.UserProject.Station.ClearAll();
            HWCONFIG.Project.UserProject.ResetNameAndDirectory();
            _ = form.Handle;
            Invoke(form, "MainForm_Load", form, EventArgs.Empty);
            return form;
        }

        private static object Invoke(Form_Main form, string method, params object[] args) =>
            typeof(Form_Main).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);

        /// <summary>Runs a ribbon handler and gives the names of the windows it opened (each closed at
        /// once; the new-project prompt the start posts comes up in the first one's loop).</summary>
        private static string[] Opens(Form_Main form, string handler) => Opens(form, () => Invoke(form, handler, null, null));

        private static string[] Opens(Form_Main form, Action click)
        {
            var opened = new System.Collections.Generic.List<string>();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(x => x != form && x.Visible);
                    if (dialog != null)
                    {
                        opened.Add(dialog.GetType().Name);
                        dialog.Close();
                    }
                };
                timer.Start();
                click();
            }
            return opened.ToArray();
        }

        [Fact]
        public void PluginsOfThePluginsFolderJoinTheRibbonAndAnEmptyFolderLoadsNone()
        {
            Directory.CreateDirectory(Path.Combine(folder, "Plugins", "Sample"));
            Directory.CreateDirectory(Path.Combine(folder, "ProjectFile", "Empty"));
            File.Copy(typeof(SamplePlugin).Assembly.Location, Path.Combine(folder, "Plugins", "Sample", "Sample.dll"));
            Environment.CurrentDirectory = folder;

            using (var form = new Form_Main(AppStartupMethod.NO_PROJECT_LOADED))
            {
                var plugins = (System.Collections.IDictionary)typeof(Form_Main).GetField("_Plugins", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Assert.Equal(new[] { "SamplePlugin" }, plugins.Keys.Cast<string>());

                int shown = SamplePlugin.Shown;
                var button = new DevExpress.XtraBars.BarButtonItem { Name = "SamplePlugin" };
                Invoke(form, "Plugin_ItemClick", button, new DevExpress.XtraBars.ItemClickEventArgs(button, null));
                Assert.Equal(shown + 1, SamplePlugin.Shown);
            }
        }

        [Fact]
        public void EnvironmentSettingsOpen()
        {
            using (var form = Start())
            {
                Assert.Contains("Form_EnvironmentSettings", Opens(form, "BarButtonEnvironmentSetting_ItemClick"));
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

        /// <summary>Once the started form is idle (the new-project prompt closed), clicks the device
        /// manager button, closes the manager (answering Yes to its close question) and the program.</summary>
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
                    Invoke(form, "BarButtonDevManager_ItemClick", null, null);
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

        [Fact]
        public void FirmwareUpdateAndLcWizardOpenOnAController()
        {
            // The firmware update takes the CPU's machine code (its product code) of the CPUs it serves.
            string folder = Path.Combine(this.folder, "ddf");
            using (var form = Start())
            {
                int cpu = AsDescriptionFiles.Install(folder, "0xE008", "AS332P", "CPU", @"<MachineCode><Module Code=""0x10"" /><CPU Code=""0xE008"" /></MachineCode>");
                HWCONFIG.Project.UserProject.SetNameAndDirectory("Demo", Path.Combine(this.folder, "Demo"));
                var stationId = HWCONFIG.Project.UserProject.Station.AddStation(cpu);
                var nodeId = HWCONFIG.Project.UserProject.Station.GetMasterNodeId(stationId);
                var op = HWCONFIG.Project.UserProject.Node.GetNodeOperator(nodeId);
                var focus = new SolsaVel.ProjectFile.V0008.BuildingBlock { NodeId = nodeId, RackId = op.GetRackIdByRackIndex(0), ModuleId = op.GetMainModuleBase().Id, SlotIndex = 0 };
                ((SolsaVel.Common.Communication.ConnectorSource.CommgrConnectorSource)op.ConnectorSetting.DataSource).TargetIpAddressInfo.IpAddress = "127.0.0.1";
                var helper = (Obledex.Diagram.Shared.IExternalSoftwareHelper)typeof(Form_Main).GetField("_externalSoftwareHelper", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

                Assert.Contains("Form_FirmwareUpdateTool", Opens(form, () => helper.OpenFirmwareUpdateTool(focus)));
                // The LC wizard opens on a load cell module (module code 800).
                int lc = AsDescriptionFiles.Install(folder, "0x0320", "AS02LC-A", "DI", @"<MachineCode><Module Code=""0x0320"" /></MachineCode>");
                var asOp = Obledex.Diagram.Shared.Operator.GetNodeOperatorAS(op.NodeInfoShell);
                var added = asOp.AddModuleToTail(focus.RackId, lc, false);
                Assert.True(added.Result, added.ErrorMessage);
                var lcFocus = new SolsaVel.ProjectFile.V0008.BuildingBlock { NodeId = nodeId, RackId = focus.RackId, ModuleId = added.ReturnValue };
                Assert.Contains("MainForm", Opens(form, () => helper.OpenAsLcWizard(lcFocus)));
                HWCONFIG.Project.UserProject.Station.RemoveStation(stationId);
            }
        }
    }
}
