using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Caliburn.Micro;
using PelreLin.DIAStudio.BribeLor.Commands;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.BribeLor.Modules.Shell.ViewModels;
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DranoVel.Programming.Compilation.Function.Resource;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Converter;
using PelreLin.DranoVel.Programming.Converter.ISP;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using Xunit;

namespace Shell.Tests
{
    /// <summary>
    /// The shell's (182) project protection command, the import of an exported (.export) file and
    /// the conversion of an old (ISP) project, each from the shell's command or method.
    /// </summary>
    public class ProtectImportConvertTests
    {
        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        private class KeyTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => name;
        }

        private readonly SolutionManager solutions = new SolutionManager();
        private readonly string root = Path.Combine(Path.GetTempPath(), "ProtectImportConvertTests", Guid.NewGuid().ToString("N"));

        public ProtectImportConvertTests()
        {
            // The commands' images are pack:// addresses, whose scheme the application registers.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(System.Windows.Application).TypeHandle);
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            UIFrameworkManager.LanguageManager = languageManager;
            var converter = new ISPProjectConverter();
            IoC.GetInstance = (type, key) => type == typeof(ISolutionManager) ? solutions
                : type == typeof(ILanguageManager) ? languageManager
                : type == typeof(IProjectConverter) ? (object)converter : null;
            Directory.CreateDirectory(root);
        }

        // The shell hands the protect command to its handler, which is on only while a project is
        // open; its dialog's view model is given the current project.
        [Fact]
        public void ProtectCommandIsOnOnlyWithAProject()
        {
            var shell = new ShellViewModel();
            var command = new ProtectProjectCommand();
            ICommandHandler handler = shell.GetCommandHandler(command);
            Assert.IsType<ProtectProjectCommandHandler>(handler);

            handler.Update(command);
            Assert.False(command.IsEnabled);

            solutions.Solution = new Solution(Path.Combine(root, "Line1.diade"));
            solutions.AddProject(new Project(Path.Combine(root, "Line1.diade")));
            handler.Update(command);
            Assert.True(command.IsEnabled);
        }

        // An exported file (written with a password, as the devices' export does) read back with its
        // password is offered in the import dialog; only the checked function block goes into the
        // chosen device, the AS controller made from its description file.
        [Fact]
        public void AnExportedFileImportsTheCheckedBlocksIntoTheDevice()
        {
            // What an AS controller's export writes (ExportManager.ExportInProjectTree: its programming project's XML, encrypted
            // with the password); the file is written here, as the export asks for its path in a modal save dialog.
            var source = Plc.Tests.AsPlc.NewController();
            foreach (string name in new[] { "Counter", "Timer" })
            {
                source.ProgrammingProjectFunction.ProgrammingProject.PouManager.AddPou(
                    source.ProgrammingProjectFunction.ProgrammingProject.ProgrammingFactory.GetPOU(name, PouType.FUNCTION_BLOCK, PelreLin.DranoVel.Programming.Utility.Language.ProgrammingLanguage.ST));
            }
            string path = Path.Combine(root, "Conveyor" + BribeLorProject.ExportExtension);
            var exported = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), source.ProgrammingProjectFunction.ProgrammingProject.GetXml());
            Assert.True(CryptionService.EncryptXml(exported, path, "abcd1234"));
            XDocument document = CryptionService.DecryptXml(path, () => "abcd1234");

            var device = Plc.Tests.AsPlc.NewController();
            // The application's texts name the picker's groups (here by their keys).
            var texts = new LanguageManager();
            texts.AddResource(new KeyTexts());
            UIFrameworkManager.LanguageManager = texts;
            var import = new ImportViewModel(new IProgrammingDevice[] { device }, document);
            Assert.False(import.ConfirmCommand.CanExecute(null));
            Node blocks = import.Picker.Nodes.Single(n => n.ChildNodes.Any(x => x.DisplayName == "Counter"));
            Assert.Equal(new[] { "Counter", "Timer" }, blocks.ChildNodes.Select(x => x.DisplayName));
            blocks.ChildNodes.First().NodeIsChecked = true;

            Assert.True(import.ConfirmCommand.CanExecute(null));
            import.ConfirmCommand.Execute(null);
            var pous = device.ProgrammingProjectFunction.ProgrammingProject.PouManager.GetFbPouList().Select(p => p.Name).ToList();
            Assert.Contains("Counter", pous);
            Assert.DoesNotContain("Timer", pous);
        }

        /// <summary>
        /// An old project as the program saves one (137's header generator: its header, the gzip stream of its text
        /// at ProjectStartPos), the machine type in the int32 before the header's version, the code page at AnsiCodePage.
        /// </summary>
        private static byte[] OldProject(string text, ProgrammingProject project)
        {
            var packed = new MemoryStream();
            using (var zip = new GZipStream(packed, CompressionMode.Compress, true))
            {
                byte[] raw = Encoding.GetEncoding(28591).GetBytes(text);
                zip.Write(raw, 0, raw.Length);
            }
            var compiler = new PelreLin.DranoVel.IspProgramming.Compilation.Vfd.VfdCompilationManager(null, null, null, null, null, null, null, null, null, null, null);
            byte[] file = new ProjectFileHeaderGenerator(project, new DeviceInfoObject(), new PelreLin.DranoVel.Security.Models.PlcSecurityData(), compiler).GetProjectSaveData(packed.ToArray());
            BitConverter.GetBytes(20).CopyTo(file, 0);
            BitConverter.GetBytes(28591).CopyTo(file, ProjectFileHeaderLocation.AnsiCodePage);
            return file;
        }

        // The convert command runs the shell's migration: the old project's POUs, read in the code
        // page of its header, go into the device's programming project; a file with nothing in it
        // converts nothing.
        [Fact]
        public void AnOldProjectIsConvertedIntoTheDevicesProgram()
        {
            var shell = new ShellViewModel();
            Assert.IsType<ConvertOldProjectCommandHandler>(shell.GetCommandHandler(new PelreLin.DIAStudio.UIFramework.Commands.ConvertOldProjectCommand()));

            var factory = new PelreLin.DranoVel.IspProgramming.Project.IspProgrammingFactory { VarTypeParser = new PelreLin.DranoVel.Tag.Parser.VarTypeParser() };
            var target = new ProgrammingProjectFunction
            {
                ProgrammingProject = new ProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new TaskManager(), new FbInstanceManager(8), new InterfaceManager(), factory, null),
            };

            string path = Path.Combine(root, "Old.isp");
            File.WriteAllBytes(path, OldProject("<POU>\r\nP_Name=Zähler\r\nP_Version=1.0\r\nP_En_Eno=false\r\nP_type=1\r\nP_Lang=1\r\nP_Active=TRUE\r\nP_Security=\r\nP_DeltaFB=FALSE\r\n(*\r\ncounts pulses\r\n*)\r\n" +
                "<IL_ST_CODE>\r\nLD X0\r\nOUT Y0\r\n</IL_ST_CODE>\r\n</POU>\r\n", target.ProgrammingProject));

            Assert.True(shell.MigrateProject(path, "PLC1", target));
            Assert.Equal("Zähler", target.ProgrammingProject.PouManager.GetFbPouList().Single().Name);

            File.WriteAllBytes(path, OldProject("", target.ProgrammingProject));
            Assert.False(shell.MigrateProject(path, "PLC1", target));
        }
    }
}
