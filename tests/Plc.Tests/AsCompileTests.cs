using System;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Tag.Type;
using Xunit;

namespace Plc.Tests
{
    /// <summary>
    /// The AS controller the main application creates: its project compile (182
    /// OnProjectCompile calls the device's ProjectCompile) runs the ISP compilation function that
    /// AS.InitialToolFunction makes, and the download (AS DownloadManager) takes the code behind its
    /// header with the initial values and their CRC.
    /// </summary>
    public class AsCompileTests
    {
        private class Controller : PelreLin.DranoVel.PLC.AS
        {
            public Controller() : base(AsPlc.Ddf())
            {
            }

            public ICompilationManager Compiler => ispCompilationFunction.IspCompilationManager;

            /// <summary>
            /// AS.ProjectCompile past its first step, the EtherCAT topology order check of an AS300
            /// (PlcEtherCAT.CheckTopologyIsInorderAndAskReorder calls Application.Current.Dispatcher.Invoke(Action),
            /// which Mono's WindowsBase lacks, so that method does not compile here).
            /// </summary>
            public void CompileProject() => ispCompilationFunction.ProjectCompile();
        }

        [Fact]
        public void ProjectCompileMakesTheDownloadImageWithInitialValues()
        {
            AsPlc.NewController();
            var plc = new Controller();
            var project = plc.ProgrammingProjectFunction.ProgrammingProject;
            var locals = new LocalVarWorkSheet();
            locals.AddVariable(new Variable("Count", new ElementaryType(ElementaryDataType.INT), VarScope.VAR));
            var main = new POU("Main", PouType.PROGRAM, new Body(new STWorkSheet { Text = "Count := Count + 1;" }), new PouInterface(locals));
            project.PouManager.AddPou(main);
            var task = new IecTask("Cyclic_0", TaskMode.Cyclic);
            project.TaskManager.AddTask(task);
            task.AddPOUInstance(new PouInstance(main, task));
            project.GlobalVarManager.GlobalVarWorkSheetList.First().AddVariable(new Variable("Speed", new ElementaryType(ElementaryDataType.INT), VarScope.VAR_GLOBAL) { Address = "D100", InitialValue = new SimpleValue { Value = "5" } });

            plc.CompileProject();

            var compiler = plc.Compiler;
            Assert.True(compiler.IsCompiled);
            Assert.Contains("Count := Count + 1;", Encoding.UTF8.GetString(compiler.ExecutionCode));
            compiler.GenerateDownloadInitialValueByteArray();
            byte[] values = compiler.InitialValueByteArray;
            byte[] image = compiler.GenerateExecutionCodeWithHeader(values);
            Assert.Equal(64 + compiler.ExecutionCode.Length + values.Length, image.Length);
            Assert.Contains("D100,1,0x0005;", Encoding.ASCII.GetString(values));
            Assert.NotEqual(new byte[4], values.Skip(12).Take(4));
        }

        /// <summary>The GNU C compile's check of each C resource (GNU_C_Compiler.CreateCFiles asks it with check type 1).</summary>
        [Fact]
        public void CResourceNameCheckReportsTwoResourcesOfOneName()
        {
            var plc = AsPlc.NewController();
            var resources = plc.ProgrammingProjectFunction.ProgrammingProject.CLangResourceManager.CResourceList;
            resources.Add(new POU("Util.c", PouType.C_RESOURCE, new Body(new CWorkSheet()), new PouInterface(new LocalVarWorkSheet())));
            Assert.Equal(0, plc.IsCResourceFileNameConflict2POUNameHandler("Util.c", 1));
            resources.Add(new POU("Util.c", PouType.C_RESOURCE, new Body(new CWorkSheet()), new PouInterface(new LocalVarWorkSheet())));
            Assert.Equal(2, plc.IsCResourceFileNameConflict2POUNameHandler("Util.c", 1));
        }

        /// <summary>The compile of an AS library (its node's Compile command, AsLibrary.Compile): every check of its project.</summary>
        [Fact]
        public void LibraryCompileReportsADuplicateNameOfItsFunctionBlock()
        {
            AsPlc.NewController();
            var library = new PelreLin.DranoVel.PLC.AsLibrary(AsPlc.Ddf(), new PelreLin.DranoVel.Programming.LibraryDeveloper.Base.LibraryInformation { Title = "Lib", Company = "Me" });
            var locals = new LocalVarWorkSheet();
            locals.AddVariable(new Variable("Count", new ElementaryType(ElementaryDataType.INT), VarScope.VAR));
            locals.AddVariable(new Variable("Count", new ElementaryType(ElementaryDataType.INT), VarScope.VAR));
            library.ProgrammingProjectFunction.ProgrammingProject.PouManager.AddPou(new POU("Counter", PouType.FUNCTION_BLOCK, new Body(new STWorkSheet { Text = "Count := Count + 1;" }), new PouInterface(locals)));
            PelreLin.DranoVel.UIFramework.UIFrameworkManager.ErrorListManager.ClearItems();
            // The shell's layout (161, made as its container makes it), no document open.
            PelreLin.DranoVel.UIFramework.UIFrameworkManager.LayoutManager = (PelreLin.DranoVel.UIFramework.Modules.Layout.ILayoutManager)Activator.CreateInstance(typeof(PelreLin.DranoVel.UIFramework.Modules.Layout.LayoutManager), true);

            library.Compile();

            // The error list's compiler stage, as its panel shows it when the check brings it forward.
            var errors = (PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListManager)PelreLin.DranoVel.UIFramework.UIFrameworkManager.ErrorListManager;
            errors.SelectTypeData = errors.TypeSources.Single(t => t.Value == PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListType.Compiler);
            var error = errors.Items.Single(i => i.ItemType == PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListItemType.Error);
            Assert.Equal("Counter", error.Program);
        }
    }
}
