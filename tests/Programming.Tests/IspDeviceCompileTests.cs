using System;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Communication.CornerCommProcessMgr;
using PelreLin.DranoVel.IspProgramming.Address;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.IspProgramming.Checker.Tag;
using PelreLin.DranoVel.IspProgramming.Compilation.Vfd;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Loop;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// A drive's ISP compilation function, made as 163's VfdProgramming.InitialVfdCompilationFunction
    /// makes it (the drive's own programming does not come up outside the shell: 163 creates no LibraryViewManager),
    /// compiled as the main application's project compile does (182 OnProjectCompile, the device's ProjectCompile),
    /// through the project's checks and the ISP compiler stand-in; then the download image made from it (64-byte
    /// header, execution code, the initial values with their CRCs).
    /// </summary>
    public class IspDeviceCompileTests
    {
        private class Texts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => name;
        }

        private static IspCompilationFunction CompileFunction(params string[] locals)
        {
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new Texts());
            UIFrameworkManager.LanguageManager = languageManager;
            UIFrameworkManager.ErrorListManager = new PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListManager();

            var project = new ProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new TaskManager(), new FbInstanceManager(8), new InterfaceManager(), null, null);
            var sheet = new LocalVarWorkSheet();
            foreach (string name in locals)
            {
                sheet.AddVariable(new Variable(name, new ElementaryType(ElementaryDataType.INT), VarScope.VAR));
            }
            var main = new POU("Main", PouType.PROGRAM, new Body(new STWorkSheet { Text = "Count := Count + 1;" }), new PouInterface(sheet));
            project.PouManager.AddPou(main);
            var task = new IecTask("Cyclic_0", TaskMode.Cyclic);
            project.TaskManager.AddTask(task);
            task.AddPOUInstance(new PouInstance(main, task));
            project.GlobalVarManager.InitialGlobalVariableWorkSheet("GlobalVariable", GlobalVarSheetType.Default);
            project.GlobalVarManager.GlobalVarWorkSheetList.Single().AddVariable(new Variable("Speed", new ElementaryType(ElementaryDataType.INT), VarScope.VAR_GLOBAL) { Address = "D100", InitialValue = new SimpleValue { Value = "5" } });

            // The controller's variable and address options (123's AS ones; its data registers D hold D100).
            var options = new PelreLin.DranoVel.Plc.Devices.AS.Options.AsVarOptionManager();
            var keyWords = new KeyWordManager();
            var addresses = new IspDvpAddressManager(new PelreLin.DranoVel.Plc.Devices.AS.Options.AsAddressOptionManager());
            var device = new DeviceInfoObject { Name = "Drive1", HowManyByteOneStep = 2, ProgramSize = 20000 };
            var projectFunction = new ProgrammingProjectFunction
            {
                ProgrammingProject = project, DeviceInfoObject = device,
                DutBuilder = new DutBuilder(new AsDutSemanticAnalyzer(keyWords, options.GetDutBaseTypeList, new VarTypeParser(), options.GetStringTypeLengthRange), new ProjectCircularChecker())
            };
            var checker = new IspVariableChecker(addresses, new VarNameChecker(project), new IspVarTypeChecker(addresses, project), options, new VarInitialValueChecker(options, project), keyWords);
            var manager = new VfdCompilationManager("Drive1", projectFunction, checker, new IspVarAddressChecker(addresses), new ProjectCircularChecker(), device,
                Environment.CurrentDirectory, System.IO.Path.GetTempPath(), new ErrorCodeDefinitionManager(), null, new CornerCommProcessMgr(new InitialValueDownloadTests.Link()));
            return new IspCompilationFunction(manager, new DebugFunction(device, projectFunction, 10), new StepPositioningFunction(device, null, projectFunction),
                new PelreLin.DranoVel.Programming.Compilation.IspSystem.VfdProgResourceFunction(device, addresses, project), null);
        }

        [Fact]
        public void ProjectCompileMakesTheCodeAndTheDownloadImageWithInitialValues()
        {
            var function = CompileFunction("Count");

            function.ProjectCompile();

            var compiler = function.IspCompilationManager;
            Assert.True(compiler.IsCompiled);
            Assert.Contains("Count := Count + 1;", Encoding.UTF8.GetString(compiler.ExecutionCode));
            // The code memory in use, in steps of two bytes.
            Assert.Equal(compiler.ExecutionCode.Length / 2, function.ProgResourceFunction.ProgResourceList.First().Used);

            compiler.GenerateDownloadInitialValueByteArray();
            byte[] image = compiler.GenerateExecutionCodeWithHeader(compiler.InitialValueByteArray);
            Assert.Equal(64 + compiler.ExecutionCode.Length + compiler.InitialValueByteArray.Length, image.Length);
            Assert.Equal(BitConverter.GetBytes(compiler.ExecutionCode.Length).AsEnumerable().Reverse(), image.Skip(4).Take(4));
            Assert.Contains("D100,1,0x0005;", Encoding.ASCII.GetString(image, 64 + compiler.ExecutionCode.Length, compiler.InitialValueByteArray.Length));
        }

        [Fact]
        public void ACheckErrorLeavesTheProjectUncompiled()
        {
            var function = CompileFunction("Count", "Count");

            function.ProjectCompile();

            // The duplicate name stops the compile before the compiler: no code, one error.
            Assert.False(function.IspCompilationManager.IsCompiled);
            Assert.Equal(1, function.IspCompilationManager.ErrorCount);
        }
    }
}
