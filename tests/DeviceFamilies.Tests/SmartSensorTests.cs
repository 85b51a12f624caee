using System;
using DeviceSim;
using PelreLin.DranoVel.Product.Device.General;
using PelreLin.DranoVel.SmartSensor.Ld.Function;
using PelreLin.DranoVel.SmartSensor.Ld.Language;
using Xunit;

namespace DeviceFamilies.Tests
{
    public class SmartSensorTests
    {
        private class Resource : ILdResource
        {
        }

        [Theory]
        [InlineData(typeof(LdMeasurement))]
        [InlineData(typeof(LdOperation))]
        [InlineData(typeof(LdDeviceConfiguration))]
        [InlineData(typeof(LdMonitor))]
        [InlineData(typeof(LdAutoTuning))]
        [InlineData(typeof(LdErrorMessage))]
        public void AFunctionNodeFollowsItsSensorsConnection(Type nodeType)
        {
            using (var sensor = new ModbusTcpDevice())
            using (var device = new GeneralDevice(1, "127.0.0.1", sensor.Port))
            {
                var node = (LdNodeBase)Activator.CreateInstance(nodeType, device, new Resource());
                Assert.False(node.IsOnline);
                Assert.False(node.IsConnected);

                Assert.True(device.Communication.Connect());
                Assert.True(node.IsConnected);

                node.Dispose();
                Assert.False(node.IsConnected);
            }
        }
    }
}
