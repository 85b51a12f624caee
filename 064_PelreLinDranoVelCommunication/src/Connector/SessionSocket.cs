/*
 * Talks to one remote TCP endpoint through a raw Socket, with reads driven by the caller. Nothing
 * reads in the background: each Receive call polls the socket for up to three seconds and copies
 * what arrives out of a shared read buffer. Open connects within a three-second limit and
 * allocates that buffer, so Open must succeed before Receive or ClearBuffer are used.
 */
namespace PelreLin.DranoVel.Communication.Connector
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Windows.Forms;

    class SessionSocket : ConnectorBase, IConnector, IConnectorBase
    {
        public const string TYPE = "Session Socket-Client";
        private Socket socket;
        private IPEndPoint remoteEndPoint;
        private byte[] byteReadBuffers;

        private const int SECOND_TO_MICRO = 1000000;

        public override string Description
        {
            get { return RemoteIP + ":" + RemotePort; }
        }

        public override string Type { get { return TYPE; } }

        public string RemoteIP { get { return this.remoteEndPoint.Address.ToString(); } }

        public int RemotePort { get { return this.remoteEndPoint.Port; } }

        /// <summary>
        /// Probes the connection with a zero-byte send in non-blocking mode. Success, or a
        /// SocketException whose native code is 10035, counts as connected; any other socket error
        /// counts as disconnected. The original blocking mode is restored in finally.
        /// </summary>
        public override bool IsConnected
        {
            get
            {
                if (this.socket == null)
                    return false;
                else
                {
                    bool blockingState = socket.Blocking;
                    try
                    {
                        byte[] tmp = new byte[1];
                        socket.Blocking = false;
                        socket.Send(tmp, 0, 0);
                        return true;
                    }
                    catch (SocketException e)
                    {
                        return e.NativeErrorCode.Equals(10035);
                    }
                    finally
                    {
                        socket.Blocking = blockingState;
                    }
                }
            }
        }

        /// <summary>
        /// IPAddress.Parse needs a literal address, not a host name, and throws FormatException for
        /// anything else.
        /// </summary>
        public SessionSocket(String ip, int port, string name = "") : base()
        {
            this.remoteEndPoint = new IPEndPoint(IPAddress.Parse(ip), port);
            Name = name;

        }

        public override void Open()
        {
            lock (this)
            {
                try
                {
                    // Reuses the socket only while it still reports connected; otherwise a new
                    // IPv4 stream socket is created.
                    if (socket == null || IsConnected == false)
                    {
                        socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
                    }

                    IAsyncResult result = socket.BeginConnect(this.remoteEndPoint, null, null);
                    byteReadBuffers = new byte[socket.ReceiveBufferSize];

                    // Waits up to 3000 ms for the connect. The outer catch turns a timeout, and
                    // any other failure such as a refused connection surfacing in EndConnect, into
                    // the same TimeoutException naming the endpoint.
                    bool bSuccess = result.AsyncWaitHandle.WaitOne(3000, true);
                    if (bSuccess)
                    {
                            socket.EndConnect(result);
                            this.OnOpen(this, EventArgs.Empty);
                    }
                    else
                    {
                        throw new Exception("Timeout detected");
                    }
                }
                catch (Exception)
                {
                    throw new TimeoutException(string.Format("TcpClient connection to {0}:{1} timed out", RemoteIP, RemotePort));
                }
            }
        }

        public override void Close()
        {
            if (this.socket == null)
                return;
            if (socket.Connected)
                socket.Shutdown(SocketShutdown.Both);
            socket.Close();
            socket.Dispose();
            socket = null;
        }
        

        public byte[] Receive()
        {
            byte[] buffer;
            lock (this)
            {
                if (Receive(out buffer, 0, socket.ReceiveBufferSize) <= 0)
                    return new byte[] { };
            }
            return buffer;
        }

        /// <summary>
        /// Waits up to 3 s (3 × 1,000,000 µs) for the socket to become readable, then reads at most
        /// size bytes into the shared buffer. The result starts with offset zero bytes before the
        /// data: offset 2 with 5 bytes read gives a 7-byte array with the data at indexes 2 to 6.
        /// With nothing readable it returns 0 and an array of offset zeros. DataReceived is raised
        /// after the lock is released.
        /// </summary>
        public int Receive(out byte[] buffer, int offset, int size)
        {
            int receiveBytes = 0;
            lock (this)
            {
                if (socket.Poll(SECOND_TO_MICRO *3, SelectMode.SelectRead))
                {
                    receiveBytes = socket.Receive(byteReadBuffers
                                            , size
                                            , 0);
                }

                buffer = new byte[offset + receiveBytes];
                if (receiveBytes > 0)
                {
                    Array.Copy(byteReadBuffers, 0, buffer, offset, receiveBytes);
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
            return Receive(out buffer, offset, socket.ReceiveBufferSize);
        } 

        public void Send(byte[] data)
        {
            Send(data, data.Length);
        }

        public void Send(byte[] buffer, int size, int offset = 0)
        {
            this.socket.Send(buffer, offset, size, SocketFlags.None);
        }

        /// <summary>
        /// Drains whatever the socket already holds, then zeroes the read buffer; that buffer
        /// exists only after Open.
        /// </summary>
        public void ClearBuffer()
        {
            if (this.socket != null)
            {
                while (this.socket.Available > 0)
                    this.socket.Receive(this.byteReadBuffers);
            }
            Array.Clear(this.byteReadBuffers, 0, this.byteReadBuffers.Length);
        }



    }
}
