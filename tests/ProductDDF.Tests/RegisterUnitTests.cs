using System.Collections.Generic;
using PelreLin.DranoVel.Product.DDF.Parser;
using Xunit;

namespace ProductDDF.Tests
{
    public class RegisterUnitTests
    {
        [Fact]
        public void OctalDeviceInALaterBlockGetsItsOctalUserAddress()
        {
            // X0..X7 in the first block, X10..X17 (octal) in the second.
            var x = RegisterUnit.NewRegisterUnit("X", Type.BIT, InputBase.OCTAL, false, new List<RegisterUnit.AddressInfo>
            {
                new RegisterUnit.AddressInfo(null) { DeviceStart = 0, HexMemoryStart = 0x400, AddressLength = 8 },
                new RegisterUnit.AddressInfo(null) { DeviceStart = 10, HexMemoryStart = 0x600, AddressLength = 8 },
            });

            Assert.True(RegisterUnit.ConvertToUserAddress(new List<RegisterUnit> { x }, 0x601, out string address));
            Assert.Equal("X11", address);
        }
    }
}
