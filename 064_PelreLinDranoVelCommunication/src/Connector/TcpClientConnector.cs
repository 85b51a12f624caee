/*
 * Manages one outgoing TCP connection to a fixed remote address. Open connects on a helper thread
 * and gives up after 2000 ms. It then records the real endpoints, takes the NetworkStream, sets
 * 1000/500 ms read/write timeouts, sizes a scratch read buffer and drains pending input. Send and
 * Receive work on that stream under lock(this) and raise OnDataSend/OnDataReceived. IsConnected
 * probes the socket with Poll plus a one-byte Peek and retries when a probe throws. Open must run
 * before Send, Receive or the timeout setters, since they use networkStream and byteReadBuffers
 * directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PelreLin.DranoVel.IO;
using System.ComponentModel;

namespace PelreLin.DranoVel.Communication.Connector
{
    public class TcpClientConnector : ConnectorBase, IConnector
    {
        public const string TYPE = "TCP-Client";

        /// <summary>
        /// Filters the shared base registry down to instances of this class. Each call builds a new
        /// read-only copy, so connectors registered later don't show up in a list already taken.
        /// </summary>
        public static IList<ConnectorBase> Connectors
        {
            get
            {
                List<ConnectorBase> connectors = new List<ConnectorBase>();

                foreach(ConnectorBase connector in ConnectorBase.Connectors)
                {
                    if(connector is TcpClientConnector)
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
                return RemoteIP + ":" + RemotePort.ToString();
            }
        }

        public override string Type
        {
            get
            {
                return TYPE;
            }
        }
        [Category(TYPE)]
        public string RemoteIP
        {
            get
            {
                // The constructor parses remoteEndPoint, and Open replaces it with the socket's
                // actual remote endpoint.
                return remoteEndPoint.Address.ToString();
            }
        }
        [Category(TYPE)]
        public int RemotePort
        {
            get
            {
                return remoteEndPoint.Port;
            }
        }
        [Category(TYPE)]
        public string LocalIP
        {
            get
            {
                // Before the first successful Open, localEndPoint is null, so LocalIP gives "" and
                // LocalPort gives 0.
                if (localEndPoint == null)
                {
                    return "";
                }
                else
                {
                    return localEndPoint.Address.ToString();
                }
            }
        }
        [Category(TYPE)]
        public int LocalPort
        {
            get
            {
                if (localEndPoint == null)
                {
                    return 0;
                }
                else
                {
                    return localEndPoint.Port;
                }
            }
        }

        /// <summary>
        /// Result of one probe. E_RETRY marks a probe that threw an exception, which tells
        /// IsConnected to probe again.
        /// </summary>
        public enum E_TryRet
        {
            E_OK = 0,
            E_FAIL,
            E_RETRY,
        }

        public override bool IsConnected
        {
            get
            {
                E_TryRet ret = E_TryRet.E_OK;

                // Makes up to five probes, sleeping 1 ms between them, but only while the probe
                // returns E_RETRY. If all five throw, ret stays E_RETRY and the result is false.
                for (int retries = 0; retries < 5; retries++)
                {
                    ret = IsConnectedTry;

                    if (ret != E_TryRet.E_RETRY)
                        break;

                    Thread.Sleep(1);
                }

                if (ret == E_TryRet.E_OK)
                    return true;
                else
                    return false;
            }
        }

        public E_TryRet IsConnectedTry
        {
            get
            {
                try
                {
                    if (tcpClient != null && tcpClient.Client != null && tcpClient.Client.Connected)
                    {
                        // Poll with a zero timeout returns at once. True means either data is
                        // readable or the peer has closed. A Peek that reads 0 bytes separates a
                        // closed peer from pending data, and it consumes nothing.
                        if (tcpClient.Client.Poll(0, SelectMode.SelectRead))
                        {
                            byte[] buff = new byte[1];
                            if (tcpClient.Client.Receive(buff, SocketFlags.Peek) == 0)
                            {
                                return E_TryRet.E_FAIL;
                            }
                            else
                            {
                                return E_TryRet.E_OK;
                            }
                        }

                        // Nothing is readable, so the connection is idle but still counts as open.
                        return E_TryRet.E_OK;
                    }
                    else
                    {
                        return E_TryRet.E_FAIL;
                    }
                }
                catch (Exception ex)
                {
                    LogService.Debug("TcpClient IsConnected, exception: " + ex.Message);

                    Console.WriteLine("TcpClient IsConnected, exception: " + ex.Message);

                    // Any exception during the probe becomes E_RETRY, so IsConnected probes again
                    // instead of failing at once.
                    return E_TryRet.E_RETRY;
                }

            }
        }

        /// <summary>
        /// Returns -1 before Open because there is no stream yet. Each Open resets the value to
        /// 1000, so a custom value must be set after Open.
        /// </summary>
        [Category(TYPE)]
        public int ReadTimeout
        {
            get
            {
                if (networkStream == null)
                {
                    return -1;
                }
                else
                {
                    return networkStream.ReadTimeout;
                }
            }
            set
            {
                networkStream.ReadTimeout = value;
            }
        }

        [Category(TYPE)]
        public int WriteTimeout
        {
            get
            {
                if (networkStream == null)
                {
                    return -1;
                }
                else
                {
                    return networkStream.WriteTimeout;
                }
            }
            set
            {
                networkStream.WriteTimeout = value;
            }
        }

        /// <summary>
        /// Setting this after Open does not resize byteReadBuffers. That array is sized only in
        /// Open, and reads are capped at its length.
        /// </summary>
        [Category(TYPE)]
        public int ReceiveBufferSize
        {
            get
            {
                if (tcpClient == null)
                {
                    return -1;
                }
                else
                {
                    return tcpClient.ReceiveBufferSize;
                }
            }
            set
            {
                tcpClient.ReceiveBufferSize = value;
            }
        }

        [Category(TYPE)]
        public int SendBufferSize
        {
            get
            {
                if (tcpClient == null)
                {
                    return -1;
                }
                else
                {
                    return tcpClient.SendBufferSize;
                }
            }
            set
            {
                tcpClient.SendBufferSize = value;
            }
        }

        public TcpClientConnector(string ip, int port, string name = "")
        {
            // IPAddress.Parse accepts only an address literal and throws FormatException
            // otherwise; host names are not resolved here.
            remoteEndPoint = new IPEndPoint(IPAddress.Parse(ip), port);

            this.Name = name;
        }

        private NetworkStream networkStream;

        private TcpClient tcpClient;

        private IPEndPoint localEndPoint;

        internal IPEndPoint remoteEndPoint;

        /// <summary>
        /// Scratch array shared by every Receive under lock(this). Open sizes it to the client's
        /// receive buffer size.
        /// </summary>
        private byte[] byteReadBuffers;

        /// <summary>
        /// Runs the blocking TcpClient constructor on a background thread and waits for it at most
        /// timeout_milliseconds. The worker passes its result back through the connected, tcpClient
        /// and exception fields.
        /// </summary>
        public class TcpClientWithTimeout
        {
            private string hostname;
            private int port;
            private int timeout_milliseconds;
            private TcpClient tcpClient;
            private bool connected;
            private Exception exception;

            public TcpClientWithTimeout(string hostname, int port, int timeout_milliseconds)
            {
                this.hostname = hostname;
                this.port = port;
                this.timeout_milliseconds = timeout_milliseconds;
            }

            public TcpClient Connect()
            {
                // Resets the result fields so that a second Connect on the same object cannot
                // report the previous attempt's result.
                connected = false;
                exception = null;
                Thread thread = new Thread(BeginConnect);
                thread.IsBackground = true;
                thread.Start();

                // Join returns when the worker finishes or the timeout elapses. With 2000 ms, a
                // connect that succeeds after 300 ms returns after about 300 ms.
                thread.Join(timeout_milliseconds);

                if (connected)
                {
                    thread.Abort();
                    return tcpClient;
                }

                // An error from the worker is rethrown to the caller. If neither a client nor an
                // error arrived in time, a TimeoutException naming host and port is thrown
                // instead.
                if (exception != null)
                {
                    thread.Abort();
                    throw exception;
                }
                else
                {
                    thread.Abort();
                    throw new TimeoutException("TcpClient connection to " + hostname + ":" + port + " timed out");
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
                    // The error is recorded here and also stored so that Connect can rethrow it on
                    // the calling thread.
                    ErrorProcessor.Record(ex);

                    exception = ex;
                }
            }
        }

        public override void Open()
        {
            lock (this)
            {
                // There are three cases. With no client, or a client not connected, a new
                // connection is made. With a client that claims to be connected but fails the
                // probe, it is closed and a new one is made. Otherwise the client is reused, but
                // the endpoints, stream, timeouts and buffer below are still refreshed.
                if (tcpClient == null || !tcpClient.Connected)
                {
                    // A timeout or connect error propagates out of Open and releases the lock, and
                    // OnOpen is not raised.
                    tcpClient = new TcpClientWithTimeout(RemoteIP, RemotePort, 2000).Connect();
                }
                else if (!this.IsConnected)
                {
                    Close();

                    tcpClient = new TcpClientWithTimeout(RemoteIP, RemotePort, 2000).Connect();
                }
                
                // Taking both endpoints from the live socket is what makes LocalIP and LocalPort
                // available.
                localEndPoint = (IPEndPoint)tcpClient.Client.LocalEndPoint;
                remoteEndPoint = (IPEndPoint)tcpClient.Client.RemoteEndPoint;

                networkStream = tcpClient.GetStream();
                networkStream.ReadTimeout = 1000;
                networkStream.WriteTimeout = 500;
                // For example, a client receive buffer of 8192 bytes gives an 8192-byte scratch
                // array.
                byteReadBuffers = new byte[tcpClient.ReceiveBufferSize];

                // Discards data already waiting on the connection, so later reads see only newer
                // data. The drained chunks still raise OnDataReceived.
                ClearBuffer();
            }

            OnOpen(this, null);
        }

        public override void Close()
        {
            // The fields keep their references after closing. Open decides whether to reconnect by
            // checking tcpClient.Connected, not by checking for null.
            lock (this)
            {
                if (networkStream != null)
                {
                    networkStream.Close();
                    networkStream.Dispose();
                }

                if (tcpClient != null)
                {
                    tcpClient.Close();
                    tcpClient.Dispose();
                }
            }
            
            OnClosed(this, null);
        }

        /// <summary>
        /// Parameters come in (buffer, size, offset) order, unlike Stream.Write. OnDataSend gets
        /// the whole buffer, not only the slice that was written.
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
            Send(data, data.Length, 0);
        }

        /// <summary>
        /// Makes one read attempt of up to the full scratch size. It returns an empty array, not
        /// null, when nothing is waiting; ClearBuffer relies on this to stop.
        /// </summary>
        public byte[] Receive()
        {
            byte[] data = null;

            lock (this)
            {
                Receive(out data, 0, byteReadBuffers.Length);
            }

            return data;
        }

        /// <summary>
        /// Never blocks: it reads only when DataAvailable is true and otherwise returns 0 at once.
        /// The result has offset leading zero bytes before the data. With offset 2 and 5 bytes
        /// read, buffer is 7 bytes long with the data at indices 2–6, and 5 is returned.
        /// </summary>
        public int Receive(out byte[] buffer, int offset, int size)
        {
            int length = 0;

            lock (this)
            {
                if (networkStream.DataAvailable)
                {
                    // Math.Min keeps the read inside the scratch array whatever size the caller
                    // asks for.
                    length = networkStream.Read(byteReadBuffers, 0, Math.Min(size, byteReadBuffers.Length));
                }

                buffer = new byte[offset + length];
                if (length > 0)
                {
                    Array.Copy(byteReadBuffers, 0, buffer, offset, length);
                }
            }


            // The event is raised outside the lock, and only when at least one byte was read.
            if (length > 0)
            {
                OnDataReceived(this, buffer);
            }

            return length;
        }

        /// <summary>
        /// Asks for the socket's current receive buffer size; the read is still capped at the
        /// scratch array's length.
        /// </summary>
        public int Receive(out byte[] buffer, int offset)
        {
            return Receive(out buffer, offset, tcpClient.Client.ReceiveBufferSize);
        }

        /// <summary>
        /// Drains by calling Receive until a read finds nothing. Monitor locks are re-entrant, so
        /// the nested locks in Receive do not deadlock.
        /// </summary>
        public void ClearBuffer()
        {
            lock (this)
            {
                if(tcpClient == null)
                {
                    return;
                }

                if(this.tcpClient?.ReceiveBufferSize == 0)
                {
                    return;
                }

                try
                {
                    // NetworkStream.Flush does not discard incoming data; the loop below is what
                    // empties it.
                    networkStream.Flush();

                    byte[] buff = Receive();

                    while (buff.Length != 0)
                    {
                        // Sleep(0) yields between reads. The loop ends at the first pass with
                        // nothing available, so data that arrives later is kept.
                        Thread.Sleep(0);

                        buff = Receive();
                    }
                }
                catch (Exception ex)
                {
                    // Read errors are recorded and not rethrown, so Open still goes on to raise
                    // OnOpen.
                    ErrorProcessor.Record(ex);
                }
            }
        }     
    }
}
