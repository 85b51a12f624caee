using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HWCONFIG;
using HWCONFIG.Project;
using SolsaVel.Define.Enum;
using Xunit;

namespace HardwareConfig.Tests
{
    public class HwConfigProgramTests
    {
        // The program's start with no arguments builds the main form without a project; a new
        // project is named and saved as a .hwc, then opened back; a file that is not a project is refused.
        [Fact]
        public void StartNewSaveAndOpenHwcProject()
        {
            string root = Path.Combine(Path.GetTempPath(), "hwc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            try
            {
                AppStartupMethod mode = Program.ReadStartupType(new string[0]);
                Assert.Equal(AppStartupMethod.NO_PROJECT_LOADED, mode);

                using (var form = new Form_Main(mode))
                {
                    UserProject.Station.ClearAll(); // the stations another test class left open
                    UserProject.SetNameAndDirectory("Demo", Path.Combine(root, "Demo"));
                    var saved = UserProject.Io.SaveToFile(false, () => { });
                    Assert.True(saved.Result, saved.ErrorMessage);

                    string hwc = Directory.GetFiles(root, "*" + UserProject.PROJECT_FILE_SUFFIX, SearchOption.AllDirectories).Single();
                    var loaded = UserProject.Io.LoadHwc(hwc, null, out string version);
                    Assert.True(loaded.Result, loaded.ErrorMessage);
                    Assert.Equal("Demo", UserProject.Name);

                    // A file that is not a project is refused and the open project stays.
                    string notAProject = Path.Combine(root, "Other" + UserProject.PROJECT_FILE_SUFFIX);
                    File.WriteAllText(notAProject, "not a project");
                    Assert.False(UserProject.Io.LoadHwc(notAProject, null, out _).Result);
                    Assert.Equal("Demo", UserProject.Name);
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        /// <summary>A new project of one AS controller (the description file that its saved .ini needs), made as the form's new-project prompt makes it.</summary>
        private static void New(Form_Main form, string root) =>
            typeof(Form_Main).GetMethod("CreateNewProjectWithDeviceId", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { "Demo", Path.Combine(root, "Demo"), StationProjectTests.InstallCpu(Directory.CreateDirectory(root).FullName, StationProjectTests.CpuDdf), true });

        private static void Click(Form_Main form, string handler) =>
            typeof(Form_Main).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, null });

        // Save-as from the ribbon: the name typed in the save dialog becomes a new folder beside the
        // project's, holding the project under that name, and the form goes on with that project.
        [Fact]
        public void SaveAsPutsTheProjectInANewFolderOfTheChosenName()
        {
            string root = Path.Combine(Path.GetTempPath(), "hwc-" + Guid.NewGuid().ToString("N"));
            try
            {
                using (var form = HwConfigToolTests.Start())
                using (var timer = new Timer { Interval = 100 })
                {
                    New(form, root);
                    timer.Tick += (s, e) =>
                    {
                        var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(x => x != form && x.Visible);
                        if (dialog?.GetType().Name != "DialogForm") // not Mono's save dialog: the new-project prompt the start posts
                        {
                            dialog?.Close();
                            return;
                        }
                        dialog.Controls.OfType<ComboBox>().Single(x => x.Text == "Demo").Text = "Line2";
                        ((Button)dialog.AcceptButton).PerformClick();
                    };
                    timer.Start();
                    Click(form, "BarButtonSaveAsFile_ItemClick");

                    Assert.True(File.Exists(Path.Combine(root, "Line2", "Line2" + UserProject.PROJECT_FILE_SUFFIX)));
                    Assert.Equal("Line2", UserProject.Name);
                    Assert.Equal(Path.Combine(root, "Line2"), UserProject.RootDirectory);
                    Assert.False(UserProject.State.NeedToSaveProject());
                }
            }
            finally
            {
                Directory.Delete(root, true);
                // Mono's file dialogs open next in the folder this one closed in (kept in ~/.mono/mwf_config when the
                // process ends), and refuse a typed path while that folder is missing: point them at one that stays.
                typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig").GetMethod("SetValue", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { "FileDialog", "LastFolder", Path.GetTempPath() });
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
                using (var form = HwConfigToolTests.Start())
                {
                    New(form, root);
                    Click(form, "BarButtonExit_ItemClick");
                    Assert.Equal(1, answer.Asked);
                    Assert.False(form.IsDisposed);

                    answer.Result = DialogResult.Yes;
                    Click(form, "BarButtonExit_ItemClick");
                    Assert.Equal(2, answer.Asked);
                    Assert.True(form.IsDisposed);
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
