using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Ports;
using System.ComponentModel;
using PelreLin.DranoVel.WinOS;

namespace PelreLin.DranoVel.Communication.Connector
{
    /// <summary>
    /// The transceiver of data in uart way.
    /// </summary>
    public class UartConnector : ConnectorBase, IConnector
    {
        /// <summary>
        /// The read buffer size.
        /// </summary>
        protected const int READ_BUFFER_SIZE = 12000;
        /// <summary>
        /// The write buffer size.
        /// </summary>
        protected const int WRITE_BUFFER_SIZE = 1024;
        /// <summary>
        /// The read timeout.
        /// </summary>
        protected const int READ_TIMEOUT = 1000;
        /// <summary>
        /// The write timeout.
        /// </summary>
        protected const int WRITE_TIMEOUT = 500;
        /// <summary>
        /// The Uart type.
        /// </summary>
        public const string TYPE = "UART";
        /// <summary>
        /// The internal uart serial port.
        /// </summary>
        protected SerialPort serialPort = new SerialPort();
        /// <summary>
        /// Initial a uart connector with port and default configuration.
        /// </summary>
        /// <param name="baudrate">The baudrate of uart.</param>
        /// <param name="comPort">The port name of uart.</param>
        /// <param name="name">The name of uart.</param>
        public UartConnector(int baudrate, string comPort, string name = "")
        {
            // The defaults are 8 data bits, no parity and two stop bits. An empty name makes the
            // port name the display name, and a null name throws on Length.
            Setup(comPort, baudrate, 8, System.IO.Ports.Parity.None, StopBits.Two, READ_BUFFER_SIZE, WRITE_BUFFER_SIZE, READ_TIMEOUT, WRITE_TIMEOUT, name.Length > 0 ? name : comPort);
        }
        /// <summary>
        /// Initial a uart connector.
        /// </summary>
        /// <param name="comPort">The port name of uart.</param>
        /// <param name="baudrate">The baudrate of uart.</param>
        /// <param name="dataBits">The data bits of uart.</param>
        /// <param name="parity">The parity of uart.</param>
        /// <param name="stopBits">The stop bits of uart.</param>
        /// <param name="readBufferSize">The read buffer size.</param>
        /// <param name="writeBufferSize">The write buffer size.</param>
        /// <param name="readTimeout">The read timeout.</param>
        /// <param name="writeTimeout">The write timeout.</param>
        /// <param name="name">The uart name that is better to distinguish each uart.</param>
        public UartConnector(string comPort, int baudrate, int dataBits = 8, Parity parity = Parity.None, StopBits stopBits = StopBits.Two, int readBufferSize = READ_BUFFER_SIZE, int writeBufferSize = WRITE_BUFFER_SIZE, int readTimeout = READ_TIMEOUT, int writeTimeout = WRITE_TIMEOUT, string name = "")
        {
            Setup(comPort, baudrate, dataBits, parity, stopBits, readBufferSize, writeBufferSize, readTimeout, writeTimeout, name.Length > 0 ? name : comPort);
        }
        /// <summary>
        /// Setup uart with configurations
        /// </summary>
        protected void Setup(string comPort, int baudrate, int dataBits, Parity parity, StopBits stopBits, int readBufferSize, int writeBufferSize, int readTimeout, int writeTimeout, string name = "")
        {
            // A null or empty port leaves SerialPort's own default port name in place and skips
            // the driver lookup.
            if (!string.IsNullOrEmpty(comPort))
                ComPort = comPort;
            Baudrate = baudrate;
            DataBits = dataBits;
            Parity = parity;
            StopBits = stopBits;
            ReadBufferSize = readBufferSize;
            WriteBufferSize = writeBufferSize;
            ReadTimeout = readTimeout;
            WriteTimeout = writeTimeout;
            Name = name;
            // Handlers are attached on each Setup call, and each constructor calls Setup once, so
            // each event is subscribed once per instance.
            serialPort.DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived);
            serialPort.ErrorReceived += new SerialErrorReceivedEventHandler(serialPort_ErrorReceived);
        }
        /// <summary>
        /// Uart's Connectors.
        /// </summary>
        public static IList<ConnectorBase> Connectors
        {
            get
            {
                List<ConnectorBase> list = new List<ConnectorBase>();
                foreach (ConnectorBase connector in ConnectorBase.Connectors)
                {
                    // The result is a read-only snapshot, so connectors registered later are not
                    // reflected in a list taken earlier.
                    if (connector is UartConnector)
                    {
                        list.Add(connector);
                    }
                }
                return list.AsReadOnly();
            }
        }
        /// <summary>
        /// Gets the description of uart
        /// </summary>
        public override string Description
        {
            get { return ComPort; }
        }
        /// <summary>
        /// Gets the type of uart that is Uart.
        /// </summary>
        public override string Type
        {
            get { return TYPE; }
        }
        /// <summary>
        /// Gets or sets the port name of uart.
        /// </summary>
        [Category("UART")]
        public virtual string ComPort
        {
            get { return serialPort.PortName; }
            set
            {
                serialPort.PortName = value;
                try
                {
                    // The ")" is appended so that a port such as COM1 matches only a device name
                    // ending in "(COM1)" and not one ending in "(COM10)". Any lookup failure is
                    // swallowed so that setting the port name never fails because of it; in that
                    // case DriverInfor keeps its previous value.
                    List<string> result = DeviceManagerInformation.GetComPortInformation(value + ")");
                    this.DriverInfor = result.Count > 0 ? result[0] : "";
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Gets the driver information. 
        /// </summary>
        public string DriverInfor
        {
            get;
            protected set;
        }
        /// <summary>
        /// Gets or sets the baudrate of uart.
        /// </summary>
        [Category("UART")]
        public virtual int Baudrate
        {
            get { return serialPort.BaudRate; }
            set
            {
                serialPort.BaudRate = value;
            }
        }
        /// <summary>
        /// Gets or sets the data bits of uart.
        /// </summary>
        [Category("UART")]
        public virtual int DataBits
        {
            get { return serialPort.DataBits; }
            set
            {
                serialPort.DataBits = value;
            }
        }
        /// <summary>
        /// Gets or sets the stop bits of uart.
        /// </summary>
        [Category("UART")]
        public virtual StopBits StopBits
        {
            get { return serialPort.StopBits; }
            set
            {
                serialPort.StopBits = value;
            }
        }
        /// <summary>
        /// Gets or sets the parity of uart.
        /// </summary>
        [Category("UART")]
        public virtual Parity Parity
        {
            get { return serialPort.Parity; }
            set
            {
                serialPort.Parity = value;
            }
        }
        /// <summary>
        /// Gets whether the uart is successfully open.
        /// </summary>
        public override bool IsConnected
        {
            // This mirrors SerialPort.IsOpen and says nothing about whether a device answers on
            // the line.
            get { return serialPort.IsOpen; }
        }
        /// <summary>
        /// Gets and sets the write buffer size.
        /// </summary>
        [Category("UART")]
        public virtual int WriteBufferSize
        {
            get
            {
                return serialPort.WriteBufferSize;
            }
            set
            {
                // SerialPort rejects buffer size changes while the port is open, so set this
                // before Open.
                serialPort.WriteBufferSize = value;
            }
        }
        /// <summary>
        /// Gets and sets the read buffer size.
        /// </summary>
        [Category("UART")]
        public virtual int ReadBufferSize
        {
            get
            {
                return serialPort.ReadBufferSize;
            }
            set
            {
                // Like the write buffer size, this is fixed once the port is open, and the default
                // profile asks for 12000 bytes.
                serialPort.ReadBufferSize = value;
            }
        }
        /// <summary>
        /// Gets and sets the read timeout.
        /// </summary>
        [Category("UART")]
        public virtual int ReadTimeout
        {
            get
            {
                return serialPort.ReadTimeout;
            }
            set
            {
                // The value is in milliseconds, and the default of 1000 bounds how long a blocking
                // read waits.
                serialPort.ReadTimeout = value;
            }
        }
        /// <summary>
        /// Gets and sets the write timeout.
        /// </summary>
        [Category("UART")]
        public virtual int WriteTimeout
        {
            get
            {
                return serialPort.WriteTimeout;
            }
            set
            {
                serialPort.WriteTimeout = value;
            }
        }
        /// <summary>
        /// Gets the ports of uart in Windows.
        /// </summary>
        public static string[] PortNames
        {
            // The system is queried on every access, so the list reflects devices plugged in or
            // removed since the last call.
            get { return System.IO.Ports.SerialPort.GetPortNames(); }
        }
        /// <summary>
        /// Gets the setup a form for configuration of connector.
        /// </summary>
        public override System.Windows.Forms.Form SetupForm
        {
            get
            {
                // The form is reused until it is disposed, which happens when it is closed, and
                // then it is rebuilt for this connector.
                if (this.frmSetupWindow == null || this.frmSetupWindow.IsDisposed)
                {
                    this.frmSetupWindow = new UartSetupWindow(this);
                }
                return this.frmSetupWindow;
            }
        }
        /// <summary>
        /// Open a uart connector.
        /// </summary>
        public override void Open()
        {
            // The buffers are cleared after every Open, even when the port was already open, so
            // bytes left from before are never delivered. ClearBuffer takes the same lock again,
            // which is allowed because Monitor locks are reentrant. OnOpen is raised outside the
            // lock so handlers can call back into this connector.
            lock (this)
            {
                if (!serialPort.IsOpen)
                    serialPort.Open();
                this.ClearBuffer();
            }
            OnOpen(this, null);
        }
        /// <summary>
        /// Close a uart connector.
        /// </summary>
        public override void Close()
        {
            lock (this)
            {
                // The discards are only done on an open port, because SerialPort throws on them
                // when the port is closed. Close itself may be called on a port that is already
                // closed.
                if (serialPort.IsOpen)
                    ClearBuffer();
                serialPort.Close();
            }
            OnClosed(this, null);
        }
        /// <summary>
        /// Send data with size and offset.
        /// </summary>
        /// <param name="buffer">The buffer which contains the data to be sent.</param>
        /// <param name="count">The count of data to be transfered</param>
        /// <param name="offset">The offset where the starting of sending data.</param>
        public virtual void Send(byte[] buffer, int count, int offset = 0)
        {
            lock (this)
            {
                // SerialPort.Write takes offset before count, which is the reverse of this
                // method's parameter order. If the write times out after WriteTimeout
                // milliseconds, the exception propagates and OnDataSend is not raised. The event
                // receives the whole buffer, not only the slice that was sent.
                serialPort.Write(buffer, offset, count);
            }
            OnDataSend(this, buffer);
        }
        /// <summary>
        /// Send data with the default size and without offset.
        /// </summary>
        /// <param name="data">The buffer which contains the data to be sent.</param>
        public virtual void Send(byte[] data)
        {
            this.Send(data, data.Length, 0);
        }
        /// <summary>
        /// Receives bytes from uart.
        /// </summary>
        /// <returns>The bytes received from uart.</returns>
        public virtual byte[] Receive()
        {
            byte[] result;
            // The size is the count of bytes waiting at this moment. Null is returned when nothing
            // was read, so callers must check for null and not for an empty array.
            int length = this.Receive(out result, 0, serialPort.BytesToRead);
            if (length <= 0)
                return null;
            byte[] data = new byte[length];
            Array.Copy(result, data, length);
            return data;
        }
        /// <summary>
        /// Receives bytes with offset and size from uart.
        /// </summary>
        /// <param name="buffer">The buffer which contains the received data from uart.</param>
        /// <param name="offset">The offset of receiving data in buffer.</param>
        /// <param name="size">The size of receiving data by byte.</param>
        public virtual int Receive(out byte[] buffer, int offset, int size)
        {
            int length = 0;
            lock (this)
            {
                // The returned array has offset + size bytes, and the data starts at offset, so
                // the first offset bytes stay zero. The DataReceived event is given this whole
                // array, not just the bytes read. Read may return fewer bytes than size, so
                // callers must use the returned length.
                buffer = new byte[offset + size];
                if (buffer.Length == 0)
                    return 0;
                if (serialPort.BytesToRead > 0)
                {
                    length = serialPort.Read(buffer, offset, size);
                }
            }
            if (length > 0)
                OnDataReceived(this, buffer);
            return length;
        }
        /// <summary>
        /// Receives bytes with offset and the size on the buffer of uart.
        /// </summary>
        /// <param name="buffer">It has received data.</param>
        /// <param name="offset">It's the offset of buffer that the receiving data is stored into.</param>
        public virtual int Receive(out byte[] buffer, int offset)
        {
            // BytesToRead is read before the lock is taken, so bytes that arrive later wait for
            // the next call.
            int size = serialPort.BytesToRead;
            return Receive(out buffer, offset, size);
        }
        /// <summary>
        /// Clears the buffer both with sending and receiving data.
        /// </summary>
        public virtual void ClearBuffer()
        {
            lock (this)
            {
                serialPort.DiscardInBuffer();
                serialPort.DiscardOutBuffer();
                // Reading once more after the discards drops any bytes that arrived in between. It
                // can raise the data-received event if such bytes exist.
                this.Receive();//Remove the buffer data
            }
        }
        /// <summary>
        /// Uart data received.
        /// </summary>
        /// <param name="sender">The UartConnector instance.</param>
        /// <param name="e">Uart data received.</param>
        protected void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // SerialPort raises this event on a secondary thread. Exceptions are recorded here so
            // a handler's failure cannot escape on that thread. No data is passed; handlers are
            // expected to call Receive.
            try
            {
                OnDataReceiving(this, null);
            }
            catch (Exception exp)
            {
                ErrorProcessor.Record(exp);
            }
        }
        /// <summary>
        /// It's uart's errors receivings.
        /// </summary>
        /// <param name="sender">The UartConnector instance.</param>
        /// <param name="e">Errors that are received.</param>
        protected void serialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            ErrorProcessor.Record("Error event of internal of the uart, " + e.ToString());
        }
        /// <summary>
        /// Gets the string about behavior and each of properties.
        /// </summary>
        /// <returns>The string about behavior and each of properties.</returns>
        public override string ToString()
        {
            // The field order here must match the indexes read in Parse, for example
            // "Dev1,COM3,9600,8,None,Two,12000,1024,1000,500". Parity and StopBits are written as
            // enum names so Enum.Parse can read them back, and a comma inside the name or port
            // would shift every later field.
            List<string> items = new List<string>();
            items.Add(this.Name);
            items.Add(this.ComPort);
            items.Add(this.Baudrate.ToString());
            items.Add(this.DataBits.ToString());
            items.Add(this.Parity.ToString());
            items.Add(this.StopBits.ToString());
            items.Add(serialPort.ReadBufferSize.ToString());
            items.Add(serialPort.WriteBufferSize.ToString());
            items.Add(serialPort.ReadTimeout.ToString());
            items.Add(serialPort.WriteTimeout.ToString());
            return string.Join(",", items);
        }
        /// <summary>
        /// Parse a uart based on configuration data and creates an instance based on it.
        /// </summary>
        /// <param name="profile">The configuration data used for recovery the uart's configuration.</param>
        /// <returns>A uart instance that has been recovered.</returns>
        public static UartConnector Parse(string profile)
        {
            // The profile must hold at least ten comma-separated fields in the ToString order.
            // Fewer fields throw IndexOutOfRangeException, and a non-numeric or unknown enum text
            // throws FormatException or ArgumentException. An empty name falls back to the port
            // name.
            string[] items = profile.Split(',');
            string name = items[0];
            string comPort = items[1];
            int baudrate = int.Parse(items[2]);
            int dataBits = int.Parse(items[3]);
            Parity parity = (Parity)Enum.Parse(typeof(Parity), items[4]);
            StopBits stopBits = (StopBits)Enum.Parse(typeof(StopBits), items[5]);
            int readBufferSize = int.Parse(items[6]);
            int writeBufferSize = int.Parse(items[7]);
            int readTimeout = int.Parse(items[8]);
            int writeTimeout = int.Parse(items[9]);
            return new UartConnector(comPort, baudrate, dataBits, parity, stopBits, readBufferSize, writeBufferSize, readTimeout, writeTimeout, name);
        }

    }
}
