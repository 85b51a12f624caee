using System.Linq;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// "Compile to the controller's code", up to what stands in the tree: the ISP
    /// compile manager (an ICompilationManager such as 163's VfdCompilationManager) and the
    /// controller's native compiler that turns the POUs into execution code stand nowhere. What
    /// follows the compiler is built: 137's ExecutionCodeHeader, the 64-byte header put before the
    /// execution code in the download (the initial-value image beside it: InitialValueDownloadTests).
    /// The execution code here is bytes made by the test in the compiler's place.
    /// </summary>
    public class IspExecutionCodeHeaderTests
    {
        [Fact]
        public void HeaderCarriesEventTasksLengthAndChecksumsOfTheExecutionCode()
        {
            var project = new ProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new TaskManager(), new FbInstanceManager(8), new InterfaceManager(), null, null);
            var main = new POU("Main", PouType.PROGRAM, new Body(new ILWorkSheet()), new PouInterface(new LocalVarWorkSheet()));
            var alarm = new POU("Alarm", PouType.PROGRAM, new Body(new STWorkSheet()), new PouInterface(new LocalVarWorkSheet()));
            project.PouManager.AddPou(main);
            project.PouManager.AddPou(alarm);
            var cyclic = new IecTask("Cyclic_0", TaskMode.Cyclic);
            var idle = new IecTask("Event_0", TaskMode.Event);
            var onAlarm = new IecTask("Event_1", TaskMode.Event);
            foreach (var task in new[] { cyclic, idle, onAlarm })
            {
                project.TaskManager.AddTask(task);
            }
            cyclic.AddPOUInstance(new PouInstance(main, cyclic));
            onAlarm.AddPOUInstance(new PouInstance(alarm, onAlarm));

            // 300 bytes of 0xFF: byte sum 76500 (0x00012AD4); as 75 four-byte steps 0xFFFFFFB5.
            byte[] executionCode = Enumerable.Repeat((byte)0xFF, 300).ToArray();
            var device = new DeviceInfoObject { HowManyByteOneStep = 4 };
            byte[] header = new ExecutionCodeHeader(project.TaskManager, device, executionCode).GetHeaderContent();

            Assert.Equal(64, header.Length);
            // Only event tasks count, by their place among the event tasks: the second one is bit 1.
            Assert.Equal(new byte[] { 2, 0, 0, 0 }, header.Take(4));
            Assert.Equal(new byte[] { 0, 0, 1, 0x2C }, header.Skip(4).Take(4));
            Assert.Equal(new byte[] { 0, 1 }, header.Skip(16).Take(2));
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xB5 }, header.Skip(28).Take(4));
        }
    }
}
