using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Caliburn.Micro;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.DranoVel.Common.DeviceRepository;
using PelreLin.DranoVel.Product.FileManager;
using Xunit;
using FileInfo = PelreLin.DranoVel.Product.FileManager.FileInfo;

namespace UIFramework.Tests
{
    /// <summary>
    /// The device repository wizard (099): CANopen EDS files picked for import are listed under the
    /// name the repository stores them by; a file without its identity gets a numbered name, and a
    /// file the classification rejected is not listed.
    /// </summary>
    public class DeviceRepositoryWizardTests
    {
        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        static DeviceRepositoryWizardTests()
        {
            // The program's language manager with no texts: the status messages show their keys.
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            var others = IoC.GetInstance;
            IoC.GetInstance = (type, key) => type == typeof(ILanguageManager) ? languageManager : others(type, key);
        }

        private readonly string folder = Path.Combine(Path.GetTempPath(), "DeviceRepositoryWizardTests", Guid.NewGuid().ToString("N"));

        private FileInfo EdsFile(string name, string serialNumberSection, DeviceErrorType checkResult)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, string.Join(Environment.NewLine,
                "[FileInfo]", "ModificationDate=01-15-2024", "EDSVersion=4.0",
                "[DeviceInfo]", "VendorName=Contoso", "VendorNumber=0x2A", "ProductName=" + Path.GetFileNameWithoutExtension(name),
                "[1000]", "DefaultValue=0x192",
                "[1018sub1]", "DefaultValue=0x2A",
                serialNumberSection, "DefaultValue=0x19",
                "[1018sub3]", "DefaultValue=3"));
            return new FileInfo { FilePath = path, FileErrorType = checkResult };
        }

        [Fact]
        public void PickedCanopenFilesAreListedUnderTheirRepositoryNames()
        {
            FileInfo drive = EdsFile("Drive.eds", "[1018sub2]", DeviceErrorType.CORRECT);
            FileInfo sensor = EdsFile("Sensor.eds", "[Comments]", DeviceErrorType.WARN_LACKCONTENT);
            FileInfo rejected = EdsFile("Broken.eds", "[1018sub2]", DeviceErrorType.ERR_CONTENT);
            var manager = new CANEDSFileManager();

            manager.SetSelectedFileInfoListToImport(new ObservableCollection<FileInfo> { drive, sensor, rejected }, new ObservableCollection<FileInfo> { rejected });

            IDeviceInfo[] listed = manager.SelectedDeviceListToImport.ToArray();
            Assert.Equal(2, listed.Length);
            Assert.Equal("0000002A000001920000001900000003.eds", listed[0].FileName);
            Assert.Equal(DeviceErrorType.CORRECT, listed[0].DeviceStatus);
            Assert.Equal(new string('0', 34) + ".eds", listed[1].FileName);
            Assert.Equal(DeviceErrorType.WARN_LACKCONTENT, listed[1].DeviceStatus);
        }
    }
}
