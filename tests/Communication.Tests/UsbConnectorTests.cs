using PelreLin.DranoVel.Communication.Connector;
using Xunit;

namespace Communication.Tests
{
    public class UsbConnectorTests
    {
        [Fact]
        public void Usb_WithNoDevice_ReceiveFails()
        {
            var connector = new UsbConnector(0x5D, 0x305, "USB");
            Assert.Equal(ConnectorType.USB, connector.Type);
            connector.Open();
            connector.Send(new byte[] { 1, 0x03, 0, 0, 0, 1 });
            Assert.Equal(-1, connector.Receive(out byte[] buffer, 0));
            connector.Close();
        }
    }
}
