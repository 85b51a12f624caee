/*
 * Sends datagrams to the limited broadcast address on a fixed port and reads replies from a
 * UdpClient, either by polling with Receive or through the BeginReceive/EndReceive pair. Sends and
 * polled receives swallow their errors, and a failed receive returns an empty array with a null
 * endpoint.
 */
namespace PelreLin.DranoVel.Communication.Connector
{
    using System;
    using System.Net;
    using System.Net.Sockets;

    public class UdpBroadcast
    {
        public const string TYPE = "UDPBroadcast-Client";
        private UdpClient udpClient;
        private IPEndPoint receiveEndPoint;
        private IPEndPoint targetEndPoint;

        public IPEndPoint TargetEndPoint { get => targetEndPoint; private set => targetEndPoint = value; }

        public int Available { get { return this.udpClient.Available; } }

        public UdpBroadcast(int port, IPEndPoint localEP = null)
        {
            if (localEP != null)
            {
                this.udpClient = new UdpClient(localEP);                
            }
            else
            {
                this.udpClient = new UdpClient();              
            }
            this.udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
            this.udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, 1);
            this.udpClient.Client.ReceiveTimeout = 100;
            this.udpClient.Client.SendTimeout = 100;

            TargetEndPoint = new IPEndPoint(IPAddress.Broadcast, port);
            receiveEndPoint = new IPEndPoint(IPAddress.Any,port);
        }




  
        /// <summary>
        /// length counts from the start of buffer, not from offset: length 10 with offset 4 sends
        /// the 6 bytes at indexes 4 to 9. With offset 0 the buffer is sent as is. Exceptions are
        /// discarded.
        /// </summary>
        public void Send(byte[] buffer, int length,int offset = 0)
        {
            try
                {
                    if (offset > 0)
                    {
                        int sentLength = length - offset;
                        byte[] sentData = new byte[sentLength];
                        Array.Copy(buffer, offset, sentData, 0, sentLength);
                        lock (this)
                            this.udpClient.Send(sentData, sentLength, this.TargetEndPoint);
                    }
                    else
                    {
                        lock (this)
                            this.udpClient.Send(buffer, length, this.TargetEndPoint);
                    }
                }
                catch (Exception)
                {
                }
        }



        /// <summary>
        /// Reads only when a datagram is already waiting, so it does not block for the 100 ms
        /// timeout when idle. Otherwise it returns an empty array and receiveIP stays null.
        /// </summary>
        public byte[] Receive(out IPEndPoint receiveIP)
        {
            receiveIP = null;
            try
            {
                lock (this)
                {
                    if (udpClient.Available > 0)
                    {
                        byte[] receivedBytes = this.udpClient.Receive(ref this.receiveEndPoint);
                        receiveIP = receiveEndPoint;
                        return receivedBytes;
                    }
                }
            }
            catch (Exception)
            {
            }
            return new byte[] { };
        }
        public IAsyncResult BeginReceive(AsyncCallback requestCallback = null, object state = null)
        {
            return this.udpClient.BeginReceive(requestCallback, state);
        }

        /// <summary>
        /// receiveIP is seeded with the target endpoint only to satisfy the ref parameter;
        /// EndReceive replaces it with the sender.
        /// </summary>
        public byte[] EndReceive(IAsyncResult result , out IPEndPoint receiveIP)
        {
            receiveIP = this.TargetEndPoint;
            return this.udpClient.EndReceive(result, ref receiveIP);
        }
        
        /// <summary>
        /// The timeout is in milliseconds and applies to blocking receives on the underlying
        /// socket, which Receive above reaches only when data is available.
        /// </summary>
        public void  SetReceiveTimeout(int timeout)
        {
            udpClient.Client.ReceiveTimeout = timeout;
        }

        public void Close()
        {
            this.udpClient.Close();
        }
    }
}
