/*
 * Adapts an MNTRSerialPort to the UartConnector base. The properties forward to that port. Send
 * and Receive take a lock on the connector and raise OnDataSend or OnDataReceived. Open and Close
 * discard both port buffers, except while the port is in scope mode. ToString and Parse round-trip
 * a ten-field comma-separated profile.
 */
using PelreLin.DranoVel.Communication.Connector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using PelreLin.DranoVel.WinOS;
using PelreLin.CYVORA.Communication;

/*
 * [Ver3-20250807]
設計目標:1)接收時,VFD溝通會發生封包開頭數筆數量(COM2K3~5 Byte,COM1K3~7Byte. ...)會被丟失,
           為了避免在錯位接收資訊接收，因此接收前需清除接收buffer
 */

namespace MNTR_Library
{
    public class VFDUartConnector : UartConnector
    {
        /// <summary>
        /// Default port; the constructor replaces it only when comPort is not empty.
        /// </summary>
        private MNTRSerialPort mntr_port = new MNTRSerialPort();

        [Category("UART")]
        public override string ComPort
        {
            get { return this.mntr_port.PortName; }
            set
            {
                if (this.mntr_port == null) return;
                this.mntr_port.PortName = value;

                try
                {
                    // The lookup result is not kept and its exceptions are ignored, so a failed
                    // lookup does not stop the setter.
                    List<string> port_info = DeviceManagerInformation.GetComPortInformation(value + ")");
                }
                catch (Exception)
                { }
            }
        }

        [Category("UART")]
        public override int Baudrate
        {
            get { return this.mntr_port.BaudRate; }
            set
            {
                if (this.mntr_port == null) return;
                this.mntr_port.BaudRate = value;
            }
        }

        [Category("UART")]
        public override int DataBits
        {
            get { return this.mntr_port.DataBits; }
            set
            {
                if (this.mntr_port == null) return;
                this.mntr_port.DataBits = value;
            }
        }

        [Category("UART")]
        public override Parity Parity
        {
            get { return this.mntr_port.Parity; }
            set { this.mntr_port.Parity = value; }
        }

        [Category("UART")]
        public override StopBits StopBits
        {
            get { return this.mntr_port.StopBits; }
            set { this.mntr_port.StopBits = value; }
        }

        [Category("UART")]
        public override bool IsConnected
        {
            get { return mntr_port.IsOpen; }
        }

        [Category("UART")]
        public override int WriteBufferSize
        {
            get{ return this.mntr_port.WriteBufferSize; }
            set{ this.mntr_port.WriteBufferSize = value; }
        }

        [Category("UART")]
        public override int ReadBufferSize
        {
            get{ return this.mntr_port.ReadBufferSize; }
            set{ this.mntr_port.ReadBufferSize = value; }
        }

        [Category("UART")]
        public override int ReadTimeout
        {
            get{ return this.mntr_port.ReadTimeout; }
            set{ this.mntr_port.ReadTimeout = value; }
        }

        [Category("UART")]
        public virtual int WriteTimeout
        {
            get{ return this.mntr_port.WriteTimeout; }
            set{ this.mntr_port.WriteTimeout = value; }
        }

        public VFDUartConnector(string comPort, int baudrate, int dataBits = 8, Parity parity = Parity.None, StopBits stopBits = StopBits.Two, int readBufferSize = 12000, int writeBufferSize = 1024, int readTimeout = 300, int writeTimeout = 500, string name = "")
            : base(baudrate, comPort, name)
        {
            if (comPort != "")
            {
                this.mntr_port = new MNTRSerialPort()
                {
                    PortName = comPort,
                    BaudRate = baudrate,
                    DataBits = dataBits,
                    Parity = parity,
                    StopBits = stopBits,
                    ReadBufferSize = readBufferSize,
                    WriteBufferSize = writeBufferSize,
                    WriteTimeout = writeTimeout
                };

                // Goes through the setter so its device lookup runs too.
                this.ComPort = comPort;
                this.Name = name;
            }
        }

        public override void Open()
        {
            if (!this.mntr_port.IsOpen)
                this.mntr_port.Open();

            this.ClearBuffer();
        }

        public override void Close()
        {
            this.ClearBuffer();
            this.mntr_port.Close();
        }

