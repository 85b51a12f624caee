using System.Collections.Generic;
using System.Xml.Linq;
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

        [Fact]
        public void DeviceWithoutNumSysReadsItsAddressInDecimal()
        {
            var d = new RegisterUnit(XElement.Parse("<Device-1 Name='D' ObjType='WORD'><Address-1 UserRange='0' HexAddr='0x1000' AddrLen='100' /></Device-1>"));

            Assert.True(RegisterUnit.ConvertToHexMemAddress(d, "17", out ulong hexAddress));
            Assert.Equal(0x1011UL, hexAddress);
        }
    }
}
