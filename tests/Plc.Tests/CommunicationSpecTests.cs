using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.PLC.Function.Communication;
using Xunit;

namespace Plc.Tests
{
    /// <summary>The controller's communication spec, made from the ports of its description file.</summary>
    public class CommunicationSpecTests
    {
        [Fact]
        public void EthernetSpecByPortName_GivesTheSpecOfThatPort()
        {
            var spec = ((PlcCommunication)AsPlc.NewController().Communication).Spec;

            Assert.True(spec.EthernetSpecByPortName("Ethernet", out IModbusEthernetSpec ethernet));
            Assert.Same(spec.DefaultEthernetSpec, ethernet);
        }
    }
}
