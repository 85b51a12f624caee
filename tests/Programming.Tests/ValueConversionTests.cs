using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// Value texts of the programming utilities (149): a 64-bit value shown in another base, and a
    /// legacy initial value escaped as an IEC string literal.
    /// </summary>
    public class ValueConversionTests
    {
        [Fact]
        public void SixtyFourBitDecimalIsShownAsPositionalHex()
        {
            Assert.True(Conversion.TryDecimalToHex("256", BitSize.Bit64, out string hex));
            Assert.Equal("100", hex);
        }

        [Fact]
        public void PipeStaysAsItIsInIecStringLiteral()
        {
            Assert.Equal("a|b$$", "a|b$".GetIECStringLiteral());
        }
    }
}
