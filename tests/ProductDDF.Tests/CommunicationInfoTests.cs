using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.DDF.Parser;
using Xunit;

namespace ProductDDF.Tests
{
    public class CommunicationInfoTests
    {
        // The communication section of a DDF: a serial port (RS-485) and an Ethernet port.
        private const string CommunicationSection =
            "<Communication><OrigVersion CurrentFWVer='1.02'>" +
            "<Port DefPCCommPortId='2'>" +
            "<Port-1 Id='1' Name='COM1' DefItemNum='1'><Item-1 InterfaceType='RS-485' /></Port-1>" +
            "<Port-2 Id='2' Name='LAN' DefItemNum='1'><Item-1 InterfaceType='Ethernet' /></Port-2>" +
            "</Port><Baudrate /><Format /></OrigVersion></Communication>";

        [Fact]
        public void PortsOfTheSectionTellSerialFromEthernet()
        {
            var info = Parser.GetCommunicationInfoByNode(XElement.Parse(CommunicationSection));

            Assert.Equal(2, info.Ports.Count);
            var serial = info.GetPortById(1);
            var ethernet = info.GetPortById(2);
            Assert.True(serial.HasSerialPortItem());
            Assert.False(serial.HasEthernetPortItem());
            Assert.True(ethernet.HasEthernetPortItem());
            Assert.False(ethernet.HasSerialPortItem());
        }
    }
}
