/*
 * Wraps a System.IO.Ports.SerialPort as a connector that sends and receives raw byte arrays. The
 * constructor fixes the frame format and timeouts, and Open and Close manage the port and flush
 * its buffers. Callers can change BaudRate and StopBits between a Close and an Open to reconnect
 * with other settings. Writes and buffer control are serialized through a lock on the instance,
 * while Receive reads without taking that lock.
 */
namespace Obledex.Communication.Connector
{
    using System;
    using Obledex.Handler;
    using System.IO;
    using System.IO.Ports;
    using System.Windows.Forms;

    internal class SerialConnector : ISerial, Obledex.Interface.IConnector
    {
        /// <summary>
        /// Upper bound on the bytes one Receive call returns; anything beyond it stays in the
        /// driver buffer for later calls.
        /// </summary>
        private const int MAX_RX_SIZE = 64;

        private SerialPort serialPort = new SerialPort();

        public event EventHandler Closed;

        public event BytesEventHandler DataReceived;

        public event BytesEventHandler DataReceiving;

        public event BytesEventHandler DataSended;

        public event EventHandler Opened;

        public int BaudRate
        {
            get
            {
                return this.serialPort.BaudRate;
            }
            set
            {
                this.serialPort.BaudRate = value;
            }
        }

        public string Description
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public bool IsConnected
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public string Name
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public Form OperationForm
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public Form SetupForm
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public StopBits StopBits
        {
            get
            {
                return this.serialPort.StopBits;
            }
            set
            {
                serialPort.StopBits = value;
            }
        }

        public Stream BaseStream
        {
            get
            {
                return this.serialPort.BaseStream;
            }
        }

        public string Type
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Frames are fixed at 8 data bits, no parity and two stop bits; a read or write that
        /// stalls for 1000 ms throws TimeoutException.
        /// </summary>
        public SerialConnector(int baudrate, string comPort)
        {
            this.serialPort.BaudRate = baudrate;
            this.serialPort.PortName = comPort;
            this.serialPort.DataBits = 8;
            this.serialPort.Parity = Parity.None;
            this.serialPort.StopBits = StopBits.Two;
            this.serialPort.WriteTimeout = 1000;
            this.serialPort.ReadTimeout = 1000;
        }

        public void ClearBuffer()
        {
            lock (this)
            {
                this.serialPort.DiscardInBuffer();
                this.serialPort.DiscardOutBuffer();
            }
        }

        /// <summary>
        /// Buffers are discarded only while the port is open, because SerialPort throws when
        /// discarding on a closed port; the nested lock in ClearBuffer succeeds since Monitor locks
        /// are re-entrant.
        /// </summary>
        public void Close()
        {
            lock (this)
            {
                if (this.serialPort.IsOpen)
                {
                    ClearBuffer();
                }

                this.serialPort.Close();
            }
        }

        public void Dispose()
        {
            this.serialPort.Dispose();
        }

        /// <summary>
        /// Opens only if closed, then flushes both buffers so bytes left from an earlier session
        /// are not read as a reply.
        /// </summary>
        public void Open()
        {
            lock (this)
            {
                if (!this.serialPort.IsOpen)
                {
                    this.serialPort.Open();
                }

                ClearBuffer();
            }
        }

        /// <summary>
        /// One Read call returns whatever has arrived, from 1 to 64 bytes, and waits up to
        /// ReadTimeout for the first byte; the result is trimmed to the count, so 5 bytes read give
        /// a 5-element array.
        /// </summary>
        public byte[] Receive()
        {
            byte[] MemoData = new byte[MAX_RX_SIZE];
            int i = this.serialPort.Read(MemoData, 0, MAX_RX_SIZE);
            byte[] buffer = new byte[i];
            Array.Copy(MemoData, buffer, i);
            return buffer;
        }

        public int Receive(out byte[] buffer, int offset)
        {
            buffer = Receive();
            return buffer.Length;
        }

        /// <summary>
        /// Holds the lock across Close and Open so no Send can reach the port in between.
        /// </summary>
        public void ResetConnect()
        {
            lock (this)
            {
                this.Close();
                this.Open();
            }
        }

        public void Send(byte[] data)
        {
            Send(data, data.Length);
        }

        /// <summary>
        /// The parameter order differs from SerialPort.Write: length comes before offset, and
        /// offset defaults to 0.
        /// </summary>
        public void Send(byte[] buffer, int length, int offset = 0)
        {
            lock (this)
            {
                this.serialPort.Write(buffer, offset, length);
            }
        }
    }
}
