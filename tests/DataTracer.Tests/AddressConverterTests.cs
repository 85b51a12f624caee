using OscilloscopeBase.Utilities;
using Xunit;

namespace DataTracer.Tests
{
    /// <summary>Device names that each controller's address converter takes or refuses.</summary>
    public class AddressConverterTests
    {
        private static uint? Address(IDevAddrConverter converter, string deviceName)
        {
            uint addr = 0;
            BeginAddrDevPair.TypesOfRegister type = BeginAddrDevPair.TypesOfRegister.BoolRegister;
            return converter.IsLegalDeviceName(deviceName, ref addr, ref type) ? addr : (uint?)null;
        }

        [Fact]
        public void RefusesNamesOutsideTheControllersRanges()
        {
            IDevAddrConverter as300 = new AS300DevAddrConverter(), ah = new AHMotionDevAddrConverter(), es3 = new ES3DevAddrConverter();
            Assert.Equal(0x803Fu, Address(as300, "X63"));
            Assert.Null(Address(as300, "X64"));
            Assert.Equal(0x8040u, Address(ah, "X64"));
            Assert.Equal(100u, Address(es3, "D100"));
            Assert.Null(Address(es3, "X256"));
            Assert.Null(Address(as300, "Q1"));
        }

        [Fact]
        public void AddressGivesBackTheDeviceName()
        {
            string name = null;
            Assert.True(new AS300DevAddrConverter().IsLegalDeviceAddr(BeginAddrDevPair.TypesOfRegister.ValueRegister, 100, ref name));
            Assert.Equal("D100", name);
        }
    }
}
