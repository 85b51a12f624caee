using DeviceSim;
using PelreLin.DranoVel.Product.Device.General.Communication;
using PelreLin.DranoVel.Product.Device.General.Communication.Spec;
using Xunit;

namespace UIFramework.Tests
{
    public class DeviceCommunicationTests
    {
        [Fact]
        public void AGeneralDeviceReadsAndWritesItsRegistersOverEthernet()
        {
            using (var device = new ModbusTcpDevice())
            using (var communication = new GeneralCommunication(new GeneralCommunicationSpec(1, "127.0.0.1", device.Port)))
            {
                Assert.True(communication.Connect());
                Assert.True(communication.IsConnected);

                // A double word takes two registers, the low word first.
                Assert.True(communication.SetValue(0x100, 0x12345678, out byte exceptionCode));
                Assert.Equal(0x5678, device[0x100]);
                Assert.Equal(0x1234, device[0x101]);
                Assert.True(communication.GetValue(0x100, out int value, out exceptionCode));
                Assert.Equal(0x12345678, value);

                Assert.True(communication.Disconnect());
                Assert.False(communication.IsConnected);
            }
        }
    }
}
