using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace DescriptionFile.Tests
{
    /// <summary>
    /// Runs AutoImportDescriptionFile.exe with ProgramData pointed at a folder made for the run.
    /// </summary>
    public class AutoImportDescriptionFileTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "AutoImport." + Guid.NewGuid().ToString("N"));
        private string ProjectData => Path.Combine(root, "ProgramData", "Contoso Controls", "HWCONFIG");
        private string Install => Path.Combine(root, "Install");

        public AutoImportDescriptionFileTests()
        {
            // The user's files of the old installation, and the new installation's data.
            var user = Path.Combine(ProjectData, "Data", "Description File");
            DescriptionFiles.Write(Path.Combine(user, "EIP_EDS", "User", "adapter.eds"), DescriptionFiles.Eds);
            DescriptionFiles.Write(Path.Combine(user, "ESI", "User", "slave.xml"), DescriptionFiles.Esi);
            DescriptionFiles.Write(Path.Combine(user, "ESI", "User", "notes.xml"), "<Notes />");
            DescriptionFiles.Write(Path.Combine(user, "IODD", "User", "sensor.xml"), DescriptionFiles.Iodd);
            DescriptionFiles.WriteIoddStandardDefinitions(Path.Combine(Install, "Data"));
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private string Run(params string[] args)
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "AutoImportDescriptionFile.exe") + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                // cmd.exe, which the program starts to remove folders, is found beside it.
                WorkingDirectory = folder,
            };
            info.EnvironmentVariables["ProgramData"] = Path.Combine(root, "ProgramData");
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(info))
            {
                // A failure shows a message box, which waits for a click: such a run is ended.
                var output = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                }
                return output.Result;
            }
        }

        [Fact]
        public void RecordedUserFiles_AreImportedIntoTheNewDatabase()
        {
            Assert.Equal("True", Run("/HasUserImportedFile"));

            Run("/I", Install);

            // The old data now stands in ~Data; the XML file that is no ESI file is not recorded.
            var ini = File.ReadAllText(Path.Combine(ProjectData, "~Data", "Import.ini"));
            Assert.Contains("total_count=3", ini);
            Assert.Equal("3", Run("/GetImportedCountFromIni"));
            Assert.Equal("False", Run("/HasUserImportedFile"));

            Assert.Equal("Install file: adapter.eds......Success", Run("/F", "1").Trim());
            Assert.Equal("Install file: slave.xml......Success", Run("/F", "2").Trim());
            Assert.Equal("Install file: sensor.xml......Success", Run("/F", "3").Trim());

            var database = File.ReadAllText(Path.Combine(ProjectData, "Data", "HWCONFIG.json"));
            Assert.Contains("Adapter", database);
            Assert.Contains("IO Slave 16DI", database);
            Assert.Contains("Distance Sensor", database);
            Assert.Equal("True", Run("/HasUserImportedFile"));
        }

        [Fact]
        public void DeleteAndCopyData_ReplaceTheDataFolders()
        {
            Run("/I", Install);
            Assert.True(Directory.Exists(Path.Combine(ProjectData, "~Data")));

            Run("/D");
            Assert.False(Directory.Exists(Path.Combine(ProjectData, "~Data")));

            File.WriteAllText(Path.Combine(Install, "Data", "Device.xml"), "<Product />");
            Run("/CD", Install);
            Assert.True(File.Exists(Path.Combine(ProjectData, "Data", "Device.xml")));
            Assert.Equal("0", Run("/GetImportedCountFromIni"));
        }
    }
}
