using System.Xml.Linq;
using PelreLin.DranoVel.Motion.AxesTag.Parser;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using Xunit;

namespace Motion.Tests
{
    public class AxisTagTests
    {
        // An axis variable of the project file is read into a tag with its scope, type, address,
        // qualifiers and comment.
        [Fact]
        public void AxisParameterReaderReadsAnAxisTag()
        {
            var initialValueReader = new InitialValueReader();
            var varTypeReader = new VarTypeReader();
            var reader = new AxisParameterReader(initialValueReader) { VarTypeReader = varTypeReader };
            varTypeReader.VariableReader = reader;

            Variable axis = reader.ReadVariable(XElement.Parse(
                "<variable name=\"Axis1\" address=\"%MW100\"><scope><VAR_GLOBAL /></scope>" +
                "<type><derived name=\"AXIS_REF\" /></type><qualifier retain=\"true\" constant=\"false\" />" +
                "<documentation>X axis</documentation></variable>"));

            Assert.Equal("Axis1", axis.Name);
            Assert.Equal(VarScope.VAR_GLOBAL, axis.VariableClass);
            Assert.IsType<DerivedType>(axis.DataType);
            Assert.Equal("%MW100", axis.Address);
            Assert.Equal(VarQualifier.RETAIN, Assert.Single(axis.VariableQualifiers));
            Assert.Equal("X axis", axis.Comment);
        }
    }
}