        public override void Send(byte[] buffer, int count, int offset = 0)
        {
            byte[] data = buffer;
            // Copies only for a sub-range; e.g. a 10-byte buffer with offset 2 and count 5 sends
            // bytes 2 to 6.
            if (offset != 0 || count != buffer.Length)
            {
                data = new byte[count];
                Array.Copy(buffer, offset, data, 0, count);
            }

            // The same lock guards Receive, so a send and a read never overlap on this connector.
            lock (this)
            {
                this.mntr_port.Send(data);
            }

            this.OnDataSend(this, data);
        }

        public override void Send(byte[] data)
        {
            this.Send(data, data.Length, 0);
        }

        public override byte[] Receive()
        {
            int size;
            byte[] buffer;

            size = this.Receive(out buffer, 0, mntr_port.BytesToRead);

            // Returns null when nothing was read, not an empty array.
            if (size <= 0)
                return null;

            byte[] data = new byte[size];

            Array.Copy(buffer, data, size);

            return data;
        }

        /// <summary>
        /// The array allocated first is replaced by the one Recv returns, so the data starts at
        /// index 0 whatever offset is. Its length is the count returned.
        /// </summary>
        public override int Receive(out byte[] buffer, int offset, int size)
        {
            int returnSize = 0;

            lock (this)
            {
                buffer = new byte[offset + size];

                (Status status, byte[] buffer1) = mntr_port.Recv(size, 0);
                buffer = buffer1;
                returnSize = buffer.Length;
            }

            // The event fires only when bytes arrived.
            if (returnSize > 0)
                this.OnDataReceived(this, buffer);

            return returnSize;
        }

        public override int Receive(out byte[] buffer, int offset)
        {
            return this.Receive(out buffer, offset, mntr_port.BytesToRead);
        }

        /// <summary>
        /// Repeats the discard until both counts read zero, since bytes can land between a discard
        /// and the check. It is skipped in scope mode so streamed frames are kept.
        /// </summary>
        public override void ClearBuffer()
        {
            if(mntr_port.IsOpen)
            {
                if (!mntr_port.isScopeMode)
                {
                    do
                    {
                        this.mntr_port.DiscardInBuffer();
                        this.mntr_port.DiscardOutBuffer();
                    }
                    while (this.mntr_port.BytesToRead > 0 || this.mntr_port.BytesToWrite > 0);
                }

            }
        }

        public PelreLin.CYVORA.Communication.ISerialPort GetISerialPort()
        {
            return this.mntr_port;
        }

        /// <summary>
        /// Field order matches Parse, e.g. "Drive,COM3,9600,8,None,Two,12000,1024,300,500".
        /// </summary>
        public override string ToString()
        {
            List<string> value = new List<string>();

            value.Add(this.Name); 
            value.Add(this.mntr_port.PortName);
            value.Add(this.mntr_port.BaudRate.ToString());
            value.Add(this.mntr_port.DataBits.ToString());
            value.Add(this.mntr_port.Parity.ToString());
            value.Add(this.mntr_port.StopBits.ToString());
            value.Add(this.mntr_port.ReadBufferSize.ToString());
            value.Add(this.mntr_port.WriteBufferSize.ToString());
            value.Add(this.mntr_port.ReadTimeout.ToString());
            value.Add(this.mntr_port.WriteTimeout.ToString());


            return string.Join(",", value);
        }

        /// <summary>
        /// Fewer than ten fields, a non-numeric size or an unknown enum name throws from indexing,
        /// int.Parse or Enum.Parse.
        /// </summary>
        public static VFDUartConnector Parse(string profile)
        {
            string[] values = profile.Split(',');

            string name = values[0];
            string portName = values[1];
            int baudrate = int.Parse(values[2]);
            int dataBits = int.Parse(values[3]);
            Parity parity = (Parity)Enum.Parse(typeof(Parity), values[4]);
            StopBits stopBits = (StopBits)Enum.Parse(typeof(StopBits), values[5]);
            int readBufferSize = int.Parse(values[6]);
            int writeBufferSize = int.Parse(values[7]);
            int readTimeout = int.Parse(values[8]);
            int writeTimeout = int.Parse(values[9]);
            VFDUartConnector connector = new VFDUartConnector(portName, baudrate, dataBits, parity, stopBits, readBufferSize, writeBufferSize, readTimeout, writeTimeout, name);
            // The constructor does not put readTimeout on the port, so it is set here.
            connector.ReadTimeout = readTimeout;
            return connector;
        }
    }
}
