using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag.Parser;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// Project file readers (144): what a project or library file holds comes back as written.
    /// </summary>
    public class ProjectFileReaderTests
    {
        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public CultureInfo CurrentCulture { get; set; } = new CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        [Fact]
        public void ReadPouInterface_ReadsEveryVariableOfASection()
        {
            var varTypeReader = new VarTypeReader();
            var varReader = new VariableReader(new InitialValueReader());
            varReader.VarTypeReader = varTypeReader;
            varTypeReader.VariableReader = varReader;
            var pou = new POU("Scale", PouType.FUNCTION_BLOCK, new Body(new STWorkSheet()), new PouInterface(new LocalVarWorkSheet()));

            new PouInterfaceReader(varReader, varTypeReader).ReadPouInterface(pou, XElement.Parse(
                "<interface><inputVars>" +
                "<variable name=\"In1\"><scope><VAR_INPUT /></scope><type><INT /></type></variable>" +
                "<variable name=\"In2\"><scope><VAR_INPUT /></scope><type><BOOL /></type></variable>" +
                "</inputVars><localVars /></interface>"));

            Assert.Equal(new[] { "In1", "In2" }, pou.GetVarWorkSheet().VariableWorkSheet.Select(v => v.Name));
        }

        [Fact]
        public void ReadTask_KeepsTheEventNameOfASavedTask()
        {
            var task = new IecTask("Event_0", TaskMode.Event) { TaskEvent = new TaskEvent { Name = "OnAlarm", Single = "X0" } };
            var root = new XElement("tasks");
            task.AppendXml(root);

            IecTask read = new TaskReader().ReadTask(root.Elements().Single());

            Assert.Equal("OnAlarm", read.TaskEvent.Name);
            Assert.Equal("X0", read.TaskEvent.Single);
        }

        [Fact]
        public void SavedInterval_IsWrittenAndReadTheSameUnderACommaCulture()
        {
            // The interval's display text is read through the framework's texts; the manager set here serves the later
            // tests as well, so it has a resource.
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new NoTexts());
            PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager = languageManager;
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var task = new IecTask("Cyclic_0", TaskMode.Cyclic) { Interval = new Interval { Time = 0.5, TimeUnit = "ms", RangeLower = 0.5, RangeUpper = 1000, DefaultValue = 10 } };
                var root = new XElement("tasks");
                task.AppendXml(root);

                Assert.Equal("0.5", root.Descendants("interval").Single().Attribute("time").Value);
                Assert.Equal(0.5, new TaskReader().ReadTask(root.Elements().Single()).Interval.Time);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = old;
            }
        }
    }
}
