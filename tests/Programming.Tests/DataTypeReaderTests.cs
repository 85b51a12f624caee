using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using Xunit;

namespace Programming.Tests
{
    public class DataTypeReaderTests
    {
        private static DataTypeReader CreateReader()
        {
            // Wired as the project file reader wires them: the two readers refer to each other.
            var initialValueReader = new InitialValueReader();
            var varTypeReader = new VarTypeReader();
            var varReader = new VariableReader(initialValueReader);
            varReader.VarTypeReader = varTypeReader;
            varTypeReader.VariableReader = varReader;
            return new DataTypeReader(varTypeReader, initialValueReader);
        }

        [Fact]
        public void ReadDataType_ReadsAStructDutWithItsMembers()
        {
            var element = XElement.Parse(
                "<dataType name=\"Recipe\" accessSpecifier=\"public\">" +
                "<baseType><struct>" +
                "<variable name=\"Speed\"><scope><VAR /></scope><type><INT /></type></variable>" +
                "<variable name=\"Values\"><scope><VAR /></scope><type><array><dimension lower=\"0\" upper=\"9\" /><baseType><REAL /></baseType></array></type></variable>" +
                "</struct></baseType>" +
                "<codeSection>TYPE Recipe : STRUCT Speed : INT; END_STRUCT END_TYPE</codeSection>" +
                "</dataType>");

            DataType dut = CreateReader().ReadDataType(element);

            Assert.Equal("Recipe", dut.Name);
            Assert.Equal(AccessSpecifier.PUBLIC, dut.AccessSpecifier);
            var body = ((StructType)dut.BaseType).StructBody;
            Assert.Equal(new[] { "Speed", "Values" }, body.Select(v => v.Name));
            Assert.IsType<ArrayType>(body[1].DataType);
            Assert.StartsWith("TYPE Recipe", dut.CodeSection);
        }

        [Fact]
        public void ReadDataType_WithoutAccessSpecifierIsLocal()
        {
            var element = XElement.Parse("<dataType name=\"Mode\"><baseType><INT /></baseType></dataType>");

            Assert.Equal(AccessSpecifier.Local, CreateReader().ReadDataType(element).AccessSpecifier);
        }
    }
}
