using System.Collections.Generic;
using System.IO.Ports;

namespace PelreLin.CYVORA.Communication
{
    /// <summary>
    /// A serial port as the command channels use it: its settings, raw send and receive, buffer
    /// discards and the send/receive log.
    /// </summary>
    public interface ISerialPort
    {
        string PortName { get; set; }
        int BaudRate { get; set; }
        int DataBits { get; set; }
        Parity Parity { get; set; }
        StopBits StopBits { get; set; }
        int ReadTimeout { get; set; }
        int WriteTimeout { get; set; }
        int ReadBufferSize { get; set; }
        int WriteBufferSize { get; set; }
        int BytesToRead { get; }
        int BytesToWrite { get; }
        bool IsOpen { get; }

        void Open();
        void Close();
        void DiscardInBuffer();
        void DiscardOutBuffer();
        void Send(byte[] data);
        (Status status, byte[] readBuf) Recv(int readSize, int pollingDelay = 0);
        Status SendAndRecv(byte[] sendData, int readSize, out byte[] readBuf, int delayAfterSend = 0, int readPollingDelay = 0);
        List<LogStruct> GetLogData();
    }
}
