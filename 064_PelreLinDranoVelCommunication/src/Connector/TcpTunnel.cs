/*
 * Wraps one socket that TcpServer has accepted. The constructor wraps the socket in a
 * NetworkStream, applies the timeouts, raises OnOpen and starts a receive thread. That thread
 * reads chunks into the inherited receiveQueueData, dropping the oldest chunk beyond
 * maxReceiveBuffer. Receive dequeues one chunk per call, and Send writes straight to the socket.
 * Dispose closes the stream and socket, removes the tunnel from its server's tcpTunnels and ends
 * the receive thread. The server's scan loop calls Dispose once IsConnected turns false. Open can
 * reconnect to remoteEP from this side if the socket was lost.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace PelreLin.DranoVel.Communication.Connector
{
    public class TcpTunnel : ConnectorBase, IConnector, IDisposable
    {
        /// <summary>
        /// Reports the same text as TcpServer.TYPE.
        /// </summary>
        public const string TYPE = "TCP-Server";

        /// <summary>
        /// Filters the base registry down to tunnels and returns a new read-only copy on each call.
        /// </summary>
        public static IList<ConnectorBase> Connectors
        {
            get
            {
                List<ConnectorBase> connectors = new List<ConnectorBase>();

                foreach (ConnectorBase connector in ConnectorBase.Connectors)
                {
                    if (connector is TcpTunnel)
                    {
                        connectors.Add(connector);
                    }
                }

                return connectors.AsReadOnly();
            }
        }

        public override string Description
        {
            get
            {
                // remoteEP is readonly and set from the accepted socket, so Description stays
                // available after the socket is closed or dropped.
                return this.remoteEP.ToString();
            }
        }

        // Fields
        private TcpServer server;                                                                 // TCP server.
        private System.Net.Sockets.Socket socket;                                                 // Socket of TCP server.
        private System.Net.Sockets.NetworkStream networkStream;                                   // Data stream.
        /// <summary>
        /// The stored timeouts are reapplied whenever Open has to create a new socket.
        /// </summary>
        private int sendTimeout;                                                                  // Timeout of sending data.
        private int receiveTimeout;                                                               // Timeout of receiving data.

        public readonly System.Net.IPEndPoint localEP;                                            // IP address and port of local.
        public readonly System.Net.IPEndPoint remoteEP;                                           // IP address and port of remote.
        private System.Threading.Thread thrAutoReciveThread;                                      // Thread of auto-receiver.
        private System.Text.Encoding encoding = System.Text.Encoding.ASCII;                       // Encoding of charactor.
        /// <summary>
        /// Set when the receive thread starts. It is cleared by AutoReceiveStop, by a zero-byte
        /// read or by a disconnected socket. Dispose aborts the thread only while the flag is still
        /// set.
        /// </summary>
        private bool loopReceiveFlag;                                                             // Flag of ReceiveDataThread loop.
        /// <summary>
        /// Both timestamps start at construction time. They move forward only after a successful
        /// send or a received chunk.
        /// </summary>
        private System.DateTime sendLastestTime;
        private System.DateTime reciveLastestTime;                                                // Time flag of last succeed receiving data.

        // Properties

        /// <summary>
        /// Count of receiving queue.
        /// </summary>
        public int ReceiveDataCount { get { return this.receiveQueueData.Count; } }

        /// <summary>
        /// Encoding of charactor.
        /// </summary>
        public System.Text.Encoding EncodingType { get { return this.encoding; } set { this.encoding = value; } }

        /// <summary>
        /// Timeout of sending data.
        /// </summary>
        public int SendTimeout
        {
            // The value reaches a socket only when one is connected, but it is always stored for
            // sockets that Open creates later.
            set
            {
                if (this.socket != null && this.socket.Connected)
                {
                    this.socket.SendTimeout = value;
                }
                this.sendTimeout = value;
            }
            // Reads -1 whenever no connected socket exists, even if a value was stored.
            get
            {
                if (this.socket != null && this.socket.Connected)
                {
                    return this.socket.SendTimeout;
                }
                return -1;
            }
        }

        /// <summary>
        /// Timeout of receiving data.
        /// </summary>
        public int ReceiveTimeout
        {
            set
            {
                if (this.socket != null && this.socket.Connected)
                {
                    this.socket.ReceiveTimeout = value;
                }
                this.receiveTimeout = value;
            }
            get
            {
                if (this.socket != null && this.socket.Connected)
                {
                    return this.socket.ReceiveTimeout;
                }
                return -1;
            }
        }

        public override string Type
        {
            get
            {
                return TYPE;
            }
        }

        /// <summary>
        /// Verify connection status.
        /// </summary>
        public override bool IsConnected
        {
            get
            {
                // Socket.Connected reflects the last I/O operation. A peer that drops silently is
                // therefore noticed only after a send or receive fails, or after the receive
                // thread reads zero bytes.
                return this.socket != null && this.socket.Connected;
            }
        }

        public DateTime SendLastestTime { get => sendLastestTime; }
        public DateTime ReciveLastestTime { get => reciveLastestTime; }

        // Functions

        /// <summary>
        /// Create a TCP tunnel.
        /// </summary>
        /// <param name="server">TCP server.</param>
        /// <param name="socket">Tcp socket.</param>
        /// <param name="receiveTimeout">Timeout of receiving.</param>
        /// <param name="sendTimeout">Timeout of sending.</param>
        public TcpTunnel(TcpServer server, System.Net.Sockets.Socket socket, int receiveTimeout = 0, int sendTimeout = 0)
        {
            this.server = server;
            this.socket = socket;
            // Both endpoints are captured up front, and they stay valid after the socket is
            // released.
            this.remoteEP = (System.Net.IPEndPoint)socket.RemoteEndPoint;
            this.localEP = (System.Net.IPEndPoint)socket.LocalEndPoint;
            this.networkStream = new System.Net.Sockets.NetworkStream(this.socket);

            if (this.socket.Connected)
            {
                this.socket.SendTimeout = sendTimeout;
                this.socket.ReceiveTimeout = receiveTimeout;
            }

            this.sendTimeout = sendTimeout;
            this.receiveTimeout = receiveTimeout;

            sendLastestTime = reciveLastestTime = DateTime.Now;

            // OnOpen fires and the receive thread starts before Name is set, so early handlers see
            // the default Name.
            OnOpen(this, null);

            AutoReceiveStart();

            this.Name = this.remoteEP.ToString();
        }

        /// <summary>
        /// Close A TCP Tuunel.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                // Teardown order is stream, then socket, then removal from the server's list, then
                // the base class, then the queue, then the receive thread. Every step sits inside
                // one catch-all.
                if (this.networkStream != null)
                {
                    this.networkStream.Close();
                    this.networkStream = null;
                }

                // A socket that no longer reports connected is neither closed nor released here.
                if (this.socket != null && this.socket.Connected)
                {
                    this.socket.Close();
                    this.socket = null;
                }

                if (this.server != null)
                {
                    // The scan loop already holds this lock when it calls Dispose; re-entrant
                    // locking lets the removal go through.
                    lock (this.server.tcpTunnels) { this.server.tcpTunnels.Remove(this); }
                }

                base.Dispose();
                this.receiveQueueData.Clear();

                //关闭自动接收数据线程
                if (this.thrAutoReciveThread != null)
                {
                    // When the receive thread itself calls Dispose after a zero-byte read, it has
                    // already cleared the flag, so the current thread is not aborted.
                    if (this.thrAutoReciveThread.IsAlive && this.loopReceiveFlag)
                    {
                        this.thrAutoReciveThread.Abort();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Open connection.
        /// </summary>
        public override void Open()
        {
            // No protocol test.
            // If lose, it will be closed and no login.

            try
            {
                lock (this)
                {
                    // A connected socket makes Open return at once without raising OnOpen. A
                    // disconnected socket first gets one Connect attempt on the same object; if
                    // that fails, it is released so a fresh one is built below.
                    if (this.socket != null)
                    {
                        if (this.socket.Connected)
                        {
                            return;
                        }
                        else
                        {
                            try
                            {
                                // If this reconnect succeeds, the existing networkStream is kept
                                // and no receive thread is restarted.
                                this.socket.Connect(this.remoteEP);
                            }
                            catch (Exception)
                            {
                                this.socket = null;
                            }
                        }
                    }

                    if (this.socket == null)
                    {
                        // The fresh socket gets the stored timeouts, then a new stream and a new
                        // receive thread.
                        this.socket = new System.Net.Sockets.Socket(this.remoteEP.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                        this.socket.SendTimeout = this.sendTimeout;
                        this.socket.ReceiveTimeout = this.receiveTimeout;
                        this.socket.Connect(this.remoteEP);
                        this.networkStream = new System.Net.Sockets.NetworkStream(this.socket);
                        AutoReceiveStart();
                    }
                }
            }
            catch (Exception)
            {
                // A failed connect disposes the tunnel and removes it from the server, yet OnOpen
                // below is still raised.
                this.Dispose();
            }

            OnOpen(this, null);

            return;
        }

        /// <summary>
        /// Close conection.
        /// </summary>
        public override void Close()
        {
            lock (this)
            {
                if (this.socket != null)
                {
                    try
                    {
                        // Releasing the socket makes IsConnected false, so the server's scan loop
                        // disposes the tunnel on its next pass.
                        this.socket.Disconnect(false);
                        this.socket.Close();
                        OnClosed(this, null);
                        this.socket = null;
                    }
                    catch { }
                }
            }

            // After a successful close OnClosed fires here and once more inside the lock, so
            // handlers should tolerate repeated calls.
            OnClosed(this, null);
            return;
        }

        /// <summary>
        /// Clear all data received buffer.
        /// </summary>
        public void ClearBuffer()
        {
            // Only chunks already queued are dropped. Flush does not affect incoming data, and
            // bytes still in flight are queued later by the receive thread.
            this.receiveQueueData.Clear();
            this.networkStream.Flush();
        }


        /// <summary>
        /// Dequeue receieved data to outside.
        /// </summary>
        /// <param name="buffer">Buffer.</param>
        /// <param name="offset">Offset.</param>
        /// <returns>Received bytes.</returns>
        public int Receive(out byte[] buffer, int offset)
        {
            // Takes one queued packet, not all pending data; when the queue is empty the result is
            // null and 0 is returned.
            buffer = Receive();

            if (buffer == null)
            {
                return 0;
            }

            // With offset 0 the chunk is returned as it is. Otherwise offset zero bytes are
            // prepended: a 4-byte chunk with offset 3 gives a 7-byte array and returns 7, the full
            // length including the offset.
            if (offset == 0)
            {
                return buffer.Length;
            }

            byte[] tmp = new byte[buffer.Length + offset];
            Array.Copy(buffer, 0, tmp, offset, buffer.Length);
            buffer = tmp;
            return buffer.Length;
        }

        public byte[] Receive()
        {
            byte[] data = null;

            lock (this)
            {
                // Takes one chunk, or gives null when the queue is empty.
                if (this.receiveQueueData.Count > 0)
                {
                    data = this.receiveQueueData.Dequeue();
                }
            }

            // OnDataReceived fires on every call, including calls where data is null.
            OnDataReceived(this, data);

            return data;
        }

        /// <summary>
        /// Send array of bytes data to remote client.
        /// </summary>
        /// <param name="data">Data of sendding.</param>
        public void Send(byte[] data)
        {
            Send(data, data.Length, 0);
        }

        /// <summary>
        /// Send array of bytes data to remote client.
        /// </summary>
        /// <param name="byteData">Data of sendding.</param>
        public void Send(byte[] byteData, int length, int offset = 0)
        {
            // A zero length returns at once, without sending or raising an event.
            if (length == 0)
                return;

            // Sends only while the socket reports connected; otherwise the tunnel is closed and
            // nothing is sent.
            if (this.socket.Connected)
            {
                int i = 0;
                // An offset below 1 sends the first length bytes from index 0. If that send
                // throws, the tunnel is disposed and i stays 0. OnDataSend still fires with the
                // whole array.
                if (offset < 1)
                {
                    try
                    {
                        i = this.socket.Send(byteData, length, System.Net.Sockets.SocketFlags.None);
                    }
                    catch (Exception)
                    {
                        this.Dispose();
                    }
                    OnDataSend(this, byteData);
                }
                else
                {
                    // An offset of 1 or more copies a slice: offset 2 with length 3 sends bytes
                    // 2–4. Send exceptions on this path reach the caller.
                    byte[] data = new byte[length];
                    Array.Copy(byteData, offset, data, 0, length);
                    i = this.socket.Send(data, length, System.Net.Sockets.SocketFlags.None);

                    OnDataSend(this, data);
                }

                // Zero bytes sent, including the failed case above, closes the tunnel and throws
                // to the caller.
                if (i < 1)
                {
                    this.Close();
                    throw new Exception("TCP-Server send byte data fault.");
                }
                sendLastestTime = DateTime.Now;
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Begin a thread of receiving data automatically from the remote client.
        /// </summary>
        public void AutoReceiveStart()
        {
            try
            {
                // Only one receive thread runs per tunnel; a live thread is reused rather than
                // replaced.
                if (thrAutoReciveThread == null || !thrAutoReciveThread.IsAlive)
                {
                    thrAutoReciveThread = new System.Threading.Thread(ReceiveDataThread);
                    thrAutoReciveThread.Name = "Serive Receive from : " + this.remoteEP.ToString();
                    thrAutoReciveThread.Start();
                }
            }
            catch (Exception ex)
            {
                ErrorProcessor.Record(ex);
            }
        }

        /// <summary>
        /// Receiving data automatically from the remote client.
        /// </summary>
        protected virtual void ReceiveDataThread()
        {
            loopReceiveFlag = true;

            while (loopReceiveFlag)
            {
                try
                {
                    if (this.socket != null && this.socket.Connected)
                    {
                        // Each pass allocates a buffer of the socket's current receive buffer size
                        // and copies the bytes read into a chunk of exact length.
                        int size = socket.ReceiveBufferSize;
                        byte[] receiveBuff = new Byte[size];
                        if (networkStream != null)
                        {
                            // Read blocks until data arrives or the peer closes. With
                            // ReceiveTimeout above 0, a timeout throws an IOException, which is
                            // recorded below, and the loop continues.
                            int i = networkStream.Read(receiveBuff, 0, size);
                            if (i > 0)
                            {
                                byte[] data = new byte[i];
                                Array.Copy(receiveBuff, data, i);
                                receiveQueueData.Enqueue(data);

                                reciveLastestTime = DateTime.Now;

                                OnDataReceiving(this,data);

                                //超过最大数量的数据包，则清除先到的数据包
                                if (receiveQueueData.Count > this.maxReceiveBuffer)
                                {
                                    // For example, with a limit of 100, the 101st chunk brings the
                                    // count to 101 and the oldest chunk is dropped, leaving 100.
                                    receiveQueueData.Dequeue();
                                }
                            }
                            else
                            {
                                // Zero bytes means the peer closed the connection. The flag is
                                // cleared before Dispose so that Dispose does not abort this
                                // thread.
                                loopReceiveFlag = false;

                                this.Dispose();
                            }
                        }
                    }
                    else
                    {
                        // The loop also ends once the socket is released or reports disconnected,
                        // for example after Close.
                        loopReceiveFlag = false;
                    }
                }
                catch (Exception ex)
                {
                    // Errors are recorded and the loop goes on, so a read timeout does not end the
                    // receive thread.
                    ErrorProcessor.Record(ex);
                }
            }
        }

        /// <summary>
        /// Stop the thread of receiving data automatically from the remote client.
        /// </summary>
        public void AutoReceiveStop()
        {
            // Only clears the flag. The thread exits after its current blocking Read returns.
            loopReceiveFlag = false;
        }
    }
}
