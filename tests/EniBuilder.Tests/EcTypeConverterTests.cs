using EcEniEngine;
using Xunit;

namespace EniBuilder.Tests
{
    /// <summary>
    /// A value entered for a CoE object dictionary entry that does not fit the entry is refused
    /// with null, as an unparsable one is.
    /// </summary>
    public class EcTypeConverterTests
    {
        private static EcEniOdEntry Entry(EcEniOdDataType type, uint bitSize)
        {
            var entry = new EcEniOdEntry { BitSize = bitSize };
            entry.Value.Type = type;
            return entry;
        }

        [Fact]
        public void A_value_too_large_for_the_entry_gives_null()
        {
            Assert.Null(EcTypeConverter.CreateNewCoeOdValue(Entry(EcEniOdDataType.EUnsigned8, 8), "300"));
            Assert.Null(EcTypeConverter.CreateNewCoeOdValue(Entry(EcEniOdDataType.EOctetString, 16), "01 02 03"));
            Assert.Equal(new byte[] { 1, 2 }, EcTypeConverter.CreateNewCoeOdValue(Entry(EcEniOdDataType.EOctetString, 16), "01 02").RawValue);
        }
    }
}
