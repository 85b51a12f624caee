/*
 * Connects to one remote TCP endpoint and reads from it on a background thread. Open connects
 * within a two-second limit and then starts ReceiveLoop, which pushes each chunk read from the
 * stream into the inherited receiveQueueData queue and raises DataReceiving. The Receive methods
 * pop one chunk at a time from that queue and raise DataReceived, so network reads and consumers
 * meet only through the queue, which keeps at most maxReceiveBuffer chunks. Close tears down the
 * client and stream, raises Closed and aborts the loop thread; the nested TcpClientWithTimeout
 * performs the time-limited connect.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PelreLin.DranoVel.Threading;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Communication.Connector
{
    public class TcpClient2Connector : ConnectorBase, IConnector, IConnectorBase
    {
        /// <summary>
        /// Hides the base list with a filtered, read-only snapshot; unlike the base property, later
        /// registrations do not show through it.
        /// </summary>
        public static IList<ConnectorBase> Connectors
        {
            get
            {
                List<ConnectorBase> result = new List<ConnectorBase>();
                foreach (var connector in ConnectorBase.Connectors)
                {
                    if (connector is TcpClient2Connector)
                    {
                        result.Add(connector);
                    }
                }
                return result.AsReadOnly();
            }
        }

        public const string TYPE = "TCP-Client";

        private TcpClient tcpClient;
        private NetworkStream networkStream;
        private IPEndPoint localEndPoint;
        internal IPEndPoint remoteEndPoint;
        private byte[] byteReadBuffers;

        private Thread thrReceiveLoop;

        public override string Description
        {
            get { return RemoteIP + ":" + RemotePort; }
        }

        public override string Type { get { return TYPE; } }

        [Category("TCP-Client")]
        public string RemoteIP { get { return this.remoteEndPoint.Address.ToString(); } }

        [Category("TCP-Client")]
        public int RemotePort { get { return this.remoteEndPoint.Port; } }

        [Category("TCP-Client")]
        public string LocalIP { get
            {
                if (this.localEndPoint == null)
                    return "";
                return this.localEndPoint.Address.ToString();
            } }

        [Category("TCP-Client")]
        public int LocalPort { get {
                if (this.localEndPoint == null)
                    return 0;
                return this.localEndPoint.Port;
            } }

        /// <summary>
        /// A socket that polls readable but peeks 0 bytes has been closed by the peer, so this
        /// reports false. Readable with data, or not readable at all, reports true. Any exception,
        /// for example from a disposed client, also reports false.
        /// </summary>
        public override bool IsConnected
        {
            get
            {
                try
                {
                    if (tcpClient != null && tcpClient.Client != null && tcpClient.Client.Connected)
                    {
                        if (tcpClient.Client.Poll(0, SelectMode.SelectRead))
                        {
                            byte[] buff = new byte[1];
                            if (tcpClient.Client.Receive(buff, SocketFlags.Peek) == 0)
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// These getters return -1 before Open. The setters need an open connection, because they
        /// write straight to the stream or the client.
        /// </summary>
        [Category("TCP-Client")]
        public int ReadTimeout
        {
            get { return (this.networkStream == null) ? -1 : networkStream.ReadTimeout; }
            set { networkStream.ReadTimeout = value; }
        }

        [Category("TCP-Client")]
        public int WriteTimeout
        {
            get { return (this.networkStream == null) ? -1 : networkStream.WriteTimeout; }
            set { networkStream.WriteTimeout = value; }
        }

        [Category("TCP-Client")]
        public int ReceiveBufferSize
        {
            get { return (tcpClient == null)? -1: tcpClient.ReceiveBufferSize; }
            set { tcpClient.ReceiveBufferSize = value; }
        }

        [Category("TCP-Client")]
        public int SendBufferSize
        {
            get { return (tcpClient == null) ? -1 : tcpClient.SendBufferSize; }
            set { tcpClient.SendBufferSize = value; }
        }

        public override Form SetupForm
        {
            get
            {
                if (frmSetupWindow == null || frmSetupWindow.IsDisposed)
                {
                    frmSetupWindow = new TcpClientSetupWindow(this);
                }
                return frmSetupWindow;
            }
        }

        public TcpClient2Connector(string ip, int port, string name = "") : base()
        {
            remoteEndPoint = new IPEndPoint(IPAddress.Parse(ip), port);
            Name = name;
        }

        /// <summary>
        /// The steps run in order: connect if needed, record the actual endpoints, take the stream,
        /// and size the read buffer from the client's receive buffer. It then drops anything
        /// already queued through ClearBuffer, sets a 500 ms write timeout, and starts ReceiveLoop
        /// unless a loop thread is still alive. Opened is raised after the lock is released.
        /// </summary>
        public override void Open()
        {
            lock (this)
            {
                // TcpClientWithTimeout allows 2000 ms; a timeout or connect error propagates to
                // the caller of Open.
                if (this.tcpClient == null || tcpClient.Connected == false)
                {
                    this.tcpClient = new TcpClientWithTimeout(this.RemoteIP, this.RemotePort, 2000).Connect();
                }
                this.localEndPoint = (IPEndPoint)this.tcpClient.Client.LocalEndPoint;
                this.remoteEndPoint = (IPEndPoint)this.tcpClient.Client.RemoteEndPoint;
                this.networkStream = tcpClient.GetStream();
                byteReadBuffers = new byte[this.tcpClient.ReceiveBufferSize];
                this.ClearBuffer();
                this.networkStream.WriteTimeout = 500;
                if (thrReceiveLoop == null || !thrReceiveLoop.IsAlive)
                    thrReceiveLoop = ThreadHelper.Start(ReceiveLoop);
            }
            this.OnOpen(this,null);
        }

        /// <summary>
        /// Releases the client and stream under the lock, then raises Closed and stops the reader
        /// thread. Setting networkStream to null also ends ReceiveLoop's while condition.
        /// </summary>
        public override void Close()
        {
            lock (this)
            {
                if (tcpClient != null)
                {
                    tcpClient.Close();
                    tcpClient = null;
                }
                if (networkStream != null)
                {
                    networkStream.Close();
                    networkStream = null;
                }
            }
            this.OnClosed(this,null);

            //中斷 Receive
            if (thrReceiveLoop != null && thrReceiveLoop.IsAlive)
                thrReceiveLoop.Abort();
        }

        /// <summary>
        /// Writes under the lock and raises DataSended with the whole buffer, not just the written
        /// range; the 500 ms write timeout set in Open applies.
        /// </summary>
        public void Send(byte[] buffer, int size, int offset = 0)
        {
            lock (this)
            {
                networkStream.Write(buffer, offset, size);
                OnDataSend(this, buffer);
            }

        }

        public void Send(byte[] data)
        {
            Send(data, data.Length);
        }

        public byte[] Receive()
        {
            byte[] buffer;
            lock (this)
            {
                if (Receive(out buffer, 0, tcpClient.ReceiveBufferSize) <= 0)
                    return new byte[] { };
            }
            return buffer;
        }

        /// <summary>
        /// Returns one queued chunk per call. size is not used, so the chunk comes back whole
        /// whatever its length. The result starts with offset zero bytes: offset 1 with a 4-byte
        /// chunk gives a 5-byte array. An empty queue gives 0 at once, without waiting for data.
        /// </summary>
        public int Receive(out byte[] buffer, int offset, int size)
        {
            int receiveBytes = 0;
            byte[] queuedData = null;
            lock(this)
            {
                if (receiveQueueData.Count > 0)
                {
                    queuedData = receiveQueueData.Dequeue();
                    receiveBytes = queuedData.Length;
                }
                buffer = new byte[offset + receiveBytes];
                if (receiveBytes > 0)
                {
                    Array.Copy(queuedData, 0, buffer, offset, receiveBytes);
                }
            }
            
            if (receiveBytes > 0)
            {
                OnDataReceived(this, buffer);
            }
            return receiveBytes;
        }

        public int Receive(out byte[] buffer, int offset)
        {
            return Receive(out buffer, offset, tcpClient.Client.ReceiveBufferSize);
        }

        /// <summary>
        /// Calls Receive() until the queue is empty, so each discarded chunk still raises
        /// DataReceived. Flush on a NetworkStream does not touch incoming data. A receive buffer
        /// size of 0 skips the drain.
        /// </summary>
        public void ClearBuffer()
        {
            lock (this)
            {
                if (tcpClient.ReceiveBufferSize == 0)
                    return;
                try
                {
                    networkStream.Flush();
                    while (Receive().Length != 0)
                        Thread.Sleep(0);
                }
                catch (Exception e)
                {
                    ErrorProcessor.Record(e);
                }
            }

        }

        /// <summary>
        /// Runs on the thread started by Open until the stream is set to null. Each read is copied
        /// into its own array before queueing, because byteReadBuffers is reused by the next read.
        /// When the queue grows past maxReceiveBuffer (100 by default), the oldest chunks are
        /// dropped, so a 101st unread chunk pushes out the first.
        /// </summary>
        private void ReceiveLoop()
        {
            while (networkStream != null)
            {
                try
                {
                    int readBytesLength = networkStream.Read(byteReadBuffers, 0, tcpClient.ReceiveBufferSize);
                    if (readBytesLength > 0)
                    {
                        byte[] receiveData = new byte[readBytesLength];
                        Array.Copy(byteReadBuffers, receiveData, readBytesLength);
                        receiveQueueData.Enqueue(receiveData);
                        while (receiveQueueData.Count > maxReceiveBuffer)
                        {
                            receiveQueueData.Dequeue();
                        }
                        OnDataReceiving(this, receiveData);
                    }
                    else
                    {
                        // A read of 0 bytes means the remote side has closed the connection, so
                        // the connector closes itself and the loop ends.
                        Close();
                        break;
                    }
                }
                catch (Exception e)
                {
                    // Any read error ends the loop, including the one caused by Close releasing
                    // the stream. Closed is raised here only if the connection no longer reports
                    // connected.
                    ErrorProcessor.Record(e);
                    if (!IsConnected)
                    {
                        OnClosed(this, null);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Runs the blocking TcpClient(hostname, port) constructor on a background thread, so the
        /// caller can stop waiting after timeout_milliseconds. The fields are written by that
        /// thread and read by Connect after Join.
        /// </summary>
        public class TcpClientWithTimeout
        {
            private String hostname;
            private int port;
            private int timeout_milliseconds;
            private TcpClient tcpClient;
            private bool connected;
            private Exception exception;

            public TcpClientWithTimeout(String hostname, int port, int timeout_milliseconds)
            {
                this.hostname = hostname;
                this.port = port;
                this.timeout_milliseconds = timeout_milliseconds;
            }

            /// <summary>
            /// After Join there are three outcomes: if connected, the client is returned; if an
            /// exception was recorded, it is rethrown; otherwise a TimeoutException is thrown. The
            /// helper thread is aborted in every case.
            /// </summary>
            public TcpClient Connect()
            {
                connected = false;
                exception = null;

                Thread thread = new Thread(BeginConnect);
                thread.IsBackground = true;
                thread.Start();
                thread.Join(timeout_milliseconds);

                if (connected)
                {
                    thread.Abort();
                    return tcpClient;
                }
                if (exception != null)
                {
                    thread.Abort();
                    throw exception;
                }
                else
                {
                    thread.Abort();
                    throw new TimeoutException(string.Format("TcpClient connection to {0}:{1} timed out", hostname, port));
                }

            }

            protected void BeginConnect()
            {
                try
                {
                    tcpClient = new TcpClient(hostname, port);
                    connected = true;
                }
                catch (Exception ex)
                {
                    ErrorProcessor.Record(ex);
                    exception = ex;
                }
            }
        }
    }
}
