using System.IO;
using System.Text;
using PelreLin.DranoVel.Programming.Converter;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// A legacy POU saved in an ANSI code page (205): the converter reads it back in that code page, so
    /// the imported text keeps its non-ASCII names.
    /// </summary>
    public class LegacyPouConverterTests
    {
        [Fact]
        public void AnsiPouFileIsReadInItsCodePage()
        {
            string text = "PROGRAM Main\r\nVAR\r\n  Température : INT := 5;\r\nEND_VAR\r\nEND_PROGRAM";
            Encoding latin1 = Encoding.GetEncoding(28591);
            string path = Path.Combine(Path.GetTempPath(), "legacy_pou_" + System.Guid.NewGuid().ToString("N") + ".st");
            File.WriteAllBytes(path, latin1.GetBytes(text));
            try
            {
                Assert.Equal(text, new AnsiToUnicodeTransfer().TransAnsiToUnicodeString(path, latin1));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
