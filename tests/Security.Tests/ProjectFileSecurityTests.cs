using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Security.UI.ViewModels;
using PelreLin.DranoVel.Security.Zip;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// What the shell (182) asks of the security part for project files: the `.export` file is
    /// written with a password and read back through the password dialog; the project backup
    /// (`.diabak`) archives the project folder without older backups and opens again.
    /// </summary>
    public class ProjectFileSecurityTests
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "ProjectFileSecurityTests", Guid.NewGuid().ToString("N"));

        // The import command's password callback: each call shows the dialog once more; OK hands
        // the typed password back, Cancel an empty one (which ends the attempts).
        private static Func<string> Dialog(Queue<string> typed, List<PasswordDialogViewModel> shown)
        {
            return () =>
            {
                var dialog = new PasswordDialogViewModel();
                bool closed = false;
                dialog.Closed = () => closed = true;
                shown.Add(dialog);
                string answer = typed.Dequeue();
                if (answer == null)
                {
                    dialog.Cancel();
                    return "";
                }
                dialog.Password = answer;
                dialog.Ok();
                return closed ? dialog.Password : "";
            };
        }

        [Fact]
        public void AnExportedFileOpensWithItsPasswordOnly()
        {
            Directory.CreateDirectory(root);
            string path = Path.Combine(root, "Conveyor.export");
            var exported = new XDocument(new XElement("Export", new XElement("POU", new XAttribute("Name", "Main"))));
            Assert.True(CryptionService.EncryptXml(exported, path, "abcd1234"));
            Assert.DoesNotContain("Main", File.ReadAllText(path));

            var shown = new List<PasswordDialogViewModel>();
            XDocument imported = CryptionService.DecryptXml(path, Dialog(new Queue<string>(new[] { "wrong123", "abcd1234" }), shown));

            Assert.Equal("Main", imported.Root.Element("POU").Attribute("Name").Value);
            Assert.Equal(2, shown.Count);

            // A cancelled dialog ends the import with no document.
            shown.Clear();
            Assert.Null(CryptionService.DecryptXml(path, Dialog(new Queue<string>(new[] { "wrong123", null }), shown)));
            Assert.Equal(2, shown.Count);
        }

        // Opening a protected project's editor (the export command's CheckPassword, 145's view
        // managers): the dialog checks the typed password against the project's and stays open
        // on a wrong one.
        [Fact]
        public void AProtectedProjectOpensWithItsPasswordOnly()
        {
            var security = new PelreLin.DranoVel.Security.Models.PlcSecurityData { HasProjectPassword = true, ProjectPassword = "abcd1234" };
            var dialog = new PasswordDialogViewModel { ValidatePassword = pw => pw.CompareTo(security.ProjectPassword) == 0 };
            bool closed = false;
            dialog.Closed = () => closed = true;

            dialog.Password = "abc";
            dialog.Ok();
            Assert.Equal("4 - 16", dialog.Message);
            dialog.Password = "abcd1235";
            dialog.Ok();
            Assert.Equal("SEC_PasswordError", dialog.Message);
            Assert.False(closed);

            dialog.Password = "abcd1234";
            dialog.Ok();
            Assert.True(closed);
        }

        [Fact]
        public void TheBackupHoldsTheProjectFolderButNoOlderBackups()
        {
            // The project folder as the shell saves it, with a backup of an earlier save.
            string folder = Path.Combine(root, "Line1");
            Directory.CreateDirectory(Path.Combine(folder, "PLC1"));
            File.WriteAllText(Path.Combine(folder, "Line1.diade"), "<Application />");
            File.WriteAllText(Path.Combine(folder, "PLC1", "PLC1.xml"), "device");
            File.WriteAllText(Path.Combine(folder, "Line1_2024-1-2-10-00-00.diabak"), "older backup");

            // The shell's OnBackup.
            ZipConfig zipConfig = ZipService.CreateZipConfig();
            zipConfig.ZipName = Path.Combine(folder, "Line1_2024-1-3-10-00-00.diabak");
            zipConfig.Selection = folder;
            zipConfig.ExcludeFiles = ".diabak";
            ZipService.Zip(zipConfig);

            // Opening the backup: the shell's UnZipProject, into a folder named after the project.
            UnzipConfig unzipConfig = ZipService.CreateUnzipConfig();
            unzipConfig.ExtractLocation = Path.Combine(root, "Restored", "Line1");
            unzipConfig.SelectFile = zipConfig.ZipName;
            ZipService.UnzipOnce(unzipConfig);

            string[] restored = Directory.GetFiles(unzipConfig.ExtractLocation, "*", SearchOption.AllDirectories)
                .Select(x => x.Substring(unzipConfig.ExtractLocation.Length + 1).Replace('\\', '/')).OrderBy(x => x).ToArray();
            Assert.Equal(new[] { "Line1.diade", "PLC1/PLC1.xml" }, restored);
            Assert.Equal("device", File.ReadAllText(Path.Combine(unzipConfig.ExtractLocation, "PLC1", "PLC1.xml")));
        }
    }
}
