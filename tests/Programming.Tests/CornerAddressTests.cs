using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.CornerProgramming.Address;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Tag.Type;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// The motion controller's address manager (096's CornerAddressManager): a monitored address takes its size from
    /// the type of the variable at it, as the controller's programming resolves it through OnTryGetDataTypeFromAddressEvent.
    /// </summary>
    public class CornerAddressTests
    {
        [Theory]
        [InlineData(ElementaryDataType.WORD, SizeUnit.W)]
        [InlineData(ElementaryDataType.LTIME, SizeUnit.L)]
        public void AnAddressIsSizedByTheTypeOfItsVariable(ElementaryDataType type, SizeUnit size)
        {
            var manager = new CornerAddressManager();
            manager.OnTryGetDataTypeFromAddressEvent += address => new ElementaryType(type);

            Assert.True(manager.ValidateAddressFormat("%M10", out Addressing addressing));
            Assert.Equal(size, addressing.SizeUnit);
        }
    }
}
