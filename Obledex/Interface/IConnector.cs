using System;
using System.Windows.Forms;
using Obledex.Handler;

namespace Obledex.Interface
{
    /// <summary>A communication channel (serial port, USB bulk pipe) that sends and receives raw bytes.</summary>
    public interface IConnector
    {
        string Name { get; set; }
        string Type { get; }
        string Description { get; }
        bool IsConnected { get; }
        Form SetupForm { get; }
        Form OperationForm { get; }

        void Open();
        void Close();
        void ResetConnect();
        void Send(byte[] buffer, int length, int offset = 0);
        void Send(byte[] data);
        /// <summary>Returns the bytes that arrived, waiting up to the channel's read timeout.</summary>
        byte[] Receive();
        int Receive(out byte[] buffer, int offset);
        void ClearBuffer();
        void Dispose();

        event EventHandler Opened;
        event EventHandler Closed;
        event BytesEventHandler DataSended;
        event BytesEventHandler DataReceiving;
        event BytesEventHandler DataReceived;
    }
}
