using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Tag.Type;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// 136's VarInitialValueChecker, as the variable-table check calls it: a struct variable's
    /// initial value must be a member list; a plain number for it is an error.
    /// </summary>
    public class VarInitialValueCheckTests
    {
        [Fact]
        public void AStructVariableTakesAMemberListButNotAPlainNumber()
        {
            var project = new ProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new TaskManager(), new FbInstanceManager(8), new InterfaceManager(), null, null);
            var motor = new DataType("MotorData", new StructType());
            ((StructType)motor.BaseType).StructBody.Add(new Variable("Speed", new ElementaryType(ElementaryDataType.INT), VarScope.VAR));
            project.DutManager.AddDataType(motor);
            var checker = new VarInitialValueChecker(new PelreLin.DranoVel.Plc.Devices.AS.Options.AsVarOptionManager(), project);

            var members = new StructValue();
            members.AddStructMemberValue(new StructMemberValue("Speed") { MemberValue = new SimpleValue { Value = "5" } });

            Assert.True(checker.IsValidInitialValue(new DerivedType("MotorData"), members));
            Assert.False(checker.IsValidInitialValue(new DerivedType("MotorData"), new SimpleValue { Value = "5" }));
        }
    }
}
