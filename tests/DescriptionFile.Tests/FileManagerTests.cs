using System;
using System.IO;
using System.Linq;
using FileManager;
using Xunit;

namespace DescriptionFile.Tests
{
    /// <summary>
    /// Drives FileManager's form the way its welcome state does: EDS, ESI and IODD files installed, read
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
            };
            DescriptionFiles.WriteIoddStandardDefinitions(SolsaVel.Define.Project.ProjectInfo.DATA_PATH);
            using (var form = new FileManagerForm(new FileManagerInformation()))
            {
                foreach (var (fileType, fileName, text, deviceName) in files)
                {
                    DescriptionFiles.Write(Path.Combine(root, "files", fileName), text);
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
                ListRemovable(form, FileManagerEnum.FileType.IODD);
                Assert.DoesNotContain("Distance Sensor", ListedNames(form));
                ListRemovable(form, FileManagerEnum.FileType.EDS);
                Assert.Contains("Adapter", ListedNames(form));
            }
        }
    }
}
