using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using Xunit;

namespace ShellDevice.Tests
{
    /// <summary>
    /// The device repository wizard (099), beneath its WPF pages: the import page's manager classifies
    /// the picked description files and installs the right ones, after which the device catalogue knows the model;
    /// a file not named after its product class and code is listed as wrong and not installed.
    /// </summary>
    public class DeviceRepositoryImportTests
    {
        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        private readonly string root = Path.Combine(Path.GetTempPath(), "DeviceRepositoryImportTests", Guid.NewGuid().ToString("N"));

        [Fact]
        public async Task APickedDescriptionFileIsInstalledIntoTheCatalogue()
        {
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            var events = new EventAggregator();
            IoC.GetInstance = (type, key) => type == typeof(ILanguageManager) ? languageManager : type == typeof(IEventAggregator) ? events : null;
            // A language chosen, as the shell does at its start: a drive's communication thread (of the other tests) takes its culture and fails on none.
            languageManager.ChangeLanguage("en-US", false);
            UIFrameworkManager.LanguageManager = languageManager;
            // The installed program's EtherNet/IP and CANopen index files, without entries.
            foreach (string index in new[] { EdsManager.GetEIPIndexPath(), EdsManager.GetCANIndexPath() })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(index));
                File.WriteAllText(index, "<ProdCatalog Version=\"1.0.0.0\" />");
            }
            // The catalogue as the installer leaves it: the drive module (product class 6) installed.
            string catalogue = DdfManager.GetDeviceXmlPath();
            Directory.CreateDirectory(Path.GetDirectoryName(catalogue));
            Assert.True(DdfManager.RefreshDeviceDbAndXml(catalogue, "1.0"));
            var xml = System.Xml.Linq.XDocument.Load(catalogue);
            xml.Root.SetAttributeValue("InstalledModule", 1 << 6);
            xml.Save(catalogue);
            Assert.True(DdfManager.RefreshDeviceDbAndXml(catalogue, "1.0"));
            Directory.CreateDirectory(root);
            // A description file is named after its product class and code.
            string file = Path.Combine(root, DdfManager.GetDdfName(PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode.Vfd, "0x00002351") + ".ddf");
            NewProjectDeviceTests.WriteDriveDdf(file, "0x00002351");
            // A file renamed by hand is refused.
            string renamed = Path.Combine(root, "Drive.ddf");
            NewProjectDeviceTests.WriteDriveDdf(renamed, "0x00002352");

            var import = new ImportManager(new FileManagerResource());
            // What the file page's picker hands the manager.
            typeof(ImportManager).GetProperty(nameof(ImportManager.SelectedFileNameList)).SetValue(import, new List<string> { file, renamed });
            await import.ClassifyFileAsync();
            Assert.Equal(new[] { "CORRECT", "ERR_ID" }, import.DeviceFileList.Select(d => d.DeviceStatus.ToString()));

            import.UploadFile();
            Assert.True(DdfManager.TryGetDevice("0006", "0x00002351", out _));
            Assert.False(DdfManager.TryGetDevice("0006", "0x00002352", out _));
        }
    }
}
