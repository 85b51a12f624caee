using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.UI.Module.Library.View;
using PelreLin.DranoVel.Security.Cryption;
using SevenZip;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// Library manager (140/142, installed through 145's repository dialog): a compiled library is a
    /// 7-Zip archive; installing unpacks it with the "7zTool\7za.exe" the program starts (the stand-in
    /// over Debian's p7zip) and files it under company, title and version in the library store.
    /// </summary>
    public class LibraryInstallTests
    {
        private class Installer : InstallLibraryManager
        {
            public Installer(string store) : base(new List<string> { "AS" }) { folder = store; }
        }

        [Fact]
        public void ACompiledLibraryIsUnpackedWith7zaAndFiledUnderCompanyTitleAndVersion()
        {
            string work = Path.Combine(Path.GetTempPath(), "libinstall-" + Guid.NewGuid().ToString("N"));
            string oldDirectory = Environment.CurrentDirectory;
            Directory.CreateDirectory(Path.Combine(work, "pack"));
            try
            {
                // The program starts the tool by the relative name from its own folder.
                string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
                // Mono looks the name up as it stands ("7zTool\7za.exe", as 220's build places it) and starts it
                // with the separator turned round ("7zTool/7za.exe"): the stand-in stands under both.
                string script = Path.Combine(root, "stubs/7zTool/7za.exe");
                System.Diagnostics.Process.Start("sh", "-c \"mkdir -p '" + work + "/7zTool' && cp '" + script + "' '" + work + "/7zTool/7za.exe' && cp '" + script + "' '" + work + "/7zTool\\7za.exe'\"").WaitForExit();
                Environment.CurrentDirectory = work;

                var information = new XElement("information", new XAttribute("company", "Acme, Inc."), new XAttribute("title", "Motor"),
                    new XAttribute("version", "1.0"), new XAttribute("nameSpace", "MOTOR"), new XAttribute("series", "AS"));
                CryptionService.EncryptXml(new XDocument(new XElement("Library", new XElement("Solution", new XElement("SollaNia", information)))),
                    Path.Combine(work, "pack", "Motor.diaCompiledLibrary"));
                string archive = Path.Combine(work, "Motor.diaCompiledLibrary");
                new SevenZipHelper(@"7zTool\7za.exe").ExecuteCommand("a -tzip \"" + archive + "\" \"" + Path.Combine(work, "pack", "Motor.diaCompiledLibrary") + "\"");

                var installer = new Installer(Path.Combine(work, "store"));
                Assert.True(installer.CreateFilefromPath(archive, "Motor.diaCompiledLibrary"));

                string installed = Path.Combine(work, "store", "Acme Inc", "Motor", "1.0", "Motor.diaCompiledLibrary");
                Assert.Equal(installed, installer.FilePath);
                Assert.Equal("Motor", CryptionService.DecryptXml(installed).Root.Element("Solution").Element("SollaNia").Element("information").Attribute("title").Value);
                Assert.False(Directory.Exists(Path.Combine(work, "libTmp")));
            }
            finally
            {
                Environment.CurrentDirectory = oldDirectory;
                Directory.Delete(work, true);
            }
        }

        [Fact]
        public void AnInstalledLibrarysInformationWithoutPlaceHolderOrFilePathIsWrittenBackIntoTheProject()
        {
            // As a compiled library's information element stands: no placeHolder and no filePath.
            var information = new PelreLin.DranoVel.Programming.LibraryDeveloper.Base.LibraryInformation();
            information.ParseXml(new XElement("information", new XAttribute("company", "Acme"), new XAttribute("title", "Motor"),
                new XAttribute("version", "1.0"), new XAttribute("nameSpace", "MOTOR"), new XAttribute("series", "AS")));

            XElement written = information.GenerateXml();
            Assert.Equal("Motor", written.Attribute("title").Value);
            Assert.Equal(string.Empty, written.Attribute("placeHolder").Value);
        }
    }
}
