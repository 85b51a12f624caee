using System;
using System.IO;
using System.Xml.Linq;
using Ionic.Zip;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Security.Zip;
using Xunit;

namespace Foundation.Tests
{
    public class SecurityTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "Foundation.Tests." + Guid.NewGuid().ToString("N"));

        public SecurityTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void EncryptedXmlReadsBackWithItsKeyOnlyAndAPlainFileStillLoads()
        {
            var path = Path.Combine(_folder, "project.xml");
            Assert.True(CryptionService.EncryptXml(new XDocument(new XElement("Project", new XAttribute("Name", "P1"))), path));
            Assert.DoesNotContain("Project", File.ReadAllText(path));
            Assert.Equal("P1", CryptionService.DecryptXml(path).Root.Attribute("Name").Value);

            var plain = Path.Combine(_folder, "plain.xml");
            File.WriteAllText(plain, "<Project Name=\"P2\" />");
            Assert.Equal("P2", CryptionService.DecryptXml(plain).Root.Attribute("Name").Value);

            var protectedPath = Path.Combine(_folder, "protected.xml");
            Assert.True(CryptionService.EncryptXml(new XDocument(new XElement("Project")), protectedPath, "secret"));
            var asked = 0;
            Assert.Null(CryptionService.DecryptXml(protectedPath, () => ++asked == 1 ? "wrong" : ""));
            Assert.Equal(2, asked);
            Assert.Equal("Project", CryptionService.DecryptXml(protectedPath, () => "secret").Root.Name.LocalName);
        }

        [Fact]
        public void FolderGivenWithATrailingSeparatorKeepsItsSubfolderNames()
        {
            var source = Path.Combine(_folder, "source");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "sub", "a.txt"), "content");
            File.WriteAllText(Path.Combine(source, "b.txt"), "top");
            var zipConfig = ZipService.CreateZipConfig();
            zipConfig.ZipName = Path.Combine(_folder, "archive.zip");
            zipConfig.Selection = source + Path.DirectorySeparatorChar;
            ZipService.Zip(zipConfig);

            var target = Path.Combine(_folder, "target");
            var unzipConfig = ZipService.CreateUnzipConfig();
            unzipConfig.SelectFile = zipConfig.ZipName;
            unzipConfig.ExtractLocation = target;
            ZipService.UnzipOnce(unzipConfig);
            Assert.Equal("content", File.ReadAllText(Path.Combine(target, "sub", "a.txt")));
            Assert.Equal("top", File.ReadAllText(Path.Combine(target, "b.txt")));
        }

        [Fact]
        public void ZippedFolderWithPasswordUnzipsOnceWithIt()
        {
            var source = Path.Combine(_folder, "source");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "sub", "a.txt"), "content");
            File.WriteAllText(Path.Combine(source, "skip.bak"), "old backup");
            var zipPath = Path.Combine(_folder, "archive.zip");

            var zipConfig = ZipService.CreateZipConfig();
            zipConfig.ZipName = zipPath;
            zipConfig.Selection = source;
            zipConfig.ExcludeFiles = ".bak";
            zipConfig.Password = "pw";
            zipConfig.Encryption = EncryptionAlgorithm.WinZipAes256;
            ZipService.Zip(zipConfig);

            var target = Path.Combine(_folder, "target");
            var unzipConfig = ZipService.CreateUnzipConfig();
            unzipConfig.SelectFile = zipPath;
            unzipConfig.ExtractLocation = target;
            unzipConfig.ExtractExisting = ExtractExistingFileAction.OverwriteSilently;
            Assert.Throws<UnzipException>(() => ZipService.UnzipOnce(unzipConfig, "bad"));

            ZipService.UnzipOnce(unzipConfig, "pw");
            Assert.Equal("content", File.ReadAllText(Path.Combine(target, "sub", "a.txt")));
            Assert.False(File.Exists(Path.Combine(target, "skip.bak")));
        }
    }
}
