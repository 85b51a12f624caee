namespace PelreLin.DranoVel.Communication.Setup.Modbus
{
    using System.IO.Ports;
    using PelreLin.DranoVel.ProjectFile.Latest;

    /// <summary>
    /// The settings of a Modbus line on a serial port.
    /// </summary>
    public interface IModbusSerialPortSetupData
    {
        int Baudrate { get; set; }
        Parity Parity { get; set; }
        int DataBits { get; set; }
        StopBits StopBits { get; set; }
        byte StationNumber { get; set; }
        string PortName { get; set; }
        ProtocolType Protocol { get; set; }
        int ReceiveTimeOut { get; set; }
    }

    public class ModbusSerialPortSetupData : IModbusSerialPortSetupData
    {
        public ModbusSerialPortSetupData()
        {
        }

        public ModbusSerialPortSetupData(int baudrate, Parity parity, int dataBits, StopBits stopBits, byte stationNumber, string portName, ProtocolType protocol)
        {
            Baudrate = baudrate;
            Parity = parity;
            DataBits = dataBits;
            StopBits = stopBits;
            StationNumber = stationNumber;
            PortName = portName;
            Protocol = protocol;
        }

        public int Baudrate { get; set; }
        public Parity Parity { get; set; }
        public int DataBits { get; set; }
        public StopBits StopBits { get; set; }
        public byte StationNumber { get; set; }
        public string PortName { get; set; }
        public ProtocolType Protocol { get; set; }
        public int ReceiveTimeOut { get; set; }

        /// <summary>
        /// Takes over every setting of source.
        /// </summary>
        public void Copy(IModbusSerialPortSetupData source)
        {
            Baudrate = source.Baudrate;
            Parity = source.Parity;
            DataBits = source.DataBits;
            StopBits = source.StopBits;
            StationNumber = source.StationNumber;
            PortName = source.PortName;
            Protocol = source.Protocol;
            ReceiveTimeOut = source.ReceiveTimeOut;
        }

        public ModbusSerialPortSetupData Clone()
        {
            return (ModbusSerialPortSetupData)MemberwiseClone();
        }
    }
}
