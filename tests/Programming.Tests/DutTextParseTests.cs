using System;
using System.Linq;
using System.Threading.Tasks;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.TextEditor.TextParser;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// Text editor (147), DUT text: a structure's text becomes the data type's members; a member
    /// declared twice makes the text invalid and leaves the type as it was.
    /// </summary>
    public class DutTextParseTests
    {
        private static (DutParseWrapper parser, DataType motor) MakeParser(string text)
        {
            var dutManager = new DutManager();
            var motor = new DataType("Motor", new StructType()) { CodeSection = text };
            dutManager.AddDataType(motor);
            var types = new BaseType[] { new ElementaryType(ElementaryDataType.INT), new ElementaryType(ElementaryDataType.REAL) };
            return (new DutParseWrapper(dutManager, motor, types), motor);
        }

        [Fact]
        public void StructTextBecomesTheMembersOfTheDataType()
        {
            var (parser, motor) = MakeParser("TYPE Motor :\nSTRUCT\n  Speed : INT;\n  Flags : ARRAY[0..3] OF REAL;\nEND_STRUCT\nEND_TYPE");

            Assert.True(parser.Parse(motor));
            var members = ((StructType)motor.BaseType).StructBody;
            Assert.Equal(new[] { "Speed", "Flags" }, members.Select(x => x.Name));
            Assert.IsType<ArrayType>(members[1].DataType);
        }

        [Fact]
        public void AMemberDeclaredTwiceMakesTheTextInvalid()
        {
            var (parser, motor) = MakeParser("TYPE Motor :\nSTRUCT\n  Speed : INT;\n  Speed : REAL;\nEND_STRUCT\nEND_TYPE");

            Assert.False(parser.Parse(motor));
            Assert.Empty(((StructType)motor.BaseType).StructBody);
        }

        [Fact]
        public void AMemberNameEndingInAnUnderscoreIsRejectedWithoutStallingTheEditor()
        {
            var (parser, motor) = MakeParser("TYPE Motor :\nSTRUCT\n  SpeedOfTheLeftConveyorBelt01_ : INT;\nEND_STRUCT\nEND_TYPE");

            var parse = Task.Run(() => parser.Parse(motor));
            Assert.True(parse.Wait(TimeSpan.FromSeconds(10)));
            Assert.False(parse.Result);
        }

        [Fact]
        public void AnEnumTextThatStopsBeforeEndTypeLeavesTheTypeAsItWas()
        {
            var color = MakeEnum("TYPE Color :\n(Red, Green);");

            Assert.False(color.parser.Parse(color.dut));
            Assert.Empty(((EnumType)color.dut.BaseType).EnumBody);
        }

        [Fact]
        public void AnEnumItemWithoutAValueTakesTheValueAfterThePreviousItem()
        {
            var dutManager = new DutManager();
            var color = new EnumType();
            color.AddValue(new EnumValue("Red"));
            color.AddValue(new EnumValue("Green") { ItemValue = 5 });
            color.AddValue(new EnumValue("Blue"));
            dutManager.AddDataType(new DataType("Color", color));
            int value = -1;

            Assert.True(dutManager.GetEnumValue("Color", "Blue", ref value));
            Assert.Equal(6, value);
        }

        private static (DutParseWrapper parser, DataType dut) MakeEnum(string text)
        {
            var dutManager = new DutManager();
            var color = new DataType("Color", new EnumType()) { CodeSection = text };
            dutManager.AddDataType(color);
            return (new DutParseWrapper(dutManager, color, new BaseType[] { new ElementaryType(ElementaryDataType.INT) }), color);
        }
    }
}
