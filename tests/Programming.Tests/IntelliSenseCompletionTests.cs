using System.Collections.Generic;
using System.Linq;
using ICSharpCode.AvalonEdit.CodeCompletion;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// ST text with IntelliSense (105): the completion list of a POU's text shows the global
    /// variables and that POU's own locals whose names start with what is typed, and the block
    /// list shows the project's functions with their inputs.
    /// </summary>
    public class IntelliSenseCompletionTests
    {
        private static (ProgrammingProject project, POU main) MakeProject()
        {
            var globals = new GlobalVarWorkSheet();
            globals.AddVariable(new Variable("MotorSpeed", new ElementaryType(ElementaryDataType.INT), VarScope.VAR_GLOBAL));
            globals.AddVariable(new Variable("Alarm", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR_GLOBAL));
            var globalVarManager = new GlobalVarManager();
            globalVarManager.AddVarWorkSheet(globals);

            var locals = new LocalVarWorkSheet();
            locals.AddVariable(new Variable("MotorOn", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR));
            locals.AddVariable(new Variable("Counter", new ElementaryType(ElementaryDataType.INT), VarScope.VAR));
            var main = new POU("Main", PouType.PROGRAM, new Body(new STWorkSheet()), new PouInterface(locals));

            var otherLocals = new LocalVarWorkSheet();
            otherLocals.AddVariable(new Variable("MotorTemp", new ElementaryType(ElementaryDataType.INT), VarScope.VAR));
            var other = new POU("Other", PouType.PROGRAM, new Body(new STWorkSheet()), new PouInterface(otherLocals));

            var scaleLocals = new LocalVarWorkSheet();
            scaleLocals.AddVariable(new Variable("Value", new ElementaryType(ElementaryDataType.INT), VarScope.VAR_INPUT));
            var scale = new POU("MotorScale", PouType.FUNCTION, new Body(new STWorkSheet()), new PouInterface(scaleLocals));

            var pouManager = new PouManager();
            pouManager.AddPou(main);
            pouManager.AddPou(other);
            pouManager.AddPou(scale);
            var project = new ProgrammingProject(pouManager, new DutManager(), globalVarManager, new TaskManager(), null, new InterfaceManager(), null, null);
            return (project, main);
        }

        [Fact]
        public void CompletionListsTheGlobalsAndTheLocalsOfThePouInScope()
        {
            var (project, main) = MakeProject();
            var logic = new StructTextSearchLogic(new IntelliSenseFunction(project, null), main.GlobalId);
            var types = new BaseType[] { new ElementaryType(ElementaryDataType.BOOL), new ElementaryType(ElementaryDataType.INT) };

            var items = new List<ICompletionData>();
            Assert.True(logic.TryGetMatchedItems("mot", types, ref items));

            Assert.Equal(new[] { "MotorOn", "MotorSpeed" }, items.Select(x => x.Text).OrderBy(x => x));
            Assert.Equal(CompletionDataType.GlobalVariable, items.Single(x => x.Text == "MotorSpeed").Type);
            Assert.Equal(CompletionDataType.LocalVariable, items.Single(x => x.Text == "MotorOn").Type);
        }

        // A local named as a global takes its place; a pasted duplicate of that local, deleted again, leaves it so.
        [Fact]
        public void RemovingADuplicateLocalKeepsTheOtherHidingTheGlobal()
        {
            var (project, main) = MakeProject();
            var logic = new StructTextSearchLogic(new IntelliSenseFunction(project, null), main.GlobalId);
            var types = new BaseType[] { new ElementaryType(ElementaryDataType.BOOL), new ElementaryType(ElementaryDataType.INT) };
            var locals = main.PouInterface.GetVarWorkSheet();
            var copy = new Variable("MotorSpeed", new ElementaryType(ElementaryDataType.INT), VarScope.VAR);
            locals.AddVariable(new Variable("MotorSpeed", new ElementaryType(ElementaryDataType.INT), VarScope.VAR));

            locals.AddVariable(copy);
            locals.RemoveVariable(copy);

            var items = new List<ICompletionData>();
            Assert.True(logic.TryGetMatchedItems("mot", types, ref items));
            Assert.Equal(CompletionDataType.LocalVariable, items.Single(x => x.Text == "MotorSpeed").Type);
        }

        [Fact]
        public void CompletionListsTheFunctionsOfTheProject()
        {
            var (project, main) = MakeProject();
            var logic = new ApiBlockNameSearchLogic(new IntelliSenseFunction(project, null), main.GlobalId);

            var items = new List<ICompletionData>();
            Assert.True(logic.TryGetMatchedItems("mot", new BaseType[0], ref items));

            var function = (CompletionData)items.Single();
            Assert.Equal("MotorScale", function.Text);
            Assert.Equal(CompletionDataType.Function, function.Type);
            Assert.Equal(new[] { "Value" }, function.Inputs);
        }

        // The ladder/CFC operand list (IspGraphicLanguageSearchLogic) for an operand of an
        // enumeration type offers an array whose element structure holds a member of that type.
        [Fact]
        public void AnOperandListOffersAnArrayOfStructuresHoldingTheEnumType()
        {
            var (project, main) = MakeProject();
            var station = new DataType("Station", new StructType());
            ((StructType)station.BaseType).StructBody.Add(new Variable("State", new DerivedType("Mode"), VarScope.VAR));
            project.DutManager.AddDataType(new DataType("Mode", new EnumType()));
            project.DutManager.AddDataType(station);
            var lines = new ArrayType(new List<Dimension> { new Dimension(0, 2) }, new DerivedType("Station"));
            main.PouInterface.GetVarWorkSheet().AddVariable(new Variable("Lines", lines, VarScope.VAR));
            var logic = new IspGraphicLanguageSearchLogic(new IntelliSenseFunction(project, null), main.GlobalId);

            var items = new List<ICompletionData>();
            Assert.True(logic.TryGetMatchedItems("li", new BaseType[] { new DerivedType("Mode") }, ref items));
            Assert.StartsWith("Lines", items.Single().Text);
        }
    }
}
