using System.Collections.Generic;
using System.Linq;
using ICSharpCode.AvalonEdit.CodeCompletion;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.TextEditor.Function;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// Text editor (147), DUT text: the completion of a structure's text lists the keywords, the
    /// project's other data types and its function blocks (the types a member may have), never
    /// the structure being edited.
    /// </summary>
    public class DutTextCompletionTests
    {
        [Fact]
        public void StructCompletionListsTheTypesAndFunctionBlocksInScopeButNotItself()
        {
            var dutManager = new DutManager();
            var motor = new DataType("Motor", new StructType());
            dutManager.AddDataType(motor);
            dutManager.AddDataType(new DataType("Valve", new StructType()));
            var pouManager = new PouManager();
            pouManager.AddPou(new POU("FB_Ramp", PouType.FUNCTION_BLOCK, new Body(new STWorkSheet()), new PouInterface(new LocalVarWorkSheet())));
            var project = new ProgrammingProject(pouManager, dutManager, new GlobalVarManager(), new TaskManager(), null, new InterfaceManager(), null, null);

            var data = new List<ICompletionData>();
            new StructVmFunc(motor, project, new KeyWordManager()).AddCompletionData(data);

            var texts = data.Select(x => x.Text).ToList();
            Assert.Contains("Valve", texts);
            Assert.Contains("FB_Ramp", texts);
            Assert.Contains("END_STRUCT", texts);
            Assert.DoesNotContain("Motor", texts);
            Assert.Equal(texts.OrderBy(x => x), texts);
        }
    }
}
