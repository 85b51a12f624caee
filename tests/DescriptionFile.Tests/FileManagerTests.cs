using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FileManager;
using Xunit;

namespace DescriptionFile.Tests
{
    /// <summary>
    /// FileManager's wizard worked as its user works it: EDS and ESI files installed, listed for removal, and
    /// the ESI one removed.
    /// </summary>
    [Collection("ProgramData")]
    public class FileManagerTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "FileManager." + Guid.NewGuid().ToString("N"));

        public FileManagerTests()
        {
            Environment.SetEnvironmentVariable("ProgramData", Path.Combine(root, "ProgramData"));
        }

        public void Dispose()
        {
            // The data folder is fixed for the process by the first test that reads it, which may
            // be another class's; it is emptied so that no later test finds this one's files.
            foreach (var folder in new[] { root, SolsaVel.Define.Project.ProjectInfo.PROJECT_DATA_PATH }.Where(Directory.Exists))
            {
                Directory.Delete(folder, true);
            }
        }

        private static string[] ListedNames(FileManagerForm form)
        {
            return form.treeList1.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>()
                .SelectMany(node => new[] { node }.Concat(node.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>()
                    .SelectMany(child => new[] { child }.Concat(child.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>()))))
                .Select(node => ((ViewModuleBase)form.treeList1.GetDataRecordByNode(node)).Name).ToArray();
        }

        private static void ListRemovable(FileManagerForm form, FileManagerEnum.FileType fileType)
        {
            form.SetFileOperator(fileType);
            form.FileOperator.UpdateProgress = value => { };
            form.FileOperator.CreateRemoveTreeList(form.treeList1, form.ModuleInUsedList, out _);
        }

        /// <summary>Runs the action on the form's own thread and waits for it.</summary>
        private static T OnForm<T>(FileManagerForm form, Func<T> action) => (T)form.Invoke(action);

        private static void Until(Func<bool> condition, [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            var end = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out waiting at line " + line);
                System.Threading.Thread.Sleep(50);
            }
        }

        /// <summary>Clicks the form's button or radio choice that shows the text, without waiting for what it opens.</summary>
        private static void Press(FileManagerForm form, string text)
        {
            form.BeginInvoke(new Action(() =>
            {
                var control = Descendants(form).OfType<ButtonBase>().Single(candidate => candidate.Visible && candidate.Enabled && candidate.Text == text);
                if (control is RadioButton choice)
                {
                    choice.PerformClick();
                }
                else
                {
                    ((Button)control).PerformClick();
                }
            }));
            OnForm(form, () => true);
        }

        /// <summary>Browse... on the file page, answered with the file's path in the file name box of the dialog.</summary>
        private static void ChooseFile(FileManagerForm form, string path)
        {
            Press(form, "Browse...");
            Form dialog = null;
            Until(() => (dialog = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(f => f != form && f.Visible)) != null);
            dialog.Invoke(new Action(() =>
            {
                Descendants(dialog).OfType<ComboBox>().First(box => box.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                ((Button)dialog.AcceptButton).PerformClick();
            }));
            Until(() => OnForm(form, () => form.textEdit_file.Text) == "\"" + Path.GetFileName(path) + "\"");
        }

        /// <summary>From the welcome page: the action and the file type chosen, Next to the page that lists the files.</summary>
        private static void Start(FileManagerForm form, string action, string fileType)
        {
            Press(form, action);
            Press(form, "Next >");
            Press(form, fileType);
            Press(form, "Next >");
        }

        [Fact]
        public void Files_AreInstalledListedAndUninstalled()
        {
            string eds = Path.Combine(root, "files", "adapter.eds"), esi = Path.Combine(root, "files", "slave.xml");
            DescriptionFiles.Write(eds, DescriptionFiles.Eds);
            DescriptionFiles.Write(esi, DescriptionFiles.Esi);
            FileManagerForm form = null;
            var thread = new System.Threading.Thread(() =>
            {
                form = new FileManagerForm(new FileManagerInformation());
                Application.Run(form);
            });
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
            Until(() => form != null && form.IsHandleCreated && OnForm(form, () => form.Visible));

            foreach (var (fileType, path, deviceName) in new[] { ("Electronic Data Sheet (EDS)", eds, "Adapter"), ("EtherCAT Slave Information (ESI)", esi, "IO-Slave (IO Slave 16DI)") })
            {
                Start(form, "Install description files", fileType);
                ChooseFile(form, path);
                Press(form, "Next >");
                Until(() => OnForm(form, () => form.treeList1.Visible && ListedNames(form).Contains(deviceName)));
                Press(form, "Next >");
                Until(() => OnForm(form, () => form.wizardPage_Completion.Visible));
                Assert.Equal("The File Manager has finished.", OnForm(form, () => form.wizardPage_Completion.FinishText));
                Press(form, "Back to Menu");
            }

            Start(form, "Remove description files", "Electronic Data Sheet (EDS)");
            Until(() => OnForm(form, () => form.treeList1.Visible && ListedNames(form).Contains("Adapter")));
            Press(form, "< Back");
            Press(form, "EtherCAT Slave Information (ESI)");
            Press(form, "Next >");
            Until(() => OnForm(form, () => form.treeList1.Visible && ListedNames(form).Contains("IO-Slave (IO Slave 16DI)")));
            Press(form, "Next >");
            Until(() => OnForm(form, () => form.wizardPage_Completion.Visible));
            Press(form, "Finish");
            Assert.True(thread.Join(30000));

            Assert.Empty(SolsaVel.DescriptionFile.Manager.DiaReader.GetDiaDeviceIdListByFileTypeCode(SolsaVel.Define.Enum.FileTypeCode.ESI));
            Assert.NotEmpty(SolsaVel.DescriptionFile.Manager.DiaReader.GetDiaDeviceIdListByFileTypeCode(SolsaVel.Define.Enum.FileTypeCode.EDS));
        }

        /// <summary>
        /// Clicks the button with the given text in the next modal dialog (message box or folder browser) that opens.
        /// </summary>
        private static void Answer(string buttonText)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                var button = Application.OpenForms.Cast<Form>().Where(form => form.Modal)
                    .SelectMany(form => Descendants(form)).OfType<Button>()
                    .FirstOrDefault(candidate => candidate.Text.Replace("&", "") == buttonText);
                if (button != null)
                {
                    timer.Dispose();
                    button.PerformClick();
                }
            };
            timer.Start();
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        private static void Click(FileManagerForm form, string handler)
        {
            typeof(FileManagerForm).GetMethod(handler, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(form, new object[] { form, EventArgs.Empty });
        }

        [Fact]
        public void Folder_IsInstalled_ThenResetToEmptyAndToDefault()
        {
            var folder = Path.Combine(root, "folder");
            DescriptionFiles.Write(Path.Combine(folder, "sub", "adapter.eds"), DescriptionFiles.Eds);
            DescriptionFiles.Write(Path.Combine(folder, "notes.txt"), "not a description file");
            var defaultData = Path.Combine(Application.StartupPath, "Data");
            using (var form = new FileManagerForm(new FileManagerInformation()))
            {
                form.SetFileOperator(FileManagerEnum.FileType.EDS);
                form.FileOperator.UpdateProgress = value => { };
                // The dialog opens at the folder chosen last time, and OK takes it.
                var settings = typeof(FileManagerForm).Assembly.GetType("FileManager.Properties.Settings");
                settings.GetProperty("EDS_FOLDER_PATH").SetValue(settings.GetProperty("Default").GetValue(null), folder);
                Answer("OK");
                Assert.Equal(folder, form.FileOperator.BrowseFolder_Click(new Ookii.Dialogs.WinForms.VistaFolderBrowserDialog()));
                Assert.Equal(new[] { Path.Combine(folder, "sub", "adapter.eds") }, form.FileOperator.FileList);
                form.FileOperator.CreateInstallTreeList(form.treeList1, form.ModuleInUsedList, out _);
                Assert.True(form.FileOperator.Install(form.IsNeedToUpdateProductList, form.ReloadModuleList).Result);
                var saved = File.ReadAllText(SolsaVel.Define.Project.ProjectInfo.DATABASE_PATH);

                Answer("Yes");
                Click(form, "SimpleButton_ResetToEmpty_Click");
                ListRemovable(form, FileManagerEnum.FileType.EDS);
                Assert.DoesNotContain("Adapter", ListedNames(form));

                // The default data is the database saved while the adapter was installed.
                DescriptionFiles.Write(Path.Combine(defaultData, "HWCONFIG.json"), saved);
                try
                {
                    Answer("Yes");
                    Click(form, "SimpleButton_ResetToDefault_Click");
                }
                finally
                {
                    Directory.Delete(defaultData, true);
                }
                Assert.Equal(saved, File.ReadAllText(SolsaVel.Define.Project.ProjectInfo.DATABASE_PATH));
            }
        }
}
}
