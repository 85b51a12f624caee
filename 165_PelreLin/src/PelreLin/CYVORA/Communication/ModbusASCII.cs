/*
 * Builds and parses Modbus ASCII frames over an ISerialPort. Send adds the optional SendHeader and
 * SendTail, appends a one-byte two's-complement sum, turns every byte into two uppercase hex
 * characters and wraps them in ':' and CR LF. Recv returns raw frame text only, so
 * RawToServiceData must then strip the framing, decode the hex and check the sum. CheckSumOffset
 * is shared by MinRecvSize, DecodeCheckSum and CompareCheckSum to place the received checksum
 * byte, counting back from the end.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;

namespace PelreLin.CYVORA.Communication
{ 
    public class ModbusASCII : ICommIO
    {
        /// <summary>
        /// Overwritten by each Recv call, so only the latest port status is kept.
        /// </summary>
        private Status portRecvStatus;

        private byte ascii_Header = 0x3A;
        private byte[] ascii_Tailer = new byte[] { 0x0D, 0x0A };
        private int headerTailLen = 3; // ascii_header+2bytes(ascii_tailer);
        private int readAllCode = -1;

        System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
        public int CalcCheckSumStartIndex { get; set; } = 0;
        public int CheckSumOffset { get; set; } = -1;

        /// <summary>
        /// With the defaults this is 1 + 0 + 1 = 2, so Recv refuses to read fewer than two bytes
        /// unless asked to read everything.
        /// </summary>
        int MinRecvSize => 1 + CalcCheckSumStartIndex - CheckSumOffset;

        public ModbusASCII(ISerialPort port)
        {
            this.port = port;
        }
        public ISerialPort port { get; set; }

        public byte[] SendHeader { get; set; }
        public byte[] SendTail { get; set; }

        public bool CheckChk(byte[] packet)
        {
            byte[] chk = DecodeCheckSum(packet);
            return CompareCheckSum(packet, chk);
        }

        public void Close()
        {
            port.Close();
        }

        public bool CompareCheckSum(byte[] packet, byte[] calcedChk)
        {
            return packet[packet.Length + CheckSumOffset] == calcedChk[0];
        }

        public byte[] DecodeCheckSum(byte[] packet)
        {
            byte chk = 0;
            // The loop stops just before the checksum position, so with offset -1 every byte but
            // the last is summed.
            for (int i = 0; i < packet.Length + CheckSumOffset; i++)
            {
                chk += packet[i];
            }
            // (~chk)+1 is computed as an int and cut back to a byte: a sum of 0x0E gives ~0x0E + 1
            // = -14, which casts to 0xF2.
            return new byte[] { (byte)((~chk) + 1) };
        }

        public byte[] EncodeCheckSum(byte[] packet)
        {
            byte chk = 0;
            // Sums the whole array with byte wraparound, so 01 03 00 00 00 0A adds to 0x0E and
            // yields 0xF2.
            for (int i = 0; i < packet.Length; i++)
            {
                chk += packet[i];
            }
            return new byte[] { (byte)((~chk) + 1) };
        }

        public (Status status, byte[] readBuf) Recv(int readSize)
        {
            if (readSize < MinRecvSize && readSize != readAllCode)
            {
                return (Status.Exception, new byte[0]);
            }
            // readSize counts decoded bytes and is turned into frame characters as 2 * (n - 1) +
            // 3, so a request for 7 bytes becomes 15 characters.
            if (readSize != readAllCode)
            {
                readSize = 2 * (readSize - 1) + headerTailLen;
            }
            else
            {
                System.Threading.Thread.Sleep(port.ReadTimeout);//ACMD SIG本機測試，不知道原因，下一段程式要判斷到ReadByte值時，正常狀況uBYTE為13，但送過來時卻是10~12的值，故即使是讀取到尾端，也需要讀到結束才能避免讀到後面指令一併讀入的問題。
                readSize = port.BytesToRead;
            }
            (portRecvStatus, byte[] rawData) = port.Recv(readSize, 0);

            // Pass and Timeout carry through whatever was read, so a timed-out partial frame still
            // reaches the caller; every other port status becomes NA.
            if (portRecvStatus == Status.Pass)
            {
                return (Status.Pass, rawData);
            }
            else if (portRecvStatus == Status.Timeout)
            {
                return (Status.Timeout, rawData);
            }
            else
                return (Status.NA, rawData);
        }


        public byte[] Send(byte[] data)
        {
            return Send(data.ToList());
        }

        public byte[] Send(List<byte> data)
        {
            List<byte> sentData = data.ToList();
            byte[] rtuArray;

            if (SendHeader != null)
            {
                sentData.InsertRange(0, SendHeader);
            }
            if (SendTail != null)
            {
                sentData.AddRange(SendTail);
            }
            // Unlike ACMDConnector, the tail is added before the checksum here, so the sum covers
            // header, data and tail alike.
            sentData.AddRange(EncodeCheckSum(sentData.ToArray()));

            rtuArray = RTU_To_ASCII(sentData.ToArray());
            List<byte> asciiList = rtuArray.ToList();
            // The ':' and CR LF framing is added after hex conversion and stays outside the
            // checksum.
            asciiList.Insert(0, ascii_Header);
            asciiList.AddRange(ascii_Tailer);
            byte[] asciiArray = asciiList.ToArray();

            port.Send(asciiArray);

            return asciiArray;
        }

        public virtual Status SendAndRecv(byte[] sendData, out byte[] sentData, int readSize, out byte[] readBuf, int delayAfterSend = 0, int readPollingDelay = 0)
        {
            readBuf = null;
            // Utils.Sleep busy-waits, so delayAfterSend keeps this thread spinning between send
            // and read.
            sentData = Send(sendData);
            Utils.Sleep(delayAfterSend);

            Status status;
            (status, readBuf) = Recv(readSize);

            return status;
        }

        public virtual Status SendAndRecv(byte[] sendData, int readSize, out byte[] readBuf, int delayAfterSend = 0, int readPollingDelay = 0)
        {
            return SendAndRecv(sendData, out byte[] sentData, readSize, out readBuf, delayAfterSend, readPollingDelay);
        }

        public virtual Status SendAndRecv(byte[] sendData, out byte[] readBuf, int delayAfterSend = 0, int readPollingDelay = 0)
        {
            // Without a read size this overload reads whatever arrives.
            return SendAndRecv(sendData, out byte[] sentData, readAllCode, out readBuf, delayAfterSend, readPollingDelay);
        }

        public (Status status, byte[] serviceData) RawToServiceData(Status status, byte[] rawData)
        {
            if (status == Status.Pass || status == Status.Timeout)
            {
                // Any shorter or unframed reply falls through to NA with an empty array.
                if (rawData.Length >= headerTailLen && rawData[0] == ascii_Header)
                {
                    // Framing must match at both ends; coreData then drops the ':' and the CR LF,
                    // 3 bytes in all.
                    if ((rawData[rawData.Length - 2] == ascii_Tailer[0]) && (rawData[rawData.Length - 1] == ascii_Tailer[1]))
                    {
                        byte[] coreData = new byte[rawData.Length - headerTailLen];
                        Array.Copy(rawData, 1, coreData, 0, coreData.Length);
                        byte[] serviceData = ASCII_To_RTU(coreData);
                        // A timed-out read that still holds a whole frame with a matching sum is
                        // reported as Pass.
                        if (CheckChk(serviceData))
                            return (Status.Pass, serviceData);
                        else
                            return (Status.CRC_Error, serviceData);
                    }
                }
            }
            return (Status.NA, new byte[0]);
        }

        byte[] RTU_To_ASCII(byte[] rtuArray)
        {
            byte[] asciiArray = new byte[rtuArray.Length * 2];
            for (int i = 0; i < rtuArray.Length; i++)
            {
                // X2 gives two uppercase hex digits, so 0x0A becomes "0A" and is sent as bytes
                // 0x30 0x41.
                string ansiStr = rtuArray[i].ToString("X2").PadLeft(2, '0');
                byte[] ansiArrray = ascii.GetBytes(ansiStr);
                asciiArray[i * 2] = ansiArrray[0];
                asciiArray[i * 2 + 1] = ansiArrray[1];

            }
            return asciiArray;
        }

        byte[] ASCII_To_RTU(byte[] asciiArray)
        {
            // An odd character count drops the last character, since the length is halved with
            // integer division.
            byte[] rtuArray = new byte[asciiArray.Length / 2];
            string asciiStr = ascii.GetString(asciiArray);
            for (int i = 0; i < rtuArray.Length; i++)
            {
                try
                {
                    rtuArray[i] = Convert.ToByte(asciiStr.Substring(i * 2, 2), 16);
                }
                catch
                {
                    // A pair that is not valid hex becomes 0 instead of throwing, and decoding
                    // carries on at full length.
                    rtuArray[i] = 0;
                }

            }

            return rtuArray;
        }
    }
}
