/*
 * Concrete connector that passes open, close, send and receive calls straight to the TCP client
 * created by its base class.
 */
using PelreLin.DranoVel.IO;
using System;

namespace PelreLin.DranoVel.Communication.Connector
{
    public class CommgrClient : CommgrBase, IConnector, IConnectorBase
    {
        public const string TYPE = "COMMGR-Client";

        /// <summary>
        /// It counts as connected only when a client exists and that client reports it is
        /// connected.
        /// </summary>
        public override bool IsConnected => TcpClient != null && TcpClient.IsConnected;

        public override string Type => TYPE;

        public CommgrClient(string name) : base(name)
        {
        }
        /// <summary>
        /// The parameterless form uses a fixed default name for the underlying client.
        /// </summary>
        public CommgrClient() : base("COMMGR_CLIENT")
        {
        }

        public override void Open()
        {
            TcpClient.Open();
        }

        public override void Close()
        {
            if (TcpClient != null)
                TcpClient.Close();
        }

        public void Send(byte[] buffer, int length, int offset = 0)
        {
            TcpClient.Send(buffer, length, offset);
        }

        public void Send(byte[] data)
        {
            // Sends the whole array, starting at offset 0.
            Send(data, data.Length);
        }

        public byte[] Receive()
        {
            // Reads from offset 0 and returns the trimmed array, discarding the count.
            Receive(out byte[] buffer, 0);
            return buffer;
        }

        public int Receive(out byte[] buffer, int offset)
        {
            // The client fills a buffer of its own and returns how many bytes it read.
            int length = TcpClient.Receive(out byte[] buffer2, offset);
            buffer = new byte[length];
            // Only the first `length` bytes are copied into an array of exactly that size. If the
            // client reports 4 bytes in a larger buffer, the caller gets a 4-byte array.
            Array.Copy(buffer2, 0, buffer, 0, buffer.Length);
            return buffer.Length;
        }

        public void ClearBuffer()
        {
            TcpClient.ClearBuffer();
        }
    }
}
