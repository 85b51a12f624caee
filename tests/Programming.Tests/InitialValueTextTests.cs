using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Tag.Parser;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// 158's initial values as the variable table takes them in: typed text, and the value element of a
    /// PLCopen file.
    /// </summary>
    public class InitialValueTextTests
    {
        [Fact]
        public void AStructArrayWithARepeatedMiddleGroupGivesEveryElement()
        {
            var value = InitialValueParser.SetInitialValue("[(a:=1), 3(a:=2), (a:=3)]") as ArrayValue;

            Assert.NotNull(value);
            Assert.Equal(new[] { "1", "2", "2", "2", "3" },
                value.ArrayValueList.Select(v => ((StructValue)v).StructValueList.Single().MemberValue.ToString()));
        }

        [Fact]
        public void AStructValueOfAPLCopenFileIsReadWithItsMembers()
        {
            var element = XElement.Parse("<initialValue><structValue>" +
                "<value member=\"Speed\"><simpleValue value=\"5\" /></value>" +
                "<value member=\"Mode\"><simpleValue value=\"2\" /></value>" +
                "</structValue></initialValue>");

            var value = new InitialValueReader().ReadInitialValue(element) as StructValue;

            Assert.Equal(new[] { "Speed:5", "Mode:2" }, value.StructValueList.Select(m => m.Member + ":" + m.MemberValue));
        }
    }
}
