using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using Caliburn.Micro;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Loop;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Globalization;
using Xunit;

namespace Programming.Tests
{
    public class DutCheckTests
    {
        // The product's analyzers (106, 096) only add the array and derived-type rules; the
        // member checks under test are those of the base class.
        private class Analyzer : DutSemanticAnalyzerBase
        {
            public Analyzer(IEnumerable<BaseType> typeList, VarTypeParser parser) : base(new KeyWordManager(), typeList, parser) { }
            protected override void CheckArraySubRange(DutParser.ArrayTypeContext arrayType) { }
            protected override void CheckIsSupportDerivedType(DerivedType type, IToken token) { }
        }

        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        [Fact]
        public void BuildDut_ReportsWrongTypeAndDuplicateMemberWhereTheyAre()
        {
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            IoC.GetInstance = (type, key) => type == typeof(ILanguageManager) ? languageManager : null;

            var parser = new VarTypeParser();
            parser.TryGetVariableTableType("INT", out BaseType intType);
            var builder = new DutBuilder(new Analyzer(new[] { intType }, parser), new ProjectCircularChecker());

            var dut = new DataType("Recipe", new StructType());
            dut.CodeSection = "TYPE Recipe : STRUCT\n  Speed : INT;\n  Ratio : REAL;\n  Speed : INT;\nEND_STRUCT END_TYPE";
            var errors = builder.BuildDut(null, dut).ToList();

            Assert.False(dut.IsValid);
            var wrongType = Assert.Single(errors, e => e.ErrorCode == "0500.1001");
            Assert.Equal((3, 10), (wrongType.Line, wrongType.Column));
            var duplicate = Assert.Single(errors, e => e.ErrorCode == "0500.0244");
            Assert.Equal((4, 2), (duplicate.Line, duplicate.Column));
            Assert.Equal(2, errors.Count);

            dut.CodeSection = "TYPE Recipe : STRUCT Speed : INT; END_STRUCT END_TYPE";
            Assert.Empty(builder.BuildDut(null, dut));
            Assert.True(dut.IsValid);
        }
    }
}
