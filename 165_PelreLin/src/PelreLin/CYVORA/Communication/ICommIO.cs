/*
 * Contract for a framed packet channel over an ISerialPort: header and tail bytes, a checksum
 * start index and offset, plain sends, a sized receive, conversion of raw replies to service data,
 * three send-and-receive overloads that return a Status with the reply in out parameters, closing,
 * and checksum encoding, decoding and comparison.
 */
using System.Collections.Generic;

namespace PelreLin.CYVORA.Communication
{
    public interface ICommIO
    {
        ISerialPort port { get; set; }
        byte[] SendHeader { get; set; }
        byte[] SendTail { get; set; }
        int CalcCheckSumStartIndex { get; set; }
        int CheckSumOffset { get; set; }
        byte[] Send(byte[] data);
        byte[] Send(List<byte> data);
        (Status status, byte[] readBuf) Recv(int readSize);
        (Status status, byte[] serviceData) RawToServiceData(Status status, byte[] rawData);
        Status SendAndRecv(byte[] sendData, int readSize, out byte[] readBuf, int delayAfterSend = 0, int readPollingDelay = 0);
        Status SendAndRecv(byte[] sendData, out byte[] sentData, int readSize, out byte[] readBuf, int delayAfterSend = 0, int readPollingDelay = 0);
        Status SendAndRecv(byte[] sendData, out byte[] readBuf, int delayAfterSend = 0, int readPollingDelay = 0);
        void Close();
        byte[] EncodeCheckSum(byte[] packet);
        byte[] DecodeCheckSum(byte[] packet);
        bool CheckChk(byte[] packet);
        bool CompareCheckSum(byte[] packet, byte[] calcedChk);
    }
}
