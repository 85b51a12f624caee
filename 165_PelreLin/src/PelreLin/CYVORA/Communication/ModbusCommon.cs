/*
 * Wraps an ICommIO transport with a register-read helper and a retrying send-and-receive. The
 * transport is chosen as Modbus ASCII or RTU at construction, or passed in directly. Any type
 * value other than ASCII or RTU leaves commIO null.
 */
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.CYVORA.Communication
{
    public class ModbusCommon
    {
        public ICommIO commIO;

        public byte ModbusStation = 0x01;

        public ModbusCommon(ISerialPort port, ModbusType modbusType)
        {
            if (modbusType == ModbusType.ASCII)
                this.commIO = new ModbusASCII(port);
            else if (modbusType == ModbusType.RTU)
                this.commIO = new ModbusRTU(port);
        }
        public ModbusCommon(ISerialPort port, string modbusType)
        {
            if (modbusType == "ASCII")
                this.commIO = new ModbusASCII(port);
            else if (modbusType == "RTU")
                this.commIO = new ModbusRTU(port);
        }
        public ModbusCommon(ICommIO commIO)
        {
            this.commIO = commIO;
        }

        public const short CmdCodePosition = 1;

        public (Status status, byte[] data) Cmd_Read(ushort index, ushort len, int headerAndCheckSumLen = 5)
        {
            byte cmdCode = 0x03;
            // Each register is two bytes, so len 10 expects 20 data bytes plus the default 5 of
            // framing, 25 in all.
            int recvLen = len * 2; //卡號(5)+資料長度
            int recvPacketLen = headerAndCheckSumLen + recvLen;
            List<byte> sendList = new List<byte> { ModbusStation, cmdCode };
            sendList.AddRange(PacketOperation.BytesOperation.split(index));
            sendList.AddRange(PacketOperation.BytesOperation.split(len));
            commIO.Send(sendList);
            // No retry or buffer discard happens here; the transport's Recv status is returned as
            // is.
            return commIO.Recv(recvPacketLen);
        }

        public (Status status, byte[] recvData) SendAndRecv(System.Collections.Generic.IEnumerable<byte> sendData, int recvLen, int retryMaxCount = 3, int waitMsTimeAfterSend = 0, int waitMsTimeAfterRecv = 5)
        {
            Status status = Status.NA;
            byte[] recvData = new byte[0];
            // Only the last attempt's status and data are returned; with retryMaxCount 0 nothing
            // is sent and the result is NA with an empty array.
            for (int i = 0; i < retryMaxCount; i++)
            {
                commIO.Send(sendData.ToList());
                Utils.Sleep(waitMsTimeAfterSend);
                (status, recvData) = commIO.Recv(recvLen);
                Utils.Sleep(waitMsTimeAfterRecv);
                if (status == Status.Pass)
                    break;

                // Clearing both buffers after a failed try keeps stale reply bytes from being read
                // as the next attempt's answer.
                commIO.port.DiscardInBuffer();
                commIO.port.DiscardOutBuffer();
            }
            return (status, recvData);
        }
    }
}
