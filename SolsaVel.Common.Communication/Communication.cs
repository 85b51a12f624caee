using SolsaVel.Common.Communication.Connector;
using System.Collections.Generic;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Communication.Protocol.DVP;
using SolsaVel.Common.Communication.Protocol.Modbus;
using SolsaVel.Common.Communication.Protocol.QIP;

namespace SolsaVel.Common.Communication
{
    /// <summary>
    /// One device link: the connector carries the frames that the packet factories build and read.
    /// </summary>
    public class Communication
    {
        private readonly IConnector _connector;

        public Communication(IConnector connector)
        {
            _connector = connector;
        }

        public ModbusPacketFactory ModbusPacketFactory { get; } = new ModbusPacketFactory();

        public QipPacketFactory QipPacketFactory { get; } = new QipPacketFactory();

        public AhPacketFactory AhPacketFactory { get; set; } = new AhPacketFactory();

        public AsPacketFactory AsPacketFactory { get; } = new AsPacketFactory();

        public DVPSecondProtocolPacketFactory DVPSecondProtocolPacketFactory { get; } = new DVPSecondProtocolPacketFactory();

        public IConnector GetConnector()
        {
            return _connector;
        }

        public bool IsConnected()
        {
            return _connector.IsConnected();
        }

        public void Open()
        {
            _connector.Open();
        }

        public void Close()
        {
            _connector.Close();
        }

        public void Send(byte[] packet)
        {
            _connector.Send(packet);
        }

        /// <summary>
        /// The reply to the packet; empty when none came.
        /// </summary>
        public byte[] SendAndReceive(byte[] packet)
        {
            _connector.Send(packet);
            return _connector.Receive();
        }

        /// <summary>
        /// Every reply to the last broadcast packet, with the address of its sender.
        /// </summary>
        public List<(string sourceAddress, byte[] PacketBytes)> ReceiveAllBroadcastWithSourceAddress()
        {
            return _connector.ReceiveAll();
        }
    }
}
