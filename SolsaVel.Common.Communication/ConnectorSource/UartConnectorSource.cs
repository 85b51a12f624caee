using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Communication.ConnectorSource
{
    /// <summary>
    /// A node reached over a serial (UART) port with the Modbus serial settings.
    /// </summary>
    public class UartConnectorSource : ConnectorSource
    {
        public string PortName { get; set; } = string.Empty;

        public Mode Mode { get; set; } = Mode.RTU;

        public int DataBits { get; set; } = 8;

        public UartOption.Parity Parity { get; set; } = UartOption.Parity.None;

        public UartOption.StopBits StopBits { get; set; } = UartOption.StopBits.One;

        public int BaudRate { get; set; } = 9600;

        /// <summary>
        /// The serial ports of this computer as (device name, port name) pairs; the port's own name
        /// stands for both.
        /// </summary>
        public static IEnumerable<(string, string)> GetComPortNames()
        {
            return SerialPort.GetPortNames().OrderBy(x => x).Select(x => (x, x));
        }

        public override ConnectorSource Clone()
        {
            return (UartConnectorSource)MemberwiseClone();
        }

        public override IConnector CreateConnector()
        {
            return new UartConnector(this);
        }
    }

    /// <summary>
    /// Frames written to and read from a serial port as they are; a reply that does not come in
    /// time reads as an empty frame.
    /// </summary>
    public class UartConnector : IConnector
    {
        private readonly SerialPort _port;

        public UartConnector(UartConnectorSource source)
        {
            _port = new SerialPort(source.PortName, source.BaudRate,
                source.Parity == UartOption.Parity.Odd ? Parity.Odd : source.Parity == UartOption.Parity.Even ? Parity.Even : Parity.None,
                source.DataBits,
                source.StopBits == UartOption.StopBits.Two ? StopBits.Two : StopBits.One)
            {
                ReadTimeout = source.TimeoutMs,
                WriteTimeout = source.TimeoutMs,
            };
        }

        public bool IsConnected() => _port.IsOpen;

        public void Open() => _port.Open();

        public void Close() => _port.Close();

        public void Send(byte[] frame) => _port.Write(frame, 0, frame.Length);

        public byte[] Receive()
        {
            var buffer = new List<byte>();
            try
            {
                buffer.Add((byte)_port.ReadByte());
                while (_port.BytesToRead > 0)
                {
                    buffer.Add((byte)_port.ReadByte());
                }
            }
            catch (System.TimeoutException)
            {
            }
            return buffer.ToArray();
        }

        public List<(string sourceAddress, byte[] PacketBytes)> ReceiveAll()
        {
            var frame = Receive();
            var list = new List<(string sourceAddress, byte[] PacketBytes)>();
            if (frame.Length > 0)
            {
                list.Add((_port.PortName, frame));
            }
            return list;
        }
    }
}
