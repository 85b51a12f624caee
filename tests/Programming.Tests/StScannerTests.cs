using System.Linq;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using Xunit;

namespace Programming.Tests
{
    public class StScannerTests
    {
        // The checker's usage scan (UsageScanner) and the ST editor take their variable candidates
        // from this scan of an ST body.
        [Fact]
        public void ScanAddVariableCandiate_FindsVariablesFunctionsAndFbCallsOfAnStBody()
        {
            const string st = "if Start AND NOT Stop then\r\n" +
                              "    Motor.Speed := ADD(Setpoint, 5);\r\n" +
                              "    Timer1(IN := Start, PT := T#1s);\r\n" +
                              "end_if;\r\n" +
                              "FOR i := 1 TO 10 DO Count := Count + i; END_FOR;";

            var tokens = new StScanner().ScanAddVariableCandiate(st);
            var names = tokens.Select(t => t.Text).ToList();

            Assert.Contains("Start", names);
            Assert.Contains("Stop", names);
            Assert.Contains("Motor.Speed", names);
            Assert.Contains("Timer1", names);
            Assert.Contains("Count", names);
            Assert.Contains("i", names);
            // The function name is a candidate too, and its arguments carry it as their ApiName.
            Assert.Contains("ADD", names);
            Assert.Equal("ADD", tokens.First(t => t.Text == "Setpoint").ApiName);
            Assert.Equal(string.Empty, tokens.First(t => t.Text == "Motor.Speed").ApiName);
            var motor = tokens.First(t => t.Text == "Motor.Speed");
            Assert.Equal(2, motor.Line);
            Assert.Equal(4, motor.Column);
        }

        [Fact]
        public void ScanFuncInfo_GivesEachCallWithItsArguments()
        {
            var infos = new StScanner().ScanFuncInfo("x := MAX(a + 1, LIMIT(0, b, 10));");

            var max = infos.Single(f => f.Main.Text == "MAX");
            Assert.Equal(new[] { "a + 1", "LIMIT(0, b, 10)" }, max.ParameterList.Select(p => p.Text));
            Assert.Equal(3, infos.Single(f => f.Main.Text == "LIMIT").ParameterList.Count);
        }
    }
}
