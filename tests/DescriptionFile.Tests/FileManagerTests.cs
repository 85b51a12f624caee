using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FileManager;
using Xunit;

namespace DescriptionFile.Tests
{
    /// <summary>
    /// Drives FileManager's form the way its welcome state does: EDS, ESI, IODD and DDF files installed, read
    /// back from the database into the removal list, and the last one uninstalled.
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

        [Fact]
        public void Files_AreInstalledListedAndUninstalled()
        {
            var files = new[]
            {
                (FileManagerEnum.FileType.EDS, "adapter.eds", DescriptionFiles.Eds, "Adapter"),
                (FileManagerEnum.FileType.ESI, "slave.xml", DescriptionFiles.Esi, "IO-Slave (IO Slave 16DI)"),
                (FileManagerEnum.FileType.IODD, "sensor.xml", DescriptionFiles.Iodd, "Distance Sensor"),
                (FileManagerEnum.FileType.DDF, "00011601.ddf", DescriptionFiles.Ddf, "AS16AP-T"),
            };
            DescriptionFiles.WriteIoddStandardDefinitions(SolsaVel.Define.Project.ProjectInfo.DATA_PATH);
            using (var form = new FileManagerForm(new FileManagerInformation()))
            {
                foreach (var (fileType, fileName, text, deviceName) in files)
                {
                    if (fileType == FileManagerEnum.FileType.DDF)
                    {
                        DescriptionFiles.WriteDdf(Path.Combine(root, "files", fileName), text);
                    }
                    else
                    {
                        DescriptionFiles.Write(Path.Combine(root, "files", fileName), text);
                    }
                    form.SetFileOperator(fileType);
                    form.FileOperator.UpdateProgress = value => { };
                    form.FileOperator.FileList.Add(Path.Combine(root, "files", fileName));
                    form.FileOperator.CreateInstallTreeList(form.treeList1, form.ModuleInUsedList, out _);
                    Assert.Contains(deviceName, ListedNames(form));
                    Assert.True(form.FileOperator.Install(form.IsNeedToUpdateProductList, form.ReloadModuleList).Result, fileName);

                    ListRemovable(form, fileType);
                    Assert.Contains(deviceName, ListedNames(form));
                }

                form.FileOperator.Uninstall(form.IsNeedToUpdateProductList);
                ListRemovable(form, FileManagerEnum.FileType.DDF);
                Assert.DoesNotContain("AS16AP-T", ListedNames(form));
                ListRemovable(form, FileManagerEnum.FileType.EDS);
                Assert.Contains("Adapter", ListedNames(form));
            }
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
