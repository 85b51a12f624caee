using System;
using System.IO;
using System.Linq;
using FileManager;
using Xunit;

namespace DescriptionFile.Tests
{
    /// <summary>
    /// Drives FileManager's form the way its welcome state does: EDS and ESI files installed, read
    /// back from the database into the removal list, and the last one uninstalled.
    /// </summary>
    public class FileManagerTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "FileManager." + Guid.NewGuid().ToString("N"));

        public FileManagerTests()
        {
            Environment.SetEnvironmentVariable("ProgramData", Path.Combine(root, "ProgramData"));
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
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
            };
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
                ListRemovable(form, FileManagerEnum.FileType.ESI);
                Assert.DoesNotContain("IO-Slave (IO Slave 16DI)", ListedNames(form));
                ListRemovable(form, FileManagerEnum.FileType.EDS);
                Assert.Contains("Adapter", ListedNames(form));
            }
        }
    }
}
