using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Caliburn.Micro;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Programming.Converter.ISP;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.UIFramework.Globalization;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// A legacy ISP project (106 with 205's code-page reader): the packed file is unpacked (ISPProjectUnZipper
    /// stand-in), its text, in an ANSI code page, read and converted into the programming project; a single
    /// POU of it is imported alone.
    /// </summary>
    public class LegacyIspProjectImportTests
    {
        private const string PouText =
            "<POU>\r\nP_Name=Zähler\r\nP_Version=1.0\r\nP_En_Eno=false\r\nP_type=1\r\nP_Lang=1\r\nP_Active=TRUE\r\nP_Security=\r\nP_DeltaFB=FALSE\r\n(*\r\ncounts pulses\r\n*)\r\n" +
            "<IL_ST_CODE>\r\nLD X0\r\nOUT Y0\r\n</IL_ST_CODE>\r\n</POU>\r\n";

        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        public LegacyIspProjectImportTests()
        {
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            IoC.GetInstance = (type, key) => type == typeof(ILanguageManager) ? languageManager : null;
        }

        [Fact]
        public void LegacyProjectTextBecomesTheProjectsPous()
        {
            var factory = new IspProgrammingFactory { VarTypeParser = new PelreLin.DranoVel.Tag.Parser.VarTypeParser() };
            var project = new ProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new TaskManager(), new FbInstanceManager(8), new InterfaceManager(), factory, null);
            string path = Path.Combine(Path.GetTempPath(), "legacy_isp_" + System.Guid.NewGuid().ToString("N") + ".isp");
            Encoding latin1 = Encoding.GetEncoding(28591);
            // A packed project as the program saves one (137's header generator: its header, the gzip stream of the
            // text at ProjectStartPos), the machine type in the int32 before the header's version, no password.
            var gzip = new MemoryStream();
            using (var zip = new System.IO.Compression.GZipStream(gzip, System.IO.Compression.CompressionMode.Compress, true))
            {
                byte[] text = latin1.GetBytes(PouText);
                zip.Write(text, 0, text.Length);
            }
            var compiler = new PelreLin.DranoVel.IspProgramming.Compilation.Vfd.VfdCompilationManager(null, null, null, null, null, null, null, null, null, null, null);
            byte[] packed = new PelreLin.DranoVel.Programming.Compilation.IspSystem.ProjectFileHeaderGenerator(project,
                new PelreLin.DranoVel.Programming.UI.Utility.Device.DeviceInfoObject(), new PelreLin.DranoVel.Security.Models.PlcSecurityData(), compiler).GetProjectSaveData(gzip.ToArray());
            System.BitConverter.GetBytes(20).CopyTo(packed, 0);
            File.WriteAllBytes(path, packed);
            var converter = new ISPProjectConverter();
            try
            {
                // As the shell's MigrateProject: unpacked through ISPProjectUnZipper, read in the file's code page.
                converter.UnZipISPProject(path, latin1);
            }
            finally
            {
                File.Delete(path);
            }
            converter.StartConverting(converter.UnicodeString, project, null, null, null, null, null, null, null, null);

            POU pou = project.PouManager.GetFbPouList().Single();
            Assert.Equal("Zähler", pou.Name);
            Assert.Equal(ProgrammingLanguage.IL, pou.CodeLanguage);
            Assert.Equal("LD X0\nOUT Y0", ((TextWorkSheet)pou.CodeWorkSheet).Text.Replace("\r", ""));
        }

        [Fact]
        public void ATaskWithoutProgramsDoesNotStopTheImport()
        {
            var factory = new IspProgrammingFactory { VarTypeParser = new PelreLin.DranoVel.Tag.Parser.VarTypeParser() };
            var project = new ProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new TaskManager(), new FbInstanceManager(8), new InterfaceManager(), factory, null);

            new ISPProjectConverter().StartConverting("[TASK_S]\r\nT_Name=Cyclic\r\n[TASK_E]\r\n" + PouText, project, null, null, null, null, null, null, null, null);

            Assert.Equal("Zähler", project.PouManager.GetFbPouList().Single().Name);
        }

        [Fact]
        public void OnePouIsImportedFromItsElement()
        {
            var root = XElement.Parse(string.Join("\n", new FilePreprocessor().GetPreProcessedStringListFromString(PouText)));
            POU pou = new ISPProjectConverter().ParserPouFromIspXML(root.Element("POU"));
            Assert.Equal(PouType.FUNCTION_BLOCK, pou.PouType);
            Assert.Contains("counts pulses", pou.Comment);
        }
    }
}
