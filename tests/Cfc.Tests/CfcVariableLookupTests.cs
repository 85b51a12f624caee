using System.Collections.Generic;
using PelreLin.DranoVel.Programming.CFCDevelopEditor.Utils;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using Xunit;

namespace Cfc.Tests
{
    /// <summary>
    /// The CFC editor (134) resolves a pin's expression to a project variable through its
    /// VariableHelper: an array element indexed by a variable is an element of the array, and
    /// empty brackets name nothing.
    /// </summary>
    public class CfcVariableLookupTests
    {
        private static VariableHelper MakeHelper()
        {
            var globals = new GlobalVarWorkSheet();
            globals.AddVariable(new Variable("Lines", new ArrayType(new List<Dimension> { new Dimension(1, 5) }, new ElementaryType(ElementaryDataType.INT)), VarScope.VAR_GLOBAL));
            globals.AddVariable(new Variable("Counts", new ArrayType(new List<Dimension> { new Dimension(0, 3) }, new ElementaryType(ElementaryDataType.INT)), VarScope.VAR_GLOBAL));
            var globalVarManager = new GlobalVarManager();
            globalVarManager.AddVarWorkSheet(globals);
            var project = new ProgrammingProject(new PouManager(), new DutManager(), globalVarManager, new TaskManager(), null, new InterfaceManager(), null, null);
            return new VariableHelper(project);
        }

        [Fact]
        public void AnArrayFromOneIndexedByAVariableResolvesToItsElement()
        {
            Assert.True(MakeHelper().TryGetVarByExpression("Lines[i]", out Variable element));
            Assert.Equal(ElementaryDataType.INT, ((ElementaryType)element.DataType).DataType);
        }

        [Fact]
        public void EmptyBracketsAreNotAnArrayElement()
        {
            Assert.False(MakeHelper().TryGetVarByExpression("Counts[]", out _));
        }
    }
}
